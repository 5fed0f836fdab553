/*
 * Provides the build and UI component identity strings as constants, grouped into two sealed
 * classes that cannot be instantiated.
 */
namespace CymeTix
{
	internal sealed class Versioning
	{
		public const string Company = "Contoso Ltd.";
		public const string Product = "Historian Client";
		public const string Copyright = "(c) 2014 Contoso Ltd.";
		public const string Trademark = "Contoso and Fabrikam are trademarks of Contoso Ltd.";
		public const string Configuration = @"Release";
		public const string BuildNumber = @"0933";
		public const string BuildMaintenanceNumber = @"0";
		public const string AssemblyVersion = @"5.0";
		Versioning()
		{}
	}
	internal sealed class ComponentVersioning
	{
		/// <summary>
		/// Stored as strings, so the leading zeros in these values are kept as written.
		/// </summary>
		public const string ComponentVersion = @"0124";
		public const string ComponentMaintenanceVersion = @"0000";
		public const string ComponentName = @"UI";
		/// <summary>
		/// Private, so the class serves only as a holder of constants.
		/// </summary>
		ComponentVersioning()
		{}
	}
}
