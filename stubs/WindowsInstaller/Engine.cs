// Stand-in for the installing part of Windows Installer (msi.dll): installs, changes, repairs and
// removes products in the plain store, reports each step to the registered external UI handler and
// to the log file set by EnableLog.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;

namespace WW.MSI
{
    internal static class Engine
    {
        static Installer.UIHandlerDelegateRecord handler;
        static int handlerFilter;
        static string logPath;
        static readonly Dictionary<IntPtr, object[]> records = new Dictionary<IntPtr, object[]>();
        static int nextRecord = 1;

        public const int ERROR_SUCCESS = 0, ERROR_UNKNOWN_PRODUCT = 1605, ERROR_UNKNOWN_FEATURE = 1606,
            ERROR_INSTALL_USEREXIT = 1602, ERROR_INSTALL_FAILURE = 1603, ERROR_INSTALL_PACKAGE_OPEN_FAILED = 1619,
            ERROR_SUCCESS_REBOOT_REQUIRED = 3010;

        public static void SetHandler(Installer.UIHandlerDelegateRecord h, int filter)
        {
            handler = h;
            handlerFilter = filter;
        }

        public static void SetLog(string path)
        {
            logPath = path;
        }

        public static object[] RecordFields(IntPtr h)
        {
            lock (records)
            {
                object[] f;
                return records.TryGetValue(h, out f) ? f : new object[1];
            }
        }

        public static void CloseRecord(IntPtr h)
        {
            lock (records) records.Remove(h);
        }

        /// <summary>Sends one message with its record (field 0 first); returns the handler's answer.</summary>
        public static int Send(InstallMessage type, params object[] fields)
        {
            if (logPath != null)
            {
                try { File.AppendAllText(logPath, type + ": " + string.Join(" ", Array.ConvertAll(fields, o => Convert.ToString(o))) + Environment.NewLine); }
                catch (IOException) { }
            }
            if (handler == null || ((uint)handlerFilter & (1u << ((int)((uint)type >> 24)))) == 0)
                return 0;
            IntPtr h;
            lock (records)
            {
                h = new IntPtr(nextRecord++);
                records[h] = fields;
            }
            try { return handler(IntPtr.Zero, (uint)type, h); }
            finally { CloseRecord(h); }
        }

        /// <summary>Command-line properties: NAME=value or NAME="value with spaces".</summary>
        public static Dictionary<string, string> ParseCommandLine(string cmd)
        {
            Dictionary<string, string> props = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (Match m in Regex.Matches(cmd ?? "", "(\\w+)=(\"([^\"]*)\"|(\\S*))"))
                props[m.Groups[1].Value] = m.Groups[3].Success ? m.Groups[3].Value : m.Groups[4].Value;
            return props;
        }

        static List<string> List(Dictionary<string, string> props, string name)
        {
            string v;
            List<string> list = new List<string>();
            if (props.TryGetValue(name, out v))
                foreach (string s in v.Split(','))
                    if (s.Trim().Length > 0)
                        list.Add(s.Trim());
            return list;
        }

