/*
 * Groups DCMCommand objects made through it and runs them in order inside one ADO.NET
 * DbTransaction. It commits when every command succeeds and rolls back on the first failure,
 * cancellation or exception. Execute and ExecuteAsync run nothing themselves: they wrap the
 * transaction in a DCMWorkItem and pass it to the DCMConnectionMgr singleton's queues, and the
 * internal ExecuteTransaction and RaiseTransactionExecuteCompletedEvent are the entry points for
 * that side. State shared with the parent DCMConnection includes its m_transactions and m_commands
 * lists, both changed under lock, and diagnostics counters updated under the manager's
 * m_diagnostics lock. Three private fields track ExecuteCompleted callbacks so a handler may
 * restart ExecuteAsync, while a new run cannot be queued before the previous callback has been
 * consumed.
 */
using System;
using System.Data.OleDb;
using System.Data.Common;
using System.Data.SqlClient;
using System.ComponentModel;
using System.Threading;
using ElleLix.Diagnostics;

namespace ElleLix.Database.ConnectionManager
{
    /// <summary>
    /// Owns its commands and its DbTransaction: both are disposed by Dispose(true), and the
    /// instance stays registered in the connection's m_transactions list until then.
    /// </summary>
    public class DCMTransaction : IDisposable
    {
        #region Public Properites

        /// <summary>
        /// Unlike the other properties this never throws after disposal, so callers can use it to
        /// test the instance before touching anything else.
        /// </summary>
        public bool isValid
        {
            get { return !m_disposed; }
        }

        public bool IsCanceled
        {
            get { return m_bCancel; }
            set { m_bCancel = value; }
        }

        /// <summary>
        /// Idle after construction, Executing while ExecuteTransaction runs the command loop, then
        /// Success, Failed or Aborted; Queued is checked by Execute and ExecuteAsync but is set by
        /// queue code elsewhere.
        /// </summary>
        public DCMTransactionStatus TransactionStatus
        {
            get
            {
                if (m_disposed)
                    throw new ObjectDisposedException("DCMTransaction");

                return m_TransactionStatus;
            }
        }

        public System.Exception TransactionException
        {
            get
            {
                if (m_disposed)
                    throw new ObjectDisposedException("DCMTransaction");

                return m_TransactionException;
            }
        }

        /// <summary>
        /// Returns a new collection filled from the internal list on each call, so adding to or
        /// removing from the result does not change which commands the transaction runs.
        /// </summary>
        public DCMCommandCollection Commands
        {
            get
            {
                if (m_disposed)
                    throw new ObjectDisposedException("DCMTransaction");

                DCMCommandCollection commands = new DCMCommandCollection();

                foreach (DCMCommand command in m_Commands)
                {
                    commands.Add(command);
                }

                return commands;
            }
        }

        public object Tag
        {
            get
            {
                if (m_disposed)
                    throw new ObjectDisposedException("DCMTransaction");

                return m_Tag;
            }

            set
            {
                if (m_disposed)
                    throw new ObjectDisposedException("DCMTransaction");

                m_Tag = value;
            }
        }

        public DCMConnection Connection
        {
            get
            {
                if (m_disposed)
                    throw new ObjectDisposedException("DCMTransaction");

                return m_Connection;
            }
        }

        #endregion

        #region Public Events

        /// <summary>
        /// Raised through ExecuteCallBackFunction on the context of the AsyncOperation passed to
        /// RaiseTransactionExecuteCompletedEvent; whether a handler is attached also decides
        /// whether ExecuteAsync tracks callback consumption.
        /// </summary>
        public event DCMTransactionExecuteCompletedEventHandler	ExecuteCompleted;

        #endregion

        #region Ctors/Dtor. IDisposable Impl.

        /// <summary>
        /// Only the connection creates transactions; the constructor snapshots the connection's
        /// ADO.NET DbConnection, which later serves as the "is there a connection" test in
        /// CreateCommand and before rollback.
        /// </summary>
        internal DCMTransaction(string dbProviderName, DCMConnection connection)
        {
            m_dbProviderName		= dbProviderName;
            m_Connection            = connection;
            m_DbConnection          = connection.ADODbConnection;

            m_TransactionStatus		= DCMTransactionStatus.Idle;
            m_TransactionException  = null;
            m_Commands              = new System.Collections.Generic.List<DCMCommand>();
            m_bCancel				= false;

            // prepare for commit/rollback control
            lock(connection.m_transactions)
            {
                connection.m_transactions.Add(this);
            }
        }	// DCMTransaction(string dbProviderName, DCMConnection connection)

