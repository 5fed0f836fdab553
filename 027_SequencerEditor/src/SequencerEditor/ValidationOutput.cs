using System;
using System.Drawing;
using System.Windows.Forms;

namespace SequencerEditor
{
	/// <summary>
	/// Panel under the pin chart that shows the text of the last validation. Its close button hides
	/// it and tells the editor, which gives the chart its height back.
	/// </summary>
	public class ValidationOutput : Control
	{
		private SequencerEditor m_SeqEditor;
		private Label m_caption;
		private Button m_btnClose;
		private TextBox m_edtOutput;

		public ValidationOutput()
		{
			m_caption = new Label();
			m_caption.Text = "Validation Output";
			m_caption.Dock = DockStyle.Top;
			m_caption.Height = 18;
			m_caption.BackColor = SystemColors.InactiveCaption;
			m_caption.TextAlign = ContentAlignment.MiddleLeft;

			m_btnClose = new Button();
			m_btnClose.Text = "x";
			m_btnClose.Size = new Size(18, 18);
			m_btnClose.Dock = DockStyle.Right;
			m_btnClose.Click += new EventHandler(btnClose_Click);
			m_caption.Controls.Add(m_btnClose);

			m_edtOutput = new TextBox();
			m_edtOutput.Multiline = true;
			m_edtOutput.ReadOnly = true;
			m_edtOutput.ScrollBars = ScrollBars.Vertical;
			m_edtOutput.Dock = DockStyle.Fill;

			Controls.Add(m_edtOutput);
			Controls.Add(m_caption);
		}

		public void Initialize(SequencerEditor SeqEditor)
		{
			m_SeqEditor = SeqEditor;
		}

		public bool IsOpen()
		{
			return Visible;
		}

		public void ShowOutput(string output)
		{
			m_edtOutput.Text = output;
			Visible = true;
			BringToFront();
		}

		private void btnClose_Click(object sender, EventArgs e)
		{
			Visible = false;
			m_SeqEditor.OnValidationOutputClosed();
		}
	}
}
