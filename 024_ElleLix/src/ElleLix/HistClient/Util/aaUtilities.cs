using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace ElleLix.HistClient.Util
{
   /// <summary>Helpers the client's windows share.</summary>
   public static class aaUtilities
   {
      /// <summary>The product's name, as message box captions show it.</summary>
      public static string GetNewProductName()
      {
         return CymeTix.Versioning.Product;
      }

      /// <summary>
      /// Hooks every NumericUpDown inside the control so that a number the user types counts at once,
      /// not only when the box loses the focus: Value follows the typed text while it is a number in range.
      /// </summary>
      public static void HookNumericUpDown(Control parent)
      {
         foreach (Control control in parent.Controls)
         {
            NumericUpDown numeric = control as NumericUpDown;
            if (numeric != null)
            {
               numeric.TextChanged += Numeric_TextChanged;
               numeric.Leave += Numeric_Leave;
            }
            else
               HookNumericUpDown(control);
         }
      }

      /// <summary>
      /// Leaving the box, a typed number out of range counts as the nearest limit: the box's own check, which
      /// Mono's NumericUpDown does not make.
      /// </summary>
      private static void Numeric_Leave(object sender, EventArgs e)
      {
         NumericUpDown numeric = (NumericUpDown)sender;
         decimal value;
         if (decimal.TryParse(numeric.Text, NumberStyles.Number, CultureInfo.CurrentCulture, out value))
            numeric.Value = Math.Max(numeric.Minimum, Math.Min(numeric.Maximum, value));
      }

      private static void Numeric_TextChanged(object sender, EventArgs e)
      {
         NumericUpDown numeric = (NumericUpDown)sender;
         decimal value;
         if (decimal.TryParse(numeric.Text, NumberStyles.Number, CultureInfo.CurrentCulture, out value)
            && value >= numeric.Minimum && value <= numeric.Maximum && value != numeric.Value)
            numeric.Value = value;
      }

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

   /// <summary>Message boxes shown from the client's windows.</summary>
   public static class aaSandBox
   {
      public static DialogResult MessageBox(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
      {
         return System.Windows.Forms.MessageBox.Show(owner, text, caption ?? string.Empty, buttons, icon);
      }
   }

   public static class aaThemeUtilities
   {
      /// <summary>Whether windows are drawn with the desktop's visual styles.</summary>
      public static bool ThemeEnabled
      {
         get { return Application.RenderWithVisualStyles; }
      }
   }

   /// <summary>A control a COM client hosts, released by that client before it is disposed.</summary>
   public interface ICOMDisposable
   {
      void COMDispose();
   }
}
