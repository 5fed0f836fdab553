using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using Xunit;

namespace Tests.SequencerEditorPart
{
    [Collection("EditorHost")]
    public class SequencerEditorTests
    {
        static ListView Steps(EditorSession s) { return EditorSession.Get<ListView>(s.Chart, "StepList"); }

        static string[] StepNames(EditorSession s)
        {
            ListView steps = Steps(s);
            string[] names = new string[steps.Items.Count];
            for (int i = 0; i < names.Length; i++)
                names[i] = steps.Items[i].SubItems[1].Text;
            return names;
        }

        /// <summary>The step program the host saved, after Apply.</summary>
        static XmlDocument SavedXml(EditorSession s, string attribute)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(ObjectEditorHost.ObjectFile.Load(s.FilePath).Value(attribute));
            return doc;
        }

        /// <summary>
        /// Opens a context menu of the chart by clicking a cell, closes it, and picks the item at
        /// path, as the menu's choice arrives once the click is over.
        /// </summary>
        static void ChooseFromMenu(EditorSession s, string menuField, int row, int col, MouseButtons button, Action<Form> dialog, params int[] path)
        {
            Menu menu = EditorSession.Get<ContextMenu>(s.Chart, menuField);
            s.After(300, () => EditorSession.Call(menu, "Hide"));
            EditorSession.ClickCell(Steps(s), row, col, button);
            if (dialog != null)
                s.WhenModal(dialog);
            foreach (int i in path)
                menu = menu.MenuItems[i];
            ((MenuItem)menu).PerformClick();
        }

        [Fact]
        public void OpenShowsTheStepProgramAliasesAndSettings()
        {
            using (EditorSession s = new EditorSession("Sequencer1.xml").Open())
            {
                Assert.Equal(new[] { "Fill", "Heat", "Drain" }, StepNames(s));
                Assert.Equal("LevelLow", Steps(s).Items[0].SubItems[3].Text);
                Assert.Equal("TankBatch", EditorSession.Get<TextBox>(s.Editor, "edtPrgName").Text);
                Assert.Equal("Fill", EditorSession.Get<ComboBox>(s.Editor, "cbInitialStepName").Text);
                ListView aliases = EditorSession.Get<ListView>(s.Editor, "InOutList");
                Assert.Equal(5, aliases.Items.Count);
                Assert.Equal("Tank1.InletValve", aliases.Items[1].SubItems[2].Text);
                Assert.Equal("Stop", EditorSession.Get<ComboBox>(s.Editor, "cbInitialCmd").Text);
                Assert.True(EditorSession.Get<CheckBox>(s.Editor, "chkHaltOnConditionError").Checked);
                Assert.False(EditorSession.Get<CheckBox>(s.Editor, "chkHaltOnOutputError").Checked);
                Assert.Equal("5000", EditorSession.Get<TextBox>(s.Editor, "txtTimeout").Text);
                Assert.Equal("300", EditorSession.Get<TextBox>(s.Editor, "edtAlarmOnEntryOutputFailurePriority").Text);
                Assert.Equal("Aliases", EditorSession.Get<TabPage>(s.Editor, "tabPageInputsOutputs").Text);
            }
        }

