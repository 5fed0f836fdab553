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
		private Panel m_caption;
		private Button m_btnClose;
		private TextBox m_edtOutput;

		public ValidationOutput()
		{
			m_caption = new Panel();
			m_caption.Dock = DockStyle.Top;
			m_caption.Height = 22;
			m_caption.BackColor = SystemColors.InactiveCaption;

			Label title = new Label();
			title.Text = "Validation Output";
			title.Dock = DockStyle.Fill;
			title.TextAlign = ContentAlignment.MiddleLeft;

			m_btnClose = new Button();
			m_btnClose.Text = "x";
			m_btnClose.Size = new Size(24, 22);
			m_btnClose.FlatStyle = FlatStyle.Flat;
			m_btnClose.BackColor = SystemColors.Control;
			m_btnClose.Dock = DockStyle.Right;
			m_btnClose.Click += new EventHandler(btnClose_Click);
			m_caption.Controls.Add(title);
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