        /// <summary>
        /// Runs the steps of one install, change, repair or removal: progress reset, then one action
        /// start, action data and progress step per feature. Returns 0, or 1602 when the handler
        /// cancels, 1603 when it aborts.
        /// </summary>
        static int RunSteps(string action, string productName, List<string> features, Dictionary<string, long> ticks)
        {
            long total = 0;
            foreach (string f in features)
                total += ticks.ContainsKey(f) ? ticks[f] : 1;
            Send(InstallMessage.INSTALLMESSAGE_INSTALLSTART, "[1]", productName);
            Send(InstallMessage.INSTALLMESSAGE_COMMONDATA, null, 0, 1033, 1252);
            Send(InstallMessage.INSTALLMESSAGE_PROGRESS, null, 0, (int)total, 0, 0);
            foreach (string f in features)
            {
                int answer = Send(InstallMessage.INSTALLMESSAGE_ACTIONSTART, "Action [1]: [2]", action, f);
                if (answer == ConstantsCore.IDOK || answer == 0)
                    answer = Send(InstallMessage.INSTALLMESSAGE_ACTIONDATA, "[1]: [2]", action, f);
                if (answer == ConstantsCore.IDOK || answer == 0)
                    answer = Send(InstallMessage.INSTALLMESSAGE_PROGRESS, null, 2, (int)(ticks.ContainsKey(f) ? ticks[f] : 1), 0, 0);
                if (answer == ConstantsCore.IDCANCEL)
                    return ERROR_INSTALL_USEREXIT;
                if (answer == ConstantsCore.IDABORT)
                    return ERROR_INSTALL_FAILURE;
            }
            Send(InstallMessage.INSTALLMESSAGE_INSTALLEND, "[1]", productName);
            return ERROR_SUCCESS;
        }

        /// <summary>Bytes per feature from the package's File table.</summary>
        public static Dictionary<string, long> FeatureBytes(PackageFile pkg)
        {
            Dictionary<string, long> bytes = new Dictionary<string, long>(StringComparer.OrdinalIgnoreCase);
            PackageTable files = pkg.Table("File");
            foreach (string[] row in files.Rows)
            {
                string f = files.Value(row, "Feature_");
                long size;
                long.TryParse(files.Value(row, "FileSize"), out size);
                bytes[f] = (bytes.ContainsKey(f) ? bytes[f] : 0) + size;
            }
            return bytes;
        }

