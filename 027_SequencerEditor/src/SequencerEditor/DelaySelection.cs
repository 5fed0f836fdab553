using System;
using System.Drawing;
using System.Windows.Forms;
using SequencerControl;

namespace SequencerEditor
{
	/// <summary>
	/// Dialog for a step or jump timer preset: a TimerControl set to the timer kind, and OK/Cancel.
	/// OK is taken only when the control gives a valid preset.
	/// </summary>
	public class DelaySelection : Form
	{
		private TimerControl m_timer;
		private Button m_btnOK;
		private Button m_btnCancel;
		private string m_preset;

		public DelaySelection(SequencerEditor SeqEditor, string preset, char TimerCode, string StepJumpKey)
		{
			m_preset = preset;

			m_timer = new TimerControl();
			m_timer.Location = new Point(8, 8);

			m_btnOK = new Button();
			m_btnOK.Text = "OK";
			m_btnOK.Location = new Point(64, 80);
			m_btnOK.Click += new EventHandler(btnOK_Click);

			m_btnCancel = new Button();
			m_btnCancel.Text = "Cancel";
			m_btnCancel.Location = new Point(144, 80);
			m_btnCancel.DialogResult = DialogResult.Cancel;

			Text = "Timer Preset";
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			ClientSize = new Size(232, 112);
			AcceptButton = m_btnOK;
			CancelButton = m_btnCancel;
			Controls.Add(m_timer);
			Controls.Add(m_btnOK);
			Controls.Add(m_btnCancel);

			m_timer.Initialize(SeqEditor, preset, TimerCode, StepJumpKey);
		}

		private void btnOK_Click(object sender, EventArgs e)
		{
			string preset = "";
			if (m_timer.GetTimerString(ref preset))
			{
				m_preset = preset;
				DialogResult = DialogResult.OK;
			}
		}

		public string GetTimerPreset()
		{
			return m_preset;
		}
	}
}
