// Stand-in for the QUAVIRA.MSI Windows Installer wrapper library: the members the setup parts call,
// working on the same plain store and package files as the WW.MSI stand-in.
using System;
using System.Collections.Generic;
using System.IO;
using WW.MSI;

namespace QUAVIRA.MSI
{
    public enum InstallState
    {
        INSTALLSTATE_UNKNOWN = -1, Unknown = -1,
        INSTALLSTATE_ABSENT = 2, Absent = 2,
        INSTALLSTATE_LOCAL = 3, Local = 3,
        INSTALLSTATE_SOURCE = 4, Source = 4,
        INSTALLSTATE_DEFAULT = 5, Default = 5,
    }

    public static class Installer
    {
        public const string INSTALLPROPERTY_VERSIONSTRING = "VersionString";
        public const string INSTALLPROPERTY_INSTALLEDPRODUCTNAME = "InstalledProductName";
        public const string INSTALLPROPERTY_INSTALLLOCATION = "InstallLocation";
        public const string INSTALLPROPERTY_LANGUAGE = "Language";

        public static InstallState QueryProductState(string product)
        {
            return (InstallState)Engine.ProductState(product);
        }

        public static string GetProductInfo(string product, string property, ref int status)
        {
            return Engine.ProductInfo(product, property, ref status);
        }

        /// <summary>The product code of installed product number 'index' with this upgrade code; null after the last.</summary>
        public static string EnumRelatedProducts(string upgradeCode, int index)
        {
            return Engine.RelatedProduct(upgradeCode, index);
        }

        /// <summary>The key path of an installed component whose feature is installed; null otherwise.</summary>
        public static string GetComponentPath(string product, string component)
        {
            StoredProduct p = Store.Find(product);
            if (p == null)
                return null;
            foreach (string c in p.GetAll("Component"))
            {
                string[] parts = c.Split(new char[] { ';' }, 3);
                if (parts.Length == 3 && string.Equals(parts[0], component, StringComparison.OrdinalIgnoreCase)
                    && Engine.FeatureState(product, parts[1]) == (int)InstallState.Local)
                    return parts[2];
            }
            return null;
        }

        /// <summary>Applies the command line's ADDLOCAL / REMOVE to an installed product; state Absent removes it.</summary>
        public static int ConfigureProduct(string product, int installLevel, InstallState state, string commandLine)
        {
            return Engine.Configure(product, state == InstallState.Absent ? "REMOVE=ALL" : commandLine);
        }
    }

    public class Record : IDisposable
    {
        WW.MSI.Record inner;

        internal Record(WW.MSI.Record r)
        {
            inner = r;
        }

        public string GetString(int field)
        {
            return inner.GetString(field);
        }

        public int GetInteger(int field)
        {
            return inner.GetInteger(field);
        }

        public void Dispose()
        {
            inner.Dispose();
        }
    }

    public class View : IDisposable
    {
        WW.MSI.View inner;

        internal View(WW.MSI.View v)
        {
            inner = v;
        }

        public void Execute()
        {
            inner.Execute();
        }

        public Record Fetch()
        {
            WW.MSI.Record r = inner.Fetch();
            return r == null ? null : new Record(r);
        }

        public void Dispose()
        {
            inner.Dispose();
        }
    }

    public class Database : IDisposable
    {
        public enum OpenMode { ReadOnly = 0 }

        WW.MSI.Database inner;

        public Database(string path, OpenMode mode)
        {
            if (!File.Exists(path))
                throw new FileNotFoundException("Package not found", path);
            inner = new WW.MSI.Database(new PackageFile(path));
        }

        public View OpenView(string sql)
        {
            return new View(inner.OpenView(sql));
        }

        public void Dispose()
        {
            inner.Dispose();
        }
    }
}