        /// <summary>
        /// Runs only when Dispose() was never called, since Dispose() suppresses finalization.
        /// </summary>
        ~DCMTransaction()
        {
            Logger.LogCtorDtor($"~DCMTransaction() - Dispose method for DCMTransaction was not called");
            // only mark this instance as disposed; managed resources are not touched here.
            Dispose(false);
        }	// ~DCMTransaction()

        /// <summary>
        /// Releases the commands and the ADO.NET transaction when called by the user.
        /// </summary>
        /// <param name="disposing">true when called from Dispose()</param>
        protected virtual void Dispose(bool disposing)
        {
            // check flag to make sure Dispose() has not been called yet
            if(!this.m_disposed)
            {
                // Setting m_bCancel first makes a running ExecuteTransaction stop before its next
                // command, so the wait below usually ends early.
                if(disposing) // invoked by user ...
                {
                    // ... so dispose of any managed resources
                    m_bCancel = true;
                    // wait until current transaction finishes executing
                    if(m_TransactionStatus == DCMTransactionStatus.Executing)
                    {
                        // Polls every millisecond for at most 15 seconds; if the status is still
                        // Executing after that, disposal continues anyway.
                        DateTime oldTime		= DateTime.Now;
                        DateTime currentTime   = DateTime.Now;
                        TimeSpan span			= new TimeSpan(0, 0, 15);
                        // 15 seconds max wait
                        while(m_TransactionStatus == DCMTransactionStatus.Executing &&
                            (currentTime-oldTime) < span)
                        {
                            Thread.Sleep(1);
                            currentTime = DateTime.Now;
                        }
                    }

                    // Remove this transaction from the parent Connection.
                    if(m_Connection != null)
                    {
                        lock(m_Connection.m_transactions)
                        {
                            m_Connection.m_transactions.Remove(this);
                        }
                    }
                    // dispose Commands
                    if(m_Commands!=null)
                    {
                        // Each command is disposed here because CreateCommand took it out of the
                        // connection's own command list, making this transaction its only owner.
                        for(int i=0; i<m_Commands.Count; i++)
                        {
                            if(m_Commands[i]!=null)
                                m_Commands[i].Dispose();
                        }
                        m_Commands.Clear();
                        m_Commands = null;
                    }
                    // Disposed after the wait so a commit or rollback in progress is not cut off
                    // by disposal of the DbTransaction.
                    if (this.m_dbTransaction != null)
                    {
                        m_dbTransaction.Dispose();
                        m_dbTransaction = null;
                    }
                }
    
                // set the object state to disposed
                m_disposed = true;
            }
        }	// Dispose(bool disposing)

        /// <summary>
        /// Called by user to dispose of resources.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // tell Garbage Collector not to call object's finalizer,
            // because resources already released.
            GC.SuppressFinalize(this);
        }	// Dispose()

        #endregion Ctors/Dtor. IDisposable Impl.

        #region Public Methods

        /// <summary>
        /// Creates a command that belongs to this transaction.
        /// </summary>
        /// <returns>the new command, or null if there is no connection</returns>
        public DCMCommand CreateCommand(DCMExecuteType executeType)
        {
            // Every public member except isValid and IsCanceled throws ObjectDisposedException
            // once Dispose has run.
            if(m_disposed)
                throw new ObjectDisposedException("DCMTransaction");

            if(m_DbConnection != null)
            {
				// The connection builds the command; the steps below move it from the connection's
				// m_commands list into this transaction's list and set the back-reference so the
				// command runs with this transaction.
				DCMCommand myCommand = m_Connection.CreateCommand(executeType);

                if (myCommand != null)
                {
			        lock(m_Commands)
			        {
				        m_Commands.Add(myCommand);
			        }

			        myCommand.m_Transaction = this;
                }

                // Removal also runs when the connection returned null; List.Remove then finds
                // nothing and returns false.
                lock(m_Connection.m_commands)
                {
                    m_Connection.m_commands.Remove(myCommand);
                }

                return myCommand;
            }

            return null;
        }	// CreateCommand()

