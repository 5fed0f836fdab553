using System;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using System.Collections;
using System.IO;
using Microsoft.Win32;
using WW.MSI;
using IxtaVan;

namespace UpgradeDialog
{
	public partial class UpgradeInformationForm : Form
	{
		Hashtable props;
		Boolean show_form = false;
		
		public UpgradeInformationForm(Hashtable _state)
		{
			props = _state;
			ISINorlaTecInterface install_property_interface = props["installpropertyinterface"] as ISINorlaTecInterface;

			InitializeComponent();

			// determine if the installed DASEngine differs from the one being installed
			Boolean update_DASEngine = true;
			string curDASEngineVer = "0";

			string oldDASEngineVer = null;
			string newFile;
			string newDASEngineVer = "0";
			newFile = install_property_interface.GetInstallAttribute("Install.CurrentXmlFolder");
			// Drops the first and last character of the folder attribute; a value shorter than two
			// characters makes Substring throw.
			newFile = newFile.Substring(1, newFile.Length - 2);
			newFile = Path.Combine(newFile, "Redist", "ArchestrA", "DASEngine.dll");
			newDASEngineVer = Installer.GetFileVersion(newFile);
			RegistryKey archestraKeyDASEng = Registry.LocalMachine.OpenSubKey("SOFTWARE\\ArchestrA");
			if (archestraKeyDASEng != null)
			{
				oldDASEngineVer = archestraKeyDASEng.GetValue("CommonPath", "").ToString();
				// CommonPath is joined without a separator, so it must end with one for
				// the file to be found.
				oldDASEngineVer += "DASEngine.dll";
			}

			// With no ArchestrA key the path stays null, File.Exists returns false, and the
			// component counts as not installed.
			if (File.Exists(oldDASEngineVer) == true)
			{
				curDASEngineVer = Installer.GetFileVersion(oldDASEngineVer);

				// Versions are compared as strings, so any difference (older or newer) shows the
				// component.
				if (curDASEngineVer == newDASEngineVer)
				{
					update_DASEngine = false;
				}
				else
				{
					update_DASEngine = true;
				}
			}
			else
			{
				// A component that is not installed gets no row on the form.
				update_DASEngine = false;
			}

			// determine if the installed DDESL PlugIn differs from the one being installed
			Boolean update_DDESL = true;
			string curDDESLVer = "0";

			string oldDDESLVer = null;
			string java_newFile;
			string newDDESLVer = "0";
			java_newFile = install_property_interface.GetInstallAttribute("Install.CurrentXmlFolder");
			java_newFile = java_newFile.Substring(1, java_newFile.Length - 2);
			java_newFile = Path.Combine(java_newFile, "Redist", "ArchestrA", "PlugInDDESL.dll");
			newDDESLVer = Installer.GetFileVersion(java_newFile);
			RegistryKey java_archestraKey = Registry.LocalMachine.CreateSubKey("SOFTWARE\\ArchestrA");
			if (java_archestraKey != null)
			{
				oldDDESLVer = java_archestraKey.GetValue("CommonPath", "").ToString();
				oldDDESLVer += "PlugInDDESL.dll";
			}

			if (File.Exists(oldDDESLVer) == true)
			{
				curDDESLVer = Installer.GetFileVersion(oldDDESLVer);

				if (curDDESLVer == newDDESLVer)
				{
					update_DDESL = false;
				}
				else
				{
					update_DDESL = true;
				}
			}
			else
			{
				update_DDESL = false;
			}

			// determine if the installed DAServerManager differs from the one being installed
			Boolean update_DASMgr = true;
			string curDASMgrVer = "0";

			string oldDASMgrVer = null;
			string newDASMgrFile;
			string newDASMgrVer = "0";
			newDASMgrFile = install_property_interface.GetInstallAttribute("Install.CurrentXmlFolder");
			newDASMgrFile = newDASMgrFile.Substring(1, newDASMgrFile.Length - 2);
			newDASMgrFile = Path.Combine(newDASMgrFile, "Redist", "ArchestrA", "DAServerManager.dll");
			newDASMgrVer = Installer.GetFileVersion(newDASMgrFile);
			RegistryKey archestraKeyDASMgr = Registry.LocalMachine.CreateSubKey("SOFTWARE\\ArchestrA");
			if (archestraKeyDASMgr != null)
			{
				oldDASMgrVer = archestraKeyDASMgr.GetValue("CommonPath", "").ToString();
				oldDASMgrVer += "DAServerManager.dll";
			}

			if (File.Exists(oldDASMgrVer) == true)
			{
				curDASMgrVer = Installer.GetFileVersion(oldDASMgrVer);

				if (curDASMgrVer == newDASMgrVer)
				{
					update_DASMgr = false;
				}
				else
				{
					update_DASMgr = true;
				}
			}
			else
			{
				update_DASMgr = false;
			}

			// If nothing differs, show_form stays false and the Shown handler closes the form
			// unseen.
			if ((update_DASMgr == true) || (update_DDESL == true) || (update_DASEngine == true))
			{
				show_form = true;

				if (update_DASEngine == false)
				{
					HideDASEngine();
				}
				else
				{
					cur_DASEngineVer.Text = curDASEngineVer;
					new_DASEngineVer.Text = newDASEngineVer;
				}

				if (update_DDESL == false)
				{
					// update_DASEngine is used to determine if the DAS Engine heading should also be hidden	
					HideDDESL(update_DASEngine);
				}
				else
				{
					cur_DDESLVersion.Text = curDDESLVer;
					new_DDESLVersion.Text = newDDESLVer;
				}

				if (update_DASMgr == false)
				{
					HideDAServerManager();
				}
				else
				{
					cur_DASMgrVersion.Text = curDASMgrVer;
					new_DASMgrVersion.Text = newDASMgrVer;
				}
			}
		}

