/*
 * Holds build and component identification strings as compile-time constants in two classes that
 * cannot be instantiated, so callers read them through the type name.
 */
using System.Reflection;
using System.Runtime.CompilerServices;

namespace CymeTix
{
    internal sealed class Versioning
    {
        public const string Company =               ("Ixvoto Systems, Inc.");
        public const string Product =               ("Historian Client");
        public const string Copyright =             ("(c) 2014 Ixvoto Systems, Inc.");
        public const string Trademark =             ("Galleto and ArchestrA are trademarks of Ixvoto Systems, Inc.");
        public const string Configuration =         ("Release");
        public const string BuildNumber =           ("0933");
        public const string BuildMaintenanceNumber = ("0");
        public const string AssemblyVersion =       ("5.0");
        /// <summary>
        /// The private constructor blocks instances, so the class serves purely as a container for
        /// its constants.
        /// </summary>
        private Versioning()
        {
        }
    }

    /// <summary>
    /// Component-level version values are kept apart from the product-wide ones above, each stored
    /// as a zero-padded string rather than a number.
    /// </summary>
    internal sealed class ComponentVersioning
    {
        public const string ComponentVersion    = ("0018");
        public const string ComponentMaintenanceVersion = ("0000");
        public const string ComponentName =     ("LGHDataProvider");
        private ComponentVersioning()
        {
        }
    }
}
