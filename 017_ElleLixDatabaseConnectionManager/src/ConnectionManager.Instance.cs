using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.ComponentModel;
using System.Threading;
using System.Security;
using ElleLix.Diagnostics;

namespace ElleLix.Database.ConnectionManager
{
    ///<summary>
    /// <para>This class represents a public interface for the Database Connection Manager.
    /// This class is the "factory" that constructs <see cref="ElleLix.Database.ConnectionManager.DCMConnection"/> objects.  The
    /// construction of a DCMConnection object is facilitated by the <see cref="DCMProviderType"/> that is one
    /// of the constructor's arguments.  The specified DbProvider given will safely utilize the 
    /// resources available on the desktop.</para>
    ///
    /// <para>DCM is implemented as a singleton which means that only one instance of this class can exist within
    /// an application process domain.  To obtain the one instance of this class, use the public
    /// <see cref="ElleLix.Database.ConnectionManager.DCMConnectionMgr.Instance()"/> method.</para>
    /// 
    /// <para>Using the DCM also ensures that the industrial grade of Framework and OPC applications may safely co-exist and
    /// expect optimal execution of SQL and OLE-DB commands by the service logic layer.</para>
    ///
    /// <para>Threading is used for a single DCM instance.  That is to say that instances are completely DCM 
    /// contained and safe to use concurrently across threads within the same application.</para>
    ///
    /// <para>Utilizing the <see cref="ElleLix.Database.ConnectionManager.DCMConnection"/>, the implementer of the DCM 
    /// object constructs a connectionString that should be geared for utilization of the DbProvider
    /// given.  No verification of the connectionString is done within the DCM itself.</para>
    /// 
    /// <para>Example C# code:</para>
    /// 
    /// <code lang="c#">
    /// DCMConnectionMgr mgr = DCMConnectionMgr.Instance();        
    /// m_dataSet = new DataSet();
    /// using (DCMConnection conn1 = mgr.CreateConnection(DCMProviderType.SqlServer, m_connString))
    /// {
    ///     conn1.Open();
    ///
    ///     using (DCMCommand command = new DCMCommand(conn1))
    ///     {
    ///         command.CommandText = "select * from Plant";
    ///         command.CommandType = CommandType.Text;
    ///
    ///         command.ProcessQuery();
    ///         m_dataAdapter = command.DataAdapter;
    ///         m_dataAdapter.Fill(m_dataSet);
    ///     }
    /// 
    ///     conn1.Close();
    /// }
    /// </code>
    ///
    /// <para>Example Visual Basic .NET code:</para>
    /// 
    /// <code lang="vb">
    /// Dim mgr = DCMConnectionMgr.Instance
    /// m_dataSet = New DataSet()
    /// Using conn1 As DCMConnection = mgr.CreateConnection(DCMProviderType.SqlServer, m_connString)
    ///     conn1.Open()
    ///
    ///     Using command As DCMCommand = New DCMCommand(conn1)
    ///         command.CommandText = "select * from Plant"
    ///         command.CommandType = CommandType.Text
    ///
    ///         command.ProcessQuery()
    ///         m_dataAdapter = command.DataAdapter
    ///         m_dataAdapter.Fill(m_dataSet)
    ///     End Using
    /// 
    ///     conn1.Close()
    /// End Using
    /// </code>
    ///
    ///<remarks>
    /// <para>There is currently a hard limitation where the DCM can only handle
    /// one shared connection per thread.</para>
    ///</remarks>
    ///<seealso cref="ElleLix.Database.ConnectionManager.DCMConnection"/> 
    ///<seealso cref="ElleLix.Database.ConnectionManager.DCMCommand"/> 
    ///<seealso cref="ElleLix.Database.ConnectionManager.DCMProviderType"/> 
    ///</summary> 
    public class DCMConnectionMgr
    {

	#region Private Members
        /// <summary>
        /// The one shared manager. It is created on the first call to Instance() and then returned
        /// to every later caller.
        /// </summary>
        private static DCMConnectionMgr instance;
        /// <summary>
        /// Guards creation of the shared manager in Instance().
        /// </summary>
        private static readonly object instanceLock = new object();
        /// <summary>
        /// Holds one FIFO queue of pending work per connection. A key exists only while a worker
        /// thread is draining that connection's queue. The item at the head of the queue is the one
        /// currently executing, and it is removed only when it finishes.
        /// </summary>
        internal Dictionary<DCMConnection, Queue<DCMWorkItem>> m_workItemQueues;
        
        private int flagDCMConnection;
        private int flagDCMQueue;
        private int flagDCMCommands;
        private int flagDCMTransactions;

        internal DCMConnectionCollection m_connections = null;

        /// <summary>
        /// Seed for GetUniqueDiagnosticID(). It is set to 1 in Initialize(), so the first ID handed
        /// out is 2.
        /// </summary>
        private static int m_uniqueDiagID;
        /// <summary>
        /// Each field is an index into m_diagnostics. The index is only valid if it matches the
        /// position at which Initialize() added the matching diagnostic.
        /// </summary>
        internal DCMConnectionDiagIDs m_diagIDs;
        internal DCMDiagnosticCollection m_diagnostics;
        /// <summary>
        /// Holds the most recent exception caught by CreateConnection() or by a worker thread. Each
        /// new failure overwrites it, and nothing here clears it.
        /// </summary>
        private System.Exception m_LastException = null;

        internal DateTime m_dcmStartTime;

      	/// <summary>
      	/// Index table for the system diagnostics. The field order here does not matter.
      	/// Initialize() decides each index by the order in which it adds entries to m_diagnostics.
      	/// </summary>
      	internal struct DCMConnectionDiagIDs
      	{
            internal int DCMStartTime;
            internal int DCMAssemblyVersion;

            internal int ConnectionCurrentActiveCount;

            internal int ConnectionCount;
            internal int ConnectionCountSuccess;
            internal int ConnectionCountFail;
            internal int ConnectionAvgDuration;
            internal int ConnectionMaxDuration;

            internal int CmdQueryCount;
            internal int CmdQueryCountSuccess;
            internal int CmdQueryCountFail;

            internal int CmdNonQueryCount;
            internal int CmdNonQueryCountSuccess;
            internal int CmdNonQueryCountFail;

            internal int CmdDataSetUpdateCount;
            internal int CmdDataSetUpdateCountSuccess;
            internal int CmdDataSetUpdateCountFail;
                                 
            internal int CmdQueuedAvgDuration;
            internal int CmdQueuedMaxDuration;
            internal int CmdQueuedLastDuration;

            internal int CmdExecuteAvgDuration;
            internal int CmdExecuteMaxDuration;
            internal int CmdExecuteLastDuration;
            internal int CmdExecuteLastTime;

            internal int TransCount;
            internal int TransCountSuccess;
            internal int TransCountFail;

            internal int TransQueuedAvgDuration;
            internal int TransQueuedMaxDuration;
            internal int TransQueuedLastDuration;

            internal int TransExecuteAvgDuration;
            internal int TransExecuteMaxDuration;
            internal int TransExecuteLastDuration;
            internal int TransExecuteLastTime;

            internal int QueueCurCount;
            internal int QueueMaxCount;
        }

	#endregion

	#region Public Methods
        ///<summary>
        /// <para>Coordinator of all connections, saying when requests can and can't be processed.
        ///       Provide Singleton support for the class.  This is defined as a method, not a property,
        ///       because the operation may fail.  This class can also be instanced simply by
        ///       allocating an instance by following the "new" monniker.  Doing so through
        ///       this static member function guarantees that only one instance of the class
        ///       is created.</para>
        ///<para>
        ///     Example Visual Basic.NET code:
        /// </para>
        /// <code lang="vb">
        /// Dim mgr as DCMConnectionMgr 
        /// mgr = DCMConnectionMgr.Instance
        /// </code>
        ///<para>
        ///      Example C# code:
        /// </para>
        /// <code lang="c#">
        ///DCMConnectionMgr mgr;        
        ///mgr = DCMConnectionMgr.Instance;
        /// </code>
        /// <remarks>
        /// <para>This class can also be instanced simply by allocating an instance by 
        /// following the "new" monniker.  Doing so through this static member function
        /// guarantees that only one instance of the class is created.</para>
        /// </remarks>
        ///</summary>
        ///<returns>The implicit reference to the one and only instance of
        ///    this class or if such an instance does not currently exist, then
        ///    this interface will create one and return it.</returns>
        ///<seealso cref="ElleLix.Database.ConnectionManager.DCMConnection"/> 
        ///<seealso cref="ElleLix.Database.ConnectionManager.DCMCommand"/> 
        ///<seealso cref="System.Data.Common.CommandType"/> 
        ///<seealso cref="ElleLix.Database.ConnectionManager.DCMProviderType"/> 
        public static DCMConnectionMgr Instance()
        {
            // The instance is built and initialised on the first call only. Every later call
            // returns the same object.
            lock (instanceLock)
            {
                if (instance == null)
                {
                    DCMConnectionMgr mgr = new DCMConnectionMgr();
                    // Initialize() runs before the instance is returned, so the queues, connections
                    // and diagnostics exist before any caller can use them.
                    mgr.Initialize();
                    instance = mgr;
                }
                return instance;
            }
        }

