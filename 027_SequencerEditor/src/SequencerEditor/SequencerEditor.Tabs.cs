/*
 * Handles the editor's step-program, alias and settings tabs by routing UI events to the program
 * model m_SeqPrg and the chart view m_SeqPinChart. Almost every edit calls SeqMarkDirty; on apply,
 * a dirty editor serializes the alias configuration and the step program and writes them with
 * SetData to "PrgAliasConfig" and "PrgStepProgram", the same attributes read back on load. Import,
 * export and clear share SelectDataType, which offers the step program, aliases and settings
 * sections, with locked sections disabled. InOutList shows one alias per row in six cells: a
 * 1-based number, the name, the attribute, and three reference values. Editing a cell runs
 * MouseDown capture, then MouseUp start, then validation, then SubItemChanged, which pushes the
 * value into the model using m_currentRow and m_currentCol.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Schema;
using System.Resources;

using ArchestraEditorFramework;
using SequencerControl;

namespace SequencerEditor
{
    public abstract partial class SequencerEditor : aaBaseEditorForm
    {
        #region Editor StepProgram


        /// <summary>
        /// Creates a step with an empty name and comment and opens name editing on it in the chart
        /// right away, so the user names the new step at once.
        /// </summary>
        public void btnNewStep_Click(object sender, System.EventArgs e)
        {
            // The two fixed strings and the flag are passed unchanged to CreateStep, which returns
            // the step that the chart then edits.
            Step s = m_SeqPrg.CreateStep("", "", "111!00:00:00:00|", "000|00:00:00:00|", "", true);
            m_SeqPinChart.EditStepName(s);
            SeqMarkDirty();
        }

        /// <summary>
        /// Only sets the dirty flag; the chosen command is read back from cbInitialCmd.Text through
        /// GetSetting.
        /// </summary>
        public void cmbInitialCmd_Changed(object sender, System.EventArgs e)
        {
            // set dirty flag
            SeqMarkDirty();
        }

        /// <summary>
        /// The button's enabled state is managed by EnableDeleteStepBtn, which keeps it disabled
        /// while the step program is locked.
        /// </summary>
        private void btnDeleteStep_Click(object sender, System.EventArgs e)
        {
            m_SeqPinChart.DeleteSelectedStep();
            SeqMarkDirty();
        }

        #endregion

        #region Editor AliasConfig tab

        /// <summary>
        /// Adds an output, marks the editor dirty and writes the alias configuration attribute at
        /// once; UpdateIoCfgAttribute returns early when the alias configuration is locked. It then
        /// scrolls the chart's output list to its end and opens name editing on the last output
        /// column.
        /// </summary>
        private void btnNewOutput_Click(object sender, System.EventArgs e)
        {
            m_SeqPrg.CreateNewOutput();
            SeqMarkDirty();
            UpdateIoCfgAttribute();

            btnValidateSteps.Enabled = true;

            // scroll to the end of the list
            int drawArea = 0;
            // Sums the widths of column pairs, leaving out the last pair. Example: six columns of
            // 40,60,40,60,40,60 give i = 0 and 2, so drawArea = 100 + 100 = 200. With fewer than
            // three columns the loop does not run and the scroll is 0.
            int columnSize = 0;
            for (int i = 0; i < m_SeqPinChart.OutputList.Columns.Count - 2; i += 2)
            {
                columnSize = m_SeqPinChart.OutputList.Columns[i].Width + m_SeqPinChart.OutputList.Columns[i + 1].Width;
                drawArea = drawArea + columnSize;
            }
            m_SeqPinChart.OutputList.Scroll(drawArea, 0);

            // start editing
            m_SeqPinChart.m_OutputColumns.EditNameAt(m_SeqPinChart.m_OutputColumns.Count - 1);
        }

        private void btnDeleteOutput_Click(object sender, System.EventArgs e)
        {
            // The validate button is disabled only when the model holds no aliases and no steps.
            m_SeqPinChart.RemoveSelectedColumn();

            if (m_SeqPrg.m_InOuts.GetCount() == 0 && m_SeqPrg.m_Steps.Count == 0)
            {
                EnableValidateButton(false);
            }
        }


        #endregion

        #region Published EVENTS for saving / Updating Sequencer Editor

        /// <summary>
        /// A visible jump-step combo means an in-place step edit is still open. It is ended first
        /// so its value reaches the model before any attribute is serialized. Attributes are then
        /// rewritten only when the dirty flag is set.
        /// </summary>
        private void SequencerEditor_OnApplied(object sender, System.EventArgs e)
        {
            if (m_SeqPinChart.cbJumpStepName.Visible)
            {
                m_SeqPinChart.StepList_EndEditing();
            }
            if (m_bSeqEditorDirty == true)
            {
                UpdateAllAttributes();
            }
        }

        private void UpdateAllAttributes()
        {
            // Aliases are written before steps. Each update returns without writing when its own
            // section is locked.
            UpdateIoCfgAttribute(); // update IOs as well...
            UpdateStepsAttributes();
        }

        private void PinChartEditor_UpdateDocuement()
        {
        }

        #endregion

        #region EDITOR SETTINGS
        private void btnImportSteps_Click(object sender, System.EventArgs e)
        {
            // All three sections start checked, but SelectAndLoadFromFile enables only the
            // sections that the file contains and that are not locked. The output step reference
            // counts are recomputed after loading.
            SelectAndLoadFromFile(true, true, true);
            m_SeqPrg.UpdateAllOutputStepReferenceCounts();
        }

        private void btnSaveSteps_Click(object sender, System.EventArgs e)
        {
            // Only the step program starts checked, but all three sections are offered in the
            // dialog.
            SelectAndSaveToFile(true, false, false);
        }

        /// <summary>
        /// Copies the program name, comment and initial and final step texts from the controls into
        /// the model first, so the export includes edits that have not been applied yet. The three
        /// flags are passed by ref, so the user's choices in the dialog decide what SaveToFile
        /// writes.
        /// </summary>
        private void SelectAndSaveToFile(bool bStepPrg, bool bInOuts, bool bSettings)
        {
            // first get actual text from the edit control
            m_SeqPrg.SetPrgProperties(edtPrgName.Text, edtPrgComment.Text, cbInitialStepName.Text, cbFinalStepName.Text);

            // The three true values make every section available; bImportExport true keeps the
            // default settings label, and bAliasRef false keeps the default alias label.
            if (SelectDataType("Select data to export", true, true, true, ref bStepPrg, ref bInOuts, ref bSettings, true, false))
            {
                SaveFileDialog dlg = new SaveFileDialog();

                dlg.DefaultExt = "xml";
                dlg.Filter = "Xml documents (*.xml)|*.xml";

                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    try
                    {
                        m_SeqPrg.SaveToFile(dlg.FileName, bStepPrg, bInOuts, bSettings);
                    }
                    catch (XmlException)
                    {
                        // Only XmlException is caught here.
                        MessageBox.Show("Invalid XML File.");
                    }
                }
            }
        }

        private void pinChart1_PinChartChange(System.Object sender)
        {
        }

        /// <summary>
        /// Asks the base form for "beo:AttributeBrowser" and converts the answer to a string;
        /// Convert.ToString turns a null object into an empty string. An empty result returns the
        /// default, so browsing from "Tank.Level" with nothing chosen gives back "Tank.Level".
        /// </summary>
        private String BrowserForAttribute(String strDefault)
        {
            Object obj = GetData("beo:AttributeBrowser");
            String sSelectedItem = System.Convert.ToString(obj);

            if (sSelectedItem == String.Empty)
                sSelectedItem = strDefault;

            return sSelectedItem;
        }


        // when text is changed in ComboBox this case gets ot only when value is changed by selection
        private void cbInitialStepNameChanged(object sender, System.EventArgs e)
        {
            SeqMarkDirty();
        }

        // when text is changed in ComboBox this case gets ot only when value is changed by selection
        private void cbLastStepNameChanged(object sender, System.EventArgs e)
        {
            SeqMarkDirty();

        }

        private void aaStepNumSecurityClass_DataChanged(object sender, DataChangeEventArgs e)
        {
        }
        #endregion

        #region EDITOR IN/OUTs

        private void label2_Click(object sender, System.EventArgs e)
        {

        }

        /// <summary>
        /// Empties the alias list rows and the chart's output columns, then marks the editor dirty.
        /// </summary>
        public void ClearInOuts()
        {
            foreach (ListViewItem l in InOutList.Items)
            {
                l.SubItems[1].Text = "";
            }
            InOutList.Items.Clear();

            m_SeqPinChart.ClearOutputColumns();
            SeqMarkDirty();
        }

        private void btnImportInOuts_Click(object sender, System.EventArgs e)
        {
            SelectAndLoadFromFile(false, true, false);
        }

        /// <summary>
        /// Shows an open dialog and probes the chosen file with GetFileContents. It then lets the
        /// user pick among the sections that exist in the file and are not locked, and loads the
        /// selected ones. The editor is marked dirty after any confirmed load attempt, including
        /// one that ended in XmlException.
        /// </summary>
        private void SelectAndLoadFromFile(bool bStepPrg, bool bInOuts, bool bSettings)
        {
            bool bStepPrgAvailable = false;
            bool bInOutsAvailable = false;
            bool bSettingsAvailable = false;

            OpenFileDialog dlg = new OpenFileDialog();

            dlg.DefaultExt = "xml";
            dlg.Filter = "Xml documents (*.xml)|*.xml";

            if (dlg.ShowDialog() == DialogResult.OK)
            {
                if (GetFileContents(dlg.FileName, out bStepPrgAvailable, out bInOutsAvailable, out bSettingsAvailable))
                {
                    // Example: a file with STEPS and SETTINGS but no ALIASES, opened while the
                    // step program is locked, leaves only the settings option enabled.
                    if (SelectDataType("Select data to import",
                        bStepPrgAvailable && !IsStepPrgLocked(),       //    bool bStepPrgAvailable,
                        bInOutsAvailable && !IsAliasConfigLocked(),           //    bool bInOutsAvailable, 
                        bSettingsAvailable && !IsSettingsConfigLocked(),          //    bool bSettingsAvailable, 
                        ref bStepPrg,
                        ref bInOuts,
                        ref bSettings,
                        true,
                        false))
                    {
                        try
                        {
                            // The wait cursor is shown only for the duration of LoadFromFile.
                            this.Cursor = Cursors.WaitCursor;
                            m_SeqPrg.LoadFromFile(dlg.FileName, bStepPrg, bInOuts, bSettings);
                            this.Cursor = Cursors.Default;
                        }
                        catch (XmlException)
                        {
                            MessageBox.Show("Invalid XML File.", "ArchestrA IDE");
                        }
                        SeqMarkDirty();
                    }
                }
                else
                {
                    // Reached whenever GetFileContents returns false. That happens when the root
                    // is not SEQ_PRG and also after a load error, in which case the "XML Error"
                    // message has already been shown before this one.
                    MessageBox.Show(@"File does not contain sequencer data.", @"ArchestrA IDE", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
        }

        /// <summary>
        /// Loads the whole file and returns true only when the root element is SEQ_PRG, even if it
        /// has none of the three sections. Each out flag reports whether the STEPS, ALIASES or
        /// SETTINGS child exists. Example: &lt;SEQ_PRG&gt;&lt;STEPS/&gt;&lt;/SEQ_PRG&gt; returns
        /// true with only bStepPrgAvailable set. Out parameters must be assigned on every path,
        /// which is why each early return sets all three to false.
        /// </summary>
        private bool GetFileContents(string FileName, out bool bStepPrgAvailable, out bool bInOutsAvailable, out bool bSettingsAvailable)
        {
            XmlDocument xmldoc = new XmlDocument();
            // With no resolver, external resources such as DTDs and external entities are not
            // fetched while the file loads.
            xmldoc.XmlResolver = null;

            try
            {
                xmldoc.Load(FileName);
            }
            catch (Exception e)
            {
                MessageBox.Show("XML Error: " + e.Message, this.GetLocalizedText("ArchestrAIDE", Dictionary).ToString(),
                                               MessageBoxButtons.OK, MessageBoxIcon.Warning);

                bStepPrgAvailable = false;
                bInOutsAvailable = false;
                bSettingsAvailable = false;
                return false;
            }

            // Because the path is relative to the document node, it matches only a root element
            // named SEQ_PRG.
            XmlNode SeqNode = xmldoc.SelectSingleNode("SEQ_PRG");

            if (SeqNode == null)
            {
                bStepPrgAvailable = false;
                bInOutsAvailable = false;
                bSettingsAvailable = false;
                return false;
            }


            SeqNode = xmldoc.SelectSingleNode("SEQ_PRG/STEPS");
            if (SeqNode != null)
                bStepPrgAvailable = true;
            else
                bStepPrgAvailable = false;

            SeqNode = xmldoc.SelectSingleNode("SEQ_PRG/ALIASES");
            if (SeqNode != null)
                bInOutsAvailable = true;
            else
                bInOutsAvailable = false;

            SeqNode = xmldoc.SelectSingleNode("SEQ_PRG/SETTINGS");
            if (SeqNode != null)
                bSettingsAvailable = true;
            else
                bSettingsAvailable = false;

            return true;
        }

        #endregion

        #region Editor constructor and Attributes changers
        /// <summary>
        /// Initializes the model, then loads the alias configuration and the step program from
        /// their attributes. A null attribute leaves that part as Initialize left it. It then
        /// applies the initial command and disables controls for read-only mode and for each locked
        /// section. Reference counts are recomputed before m_bSeqEditorLoaded is set, as the last
        /// step.
        /// </summary>
        private void SequencerEditor_Loaded(object sender, System.EventArgs e)
        {
            m_SeqPrg.Initialize();

            m_SeqPinChart.MoveSplitter(0);

            // GetData returns an object; the cast yields null when the attribute has no value, and
            // loading is then skipped.
            string SeqAliasConfig = (string)GetData("PrgAliasConfig", "value");
            if (SeqAliasConfig != null)
            {
                m_SeqPrg.LoadInOuts(SeqAliasConfig);
            }

            string SeqStepProgram = (string)GetData("PrgStepProgram", "value");
            if (SeqStepProgram != null)
            {
                m_SeqPrg.LoadSteps(SeqStepProgram);
            }

            // initial command
            if (aaPrgInitialCommandLock.GetLockState() == (int)LockState.UnlockedAndLocked)
            {
                // When locked, the value is assigned directly rather than through SetInitialCmd,
                // which would refuse and show a lock message. The combo is then disabled.
                cbInitialCmd.SelectedItem = GetData("PrgInitialCommand", "value").ToString();
                cbInitialCmd.Enabled = false;
            }
            else
            {
                SetInitialCmd(GetData("PrgInitialCommand", "value").ToString());
            }

            if (m_bReadOnly == true)
            {
                cbInitialCmd.Enabled = false;
                cbInitialStepName.Enabled = false;
                cbFinalStepName.Enabled = false;
            }

            if (IsStepPrgLocked())
            {
                btnAddStep.Enabled = false;
                btnDeleteStep.Enabled = false;
                edtPrgName.Enabled = false;
                edtPrgComment.Enabled = false;
                cbInitialStepName.Enabled = false;
                cbFinalStepName.Enabled = false;
            }

            if (IsAliasConfigLocked())
            {
                btnAddInOut.Enabled = false;
                btnDeleteInOut.Enabled = false;
                btnAddOutput.Enabled = false;
                btnDeleteOutput.Enabled = false;
                m_SeqPinChart.OutputListHeaderPanel.Enabled = false;
            }

            m_SeqPrg.UpdateAllOutputStepReferenceCounts();
            m_bSeqEditorLoaded = true;
        }



        /// <summary>
        /// Refuses with a message when the initial command lock is in the UnlockedAndLocked state.
        /// SetSetting routes the "InitialCommand" setting through here, so a settings reset is
        /// blocked by the same lock.
        /// </summary>
        private void SetInitialCmd(string cmd_value)
        {
            if (aaPrgInitialCommandLock.GetLockState() == (int) LockState.UnlockedAndLocked)
            {
                MessageBox.Show("Cannot set 'Initial Command' due to locked state", "ArchestrA IDE");
                return;
            }

            cbInitialCmd.SelectedItem = cmd_value;
        }


        /// <summary>
        /// Does nothing while the step program is locked. Otherwise it copies the current name,
        /// comment and step-name texts into the model, then writes the serialized steps to
        /// "PrgStepProgram". Called on apply and before validation.
        /// </summary>
        public void UpdateStepsAttributes()
        {
            if (IsStepPrgLocked())
                return;

            // first get actual text from the edit control
            m_SeqPrg.SetPrgProperties(edtPrgName.Text, edtPrgComment.Text, cbInitialStepName.Text, cbFinalStepName.Text);

            //   this change will update the object
            String SaveStepStr = m_SeqPrg.SaveSteps();
            SetData("PrgStepProgram", "value", SaveStepStr);
        }

        /// <summary>
        /// Writes the model's serialized alias configuration to "PrgAliasConfig" unless the alias
        /// configuration is locked.
        /// </summary>
        private void UpdateIoCfgAttribute()
        {
            if (IsAliasConfigLocked()) return;

            String SaveIOStr = m_SeqPrg.SaveIOConfiguration();
            SetData("PrgAliasConfig", "value", SaveIOStr);
        }
        #endregion

        /// <summary>
        /// Keeps both views in step: the alias name goes into the chart, and a new row goes into
        /// the list.
        /// </summary>
        public void AppendInOut(InOut io)
        {
            m_SeqPinChart.AppendAliasName(io.m_name);
            AppendToInOutList(io);
        }
        /// <summary>
        /// An index inside the list overwrites that row and renumbers it as inx + 1. A larger index
        /// first pads with blank rows until Count equals inx, then appends. Example: Count 2 and
        /// inx 4 add blank rows at 2 and 3, and the alias lands at index 4 numbered "5". A negative
        /// index skips the padding and appends at the end.
        /// </summary>
        public void UpdateInOutListAt(int inx, InOut io)
        {
            // update the item in the list or append it

            if (inx >= 0 && inx < InOutList.Items.Count)
            {
                ListViewItem lvi = InOutList.Items[inx];
                lvi.Text = (inx + 1).ToString();
                lvi.SubItems[1].Text = io.m_name;
                lvi.SubItems[2].Text = io.m_attr;
                lvi.SubItems[3].Text = io.m_inputref.ToString();
                lvi.SubItems[4].Text = io.m_onentryref.ToString();
                lvi.SubItems[5].Text = io.m_onexitref.ToString();
            }
            else
            {
                while (inx > InOutList.Items.Count)
                {
                    // Six texts are given, so padding rows have as many sub-items as real rows.
                    string[] strs = new string[6] { "", "", "", "", "", "" };
                    ListViewItem lvi = new ListViewItem(strs);
                    InOutList.Items.Add(lvi);
                }

                AppendToInOutList(io);
            }
        }

        /// <summary>
        /// An index outside the list is ignored.
        /// </summary>
        public void UpdateInOutListAliasNameAt(int inx, string name)
        {
            if (inx >= 0 && inx < InOutList.Items.Count)
            {
                ListViewItem lvi = InOutList.Items[inx];
                lvi.SubItems[1].Text = name;
            }
        }
        /// <summary>
        /// The row number is Count + 1 at the moment of appending. Cells 1 to 5 hold the name, the
        /// attribute and the three reference values that the delete and validation code read by
        /// these positions.
        /// </summary>
        public void AppendToInOutList(InOut io)
        {
            ListViewItem lvi = new ListViewItem((InOutList.Items.Count + 1).ToString());
            lvi.SubItems.Add(io.m_name);
            lvi.SubItems.Add(io.m_attr);
            lvi.SubItems.Add(io.m_inputref.ToString());
            lvi.SubItems.Add(io.m_onentryref.ToString());
            lvi.SubItems.Add(io.m_onexitref.ToString());

            InOutList.Items.Add(lvi);
        }
        // update item numbering after deleting some item...
        public void RemoveInOut(string name)
        {
            int iNewIndex = -1;

            // Remove from list control
            foreach (ListViewItem lvi in InOutList.Items)
            {
                if (0 == String.Compare(lvi.SubItems[1].Text, name, true))
                {
                    iNewIndex = lvi.Index;
                    InOutList.Items.Remove(lvi);
                    break;
                }
            }

            // renumber List View entries
            int i = 1;
            foreach (ListViewItem lvi in InOutList.Items)
            {
                lvi.Text = i.ToString();
                i++;
            }

            if (InOutList.Items.Count > 0)
            {
                if (iNewIndex < 0) iNewIndex = 0;
                if (iNewIndex >= InOutList.Items.Count) iNewIndex = InOutList.Items.Count - 1;
                InOutList.Items[iNewIndex].Selected = true;
            }

            RemoveOutputColumn(name);
        }
        /// <summary>
        /// Renames only the first row whose name matches ignoring case, in the list only; it
        /// neither marks the editor dirty nor touches the chart or the model.
        /// </summary>
        public void RenameInOutName(string oldname, string newname)
        {
            foreach (ListViewItem lvi in InOutList.Items)
            {
                if (0 == String.Compare(lvi.SubItems[1].Text, oldname, true))
                {
                    lvi.SubItems[1].Text = newname;
                    return;
                }
            }
        }

        /// <summary>
        /// Updates the chart first, then the list row at the same index; an index outside the list
        /// leaves the list unchanged.
        /// </summary>
        public void AddOrUpdateAliasNameAt(int inx, string name)
        {
            m_SeqPinChart.AddOrUpdateAliasNameAt(inx, name);
            UpdateInOutListAliasNameAt(inx, name);
            SeqMarkDirty();
        }

        public void RemoveOutputColumn(string name)
        {
            m_SeqPinChart.RemoveOutputColumn(name);
            SeqMarkDirty();
        }

        /// <summary>
        /// Clearing the steps also disables validation; AddStep enables it again.
        /// </summary>
        public void ClearSteps()
        {
            m_SeqPinChart.EraseSteps();
            SeqMarkDirty();

            btnValidateSteps.Enabled = false;
        }

        public void AddStep(Step s)
        {
            m_SeqPinChart.Add(s);
            btnValidateSteps.Enabled = true;
        }

        /// <summary>
        /// After the chart removes the step, the step-name combo boxes are updated with the removed
        /// name and an empty replacement.
        /// </summary>
        public void RemoveStep(Step s)
        {
            // references from aliases will be removed by OnRemove method AND Ref Count is updated by collections
            m_SeqPinChart.Remove(s);
            UpdateAllStepNameComboBoxes(s.m_name, "");
            SeqMarkDirty();
        }

        /// <summary>
        /// Starts from the row's item rectangle, moves x right by the widths of all preceding
        /// columns, and uses the target column's width. Example: widths 30, 100 and 80 with column
        /// 2 give x = rc.X + 130 and width 80. A column index at or beyond Count returns
        /// Rectangle.Empty.
        /// </summary>
        private Rectangle GetBounds(ListView lv, int row, int column)
        {
            if (column >= lv.Columns.Count)
                return Rectangle.Empty;

            Rectangle rc = lv.GetItemRect(row);
            int x = rc.X;
            // -- sum up column widths
            int i;
            for (i = 0; i < column; i++)
                x += lv.Columns[i].Width;
            rc.X = x;
            rc.Width = lv.Columns[i].Width;

            return rc;
        }

        /// <summary>
        /// Hit-tests the item under the point, then walks the columns from the item's left edge,
        /// adding widths until x falls inside one. Example: widths 30, 100 and 80 from left 0 with
        /// x = 50 skip column 0, because 50 is not below 30, and return 1, because 50 is below 130.
        /// It returns -1 when no item is hit or x lies past the last column.
        /// </summary>
        public int GetSubItemAt(ListView lv, int x, int y, out ListViewItem item)
        {
            item = lv.GetItemAt(x, y);
            if (item != null)
            {
                Rectangle rc = item.GetBounds(ItemBoundsPortion.Entire);
                int left = rc.Left;
                for (int i = 0; i < lv.Columns.Count; i++)
                {
                    ColumnHeader h = lv.Columns[i];
                    if (x < left + h.Width)
                        return h.Index;
                    left += h.Width;
                }
            }

            return -1;
        }
        #region Editor SHOW Controls / ListView events

        /// <summary>
        /// Acts on the item and sub-item captured in MouseDown. Column 1 opens name editing. When
        /// the step program is locked, a name that the model reports as referenced as an input or
        /// output cannot be edited. Column 2 opens the attribute box unless it is already showing.
        /// Column 0 sets m_currentCol to 0, so a later SubItemChanged changes nothing. Other
        /// columns return before m_currentCol is updated.
        /// </summary>
        private void InOutList_MouseUp(object sender, MouseEventArgs e)
        {
            if (IsAliasConfigLocked())
                return;

            if (InOutList.m_curItem == null)
                return;

            switch (InOutList.m_curSubInx)
            {
                case 0:
                    break;
                case 1:		// edit Name
                    if (IsStepPrgLocked())
                    {
                        if (m_SeqPrg.IsReferencedAsInput(InOutList.m_curItem.SubItems[1].Text)
                            || m_SeqPrg.IsReferencedAsOutput(InOutList.m_curItem.SubItems[1].Text))
                            return;
                    }

                    // The editor is marked dirty when editing starts, even if the value is left
                    // unchanged.
                    SeqMarkDirty();
                    m_edtName.inx = InOutList.m_curItem.Index;
                    InOutList.StartEditing(m_edtName, InOutList.m_curItem, InOutList.m_curSubInx, 0);
                    m_currentRow = m_edtName.inx;
                    break;
                case 2:     // edit attribute
                    SeqMarkDirty();
                    if (!m_attributeBox.Visible)
                    {
                        InOutList.StartEditing(m_attributeBox, InOutList.m_curItem, InOutList.m_curSubInx, 0);
                    }

                    m_currentRow = InOutList.m_curItem.Index;
                    break;
                default:
                    return;
            }
            m_currentCol = InOutList.m_curSubInx;
        }

        /// <summary>
        /// Ends any open in-place edit before capturing the item and sub-item under the pointer,
        /// which MouseUp then reads through m_curItem and m_curSubInx.
        /// </summary>
        private void InOutList_MouseDown(object sender, MouseEventArgs e)
        {
            InOutList.EndEditing(true);
            InOutList.CaptureItemAt(e.X, e.Y);
        }

        private void HideControls()
        {
            m_edtName.Visible = false;
            m_attributeBox.Visible = false;
        }

        /// <summary>
        /// Finished edits are applied using m_currentRow and m_currentCol, which MouseUp or
        /// buttonNewOutput_Click set when editing began.
        /// </summary>
        private void InOutList_SubItemChangedEventHandler(object sender, SubItemChangedEventArgs e)
        {
            UpdateCurrentInOutFromChart();
        }

        /// <summary>
        /// Only name edits (sub-item 1) are checked; every other column is accepted. An empty name
        /// is rejected. Uniqueness is tested on the edit box text and its row index, so the edited
        /// row does not clash with itself.
        /// </summary>
        private bool InOutList_ValidateControlValue(ref string strValue)
        {
            // alias name validation.....
            if (InOutList.m_editSubItem == 1)
            {
                if (strValue.Length == 0)
                {
                    MessageBox.Show("Invalid alias name: ''\nThe name cannot be blank.",
                                    "Alias validation",
                                    MessageBoxButtons.OK,
                                    MessageBoxIcon.Warning);
                    return false;
                }

                if (!IsAliasNameUnique(m_edtName.Text, m_edtName.inx))
                {
                    string msg = string.Format(Convert.ToString(GetLocalizedText("AliasNameMustBeUnique", "ArchestrA:Sequencer1.aadct")), m_edtName.Text);
                    MessageBox.Show(msg,
                                    "Alias validation",
                                    MessageBoxButtons.OK,
                                    MessageBoxIcon.Warning);
                    return false;
                }
            }

            return true;
        }

        private void InOutList_MoveRow(int inxto, int inxfrom)
        {
            // Row moves are ignored while the alias configuration is locked; otherwise the model
            // performs the move with this editor passed along.
            if (IsAliasConfigLocked())
                return;

            m_SeqPrg.MoveInOut(inxto, inxfrom, this);
            SeqMarkDirty();
        }
        #endregion


        /// <summary>
        /// Compares against every row except inx, ignoring case. Example: rows "Valve1" and "Pump",
        /// with inx 1 and name "valve1", match row 0 and return false. Passing inx -1 compares
        /// against all rows.
        /// </summary>
        public bool IsAliasNameUnique(string strName, int inx)
        {
            for (int i = 0; i < InOutList.Items.Count; i++)
            {
                if (i != inx)
                {
                    if (0 == String.Compare(InOutList.Items[i].SubItems[1].Text, strName, true))
                    {
                        return false;
                    }
                }
            }

            return true;
        }


        /// <summary>
        /// For a name edit, the old name is taken from the model before the rename is attempted. If
        /// the model refuses, the list cell is reset to the model's current name and the chart is
        /// left alone; on success the chart alias is renamed from old to new. For an attribute
        /// edit, the attribute is set on the alias named in column 1 of the same row. A negative
        /// m_currentRow does nothing.
        /// </summary>
        private void UpdateCurrentInOutFromChart()
        {
            if (m_currentRow >= 0)
            {
                if (m_currentCol == 1)
                {
                    string oldname = m_SeqPrg.m_InOuts[m_currentRow].m_name;
                    string newname = InOutList.Items[m_currentRow].SubItems[1].Text;

                    if (!m_SeqPrg.RenameInOut(m_currentRow, InOutList.Items[m_currentRow].SubItems[1].Text))
                    {
                        InOutList.Items[m_currentRow].SubItems[1].Text = m_SeqPrg.m_InOuts[m_currentRow].m_name;
                        return;
                    }
                    m_SeqPinChart.RenameAlias(oldname, newname);
                    SeqMarkDirty();
                }
                else if (m_currentCol == 2)
                {
                    m_SeqPrg.SetIoAttributeName(InOutList.Items[m_currentRow].SubItems[1].Text,
                        InOutList.Items[m_currentRow].SubItems[2].Text);
                    SeqMarkDirty();
                }
            }
        }

        /// <summary>
        /// After adding an output, it selects the last list row and sets m_currentRow and
        /// m_currentCol to that row and column 1. The SubItemChanged that follows the edit is then
        /// treated as a rename.
        /// </summary>
        private void buttonNewOutput_Click(object sender, System.EventArgs e)
        {
            m_SeqPrg.CreateNewOutput();
            SeqMarkDirty();
            btnValidateSteps.Enabled = true;
            // select last row and start editing its name
            int inx = InOutList.Items.Count - 1;
            InOutList.Items[inx].Selected = true;

            m_edtName.inx = inx;
            m_currentRow = inx;
            m_currentCol = 1;

            InOutList.StartEditing(m_edtName, InOutList.Items[inx], 1, 0);
        }

        private void cbOutputNames_KeyPress(object sender, KeyPressEventArgs e)
        {
            char ch = e.KeyChar;
        }

        private void btnClearSteps_Click(object sender, System.EventArgs e)
        {
            ClearConfiguration(true, false, false);
        }

        /// <summary>
        /// Offers only the unlocked sections, with the labels "Settings (Reset)" and "Aliases
        /// (References)". An aliases-only clear gets its own warning; any other choice gets the
        /// general confirmation. When the step program is kept, only unreferenced aliases are
        /// removed; clearing both removes all aliases. The cross-reference list is emptied on every
        /// confirmed clear. Settings are reset through SetSetting, so a locked setting refuses with
        /// a message and keeps its value.
        /// </summary>
        private void ClearConfiguration(bool bStepPrgClear, bool bInOutsClear, bool bSettingsClear)
        {
            if (SelectDataType("Select data to clear",
                !IsStepPrgLocked(),                //    bool bStepPrgAvailable, 
                !IsAliasConfigLocked(),                  //    bool bInOutsAvailable, 
                !IsSettingsConfigLocked(),             //    bool bSettingsAvailable, 
                ref bStepPrgClear,
                ref bInOutsClear,
                ref bSettingsClear,
                false,
                true))
            {
                String Caption = Convert.ToString(GetLocalizedText("AAIDE", "ArchestrA:Sequencer1.aadct"));

                if (bInOutsClear && !bStepPrgClear)
                {
                    if (MessageBox.Show("All unused aliases will be removed. All attribute references of used aliases will be cleared. There is no undo for this function.\nDo you want to continue?",
                        Caption, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.No)
                        return;
                }
                else if (MessageBox.Show("Do you really want to clear the selected sections?\nThere is no undo for this function",
                        Caption, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.No)
                    return;

                this.Cursor = Cursors.WaitCursor;
                if (bStepPrgClear)
                {
                    // The name, comment and step-name combos are emptied together with the steps,
                    // so no combo keeps names of steps that no longer exist.
                    edtPrgName.Text = "";
                    edtPrgComment.Text = "";
                    cbInitialStepName.Items.Clear();
                    cbInitialStepName.Text = "";
                    cbFinalStepName.Items.Clear();
                    cbFinalStepName.Text = "";
                    m_SeqPinChart.cbJumpStepName.Items.Clear();
                }

                if (bStepPrgClear)
                    m_SeqPrg.ClearSteps();

                if (bInOutsClear)
                {
                    if (!bStepPrgClear)
                        m_SeqPrg.ClearInOutsUnRef();    // remove only unreferenced if step program is kept
                    else
                        m_SeqPrg.ClearInOuts();
                }

                InOutStepCrossReference.Items.Clear();

                if (bSettingsClear)
                {
                    SetSetting("InitialCommand", "Stop");
                    SetSetting("HaltOnConditionError", "0");
                    SetSetting("HaltOnOutputError", "0");
                    SetSetting("AutoResume", "0");
                }
                this.Cursor = Cursors.Default;
            }
        }


        /// <summary>
        /// Each option is enabled from its availability flag and pre-checked from its ref flag only
        /// when it is available. On OK all three Checked states are copied back, disabled ones
        /// included, and true is returned. On cancel the flags are left unchanged and false is
        /// returned.
        /// </summary>
        public bool SelectDataType(String title, bool bStepPrgAvailable, bool bInOutsAvailable, bool bSettingsAvailable,
                ref bool bStepPrg, ref bool bInOuts, ref bool bSettings, bool bImportExport, bool bAliasRef)
        {
            SelectData dlg = new SelectData(this, title);

            // set availability of options
            dlg.chkStepProgram.Enabled = bStepPrgAvailable;
            if (bStepPrgAvailable)
                dlg.chkStepProgram.Checked = bStepPrg;

            dlg.chkInputsOutputs.Enabled = bInOutsAvailable;
            if (bInOutsAvailable)
            {
                dlg.chkInputsOutputs.Checked = bInOuts;
                if (bAliasRef)
                    dlg.chkInputsOutputs.Text = "Aliases (References)";
            }

            if (!bImportExport)
            {
                dlg.chkConfiguration.Text = "Settings (Reset)";
            }

            dlg.chkConfiguration.Enabled = bSettingsAvailable;
            if (bSettingsAvailable)
                dlg.chkConfiguration.Checked = bSettings;

            if (dlg.ShowDialog(this) == DialogResult.OK)
            {
                bStepPrg = dlg.chkStepProgram.Checked;
                bInOuts = dlg.chkInputsOutputs.Checked;
                bSettings = dlg.chkConfiguration.Checked;
                return true;
            }

            return false;
        }


        /// <summary>
        /// A locked step program overrides the requested state and keeps the button disabled.
        /// </summary>
        public void EnableDeleteStepBtn(bool bEnable)
        {
            if (IsStepPrgLocked())
            {
                btnDeleteStep.Enabled = false;
                return;
            }

            btnDeleteStep.Enabled = bEnable;
        }

        /// <summary>
        /// A locked alias configuration overrides the requested state and keeps the button
        /// disabled.
        /// </summary>
        public void EnableDeleteOutputBtn(bool bEnable)
        {
            if (IsAliasConfigLocked() == true)
            {
                btnDeleteOutput.Enabled = false;
                return;
            }
            btnDeleteOutput.Enabled = bEnable;
        }

        private void OnTabChanged(object sender, System.EventArgs e)
        {
            if (MainTabControl.SelectedIndex == 1) // step program tap is selected
            {
                // Reference counts are recomputed each time this tab is selected, so the chart
                // shows current values after edits elsewhere.
                m_SeqPrg.UpdateAllOutputStepReferenceCounts();
            }
        }

        private void IOList_CustomDraw()
        {
            return;
        }

        public void UpdateOutputReferenceLists()
        {
            // The list is emptied before the model's UpdateInOutReferenceList runs.
            InOutList.Items.Clear();
            m_SeqPrg.UpdateInOutReferenceList();
        }

        /// <summary>
        /// With no selection, delete is disabled and the cross-reference list is cleared. Otherwise
        /// delete is enabled only when the alias configuration is unlocked, and the cross-reference
        /// list is filled for the first selected alias name.
        /// </summary>
        public void OnInOutListSelectedIndexChanged(System.Object sender, System.EventArgs e)
        {
            if (InOutList.SelectedItems.Count == 0)
            {
                btnDeleteInOut.Enabled = false;
                InOutStepCrossReference.Items.Clear();
            }
            else
            {
                if (!IsAliasConfigLocked())
                {
                    btnDeleteInOut.Enabled = true;
                }
                UpdateInOutStepCrossReference(InOutList.SelectedItems[0].SubItems[1].Text);
            }
            return;
        }

        private void UpdateInOutStepCrossReference(string InOutName)
        {
            InOutStepCrossReference.Items.Clear();
            m_SeqPrg.UpdateInOutStepCrossReferences(InOutName, InOutStepCrossReference);
        }

        /// <summary>
        /// Goes through the selected aliases, comparing their reference cells as text with "0". A
        /// nonzero cell 3 refuses and returns at once. Nonzero cells 4 or 5 ask before deleting,
        /// delete only when the step program is unlocked, and then return after that alias. An
        /// early return skips any remaining selected aliases and SeqMarkDirty. Aliases with all
        /// zeros are confirmed and deleted one by one. Validation is disabled once no aliases and
        /// no steps remain.
        /// </summary>
        private void btnDeleteInOut_Click(object sender, System.EventArgs e)
        {
            // remove alias from all step inputs, outputs, onentry and onexit values
            foreach (ListViewItem iov in InOutList.SelectedItems)
            {
                if (iov.SubItems[3].Text != "0")
                {
                    MessageBox.Show("Alias: '" + iov.SubItems[1].Text + "' is used in step/jump conditions or in the step outputs\nand cannot be deleted",
                        "ArchestrA IDE", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
                if (iov.SubItems[4].Text != "0" || iov.SubItems[5].Text != "0")
                {
                    if (MessageBox.Show("Alias: '" + iov.SubItems[1].Text + "' is referenced in step outputs.\nDo you want to continue and delete all step values for this output?",
                        "ArchestrA IDE", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
                    {
                        if (!IsStepPrgLocked())
                        {
                            m_SeqPrg.RemoveInOut(iov.SubItems[1].Text);

                            if (m_SeqPrg.m_InOuts.GetCount() == 0 && m_SeqPrg.m_Steps.Count == 0)          
                            {
                                EnableValidateButton(false);
                            }
                        }
                        else
                        {
                            MessageBox.Show("Step program is locked. Cannot delete alias '" + iov.SubItems[1].Text + "'.", "ArchestrA IDE",
                                MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        }
                    }
                    return;
                }

                if (MessageBox.Show(String.Format(Convert.ToString(GetLocalizedText("ConfirmIODelete", Dictionary)), iov.SubItems[1].Text),
                    Convert.ToString(GetLocalizedText("ArchestrAIDE", Dictionary)),
                    MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
                {
                    m_SeqPrg.RemoveInOut(iov.SubItems[1].Text);

                    if (m_SeqPrg.m_InOuts.GetCount() == 0 && m_SeqPrg.m_Steps.Count == 0)          
                    {
                        EnableValidateButton(false);
                    }
                }
            }

            SeqMarkDirty();
        }

        /// <summary>
        /// Opens the attribute browser seeded with the current text; an empty result keeps that
        /// text. Focus is then returned to the edit field.
        /// </summary>
        private void attributeBox_Browse()
        {
            m_attributeBox.Text = BrowserForAttribute(m_attributeBox.Text);
            m_attributeBox.SetFocusToEditField();
        }

        private void btnImportSettings_Click(object sender, System.EventArgs e)
        {
            // Only the settings section starts checked for import.
            SelectAndLoadFromFile(false, false, true);
        }


        private void btnExportSettings_Click(object sender, System.EventArgs e)
        {
            // Only the settings section starts checked for export.
            SelectAndSaveToFile(false, false, true);
        }

        private void btnExportInOuts_Click(object sender, System.EventArgs e)
        {
            // Only the alias section starts checked for export.
            SelectAndSaveToFile(false, true, false);
        }


        /// <summary>
        /// Maps a setting name to its control. The three check-box settings accept only "1" or "0",
        /// and each setting is blocked by its own lock icon. Unknown names are ignored.
        /// </summary>
        public void SetSetting(String settingname, String settingvalue)
        {
            switch (settingname)
            {
                case "InitialCommand":
                    SetInitialCmd(settingvalue);
                    break;
                case "HaltOnConditionError":
                    SetaaCheckBox(settingname, settingvalue, chkHaltOnConditionError, aaPrgHaltOnConditionErrorLock);
                    break;
                case "HaltOnOutputError":
                    SetaaCheckBox(settingname, settingvalue, chkHaltOnOutputError, aaPrgHaltOnOutputErrorLock);
                    break;
                case "AutoResume":
                    SetaaCheckBox(settingname, settingvalue, chkAutoResume, aaAutoResumeLock);
                    break;
                default:
                    // unexpected setting
                    break;
            }
        }

        /// <summary>
        /// Produces the values SetSetting accepts: the command text, or "1" and "0" for the check
        /// boxes. So GetSetting("AutoResume") returning "1" and passed back to SetSetting checks
        /// the box again. Unknown names give an empty string.
        /// </summary>
        public String GetSetting(String settingname)
        {
            switch (settingname)
            {
                case "InitialCommand":
                    return cbInitialCmd.Text;
                case "HaltOnConditionError":
                    return ((chkHaltOnConditionError.Checked) ? "1" : "0");
                case "HaltOnOutputError":
                    return ((chkHaltOnOutputError.Checked) ? "1" : "0");
                case "AutoResume":
                    return ((chkAutoResume.Checked) ? "1" : "0");
                default:
                    return "";
            }
        }

        /// <summary>
        /// The lock is checked first, so a locked setting shows a message even when the value is
        /// valid. Only "1" and "0" are accepted; a value such as "true" shows an error and leaves
        /// the check box unchanged.
        /// </summary>
        private void SetaaCheckBox(String settingname, String settingvalue, aaCheckBox checkbox, aaLockIcon lockicon)
        {

            if (lockicon.GetLockState() == (int)LockState.UnlockedAndLocked)
            {
                MessageBox.Show("Cannot set '" + settingname + "' due to locked state.", "ArchestrA IDE");
                return;
            }
            if (settingvalue == "1")
            {
                checkbox.Checked = true;
            }
            else if (settingvalue == "0")
            {
                checkbox.Checked = false;
            }
            else
            {
                MessageBox.Show("Invalid value: '" + settingvalue + "' for '" + settingname + "'.",
                "ERROR importing settings");
            }
        }

        /// <summary>
        /// Refuses with a message when the lock is in the UnlockedAndLocked state; otherwise it
        /// copies the value into the text box.
        /// </summary>
        private void SetaaEditField(String settingname, String settingvalue, aaTextBox textbox, aaLockIcon lockicon)
        {
            if (lockicon.GetLockState() == (int)LockState.UnlockedAndLocked)
            {
                MessageBox.Show("Cannot set '" + settingname + "' due to locked state.");
                return;
            }
            textbox.Text = settingvalue;

        }

        public void OnInOutListResize(System.Object sender, System.EventArgs e)
        {
            // Any open in-place edit is ended before the resize is handed to the base OnResize.
            InOutList.EndEditing(true);
            base.OnResize(e);
        }

        public void SyncAllStepInOuts()
        {
            m_SeqPinChart.UpdateAllStepInOuts();
        }

        private void btnValidateSteps_Click(object sender, System.EventArgs e)
        {
            ValidateStepProgram();
        }

        /// <summary>
        /// Clears "_ErrorList", writes the current alias and step attributes so validation sees the
        /// latest edits, then sets "_PrgStepProgramValidate" to true. The errors shown are whatever
        /// "_ErrorList" holds after that write. A locked section is not rewritten and is validated
        /// from its stored value.
        /// </summary>
        public void ValidateStepProgram()
        {
            SetData("_ErrorList", "");

            UpdateAllAttributes();
            bool bValidate = true;
            SetData("_PrgStepProgramValidate", bValidate);

            String strErr = GetData("_ErrorList").ToString();
            ShowValidationOutput(strErr);

        }

        public void EnableValidateButton(bool bEnable)
        {
            btnValidateSteps.Enabled = bEnable;

        }
    }
}
