/*
 * Holds compile-time string constants describing the assembly and one component, grouped in two
 * holder classes that are never instantiated.
 */
namespace CymeTix
{
    internal sealed class Versioning
    {
        public const string Company = @"Northwind Labs";
        public const string Product = @"Historian Client";
        public const string Copyright = @"(c) 2014 Northwind Labs";
        public const string Trademark = @"Wonderware and ArchestrA are trademarks of Northwind Labs";
        public const string Configuration = @"Release";
        public const string BuildNumber = @"0933";
        public const string BuildMaintenanceNumber = @"0";
        public const string AssemblyVersion = @"5.0";

        /// <summary>
        /// A private constructor blocks instances, so the const members are read only through the
        /// type name and their values are inlined where used.
        /// </summary>
        private Versioning() { }
    }

    internal sealed class ComponentVersioning
    {
        /// <summary>
        /// These are stored as strings, so leading zeros such as in "0028" are kept, which a
        /// numeric constant would drop.
        /// </summary>
        public const string ComponentVersion = @"0028";
        public const string ComponentMaintenanceVersion = @"0000";
        public const string ComponentName = @"AnnotateWindow";

        private ComponentVersioning() { }
    }
}
