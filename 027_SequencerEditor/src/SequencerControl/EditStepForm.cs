using System;
using System.Drawing;
using System.Windows.Forms;
using SequencerEditor;

namespace SequencerControl
{
	/// <summary>Dialog that renames a step; OK takes a valid name that no other step of the program has.</summary>
	public class EditStepForm : Form
	{
		private Step m_step;
		private SequencerProgram m_SeqPrg;
		private TextBox m_edtName;

		public EditStepForm(Step step, SequencerProgram SeqPrg)
		{
			m_step = step;
			m_SeqPrg = SeqPrg;

			m_edtName = new TextBox();
			m_edtName.Location = new Point(8, 8);
			m_edtName.Size = new Size(224, 20);
			m_edtName.Text = step.m_name;

			Button btnOK = new Button();
			btnOK.Text = "OK";
			btnOK.Location = new Point(72, 40);
			btnOK.Click += new EventHandler(btnOK_Click);

			Button btnCancel = new Button();
			btnCancel.Text = "Cancel";
			btnCancel.Location = new Point(152, 40);
			btnCancel.DialogResult = DialogResult.Cancel;

			Text = "Edit Step";
			FormBorderStyle = FormBorderStyle.FixedDialog;
			ClientSize = new Size(240, 72);
			AcceptButton = btnOK;
			CancelButton = btnCancel;
			Controls.AddRange(new Control[] { m_edtName, btnOK, btnCancel });
		}

		private void btnOK_Click(object sender, EventArgs e)
		{
			string errString = "";
			if (!m_SeqPrg.m_SeqEditor.ValidateName(m_edtName.Text, ref errString)
				|| !m_SeqPrg.m_SeqEditor.m_SeqPinChart.IsStepNameUnique(m_edtName.Text, m_SeqPrg.GetStepNumber(m_step) - 1))
			{
				MessageBox.Show("Invalid step name: '" + m_edtName.Text + "'\n" + errString, "Step validation");
				return;
			}
			m_step.m_name = m_edtName.Text;
			DialogResult = DialogResult.OK;
		}
	}
}
