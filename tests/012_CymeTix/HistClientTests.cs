using System.IO;
using System.Linq;
using Xunit;

namespace Tests.HistClientPart
{
    /// <summary>The historian client library's jobs, each run through the example against the stand-in historian server.</summary>
    public class HistClientTests
    {
        [Fact]
        public void ServerObjectIsSavedToXmlAndReadBackWithItsPasswordProtected()
        {
            using (var run = new HistClientRun())
            {
                var saved = run.Run("http://histhost:32569", "save", "operator", "s3cret'pw");
                Assert.Equal(0, saved.ExitCode);
                string file = Path.Combine(run.Home, ".config", "Galleto", "HistClient", "Servers", "ServerList.xml");
                string xml = File.ReadAllText(file);
                Assert.Contains("NAME=\"histhost\"", xml);
                Assert.Contains("BASEURLADDRESS=\"http://histhost:32569\"", xml);
                Assert.Contains("USE_HTTP=\"True\"", xml);
                Assert.Contains("RETAIN_PASSWORD=\"True\"", xml);
                Assert.DoesNotContain("s3cret", xml);

                var loaded = run.Run("http://histhost:32569", "load");
                Assert.Equal("histhost", loaded.Value("Server"));
                Assert.Equal("http://histhost:32569", loaded.Value("  BaseURLAddress"));
                Assert.Equal("False", loaded.Value("  TrustedConnection"));
                Assert.Equal("s3cret'pw", loaded.Value("  Password"));
            }
        }

        [Fact]
        public void LogOnTestAndLogOff()
        {
            using (var run = new HistClientRun())
            {
                run.StartServer(HistClientRun.Plant);
                var logon = run.Run(run.Address, "logon");
                Assert.Equal(0, logon.ExitCode);
                Assert.StartsWith("True", logon.Value("LogOn"));
                Assert.Equal(new[] { "LoggedOn", "LoggedOff" }, logon.Lines.Where(l => l.StartsWith("State: ")).Select(l => l.Substring(7)));
                Assert.Equal("10,6,0,0", logon.Value("SystemVersion"));
                Assert.Equal("Using HTTP", logon.Value("AccessMethod"));

                var test = run.Run(run.Address, "test");
                Assert.StartsWith("True", test.Value("Test"));
            }
        }

        [Fact]
        public void LogOnToAServerThatIsNotThereEndsInErrorAndTriesThePartner()
        {
            using (var run = new HistClientRun())
            {
                int port = HistClientRun.FreePort();
                var logon = run.Run("http://localhost:" + port, "logon");
                Assert.Equal(1, logon.ExitCode);
                Assert.StartsWith("False", logon.Value("LogOn"));
                Assert.Contains("ConnectFailure", logon.Value("LogOn"));
                Assert.Equal("Error", logon.Value("State"));

                // A saved server with a partner retries three times, at the reconnect interval of the profile file.
                string folder = Path.Combine(run.Home, ".config", "Galleto", "HistClient", "Servers");
                Directory.CreateDirectory(folder);
                File.WriteAllText(Path.Combine(folder, "ServerList.xml"),
                    "<servers><server NAME=\"localhost\" SERVER_TYPE=\"1\" USE_HTTP=\"True\" BASEURLADDRESS=\"http://localhost:" + port +
                    "\" PERSIST_PRIMARY=\"TRUE\"><partner NAME=\"standby\" /></server></servers>");
                File.WriteAllText(Path.Combine(run.Home, ".win.ini"), "[Other]\nRECONNECTION_INTERVAL_SECS=5\n[HistClient]\nRECONNECTION_INTERVAL_SECS=45\n");
                var partner = run.Run("http://localhost:" + port, "logon", "saved=true");
                Assert.StartsWith("False", partner.Value("LogOn"));
                Assert.Contains("RECONNECTION_INTERVAL_SECS value is set to 45 seconds", partner.Log);
                Assert.Contains("Partner name retrieved from XML file is : standby", partner.Log);
                Assert.Contains("Attempting reconnection for 3", partner.Log);
                Assert.Contains("Connections to the primary and the partner server were both lost.", partner.Log);
            }
        }

        [Fact]
        public void GroupsAreListedAsATree()
        {
            using (var run = new HistClientRun())
            {
                run.StartServer(HistClientRun.Plant);
                var groups = run.Run(run.Address, "groups");
                Assert.Equal(new[] { "Boiler house", "  Boiler", "Feed" }, groups.Lines.Skip(2).Take(3));
            }
        }

