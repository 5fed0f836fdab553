// Stand-in for the WW.MSI Windows Installer wrapper library: the members the setup parts call,
// working on the plain store and package files of this stand-in (Store.cs, PackageFile.cs).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

namespace WW.MSI
{
    public enum InstallState
    {
        INSTALLSTATE_UNKNOWN = -1, Unknown = -1,
        INSTALLSTATE_BROKEN = 0, Broken = 0,
        INSTALLSTATE_ADVERTISED = 1, Advertised = 1,
        INSTALLSTATE_ABSENT = 2, Absent = 2,
        INSTALLSTATE_LOCAL = 3, Local = 3,
        INSTALLSTATE_SOURCE = 4, Source = 4,
        INSTALLSTATE_DEFAULT = 5, Default = 5,
    }

    public enum InstallMessage : uint
    {
        INSTALLMESSAGE_FATALEXIT = 0x00000000, FATALEXIT = 0x00000000,
        INSTALLMESSAGE_ERROR = 0x01000000, ERROR = 0x01000000,
        INSTALLMESSAGE_WARNING = 0x02000000, WARNING = 0x02000000,
        INSTALLMESSAGE_USER = 0x03000000, USER = 0x03000000,
        INSTALLMESSAGE_INFO = 0x04000000, INFO = 0x04000000,
        INSTALLMESSAGE_FILESINUSE = 0x05000000, FILESINUSE = 0x05000000,
        INSTALLMESSAGE_RESOLVESOURCE = 0x06000000, RESOLVESOURCE = 0x06000000,
        INSTALLMESSAGE_OUTOFDISKSPACE = 0x07000000, OUTOFDISKSPACE = 0x07000000,
        INSTALLMESSAGE_ACTIONSTART = 0x08000000, ACTIONSTART = 0x08000000,
        INSTALLMESSAGE_ACTIONDATA = 0x09000000, ACTIONDATA = 0x09000000,
        INSTALLMESSAGE_PROGRESS = 0x0A000000, PROGRESS = 0x0A000000,
        INSTALLMESSAGE_COMMONDATA = 0x0B000000, COMMONDATA = 0x0B000000,
        INSTALLMESSAGE_INITIALIZE = 0x0C000000, INITIALIZE = 0x0C000000,
        INSTALLMESSAGE_TERMINATE = 0x0D000000, TERMINATE = 0x0D000000,
        INSTALLMESSAGE_SHOWDIALOG = 0x0E000000, SHOWDIALOG = 0x0E000000,
        INSTALLMESSAGE_RMFILESINUSE = 0x19000000, RMFILESINUSE = 0x19000000,
        INSTALLMESSAGE_INSTALLSTART = 0x1A000000, INSTALLSTART = 0x1A000000,
        INSTALLMESSAGE_INSTALLEND = 0x1B000000, INSTALLEND = 0x1B000000,
    }

    public static class ConstantsCore
    {
        public const int ERROR_SUCCESS = 0;
        public const int IDOK = 1;
        public const int IDCANCEL = 2;
        public const int IDABORT = 3;
        public const int IDRETRY = 4;
        public const int IDIGNORE = 5;
    }

    [Flags]
    public enum InstallLogMode { }

    [Flags]
    public enum InstallLogAttributes { }

    public enum CostTree { SelfOnly = 0, Children = 1, Parents = 2 }

    public static class Installer
    {
        public delegate int UIHandlerDelegateRecord(IntPtr context, uint messageType, IntPtr hRecord);

        public const string INSTALLPROPERTY_LANGUAGE = "Language";

        static int internalUI = 5;

        public static InstallState QueryProductState(string product)
        {
            return (InstallState)Engine.ProductState(product);
        }

        public static InstallState QueryFeatureState(string product, string feature)
        {
            return (InstallState)Engine.FeatureState(product, feature);
        }

        /// <summary>Sets the internal UI level; returns the previous one.</summary>
        public static int SetInternalUI(int level, IntPtr window)
        {
            int old = internalUI;
            internalUI = level;
            return old;
        }

        public static int SetExternalUIRecord(UIHandlerDelegateRecord handler, int filter, IntPtr context, IntPtr previous)
        {
            Engine.SetHandler(handler, filter);
            return 0;
        }

        public static int ReinstallProduct(string product, int mode)
        {
            return Engine.Reinstall(product);
        }

