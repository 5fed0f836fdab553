using System.Runtime.InteropServices;
using System.Text;

namespace ElleLix.HistClient.Database
{
   internal static class NativeMethods
   {
      /// <summary>Reads a value of the user's profile (win.ini); under Mono the kernel32 stand-in of stubs/native.</summary>
      [DllImport("kernel32")]
      internal static extern uint GetProfileString(string appName, string keyName, string defaultValue, StringBuilder returnedString, uint size);
   }
}
