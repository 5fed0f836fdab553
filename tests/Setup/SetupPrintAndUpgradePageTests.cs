using System.Diagnostics;
using System.IO;
using System.Threading;
using Xunit;

namespace Tests.SetupProgram
{
    /// <summary>The licence page's Print, and the upgrade information page (031), through setup.exe.</summary>
    public partial class SetupProgramTests
    {
        [Fact]
        public void LicensePrint_SpoolsTheLicense_AndSetupGoesOn()
        {
            Process setup = Setup();
            Key(Page("WelcomeForm"), "Return");
            string license = Page("LicenseForm");
            Click(license, 167, ButtonY);
            string job = Path.Combine(dir, "home", ".print-spool", "1-license.rtf");
            for (int i = 0; i < 100 && !File.Exists(job); i++)
                Thread.Sleep(100);
            Thread.Sleep(500);
            Assert.Equal(File.ReadAllText(Path.Combine(media, "External", "Branding", "license.rtf")), File.ReadAllText(job));
            Assert.False(setup.HasExited);
            Click(license, 29, 296);
            Click(license, NextX, ButtonY);
            Page("AdminUserForm");
        }

        const string OlderCore = "[{5A0C2D31-7E44-4B1A-9C6E-2F3B8D4A1E10}]\nName=Sample Product Core\nVersion=1.5.0\nState=5\n"
            + "Location=/opt/SampleProduct\nLanguage=1033\nUpgradeCode={5A0C2D31-7E44-4B1A-9C6E-2F3B8D4A1E91}\nFeature=Core;;3\nFeature=Tools;;3\n";

        /// <summary>The installed DASEngine.dll (in the folder HKLM\SOFTWARE\ArchestrA CommonPath names) and the media's.</summary>
        void DasEngines(string installed, string included)
        {
            string common = Path.Combine(dir, "common");
            Directory.CreateDirectory(common);
            File.Copy(Path.Combine(media, installed), Path.Combine(common, "DASEngine.dll"), true);
            Directory.CreateDirectory(Path.Combine(media, "Redist", "ArchestrA"));
            File.Copy(Path.Combine(media, included), Path.Combine(media, "Redist", "ArchestrA", "DASEngine.dll"), true);
            string key = Path.Combine(dir, "reg", "LocalMachine", "software", "archestra");
            Directory.CreateDirectory(key);
            File.WriteAllText(Path.Combine(key, "values.xml"), "<values>\n<value name=\"CommonPath\"\ntype=\"string\">" + common + "/</value>\n</values>\n");
            File.WriteAllText(Path.Combine(dir, "msi-store"), OlderCore);
        }

        [Fact]
        public void UpgradeInformationPage_ShowsADifferingVersion_AndClosesItselfWhenTheyMatch()
        {
            DasEngines("System.Buffers.dll", "System.Memory.dll");
            Process setup = Setup();
            Key(Page("WelcomeUpgradeForm"), "Return");
            Page("UpgradeInformationForm");
            string shown = Xdotool("search --onlyvisible --name \"\" getwindowname %@");
            Assert.Contains(FileVersionInfo.GetVersionInfo(Path.Combine(media, "System.Buffers.dll")).FileVersion, shown);
            Assert.Contains(FileVersionInfo.GetVersionInfo(Path.Combine(media, "System.Memory.dll")).FileVersion, shown);
            Button("Next >");
            Click(Page("ReadyToUpgradeForm"), NextX, ButtonY);
            Click(Page("ProcessCompletedForm"), 450, 356);
            Assert.Equal(0, Exit(setup));

            DasEngines("System.Buffers.dll", "System.Buffers.dll");
            setup = Setup();
            Key(Page("WelcomeUpgradeForm"), "Return");
            Page("ReadyToUpgradeForm");
            Assert.Contains("Showing form UpgradeInformationForm", Log);
        }
    }
}
