using System;
using System.Data;
using System.Threading;
using System.Collections.Generic;
using System.Data.Common;
using System.ComponentModel;

using ElleLix.Diagnostics;

namespace ElleLix.Database.ConnectionManager
{
    /// <summary>
    /// DCMCommand represents a query that has to be executed on a datasource like SQLDB. 
    /// It exposes methods to set query text and its parameters. Events to signal completion 
    /// of the query are also exposed. Methods to cancel an executing query is also provided. 
    /// Queries can be executed in a synchronized/blocking mode (Execute) or have asynchronous 
    /// execution model (ExecuteAsync). DCMCommand inherits the IDisposable interface 
    /// and client should explicitly call Dispose once the client is done with an instance 
    /// of this class.
    /// </summary>
    public class DCMCommand : IDisposable
    {
        #region Private Member variables
        internal DbCommand m_DbCommand;
        internal DCMConnection m_Connection;
        internal DCMTransaction m_Transaction;
        internal bool m_bCancel;
        internal DCMCommandStatus m_CommandStatus;
        internal System.Exception m_CommandException;
        internal DCMExecuteType m_ExecuteType;
        internal DCMCommandType m_CommandType;
        internal string m_CommandText;
        private Dictionary<string, DCMParameter> m_DCMParameters = null;
        private DCMParameters m_DCMParams = null;
        private int m_RowsAffected;
        private DataSet m_CommandDataSet;
        private object m_Tag;
        private bool m_disposed = false;

        private int m_iAllowedAsyncCount = 0;
        private bool m_bClientConsumedCallBack = true;

        private int m_iAsyncCallThreadId = -1;
        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// This is constructor for this class, internal because only 
        /// Connection object will have privilege to create a DCMCommand
        /// object
        /// </summary>
        /// <param name="cmd">Underlying DbCommand object for this 
        /// DCMCommand object</param>
        /// <param name="connection">Connection object associate with
        /// this DCMCommand object</param>
        internal DCMCommand(DbCommand cmd, DCMConnection connection)
        {
            m_DbCommand = cmd;
            m_Connection = connection;
            m_Transaction = null;
            m_CommandStatus = DCMCommandStatus.Idle;
            m_CommandException = null;
            m_ExecuteType = DCMExecuteType.Query;
            m_CommandType = DCMCommandType.Text;
            m_CommandText = "";
            m_RowsAffected = 0;
            m_CommandDataSet = new DataSet();
            m_bCancel = false;
            m_DCMParameters = new Dictionary<string, DCMParameter>();
            m_DCMParams = new DCMParameters();

            // The connection keeps every command it creates in this list. Dispose removes it,
            // which is why a client must call Dispose.
            lock (connection.m_commands)
            {
                connection.m_commands.Add(this);
            }
        }

        /// <summary>
        /// Destructor
        /// </summary>
        ~DCMCommand()
        {
            // Reaching the finalizer means Dispose was never called. Only the flag is set on this
            // path; the command stays in the connection's m_commands list.
            Logger.LogCtorDtor(String.Format("~DCMCommand() - Dispose method for DCMCommand was not called"));
            this.Dispose(false);
        }

        #endregion

        #region Public properties for this class

        /// <summary>
        /// The execution status of the underlying query
        /// </summary>
        public DCMCommandStatus CommandStatus
        {
            get
            {
                if (m_disposed)
                {
                    throw new ObjectDisposedException("DCMCommand");
                }

                return m_CommandStatus;
            }
        }

        /// <summary>
        /// Unlike the other members, this property never throws after disposal, so it can be
        /// checked first.
        /// </summary>
        public bool isValid
        {
            get
            {
                return (!(m_disposed));
            }
        }

        /// <summary>
        /// The exception that was received if there was some error 
        /// in doing the execution of the query
        /// </summary>
        public System.Exception CommandException
        {
            get
            {
                if (m_disposed)
                {
                    throw new ObjectDisposedException("DCMCommand");
                }

                return m_CommandException;
            }
        }

        /// <summary>
        /// Denotes whether the query being executed is a Query or NonQuery (insert/update/delete/...)
        /// the client will have to specify this
        /// </summary>
        public DCMExecuteType ExecuteType
        {
            get
            {
                if (m_disposed)
                {
                    throw new ObjectDisposedException("DCMCommand");
                }

                return m_ExecuteType;
            }
            set
            {
                if (m_disposed)
                {
                    throw new ObjectDisposedException("DCMCommand");
                }

                m_ExecuteType = value;
            }
        }

        /// <summary>
        /// Denotes the type of command to be executed, the client will have to set this
        /// </summary>
        public DCMCommandType CommandType
        {
            get
            {
                if (m_disposed)
                {
                    throw new ObjectDisposedException("DCMCommand");
                }

                return m_CommandType;
            }

            set
            {
                if (m_disposed)
                {
                    throw new ObjectDisposedException("DCMCommand");
                }

                // Any exception from the provider while setting the type is stored in
                // CommandException and not thrown. The value in m_CommandType stays updated even
                // when the provider rejected it.
                try
                {
                    m_CommandType = value;
                    if (value == DCMCommandType.Text)
                    {
                        m_DbCommand.CommandType = System.Data.CommandType.Text;
                    }
                    else if (value == DCMCommandType.StoredProducere)
                    {
                        m_DbCommand.CommandType = System.Data.CommandType.StoredProcedure;
                    }
                    else if (value == DCMCommandType.TableDirect)
                    {
                        m_DbCommand.CommandType = System.Data.CommandType.TableDirect;
                    }
                }
                catch (DbException e)
                {
                    m_CommandException = e;
                    
                }
                catch (System.Exception e)
                {
                    m_CommandException = e;
                }
            }
        }

