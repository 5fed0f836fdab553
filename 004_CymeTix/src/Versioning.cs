/*
 * Holds product, legal-notice, build-configuration and version strings as compile-time constants,
 * and the private constructor blocks instances.
 */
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
        /// The build numbers are strings, so leading zeros are kept exactly as written.
        /// </summary>
        public const string BuildNumber = "0933";
        public const string BuildMaintenanceNumber = "0";
        public const string AssemblyVersion = "5.0";

        private Versioning()
        {
        }
    }
}
