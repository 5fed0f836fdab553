using System.Collections;
using IxtaVan;
using Xunit;

namespace Tests
{
    [Collection("Installer store")]
    public class FeatureListAndCostsTests
    {
        const string A = "{AAAAAAAA-0000-0000-0000-000000000001}";

        [Fact]
        public void InstalledProductFeatureList_LocalDefaultOrSource()
        {
            using (InstallerFiles files = new InstallerFiles())
            {
                files.Store(InstallerFiles.Product(A, "1.0.0", "Core;;3 Tools;Core;2 Docs;;5 Help;;4 Old;;1"));
                AnInstalledProduct aip = new AnInstalledProduct(A, "1.0.0", "Product", null, "1033");
                aip.BuildInstalledFeatureList();
                Assert.Equal("Core,Docs,Help", aip.FeatureList);

                AnInstalledProduct unknown = new AnInstalledProduct("{99999999-0000-0000-0000-000000000009}", "1.0.0", "None", null, "1033");
                unknown.BuildInstalledFeatureList();
                Assert.Equal("", unknown.FeatureList);
            }
        }

        [Fact]
        public void FeatureCosts_FreshInstall_RequiredFeaturesTitlesAndComments()
        {
            using (InstallerFiles files = new InstallerFiles())
            {
                files.Store();
                MsiForInstall mfi = new MsiForInstall(A, files.Package("a", A, "1.0.0"), "INSTALLDIR", null, "", 1, null, false, null, false);
                mfi.SetRequiredFeaturesAndCosts(false);
                Assert.Equal(new[] { "Core", "Tools", "Docs" }, mfi.AllFeatures.ToArray());
                // A feature's cost takes in its children.
                Assert.Equal(3072L, mfi.FeatureCosts["Core"]);
                Assert.Equal(1024L, mfi.FeatureCosts["Tools"]);
                Assert.Equal(512L, mfi.FeatureCosts["Docs"]);
                Assert.Equal(new[] { "Core" }, mfi.GetAddLocal());
                Assert.Equal("Documentation", mfi.GetTitleOfFeature("Docs"));
                Assert.Equal("Extra tools", mfi.GetCommentForFeature("Tools"));
            }
        }

        [Fact]
        public void FeatureCosts_Modify_CostOfTogglingEachFeature()
        {
            using (InstallerFiles files = new InstallerFiles())
            {
                files.Store(InstallerFiles.Product(A, "1.0.0", "Core;;3 Tools;Core;2 Docs;;3"));
                MsiForInstall mfi = new MsiForInstall(A, files.Package("a", A, "1.0.0"), "INSTALLDIR", null, "", 1, null, false, null, false);
                mfi.SetRequiredFeaturesAndCosts(true);
                // Removing Core frees only its own files, Tools not being installed.
                Assert.Equal(2048L, mfi.FeatureCosts["Core"]);
                Assert.Equal(1024L, mfi.FeatureCosts["Tools"]);
                Assert.Equal(512L, mfi.FeatureCosts["Docs"]);
            }
        }
    }
}
