using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Tests.HistClientPart;
using Xunit;

namespace Tests.HistClientDialogsPart
{
    /// <summary>
    /// The historian client dialogs example (examples/HistClientDialogs) started as a user starts it, on a server
    /// list file the test writes ({PORT} becomes the port of the stand-in historian server, started with its sample
    /// data); its windows are driven with xdotool at points relative to their corner, and what the dialogs return
    /// is read from the lines the example prints.
    /// </summary>
    public sealed class DialogsSession : IDisposable
    {
        public const string LocalServer = @"<Servers>
  <Server Name=""LOCALHOST"" BaseURLAddress=""http://localhost:{PORT}"">
    <Historian QueryTimeout=""120"" ConnectionTimeout=""5"" RememberPassword=""True"">
      <AuthenticationMode><WindowsIntegrated /></AuthenticationMode>
    </Historian>
  </Server>
</Servers>";

        public const string SqlLoginServer = @"<Servers>
  <Server Name=""HIST2"" BaseURLAddress=""http://localhost:{PORT}"">
    <Historian QueryTimeout=""60"" ConnectionTimeout=""10"" RememberPassword=""False"">
      <AuthenticationMode><SQLServer Username=""operator"" Password=""secret"" PasswordEncrypted=""False"" /></AuthenticationMode>
    </Historian>
  </Server>
</Servers>";

        readonly HistClientRun run = new HistClientRun();
        readonly List<string> lines = new List<string>();
        readonly string list;
        Process program;
        public string Main;

        /// <summary>The stand-in historian server's address.</summary>
        public string ServerUrl { get { return run.Address; } }

        public DialogsSession(string servers)
        {
            run.StartServer(File.ReadAllText(Path.Combine(TestPaths.Root, "stubs", "HistorianServer", "Sample.json")), 100);
            list = Path.Combine(run.Home, "servers.xml");
            File.WriteAllText(list, servers.Replace("{PORT}", run.Port.ToString()));
        }

        static string Exe
        {
            get
            {
                string build = TestPaths.Bin.Substring(Path.Combine(TestPaths.Root, "tests").Length).Trim('/');
                return Path.Combine(TestPaths.Root, "examples/HistClientDialogs", build, "HistClientDialogs.exe");
            }
        }

        ProcessStartInfo Info(string args)
        {
            var info = new ProcessStartInfo("mono", Exe + " \"" + list + "\" " + args) { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
            info.EnvironmentVariables["HOME"] = run.Home;
            return info;
        }

        /// <summary>Runs a command of the example (no window) and gives its output lines.</summary>
        public string[] Command(string args)
        {
            using (Process p = Process.Start(Info(args)))
            {
                p.ErrorDataReceived += (s, e) => { };
                p.BeginErrorReadLine();
                string output = p.StandardOutput.ReadToEnd();
                Assert.True(p.WaitForExit(60000));
                return output.Replace("\r", "").Split('\n').Where(l => l.Length > 0).ToArray();
            }
        }

        /// <summary>Opens the example's window.</summary>
        public DialogsSession Open()
        {
            program = Process.Start(Info(""));
            program.OutputDataReceived += (s, e) => { if (e.Data != null) lock (lines) lines.Add(e.Data); };
            program.ErrorDataReceived += (s, e) => { };
            program.BeginOutputReadLine();
            program.BeginErrorReadLine();
            Line("Ready:");
            Main = Window("Historian Client Dialogs");
            Thread.Sleep(1000);
            return this;
        }

        /// <summary>The first printed line that starts with the text (waits for it).</summary>
        public string Line(string start)
        {
            for (int i = 0; i < 300; i++, Thread.Sleep(100))
                lock (lines)
                {
                    string line = lines.FirstOrDefault(l => l.StartsWith(start));
                    if (line != null)
                        return line;
                }
            Assert.Fail("The example printed no line starting with \"" + start + "\"");
            return null;
        }

        public static string Xdotool(string args)
        {
            using (Process p = Process.Start(new ProcessStartInfo("xdotool", args) { UseShellExecute = false, RedirectStandardOutput = true }))
            {
                string output = p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                return output.Trim();
            }
        }

        /// <summary>The window of this title (waits for it).</summary>
        public static string Window(string title)
        {
            string id = "";
            for (int i = 0; i < 200 && id == ""; i++, Thread.Sleep(100))
                id = Xdotool("search --onlyvisible --name \"^" + title + "$\"").Split('\n').Last();
            Assert.NotEqual("", id);
            return id;
        }

        public static void Click(string window, int x, int y, int button = 1, int wait = 1000)
        {
            Xdotool("mousemove --window " + window + " " + x + " " + y + " click " + button);
            Thread.Sleep(wait);
        }

        public static void Type(string text)
        {
            Xdotool("type --delay 80 '" + text + "'");
            Thread.Sleep(500);
        }

        public static void Key(string keys)
        {
            Xdotool("key " + keys);
            Thread.Sleep(1000);
        }

        /// <summary>Opens the tag browser from the example's window; its first server's tags are listed.</summary>
        public string Browser()
        {
            Click(Main, 300, 58, 1, 1000);
            string browser = Window("Tag Browser");
            Thread.Sleep(3000);
            return browser;
        }

        public void Dispose()
        {
            if (program != null && !program.HasExited)
            {
                program.Kill();
                program.WaitForExit();
            }
            run.Dispose();
        }
    }
}