        #endregion
	#region Constructors and Destuctors
        /// <summary>
        /// Protected, so outside code can only get the manager through Instance().
        /// </summary>
        protected DCMConnectionMgr()
        {
        }

        ~DCMConnectionMgr()
        {
        }

        /// <summary>
        /// Builds the queues, logging flags and diagnostic collection. Every diagnostic's index
        /// comes from the order of its Add call. Inserting, removing or reordering an Add without
        /// moving its matching m_diagIDs assignment shifts every later index.
        /// </summary>
        private void Initialize()
        {
            // This start time is also the base for the absolute-time diagnostics added below.
            m_dcmStartTime = System.DateTime.Now;
            m_workItemQueues = new Dictionary<DCMConnection, Queue<DCMWorkItem>>();
            m_connections = new DCMConnectionCollection();

            Logger.LogSetIdentityName("DCMConnectionMgr");

            flagDCMConnection = Logger.LogRegisterCustomFlag("DCMConnection");
            flagDCMQueue = Logger.LogRegisterCustomFlag("DCMQueue");
            flagDCMCommands = Logger.LogRegisterCustomFlag("DCMCommands");
            flagDCMTransactions = Logger.LogRegisterCustomFlag("DCMTransactions");

            // GetUniqueDiagnosticID() increments before returning, so this seed is never handed
            // out itself.
            m_uniqueDiagID = 1;

            m_diagnostics = new DCMDiagnosticCollection();
            // Running position in m_diagnostics. Each post-increment records the slot the next Add
            // will fill. For example, CmdDataSetUpdateCount gets 0 and CmdDataSetUpdateCountFail
            // gets 1.
            int diagID = 0;

            m_diagIDs.CmdDataSetUpdateCount = diagID++;
            m_diagnostics.Add(new DCMDiagnosticCounter("CmdDataSetUpdateCount", "Number of DataSet Updates executed since last reset", "Commands"));

            m_diagIDs.CmdDataSetUpdateCountFail = diagID++;
            m_diagnostics.Add(new DCMDiagnosticCounter("CmdDataSetUpdateCountFail", "Number of failed DataSet Updates executed since last reset", "Commands"));

            m_diagIDs.CmdDataSetUpdateCountSuccess = diagID++;
            m_diagnostics.Add(new DCMDiagnosticCounter("CmdDataSetUpdateCountSuccess", "Number of successful DataSet Updates executed since last reset", "Commands"));

            m_diagIDs.CmdExecuteAvgDuration = diagID++;
            m_diagnostics.Add(new DCMDiagnosticDurationAvg("CmdExecuteAvgDuration", "Average length of time a command takes to execute after being dequeued", "msecs"));

            m_diagIDs.CmdExecuteLastDuration = diagID++;
            m_diagnostics.Add(new DCMDiagnosticDuration("CmdExecuteLastDuration", "Length of time it took for the last command to be executed by the DCM after being dequeued", "msecs"));

            m_diagIDs.CmdExecuteLastTime = diagID++;
            m_diagnostics.Add(new DCMDiagnosticAbsoluteTime(m_dcmStartTime, "CmdExecuteLastTime", "Absolute time when the last command completed execution", ""));
            // Counters marked CanReset = false keep their value through Reset(). That covers
            // current levels, absolute times and the version string.
            m_diagnostics[m_diagIDs.CmdExecuteLastTime].CanReset = false;

            m_diagIDs.CmdExecuteMaxDuration = diagID++;
            m_diagnostics.Add(new DCMDiagnosticDurationMax("CmdExecuteMaxDuration", "Max length of time a command takes to execute after being dequeued", "msecs"));

            m_diagIDs.CmdNonQueryCount = diagID++;
            m_diagnostics.Add(new DCMDiagnosticCounter("CmdNonQueryCount", "Number of non-query commands executed since last reset", "Commands"));

            m_diagIDs.CmdNonQueryCountFail = diagID++;
            m_diagnostics.Add(new DCMDiagnosticCounter("CmdNonQueryCountFail", "Number of failed non-query commands executed since last reset", "Commands"));

            m_diagIDs.CmdNonQueryCountSuccess = diagID++;
            m_diagnostics.Add(new DCMDiagnosticCounter("CmdNonQueryCountSuccess", "Number of successful non-query commands executed since last reset", "Commands"));

            m_diagIDs.CmdQueryCount = diagID++;
            m_diagnostics.Add(new DCMDiagnosticCounter("CmdQueryCount", "Number of query commands executed since last reset", "Commands"));

            m_diagIDs.CmdQueryCountFail = diagID++;
            m_diagnostics.Add(new DCMDiagnosticCounter("CmdQueryCountFail", "Number of failed query commands executed since last reset", "Commands"));

            m_diagIDs.CmdQueryCountSuccess = diagID++;
            m_diagnostics.Add(new DCMDiagnosticCounter("CmdQueryCountSuccess", "Number of successful query commands executed since last reset", "Commands"));

            m_diagIDs.CmdQueuedAvgDuration = diagID++;
            m_diagnostics.Add(new DCMDiagnosticDurationAvg("CmdQueuedAvgDuration", "Average length of time a command spent in the DCM queue.", "msecs"));

            m_diagIDs.CmdQueuedLastDuration = diagID++;
            m_diagnostics.Add(new DCMDiagnosticDuration("CmdQueuedLastDuration", "Length of time the last command spent in the DCM queue", "msecs"));

            m_diagIDs.CmdQueuedMaxDuration = diagID++;
            m_diagnostics.Add(new DCMDiagnosticDurationMax("CmdQueuedMaxDuration", "Max length of time a command spends in the DCM queue", "msecs"));

            m_diagIDs.ConnectionAvgDuration = diagID++;
            m_diagnostics.Add(new DCMDiagnosticDurationAvg("ConnectionAvgDuration", "Average length of time a connection is open", "msecs"));

            m_diagIDs.ConnectionCount = diagID++;
            m_diagnostics.Add(new DCMDiagnosticCounter("ConnectionCount", "Total number of connections since last reset", "Connections"));

            m_diagIDs.ConnectionCountFail = diagID++;
            m_diagnostics.Add(new DCMDiagnosticCounter("ConnectionCountFail", "Total number of failed connections since last reset", "Connections"));

            m_diagIDs.ConnectionCountSuccess = diagID++;
            m_diagnostics.Add(new DCMDiagnosticCounter("ConnectionCountSuccess", "Total number of successful connections since last reset", "Connections"));

            m_diagIDs.ConnectionCurrentActiveCount = diagID++;
            m_diagnostics.Add(new DCMDiagnosticCounter("ConnectionCurrentActiveCount", "Number of currently active connections", "Connections"));
            // This is a live count of open connections, so a reset would make it disagree with
            // reality.
            m_diagnostics[m_diagIDs.ConnectionCurrentActiveCount].CanReset = false;

            m_diagIDs.ConnectionMaxDuration = diagID++;
            m_diagnostics.Add(new DCMDiagnosticDurationMax("ConnectionMaxDuration", "Max length of time a connection is open", "msecs"));

            m_diagIDs.DCMStartTime = diagID++;
            m_diagnostics.Add(new DCMDiagnosticAbsoluteTime(m_dcmStartTime, "DCMStartTime", "The absolution time when the DCM started", ""));
            m_diagnostics[m_diagIDs.DCMStartTime].CanReset = false;

            m_diagIDs.DCMAssemblyVersion = diagID++;
            m_diagnostics.Add(new DCMDiagnosticString("DCMVersion", "The DCM assembly version", ""));
            // The value is filled in at the end of Initialize(), once the assembly version is
            // read.
            m_diagnostics[m_diagIDs.DCMAssemblyVersion].CanReset = false;
  
            // Initalize PerfCounters  
            System.Diagnostics.PerformanceCounter counter;
            // Every performance counter below reads the instance named after this process, so
            // counters from other processes are not mixed in.
            string instanceName = GetInstanceName();
            string categoryName;

            // Oracle Provider
            categoryName = ".NET Data Provider for Oracle";

            // Create an OracleConnection to any database. This is to force the Performance Counter Set to be created.
            System.Data.OracleClient.OracleConnection testConn = new System.Data.OracleClient.OracleConnection();
            // Constructing a provider connection loads that provider, which causes its performance
            // counter category to be created before the counters below refer to it.
            testConn.Close();

            // Oracle Performance Counters.
            // These performance counters are implimented in Microsoft's .Net Provider assembly.
            // To get additional documentation, please see the Microsoft supplied documentation for
            // the performance counters.

            //#5
            counter = new System.Diagnostics.PerformanceCounter();
            counter.CategoryName = categoryName;
            counter.CounterName = "NumberOfActiveConnectionPools";
            counter.InstanceName = instanceName;
            // Performance counter entries get no field in m_diagIDs. diagID is still advanced so
            // that later indices keep matching their positions in m_diagnostics.
            diagID++;
            m_diagnostics.Add(new DCMDiagnosticPerfCounter(counter, "OraclePoolActivePoolCount", "The number of active pools (one pool per unique login within a pool group)", "Pools"));

            //#6
            counter = new System.Diagnostics.PerformanceCounter();
            counter.CategoryName = categoryName;
            counter.CounterName = "NumberOfActiveConnectionPoolGroups";
            counter.InstanceName = instanceName;
            diagID++;
            m_diagnostics.Add(new DCMDiagnosticPerfCounter(counter, "OraclePoolActivePoolGroupCount", "The number of active pool groups (one group per unique connection string)", "Groups"));

            //#7
            counter = new System.Diagnostics.PerformanceCounter();
            counter.CategoryName = categoryName;
            counter.CounterName = "NumberOfStasisConnections";
            counter.InstanceName = instanceName;
            diagID++;
            m_diagnostics.Add(new DCMDiagnosticPerfCounter(counter, "OraclePoolExecutingConnectionCount", "The number of connections currently awaiting completion and therefore unavailable for use", "Connections"));

            //#8
            counter = new System.Diagnostics.PerformanceCounter();
            counter.CategoryName = categoryName;
            counter.CounterName = "HardConnectsPerSecond";
            counter.InstanceName = instanceName;
            diagID++;
            m_diagnostics.Add(new DCMDiagnosticPerfCounter(counter, "OraclePoolHardConnectCountPerSecond", "The number of hard connections per second that are being made to a database server", "ConnectsPerSecond"));

            //#9
            counter = new System.Diagnostics.PerformanceCounter();
            counter.CategoryName = categoryName;
            counter.CounterName = "HardDisconnectsPerSecond";
            counter.InstanceName = instanceName;
            diagID++;
            m_diagnostics.Add(new DCMDiagnosticPerfCounter(counter, "OraclePoolHardDisconnectCountPerSecond", "The number of hard disconnects per second that are being made to a database server", "DisconnectsPerSecond"));

            //#10
            counter = new System.Diagnostics.PerformanceCounter();
            counter.CategoryName = categoryName;
            counter.CounterName = "NumberOfInactiveConnectionPools";
            counter.InstanceName = instanceName;
            diagID++;
            m_diagnostics.Add(new DCMDiagnosticPerfCounter(counter, "OraclePoolInactivePoolCount", "The number of inactive pools pending cleanup", "Pools"));

            //#11
            counter = new System.Diagnostics.PerformanceCounter();
            counter.CategoryName = categoryName;
            counter.CounterName = "NumberOfInactiveConnectionPoolGroups";
            counter.InstanceName = instanceName;
            diagID++;
            m_diagnostics.Add(new DCMDiagnosticPerfCounter(counter, "OraclePoolInactivePoolGroupCount", "The number of inactive pool groups pending cleanup", "Groups"));

            //#12
            counter = new System.Diagnostics.PerformanceCounter();
            counter.CategoryName = categoryName;
            counter.CounterName = "NumberOfNonPooledConnections";
            counter.InstanceName = instanceName;
            diagID++;
            m_diagnostics.Add(new DCMDiagnosticPerfCounter(counter, "OraclePoolNonPooledConnectionCount", "The number of active connections that are not pooled", "Connections"));

            //#13
            counter = new System.Diagnostics.PerformanceCounter();
            counter.CategoryName = categoryName;
            counter.CounterName = "NumberOfPooledConnections";
            counter.InstanceName = instanceName;
            diagID++;
            m_diagnostics.Add(new DCMDiagnosticPerfCounter(counter, "OraclePoolPooledConnectionCount", "The number of active connections that are pooled", "Connections"));

            //#14
            counter = new System.Diagnostics.PerformanceCounter();
            counter.CategoryName = categoryName;
            counter.CounterName = "NumberOfReclaimedConnections";
            counter.InstanceName = instanceName;
            diagID++;
            m_diagnostics.Add(new DCMDiagnosticPerfCounter(counter, "OraclePoolReclaimedConnectionCount", "The number of connections that have been reclaimed through garbage collection (Not explicitly closing or disposing connections hurts performance)", "Connections"));

            // QueueCurCount comes right after the ten Oracle counters, so its index depends on all
            // ten diagID++ steps above.
            m_diagIDs.QueueCurCount = diagID++;
            m_diagnostics.Add(new DCMDiagnosticCounter("QueueCurCount", "Current number of entries in queue.", "Entries"));
            // This is a current level rather than a total, so it is kept through resets.
            m_diagnostics[m_diagIDs.QueueCurCount].CanReset = false;

            m_diagIDs.QueueMaxCount = diagID++;
            // It is incremented and decremented together with QueueCurCount. Its max-tracking type
            // keeps the highest level reached since the last reset.
            m_diagnostics.Add(new DCMDiagnosticCounterMax("QueueMaxCount", "Max number of entries in the queue since last reset", "Entries"));

            // SQL Provider
            categoryName = ".NET Data Provider for SqlServer";

            // Create an SqlConnection to any database. This is to force the Performance Counter Set to be created.
            System.Data.SqlClient.SqlConnection testSqlConn = new System.Data.SqlClient.SqlConnection();
            // Same purpose as the Oracle test connection above: it makes the SqlServer counter
            // category available.
            testSqlConn.Close();

            // SQL Performance Counters.
            // These performance counters are implimented in Microsoft's .Net Provider assembly.
            // To get additional documentation, please see the Microsoft supplied documentation for
            // the performance counters.

            //#15
            counter = new System.Diagnostics.PerformanceCounter();
            counter.CategoryName = categoryName;
            counter.CounterName = "NumberOfActiveConnectionPools";
            counter.InstanceName = instanceName;
            // Advances the index for a counter that has no m_diagIDs field, so the transaction
            // entries below land on the right slots.
            diagID++;
            m_diagnostics.Add(new DCMDiagnosticPerfCounter(counter, "SqlPoolActivePoolCount", "The number of active pools (one pool per unique login within a pool group)", "Pools"));

            //#16
            counter = new System.Diagnostics.PerformanceCounter();
            counter.CategoryName = categoryName;
            counter.CounterName = "NumberOfActiveConnectionPoolGroups";
            counter.InstanceName = instanceName;
            diagID++;
            m_diagnostics.Add(new DCMDiagnosticPerfCounter(counter, "SqlPoolActivePoolGroupCount", "The number of active pool groups (one group per unique connection string)", "Groups"));

            //#17
            counter = new System.Diagnostics.PerformanceCounter();
            counter.CategoryName = categoryName;
            counter.CounterName = "NumberOfStasisConnections";
            counter.InstanceName = instanceName;
            diagID++;
            m_diagnostics.Add(new DCMDiagnosticPerfCounter(counter, "SqlPoolExecutingConnectionCount", "The number of connections currently awaiting completion and therefore unavailable for use", "Connections"));

            //#18
            counter = new System.Diagnostics.PerformanceCounter();
            counter.CategoryName = categoryName;
            counter.CounterName = "HardConnectsPerSecond";
            counter.InstanceName = instanceName;
            diagID++;
            m_diagnostics.Add(new DCMDiagnosticPerfCounter(counter, "SqlPoolHardConnectCountPerSecond", "The number of hard connections per second that are being made to a database server", "ConnectsPerSecond"));

            //#19
            counter = new System.Diagnostics.PerformanceCounter();
            counter.CategoryName = categoryName;
            counter.CounterName = "HardDisconnectsPerSecond";
            counter.InstanceName = instanceName;
            diagID++;
            m_diagnostics.Add(new DCMDiagnosticPerfCounter(counter, "SqlPoolHardDisconnectCountPerSecond", "The number of hard disconnects per second that are being made to a database server", "DisconnectsPerSecond"));

            //#20
            counter = new System.Diagnostics.PerformanceCounter();
            counter.CategoryName = categoryName;
            counter.CounterName = "NumberOfInactiveConnectionPools";
            counter.InstanceName = instanceName;
            diagID++;
            m_diagnostics.Add(new DCMDiagnosticPerfCounter(counter, "SqlPoolInactivePoolCount", "The number of inactive pools pending cleanup", "Pools"));

            //#21
            counter = new System.Diagnostics.PerformanceCounter();
            counter.CategoryName = categoryName;
            counter.CounterName = "NumberOfInactiveConnectionPoolGroups";
            counter.InstanceName = instanceName;
            diagID++;
            m_diagnostics.Add(new DCMDiagnosticPerfCounter(counter, "SqlPoolInactivePoolGroupCount", "The number of inactive pool groups pending cleanup", "Groups"));

            //#22
            counter = new System.Diagnostics.PerformanceCounter();
            counter.CategoryName = categoryName;
            counter.CounterName = "NumberOfNonPooledConnections";
            counter.InstanceName = instanceName;
            diagID++;
            m_diagnostics.Add(new DCMDiagnosticPerfCounter(counter, "SqlPoolNonPooledConnectionCount", "The number of active connections that are not pooled", "Connections"));

            //#23
            counter = new System.Diagnostics.PerformanceCounter();
            counter.CategoryName = categoryName;
            counter.CounterName = "NumberOfPooledConnections";
            counter.InstanceName = instanceName;
            diagID++;
            m_diagnostics.Add(new DCMDiagnosticPerfCounter(counter, "SqlPoolPooledConnectionCount", "The number of active connections that are pooled", "Connections"));

            //#24
            counter = new System.Diagnostics.PerformanceCounter();
            counter.CategoryName = categoryName;
            counter.CounterName = "NumberOfReclaimedConnections";
            counter.InstanceName = instanceName;
            diagID++;
            m_diagnostics.Add(new DCMDiagnosticPerfCounter(counter, "SqlPoolReclaimedConnectionCount", "The number of connections that have been reclaimed through garbage collection (Not explicitly closing or disposing connections hurts performance)", "Connections"));

            // The transaction indices come after the ten SqlServer counters and depend on their
            // diagID++ steps.
            m_diagIDs.TransCount = diagID++;
            m_diagnostics.Add(new DCMDiagnosticCounter("TransCount", "Number of transactions executed since last reset.", "Transactions"));

            m_diagIDs.TransCountFail = diagID++;
            m_diagnostics.Add(new DCMDiagnosticCounter("TransCountFail", "Number of failed transactions executed since last reset.", "Transactions"));

            m_diagIDs.TransCountSuccess = diagID++;
            m_diagnostics.Add(new DCMDiagnosticCounter("TransCountSuccess", "Number of successful transactions executed since last reset", "Transactions"));

            m_diagIDs.TransExecuteAvgDuration = diagID++;
            m_diagnostics.Add(new DCMDiagnosticDurationAvg("TransExecuteAvgDuration", "Average length of time a transaction takes to execute after being dequeued", "msecs"));

            m_diagIDs.TransExecuteMaxDuration = diagID++;
            m_diagnostics.Add(new DCMDiagnosticDurationMax("TransExecuteMaxDuration", "Max length of time a transaction takes to execute after being dequeued.", "msecs"));

            m_diagIDs.TransExecuteLastDuration = diagID++;
            m_diagnostics.Add(new DCMDiagnosticDuration("TransExecuteLastDuration", "Length of time it took for the last command to be executed by the DCM after being dequeued", "msecs"));

            m_diagIDs.TransExecuteLastTime = diagID++;
            m_diagnostics.Add(new DCMDiagnosticAbsoluteTime(m_dcmStartTime, "TransExecuteLastTime", "Absolute time when the last transaction completed execution", ""));
            m_diagnostics[m_diagIDs.TransExecuteLastTime].CanReset = false;

            m_diagIDs.TransQueuedAvgDuration = diagID++;
            m_diagnostics.Add(new DCMDiagnosticDurationAvg("TransQueuedAvgDuration", "Average length of time a transaction spent in the DCM queue since last reset", "msecs"));

            m_diagIDs.TransQueuedLastDuration = diagID++;
            m_diagnostics.Add(new DCMDiagnosticDuration("TransQueuedLastDuration", "Length of time the last transaction spent in the DCM queue", "msecs"));

            m_diagIDs.TransQueuedMaxDuration = diagID++;
            m_diagnostics.Add(new DCMDiagnosticDurationMax("TransQueuedMaxDuration", "Max length of time a transaction spends in the DCM queue", "msecs"));

            System.Reflection.AssemblyName assemblyName = System.Reflection.Assembly.GetExecutingAssembly().GetName();

            m_diagnostics[m_diagIDs.DCMAssemblyVersion].Value = assemblyName.Version.ToString();
        }

