/*
 * Supplies build and component identification as compile-time string constants in two classes that
 * cannot be instantiated, with warning 1591 for missing XML comments switched off until the
 * closing restore.
 */
#pragma warning disable 1591

namespace CymeTix {
   
   internal sealed class Versioning {

      public const System.String Company = "Northwind Controls Corp.";
      public const System.String Product = "Historian Client";
      public const System.String Copyright = "(c) 2014 Northwind Controls Corp.";
      public const System.String Trademark = "Northwind and ArchestrA are trademarks of Northwind Controls Corp.";
      public const System.String Configuration = "Release";

      /// <summary>
      /// Kept as strings so leading zeros survive, such as "0933".
      /// </summary>
      public const System.String BuildNumber = "0933";  
      public const System.String BuildMaintenanceNumber = "0";  
      public const System.String AssemblyVersion = "5.0";  
      /// <summary>
      /// The private constructor leaves the constants reachable only through the class name.
      /// </summary>
      private Versioning() { }
   }

   internal sealed class ComponentVersioning {
      public const System.String ComponentVersion = "0073";  
      public const System.String ComponentMaintenanceVersion = "0000";  
      public const System.String ComponentName = "CommonTypes";   
      private ComponentVersioning() { }
   }

}
#pragma warning restore 1591
