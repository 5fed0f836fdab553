namespace CymeTix
{
    /// <summary>
    /// Public consts are compiled into referencing assemblies; rebuild them after changing a value.
    /// </summary>
    public sealed class ComponentVersioning
    {
        public const string ComponentVersion = "0088";
        public const string ComponentMaintenanceVersion = "0000";
        public const string ComponentName = "ScriptLibrary";

        /// <summary>
        /// Prevents instantiation of the ComponentVersioning class.
        /// </summary>
        private ComponentVersioning() 
        {
        }
    }
}
