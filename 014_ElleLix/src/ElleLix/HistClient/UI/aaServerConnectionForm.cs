using System;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using ElleLix.HistClient.Database;
using ElleLix.HistClient.Util;
namespace ElleLix.HistClient.UI
{
	/// <summary>
	/// Modal dialog around aaServerConnectionControl. OK and Cancel only set DialogResult, so the
	/// form itself writes nothing to a server object.
	/// </summary>
	[GuidAttribute("E6C3E8ED-631C-4c5f-9C7A-F85175A23DF3"), ComVisible(false)]
	public class aaServerConnectionForm : System.Windows.Forms.Form
	{
		private aaServerConnectionControl serverConnectionControl;
		private Button btnCancel;
		private Button btnOK;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		[System.Security.Permissions.SecurityPermissionAttribute(
				System.Security.Permissions.SecurityAction.Assert,
				ControlThread = true), System.Security.Permissions.PermissionSetAttribute(
				System.Security.Permissions.SecurityAction.Demand, Name = "Execution")]
		public aaServerConnectionForm( bool bEditServerName )
		{
			// This call is required by the Windows.Forms Designer.
			Thread.CurrentThread.CurrentUICulture = Thread.CurrentThread.CurrentCulture;
			// As in the panel, the UI culture is aligned first so resources load in the formatting
			// culture.
			InitializeComponent();

			// Allow or disallow the user to edit the server name when this
			// is reshown (ctrl+F3)
			serverConnectionControl.ServerNameEnabled = bEditServerName;
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(aaServerConnectionForm));
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.serverConnectionControl = new ElleLix.HistClient.UI.aaServerConnectionControl();
			this.SuspendLayout();
			// 
			// btnOK
			// 
			resources.ApplyResources(this.btnOK, "btnOK");
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOK.Name = "btnOK";
			// 
			// btnCancel
			// 
			resources.ApplyResources(this.btnCancel, "btnCancel");
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Name = "btnCancel";
			// 
			// serverConnectionControl
			// 
			resources.ApplyResources(this.serverConnectionControl, "serverConnectionControl");
			this.serverConnectionControl.Name = "serverConnectionControl";
			this.serverConnectionControl.RttMode = false;
			// 
			// aaServerConnectionForm
			// 
			this.AcceptButton = this.btnOK;
			resources.ApplyResources(this, "$this");
			this.CancelButton = this.btnCancel;
			this.Controls.Add(this.serverConnectionControl);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOK);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.KeyPreview = true;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "aaServerConnectionForm";
			this.Load += new System.EventHandler(this.aaServerConnectionForm_Load);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Set the IServerInterface that can be used to drive the UI
		/// </summary>
		public IServerInterface Server 
		{
			// A null value resets the panel to its defaults.
			set {	ServerConnectionControl.Server = value;}
		}
		/// <summary>
		/// Access the server connection panel
		/// </summary>
		public aaServerConnectionControl ServerConnectionControl 
		{
			// Results are read through this panel, for example with CopyTo.
			get { return serverConnectionControl; }
		}


		/// <summary>
		/// Set up the form's restore screen
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void aaServerConnectionForm_Load(object sender, EventArgs e)
		{
			int x, y;
			// Only a result of 1 applies the returned coordinates; otherwise the start position
			// from resources is kept.
			if (WindowsFunction.GetFormStartPosition(out x, out y) == 1)
			{
				this.StartPosition = FormStartPosition.Manual;
				Location = new System.Drawing.Point(x, y);
			}
		}
	}
}
