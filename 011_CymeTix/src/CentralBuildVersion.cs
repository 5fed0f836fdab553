namespace CymeTix
{
    /// <summary>
    /// Shared build metadata, held as const strings, which C# copies into any assembly that reads
    /// them at compile time, so callers must be rebuilt to see changed values; the private
    /// constructor blocks instances.
    /// </summary>
    public sealed class Versioning
    {
        public const string Company = "Northwind Automation Co.";
        public const string Product = "";
        public const string Copyright = "(c) 2013 Northwind Automation Co.";
        public const string Trademark = "Wonderware and ArchestrA are trademarks of Northwind Automation Co.";
        public const string Configuration = "Release";
        public const string BuildNumber = "2001";
        public const string BuildMaintenanceNumber = "0";

        private Versioning()
        {
        }
    }
    /// <summary>
    /// Component identity constants, kept apart from the shared build values above and likewise not
    /// instantiable.
    /// </summary>
    public sealed class ComponentVersioning
    {
        /// <summary>
        /// Kept as strings, so leading zeros stay exactly as written.
        /// </summary>
        public const string ComponentVersion = "0050";
        public const string ComponentMaintenanceVersion = "0000";
        public const string ComponentName = "FieldReferencePrimitive";

        private ComponentVersioning()
        {
        }
    }
}
