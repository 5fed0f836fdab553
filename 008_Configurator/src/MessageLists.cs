/*
 * Message list window that keeps the owning form for the detail views it opens.
 */
using System.Windows.Forms;

namespace Configurator
{
    public partial class MessageLists : Form
    {
        public MessageLists(Form cf)
        {
            InitializeComponent();
            ConfiguratorForm = cf;
        }
    }
}