        public static int EnumerateFeatures(string product, int index, StringBuilder feature, StringBuilder parent)
        {
            StoredProduct p = Store.Find(product);
            if (p == null)
                return Engine.ERROR_UNKNOWN_PRODUCT;
            List<string[]> features = p.Features;
            if (index < 0 || index >= features.Count)
                return 259; // ERROR_NO_MORE_ITEMS
            feature.Length = 0;
            feature.Append(features[index][0]);
            if (parent != null)
            {
                parent.Length = 0;
                parent.Append(features[index][1]);
            }
            return ConstantsCore.ERROR_SUCCESS;
        }

        public static string GetProductInfo(string product, string property, ref int status)
        {
            return Engine.ProductInfo(product, property, ref status);
        }

        public static int EnableLog(InstallLogMode mode, string path, InstallLogAttributes attributes)
        {
            string dir = Path.GetDirectoryName(path);
            if (!string.IsNullOrEmpty(dir) && !Directory.Exists(dir))
                return 3; // ERROR_PATH_NOT_FOUND
            if (((int)attributes & 1) == 0 && File.Exists(path))
                File.Delete(path);
            Engine.SetLog(path);
            return 0;
        }

        /// <summary>The version from the file's version resource; "" when it has none.</summary>
        public static string GetFileVersion(string path)
        {
            if (!File.Exists(path))
                return "";
            try
            {
                return FileVersionInfo.GetVersionInfo(path).FileVersion ?? "";
            }
            catch (Exception)
            {
                return "";
            }
        }

        [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential)]
        public struct DllVersionInfo
        {
            public int cbsize;
            public int MajorVersion;
            public int MinorVersion;
            public int BuildNumber;
            public int PlatformID;
        }

        /// <summary>This stand-in answers as installer version 5.0.</summary>
        public static int DllGetVersion(ref DllVersionInfo version)
        {
            version.MajorVersion = 5;
            version.MinorVersion = 0;
            return 0;
        }

        public enum MsiTransactionAttributes { None = 0 }

        public enum MsiTransactionState { Rollback = 0, Commit = 1 }

        static string transaction;

        /// <summary>Begins a named transaction; one at a time (1618 while another is open).</summary>
        public static uint MsiBeginTransactionW(string name, MsiTransactionAttributes attributes, ref uint handle, ref IntPtr changeEvent)
        {
            if (transaction != null)
                return 1618; // ERROR_INSTALL_ALREADY_RUNNING
            transaction = name;
            handle = 1;
            return 0;
        }

