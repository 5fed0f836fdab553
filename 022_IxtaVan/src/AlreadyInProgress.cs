/*
 * Shows a fixed warning that another setup is already running; a failure while building the dialog
 * is only traced, and OK closes it.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;

namespace IxtaVan
{
	public partial class AlreadyInProgress : Form
	{
		public AlreadyInProgress()
		{
			try {
				InitializeComponent();
			}
			catch(Exception e){
				Trace.WriteLine("Exception caught in AlreadyInProgress constructor" + e.Message + e.StackTrace,TraceEventType.Warning.ToString());
			}
		}
		void AlreadyInProgressOK_Click(object sender, EventArgs e)
		{
			this.Close();
		}
	}
}
