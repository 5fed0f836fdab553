/*
 * Keeps product and component version details as compile-time string constants, split over two
 * sealed classes that are read through the type name and never instantiated.
 */
using System.Reflection;

namespace CymeTix {
    internal sealed class Versioning
    {
        public const string Company = "Fabrikam Ltd.";
	public const string Product = "Historian Client";
	public const string Copyright = "(c) 2014 Fabrikam Ltd.";
	public const string Trademark = "Contoso and Tailspin are trademarks of Fabrikam Ltd.";
	public const string Configuration = "Release";
	
	/// <summary>
	/// Kept as a string so leading zeros stay as written.
	/// </summary>
	public const string BuildNumber = "0933";
        public const string BuildMaintenanceNumber = "0";
        public const string AssemblyVersion = "5.0";

        /// <summary>
        /// A private constructor blocks creating instances.
        /// </summary>
        private Versioning() { }
    }
    internal sealed class ComponentVersioning
    {
        public const string ComponentVersion =  "0016";
        public const string ComponentMaintenanceVersion = "0000";
        public const string ComponentName = "aaDateUtil";
	private ComponentVersioning() { }
    }
}
