namespace CymeTix
{

    /// <summary>
    /// Defines versioning properties for the component.
    /// </summary>
    public sealed class ComponentVersioning
    {
        /// <summary>
        /// Provides version 
        /// </summary>
        public const string ComponentVersion = "0046";

        /// <summary>
        /// Provides maintenance version
        /// </summary>
        public const string ComponentMaintenanceVersion = "0000";

        /// <summary>
        /// Component name
        /// </summary>
        public const string ComponentName = "RedundantDIObjectEditor";

        /// <summary>
        /// Constructor to prevent external construction
        /// </summary>
        private ComponentVersioning()
        {
        }
    }
}