        /// <summary>
        /// Execute all Commands (no parameters).
        /// </summary>
        public void Execute()
        {
            if(m_disposed)
                throw new ObjectDisposedException("DCMTransaction");

			// Queued or Executing means an earlier run has not finished, so a second run is
			// refused.
			if(m_TransactionStatus == DCMTransactionStatus.Queued || m_TransactionStatus == DCMTransactionStatus.Executing)
			{
                Logger.LogWarning($"Invalid request, previous call to DCMTransaction::ExecuteAsync is still in progress.");
				throw new System.InvalidOperationException("Invalid request, previous call to DCMTransaction::ExecuteAsync is still in progress.");
			}

			// Another thread calling while the last ExecuteCompleted callback has not been
			// consumed is treated as an overlapping run.
			if(Thread.CurrentThread.ManagedThreadId != m_iAsyncCallThreadId && !m_bClientConsumedCallBack)
			{
                Logger.LogWarning($"Invalid request, previous call to DCMTransaction::ExecuteAsync is still in progress.");
				throw new System.InvalidOperationException("Invalid request, previous call to DCMTransaction::ExecuteAsync is still in progress.");
			}

			// Reached on the callback thread itself while m_bClientConsumedCallBack is false, i.e.
			// from inside an ExecuteCompleted handler; only ExecuteAsync may be called there.
			if(!m_bClientConsumedCallBack)
			{
                Logger.LogWarning($"Invalid request, calling DCMTransaction::Execute from within an ExecuteComplete callback is not allowed.");
				throw new System.InvalidOperationException("Invalid request, calling DCMTransaction::Execute from within an ExecuteComplete callback is not allowed.");
			}

			// Clears a cancel left over from an earlier run, since ExecuteTransaction aborts at
			// the first command when the flag is set.
			m_bCancel = false;
			DCMConnectionMgr connectMgr = DCMConnectionMgr.Instance();
			// Differs from the ExecuteAsync work item only in the fourth argument, false here and
			// true there.
			DCMWorkItem workItem		= new DCMWorkItem(null, this, null, false, null);
			if(connectMgr != null)
				connectMgr.AddToWorkItemQueues(m_Connection, workItem);
        }	// Execute()


		/// <summary>
		/// Execute all Commands asynchronously (no parameters).
		/// </summary>
        public void ExecuteAsync()
        {
            if(m_disposed)
                throw new ObjectDisposedException("DCMTransaction");

			if(m_TransactionStatus == DCMTransactionStatus.Queued || m_TransactionStatus == DCMTransactionStatus.Executing)
			{
                Logger.LogWarning($"Invalid request, previous call to DCMTransaction::ExecuteAsync is still in progress.");
                throw new System.InvalidOperationException("Invalid request, previous call to DCMTransaction::ExecuteAsync is still in progress.");
			}

			if(Thread.CurrentThread.ManagedThreadId != m_iAsyncCallThreadId && !m_bClientConsumedCallBack)
			{
                Logger.LogWarning($"Invalid request, previous call to DCMTransaction::ExecuteAsync is still in progress.");
                throw new System.InvalidOperationException("Invalid request, previous call to DCMTransaction::ExecuteAsync is still in progress.");
			}

			// Without a handler the consumption flag stays true, so later Execute or ExecuteAsync
			// calls are not blocked waiting for a callback.
			if(ExecuteCompleted != null)
			{
				// True only when called inside the handler on the thread ExecuteCallBackFunction
				// recorded; the count tells ExecuteCallBackFunction to keep the flag false after
				// the handler returns, since another callback is now due.
				if(Thread.CurrentThread.ManagedThreadId == m_iAsyncCallThreadId && !m_bClientConsumedCallBack)
					m_iAllowedAsyncCount++;		// called from within the ExecuteCompleted callback

				// Marks a callback as outstanding until ExecuteCallBackFunction sets this back to
				// true.
				m_bClientConsumedCallBack = false;
			}

			m_bCancel = false;
			DCMConnectionMgr connectMgr = DCMConnectionMgr.Instance();
			DCMWorkItem workItem		= new DCMWorkItem(null, this, null, true, null);
			if(connectMgr != null)
				connectMgr.AddToWorkItemQueues(m_Connection, workItem);
        }	// ExecuteAsync()

        /// <summary>
        /// Cancels the transaction and any executing command.
        /// </summary>
        public void Cancel()
        {
            if(m_disposed)
                throw new ObjectDisposedException("DCMTransaction");

            CancelInternal();
        }
        #endregion Public Methods

        #region Internal Methods

        /// <summary>
        /// Sets the flag checked before each command in ExecuteTransaction and cancels only the
        /// commands whose status is Executing; commands not yet reached are skipped by the loop's
        /// flag check instead.
        /// </summary>
        internal void CancelInternal()
        {
            m_bCancel = true;

            for(int i=0; i<m_Commands.Count; ++i)
            {
                if(m_Commands[i].m_CommandStatus == DCMCommandStatus.Executing)
                {
                    m_Commands[i].CancelInternal();
                }
            }
        }

