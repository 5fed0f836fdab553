using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Threading;
using ArchestrA.HistClient.Database;
using ElleLix.HistClient.Database;

namespace HistClient
{
    /// <summary>
    /// Example of the historian client library. Usage: HistClient address command [args] [key=value ...].
    /// The address is the historian's REST address (http://host:port), or for the sql-* commands the SQL
    /// Server name. Commands: save [login password], load, logon, test, groups, count, tags, request
    /// [find=text | exact=name], tag name, data tag[,tag] start end, sql-test database [user password],
    /// sql-query "sql" [async]. Tag list options: name=, description=, type=, exactmatch=true, sort=asc|desc,
    /// top=, skip=, group=. Data options: mode=, cycles=, resolution=, timedeadband=, valuedeadband=,
    /// rowlimit=, version=, movingaverage=. saved=true logs on with the server
    /// read back from the saved server list (save, load).
    /// </summary>
    static class Program
    {
        static Dictionary<string, string> options = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        static int Main(string[] args)
        {
            List<string> words = new List<string>();
            foreach (string arg in args)
            {
                int eq = arg.IndexOf('=');
                if (eq > 0 && !arg.Substring(0, eq).Contains(" "))
                    options[arg.Substring(0, eq)] = arg.Substring(eq + 1);
                else
                    words.Add(arg);
            }
            if (words.Count < 2)
            {
                Console.Error.WriteLine("Usage: HistClient address command [args] [key=value ...]");
                return 2;
            }
            string address = words[0];
            string command = words[1];
            List<string> rest = words.GetRange(2, words.Count - 2);
            try
            {
                return Run(address, command, rest);
            }
            catch (Exception e)
            {
                Console.WriteLine("Error: " + e.Message);
                return 1;
            }
            finally
            {
                // Objects finalized at exit (the connection manager's connections) log no more once
                // standard error is closed.
                System.Diagnostics.Trace.Listeners.Clear();
            }
        }

        static int Run(string address, string command, List<string> rest)
        {
            switch (command)
            {
                case "save": return Save(address, rest);
                case "load": return Load();
                case "sql-test": return SqlTest(address, rest);
                case "sql-query": return SqlQuery(address, rest);
            }

            // saved=true: the server object read back from the saved server list, else a new one by name.
            aaHttpServer server = options.ContainsKey("saved")
                ? (aaHttpServer)new aaServers(true, false).GetServer(new Uri(address).Host) : Create(address);
            string message;
            if (command == "test")
            {
                bool ok = server.Test(out message);
                Console.WriteLine("Test: " + ok + " " + message);
                return ok ? 0 : 1;
            }
            bool loggedOn = server.LogOn(out message);
            Console.WriteLine("LogOn: " + loggedOn + " " + message);
            Console.WriteLine("State: " + server.State);
            if (!loggedOn)
            {
                if (options.ContainsKey("wait"))
                    Thread.Sleep(int.Parse(options["wait"], CultureInfo.InvariantCulture) * 1000);
                return 1;
            }
            switch (command)
            {
                case "logon":
                    Console.WriteLine("SystemVersion: " + server.SystemVersion);
                    Console.WriteLine("RevisionNumber: " + server.RevisionNumber);
                    Console.WriteLine("AccessMethod: " + server.AccessMethod);
                    Console.WriteLine("AuthenticationMethod: " + server.AuthenticationMethod);
                    break;
                case "groups":
                    PrintGroups(server.GetGroups(), "");
                    break;
                case "count":
                    Console.WriteLine("Count: " + server.GetTagCount(Group(server), Filter()));
                    break;
                case "tags":
                    PrintRows(server.GetTags(Group(server), Filter(), Int("top", 20), Int("skip", 0)));
                    break;
                case "request":
                    Request(server);
                    break;
                case "tag":
                    aaTag tag = new aaTag(rest[0], server);
                    tag.FillIn();
                    Console.WriteLine("Name: " + tag.Name);
                    Console.WriteLine("Type: " + tag.TypeAsTagType);
                    Console.WriteLine("Description: " + tag.Description);
                    Console.WriteLine("Units: " + tag.Units);
                    Console.WriteLine("MinEU: " + tag.MinEU.ToString(CultureInfo.InvariantCulture));
                    Console.WriteLine("MaxEU: " + tag.MaxEU.ToString(CultureInfo.InvariantCulture));
                    Console.WriteLine("Message0: " + tag.Message0);
                    Console.WriteLine("Message1: " + tag.Message1);
                    Console.WriteLine("InterpolationType: " + tag.InterpolationType);
                    break;
                case "data":
                    ArrayList tags = new ArrayList();
                    foreach (string name in rest[0].Split(','))
                        tags.Add(new aaTag(name, server));
                    PrintRows(server.GetProcessData(tags, Retrieval(), Time(rest[1]), Time(rest[2])));
                    break;
                default:
                    Console.WriteLine("Unknown command " + command);
                    return 2;
            }
            server.LogOff();
            Console.WriteLine("State: " + server.State);
            return 0;
        }

