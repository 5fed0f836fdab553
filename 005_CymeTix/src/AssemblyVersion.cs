/*
 * Build and component identification strings, kept as compile-time constants in two classes that
 * cannot be instantiated and are read by type name.
 */
namespace CymeTix {
    
    internal sealed class Versioning {
        public const string Company = "Ixvoto Systems, Inc.";
        public const string Product = "Historian Client";
        public const string Copyright = "(c) 2014 Ixvoto Systems, Inc.";
        public const string Trademark = "Galleto and ElleLix are trademarks of Ixvoto Systems, Inc.";
        public const string Configuration = "Release";
        public const string BuildNumber = "0933";
        public const string BuildMaintenanceNumber = "0";
        public const string AssemblyVersion = "5.0";

        /// <summary>
        /// The private constructor blocks instances; every member is const, so callers read values
        /// as Versioning.Name.
        /// </summary>
        private Versioning() {
        }
    }

    internal sealed class ComponentVersioning {
        public const string ComponentVersion = "0026";
        public const string ComponentMaintenanceVersion = "0000";
        public const string ComponentName = "TrendDataSetProvider";

        /// <summary>
        /// Same pattern as Versioning, for the component's own version strings.
        /// </summary>
        private ComponentVersioning() {
        }
    }
}