        /// <summary>
        /// Execute a ADO.NET transaction
        /// </summary>
		internal void ExecuteTransaction()
		{
			// Diagnostics timers start before BeginTransaction and stop in finally, so measured
			// durations include begin, all commands, and commit but not rollback.
			DCMConnectionMgr connectMgr = DCMConnectionMgr.Instance();
			bool bRollback				= false;

			try
			{
				lock(connectMgr.m_diagnostics)
				{
					m_Connection.m_diagnostics[m_Connection.m_diagIDs.TransCount].Increment();
					m_Connection.m_diagnostics[m_Connection.m_diagIDs.TransExecuteLastDuration].Start();
					m_Connection.m_diagnostics[m_Connection.m_diagIDs.TransExecuteAvgDuration].Start();
					m_Connection.m_diagnostics[m_Connection.m_diagIDs.TransExecuteMaxDuration].Start();

					connectMgr.m_diagnostics[connectMgr.m_diagIDs.TransCount].Increment();
				}
                // If this throws, status becomes Failed through the catch blocks below and
                // rollback is attempted on whatever m_dbTransaction holds.
                m_dbTransaction     = m_DbConnection.BeginTransaction();

				bool bTransFailed   = false;
				// execute the commands one after another
				m_TransactionStatus = DCMTransactionStatus.Executing;
                m_TransactionException = null;
				// Example: with three commands where the second ends Failed with exception E, the
				// loop breaks at i=1, the third never runs, m_TransactionException becomes E,
				// status becomes Failed and the transaction is rolled back.
				for(int i=0; i<m_Commands.Count; i++)
				{
					// check if user has called cancel
					if(m_bCancel)
					{
						// Only the command at which cancellation was noticed is marked Aborted;
						// later commands keep their earlier status.
						bTransFailed = true;
						m_Commands[i].m_CommandStatus   = DCMCommandStatus.Aborted;
						break;
					}

					// set parameters
					m_Commands[i].SetParameters();
					// A command whose execute type matches none of the three branches runs
					// nothing, and its status alone then decides the check below.
					if(m_Commands[i].m_ExecuteType == DCMExecuteType.NonQuery)
					{
						m_Commands[i].ExecuteNonQuery(m_dbTransaction);
					}
                    else if (m_Commands[i].m_ExecuteType == DCMExecuteType.Query)
					{
                        m_Commands[i].ExecuteQuery(m_dbTransaction);
					}
                    else if (m_Commands[i].m_ExecuteType == DCMExecuteType.DataSetUpdate)
                    {
                        m_Commands[i].ExecuteDataSetUpdate(m_dbTransaction);
                    }
                    // check for error
                    if (m_Commands[i].CommandStatus != DCMCommandStatus.Success)
                    {
                        // A command that failed without an exception leaves m_TransactionException
                        // null, since it was reset before the loop.
                        bTransFailed = true;
                        if(m_Commands[i].m_CommandException == null)
                            break;

                        m_TransactionException = m_Commands[i].m_CommandException;
                        break;
                    }
				}

				// Commit happens only when all commands reported Success and no cancel was seen;
				// success counters are incremented before Commit, so a throwing Commit has already
				// counted as a success and is also counted as a failure in a catch block.
				if(bTransFailed == false)
				{
					lock(connectMgr.m_diagnostics)
					{
						connectMgr.m_diagnostics[connectMgr.m_diagIDs.TransCountSuccess].Increment();
						m_Connection.m_diagnostics[m_Connection.m_diagIDs.TransCountSuccess].Increment();
					}

                    Logger.LogTrace($"Commit DCMTransaction");
					m_dbTransaction.Commit();
					m_TransactionStatus = DCMTransactionStatus.Success;
                    m_TransactionException = null;
				}
				else
				{		
					lock(connectMgr.m_diagnostics)
					{
						connectMgr.m_diagnostics[connectMgr.m_diagIDs.TransCountFail].Increment();
						m_Connection.m_diagnostics[m_Connection.m_diagIDs.TransCountFail].Increment();
					}
                    // Rollback itself runs in finally, after the diagnostics timers are stopped.
                    if (m_DbConnection != null)
                    {
                        bRollback = true;
                    }
					// notify user of failed commands
					if(m_bCancel)
                    {
						// A cancelled run reports Aborted with no exception, even if the cancel
						// interrupted a command that had thrown.
						m_TransactionStatus = DCMTransactionStatus.Aborted;
                        m_TransactionException = null;
                    }
					else
						m_TransactionStatus = DCMTransactionStatus.Failed;
				}
			}
			catch(System.Data.Common.DbException dBe)
			{
				lock(connectMgr.m_diagnostics)
				{
					connectMgr.m_diagnostics[connectMgr.m_diagIDs.TransCountFail].Increment();
					m_Connection.m_diagnostics[m_Connection.m_diagIDs.TransCountFail].Increment();
				}
                Logger.LogWarning($"ExecuteTransaction() of DCMTransaction failed: '{dBe.Message}'");
				m_TransactionStatus = DCMTransactionStatus.Failed;
                // Each catch keeps an exception already taken from a failed command, so the first
                // cause is what callers see.
                if(m_TransactionException == null)
                    m_TransactionException = dBe;
				bRollback           = true;
			}
			catch(System.InvalidOperationException invalidOpE)
			{
				lock(connectMgr.m_diagnostics)
				{
					connectMgr.m_diagnostics[connectMgr.m_diagIDs.TransCountFail].Increment();
					m_Connection.m_diagnostics[m_Connection.m_diagIDs.TransCountFail].Increment();
				}
                Logger.LogWarning($"ExecuteTransaction() at DCMTransaction failed ({invalidOpE.GetType()}): '{invalidOpE.Message}'");
				m_TransactionStatus = DCMTransactionStatus.Failed;
                if(m_TransactionException == null)
                    m_TransactionException = invalidOpE;
				bRollback           = true;
			}
			catch(System.Exception expE)
			{
				lock(connectMgr.m_diagnostics)
				{
					connectMgr.m_diagnostics[connectMgr.m_diagIDs.TransCountFail].Increment();
					m_Connection.m_diagnostics[m_Connection.m_diagIDs.TransCountFail].Increment();
				}
                Logger.LogWarning($"ExecuteTransaction() in DCMTransaction failed ({expE.GetType()}): '{expE.Message}'");
				m_TransactionStatus = DCMTransactionStatus.Failed;
                if(m_TransactionException == null)
                    m_TransactionException = expE;
				bRollback           = true;
			}
			finally
			{
				// Stops the per-connection timers and copies their last, average and max values
				// into the manager-wide counters so both levels report the same run.
				lock(connectMgr.m_diagnostics)
				{
					m_Connection.m_diagnostics[m_Connection.m_diagIDs.TransExecuteLastTime].Start();
					m_Connection.m_diagnostics[m_Connection.m_diagIDs.TransExecuteLastDuration].Stop();
					m_Connection.m_diagnostics[m_Connection.m_diagIDs.TransExecuteAvgDuration].Stop();
					m_Connection.m_diagnostics[m_Connection.m_diagIDs.TransExecuteMaxDuration].Stop();

					connectMgr.m_diagnostics[connectMgr.m_diagIDs.TransExecuteLastTime].Start();

					double dVal;
					// The same last-duration value feeds both the manager's last and average
					// counters; how the average is formed is left to SetCalculatedValue.
					dVal = (double)m_Connection.m_diagnostics[m_Connection.m_diagIDs.TransExecuteLastDuration].Value;
					connectMgr.m_diagnostics[connectMgr.m_diagIDs.TransExecuteLastDuration].SetCalculatedValue = dVal;
					connectMgr.m_diagnostics[connectMgr.m_diagIDs.TransExecuteAvgDuration].SetCalculatedValue = dVal;

					dVal = (double)m_Connection.m_diagnostics[m_Connection.m_diagIDs.TransExecuteMaxDuration].Value;
					connectMgr.m_diagnostics[connectMgr.m_diagIDs.TransExecuteMaxDuration].SetCalculatedValue = dVal;
				}

				// Rollback failures are logged and recorded like execution failures, setting
				// status to Failed even if it was Aborted, and are never rethrown.
				if(bRollback)
				{
					try
					{
                        if (m_DbConnection != null)
                        {
                            Logger.LogTrace($"Rollback DCMTransaction");
                            m_dbTransaction.Rollback();
                        }
                    }
					catch(System.Data.Common.DbException dBe)
					{
                        Logger.LogWarning($"ExecuteTransaction() rolling back DCMTransaction failed ({dBe.GetType()}): '{dBe.Message}'");
						m_TransactionStatus = DCMTransactionStatus.Failed;
                        if(m_TransactionException == null)
                            m_TransactionException = dBe;
					}
					catch(System.InvalidOperationException invalidOpE)
					{
                        Logger.LogWarning($"ExecuteTransaction() rolling back DCMTransaction failed ({invalidOpE.GetType()}): '{invalidOpE.Message}'");
						m_TransactionStatus = DCMTransactionStatus.Failed;
                        if(m_TransactionException == null)
                            m_TransactionException = invalidOpE;
					}
					catch(System.Exception expE)
					{
                        Logger.LogWarning($"ExecuteTransaction() rolling back DCMTransaction failed ({expE.GetType()}): '{expE.Message}'");
						m_TransactionStatus = DCMTransactionStatus.Failed;
                        if(m_TransactionException == null)
                            m_TransactionException = expE;
					}
				}
			}
		}

