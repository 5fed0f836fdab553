using System;
using System.Collections;

namespace ElleLix.HistClient.Database
{
   /// <summary>
   /// What every historian server object has, whether it reaches the server over SQL, the data
   /// connection manager or HTTP: its settings, its version and time, and the calls they share.
   /// </summary>
   public interface IServerBase
   {
      string Name { get; }
      string AccessMethod { get; }
      string AuthenticationMethod { get; }
      string BaseURLAddress { get; set; }
      string Database { get; set; }
      string Domain { get; set; }
      string LoginID { get; set; }
      string Password { get; set; }
      bool RetainPassword { get; set; }
      bool TrustedConnection { get; set; }
      bool UseHttp { get; set; }
      int LoginTimeout { get; set; }
      int QueryTimeout { get; set; }
      bool LoggedOn { get; }
      bool IsCaseSensitive { get; }
      bool IsVersion9OrHigher { get; }
      bool IsVersion10Pt2OrHigher { get; }
      Version ServerVersion { get; }
      string Build { get; }
      string PatchLevel { get; }
      string SchemaVersion { get; }
      string SystemVersion { get; }
      string RevisionNumber { get; }
      string MachineName { get; }
      bool QuotedIdentifier { get; }
      DateTime ServerTime { get; }
      aaInterpolationType InterpolationTypeInteger { get; }
      aaInterpolationType InterpolationTypeReal { get; }

      int ExecuteNonQuery(string commandText);
      bool SummaryDataAvailable(DateTime startTime, DateTime endTime, string tagName, int summaryFrequency);
      void BuildTimeRanges(ref ArrayList timeRanges, DateTime startTime, DateTime endTime);
      void RefreshServerTime();
      int AddAnnotation(aaTag tag, DateTime when, bool bPublic, string content);
      void UpdateAnnotation(int key, aaTag tag, DateTime when, bool bPublic, string content);
      void RemoveAnnotation(int key);
   }
}