        [Fact]
        public void StepsAreAddedRemovedAndReordered()
        {
            using (EditorSession s = new EditorSession("Sequencer1.xml").Open())
            {
                EditorSession.Get<Button>(s.Editor, "btnAddStep").PerformClick();
                TextBox nameBox = EditorSession.Get<TextBox>(s.Chart, "stepNameBox");
                Assert.True(nameBox.Visible);
                nameBox.Text = "Cool";
                EditorSession.Call(Steps(s), "EndEditing", true);

                Steps(s).Items[1].Selected = true;
                s.WhenModal(f => EditorSession.Press(f, "Yes"));
                EditorSession.Get<Button>(s.Editor, "btnDeleteStep").PerformClick();
                Assert.Equal(new[] { "Fill", "Drain", "Cool" }, StepNames(s));

                ListView steps = Steps(s);
                System.Drawing.Rectangle target = steps.Items[0].Bounds;
                System.Drawing.Point p = steps.PointToScreen(new System.Drawing.Point(target.X + 10, target.Y + 4));
                DataObject data = new DataObject(steps.Items[2]);
                EditorSession.Call(steps, "OnDragDrop", new DragEventArgs(data, 0, p.X, p.Y, DragDropEffects.Move, DragDropEffects.Move));
                Assert.Equal(new[] { "Cool", "Fill", "Drain" }, StepNames(s));

                s.Host.Apply();
                XmlNodeList saved = SavedXml(s, "PrgStepProgram").SelectNodes("SEQ_PRG/STEPS/STEP/@name");
                Assert.Equal(3, saved.Count);
                Assert.Equal("Cool", saved[0].Value);
            }
        }

        [Fact]
        public void ConditionsTriggersTimersAndJumpsAreEditedInTheChart()
        {
            using (EditorSession s = new EditorSession("Sequencer1.xml").Open())
            {
                ListView steps = Steps(s);
                // Drain: step condition While True, And, Simple timer
                ChooseFromMenu(s, "contextMenuConditionType", 2, 2, MouseButtons.Left, null, 2, 1, 0);
                Assert.Equal("TAS", steps.Items[2].SubItems[2].Text);

                // its trigger, typed in the cell
                EditorSession.ClickCell(steps, 2, 3, MouseButtons.Left);
                Control aliasBox = EditorSession.Get<Control>(s.Chart, "m_aliasSelect");
                Assert.True(aliasBox.Visible);
                aliasBox.Text = "TempOK";
                EditorSession.Call(steps, "EndEditing", true);

                // its timer, through the timer preset dialog
                EditorSession.ClickCell(steps, 2, 4, MouseButtons.Left);
                s.WhenModal(f =>
                {
                    Control timer = f.Controls[0];
                    EditorSession.Get<ComboBox>(timer, "cbMinutes").Text = "02";
                    EditorSession.Get<ComboBox>(timer, "cbSecs").Text = "30";
                    EditorSession.Press(f, "OK");
                });
                EditorSession.Call(EditorSession.Get(s.Chart, "m_boxTimerPresets"), "m_btnMore_Click", null, EventArgs.Empty);
                EditorSession.Call(steps, "EndEditing", true);
                Assert.Equal("00:00:02:30", steps.Items[2].SubItems[4].Text);

                // jump Always True to Fill
                ChooseFromMenu(s, "contextMenuConditionType", 2, 6, MouseButtons.Left, null, 0);
                EditorSession.ClickCell(steps, 2, 10, MouseButtons.Left);
                ComboBox jump = EditorSession.Get<ComboBox>(s.Chart, "cbJumpStepName");
                Assert.True(jump.Visible);
                jump.Text = "Fill";
                EditorSession.Call(steps, "EndEditing", true);

                s.Host.Apply();
                XmlElement drain = (XmlElement)SavedXml(s, "PrgStepProgram").SelectSingleNode("SEQ_PRG/STEPS/STEP[@name='Drain']");
                Assert.Equal("TAS!00:00:02:30|TempOK", drain.GetAttribute("stepcondition"));
                Assert.Equal("111|00:00:00:00|", drain.GetAttribute("jumpcondition"));
                Assert.Equal("Fill", drain.GetAttribute("jumptostepname"));
            }
        }

