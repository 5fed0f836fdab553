/*
 * Two non-instantiable classes hold constant strings: one with product-wide company, legal,
 * configuration and version text, one with a single component's version and name.
 */
namespace CymeTix
{
    internal sealed class Versioning
    {
        public const string Company = "Ixvoto Systems, Inc.";
        public const string Product = "Historian Client";
        public const string Copyright = "(c) 2014 Ixvoto Systems, Inc.";
        public const string Trademark = "Galleto and ElleLix are trademarks of Ixvoto Systems, Inc.";
        public const string Configuration = "Release";
        /// <summary>
        /// These are strings rather than integers, so the leading zeros in values such as "0933"
        /// are kept.
        /// </summary>
        public const string BuildNumber = "0933";
        public const string BuildMaintenanceNumber = "0";
        public const string AssemblyVersion = "5.0";

        // Not instantiable
        Versioning(){}
    }

    /// <summary>
    /// Component version values are kept apart from the product-wide values above.
    /// </summary>
    internal sealed class ComponentVersioning
    {
        public const string ComponentVersion = "0139";
        public const string ComponentMaintenanceVersion = "0000";
        public const string ComponentName = "Database";

        // Not instantiable
        ComponentVersioning(){}
    }
}