        /// <summary>
        /// 	<para>Creation method for a DCM connection.</para>
        ///     <para>Example Visual Basic.NET code:</para>
        ///     <code lang="vb">
        ///     Dim conn as DCMConnection 
        ///     conn = m_mgr.CreateConnection(providerType, connectionString)
        ///     </code>
        ///     <para>Example C# code:</para>
        ///     <code lang="cs">
        ///     DCMConnection conn;
        ///     conn = m_mgr.CreateConnection(providerType, connectionString);
        ///     </code>
        ///</summary>
        /// <param name="provideType">
        ///     See the <see cref="DCMProviderType"/> enum for supported providers.
        /// </param>
        /// <param name="connectionString">
        ///     The database specific connection string.
        /// </param>
        /// <param name="username">
        ///     If specified, this will override the username in connectionString for impersonation.  Please see the
        ///     SqlCredential object in .Net for more information. 
        /// </param>
        /// <param name="password">
        ///     If specified, this will override the password in connectionString for impersonation.  Please see the
        ///     SqlCredential object in .Net for more information. 
        /// </param>
        ///<returns>A DCMConnection object is passed back,
        ///    this is the key parameter to many of the methods 
        ///    used to optimize a successful query or command.
        ///</returns>
        ///<seealso cref="ElleLix.Database.ConnectionManager.DCMConnection"/> 
        ///<seealso cref="ElleLix.Database.ConnectionManager.DCMCommand"/> 
        ///<seealso cref="System.Data.Common.CommandType"/> 
        public DCMConnection CreateConnection(DCMProviderType provideType, string connectionString, string username, SecureString password)
        {
            // Maps the DCM provider enum to an invariant name for DbProviderFactories. Any value
            // not matched below falls back to SqlClient.
            String dbProviderType = "";
            DbConnection dbConn = null;

            if (provideType == DCMProviderType.SqlServer)
            {
                dbProviderType = "System.Data.SqlClient";
            }
            else if (provideType == DCMProviderType.Oledb)
            {
                dbProviderType = "System.Data.OleDb";
            }
            else if (provideType == DCMProviderType.OracleClient)
            {
                dbProviderType = "System.Data.OracleClient";
            }
            else if (provideType == DCMProviderType.DCM_DB_PROVIDER_ODBC)
            {
                dbProviderType = "System.Data.Odbc";
            }
            else
            {
                dbProviderType = "System.Data.SqlClient";
            }

            try
            {
                // This branch is used only for SqlServer with both a username and a non-null
                // password. The credential goes to SqlCredential instead of the connection string.
                if (provideType == DCMProviderType.SqlServer && password != null && !string.IsNullOrEmpty(username))
                {
                    // SqlCredential only accepts a read-only SecureString. This changes the
                    // caller's SecureString, so it can no longer be modified afterwards.
                    password.MakeReadOnly();
                    System.Data.SqlClient.SqlCredential credential = new System.Data.SqlClient.SqlCredential(username, password);
                    dbConn = new System.Data.SqlClient.SqlConnection(connectionString, credential);
                }
                else
                {
                    // If username and password - string connection doesn't contain them already - need to place within connection string.
                    if (!string.IsNullOrEmpty(username))
                        connectionString += FormatConnectionPair("User ID", username, provideType == DCMProviderType.DCM_DB_PROVIDER_ODBC);
                    // The pieces are appended with no separator in front. For example, "Data
                    // Source=x;" plus user "u" gives "Data Source=x;User ID=u;". The incoming
                    // string therefore needs to end with ';' for the result to parse.
                    if (password != null)
                    {
                        string passwordStr = DCMConnection.SecureStringToString(password);
                        if (!string.IsNullOrEmpty(passwordStr))
                            connectionString += FormatConnectionPair("Password", passwordStr, provideType == DCMProviderType.DCM_DB_PROVIDER_ODBC);
                        // After the password is folded into the string it is dropped. The
                        // SecurePassword block below therefore runs only on the SqlCredential
                        // path.
                        password = null;
                    }
                    // Any provider error, including a factory that is not registered, is caught
                    // below and turned into a null return.
                    dbConn = System.Data.Common.DbProviderFactories.GetFactory(dbProviderType).CreateConnection();
                    dbConn.ConnectionString = connectionString;
                }

                DCMConnection conn = new DCMConnection(dbProviderType, dbConn);

                conn.m_dbProviderType = provideType;
                // For the non-credential path, the stored string includes any User ID and Password
                // appended above.
                conn.m_ConnString = connectionString;

                // Only reached with a non-null password on the SqlCredential path. The connection
                // keeps the user name and password for impersonation.
                if (!string.IsNullOrEmpty(username) && password != null)
                {
                    conn.SecurePassword = true;
                    conn.SecureImpersonatePassword = password;
                    conn.ImpersonateUserName = username;
                }

                return conn;
            }
            catch (DbException e)
            {
                // Failures never throw to the caller. The method returns null and records the
                // exception in LastException.
                Logger.LogWarning(string.Format("CreateConnection() of DCMConnectionMgr failed: '{0}'", e.Message));
                m_LastException = e;
                return null;
            }
            catch (Exception e)
            {
                Logger.LogWarning(string.Format("CreateConnection() in DCMConnectionMgr failed: '{0}'", e.Message));
                m_LastException = e;
                return null;
            }
        }

