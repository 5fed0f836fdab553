using System;
using System.Collections;
using System.Data;
using System.Globalization;
using System.Text;

namespace ElleLix.HistClient.Database
{
   /// <summary>
   /// How process data is retrieved (mode, resolution or cycle count, deadbands, row limit, history
   /// version, moving averages); gives the history query for SQL servers and computes moving averages.
   /// </summary>
   public class aaRetrievalOptions
   {
      public aaRetrievalMode RetrievalMode = aaRetrievalMode.Cyclic;
      /// <summary>Milliseconds between rows; 0 uses CycleCount.</summary>
      public double Resolution;
      public int CycleCount = 100;
      public int TimeDeadband;
      public double ValueDeadband;
      public int RowLimit;
      /// <summary>"Latest" or "Original" values.</summary>
      public string HistoryVersion = "Latest";
      /// <summary>Number of values each moving average takes; 0 for none.</summary>
      public int MovingAverageValues;

      private DateTime m_startTime;
      private DateTime m_movingAvgStartTime;

      /// <summary>Start of the query that also fetches the values the first moving average needs.</summary>
      public DateTime MovingAvgStartTime
      {
         get { return m_movingAvgStartTime; }
      }

      /// <summary>Rows asked for when moving averages are computed: the cycle count and the values before it.</summary>
      public int MovingAvgRowCount
      {
         get { return CycleCount + MovingAverageValues; }
      }

      /// <summary>
      /// The history query for the tags and time range; movingAvgTags receives the names of the tags
      /// whose values are averaged afterwards (all, when moving averages are asked for; rows with no
      /// number are left as they are).
      /// </summary>
      public string GetProcessDataQueryString(IServerBase server, ArrayList tags, DateTime startTime, DateTime endTime, out ArrayList movingAvgTags)
      {
         movingAvgTags = new ArrayList();
         m_startTime = startTime;
         m_movingAvgStartTime = startTime;
         double resolution = Resolution;
         if (resolution == 0 && CycleCount > 1)
            resolution = (endTime - startTime).TotalMilliseconds / (CycleCount - 1);
         if (MovingAverageValues > 0)
         {
            m_movingAvgStartTime = startTime.AddMilliseconds(-resolution * MovingAverageValues);
            foreach (aaTag tag in tags)
               movingAvgTags.Add(tag.Name);
         }

         StringBuilder sql = new StringBuilder("SELECT aaT=DateTime, aaN=TagName, aaDV=Value, aaSV=vValue, aaQ=OPCQuality, aaQD=QualityDetail, aaIQ=Quality, aaS=0 FROM History WHERE TagName IN (");
         sql.Append(aaSqlTools.ListTagNames(tags)).Append(")");
         sql.Append(" AND DateTime >= ").Append(aaSqlTools.SingleQuote(aaSqlTools.DateTimeToString(m_movingAvgStartTime)));
         sql.Append(" AND DateTime <= ").Append(aaSqlTools.SingleQuote(aaSqlTools.DateTimeToString(endTime)));
         sql.Append(" AND wwRetrievalMode = ").Append(aaSqlTools.SingleQuote(RetrievalMode.ToString()));
         if (RetrievalMode == aaRetrievalMode.Delta)
         {
            if (TimeDeadband != 0)
               sql.Append(" AND wwTimeDeadband = ").Append(TimeDeadband.ToString(CultureInfo.InvariantCulture));
            else
               sql.Append(" AND wwValueDeadband = ").Append(ValueDeadband.ToString(CultureInfo.InvariantCulture));
         }
         else if (Resolution != 0)
            sql.Append(" AND wwResolution = ").Append(((long)Resolution).ToString(CultureInfo.InvariantCulture));
         else
            sql.Append(" AND wwCycleCount = ").Append((MovingAverageValues > 0 ? MovingAvgRowCount : CycleCount).ToString(CultureInfo.InvariantCulture));
         sql.Append(" AND wwVersion = ").Append(aaSqlTools.SingleQuote(HistoryVersion));
         if (RowLimit > 0)
            sql.Append(" AND wwRowCount = ").Append(RowLimit.ToString(CultureInfo.InvariantCulture));
         return sql.ToString();
      }

      /// <summary>
      /// Replaces each value of the listed tags (column aaDV, tag name aaN, time aaT) by the mean of it
      /// and the values before it, MovingAverageValues in all, and drops the rows before the requested start.
      /// </summary>
      public void ComputeMovingAverages(DataView data, ArrayList movingAvgTags)
      {
         DataTable table = data.Table;
         foreach (string tagName in movingAvgTags)
         {
            Queue window = new Queue();
            double sum = 0;
            foreach (DataRow row in table.Select("aaN = '" + tagName.Replace("'", "''") + "'", "aaT"))
            {
               if (row["aaDV"] == DBNull.Value)
                  continue;
               double value = Convert.ToDouble(row["aaDV"]);
               window.Enqueue(value);
               sum += value;
               if (window.Count > MovingAverageValues)
                  sum -= (double)window.Dequeue();
               row["aaDV"] = sum / window.Count;
            }
         }
         foreach (DataRow row in table.Select("aaT < #" + m_startTime.ToString("MM/dd/yyyy HH:mm:ss", CultureInfo.InvariantCulture) + "#"))
            row.Delete();
         table.AcceptChanges();
      }
   }
}
