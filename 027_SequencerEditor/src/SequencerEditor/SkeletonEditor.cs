/*
 * Implements part of the sequencer symbol editor form. It keeps the program name, comment and the
 * initial, final and jump step combo boxes in step with the program's step list, and it checks
 * names and lengths when focus leaves an edit control. It also reports lock states, switches alarm
 * panels on and off, sizes the in/out grid columns, and shrinks or restores the pin chart around
 * the validation output pane. m_bSeqEditorLoaded controls whether edits mark the editor dirty or
 * write data, and m_bClosingEditor suppresses validation messages while the editor closes.
 * m_SeqPrg supplies the values restored after invalid input, and the sealed COM-visible subclass
 * sets the Dictionary that every GetLocalizedText call reads.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using ArchestraEditorFramework;
using SequencerControl;

namespace SequencerEditor
{
    /// <summary>
    /// SequencerEditor class implements the Sequencer symbol editor
    /// </summary>
    public abstract partial class SequencerEditor : aaBaseEditorForm
    {
        /// <summary>
        /// Values run from 0 to 5 in declaration order, so inserting or reordering members changes
        /// their numeric values.
        /// </summary>
        public enum eIcons
        {
            eTriggerOnly = 0,
            eTimerOnly,
            eTriggerAndTimer,
            eTriggerOrTimer,
            eTriggerTimerDelay,
            eTriggerAndTimerDelay,
        }

        /// <summary>
        /// Each member is a distinct power of two, so values can be combined with bitwise OR into a
        /// set of types and tested with AND; for example, MxBoolean | MxInteger is 65.
        /// </summary>
        public enum ArchestrAMxDataType
        {
            MxBoolean = 1,
            MxQuality = 2,
            MxDataType = 4,
            MxDouble = 8,
            MxElapsedTime = 16,
            MxFloat = 32,
            MxInteger = 64,
            MxInternationalizedString = 128,
            MxCustomEnum = 256,
            MxCustomStruct = 512,
            MxReferenceType = 1024,
            MxSecurityClassificationEnum = 2048,
            MxStatus = 4096,
            MxString = 8192,
            MxTime = 16384,
        }

        /// <summary>
        /// The chart is shrunk only when the pane is not already open, so repeated output does not
        /// shrink it again; heights are clamped at zero, e.g. 350 becomes 250 but 80 becomes 0.
        /// </summary>
        private void ShowValidationOutput(string output)
        {
            // if the output form is not currently open, resize the pinchart down to accomodate it
            if (!m_ValidationOutput.IsOpen())
            {
                int newHeight;
                if (m_SeqPinChart.Size.Height > 100)
                    newHeight = m_SeqPinChart.Size.Height - 100;
                else
                    newHeight = 0;
                m_SeqPinChart.Size = new Size(m_SeqPinChart.Size.Width, newHeight);
            }

            // show the output
            m_ValidationOutput.ShowOutput(output);
        }

        /// <summary>
        /// Height is recomputed from the tab page client area rather than by adding 100 back, so a
        /// clamped shrink or a resize while the pane was open still leaves the chart fitting the
        /// tab.
        /// </summary>
        public void OnValidationOutputClosed()
        {
            m_SeqPinChart.Size = new Size(
                m_SeqPinChart.Size.Width,
                tabPageGeneral.ClientSize.Height - PinChartHeightOffset
                );
        }



        /// <summary>
        /// The name and comment assignments raise TextChanged, which calls SeqMarkDirty; that marks
        /// nothing until m_bSeqEditorLoaded is true, so setting these during load keeps the editor
        /// clean.
        /// </summary>
        public void SetPrgProperties(string name, string comment, string initialstep, string finalstep)
        {
            edtPrgName.Text = name;
            edtPrgComment.Text = comment;
            cbInitialStepName.Text = initialstep;
            cbFinalStepName.Text = finalstep;
        }

        /// <summary>
        /// Initial and final boxes get a targeted rename, add or remove; the jump-step box is
        /// always passed two empty names, which makes UpdateStepComboBox rebuild it from the full
        /// step list.
        /// </summary>
        public void UpdateAllStepNameComboBoxes(string oldstepname, string newstepname)
        {
            UpdateStepComboBox(cbInitialStepName, oldstepname, newstepname);
            UpdateStepComboBox(cbFinalStepName, oldstepname, newstepname);
            UpdateStepComboBox(m_SeqPinChart.cbJumpStepName, "", "");
        }

        /// <summary>
        /// Picks one of four cases from which names are empty: both set renames in place (or adds
        /// the new name if the old one is absent), old only removes, new only adds, and neither
        /// rebuilds the list.
        /// </summary>
        private void UpdateStepComboBox(ComboBox cb, string oldstepname, string newstepname)
        {
            if (oldstepname.Length > 0)
            {
                if (newstepname.Length > 0)
                {
                    // replace step name in combo box
                    int pos = cb.Items.IndexOf(oldstepname);
                    if (pos >= 0)
                    {
                        // Replacing by index keeps the renamed step at the same position in the
                        // list.
                        cb.Items[pos] = newstepname;
                    }
                    else
                        AddToComboBox(cb, newstepname, false);
                }
                else
                {
                    // remove the old step name from combo box
                    string save = cb.Text;
                    cb.Items.Remove(oldstepname);
                    // The displayed text saved before Remove is put back, so the box keeps showing
                    // what it showed even if it named the removed step.
                    cb.Text = save;
                }
            }
            else
            {
                if (newstepname.Length > 0)
                {
                    // add new step name to combo box
                    AddToComboBox(cb, newstepname, false);
                }
                else
                {
                    // update everything in the combo box
                    object selitem = cb.SelectedItem;
                    // The selection taken before Clear is reapplied after the box is refilled with
                    // every step name, in m_Steps order.
                    cb.Items.Clear();
                    foreach (Step step in m_SeqPrg.m_Steps)
                    {
                        AddToComboBox(cb, step.m_name, false);
                    }
                    cb.SelectedItem = selitem;
                }
            }
        }

        /// <summary>
        /// FindStringExact ignores case, so a name already present in any casing is not added
        /// again, and bSelect then has no effect.
        /// </summary>
        public void AddToComboBox(ComboBox cb, string name, bool bSelect)
        {
            if (cb.FindStringExact(name) < 0)
            {
                cb.Items.Add(name);
                if(bSelect == true)
                    cb.SelectedItem = name;
            }
        }

        /// <summary>
        /// The initial and final boxes lose both their items and their typed text.
        /// </summary>
        public void ClearAllStepNameComboBoxes()
        {
            cbInitialStepName.Items.Clear();
            cbInitialStepName.Text = "";
            cbFinalStepName.Items.Clear();
            cbFinalStepName.Text = "";
            m_SeqPinChart.cbJumpStepName.Items.Clear();
        }

        public void ClearProgNameAndComments()
        {
            edtPrgName.Text = "";
            edtPrgComment.Text = "";
        }

        public void UpdateAllJumpStepNames(string oldjumpstepname, string newjumpstepname)
        {
            m_SeqPinChart.UpdateAllJumpStepNames(oldjumpstepname, newjumpstepname);
        }

        public void UpdateInOutComboBoxes()
        {
            m_SeqPinChart.UpdateAllInOutComboBoxes();
        }

        private void EndInOutList_GridEditing()
        {
            InOutList.EndEditing(true);
        }

        /// <summary>
        /// Read-only mode counts as locked regardless of the lock control; otherwise the
        /// step-program lock state decides.
        /// </summary>
        public bool IsStepPrgLocked()
        {
            if (m_bReadOnly == true)
                return true;

            if (aaPrgStepProgramLock.GetLockState() == ArchestrA.UIGlobal.eLockState.LOCKED)
                return true;

            return false;
        }

        /// <summary>
        /// Same rule as IsStepPrgLocked, using the alias configuration lock control.
        /// </summary>
        public bool IsAliasConfigLocked()
        {
            if (m_bReadOnly == true)
                return true;

            if (aaPrgAliasConfigLock.GetLockState() == ArchestrA.UIGlobal.eLockState.LOCKED)
                return true;

            return false;
        }

        /// <summary>
        /// Unlike the two checks above, m_bReadOnly is ignored; the result is true only when all
        /// three settings lock controls are locked, and any one unlocked gives false.
        /// </summary>
        public bool IsSettingsConfigLocked()
        {
            if (aaPrgInitialCommandLock.GetLockState() != ArchestrA.UIGlobal.eLockState.LOCKED)
                return false;

            if (aaPrgHaltOnConditionErrorLock.GetLockState() != ArchestrA.UIGlobal.eLockState.LOCKED)
                return false;

            if (aaPrgHaltOnOutputErrorLock.GetLockState() != ArchestrA.UIGlobal.eLockState.LOCKED)
                return false;

            return true;
        }

        private void edtPrgName_TextChanged(object sender, EventArgs e)
        {
            //if edit changed mark config dirty
            SeqMarkDirty();
        }

        private void edtPrgComment_TextChanged(object sender, EventArgs e)
        {
            //if edit changed mark config dirty
            SeqMarkDirty();
        }

        /// <summary>
        /// The command is written through SetData only when its lock is not set and loading has
        /// finished, so selection changes made while the form fills in are not stored.
        /// </summary>
        private void cbInitialCmd_SelIndexChanged(object sender, EventArgs e)
        {
            if (aaPrgInitialCommandLock.GetLockState() != ArchestrA.UIGlobal.eLockState.LOCKED)
            {
                //if no lock and control loaded then mark for save
                if (m_bSeqEditorLoaded == true)
                {
                    SetData("PrgInitialCommand", cbInitialCmd.Text);
                }

            }
        }

        /// <summary>
        /// Names up to 32 characters pass, including an empty one; errorMsg is assigned only on
        /// failure.
        /// </summary>
        public bool ValidateStepPrgName(string name, ref string errorMsg)
        {
            int namelen = name.Length;

            if (namelen > 32)
            {
                errorMsg = GetLocalizedText("ValidStepPrgNameLength", Dictionary).ToString();
                return false;
            }
            return true; //ok
        }

        /// <summary>
        /// Same pattern as ValidateStepPrgName with a 1024-character limit.
        /// </summary>
        public bool ValidateStepPrgComment(string name, ref string errorMsg)
        {
            int namelen = name.Length;
            if (namelen > 1024)
            {
                errorMsg = GetLocalizedText("ValidStepPrgCommentLength", Dictionary).ToString();
                return false;
            }
            return true; //ok
        }


        /// <summary>
        /// This function validates a text string against object name validation requirements.
        /// Spec - it must begin with a letter or underscore and can contain alphanumeric, underscore, and dot(.).
        /// returns true if name is valid
        ///         false if there are invalid characters
        /// </summary>
        /// <param name="name"></param> string containing name to check.
        /// <param name="errorMsg"></param>  error message if global name is invalid
        /// <returns></returns>
        public bool ValidateName(string name, ref string errorMsg)
        {
            // Checks run in order: length, empty, reserved words, first character, remaining
            // characters, then the letter requirement. While the editor is closing each failure
            // returns false without setting errorMsg. "a.b_2" passes, and "9a" fails on its first
            // character.
            bool bHaveAlpha = false;

            int len = name.Length;

            if (len > 32)
            {
                if (m_bClosingEditor == true)
                    return false;
                errorMsg = GetLocalizedText("ValidNameLength", Dictionary).ToString();
                return false;
            }
            if (len == 0)
            {
                if (m_bClosingEditor == true)
                    return false;
                errorMsg = GetLocalizedText("BlankNameMessage", Dictionary).ToString();
                return false;
            }
            // The comparison ignores case, so "TRUE" and "False" are rejected as well.
            if (String.Compare("true", name, true) == 0)
            {
                if (m_bClosingEditor == true)
                    return false;
                errorMsg = GetLocalizedText("InvalidNameString", Dictionary).ToString();
                return false;
            }
            if (String.Compare("false", name, true) == 0)
            {
                if (m_bClosingEditor == true)
                    return false;
                errorMsg = GetLocalizedText("InvalidNameString", Dictionary).ToString();
                return false;
            }
            // The name is known to be non-empty here because the zero-length case returned above.
            char c = name[0];
            if (Char.IsLetter(c))
            {
                bHaveAlpha = true;
            }
            else
                if (c == '_')
                {
                    // starting underscore is valid - but needs no alphbetical character to validate.
                }
                else
                {
                    if (m_bClosingEditor == true)
                        return false;
                    errorMsg = GetLocalizedText("ValidBeginChars", Dictionary).ToString();
                    return false;
                }

            for (int i = 1; i < len; i++)
            {
                c = name[i];
                if (!Char.IsLetterOrDigit(c) && (c != '.') && (c != '_'))
                {
                    if (m_bClosingEditor == true)
                        return false;
                    errorMsg = GetLocalizedText("ValidCharsInName", Dictionary).ToString();
                    return false;
                }
                if (Char.IsLetter(c))
                {
                    bHaveAlpha = true;
                }
            }
            // A name that starts with an underscore and contains no letter, such as "_1.2", passes
            // every character check but fails here.
            if (!bHaveAlpha)
            {
                if (m_bClosingEditor == true)
                    return false;

                errorMsg = GetLocalizedText("ValidNameSpec", Dictionary).ToString();
            }

            return bHaveAlpha; //ok
        }

        /// <summary>
        /// Empty text is not checked. On failure the message is built directly from the localized
        /// length text rather than from sError, and the box reverts to m_SeqPrg.m_name and takes
        /// focus back.
        /// </summary>
        private void edtStepPrgName_Leave(object sender, EventArgs e)
        {
            if (m_bClosingEditor == true)
                return;

            if (edtPrgName.Text != String.Empty)
            {
                string sError = "error message";

                if (ValidateStepPrgName(edtPrgName.Text, ref sError) == false)
                {
                    MessageBox.Show("Step Program Name: Name is too long. " +
                        GetLocalizedText("ValidStepPrgNameLength", Dictionary).ToString(),
                        GetLocalizedText("AAIDE", Dictionary).ToString(),
                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    edtPrgName.Text = m_SeqPrg.m_name;
                    edtPrgName.Focus();
                }
            }
        }

        /// <summary>
        /// Same flow as the name box, reverting to m_SeqPrg.m_comment when the comment exceeds 1024
        /// characters.
        /// </summary>
        private void edtPrgComment_Leave(object sender, EventArgs e)
        {
            if (m_bClosingEditor == true)
                return;

            if (edtPrgComment.Text != String.Empty)
            {
                string sError = "error message";

                if (ValidateStepPrgComment(edtPrgComment.Text, ref sError) == false)
                {
                    MessageBox.Show("Step Program Comment: Comment is too long. " +
                        GetLocalizedText("ValidStepPrgCommentLength", Dictionary).ToString(),
                        GetLocalizedText("AAIDE", Dictionary).ToString(),
                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    edtPrgComment.Text = m_SeqPrg.m_comment;
                    edtPrgComment.Focus();
                }
            }
        }

        /// <summary>
        /// Applies the ValidateName rules. On failure it shows the offending text and reverts to
        /// the stored initial step, then refocuses so the user stays on the box.
        /// </summary>
        private void cbInitialStepName_Leave(object sender, EventArgs e)
        {
            if (m_bClosingEditor == true)
                return;

            if (cbInitialStepName.Text != String.Empty)
            {
                string sError = "error message";

                if (ValidateName(cbInitialStepName.Text, ref sError) == false)
                {
                    MessageBox.Show("Invalid initial step name: '" + cbInitialStepName.Text + "'\n" +
                        GetLocalizedText("ValidTextSpec", Dictionary).ToString(), "Error");
                    cbInitialStepName.Text = m_SeqPrg.m_initialstep;
                    cbInitialStepName.Focus();
                }
            }
        }

        /// <summary>
        /// Same flow as the initial step box, reverting to m_SeqPrg.m_finalstep.
        /// </summary>
        private void cbFinalStepName_Leave(object sender, EventArgs e)
        {
            if (m_bClosingEditor == true)
                return;

            if (cbFinalStepName.Text != String.Empty)
            {
                string sError = "error message";

                if (ValidateName(cbFinalStepName.Text, ref sError) == false)
                {
                    MessageBox.Show("Invalid final step name: '" + cbFinalStepName.Text + "'\n" +
                        GetLocalizedText("ValidTextSpec", Dictionary).ToString(), "Error");
                    cbFinalStepName.Text = m_SeqPrg.m_finalstep;
                    cbFinalStepName.Focus();
                }
            }
        }

        /// <summary>
        /// Each clear button passes a different flag combination to ClearConfiguration.
        /// </summary>
        private void IObtnClear_Click(object sender, EventArgs e)
        {
            ClearConfiguration(false, true, false);
        }

        private void SettingbtnClear_Click(object sender, EventArgs e)
        {
            ClearConfiguration(false, false, true);
        }

        /// <summary>
        /// The panel is enabled only for Checked, so an Indeterminate state disables it just like
        /// Unchecked.
        /// </summary>
        private void chkAlarmOnEntryOutputFailure_CheckedChanged(object sender, EventArgs e)
        {
            if (chkAlarmOnEntryOutputFailure.CheckState == CheckState.Checked)
            {
                pnlAlarmOnEntryOutputFailure.Enabled = true;
            }
            else
            {
                pnlAlarmOnEntryOutputFailure.Enabled = false;
            }
        }

        /// <summary>
        /// Same rule as the entry-output panel: only Checked enables it.
        /// </summary>
        private void chkAlarmOnExitOutputFailure_CheckedChanged(object sender, EventArgs e)
        {
            if (chkAlarmOnExitOutputFailure.CheckState == CheckState.Checked)
            {
                pnlAlarmOnExitOutputFailure.Enabled = true;
            }
            else
            {
                pnlAlarmOnExitOutputFailure.Enabled = false;
            }
        }

        /// <summary>
        /// Same rule: only Checked enables the trigger-failure panel.
        /// </summary>
        private void chkAlarmConditionTriggerFailure_CheckedChanged(object sender, EventArgs e)
        {
            if (chkAlarmConditionTriggerFailure.CheckState == CheckState.Checked)
            {
                pnlAlarmConditionTriggerFailure.Enabled = true;
            }
            else
            {
                pnlAlarmConditionTriggerFailure.Enabled = false;
            }
        }

        /// <summary>
        /// Same rule: only Checked enables the execution-halted panel.
        /// </summary>
        private void chkAlarmExecutionHalted_CheckedChanged(object sender, EventArgs e)
        {
            if (chkAlarmExecutionHalted.CheckState == CheckState.Checked)
            {
                pnlAlarmExecutionHalted.Enabled = true;
            }
            else
            {
                pnlAlarmExecutionHalted.Enabled = false;
            }
        }

        /// <summary>
        /// Below 540 pixels the widths are left as they are. Otherwise column 0 and columns 3 to 5
        /// stay fixed and columns 1 and 2 split what remains after a 60-pixel margin. For example,
        /// 600 wide gives (540 - 240) / 2 = 150 each.
        /// </summary>
        private void ResizeInOutListColumns()
        {
            int width;

            // Get the amount of space within the client area to work with
            width = this.InOutList.Size.Width;

            // if the panel gets really small - just stop resizing the columns for eternity
            // so that the columns remains a decent size. The panel will be overlapping the 
            // close button.
            // if the width goes are certain size, the columns will auto resize
            if (this.InOutList.Size.Width < 540)
                return;

            // Check to make sure the grid has been initialized yet
            if (this.InOutList.Columns.Count > 5)
            {
                width = width - 60;

                this.InOutList.Columns[0].Width = 54;
                this.InOutList.Columns[1].Width = (width - 240) / 2;
                this.InOutList.Columns[2].Width = (width - 240) / 2;
                this.InOutList.Columns[3].Width = 80;
                this.InOutList.Columns[4].Width = 80;
                this.InOutList.Columns[5].Width = 80;
            }
        }

        /// <summary>
        /// Does nothing before loading finishes; afterwards it sets the editor's own dirty flag and
        /// also calls the base MarkDirty.
        /// </summary>
        public void SeqMarkDirty()
        {
            if (m_bSeqEditorLoaded == true)
            {
                m_bSeqEditorDirty = true;
                MarkDirty();
            }
        }
    }
}

/// <summary>
/// _SequencerEditor extends the SequencerEditor class
/// It is registered as an Automation Object.
/// </summary>
[
    ProgId("ArchestrA.Sequencer.1"),
    ClassInterface(ClassInterfaceType.AutoDual),
    Guid("9E293B68-7AB5-4B1E-BA70-E68EE0599330")
]

public sealed class _SequencerEditor : SequencerEditor.SequencerEditor
{
    /// <summary>
    /// The class carries fixed COM ProgId and Guid attributes, so changing them changes how it is
    /// registered. The Dictionary set here is the one every GetLocalizedText call in the editor
    /// reads.
    /// </summary>
    public _SequencerEditor()
    {
        Dictionary = "ArchestrA:Sequencer1.aaDCT";
    }
}
