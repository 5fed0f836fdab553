using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Xunit;

namespace Tests.AlarmGridPart
{
    /// <summary>
    /// The alarm grid (010) in its historical modes, placed in the stand-in graphics host and run by a host script, against
    /// stand-in historian servers answering from the sample events file (12 events between 10:00 and 11:00 UTC on
    /// 2026-12-14, served 5 to a page). HOME (the historian partners the grid keeps) is a temporary folder; times are UTC.
    /// </summary>
    public class HistoricalModesTests : IDisposable
    {
        readonly string dir = Path.Combine(Path.GetTempPath(), "alarmgrid-history-" + Guid.NewGuid().ToString("N"));
        readonly string build;

        public HistoricalModesTests()
        {
            TestPaths.IsolateRegistry();
            build = TestPaths.Bin.Substring(Path.Combine(TestPaths.Root, "tests").Length).Trim('/');
            Directory.CreateDirectory(dir);
        }

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        /// <summary>A program started with its output kept; ended (if still running) when disposed.</summary>
        class Run : IDisposable
        {
            public readonly Process Process;
            readonly StringBuilder output = new StringBuilder();

            public Run(string args, string home, bool input)
            {
                var info = new ProcessStartInfo("mono", args)
                {
                    UseShellExecute = false,
                    RedirectStandardOutput = true,
                    RedirectStandardError = true,
                    RedirectStandardInput = input,
                    WorkingDirectory = home,
                };
                info.EnvironmentVariables["HOME"] = home;
                info.EnvironmentVariables["XDG_DATA_HOME"] = Path.Combine(home, "data");
                info.EnvironmentVariables["TZ"] = "UTC";
                info.EnvironmentVariables["MONO_TRACE_LISTENER"] = "Console.Out";
                Process = Process.Start(info);
                Process.OutputDataReceived += (s, e) => { lock (output) output.AppendLine(e.Data); };
                Process.ErrorDataReceived += (s, e) => { };
                Process.BeginOutputReadLine();
                Process.BeginErrorReadLine();
            }

            public string Output
            {
                get { lock (output) return output.ToString(); }
            }

            public void WaitFor(string text, int ms)
            {
                DateTime end = DateTime.Now.AddMilliseconds(ms);
                while (!Output.Contains(text) && DateTime.Now < end)
                    Thread.Sleep(100);
                Assert.Contains(text, Output);
            }

            public void Dispose()
            {
                if (!Process.HasExited)
                    Process.Kill();
                Process.Dispose();
            }
        }

        static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>A stand-in historian server on the port with the sample events, naming the partner given.</summary>
        Run Server(int port, string partner)
        {
            string serverDir = Path.Combine(TestPaths.Root, "stubs", "HistorianServer", build);
            string data = Path.Combine(dir, "events" + port + ".json");
            File.WriteAllText(data, File.ReadAllText(Path.Combine(serverDir, "Events.json"))
                .Replace("{ \"Name\": \"HistorianPartner\", \"Value\": \"\" }", "{ \"Name\": \"HistorianPartner\", \"Value\": \"" + partner + "\" }"));
            var server = new Run(Path.Combine(serverDir, "HistorianServer.exe") + " " + port + " " + data + " 5", dir, false);
            server.WaitFor("Listening on", 30000);
            return server;
        }

        /// <summary>The graphic: the grid in the mode given on the database given, the hour up to 11:00, and a query filter.</summary>
        string Graphic(string mode, string connectivity, bool hideErrors)
        {
            string file = Path.Combine(dir, "graphic.xml");
            File.WriteAllText(file,
                "<Graphic><AlarmClient><AlarmMode ClientMode='" + mode + "'>" + connectivity +
                "<OtherSetting><TimeRange><CustomDuration>PT1H</CustomDuration><EndTime>2026-12-14T11:00:00</EndTime></TimeRange></OtherSetting>" +
                "</AlarmMode><QueryFilters><Filter Name='Default' Filter='' />" +
                "<Filter Name='Plant1' Filter=\"Provider = 'P1' AND (Priority &lt; 400 OR Name LIKE 'Reactor2%')\" /></QueryFilters>" +
                "<RuntimeBehavior><HideErrorsWarnings>" + hideErrors + "</HideErrorsWarnings></RuntimeBehavior></AlarmClient></Graphic>");
            return file;
        }

        static string Rest(int port)
        {
            return "<DatabaseConnectivity AuthenticationType='Windows Integrated' ServerName='localhost:" + port + "' DatabaseName='History Blocks' UsingREST='True' />";
        }

        /// <summary>The host with the grid, running the script's lines (the graphic is loaded in the editor first).</summary>
        Run Host(string graphic, params string[] lines)
        {
            string hostDir = Path.Combine(TestPaths.Root, "stubs", "GraphicsHost", build);
            string script = Path.Combine(dir, "script.txt");
            File.WriteAllText(script, "load " + graphic + "\nruntime\n" + string.Join("\n", lines) + "\nquit\n");
            return new Run(Path.Combine(hostDir, "GraphicsHost.exe") + " " + Path.Combine(hostDir, "ArchestrAAlarmGrid.dll") + " " + script, dir, true);
        }

        static void Ends(Run host)
        {
            Assert.True(host.Process.WaitForExit(240000), host.Output);
        }