        /// <summary>
        ///     <para>Creation method for a DCM connection.</para>
        ///     <para>Example Visual Basic.NET code:</para>
        ///     <code lang="vb">
        ///     Dim conn as DCMConnection 
        ///     conn = m_mgr.CreateConnection(providerType, connectionString)
        ///     </code>
        ///     <para>Example C# code:</para>
        ///     <code lang="cs">
        ///     DCMConnection conn;
        ///     conn = m_mgr.CreateConnection(providerType, connectionString);
        ///     </code>
        ///</summary>
        /// <param name="provideType">
        ///     See the <see cref="DCMProviderType"/> enum for supported providers.
        /// </param>
        /// <param name="connectionString">
        ///     The database specific connection string.
        /// </param>
        ///<returns>A DCMConnection object is passed back,
        ///    this is the key parameter to many of the methods 
        ///    used to optimize a successful query or command.
        ///</returns>
        ///<seealso cref="ElleLix.Database.ConnectionManager.DCMConnection"/> 
        ///<seealso cref="ElleLix.Database.ConnectionManager.DCMCommand"/> 
        ///<seealso cref="System.Data.Common.CommandType"/> 
        public DCMConnection CreateConnection(DCMProviderType provideType, string connectionString)
        {
            // Same provider mapping as the overload above. Unknown values use SqlClient.
            String dbProviderType = "";

            if (provideType == DCMProviderType.SqlServer)
            {
                dbProviderType = "System.Data.SqlClient";
            }
            else if (provideType == DCMProviderType.Oledb)
            {
                dbProviderType = "System.Data.OleDb";
            }
            else if (provideType == DCMProviderType.OracleClient)
            {
                dbProviderType = "System.Data.OracleClient";
            }
            else if (provideType == DCMProviderType.DCM_DB_PROVIDER_ODBC)
            {
                dbProviderType = "System.Data.Odbc";
            }
            else
            {
                dbProviderType = "System.Data.SqlClient";
            }

            try
            {
                DbConnection dbConn;

                // No validation is done here. A malformed connection string fails when
                // ConnectionString is assigned, and the method then returns null.
                dbConn = System.Data.Common.DbProviderFactories.GetFactory(dbProviderType).CreateConnection();
                dbConn.ConnectionString = connectionString;

                DCMConnection conn = new DCMConnection(dbProviderType, dbConn);

                conn.m_dbProviderType = provideType;
                conn.m_ConnString = connectionString;

                return conn;
            }
            catch (DbException e)
            {
                Logger.LogWarning(string.Format("CreateConnection() of DCMConnectionMgr failed: '{0}'", e.Message));
                m_LastException = e;
                return null;
            }
            catch (Exception e)
            {
                Logger.LogWarning(string.Format("CreateConnection() in DCMConnectionMgr failed: '{0}'", e.Message));
                m_LastException = e;
                return null;
            }
        }

