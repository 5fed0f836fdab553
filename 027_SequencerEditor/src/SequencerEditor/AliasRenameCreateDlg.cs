using System;
using System.Drawing;
using System.Windows.Forms;

namespace SequencerEditor
{
	/// <summary>What the user chose for a name that is not an alias yet.</summary>
	public enum AliasRenameCreateDlgReturnCode
	{
		None,
		Rename,
		Create,
	}

	/// <summary>
	/// Asks what a new alias name typed in place of the current alias means: rename the current
	/// alias to it (only when there is a current alias), or create a new alias with that name.
	/// </summary>
	public class AliasRenameCreateDlg : Form
	{
		private AliasRenameCreateDlgReturnCode m_ReturnCode = AliasRenameCreateDlgReturnCode.None;

		public AliasRenameCreateDlg(string newName, string currentName, ref SequencerEditor SeqEditor)
		{
			Label prompt = new Label();
			prompt.Location = new Point(8, 8);
			prompt.Size = new Size(344, 48);
			prompt.Text = currentName.Length > 0
				? "'" + newName + "' is not an alias. Rename alias '" + currentName + "' to '" + newName + "', or create a new alias '" + newName + "'?"
				: "'" + newName + "' is not an alias. Create a new alias '" + newName + "'?";

			Button btnRename = new Button();
			btnRename.Text = "Rename";
			btnRename.Location = new Point(104, 64);
			btnRename.Enabled = currentName.Length > 0;
			btnRename.Click += delegate { Close(AliasRenameCreateDlgReturnCode.Rename); };

			Button btnCreate = new Button();
			btnCreate.Text = "Create";
			btnCreate.Location = new Point(184, 64);
			btnCreate.Click += delegate { Close(AliasRenameCreateDlgReturnCode.Create); };

			Button btnCancel = new Button();
			btnCancel.Text = Convert.ToString(SeqEditor.GetLocalizedText("CancelButtonText", SeqEditor.Dictionary));
			btnCancel.Location = new Point(264, 64);
			btnCancel.DialogResult = DialogResult.Cancel;

			Text = Convert.ToString(SeqEditor.GetLocalizedText("AAIDE", SeqEditor.Dictionary));
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			ClientSize = new Size(360, 96);
			CancelButton = btnCancel;
			Controls.AddRange(new Control[] { prompt, btnRename, btnCreate, btnCancel });
		}

		private void Close(AliasRenameCreateDlgReturnCode code)
		{
			m_ReturnCode = code;
			DialogResult = DialogResult.OK;
		}

		public AliasRenameCreateDlgReturnCode ReturnCode
		{
			get { return m_ReturnCode; }
		}
	}
}
