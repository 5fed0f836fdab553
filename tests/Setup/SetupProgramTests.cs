using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Xunit;

namespace Tests.SetupProgram
{
    /// <summary>
    /// Starts setup.exe as a user does, on a copy of its build output (the sample product's media) in a
    /// temporary folder, with its own installed-product store, account store, HOME and HKLM registry
    /// there; pages are driven with xdotool clicks at points of the page (relative to its corner) and
    /// keys, each step waiting for the page in the setup's trace log.
    /// </summary>
    public abstract class SetupRun : IDisposable
    {
        protected const string Core = "{5A0C2D31-7E44-4B1A-9C6E-2F3B8D4A1E11}", Docs = "{5A0C2D31-7E44-4B1A-9C6E-2F3B8D4A1E21}";
        protected readonly string dir = Path.Combine(Path.GetTempPath(), "setup-program-" + Guid.NewGuid().ToString("N"));
        protected readonly string media;
        readonly System.Collections.Generic.List<Process> started = new System.Collections.Generic.List<Process>();

        protected SetupRun()
        {
            media = Path.Combine(dir, "media");
            string build = TestPaths.Bin.Substring(Path.Combine(TestPaths.Root, "tests").Length).Trim('/');
            string output = Path.Combine(TestPaths.Root, "Setup", build);
            foreach (string f in Directory.GetFiles(output, "*", SearchOption.AllDirectories))
            {
                string rel = f.Substring(output.Length + 1);
                if (rel.StartsWith("ArchestrA"))
                    continue;
                Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(media, rel)));
                File.Copy(f, Path.Combine(media, rel));
            }
            Directory.CreateDirectory(Path.Combine(dir, "home"));
            Directory.CreateDirectory(Path.Combine(dir, "reg"));
        }

        public void Dispose()
        {
            foreach (Process p in started)
                if (!p.HasExited)
                    p.Kill();
            Directory.Delete(dir, true);
        }

        protected string Store
        {
            get { string s = Path.Combine(dir, "msi-store"); return File.Exists(s) ? File.ReadAllText(s) : ""; }
        }

        /// <summary>Starts setup.exe (or, given, the copy at exe).</summary>
        protected Process Setup(string args = "", string exe = null)
        {
            // Each run's trace log is the only one there while it runs.
            string logs = Path.Combine(media, "ArchestrA\\Install");
            if (Directory.Exists(logs))
                foreach (string log in Directory.GetFiles(logs, "ILog*.log", SearchOption.AllDirectories))
                    File.Delete(log);
            var info = new ProcessStartInfo("mono", "\"" + (exe ?? Path.Combine(media, "setup.exe")) + "\" " + args) { UseShellExecute = false, WorkingDirectory = dir };
            info.EnvironmentVariables["HOME"] = Path.Combine(dir, "home");
            info.EnvironmentVariables["MSI_STORE"] = Path.Combine(dir, "msi-store");
            info.EnvironmentVariables["ACCOUNT_STORE"] = Path.Combine(dir, "accounts");
            info.EnvironmentVariables["MONO_REGISTRY_PATH"] = Path.Combine(dir, "reg");
            Process p = Process.Start(info);
            started.Add(p);
            return p;
        }

        protected static int Exit(Process p)
        {
            Assert.True(p.WaitForExit(60000));
            return p.ExitCode;
        }

        /// <summary>The trace log of the run (in the media folder, where the setup runs).</summary>
        protected string Log
        {
            get
            {
                string logs = Path.Combine(media, "ArchestrA\\Install");
                if (!Directory.Exists(logs))
                    return "";
                string last = Directory.GetFiles(logs, "ILog*.log", SearchOption.AllDirectories).OrderBy(File.GetLastWriteTimeUtc).LastOrDefault();
                if (last == null)
                    return "";
                using (var r = new StreamReader(new FileStream(last, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
                    return r.ReadToEnd();
            }
        }

        /// <summary>Waits until the page is shown, and gives its window.</summary>
        protected string Page(string form)
        {
            for (int i = 0; i < 300 && !Log.Contains("Showing form " + form); i++)
                Thread.Sleep(100);
            Assert.Contains("Showing form " + form, Log);
            Thread.Sleep(1500);
            return Xdotool("search --onlyvisible --name \"^Sample Product( Setup)?$\"").Split('\n').Last();
        }

        protected static string Xdotool(string args)
        {
            using (Process p = Process.Start(new ProcessStartInfo("xdotool", args) { UseShellExecute = false, RedirectStandardOutput = true }))
            {
                string output = p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                return output.Trim();
            }
        }

        protected static void Click(string window, int x, int y)
        {
            Xdotool("mousemove --window " + window + " " + x + " " + y + " click 1");
            Thread.Sleep(800);
        }

        /// <summary>Clicks the shown button of this text (in a dialog whose place may vary).</summary>
        protected static void Button(string text)
        {
            string id = "";
            for (int i = 0; i < 50 && id == ""; i++, Thread.Sleep(100))
                id = Xdotool("search --onlyvisible --name \"^" + text + "$\"").Split('\n').Last();
            Click(id, 5, 5);
        }

        protected static void Type(string window, int x, int y, string text)
        {
            Xdotool("windowfocus --sync " + window);
            Click(window, x, y);
            Xdotool("type --delay 50 '" + text + "'");
        }

        protected static void Key(string window, string key)
        {
            Xdotool("windowfocus --sync " + window + " key " + key);
            Thread.Sleep(1500);
        }

        protected const int NextX = 368, ButtonY = 355;
    }

    [Collection("Installer store")]
    public partial class SetupProgramTests : SetupRun
    {
        [Fact]
        public void FreshInstall_GoesThroughThePagesInOrder()
        {
            Process setup = Setup();
            Key(Page("WelcomeForm"), "Return");
            string license = Page("LicenseForm");
            Click(license, NextX, ButtonY);
            Assert.DoesNotContain("Creating AdminUserForm", Log);
            Click(license, 29, 296);
            Click(license, NextX, ButtonY);
            string account = Page("AdminUserForm");
            Click(account, NextX, ButtonY);
            Button("OK");
            Type(account, 319, 92, "svcuser");
            Type(account, 319, 124, "Pa55word!x");
            Type(account, 319, 156, "Pa55word!x");
            Click(account, NextX, ButtonY);
            string picks = Page("QuickPicksForm");
            Click(picks, 34, 102);
            Click(picks, NextX, ButtonY);
            Click(Page("QPVerifyInstallForm"), NextX, ButtonY);
            string prereqs = Page("PrerequisiteForm");
            Assert.DoesNotContain("Viewer", Store);
            Click(prereqs, 183, ButtonY);
            Assert.Contains("Sample Viewer", Store);
            Click(prereqs, NextX, ButtonY);
            Click(Page("ReadyToInstallForm"), NextX, ButtonY);
            Click(Page("ProcessCompletedForm"), 450, 356);
            Assert.Equal(0, Exit(setup));

            Assert.Contains("Installing Packages/SampleCore.msi with ADDLOCAL=Core", Log);
            Assert.Contains("[" + Core + "]\nName=Sample Product Core\nVersion=2.0.0", Store);
            Assert.Contains("Feature=Core;;3\nFeature=Tools;;2", Store);
            Assert.Contains("[" + Docs + "]", Store);
            string accounts = File.ReadAllText(Path.Combine(dir, "accounts"));
            Assert.Contains("user\tsvcuser\tPa55word!x\nmember\tAdministrators\tsvcuser\nright\tsvcuser\tSeServiceLogonRight", accounts);
        }

        [Fact]
        public void Upgrade_ReplacesTheOlderVersion()
        {
            File.WriteAllText(Path.Combine(dir, "msi-store"), OlderCore);
            Process setup = Setup();
            Key(Page("WelcomeUpgradeForm"), "Return");
            Click(Page("ReadyToUpgradeForm"), NextX, ButtonY);
            Click(Page("ProcessCompletedForm"), 450, 356);
            Assert.Equal(0, Exit(setup));
            Assert.Contains("Showing form UpgradeInformationForm", Log);
            Assert.DoesNotContain("1E10", Store);
            Assert.Contains("[" + Core + "]\nName=Sample Product Core\nVersion=2.0.0", Store);
            Assert.Contains("Feature=Core;;3\nFeature=Tools;;3", Store);
        }

        [Fact]
        public void SilentInstall_InstallsAPrerequisiteMappedToAnArchitectureSectionFromAFullPathCommand()
        {
            // The map names an "Architecture" section, whose subsection is the viewer's; its command is a full path.
            string xml = Path.Combine(media, "setup.xml"), ini = Path.Combine(media, "prerequisites.ini");
            File.WriteAllText(xml, File.ReadAllText(xml).Replace("<English section=\"Viewer\"", "<English section=\"ViewerArchitecture\""));
            File.WriteAllText(ini, File.ReadAllText(ini).Replace("SilentInstallCmd=Prereqs/", "SilentInstallCmd=" + media + "/Prereqs/") + "\n[ViewerArchitecture]\nx64=Viewer\n");
            Assert.Equal(0, Exit(Setup("/silent " + Path.Combine(media, "response.xml"))));
            Assert.Contains("Name=Sample Viewer", Store);
        }

        [Fact]
        public void SilentInstall_ThenMinGuiAddsAFeature_ThenRepairAndRemove()
        {
            Assert.Equal(0, Exit(Setup("/silent " + Path.Combine(media, "response.xml"))));
            Assert.Contains("Feature=Core;;3\nFeature=Tools;;2", Store);
            Assert.Contains("[" + Docs + "]", Store);
            Assert.Contains("user\tsampleservice\tSample-Pass-1", File.ReadAllText(Path.Combine(dir, "accounts")));

            // Maintenance from a response file: the feature it names is added.
            File.WriteAllText(Path.Combine(dir, "features.xml"), "<responsefile><features>Tools</features></responsefile>");
            Assert.Equal(0, Exit(Setup("/mingui " + Path.Combine(dir, "features.xml"))));
            Assert.Contains("Feature=Core;;3\nFeature=Tools;;3", Store);

            // Repair, confirmed: a damaged feature (state 4, run from source) comes back.
            string stored = Path.Combine(dir, "msi-store");
            File.WriteAllText(stored, Store.Replace("Feature=Core;;3", "Feature=Core;;4"));
            Process repair = Setup();
            string choice = Page("AddRemovePrograms");
            Click(choice, 34, 179);
            Click(choice, NextX, ButtonY);
            Click(choice, NextX, ButtonY);
            Click(Page("ProcessCompletedForm"), 450, 356);
            Assert.Equal(0, Exit(repair));
            Assert.Contains("Feature=Core;;3\nFeature=Tools;;3", Store);

            // Remove, confirmed.
            Process setup = Setup();
            string arp = Page("AddRemovePrograms");
            Click(arp, 34, 257);
            Click(arp, NextX, ButtonY);
            Assert.Contains("Setup will remove Sample Product", Xdotool("search --onlyvisible --name \"\" getwindowname %@"));
            Click(arp, NextX, ButtonY);
            Click(Page("ProcessCompletedForm"), 450, 356);
            Assert.Equal(0, Exit(setup));
            Assert.DoesNotContain(Core, Store);
            Assert.DoesNotContain(Docs, Store);
        }

        [Fact]
        public void SecondSetupWhileOneRuns_ShowsAlreadyInProgress_AndCancelStops()
        {
            Process first = Setup();
            string welcome = Page("WelcomeForm");
            Process second = Setup();
            string notice = "";
            for (int i = 0; i < 100 && notice == ""; i++, Thread.Sleep(100))
                notice = Xdotool("search --onlyvisible --name \"^Install in Progress$\"");
            Assert.NotEqual("", notice);
            Button("OK");
            Assert.Equal(1618 & 0xFF, Exit(second));

            // Cancel asks; Yes stops the setup, which says so.
            Click(welcome, 450, 356);
            Assert.False(first.HasExited);
            Button("&Yes");
            Button("OK");
            Assert.Equal(0, Exit(first));
            Assert.Equal("", Store);
        }

        [Fact]
        public void RebootRequest_Returns3010_AndAStoppedSetupResumesAtItsPage()
        {
            // A package that needs a restart: the install returns 3010, of which Linux keeps the low 8 bits.
            string xml = Path.Combine(media, "setup.xml");
            File.WriteAllText(xml, File.ReadAllText(xml).Replace("path=\"Packages/SampleCore.msi\"", "path=\"Packages/SampleCore.msi\" msicmd=\"REBOOT=Force\""));
            Assert.Equal(3010 & 0xFF, Exit(Setup("/silent " + Path.Combine(media, "response.xml"))));
            Assert.Contains("[" + Core + "]", Store);

            // The engine records the page before showing it; a setup stopped there (a restart) starts again on it.
            File.Delete(Path.Combine(dir, "msi-store"));
            Process setup = Setup();
            Key(Page("WelcomeForm"), "Return");
            Page("LicenseForm");
            setup.Kill();
            Exit(setup);
            Thread.Sleep(1100);
            setup = Setup();
            Page("LicenseForm");
            Assert.DoesNotContain("Showing form WelcomeForm", Log);
            setup.Kill();
            Exit(setup);
        }
    }
}