        static aaHttpServer Create(string address)
        {
            aaHttpServer server = (aaHttpServer)aaServerFactory.Create(new Uri(address).Host, true);
            server.BaseURLAddress = address;
            server.SetServerList(new aaServers());
            return server;
        }

        static int Save(string address, List<string> rest)
        {
            aaServers servers = new aaServers(true, false);
            IServerInterface server = servers.Add(new Uri(address).Host, true);
            server.BaseURLAddress = address;
            if (rest.Count >= 2)
            {
                server.TrustedConnection = false;
                server.LoginID = rest[0];
                server.Password = rest[1];
                server.RetainPassword = true;
            }
            servers.Update(server);
            Console.WriteLine("Saved to " + aaServers.FilePath);
            Console.WriteLine(File.ReadAllText(aaServers.FilePath));
            return 0;
        }

        static int Load()
        {
            aaServers servers = new aaServers(true, false);
            foreach (IServerInterface server in servers.Items)
            {
                Console.WriteLine("Server: " + server.Name);
                Console.WriteLine("  BaseURLAddress: " + server.BaseURLAddress);
                Console.WriteLine("  UseHttp: " + server.UseHttp);
                Console.WriteLine("  TrustedConnection: " + server.TrustedConnection);
                Console.WriteLine("  LoginID: " + server.LoginID);
                Console.WriteLine("  Password: " + server.Password);
                Console.WriteLine("  LoginTimeout: " + server.LoginTimeout);
                Console.WriteLine("  QueryTimeout: " + server.QueryTimeout);
            }
            return 0;
        }

        static void Request(aaHttpServer server)
        {
            using (aaRequest request = new aaRequest(Group(server), Filter(), Int("cache", 100), Int("prefetch", 5)))
            {
                Console.WriteLine("Count: " + request.Count);
                if (options.ContainsKey("find"))
                    Console.WriteLine("Find: " + request.FindTag(0, options["find"]));
                else if (options.ContainsKey("exact"))
                    Console.WriteLine("Exact: " + request.FindTag(0, options["exact"], true));
                else
                    for (int i = 0; i < request.Count; i++)
                    {
                        aaTag tag = request.GetTag(i);
                        Console.WriteLine(i + " " + tag.Name + " " + tag.TypeAsTagType + " " + tag.InterpolationType);
                    }
            }
        }

        static int SqlTest(string serverName, List<string> rest)
        {
            aaSQLDataProvider provider = SqlProvider(serverName, rest.Count > 0 ? rest[0] : "Runtime", rest.Count > 2 ? rest[1] : null, rest.Count > 2 ? rest[2] : null);
            int errorCode;
            bool ok = provider.TestConnection(out errorCode);
            Console.WriteLine("TestConnection: " + ok + " error code " + errorCode);
            return ok ? 0 : 1;
        }

        static int SqlQuery(string serverName, List<string> rest)
        {
            aaSQLDataProvider provider = SqlProvider(serverName, "Runtime", null, null);
            DataSet result;
            if (rest.Count > 1 && rest[1] == "async")
            {
                ManualResetEvent done = new ManualResetEvent(false);
                result = null;
                provider.GetSQLDataSetCompleted += (s, e) => { result = e.DataSet; done.Set(); };
                provider.GetSQLDataSetAsync(rest[0]);
                bool completed = done.WaitOne(Int("wait", 30) * 1000);
                Console.WriteLine("Completed: " + completed);
            }
            else
                result = provider.GetSQLDataSet(rest[0]);
            if (result == null)
            {
                Console.WriteLine("No data set");
                return 1;
            }
            PrintRows(result.Tables[0].DefaultView);
            return 0;
        }