        /// <summary>
        /// The actual text for this instance of DCMCommand
        /// that will be executed, this should be set by the client
        /// before calling either Execute or ExecuteAsync
        /// </summary>
        public string CommandText
        {
            get
            {
                if (m_disposed)
                {
                    throw new ObjectDisposedException("DCMCommand");
                }

                return m_CommandText;
            }
            set
            {
                if (m_disposed)
                {
                    throw new ObjectDisposedException("DCMCommand");
                }

                m_CommandText = value;
                // The provider command is kept in step with the text immediately, so the executors
                // read m_DbCommand and never m_CommandText.
                m_DbCommand.CommandText = m_CommandText;
            }
        }

        /// <summary>
        /// The command timeout value, this is inherited from the 
        /// DBCommand class that has been used in this class
        /// </summary>
        public int CommandTimeout
        {
            get
            {
                if (m_disposed)
                {
                    throw new ObjectDisposedException("DCMCommand");
                }

                return m_DbCommand.CommandTimeout;
            }

            set
            {
                if (m_disposed)
                {
                    throw new ObjectDisposedException("DCMCommand");
                }

                // The timeout is stored only on the provider command, so its units and default
                // come from that provider.
                m_DbCommand.CommandTimeout = value;

            }
        }

        /// <summary>
        /// Colection object containing all the parameters that will be
        /// evaluated while actually executing the command
        /// </summary>
        public DCMParameters Parameters
        {
            get
            {
                if (m_disposed)
                {
                    throw new ObjectDisposedException("DCMCommand");
                }

                return m_DCMParams;
            }
            set
            {
                if (m_disposed)
                {
                    throw new ObjectDisposedException("DCMCommand");
                }

                // Replacing the collection takes effect when SetParameters next rebuilds the
                // provider parameters. A null value would break SetParameters.
                m_DCMParams = value;
            }
        }

        /// <summary>
        /// For NonQuery type queries this returns the number of rows affected
        /// by the NonQuery
        /// </summary>
        public int RowsAffected
        {
            get
            {
                if (m_disposed)
                {
                    throw new ObjectDisposedException("DCMCommand");
                }

                return m_RowsAffected;
            }

        }

        /// <summary>
        /// Because the result of a query execution can be a DataSet with
        /// multiple associated DataTables, this is a DataSet object that will contain
        /// those DataTable references
        /// </summary>
        public DataSet CommandDataSet
        {
            get
            {
                if (m_disposed)
                {
                    throw new ObjectDisposedException("DCMCommand");
                }

                return m_CommandDataSet;
            }

            set
            {
                if (m_disposed)
                {
                    throw new ObjectDisposedException("DCMCommand");
                }

                m_CommandDataSet = value;
            }
        }

        /// <summary>
        /// Generic Tag object that the user could use to store
        /// some info that they would like to remember in the connection
        /// context for future manipulation with that info.
        /// </summary>
        public object Tag
        {
            get
            {
                if (m_disposed)
                {
                    throw new ObjectDisposedException("DCMCommand");
                }

                return m_Tag;
            }
            set
            {
                if (m_disposed)
                {
                    throw new ObjectDisposedException("DCMCommand");
                }

                m_Tag = value;
            }
        }

        /// <summary>
        /// This is the connection object which this command object is bound to
        /// </summary>
        public DCMConnection Connection
        {
            get 
            {
                if (m_disposed)
                {
                    throw new ObjectDisposedException("DCMCommand");
                }

                return m_Connection; 
            }
        }
        #endregion

        #region Public event denoting completion of the query passed to DCMCommand this object

        /// <summary>
        /// The Event that is fired upon completion of the query execution
        /// </summary>
        public event DCMCommandExecuteCompletedEventHandler ExecuteCompleted;

        #endregion

        #region Public methods availaible on this class

        /// <summary>
        /// This method returns a new instance of DCMParameter object that
        /// can be used to set with required parameters. This parameter object
        /// can be added to the Parameters collection object of this class
        /// </summary>
        /// <returns>A new initialized DCMParameter object</returns>
        public DCMParameter CreateParameter()
        {
            if (m_disposed)
            {
                throw new ObjectDisposedException("DCMCommand");
            }

            DbParameter dbPar = m_DbCommand.CreateParameter();
            DCMParameter dcmParam = new DCMParameter(dbPar);
            return dcmParam;
        }