        [Fact]
        public void EditOutputsSetsTheStepsOnEntryValues()
        {
            using (EditorSession s = new EditorSession("Sequencer1.xml").Open())
            {
                ChooseFromMenu(s, "contextMenuStep", 2, 1, MouseButtons.Right, dlg =>
                {
                    EditorSession.Get<Button>(dlg, "entryAddOutputButton").PerformClick();
                    ListView entry = EditorSession.Get<ListView>(dlg, "entryListView");
                    EditorSession.ClickCell(entry, entry.SelectedItems[0].Index, 2, MouseButtons.Left);
                    EditorSession.Get<ComboBox>(entry, "m_cbValue").Text = "42";
                    EditorSession.Call(entry, "m_cbValue_KeyPress", null, new KeyPressEventArgs('\r'));
                    EditorSession.Press(dlg, "OK");
                }, 3);

                s.Host.Apply();
                XmlNodeList outs = SavedXml(s, "PrgStepProgram").SelectNodes("SEQ_PRG/STEPS/STEP[@name='Drain']/ONENTRY/OUT");
                Assert.Equal(2, outs.Count);
                Assert.Contains(outs.Cast<XmlElement>(), o => o.GetAttribute("value") == "42");
            }
        }
    
        static ListView Aliases(EditorSession s) { return EditorSession.Get<ListView>(s.Editor, "InOutList"); }

        [Fact]
        public void AliasesAreAddedRenamedBrowsedAndCrossReferenced()
        {
            using (EditorSession s = new EditorSession("Sequencer1.xml").Open())
            {
                EditorSession.Get<TabControl>(s.Editor, "MainTabControl").SelectedIndex = 1;
                ListView aliases = Aliases(s);

                EditorSession.Get<Button>(s.Editor, "btnAddInOut").PerformClick();
                TextBox name = EditorSession.Get<TextBox>(s.Editor, "m_edtName");
                Assert.True(name.Visible);
                Assert.Equal("Alias_1", name.Text);
                name.Text = "Drain";
                EditorSession.Call(aliases, "EndEditing", true);
                Assert.Equal("Drain", aliases.Items[5].SubItems[1].Text);

                // rename Heater, which steps use as an output
                EditorSession.ClickCell(aliases, 2, 1, MouseButtons.Left);
                name.Text = "Burner";
                EditorSession.Call(aliases, "EndEditing", true);
                Assert.Equal("Burner", aliases.Items[2].SubItems[1].Text);

                // browse the new alias's attribute reference in the host
                s.Object.Browse = refs => "me.PrgInitialCommand";
                EditorSession.ClickCell(aliases, 5, 2, MouseButtons.Left);
                Control attr = EditorSession.Get<Control>(s.Editor, "m_attributeBox");
                Assert.True(attr.Visible);
                EditorSession.Call(attr, "m_btnMore_Click", null, EventArgs.Empty);
                EditorSession.Call(aliases, "EndEditing", true);
                Assert.Equal("me.PrgInitialCommand", aliases.Items[5].SubItems[2].Text);

                aliases.Items[2].Selected = true;
                ListView crossRefs = EditorSession.Get<ListView>(s.Editor, "InOutStepCrossReference");
                Assert.Equal("Heat", crossRefs.Items[0].SubItems[1].Text);

                s.Host.Apply();
                XmlDocument saved = SavedXml(s, "PrgAliasConfig");
                Assert.Equal("me.PrgInitialCommand", ((XmlElement)saved.SelectSingleNode("SEQ_PRG/ALIASES/ALIAS[@name='Drain']")).GetAttribute("attr"));
                Assert.NotNull(saved.SelectSingleNode("SEQ_PRG/ALIASES/ALIAS[@name='Burner']"));
                Assert.NotNull(SavedXml(s, "PrgStepProgram").SelectSingleNode("SEQ_PRG/STEPS/STEP[@name='Heat']/ONENTRY/OUT[@name='Burner']"));
            }
        }