        /// <summary>
        /// Formats one key/value pair for a connection string, quoting the value as needed (with ODBC's
        /// braces for an ODBC connection), followed by ';'.
        /// </summary>
        private static string FormatConnectionPair(string key, string value, bool useOdbcRules)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            DbConnectionStringBuilder.AppendKeyValuePair(sb, key, value, useOdbcRules);
            return sb.ToString() + ";";
        }

        ///<summary>
        ///   <para>Compute a unique ID to be used with the DCM diagnostic collection.</para>
        ///</summary>
        ///<returns>A unique integer is returned.
        ///</returns>
        public int GetUniqueDiagnosticID()
        {
            // Thread-safe. Each call returns a value one higher than the last, starting at 2.
            return Interlocked.Increment(ref m_uniqueDiagID);
        }

        ///<summary>
        ///    <para>Returns a DataSet containing all system and connection diagnostics</para>
        ///        <para>Example Visual Basic.NET code:</para>
        ///        <code lang="vb">
        ///        Dim m_mgr as DCMConnectionMgr 
        ///        Dim dataSet as DataSet
        ///        
        ///        m_mgr = m_mgr.Instance()
        ///        dataSet = m_mgr.GetAllDiagnostics()
        ///        </code>
        ///        <para>Example C# code:</para>
        ///        <code lang="cs">
        ///        DCMConnectionMgr m_mgr;
        ///        DataSet dataSet;
        ///        
        ///        m_mgr = DCMConnectionMgr.Instance;
        ///        dataSet = m_mgr.GetAllDiagnostics();
        ///        </code>
        ///</summary>
        ///<returns>The DataSet contains system and connection diagnostics.
        ///    Be sure to import in region <c>Import System.Data</c>.
        ///</returns>
        public DataSet GetAllDiagnostics()
        {
            DataSet dataSet = new DataSet();
            DataTable dataTable;

            // The system table is built under the diagnostics lock so that it is not read while a
            // worker thread is updating counters.
            lock (m_diagnostics)
            {
                dataTable = m_diagnostics.CreateDataTable("SYSTEM");
            }
            dataSet.Tables.Add(dataTable);

            // The connections lock is held while each connection's table is built, so the
            // collection cannot change during the loop.
            lock (m_connections)
            {
                foreach (DCMConnection conn in m_connections)
                {
                    dataTable = conn.CreateDiagnosticTable();
                    dataSet.Tables.Add(dataTable);
                }
            }

            return dataSet;
        }