        public static uint MsiEndTransaction(MsiTransactionState state)
        {
            if (transaction == null)
                return 6; // ERROR_INVALID_HANDLE
            transaction = null;
            return 0;
        }
    }

    /// <summary>A record: fields 0..n; from a handle passed to the external UI handler, or from a view.</summary>
    public class Record : IDisposable
    {
        object[] fields;
        IntPtr handle;

        public Record(IntPtr hRecord)
        {
            handle = hRecord;
            fields = Engine.RecordFields(hRecord);
        }

        internal Record(object[] values)
        {
            fields = values;
        }

        public int FieldCount
        {
            get { return fields.Length - 1; }
        }

        public string GetString(int field)
        {
            return field < fields.Length && fields[field] != null ? Convert.ToString(fields[field]) : "";
        }

        public int GetInteger(int field)
        {
            int value;
            if (field < fields.Length && fields[field] is int)
                return (int)fields[field];
            return field < fields.Length && int.TryParse(Convert.ToString(fields[field]), out value) ? value : int.MinValue;
        }

        public int DataSize(int field)
        {
            if (field >= fields.Length || fields[field] == null)
                return 0;
            return fields[field] is int ? 4 : GetString(field).Length;
        }

        /// <summary>
        /// Fills the template in field 0 ([n] = field n); without a template, "1: v1 2: v2 ...".
        /// </summary>
        public string FormatRecord(Record record)
        {
            string template = record.GetString(0);
            if (template.Length == 0)
            {
                StringBuilder sb = new StringBuilder();
                for (int i = 1; i <= record.FieldCount; i++)
                    sb.Append(i).Append(": ").Append(record.GetString(i)).Append(' ');
                return sb.ToString().TrimEnd();
            }
            return Regex.Replace(template, @"\[(\d+)\]", m => record.GetString(int.Parse(m.Groups[1].Value)));
        }

        public void Dispose()
        {
            if (handle != IntPtr.Zero)
                Engine.CloseRecord(handle);
        }
    }

    public class View : IDisposable
    {
        PackageFile package;
        string query;
        List<string[]> rows;
        int next;

        internal View(PackageFile pkg, string sql)
        {
            package = pkg;
            query = sql;
        }

        public void Execute()
        {
            rows = package.Query(query);
            next = 0;
        }

        /// <summary>The next row, or null at the end.</summary>
        public Record Fetch()
        {
            if (rows == null || next >= rows.Count)
                return null;
            string[] row = rows[next++];
            object[] fields = new object[row.Length + 1];
            Array.Copy(row, 0, fields, 1, row.Length);
            return new Record(fields);
        }

        public void Dispose()
        {
            rows = null;
        }
    }

    public class Database : IDisposable
    {
        static readonly Dictionary<int, Database> open = new Dictionary<int, Database>();
        static int nextHandle = 1;
        internal PackageFile Package;
        int handle;

        internal Database(PackageFile pkg)
        {
            Package = pkg;
            lock (open)
            {
                handle = nextHandle++;
                open[handle] = this;
            }
        }

        internal static Database FromHandle(int h)
        {
            lock (open)
            {
                Database db;
                return open.TryGetValue(h, out db) ? db : null;
            }
        }

        public int Handle
        {
            get { return handle; }
        }

        public View OpenView(string sql)
        {
            return new View(Package, sql);
        }

        public void Dispose()
        {
            lock (open) open.Remove(handle);
        }
    }

    public class Package
    {
        string path;

        public Package(string pathToPackage)
        {
            path = pathToPackage;
        }

        /// <summary>Opens the package's tables; null (and handle 0) when it can't be read.</summary>
        public Database Open(out int handle)
        {
            handle = 0;
            if (!File.Exists(path))
                return null;
            Database db = new Database(new PackageFile(path));
            handle = db.Handle;
            return db;
        }

        public uint Install(string commandLine)
        {
            return (uint)Engine.Install(path, commandLine);
        }
    }

    /// <summary>A costing session on an open package: the disk cost of putting a feature in a state.</summary>
    public class Session
    {
        Database db;

        public Session(int databaseHandle)
        {
            db = Database.FromHandle(databaseHandle);
            if (db == null)
                throw new InstallerException(6, "Invalid database handle " + databaseHandle);
        }

        public Database ActiveDatabase
        {
            get { return db; }
        }

        public int DoAction(string action)
        {
            switch (action)
            {
                case "CostInitialize":
                case "FileCost":
                case "CostFinalize":
                case "InstallValidate":
                    return 0;
                default:
                    return 1603;
            }
        }

        /// <summary>Costs here are asked per feature and state, so the level only needs to be valid.</summary>
        public int SetInstallLevel(int level)
        {
            return level < 0 ? 87 : 0; // ERROR_INVALID_PARAMETER
        }

        public int SetFeatureState(string feature, InstallState state)
        {
            PackageTable ft = db.Package.Table("Feature");
            foreach (string[] row in ft.Rows)
                if (ft.Value(row, "Feature") == feature)
                    return 0;
            return Engine.ERROR_UNKNOWN_FEATURE;
        }

        /// <summary>
        /// The disk cost, in 512-byte units, of putting the feature (and its children) in the given
        /// state against its current one: positive when it adds files, negative when it frees them.
        /// </summary>
        public long FeatureCost(string feature, CostTree tree, InstallState state)
        {
            PackageTable ft = db.Package.Table("Feature");
            Dictionary<string, long> bytes = Engine.FeatureBytes(db.Package);
            string product = db.Package.Property("ProductCode");
            List<string> names = new List<string> { feature };
            for (int i = 0; tree == CostTree.Children && i < names.Count; i++)
                foreach (string[] row in ft.Rows)
                    if (ft.Value(row, "Feature_Parent") == names[i])
                        names.Add(ft.Value(row, "Feature"));
            long total = 0;
            foreach (string name in names)
            {
                bool installed = Engine.FeatureState(product, name) == (int)InstallState.Local;
                bool wanted = state == InstallState.Local || state == InstallState.Default;
                long size = bytes.ContainsKey(name) ? bytes[name] : 0;
                if (wanted && !installed)
                    total += size;
                else if (!wanted && installed)
                    total -= size;
            }
            return (total + (total >= 0 ? 511 : -511)) / 512;
        }
    }
}