        /// <summary>
        /// This method will make the query to be executed on 
        /// the datasource synchronously.
        /// </summary>
        public void Execute()
        {
            if (m_disposed)
            {
                throw new ObjectDisposedException("DCMCommand");
            }

            // A command attached to a transaction is run through that transaction and cannot be
            // queued on its own.
            if (m_Transaction != null)
            {
                throw new System.InvalidOperationException("Invalid request, Command part of a transaction");
            }

            if ((CommandStatus == DCMCommandStatus.Queued) ||
                (CommandStatus == DCMCommandStatus.Executing))
            {
                Logger.LogWarning(String.Format("Invalid request, previous call to DCMCommand::ExecuteAsync is still in progress."));
                throw new System.InvalidOperationException("Invalid request, previous call to DCMCommand::ExecuteAsync is still in progress.");
            }
            
            // A different thread may not start a run while an async callback is pending, even
            // though the status already shows the run as finished.
            if ((Thread.CurrentThread.ManagedThreadId != m_iAsyncCallThreadId) && m_bClientConsumedCallBack == false)
            {
                Logger.LogWarning(String.Format("Invalid request, previous call to DCMCommand::ExecuteAsync is still in progress."));
                throw new System.InvalidOperationException("Invalid request, previous call to DCMCommand::ExecuteAsync is still in progress.");
            }

            // Reaching this point with the flag still false means the caller is on the callback
            // thread itself. A blocking Execute is refused there, while ExecuteAsync is allowed
            // from the same spot.
            if (m_bClientConsumedCallBack == false)
            {
                string strMsg = string.Format("Invalid request, calling DCMCommand::Execute from within an ExecuteComplete callback is not allowed."); 
                Logger.LogWarning(String.Format(strMsg));
                throw new System.InvalidOperationException(strMsg);
            }

            m_bCancel = false;
            DCMConnectionMgr cm = DCMConnectionMgr.Instance();
            // The work item is created with the async flag false. The blocking behaviour promised
            // for Execute is left to the connection manager's queue; this method only queues the
            // item and returns.
            DCMWorkItem dcmWItem = new DCMWorkItem(this, null, null, false, null);
            // associate this command object with the connection object
            if (cm != null)
            {
                cm.AddToWorkItemQueues(m_Connection, dcmWItem);
            }
        }

        /// <summary>
        /// This method will make the query to be executed on 
        /// the datasource using an async call
        /// </summary>
        public void ExecuteAsync()
        {
            if (m_disposed)
            {
                throw new ObjectDisposedException("DCMCommand");
            }

            if (m_Transaction != null)
            {
                throw new System.InvalidOperationException("Invalid request, Command part of a transaction");
            }

            if ((CommandStatus == DCMCommandStatus.Queued) ||
                (CommandStatus == DCMCommandStatus.Executing))
            {
                Logger.LogWarning(String.Format("Invalid request, previous call to DCMCommand::ExecuteAsync is still in progress"));
                throw new System.InvalidOperationException("Invalid request, previous call to DCMCommand::ExecuteAsync is still in progress");
            }

            if ((Thread.CurrentThread.ManagedThreadId != m_iAsyncCallThreadId) && m_bClientConsumedCallBack == false)
            {
                Logger.LogWarning(String.Format("Invalid request, previous call to DCMCommand::ExecuteAsync is still in progress"));
                throw new System.InvalidOperationException("Invalid request, previous call to DCMCommand::ExecuteAsync is still in progress");
            }

         

            // With a handler attached, the command stays locked against other threads until
            // ExecuteCallBackFunction runs. Without a handler, nothing waits for a callback and
            // the consumed flag is left true.
            if (ExecuteCompleted != null)
            {
                // A re-entrant call from inside the handler, on the thread that raised it, adds
                // one pending callback so that the outer callback does not mark the command as
                // consumed.
                if (Thread.CurrentThread.ManagedThreadId == m_iAsyncCallThreadId)
                {
                    if (m_bClientConsumedCallBack == false)
                    {
                        m_iAllowedAsyncCount++;
                    }
                }                
                
                m_bClientConsumedCallBack = false;
            }            

            // A cancel flag left over from an earlier run is cleared here, so it cannot abort the
            // new execution before it starts.
            m_bCancel = false;
            DCMConnectionMgr cm = DCMConnectionMgr.Instance();
            DCMWorkItem dcmWItem = new DCMWorkItem(this, null, null, true, null);

            // associate this command object with the connection object
            if (cm != null)
            {
                cm.AddToWorkItemQueues(m_Connection, dcmWItem);
            }
        }

        /// <summary>
        /// This method will cancel the query that is currently executing
        /// </summary>
        public void Cancel()
        {
            if (m_disposed)
            {
                throw new ObjectDisposedException("DCMCommand");
            }

            CancelInternal();
        }

