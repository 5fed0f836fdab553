using System;
using System.IO;
using System.Text;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Package files and an installed-product store for the setup parts' tests, in a temporary
    /// folder; MSI_STORE points at the store while a test runs.
    /// </summary>
    public class InstallerFiles : IDisposable
    {
        public const string Upgrade = "{0A0A0A0A-1111-2222-3333-444444444444}";
        public string Dir = Path.Combine(Path.GetTempPath(), "setup-tests-" + Guid.NewGuid().ToString("N"));

        public InstallerFiles()
        {
            Directory.CreateDirectory(Dir);
            Environment.SetEnvironmentVariable("MSI_STORE", StorePath);
        }

        public string StorePath
        {
            get { return Path.Combine(Dir, "store"); }
        }

        /// <summary>Writes the store: one entry per product, "Key=Value" lines after its code.</summary>
        public void Store(params string[] products)
        {
            File.WriteAllText(StorePath, string.Join("\n", products) + "\n");
        }

        public static string Product(string code, string version, string features, int state = 5)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("[" + code + "]\nName=Product " + code.Substring(1, 4) + "\nVersion=" + version + "\nState=" + state
                + "\nLocation=/opt/" + code.Substring(1, 4) + "\nLanguage=1033\nUpgradeCode=" + Upgrade + "\n");
            foreach (string f in features.Split(' '))
                sb.Append("Feature=" + f + "\n");
            return sb.ToString();
        }

        /// <summary>
        /// A package with features Core (required, 2048 bytes), Tools (child of Core, 1024) and
        /// Docs (level 3, 512), and the given Upgrade rows ("min\tmax\tattributes").
        /// </summary>
        public string Package(string name, string code, string version, params string[] upgradeRows)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("[Property]\nProperty\tValue\nProductCode\t" + code + "\nProductName\tSample " + name
                + "\nProductVersion\t" + version + "\nUpgradeCode\t" + Upgrade + "\nProductLanguage\t1033\nINSTALLDIR\t/opt/sample\n");
            sb.Append("[Feature]\nFeature\tFeature_Parent\tTitle\tDescription\tDisplay\tLevel\tDirectory_\tAttributes\n");
            sb.Append("Core\t\tCore files\tThe core\t1\t1\tINSTALLDIR\t16\nTools\tCore\tTools\tExtra tools\t2\t1\tINSTALLDIR\t0\n");
            sb.Append("Docs\t\tDocumentation\tManuals\t3\t3\tINSTALLDIR\t0\n");
            sb.Append("[File]\nFile\tFeature_\tFileSize\ncore.dll\tCore\t2048\ntools.exe\tTools\t1024\nguide.pdf\tDocs\t512\n");
            sb.Append("[Upgrade]\nUpgradeCode\tVersionMin\tVersionMax\tLanguage\tAttributes\n");
            foreach (string row in upgradeRows)
            {
                string[] r = row.Split('\t');
                sb.Append(Upgrade + "\t" + r[0] + "\t" + r[1] + "\t\t" + r[2] + "\n");
            }
            string path = Path.Combine(Dir, name + ".msi");
            File.WriteAllText(path, sb.ToString());
            return path;
        }

        public string ReadStore()
        {
            return File.Exists(StorePath) ? File.ReadAllText(StorePath) : "";
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("MSI_STORE", null);
            Directory.Delete(Dir, true);
        }
    }

    [CollectionDefinition("Installer store", DisableParallelization = true)]
    public class InstallerStoreCollection
    {
    }
}
