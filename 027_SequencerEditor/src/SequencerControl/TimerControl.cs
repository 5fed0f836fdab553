/*
 * Presents a timer preset as day, hour, minute and second combo boxes and turns the boxes back
 * into a preset string. A caller runs Initialize, or SetTimerValue directly. That loads the string
 * and timer code into the shared m_timer, decides which boxes are enabled and what the day box
 * lists, then writes the parts into the boxes. Every text or selection change in a box calls
 * TimeSettingChanged, which rebuilds m_timer from the boxes and, when the result is valid,
 * refreshes the preset label and m_bTimerOK. GetTimerString returns that label text, while the
 * Validating handlers only set ErrorProvider messages.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using SequencerEditor;
using DaysOfWeek = System.DayOfWeek;

namespace SequencerControl
{
	public class TimerControl : System.Windows.Forms.UserControl
	{
		private System.Windows.Forms.Label lblTimerPreset;
		private System.Windows.Forms.Label lblSecs;
		private System.Windows.Forms.Label lblHours;
		private System.Windows.Forms.Label lblDays;
		private System.Windows.Forms.ComboBox cbSecs;
		private System.Windows.Forms.Label lblMinutes;
		private System.Windows.Forms.ComboBox cbMinutes;
		private System.Windows.Forms.ComboBox cbHours;
		private System.Windows.Forms.ComboBox cbDays;
		private System.Windows.Forms.ErrorProvider errorProvider1;
		private SequencerEditor.SequencerEditor m_SeqEditor;
		/// <summary>
		/// Holds the preset being edited; SetTimerValue fills it from a string and
		/// GenerateTimerPreset refills it from the boxes, so the label and the boxes meet only
		/// through it.
		/// </summary>
		private TimerStruct m_timer = new TimerStruct();
		/// <summary>
		/// Mirrors the timer code passed to SetTimerValue; SetDaysComboBoxValue switches on it, so
		/// it must be set before the day box is written.
		/// </summary>
		private SequencerEditor.SequencerProgram.eTimerType m_TimerType;
		/// <summary>
		/// True when the last box change produced a preset that passed every check; GetTimerString
		/// decides its result from this flag.
		/// </summary>
		private bool m_bTimerOK;
		private System.Windows.Forms.Label lblTimerPresetLabel;
		private System.ComponentModel.Container components = null;
	
		// localized strings
		private string m_stepjumpstr;

		public TimerControl()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			// Lists are cleared before filling so only the generated values remain: 60 entries 00
			// to 59 for seconds and minutes, and the first 24 (00 to 23) for hours.
			cbSecs.Items.Clear();
			cbMinutes.Items.Clear();
			cbHours.Items.Clear();

			for (int i = 0; i < 60; i++)
			{
				string val = ((int)i).ToString().PadLeft(2,'0');
				cbSecs.Items.Add(val);
				cbMinutes.Items.Add(val);

				if (i < 24)  // set hours
					cbHours.Items.Add(val);
			}
		}

		// Initialize all localized strings
		public void Initialize (SequencerEditor.SequencerEditor SeqEditor, string strValue, char TimerCode, string StepJumpKey)
		{
			m_SeqEditor = SeqEditor;

			// The step-jump name appears in every verbose error message; when the lookup gives
			// null or empty text, the key itself is used.
			string val = Convert.ToString(m_SeqEditor.GetLocalizedText(StepJumpKey, m_SeqEditor.Dictionary));
			if (val != null && val != "")
				m_stepjumpstr = val;
			else
				m_stepjumpstr = StepJumpKey;


			// Localized strings
			val = Convert.ToString(m_SeqEditor.GetLocalizedText("aaConfigTimerPreset", m_SeqEditor.Dictionary));
			// Each label keeps its designer text unless the lookup returns a non-empty string.
			if (val != null && val != "") lblTimerPresetLabel.Text = val;
			val = Convert.ToString(m_SeqEditor.GetLocalizedText("aaDay", m_SeqEditor.Dictionary));
			if (val != null && val != "") lblDays.Text = val;
			val = Convert.ToString(m_SeqEditor.GetLocalizedText("aaHour", m_SeqEditor.Dictionary));
			if (val != null && val != "") lblHours.Text = val;
			val = Convert.ToString(m_SeqEditor.GetLocalizedText("aaMin", m_SeqEditor.Dictionary));
			if (val != null && val != "") lblMinutes.Text = val;
			val = Convert.ToString(m_SeqEditor.GetLocalizedText("aaSec", m_SeqEditor.Dictionary));
			if (val != null && val != "") lblSecs.Text = val;

			// Runs after the labels are set; SetTimerValue then sets lblDays again from the timer
			// code.
			SetTimerValue(strValue, TimerCode);
		}

		/// <summary>
		/// Writes the parts as two-digit text, e.g. 7 hours becomes "07". Each assignment raises
		/// TextChanged, so TimeSettingChanged rebuilds m_timer after every box is written.
		/// </summary>
		private void SetTimeDisplay(int days, int hours, int minutes, int secs)
		{
			SetDaysComboBoxValue(days);

            cbHours.Text = hours.ToString().PadLeft(2, '0');
            cbMinutes.Text = minutes.ToString().PadLeft(2, '0');
            cbSecs.Text = secs.ToString().PadLeft(2, '0');

		}

		public void SetTimerValue(string strTimerValue, char TimerCode)
		{
			// m_timer parses the string first, so the preset label and the later SetTimeDisplay
			// both show its parsed parts.
			m_timer.SetTimeStr(strTimerValue, TimerCode);

			lblTimerPreset.Text = m_timer.GetTimeStr();

			// Each code enables the boxes that apply to it. S, R, N, M and W use all four; d drops
			// the day, h drops day and hour, and m keeps only seconds. Any other code disables all
			// four and means no timer. The day list is built here, before SetTimeDisplay, because
			// the weekly case selects by index into it.
			switch(TimerCode)
			{
				case 'S': 
					cbDays.Enabled = true;
					cbHours.Enabled = true;
					cbMinutes.Enabled = true;
					cbSecs.Enabled = true;
					m_TimerType = SequencerEditor.SequencerProgram.eTimerType.eSimple;
					lblDays.Text = "Day";
					FillDaysComboBox(0,99);
					break;
				case 'R': 
					cbDays.Enabled = true;
					cbHours.Enabled = true;
					cbMinutes.Enabled = true;
					cbSecs.Enabled = true;
					lblDays.Text = "Day";
					m_TimerType = SequencerEditor.SequencerProgram.eTimerType.eRetentive;
					FillDaysComboBox(0,99);
					break;
				case 'N': 
					cbDays.Enabled = true;
					cbHours.Enabled = true;
					cbMinutes.Enabled = true;
					cbSecs.Enabled = true;
					lblDays.Text = "Day";
					m_TimerType = SequencerEditor.SequencerProgram.eTimerType.eNonRetentive;
					FillDaysComboBox(0,99);
					break;
				case 'M': 
					cbDays.Enabled = true;
					cbHours.Enabled = true;
					cbMinutes.Enabled = true;
					cbSecs.Enabled = true;
					m_TimerType = SequencerEditor.SequencerProgram.eTimerType.eCyclicMonth;
					lblDays.Text = "Day of Month";
					FillDaysComboBox(1,31);
					break;
				case 'W': 
					cbDays.Enabled = true;
					cbHours.Enabled = true;
					cbMinutes.Enabled = true;
					cbSecs.Enabled = true;
					lblDays.Text = "Weekday";
					m_TimerType = SequencerEditor.SequencerProgram.eTimerType.eCyclicWeek;
					FillDaysComboBoxWithWeekdays();
					break;
				case 'd': 
					cbDays.Enabled = false;
					cbHours.Enabled = true;
					cbMinutes.Enabled = true;
					cbSecs.Enabled = true;
					lblDays.Text = "Day";
					m_TimerType = SequencerEditor.SequencerProgram.eTimerType.eCyclicDay;
					cbDays.Items.Clear();
					break;
				case 'h': 
					cbDays.Enabled = false;
					cbHours.Enabled = false;
					cbMinutes.Enabled = true;
					cbSecs.Enabled = true;
					lblDays.Text = "Day";
					m_TimerType = SequencerEditor.SequencerProgram.eTimerType.eCyclicHour;
					cbDays.Items.Clear();
					break;
				case 'm': 
					cbDays.Enabled = false;
					cbHours.Enabled = false;
					cbMinutes.Enabled = false;
					cbSecs.Enabled = true;
					lblDays.Text = "Day";
					m_TimerType = SequencerEditor.SequencerProgram.eTimerType.eCyclicMinute;
					cbDays.Items.Clear();
					break;
				default:
					cbDays.Enabled = false;
					cbHours.Enabled = false;
					cbMinutes.Enabled = false;
					cbSecs.Enabled = false;
					lblDays.Text = "Day";
					m_TimerType = SequencerEditor.SequencerProgram.eTimerType.eNoTimer;

					break;
			}
			// Runs after m_TimerType is set, since the day box is written according to it.
			SetTimeDisplay(m_timer.Day, m_timer.Hour, m_timer.Minute, m_timer.Second);
		}

		public void SetTimerValue(string strTimerValue, SequencerEditor.SequencerProgram.eTimerType TimerType)
		{
			// Maps each enum value to the code the char overload switches on; anything unmatched
			// becomes '-', which lands in that switch's default branch and disables every box.
			switch(TimerType)
			{
				case SequencerEditor.SequencerProgram.eTimerType.eSimple:       	SetTimerValue(strTimerValue, 'S');break;
				case SequencerEditor.SequencerProgram.eTimerType.eRetentive:    	SetTimerValue(strTimerValue, 'R');break;
				case SequencerEditor.SequencerProgram.eTimerType.eNonRetentive:	    SetTimerValue(strTimerValue, 'N');break;
				case SequencerEditor.SequencerProgram.eTimerType.eCyclicMonth:	    SetTimerValue(strTimerValue, 'M');break;
				case SequencerEditor.SequencerProgram.eTimerType.eCyclicWeek:   	SetTimerValue(strTimerValue, 'W');break;
				case SequencerEditor.SequencerProgram.eTimerType.eCyclicDay:   		SetTimerValue(strTimerValue, 'd');break;
				case SequencerEditor.SequencerProgram.eTimerType.eCyclicHour:   	SetTimerValue(strTimerValue, 'h');break;
				case SequencerEditor.SequencerProgram.eTimerType.eCyclicMinute: 	SetTimerValue(strTimerValue, 'm');break;
				default:		                                                	SetTimerValue(strTimerValue, '-');break;
			}
		}

		/// <summary>
		/// Fills the day box with two-digit numbers from start to end inclusive, e.g. 1 to 31 gives
		/// 01 through 31. DropDown style still lets the user type a value outside the list, which
		/// cbDays_Validating and GenerateTimerPreset then check.
		/// </summary>
		private void FillDaysComboBox(int start, int end)
		{
			cbDays.DropDownStyle = ComboBoxStyle.DropDown;
			cbDays.Items.Clear();
			for (int i = start; i <= end; i++)
			{
				string val = ((int)i).ToString().PadLeft(2,'0');
				cbDays.Items.Add(val);
			}
		}

		/// <summary>
		/// DropDownList style limits the day box to the listed names, so SelectedIndex is the only
		/// value read back for weekly timers.
		/// </summary>
		private void FillDaysComboBoxWithWeekdays()
		{
			cbDays.DropDownStyle = ComboBoxStyle.DropDownList;
			cbDays.Items.Clear();
			
			System.Enum enumeration = new DaysOfWeek(); 
			
			// Enum.GetValues returns DayOfWeek in value order, Sunday first, so each list index
			// equals the DayOfWeek number.
			foreach(System.Enum enumItem in System.Enum.GetValues(enumeration.GetType()) )
				cbDays.Items.Add(enumItem.ToString());
			
		}

		private void SetDaysComboBoxValue(int days)
		{
			switch(m_TimerType)
			{
				case SequencerEditor.SequencerProgram.eTimerType.eSimple:       	cbDays.Text = days.ToString().PadLeft(2,'0');break;
				case SequencerEditor.SequencerProgram.eTimerType.eRetentive:    	cbDays.Text = days.ToString().PadLeft(2,'0');break;
				case SequencerEditor.SequencerProgram.eTimerType.eNonRetentive:	    cbDays.Text = days.ToString().PadLeft(2,'0');break;
				case SequencerEditor.SequencerProgram.eTimerType.eCyclicMonth:	   
					// Monthly days are stored zero-based and shown from 1: a stored 0 displays as
					// "01", and GenerateTimerPreset subtracts 1 again.
					cbDays.Text = (days+1).ToString().PadLeft(2,'0');break;
				case SequencerEditor.SequencerProgram.eTimerType.eCyclicWeek:		
					// days comes from m_timer.Day at the only call site, so this check keeps
					// SelectedIndex within the seven listed weekdays; any other value selects the
					// first entry.
					if(m_timer.Day >= 0 && m_timer.Day< cbDays.Items.Count)
						cbDays.SelectedIndex = days;
					else
						cbDays.SelectedIndex = 0;
					break;
				// For d, h and m the day box is disabled and its list emptied, but its text is
				// still set.
				case SequencerEditor.SequencerProgram.eTimerType.eCyclicDay:   		cbDays.Text = days.ToString().PadLeft(2,'0');break;
				case SequencerEditor.SequencerProgram.eTimerType.eCyclicHour:   	cbDays.Text = days.ToString().PadLeft(2,'0');break;
				case SequencerEditor.SequencerProgram.eTimerType.eCyclicMinute: 	cbDays.Text = days.ToString().PadLeft(2,'0');break;
				case SequencerEditor.SequencerProgram.eTimerType.eNoTimer:       	cbDays.Text = days.ToString().PadLeft(2,'0');break;
				default: break;
			}

		}
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Only the designer container is disposed here; base.Dispose handles the control and
			// its child controls.
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.lblTimerPreset = new System.Windows.Forms.Label();
			this.lblSecs = new System.Windows.Forms.Label();
			this.lblHours = new System.Windows.Forms.Label();
			this.lblDays = new System.Windows.Forms.Label();
			this.cbSecs = new System.Windows.Forms.ComboBox();
			this.cbMinutes = new System.Windows.Forms.ComboBox();
			this.cbHours = new System.Windows.Forms.ComboBox();
			this.cbDays = new System.Windows.Forms.ComboBox();
			this.lblMinutes = new System.Windows.Forms.Label();
			this.errorProvider1 = new System.Windows.Forms.ErrorProvider();
			this.lblTimerPresetLabel = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// lblTimerPreset
			// 
			this.lblTimerPreset.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.lblTimerPreset.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblTimerPreset.Location = new System.Drawing.Point(120, 40);
			this.lblTimerPreset.Name = "lblTimerPreset";
			this.lblTimerPreset.Size = new System.Drawing.Size(88, 21);
			this.lblTimerPreset.TabIndex = 97;
			this.lblTimerPreset.Text = "00:00:00:00";
			this.lblTimerPreset.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// lblSecs
			// 
			this.lblSecs.BackColor = System.Drawing.Color.Transparent;
			this.lblSecs.Location = new System.Drawing.Point(176, 0);
			this.lblSecs.Name = "lblSecs";
			this.lblSecs.Size = new System.Drawing.Size(32, 14);
			this.lblSecs.TabIndex = 96;
			this.lblSecs.Text = "Sec";
			this.lblSecs.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblHours
			// 
			this.lblHours.BackColor = System.Drawing.Color.Transparent;
			this.lblHours.Location = new System.Drawing.Point(96, 0);
			this.lblHours.Name = "lblHours";
			this.lblHours.Size = new System.Drawing.Size(32, 14);
			this.lblHours.TabIndex = 94;
			this.lblHours.Text = "Hour";
			this.lblHours.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblDays
			// 
			this.lblDays.BackColor = System.Drawing.Color.Transparent;
			this.lblDays.Location = new System.Drawing.Point(8, 0);
			this.lblDays.Name = "lblDays";
			this.lblDays.Size = new System.Drawing.Size(72, 14);
			this.lblDays.TabIndex = 87;
			this.lblDays.Text = "Day";
			this.lblDays.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// cbSecs
			// 
			this.cbSecs.Location = new System.Drawing.Point(176, 16);
			this.cbSecs.MaxLength = 2;
			this.cbSecs.Name = "cbSecs";
			this.cbSecs.Size = new System.Drawing.Size(40, 21);
			this.cbSecs.TabIndex = 91;
			this.cbSecs.Validating += new System.ComponentModel.CancelEventHandler(this.cbSecs_Validating);
			this.cbSecs.TextChanged += new System.EventHandler(this.TimeSettingChanged);
			this.cbSecs.SelectedIndexChanged += new System.EventHandler(this.TimeSettingChanged);
			// 
			// cbMinutes
			// 
			this.cbMinutes.Location = new System.Drawing.Point(136, 16);
			this.cbMinutes.MaxLength = 2;
			this.cbMinutes.Name = "cbMinutes";
			this.cbMinutes.Size = new System.Drawing.Size(40, 21);
			this.cbMinutes.TabIndex = 90;
			this.cbMinutes.Validating += new System.ComponentModel.CancelEventHandler(this.cbMinutes_Validating);
			this.cbMinutes.TextChanged += new System.EventHandler(this.TimeSettingChanged);
			this.cbMinutes.SelectedIndexChanged += new System.EventHandler(this.TimeSettingChanged);
			// 
			// cbHours
			// 
			this.cbHours.Location = new System.Drawing.Point(96, 16);
			this.cbHours.MaxLength = 2;
			this.cbHours.Name = "cbHours";
			this.cbHours.Size = new System.Drawing.Size(40, 21);
			this.cbHours.TabIndex = 89;
			this.cbHours.Validating += new System.ComponentModel.CancelEventHandler(this.cbHours_Validating);
			this.cbHours.TextChanged += new System.EventHandler(this.TimeSettingChanged);
			this.cbHours.SelectedIndexChanged += new System.EventHandler(this.TimeSettingChanged);
			// 
			// cbDays
			// 
			this.cbDays.Location = new System.Drawing.Point(48, 16);
			this.cbDays.MaxLength = 2;
			this.cbDays.Name = "cbDays";
			this.cbDays.Size = new System.Drawing.Size(48, 21);
			this.cbDays.TabIndex = 88;
			this.cbDays.Validating += new System.ComponentModel.CancelEventHandler(this.cbDays_Validating);
			this.cbDays.TextChanged += new System.EventHandler(this.TimeSettingChanged);
			this.cbDays.SelectedIndexChanged += new System.EventHandler(this.TimeSettingChanged);
			// 
			// lblMinutes
			// 
			this.lblMinutes.BackColor = System.Drawing.Color.Transparent;
			this.lblMinutes.Location = new System.Drawing.Point(136, 0);
			this.lblMinutes.Name = "lblMinutes";
			this.lblMinutes.Size = new System.Drawing.Size(32, 14);
			this.lblMinutes.TabIndex = 95;
			this.lblMinutes.Text = "Min";
			this.lblMinutes.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// errorProvider1
			// 
			this.errorProvider1.ContainerControl = this;
			// 
			// lblTimerPresetLabel
			// 
			this.lblTimerPresetLabel.Location = new System.Drawing.Point(0, 42);
			this.lblTimerPresetLabel.Name = "lblTimerPresetLabel";
			this.lblTimerPresetLabel.Size = new System.Drawing.Size(112, 16);
			this.lblTimerPresetLabel.TabIndex = 98;
			this.lblTimerPresetLabel.Text = "Timer preset:";
			this.lblTimerPresetLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// TimerControl
			// 
			this.Controls.Add(this.lblTimerPresetLabel);
			this.Controls.Add(this.lblTimerPreset);
			this.Controls.Add(this.lblSecs);
			this.Controls.Add(this.lblHours);
			this.Controls.Add(this.lblDays);
			this.Controls.Add(this.cbSecs);
			this.Controls.Add(this.cbMinutes);
			this.Controls.Add(this.cbHours);
			this.Controls.Add(this.cbDays);
			this.Controls.Add(this.lblMinutes);
			this.Name = "TimerControl";
			this.Size = new System.Drawing.Size(216, 64);
			this.ResumeLayout(false);

		}
		#endregion

		private bool GenerateTimerPreset(bool bVerbose)
		{
			try
			{
				// Rebuilds the preset from scratch, reading each part and then calling CheckRange,
				// so a failure message names the part just read. With bVerbose set, the box being
				// read gets focus first, so an error leaves focus on that box.
				m_timer.Clear();

				// day
				if(bVerbose)
					cbDays.Focus();

				// Monthly: typed "15" stores Day 14, the zero-based form that SetDaysComboBoxValue
				// adds 1 to.
				if(m_timer.TimerType == 'M') // monthly cyclic event begins with the first day
				{
					m_timer.Day = Convert.ToInt32(cbDays.Text) - 1;
				}
				else if(m_timer.TimerType == 'W') // weekly cyclic timer
				{
					// With nothing selected SelectedIndex is -1, which is rejected before it
					// reaches the timer.
					if(cbDays.SelectedIndex < 0)
					{
						if(bVerbose)
						{
							string strVal = "Invalid days value for " + m_stepjumpstr + " timer!";
							MessageBox.Show(strVal, "ArchestrA IDE", 
								MessageBoxButtons.OK, MessageBoxIcon.Error);
						}
						return false;
					}
					m_timer.Day = cbDays.SelectedIndex;
				}
				else if(cbDays.Enabled)
					m_timer.Day = Convert.ToInt32(cbDays.Text);
				else
					m_timer.Day = 0;

				if(!m_timer.CheckRange())
				{
					if(bVerbose)
					{
						string strVal = "Invalid days value for " + m_stepjumpstr + " timer!";
						MessageBox.Show(strVal, "ArchestrA IDE", 
							MessageBoxButtons.OK, MessageBoxIcon.Error);
					}
					return false;
				}



				// hour
				if(cbHours.Enabled)
				{
					if(bVerbose)
						cbHours.Focus();
					// Convert.ToInt32 throws on non-numeric or empty text; the catch below turns
					// that into a false return.
					m_timer.Hour = Convert.ToInt32(cbHours.Text);
				}
				else
					m_timer.Hour = 0;



				if(!m_timer.CheckRange())
				{
					if(bVerbose)
					{
						string strVal = "Invalid hours value for " + m_stepjumpstr + " timer!";
						MessageBox.Show( strVal, "ArchestrA IDE", 
							MessageBoxButtons.OK, MessageBoxIcon.Error);
					}
					return false;
				}


				// minute
				if(cbMinutes.Enabled)
				{
					if(bVerbose)
						cbMinutes.Focus();
					m_timer.Minute = Convert.ToInt32(cbMinutes.Text);
				}
				else
					m_timer.Minute = 0;



				m_timer.Minute = Convert.ToInt32(cbMinutes.Text);
				if(!m_timer.CheckRange())
				{
					if(bVerbose)
					{
						string strVal = "Invalid minutes value for " + m_stepjumpstr + " timer!";
						MessageBox.Show( strVal, "ArchestrA IDE", 
							MessageBoxButtons.OK, MessageBoxIcon.Error);
					}
					return false;
				}


				// second
				if(bVerbose)
					cbSecs.Focus();

				// Seconds have no Enabled check, so the seconds text is parsed for every timer
				// code.
				m_timer.Second = Convert.ToInt32(cbSecs.Text);
				if(!m_timer.CheckRange())
				{
					if(bVerbose)
					{
						string strVal = "Invalid seconds value for " + m_stepjumpstr + " timer!";
						MessageBox.Show(strVal, "ArchestrA IDE", 
							MessageBoxButtons.OK, MessageBoxIcon.Error);
					}
					return false;
				}
			}
			catch 
			{
				// Any conversion failure ends up here, with one general message instead of a
				// per-part one.
				if(bVerbose)
				{
					MessageBox.Show( "Invalid timer preset!", "ArchestrA IDE", 
						MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
				return false;
			}
			return true;
		}

		private void TimeSettingChanged(object sender, System.EventArgs e)
		{
			// Silent rebuild on every edit: on success the label shows the new preset; on failure
			// the label keeps the last valid preset and only the flag drops.
			if(GenerateTimerPreset(false))
			{
				lblTimerPreset.Text = m_timer.GetTimeStr();
				m_bTimerOK = true;
			}
			else
			{
				m_bTimerOK = false;
			}
		}

		public bool GetTimerString(ref string TimerString)
		{
			// Runs verbosely so an invalid entry shows its message and gets focus. The result then
			// comes from m_bTimerOK and the label, both last set by TimeSettingChanged.
			GenerateTimerPreset(true);
			if(m_bTimerOK)
			{
				TimerString = lblTimerPreset.Text;
				return true;
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// Only sets or clears the error icon text; e.Cancel is never set, so focus may still leave
		/// the box. Int32.Parse throws on text such as "ab", which gives the integer message.
		/// </summary>
		private void cbSecs_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{
			try
			{
				int val = Int32.Parse(cbSecs.Text);
				if(val < 0 || val >= 60)
				{
					errorProvider1.SetError(cbSecs, "Seconds must be from 0 to 59.");
				}
				else
				{
					errorProvider1.SetError(cbSecs, "");
				}
			}
			catch
			{
				errorProvider1.SetError(cbSecs, "Not an integer value.");
			}
		}
		/// <summary>
		/// Same check as for seconds, accepting 0 to 59.
		/// </summary>
		private void cbMinutes_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{
			try
			{
				int val = Int32.Parse(cbMinutes.Text);
				if(val < 0 || val >= 60)
				{
					errorProvider1.SetError(cbMinutes, "Minutes must be from 0 to 59.");
				}
				else
				{
					errorProvider1.SetError(cbMinutes, "");
				}
			}
			catch
			{
				errorProvider1.SetError(cbMinutes, "Not an integer value.");
			}
		}
		/// <summary>
		/// Hours accept 0 to 23, matching the 24 list entries.
		/// </summary>
		private void cbHours_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{
			try
			{
				int val = Int32.Parse(cbHours.Text);
				if(val < 0 || val >= 24)
				{
					errorProvider1.SetError(cbHours, "Hours must be from 0 to 23.");
				}
				else
				{
					errorProvider1.SetError(cbHours, "");
				}
			}
			catch
			{
				errorProvider1.SetError(cbHours, "Not an integer value.");
			}
		}
		/// <summary>
		/// The weekly day box is list-only, so any earlier error is cleared and nothing is parsed.
		/// Monthly days are checked as displayed, from 1 to 31, and all other types from 0 to 99.
		/// </summary>
		private void cbDays_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if(m_timer.TimerType == 'W') // no validation required for weekly cyclic timers
			{
				errorProvider1.SetError(cbDays, "");
				return;
			}
			try
			{
				
				if(m_timer.TimerType == 'M') // monthly cyclic event begins with the first day
				{
					int val = Int32.Parse(cbDays.Text);
					if(val < 1 || val > 31)
					{
						errorProvider1.SetError(cbDays, "Days must be from 1 to 31.");
					}
					else
					{
						errorProvider1.SetError(cbDays, "");
					}
				}
				else 
				{
					int val = Int32.Parse(cbDays.Text);
					if(val < 0 || val > 99)
					{
						errorProvider1.SetError(cbDays, "Days must be from 0 to 99.");
					}
					else
					{
						errorProvider1.SetError(cbDays, "");
					}
				}
			}
			catch
			{
				errorProvider1.SetError(cbDays, "Not an integer value.");
			}

		}
	}
}
