 /*
  * Exposes the component's name and version numbers as string constants on a class that cannot be
  * instantiated.
  */
 using System;

namespace CymeTix
{
	/// <summary>
	/// Version description for aaDDESuiteLinkClient
	/// </summary>
	public sealed class ComponentVersioning
	{
		//constants
		public const string ComponentVersion = "0030";   
		/// <summary>
		/// Const strings are compiled into calling assemblies, so changing these values requires
		/// rebuilding those callers.
		/// </summary>
		public const string ComponentMaintenanceVersion = "0000";
		public const string ComponentName = "DDESuiteLinkClientEditor";
        private ComponentVersioning() { }
    }
}
