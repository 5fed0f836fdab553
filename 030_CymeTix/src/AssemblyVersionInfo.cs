#region Using directives

using System;


#endregion

namespace CymeTix
{
    /// <summary>
    /// This class contains version info - do not attempt to alter.
    /// </summary>
	public sealed class Versioning
    {
        /// <summary>
        /// Company name
        /// </summary>
        public const String     Company                 = "Ixvoto Systems, Inc.";
        /// <summary>
        /// Product name
        /// </summary>
        public const String     Product                 = "";
        /// <summary>
        /// Copyright info
        /// </summary>
        public const String     Copyright               = "(c) 2013 Ixvoto Systems, Inc.";
        /// <summary>
        /// Trademark info
        /// </summary>
        public const String     Trademark               = "Galleto and ArchestrA are trademarks of Ixvoto Systems, Inc.";

        /// <summary>
        /// Build configuration
        /// </summary>
        public const String     Configuration           = "Release";

        /// <summary>
        /// Build number
        /// </summary>
        public const String     BuildNumber             = "2001";
        /// <summary>
        /// Maintenance number
        /// </summary>
        public const String     BuildMaintenanceNumber  = "0";

        /// <summary>
        /// The private constructor keeps this class from being created, so it serves only as a
        /// holder for constants. Because these are const fields, the compiler copies their values
        /// into every assembly that reads them, so a changed value reaches those callers only after
        /// they are rebuilt.
        /// </summary>
        private Versioning()
        {
        }
    }    
}

/// <summary>
/// General namespace with version info embedded
/// </summary>
namespace CymeTix
{
    /// <summary>
    /// This class contains component version info as configured.
    /// </summary>
    public sealed class ComponentVersioning
    {
        /// <summary>
        /// Component version
        /// </summary>
        public const String     ComponentVersion            = "0052";
        /// <summary>
        /// Component maintenance version
        /// </summary>
        public const String     ComponentMaintenanceVersion = "0000";
        /// <summary>
        /// Component name
        /// </summary>
        public const String     ComponentName               = "SwitchPrimitive";

        /// <summary>
        /// The private constructor keeps this class from being created. Its const values are copied
        /// into calling assemblies at compile time, so callers must be rebuilt to see a new
        /// component version or name.
        /// </summary>
        private ComponentVersioning()
        {
        }
    }
}
