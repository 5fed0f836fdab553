using System.Windows.Forms;

namespace ArchestrA.HistClient.UI.CommonControls
{
    /// <summary>
    /// The trend's server list dialog (its add-server link). Its page, the server list configuration page, is not
    /// in the source: the dialog opens empty.
    /// </summary>
    public class ServerListConfig : Form
    {
    }
}
