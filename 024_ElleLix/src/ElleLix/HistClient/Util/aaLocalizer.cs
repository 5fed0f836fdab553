using System;
using System.Collections;
using System.Globalization;
using System.Reflection;
using System.Resources;
using System.Runtime.CompilerServices;

namespace ElleLix.HistClient.Util
{
   /// <summary>
   /// The user texts of one string table (a .resources base name), looked up in the assembly that
   /// holds it; a missing key gives the key itself.
   /// </summary>
   public class aaLocalizer
   {
      private static readonly Hashtable s_localizers = new Hashtable();
      private readonly ResourceManager m_resources;

      private aaLocalizer(ResourceManager resources)
      {
         m_resources = resources;
      }

      /// <summary>The table of that base name in the calling assembly.</summary>
      [MethodImpl(MethodImplOptions.NoInlining)]
      public static aaLocalizer GetLocalizer(string baseName)
      {
         Assembly caller = Assembly.GetCallingAssembly();
         lock (s_localizers)
         {
            aaLocalizer localizer = (aaLocalizer)s_localizers[baseName];
            if (localizer == null)
            {
               localizer = new aaLocalizer(new ResourceManager(baseName, caller));
               s_localizers[baseName] = localizer;
            }
            return localizer;
         }
      }

      public string GetString(string key)
      {
         string text = null;
         try
         {
            text = m_resources.GetString(key, CultureInfo.CurrentUICulture);
         }
         catch (MissingManifestResourceException)
         {
         }
         return text ?? key;
      }

      public string Format(string key, params object[] args)
      {
         return string.Format(CultureInfo.CurrentCulture, GetString(key), args);
      }
   }
}
