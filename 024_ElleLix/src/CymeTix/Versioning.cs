using System.Reflection;

namespace CymeTix
{
    internal sealed class Versioning
    {
        public const string Company = "Ixvoto Systems, Inc.";
        public const string Product = "Historian Client";
        public const string Copyright = "(c) 2014 Ixvoto Systems, Inc.";
        public const string Trademark = "Galleto and ArchestrA are trademarks of Ixvoto Systems, Inc.";
        public const string Configuration = "Release";

        /// <summary>
        /// Because these are const, compilers copy their values into each referencing assembly, so
        /// changing them takes effect there only after that assembly is rebuilt.
        /// </summary>
        public const string BuildNumber = "0933";
        public const string BuildMaintenanceNumber = "0";
        public const string AssemblyVersion = "5.0";

        private Versioning()
        {
        }
    }
}
