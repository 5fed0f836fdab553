using System;
using System.Text;

namespace ElleLix.HistClient.Database
{
   /// <summary>
   /// What a tag list is narrowed to (name, description, tag type, exact or partial match) and how
   /// it is sorted; gives the SQL WHERE and ORDER BY text for the Tag table.
   /// </summary>
   public class aaFilter
   {
      public string Name = string.Empty;
      public string Description = string.Empty;
      public aaFilterTagType TagType = aaFilterTagType.All;
      public bool ExactMatch;
      public aaSortDirection Direction = aaSortDirection.Unsorted;
      public bool UseHierarchicalName;
      /// <summary>Summary tags only: 1 analog summary, 2 state summary, 0 both, negative none.</summary>
      public int SummaryTagType = -1;

      /// <summary>Empty, or "WHERE …" ending with a space.</summary>
      public string WhereClause
      {
         get { return Where(null); }
      }

      /// <summary>Sorted lists continue after a reference tag: only tags that follow it.</summary>
      public string WhereClauseFromReference(aaTag referenceTag)
      {
         return Where(referenceTag);
      }

      public string OrderByClause
      {
         get
         {
            if (Direction == aaSortDirection.Unsorted)
               return string.Empty;
            return " ORDER BY Tag.TagName" + (Direction == aaSortDirection.Descending ? " DESC " : " ASC ");
         }
      }

      public string IOAddressJoins
      {
         get { return aaTag.IOAddressJoins; }
      }

      public string IOAddressComputation
      {
         get { return string.Empty; }
      }

      public string HierarchicalNameJoin
      {
         get { return UseHierarchicalName ? aaTag.HierachicalNameJoins : string.Empty; }
      }

      private string Where(aaTag referenceTag)
      {
         StringBuilder where = new StringBuilder();
         if (!string.IsNullOrEmpty(Name))
            Add(where, (UseHierarchicalName ? aaTag.HierachicalNameComputation : "Tag.TagName") + Match(Name));
         if (!string.IsNullOrEmpty(Description))
            Add(where, "Tag.Description" + Match(Description));
         if (TagType != aaFilterTagType.All && TagType != aaFilterTagType.Summary)
            Add(where, "Tag.TagType = " + (int)TagType);
         if (referenceTag != null)
            Add(where, "Tag.TagName " + (Direction == aaSortDirection.Descending ? "<" : ">") + " " + aaSqlTools.SingleQuote(referenceTag.Name));
         return where.Length == 0 ? string.Empty : "WHERE " + where.ToString() + " ";
      }

      private string Match(string text)
      {
         return ExactMatch ? " = " + aaSqlTools.SingleQuote(text) : " LIKE " + aaSqlTools.SingleQuote("%" + text + "%");
      }

      private static void Add(StringBuilder where, string condition)
      {
         if (where.Length > 0)
            where.Append(" AND ");
         where.Append(condition);
      }
   }
}
