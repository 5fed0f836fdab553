/*
 * Holds compile-time strings with build and component version metadata, and each class has only a
 * private constructor, so it serves purely as a holder of constants. Because these are const
 * values, they are copied into every place that uses them, and any code reading them must be
 * rebuilt to pick up a change.
 */
namespace CymeTix
{
    internal sealed class Versioning
    {
        public const string Company = "MELNOVO Software, LLC";
        public const string Product = "";
        public const string Copyright = "© 1989-2024 MELNOVO Group Limited or its subsidiaries. All rights reserved.";
        public const string Trademark = "Refer to: https://www.melnovo.com/en/legal/trademarks";

        public const string Configuration = "Release";
        public const string BuildNumber = "4000";
        public const string BuildMaintenanceNumber = "3370";
        public const string BldRevision = "2";

        private Versioning()
        {
        }
    }

    internal sealed class ComponentVersioning
    {
        public const string ComponentVersion = "0050";
        public const string ComponentMaintenanceVersion = "0000";
        public const string ComponentName = "AlarmMgrInterface";

        private ComponentVersioning()
        {
        }
    }
}
