/*
 * Wraps a server data-access object made by aaServerFactory and exposes it through
 * ISQLDataProvider. Callers set connection properties, then run SQL queries or historian
 * retrievals either synchronously or asynchronously. Each query method first calls
 * InitializeServer, which creates the server object on first use and then copies the current
 * property values onto it, so property changes take effect on the next call. Asynchronous results
 * come back through the server object's completion events, which the provider raises again as its
 * own events with itself as sender. Changing ServerName drops the server object so that the next
 * call builds one for the new server.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using ArchestrA.Visualization.GraphicLibraryPublic;
using System.Data;
using ElleLix.HistClient.Database;

namespace ArchestrA.HistClient.Database
{
   /// <summary>
   /// Signature for the completion of GetSQLDataSetAsync; the args carry the resulting DataSet with
   /// RequestId 0.
   /// </summary>
   public delegate void GetSQLDataSetCompletedEventHandler(Object sender, GetSQLDataSetCompletedEventArgs e);
   /// <summary>
   /// Signature for the completion of GetHistorianAsync; it reuses GetSQLDataSetCompletedEventArgs
   /// so that the args can carry the request id read back from the server object.
   /// </summary>
   public delegate void GetHistorianCompletedEventHandler(Object sender, GetSQLDataSetCompletedEventArgs e);

   /// <summary>
   /// Connection settings plus synchronous and asynchronous queries; the async methods return
   /// nothing and deliver results only through the two events.
   /// </summary>
   public interface ISQLDataProvider : IDataProvider, IDisposable
   {
      string ServerName { get; set;}
      string DBName { get; set;}
      string UserName { get; set;}
      string Password { get; set;}
      bool RetainPassword { get; set;}
      bool IntegratedSecurity { get; set;}
      string ImpersonateDomainName { get; set;}
      string ImpersonateUserName { get; set;}
      string ImpersonatePassword { get; set;}
      int LoginTimeout { get; set;}
      int QueryTimeout { get; set;}

      bool TestConnection();
      bool TestConnection(out int errorCode);
      DataSet GetSQLDataSet(string sqlQuery);
      void GetSQLDataSetAsync(string sqlQuery);
      DataSet GetHistorian(ArrayList tags, aaRetrievalOptions options, DateTime startTime, 
                            DateTime endTime);
      void GetHistorianAsync(int requestId, ArrayList tags, aaRetrievalOptions options, 
                             DateTime startTime, DateTime endTime);

      event GetSQLDataSetCompletedEventHandler GetSQLDataSetCompleted;
      event GetHistorianCompletedEventHandler GetHistorianCompleted;
   }


   /// <summary>
   /// Pairs a result DataSet with the request id it answers; the one-argument constructor leaves
   /// RequestId at 0, which is what plain SQL completions report.
   /// </summary>
   [ComVisible(false)]
   public class GetSQLDataSetCompletedEventArgs : EventArgs
   {
      int m_requestId;
      DataSet m_dataSet;

      public GetSQLDataSetCompletedEventArgs(DataSet dataSet)
      {
         m_requestId = 0;
         m_dataSet = dataSet;
      }

     public GetSQLDataSetCompletedEventArgs(int requestId, DataSet dataSet)
     {
        m_requestId = requestId;
        m_dataSet = dataSet;
     }

     public int RequestId
     {
        get { return m_requestId; }
     }

     public DataSet DataSet
     {
        get { return m_dataSet; }
     }
   }

   /// <summary>
   /// This class implements ISQLDataProvider. It also implements IDataProvider for backward compatibility.
   /// </summary>
   [ComVisible(false)]
   public class aaSQLDataProvider : ISQLDataProvider, IDataProvider, IDisposable
   {
      // Fields
      IServerDCM2 m_svrDCM;
      /// <summary>
      /// These settings are held here and copied to m_svrDCM by InitializeServer before every
      /// query, so they can be set in any order before a call.
      /// </summary>
      string m_serverName;
      string m_dbName;
      bool   m_integratedSecurity;
      string m_userName;
      string m_password;
      bool   m_retainPassword;
      string m_domain;
      string m_domainUser;
      string m_domainPassword;
      int    m_logonTimeout;
      int    m_queryTimeout;
      
      #region ISQLDataProvider Members
      public string ServerName
      {
         get { return m_serverName; }
         set
         {
            // Only a change to a different name releases the existing object; setting the same
            // name again keeps it. String.Equals treats two nulls as equal, so setting null while
            // the name is already null also keeps it. Dispose detaches the handlers before the
            // reference is dropped.
            if (m_svrDCM != null && !String.Equals(m_serverName, value))
            {
               Dispose();
               m_svrDCM = null;
            }
            m_serverName = value;
         }
      }
      public string DBName
      {
         get { return m_dbName; }
         set { m_dbName = value; }
      }
      public bool IntegratedSecurity
      {
         get { return m_integratedSecurity; }
         set { m_integratedSecurity = value; }
      }
      public string ImpersonateDomainName
      {
         get { return m_domain; }
         set { m_domain = value; }
      }
      public string ImpersonateUserName
      {
         get { return m_domainUser; }
         set { m_domainUser = value; }
      }
      public string ImpersonatePassword
      {
         get { return m_domainPassword; }
         set { m_domainPassword = value; }
      }
      public string UserName
      {
         get { return m_userName; }
         set { m_userName = value; }
      }
      public string Password
      {
         get { return m_password; }
         set { m_password = value; }
      }
      public bool RetainPassword
      {
         get { return m_retainPassword; }
         set { m_retainPassword = value; }
      }
      public int LoginTimeout
      {
         get { return m_logonTimeout; }
         set { m_logonTimeout = value; }
      }
      public int QueryTimeout
      {
         get { return m_queryTimeout; }
         set { m_queryTimeout = value; }
      }

      private void InitializeServer(string serverName)
      {
         // The server object is created once and reused; serverName is only used on this creation.
         // Changing ServerName releases the instance, so the next call creates one for the new server.
         if (m_svrDCM == null) {
            System.Reflection.AssemblyName aName = new System.Reflection.AssemblyName("quaviTroDataAccess, Version=5.0.0.0, Culture=neutral, PublicKeyToken=7ebd82b507d9e10c");
            // The 'as' cast leaves m_svrDCM null when the factory result lacks IServerDCM2, so the
            // next call tries creation again.
            m_svrDCM = aaServerFactory.Create(aName, "ElleLix.HistClient.Database.quaviTroDataAccess", serverName) as IServerDCM2;
            if (m_svrDCM != null)
            {
               // Handlers are attached only here, at creation, so each completion reaches this
               // provider once; Dispose detaches them again.
               m_svrDCM.GetDataSetCompleted += new GetDataSetCompletedEventHandler(m_svrDCM_GetDataSetCompleted);
               m_svrDCM.GetHistorianDataCompleted += new GetHistorianDataCompletedEventHandler(m_svrDCM_GetHistorianDataCompleted);
            }            
         } 
         
         // Runs on every call, not only on creation, so settings changed since the last query
         // reach the server object. If creation failed, nothing is copied and callers get null or
         // no event.
         if (m_svrDCM != null)
         {
            m_svrDCM.Database = m_dbName;
            m_svrDCM.TrustedConnection = m_integratedSecurity;
            m_svrDCM.LoginID = m_userName;
            m_svrDCM.Password = m_password;
            m_svrDCM.RetainPassword = m_retainPassword;
            m_svrDCM.Domain = m_domain;
            m_svrDCM.DomainUser = m_domainUser;
            m_svrDCM.DomainPassword = m_domainPassword;
            m_svrDCM.LoginTimeout = m_logonTimeout;
            m_svrDCM.QueryTimeout = m_queryTimeout;
         }
      }
      /// <summary>
      /// Execute a SQL query to verify if we can connect to a server and a database with current set of properties.
      /// </summary>
      /// <returns><value>true</value> if a connection was established.<value>false</value> if the connection
      /// attempt failed</returns>
      public bool TestConnection()
      {
         int errorCode = 0;
         string serverName = ConnectDB(out errorCode);
         // ConnectDB returns the database name read back from sys.databases. A case-insensitive
         // match with m_dbName means the server answered and the database exists. A null result,
         // from a missing server object or a query that found nothing, yields false, and the error
         // code is dropped.
         if (String.Equals(serverName, m_dbName, StringComparison.CurrentCultureIgnoreCase))
         {
            return true;
         }
         else
         {
            return false;
         }
      }
      /// <summary>
      /// Verify the connection and report the SQL error code of a failed attempt.
      /// </summary>
      /// <param name="errorCode">Holds the SQL error code if the connection attempt failed.</param>
      public bool TestConnection(out int errorCode)
      {
         // Same check as the parameterless overload; errorCode is whatever ConnectDB set, and it
         // stays 0 when no server object could be created.
         string serverName = ConnectDB(out errorCode);
         if (String.Equals(serverName, m_dbName, StringComparison.CurrentCultureIgnoreCase))
         {
            return true;
         }
         else
         {
            return false;
         }
      }
      /// <summary>
      /// Read back database name for a valid connection.
      /// If connection is invalid, the error code is returned and the client should
      /// examine errorCode to report a better error message.
      /// </summary>
      private string  ConnectDB(out int errorCode)
      {
         errorCode = 0;

         // Looks up the configured database by name. Single quotes are doubled so that a name like
         // Plant'A becomes N'Plant''A' and stays one literal, and a null name is treated as empty.
         string sqlQuery = @"SELECT sys.databases.name FROM sys.databases WHERE sys.databases.name = N'";
         sqlQuery += (m_dbName ?? String.Empty).Replace("'", "''");
         sqlQuery += @"'";
         // Initialization runs after the query text is built but before it executes, so the
         // current properties are on the server object when the query runs.
         InitializeServer(m_serverName);
         if (m_svrDCM != null)
            return m_svrDCM.ExecuteSingleStringValue(sqlQuery, out errorCode);

         // Null here means no server object could be created.
         return null;
      }
      /// <summary>
      /// Get a dataSet with the sqlQuery
      /// </summary>
      public DataSet GetSQLDataSet(string sqlQuery)
      {
         // Stays null when no server object is available; otherwise the result is what the server
         // object's GetDataSet returns.
         DataSet ds = null;

         InitializeServer(m_serverName);
         if (m_svrDCM != null)
            ds = m_svrDCM.GetDataSet(sqlQuery);
         return ds;
      }

      public event GetSQLDataSetCompletedEventHandler GetSQLDataSetCompleted;
      public event GetHistorianCompletedEventHandler GetHistorianCompleted;
      
      /// <summary>
      /// Get the Dataset through async call
      /// </summary>
      public void GetSQLDataSetAsync(string sqlQuery)
      {
         // If no server object exists, no request is started and GetSQLDataSetCompleted never
         // fires for this call.
         InitializeServer(m_serverName);
         if (m_svrDCM != null)
         {
            m_svrDCM.GetDataSetAsync(sqlQuery);
         }
      }

      void m_svrDCM_GetDataSetCompleted(object sender, DataSet ds)
      {
         // Raising is skipped when nothing is subscribed; plain SQL requests carry no id, so the
         // args report 0.
         if (GetSQLDataSetCompleted != null)
         {
            GetSQLDataSetCompletedEventArgs args = new GetSQLDataSetCompletedEventArgs(ds);
            GetSQLDataSetCompleted(this, args);
         }
      }

      /// <summary>
      /// Call service method to retrieve historian data
      /// </summary>
      public DataSet GetHistorian(ArrayList tags, aaRetrievalOptions options, DateTime startTime, DateTime endTime)
      {
         // Stays null when no server object is available, so callers must check for null before
         // reading tables.
         DataSet ds = null;

         InitializeServer(m_serverName);
         if (m_svrDCM != null)
            ds = m_svrDCM.GetHistorianData(tags, options, startTime, endTime);

         return ds;
      }
      /// <summary>
      /// Call async method to retrieve historian data
      /// </summary>
      public void GetHistorianAsync(int requestId, ArrayList tags, aaRetrievalOptions options, DateTime startTime, DateTime endTime)
      {
         InitializeServer(m_serverName);
         if (m_svrDCM != null)
         {
            // The id travels on the server object: the completion handler reads RequestId back
            // from the sender to tag the result it raises.
            m_svrDCM.RequestId = requestId;
            m_svrDCM.GetHistorianDataAsync(tags, options, startTime, endTime);
         }
      }

      void m_svrDCM_GetHistorianDataCompleted(object sender, DataSet ds)
      {
         // If the sender is not an IServerDCM, the result is reported with request id 0.
         IServerDCM svrDCM = sender as IServerDCM;
         int requestId = 0;
         if (svrDCM != null)
            requestId = svrDCM.RequestId;

         if (GetHistorianCompleted != null)
         {
            GetSQLDataSetCompletedEventArgs args = new GetSQLDataSetCompletedEventArgs(requestId, ds);
            GetHistorianCompleted(this, args);
         }
      }
      #endregion

      #region IDisposable Members
      /// <summary>
      /// Detaches the two handlers attached in InitializeServer so completions stop reaching this
      /// provider. Removing a new delegate works because delegates compare equal by target and
      /// method. The ServerName setter calls this before dropping the object.
      /// </summary>
      public void Dispose()
      {
         if (m_svrDCM != null)
         {
            m_svrDCM.GetDataSetCompleted -= new GetDataSetCompletedEventHandler(m_svrDCM_GetDataSetCompleted);
            m_svrDCM.GetHistorianDataCompleted -= new GetHistorianDataCompletedEventHandler(m_svrDCM_GetHistorianDataCompleted);
         }
      }
      #endregion

      #region IDataProvider Members (for backward compatibility)
      public void Activate(int refHandle)
      {
          throw new Exception("The method or operation is not implemented.");
      }

      public void GetValue(int refHandle, out ArchestrA.Visualization.GraphicLibraryPublic.aaVTQ vtq, out ArchestrA.Visualization.GraphicLibraryPublic.aaDataStatus status, out string description)
      {
          throw new Exception("The method or operation is not implemented.");
      }

      public void Initialize(IDataChangeCallback dataChangeCallback, IDataCreator aaDataCreator, bool readOnlyLicense)
      {
          throw new Exception("The method or operation is not implemented.");
      }

      /// <summary>
      /// Both SetValue overloads set Successful in the out parameter and make no call on the server
      /// object.
      /// </summary>
      void IDataProvider.SetValue(int refHandle, aaVTQ vtq, int arrayIndex, ref Guid userId, ref Guid verifierId, ISetDataResultsCallback callback, bool isUserVerified, out aaSetDataResult result)
      {
          result = aaSetDataResult.Successful;
      }

      public void SetValue(int refHandle, aaVTQ vtq, int arrayIndex, short quality, ref DateTime timestamp, ref Guid userId, ref Guid verifierId, ISetDataResultsCallback callback, bool isUserVerified, out aaSetDataResult result)
      {
          result = aaSetDataResult.Successful;
          return;
      }

      public void Subscribe(string reference, string context, int userData, out int refHandle)
      {
          throw new Exception("The method or operation is not implemented.");
      }

      public void Suspend(int refHandle)
      {
          throw new Exception("The method or operation is not implemented.");
      }

      public void Unsubscribe(int refHandle)
      {
          throw new Exception("The method or operation is not implemented.");
      }

      #endregion
     
   }
}
