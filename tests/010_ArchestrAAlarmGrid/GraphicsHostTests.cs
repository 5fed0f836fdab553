using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml;
using Xunit;

namespace Tests.AlarmGridPart
{
    /// <summary>
    /// Runs the stand-in graphics host (stubs/GraphicsHost) as its user starts it, with the alarm grid and a script
    /// of commands, on an alarm list file for the stand-in alarm provider; HOME, the registry and the files are in a
    /// temporary folder. The host echoes each command ("> command") and prints what the command shows.
    /// </summary>
    public sealed class HostRun : IDisposable
    {
        public readonly string Dir = Path.Combine(Path.GetTempPath(), "graphicshost-" + Guid.NewGuid().ToString("N"));
        public readonly Dictionary<string, string> Environment = new Dictionary<string, string>();
        public List<string> Output = new List<string>();

        public HostRun(string alarms)
        {
            Directory.CreateDirectory(Path.Combine(Dir, "registry"));
            File.WriteAllText(AlarmFile, alarms);
        }

        public string AlarmFile { get { return Path.Combine(Dir, "alarms.txt"); } }

        public static string HostDir
        {
            get
            {
                string build = TestPaths.Bin.Substring(Path.Combine(TestPaths.Root, "tests").Length).Trim('/');
                return Path.Combine(TestPaths.Root, "stubs", "GraphicsHost", build);
            }
        }

        /// <summary>Runs the script; at each "pause" the next action runs, then the host goes on.</summary>
        public HostRun Run(string script, params Action[] atPause)
        {
            string file = Path.Combine(Dir, "script.txt");
            File.WriteAllText(file, script);
            var info = new ProcessStartInfo("mono", Path.Combine(HostDir, "GraphicsHost.exe") + " ArchestrAAlarmGrid.dll " + file)
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                WorkingDirectory = Dir,
            };
            info.EnvironmentVariables["HOME"] = Dir;
            info.EnvironmentVariables["MONO_REGISTRY_PATH"] = Path.Combine(Dir, "registry");
            info.EnvironmentVariables["ALARM_LIST_FILE"] = AlarmFile;
            foreach (KeyValuePair<string, string> e in Environment)
                info.EnvironmentVariables[e.Key] = e.Value;
            using (Process p = Process.Start(info))
            {
                List<string> errors = new List<string>();
                p.ErrorDataReceived += (s, e) => { if (e.Data != null) lock (errors) errors.Add(e.Data); };
                p.BeginErrorReadLine();
                System.Threading.Timer watchdog = new System.Threading.Timer(delegate { try { p.Kill(); } catch (Exception) { } }, null, 120000, -1);
                int pauses = 0;
                string line;
                while ((line = p.StandardOutput.ReadLine()) != null)
                {
                    Output.Add(line);
                    if (line == "> pause")
                    {
                        atPause[pauses++]();
                        p.StandardInput.WriteLine();
                        p.StandardInput.Flush();
                    }
                }
                p.WaitForExit();
                watchdog.Dispose();
                Assert.True(p.ExitCode == 0, "host ended with " + p.ExitCode + ":\n" + string.Join("\n", Output) + "\n" + string.Join("\n", errors));
            }
            return this;
        }

        /// <summary>What the n-th run of the command printed.</summary>
        public List<string> After(string command, int n = 1)
        {
            int at = -1;
            for (int i = 0; i < Output.Count && n > 0; i++)
                if (Output[i] == "> " + command && --n == 0)
                    at = i;
            Assert.True(at >= 0, "no '" + command + "' in:\n" + string.Join("\n", Output));
            return Output.Skip(at + 1).TakeWhile(l => !l.StartsWith("> ")).ToList();
        }

        /// <summary>The rows a "print rows" showed: colours ("back/fore"), selection, and the cells.</summary>
        public List<Row> Rows(int n = 1)
        {
            return After("print rows", n).Select(Row.Parse).Where(r => r != null).ToList();
        }

        public string Line(string command, string start, int n = 1)
        {
            string found = After(command, n).FirstOrDefault(l => l.StartsWith(start));
            Assert.True(found != null, "'" + command + "' printed no '" + start + "':\n" + string.Join("\n", Output));
            return found;
        }

