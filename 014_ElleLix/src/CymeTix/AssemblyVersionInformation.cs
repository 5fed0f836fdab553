/*
 * Exposes build and component identity as compile-time string constants in two sealed classes,
 * read by class name.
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
		/// <summary>
		/// The private constructor prevents instances; const values are embedded into callers at
		/// compile time, so changing one needs those callers rebuilt.
		/// </summary>
		Versioning()
		{}
	}
	internal sealed class ComponentVersioning
	{
		public const string ComponentVersion = @"0124";
		public const string ComponentMaintenanceVersion = @"0000";
		public const string ComponentName = @"UI";
		ComponentVersioning()
		{}
	}
}
