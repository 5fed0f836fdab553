using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

namespace Tests.AlarmGridPart
{
    /// <summary>
    /// The alarm grid at run time in the stand-in graphics host (HostRun), on alarm lists of shelved and unshelved alarms:
    /// shelve and unshelve, hidden alarms, the signed dialogs.
    /// </summary>
    public class RunTimeTests
    {
        const string Tank1 = "00000000-0000-0000-0000-000000000001|Tank1.Level|Tanks|\\InTouch|100|UNACK_ALM|VALUE|HIHI|2026-12-14 08:00:00|||95|90|Tank 1 high||op1|\n";
        const string Tank2 = "00000000-0000-0000-0000-000000000002|Tank2.Level|Tanks|\\InTouch|400|SHELVE_ACK|VALUE|LO|2026-12-14 08:05:00|2026-12-14 08:06:00||12|15|Tank 2 low|calibration|op1|op2\n";
        const string Pump1 = "00000000-0000-0000-0000-000000000003|Pump1.Fault|Pumps|\\InTouch|600|SHELVE_UNACK|DSC|DSC|2026-12-14 08:10:00|||1|1|Pump 1 fault|repair|op1|\n";
        const string Mixer = "00000000-0000-0000-0000-000000000004|Mixer.Speed|Mixers|\\InTouch|300|UNACK_ALM|ROC|ROC|2026-12-14 08:20:00|||120|100|Mixer fast||op1|\n";
        const string Alarms = Tank1 + Tank2 + Pump1 + Mixer;

        [Fact]
        public void UnshelveOfAMixedSelectionUnshelvesAndShelveShelves()
        {
            string script = @"runtime
wait 3000
Select.Group \InTouch Tanks
Unshelve.Selected back
wait 2000
print rows
Shelve.All off
wait 2000
";
            using (HostRun host = new HostRun(Alarms).Run(script))
            {
                // The selection's shelved tank is unshelved, the unshelved one stays so (as do the others).
                Dictionary<string, string> states = host.Rows().ToDictionary(r => r.Tag, r => r.Cells[1]);
                Assert.Equal(new[] { "UNACK", "ACK", "SHELVE_UNACK", "UNACK" },
                    new[] { states["Tank1.Level"], states["Tank2.Level"], states["Pump1.Fault"], states["Mixer.Speed"] });
                // Shelve all shelves the unshelved ones and leaves the shelved pump as it was.
                Dictionary<string, string[]> alarms = host.Alarms();
                Assert.Equal(new[] { "SHELVE_UNACK", "SHELVE_ACK", "SHELVE_UNACK repair", "SHELVE_UNACK" },
                    new[] { alarms["Tank1.Level"][5], alarms["Tank2.Level"][5], alarms["Pump1.Fault"][5] + " " + alarms["Pump1.Fault"][14], alarms["Mixer.Speed"][5] });
            }
        }

        [Fact]
        public void HiddenAlarmsAreCountedAndUnhiddenAllFromTheMenu()
        {
            string script = @"runtime
wait 3000
Hide.Tag \InTouch Tanks Tank1.Level 1 999
Hide.Group \InTouch Pumps
Hide.Group \InTouch Mixers
wait 1500
print status
rightclick
print menu
menu ""Hide Others > Unhide All""
wait 1500
print rows
print status
";
            using (HostRun host = new HostRun(Alarms).Run(script))
            {
                Assert.Contains("| Suppress: 3 |", host.After("print status")[0]);
                List<string> menu = host.After("print menu");
                Assert.Contains("menu: Show Hidden", menu);
                Assert.Contains("menu: Hide Others > Unhide All", menu);
                Assert.Equal(4, host.Rows().Count);
                Assert.DoesNotContain("Suppress", host.After("print status", 2)[0]);
            }
        }

        [Fact]
        public void SignedAcknowledgeAndShelveDialogsMaskThePassword()
        {
            string script = @"config
page ""Runtime Behavior""
field ""Requires ACKSignature"" true
field chkRequiredShelveSignature true
click OK
runtime
wait 3000
Ack.All checked
field txtbPassword secret1
print window
click Cancel
Select.Item 0
Shelve.Selected repair
field txtbPassword secret1
print window
click Cancel
";
            using (HostRun host = new HostRun(Alarms))
            {
                File.WriteAllText(Path.Combine(host.Dir, "users.txt"), "operator1:secret1\n");
                host.Environment["SECURITY_USERS_FILE"] = Path.Combine(host.Dir, "users.txt");
                host.Run(script);
                for (int n = 1; n <= 2; n++)
                {
                    Assert.Contains("field: txtbPassword = *******", host.After("print window", n));
                    Assert.DoesNotContain("text: 1", host.After("print window", n));
                }
            }
        }
    }
}