        static aaSQLDataProvider SqlProvider(string serverName, string database, string user, string password)
        {
            aaSQLDataProvider provider = new aaSQLDataProvider();
            provider.ServerName = serverName;
            provider.DBName = database;
            provider.IntegratedSecurity = user == null;
            provider.UserName = user;
            provider.Password = password;
            provider.LoginTimeout = Int("timeout", 5);
            provider.QueryTimeout = Int("timeout", 5);
            return provider;
        }

        static IGroup Group(aaHttpServer server)
        {
            string name;
            if (!options.TryGetValue("group", out name))
                return server;
            IGroup found = FindGroup(server.GetGroups(), name);
            if (found == null)
                throw new ArgumentException("No group " + name);
            return found;
        }

        static IGroup FindGroup(IGroup[] groups, string name)
        {
            foreach (IGroup group in groups ?? new IGroup[0])
            {
                if (group.Name == name)
                    return group;
                IGroup found = FindGroup(group.GetGroups(), name);
                if (found != null)
                    return found;
            }
            return null;
        }

        static aaFilter Filter()
        {
            aaFilter filter = new aaFilter();
            string value;
            if (options.TryGetValue("name", out value)) filter.Name = value;
            if (options.TryGetValue("description", out value)) filter.Description = value;
            if (options.TryGetValue("type", out value)) filter.TagType = (aaFilterTagType)Enum.Parse(typeof(aaFilterTagType), value, true);
            if (options.TryGetValue("exactmatch", out value)) filter.ExactMatch = bool.Parse(value);
            if (options.TryGetValue("sort", out value)) filter.Direction = value == "desc" ? aaSortDirection.Descending : aaSortDirection.Ascending;
            return filter;
        }

        static aaRetrievalOptions Retrieval()
        {
            aaRetrievalOptions retrieval = new aaRetrievalOptions();
            string value;
            if (options.TryGetValue("mode", out value)) retrieval.RetrievalMode = (aaRetrievalMode)Enum.Parse(typeof(aaRetrievalMode), value, true);
            retrieval.CycleCount = Int("cycles", retrieval.CycleCount);
            if (options.TryGetValue("resolution", out value)) retrieval.Resolution = double.Parse(value, CultureInfo.InvariantCulture);
            retrieval.TimeDeadband = Int("timedeadband", 0);
            if (options.TryGetValue("valuedeadband", out value)) retrieval.ValueDeadband = double.Parse(value, CultureInfo.InvariantCulture);
            retrieval.RowLimit = Int("rowlimit", 0);
            if (options.TryGetValue("version", out value)) retrieval.HistoryVersion = value;
            retrieval.MovingAverageValues = Int("movingaverage", 0);
            return retrieval;
        }

        static DateTime Time(string text)
        {
            return DateTime.Parse(text, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal);
        }

        static int Int(string key, int defaultValue)
        {
            string value;
            return options.TryGetValue(key, out value) ? int.Parse(value, CultureInfo.InvariantCulture) : defaultValue;
        }

        static void PrintGroups(IGroup[] groups, string indent)
        {
            foreach (IGroup group in groups ?? new IGroup[0])
            {
                Console.WriteLine(indent + group.Name);
                PrintGroups(group.GetGroups(), indent + "  ");
            }
        }

        static void PrintRows(DataView view)
        {
            if (view == null)
            {
                Console.WriteLine("No data");
                return;
            }
            Console.WriteLine("Rows: " + view.Count);
            foreach (DataRowView row in view)
            {
                List<string> cells = new List<string>();
                foreach (object cell in row.Row.ItemArray)
                    cells.Add(cell is DateTime ? ((DateTime)cell).ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture)
                        : Convert.ToString(cell, CultureInfo.InvariantCulture));
                Console.WriteLine(string.Join("|", cells));
            }
        }
    }
}