        /// <summary>The control's settings as "print xml" gave them.</summary>
        public XmlDocument Xml(int n = 1)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(After("print xml", n)[0]);
            return doc;
        }

        /// <summary>The alarms of the list file now: tag → its fields.</summary>
        public Dictionary<string, string[]> Alarms()
        {
            return File.ReadAllLines(AlarmFile).Where(l => l.Trim().Length > 0 && !l.StartsWith("#"))
                .Select(l => l.Split('|')).ToDictionary(f => f[1], f => f);
        }

        public void Dispose()
        {
            Directory.Delete(Dir, true);
        }
    }

    public class Row
    {
        public bool Selected;
        public string Back, Fore;
        public string[] Cells;

        static readonly Regex Form = new Regex(@"^row \d+( selected)? (\S+)/(\S+): (.*)$");

        public static Row Parse(string line)
        {
            Match m = Form.Match(line);
            if (!m.Success)
                return null;
            return new Row { Selected = m.Groups[1].Success, Back = m.Groups[2].Value, Fore = m.Groups[3].Value, Cells = m.Groups[4].Value.Split(new[] { " | " }, StringSplitOptions.None) };
        }

        /// <summary>The alarm's tag (the sixth column of the default layout).</summary>
        public string Tag { get { return Cells[5]; } }
    }

    public class GraphicsHostTests
    {
        const string Line1 = "00000000-0000-0000-0000-000000000001|Tank1.Level|Tanks|\\InTouch|100|UNACK_ALM|VALUE|HIHI|2026-12-14 08:00:00|||95|90|Tank 1 high||op1|";
        const string Line2 = "00000000-0000-0000-0000-000000000002|Tank2.Level|Tanks|\\InTouch|400|ACK_ALM|VALUE|LO|2026-12-14 08:05:00|2026-12-14 08:06:00||12|15|Tank 2 low|seen|op1|op2";
        const string Line3 = "00000000-0000-0000-0000-000000000003|Pump1.Fault|Pumps|\\InTouch|600|UNACK_ALM|DSC|DSC|2026-12-14 08:10:00|||1|1|Pump 1 fault||op1|";
        const string Line4 = "00000000-0000-0000-0000-000000000004|Mixer.Speed|Mixers|\\InTouch|300|UNACK_ALM|ROC|ROC|2026-12-14 08:20:00|||120|100|Mixer fast||op1|";
        const string Alarms = Line1 + "\n" + Line2 + "\n" + Line3 + "\n";

        static string[] Tags(List<Row> rows)
        {
            return rows.Select(r => r.Tag).ToArray();
        }

        [Fact]
        public void ToolboxEntryNamesTheControlWithItsIcons()
        {
            using (HostRun host = new HostRun(Alarms).Run("toolbox\n"))
                Assert.Equal("toolbox: Alarm Client, enabled image 24x24, disabled image 24x24", host.After("toolbox")[0]);
        }

        [Fact]
        public void ConfigurationPagesCheckTheirFieldsThenCommitTogether()
        {
            string script = @"config
field txtAlarmQuery "" ""
click OK
field txtAlarmQuery ""\InTouch!Tanks""
page Color
field ""Event back"" Yellow
field ""Flash unacknowledged alarms"" true
page ""Column Details""
cell dgColumns Class 0 false
field #2 TimeLCT
click OK
field #2 Priority
page ""Query Filters""
click Add
field #2 ""Priority < 300""
click OK
print window
click OK
field #1 Urgent
click OK
page ""Time Settings""
field #1 """"
click OK
field #1 HH:mm:ss
page ""Runtime Behavior""
field ""Auto Resume After"" true
field txtSeconds 10000
click OK
field txtSeconds 30
click OK
print xml
";
            using (HostRun host = new HostRun(Alarms).Run(script))
            {
                Assert.Equal("configuration: errors on Alarm Mode", host.After("click OK", 1)[0]);
                Assert.Equal("configuration: errors on Column Details", host.After("click OK", 2)[0]);
                Assert.Contains("text: Name cannot be empty.", host.After("print window"));
                Assert.Equal("configuration: errors on Time Settings", host.After("click OK", 6)[0]);
                Assert.Equal("configuration: errors on Runtime Behavior", host.After("click OK", 7)[0]);
                Assert.Equal("configuration: committed", host.After("click OK", 8)[0]);

                XmlDocument xml = host.Xml();
                Assert.Equal("\\InTouch!Tanks", xml.SelectSingleNode("//AlarmMode/AlarmQuery").InnerText);
                Assert.Equal("255,255,0", Rgb(xml.SelectSingleNode("//Colors/Event/BackGroundColor")));
                Assert.Equal("True", xml.SelectSingleNode("//Colors/FlashUnAckAlarms").InnerText);
                Assert.Equal("False", xml.SelectSingleNode("//Column[@OriginalName='Class']/IsVisible").InnerText);
                Assert.Equal("Priority", xml.SelectSingleNode("//Sorting/SecondSortColumn/@Column").Value);
                Assert.Equal("Priority < '300'", xml.SelectSingleNode("//QueryFilters/Filter[@Name='Urgent']/@Filter").Value);
                Assert.Equal("HH:mm:ss", xml.SelectSingleNode("//TimeSettings/@TimeFormat").Value);
                Assert.Equal("30", xml.SelectSingleNode("//RuntimeBehavior/AutoResume").InnerText);
            }
        }

        static string Rgb(XmlNode color)
        {
            return color.Attributes["R"].Value + "," + color.Attributes["G"].Value + "," + color.Attributes["B"].Value;
        }

        [Fact]
        public void UndoAndRedoOfAPageEdit()
        {
            string script = @"config
page Color
field ""Event back"" Yellow
click OK
config
page Color
field ""Event back"" Lime
click OK
undo
print xml
undo
print xml
redo
print xml
";
            using (HostRun host = new HostRun(Alarms).Run(script))
            {
                Func<int, string> eventBack = n => Rgb(host.Xml(n).SelectSingleNode("//Colors/Event/BackGroundColor"));
                Assert.Equal("255,255,0", eventBack(1));
                Assert.Equal("255,255,255", eventBack(2));
                Assert.Equal("255,255,0", eventBack(3));
            }
        }

        [Fact]
        public void SavedInBinaryAndXmlTheControlLoadsAsItWas()
        {
            string script = @"config
field txtAlarmQuery ""\InTouch!Pumps""
page Color
field ""Shelved back"" Aqua
page ""Column Details""
cell dgColumns Limit 0 false
page ""Time Settings""
field ""User-defined format (%)"" true
page ""Runtime Behavior""
field txtNoRecordsMessage ""Nothing to show""
field ""Show Custom No Records Message"" true
click OK
print xml
save graphic.bin
load graphic.bin
print xml
save graphic.xml
load graphic.xml
print xml
";
            using (HostRun host = new HostRun(Alarms).Run(script))
            {
                string saved = host.After("print xml", 1)[0];
                Assert.Contains("<AlarmQuery>\\InTouch!Pumps</AlarmQuery>", saved);
                Assert.Contains("<ShelveColor><TextColor R=\"250\" G=\"192\" B=\"144\" /><BackGroundColor R=\"0\" G=\"255\" B=\"255\" />", saved);
                Assert.Contains("TimeFormat=\"%m/%d/%Y %H:%M:%S\"", saved);
                Assert.Contains("<CustomNoRecordsMessage Message=\"Nothing to show\">True</CustomNoRecordsMessage>", saved);
                Assert.Equal(saved, host.After("print xml", 2)[0]);
                Assert.Equal(saved, host.After("print xml", 3)[0]);
            }
        }

        [Fact]
        public void LiveCurrentAlarmsComeAndReturnToNormalAndUnackedRowsFlash()
        {
            string script = @"config
page Color
field ""Flash unacknowledged alarms"" true
click OK
runtime
wait 3000
print rows
print status
wait 700
print rows
pause
wait 3000
print rows
print status
";
            using (HostRun host = new HostRun(Alarms))
            {
                host.Run(script, delegate
                {
                    string text = File.ReadAllText(host.AlarmFile).Replace("|UNACK_ALM|DSC|DSC|2026-12-14 08:10:00||", "|UNACK_RTN|DSC|DSC|2026-12-14 08:10:00||2026-12-14 08:30:00");
                    File.WriteAllText(host.AlarmFile, text + Line4 + "\n");
                });
                Assert.Equal(new[] { "Tank1.Level", "Tank2.Level", "Pump1.Fault" }, Tags(host.Rows(1)));
                Assert.Equal("status: Current Alarms | Unacknowledged(s): 2 | Display Status: 1 - 3 of 3 | 030 Infrastructure | Progress Icon: 100% | UTC",
                    host.After("print status", 1)[0]);
                // An unacknowledged row changes its text colour while it flashes; an acknowledged one keeps it.
                Assert.NotEqual(host.Rows(1)[0].Fore, host.Rows(2)[0].Fore);
                Assert.Equal(host.Rows(1)[1].Fore, host.Rows(2)[1].Fore);

                List<Row> after = host.Rows(3);
                Assert.Equal(new[] { "Tank1.Level", "Tank2.Level", "Mixer.Speed", "Pump1.Fault" }, Tags(after));
                Assert.Equal("UNACK_RTN", after[3].Cells[1]);
                Assert.Contains("Unacknowledged(s): 3 | Display Status: 1 - 4 of 4", host.After("print status", 2)[0]);
            }
        }

        [Fact]
        public void AcknowledgeByTagPriorityAndSelectionThenAllWithAComment()
        {
            string script = @"runtime
wait 3000
Ack.Tag \InTouch Tanks Tank1.Level 1 999 ""tag ack""
Ack.Priority \InTouch Pumps 500 700 ""priority ack""
Select.Tag \InTouch Mixers Mixer.Speed 1 999
Ack.Selected ""selected ack""
wait 2000
print rows
Ack.All ""all ack""
wait 2000
print rows
";
            string fan = "00000000-0000-0000-0000-000000000008|Fan.Stop|Fans|\\InTouch|300|UNACK_ALM|DSC|DSC|2026-12-14 08:40:00|||1|1|Fan stopped||op1|\n";
            using (HostRun host = new HostRun(Alarms + Line4 + "\n" + fan).Run(script))
            {
                Dictionary<string, string[]> alarms = host.Alarms();
                Func<string, string> ack = tag => alarms[tag][5] + " " + alarms[tag][14];
                Assert.Equal("ACK_ALM tag ack", ack("Tank1.Level"));
                Assert.Equal("ACK_ALM priority ack", ack("Pump1.Fault"));
                Assert.Equal("ACK_ALM selected ack", ack("Mixer.Speed"));
                Assert.Equal("ACK_ALM all ack", ack("Fan.Stop"));
                Assert.Equal("ACK_ALM seen", ack("Tank2.Level"));
                Assert.Equal(new[] { "UNACK" }, host.Rows(1).Select(r => r.Cells[1]).Where(s => s != "ACK").ToArray());
                Assert.All(host.Rows(2), r => Assert.Equal("ACK", r.Cells[1]));
            }
        }

        [Fact]
        public void SignedAcknowledgeWithSecurityOnTakesAGoodSignInOnly()
        {
            string script = @"config
page ""Runtime Behavior""
field ""Requires ACKSignature"" true
click OK
runtime
wait 3000
Ack.All ""checked on site""
field txtbUser operator1
field txtbPassword wrong
click OK
print window
click OK
field txtbPassword secret1
click OK
wait 2000
print rows
";
            using (HostRun host = new HostRun(Alarms))
            {
                File.WriteAllText(Path.Combine(host.Dir, "users.txt"), "operator1:secret1\n");
                host.Environment["SECURITY_USERS_FILE"] = Path.Combine(host.Dir, "users.txt");
                host.Run(script);
                Assert.Contains("text: The user name or password is not valid.", host.After("print window"));
                string[] tank1 = host.Alarms()["Tank1.Level"];
                Assert.Equal(new[] { "ACK_ALM", "Signed ACK - checked on site", "operator1" }, new[] { tank1[5], tank1[14], tank1[16] });
                Assert.Equal("operator1", host.Rows().Single(r => r.Tag == "Pump1.Fault").Cells[9]);
            }
        }

        [Fact]
        public void ShelveWithReasonAndDurationThenUnshelve()
        {
            string script = @"runtime
wait 3000
Select.Item 2
rightclick 2
menu ""Shelve Selected""
print window
field txtReason ""pump under repair""
field cbDuration 4
click OK
wait 2000
print rows
Select.Item 2
Unshelve.Selected ""repaired""
wait 2000
print rows
";
            using (HostRun host = new HostRun(Alarms).Run(script))
            {
                // OK waits for a reason.
                Assert.Contains("button: OK (disabled)", host.After("print window"));
                Row shelved = host.Rows(1).Single(r => r.Tag == "Pump1.Fault");
                Assert.Equal("SHELVE_UNACK", shelved.Cells[1]);
                Assert.Equal("Duration=4.00; Reason=\"pump under repair\";", shelved.Cells[10]);
                Assert.Equal("UNACK", host.Rows(2).Single(r => r.Tag == "Pump1.Fault").Cells[1]);
                Assert.Equal(new[] { "UNACK_ALM", "Duration=0.00; Reason=\"repaired\";" }, new[] { host.Alarms()["Pump1.Fault"][5], host.Alarms()["Pump1.Fault"][14] });
            }
        }

        [Fact]
        public void HiddenAlarmsLeaveTheGridAndComeBackFromTheHiddenList()
        {
            string script = @"runtime
wait 3000
Select.Item 2
Hide.Selected
Hide.Priority \InTouch Tanks 1 200
wait 1000
print rows
Show.Hidden
print window
field lvHiden Record
click Unhide
click Close
wait 1500
print rows
Hide.All
GridMgr.UnHideAll
wait 1500
print rows
";
            using (HostRun host = new HostRun(Alarms).Run(script))
            {
                Assert.Equal(new[] { "Tank2.Level" }, Tags(host.Rows(1)));
                List<string> hidden = host.After("print window").Where(l => l.StartsWith("item: lvHiden: ")).ToList();
                Assert.Equal(2, hidden.Count);
                Assert.StartsWith("item: lvHiden: Record | ", hidden[0]);
                Assert.Contains("| Pump1.Fault |", hidden[0]);
                Assert.StartsWith("item: lvHiden: Priority | ", hidden[1]);
                Assert.Equal(new[] { "Tank2.Level", "Pump1.Fault" }, Tags(host.Rows(2)));
                Assert.Equal(3, host.Rows(3).Count);
            }
        }

        [Fact]
        public void RowsAreSelectedUnselectedAndToggled()
        {
            string script = @"runtime
wait 3000
Select.All
print rows
GridMgr.UnSelectAll
Select.Group \InTouch Tanks
print rows
Toggle.Item 1
print rows
Toggle.All
print rows
GridMgr.UnSelectAll
Select.Tag \InTouch Pumps Pump1.Fault 1 999
Select.Priority \InTouch Tanks 300 999
print rows
";
            using (HostRun host = new HostRun(Alarms).Run(script))
            {
                Func<int, bool[]> selected = n => host.Rows(n).Select(r => r.Selected).ToArray();
                Assert.Equal(new[] { true, true, true }, selected(1));
                Assert.Equal(new[] { true, true, false }, selected(2));
                Assert.Equal(new[] { true, false, false }, selected(3));
                Assert.Equal(new[] { false, true, true }, selected(4));
                Assert.Equal(new[] { false, true, true }, selected(5));
            }
        }

        [Fact]
        public void QueryFiltersAreDefinedEditedChosenSetBackToDefaultExportedAndImported()
        {
            string define = @"config
field txtAlarmQuery ""\InTouch!Tanks \InTouch!Pumps""
page ""Query Filters""
click Add
field #1 Tanks
field #2 ""Provider = 'InTouch' AND Group = 'Pumps'""
click OK
click dgQueryFilters 1 2
field #2 ""Provider = 'InTouch' AND Group = 'Tanks'""
click OK
click Add
field #1 Pumps
field #2 ""Provider = 'InTouch' AND Group = 'Pumps'""
click OK
click OK
runtime
wait 3000
Show.Favorite
field dgQueryFilters Tanks
click OK
wait 2000
print rows
print status
Favorite.Export . filters.xml
Show.Favorite
field dgQueryFilters Pumps
click OK
wait 2000
print rows
Favorite.Default
wait 2000
print rows
print xml
";
            using (HostRun host = new HostRun(Alarms + Line4 + "\n").Run(define))
            {
                Assert.Equal(new[] { "Tank1.Level", "Tank2.Level" }, Tags(host.Rows(1)));
                Assert.Contains("| Tanks |", host.After("print status")[0]);
                // Another filter chosen in the dialog; the configured alarm query stays.
                Assert.Equal(new[] { "Pump1.Fault" }, Tags(host.Rows(2)));
                Assert.Equal(3, host.Rows(3).Count);
                Assert.Equal(@"\InTouch!Tanks \InTouch!Pumps", host.Xml().SelectSingleNode("//AlarmQuery").InnerText);

                XmlDocument exported = new XmlDocument();
                exported.Load(Path.Combine(host.Dir, "filters.xml"));
                Assert.Equal("(Provider = 'InTouch' AND Group = 'Tanks')", exported.SelectSingleNode("//Filter[@FilterName='Tanks']/@FilterCriteria").Value);

                string import = @"runtime
wait 3000
Favorite.Import . filters.xml Append
Favorite.Select Tanks
wait 2000
print rows
";
                host.Output.Clear();
                host.Run(import);
                Assert.Equal(new[] { "Tank1.Level", "Tank2.Level" }, Tags(host.Rows(1)));
            }
        }

        [Fact]
        public void RowsSortOnThreeColumns()
        {
            string script = @"runtime
wait 3000
Show.Sort
field #1 Group
field #2 Priority
field Descending#2 true
field #3 Name
click OK
print rows
";
            string alarms = Alarms
                + "00000000-0000-0000-0000-000000000005|Pump2.Fault|Pumps|\\InTouch|600|UNACK_ALM|DSC|DSC|2026-12-14 08:11:00|||1|1|Pump 2 fault||op1|\n"
                + "00000000-0000-0000-0000-000000000006|Pump0.Fault|Pumps|\\InTouch|700|UNACK_ALM|DSC|DSC|2026-12-14 08:12:00|||1|1|Pump 0 fault||op1|\n";
            using (HostRun host = new HostRun(alarms).Run(script))
            {
                Assert.Equal("sort: Group Ascending, Priority Descending, Name Ascending", host.Line("print rows", "sort: "));
                Assert.Equal(new[] { "Pump0.Fault", "Pump1.Fault", "Pump2.Fault", "Tank2.Level", "Tank1.Level" }, Tags(host.Rows()));
            }
        }

        [Fact]
        public void FrozenDisplayResumesByItselfAndRequeryAndResetShowTheAlarmsAgain()
        {
            string script = @"config
page ""Runtime Behavior""
field ""Auto Resume After"" true
field txtSeconds 4
page ""Query Filters""
click Add
field #1 Pumps
field #2 ""Provider = 'InTouch' AND Group = 'Pumps'""
click OK
click OK
runtime
wait 3000
GridMgr.FreezeDisplay true
print status
pause
wait 2000
print rows
wait 3500
print status
print rows
pause
GridMgr.Requery
wait 2000
print rows
Favorite.Select Pumps
wait 2000
print rows
GridMgr.Reset
wait 2000
print rows
print status
";
            using (HostRun host = new HostRun(Alarms))
            {
                host.Run(script,
                    delegate { File.AppendAllText(host.AlarmFile, Line4 + "\n"); },
                    delegate { File.WriteAllText(host.AlarmFile, File.ReadAllText(host.AlarmFile).Replace(Line2 + "\n", "")); });
                Assert.Contains("| Frozen |", host.After("print status", 1)[0]);
                Assert.Equal(3, host.Rows(1).Count);
                Assert.DoesNotContain("Frozen", host.After("print status", 2)[0]);
                Assert.Equal(new[] { "Tank1.Level", "Tank2.Level", "Pump1.Fault", "Mixer.Speed" }, Tags(host.Rows(2)));
                Assert.Equal(new[] { "#FF0000", "#000000", "#FF0000", "#FF0000" }, host.Rows(2).Select(r => r.Fore).ToArray());
                Assert.Equal(new[] { "Tank1.Level", "Pump1.Fault", "Mixer.Speed" }, Tags(host.Rows(3)));
                Assert.Equal(new[] { "Pump1.Fault" }, Tags(host.Rows(4)));
                Assert.Equal(3, host.Rows(5).Count);
                Assert.Contains("| 030 Infrastructure |", host.After("print status", 3)[0]);
            }
        }

        [Fact]
        public void TimesShowInTheChosenFormatAndZone()
        {
            string script = @"config
page ""Time Settings""
field #2 Asia/Manila
field ""User-defined format (%)"" true
click OK
runtime
wait 3000
print rows
print status
GridMgr.GetTimeFormat
GridMgr.SetTimeType false
GridMgr.SetTimeFormat ""dd.MM.yyyy HH:mm""
print rows
";
            using (HostRun host = new HostRun(Alarms))
            {
                host.Environment["TZ"] = "UTC";
                host.Run(script);
                Assert.Equal("GridMgr.GetTimeFormat = %m/%d/%Y %H:%M:%S", host.After("GridMgr.GetTimeFormat")[0]);
                Assert.Equal("12/14/2026 16:00:00", host.Rows(1)[0].Cells[0]);
                Assert.EndsWith("| PST", host.After("print status")[0]);
                Assert.Equal("14.12.2026 16:10", host.Rows(2)[2].Cells[0]);
            }
        }

        [Fact]
        public void RowsTakeTheColoursOfTheirPriorityBandAndState()
        {
            string script = @"save colours.xml
pause
load colours.xml
runtime
wait 3000
print rows
";
            string alarms = Alarms + Line4 + "\n"
                + "00000000-0000-0000-0000-000000000007|Valve.Open|Valves|\\InTouch|200|SHELVE_ACK|DSC|DSC|2026-12-14 08:30:00|||1|1|Valve open||op1|\n"
                + "00000000-0000-0000-0000-000000000008|Fan.Stop|Fans|\\InTouch|300|UNACK_RTN|DSC|DSC|2026-12-14 08:40:00||2026-12-14 08:41:00|1|1|Fan stopped||op1|\n";
            using (HostRun host = new HostRun(alarms))
            {
                host.Run(script, delegate
                {
                    string file = Path.Combine(host.Dir, "colours.xml");
                    XmlDocument doc = new XmlDocument();
                    doc.Load(file);
                    SetColour(doc, "Unack_State_1", "TextColor", 255, 0, 255);
                    SetColour(doc, "Unack_State_2", "TextColor", 0, 0, 255);
                    SetColour(doc, "Unack_State_3", "TextColor", 0, 128, 0);
                    SetColour(doc, "Ack_State_2", "BackGroundColor", 255, 255, 0);
                    SetColour(doc, "AlarmRTN", "TextColor", 128, 128, 0);
                    doc.Save(file);
                });
                Dictionary<string, Row> rows = host.Rows().ToDictionary(r => r.Tag);
                Assert.Equal("#FF00FF", rows["Tank1.Level"].Fore);
                Assert.Equal("#0000FF", rows["Mixer.Speed"].Fore);
                Assert.Equal("#008000", rows["Pump1.Fault"].Fore);
                Assert.Equal("#FFFF00", rows["Tank2.Level"].Back);
                Assert.Equal("#FAC090", rows["Valve.Open"].Fore);
                Assert.Equal("UNACK_RTN", rows["Fan.Stop"].Cells[1]);
                Assert.Equal("#808000", rows["Fan.Stop"].Fore);
            }
        }

        static void SetColour(XmlDocument doc, string state, string part, int r, int g, int b)
        {
            XmlElement colour = (XmlElement)doc.SelectSingleNode("//Colors/" + state + "/" + part);
            colour.SetAttribute("R", r.ToString());
            colour.SetAttribute("G", g.ToString());
            colour.SetAttribute("B", b.ToString());
        }

        [Fact]
        public void RuntimeContextMenuOffersTheSwitchedOnActions()
        {
            string script = @"config
page ""Runtime Behavior""
field ""Statistics"" false
click OK
runtime
wait 3000
Select.Item 0
rightclick 0
print menu
menu Freeze
print status
";
            using (HostRun host = new HostRun(Alarms).Run(script))
            {
                List<string> menu = host.After("print menu");
                Assert.Contains("menu: Ack Selected", menu);
                Assert.Contains("menu: Shelve Selected", menu);
                Assert.Contains("menu: Unshelve Selected (disabled)", menu);
                Assert.Contains("menu: Freeze", menu);
                Assert.DoesNotContain("menu: Statistics", menu);
                Assert.Contains("| Frozen |", host.After("print status")[0]);
            }
        }

        [Fact]
        public void StatisticsAndAboutBoxesShowTheQueryAndTheControl()
        {
            string script = @"runtime
wait 3000
Show.Statistics
print window
click OK
GridMgr.AboutBox
print window
click OK
";
            using (HostRun host = new HostRun(Alarms).Run(script))
            {
                Assert.Equal(new[] { "window: Statistics", "item: : \\InTouch!$System | 100", "button: OK" }, host.After("print window", 1));
                Assert.Equal("window: About", host.After("print window", 2)[0]);
                Assert.StartsWith("text: Alarm Client", host.After("print window", 2)[1]);
            }
        }

        [Fact]
        public void QueryFollowsTheOwningObjectAndCurrentValuesComeFromTheHost()
        {
            string script = @"owner Reactor1
config
field txtAlarmQuery ""\Galaxy!<me.tagname>""
page ""Column Details""
cell dgColumns ""Current Value"" 0 true
cell dgColumns Quality 0 true
cell dgColumns Class 0 false
cell dgColumns Type 0 false
cell dgColumns Limit 0 false
cell dgColumns Operator 0 false
cell dgColumns ""Alarm comment"" 0 false
click OK
set Reactor1.Temp 97.5
runtime
wait 5000
print rows
set Reactor1.Temp 99
owner Reactor2
wait 4000
print rows
";
            string alarms =
                "00000000-0000-0000-0000-000000000011|Reactor1.Temp|Reactor1|\\Galaxy|100|UNACK_ALM|VALUE|HI|2026-12-14 08:00:00|||95|90|Reactor 1 hot||op1|\n" +
                "00000000-0000-0000-0000-000000000012|Reactor1.Press|Reactor1|\\Galaxy|200|UNACK_ALM|VALUE|HI|2026-12-14 08:01:00|||9|8|Reactor 1 pressure||op1|\n" +
                "00000000-0000-0000-0000-000000000013|Reactor2.Temp|Reactor2|\\Galaxy|100|UNACK_ALM|VALUE|HI|2026-12-14 08:02:00|||96|90|Reactor 2 hot||op1|\n" + Line1 + "\n";
            using (HostRun host = new HostRun(alarms).Run(script))
            {
                Assert.Equal("columns: Timestamp | State | Priority | Name | Group | Value | Current Value | Quality", host.Line("print rows", "columns: "));
                List<Row> reactor1 = host.Rows(1);
                Assert.Equal(new[] { "Reactor1.Temp", "Reactor1.Press" }, reactor1.Select(r => r.Cells[3]).ToArray());
                Assert.Equal(new[] { "97.5", "Good" }, reactor1[0].Cells.Skip(6).ToArray());
                Assert.Equal(new[] { "", "" }, reactor1[1].Cells.Skip(6).ToArray());
                Assert.Equal(new[] { "Reactor2.Temp" }, host.Rows(2).Select(r => r.Cells[3]).ToArray());
            }
        }

        [Fact]
        public void HotBackupPairNamedInProvaccIniShowsItsProvidersAlarms()
        {
            string script = @"config
field txtAlarmQuery TankPair
click OK
runtime
wait 3000
print rows
";
            string alarms = Alarms + "00000000-0000-0000-0000-000000000005|Tank3.Temp|Tanks|\\\\NODEA\\TankProv|300|UNACK_ALM|VALUE|HI|2026-12-14 08:20:00|||81|80|Tank 3 hot||op1|\n";
            using (HostRun host = new HostRun(alarms).Run(script))
                Assert.Equal(new[] { "Tank3.Temp" }, Tags(host.Rows()));
        }
    }
}
