/*
 * Keeps string constants for product and component version details in two classes that are never
 * instantiated, with compiler warning 1591 turned off for the file.
 */
#pragma warning disable 1591

namespace CymeTix {
    internal sealed class Versioning {
        
        public const string Company = "Northwind Industries Ltd.";
        
        public const string Product = "Historian Client";
        
        public const string Copyright = "(c) 2014 Northwind Industries Ltd.";
        
        public const string Trademark = "Fabrikam and ArchestrA are trademarks of Northwind Industries Ltd.";
        
        public const string Configuration = "Release";
        
        /// <summary>
        /// Kept as a string so the leading zeros survive, which a numeric constant would drop.
        /// </summary>
        public const string BuildNumber = "0933";
        
        public const string BuildMaintenanceNumber = "0";
        
        public const string AssemblyVersion = "5.0";
        
        /// <summary>
        /// The private constructor stops instances being made, so members are read through the
        /// class name; const values are copied into calling code when it compiles.
        /// </summary>
        private Versioning() {
        }
    }

    internal sealed class ComponentVersioning {
        
        /// <summary>
        /// Both component values are four-digit zero-padded strings.
        /// </summary>
        public const string ComponentVersion = "0087";
        
        public const string ComponentMaintenanceVersion = "0000";
        
        public const string ComponentName = "TagPicker";
        
        private ComponentVersioning() {
        }
    }
}