        /// <summary>
        /// Posts the ExecuteCompleted notification to the creating thread.
        /// </summary>
        /// <param name="operation"></param>
		internal void RaiseTransactionExecuteCompletedEvent(AsyncOperation operation)
		{
            // A connection-level exception takes precedence over the transaction's own exception
            // in the event arguments.
            Exception ExecutionException = null;

            if(m_Connection.m_ConnectionException != null)
            {
                ExecutionException  = m_Connection.m_ConnectionException;            
            }
            else
			{
				if(m_TransactionException != null)
					ExecutionException = m_TransactionException;
			}

			// The arguments carry the cancel flag as it is when the event is raised, not when
			// execution finished.
			DCMTransactionExecuteCompletedEventArgs e =
				new DCMTransactionExecuteCompletedEventArgs(ExecutionException, 
					m_bCancel, this);

			// The operation is marshaled back to the creating thread.
			operation.Post(delegate(object state)
			{
				ExecuteCallBackFunction(this, e);
			}, null);
		}	// RaiseTransactionExecuteCompletedEvent()

		/// <summary>
		/// Example: a handler calls ExecuteAsync once on the recorded thread, raising
		/// m_iAllowedAsyncCount to 1; after the handler returns the count drops to 0 and the flag
		/// stays false; on the next callback with no new call, the flag returns to true and the
		/// thread ID resets to -1.
		/// </summary>
		private void ExecuteCallBackFunction(object sender, DCMTransactionExecuteCompletedEventArgs e)
		{
			// Check whether the user code is handling the callback or not. If it is not handling the callback,
			// do not call into this callback, thereby avoiding multiple callbacks for the same call.
			if(ExecuteCompleted != null)
			{	
				// store the calling thread ID
				m_iAsyncCallThreadId = Thread.CurrentThread.ManagedThreadId;

				ExecuteCompleted(this, e);

				// A count of zero means the handler queued no new run, so the callback is consumed
				// and Execute may be called again from any thread.
				if(m_iAllowedAsyncCount == 0)
				{
					m_bClientConsumedCallBack = true;
					m_iAsyncCallThreadId = -1;
				}
				else
				{
					if(m_iAllowedAsyncCount > 0)
						m_iAllowedAsyncCount--;
				}
			}
		}	// ExecuteCallBackFunction()

