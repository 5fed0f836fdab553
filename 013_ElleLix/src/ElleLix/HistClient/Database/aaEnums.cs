using System;

namespace ElleLix.HistClient.Database
{
   /// <summary>
   /// Kind of server object. Two families of names stand in one type; WWOSS and aaInTouchServer both
   /// mean a UNC file store.
   /// </summary>
   public enum aaServerType
   {
      Local = 0,
      Http = 1,
      Historian = Http,
      aaServerHistorian = Http,
      Remote = 2,
      WWOSS = 3,
      aaInTouchServer = WWOSS,
      aaSQLServer = 4,
      aaServerNone = 5,
      aaServerCurrent = 6,
      aaServerAnalogHigh = 7,
   }

   public enum aaServerState
   {
      LoggedOff,
      Connecting,
      LoggedOn,
      Error,
   }

   /// <summary>Tag type as the Tag table holds it (TagType column).</summary>
   public enum aaTagType
   {
      Undefined = 0,
      Analog = 1,
      Discrete = 2,
      String = 3,
      Complex = 4,
      Event = 5,
      AnalogSummary = 7,
      StateSummary = 8,
      UnknownTag = 255,
   }

   /// <summary>Storage type as the Tag table holds it (StorageType column).</summary>
   public enum aaStorageType : short
   {
      NotStored = 0,
      Cyclic = 1,
      Delta = 2,
      Forced = 3,
   }

   public enum aaInterpolationType : byte
   {
      Stairstep = 0,
      SampleAndHold = Stairstep,
      Linear = 1,
      None = 2,
      ApplicationSetting = 3,
      Unknown = 4,
      ServerDefault = 254,
   }

   public enum aaRetrievalMode
   {
      Cyclic,
      Delta,
      Interpolated,
      BestFit,
      Average,
      Minimum,
      Maximum,
      Start,
      End,
      StdDev,
      Total,
   }

   public enum aaUserNotification
   {
      None,
      ConnectionDown,
   }

   /// <summary>Tag type a tag list is filtered on.</summary>
   public enum aaFilterTagType
   {
      All = 0,
      AllTags = All,
      Analog = 1,
      AnalogTags = Analog,
      Discrete = 2,
      DiscreteTags = Discrete,
      String = 3,
      StringTags = String,
      Complex = 4,
      ComplexTags = Complex,
      Event = 5,
      EventTags = Event,
      Summary = 7,
      SummaryTags = Summary,
   }

   public enum aaSortColumn
   {
      None,
      TagName,
      Description,
   }

   public enum aaSortDirection
   {
      Unsorted,
      Ascending,
      Descending,
   }

   public enum Replication
   {
      None,
      ReplicatedTag,
   }

   /// <summary>The kind of request a server object runs in the background.</summary>
   public enum QueryType
   {
      None,
      GetDataSet,
      ExecuteNonQuery,
      ExecuteSingleIntValue,
      ExecuteSingleStringValue,
      GetHistorianData,
      GetAnnotations,
   }

   /// <summary>Columns that version 9 and later servers add to a tag's row.</summary>
   [Flags]
   public enum Version9AdditionalFields
   {
      None = 0,
      OpcApplicationInfo = 1,
      Extended = 2,
   }
}
