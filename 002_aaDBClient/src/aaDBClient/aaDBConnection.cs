using System;
using System.Collections.Generic;
using System.Collections;
using System.Data;
using ElleLix.Database.ConnectionManager;
using ElleLix.Diagnostics;

namespace aaDBClient
{
    /// <summary>
    /// An object abstraction around the DCM Connection object
    /// Provides connection management functions.
    /// DCMCommand and DCMTransaction objects require a valid DCMConnection object, and an aaDBConnection object is the 
    /// gatekeeper of valid DCMConnection objects.
    /// </summary>
    public class aaDBConnection : IDisposable
    {
        #region Contructors
        /// <summary>
        /// Creates a connection and the underlying DCM connection object.
        /// </summary>
        /// <param name="connectionString">The connection string used to create the DCM connection</param>
        internal aaDBConnection(string connectionString)
        {
            // With no type given, the connection is Sql, which maps to the ODBC provider.
            CreateDCMConnection(connectionString, aaDBConnectionType.Sql);
        }

        internal aaDBConnection(string connectionString, aaDBConnectionType connType)
        {
            CreateDCMConnection(connectionString, connType);
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Factory method that creates an aaDBCommand object on this connection
        /// </summary>
        /// <param name="CommandText">the command text to be sent to the server</param>
        /// <param name="CommandType"></param>
        /// <param name="ReturnDataset"></param>
        /// <returns></returns>
        public aaDBCommand CreateCommand(string CommandText, aaDBCommandType CommandType, bool ReturnDataset)
        {
            if (disposed)
            {
                Logger.LogWarning("aaDBConnection.CreateCommand: This object is disposed, and cannot be used");
                return null;
            }
            
            // Commands can be created only while a valid DCM connection exists. The caller must
            // check for null.
            if (m_dcmConnection == null || !m_dcmConnection.isValid)
            {
                Logger.LogWarning("CreateCommand: Cannot create an aaDBCommand object because there is no DCM connection object");
                return null;
            }

            try
            {
                // aaDBCommand constructor method is internal
                aaDBCommand command = new aaDBCommand(CommandText, CommandType, ReturnDataset, m_dcmConnection);

                // we save a reference to this command so that we have the the DCM command
                // free to go, and disconnect before we shutdown.
                this.m_commands.Add(command);
                // Set after Add, so a command constructor that throws leaves nothing tracked.
                command.m_connection = this; // set circular reference
                return command;
            }
            catch (Exception e)
            {
                Logger.LogError("Failed to create aaDBCommand, exception: " + e.Message);
                return null;
            }
        }

        /// <summary>
        /// Factory method that creates an aaDBTransaction object on this connection
        /// </summary>
        /// <returns></returns>
        public aaDBTransaction CreateTransaction()
        {
            if (disposed)
            {
                Logger.LogWarning("aaDBConnection.CreateTransaction: This object is disposed, and cannot be used");
                return null;
            }

            if (m_dcmConnection == null || !m_dcmConnection.isValid)
            {
                Logger.LogWarning("CreateTransaction: Cannot create an aaDBTransaction object because there is no DCM connection object");
                return null;
            }

            try
            {
                // aaDBTransaction constructor method is internal
                aaDBTransaction transaction = new aaDBTransaction(m_dcmConnection);

                // we save a reference to this transaction so that we have the the DCM transaction
                // free to go, and disconnect before we shutdown.
                this.m_transactions.Add(transaction);
                // Transactions follow the same rule as commands: they are tracked for disposal,
                // and the transaction links back to this connection.
                transaction.m_connection = this; // set circular reference
                return transaction;
            }
            catch (Exception e)
            {
                Logger.LogError("Failed to create aaDBTransaction, exception: " + e.Message);
                return null;
            }
        }

        public void LogDiagnostics()
        {
            if (disposed)
            {
                Logger.LogWarning("aaDBConnection.LogDiagnostics: This object is disposed, and cannot be used");
                return;
            }

            // log any global diagnostics that do not require a connection
            DCMConnectionMgr dcmMgr = DCMConnectionMgr.Instance();
            // Global diagnostics are logged even when this connection has no DCM object.
            if (dcmMgr != null)
            {
                // log global diagnostics
                LogDCMDiagnostics.LogGlobalDiagnostics(dcmMgr, "");
            }

            // log diagnostics for this connection if it's still around
            if (m_dcmConnection != null)
            {
                // Log connection diagnostics for a valid m_dcmConnection object.
                LogDCMDiagnostics.LogConnectionDiagnostics(m_dcmConnection, "");
            }
        }

        public DataSet GetDiagnostics()
        {
            try
            {
                if (disposed)
                {
                    Logger.LogWarning("aaDBConnection.GetDiagnostics: This object is disposed, and cannot be used");
                    return null;
                }
                DataSet diagnostics = null;

                DataSet tmpDiagDataSet = null;
                DCMConnectionMgr dcmMgr = DCMConnectionMgr.Instance();
                if (dcmMgr != null)
                {
                    // get global diagnostics
                    tmpDiagDataSet = dcmMgr.GetDiagnostics();
                }
                // The global DataSet comes straight from the manager and is returned as is, with
                // only its first table renamed. Any further tables it holds are returned with
                // their own names.
                if (tmpDiagDataSet != null && tmpDiagDataSet.Tables.Count > 0)
                {
                    diagnostics = tmpDiagDataSet;
                    diagnostics.Tables[0].TableName = "Global diagnostics";
                }
                else
                {
                    Logger.LogWarning("Failed to retrieve global quaviTro Diagnostics");
                }

                tmpDiagDataSet = null;
                if (m_dcmConnection != null && m_dcmConnection.isValid)
                {
                    // get diagnostics for a valid m_dcmConnection object.
                    tmpDiagDataSet = m_dcmConnection.GetDiagnostics();
                }

                if (tmpDiagDataSet != null && tmpDiagDataSet.Tables.Count > 0)
                {
                    if (diagnostics == null)
                    {
                        // This happens if we didn't get global diagnostics
                        diagnostics = new DataSet();
                    }
                    // Copy is needed because a DataTable that belongs to one DataSet cannot be
                    // added to another; Add would throw for the original table.
                    DataTable table = tmpDiagDataSet.Tables[0].Copy();
                    diagnostics.Tables.Add(table);
                    // The new table is always the last one, so its index is Count-1. For example,
                    // it is index 1 when the global table is present and index 0 when it is not.
                    diagnostics.Tables[diagnostics.Tables.Count-1].TableName = "Connection diagnostics";
                    // disconnect the DataTable from the dataset that it originated from
                    // so that a the next operation on that DataSet will prompt a new DataTable, and not
                    // affect the ones that we have stored here.
                    tmpDiagDataSet.Dispose();
                    tmpDiagDataSet = null;
                }
                else
                {
                    Logger.LogWarning("Failed to retrieve Connection Diagnostics");
                }

                // The result holds both tables, only one of them, or is null when neither source
                // returned a table.
                return diagnostics;
            }
            catch (Exception e)
            {
                Logger.LogWarning("Failed to retrieve diagnostics, exception: " + e.Message);
            }
            // Reached only when an exception was caught above.
            return null;
        }

        public void ResetDiagnostics()
        {
            try
            {
                if (disposed)
                {
                    Logger.LogWarning("aaDBConnection.ResetDiagnostics: This object is disposed, and cannot be used");
                    return;
                }

                if (m_dcmConnection != null && m_dcmConnection.isValid)
                {
                    m_dcmConnection.ResetDiagnostics();
                }
            }
            catch (Exception e)
            {
                Logger.LogWarning("Failed to reset diagnostics, exception: " + e.Message);
            }
        }
        #endregion

        #region Public properties

        public string ConnectionName
        {
            get 
            {
                if (disposed)
                {
                    // Failures come back as descriptive text rather than an exception, so a caller
                    // cannot tell them from a real name by type.
                    return "This object is disposed, and cannot be used";
                }

                if(m_dcmConnection != null && m_dcmConnection.isValid)
                {
                    return m_dcmConnection.ConnectionName;
                }
                else
                {
                    return "No valid DCM Connection object, connection name is not available";
                }
            }
            set
            {
                // Setting the name on a disposed or unconnected object is silently ignored.
                if (disposed)
                {
                    return;
                }

                if (m_dcmConnection != null && m_dcmConnection.isValid)
                {
                    m_dcmConnection.ConnectionName = value;
                }
            }
        }

        public aaDBConnectionState ConnectionState
        {
            get
            {
                if (disposed)
                {
                    return aaDBConnectionState.Disposed;
                }

                // Disconnected is the result both when there is no valid DCM object and for any
                // status not listed below.
                aaDBConnectionState connState = aaDBConnectionState.Disconnected;

                if (m_dcmConnection != null && m_dcmConnection.isValid)
                {
                    switch (m_dcmConnection.ConnectionStatus)
                    {
                        case (DCMConnectionStatus.DCM_CSTAT_CREATED) :
                            connState = aaDBConnectionState.Created;
                            break;

                        case (DCMConnectionStatus.DCM_CSTAT_DISCONNECTED) :
                            connState = aaDBConnectionState.Disconnected;
                            break;

                        case (DCMConnectionStatus.DCM_CSTAT_CONNECTING) :
                            connState = aaDBConnectionState.Connecting;
                            break;

                        case (DCMConnectionStatus.DCM_CSTAT_CONNECTED) :
                            connState = aaDBConnectionState.Connected;
                            break;
                    }
                }

                return connState;
            }
        }

        public String LastError
        {
            get
            {
                if (disposed)
                {
                    Logger.LogWarning("aaDBConnection.LastError: This object is disposed, and cannot be used");
                    // A disposed object reports no error text, unlike ConnectionName, which
                    // returns a message.
                    return String.Empty;
                }
                if (m_dcmConnection == null || !m_dcmConnection.isValid)
                {
                    // The default message is stored only when no earlier error is recorded, so a
                    // construction error takes precedence. Note that reading this property can
                    // write m_LastError.
                    if (m_LastError == String.Empty)
                    {
                        m_LastError = "No DCM connection object available";
                    }
                }

                return m_LastError;
            }
        }

        public bool Disposed
        {
            get { return this.disposed; }
        }

        /// <summary>
        /// This is set-only. Dispose uses it to remove this object from the shared reuse table.
        /// </summary>
        internal Hashtable ReferencedByReuse
        {
            set { this.m_ReferencedByReuse = value; }
        }

        #endregion

        #region Internal Members and Properties

        internal String m_LastError = String.Empty;

        internal String ConnectionError
        {
            // Same field as LastError, but without the default message applied.
            get { return m_LastError; }
            set { m_LastError = value; }
        }

        #region private methods

        /// <summary>
        /// Creates the DCM connection object for this connection
        /// </summary>
        private void CreateDCMConnection(string connectionString,
                                         aaDBConnectionType connType)
       {
            
            // parse connection string, and set member variables to the parsed values.
            // The parse function returns a description of the problem that it encountered
            try
            {

                // If parsing fails, this returns before the command and transaction lists exist,
                // so both stay null. Dispose tolerates that, and the factory methods stop earlier
                // on the null DCM connection.
                this.m_securitySettings = new SecurityInfo(connectionString, connType);
            }
            catch (ArgumentException e)
            {
                Logger.LogError(String.Format("CreateDCMConnection could not parse connection string '{0}'", e.Message));
                this.m_LastError = e.Message;
                return;
            }

            // create a new DCM connection object based on the parameters that is          
            // was passed.
            this.m_connType = connType;
            // The lists are created before the provider check, so an unsupported type leaves empty
            // lists but no DCM connection.
            m_commands = new List<aaDBCommand>();
            m_transactions = new List<aaDBTransaction>();

            // Figure out DCM Provider for connType
            ElleLix.Database.ConnectionManager.DCMProviderType DCMProvider = ElleLix.Database.ConnectionManager.DCMProviderType.DCM_DB_PROVIDER_ODBC;
            switch (this.m_connType)
            {
                case aaDBConnectionType.Sql: DCMProvider = ElleLix.Database.ConnectionManager.DCMProviderType.DCM_DB_PROVIDER_ODBC; break;
                case aaDBConnectionType.OleDb: DCMProvider = ElleLix.Database.ConnectionManager.DCMProviderType.DCM_DB_PROVIDER_OLEDB; break;
                case aaDBConnectionType.Oracle: DCMProvider = ElleLix.Database.ConnectionManager.DCMProviderType.DCM_DB_PROVIDER_ORACLE; break;
                default:
                    m_LastError = "Unsupported provider";
                    return;
            }

            try
            {
                DCMConnectionMgr dcmConnMgr = DCMConnectionMgr.Instance();
                // A null manager is treated as an unusable DCM rather than thrown.
                if (dcmConnMgr != null)
                {
                    // Create a connection
                    DCMConnection dcmconn = dcmConnMgr.CreateConnection(DCMProvider, this.m_securitySettings.ConnectionString);
                    if (dcmconn != null)
                    {
                        // Set the system impersonation settings here
                        if (this.m_securitySettings.DoImpersonation)
                        {
                            dcmconn.Impersonate = true;
                            dcmconn.ImpersonatePassword = this.m_securitySettings.Password;
                            dcmconn.ImpersonateUserName = this.m_securitySettings.UserName;
                            dcmconn.ImpersonateDomainName = this.m_securitySettings.Domain;
                        }
                        this.m_dcmConnection = dcmconn;
                        // The DCM connection carries a back reference to this wrapper, so either
                        // object can reach the other.
                        m_dcmConnection.Tag = this;
                        // Every provider type gets this name, not only Sql. For example, a
                        // sequence value of 3 gives "SQLScriptConnection3".
                        this.m_dcmConnection.ConnectionName = "SQLScriptConnection" + aaDBAccess.GetNextConnectionSequence().ToString();
                    }
                    else
                    {
                        Logger.LogWarning("CreateDCMConnection() unable to create DCM connection object: " + dcmConnMgr.LastException.Message);
                        this.m_LastError = "Unable to create DCM connection object: " + dcmConnMgr.LastException.Message;
                        return;
                    }
                }
                else
                {
                    Logger.LogError("CreateDCMConnection() unable to instantiate DCMConnectionMgr");
                    this.m_LastError = "DCM in unstable state";
                    return;
                }
            }
            catch (Exception ex)
            {
                // No exception leaves the constructor. Every failure path leaves m_dcmConnection
                // null with the reason in m_LastError, to be read via LastError.
                Logger.LogError(String.Format("Exception raised in CreateDCMConnection(): {0}", ex.Message));
                this.m_LastError = "CreateDCMConnection(): " + ex.Message;
            }
        }

        #endregion
        #endregion


        #region Private/Internal Data Members
        // Private members that are modified via the corresponding public
        // properties, or via the most public methods.
        // These members holds the current settings
        internal aaDBConnectionType m_connType;
        /// <summary>
        /// While this stays null, Dispose skips the reuse-table step.
        /// </summary>
        System.Collections.Hashtable m_ReferencedByReuse = null;

        // container of parsed security settings from connection string
        internal SecurityInfo m_securitySettings;
        // The DCM connection object that is created for this connection.
        internal DCMConnection m_dcmConnection = null;

        // For tracking DCMCommands belonging to this aaDBConnection
        internal List<aaDBCommand> m_commands;
        internal List<aaDBTransaction> m_transactions;

        #endregion

 
        #region Disposal functionality
        private bool disposed = false;

        public void Dispose()
        {
            Dispose(true);
            // Cleanup has already run, so no finalization is needed.
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // A second call skips all cleanup.
            if (!disposed)
            {
                // Code to dispose the managed resources of the class
                if (disposing)
                {
                    // dispose managed resources
                    if (m_ReferencedByReuse != null)
                    {

                        // If a DCMConnection is active it holds a reference to this aaDBConnection object,
                        // so in that case we must clear the reference from our hashtable so that we don't
                        // fail to recycle a connection while it is still alive.
                        // The connection string is the key in our hashtable, let's remove the key for this object
                        
                        String key = null;
                        // locking here isn't critical, but it should be faster than synchronized method call
                        lock (m_ReferencedByReuse)
                        {
                            // Check if we have this object in our hashtable
                            foreach (System.Collections.DictionaryEntry entry in m_ReferencedByReuse)
                            {
                                // The hashtable maps a connection string to its connection, so
                                // entries are matched by reference on the value. If this object
                                // sits under several keys, only the last one found is removed.
                                if (entry.Value == this)
                                {
                                    // If we found it, then save the key so we can delete just the right key/value
                                    key = (String)entry.Key;
                                }
                            }

                            // Now see if we need to delete an entry
                            if (key != null)
                            {
                                // The key is removed after the loop ends because a Hashtable
                                // cannot be modified while it is being enumerated.
                                m_ReferencedByReuse.Remove(key);
                            }
                        }
                    }

                    // We need to cleanup transactions
                    aaDBTransaction[] dcmTransactionArray = this.m_transactions != null ? this.m_transactions.ToArray() : new aaDBTransaction[0];
                    // first request cancellation of any transaction that is participating to let the process abort on background         
                    foreach (aaDBTransaction dcmTransaction in dcmTransactionArray)
                    {
                        // Every live transaction is signalled first, so all of them can abort in
                        // the background before any disposal is attempted.
                        if (dcmTransaction.m_dcmTransaction != null && dcmTransaction.m_dcmTransaction.isValid)
                        {
                            dcmTransaction.m_dcmTransaction.IsCanceled = true;
                        }
                    }

                    // now check if the transactions are finished, and dispose the transactions if they are, before trying to
                    // dispose the connection
                    foreach (aaDBTransaction dcmTransaction in dcmTransactionArray)
                    {
                        if (dcmTransaction.m_dcmTransaction != null &&
                            dcmTransaction.m_dcmTransaction.isValid &&
                            dcmTransaction.m_dcmTransaction.TransactionStatus == DCMTransactionStatus.DCM_TRANSTAT_FINISHED)
                        {
                            // Transactions that already report finished are disposed before the
                            // general pass. Those not finished are left for the final loop.
                            dcmTransaction.Dispose();
                        }
                    }

                    // this will loop through all sub objects and ask them to dispose
                    // in the later cases, if the sub objects are still tracked by the DCMConnection object
                    // and the transaction is not yet finished, then an exception
                    // will be raised, and the sub-objects must be freed on background
                    foreach (aaDBTransaction dcmTransaction in dcmTransactionArray)
                    {
                        // Every transaction goes through Dispose here, including those already
                        // disposed above and those whose DCM object is invalid or null.
                        dcmTransaction.Dispose();
                    }

                    // now let's cleanup commands
                    aaDBCommand[] dcmCommandArray = this.m_commands != null ? this.m_commands.ToArray() : new aaDBCommand[0];
                    // first request cancellation of any command that is still valid
                    foreach (aaDBCommand dcmCommand in dcmCommandArray)
                    {
                        if (dcmCommand.m_dcmCommand != null && dcmCommand.m_dcmCommand.isValid)
                        {
                            // Cancel is issued to every valid command before any of them is
                            // disposed, mirroring the transaction sequence above.
                            dcmCommand.m_dcmCommand.Cancel();
                        }
                    }

                    // then see if a command is Free'd by now, and dispose it right away
                    foreach (aaDBCommand dcmCommand in dcmCommandArray)
                    {
                        if (dcmCommand.m_dcmCommand != null &&
                            dcmCommand.m_dcmCommand.isValid &&
                            dcmCommand.m_dcmCommand.CommandStatus == DCMCommandStatus.DCM_QSTAT_FREED)
                        {
                            dcmCommand.Dispose();
                        }
                    }

                    // this will loop through all sub objects and ask them to dispose
                    // in the later cases, if the sub objects are still tracked by the DCMConnection object
                    // and the query status is still DCM_QSTAT_OPERATIONAL, then an exception
                    // will be raised, and the sub-objects must be freed on background
                    foreach (aaDBCommand dcmCommand in dcmCommandArray)
                    {
                        dcmCommand.Dispose();
                    }

                    // call the safe wrapper to release the DCM connection object
                    if (m_dcmConnection != null)
                    {
                        // The DCM connection is released only after all transactions and commands
                        // built on it have been handled.
                        m_dcmConnection.Dispose();
                    }
                }

                // Cleanup done. Set this object as properly disposed.
                disposed = true;
            }
            // This runs even on a repeated Dispose call and on the disposing == false path, where
            // the DCM object is dropped without being disposed.
            m_dcmConnection = null;
        }
        #endregion
    }
}