        [Fact]
        public void SettingsAreWrittenToTheObject()
        {
            using (EditorSession s = new EditorSession("Sequencer1.xml").Open())
            {
                EditorSession.Get<TabControl>(s.Editor, "MainTabControl").SelectedIndex = 2;
                EditorSession.Get<ComboBox>(s.Editor, "cbInitialCmd").SelectedItem = "Hold";
                EditorSession.Get<CheckBox>(s.Editor, "chkHaltOnConditionError").Checked = false;
                EditorSession.Get<CheckBox>(s.Editor, "chkHaltOnOutputError").Checked = true;
                EditorSession.Get<CheckBox>(s.Editor, "chkAutoResume").Checked = false;
                EditorSession.Get<TextBox>(s.Editor, "txtTimeout").Text = "7000";
                CheckBox alarm = EditorSession.Get<CheckBox>(s.Editor, "chkAlarmConditionTriggerFailure");
                alarm.Checked = true;
                Assert.True(EditorSession.Get<Panel>(s.Editor, "pnlAlarmConditionTriggerFailure").Enabled);
                EditorSession.Get<TextBox>(s.Editor, "edtAlarmConditionTriggerFailurePriority").Text = "900";

                s.Host.Apply();
                ObjectEditorHost.ObjectFile saved = ObjectEditorHost.ObjectFile.Load(s.FilePath);
                Assert.Equal("Hold", saved.Value("PrgInitialCommand"));
                Assert.Equal("false", saved.Value("PrgHaltOnConditionError"));
                Assert.Equal("true", saved.Value("PrgHaltOnOutputError"));
                Assert.Equal("false", saved.Value("AutoResume"));
                Assert.Equal("7000", saved.Value("InitializationTimeout"));
                Assert.Equal("true", saved.Value("ConditionTriggerFailure.Alarmed"));
                Assert.Equal("900", saved.Value("ConditionTriggerFailure.Priority"));
            }
        }

        [Fact]
        public void ValidateShowsTheErrorsAndANameTheCodeRejectsIsRefused()
        {
            using (EditorSession s = new EditorSession("Sequencer1.xml").Open())
            {
                EditorSession.Get<Button>(s.Editor, "btnValidateSteps").PerformClick();
                Control panel = EditorSession.Get<Control>(s.Editor, "m_ValidationOutput");
                Assert.True(panel.Visible);
                Assert.Contains("Alias 'Pump' has no attribute reference.", EditorSession.Get<TextBox>(panel, "m_edtOutput").Text);

                string message = null;
                EditorSession.ClickCell(Steps(s), 0, 1, MouseButtons.Left);
                EditorSession.Get<TextBox>(s.Chart, "stepNameBox").Text = "1Fill";
                s.WhenModal(f => { message = EditorSession.Get<string>(f, "msgbox_text"); EditorSession.Press(f, "OK"); });
                EditorSession.Call(Steps(s), "EndEditing", true);
                Assert.Contains("A name must begin with a letter or an underscore.", message);
                Assert.Equal("Fill", Steps(s).Items[0].SubItems[1].Text);
            }
        }

        /// <summary>Types path into a file dialog and presses its button.</summary>
        static void ChooseFile(Form dialog, string path, string button)
        {
            foreach (Control c in dialog.Controls)
                if (c is ComboBox && ((ComboBox)c).DropDownStyle == ComboBoxStyle.DropDown)
                    c.Text = path;
            EditorSession.Press(dialog, button);
        }

