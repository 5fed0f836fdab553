using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using IxtaVan;
using Xunit;

namespace Tests
{
    [Collection("Installer store")]
    public class InstallChangeRepairTests
    {
        const string A = "{AAAAAAAA-0000-0000-0000-000000000001}";

        static Hashtable State()
        {
            Hashtable state = new Hashtable();
            state[StateConstants.SILENTINSTALL] = true;
            return state;
        }

        [Fact]
        public void Install_ReportsProgressAndRecordsTheProduct()
        {
            using (InstallerFiles files = new InstallerFiles())
            {
                files.Store();
                List<string> messages = new List<string>();
                double max = 0, current = 0;
                InstallMsi install = new InstallMsi(files.Package("a", A, "2.0.0"), "INSTALLDIR=\"/opt/new place\"", State(), IntPtr.Zero);
                uint result = install.Run((m, c, text) =>
                {
                    if (text != null) messages.Add(text);
                    if (m >= 0) { max = m; current = c; }
                });
                Assert.Equal(0u, result);
                Assert.Equal(3072.0, max);
                Assert.Equal(max, current);
                Assert.Contains("Installing: Tools", messages);
                Assert.Equal(WW.MSI.InstallState.Default, WW.MSI.Installer.QueryProductState(A));
                Assert.Equal(WW.MSI.InstallState.Local, MsiForInstall.IsFeatureInstalled(A, "Tools"));
                Assert.Equal(WW.MSI.InstallState.Absent, MsiForInstall.IsFeatureInstalled(A, "Docs"));
                Assert.Contains("Location=/opt/new place", files.ReadStore());
            }
        }

        [Fact]
        public void Change_AddsAndRemovesFeatures()
        {
            using (InstallerFiles files = new InstallerFiles())
            {
                files.Store(InstallerFiles.Product(A, "2.0.0", "Core;;3 Tools;Core;3 Docs;;2"));
                MsiChange change = new MsiChange(A);
                change.ToAdd("Docs");
                change.ToRemove("Tools");
                List<string> messages = new List<string>();
                uint result = new InstallMsi(State()).DoChange((m, c, text) => { if (text != null) messages.Add(text); }, change);
                Assert.Equal(0u, result);
                Assert.Contains("Feature=Docs;;3", files.ReadStore());
                Assert.Contains("Feature=Tools;Core;2", files.ReadStore());
                Assert.Contains("Feature=Core;;3", files.ReadStore());
                Assert.Contains("Configuring: Docs", messages);

                Assert.Equal(1605u, new InstallMsi(State()).DoChange((m, c, t) => { }, new MsiChange("{99999999-0000-0000-0000-000000000009}")));
            }
        }

        [Fact]
        public void Repair_RestoresInstalledProductsOnly()
        {
            using (InstallerFiles files = new InstallerFiles())
            {
                const string Absent = "{BBBBBBBB-0000-0000-0000-000000000002}";
                files.Store(InstallerFiles.Product(A, "2.0.0", "Core;;0 Tools;Core;4 Docs;;2"), InstallerFiles.Product(Absent, "1.0.0", "Core;;0", 2));
                Hashtable state = State();
                // The repair first waits for the feature data being read in the background.
                MsiCollection msis = new MsiCollection();
                MsiForInstall mfi = new MsiForInstall(A, files.Package("a", A, "2.0.0"), "INSTALLDIR", null, "", 1, null, false, null, false);
                msis.AddOne(mfi);
                state[StateConstants.FEATUREDATACOLLECTOR] = new CollectFeatureData(msis, false);
                state[StateConstants.INSTALLINFODIR] = files.Dir;
                Type repairType = typeof(InstallMsi).Assembly.GetType("IxtaVan.RepairMsiFiles");
                object repair = Activator.CreateInstance(repairType, state);
                repairType.GetMethod("Repair").Invoke(repair, new object[] { new List<string> { A, Absent } });
                Assert.True(msis.CostingComplete);
                Assert.Equal(3, mfi.FeatureCosts.Count);
                string store = files.ReadStore();
                Assert.Contains("Feature=Core;;3", store);
                Assert.Contains("Feature=Tools;Core;3", store);
                Assert.Contains("Feature=Docs;;2", store);
                Assert.Contains("Feature=Core;;0", store);
                string[] logs = Directory.GetFiles(files.Dir, "MSI*.log");
                Assert.Single(logs);
                Assert.Contains("Repairing", File.ReadAllText(logs[0]));
            }
        }
    }
}
