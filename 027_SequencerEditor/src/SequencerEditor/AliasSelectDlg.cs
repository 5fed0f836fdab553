using System;
using System.Drawing;
using System.Windows.Forms;

namespace SequencerEditor
{
	/// <summary>
	/// Picks the alias for a trigger or output cell: one of the aliases, or a new name, which then
	/// renames the current alias or creates a new one (AliasRenameCreateDlg). ReturnValue is the
	/// alias name, ReturnCode what was done with a new name.
	/// </summary>
	public class AliasSelectDlg : Form
	{
		private SequencerProgram m_SeqPrg;
		private SequencerEditor m_SeqEditor;
		private string m_current;
		private ListBox m_lstAliases;
		private TextBox m_edtName;
		private string m_ReturnValue;
		private AliasRenameCreateDlgReturnCode m_ReturnCode = AliasRenameCreateDlgReturnCode.None;

		public AliasSelectDlg(ref InOutManager InOuts, ref SequencerProgram SeqPrg, ref SequencerEditor SeqEditor, string current, bool bTrigger)
		{
			m_SeqPrg = SeqPrg;
			m_SeqEditor = SeqEditor;
			m_current = current;
			m_ReturnValue = current;

			m_lstAliases = new ListBox();
			m_lstAliases.Location = new Point(8, 8);
			m_lstAliases.Size = new Size(232, 160);
			for (int i = 0; i < InOuts.GetCount(); i++)
				m_lstAliases.Items.Add(InOuts[i].m_name);
			m_lstAliases.SelectedIndexChanged += delegate { if (m_lstAliases.SelectedItem != null) m_edtName.Text = m_lstAliases.SelectedItem.ToString(); };
			m_lstAliases.DoubleClick += new EventHandler(btnOK_Click);

			m_edtName = new TextBox();
			m_edtName.Location = new Point(8, 176);
			m_edtName.Size = new Size(232, 20);
			m_edtName.Text = current;

			Button btnOK = new Button();
			btnOK.Text = Convert.ToString(SeqEditor.GetLocalizedText("OKButtonText", SeqEditor.Dictionary));
			btnOK.Location = new Point(80, 208);
			btnOK.Click += new EventHandler(btnOK_Click);

			Button btnCancel = new Button();
			btnCancel.Text = Convert.ToString(SeqEditor.GetLocalizedText("CancelButtonText", SeqEditor.Dictionary));
			btnCancel.Location = new Point(160, 208);
			btnCancel.DialogResult = DialogResult.Cancel;

			Text = bTrigger ? "Select Trigger Alias" : "Select Output Alias";
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			ClientSize = new Size(248, 240);
			AcceptButton = btnOK;
			CancelButton = btnCancel;
			Controls.AddRange(new Control[] { m_lstAliases, m_edtName, btnOK, btnCancel });
		}

		private void btnOK_Click(object sender, EventArgs e)
		{
			string name = m_edtName.Text.Trim();
			for (int i = 0; i < m_SeqPrg.m_InOuts.GetCount(); i++)
			{
				if (string.Compare(m_SeqPrg.m_InOuts[i].m_name, name, true) == 0)
				{
					m_ReturnValue = m_SeqPrg.m_InOuts[i].m_name;
					DialogResult = DialogResult.OK;
					return;
				}
			}

			string errString = "";
			if (!m_SeqEditor.ValidateName(name, ref errString))
			{
				MessageBox.Show(String.Format(Convert.ToString(m_SeqEditor.GetLocalizedText("OutputAliasNameError", m_SeqEditor.Dictionary)), name, errString),
					Convert.ToString(m_SeqEditor.GetLocalizedText("AAIDE", m_SeqEditor.Dictionary)),
					MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				return;
			}
			if (m_SeqPrg.m_PrgAliasConfigLockedInParent)
			{
				MessageBox.Show(Convert.ToString(m_SeqEditor.GetLocalizedText("CannotCreateRenameAlias_Locked", m_SeqEditor.Dictionary)),
					Convert.ToString(m_SeqEditor.GetLocalizedText("AAIDE", m_SeqEditor.Dictionary)),
					MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				return;
			}

			string current = m_SeqPrg.m_InOuts.ContainsKey(m_current) ? m_current : "";
			AliasRenameCreateDlg dlg = new AliasRenameCreateDlg(name, current, ref m_SeqEditor);
			if (dlg.ShowDialog(this) == DialogResult.Cancel)
				return;
			if (dlg.ReturnCode == AliasRenameCreateDlgReturnCode.Rename)
			{
				if (!m_SeqPrg.RenameInOut(current, name))
					return;
			}
			else
			{
				string aliasName = m_SeqPrg.CreateNewIO("Alias");
				m_SeqPrg.RenameInOut(aliasName, name);
			}
			m_ReturnCode = dlg.ReturnCode;
			m_ReturnValue = name;
			DialogResult = DialogResult.OK;
		}

		public string ReturnValue
		{
			get { return m_ReturnValue; }
		}

		public AliasRenameCreateDlgReturnCode ReturnCode
		{
			get { return m_ReturnCode; }
		}
	}
}
