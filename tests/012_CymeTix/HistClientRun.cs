using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Tests.HistClientPart
{
    /// <summary>
    /// Starts the historian client example (examples/HistClient) as a user does, with its own home folder
    /// (saved server list, profile file, protected-data keys), and the stand-in historian server
    /// (stubs/HistorianServer) on a free port with a data file the test writes.
    /// </summary>
    public sealed class HistClientRun : IDisposable
    {
        public readonly string Home = Path.Combine(Path.GetTempPath(), "histclient-" + Guid.NewGuid().ToString("N"));
        Process server;
        public int Port;
        public string Address { get { return "http://localhost:" + Port; } }

        public HistClientRun()
        {
            Directory.CreateDirectory(Home);
        }

        static string Build(string project)
        {
            string build = TestPaths.Bin.Substring(Path.Combine(TestPaths.Root, "tests").Length).Trim('/');
            return Path.Combine(TestPaths.Root, project, build);
        }

        /// <summary>A port nothing listens on now.</summary>
        public static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>Starts the stand-in server on a free port with the data file's text; waits until it answers.</summary>
        public void StartServer(string data, int pageSize = 5)
        {
            string file = Path.Combine(Home, "historian.json");
            File.WriteAllText(file, data);
            Port = FreePort();
            var info = new ProcessStartInfo("mono", Path.Combine(Build("stubs/HistorianServer"), "HistorianServer.exe") + " " + Port + " " + file + " " + pageSize)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
            };
            server = Process.Start(info);
            var listening = new ManualResetEvent(false);
            server.OutputDataReceived += (s, e) => listening.Set();
            server.BeginOutputReadLine();
            listening.WaitOne(30000);
        }

        /// <summary>Runs the example with the arguments; returns its exit code, standard output and the log (standard error).</summary>
        public Result Run(params string[] args)
        {
            string quoted = string.Join(" ", args.Select(a => "\"" + a + "\""));
            var info = new ProcessStartInfo("mono", Path.Combine(Build("examples/HistClient"), "HistClient.exe") + " " + quoted)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            info.EnvironmentVariables["HOME"] = Home;
            info.EnvironmentVariables.Remove("WIN_INI");
            using (Process p = Process.Start(info))
            {
                var error = new StringBuilder();
                p.ErrorDataReceived += (s, e) => { lock (error) error.AppendLine(e.Data); };
                p.BeginErrorReadLine();
                string output = p.StandardOutput.ReadToEnd();
                if (!p.WaitForExit(120000))
                    p.Kill();
                p.WaitForExit();
                lock (error)
                    return new Result { ExitCode = p.ExitCode, Output = output, Log = error.ToString() };
            }
        }

        public void Dispose()
        {
            if (server != null && !server.HasExited)
            {
                server.Kill();
                server.WaitForExit();
            }
            try { Directory.Delete(Home, true); } catch (IOException) { }
        }

        public class Result
        {
            public int ExitCode;
            public string Output;
            public string Log;

            /// <summary>The output lines, without the tag sources the server object writes to the console.</summary>
            public string[] Lines
            {
                get { return Output.Replace("\r", "").Split('\n').Where(l => l.Length > 0 && l != "Plant" && l != "Historian").ToArray(); }
            }

            /// <summary>The rows printed after "Rows: n".</summary>
            public string[] Rows
            {
                get { return Lines.SkipWhile(l => !l.StartsWith("Rows: ")).Skip(1).TakeWhile(l => !l.StartsWith("State: ")).ToArray(); }
            }

            /// <summary>The value after "Key: " on the first output line that starts with it.</summary>
            public string Value(string key)
            {
                string line = Lines.FirstOrDefault(l => l.StartsWith(key + ": "));
                return line == null ? null : line.Substring(key.Length + 2);
            }
        }

        /// <summary>Tags, groups and stored values of a small plant.</summary>
        public const string Plant = @"{
  ""SystemParameters"": [ { ""Name"": ""HistorianPartner"", ""Value"": """" } ],
  ""Tags"": [
    { ""FQN"": ""Boiler.Temp"", ""Description"": ""Boiler temperature"", ""TagType"": ""Analog"", ""Source"": ""Plant"", ""EngUnit"": ""degC"", ""EngUnitMin"": 0, ""EngUnitMax"": 150, ""MessageOn"": """", ""MessageOff"": """", ""InterpolationType"": ""Linear"" },
    { ""FQN"": ""Boiler.Pressure"", ""Description"": ""Boiler pressure"", ""TagType"": ""Analog"", ""Source"": ""Plant"", ""EngUnit"": ""bar"", ""EngUnitMin"": 0, ""EngUnitMax"": 16, ""MessageOn"": """", ""MessageOff"": """", ""InterpolationType"": ""Stairstep"" },
    { ""FQN"": ""Boiler.Burner"", ""Description"": ""Burner on"", ""TagType"": ""Discrete"", ""Source"": ""Plant"", ""EngUnit"": """", ""EngUnitMin"": 0, ""EngUnitMax"": 1, ""MessageOn"": ""Firing"", ""MessageOff"": ""Off"", ""InterpolationType"": ""Stairstep"" },
    { ""FQN"": ""Feed.Flow"", ""Description"": ""Feed water flow"", ""TagType"": ""Analog"", ""Source"": ""Plant"", ""EngUnit"": ""m3/h"", ""EngUnitMin"": 0, ""EngUnitMax"": 20, ""MessageOn"": """", ""MessageOff"": """", ""InterpolationType"": ""ApplicationSetting"" },
    { ""FQN"": ""Feed.Pump"", ""Description"": ""Feed pump running"", ""TagType"": ""Discrete"", ""Source"": ""Plant"", ""EngUnit"": """", ""EngUnitMin"": 0, ""EngUnitMax"": 1, ""MessageOn"": ""On"", ""MessageOff"": ""Off"", ""InterpolationType"": ""Stairstep"" },
    { ""FQN"": ""Feed.Batch"", ""Description"": ""Feed batch name"", ""TagType"": ""String"", ""Source"": ""Plant"", ""EngUnit"": """", ""EngUnitMin"": 0, ""EngUnitMax"": 0, ""MessageOn"": """", ""MessageOff"": """", ""InterpolationType"": ""Stairstep"" },
    { ""FQN"": ""Stack.Temp"", ""Description"": ""Stack temperature"", ""TagType"": ""Analog"", ""Source"": ""Plant"", ""EngUnit"": ""degC"", ""EngUnitMin"": 0, ""EngUnitMax"": 400, ""MessageOn"": """", ""MessageOff"": """", ""InterpolationType"": ""Linear"" }
  ],
  ""TagGroups"": [
    { ""GroupID"": ""10"", ""GroupName"": ""Boiler house"", ""ParentID"": ""0"", ""Tags"": [ ""Stack.Temp"" ] },
    { ""GroupID"": ""11"", ""GroupName"": ""Boiler"", ""ParentID"": ""10"", ""Tags"": [ ""Boiler.Temp"", ""Boiler.Pressure"", ""Boiler.Burner"" ] },
    { ""GroupID"": ""12"", ""GroupName"": ""Feed"", ""ParentID"": ""0"", ""Tags"": [ ""Feed.Flow"", ""Feed.Pump"", ""Feed.Batch"" ] }
  ],
  ""Values"": {
    ""Boiler.Temp"": [ [ ""2026-03-01T08:00:00Z"", 20.0 ], [ ""2026-03-01T08:20:00Z"", 60.0 ], [ ""2026-03-01T08:40:00Z"", 90.0 ], [ ""2026-03-01T09:00:00Z"", 95.0 ] ],
    ""Feed.Flow"": [ [ ""2026-03-01T08:00:00Z"", 4.0 ], [ ""2026-03-01T08:30:00Z"", 8.0 ] ]
  }
}";
    }
}
