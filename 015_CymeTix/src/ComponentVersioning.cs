/*
 * Exposes the component's version, maintenance version and name as compile-time string constants.
 */
namespace CymeTix
{
    //
    // Component Versioning Class.
    //
    public sealed class ComponentVersioning
    {
        public const string ComponentVersion            = "0018";
        public const string ComponentMaintenanceVersion = "0000";
        public const string ComponentName               = "InTouchProxyEditor";
        /// <summary>
        /// A private constructor blocks creating instances, so the class only holds constants.
        /// </summary>
        private ComponentVersioning(){} 
    }
}
