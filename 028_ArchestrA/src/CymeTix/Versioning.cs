using System.Reflection;
using System.Runtime.CompilerServices;
using System.Security.Permissions;

namespace CymeTix
{
	/// <summary>
	/// Current build's versioning information.
	/// </summary>
    internal sealed class Versioning
    {
		#region Version Information Constants
			/// <summary>
			/// The build company string
			/// </summary>
			public const System.String Company				=	"Ixvoto Systems, Inc.";

			/// <summary>
			/// The build product name string
			/// </summary>
			public const System.String Product				=	"Historian Client";

			/// <summary>
			/// The build copyright string
			/// </summary>
			public const System.String Copyright				=	"(c) 2014 Ixvoto Systems, Inc.";

			/// <summary>
			/// The build trademark string
			/// </summary>
			public const System.String Trademark				=	"Galleto and ArchestrA are trademarks of Ixvoto Systems, Inc.";

			/// <summary>
			/// The build configuration string
			/// </summary>
			public const System.String Configuration			=	"Release";

			/// <summary>
			/// The current build number string
			/// </summary>
			public const System.String BuildNumber				=	"0933";

			/// <summary>
			/// The current build's maintenance number
			/// </summary>
			public const System.String BuildMaintenanceNumber	=	"0";

			/// <summary>
			/// The product version
			/// </summary>
			public const System.String AssemblyVersion          =   "5.0";
		#endregion


		#region Constructor
			/// <summary>
			/// Initializes a new instance of the <see cref="Versioning"/> class.
			/// </summary>
			Versioning() {}
		#endregion

    }

    /// <summary>
	/// This class contains specific versioning information of the component.
    /// </summary>
    internal sealed class ComponentVersioning
    {
		#region Version Information Constants
			/// <summary>
			/// The current component's version number
			/// </summary>
			public const System.String ComponentVersion			= "0015";
			/// <summary>
			/// The current component's maintenance version number
			/// </summary>
			public const System.String ComponentMaintenanceVersion	= "0000";
			/// <summary>
			/// This component's name
			/// </summary>
			public const System.String ComponentName				= "SQLDataProvider";
		#endregion


		#region Constructor
			/// <summary>
			/// Initializes a new instance of the <see cref="ComponentVersioning"/> class.
			/// </summary>
			ComponentVersioning() {}
		#endregion

   }

}