        /// <summary>
        /// Clean up the resources that this command object represents, this method is necessary to be 
        /// called as the connection context will retain a reference to DCMCommand or 
        /// DCMCommand object long after the client call is completed. The client has to 
        /// explicitly call Dispose to free the resources
        /// </summary>
        public void Dispose()
        {
            // Disposal is skipped, with only a warning, while the owning transaction is queued or
            // executing. In that case the finalizer is still registered and may later run
            // Dispose(false).
            if (m_Transaction != null)
            {
                if ((m_Transaction.m_TransactionStatus == DCMTransactionStatus.Executing) ||
                    m_Transaction.m_TransactionStatus == DCMTransactionStatus.Queued)
                {
                    Logger.LogWarning(String.Format("Cannot dispose a command which is part of a transaction currently under Execution"));
                    return;
                }
            }

            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// This method is used internally to cancel the execution of the DCMCommand
        /// </summary>
        internal void CancelInternal()
        {
            m_bCancel = true;
            m_DbCommand.Cancel();
        }

        /// <summary>
        /// This method will be used internally to execute the cached query
        /// as a query on the datasource
        /// </summary>
        internal void ExecuteQuery(DbTransaction dbTran)
        {
            Logger.LogEntryExit("Entered DCMCommand::ExecuteQuery()");

            DCMConnectionMgr cm = DCMConnectionMgr.Instance();

            try
            {
                Logger.LogTrace(String.Format("Executing Query DCMCommand"));
                lock (cm.m_diagnostics)
                {
                    m_Connection.m_diagnostics[m_Connection.m_diagIDs.CmdQueryCount].Increment();
                    m_Connection.m_diagnostics[m_Connection.m_diagIDs.CmdExecuteLastDuration].Start();
                    m_Connection.m_diagnostics[m_Connection.m_diagIDs.CmdExecuteAvgDuration].Start();
                    m_Connection.m_diagnostics[m_Connection.m_diagIDs.CmdExecuteMaxDuration].Start();
                    cm.m_diagnostics[cm.m_diagIDs.CmdQueryCount].Increment();
                }
            
                // clear out any existing data and execute the query to fill up the 
                // dataset in this DCMCommand object.
                m_CommandDataSet.Clear();
                // A new adapter is created from the connection's provider factory on every call.
                // SelectCommand shares m_DbCommand, so the transaction set here stays on the
                // command after the call.
                DbDataAdapter dbAdapter = DbProviderFactories.GetFactory(m_Connection.DbProviderName).CreateDataAdapter();
                dbAdapter.SelectCommand = m_DbCommand;
                if (dbTran != null)
                {
                    dbAdapter.SelectCommand.Transaction = dbTran;
                }

                // A cancel that arrives before the fill starts ends the run as Aborted. The
                // success counter is still incremented below, because it sits outside the cancel
                // check.
                if (m_bCancel == true)
                {
                    Logger.LogTrace(String.Format("DCMCommand canceled"));
                    m_CommandStatus = DCMCommandStatus.Aborted;
                }
                else
                {
                    try
                    {
                        m_CommandStatus = DCMCommandStatus.Executing;

                        dbAdapter.Fill(m_CommandDataSet);
                    }
                    catch (System.Data.Common.DbException e)
                    {
                        if (m_bCancel == true)
                        {
                            Logger.LogTrace(String.Format("DCMCommand canceled with exception while executing"));
                            m_CommandStatus = DCMCommandStatus.Aborted;
                            m_CommandException = null;
                        }
                        else
                        {
                            // Rethrowing with "throw e" resets the stack trace. The outer catch
                            // stores this exception in m_CommandException.
                            throw e;
                        }
                    }

                    // The flag is checked again after the fill, because a cancel may have landed
                    // while the fill completed without an error.
                    if (m_bCancel == true)
                    {
                        Logger.LogTrace(String.Format("DCMCommand canceled while executing"));
                        m_CommandStatus = DCMCommandStatus.Aborted;
                        m_CommandException = null;
                    }
                    else
                    {
                        m_CommandStatus = DCMCommandStatus.Success;
                        // Output and return parameter values are copied back only on success. An
                        // aborted run leaves them as they were before.
                        UpdateParameterValues();
                        m_CommandException = null;
                    }
                    lock (cm.m_diagnostics)
                    {
                        cm.m_diagnostics[cm.m_diagIDs.CmdQueryCountSuccess].Increment();
                        m_Connection.m_diagnostics[m_Connection.m_diagIDs.CmdQueryCountSuccess].Increment();
                    }
                }
            }

            catch (DbException e)
            {
                lock (cm.m_diagnostics)
                {
                    cm.m_diagnostics[cm.m_diagIDs.CmdQueryCountFail].Increment();
                    m_Connection.m_diagnostics[m_Connection.m_diagIDs.CmdQueryCountFail].Increment();
                }
                Logger.LogInfo(String.Format("ExecuteQuery() in DCMCommand failed: '{0}'", e.Message));
                m_CommandStatus = DCMCommandStatus.Failed;
                m_CommandException = e;
            }
            catch (System.Exception e)
            {
                lock (cm.m_diagnostics)
                {
                    cm.m_diagnostics[cm.m_diagIDs.CmdQueryCountFail].Increment();
                    m_Connection.m_diagnostics[m_Connection.m_diagIDs.CmdQueryCountFail].Increment();
                }
                Logger.LogWarning(String.Format("ExecuteQuery() in DCMCommand failed: '{0}'", e.Message));
                m_CommandStatus = DCMCommandStatus.Failed;
                m_CommandException = e;
            }
            finally
            {
                // Timing always stops in finally, whatever the outcome. The manager-wide last and
                // average duration both take this connection's last duration, and the max takes
                // this connection's max.
                lock (cm.m_diagnostics)
                {
                    m_Connection.m_diagnostics[m_Connection.m_diagIDs.CmdExecuteLastTime].Start();
                    m_Connection.m_diagnostics[m_Connection.m_diagIDs.CmdExecuteLastDuration].Stop();
                    m_Connection.m_diagnostics[m_Connection.m_diagIDs.CmdExecuteAvgDuration].Stop();
                    m_Connection.m_diagnostics[m_Connection.m_diagIDs.CmdExecuteMaxDuration].Stop();
                    cm.m_diagnostics[cm.m_diagIDs.CmdExecuteLastTime].Start();
                    double dbLastDuration = (double)m_Connection.m_diagnostics[m_Connection.m_diagIDs.CmdExecuteLastDuration].Value;
                    cm.m_diagnostics[cm.m_diagIDs.CmdExecuteLastDuration].SetCalculatedValue = dbLastDuration;
                    cm.m_diagnostics[cm.m_diagIDs.CmdExecuteAvgDuration].SetCalculatedValue = dbLastDuration;
                    double dbMaxExecTime = (double)m_Connection.m_diagnostics[m_Connection.m_diagIDs.CmdExecuteMaxDuration].Value;
                    cm.m_diagnostics[cm.m_diagIDs.CmdExecuteMaxDuration].SetCalculatedValue = dbMaxExecTime;
                }
            }
            
            Logger.LogEntryExit("Exited DCMCommand::ExecuteQuery()");
        }

        /// <summary>
        /// This method will be used internally to execute the cached query
        /// as a nonquery on the datasource
        /// </summary>
        internal void ExecuteNonQuery(DbTransaction dbTran)
        {
            Logger.LogEntryExit("Entered DCMCommand::ExecuteNonQuery()");
            DCMConnectionMgr cm = DCMConnectionMgr.Instance();

         
            try
            {
                Logger.LogTrace(String.Format("Executing NonQuery DCMCommand"));
                lock (cm.m_diagnostics)
                {
                    m_Connection.m_diagnostics[m_Connection.m_diagIDs.CmdNonQueryCount].Increment();
                    m_Connection.m_diagnostics[m_Connection.m_diagIDs.CmdExecuteLastDuration].Start();
                    m_Connection.m_diagnostics[m_Connection.m_diagIDs.CmdExecuteAvgDuration].Start(); 
                    m_Connection.m_diagnostics[m_Connection.m_diagIDs.CmdExecuteMaxDuration].Start();  
                    cm.m_diagnostics[cm.m_diagIDs.CmdNonQueryCount].Increment();
                }
                // The count is reset first, so an abort or failure reports 0 rows and not the
                // previous run's count.
                m_RowsAffected = 0;
                if (dbTran != null)
                {
                    m_DbCommand.Transaction = dbTran;
                }

                if (m_bCancel == true)
                {
                    Logger.LogTrace(String.Format("DCMCommand canceled"));
                    m_CommandStatus = DCMCommandStatus.Aborted;
                }
                else
                {
                    try
                    {
                        m_CommandStatus = DCMCommandStatus.Executing;
                        m_RowsAffected = m_DbCommand.ExecuteNonQuery();
                    }
                    catch (System.Data.Common.DbException e)
                    {
                        if (m_bCancel == true)
                        {
                            Logger.LogTrace(String.Format("DCMCommand canceled with exception while executing"));
                            m_CommandStatus = DCMCommandStatus.Aborted;
                            m_CommandException = null;
                        }
                        else
                        {
                            throw e;
                        }
                    }
                    // If a cancel arrives after ExecuteNonQuery has returned, the run still ends
                    // as Aborted, even though the statement may have taken effect.
                    if (m_bCancel == true)
                    {
                        Logger.LogTrace(String.Format("DCMCommand canceled while executing"));
                        m_CommandStatus = DCMCommandStatus.Aborted;
                        m_CommandException = null;
                    }
                    else
                    {
                        m_CommandStatus = DCMCommandStatus.Success;
                        UpdateParameterValues();
                        m_CommandException = null;
                    }
                    lock (cm.m_diagnostics)
                    {
                        cm.m_diagnostics[cm.m_diagIDs.CmdNonQueryCountSuccess].Increment();
                        m_Connection.m_diagnostics[m_Connection.m_diagIDs.CmdNonQueryCountSuccess].Increment();
                    }
                }

            }
            catch (DbException e)
            {
                lock (cm.m_diagnostics)
                {
                    cm.m_diagnostics[cm.m_diagIDs.CmdNonQueryCountFail].Increment();
                    m_Connection.m_diagnostics[m_Connection.m_diagIDs.CmdNonQueryCountFail].Increment();
                }
                Logger.LogWarning(String.Format("ExecuteNonQuery() of DCMCommand failed: '{0}'", e.Message));
                m_CommandStatus = DCMCommandStatus.Failed;
                m_CommandException = e;
            }
            catch (System.Exception e)
            {
                lock (cm.m_diagnostics)
                {
                    cm.m_diagnostics[cm.m_diagIDs.CmdNonQueryCountFail].Increment();
                    m_Connection.m_diagnostics[m_Connection.m_diagIDs.CmdNonQueryCountFail].Increment();
                }
                Logger.LogWarning(String.Format("ExecuteNonQuery() in DCMCommand failed: '{0}'", e.Message));
                m_CommandStatus = DCMCommandStatus.Failed;
                m_CommandException = e;
            }
            finally
            {
                lock (cm.m_diagnostics)
                {
                    m_Connection.m_diagnostics[m_Connection.m_diagIDs.CmdExecuteLastTime].Start();
                    m_Connection.m_diagnostics[m_Connection.m_diagIDs.CmdExecuteLastDuration].Stop();
                    m_Connection.m_diagnostics[m_Connection.m_diagIDs.CmdExecuteAvgDuration].Stop();
                    m_Connection.m_diagnostics[m_Connection.m_diagIDs.CmdExecuteMaxDuration].Stop();
                    cm.m_diagnostics[cm.m_diagIDs.CmdExecuteLastTime].Start();
                    double dbLastDuration = (double)m_Connection.m_diagnostics[m_Connection.m_diagIDs.CmdExecuteLastDuration].Value;
                    cm.m_diagnostics[cm.m_diagIDs.CmdExecuteLastDuration].SetCalculatedValue = dbLastDuration;
                    cm.m_diagnostics[cm.m_diagIDs.CmdExecuteAvgDuration].SetCalculatedValue = dbLastDuration;
                    double dbMaxExecTime = (double)m_Connection.m_diagnostics[m_Connection.m_diagIDs.CmdExecuteMaxDuration].Value;
                    cm.m_diagnostics[cm.m_diagIDs.CmdExecuteMaxDuration].SetCalculatedValue = dbMaxExecTime;
                }
            }
                    
            Logger.LogEntryExit("Exited DCMCommand::ExecuteNonQuery()");
        }

        /// <summary>
        /// This method will be used internally to execute the cached query
        /// as a update with a DataSet from a dataadapter on the datasource
        /// </summary>
        internal void ExecuteDataSetUpdate(DbTransaction dbTran)
        {
            Logger.LogEntryExit("Entered DCMCommand::ExecuteDataSetUpdate()");
            DCMConnectionMgr cm = DCMConnectionMgr.Instance();
            try
            {
                Logger.LogTrace(String.Format("Executing DataSetUpdate DCMCommand"));
                lock (cm.m_diagnostics)
                {
                    m_Connection.m_diagnostics[m_Connection.m_diagIDs.CmdDataSetUpdateCount].Increment(); 
                    m_Connection.m_diagnostics[m_Connection.m_diagIDs.CmdExecuteLastDuration].Start();
                    m_Connection.m_diagnostics[m_Connection.m_diagIDs.CmdExecuteAvgDuration].Start(); 
                    m_Connection.m_diagnostics[m_Connection.m_diagIDs.CmdExecuteMaxDuration].Start();
                    cm.m_diagnostics[cm.m_diagIDs.CmdDataSetUpdateCount].Increment();
                }
                
                DbProviderFactory dbProviderFactory = DbProviderFactories.GetFactory(m_Connection.DbProviderName);
                DbDataAdapter dbAdapter = dbProviderFactory.CreateDataAdapter();
                DbCommandBuilder dbBuilder;

                dbAdapter.SelectCommand = m_DbCommand;
                // GetChanges returns null when nothing has changed. In that case no command
                // builder is made and the update is reported as Success without contacting the
                // database.
                DataSet dsChanged = m_CommandDataSet.GetChanges();
                if (dbTran != null)
                {
                    m_DbCommand.Transaction = dbTran;
                }

                bool bAborted = false;

                if (dsChanged != null)
                {
                    dbBuilder = dbProviderFactory.CreateCommandBuilder();
                    // The command builder wraps identifiers in square brackets when it generates
                    // the DELETE, UPDATE and INSERT text.
                    dbBuilder.QuotePrefix = "[";
                    dbBuilder.QuoteSuffix = "]";
                    dbBuilder.DataAdapter = dbAdapter;
                    // Commands are generated only for the row states that are present. The builder
                    // derives them from SelectCommand, so the select text must name a single table
                    // with a key.
                    if (dsChanged.HasChanges(DataRowState.Deleted))
                    {
                        dbAdapter.DeleteCommand = dbBuilder.GetDeleteCommand();
                    }
                    if (dsChanged.HasChanges(DataRowState.Modified))
                    {
                        dbAdapter.UpdateCommand = dbBuilder.GetUpdateCommand();
                    }
                    if (dsChanged.HasChanges(DataRowState.Added))
                    {
                        dbAdapter.InsertCommand = dbBuilder.GetInsertCommand();
                    }

                    // The generated commands are new objects, so each one needs the transaction
                    // set separately. Setting it on m_DbCommand does not carry over to them.
                    if (dbTran != null)
                    {
                        if (dbAdapter.DeleteCommand != null)
                        {
                            dbAdapter.DeleteCommand.Transaction = dbTran;
                        }
                        if (dbAdapter.InsertCommand != null)
                        {
                            dbAdapter.InsertCommand.Transaction = dbTran;
                        }
                        if (dbAdapter.UpdateCommand != null)
                        {
                            dbAdapter.UpdateCommand.Transaction = dbTran;
                        }
                    }
                    // Only the first table of the change set is sent to Update. Changes in any
                    // other table are not written.
                    string sTable = dsChanged.Tables[0].TableName;
                    try
                    {
                        m_CommandStatus = DCMCommandStatus.Executing;
                        dbAdapter.Update(dsChanged, sTable);
                        // AcceptChanges is applied to the copy returned by GetChanges and to the
                        // matching table of m_CommandDataSet, so the written changes are not sent
                        // again.
                        dsChanged.AcceptChanges();
                        m_CommandDataSet.Tables[sTable].AcceptChanges();
                    }
                    catch (System.Data.Common.DbException e)
                    {
                        if (m_bCancel == true)
                        {
                            m_CommandStatus = DCMCommandStatus.Aborted;
                            bAborted = true;
                        }
                        else
                        {
                            throw e;
                        }
                    }

                }

                // An abort during Update leaves the status as Aborted. The success counter is
                // still incremented after it.
                if (bAborted == false)
                {
                    m_CommandStatus = DCMCommandStatus.Success;
                    m_CommandException = null;
                }
                lock (cm.m_diagnostics)
                {
                    cm.m_diagnostics[cm.m_diagIDs.CmdDataSetUpdateCountSuccess].Increment();
                    m_Connection.m_diagnostics[m_Connection.m_diagIDs.CmdDataSetUpdateCountSuccess].Increment();
                }
               
            }
            catch (DbException e)
            {
                lock (cm.m_diagnostics)
                {
                    cm.m_diagnostics[cm.m_diagIDs.CmdDataSetUpdateCountFail].Increment();
                    m_Connection.m_diagnostics[m_Connection.m_diagIDs.CmdDataSetUpdateCountFail].Increment();
                }
                Logger.LogWarning(String.Format("ExecuteDataSetUpdate() of DCMCommand failed: '{0}'", e.Message));
                m_CommandStatus = DCMCommandStatus.Failed;
                m_CommandException = e;
            }
            catch (System.Exception e)
            {
                lock (cm.m_diagnostics)
                {
                    cm.m_diagnostics[cm.m_diagIDs.CmdDataSetUpdateCountFail].Increment();
                    m_Connection.m_diagnostics[m_Connection.m_diagIDs.CmdDataSetUpdateCountFail].Increment();
                }
                Logger.LogWarning(String.Format("ExecuteDataSetUpdate() in DCMCommand failed: '{0}'", e.Message));
                m_CommandStatus = DCMCommandStatus.Failed;
                m_CommandException = e;
            }
            finally
            {
                lock (cm.m_diagnostics)
                {
                    m_Connection.m_diagnostics[m_Connection.m_diagIDs.CmdExecuteLastTime].Start();
                    m_Connection.m_diagnostics[m_Connection.m_diagIDs.CmdExecuteLastDuration].Stop();
                    m_Connection.m_diagnostics[m_Connection.m_diagIDs.CmdExecuteAvgDuration].Stop();
                    m_Connection.m_diagnostics[m_Connection.m_diagIDs.CmdExecuteMaxDuration].Stop();
                    cm.m_diagnostics[cm.m_diagIDs.CmdExecuteLastTime].Start();
                    double dbLastDuration = (double)m_Connection.m_diagnostics[m_Connection.m_diagIDs.CmdExecuteLastDuration].Value;
                    cm.m_diagnostics[cm.m_diagIDs.CmdExecuteLastDuration].SetCalculatedValue = dbLastDuration;
                    cm.m_diagnostics[cm.m_diagIDs.CmdExecuteAvgDuration].SetCalculatedValue = dbLastDuration;
                    double dbMaxExecTime = (double)m_Connection.m_diagnostics[m_Connection.m_diagIDs.CmdExecuteMaxDuration].Value;
                    cm.m_diagnostics[cm.m_diagIDs.CmdExecuteMaxDuration].SetCalculatedValue = dbMaxExecTime;
                }
            }
            Logger.LogEntryExit("Exited DCMCommand::ExecuteDataSetUpdate()");
        }
      
        #endregion

        #region Private methods

        /// <summary>
        /// This method will be internally used to update the parameter
        /// object with the actually returned values, after execution of the query
        /// </summary>
        internal void UpdateParameterValues()
        {
            Logger.LogEntryExit("Entered DCMCommand::UpdateParameterValues()");
            if (m_DCMParams != null)
            {
                // Values are copied by position, so the provider's parameter list must be in the
                // same order as m_DCMParams, as SetParameters builds it. A second copy then goes
                // to the entry with the same name, when one exists.
                for (int iParamIdx = 0; iParamIdx < m_DCMParams.Length; iParamIdx++)
                {
                    m_DCMParams[iParamIdx].Value = m_DbCommand.Parameters[iParamIdx].Value;
                    string strParamName = m_DbCommand.Parameters[iParamIdx].ParameterName;

                    if (m_DCMParams[strParamName] != null)
                    {
                        m_DCMParams[strParamName].Value = m_DbCommand.Parameters[iParamIdx].Value;
                    }
                }
            }
            Logger.LogEntryExit("Exited DCMCommand::UpdateParameterValues()");
        }

        internal void RaiseCommandExecuteCompletedEvent(AsyncOperation operation)
        {
            System.Exception e = null;
            // A connection-level error takes priority over a command error in the completion
            // arguments.
            if (m_Connection.m_ConnectionException != null)
            {
                e = m_Connection.m_ConnectionException;
            }
            else if (m_CommandException != null)
            {
                e = m_CommandException;
            }
            DCMCommandExecuteCompletedEventArgs eventArgs = 
                new DCMCommandExecuteCompletedEventArgs(e, m_bCancel, this);

            // Invoke the event handler on the correct thread. 
            operation.Post(delegate(object state) 
            {
                ExecuteCallBackFunction(this, (DCMCommandExecuteCompletedEventArgs)state);
            }, eventArgs);
        }

        /// <summary>
        /// Used to Invoke the event handler on the correct thread.
        /// Sets thread id on which this async op (execute) was initiated on, this thread id
        /// is used to co-relate
        /// subsequent ExecuteAsync calls that could have been fired from within
        /// the ExecuteCompleted delegate
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ExecuteCallBackFunction(object sender, DCMCommandExecuteCompletedEventArgs e)
        {
            // When no handler is attached, the flags below are left as they are. ExecuteAsync also
            // only changes them when a handler is present, so the two stay in step.
            if (ExecuteCompleted != null)
            {
                // setting thread id to current thread id on which call is ending
                // this thread id is used to co-relate subsequent ExecuteAsync calls that could have b
                // een fired from within the ExecuteCompleted delegate 
                m_iAsyncCallThreadId = Thread.CurrentThread.ManagedThreadId;

                // actual callback, returns control when returned from
                // the callback
                ExecuteCompleted(this, e);

                // if m_iAllowedAsyncCount is zero , then its rare case when client called ExecuteAsync within
                // the ExecuteCompleted event but actually didn't execute any
                // async op, set to true
                if (m_iAllowedAsyncCount == 0)
                {
                    m_bClientConsumedCallBack = true;

                    // reset the thread id to denote that
                    // client has consumed this call back
                    m_iAsyncCallThreadId = -1;
                    return;
                }

                //now decrement m_iAllowedAsyncCount
                if (m_iAllowedAsyncCount > 0)
                {
                    m_iAllowedAsyncCount--;
                }

            }

        }


        internal void SetParameters()
        {
            // The provider parameters are rebuilt from scratch on each call, so parameters removed
            // from m_DCMParams do not linger. The same DbParameter objects are shared, not copied.
            this.m_DbCommand.Parameters.Clear();
            for (int iParamIdx = 0; iParamIdx < m_DCMParams.Length; iParamIdx++)
            {
                this.m_DbCommand.Parameters.Add(this.m_DCMParams[iParamIdx].m_DbParameter);

            }
        }
        #endregion

        #region Implementation for IDisposable

        /// <summary>
        /// Only the first call gets past the lock; m_disposed is set before any cleanup so a second
        /// Dispose, or the finalizer after an explicit Dispose, returns at once. With disposing
        /// false (finalizer path) no managed object is touched, because they may already have been
        /// collected.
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
            }

