/*
 * Orders ListView rows by one column. Column 4 compares the MessageObject in each row's Tag by
 * Time, formatted as a fixed-width 24-hour stamp so that string order matches time order. Other
 * columns compare sub-item text.
 */
using System;
using System.Collections;
using System.Windows.Forms;

namespace Configurator
{

    class ListViewItemComparer : IComparer
    {
       private const  int COLUMN_DATETIME = 4;
        private int col;
        public ListViewItemComparer()
        {
            col = 0;
        }
        public ListViewItemComparer(int column)
        {
            col = column;
        }
        public int Compare(object x, object y)
        {
            if (col == COLUMN_DATETIME)
            {
                // Requires every row's Tag to hold a MessageObject, or the cast throws.
                MessageObject msgXObj = (MessageObject)(((ListViewItem)x).Tag);
                MessageObject msgYObj = (MessageObject)(((ListViewItem)y).Tag);
                return String.Compare(msgXObj.Time.ToString("yyyyMMddHHmmss"), msgYObj.Time.ToString("yyyyMMddHHmmss"));
            }
            else
            {
                return String.Compare(((ListViewItem)x).SubItems[col].Text, ((ListViewItem)y).SubItems[col].Text);
            }
        }
    }
}
