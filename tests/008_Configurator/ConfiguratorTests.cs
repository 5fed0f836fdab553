using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using Xunit;

namespace Tests.ConfiguratorPart
{
    /// <summary>The Configurator tests click in windows of the shared display, so they run alone.</summary>
    [CollectionDefinition("Configurator windows", DisableParallelization = true)]
    public class ConfiguratorWindows
    {
    }

    /// <summary>
    /// Starts Configurator.exe from its build output, as a user does, with the sample product's two feature
    /// plug-ins registered (Server; Client, which depends on Server) and installed in the msi store (a third, Extra,
    /// is registered but not installed); HOME (user
    /// registry, settings files, debug log) and the msi store are in a temporary folder, which is also the
    /// working folder (response and command files are named relative to it).
    /// </summary>
    [Collection("Configurator windows")]
    public class ConfiguratorTests : IDisposable
    {
        const string ProductCode = "{6F1A2B3C-0000-4000-8000-000000000001}";
        readonly string dir = Path.Combine(Path.GetTempPath(), "configurator-" + Guid.NewGuid().ToString("N"));
        readonly string exeDir;
        readonly string settings;

        public ConfiguratorTests()
        {
            TestPaths.IsolateRegistry();
            string build = TestPaths.Bin.Substring(Path.Combine(TestPaths.Root, "tests").Length).Trim('/');
            exeDir = Path.Combine(TestPaths.Root, "008_Configurator", build);
            string plugin = Path.Combine(TestPaths.Root, "stubs", "SampleProductPlugin", build, "SampleProductPlugin.dll");
            settings = Path.Combine(dir, "data", "SampleProduct");
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, "msi-store"),
                "[" + ProductCode + "]\nName=SampleProduct\nState=5\nFeature=Server;;3\nFeature=Client;;3\n");
            File.WriteAllText(Path.Combine(exeDir, "PluginManifest.xml"),
                "<PluginManifest><Product name='SampleProduct' productcode='" + ProductCode + "'>" +
                "<Feature name='Server' class='ServerFeature' location='" + plugin + "' threadingmodel='1' />" +
                "<Feature name='Client' class='ClientFeature' location='" + plugin + "' dependencies='SampleProduct.Server' />" +
                "<Feature name='Extra' class='ServerFeature' location='" + plugin + "' />" +
                "</Product></PluginManifest>");
        }

        public void Dispose()
        {
            File.Delete(Path.Combine(exeDir, "PluginManifest.xml"));
            Directory.Delete(dir, true);
        }

        Process Start(string file, string args)
        {
            var info = new ProcessStartInfo(file, args)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                WorkingDirectory = dir,
            };
            info.EnvironmentVariables["HOME"] = dir;
            info.EnvironmentVariables["XDG_DATA_HOME"] = Path.Combine(dir, "data");
            info.EnvironmentVariables["MSI_STORE"] = Path.Combine(dir, "msi-store");
            info.EnvironmentVariables["MONO_TRACE_LISTENER"] = "Console.Out";
            Process p = Process.Start(info);
            p.ErrorDataReceived += (s, e) => { };
            p.BeginErrorReadLine();
            return p;
        }

        string Run(string args)
        {
            using (Process p = Start("mono", Path.Combine(exeDir, "Configurator.exe") + " " + args))
            {
                string output = p.StandardOutput.ReadToEnd();
                Assert.True(p.WaitForExit(60000));
                return output;
            }
        }

        /// <summary>A silent run that configures: gives its XML log (in Mono's common application data), which it removes.</summary>
        string RunSilent(string args)
        {
            string logs = "/usr/share/Galleto/SilentConfigurator";
            string[] before = Directory.Exists(logs) ? Directory.GetFiles(logs) : new string[0];
            Run(args);
            string log = Directory.GetFiles(logs).Except(before).Single();
            string text = File.ReadAllText(log);
            File.Delete(log);
            return text;
        }

        /// <summary>A run that shows a window: its output so far is kept in Output.</summary>
        class Shown : IDisposable
        {
            public Process Process;
            readonly System.Text.StringBuilder output = new System.Text.StringBuilder();

            public Shown(Process p)
            {
                Process = p;
                p.OutputDataReceived += (s, e) => { lock (output) output.AppendLine(e.Data); };
                p.BeginOutputReadLine();
            }

            public string Output
            {
                get { lock (output) return output.ToString(); }
            }

            public void WaitFor(string text)
            {
                for (int i = 0; i < 300 && !Output.Contains(text); i++)
                    Thread.Sleep(100);
                Assert.Contains(text, Output);
                Thread.Sleep(500);
            }

            public void Dispose()
            {
                if (!Process.HasExited)
                    Process.Kill();
                Process.Dispose();
            }
        }

        static string Xdotool(string args)
        {
            using (Process p = Process.Start(new ProcessStartInfo("xdotool", args) { UseShellExecute = false, RedirectStandardOutput = true }))
            {
                string output = p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                return output.Trim();
            }
        }

        static string Window(string name)
        {
            string id = "";
            for (int i = 0; i < 100 && id == ""; i++, Thread.Sleep(100))
                id = Xdotool("search --name \"^" + name + "$\"").Split('\n').Last();
            Assert.NotEqual("", id);
            return id;
        }

        /// <summary>Clicks at a point of the window (relative to its top left corner).</summary>
        static void Click(string window, int x, int y, int clicks = 1)
        {
            Xdotool("windowraise " + window + " mousemove --window " + window + " " + x + " " + y + " click --repeat " + clicks + " --delay 100 1");
            Thread.Sleep(700);
        }

        /// <summary>The text of the message box shown over the window (Mono's message box copies it on Ctrl+C).</summary>
        static string MessageBoxText(string window)
        {
            string box = "";
            for (int i = 0; i < 100 && box == ""; i++, Thread.Sleep(100))
                box = Xdotool("search --onlyvisible --name \"^Configurator$\"").Split('\n').FirstOrDefault(w => w != window) ?? "";
            Assert.NotEqual("", box);
            Xdotool("windowfocus --sync " + box + " key ctrl+c");
            Thread.Sleep(500);
            string text = null;
            Thread clipboard = new Thread(() => text = System.Windows.Forms.Clipboard.GetText());
            clipboard.SetApartmentState(ApartmentState.STA);
            clipboard.Start();
            clipboard.Join();
            return text;
        }

        [DllImport("libX11.so.6")] static extern IntPtr XOpenDisplay(IntPtr name);
        [DllImport("libX11.so.6")] static extern IntPtr XInternAtom(IntPtr display, string name, bool onlyIfExists);
        [DllImport("libX11.so.6")] static extern int XSendEvent(IntPtr display, IntPtr window, bool propagate, IntPtr mask, IntPtr[] ev);
        [DllImport("libX11.so.6")] static extern int XCloseDisplay(IntPtr display);

        /// <summary>Asks the window to close, as the close box of a window manager does (WM_DELETE_WINDOW).</summary>
        static void CloseBox(string window)
        {
            IntPtr display = XOpenDisplay(IntPtr.Zero);
            // XClientMessageEvent: type, serial, send_event, display, window, message_type, format, data[5]
            IntPtr[] ev = new IntPtr[24];
            ev[0] = (IntPtr)33;
            ev[4] = (IntPtr)long.Parse(window);
            ev[5] = XInternAtom(display, "WM_PROTOCOLS", false);
            ev[6] = (IntPtr)32;
            ev[7] = XInternAtom(display, "WM_DELETE_WINDOW", false);
            XSendEvent(display, ev[4], false, IntPtr.Zero, ev);
            XCloseDisplay(display);
        }

        Shown ShowWindow(string args)
        {
            Shown shown = new Shown(Start("mono", Path.Combine(exeDir, "Configurator.exe") + " " + args));
            shown.WaitFor("Calling Initialize for Sample client");
            return shown;
        }

        const int ConfigureX = 519, ButtonY = 432, MessagesX = 619;

        [Fact]
        public void UsagePrintsOnTheConsole()
        {
            // The usage goes to a console (a terminal here), as the kernel32 console calls expect.
            using (Process p = Start("script", "-qec \"mono " + Path.Combine(exeDir, "Configurator.exe") + " /?\" /dev/null"))
            {
                string output = p.StandardOutput.ReadToEnd();
                Assert.True(p.WaitForExit(60000));
                Assert.Contains("Configurator will configure products in UI and silent mode", output);
                Assert.Contains("/feature=ProdName:FeatName[,ProdName1:FeatName1]...", output);
                Assert.Contains(dir + ">", output);
            }
        }

        [Fact]
        public void WindowConfiguresTheCheckedFeaturesAndCleansUpWhenClosed()
        {
            using (Shown shown = ShowWindow(""))
            {
                string window = Window("Configurator");
                Click(window, ConfigureX, ButtonY);
                shown.WaitFor("Calling Configure for Sample client");
                Assert.Equal("ServerName=localhost\nTracing=off\n", File.ReadAllText(Path.Combine(settings, "server.cfg")));
                Assert.Equal("Connect=localhost\n", File.ReadAllText(Path.Combine(settings, "client.cfg")));
                Assert.Contains("WWConfiguratorRestart", RunOnce());

                CloseBox(window);
                Assert.True(shown.Process.WaitForExit(20000));
                Assert.DoesNotContain("WWConfiguratorRestart", RunOnce());
                Assert.Single(Directory.GetFiles(Path.Combine(dir, "data", "Galleto", "ConfigLogs")));
            }
        }

        string RunOnce()
        {
            return File.ReadAllText(Path.Combine(dir, ".mono", "registry", "CurrentUser", "software", "microsoft", "windows",
                "currentversion", "runonce", "values.xml"));
        }

        [Fact]
        public void ConfigureSkipsAFeatureWhoseDependencyIsNotConfigured()
        {
            using (Shown shown = ShowWindow(""))
            {
                string window = Window("Configurator");
                Click(window, 64, 40); // unchecks the server feature
                Click(window, ConfigureX, ButtonY);
                Assert.Contains("Sample client needs these features configured first: SampleProduct.Server", MessageBoxText(window));
                Assert.DoesNotContain("Calling Configure", shown.Output);
                Assert.False(Directory.Exists(settings));
            }
        }

        [Fact]
        public void MessagesWindowSortsExportsAndDetailsThePluginMessages()
        {
            using (Shown shown = ShowWindow(""))
            {
                string window = Window("Configurator");
                Click(window, ConfigureX, ButtonY);
                shown.WaitFor("Calling Configure for Sample client");
                Click(window, MessagesX, ButtonY);
                string messages = Window("Configurator Message Lists");

                Click(messages, 278, 11); // sorts by the Action column
                Click(messages, 196, 247); // Export to file
                string save = Window("Save As");
                Click(save, 309, 336); // the file name
                Xdotool("type --delay 30 exported");
                Click(save, 511, 336); // Save
                for (int i = 0; i < 50 && !File.Exists(Path.Combine(dir, "exported.txt")); i++)
                    Thread.Sleep(100);
                Thread.Sleep(500);
                string exported = File.ReadAllText(Path.Combine(dir, "exported.txt"));
                Assert.Contains("Feature Name: Sample server\nUser Name: " + Environment.UserName + "\nAction: Configure\nInfo message: \nShort Message: Settings written", exported);
                Assert.True(exported.IndexOf("Action: Configure") < exported.IndexOf("Action: Initialize"));

                Click(messages, 106, 29, 2); // the first message
                Window("Message Detail View");
            }
        }

        [Fact]
        public void FeatureSwitchShowsOnlyTheNamedFeatures()
        {
            using (Shown shown = ShowWindow("/silent=false /action=add /feature=SampleProduct:Client"))
            {
                Click(Window("Configurator"), ConfigureX, ButtonY);
                shown.WaitFor("Calling Configure for Sample client");
                Assert.DoesNotContain("Sample server", shown.Output);
                Assert.Equal(new[] { "client.cfg" }, Directory.GetFiles(settings).Select(Path.GetFileName));
            }
        }

        [Fact]
        public void SilentAddSetsResponsesConfiguresAndLogsThenRemoveUnconfigures()
        {
            File.WriteAllText(Path.Combine(dir, "response.xml"),
                "<responsefile><configurator><SampleProduct>\n" +
                "SampleProduct.Server.ServerName=historian01;Port=32568\nMethod.SampleProduct.Server.EnableTracing\n" +
                "</SampleProduct></configurator></responsefile>");
            string log = RunSilent("/silent=true /action=add /feature=SampleProduct:Server,SampleProduct:Client /response=response.xml");
            Assert.Equal("ServerName=historian01;Port=32568\nTracing=on\n", File.ReadAllText(Path.Combine(settings, "server.cfg")));
            Assert.Equal("Connect=historian01;Port=32568\n", File.ReadAllText(Path.Combine(settings, "client.cfg")));
            var messages = System.Xml.Linq.XDocument.Parse(log).Root.Elements("Message").ToList();
            Assert.Equal(new[] { "Sample server", "Sample client" }, messages.Select(m => (string)m.Element("Feature")));
            Assert.All(messages, m => Assert.Equal("Configure", (string)m.Element("Action")));

            RunSilent("/silent=true /action=remove /feature=SampleProduct:Server");
            Assert.Equal(new[] { "client.cfg" }, Directory.GetFiles(settings).Select(Path.GetFileName));
        }

        [Fact]
        public void LoadFileTakesTheCommandLineFromAFile()
        {
            File.WriteAllText(Path.Combine(dir, "cmd.txt"), "/silent=true /action=add /feature=SampleProduct:Server");
            RunSilent("/loadfile=cmd.txt /action=remove");
            Assert.True(File.Exists(Path.Combine(settings, "server.cfg")));
        }

        [Fact]
        public void StartWithoutArgumentsResumesTheCommandAnInstallStored()
        {
            string key = Path.Combine(dir, ".mono", "registry", "CurrentUser", "software", "galleto");
            Directory.CreateDirectory(key);
            File.WriteAllText(Path.Combine(key, "values.xml"), "<values>\n<value name=\"ConfiguratorCmd\"\ntype=\"string\">" +
                "/silent=true /action=add /feature=SampleProduct:Server /InstallAction=install</value>\n</values>\n");
            RunSilent("");
            Assert.True(File.Exists(Path.Combine(settings, "server.cfg")));
        }

        [Theory]
        [InlineData("/silent=true /feature=SampleProduct:Server", "The /action option is not specified.")]
        [InlineData("/silent=true", "The /feature option is not specified.")]
        [InlineData("/silent=true /action=add /feature=Nope:Server", "The product Nope is not registered with the Configurator.")]
        [InlineData("/silent=true /action=add /feature=SampleProduct:Extra", "No registered plug-in feature is installed or matches the features asked for.")]
        public void CommandLineErrorsGiveTheirMessages(string args, string message)
        {
            Assert.Contains(message, Run(args));
            Assert.False(Directory.Exists(settings));
        }

        [Fact]
        public void MissingSilentSwitchIsShownInAMessageBox()
        {
            using (Shown shown = new Shown(Start("mono", Path.Combine(exeDir, "Configurator.exe") + " /action=add /feature=SampleProduct:Server")))
            {
                shown.WaitFor("The /silent option is not specified.");
                Window("Configurator");
            }
        }
    }
}
