using System;
using System.Globalization;
using System.Windows.Forms;

namespace ElleLix.HistClient.Util
{
   /// <summary>Helpers the client's windows share.</summary>
   public static partial class aaUtilities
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
