using System.Diagnostics;
using System.IO;
using System.Threading;
using Xunit;

namespace Tests.SetupProgram
{
    /// <summary>Modify on a product whose feature has sub-features, and a page's Cancel answered No, then Yes.</summary>
    [Collection("Installer store")]
    public class SetupModifyAndCancelTests : SetupRun
    {
        [Fact]
        public void Modify_OnAProductWithSubFeatures_ChangesOnlyWhatTheUserChanged()
        {
            // The media's Tools gets two sub-features; the Complete pick installs Tools, not them.
            string msi = Path.Combine(media, "Packages", "SampleCore.msi"), xml = Path.Combine(media, "setup.xml"), response = Path.Combine(dir, "complete.xml");
            File.WriteAllText(msi, File.ReadAllText(msi).Replace("[File]", "ToolA\tTools\tTool A\t\t5\t1\tINSTALLDIR\t0\nToolB\tTools\tTool B\t\t7\t1\tINSTALLDIR\t0\n[File]"));
            File.WriteAllText(xml, File.ReadAllText(xml).Replace("  </features>", "<feature name=\"ToolA\" parent=\"Tools\" title=\"Tool A\" productguid=\"" + Core + "\" />"
                + "<feature name=\"ToolB\" parent=\"Tools\" title=\"Tool B\" productguid=\"" + Core + "\" /></features>"));
            File.WriteAllText(response, File.ReadAllText(Path.Combine(media, "response.xml")).Replace(">Typical<", ">Complete<"));
            Assert.Equal(0, Exit(Setup("/silent " + response)));
            Assert.Contains("Feature=Tools;;3\nFeature=ToolA;Tools;2\nFeature=ToolB;Tools;2", Store);

            Process setup = Setup();
            string arp = Page("AddRemovePrograms");
            Click(arp, 34, 101);
            Click(arp, NextX, ButtonY);
            string tree = Page("MaintFeatureTreeForm");
            // Nothing touched, or a sub-feature ticked and cleared again: nothing changes.
            for (int i = 0; i < 2; i++)
            {
                Click(tree, NextX, ButtonY);
                Assert.Contains("No features were added or removed", Xdotool("search --onlyvisible --name \"\" getwindowname %@"));
                Button("OK");
                Click(tree, 59, 138);
                Click(tree, 59, 138);
            }
            Click(tree, 59, 138);
            Click(tree, NextX, ButtonY);
            Click(Page("ProcessCompletedForm"), 450, 356);
            Assert.Equal(0, Exit(setup));
            Assert.Contains("Feature=Tools;;3\nFeature=ToolA;Tools;3\nFeature=ToolB;Tools;2", Store);
        }

        [Fact]
        public void CancelAnsweredNo_KeepsThePage_AndYesEndsSetup()
        {
            Process setup = Setup();
            string welcome = Page("WelcomeForm");
            Click(welcome, 450, 356);
            Button("&No");
            Thread.Sleep(1500);
            string shown = Xdotool("search --onlyvisible --name \"\" getwindowname %@");
            Assert.Contains("Welcome to the setup of Sample Product", shown);
            Assert.DoesNotContain("canceled", shown);

            Click(welcome, 450, 356);
            Button("&Yes");
            Button("OK");
            Assert.Equal(0, Exit(setup));
        }
    }
}