        [Fact]
        public void ExportClearAndImportRestoreTheProgram()
        {
            using (EditorSession s = new EditorSession("Sequencer1.xml").Open())
            {
                string file = Path.Combine(Path.GetDirectoryName(s.FilePath), "export.xml");
                s.WhenModal(select =>
                {
                    EditorSession.Get<CheckBox>(select, "chkInputsOutputs").Checked = true;
                    EditorSession.Get<CheckBox>(select, "chkConfiguration").Checked = true;
                    s.WhenModal(save => ChooseFile(save, file, "Save"));
                    EditorSession.Press(select, "OK");
                });
                EditorSession.Get<Button>(s.Editor, "btnExportSteps").PerformClick();
                XmlDocument exported = new XmlDocument();
                exported.Load(file);
                Assert.Equal(3, exported.SelectNodes("SEQ_PRG/STEPS/STEP").Count);
                Assert.Equal(5, exported.SelectNodes("SEQ_PRG/ALIASES/ALIAS").Count);
                Assert.Equal("Stop", ((XmlElement)exported.SelectSingleNode("SEQ_PRG/SETTINGS/InitialCommand")).GetAttribute("value"));

                s.WhenModal(select =>
                {
                    s.WhenModal(sure => EditorSession.Press(sure, "Yes"));
                    EditorSession.Press(select, "OK");
                });
                EditorSession.Get<Button>(s.Editor, "btnClear").PerformClick();
                Assert.Empty(StepNames(s));
                Assert.Equal("", EditorSession.Get<TextBox>(s.Editor, "edtPrgName").Text);

                s.WhenModal(open =>
                {
                    s.WhenModal(select => EditorSession.Press(select, "OK"));
                    ChooseFile(open, file, "Open");
                });
                EditorSession.Get<Button>(s.Editor, "btnImportSteps").PerformClick();
                Assert.Equal(new[] { "Fill", "Heat", "Drain" }, StepNames(s));
                Assert.Equal("TankBatch", EditorSession.Get<TextBox>(s.Editor, "edtPrgName").Text);
            }
        }

        [Fact]
        public void ApplyWritesTheProgramBackAndALockedProgramStaysReadOnly()
        {
            using (EditorSession s = new EditorSession("Sequencer1.xml").Open())
            {
                EditorSession.Get<TextBox>(s.Editor, "edtPrgName").Text = "Batch2";
                s.Host.Apply();
                Assert.Equal("Batch2", ((XmlElement)SavedXml(s, "PrgStepProgram").SelectSingleNode("SEQ_PRG/STEPS")).GetAttribute("name"));
            }
            using (EditorSession s = new EditorSession("Sequencer1.xml").With("PrgStepProgram", "lock", "MxLockedInParent").Open())
            {
                Assert.False(EditorSession.Get<Button>(s.Editor, "btnAddStep").Enabled);
                Assert.False(EditorSession.Get<TextBox>(s.Editor, "edtPrgName").Enabled);
                EditorSession.Get<TabControl>(s.Editor, "MainTabControl").SelectedIndex = 1;
                EditorSession.Get<Button>(s.Editor, "btnAddInOut").PerformClick();
                EditorSession.Call(Aliases(s), "EndEditing", true);
                s.Host.Apply();
                Assert.Equal(6, SavedXml(s, "PrgAliasConfig").SelectNodes("SEQ_PRG/ALIASES/ALIAS").Count);
                Assert.Equal(ObjectEditorHost.ObjectFile.Load(Path.Combine(TestPaths.Root, "stubs", "ObjectEditorHost", "Sequencer1.xml")).Value("PrgStepProgram"),
                    ObjectEditorHost.ObjectFile.Load(s.FilePath).Value("PrgStepProgram"));

                // The step menu's Insert, Append and Delete, off while locked, come back once the program is unlocked.
                ContextMenu menu = EditorSession.Get<ContextMenu>(s.Chart, "contextMenuStep");
                s.After(300, () => EditorSession.Call(menu, "Hide"));
                EditorSession.ClickCell(Steps(s), 0, 1, MouseButtons.Right);
                Assert.False(menu.MenuItems[1].Enabled);
                s.Object.SetData("PrgStepProgram", "lock", "MxUnLocked");
                s.After(300, () => EditorSession.Call(menu, "Hide"));
                EditorSession.ClickCell(Steps(s), 0, 1, MouseButtons.Right);
                Assert.True(menu.MenuItems[0].Enabled && menu.MenuItems[1].Enabled && menu.MenuItems[2].Enabled);
            }
        }

