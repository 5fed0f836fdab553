using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace ElleLix.HistClient.Util.UI
{
   /// <summary>
   /// Shows and hides the pages of a tab control by a bit mask (bit n for the n-th page given at the start),
   /// keeping their order; a tab control has no hidden pages of its own.
   /// </summary>
   public class aaTabControlExtender : Component
   {
      private TabControl m_tabControl;
      private readonly List<TabPage> m_pages = new List<TabPage>();

      public aaTabControlExtender(IContainer container)
      {
         container.Add(this);
      }

      public TabControl TabControl
      {
         get { return m_tabControl; }
         set
         {
            m_tabControl = value;
            m_pages.Clear();
            foreach (TabPage page in value.TabPages)
               m_pages.Add(page);
         }
      }

      public void SetVisiblePages(int mask)
      {
         for (int i = 0; i < m_pages.Count; i++)
         {
            bool visible = (mask & (1 << i)) != 0;
            bool shown = m_tabControl.TabPages.Contains(m_pages[i]);
            if (visible && !shown)
            {
               int at = 0;
               for (int j = 0; j < i; j++)
                  if (m_tabControl.TabPages.Contains(m_pages[j]))
                     at++;
               m_tabControl.TabPages.Insert(at, m_pages[i]);
            }
            else if (!visible && shown)
               m_tabControl.TabPages.Remove(m_pages[i]);
         }
      }
   }
}
