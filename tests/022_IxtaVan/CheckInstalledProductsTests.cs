using System.Collections;
using System.Collections.Generic;
using IxtaVan;
using Xunit;

namespace Tests
{
    [Collection("Installer store")]
    public class CheckInstalledProductsTests
    {
        const string A = "{AAAAAAAA-0000-0000-0000-000000000001}", B = "{BBBBBBBB-0000-0000-0000-000000000002}";
        const string OldA = "{0A0A0001-0000-0000-0000-000000000003}", OldB = "{0B0B0002-0000-0000-0000-000000000004}";
        const int MinInclusive = 0x100, MaxInclusive = 0x200, OnlyDetect = 2, MigrateFeatures = 1;

        static Hashtable State(params MsiForInstall[] packages)
        {
            Hashtable state = new Hashtable();
            MsiCollection msis = new MsiCollection();
            List<string> codes = new List<string>();
            foreach (MsiForInstall mfi in packages)
            {
                msis.AddOne(mfi);
                codes.Add(mfi.MSIProductGuid);
            }
            state[StateConstants.LISTMSIPRODUCTGUIDS] = codes;
            state[StateConstants.LISTMSIS] = msis;
            state[StateConstants.INSTALLPROPERTYMANAGER] = new ManageInstallProperties(state);
            return state;
        }

        static MsiForInstall Msi(string code, string path, int order)
        {
            return new MsiForInstall(code, path, "INSTALLDIR", null, "", order, null, false, null, false);
        }

        [Fact]
        public void InstalledProducts_AllListedMustBeInstalledLocallyOrByDefault()
        {
            using (InstallerFiles files = new InstallerFiles())
            {
                Hashtable state = State(Msi(A, "a.msi", 1), Msi(B, "b.msi", 2));
                files.Store(InstallerFiles.Product(A, "2.0.0", "Core;;3"), InstallerFiles.Product(B, "2.0.0", "Core;;3", 2));
                CheckInstalledProducts check = new CheckInstalledProducts(state);
                Assert.False(check.CheckForInstalledProducts());
                Assert.True(check.SomeAlreadyInstalled);
                Assert.Equal("Product AAAA 2.0.0", check.InstalledList.Trim());

                files.Store(InstallerFiles.Product(A, "2.0.0", "Core;;3"), InstallerFiles.Product(B, "2.1.0", "Core;;3", 3));
                Assert.True(new CheckInstalledProducts(state).CheckForInstalledProducts());
            }
        }

        [Fact]
        public void Upgrades_NoneAllOrSomePackages()
        {
            using (InstallerFiles files = new InstallerFiles())
            {
                string row = "1.0.0\t2.0.0\t" + (MinInclusive | MigrateFeatures);
                Hashtable state = State(Msi(A, files.Package("a", A, "2.0.0", row), 1), Msi(B, files.Package("b", B, "2.0.0", row), 2));

                files.Store();
                Assert.Equal(CheckInstalledProducts.UpgradeType.None, new CheckInstalledProducts(state).CheckForUpgrades());
                Assert.False(state.ContainsKey(StateConstants.PRODUCTSBEINGUPGRADED));

                files.Store(InstallerFiles.Product(OldA, "1.5.0", "Core;;3 Tools;Core;2 Docs;;5"));
                CheckInstalledProducts check = new CheckInstalledProducts(state);
                Assert.Equal(CheckInstalledProducts.UpgradeType.AllMsis, check.CheckForUpgrades());
                ManageInstallProperties mip = (ManageInstallProperties)state[StateConstants.INSTALLPROPERTYMANAGER];
                Assert.Equal(OldA, mip.GetInstallProperty("Install.UpgradeTargets"));
                List<AnInstalledProduct> upgraded = (List<AnInstalledProduct>)state[StateConstants.PRODUCTSBEINGUPGRADED];
                Assert.Equal("Core,Docs", upgraded[0].FeatureList);
                Assert.Equal(A, upgraded[0].UpgradingProductCode);
                MsiForInstall a = ((MsiCollection)state[StateConstants.LISTMSIS]).GetMsiByGuid(A);
                Assert.True(a.IsAnUpgradeTarget);
                Assert.True(a.MigratingFeatureStates);
                Assert.Equal("/opt/0A0A", a.InstalledLocation);
                Assert.Equal("Product 0A0A 1.5.0", check.UpgradedList.Trim());

                // Only b's range holds the installed version.
                state = State(Msi(A, files.Package("a", A, "2.0.0", "1.0.0\t1.2.0\t0"), 1), Msi(B, files.Package("b", B, "3.0.0", "1.6.0\t3.0.0\t0"), 2));
                files.Store(InstallerFiles.Product(OldB, "1.9.0", "Core;;3"));
                Assert.Equal(CheckInstalledProducts.UpgradeType.SomeMsis, new CheckInstalledProducts(state).CheckForUpgrades());
                Assert.Equal(OldB, ((ManageInstallProperties)state[StateConstants.INSTALLPROPERTYMANAGER]).GetInstallProperty("Install.UpgradeTargets"));

                // Two installed products in a's range count a once: b still upgrades nothing.
                state = State(Msi(A, files.Package("a", A, "2.0.0", "1.0.0\t1.2.0\t0"), 1), Msi(B, files.Package("b", B, "3.0.0", "1.6.0\t3.0.0\t0"), 2));
                files.Store(InstallerFiles.Product(OldA, "1.1.0", "Core;;3"), InstallerFiles.Product(OldB, "1.1.0", "Core;;3"));
                Assert.Equal(CheckInstalledProducts.UpgradeType.SomeMsis, new CheckInstalledProducts(state).CheckForUpgrades());
            }
        }

        [Theory]
        [InlineData("1.0.0", "1.0.0", "2.0.0", MinInclusive, true)]
        [InlineData("1.0.0", "1.0.0", "2.0.0", 0, false)]
        [InlineData("2.0.0", "1.0.0", "2.0.0", MinInclusive, false)]
        [InlineData("2.0.0", "1.0.0", "2.0.0", MaxInclusive, true)]
        [InlineData("2.0.1", "1.0.0", "2.0.0", MaxInclusive, false)]
        [InlineData("0.9.9", "1.0.0", "2.0.0", MinInclusive, false)]
        [InlineData("1.5.0", "1.0.0", "2.0.0", OnlyDetect | MinInclusive, false)]
        [InlineData("7.0.0", "", "", 0, true)]
        public void UpgradeVersionRanges(string installed, string min, string max, int attributes, bool upgrades)
        {
            using (InstallerFiles files = new InstallerFiles())
            {
                Hashtable state = State(Msi(A, files.Package("a", A, "9.0.0", min + "\t" + max + "\t" + attributes), 1));
                files.Store(InstallerFiles.Product(OldA, installed, "Core;;3"));
                CheckInstalledProducts.UpgradeType expected = upgrades ? CheckInstalledProducts.UpgradeType.AllMsis : CheckInstalledProducts.UpgradeType.None;
                Assert.Equal(expected, new CheckInstalledProducts(state).CheckForUpgrades());
            }
        }
    }
}
