using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace ElleLix.HistClient.Util
{
   public static partial class aaUtilities
   {
      /// <summary>
      /// The images of a strip bitmap embedded in the calling assembly, square (the bitmap's height), with the
      /// colour of the bottom-left pixel transparent. The second name is the strip for high colour displays.
      /// </summary>
      [MethodImpl(MethodImplOptions.NoInlining)]
      public static ImageList GetImageList(string resourceName, string highColorResourceName)
      {
         Assembly caller = Assembly.GetCallingAssembly();
         ImageList list = new ImageList();
         list.ColorDepth = ColorDepth.Depth24Bit;
         using (Stream stream = caller.GetManifestResourceStream(highColorResourceName ?? resourceName))
         {
            if (stream == null)
               return list;
            Bitmap strip = new Bitmap(stream);
            list.ImageSize = new Size(strip.Height, strip.Height);
            list.TransparentColor = strip.GetPixel(0, strip.Height - 1);
            list.Images.AddStrip(strip);
         }
         return list;
      }
   }

   /// <summary>Where a client's dialogs open.</summary>
   public static class WindowsFunction
   {
      /// <summary>
      /// 1 with a start position saved for the dialogs, else 0 and the dialog keeps its own. Nothing in this
      /// source saves one: the answer is 0.
      /// </summary>
      public static int GetFormStartPosition(out int x, out int y)
      {
         x = y = 0;
         return 0;
      }
   }

   /// <summary>
   /// Patch of the Windows message pump for controls hosted in another program's window (paint and
   /// message pump messages). Mono's WinForms runs its own message loop: nothing is patched here.
   /// </summary>
   public static class aaHistClientMessagePumpPatcher
   {
      public static void EnableMessagePumpPatch(Control control)
      {
      }
   }
}
