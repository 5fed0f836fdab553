using System;
using System.Collections;
using System.Data;

namespace ElleLix.HistClient.Database
{
   /// <summary>A server object that runs its requests through the data connection manager.</summary>
   public interface IServerDCM : IServerBase
   {
      int RequestId { get; set; }

      DataSet GetDataSet(string commandText);
      int ExecuteSingleIntValue(string commandText);
      string ExecuteSingleStringValue(string commandText);
      string ExecuteSingleStringValue(string commandText, out int errorCode);
      DataSet GetHistorianData(ArrayList tags, aaRetrievalOptions options, DateTime startTime, DateTime endTime);
      DataSet GetAnnotations(IEnumerable tags, IEnumerable ignoredTags, DateTime startTime, DateTime endTime, bool bPublic, bool bAllUsers);
      bool InitializeConnection();
   }

   /// <summary>Adds the domain account to impersonate and the background calls with their completion events.</summary>
   public interface IServerDCM2 : IServerDCM
   {
      string DomainUser { get; set; }
      string DomainPassword { get; set; }

      void GetDataSetAsync(string commandText);
      void ExecuteNonQueryAsync(string commandText);
      void ExecuteSingleIntValueAsync(string commandText);
      void ExecuteSingleStringValueAsync(string commandText);
      void GetHistorianDataAsync(ArrayList tags, aaRetrievalOptions options, DateTime startTime, DateTime endTime);
      void GetAnnotationsAsync(IEnumerable tags, IEnumerable ignoredTags, DateTime startTime, DateTime endTime, bool bPublic, bool bAllUsers);

      event GetDataSetCompletedEventHandler GetDataSetCompleted;
      event ExecuteNonQueryCompletedEventHandler ExecuteNonQueryCompleted;
      event ExecuteSingleIntValueCompletedEventHandler ExecuteSingleIntValueCompleted;
      event ExecuteSingleStringValueCompletedEventHandler ExecuteSingleStringValueCompleted;
      event GetHistorianDataCompletedEventHandler GetHistorianDataCompleted;
      event GetAnnotationsCompletedEventHandler GetAnnotationsCompleted;
   }
}
