using System.Diagnostics;
using System.IO;
using Xunit;

namespace Tests.SetupProgram
{
    /// <summary>
    /// Maintenance and upgrade runs of setup.exe on a product the sample media installed, started as
    /// SetupProgramTests starts it.
    /// </summary>
    [Collection("Installer store")]
    public class SetupMaintenanceTests : SetupRun
    {
        const int ModifyY = 101, RemoveY = 257, CheckX = 40, CoreY = 106, ToolsY = 122, DocsY = 138;

        [Fact]
        public void Modify_AddsTheFeaturesCheckedAndRemovesThoseUnchecked_AndNoChangeIsSaid()
        {
            Assert.Equal(0, Exit(Setup("/silent " + Path.Combine(media, "response.xml"))));
            Assert.Contains("Feature=Core;;3\nFeature=Tools;;2", Store);
            Assert.Contains("Feature=Docs;;3", Store);

            Process setup = Setup();
            string arp = Page("AddRemovePrograms");
            Click(arp, 34, ModifyY);
            Click(arp, NextX, ButtonY);
            string tree = Page("MaintFeatureTreeForm");
            // Nothing changed, or nothing left checked: the page says so and stays.
            Click(tree, NextX, ButtonY);
            Assert.Contains("No features were added or removed", Xdotool("search --onlyvisible --name \"\" getwindowname %@"));
            Button("OK");
            Click(tree, CheckX, CoreY);
            Click(tree, CheckX, DocsY);
            Click(tree, NextX, ButtonY);
            Assert.Contains("No feature is selected", Xdotool("search --onlyvisible --name \"\" getwindowname %@"));
            Button("OK");
            Assert.DoesNotContain("Creating PrerequisiteForm", Log);

            Click(tree, CheckX, CoreY);
            Click(tree, CheckX, ToolsY);
            Click(tree, NextX, ButtonY);
            Click(Page("ProcessCompletedForm"), 450, 356);
            Assert.Equal(0, Exit(setup));
            Assert.Contains("Feature=Core;;3\nFeature=Tools;;3", Store);
            Assert.Contains("Feature=Docs;;2", Store);
        }

        [Fact]
        public void Upgrade_KeepsTheFeatureStatesOfTheOlderVersion()
        {
            File.WriteAllText(Path.Combine(dir, "msi-store"), "[{5A0C2D31-7E44-4B1A-9C6E-2F3B8D4A1E10}]\nName=Sample Product Core\nVersion=1.5.0\nState=5\n"
                + "Location=/opt/SampleProduct\nLanguage=1033\nUpgradeCode={5A0C2D31-7E44-4B1A-9C6E-2F3B8D4A1E91}\nFeature=Core;;3\nFeature=Tools;;2\n");
            Assert.Equal(0, Exit(Setup("/silent " + Path.Combine(media, "response.xml"))));
            Assert.DoesNotContain("1E10", Store);
            Assert.Contains("[" + Core + "]\nName=Sample Product Core\nVersion=2.0.0", Store);
            Assert.Contains("Feature=Core;;3\nFeature=Tools;;2", Store);
        }

        [Fact]
        public void TheCopyKeptInTheInstallInformationFolder_RemovesTheProduct()
        {
            Assert.Equal(0, Exit(Setup("/silent " + Path.Combine(media, "response.xml"))));
            string copy = Path.Combine(media, "ArchestrA\\Install", "{5A0C2D31-7E44-4B1A-9C6E-2F3B8D4A1E01}", "setup.exe");
            Assert.True(File.Exists(copy));

            Process setup = Setup("", copy);
            string arp = Page("AddRemovePrograms");
            Click(arp, 34, RemoveY);
            Click(arp, NextX, ButtonY);
            Click(arp, NextX, ButtonY);
            Click(Page("ProcessCompletedForm"), 450, 356);
            Assert.Equal(0, Exit(setup));
            Assert.DoesNotContain(Core, Store);
            Assert.DoesNotContain(Docs, Store);
        }
    }
}