		// This procedure hides the Text portion of the Form
		private void HideDAServerManager()
		{
			lbl_DASMgrHeading.Visible = false;
			lbl_CurDASMgrVer.Visible = false;
			lbl_NewDASMgrVer.Visible = false;
			cur_DASMgrVersion.Visible = false;
			new_DASMgrVersion.Visible = false;
		}

		// This procedure hides the Text portion of the Form
		private void HideDDESL(bool show_DASEngine)
		{
			lbl_CurDDESLVer.Visible = false;
			lbl_NewDDESLVer.Visible = false;
			cur_DDESLVersion.Visible = false;
			new_DDESLVersion.Visible = false;

			// This heading covers both the DAS Engine and the DDESL rows, so it is hidden only
			// when neither is shown.
			if (show_DASEngine == false)
			{
				lbl_DASEngineHeading.Visible = false;
			}
		}

		// This procedure hides the Text portion of the Form
		private void HideDASEngine()
		{
			lbl_CurDASEngineVer.Visible = false;
			lbl_NewDASEngineVer.Visible = false;
			cur_DASEngineVer.Visible = false;
			new_DASEngineVer.Visible = false;
		}

		// This procedure receives control on clicking the NEXT button from Upgrade Information Dialog Box.		
		private void UpgradeInformationFormNext_Click(object sender, EventArgs e)
		{
			DialogResult = DialogResult.OK;
			Close();
		}

		// This procedure receives control on clicking the CANCEL button from Upgrade Information Dialog Box		
		private void UpgradeInformationFormCancel_Click(object sender, EventArgs e)
		{
			Form CancelForm = (Form)props["cancelform"];
			int xOffset;
			int yOffset;
			DialogResult result;

			// Centres the confirmation over this form, e.g. widths 520 and 300 give an offset of
			// 110.
			xOffset = (this.Size.Width - CancelForm.Size.Width) / 2;
			yOffset = (this.Size.Height - CancelForm.Size.Height) / 2;

			CancelForm.Location = new Point(this.Location.X + xOffset, this.Location.Y + yOffset);
			result = CancelForm.ShowDialog();

			// The Cancel button carries DialogResult.Cancel, so the form would close on any click.
			// Resetting to None keeps it open unless the confirmation itself returned Cancel.
			DialogResult = DialogResult.None;
			if (result == DialogResult.Cancel)
			{
				DialogResult = result;
			}
		}

		// closes the Upgrade Information dialog box if no component is being upgraded
		private void UpgradeInformationForm_Shown(object sender, EventArgs e)
		{
			if (show_form == false)
			{
				string ParameterString = string.Empty;
				// A stored non-string value makes this cast throw. A non-empty value is kept as it
				// is.
				ParameterString = (string)props["back"];

				if (string.IsNullOrEmpty(ParameterString))
				{
					props["back"] = "true";
				}

				DialogResult = DialogResult.OK;
				Close();
			}
		}

		// This procedure receives control on clicking the BACK button from Upgrade Information Dialog Box. 		
		private void UpgradeInformationFormBack_Click(object sender, EventArgs e)
		{
			// Back and Next both return OK; only the "back" entry tells them apart.
			props["back"] = "true";
			DialogResult = DialogResult.OK;
		}
	}
}
