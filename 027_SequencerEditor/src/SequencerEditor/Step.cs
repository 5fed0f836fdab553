/*
 * Models one sequencer step: its name, two encoded condition strings (the step condition, and the
 * jump condition with its target step name) and two collections of name/value output assignments
 * applied on entry and on exit. Each condition packs a three-character condition code, a
 * one-character write-on-exit code, an 11-character timer preset, a '|' separator and a trigger
 * name from position 16 onward. The getters and setters slice and rebuild that layout and ask the
 * owning SequencerProgram to validate codes and hold the in/out table. StepCollection keeps the
 * steps in order, derives 1-based step numbers from list position and passes renames and value
 * changes on to every step.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Xml;
using ArchestrA.EditorFramework.DesignPane;	// For the Logger class

namespace SequencerEditor
{
	/// <summary>
	/// The Step class contains the Name of the Step and a list of outputs.
	/// </summary>
	public class Step  
	{
		/// <summary>
		/// Step name as shown in the step list; StepNameExists compares it case-sensitively.
		/// </summary>
		public string					m_name;
		/// <summary>
		/// Encoded step condition, laid out as code[0..2], write-on-exit[3], timer preset[4..14],
		/// '|'[15], trigger name[16..]. Example: "TAS!00:00:05:00|Tag1".
		/// </summary>
		public string					m_stepcondition;
		/// <summary>
		/// Encoded jump condition, using the same layout as m_stepcondition.
		/// </summary>
		public string					m_jumpcondition;
		/// <summary>
		/// Name of the step to jump to; it is stored and displayed as given, with no check that
		/// such a step exists.
		/// </summary>
		public string					m_jumpstepname;
		/// <summary>
		/// Outputs written when the step is entered; serialized under ONENTRY.
		/// </summary>
		public OutValCollection			m_OnEntryOuts;
		/// <summary>
		/// Outputs written when the step is exited; serialized under ONEXIT.
		/// </summary>
		public OutValCollection			m_OnExitOuts;
		//
		// The following are used to speed up lookup when checking trigger spec and timer spec on step
		//
		private SequencerProgram		m_SeqPrg;

		/// <summary>
		/// SeqPrg must not be null, because nearly every method reaches through it for validation,
		/// step numbering and the in/out table.
		/// </summary>
		public Step (string name, string stepcondition, string jumpcondition, string jumpstepname, SequencerProgram SeqPrg)
		{
			m_name = name;
			// A null or empty condition becomes the 16-character always-true default with a zero
			// preset and no trigger. As a result, later code that indexes position 0 of a
			// condition never sees an empty string from here.
			if (stepcondition == null  || stepcondition.Length == 0)
			{
				m_stepcondition = "111!00:00:00:00|";
			}
			else
			{
				m_stepcondition = stepcondition;
			}

			if (jumpcondition == null || jumpcondition.Length == 0)
			{
				m_jumpcondition = "111!00:00:00:00|";
			}
			else
			{
				m_jumpcondition = jumpcondition;
			}
			m_jumpstepname = jumpstepname;
			m_SeqPrg = SeqPrg;
			// Both output collections start empty; they are filled later through
			// AddOnEntryOut/AddOnExitOut, GetOutputValues or GetXMLOutputValues.
			m_OnEntryOuts = new OutValCollection();
			m_OnExitOuts = new OutValCollection();
		}

		//
		// Overrides.
		//
		public override string ToString()
		{
			return m_name;
		}

		/// <summary>
		/// Hands the step to the editor, which adds it to the step view.
		/// </summary>
		public void AddToList(SequencerEditor SeqEditor)
		{
			SeqEditor.AddStep(this);
		}

		/// <summary>
		/// Fills columns 0 to 10 of an existing row. The row must already have at least 11
		/// subitems, or the indexer throws.
		/// </summary>
		public void UpdateStepList(ListViewItem lvi)
		{
			// The step number is looked up from the step's position each time, so it follows any
			// reordering.
			lvi.SubItems[ 0 ].Text			= m_SeqPrg.GetStepNumber(this).ToString();
			lvi.SubItems[ 1 ].Text		= m_name;
			lvi.SubItems[ 2 ].Text		= this.GetStepConditionCode();
			lvi.SubItems[ 3 ].Text		= this.GetStepTrigger();
			lvi.SubItems[ 4 ].Text		= this.GetStepTimer();
			lvi.SubItems[ 5 ].Text = this.GetStepWriteOnExitCode();
			lvi.SubItems[ 6 ].Text		= this.GetJumpConditionCode();
			lvi.SubItems[ 7 ].Text		= this.GetJumpTrigger();
			lvi.SubItems[ 8 ].Text		= this.GetJumpTimer();
			lvi.SubItems[ 9 ].Text = this.GetJumpWriteOnExitCode();
			lvi.SubItems[ 10 ].Text	= this.m_jumpstepname;
		}

		public string GetStepCondition()
		{
			return m_stepcondition;
		}

		public string GetStepConditionCode()
		{
			return GetConditionCode(m_stepcondition);
		}

		public SequencerProgram.eCondType GetStepConditionType()
		{
			return GetConditionType(m_stepcondition);
		}

		public SequencerProgram.eCondType GetJumpConditionType()
		{
			return GetConditionType(m_jumpcondition);
		}

		/// <summary>
		/// Classifies a condition by its first three characters. A valid trigger followed by "--"
		/// is trigger only, and followed by D, A or O plus a valid timer code it is delay, AND or
		/// OR. "--" followed by a timer code is timer only, and "111" is always true. Every other
		/// pattern falls to always false, including a valid trigger with an invalid timer code.
		/// Example: "tOR!..." gives eTriggerOrTimer when 't' and 'R' pass the program's checks.
		/// </summary>
		public SequencerProgram.eCondType GetConditionType(string condition)
		{
			// A condition shorter than three characters makes an index or Substring call throw;
			// the catch turns that into eAlwaysFalse.
			try
			{
				// Check First Code is one of T, F, t, f, or c
				if (IsValidTriggerCode(condition[0]))
				{
					if (condition[1]=='-')		// 2nd is -
					{
						if (condition[2]=='-')	// 3rd is -
						{
							return SequencerProgram.eCondType.eTriggerOnly;
						}
					}
					else if (condition[1]=='D')
					{
						if (IsValidTimerCode(condition[2]))
						{
							return SequencerProgram.eCondType.eTriggerTimerDelay;
						}
					}
					else if (condition[1]=='A')
					{
						if (IsValidTimerCode(condition[2]))
						{
							return SequencerProgram.eCondType.eTriggerAndTimer;
						}
					}
					else if (condition[1]=='O')
					{
						if (IsValidTimerCode(condition[2]))
						{
							return SequencerProgram.eCondType.eTriggerOrTimer;
						}
					}
				}
				else if (condition[0]=='-')
				{
					if (condition[1]=='-')	// 2nd is -
					{
						if (IsValidTimerCode(condition[2]))
						{
							return SequencerProgram.eCondType.eTimerOnly;
						}
					}
				}
				else if (condition.Substring(0,3) == "111")
				{
					return SequencerProgram.eCondType.eAlwaysTrue;
				}
				// Otherwise just assume it's Transfer Immediate/FALSE
				return SequencerProgram.eCondType.eAlwaysFalse;
			}
			catch
			{
				return SequencerProgram.eCondType.eAlwaysFalse;
			}
		}

		/// <summary>
		/// Index 0 exists because the constructor and the set methods always leave at least three
		/// characters.
		/// </summary>
		public SequencerProgram.eTrigType GetStepTriggerType()
		{
			return GetTriggerType(m_stepcondition[0]);
		}

		public SequencerProgram.eTrigType GetJumpTriggerType()
		{
			return GetTriggerType(m_jumpcondition[0]);
		}

		/// <summary>
		/// Only T, F, t, f and c map to a trigger type; '-', '1', '0' and any other character give
		/// eNoTrig.
		/// </summary>
		public SequencerProgram.eTrigType GetTriggerType(char triggercode)
		{
			switch (triggercode)
			{
				case 'T':
					return SequencerProgram.eTrigType.eOnTrue;
				case 'F':
					return SequencerProgram.eTrigType.eOnFalse;
				case 't':
					return SequencerProgram.eTrigType.eToTrue;
				case 'f':
					return SequencerProgram.eTrigType.eToFalse;
				case 'c':
					return SequencerProgram.eTrigType.eOnChange;
				default:
					return SequencerProgram.eTrigType.eNoTrig;
			}
		}

		public SequencerProgram.eTimerType GetStepTimerType()
		{
			return GetTimerType(m_stepcondition);
		}

		public SequencerProgram.eTimerType GetJumpTimerType()
		{
			return GetTimerType(m_jumpcondition);
		}

		/// <summary>
		/// Reads only position 2 and ignores the condition type. "T--" and "111" both yield
		/// eNoTimer because '-' and '1' hit the default case.
		/// </summary>
		private SequencerProgram.eTimerType GetTimerType(string condition)
		{
			try
			{
				switch (condition[2])
				{
					case 'S':
						return SequencerProgram.eTimerType.eSimple;
					case 'R':
						return SequencerProgram.eTimerType.eRetentive;
					case 'N':
						return SequencerProgram.eTimerType.eNonRetentive;
					case 'M':
						return SequencerProgram.eTimerType.eCyclicMonth;
					case 'W':
						return SequencerProgram.eTimerType.eCyclicWeek;
					case 'd':
						return SequencerProgram.eTimerType.eCyclicDay;
					case 'h':
						return SequencerProgram.eTimerType.eCyclicHour;
					case 'm':
						return SequencerProgram.eTimerType.eCyclicMinute;
					default:
						return SequencerProgram.eTimerType.eNoTimer;
				}
			}
			catch
			{
				return SequencerProgram.eTimerType.eNoTimer;
			}
		}

		/// <summary>
		/// Trigger code and timer code validity are decided by the SequencerProgram, not by this
		/// class.
		/// </summary>
		private bool IsValidTriggerCode(char triggercode)
		{
			return m_SeqPrg.IsValidTriggerCode(triggercode);
		}

		private bool IsValidTimerCode(char timercode)
		{
			return m_SeqPrg.IsValidTimerCode(timercode);
		}

		public string GetStepTrigger()
		{
			return GetTrigger(ref m_stepcondition);
		}

		public void SetStepTrigger(string name)
		{
			SetTrigger(name, ref m_stepcondition);
		}

		/// <summary>
		/// Returns the first character as a string, or "" if the condition is empty.
		/// </summary>
		public string GetStepTriggerCode()
		{
			try
			{
				return m_stepcondition.Substring(0,1);
			}
			catch
			{
				return "";
			}
		}

		public string GetStepTimer()
		{
			return GetTimer(m_stepcondition);
		}

		/// <summary>
		/// The timer type enum is passed by its numeric value. The returned character is right only
		/// if those values follow GetTimerCode's 1 to 8 numbering.
		/// </summary>
		public char GetStepTimerCode()
		{
			return GetTimerCode((int) GetStepTimerType());
		}

		/// <summary>
		/// Position 3 holds the write-on-exit code that SetStepCondition inserts after the
		/// three-character condition code.
		/// </summary>
		public string GetStepWriteOnExitCode()
		{
			if (m_stepcondition.Length > 3)
				return m_stepcondition.Substring(3,1);
			else
				return "!";		// Default to Every Cycle
		}

		public string GetJumpCondition()
		{
			return m_jumpcondition;
		}

		public string GetJumpConditionCode()
		{
			return GetConditionCode(m_jumpcondition);
		}

		public string GetJumpWriteOnExitCode()
		{
			if (m_jumpcondition.Length > 3)
				return m_jumpcondition.Substring(3,1);
			else
				return "!";		// Default to Every Cycle
		}

		/// <summary>
		/// A condition shorter than three characters is shown as "000", the same code GetCondCode
		/// produces for transfer-false.
		/// </summary>
		private string GetConditionCode(string condition)
		{
			return condition.Length >= 3 ? condition.Substring(0,3) : "000";
		}

		public string GetJumpTrigger()
		{
			return GetTrigger(ref m_jumpcondition);
		}

		public void SetJumpTrigger(string name)
		{
			SetTrigger(name, ref m_jumpcondition);
		}

		/// <summary>
		/// Returns everything from position 16 onward, which is the trigger name; it returns ""
		/// when nothing is there or the string is shorter. The condition is taken by ref because it
		/// may be rewritten while XML is loading.
		/// </summary>
		private string GetTrigger(ref string condition)
		{
			try
			{
				// During an XML load, a condition whose first character is not a valid trigger
				// code should carry no trigger. Any text found at position 16 is logged as a
				// warning and cut off, so the stored condition ends at the '|' separator.
				if (m_SeqPrg.m_bLoadingXMLFromFile)
				{
					if (IsValidTriggerCode(condition[0]))
					{
						return condition.Substring(16);
					}
					else
					{
						string stepname;
						string localcondition = condition;

						if (condition.Length > 16)
						{
							stepname = String.Format(Convert.ToString(m_SeqPrg.m_SeqEditor.GetLocalizedText("InvalidTriggerSpecified","ArchestrA:Sequencer1.aadct")),m_name,localcondition,localcondition.Substring(16));
							Logger.LogWarning(stepname);
							condition = localcondition.Substring(0,16);
						}
						return "";
					}
				}
				else
				{
					// Outside loading, no check is made: text after position 16 is returned even
					// if the condition type has no trigger.
					return condition.Substring(16);
				}
			}
			catch
			{
				return "";
			}
		}

		/// <summary>
		/// Replaces everything from position 16 onward with the new name, keeping the code,
		/// write-on-exit, preset and separator. If the condition is shorter than 16 characters,
		/// Remove throws before any assignment, so the condition is left unchanged and a message
		/// box reports the error.
		/// </summary>
		private void SetTrigger(string name, ref string condition)
		{
			try
			{
				condition = condition.Remove(16, condition.Length - 16);
				condition = condition.Insert(16, name);
			}
			catch (System.Exception ex)
			{
				MessageBox.Show(String.Format("SetTrigger caught exception: {0}", ex.Message));
			}
		}

		public string GetJumpTimer()
		{
			return GetTimer(m_jumpcondition);
		}

		public char GetJumpTimerCode()
		{
			return GetTimerCode((int) GetJumpTimerType());
		}

		//
		// GetTimer
		//
		private string GetTimer(string condition)
		{
			try
			{
				return condition.Substring(4,11);
			}
			catch
			{
				return "00:00:00:00";
			}
		}

		/// <summary>
		/// Rebuilds the whole step condition from its parts. The layout holds only if
		/// WriteOnExitCode is one character and TimerPreset is 11 characters, since the getters
		/// slice at fixed offsets. Example: CondType 4, TrigType 1, TimerType 1, "!",
		/// "00:00:05:00", "Tag1" gives "TAS!00:00:05:00|Tag1". The method always returns true.
		/// </summary>
		public bool SetStepCondition(int CondType, int TrigType, string Trigger, int TimerType, string TimerPreset, string WriteOnExitCode)
		{
			m_stepcondition = GetCondCode(CondType, TrigType, TimerType) +
							  WriteOnExitCode +
							  TimerPreset +
							  '|' +
							  Trigger;
			return true;
		}

		/// <summary>
		/// Same construction as SetStepCondition, applied to the jump condition.
		/// </summary>
		public bool SetJumpCondition(int CondType, int TrigType, string Trigger, int TimerType, string TimerPreset, string WriteOnExitCode)
		{
			m_jumpcondition = GetCondCode(CondType, TrigType, TimerType) +
							  WriteOnExitCode +
							  TimerPreset +
							  '|' +
							  Trigger;
			return true;
		}

		/// <summary>
		/// Produces the three-character condition code that GetConditionType later parses back.
		/// Cases 0 and 1 ignore the trigger and timer arguments, and any CondType outside 0 to 6
		/// yields "000".
		/// </summary>
		private string GetCondCode(int CondType, int TrigType, int TimerType)
		{ 
			switch (CondType)
			{
				case 0:
					return "111";				// TRANSFER-IMMEDIATE
				case 1:
					return "000";				// TRANSFER-FALSE
				case 2:
					// An out-of-range TrigType yields '-', so the code becomes "---".
					// GetConditionType then classifies it as always false, because "--" followed
					// by '-' is not a valid timer code.
					return GetTriggerCode(TrigType) + "--";	// Trigger Only
				case 3:
					return "--" + GetTimerCode(TimerType);	// Timeout of specified timer only
				case 4:
					return GetTriggerCode(TrigType) + "A" + GetTimerCode(TimerType);  // AND (Timeout) of specified timer
				case 5:
					return GetTriggerCode(TrigType) + "O" + GetTimerCode(TimerType);  // OR	(Timeout) of specified timer
				case 6:
					return GetTriggerCode(TrigType) + "D" + GetTimerCode(TimerType);  // Wait (Delay then Transfer when Timeout)
				default:
					return "000";		// TRANSFER-FALSE
			}
		}

		/// <summary>
		/// The numbering 1 to 5 is the reverse of GetTriggerType's character mapping; 0 or any
		/// unknown value gives '-'.
		/// </summary>
		private char GetTriggerCode(int TriggerType)
		{  
			switch (TriggerType)
			{
				case 1:
					return 'T';
				case 2:
					return 'F';
				case 3:
					return 't'	;
				case 4:
					return 'f'	;
				case 5:
					return 'c'	;
				default:
					return '-';
			}
	}


		private char GetTimerCode(int TimerType)
		{
			switch (TimerType)
			{
				case 1:
					return 'S';		// Simple Timer
				case 2:
					return 'R';		// Retentive Timer
				case 3:
					return 'N';		// Non-retentive Timer
				case 4:
					return 'M';		// Cyclic Month
				case 5:
					return 'W';		// Cyclic Week
				case 6:
					return 'd';		// Cyclic Day
				case 7:
					return 'h';		// Cyclic Hour
				case 8:
					return 'm';		// Cyclic Minute
				default:
					return '-';		// No Timer
			}
		}

		/// <summary>
		/// Validates the list view first. If validation fails, it returns the failing row's index
		/// and leaves the stored outputs untouched. Otherwise it clears the chosen collection,
		/// refills it row by row in list order and returns -1. Because of this return convention,
		/// callers test for a value of 0 or more to detect failure.
		/// </summary>
		public int GetOutputValues(SequencerControl.ListViewH OutList, int namesubitemindex, int valuesubitemindex, bool bOnEntry)
		{
			int returncode = this.ValidateOutputValueList(OutList, namesubitemindex, valuesubitemindex);
			if (returncode >= 0)
			{
				return returncode;
			}

			if (bOnEntry)
			{
				m_OnEntryOuts.Clear();
				foreach (ListViewItem lvi in OutList.Items)
				{
					this.AddOnEntryOut(lvi.SubItems[namesubitemindex].Text, lvi.SubItems[valuesubitemindex].Text);
				}
			}
			else
			{
				m_OnExitOuts.Clear();
				foreach (ListViewItem lvi in OutList.Items)
				{
					this.AddOnExitOut(lvi.SubItems[namesubitemindex].Text, lvi.SubItems[valuesubitemindex].Text);
				}
			}
			return -1;
		}

		/// <summary>
		/// Checks rows in order and stops at the first bad one, showing a message box. A row fails
		/// on a name rejected by the editor's ValidateName, on a name already seen earlier in the
		/// list, or on an empty value. Names are compared upper-cased, so "Out1" and "OUT1" count
		/// as duplicates.
		/// </summary>
		private int ValidateOutputValueList(SequencerControl.ListViewH OutList, int namesubitemindex, int valuesubitemindex)
		{
			// The queue serves only as a membership list of upper-cased names already accepted.
			Queue io_MatchList = new Queue(OutList.Items.Count);
			String strErrorMessage;
			foreach (ListViewItem lvi in OutList.Items)
			{
				// Compare, validate aliasnames
				strErrorMessage = "error message";
				if (!m_SeqPrg.m_SeqEditor.ValidateName(lvi.SubItems[namesubitemindex].Text, ref strErrorMessage))
				{
					MessageBox.Show("Invalid alias name: '" + lvi.SubItems[namesubitemindex].Text + "' in " + OutList.SeqName + "\n" + m_SeqPrg.m_SeqEditor.GetLocalizedText("ValidTextSpec", m_SeqPrg.m_SeqEditor.Dictionary).ToString(),
						"Alias validation", MessageBoxButtons.OK, MessageBoxIcon.Warning);
					return lvi.Index;	//IsFailed
				}
				// Check if duplicate binding
				if (io_MatchList.Contains(lvi.SubItems[namesubitemindex].Text.ToUpper()))
				{
					MessageBox.Show("Cannot process duplicate output assignments of '" + lvi.SubItems[namesubitemindex].Text + "' in " + OutList.SeqName, "ArchestrA IDE");
					return lvi.Index;	//IsFailed
				}
				io_MatchList.Enqueue(lvi.SubItems[namesubitemindex].Text.ToUpper());

				if (lvi.SubItems[valuesubitemindex].Text == "")
				{
					MessageBox.Show("Values cannot be empty in " + OutList.SeqName, "ArchestrA IDE");
					return lvi.Index;	//IsFailed
				}
			}
			return -1;		//IsSuccess
		}

		/// <summary>
		/// Reads OUT children of ONENTRY and ONEXIT nodes and adds them to the step, returning
		/// false at the first rejected assignment. Assignments added before a failure stay in the
		/// step. badOutput and badValue report the failing pair and are reset to "" on entry.
		/// </summary>
		public bool GetXMLOutputValues(XmlNode nodeStep, bool checkAliasCfgLocked, ref string badOutput, ref string badValue)
		{
			badOutput = ""; 
			badValue = "";
			foreach (XmlNode nodeOut in nodeStep.ChildNodes)
			{
				if (nodeOut.Name == "ONENTRY")
				{
					foreach (XmlNode nodeAssign in nodeOut.ChildNodes)
					{
						if (nodeAssign.Name == "OUT")
						{
							string io_Name	= nodeAssign.Attributes.GetNamedItem("name").Value;
							string io_Value	= nodeAssign.Attributes.GetNamedItem("value").Value;

							// When checkAliasCfgLocked is false, every assignment is accepted.
							// When it is true, the output name must already exist in the program's
							// in/out table.
							if (m_SeqPrg.m_InOuts.ContainsKey(io_Name) || !checkAliasCfgLocked)
							{
								// Compare, validate aliasnames
								string strErrorMessage = "";
								bool bvalid = m_SeqPrg.m_SeqEditor.ValidateName(io_Value, ref strErrorMessage);
								// With the check on, a value that passes ValidateName is treated
								// as an alias and must also exist in the in/out table. A value
								// that fails ValidateName is accepted as it stands.
								if (checkAliasCfgLocked)
								{
									if (bvalid)
									{
										if (m_SeqPrg.m_InOuts.ContainsKey(io_Value))
										{
											this.AddOnEntryOut(io_Name, io_Value);
										}
										else
										{
											badOutput = io_Name;
											badValue = io_Value;
											return false;
										}
									}
									else
									{
										this.AddOnEntryOut(io_Name, io_Value);
									}
								}
								else
								{
									this.AddOnEntryOut(io_Name, io_Value);
								}
							}
							else
							{
								badOutput = io_Name;
								return false;
							}
						}
					}
				}

				// ONEXIT is handled exactly like ONENTRY, but fills the on-exit collection.
				if (nodeOut.Name == "ONEXIT")
				{
					foreach (XmlNode nodeAssign in nodeOut.ChildNodes)
					{
						if (nodeAssign.Name == "OUT")
						{
							string io_Name	= nodeAssign.Attributes.GetNamedItem("name").Value;
							string io_Value	= nodeAssign.Attributes.GetNamedItem("value").Value;

							if (m_SeqPrg.m_InOuts.ContainsKey(io_Name) || !checkAliasCfgLocked)
							{
								// Compare, validate aliasnames
								string strErrorMessage = "";
								bool bvalid = m_SeqPrg.m_SeqEditor.ValidateName(io_Value, ref strErrorMessage);
								if (checkAliasCfgLocked)
								{
									if (bvalid)
									{
										if (m_SeqPrg.m_InOuts.ContainsKey(io_Value))
										{
											this.AddOnExitOut(io_Name, io_Value);
										}
										else
										{
											badOutput = io_Name;
											badValue = io_Value;
											return false;
										}
									}
									else
									{
										this.AddOnExitOut(io_Name, io_Value);
									}
								}
								else
								{
									this.AddOnExitOut(io_Name, io_Value);
								}
							}
							else
							{
								badOutput = io_Name;
								return false;
							}
						}
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Returns the 1-based position in the program's step list.
		/// </summary>
		public int GetStepNumber()
		{
			return m_SeqPrg.GetStepNumber(this);
		}

		/// <summary>
		/// Shows both output collections sorted by each name's index in allAliases, then renumbers
		/// the rows from 1. It also removes each shown key from the matching unused-alias table.
		/// Every output name must be a key of allAliases holding an int, or the unboxing cast
		/// fails.
		/// </summary>
		public void DisplayOutputValues(ListView OnEntryList, ListView OnExitList, Hashtable allAliases, ref Hashtable UnusedAliasesOnEntry, ref Hashtable UnusedAliasesOnExit)
		{
			OnEntryList.Items.Clear();
			OnExitList.Items.Clear();
			int count = 1;

			int OnEntryKey;
			int OnEntryPrevKey = 0;
			int OnEntryNextKey;

			// Insertion sort into the list view, with the alias key kept in the row text until the
			// renumbering pass. Example: keys 5, 2, 7, 3 arrive. 5 is appended, 2 goes before 5, 7
			// is appended, and 3 goes before 5, giving 2, 3, 5, 7 and then rows 1 to 4.
			foreach (OutVal o in m_OnEntryOuts)
			{
				// Get parameter index from master aliasnames list
				OnEntryKey = (int) allAliases[o.m_name];
				//
				ListViewItem lvi  = new ListViewItem(OnEntryKey.ToString());
				lvi.SubItems.Add(o.m_name);
				lvi.SubItems.Add(o.m_value);

				//
				// When insert to ListView, must order by Key
				//
				if(count==1 || OnEntryKey > OnEntryPrevKey)
				{
					// First row or greatest Key, insert at the end
					OnEntryList.Items.Add(lvi);
					// The previous key is updated only on append, so it always holds the largest
					// key placed so far.
					OnEntryPrevKey = OnEntryKey;
				}
				else
				{
					// A key equal to existing keys is placed after them, because the search stops
					// only at a strictly larger key.
					int i;
					for(i=0; i < OnEntryList.Items.Count; i++)
					{
						OnEntryNextKey = System.Convert.ToInt32(OnEntryList.Items[i].Text);
						if (OnEntryKey < OnEntryNextKey)
						{
							break;
						}
					}
					OnEntryList.Items.Insert(i, lvi);
				}
				if (UnusedAliasesOnEntry.ContainsKey(OnEntryKey))
				{
					UnusedAliasesOnEntry.Remove(OnEntryKey);
				}

				count = count + 1;
			}
			// Renumber Output position to allow out-of-order addition
			for (int i = 0; i<OnEntryList.Items.Count; i++)
			{
				OnEntryList.Items[i].Text = String.Format ("{0}", (i+1) );
			}

			//
			// On exit
			//
			count = 1;
			int OnExitKey;
			int OnExitPrevKey = 0;
			int OnExitNextKey;

			foreach (OutVal o in m_OnExitOuts)
			{
				// Get parameter index from master aliasnames list
				OnExitKey = (int) allAliases[o.m_name];
				//
				ListViewItem lvi  = new ListViewItem(OnExitKey.ToString());
				lvi.SubItems.Add(o.m_name);
				lvi.SubItems.Add(o.m_value);

				//
				// When insert to ListView, must order by Key
				//
				if(count==1 || OnExitKey > OnExitPrevKey)
				{
					// First row or greatest Key, insert at the end
					OnExitList.Items.Add(lvi);
					OnExitPrevKey = OnExitKey;
				}
				else
				{
					int i;
					for(i=0; i < OnExitList.Items.Count; i++)
					{
						OnExitNextKey = System.Convert.ToInt32(OnExitList.Items[i].Text);
						if (OnExitKey < OnExitNextKey)
						{
							break;
						}
					}
					OnExitList.Items.Insert(i, lvi);
				}
				if (UnusedAliasesOnExit.ContainsKey(OnExitKey))
				{
					UnusedAliasesOnExit.Remove(OnExitKey);
				}

				count = count + 1;
			}
			// Renumber Output position to allow out-of-order addition
			for (int i = 0; i<OnExitList.Items.Count; i++)
			{
				OnExitList.Items[i].Text = String.Format ("{0}", (i+1) );
			}
		}

		/// <summary>
		/// Writes an ONENTRY or ONEXIT element only when that collection has items, in the element
		/// and attribute shape GetXMLOutputValues reads back.
		/// </summary>
		public void FillXMLOutputNode(XmlDocument xmlDoc, XmlElement nodeStep)
		{
			if (m_OnEntryOuts.Count > 0)
			{
				XmlElement onEntryNode = xmlDoc.CreateElement("ONENTRY");
				nodeStep.AppendChild(onEntryNode);
				foreach (OutVal o in m_OnEntryOuts)
				{
          XmlElement OutNode = xmlDoc.CreateElement("OUT");
          OutNode.SetAttribute("name", o.m_name);
          OutNode.SetAttribute("value", o.m_value);
          onEntryNode.AppendChild(OutNode);
				}
			}
			if (m_OnExitOuts.Count > 0)
			{
				XmlElement onExitNode = xmlDoc.CreateElement("ONEXIT");
				nodeStep.AppendChild(onExitNode);
				foreach (OutVal o in m_OnExitOuts)
				{
          XmlElement OutNode = xmlDoc.CreateElement("OUT");
          OutNode.SetAttribute("name", o.m_name);
          OutNode.SetAttribute("value", o.m_value);
          onExitNode.AppendChild(OutNode);
				}
			}
		}

		//
		// The following two functions manages the list of ON STEP assignments.
		//
		public void AddOnEntryOut(string name, string val)
		{
			m_OnEntryOuts.AddOrUpdate(name, val);
			m_SeqPrg.CreateInOut(name);		// Since the output may not resolve to any known input/output, we'll create it
		}

		public void AddOnExitOut(string name, string val)
		{
			m_OnExitOuts.AddOrUpdate(name, val);
			m_SeqPrg.CreateInOut(name);		// Since the output may not resolve to any known input/output, we'll create it
		}

		//
		// When a name is changed, the steps need to be informed.  This function is called to automatically
		// update the outputs of a step.  oldname didn't have to exist in the assignments, in which case, the
		// rename() call will just be a noop.
		//
		public void ReplaceInOutName(string oldname, string newname)
		{
			m_OnEntryOuts.Rename(oldname, newname);
			m_OnExitOuts.Rename(oldname, newname);
			// Also Step trigger and Jump trigger if any
			if (String.Compare(oldname, GetStepTrigger(),true) == 0)
			{
				SetStepTrigger(newname);
			}
			if (String.Compare(oldname, GetJumpTrigger(),true) == 0)
			{
				SetJumpTrigger(newname);
			}
		}

		//
		// When a name is removed, the steps need to be informed.  This function is called to automatically
		// update the outputs of a step.
		//
		public void RemoveInOutName(string name)
		{
			m_OnEntryOuts.Remove(name);
			m_OnExitOuts.Remove(name);
		}
		
		//
		// GenerateAllReferencedInOuts creates all inputs and outputs referenced by this step
		//
		public void GenerateAllReferencedInOuts()
		{
			foreach (OutVal o in m_OnEntryOuts)
			{
				m_SeqPrg.CreateInOut(o.m_name);
			}
			foreach (OutVal o in m_OnExitOuts)
			{
				m_SeqPrg.CreateInOut(o.m_name);
			}

			// Original 1.0 load code omitted Step Jump triggers
			string triggerSpec = this.GetStepTrigger();
			if(triggerSpec != "")
			{
				m_SeqPrg.CreateInOut(triggerSpec);
			}
			triggerSpec = this.GetJumpTrigger();
			if(triggerSpec != "")
			{
				m_SeqPrg.CreateInOut(triggerSpec);
			}
		}

		/// <summary>
		/// Each output name adds to the on-entry or on-exit count. A value adds to the input count
		/// only if it is a known in/out name, so literal values are skipped. Non-empty step and
		/// jump triggers count as inputs too.
		/// </summary>
		public void UpdateAllOutputReferenceCounts()
		{
			foreach (OutVal o in m_OnEntryOuts)
			{
				m_SeqPrg.AddOnEntryReferenceCount(o.m_name);
				if (m_SeqPrg.m_InOuts.ContainsKey(o.m_value))
				{
					m_SeqPrg.AddInputReferenceCount(o.m_value);
				}
			}
			foreach (OutVal o in m_OnExitOuts)
			{
				m_SeqPrg.AddOnExitReferenceCount(o.m_name);
				if (m_SeqPrg.m_InOuts.ContainsKey(o.m_value))
				{
					m_SeqPrg.AddInputReferenceCount(o.m_value);
				}
			}
			// Original 1.0 load code omitted Step Jump triggers
			string triggerSpec = this.GetStepTrigger();
			if(triggerSpec != "")
			{
				m_SeqPrg.AddInputReferenceCount(triggerSpec);
			}
			triggerSpec = this.GetJumpTrigger();
			if(triggerSpec != "")
			{
				m_SeqPrg.AddInputReferenceCount(triggerSpec);
			}
		}

		/// <summary>
		/// Adds one row for this step only if ioname appears somewhere in it, matched
		/// case-insensitively. The row holds step number, name, input count, on-entry output count
		/// and on-exit output count. The input count adds up value matches in both collections and
		/// matches of the step and jump triggers.
		/// </summary>
		public void UpdateInOutStepCrossReferences(string ioname, ListView InOutStepCrossReference)
		{
			int inputcount = 0;
			int trigcount = 0;
			int jumptrigcount = 0;
			int outputcount = 0;
			int onexitoutputcount = 0;

			if (String.Compare(ioname, GetStepTrigger(),true)==0)		// Trigger
			{
				trigcount++;
			}
			if (String.Compare(ioname, GetJumpTrigger(),true)==0)		// Jump Trigger
			{
				jumptrigcount++;
			}

			// Count references as either OnEntry or OnExit outputs
			foreach (OutVal o in m_OnEntryOuts)
			{
				if (String.Compare(ioname, o.m_name,true) == 0)
				{
					outputcount += 1;
				}
				if (String.Compare(ioname, o.m_value,true) == 0)
				{
					inputcount += 1;
				}
			}
			foreach (OutVal o in m_OnExitOuts)
			{
				if (String.Compare(ioname, o.m_name,true) == 0)
				{
					onexitoutputcount += 1;
				}
				if (String.Compare(ioname, o.m_value,true) == 0)
				{
					inputcount += 1;
				}
			}

			if ((trigcount > 0) || (jumptrigcount > 0) || (outputcount > 0) || (onexitoutputcount > 0) || (inputcount > 0))
			{
				ListViewItem lvi = new ListViewItem(GetStepNumber().ToString());
				lvi.SubItems.Add(m_name);
				inputcount = inputcount + trigcount + jumptrigcount;
				lvi.SubItems.Add(inputcount.ToString());
				lvi.SubItems.Add(outputcount.ToString());
				lvi.SubItems.Add(onexitoutputcount.ToString());
				InOutStepCrossReference.Items.Add(lvi);
			}
		}

		/// <summary>
		/// An alias counts as an input here if it is either trigger or any output's value, compared
		/// ignoring case.
		/// </summary>
		public bool IsReferencedAsInput(string aliasname)
		{
			if (String.Compare(aliasname, GetStepTrigger(),true) == 0 ||
				String.Compare(aliasname, GetJumpTrigger(),true) == 0 )
			{
				return true;
			}

			foreach (OutVal o in m_OnEntryOuts)
			{
				if (String.Compare(o.m_value, aliasname, true) == 0)
				{
					return true;
				}
			}
			foreach (OutVal o in m_OnExitOuts)
			{
				if (String.Compare(o.m_value, aliasname, true) == 0)
				{
					return true;
				}
			}
			return false;
		}
		/// <summary>
		/// An alias counts as an output here if it is the name of any on-entry or on-exit
		/// assignment, compared ignoring case.
		/// </summary>
		public bool IsReferencedAsOutput(string aliasname)
		{
			foreach (OutVal o in m_OnEntryOuts)
			{
				if (String.Compare(o.m_name, aliasname, true) == 0)
				{
					return true;
				}
			}
			foreach (OutVal o in m_OnExitOuts)
			{
				if (String.Compare(o.m_name, aliasname, true) == 0)
				{
					return true;
				}
			}
			return false;
		}
	}


	/// <summary>
	/// Ordered list of steps. A step's number is its index plus one, so reordering renumbers steps
	/// without any stored number.
	/// </summary>
	public class StepCollection : CollectionBase
	{
		/// <summary>
		/// Passing this to Add appends. Add also appends for any index greater than Count.
		/// </summary>
		public const int AtTheEnd = -1;

		public StepCollection()
		{
		}

		public void Add(Step s, int where)
		{
			if (where < 0 || where > this.List.Count)
			{
				this.List.Add(s);
			}
			else
			{
				this.List.Insert(where, s);
			}
		}

		public void Remove(Step s)
		{
			int index = this.List.IndexOf(s);
	
			// Check to see if there is a step at the supplied index.
			if (index >= 0)
			{
				// Remove the Step at the supplied index.
				this.List.RemoveAt(index);
			}
		}

		/// <summary>
		/// Returns 0 for a step that is not in the list, since IndexOf gives -1.
		/// </summary>
		public int GetStepNumber(Step s)
		{
			return this.List.IndexOf(s) + 1;
		}

		/// <summary>
		/// target_index is applied to the list after the source is removed, so a target of Count
		/// appends. The pin chart is then reordered with the same pair of indices so both stay in
		/// step.
		/// </summary>
		public void MovePosition(int target_index, int source_index, SequencerEditor seqeditor)
		{
			Step s = (Step) this.List[source_index];
			this.List.RemoveAt(source_index);
			this.Add(s, target_index);

			seqeditor.m_SeqPinChart.Reorder(source_index, target_index);
		}

		/// <summary>
		/// Clears the editor's step view and re-adds every step in list order, so the displayed
		/// numbers match positions.
		/// </summary>
		public void UpdateStepList(SequencerEditor seqeditor)
		{
			seqeditor.ClearSteps();
			foreach (Step s in List)
			{
				seqeditor.AddStep(s);
			}
		}

		public bool StepNameExists(string name)
		{
			foreach (Step s in List)
			{
				if (s.m_name == name)
				{
					return true;
				}
			}
			return false;
		}

		public void RenameInOuts(string oldName, string newName)
		{
			foreach (Step s in List)
			{
				s.ReplaceInOutName(oldName, newName);
			}
		}
		/// <summary>
		/// Rewrites matching assignment values across all steps, comparing ignoring case. Output
		/// names and triggers are not changed.
		/// </summary>
		public void UpdateOutputValues(string oldValue, string newValue)
		{
			foreach (Step s in List)
			{
				foreach (OutVal o in s.m_OnEntryOuts)
				{
					if (String.Compare(o.m_value, oldValue, true) == 0)
					{
						o.m_value = newValue;
					}
				}
				foreach (OutVal o in s.m_OnExitOuts)
				{
					if (String.Compare(o.m_value, oldValue, true) == 0)
					{
						o.m_value = newValue;
					}
				}
			}
		}
	 }
}
