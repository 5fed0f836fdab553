using System.Reflection;
using System.Runtime.CompilerServices;

[assembly: AssemblyTrademark("Galleto and ElleLix are trademarks of \nIxvoto Systems, Inc.")]
[assembly: AssemblyConfiguration("Release")]
[assembly: AssemblyDescription("HistorianClientDataTypes")]
[assembly: AssemblyCopyright(CymeTix.Versioning.Copyright)]
[assembly: AssemblyCompany(CymeTix.Versioning.Company)]
[assembly: AssemblyFileVersion(CymeTix.ComponentVersioning.ComponentVersion + "." + CymeTix.ComponentVersioning.ComponentMaintenanceVersion)]
[assembly: AssemblyVersion("5.0.0.0")]
[assembly: AssemblyProduct("Historian Client")]
[assembly: AssemblyTitle("DCMDataAccess")]

namespace CymeTix
{
    /// <summary>
    /// Only holds constants; the private constructor keeps it from being instantiated.
    /// </summary>
    internal sealed class Versioning
    {
        public const string Company = "Ixvoto Systems, Inc.";
        public const string Product = "Historian Client";
        public const string Copyright = "(c) 2014 Ixvoto Systems, Inc.";
        public const string Trademark = "Galleto and ElleLix are trademarks of Ixvoto Systems, Inc.";
        public const string Configuration = "Release";
        public const string BuildNumber = "0933";
        public const string BuildMaintenanceNumber = "0";
        public const string AssemblyVersion = "5.0";

        private Versioning()
        {
        }
    }

    /// <summary>
    /// Supplies the two parts of the file version: "0030" + "." + "0000" yields "0030.0000".
    /// </summary>
    internal sealed class ComponentVersioning
    {
        public const string ComponentVersion = "0030";
        public const string ComponentMaintenanceVersion = "0000";
        public const string ComponentName = "DCMDataAccess";

        private ComponentVersioning()
        {
        }
    }
}