        [Fact]
        public void HistoricalAlarmsAndEventsOverRestComeInPagesForTheTimeRange()
        {
            int port = FreePort();
            using (Run server = Server(port, ""))
            using (Run host = Host(Graphic("HistoricalAlarmsAndEvents", Rest(port), false), "wait 30000", "print rows", "print status"))
            {
                Ends(host);
                Assert.Contains("rows: 12", host.Output);
                Assert.Contains("10:58:00 | UNACK_ALM | VALUE | Alarm | 900 | Reactor2.Pressure | Reactor2 | 8.4 | 8 |", host.Output);
                Assert.Contains("10:44:00 |  | Event | User.Write | 0 | Batch.Name | Batches | B-1002 |", host.Output);
                Assert.Contains("Display Status: 1 - 12 of 12 | localhost:" + port + " - Retrieve: | Connected", host.Output);
                // Three pages: the first, then the ones its skip tokens ask for.
                Assert.Contains("EventTime%20gt%20datetimeoffset'2026-12-14T10:00:00.0000000Z'%20and%20EventTime%20lt%20datetimeoffset'2026-12-14T11:00:00.0000000Z'%20&$skiptoken=10", server.Output);
            }
        }

        [Fact]
        public void QueryFilterOfTheChosenFavoriteGoesToTheServer()
        {
            int port = FreePort();
            using (Run server = Server(port, ""))
            using (Run host = Host(Graphic("HistoricalAlarmsAndEvents", Rest(port), false), "wait 30000", "GridMgr.SelectFilter Plant1", "GridMgr.Requery", "wait 8000", "print rows", "print status"))
            {
                Ends(host);
                Assert.Contains("%20and%20('Provider_System'%20eq%20'P1'%20and%20(Priority%20lt%20400%20or%20'Source_ProcessVariable'%20LIKE%20'Reactor2%25'))", server.Output);
                string filtered = host.Output.Substring(host.Output.IndexOf("> GridMgr.Requery"));
                Assert.Contains("rows: 6", filtered);
                Assert.Contains("10:40:00 | UNACK_ALM | VALUE | Alarm | 100 | Reactor2.Temp |", filtered);
                Assert.DoesNotContain("Pump1.Flow", filtered);
                Assert.Contains("Display Status: 1 - 6 of 6", filtered);
            }
        }

        [Fact]
        public void StoppedHistorianSwapsToItsPartnerOnRequery()
        {
            // The grid keeps only the partner's host name and reaches it on the REST server's default port.
            int port = FreePort();
            using (Run partner = Server(32569, ""))
            using (Run primary = Server(port, "http://127.0.0.1:32569/"))
            using (Run host = Host(Graphic("HistoricalAlarmsAndEvents", Rest(port), true), "wait 50000", "print status", "pause", "click Requery", "wait 40000", "print status", "print rows"))
            {
                host.WaitFor("status:", 120000);
                Assert.Contains("localhost:" + port + " - Retrieve: | Connected", host.Output);
                Assert.Contains("localhost:" + port + "=127.0.0.1", File.ReadAllText(Path.Combine(dir, "data", "AlarmGrid", "HistorianPartners.txt")));
                primary.Process.Kill();
                host.Process.StandardInput.WriteLine();
                Ends(host);
                string swapped = host.Output.Substring(host.Output.IndexOf("> click Requery"));
                Assert.Contains("Display Status: 1 - 12 of 12 | 127.0.0.1 - Retrieve: | Connected", swapped);
                Assert.Contains("rows: 12", swapped);
                Assert.Contains("Connection to History Blocks Data Storage failed on server localhost:" + port, swapped);
                Assert.Contains("200 /Historian/v1/Events?$format=slimevent", partner.Output);
            }
        }

        [Fact]
        public void HistorianThatIsNotThereShowsItsErrorAndNotConnected()
        {
            int port = FreePort();
            using (Run host = Host(Graphic("HistoricalEvents", Rest(port), false), "wait 10000", "print window", "click OK", "wait 5000", "print status"))
            {
                Ends(host);
                Assert.Contains("window: Alarm Client", host.Output);
                Assert.Contains("text: Connection to History Blocks Data Storage failed on server localhost:" + port + ".", host.Output);
                Assert.Contains("status: Historical Events | Display Status: 0 - 0 of 0 | localhost:" + port + " - Retrieve: | Not Connected", host.Output);
            }
        }

        [Fact]
        public void AlarmDatabaseModeEndsNotConnectedWithoutItsSqlServer()
        {
            string db = "<DatabaseConnectivity AuthenticationType='SQL Server' ServerName='localhost' DatabaseName='A2ALMDB' UserName='wwuser' Password='wwuser' />";
            using (Run host = Host(Graphic("HistoricalAlarms", db, false), "wait 45000", "print status", "print window"))
            {
                Ends(host);
                Assert.Contains("The server cannot be reached.", host.Output);
                Assert.Contains("status: Historical Alarms | Display Status: 0 - 0 of 0 | localhost - A2ALMDB | Not Connected", host.Output);
                // The view creation form opens only for a server that answers: no window but the host's.
                Assert.Contains("window: Graphics host - Alarm Client", host.Output);
            }
        }
    }
}
