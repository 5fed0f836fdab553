/*
 * Wraps one provider DbConnection for the DCMConnectionMgr singleton, which it joins on
 * construction and leaves on Dispose. Callers set a connection string, timeouts, pool size and
 * optional Windows impersonation settings through properties, then OpenInternal and CloseInternal
 * act on them. Before each open, RebuildConnectionStr rewrites the provider string from the stored
 * one, and Impersonating may validate the credentials, log on and impersonate that user. Every
 * open, close and work item updates a per-connection diagnostics collection, and some counters are
 * mirrored into the manager's own collection, all under the manager's m_diagnostics lock. Dispose
 * cancels queued work items, commands and transactions, waits for the worker to finish, then
 * releases the connection and any logon token.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Data.OleDb;
using System.Collections;
using System.Threading;
using System.Security.Principal;
using System.Runtime.InteropServices;
using System.Security;
using System.DirectoryServices.AccountManagement;
using ElleLix.Diagnostics;



namespace ElleLix.Database.ConnectionManager
{
    /// <summary>
    /// Public handle for one managed database connection; commands and transactions created from it
    /// share its DbConnection and are tracked in its own collections.
    /// </summary>
    public class DCMConnection : IDisposable
    {
        // Variables related to OleDbConnection
        private DbConnection m_DbConnection;
        /// <summary>
        /// Compared with "System.Data.OleDb" when choosing the integrated-security keyword, and
        /// passed on to every DCMTransaction this connection creates.
        /// </summary>
        private string m_dbProviderName;
        /// <summary>
        /// The constructor sets this to SqlClient, and ProviderType reports it.
        /// </summary>
        internal DCMProviderType m_dbProviderType;

        /// <summary>
        /// Status seen by callers; OpenInternal moves it through Connecting to Connected or
        /// Disconnected, and CloseInternal sets Disconnected when it finds the provider connection
        /// already Closed or Broken.
        /// </summary>
        internal DCMConnectionStatus m_ConnectionStatus;
        /// <summary>
        /// Reason for the last failed open: null after Open() returns without throwing, otherwise
        /// the thrown exception or a generic impersonation-failure exception.
        /// </summary>
        internal Exception m_ConnectionException;

        /// <summary>
        /// The flag is set only by the MaxConnections setter; while it is false,
        /// RebuildConnectionStr keeps whatever pool size the connection string already has.
        /// </summary>
        private bool m_bMaxConnections;
        private int m_MaxConnections;
        private bool m_bConnectionTimeout;
        private int m_ConnectionTimeout;
        /// <summary>
        /// Client-chosen label used in trace messages and copied into the ConnectionName diagnostic
        /// entry.
        /// </summary>
        internal string m_ConnectionName;


        /// <summary>
        /// Impersonation settings; any setter that changes one of these values raises m_bDoLogon,
        /// so the next open validates the credentials and logs on again.
        /// </summary>
        private bool m_Impersonate;
        private bool m_secure;
        private string m_ImpersonateDomainName;
        private string m_ImpersonateUserName;
        private string m_ImpersonatePassword;
        private SecureString m_SecurempersonatePassword;
        /// <summary>
        /// Raw handle value used by ImpersonateFR instead of a password when the password is empty
        /// and this is non-zero.
        /// </summary>
        private int m_ImpersonateToken;
        /// <summary>
        /// Pending-logon flag: true after any credential change or a failed impersonation, cleared
        /// only when ImpersonateFR returns a positive token.
        /// </summary>
        private bool m_bDoLogon;

        private object m_Tag;

        internal bool m_bCancel;
        /// <summary>
        /// Connection string as the client set it; RebuildConnectionStr reparses it on every open,
        /// so the provider's ConnectionString is always derived from this value.
        /// </summary>
        internal string m_ConnString;

        /// <summary>
        /// Active impersonation, if any; RevertToUser undoes and disposes it before a new one is
        /// started.
        /// </summary>
        private WindowsImpersonationContext m_winImpContext;

        internal bool m_allocated;
        private bool m_disposed;

        /// <summary>
        /// Created signaled, so Dispose does not block when no work item is running; Dispose waits
        /// on it before tearing the connection down.
        /// </summary>
        internal ManualResetEvent m_workerThreadCompleteEvent;

        /// <summary>
        /// Commands and transactions created for this connection; Dispose cancels every entry, then
        /// disposes both collections.
        /// </summary>
        internal DCMCommandCollection m_commands;
        internal DCMTransactionCollection m_transactions;

        /// <summary>
        /// Number obtained from the manager and used to give this connection's diagnostic table a
        /// distinct name.
        /// </summary>
        private int m_uniqueDiagID;

        /// <summary>
        /// Holds the position of each diagnostic entry in m_diagnostics, so code can index the
        /// collection by name-like field instead of a literal number.
        /// </summary>
        internal struct DCMConnectionDiagIDs
        {
            // For conenction diagnostics
            internal int ConnectionCount;
            internal int ConnectionCountSuccess;
            internal int ConnectionCountFail;
            internal int ConnectionAvgDuration;
            internal int ConnectionMaxDuration;

            // For Query diagnostics

            internal int CmdQueryCount;
            internal int CmdQueryCountSuccess;
            internal int CmdQueryCountFail;

            // For non-query diagnostics
            internal int CmdNonQueryCount;
            internal int CmdNonQueryCountSuccess;
            internal int CmdNonQueryCountFail;

            // For dataset update diabnostics
            internal int CmdDataSetUpdateCount;
            internal int CmdDataSetUpdateCountSuccess;
            internal int CmdDataSetUpdateCountFail;

            // For query, non-query and datsetupdate diagnostics
            internal int CmdQueuedAvgDuration;
            internal int CmdQueuedMaxDuration;
            internal int CmdQueuedLastDuration;
            internal int CmdExecuteAvgDuration;
            internal int CmdExecuteMaxDuration;
            internal int CmdExecuteLastDuration;
            internal int CmdExecuteLastTime;

            // For transaction diagnostics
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

            // For queue diagnostics
            internal int QueueCurCount;
            internal int QueueMaxCount;

            // For tagging 
            internal int ConnectionName;
        }
        /// <summary>
        /// Filled in the constructor, where each field receives the index at which the matching
        /// entry is added.
        /// </summary>
        internal DCMConnectionDiagIDs m_diagIDs;
        /// <summary>
        /// Per-connection diagnostic entries; reads and writes take the manager's m_diagnostics
        /// lock, not a lock on this collection.
        /// </summary>
        internal DCMDiagnosticCollection m_diagnostics;

        /// <summary>
        /// Wall-clock time of the last successful open, used by CloseInternal to compute the open
        /// duration it feeds into the manager's average.
        /// </summary>
        private DateTime m_connectionLastStart;

        /// <summary>
        /// Registers the new instance with the manager before anything else, fills in defaults (15
        /// second timeout, 100 pooled connections, no impersonation), and builds the 30 diagnostic
        /// entries. Nothing is opened here; opening happens only through OpenInternal.
        /// </summary>
        internal DCMConnection(String dbProviderName, DbConnection connection)
        {
            // Add this DCM connection to our connections collection in the static class:
            DCMConnectionMgr dcm = DCMConnectionMgr.Instance();
            // The manager's connection list is shared by every DCMConnection, so adds and removes
            // are done under a lock on that list.
            lock (dcm.m_connections)
            {
                dcm.m_connections.Add(this);
            }

            m_dbProviderName = dbProviderName;
            m_DbConnection = connection;

            m_ConnectionStatus = DCMConnectionStatus.Created;
            m_ConnectionException = null;

            m_Impersonate = false;
            m_secure = false;
            m_ImpersonateDomainName = "";
            m_ImpersonateUserName = "";
            m_ImpersonatePassword = "";
            m_ImpersonateToken = 0;

            m_bConnectionTimeout = false;
            // These defaults only reach the connection string after the matching setter raises
            // m_bConnectionTimeout or m_bMaxConnections.
            m_ConnectionTimeout = 15;

            m_bMaxConnections = false;
            m_MaxConnections = 100;

            m_bCancel = false;

            m_dbProviderType = DCMProviderType.SqlClient;
            m_ConnString = "";
            m_ConnectionName = "";
            m_IsValidUser = false;

            m_commands = new DCMCommandCollection();
            m_transactions = new DCMTransactionCollection();

            // Signaled state means no worker is running for this connection.
            m_workerThreadCompleteEvent = new ManualResetEvent(true);

            // The manager is asked to adjust its thread pool with a fixed 400 here;
            // RebuildConnectionStr later asks again with the effective max pool size.
            dcm.AdjustThreadPoolThreads(400);

            int cnt = 0;

            // Setup diagnostics
            m_uniqueDiagID = dcm.GetUniqueDiagnosticID();
            m_diagnostics = new DCMDiagnosticCollection();

            m_diagIDs.CmdDataSetUpdateCount = cnt++;
            m_diagnostics.Add(new DCMDiagnosticCounter("CmdDataSetUpdateCount",
                "Number of DataSet Updates executed since last reset",
                "Commands"));

            m_diagIDs.CmdDataSetUpdateCountFail = cnt++;
            m_diagnostics.Add(new DCMDiagnosticCounter("CmdDataSetUpdateCountFail",
                      "Number of failed DataSet Updates executed since last reset",
                      "Commands"));

            m_diagIDs.CmdDataSetUpdateCountSuccess = cnt++;
            m_diagnostics.Add(new DCMDiagnosticCounter("CmdDataSetUpdateCountSuccess",
                      "Number of successful DataSet Updates executed since last reset",
                      "Commands"));

            m_diagIDs.CmdExecuteAvgDuration = cnt++;
            m_diagnostics.Add(new DCMDiagnosticDurationAvg("CmdExecuteAvgDuration",
                      "Average length of time a command takes to execute after being dequeued",
                      "msecs"));

            m_diagIDs.CmdExecuteLastDuration = cnt++;
            m_diagnostics.Add(new DCMDiagnosticDuration("CmdExecuteLastDuration",
                      "Length of time it took for the last command to be executed by the DCM after being dequeued",
                      "msecs"));

            m_diagIDs.CmdExecuteLastTime = cnt++;
            m_diagnostics.Add(new DCMDiagnosticAbsoluteTime(dcm.m_dcmStartTime, "CmdExecuteLastTime",
                      "Absolute time when the last command completed execution",
                      ""));
            // The last-execution timestamp is flagged CanReset = false, as are ConnectionName,
            // QueueCurCount and TransExecuteLastTime below, since these hold current state rather
            // than totals since the last reset.
            m_diagnostics[m_diagIDs.CmdExecuteLastTime].CanReset = false; ;

            m_diagIDs.CmdExecuteMaxDuration = cnt++;
            m_diagnostics.Add(new DCMDiagnosticDurationMax("CmdExecuteMaxDuration",
                      "Max length of time a command takes to execute after being dequeued",
                      "msecs"));

            m_diagIDs.CmdNonQueryCount = cnt++;
            m_diagnostics.Add(new DCMDiagnosticCounter("CmdNonQueryCount",
                      "Number of non-query commands executed since last reset",
                      "Commands"));

            m_diagIDs.CmdNonQueryCountFail = cnt++;
            m_diagnostics.Add(new DCMDiagnosticCounter("CmdNonQueryCountFail",
                      "Number of failed non-query commands executed since last reset",
                      "Commands"));

            m_diagIDs.CmdNonQueryCountSuccess = cnt++;
            m_diagnostics.Add(new DCMDiagnosticCounter("CmdNonQueryCountSuccess",
                      "Number of successful non-query commands executed since last reset",
                      "Commands"));

            m_diagIDs.CmdQueryCount = cnt++;
            m_diagnostics.Add(new DCMDiagnosticCounter("CmdQueryCount",
                      "Number of query commands executed since last reset",
                      "Commands"));

            m_diagIDs.CmdQueryCountFail = cnt++;
            m_diagnostics.Add(new DCMDiagnosticCounter("CmdQueryCountFail",
                      "Number of failed query commands executed since last reset",
                      "Commands"));

            m_diagIDs.CmdQueryCountSuccess = cnt++;
            m_diagnostics.Add(new DCMDiagnosticCounter("CmdQueryCountSuccess",
                      "Number of successful query commands executed since last reset",
                      "Commands"));

            m_diagIDs.CmdQueuedAvgDuration = cnt++;
            m_diagnostics.Add(new DCMDiagnosticDurationAvg("CmdQueuedAvgDuration",
                      "Average length of time a command spent in the DCM queue.",
                      "msecs"));

            m_diagIDs.CmdQueuedLastDuration = cnt++;
            m_diagnostics.Add(new DCMDiagnosticDuration("CmdQueuedLastDuration",
                      "Length of time the last command spent in the DCM queue",
                      "msecs"));

            m_diagIDs.CmdQueuedMaxDuration = cnt++;
            m_diagnostics.Add(new DCMDiagnosticDurationMax("CmdQueuedMaxDuration",
                      "Max length of time a command spends in the DCM queue",
                      "msecs"));

            m_diagIDs.ConnectionAvgDuration = cnt++;
            m_diagnostics.Add(new DCMDiagnosticDurationAvg("ConnectionAvgDuration",
                      "Average length of time a connection is open",
                      "msecs"));

            m_diagIDs.ConnectionCount = cnt++;
            m_diagnostics.Add(new DCMDiagnosticCounter("ConnectionCount",
                      "Total number of connections since last reset",
                      "Connections"));

            m_diagIDs.ConnectionCountFail = cnt++;
            m_diagnostics.Add(new DCMDiagnosticCounter("ConnectionCountFail",
                      "Total number of failed connections since last reset",
                      "Connections"));

            m_diagIDs.ConnectionCountSuccess = cnt++;
            m_diagnostics.Add(new DCMDiagnosticCounter("ConnectionCountSuccess",
                      "Total number of successful connections since last reset",
                      "Connections"));

            m_diagIDs.ConnectionMaxDuration = cnt++;
            m_diagnostics.Add(new DCMDiagnosticDurationMax("ConnectionMaxDuration",
                      "Max length of time a connection is open",
                      "msecs"));

            m_diagIDs.ConnectionName = cnt++;
            m_diagnostics.Add(new DCMDiagnosticString("ConnectionName",
                    "Client assigned connection name",
                    ""));
            m_diagnostics[m_diagIDs.ConnectionName].CanReset = false;

            m_diagIDs.QueueCurCount = cnt++;
            m_diagnostics.Add(new DCMDiagnosticCounter("QueueCurCount",
                      "Current number of entries in queue.",
                      "Entries"));
            m_diagnostics[m_diagIDs.QueueCurCount].CanReset = false;

            m_diagIDs.QueueMaxCount = cnt++;
            m_diagnostics.Add(new DCMDiagnosticCounterMax("QueueMaxCount",
                      "Max number of entries in the queue since last reset",
                      "Entries"));

            m_diagIDs.TransCount = cnt++;
            m_diagnostics.Add(new DCMDiagnosticCounter("TransCount",
                      "Number of transactions executed since last reset.",
                      "Transactions"));

            m_diagIDs.TransCountFail = cnt++;
            m_diagnostics.Add(new DCMDiagnosticCounter("TransCountFail",
                      "Number of failed transactions executed since last reset.",
                      "Transactions"));

            m_diagIDs.TransCountSuccess = cnt++;
            m_diagnostics.Add(new DCMDiagnosticCounter("TransCountSuccess",
                      "Number of successful transactions executed since last reset",
                      "Transactions"));

            m_diagIDs.TransExecuteAvgDuration = cnt++;
            m_diagnostics.Add(new DCMDiagnosticDurationAvg("TransExecuteAvgDuration",
                      "Average length of time a transaction takes to execute after being dequeued",
                      "msecs"));

            m_diagIDs.TransExecuteLastDuration = cnt++;
            m_diagnostics.Add(new DCMDiagnosticDuration("TransExecuteLastDuration",
                      "Length of time it took for the last command to be executed by the DCM after being dequeued",
                      "msecs"));

            m_diagIDs.TransExecuteLastTime = cnt++;
            m_diagnostics.Add(new DCMDiagnosticAbsoluteTime(dcm.m_dcmStartTime, "TransExecuteLastTime",
                      "Absolute time when the last transaction completed execution",
                      ""));
            m_diagnostics[m_diagIDs.TransExecuteLastTime].CanReset = false;

            m_diagIDs.TransExecuteMaxDuration = cnt++;
            m_diagnostics.Add(new DCMDiagnosticDurationMax("TransExecuteMaxDuration",
                      "Max length of time a transaction takes to execute after being dequeued.",
                      "msecs"));

            m_diagIDs.TransQueuedAvgDuration = cnt++;
            m_diagnostics.Add(new DCMDiagnosticDurationAvg("TransQueuedAvgDuration",
                      "Average length of time a transaction spent in the DCM queue since last reset",
                      "msecs"));

            m_diagIDs.TransQueuedLastDuration = cnt++;
            m_diagnostics.Add(new DCMDiagnosticDuration("TransQueuedLastDuration",
                      "Length of time the last transaction spent in the DCM queue",
                      "msecs"));

            m_diagIDs.TransQueuedMaxDuration = cnt++;
            m_diagnostics.Add(new DCMDiagnosticDurationMax("TransQueuedMaxDuration",
                      "Max length of time a transaction spends in the DCM queue",
                      "msecs"));

        }



        /// <summary>
        /// Runs only when Dispose was not called. It logs that fact and calls Dispose(false), which
        /// marks the object disposed but releases nothing else.
        /// </summary>
        ~DCMConnection()
        {
            Logger.LogCtorDtor(String.Format("~DCMConnection() - Dispose method for DCMConnection was not called"));
            Dispose(false);
        }

        //
        // Public interface
        //

        public Boolean isValid
        {
            // The only public member that does not throw after disposal, so callers can test it
            // first.
            get { return !m_disposed; }
        }

        public DbConnection ADODbConnection
        {
            get
            {
                if (m_disposed)
                {
                    throw new ObjectDisposedException("DCMConnection");
                }
                return m_DbConnection;
            }
        }

        public DCMConnectionStatus ConnectionStatus
        {
            get
            {
                if (m_disposed)
                {
                    throw new ObjectDisposedException("DCMConnection");
                }
                return m_ConnectionStatus;
            }
        }

        public Exception ConnectionException
        {
            get
            {
                if (m_disposed)
                {
                    throw new ObjectDisposedException("DCMConnection");
                }
                return m_ConnectionException;
            }
        }


        /// <summary>
        /// Setting the name also updates the ConnectionName diagnostic string, so diagnostic tables
        /// show the label the client chose.
        /// </summary>
        public string ConnectionName
        {
            get
            {
                if (m_disposed)
                {
                    throw new ObjectDisposedException("DCMConnection");
                }
                return m_ConnectionName;
            }
            set
            {
                if (m_disposed)
                {
                    throw new ObjectDisposedException("DCMConnection");
                }
                m_ConnectionName = value;
                m_diagnostics[m_diagIDs.ConnectionName].Value = value;
            }
        }
        /// <summary>
        /// The setter raises m_bConnectionTimeout, so from the next open on, RebuildConnectionStr
        /// replaces any timeout present in the connection string.
        /// </summary>
        public int ConnectionTimeout
        {
            get
            {
                if (m_disposed)
                {
                    throw new ObjectDisposedException("DCMConnection");
                }
                return m_ConnectionTimeout;
            }
            set
            {
                if (m_disposed)
                {
                    throw new ObjectDisposedException("DCMConnection");
                }
                m_bConnectionTimeout = true;
                m_ConnectionTimeout = value;
            }
        }

        /// <summary>
        /// Only stored here; the provider connection sees the new value the next time OpenInternal
        /// rebuilds its string.
        /// </summary>
        public string ConnectionString
        {
            get
            {
                if (m_disposed)
                {
                    throw new ObjectDisposedException("DCMConnection");
                }
                return m_ConnString;
            }
            set
            {
                if (m_disposed)
                {
                    throw new ObjectDisposedException("DCMConnection");
                }
                m_ConnString = value;
            }
        }
        /// <summary>
        /// Chooses which password is used: true means SecureImpersonatePassword, false means
        /// ImpersonatePassword.
        /// </summary>
        public Boolean SecurePassword
        {
            get
            {
                if (m_disposed)
                {
                    throw new ObjectDisposedException("DCMConnection");
                }
                return m_secure;
            }

            set
            {
                if (m_disposed)
                {
                    throw new ObjectDisposedException("DCMConnection");
                }
                // Only a real change forces a new logon, so setting the same value again keeps the
                // cached logon token and validation result.
                if (m_secure != value)
                {
                    m_bDoLogon = true;
                }
                m_secure = value;
            }
        }

        /// <summary>
        /// When false, Impersonating returns true at once and every other impersonation setting is
        /// ignored.
        /// </summary>
        public Boolean Impersonate
        {
            get
            {
                if (m_disposed)
                {
                    throw new ObjectDisposedException("DCMConnection");
                }
                return m_Impersonate;
            }

            set
            {
                if (m_disposed)
                {
                    throw new ObjectDisposedException("DCMConnection");
                }
                if (m_Impersonate != value)
                {
                    m_bDoLogon = true;
                }
                m_Impersonate = value;
            }
        }
        public string ImpersonateDomainName
        {
            get
            {
                if (m_disposed)
                {
                    throw new ObjectDisposedException("DCMConnection");
                }
                return m_ImpersonateDomainName;
            }
            set
            {
                if (m_disposed)
                {
                    throw new ObjectDisposedException("DCMConnection");
                }
                if (m_ImpersonateDomainName != value)
                {
                    m_bDoLogon = true;
                }
                m_ImpersonateDomainName = value;
            }
        }

        public string ImpersonateUserName
        {
            get
            {
                if (m_disposed)
                {
                    throw new ObjectDisposedException("DCMConnection");
                }
                return m_ImpersonateUserName;
            }
            set
            {
                if (m_disposed)
                {
                    throw new ObjectDisposedException("DCMConnection");
                }
                if (m_ImpersonateUserName != value)
                {
                    m_bDoLogon = true;
                }
                m_ImpersonateUserName = value;
            }
        }
        /// <summary>
        /// Held by reference, not copied, so the caller's SecureString must stay undisposed until
        /// the logon has happened.
        /// </summary>
        public SecureString SecureImpersonatePassword
        {
            get
            {
                if (m_disposed)
                {
                    throw new ObjectDisposedException("DCMConnection");
                }
                return m_SecurempersonatePassword;
            }
            set
            {
                if (m_disposed)
                {
                    throw new ObjectDisposedException("DCMConnection");
                }
                // SecureString has no value equality, so this compares references: assigning a
                // different instance with the same characters still forces a new logon.
                if (m_SecurempersonatePassword != value)
                {
                    m_bDoLogon = true;
                }
                m_SecurempersonatePassword = value;
            }

        }
        /// <summary>
        /// Plain-text password used when SecurePassword is false.
        /// </summary>
        public string ImpersonatePassword
        {
            get
            {
                if (m_disposed)
                {
                    throw new ObjectDisposedException("DCMConnection");
                }
                return m_ImpersonatePassword;
            }
            set
            {
                if (m_disposed)
                {
                    throw new ObjectDisposedException("DCMConnection");
                }
                if (m_ImpersonatePassword != value)
                {
                    m_bDoLogon = true;
                }
                m_ImpersonatePassword = value;
            }
        }
        /// <summary>
        /// Only used when the selected password is empty; zero means no token, and a logon is then
        /// attempted with the empty password.
        /// </summary>
        public int ImpersonateToken
        {
            get
            {
                if (m_disposed)
                {
                    throw new ObjectDisposedException("DCMConnection");
                }
                return m_ImpersonateToken;
            }
            set
            {
                if (m_disposed)
                {
                    throw new ObjectDisposedException("DCMConnection");
                }
                if (m_ImpersonateToken != value)
                {
                    m_bDoLogon = true;
                }
                m_ImpersonateToken = value;
            }
        }
        /// <summary>
        /// The setter raises m_bMaxConnections, so RebuildConnectionStr writes this value as "max
        /// pool size" and hands it to the manager's thread-pool adjustment.
        /// </summary>
        public int MaxConnections
        {
            get
            {
                if (m_disposed)
                {
                    throw new ObjectDisposedException("DCMConnection");
                }
                return m_MaxConnections;
            }
            set
            {
                if (m_disposed)
                {
                    throw new ObjectDisposedException("DCMConnection");
                }
                m_bMaxConnections = true;
                m_MaxConnections = value;
            }
        }

        /// <summary>
        /// Not guarded by the disposed check, unlike the public properties.
        /// </summary>
        internal string DbProviderName
        {
            get
            {
                return m_dbProviderName;
            }
        }

        public DCMProviderType ProviderType
        {
            get
            {
                if (m_disposed)
                {
                    throw new ObjectDisposedException("DCMConnection");
                }
                return m_dbProviderType;
            }
        }
        public object Tag
        {
            get
            {
                if (m_disposed)
                {
                    throw new ObjectDisposedException("DCMConnection");
                }
                return m_Tag;
            }
            set
            {
                if (m_disposed)
                {
                    throw new ObjectDisposedException("DCMConnection");
                }
                m_Tag = value;
            }
        }

        /// <summary>
        /// The provider command comes from this connection's own DbConnection, so it runs on the
        /// same connection; the execute type is stored on the wrapper for later use.
        /// </summary>
        public DCMCommand CreateCommand(DCMExecuteType executeType)
        {
            if (m_disposed)
            {
                throw new ObjectDisposedException("DCMConnection");
            }
            DCMCommand cmd = new DCMCommand(m_DbConnection.CreateCommand(), this);
            cmd.m_ExecuteType = executeType;
            return cmd;
        }

        /// <summary>
        /// Passes the provider name so the transaction wrapper knows which provider it works with.
        /// </summary>
        public DCMTransaction CreateTransaction()
        {
            if (m_disposed)
            {
                throw new ObjectDisposedException("DCMConnection");
            }
            DCMTransaction tx = new DCMTransaction(m_dbProviderName, this);
            return tx;
        }

        //
        // Internal interface
        //

        internal void OpenInternal()
        {
            // Opens the provider connection only when it is Closed. If it is already Open, the
            // status is just set to Connected; any other provider state leaves both the connection
            // and the status unchanged. Every attempt from Closed increments ConnectionCount both
            // here and in the manager, and ends in exactly one success or fail count.
            // Impersonation happens before the open, so the connection is made under the
            // impersonated identity.
            Logger.LogEntryExit("Entered DCMConnection::OpenInternal()");

            DCMConnectionMgr dcm = DCMConnectionMgr.Instance();

            Logger.LogTrace(String.Format("Processing DCMConnection open"));
            // DbConnection has the same properties that are on snapshot; hence action is common for all provides

            if (m_DbConnection.State == ConnectionState.Closed)
            {
                // Both counters are updated inside one lock on the manager's collection, which is
                // the single lock that guards all diagnostics.
                lock (dcm.m_diagnostics)
                {
                    // Update open connection diagnostics
                    dcm.m_diagnostics[dcm.m_diagIDs.ConnectionCount].Increment();
                    m_diagnostics[m_diagIDs.ConnectionCount].Increment();
                }

                m_ConnectionStatus = DCMConnectionStatus.Connecting;

                if (Impersonating() == false)
                {
                    lock (dcm.m_diagnostics)
                    {
                        // Update open connection diagnostics
                        dcm.m_diagnostics[dcm.m_diagIDs.ConnectionCountFail].Increment();
                        m_diagnostics[m_diagIDs.ConnectionCountFail].Increment();
                    }

                    // On impersonation failure the open is skipped entirely, and
                    // ConnectionException tells the caller why.
                    m_ConnectionStatus = DCMConnectionStatus.Disconnected; ;
                    Exception exc = new Exception("Impersonating Failure.");

                    // Logging is done by Impersonating() function; but should still set m_ConnectionException
                    m_ConnectionException = exc;


                    dcm.LogCustomDCMConnection(String.Format("Open() of DCMConnection failed: Impersonating Failure."));
                    return;
                }

                // The string is rebuilt on every open, so timeout, pool-size and credential
                // settings changed since the last open are applied now.
                RebuildConnectionStr();

                // Open failures are caught and recorded rather than thrown; callers must read
                // ConnectionStatus or ConnectionException to learn the result.
                try
                {
                    // The password in the logged string is masked by HidePassword.
                    Logger.LogTrace(String.Format("Opening DCMConnection :  [{0}]  {1}", m_ConnectionName, HidePassword(m_DbConnection.ConnectionString)));

                    m_DbConnection.Open();
                    m_ConnectionException = null;
                }
                catch (DbException e)
                {
                    m_ConnectionStatus = DCMConnectionStatus.Disconnected;
                    // Set reason why did not open
                    Logger.LogInfo(String.Format("Open() of DCMConnection failed: '{0}'", e.Message));
                    m_ConnectionException = e;
                }
                catch (Exception e)
                {
                    m_ConnectionStatus = DCMConnectionStatus.Disconnected;
                    Logger.LogWarning(String.Format("Open() in DCMConnection failed: '{0}'", e.Message));
                    m_ConnectionException = e;
                }

                // Success is judged from the provider's State after the attempt, not from whether
                // an exception was thrown.
                if (m_DbConnection.State == ConnectionState.Open)
                {
                    Logger.LogTrace(String.Format("Opening DCMConnection Success"));
                    lock (dcm.m_diagnostics)
                    {
                        // Update successful open diagnostics
                        m_diagnostics[m_diagIDs.ConnectionCountSuccess].Increment();

                        // Set when the connection succesfully opened time
                        m_diagnostics[m_diagIDs.ConnectionMaxDuration].Start();
                        // The duration entries start timing here, and CloseInternal stops them;
                        // m_connectionLastStart is kept separately so the elapsed time can be
                        // pushed into the manager's average.
                        m_diagnostics[m_diagIDs.ConnectionAvgDuration].Start();
                        m_connectionLastStart = DateTime.Now;

                        // Update total successful open diagnostics in ConnectionManager
                        dcm.m_diagnostics[dcm.m_diagIDs.ConnectionCurrentActiveCount].Increment();
                        // The manager's active count goes up only on a successful open, and
                        // CloseInternal takes it down only while the status is Connected, which
                        // keeps the two in step.
                        dcm.m_diagnostics[dcm.m_diagIDs.ConnectionCountSuccess].Increment();
                    }

                    m_ConnectionStatus = DCMConnectionStatus.Connected;
                }
                else
                {
                    Logger.LogTrace(String.Format("Opening DCMConnection Failed"));
                    lock (dcm.m_diagnostics)
                    {
                        // Update failed open diagnostics
                        dcm.m_diagnostics[dcm.m_diagIDs.ConnectionCountFail].Increment();
                        m_diagnostics[m_diagIDs.ConnectionCountFail].Increment();
                    }

                    m_ConnectionStatus = DCMConnectionStatus.Disconnected;
                }
            }
            else if (m_DbConnection.State == ConnectionState.Open)
            {
                // An already-open connection counts neither as an attempt nor as a success.
                Logger.LogTrace(String.Format("DCMConnection already open"));
                m_ConnectionStatus = DCMConnectionStatus.Connected;
            }


            Logger.LogEntryExit("Exited DCMConnection::OpenInternal()");


        }

        /// <summary>
        /// Builds the provider connection string from m_ConnString. It normalizes integrated
        /// security, applies the client's timeout and pool size when their setters were used, and
        /// tells the manager the effective pool size. For example,
        /// "Server=s;Trusted_Connection=yes;User ID=u;Password=p" loses all three credential keys
        /// and gains integrated security set to true, or to sspi for the OleDb provider.
        /// </summary>
        internal void RebuildConnectionStr()
        {

            DCMConnectionMgr dcm = DCMConnectionMgr.Instance();

            DbConnectionStringBuilder connectionStringBuilder = new DbConnectionStringBuilder();
            // DbConnectionStringBuilder matches keys without regard to case, so "Integrated
            // Security" and "integrated security" are the same key.
            connectionStringBuilder.ConnectionString = m_ConnString;

            string sIntegratedSecurity = string.Empty;

            // "integrated security" takes precedence; "trusted_connection" is only consulted when
            // the first is absent. The value is lowercased, so "True", "SSPI" and "Yes" all match
            // below.
            if (connectionStringBuilder.ContainsKey("integrated security"))
                sIntegratedSecurity = connectionStringBuilder["integrated security"].ToString().ToLower();
            else if (connectionStringBuilder.ContainsKey("trusted_connection"))
                sIntegratedSecurity = connectionStringBuilder["trusted_connection"].ToString().ToLower();


            if (sIntegratedSecurity == "true" ||
                sIntegratedSecurity == "sspi" ||
                sIntegratedSecurity == "yes")
            {
                // Any explicit user ID and password are dropped, so Windows authentication of the
                // current or impersonated identity is used.
                connectionStringBuilder.Remove("trusted_connection");
                connectionStringBuilder.Remove("integrated security");
                connectionStringBuilder.Remove("password");
                connectionStringBuilder.Remove("User ID");

                // OleDb expects "sspi" for this keyword, while the other providers get "true".
                if (m_dbProviderName == "System.Data.OleDb")
                {
                    connectionStringBuilder["integrated security"] = "sspi";
                }
                else
                {
                    connectionStringBuilder["integrated security"] = "true";
                }
            }

            // If user specifies a ConnectionTimeout, then add that to the connection string.
            // If not , just leave the existing connection timeout in the connection string for the connection.
            if (m_bConnectionTimeout)
            {
                // Applied to every provider except OracleConnection, which the comment below says
                // does not accept this option.
                if (m_DbConnection.GetType() !=
                        typeof(System.Data.OracleClient.OracleConnection))
                {
                    // Both spellings are removed first, so only one timeout key remains, written
                    // as "connect timeout".
                    connectionStringBuilder.Remove("connection timeout");
                    connectionStringBuilder.Remove("connect timeout");

                    // The connectiontimeout option is not valid when using the OracleClient provider. 
                    connectionStringBuilder["connect timeout"] = m_ConnectionTimeout;
                }

            }

            // An existing "max pool size" entry is replaced by the client's value.
            if (m_bMaxConnections)
            {
                connectionStringBuilder.Remove("max pool size");
                connectionStringBuilder["max pool size"] = m_MaxConnections;
            }

            // 100 is used when the string has no pool size. The value goes through
            // Convert.ToInt16, so a pool size outside the Int16 range makes that conversion throw.
            Int16 iMaxPoolSize = 100;
            object oMaxPoolSize;
            if (connectionStringBuilder.TryGetValue("max pool size", out oMaxPoolSize))
            {
                iMaxPoolSize = Convert.ToInt16(oMaxPoolSize);
            }

            // The effective pool size is handed to the manager, which the constructor also called
            // with 400.
            dcm.AdjustThreadPoolThreads(iMaxPoolSize);

            // Assigned only at the end, so the provider sees one complete string; OpenInternal
            // calls this while the connection is Closed.
            m_DbConnection.ConnectionString = connectionStringBuilder.ConnectionString;

        }

        /// <summary>
        /// Closes the provider connection if it is Open. When the status was Connected, it also
        /// stops the duration timers, lowers the manager's active count and pushes this open period
        /// into the manager's average and max durations. The status changes here only when the
        /// provider connection is found already Closed or Broken.
        /// </summary>
        internal void CloseInternal()
        {
            // Close the connection that was opened previously...

            Logger.LogEntryExit("Entered DCMConnection::InternalClose()");

            // The manager's diagnostics are updated inside the same lock OpenInternal uses.
            DCMConnectionMgr dcm = DCMConnectionMgr.Instance();

            // Update internal state (handles case where DB goes down on us).
            if (m_ConnectionStatus == DCMConnectionStatus.Connected)
            {
                // Timing work is done only when Connected, so a connection that never opened does
                // not decrement the active count or skew the averages.
                Logger.LogTrace(String.Format("Closing DCMConnection..."));
                lock (dcm.m_diagnostics)
                {

                    m_diagnostics[m_diagIDs.ConnectionMaxDuration].Stop();
                    m_diagnostics[m_diagIDs.ConnectionAvgDuration].Stop();

                    dcm.m_diagnostics[dcm.m_diagIDs.ConnectionCurrentActiveCount].Decrement();

                    // Elapsed time since the open that succeeded. For example, a connection opened
                    // 2.5 seconds ago adds 2500 msecs to the manager's average.
                    TimeSpan dur = DateTime.Now - m_connectionLastStart;
                    Double newDuration = (Double)dur.TotalMilliseconds;
                    dcm.m_diagnostics[dcm.m_diagIDs.ConnectionAvgDuration].SetCalculatedValue = newDuration;

                    // The manager's max is fed this connection's own max entry, read after Stop
                    // above, rather than the duration just computed.
                    Double maxDuration = (Double)m_diagnostics[m_diagIDs.ConnectionMaxDuration].Value;
                    dcm.m_diagnostics[dcm.m_diagIDs.ConnectionMaxDuration].SetCalculatedValue = maxDuration;
                }




                // A provider connection that is already Closed or Broken while the status still
                // says Connected means the database dropped it, and the status is corrected.
                if (m_DbConnection.State == ConnectionState.Closed
                    || m_DbConnection.State == ConnectionState.Broken)
                {
                    Logger.LogWarning(String.Format("Detected abnormal disconnect with database, connection failed"));
                    m_ConnectionStatus = DCMConnectionStatus.Disconnected;
                }
            }

            // Close is called only on an Open connection, so calling CloseInternal twice does no
            // harm.
            if (m_DbConnection.State == ConnectionState.Open)
            {
                m_DbConnection.Close();
                Logger.LogTrace(String.Format("Closing DCMConnection :  [{0}]", m_ConnectionName));
                Logger.LogTrace(String.Format("Close DCMConnection success"));
            }


            Logger.LogEntryExit("Exited DCMConnection::InternalClose()");
        }

        /// <summary>
        /// Copies the per-connection diagnostics into a DataTable inside the diagnostics lock, so
        /// counters cannot change halfway through the copy.
        /// </summary>
        internal DataTable CreateDiagnosticTable()
        {
            DCMConnectionMgr dcm = DCMConnectionMgr.Instance();

            // The table name carries the unique id, for example "Connection_7", so tables from
            // several connections can sit in one DataSet without clashing.
            string diagTableName = "Connection_" + m_uniqueDiagID.ToString();
            DataTable dt;

            lock (dcm.m_diagnostics)
            {
                dt = m_diagnostics.CreateDataTable(diagTableName);
            }

            return dt;
        }

        /// <summary>
        /// Returns a new DataSet holding one snapshot table; later counter changes do not show in
        /// it.
        /// </summary>
        public DataSet GetDiagnostics()
        {
            if (m_disposed)
            {
                throw new ObjectDisposedException("DCMConnection");
            }

            DataSet ds = new DataSet();
            DataTable dt = CreateDiagnosticTable();
            ds.Tables.Add(dt);
            return ds;
        }

        /// <summary>
        /// The collection's Reset decides what to clear for each entry; the constructor marked four
        /// entries CanReset = false.
        /// </summary>
        public void ResetDiagnostics()
        {
            DCMConnectionMgr dcm = DCMConnectionMgr.Instance();

            if (m_disposed)
            {
                throw new ObjectDisposedException("DCMConnection");
            }

            lock (dcm.m_diagnostics)
            {
                m_diagnostics.Reset();
            }
        }

        /// <summary>
        /// Masks the first password value in a connection string for logging. For
        /// "Server=s;Password=abc;X=1", "PASSWORD" is found at 9, the next ';' at 21, giving
        /// "Password=abc"; the text from '=' on is "=abc", which is replaced with "=***", producing
        /// "Server=s;Password=***;X=1". A string with no password key is returned unchanged.
        /// </summary>
        private string HidePassword(string conString)
        {
            string hiddenCon = conString;
            // The search is done on an uppercased copy, so "password", "Password" and "PASSWORD"
            // all match; "PWD" is tried only when no "PASSWORD" is found.
            int iPasswordIndex = hiddenCon.ToUpper().IndexOf("PASSWORD");
            if (iPasswordIndex < 0)
            {
                iPasswordIndex = hiddenCon.ToUpper().IndexOf("PWD");
            }

            if (iPasswordIndex >= 0)
            {
                // find the next semi colon delimiter
                int iSemiColonIndex = hiddenCon.IndexOf(";", iPasswordIndex);
                // When no ';' follows, the password runs to the end of the string.
                if (iSemiColonIndex <= 0)
                {
                    iSemiColonIndex = hiddenCon.Length;
                }

                if (iSemiColonIndex > 0)
                {
                    // Holds the whole "key=value" pair, which is used below to locate and replace
                    // the value.
                    string passwordString = hiddenCon.Substring(iPasswordIndex, iSemiColonIndex - iPasswordIndex);
                    int iEqualsIndex = passwordString.IndexOf("=");
                    int iPasswordLength = passwordString.Length;
                    if (iEqualsIndex > 0 && iPasswordLength > 0)
                    {

                        // Starts at the '=' itself, so the replacement "=***" keeps the key
                        // followed by '='.
                        string actualPassword = passwordString.Substring(iEqualsIndex, iPasswordLength - iEqualsIndex);

                        string hiddenPassword = passwordString.Replace(actualPassword, "=***");

                        // Replace acts on every copy of the pair in the string, not only the first
                        // one found.
                        hiddenCon = hiddenCon.Replace(passwordString, hiddenPassword);
                    }
                }
            }
            return hiddenCon;
        }

        /// <summary>
        /// Returns true when impersonation is off. Otherwise it validates the credentials, logs on
        /// again if m_bDoLogon is set, undoes any earlier impersonation and impersonates the cached
        /// logon token. A false result makes OpenInternal skip the open. The thread keeps
        /// impersonating after this returns until RevertToUser or Dispose runs.
        /// </summary>
        private bool Impersonating()
        {
            bool bSuccess = true;

            Logger.LogEntryExit("Entered DCMConnection::Impersonating()");

            if (m_Impersonate)
            {
                // Validation is cached while m_bDoLogon stays false, so repeated opens with
                // unchanged settings do not query the directory each time.
                if (IsValidUser() == false)
                {
                    return bSuccess = false;
                }

                Logger.LogTrace("Processing Impersonate user");
                if (m_bDoLogon)
                {
                    // The old handle is closed before a new logon so it is not leaked.
                    if (m_logonToken != IntPtr.Zero)
                    {
                        Logger.LogTrace("Releasing old logon token.");
                        CloseHandle(m_logonToken);
                        m_logonToken = IntPtr.Zero;
                    }
                    Logger.LogTrace("ImpersonateFR...");
                    // use m_SecureString if secure is true
                    IntPtr logonToken = IntPtr.Zero;
                    if (m_secure)
                    {
                        logonToken = ImpersonateFR(m_ImpersonateUserName, m_SecurempersonatePassword, m_ImpersonateDomainName, m_ImpersonateToken);
                    }
                    else
                    {
                        logonToken = ImpersonateFR(m_ImpersonateUserName, m_ImpersonatePassword, m_ImpersonateDomainName, m_ImpersonateToken);
                    }
                    Logger.LogTrace("ImpersonateFR Done.");

                    // The token is cached and the logon flag cleared only on a positive handle.
                    // Otherwise m_bDoLogon stays set, the old token is already released, and the
                    // next call tries again.
                    if (logonToken.ToInt32() > 0)
                    {
                        m_logonToken = logonToken;
                        m_bDoLogon = false;
                    }
                }
                Logger.LogTrace("RevertToUser...");
                // Any impersonation still active from an earlier open is undone first, so contexts
                // are not stacked.
                RevertToUser();
                Logger.LogTrace("RevertToUser Done.");

                if (m_logonToken.ToInt32() > 0)
                {
                    // The identity is built from the cached token, which this object still owns
                    // and closes later.
                    WindowsIdentity wi = new WindowsIdentity(m_logonToken);
                    try
                    {
                        Logger.LogTrace("Impersonating...");
                        m_winImpContext = wi.Impersonate();
                        Logger.LogTrace("Impersonate Done");
                    }
                    catch (SecurityException e)
                    {
                        Logger.LogTrace("Impersonate Failed");
                        if (e.DenySetInstance != null)
                        {
                            Logger.LogWarning(String.Format("Unable to impersonate user '{0}\\{1}': {2}", m_ImpersonateDomainName, m_ImpersonateUserName, (e.DenySetInstance).ToString()));
                        }
                        else
                        {
                            Logger.LogWarning(String.Format("Unable to impersonate user '{0}\\{1}': {2}", m_ImpersonateDomainName, m_ImpersonateUserName, e.Message));
                        }
                        // Raising m_bDoLogon forces a fresh validation and logon on the next open
                        // after a refused impersonation.
                        m_bDoLogon = true;
                        bSuccess = false;
                    }
                }
                else
                {
                    Logger.LogTrace("Impersonate Failed");
                    bSuccess = false;
                }

            }

            Logger.LogEntryExit("Exited DCMConnection::Impersonating()");

            return bSuccess;
        }

        // This function validates the user credentials against different available contexts in the following order  
        // Domain level Validation
        // Machine level Validation : If user provided username & password donot correspond to domain
        // Application directory Validation : if user provided username & passeord dont correspond to machine.
        private bool m_IsValidUser = false;
        
        /// <summary>
        /// Aliases that IsValidUser maps to the local machine name before trying machine-level
        /// validation.
        /// </summary>
        const string LOCAL_MACHINE_NAME = "(local)";
        const string LOCAL_HOST_NAME = "localhost";
        /// <summary>
        /// Win32 LogonUser values used by ImpersonateFR: logon type 9 is new credentials, provider
        /// 3 is the WinNT50 provider.
        /// </summary>
        private const int LOGON32_LOGON_NEW_CREDENTIALS = 9;
        private const int LOGON32_PROVIDER_WINNT50 = 3;
        /// <summary>
        /// Tries the domain context first. Only if that context cannot be created does it try the
        /// machine context, with "(local)", "." or "localhost" replaced by the machine name, and
        /// then the application directory. The result is left in m_IsValidUser and cached until the
        /// next credential change.
        /// </summary>
        private bool IsValidUser()
        {
            // A cached positive result is reused only while no credential setting has changed.
            if (m_IsValidUser && !m_bDoLogon)
            {
                return true;
            }
            m_IsValidUser = false;
            // ValidateUserCredentials returns false only when the context could not be created.
            // Wrong credentials in a reachable domain still return true, so the machine and
            // application-directory contexts are not tried in that case.
            if (ValidateUserCredentials(ContextType.Domain, m_ImpersonateDomainName) == false)
            {
                string domainName = m_ImpersonateDomainName;
                if (string.Equals( m_ImpersonateDomainName, LOCAL_MACHINE_NAME, StringComparison.OrdinalIgnoreCase) || 
                    string.Equals(m_ImpersonateDomainName, ".") || 
                    string.Equals(m_ImpersonateDomainName, LOCAL_HOST_NAME, StringComparison.OrdinalIgnoreCase))
                {
                    domainName = System.Environment.MachineName;
                }

                if (ValidateUserCredentials(ContextType.Machine, domainName) == false)
                {
                    // The last fallback; its return value is not needed, because m_IsValidUser
                    // already holds the outcome.
                    ValidateUserCredentials(ContextType.ApplicationDirectory, domainName);
                }
            }
            return m_IsValidUser;
        }

        /// <summary>
        /// The return value tells whether the PrincipalContext could be created and used, while the
        /// credential check result goes into m_IsValidUser. An exception thrown by
        /// ValidateCredentials itself is caught inside, sets m_IsValidUser to false, and still
        /// returns true.
        /// </summary>
        private bool ValidateUserCredentials(ContextType context, string domainName)
        {
            bool success = true;
            try
            {
                using (PrincipalContext pc = new PrincipalContext(context, domainName))
                {
                    try
                    {
                        // The secure password is turned into a managed string here, because
                        // ValidateCredentials takes a string.
                        if (m_secure)
                        {
                            m_IsValidUser = pc.ValidateCredentials(m_ImpersonateUserName, SecureStringToString(m_SecurempersonatePassword));
                        }
                        else
                        {
                            m_IsValidUser = pc.ValidateCredentials(m_ImpersonateUserName, m_ImpersonatePassword);
                        }
                    }
                    catch (System.Exception e)
                    {
                        m_IsValidUser = false;
                        Logger.LogWarning("Failed in ValidateCredentials due to following reason: " + e.Message);
                    }
                }
            }
            catch (Exception e)
            {
                success = false;
                // Only the final context in the chain logs a warning and clears m_IsValidUser;
                // failures of the earlier contexts just pass control to the next one.
                if (context == ContextType.ApplicationDirectory)
                {
                    m_IsValidUser = false;
                    Logger.LogWarning("Failed in ValidateUserCredentials in setting the PrincipalContext due to following reason: " + e.Message);
                }
            }
            return success;
        }
        /// <summary>
        /// Copies the SecureString into unmanaged memory, builds a managed string from it, and
        /// zeroes and frees the buffer in finally, even when building the string fails.
        /// </summary>
        internal static string SecureStringToString(SecureString value)
        {
            IntPtr valuePtr = IntPtr.Zero;
            try
            {
                valuePtr = Marshal.SecureStringToGlobalAllocUnicode(value);
                return Marshal.PtrToStringUni(valuePtr);
            }
            finally
            {
                Marshal.ZeroFreeGlobalAllocUnicode(valuePtr);
            }
        }

        /// <summary>
        /// Gets an impersonation token for the given account from a SecureString password, or from
        /// a raw token when the password is empty and iToken is non-zero. The result is a duplicate
        /// at SecurityImpersonation level that the caller owns and must close, or IntPtr.Zero if
        /// duplication fails.
        /// </summary>
        private static IntPtr ImpersonateFR(string UserName, SecureString Password, string Domain, int iToken)
        {

            // return if the secure access token
            IntPtr token = new IntPtr(0);
            IntPtr token2 = new IntPtr(0);

            token = IntPtr.Zero;
            token2 = IntPtr.Zero;
            
            bool bUsingPassword = false;

            // Logs on when a password is present, and also when no token was given, in which case
            // an empty password is used.
            if ((Password != null && Password.Length > 0) || iToken == 0)
            {


                const int LOGON32_PROVIDER_DEFAULT = 0;
                // Logon type to be used for LocalUser
                const int LOGON32_LOGON_INTERACTIVE = 2;

                int logonType = LOGON32_LOGON_INTERACTIVE;

                // On OS major version 6 or later, new-credentials logon with the WinNT50 provider
                // is tried first; earlier versions start with interactive logon.
                if (System.Environment.OSVersion.Version.Major >= 6)
                {
                    logonType = LOGON32_LOGON_NEW_CREDENTIALS;
                }

                IntPtr passwordPtr = IntPtr.Zero;

                // The password is passed as an unmanaged Unicode buffer, so no managed copy of it
                // is created.
                passwordPtr = Marshal.SecureStringToGlobalAllocUnicode(Password);

                // Call LogonUser to obtain a handle to an access token.
                Logger.LogTrace("LogonUser Network...");
                // Uses the LogonUser overload that takes an IntPtr password.
                bool bReturnValue = LogonUser(UserName, Domain, passwordPtr,
                    logonType, LOGON32_PROVIDER_WINNT50, ref token);
                Logger.LogTrace("LogonUser Network Done");

                // If the first logon fails, interactive logon with the default provider is tried
                // once; its result is not checked, and token then stays zero if it fails too.
                if (bReturnValue == false)
                {
                    Logger.LogTrace("LogonUser Default");
                    logonType = LOGON32_LOGON_INTERACTIVE;
                    LogonUser(UserName, Domain, passwordPtr,
                         logonType, LOGON32_PROVIDER_DEFAULT, ref token);
                }

                // The unmanaged password copy is zeroed and freed right after the logon calls.
                Marshal.ZeroFreeGlobalAllocUnicode(passwordPtr);

                bUsingPassword = true;
            }
            else
            {
                // A caller-supplied token is used as is and is not closed below, because this
                // method does not own it.
                token = new IntPtr(iToken);
            }

            // Duplicating gives a handle at impersonation level that WindowsIdentity can use for
            // Impersonate.
            if (DuplicateToken(token, SECURITY_IMPERSONATION_LEVEL.SecurityImpersonation, ref token2) == false)
            {
                token2 = IntPtr.Zero;
            }

            // Only a token from LogonUser is closed here; the duplicate in token2 stays open for
            // the caller.
            if (bUsingPassword)
            {
                CloseHandle(token); //Returns a Boolean; if it fails, we re-use the token
            }


            return token2;
        }
        /// <summary>
        /// Same steps as the SecureString overload, but the plain-text password is passed straight
        /// to the string version of LogonUser.
        /// </summary>
        private static IntPtr ImpersonateFR(string UserName, string Password, string Domain, int iToken)
        {

            // return if the secure access token
            IntPtr token = new IntPtr(0);
            IntPtr token2 = new IntPtr(0);

            token = IntPtr.Zero;
            token2 = IntPtr.Zero;
            bool bUsingPassword = false;

            if ((Password != null && Password.Length > 0) || iToken == 0)
            {


                const int LOGON32_PROVIDER_DEFAULT = 0;
                // Logon type to be used for LocalUser
                const int LOGON32_LOGON_INTERACTIVE = 2;

                int logonType = LOGON32_LOGON_INTERACTIVE;

                if (System.Environment.OSVersion.Version.Major >= 6)
                {
                    logonType = LOGON32_LOGON_NEW_CREDENTIALS;
                }

                Logger.LogTrace("LogonUser Network...");
                
                // Uses the LogonUser overload that takes a managed string password.
                bool bReturnValue = LogonUser(UserName, Domain, Password,
                    logonType, LOGON32_PROVIDER_WINNT50, ref token);
                Logger.LogTrace("LogonUser Network Done");

                if (bReturnValue == false)
                {
                    Logger.LogTrace("LogonUser Default");
                    logonType = LOGON32_LOGON_INTERACTIVE;
                    LogonUser(UserName, Domain, Password,
                         logonType, LOGON32_PROVIDER_DEFAULT, ref token);
                }

                bUsingPassword = true;
            }
            else
            {
                token = new IntPtr(iToken);
            }

            if (DuplicateToken(token, SECURITY_IMPERSONATION_LEVEL.SecurityImpersonation, ref token2) == false)
            {
                token2 = IntPtr.Zero;
            }

            if (bUsingPassword)
            {
                CloseHandle(token); //Returns a Boolean; if it fails, we re-use the token
            }


            return token2;
        }

        /// <summary>
        /// Win32 LogonUser with a managed string password.
        /// </summary>
        [DllImport("ADVAPI32.dll", SetLastError = true)]
        public static extern bool LogonUser(String lpszUsername,
                                            String lpszDomain,
                                            String lpszPassword,
                                            int dwLogonType,
                                            int dwLogonProvider,
                                            ref IntPtr phToken);

        /// <summary>
        /// Win32 LogonUser with the password as an unmanaged buffer, used with SecureString data.
        /// </summary>
        [DllImport("advapi32.dll", SetLastError = true)]
        internal static extern bool LogonUser(
                String username,
                String domain,
                IntPtr  password,
                int logonType,
                int logonProvider,
                ref IntPtr token);


        /// <summary>
        /// Releases the Win32 handles returned by LogonUser and DuplicateToken.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern bool CloseHandle(IntPtr phToken);

        /// <summary>
        /// Members follow the Win32 SECURITY_IMPERSONATION_LEVEL order, so their implicit values 0
        /// to 3 match what DuplicateToken expects.
        /// </summary>
        public enum SECURITY_IMPERSONATION_LEVEL
        {
            SecurityAnonymous,
            SecurityIdentification,
            SecurityImpersonation,
            SecurityDelegation
        }

        /// <summary>
        /// Cached duplicated logon token owned by this connection; it is replaced in Impersonating
        /// and closed in Dispose.
        /// </summary>
        IntPtr m_logonToken = IntPtr.Zero;

        /// <summary>
        /// Win32 DuplicateToken, which copies a token at the requested impersonation level.
        /// </summary>
        [DllImport("ADVAPI32.dll", SetLastError = true)]
        public static extern bool DuplicateToken(IntPtr ExistingTokenHandle, SECURITY_IMPERSONATION_LEVEL ImpersonationLevel, ref IntPtr DuplicateTokenHandle);

        /// <summary>
        /// Undoes the current impersonation and disposes its context. With no active context it
        /// does nothing, so repeated calls are harmless.
        /// </summary>
        internal void RevertToUser()
        {
            if (m_winImpContext != null)
            {
                m_winImpContext.Undo();
                m_winImpContext.Dispose();
                m_winImpContext = null;
            }
        }

        #region IDisposable Members
        /// <summary>
        /// SuppressFinalize stops the finalizer from logging a missed Dispose once cleanup has run.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// The disposed flag is checked and set under lock(this), so cleanup runs at most once even
        /// when Dispose is called from several threads. From the finalizer (disposing false)
        /// nothing else is released.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            lock (this)
            {
                if (m_disposed)
                {
                    return;
                }
                m_disposed = true;
                m_IsValidUser = false;
            }

            if (disposing)
            {
                DCMConnectionMgr dcm = DCMConnectionMgr.Instance();

                // Set cancel to true:
                Queue<DCMWorkItem> ConnQueue = null;
                // Queued work items are only marked cancelled, under the manager lock, and are
                // left in the queue; reading m_bCancel is up to whatever dequeues them.
                lock (dcm)
                {
                    if (dcm.m_workItemQueues.ContainsKey(this))
                    {
                        ConnQueue = dcm.m_workItemQueues[this];
                        if (ConnQueue != null)
                        {
                            foreach (DCMWorkItem workItem in ConnQueue)
                            {
                                if (workItem != null)
                                {
                                    workItem.m_bCancel = true;
                                }
                            }
                        }
                    }
                }

                // Cancel all pending commands (if any exist).
                lock (m_commands)
                {
                    foreach (DCMCommand cmd in m_commands)
                    {
                        cmd.CancelInternal();
                    }
                }

                // Cancel all pending transactions (if any exist).
                lock (m_transactions)
                {
                    // After transactions are cancelled, the wait on m_workerThreadCompleteEvent
                    // blocks until any running work item signals completion, so the connection is
                    // not closed and disposed under it.
                    foreach (DCMTransaction tx in m_transactions)
                    {
                        tx.CancelInternal();
                    }
                }

                // Wait for any in process work items to complete - RCID Cancel
                m_workerThreadCompleteEvent.WaitOne();

                // If DCM is still there, remove this connection from the connection collection
                if (dcm != null)
                {
                    // Removed under the list lock, matching how the constructor added it, so the
                    // manager stops seeing this connection.
                    lock (dcm.m_connections)
                    {
                        dcm.m_connections.Remove(this); // remove the dcm connection entry from collection
                    }
                }


                // The collections are disposed and then set to null, so later use shows up as a
                // null reference rather than a silent no-op.
                if (m_transactions != null)
                {
                    lock (m_transactions)
                    {
                        m_transactions.Dispose();
                    }
                    m_transactions = null;
                }

                if (m_commands != null)
                {
                    lock (m_commands)
                    {
                        m_commands.Dispose();
                    }
                    m_commands = null;
                }

                // Close is called before Dispose on the provider connection, so an open connection
                // is closed first.
                if (m_DbConnection != null)
                {
                    m_DbConnection.Close();
                    m_DbConnection.Dispose();
                    m_DbConnection = null;
                }

                if (m_diagnostics != null)
                {
                    m_diagnostics.Dispose();
                    m_diagnostics = null;
                }

                // Closes the token kept by Impersonating; an impersonation context still active on
                // some thread is not undone here.
                if (m_logonToken != IntPtr.Zero)
                {
                    CloseHandle(m_logonToken);
                    m_logonToken = IntPtr.Zero;
                }

            }
        }
        #endregion
    }
}
