/*
 * Holds string constants naming this component and its version; the private constructor blocks
 * instances.
 */
namespace CymeTix
{
    internal sealed class ComponentVersioning
    {
        public const string ComponentVersion = @"0075"; 
        public const string ComponentMaintenanceVersion = @"0000"; 
        public const string ComponentName = "TimeRangePicker";

        private ComponentVersioning()
        {
        }
    }
}
