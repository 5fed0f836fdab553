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
    }
}