        #endregion Internal Methods
        #region Private Members

        private string                      m_dbProviderName;
        private System.Data.Common.DbConnection m_DbConnection;
        private System.Data.Common.DbTransaction m_dbTransaction;

        /// <summary>
        /// Internal so queue and command code can read and set status, exception, commands and
        /// cancel flag directly without the disposal checks the public properties make.
        /// </summary>
        internal DCMTransactionStatus       m_TransactionStatus;
        internal System.Exception           m_TransactionException;
        internal System.Collections.Generic.List<DCMCommand> m_Commands;
        internal DCMConnection              m_Connection;
        internal bool                       m_bCancel;

        private object                      m_Tag;
        private bool                        m_disposed = false;

		/// <summary>
		/// False from an ExecuteAsync with a handler until ExecuteCallBackFunction has run the
		/// handler with no further run queued.
		/// </summary>
		private bool						m_bClientConsumedCallBack = true;
		/// <summary>
		/// Managed thread ID of the thread running the latest ExecuteCompleted handler, or -1 when
		/// none is pending.
		/// </summary>
		private int							m_iAsyncCallThreadId = -1;
		/// <summary>
		/// Number of ExecuteAsync calls made from inside a handler whose callbacks are still to
		/// come.
		/// </summary>
		private int							m_iAllowedAsyncCount = 0;

		#endregion Private Members
    }
}
