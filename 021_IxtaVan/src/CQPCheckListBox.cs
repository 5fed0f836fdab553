using System;
using System.Windows.Forms;

namespace IxtaVan
{
    /// <summary>
    /// The list box of the quick-pick and language pages (drawn by its owner).
    /// </summary>
    public class CQPCheckListBox : ListBox
    {
    }
}