        [Fact]
        public void TagCountAndTagListWithFilterSortAndPaging()
        {
            using (var run = new HistClientRun())
            {
                run.StartServer(HistClientRun.Plant);
                Assert.Equal("7", run.Run(run.Address, "count").Value("Count"));
                Assert.Equal("3", run.Run(run.Address, "count", "group=Boiler").Value("Count"));
                Assert.Equal("2", run.Run(run.Address, "count", "name=boiler", "type=Analog").Value("Count"));

                var page = run.Run(run.Address, "tags", "sort=desc", "skip=2", "top=3");
                Assert.Equal("3", page.Value("Rows"));
                Assert.Equal(new[] { "Feed.Flow", "Feed.Batch", "Boiler.Temp" }, page.Rows.Select(l => l.Split('|')[0]));
                var ascending = run.Run(run.Address, "tags", "sort=asc", "skip=2", "top=3");
                Assert.Equal(new[] { "Boiler.Temp", "Feed.Batch", "Feed.Flow" }, ascending.Rows.Select(l => l.Split('|')[0]));

                var pumps = run.Run(run.Address, "tags", "group=Feed", "description=feed pump");
                Assert.Equal("Feed.Pump", pumps.Rows.Single().Split('|')[0]);
            }
        }

        [Fact]
        public void TagDetailsAreFilledInFromTheServer()
        {
            using (var run = new HistClientRun())
            {
                run.StartServer(HistClientRun.Plant);
                var tag = run.Run(run.Address, "tag", "Boiler.Burner");
                Assert.Equal("Discrete", tag.Value("Type"));
                Assert.Equal("Burner on", tag.Value("Description"));
                Assert.Equal("Off", tag.Value("Message0"));
                Assert.Equal("Firing", tag.Value("Message1"));

                Assert.Equal("UnknownTag", run.Run(run.Address, "tag", "No.Such").Value("Type"));
            }
        }

        [Fact]
        public void RequestPagesThroughTagsAndFindsByLeadingTextOrWholeName()
        {
            using (var run = new HistClientRun())
            {
                run.StartServer(HistClientRun.Plant);
                var all = run.Run(run.Address, "request", "prefetch=3");
                Assert.Equal("7", all.Value("Count"));
                Assert.Equal(new[] { "0 Boiler.Burner Discrete SampleAndHold", "1 Boiler.Pressure Analog SampleAndHold", "2 Boiler.Temp Analog Linear",
                    "3 Feed.Batch String SampleAndHold", "4 Feed.Flow Analog ApplicationSetting", "5 Feed.Pump Discrete SampleAndHold", "6 Stack.Temp Analog Linear" },
                    all.Lines.Where(l => char.IsDigit(l[0])));

                Assert.Equal("3", run.Run(run.Address, "request", "prefetch=3", "find=feed").Value("Find"));
                Assert.Equal("6", run.Run(run.Address, "request", "prefetch=3", "exact=Stack.Temp").Value("Exact"));
                Assert.Equal("-1", run.Run(run.Address, "request", "prefetch=3", "exact=Stack").Value("Exact"));
                Assert.Equal("-1", run.Run(run.Address, "request", "find=Turbine").Value("Find"));
            }
        }

        [Fact]
        public void ProcessDataIsRetrievedCyclicAndDelta()
        {
            using (var run = new HistClientRun())
            {
                run.StartServer(HistClientRun.Plant);
                var cyclic = run.Run(run.Address, "data", "Boiler.Temp,Feed.Flow", "2026-03-01T08:00:00Z", "2026-03-01T09:00:00Z", "mode=Cyclic", "cycles=3");
                Assert.Equal("6", cyclic.Value("Rows"));
                var rows = cyclic.Rows.Select(l => string.Join("|", l.Split('|').Take(3))).ToArray();
                Assert.Equal(new[] { "2026-03-01T08:00:00|Boiler.Temp|20", "2026-03-01T08:30:00|Boiler.Temp|60", "2026-03-01T09:00:00|Boiler.Temp|95",
                    "2026-03-01T08:00:00|Feed.Flow|4", "2026-03-01T08:30:00|Feed.Flow|8", "2026-03-01T09:00:00|Feed.Flow|8" }, rows.OrderBy(r => r.Split('|')[1]).ThenBy(r => r));

                var delta = run.Run(run.Address, "data", "Boiler.Temp", "2026-03-01T08:00:00Z", "2026-03-01T09:00:00Z", "mode=Delta");
                Assert.Equal("4", delta.Value("Rows"));
            }
        }

        [Fact]
        public void MovingAveragesTakeTheValuesBeforeTheStart()
        {
            using (var run = new HistClientRun())
            {
                run.StartServer(HistClientRun.Plant);
                var averaged = run.Run(run.Address, "data", "Boiler.Temp", "2026-03-01T08:30:00Z", "2026-03-01T09:00:00Z", "mode=Cyclic", "cycles=4", "movingaverage=2");
                Assert.Equal(new[] { "2026-03-01T08:30:00|60", "2026-03-01T08:40:00|75", "2026-03-01T08:50:00|90", "2026-03-01T09:00:00|92.5" },
                    averaged.Rows.Select(r => r.Split('|')[0] + "|" + r.Split('|')[2]));
            }
        }
    }
}
