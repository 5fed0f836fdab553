using System.Linq;
using Xunit;

namespace Tests.AlarmGridPart
{
    /// <summary>The alarm grid's configuration pages in the stand-in graphics host, as a new user opens them.</summary>
    public class ConfigurationPagesTests
    {
        const string Alarms = "00000000-0000-0000-0000-000000000001|Tank1.Level|Tanks|\\InTouch|100|UNACK_ALM|VALUE|HIHI|2026-12-14 08:00:00|||95|90|Tank 1 high||op1|\n"
            + "00000000-0000-0000-0000-000000000004|Mixer.Speed|Mixers|\\InTouch|300|UNACK_ALM|ROC|ROC|2026-12-14 08:20:00|||120|100|Mixer fast||op1|\n"
            + "00000000-0000-0000-0000-000000000005|Tank3.Level|Tanks|\\InTouch|400|UNACK_ALM|VALUE|HI|2026-12-14 08:30:00|||80|75|Tank 3 high||op1|\n";

        [Fact]
        public void EveryPageShowsItsFieldsWholeWithPlainTexts()
        {
            string script = @"config
print window
field cmbClientMode ""Historical Alarms""
print window
page Color
print window
page ""Column Details""
print window
page ""Time Settings""
print window
page ""Query Filters""
print window
page ""Runtime Behavior""
print window
click Cancel
wait 500
";
            using (HostRun host = new HostRun(Alarms).Run(script))
            {
                Assert.DoesNotContain(host.Output, l => l.EndsWith("(cut off)"));
                Assert.Contains("text: Alarm Query", host.After("print window", 1));
                Assert.Contains("check: Use Default Ack Comment = False", host.After("print window", 1));
                Assert.Contains("field: txtDomain = ", host.After("print window", 2));
                Assert.Contains("field: Band 4 from = 750", host.After("print window", 3));
                Assert.Contains("table: dgColumns (Visible | Display Name | Width | Original Display Name), 3 of 4 columns seen whole", host.After("print window", 4));
                Assert.Contains("table: dgQueryFilters (Name | Filter Criteria | Details), 3 of 3 columns seen whole", host.After("print window", 6));
                Assert.DoesNotContain("item: Ack All", host.After("print window", 7));
                string[] fromNames = { "Page Name", "Errorsand", "Scrollto", "Width Name", "Updat ", "Data Grid View", "filterdetailcolumn" };
                Assert.DoesNotContain(host.Output, l => fromNames.Any(l.Contains) || l == "text: 1" || l == "text: 2" || l == "text: 16");
            }
        }

        [Fact]
        public void ColumnDetailsBoxesClickedShowAndHideGridColumns()
        {
            string script = @"config
page ""Column Details""
click dgColumns 2 0
click OK
config
page ""Column Details""
print window
click dgColumns 2 0
click dgColumns 1 0
click OK
print rows
";
            using (HostRun host = new HostRun(Alarms).Run(script))
            {
                Assert.Contains("item: True | State | 100 | State | State", host.After("print window"));
                Assert.Contains("item: False | Class | 100 | Class | Class", host.After("print window"));
                Assert.Equal("configuration: committed", host.After("click OK", 2)[0]);
                Assert.Equal("columns: Timestamp | Class | Type | Priority | Name | Group | Value | Limit | Operator | Alarm comment", host.After("print rows")[0]);
            }
        }

        [Fact]
        public void ColumnDetailsRefuseEveryBoxCleared()
        {
            string script = "config\npage \"Column Details\"\n"
                + string.Concat(Enumerable.Range(0, 11).Select(row => "click dgColumns " + row + " 0\n"))
                + "click OK\nclick dgColumns 2 0\nclick OK\nprint rows\n";
            using (HostRun host = new HostRun(Alarms).Run(script))
            {
                Assert.Equal("configuration: errors on Column Details", host.After("click OK", 1)[0]);
                Assert.Equal("configuration: committed", host.After("click OK", 2)[0]);
                Assert.Equal("columns: Class", host.After("print rows")[0]);
            }
        }

        [Fact]
        public void AnEditedColourBandShowsAtRunTime()
        {
            string script = @"config
page Color
field ""Band 2 from"" 350
field ""Unack back 2"" Yellow
field ""Band 3 from"" 300
click OK
field ""Band 3 from"" 500
click OK
runtime
wait 3000
print rows
";
            using (HostRun host = new HostRun(Alarms).Run(script))
            {
                Assert.Equal("configuration: errors on Color", host.After("click OK", 1)[0]);
                Assert.Equal("configuration: committed", host.After("click OK", 2)[0]);
                Assert.Equal(new[] { "default", "default", "#FFFF00" }, host.Rows().Select(r => r.Back).ToArray());
            }
        }
    }
}
