namespace CymeTix
{
    /// <summary>
    /// A class that contains this software's build-specific data.
    /// </summary>
     internal sealed class Versioning
    {
        public const string Company = "Contoso Controls, Ltd.";
        public const string Product = "";
        public const string Copyright = "(c) 2013 Contoso Controls, Ltd.";
        public const string Trademark = "Fabrikam and ArchestrA are trademarks of Contoso Controls, Ltd.";
        public const string Configuration = "Release";
        public const string BuildNumber = "4016";
        public const string BuildMaintenanceNumber = "0";

        /// <summary>
        /// The private constructor stops instances from being created; the class only carries
        /// constants.
        /// </summary>
        private Versioning()
        {
        }
    }
}

namespace CymeTix
{
    /// <summary>
    /// A class that contains the build-specific data for each component.
    /// </summary>
    public sealed class ComponentVersioning
    {
        /// <summary>
        /// These are const, so their values are compiled into any assembly that reads them; change
        /// them only together with a rebuild of those callers.
        /// </summary>
        public const string ComponentVersion = "0040";
        public const string ComponentMaintenanceVersion = "0000";
        public const string ComponentName = "ViewEngine";

        /// <summary>
        /// The private constructor prevents instantiation, so members are reached through the type
        /// name alone.
        /// </summary>
        private ComponentVersioning()
        {
        }
    }

}
