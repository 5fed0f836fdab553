using System.Windows.Forms;

namespace ElleLix.HistClient.Util
{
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