            if (disposing)
            {

                // Cancel is requested before waiting, so a command that is still running gets the
                // chance to stop and move out of the Executing state.
                this.CancelInternal();

                // The wait is bounded: it polls every millisecond and gives up after 15 seconds
                // even if the status is still Executing, then carries on disposing the DbCommand
                // underneath it.
                if (m_CommandStatus == DCMCommandStatus.Executing)
                {
                    // DateTime.Now is used for the timeout, so a change to the system clock
                    // shortens or stretches the 15-second wait.
                    System.DateTime startTime = System.DateTime.Now;
                    System.DateTime endTime = System.DateTime.Now;
                    System.TimeSpan timeout = new TimeSpan(0, 0, 15);
                    while (m_CommandStatus == DCMCommandStatus.Executing)
                    {
                        if ((endTime - startTime) >= timeout)
                        {
                            break;
                        }
                        System.Threading.Thread.Sleep(1);
                        endTime = System.DateTime.Now;

                    }
                }
                if (m_DbCommand != null)
                {
                    m_DbCommand.Dispose();
                    m_DbCommand = null;
                }

                // A command that belongs to a transaction is not removed from the connection list
                // here; it is only taken out of the transaction's own list below.
                if (m_Connection != null)
                {
                    lock (m_Connection.m_commands)
                    {
                        if (m_Transaction == null)
                        {
                            m_Connection.m_commands.Remove(this);
                        }
                    }
                }

                // m_Transaction is cleared inside the transaction lock so the command is never
                // left pointing at a transaction whose list no longer holds it.
                if (m_Transaction != null)
                {
                    lock (m_Transaction.m_Commands)
                    {
                        m_Transaction.m_Commands.Remove(this);
                        m_Transaction = null;
                    }
                }
                if (m_CommandDataSet != null)
                {
                    m_CommandDataSet.Clear();
                    m_CommandDataSet.Dispose();
                }

                // Only the dictionary is cleared and dropped; m_DCMParams is left as it is, and
                // the parameter objects are not disposed here.
                if (m_DCMParameters != null)
                {
                    m_DCMParameters.Clear();
                    m_DCMParameters = null;
                }
            }
        }
        #endregion 
    }
}