        /// <summary>Installs a package file (or, with REMOVE=ALL, removes its product).</summary>
        public static int Install(string packagePath, string commandLine)
        {
            PackageFile pkg;
            try { pkg = new PackageFile(packagePath); }
            catch (IOException) { return ERROR_INSTALL_PACKAGE_OPEN_FAILED; }
            catch (UnauthorizedAccessException) { return ERROR_INSTALL_PACKAGE_OPEN_FAILED; }
            Dictionary<string, string> props = ParseCommandLine(commandLine);
            string code = pkg.Property("ProductCode");
            List<StoredProduct> store = Store.Load();
            StoredProduct existing = Store.Find(store, code);
            if (existing != null)
                return Configure(code, commandLine);

            // Related products in the Upgrade table's version ranges are removed by this install; with
            // the migrate-features attribute (1) their feature states carry over.
            List<StoredProduct> upgraded = new List<StoredProduct>();
            Dictionary<string, string> migrated = new Dictionary<string, string>();
            PackageTable ut = pkg.Table("Upgrade");
            foreach (string[] row in ut.Rows)
            {
                int atts;
                int.TryParse(ut.Value(row, "Attributes"), out atts);
                if ((atts & 2) != 0)
                    continue;
                foreach (StoredProduct p in store)
                    if (string.Equals(p.Get("UpgradeCode"), ut.Value(row, "UpgradeCode"), StringComparison.OrdinalIgnoreCase)
                        && InRange(p.Get("Version"), ut.Value(row, "VersionMin"), ut.Value(row, "VersionMax"), atts)
                        && !upgraded.Contains(p))
                    {
                        upgraded.Add(p);
                        if ((atts & 1) != 0)
                            foreach (string[] f in p.Features)
                                migrated[f[0]] = f[2];
                    }
            }

            PackageTable ft = pkg.Table("Feature");
            int level = 1;
            if (props.ContainsKey("INSTALLLEVEL")) int.TryParse(props["INSTALLLEVEL"], out level);
            List<string> addLocal = List(props, "ADDLOCAL");
            List<string> remove = List(props, "REMOVE");
            List<string[]> features = new List<string[]>();
            List<string> toInstall = new List<string>();
            foreach (string[] row in ft.Rows)
            {
                string name = ft.Value(row, "Feature");
                int flevel;
                int.TryParse(ft.Value(row, "Level"), out flevel);
                bool local = addLocal.Count > 0
                    ? addLocal.Contains("ALL") || addLocal.Contains(name) || (int.Parse("0" + ft.Value(row, "Attributes")) & 16) != 0
                    : flevel > 0 && flevel <= level;
                // Features chosen on the command line win over the migrated states.
                if (addLocal.Count == 0 && remove.Count == 0 && migrated.ContainsKey(name))
                    local = migrated[name] != "2";
                if (remove.Contains(name) || remove.Contains("ALL"))
                    local = false;
                features.Add(new string[] { name, ft.Value(row, "Feature_Parent"), local ? "3" : "2" });
                if (local)
                    toInstall.Add(name);
            }

            string productName = pkg.Property("ProductName") ?? code;
            int result = RunSteps("Installing", productName, toInstall, FeatureBytes(pkg));
            if (result != ERROR_SUCCESS)
                return result;
            foreach (StoredProduct old in upgraded)
            {
                Send(InstallMessage.INSTALLMESSAGE_ACTIONDATA, "Removing [1]", old.Get("Name"));
                store.Remove(old);
            }
            StoredProduct product = new StoredProduct { Code = code };
            product.Set("Name", productName);
            product.Set("Version", pkg.Property("ProductVersion") ?? "");
            product.Set("State", "5");
            string location;
            if (!props.TryGetValue("ARPINSTALLLOCATION", out location) && !props.TryGetValue("INSTALLDIR", out location)
                && !props.TryGetValue("TARGETDIR", out location))
                location = pkg.Property("INSTALLDIR") ?? pkg.Property("TARGETDIR") ?? "";
            product.Set("Location", location);
            product.Set("Language", pkg.Property("ProductLanguage") ?? "1033");
            product.Set("UpgradeCode", pkg.Property("UpgradeCode") ?? "");
            product.Set("Package", Path.GetFullPath(packagePath));
            product.Features = features;
            PackageTable ct = pkg.Table("Component");
            List<string> components = new List<string>();
            foreach (string[] row in ct.Rows)
                components.Add(ct.Value(row, "ComponentId") + ";" + ct.Value(row, "Feature_") + ";" + Path.Combine(location, ct.Value(row, "KeyPath")));
            product.SetAll("Component", components);
            store.Add(product);
            Store.Save(store);
            // REBOOT=Force (command line or Property table): installed, the machine must restart to finish.
            string reboot;
            if (!props.TryGetValue("REBOOT", out reboot))
                reboot = pkg.Property("REBOOT");
            return string.Equals(reboot, "Force", StringComparison.OrdinalIgnoreCase) ? ERROR_SUCCESS_REBOOT_REQUIRED : ERROR_SUCCESS;
        }

        /// <summary>Compares dotted versions field by field as numbers.</summary>
        public static int CompareVersions(string a, string b)
        {
            string[] x = (a ?? "").Split('.'), y = (b ?? "").Split('.');
            for (int i = 0; i < Math.Max(x.Length, y.Length); i++)
            {
                long u = 0, v = 0;
                if (i < x.Length) long.TryParse(x[i], out u);
                if (i < y.Length) long.TryParse(y[i], out v);
                if (u != v)
                    return u < v ? -1 : 1;
            }
            return 0;
        }

        static bool InRange(string version, string min, string max, int atts)
        {
            if (!string.IsNullOrEmpty(min))
            {
                int c = CompareVersions(version, min);
                if (c < 0 || (c == 0 && (atts & 0x100) == 0))
                    return false;
            }
            if (!string.IsNullOrEmpty(max))
            {
                int c = CompareVersions(version, max);
                if (c > 0 || (c == 0 && (atts & 0x200) == 0))
                    return false;
            }
            return true;
        }

