namespace CymeTix
{
    /// <summary>
    /// Constant version strings for this component; constructor is private, so the class is never
    /// instantiated.
    /// </summary>
    internal sealed class ComponentVersioning
    {
        /// <summary>
        /// The component version number
        /// </summary>
        public const System.String ComponentVersion = "0097";

        /// <summary>
        /// The component maintenance version number
        /// </summary>
        public const System.String ComponentMaintenanceVersion = "0000";

        /// <summary>
        /// The component name 
        /// </summary>
        public const System.String ComponentName = "Configurator";

        ///<summary>
        ///Private constructor to prevent instantiation.
        ///</summary>
        private ComponentVersioning() { }
    }
}
