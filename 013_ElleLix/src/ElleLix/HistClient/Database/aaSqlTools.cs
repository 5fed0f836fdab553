using System;
using System.Collections;
using System.Globalization;
using System.Text;

namespace ElleLix.HistClient.Database
{
   /// <summary>Pieces of T-SQL text: quoted literals, dates, tag name lists, annotation queries.</summary>
   public static class aaSqlTools
   {
      /// <summary>A string literal: single quotes doubled, enclosed in single quotes.</summary>
      public static string SingleQuote(string text)
      {
         return "'" + (text ?? string.Empty).Replace("'", "''") + "'";
      }

      public static string DateTimeToString(DateTime time)
      {
         return time.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture);
      }

      /// <summary>A column giving a server-local date column in UTC, the offset (minutes) subtracted.</summary>
      public static string UtcDateTimeColumn(int offset, string columnName, string sourceColumn)
      {
         return columnName + "=DATEADD(mi, " + (-offset).ToString(CultureInfo.InvariantCulture) + ", " + sourceColumn + ")";
      }

      /// <summary>Quoted tag names separated by commas, for an IN list.</summary>
      public static string ListTagNames(ICollection tags)
      {
         StringBuilder names = new StringBuilder();
         foreach (object tag in tags)
         {
            if (names.Length > 0)
               names.Append(", ");
            names.Append(SingleQuote(tag is aaTag ? ((aaTag)tag).Name : tag.ToString()));
         }
         return names.ToString();
      }

      public static string GetAnnotationsQueryString(IServerBase server, IEnumerable tags, IEnumerable ignoredTags,
         DateTime startTime, DateTime endTime, bool bPublic, bool bAllUsers, int version)
      {
         StringBuilder sql = new StringBuilder("SELECT a.AnnotationKey, a.TagName, a.UserKey, a.DateTime, a.Content, a.Value ");
         sql.Append("FROM Annotation a WHERE a.DateTime >= ").Append(SingleQuote(DateTimeToString(startTime)))
            .Append(" AND a.DateTime <= ").Append(SingleQuote(DateTimeToString(endTime)));
         string names = List(tags);
         if (names.Length > 0)
            sql.Append(" AND a.TagName IN (").Append(names).Append(")");
         string ignored = List(ignoredTags);
         if (ignored.Length > 0)
            sql.Append(" AND a.TagName NOT IN (").Append(ignored).Append(")");
         if (!bAllUsers)
            sql.Append(bPublic ? " AND a.UserKey IS NULL" : " AND a.UserKey = USER_ID()");
         sql.Append(" ORDER BY a.DateTime");
         return sql.ToString();
      }

      private static string List(IEnumerable tags)
      {
         ArrayList list = new ArrayList();
         if (tags != null)
            foreach (object tag in tags)
               list.Add(tag);
         return ListTagNames(list);
      }
   }

   public static class aaQueryBuilder
   {
      public static string SingleQuote(string text)
      {
         return aaSqlTools.SingleQuote(text);
      }

      /// <summary>The text with its single quotes doubled, not enclosed.</summary>
      public static string PlainSingleQuote(string text)
      {
         return (text ?? string.Empty).Replace("'", "''");
      }
   }
}