        /// <summary>ADDLOCAL / REMOVE of an installed product's features; REMOVE=ALL removes it.</summary>
        public static int Configure(string code, string commandLine)
        {
            List<StoredProduct> store = Store.Load();
            StoredProduct product = Store.Find(store, code);
            if (product == null)
                return ERROR_UNKNOWN_PRODUCT;
            Dictionary<string, string> props = ParseCommandLine(commandLine);
            List<string> addLocal = List(props, "ADDLOCAL");
            List<string> remove = List(props, "REMOVE");
            List<string[]> features = product.Features;
            List<string> changed = new List<string>();
            foreach (string[] f in features)
            {
                string state = f[2];
                if (addLocal.Contains(f[0]) || addLocal.Contains("ALL"))
                    state = "3";
                if (remove.Contains(f[0]) || remove.Contains("ALL"))
                    state = "2";
                if (state != f[2])
                    changed.Add(f[0]);
                f[2] = state;
            }
            Dictionary<string, long> ticks = new Dictionary<string, long>();
            string pkgPath = product.Get("Package");
            if (pkgPath != null && File.Exists(pkgPath))
                ticks = FeatureBytes(new PackageFile(pkgPath));
            int result = RunSteps(remove.Contains("ALL") ? "Removing" : "Configuring", product.Get("Name"), changed, ticks);
            if (result != ERROR_SUCCESS)
                return result;
            if (remove.Contains("ALL"))
                store.Remove(product);
            else
                product.Features = features;
            Store.Save(store);
            return ERROR_SUCCESS;
        }

        /// <summary>Reinstalls every feature that is not absent: broken or source features come back local.</summary>
        public static int Reinstall(string code)
        {
            List<StoredProduct> store = Store.Load();
            StoredProduct product = Store.Find(store, code);
            if (product == null)
                return ERROR_UNKNOWN_PRODUCT;
            List<string[]> features = product.Features;
            List<string> names = new List<string>();
            foreach (string[] f in features)
                if (f[2] != "2")
                {
                    names.Add(f[0]);
                    f[2] = "3";
                }
            Dictionary<string, long> ticks = new Dictionary<string, long>();
            string pkgPath = product.Get("Package");
            if (pkgPath != null && File.Exists(pkgPath))
                ticks = FeatureBytes(new PackageFile(pkgPath));
            int result = RunSteps("Repairing", product.Get("Name"), names, ticks);
            if (result != ERROR_SUCCESS)
                return result;
            product.Features = features;
            product.Set("State", "5");
            Store.Save(store);
            return ERROR_SUCCESS;
        }

        public static int ProductState(string code)
        {
            StoredProduct p = Store.Find(code);
            int state;
            return p != null && int.TryParse(p.Get("State"), out state) ? state : -1;
        }

        public static int FeatureState(string code, string feature)
        {
            StoredProduct p = Store.Find(code);
            if (p == null)
                return -1;
            foreach (string[] f in p.Features)
                if (f[0] == feature)
                {
                    int state;
                    return int.TryParse(f[2], out state) ? state : -1;
                }
            return -1;
        }

        /// <summary>A product property: InstalledProductName, VersionString, InstallLocation, Language.</summary>
        public static string ProductInfo(string code, string property, ref int status)
        {
            StoredProduct p = Store.Find(code);
            if (p == null)
            {
                status = ERROR_UNKNOWN_PRODUCT;
                return "";
            }
            string key = property == "InstalledProductName" ? "Name" : property == "VersionString" ? "Version"
                : property == "InstallLocation" ? "Location" : property;
            string value = p.Get(key);
            status = value == null ? 1608 : ERROR_SUCCESS;
            return value ?? "";
        }

        public static string RelatedProduct(string upgradeCode, int index)
        {
            foreach (StoredProduct p in Store.Load())
                if (string.Equals(p.Get("UpgradeCode"), upgradeCode, StringComparison.OrdinalIgnoreCase) && index-- == 0)
                    return p.Code;
            return null;
        }
    }
}