        ///<summary>
        ///    <para>Resets all of the accumulating system and connection diagnostics</para>
        ///      <para>Example Visual Basic.NET code:</para>
        ///        <code lang="vb">
        ///        Dim m_mgr as DCMConnectionMgr 
        ///         
        ///         m_mgr = DCMConnectionMgr.Instance
        ///         m_mgr.ResetAllDiagnostics
        ///        </code>
        ///      <para>Example C# code:</para>
        ///        <code lang="cs">
        ///        DCMConnectionMgr m_mgr;        
        ///        DataSet dataSet; 
        ///        
        ///        m_mgr = DCMConnectionMgr.Instance;
        ///        m_mgr.ResetAllDiagnostics();
        ///        </code>
        ///</summary>
        public void ResetAllDiagnostics()
        {
            DCMConnectionCollection conns;

            lock (m_diagnostics)
            {
                m_diagnostics.Reset();
            }

            // Takes a snapshot of the connections under a short lock, then resets each one outside
            // it. This way m_connections is never held while m_diagnostics is taken.
            conns = new DCMConnectionCollection();
            lock (m_connections)
            {
                foreach (DCMConnection conn in m_connections)
                {
                    conns.Add(conn);
                }
            }

            foreach (DCMConnection conn in conns)
            {
                // Connection counters are updated by workers under the manager's m_diagnostics
                // lock, so resets take the same lock.
                lock (m_diagnostics)
                {
                    conn.m_diagnostics.Reset();
                }
            }
        }

        /// <summary>
        ///    <para>Gets the DCM diagnostics.</para>
        ///    <para>Example VB.NET code:</para>
        ///    <code lang="vb">
        ///        Dim m_mgr as DCMConnectionMgr
        ///        Dim dataSet as DataSet
        ///        
        ///        dataSet = m_mgr.GetDiagnostics
        ///    </code>
        /// </summary>
        ///
        /// <returns>The dataSet computed.</returns>
        public DataSet GetDiagnostics()
        {
            DataSet dataSet = new DataSet();
            DataTable dataTable;
            
            lock (this.m_diagnostics)
            {
                dataTable = m_diagnostics.CreateDataTable("SYSTEM");
            }
            dataSet.Tables.Add(dataTable);
            
            return dataSet;
        }

        /// <summary>
        ///    <para>Resets the DCM diagnostics.</para>
        ///    <para>Example VB.NET code:</para>
        ///    <code lang="vb">
        ///        Dim m_mgr as DCMConnectionMgr
        ///        
        ///        m_mgr.ResetDiagnostics
        ///    </code>
        /// </summary>
        public void ResetDiagnostics()
        {
            lock (m_diagnostics)
            {
                m_diagnostics.Reset();
            }
        }

        #endregion

        #region Internals

        /// <summary>
        /// Queues work for a connection. It starts a thread-pool worker only when that connection
        /// has no queue yet. A synchronous call blocks until its own item has been processed.
        /// </summary>
        internal void AddToWorkItemQueues(DCMConnection connection, DCMWorkItem workItem)
        {
            Logger.LogEntryExit("Entered AddToWorkItemQueues()");

            AutoResetEvent syncEvent = null;

            // The manager lock keeps queue creation and the "start a worker?" decision atomic with
            // the worker's dequeue/remove step in its finally block. This ensures one worker per
            // connection.
            lock (this)
            {
                // The queued-time stopwatch starts here and stops when a worker picks the item up.
                // It measures the time spent waiting in the queue.
                workItem.m_queuedDuration.Start();

                lock (m_diagnostics)
                {
                    m_diagnostics[m_diagIDs.QueueCurCount].Increment();
                    // Raising the max counter along with the current one lets it record the peak
                    // queue depth.
                    m_diagnostics[m_diagIDs.QueueMaxCount].Increment();
                    connection.m_diagnostics[connection.m_diagIDs.QueueCurCount].Increment();
                    connection.m_diagnostics[connection.m_diagIDs.QueueMaxCount].Increment();
                }

                if (workItem.m_command != null)
                {
                    workItem.m_command.m_CommandStatus = DCMCommandStatus.Queued;
                }
                else if (workItem.m_transaction != null)
                {
                    workItem.m_transaction.m_TransactionStatus = DCMTransactionStatus.Queued;
                }

                // An existing key means a worker is already draining this connection. It will
                // reach the new item in FIFO order.
                bool memberExists = m_workItemQueues.ContainsKey(connection);

                if (!memberExists)
                {
                    m_workItemQueues.Add(connection, new Queue<DCMWorkItem>());
                }

                if (workItem.m_isAsyncCall)
                {
                    // Captures the caller's synchronization context, so completion events can be
                    // raised through it later.
                    workItem.m_operation = AsyncOperationManager.CreateOperation(workItem);
                }
                else
                {
                    // A synchronous caller gets an event that the worker sets once this item has
                    // been handled, whether it succeeded or failed.
                    syncEvent = new AutoResetEvent(false);
                    workItem.SyncEvent = syncEvent;
                }

                m_workItemQueues[connection].Enqueue(workItem);

                if (!memberExists)
                {
                    // The worker receives the first item directly. That item stays at the head of
                    // the queue until the worker dequeues it.
                    ThreadPool.QueueUserWorkItem(new WaitCallback(ThreadProc), workItem);
                }
            }

            // The wait happens outside the lock. Waiting inside it would block the worker from
            // dequeuing and would deadlock.
            if (syncEvent != null)
            {
                syncEvent.WaitOne();
            }

            Logger.LogEntryExit("Exited AddToWorkItemQueues()");
        }

        /// <summary>
        /// Thread-pool entry point. It drains one connection's queue, starting from the item passed
        /// in.
        /// </summary>
        private void ThreadProc(Object state)
        {
            DCMWorkItem workItem;
            Logger.LogEntryExit("Entered ThreadProc()");
            int nWorkerThreads = 0;
            int nCompletionThreads = 0;

            ThreadPool.GetAvailableThreads(out nWorkerThreads, out nCompletionThreads);
            Logger.LogTrace(string.Format("ThreadPool - Available for use = {0} threads", nWorkerThreads));

            workItem = state as DCMWorkItem;
            ExecWorkItemImplement(workItem);

            Logger.LogEntryExit("Exited ThreadProc()");
        }