        [Fact]
        public void AReadOnlyObjectIsNeverWrittenBackOnApply()
        {
            using (EditorSession s = new EditorSession("Sequencer1.xml"))
            {
                File.WriteAllText(s.FilePath, File.ReadAllText(s.FilePath).Replace("<object ", "<object readonly=\"true\" "));
                string before = File.ReadAllText(s.FilePath);
                s.Open();
                EditorSession.Get<TabControl>(s.Editor, "MainTabControl").SelectedIndex = 2;
                s.WhenModal(select =>
                {
                    s.WhenModal(sure => EditorSession.Press(sure, "Yes"));
                    EditorSession.Press(select, "OK");
                });
                EditorSession.Get<Button>(s.Editor, "SettingbtnClear").PerformClick();
                Assert.Equal("false", s.Object.Value("PrgHaltOnConditionError"));
                EditorSession.Press(s.Host, "Apply");
                Assert.Equal(before, File.ReadAllText(s.FilePath));
            }
        }
    
        [Fact]
        public void ATypedTimerPresetOutOfItsTimersRangeIsRefused()
        {
            using (EditorSession s = new EditorSession("Sequencer1.xml").Open())
            {
                EditorSession.ClickCell(Steps(s), 1, 4, MouseButtons.Left);
                EditorSession.Get<Control>(s.Chart, "m_boxTimerPresets").Text = "100:00:00:00";
                string message = null;
                s.WhenModal(f => { message = EditorSession.Get<string>(f, "msgbox_text"); EditorSession.Press(f, "OK"); });
                EditorSession.Call(Steps(s), "EndEditing", true);
                Assert.Equal("Invalid step timer value", message);
                Assert.Equal("00:00:05:00", Steps(s).Items[1].SubItems[4].Text);
            }
        }

        [Fact]
        public void AnAliasUsedInAConditionCannotBeDeleted()
        {
            using (EditorSession s = new EditorSession("Sequencer1.xml").Open())
            {
                EditorSession.Get<TabControl>(s.Editor, "MainTabControl").SelectedIndex = 1;
                Aliases(s).Items[0].Selected = true;
                string message = null;
                s.WhenModal(f => { message = EditorSession.Get<string>(f, "msgbox_text"); EditorSession.Press(f, "OK"); });
                EditorSession.Get<Button>(s.Editor, "btnDeleteInOut").PerformClick();
                Assert.Contains("cannot be deleted", message);
                Assert.Equal(5, Aliases(s).Items.Count);
            }
        }

        [Fact]
        public void ImportRefusesAFileWithoutSequencerData()
        {
            using (EditorSession s = new EditorSession("Sequencer1.xml").Open())
            {
                string file = Path.Combine(Path.GetDirectoryName(s.FilePath), "other.xml");
                File.WriteAllText(file, "<object />");
                string message = null;
                s.WhenModal(open =>
                {
                    s.WhenModal(f => { message = EditorSession.Get<string>(f, "msgbox_text"); EditorSession.Press(f, "OK"); });
                    ChooseFile(open, file, "Open");
                });
                EditorSession.Get<Button>(s.Editor, "btnImportSteps").PerformClick();
                Assert.Equal("File does not contain sequencer data.", message);
                Assert.Equal(3, Steps(s).Items.Count);
            }
        }
    
        [Fact]
        public void AnAliasAddedInTheChartIsScrolledIntoView()
        {
            using (EditorSession s = new EditorSession("Sequencer1.xml").Open())
            {
                ListView outputs = EditorSession.Get<ListView>(s.Chart, "OutputList");
                EditorSession.Get<Button>(s.Editor, "btnAddOutput").PerformClick();
                Assert.Equal(12, outputs.Columns.Count);
                int left = 10 * 50 - (int)EditorSession.Call(outputs, "GetHScrollPos");
                Assert.InRange(left, 0, outputs.ClientSize.Width - 100);
            }
        }
    }
}
