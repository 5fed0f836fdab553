using System;
using System.Reflection;

namespace ElleLix.HistClient.Database
{
   /// <summary>
   /// Creates server objects by type name, so that parts need no reference to the assembly that
   /// holds the class: the HTTP server (aaHttpServer) or the SQL server (aaServer) of the Database
   /// component, or any class with a constructor taking the server name.
   /// </summary>
   public static class aaServerFactory
   {
      const string DatabaseAssembly = "CymeTix.012";

      public static object Create(string serverName, bool useHttp)
      {
         return Create(new AssemblyName(DatabaseAssembly),
            useHttp ? "ElleLix.HistClient.Database.aaHttpServer" : "ElleLix.HistClient.Database.aaServer", serverName);
      }

      public static object Create(AssemblyName assemblyName, string typeName, string serverName)
      {
         Type type = Assembly.Load(assemblyName).GetType(typeName, true);
         return Activator.CreateInstance(type, new object[] { serverName });
      }
   }

   /// <summary>COM registration of a class; registry writes for COM clients have no effect under Mono.</summary>
   public static class aaCOMInterop
   {
      public static void ComRegister(Type type, bool control)
      {
         Diagnostics.Logger.LogInfo("COM register " + type.FullName + (control ? " (control)" : string.Empty));
      }

      public static void ComUnregister(Type type)
      {
         Diagnostics.Logger.LogInfo("COM unregister " + type.FullName);
      }
   }
}
