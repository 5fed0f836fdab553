using System;
using System.Windows.Forms;

namespace ElleLix.HistClient.Util.UI
{
   public delegate void QueryItemTextHandler(int item, int subItem, out string text);
   public delegate void QueryItemImageHandler(int item, int subItem, out int imageIndex);
   public delegate void QueryCacheHintHandler(int fromItem, int toItem);
   public delegate void QueryFindItemDelegate(int startIndex, string text, ref int foundIndex);
   public delegate void QueryDragItemsHandler(int[] items, out object data);

   /// <summary>
   /// A list view whose rows the owner holds (a virtual list): it asks for the text and image of each row it
   /// shows, tells the owner which rows to cache, asks it to find a row by leading text and for the data of the
   /// rows the user drags. The number of rows is VirtualListSize.
   /// </summary>
   public class aaOwnerDataListView : ListView
   {
      public event QueryItemTextHandler QueryItemText;
      public event QueryItemImageHandler QueryItemImage;
      public event QueryCacheHintHandler QueryCacheHint;
      public event QueryFindItemDelegate QueryFindItem;
      public event QueryDragItemsHandler QueryDragItems;

      public aaOwnerDataListView()
      {
         VirtualMode = true;
         View = View.Details;
         FullRowSelect = true;
         HideSelection = false;
      }

      protected override void OnRetrieveVirtualItem(RetrieveVirtualItemEventArgs e)
      {
         string text = string.Empty;
         int image = -1;
         if (QueryItemText != null)
            QueryItemText(e.ItemIndex, 0, out text);
         if (QueryItemImage != null)
            QueryItemImage(e.ItemIndex, 0, out image);
         ListViewItem item = new ListViewItem(text ?? string.Empty, image);
         for (int column = 1; column < Columns.Count; column++)
         {
            string sub = string.Empty;
            if (QueryItemText != null)
               QueryItemText(e.ItemIndex, column, out sub);
            item.SubItems.Add(sub ?? string.Empty);
         }
         e.Item = item;
         base.OnRetrieveVirtualItem(e);
      }

      protected override void OnCacheVirtualItems(CacheVirtualItemsEventArgs e)
      {
         if (QueryCacheHint != null)
            QueryCacheHint(e.StartIndex, e.EndIndex);
         base.OnCacheVirtualItems(e);
      }

      protected override void OnSearchForVirtualItem(SearchForVirtualItemEventArgs e)
      {
         int found = -1;
         if (QueryFindItem != null)
            QueryFindItem(e.StartIndex, e.Text, ref found);
         if (found >= 0)
            e.Index = found;
         base.OnSearchForVirtualItem(e);
      }

      /// <summary>The owner gives the data of the selected rows; they are dragged as a copy.</summary>
      protected override void OnItemDrag(ItemDragEventArgs e)
      {
         base.OnItemDrag(e);
         object data = null;
         if (QueryDragItems != null && SelectedIndices.Count > 0)
         {
            int[] items = new int[SelectedIndices.Count];
            SelectedIndices.CopyTo(items, 0);
            QueryDragItems(items, out data);
         }
         if (data != null)
            DoDragDrop(data, DragDropEffects.Copy);
      }
   }
}
