/*
 * Holds build and component identification as compile-time string constants in two classes that
 * cannot be instantiated.
 */
namespace CymeTix
{
	/// <summary>
	/// Summary description for Versioning.
	/// </summary>
	public sealed class Versioning
	{
		/// <summary>
		/// Const strings are copied into calling code at compile time, so changed values reach
		/// callers only after they are rebuilt.
		/// </summary>
		public const string Company                  = "Contoso Ltd."; 
		public const string Product 				 = "";     
		public const string Copyright				 = "(c) 2013 Contoso Ltd.";
		public const string Trademark				 = "Fabrikam and ArchestrA are trademarks of Contoso Ltd."; 
		public const string Configuration		     = "Release";
		public const string BuildNumber			     = "2001";
		public const string BuildMaintenanceNumber   = "0";

		/// <summary>
		/// A private constructor blocks instances; members are reached through the type name.
		/// </summary>
		private Versioning()
		{
		}
	}

	/// <summary>
	/// Summary description for ComponentVersioning.
	/// </summary>
	public sealed class ComponentVersioning
	{
		/// <summary>
		/// Versions are four-digit zero-padded strings, not numbers.
		/// </summary>
		public const string ComponentVersion		= "0041";
		public const string ComponentMaintenanceVersion  = "0000";
		public const string ComponentName		    = "DiscreteDevicePrimitive";

		private ComponentVersioning()
		{
		}
	}

}
