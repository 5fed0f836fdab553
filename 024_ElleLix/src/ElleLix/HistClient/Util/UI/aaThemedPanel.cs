using System.Windows.Forms;

namespace ElleLix.HistClient.Util.UI
{
   /// <summary>A caption panel of the client's windows, drawn in the colours its owner takes from the theme.</summary>
   public class aaThemedPanel : Panel
   {
   }
}
