using System.IO;
using System.Linq;
using Xunit;

namespace Tests.AlarmGridPart
{
    /// <summary>Undo and redo of configuration edits, and settings kept through saving and loading the graphic.</summary>
    public class UndoAndSavedSettingsTests
    {
        static string Alarms(int count)
        {
            return string.Concat(Enumerable.Range(1, count).Select(i => string.Format(
                "00000000-0000-0000-0000-{0:D12}|Tag{0:D2}.PV|Area|\\InTouch|500|UNACK_ALM|VALUE|HI|2026-12-14 08:{0:D2}:00|||95|90|Tag {0} high||op1|\n", i)));
        }

        [Fact]
        public void UndoAndRedoOfColumnsDetailAndTimeFormatEdits()
        {
            string script = @"print xml
config
page ""Column Details""
cell dgColumns Class 0 false
cell dgColumns Type 1 Kind
field #2 Priority
page ""Time Settings""
field #1 HH:mm:ss
click OK
print xml
undo
print xml
redo
print xml
";
            using (HostRun host = new HostRun(Alarms(3)).Run(script))
            {
                string edited = host.After("print xml", 2)[0];
                Assert.Contains("<Column OriginalName=\"Class\"><DisplayName>Class</DisplayName><IsVisible>False", edited);
                Assert.Contains("<DisplayName>Kind</DisplayName>", edited);
                Assert.Contains("<SecondSortColumn Column=\"Priority\"", edited);
                Assert.Contains("TimeFormat=\"HH:mm:ss\" UseNETFormat=\"False\"", edited);
                Assert.Equal(host.After("print xml", 1)[0], host.After("print xml", 3)[0]);
                Assert.Equal(edited, host.After("print xml", 4)[0]);
            }
        }

        [Fact]
        public void NewControlSavedAndLoadedKeepsItsTimeFormatKind()
        {
            string script = @"save graphic.bin
load graphic.bin
config
page ""Time Settings""
print window
click Cancel
save graphic.xml
load graphic.xml
config
page ""Time Settings""
print window
click Cancel
";
            using (HostRun host = new HostRun(Alarms(3)).Run(script))
            {
                Assert.Contains("check: .NET format = True", host.After("print window", 1));
                Assert.Contains("check: .NET format = True", host.After("print window", 2));
            }
        }

        [Fact]
        public void AutoScrollToNewAlarmsIsSavedInBothFormsAndScrollsAtRunTime()
        {
            string script = @"config
page ""Runtime Behavior""
field chkAutoScrolltoNewAlarms true
click OK
save graphic.xml
load graphic.xml
save graphic.bin
load graphic.bin
print xml
runtime
wait 3000
print status
pause
wait 3000
print status
";
            using (HostRun host = new HostRun(Alarms(40)))
            {
                host.Run(script, delegate
                {
                    File.AppendAllText(host.AlarmFile, "00000000-0000-0000-0000-000000000099|New.PV|Area|\\InTouch|500|UNACK_ALM|VALUE|HI|2026-12-14 09:30:00|||95|90|New high||op1|\n");
                });
                Assert.Contains("<AutoscrollToNewAlarms>True</AutoscrollToNewAlarms>", host.After("print xml")[0]);
                // The window shows the first rows, not all forty; the new alarm comes last and is scrolled into view.
                Assert.Contains("Display Status: 1 - ", host.After("print status", 1)[0]);
                Assert.DoesNotContain("- 40 of 40", host.After("print status", 1)[0]);
                Assert.Matches(@"Display Status: \d+ - 41 of 41", host.After("print status", 2)[0]);
            }
        }
    }
}
