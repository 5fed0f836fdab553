/*
 * Compile-time string constants naming a component and giving its version and maintenance version.
 */
namespace CymeTix
{
    internal sealed class ComponentVersioning
    {
        public const string ComponentVersion = "0084";
        public const string ComponentMaintenanceVersion = "0000";
        public const string ComponentName = "Util";

        /// <summary>
        /// A private constructor keeps the class from being instantiated, so only its constants are
        /// used.
        /// </summary>
        private ComponentVersioning()
        {
        }
    }
}