        /// <summary>
        /// Runs a connection's items one after another on a single thread. Each pass executes the
        /// item at the head of the queue, then takes the next one. It stops when the queue is
        /// empty.
        /// </summary>
        private void ExecWorkItemImplement(DCMWorkItem workItem)
        {
            Logger.LogEntryExit("Entered ExecWorkItemImplement()");

            do
            {
                DCMConnection dbConn = null;

                try
                {
                    // Ends the queued-time measurement before any work starts, so execution time
                    // is not counted as queue time.
                    workItem.m_queuedDuration.Stop();

                    // The queue key is taken from the command, then the transaction, then the
                    // item's own connection. The finally block relies on it matching the key
                    // AddToWorkItemQueues used.
                    if (dbConn == null && workItem.m_command != null)
                    {
                        dbConn = workItem.m_command.m_Connection;
                    }
                    else if (dbConn == null && workItem.m_transaction != null)
                    {
                    dbConn = workItem.m_transaction.m_Connection;
                }
                    else
                    {
                        dbConn = workItem.m_connection;
                    }

                    // Cancelled items skip execution. Their queue counters are not decremented,
                    // but they are still dequeued and their sync waiter is still released in
                    // finally.
                    if (dbConn != null && workItem.m_bCancel == false)
                    {
                        // Cleared while this connection has work in progress. It is set again only
                        // when the queue drains.
                        dbConn.m_workerThreadCompleteEvent.Reset();

                        DCMCommand cmd = workItem.m_command;
                        DCMTransaction trans = workItem.m_transaction;

                        if (cmd != null)
                        {
                            DCMConnection conn = cmd.m_Connection;

                            switch(cmd.m_ExecuteType)
                            {
                                case DCMExecuteType.Query:
                                    Logger.LogTrace(string.Format("Processing Query DCMCommand : '{0}'", cmd.m_CommandText));
                                    break;
                                case DCMExecuteType.NonQuery:
                                    Logger.LogTrace(string.Format("Processing NonQuery DCMCommand : '{0}'", cmd.m_CommandText));
                                    break;
                                case DCMExecuteType.DataSetUpdate:
                                    Logger.LogTrace(string.Format("Processing DataSetUpdate DCMCommand"));
                                    break;
                                default:
                                    break;
                            }
                            
                            // The queue-depth counters go down once the item leaves the wait
                            // state. Queue durations are recorded for both the system and the
                            // connection.
                            lock (m_diagnostics)
                            {
                                m_diagnostics[m_diagIDs.QueueCurCount].Decrement();
                                m_diagnostics[m_diagIDs.QueueMaxCount].Decrement();
                                m_diagnostics[m_diagIDs.CmdQueuedLastDuration].Add(workItem.m_queuedDuration);
                                m_diagnostics[m_diagIDs.CmdQueuedMaxDuration].Add(workItem.m_queuedDuration);
                                m_diagnostics[m_diagIDs.CmdQueuedAvgDuration].Add(workItem.m_queuedDuration);
                                conn.m_diagnostics[conn.m_diagIDs.QueueCurCount].Decrement();
                                conn.m_diagnostics[conn.m_diagIDs.QueueMaxCount].Decrement();
                                conn.m_diagnostics[conn.m_diagIDs.CmdQueuedLastDuration].Add(workItem.m_queuedDuration);
                                conn.m_diagnostics[conn.m_diagIDs.CmdQueuedMaxDuration].Add(workItem.m_queuedDuration);
                                conn.m_diagnostics[conn.m_diagIDs.CmdQueuedAvgDuration].Add(workItem.m_queuedDuration);
                            }

                            // The cancel flag may have been set by ProcessConnectionFailure()
                            // after an earlier item on the same connection failed.
                            if (cmd.m_bCancel == true)
                            {
                                Logger.LogTrace(string.Format("DCMCommand canceled"));
                                cmd.m_CommandStatus = DCMCommandStatus.Aborted;
                            }
                            else
                            {
                                cmd.SetParameters();
                                // The connection is opened for each command and closed again after
                                // it runs.
                                conn.OpenInternal();

                                // If the open failed, the command is marked Failed and carries the
                                // connection's exception instead of running.
                                if (conn.m_ConnectionStatus == DCMConnectionStatus.Connected)
                                {
                                    cmd.m_CommandStatus = DCMCommandStatus.Executing;

                                    switch(cmd.m_ExecuteType)
	                                {
                                        case DCMExecuteType.Query:
                                            // A null argument is passed for the execute call on
                                            // this worker path.
                                            cmd.ExecuteQuery(null);
                                            break;
                                        case DCMExecuteType.NonQuery:
                                            cmd.ExecuteNonQuery(null);
                                            break;
                                        case DCMExecuteType.DataSetUpdate:
                                            cmd.ExecuteDataSetUpdate(null);
                                            break;
                                        default:
                                            break;
                                    }

                                    conn.CloseInternal();
                                }
                                else
                                {
                                    cmd.m_CommandStatus = DCMCommandStatus.Failed;

                                    if (cmd.m_Connection.m_ConnectionException != null)
                                    {
                                        cmd.m_CommandException = cmd.m_Connection.m_ConnectionException;
                                }
                            }
                            
                                // A disconnect marks every still-queued async item on this
                                // connection as cancelled, so they abort instead of retrying a
                                // dead connection.
                                if (conn.m_ConnectionStatus == DCMConnectionStatus.Disconnected)
                                {
                                    // This is necessary to make sure dependent SyncCommands are canceled.
                                    ProcessConnectionFailure(conn);
                                }
                            }

                            // The completion event is raised through the captured operation, and
                            // then the operation is ended. This happens only for async calls.
                            if (workItem.m_isAsyncCall)
                            {
                                cmd.RaiseCommandExecuteCompletedEvent(workItem.m_operation);
                                workItem.m_operation.OperationCompleted();
                            }
                        }
                        else if (trans != null)
                        {
                            DCMConnection conn = trans.m_Connection;

                            Logger.LogTrace(string.Format("Processing DCMTransaction"));

                            // The same queue bookkeeping as for commands, recorded under the
                            // transaction timers.
                            lock (m_diagnostics)
                            {
                                m_diagnostics[m_diagIDs.QueueCurCount].Decrement();
                                m_diagnostics[m_diagIDs.QueueMaxCount].Decrement();
                                m_diagnostics[m_diagIDs.TransQueuedLastDuration].Add(workItem.m_queuedDuration);
                                m_diagnostics[m_diagIDs.TransQueuedMaxDuration].Add(workItem.m_queuedDuration);
                                m_diagnostics[m_diagIDs.TransQueuedAvgDuration].Add(workItem.m_queuedDuration);
                                conn.m_diagnostics[conn.m_diagIDs.QueueCurCount].Decrement();
                                conn.m_diagnostics[conn.m_diagIDs.QueueMaxCount].Decrement();
                                conn.m_diagnostics[conn.m_diagIDs.TransQueuedLastDuration].Add(workItem.m_queuedDuration);
                                conn.m_diagnostics[conn.m_diagIDs.TransQueuedMaxDuration].Add(workItem.m_queuedDuration);
                                conn.m_diagnostics[conn.m_diagIDs.TransQueuedAvgDuration].Add(workItem.m_queuedDuration);
                            }

                            if (trans.m_bCancel == true)
                            {
                                Logger.LogTrace(string.Format("DCMTransaction canceled"));
                                trans.m_TransactionStatus = DCMTransactionStatus.Aborted;
                            }
                            else
                            {
                                // Transactions also open and close the connection around each
                                // execution.
                                conn.OpenInternal();

                                if (conn.m_ConnectionStatus == DCMConnectionStatus.Connected)
                                {
                                    Logger.LogTrace(string.Format("Executing DCMTransaction"));
                                    trans.m_TransactionStatus = DCMTransactionStatus.Executing;

                                    trans.ExecuteTransaction();

                                    conn.CloseInternal();
                                }
                                else
                                {
                                    trans.m_TransactionStatus = DCMTransactionStatus.Failed;

                                    if (trans.m_Connection.m_ConnectionException != null)
                                    {
                                        trans.m_TransactionException = trans.m_Connection.m_ConnectionException;
                                    }
                                }
                                
                                // Cancels the queued async items that depend on this connection
                                // after a disconnect.
                                if (conn.m_ConnectionStatus == DCMConnectionStatus.Disconnected)
                                {
                                    // This is necessary to make sure dependent SyncTransactions are canceled.
                                    ProcessConnectionFailure(conn);
                                }
                            }

                            if (workItem.m_isAsyncCall)
                            {
                                trans.RaiseTransactionExecuteCompletedEvent(workItem.m_operation);
                                workItem.m_operation.OperationCompleted();
                            }
                        }
                    }
                }
                catch (DbException e)
                {
                    // Exceptions are kept from escaping the thread-pool thread. They are only
                    // logged and stored in LastException.
                    Logger.LogWarning(string.Format("ExecWorkItemImplement() of DCMConnectionMgr failed: '{0}'", e.Message));
                    m_LastException = e;
                }
                catch (Exception e)
                {
                    Logger.LogWarning(string.Format("ExecWorkItemImplement() in DCMConnectionMgr failed: '{0}'", e.Message));
                    m_LastException = e;
                }
                finally
                {
                    DCMWorkItem nextWorkItem = null;

                    if (dbConn != null)
                    {
                        // Runs for every item, whatever the outcome, after impersonation may have
                        // been applied for the work.
                        dbConn.RevertToUser();
                    }

                    // Under the same lock as AddToWorkItemQueues, so a new item either lands
                    // before the Count check and gets processed by this loop, or finds no key and
                    // starts a new worker.
                    lock (this)
                    {
                        // Removes the item that just finished, which was the queue head.
                        m_workItemQueues[dbConn].Dequeue();

                        if (m_workItemQueues[dbConn].Count > 0)
                        {
                            // Peek leaves the next item at the head. The key therefore stays, and
                            // no second worker starts for this connection.
                            nextWorkItem = (DCMWorkItem)m_workItemQueues[dbConn].Peek ();
                        }
                        else
                        {
                            // Removing the key when the queue is empty makes the next enqueue
                            // start a fresh worker.
                            m_workItemQueues.Remove(dbConn);
                            if (dbConn != null)
                            {
                                // Signals that no work remains for this connection.
                                dbConn.m_workerThreadCompleteEvent.Set();
                            }
                        }
                    }

                    if (workItem.SyncEvent != null)
                    {

                        // Releases the synchronous caller blocked in AddToWorkItemQueues,
                        // including when the work failed or was cancelled.
                        workItem.SyncEvent.Set();
                    }

                    workItem = nextWorkItem;
                }
            } while ( workItem != null );

            Logger.LogEntryExit("Exited ExecWorkItemImplement()");
        }

        /// <summary>
        /// Marks the async commands and transactions still in the Queued state on this connection
        /// as cancelled. Items that are already executing, and synchronous items, are left alone.
        /// </summary>
        private void ProcessConnectionFailure(DCMConnection conn)
        {
            // Taken under the manager lock so the queue is not changed by enqueue or dequeue while
            // it is walked.
            lock (this)
            {
                if (m_workItemQueues.ContainsKey(conn))
                {
                    Queue<DCMWorkItem> workItems = null;

                    workItems = m_workItemQueues[conn];

                    if (workItems != null)
                    {
                        foreach (DCMWorkItem workItem in workItems)
                        {
                            if (workItem != null && workItem.m_isAsyncCall)
                            {
                                DCMCommand cmd = workItem.m_command;
                                DCMTransaction transaction = workItem.m_transaction;

                                if (cmd != null)
                                {
                                    if (cmd.m_CommandStatus == DCMCommandStatus.Queued)
                                    {
                                        cmd.m_bCancel = true;
                                    }
                                }
                                else if (transaction != null)
                                {
                                    if (transaction.m_TransactionStatus == DCMTransactionStatus.Queued)
                                    {
                                        transaction.m_bCancel = true;
                                    }
                                }
                            }
                        }
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Builds the performance counter instance name as the application name plus "[pid]". The
        /// entry assembly is tried first, then the AppDomain name, then the process name.
        /// </summary>
        internal string GetInstanceName()
        {
            string instanceName;
            System.Reflection.Assembly entryAssembly = System.Reflection.Assembly.GetEntryAssembly();
            System.AppDomain currentDomain = AppDomain.CurrentDomain;
            System.Diagnostics.Process currentProcess = System.Diagnostics.Process.GetCurrentProcess();
            
            // Use the entry assembly if it is not null.
            if (entryAssembly != null)
            {
                instanceName = entryAssembly.GetName().Name;
            }
            // If this is a native Framework app (non-IntegratedView), then the appdomain will tell us significantly more
            else if (currentDomain != null)
            {
                instanceName = currentDomain.FriendlyName;
            }
            else
            {
                instanceName = currentProcess.ProcessName;
            }
            
            // Characters that performance counter instance names do not allow are mapped. For
            // example, "App(1)" with pid 4321 becomes "App[1][4321]".
            instanceName = instanceName.ToString().Replace('(', '[').Replace(')', ']').Replace('#', '_').Replace('/', '_').Replace('\\', '_');
            
            string processID = currentProcess.Id.ToString();
            // Adding the process ID keeps two copies of the same application from sharing one
            // counter instance.
            instanceName += ("[" + processID + "]");

            return(instanceName);
        }

        /// <summary>
        /// Raises the thread pool's worker maximum and minimum to desiredThreads when they are
        /// lower. It never lowers either, and completion-port counts stay unchanged.
        /// </summary>
        internal void AdjustThreadPoolThreads(int desiredThreads)
        {
            lock (this)
            {
                int nCurrentWorkerThreads = 0;
                int nCurrentCompletionThreads = 0;

                ThreadPool.GetMaxThreads(out nCurrentWorkerThreads, out nCurrentCompletionThreads);
                if (nCurrentWorkerThreads < desiredThreads)
                {
                    Logger.LogTrace(string.Format("ThreadPool - Old Max = {0} threads", nCurrentWorkerThreads));

                    // The limit is read back after the set, so the log shows the value actually in
                    // effect.
                    ThreadPool.SetMaxThreads(desiredThreads, nCurrentCompletionThreads);
                
                    ThreadPool.GetMaxThreads(out nCurrentWorkerThreads, out nCurrentCompletionThreads);
                    Logger.LogTrace(string.Format("ThreadPool - New Max = {0} threads", nCurrentWorkerThreads));
                }


                ThreadPool.GetMinThreads(out nCurrentWorkerThreads, out nCurrentCompletionThreads);
                if (nCurrentWorkerThreads < desiredThreads)
                {
                    Logger.LogTrace(string.Format("ThreadPool - Old Min = {0} threads", nCurrentWorkerThreads));

                    // Raising the minimum lets that many workers start without the pool's gradual
                    // thread injection delay.
                    ThreadPool.SetMinThreads(desiredThreads, nCurrentCompletionThreads);

                    ThreadPool.GetMinThreads(out nCurrentWorkerThreads, out nCurrentCompletionThreads);
                    Logger.LogTrace(string.Format("ThreadPool - New Min = {0} threads", nCurrentWorkerThreads));
                }
            }
        }

        #endregion

        #region Logging Support Methods

        /// <summary>
        ///     <para>Utilize this function to log messages related to
        ///           DCM connection to the Logger for
        ///           diagnostic support.</para>
        /// </summary>
        /// <param name="strMessage">
        ///    A string set by the caller containing a message to
        ///    record.
        /// </param>
        public void LogCustomDCMConnection(String strMessage)
        {
            // Writes under the custom logging flag registered in Initialize().
            Logger.LogCustom(flagDCMConnection, strMessage);
        }

        /// <summary>
        ///     <para>Utilize this function to log messages related to
        ///           the DCM queue to the Logger for
        ///           diagnostic support.</para>
        /// </summary>
        /// <param name="strMessage">
        ///    A string set by the caller containing a message to
        ///    record.
        /// </param>
        public void LogCustomDCMQueue(String strMessage)
        {
            Logger.LogCustom(flagDCMQueue, strMessage);
        }

        /// <summary>
        ///     <para>Utilize this function to log messages related to
        ///           DCM commands to the Logger for
        ///           diagnostic support.</para>
        /// </summary>
        /// <param name="strMessage">
        ///    A string set by the caller containing a message to
        ///    record.
        /// </param>
        public void LogCustomDCMCommands(String strMessage)
        {
            Logger.LogCustom(flagDCMCommands, strMessage);
        }

        /// <summary>
        ///     <para>Utilize this function to log messages related to
        ///           DCM transactions to the Logger for
        ///           diagnostic support.</para>
        /// </summary>
        /// <param name="strMessage">
        ///    A string set by the caller containing a message to
        ///    record.
        /// </param>
        public void LogCustomDCMTransactions(String strMessage)
        {
            Logger.LogCustom(flagDCMTransactions, strMessage);
        }

        /// <summary>
        ///    <para>Returns the exception from the last failure.</para>
        ///      <para>Example Visual Basic.NET code:</para>
        ///        <code lang="vb">
        ///        Dim m_mgr as DCMConnectionMgr 
        ///         
        ///         m_mgr = DCMConnectionMgr.Instance
        ///         
        ///        If (m_mgr.LastException Is Nothing) Then
        ///        Else
        ///            MessageBox.Show (m_mgr.LastException.Message, "Last Exception", MessageBoxButtons.OK)
        ///        End If
        ///
        ///        </code>
        ///      <para>Example C# code:</para>
        ///        <code lang="cs">
        ///        DCMConnectionMgr m_mgr;        
        ///         
        ///         m_mgr = DCMConnectionMgr.Instance;
        ///         
        ///        if (m_mgr.LastException == null)
        ///        {;
        ///        }
        ///        else
        ///        {
        ///            MessageBox.Show (m_mgr.LastException.Message, "Last Exception", MessageBoxButtons.OK);
        ///        }
        ///        </code>
        ///</summary>
        public System.Exception LastException
        {
            get 
            { 
                // Null until the first failure. It is shared by all threads and holds only the
                // most recent exception.
                return m_LastException;
            }
        }
        #endregion

    }
}
