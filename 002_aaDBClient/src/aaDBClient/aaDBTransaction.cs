/*
 * Wraps one DCM transaction so callers can group commands, run them synchronously or
 * asynchronously, cancel a running request, and read the outcome. The constructor creates the DCM
 * transaction from a valid connection, tags it with this wrapper and subscribes to its completion
 * event. Commands made by CreateCommand are tied both to the DCM transaction and back to this
 * wrapper. Both Execute methods first run PrepareForExecution on every live command, mark commands
 * and transaction Queued, then hand off to DCM. Completion, raised by DCM or called directly after
 * a synchronous run, maps the DCM status to an aaDBTransactionState, updates the connection error
 * and then notifies every command through UpdateEachCommand. Dispose cancels and waits up to 15
 * seconds, detaches from the connection and the persisted registry, then disposes the commands
 * before the DCM transaction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using ElleLix.Database.ConnectionManager;
using ElleLix.Diagnostics;

namespace aaDBClient
{
    #region Class aaDBTransaction
    /// <summary>
    /// The DCM transaction's Tag points at this wrapper, and each DCM command's Tag points at its
    /// aaDBCommand; every loop below relies on those back-references.
    /// </summary>
    public class aaDBTransaction : IDisposable
    {
        #region Constructors

        /// <summary>
        /// Constructor - uses the supplied DCM infrastructure to create an instance of the transaction.
        /// </summary>
        /// <param name="dcmConnection"> DCM connection object supplied by the aaDBConnection</param>
        internal aaDBTransaction(DCMConnection dcmConnection)
        {
            // With an invalid connection m_dcmTransaction stays null and the state is Failed;
            // later members guard on a null or invalid m_dcmTransaction and return null or
            // aadbNotValid.
            if (dcmConnection.isValid)
            {
                // Create the DCM transaction object
                m_dcmTransaction = dcmConnection.CreateTransaction();
                // set the tag field to point to us
                if (m_dcmTransaction != null)
                {
                    // Lets code that holds only the DCMTransaction get back to this wrapper.
                    m_dcmTransaction.Tag = this;
                    // Routes DCM's asynchronous completion into DCMTransaction_ExecuteCompleted,
                    // which sets the final state.
                    m_dcmTransaction.ExecuteCompleted += new DCMTransactionExecuteCompletedEventHandler(DCMTransaction_ExecuteCompleted);
                }
                // Created is set whenever the connection is valid, even if CreateTransaction
                // returned null.
                m_transState = aaDBTransactionState.Created;
            }
            else
            {
                ElleLix.Diagnostics.Logger.LogWarning("aaDBTransaction constructor called with invalid DCM connection object");
                this.m_transState = aaDBTransactionState.Failed;
            }
        }

        #endregion
        #region members and properties

        /// <summary>
        /// Asks the internal database object to persist this transaction, then returns m_Id as it
        /// stands after that call; returns an empty string once disposed.
        /// </summary>
        public string GetID()
        {
            if (disposed)
            {
                ElleLix.Diagnostics.Logger.LogWarning("aaDBTransaction.GetID: This object is disposed, and cannot be used");
                return string.Empty;
            }
            aaDbImplementation.m_dbInternal.PersistTransaction(this);
            return this.m_Id;
        }


        /// <summary>
        /// Reports Disposed after disposal regardless of m_transState, because Dispose leaves that
        /// field unchanged.
        /// </summary>
        public aaDBTransactionState ExecutionState
        {
            get
            {
                if (disposed)
                {
                    return aaDBTransactionState.Disposed;
                }
                else
                {
                    return m_transState;
                }
            }
        }

        /// <summary>
        /// Holds the exception text from the last Failed completion; cleared at the start of each
        /// completion so a later success reads empty.
        /// </summary>
        public string LastExecutionError
        {
            get
            {
                if (disposed)
                {
                    ElleLix.Diagnostics.Logger.LogWarning("aaDBTransaction.LastExecutionError: This object is disposed, and cannot be used");
                    return string.Empty;
                }
                else
                {
                    return m_sqlError;
                }
            }
        }

        /// <summary>
        /// Resolves the failing command through the index recorded by UpdateEachCommand. For
        /// example, Commands [A, B, C] with B failed gives index 1, and this returns B's CommandID.
        /// </summary>
        public string FailedCommandID
        {
            get
            {
                if (disposed)
                {
                    ElleLix.Diagnostics.Logger.LogWarning("aaDBTransaction.FailedCommandID: This object is disposed, and cannot be used");
                    return string.Empty;
                }
                // Empty unless the transaction ended Failed and a failing command was found.
                if ((m_transState != aaDBTransactionState.Failed) || (m_failedCommandIndex < 0))
                {
                    return "";
                }
                DCMCommand c = m_dcmTransaction.Commands[m_failedCommandIndex];
                // The DCM command's Tag leads back to the wrapper command; a disposed or missing
                // wrapper also yields an empty string.
                aaDBCommand cmd = (aaDBCommand)c.Tag;
                if ((cmd != null) && (!cmd.Disposed))
                {
                    return cmd.CommandID;
                }
                else
                {
                    return "";
                }
            }
        }

        public bool Disposed
        {
            get
            {
                return disposed;
            }
        }

        // we require the following property for correlating the transaction to a command
        internal string TransactionID
        {
            // Exposes m_Id so commands and the persistence layer can correlate with this
            // transaction.
            get
            {
                return this.m_Id;
            }
            set
            {
                this.m_Id = value;
            }
        }

        // members
        internal ElleLix.Database.ConnectionManager.DCMTransaction m_dcmTransaction;
        private string m_Id;					// unique and persistable ID for this transaction
        internal aaDBConnection m_connection;  // reference to the connection that created us
        /// <summary>
        /// Set once by Dispose and checked first by every public member.
        /// </summary>
        private bool disposed;
        /// <summary>
        /// Written as Queued by the Execute methods, put back by RestoreStates, and set to the
        /// final value by the completion handler.
        /// </summary>
        private aaDBTransactionState m_transState = aaDBTransactionState.Created;
        private string m_sqlError = string.Empty;    // store the error text from a failed SQL transaction
        /// <summary>
        /// -1 means no failing command was identified.
        /// </summary>
        private int m_failedCommandIndex = -1;   // store the index of the failed command, if possible, in the DCM transaction


        #endregion
        #region methods to get and execute transactions

        // instantiate a new command within this transaction
        public aaDBCommand CreateCommand(string CommandText, aaDBCommandType CommandType, bool ReturnDataset)
        {
            // Returns null instead of a command when disposed or when the DCM transaction is
            // missing or invalid.
            if (disposed)
            {
                ElleLix.Diagnostics.Logger.LogWarning("aaDBTransaction.CreateCommand: This object is disposed, and cannot be used");
                return null;
            }
            if (m_dcmTransaction == null || (!m_dcmTransaction.isValid))
            {
                ElleLix.Diagnostics.Logger.LogWarning("aaDBTransaction.CreateCommand: DCM transaction object is not valid");
                return null;
            }
            // The command gets the DCM connection and transaction, and the loops below reach it
            // later through m_dcmTransaction.Commands and its Tag.
            aaDBCommand cmd = new aaDBCommand(CommandText, CommandType, ReturnDataset, m_dcmTransaction.Connection, m_dcmTransaction);
            // Back-reference from the command to this wrapper.
            cmd.m_Transaction = this;
            return cmd;
        }


        // issue a transaction using an asynchronous callback model
        public int ExecuteAsync()
        {
            // Returns 0 when DCM accepted the request, otherwise an ErrorCode cast to int.
            if (disposed)
            {
                ElleLix.Diagnostics.Logger.LogWarning("aaDBTransaction.ExecuteAsync: This object is disposed, and cannot be used");
                return (int)ErrorCode.aadbObjectDisposed;
            }
            // A transaction built from an invalid connection has no DCM object and stops here.
            if (m_dcmTransaction == null || (!m_dcmTransaction.isValid))
            {
                ElleLix.Diagnostics.Logger.LogWarning("aaDBTransaction.ExecuteAsync: DCM transaction object is invalid");
                return (int)ErrorCode.aadbNotValid;
            }

            // if the transaction is executing, we cannot do again because we need the same callback
            if (m_dcmTransaction.TransactionStatus == DCMTransactionStatus.Executing || m_dcmTransaction.TransactionStatus == DCMTransactionStatus.Cancelling)
            {
                ElleLix.Diagnostics.Logger.LogWarning(string.Format(
                "Invalid request, previous call to DCMTransaction::ExecuteAsync is still in progress."));
                return (int)ErrorCode.aadbAlreadyActive;     // now in that state
            }

            // verify the SQL in the transaction since we own the transaction
            DCMCommandCollection cmds = m_dcmTransaction.Commands;
            // All preparation happens before any state changes, so an error from
            // PrepareForExecution returns its code with every command and the transaction left as
            // they were.
            foreach (DCMCommand c in cmds)
            {
                if (c != null && c.isValid)
                {
                    aaDBCommand cmd = (aaDBCommand)c.Tag;
                    if ((cmd != null) && (!cmd.Disposed))
                    {
                        ErrorCode e = cmd.PrepareForExecution();
                        if (e != ErrorCode.aadbNoError)
                            return (int)e;
                    }
                }
            }

            // Commands are marked Queued before ExecuteAsync is issued, so a completion on the DCM
            // thread is never overwritten; a rejected request puts their previous states back.
            aaDBTransactionState prevTransState = m_transState;
            // Keeps each command's prior state so RestoreStates can undo the Queued marking if DCM
            // rejects the request.
            Dictionary<aaDBCommand, aaDBCommandState> prevStates = new Dictionary<aaDBCommand, aaDBCommandState>();
            foreach (DCMCommand c in cmds)
            {
                if (c != null && c.isValid)
                {
                    //
                    // by setting the state to Queued here
                    // we are making the state query more responsive after the call to ExecuteAsync
                    //
                    aaDBCommand cmd = (aaDBCommand)c.Tag;
                    // Null or disposed wrappers are neither prepared nor marked, and they are not
                    // restored either.
                    if ((cmd != null) && (!cmd.Disposed))
                    {
                        prevStates[cmd] = cmd.m_commandState;
                        cmd.m_commandState = aaDBCommandState.Queued;
                    }
                }
            }
            // Dispose's wait loop polls for this Queued value to change.
            m_transState = aaDBTransactionState.Queued;

            // Any exception from DCM's ExecuteAsync means the request was not issued, so the saved
            // states are put back before returning.
            try
            {
                // issue the request execute the transaction        
                m_dcmTransaction.ExecuteAsync();
            }
            catch (InvalidOperationException)
            {
                // thrown when the ExecuteAsync method is called again before the first request completes
                RestoreStates(prevTransState, prevStates);
                return (int)ErrorCode.aadbAlreadyActive;                // now in that state
            }
            catch
            {
                RestoreStates(prevTransState, prevStates);
                return (int)ErrorCode.aaFailure;
            }
            // Only acceptance is reported here; results arrive later through
            // DCMTransaction_ExecuteCompleted.
            return 0;

        }

        // put back the states saved before a rejected ExecuteAsync request
        private void RestoreStates(aaDBTransactionState transState, Dictionary<aaDBCommand, aaDBCommandState> states)
        {
            // Only commands recorded in the dictionary are touched; the transaction state is put
            // back last.
            foreach (KeyValuePair<aaDBCommand, aaDBCommandState> kv in states)
                kv.Key.m_commandState = kv.Value;
            m_transState = transState;
        }

        // cancel a transaction that is in progress
        public int ExecuteAsyncCancel()
        {
            // Returns 0 when a cancel was requested, aadbNotActive when nothing is running.
            if (disposed)
            {
                ElleLix.Diagnostics.Logger.LogWarning("aaDBTransaction.ExecuteAsyncCancel: This object is disposed, and cannot be used");
                return (int)ErrorCode.aadbObjectDisposed;
            }
            if (m_dcmTransaction == null || (!m_dcmTransaction.isValid))
            {
                ElleLix.Diagnostics.Logger.LogWarning("aaDBTransaction.ExecuteAsyncCancel: DCM transaction object is invalid");
                return (int)ErrorCode.aadbNotValid;
            }

            // Cancel is issued only while DCM reports Executing or Cancelling; the final Canceled
            // state arrives through the completion handler.
            if (m_dcmTransaction.TransactionStatus == DCMTransactionStatus.Executing || m_dcmTransaction.TransactionStatus == DCMTransactionStatus.Cancelling)
            {
                // request the DCM transaction to cancel
                m_dcmTransaction.Cancel();
            }
            else
            {
                return (int)ErrorCode.aadbNotActive;
            }
            return 0;
        }



        // issue a transaction using an synchronous model
        public int ExecuteSync()
        {
            // Runs the same guards and preparation as ExecuteAsync but blocks in DCM's Execute and
            // processes completion before returning.
            if (disposed)
            {
                ElleLix.Diagnostics.Logger.LogWarning("aaDBTransaction.ExecuteSync: This object is disposed, and cannot be used");
                return (int)ErrorCode.aadbObjectDisposed;
            }
            if (m_dcmTransaction == null || (!m_dcmTransaction.isValid))
            {
                ElleLix.Diagnostics.Logger.LogWarning("aaDBTransaction.ExecuteSync: DCM transaction object is invalid");
                return (int)ErrorCode.aadbNotValid;
            }
            // if the transaction is executing, we cannot do again because we need the same callback
            if (m_dcmTransaction.TransactionStatus == DCMTransactionStatus.Executing || m_dcmTransaction.TransactionStatus == DCMTransactionStatus.Cancelling)
            {
                ElleLix.Diagnostics.Logger.LogWarning(string.Format(
                "Invalid request, previous call to DCMTransaction::ExecuteAsync is still in progress."));
                return (int)ErrorCode.aadbAlreadyActive;     // now in that state
            }
            // verify the SQL in the transaction since we own the transaction
            DCMCommandCollection cmds = m_dcmTransaction.Commands;
            foreach (DCMCommand c in cmds)
            {
                if (c != null && c.isValid)
                {
                    aaDBCommand cmd = (aaDBCommand)c.Tag;
                    if ((cmd != null) && (!cmd.Disposed))
                    {
                        // Preparation and Queued marking are interleaved here, so an error from a
                        // later command returns after earlier commands have already been marked
                        // Queued.
                        ErrorCode e = cmd.PrepareForExecution();
                        if (e != ErrorCode.aadbNoError)
                            return (int)e;
                        cmd.m_commandState = aaDBCommandState.Queued;
                    }
                }
            }
            m_transState = aaDBTransactionState.Queued;
            // If Execute throws, the error code is returned and the completion handler is not
            // called.
            try
            {
                // issue the request execute the transaction
                this.m_dcmTransaction.Execute();
            }
            catch (InvalidOperationException)
            {
                // thrown when a previous request has not yet completed
                return (int)ErrorCode.aadbAlreadyActive;                // now in that state
            }
            catch
            {
                return (int)ErrorCode.aaFailure;
            }
            // Completion processing runs on the caller's thread with null sender and args; the
            // handler only reads e after a null check.
            this.DCMTransaction_ExecuteCompleted(null, null);
            return 0;
        }
        #endregion
        #region Dispose, cleanup, and IDisposable support


        // implement Dispose for IDisposable interface
        public void Dispose()
        {
            // the first indicator means user-invoked dispose
            Dispose(true);
            // Finalization is suppressed after an explicit Dispose.
            GC.SuppressFinalize(this);
        }


        // Protected implementation of Dispose pattern.
        protected void Dispose(bool disposing)
        {
            // A second Dispose call does nothing.
            if (disposed)
                return;
            // With disposing false only the flags below are set; connection, registry and commands
            // are left alone.
            if (disposing)
            {
                // cancel pending executions if this is being handled
                if (m_dcmTransaction != null && m_dcmTransaction.isValid)
                {
                    // The return code is ignored; when nothing is running it is just
                    // aadbNotActive.
                    this.ExecuteAsyncCancel();
                    if (m_dcmTransaction.TransactionStatus == DCMTransactionStatus.Executing || m_dcmTransaction.TransactionStatus == DCMTransactionStatus.Cancelling)
                    {
                        // spin until canceled
                        DateTime start = DateTime.Now;
                        DateTime now = DateTime.Now;
                        TimeSpan timeout = new TimeSpan(0, 0, 15);
                        // Polls every millisecond until the completion handler moves m_transState
                        // off Queued or 15 seconds pass, so the command cleanup below does not
                        // overlap a running DCM callback.
                        while (this.m_transState == aaDBTransactionState.Queued && (now - start) < timeout)
                        {
                            System.Threading.Thread.Sleep(1);
                            now = DateTime.Now;
                        }
                    }
                }

                // remove the transaction from the parent
                if (m_connection != null)
                {
                    // Drops this transaction from the owning connection's m_transactions list and
                    // clears the back-reference.
                    m_connection.m_transactions.Remove(this);
                    m_connection = null;
                }

                // dismiss any persisted transaction that the user still refers to
                if (this.m_Id != null)
                    aaDbImplementation.m_dbInternal.RemoveTransaction(this.m_Id);

                // dispose of the underlying commands
                if (m_dcmTransaction != null && m_dcmTransaction.isValid)
                {
                    // Commands are copied into tmp first, so the loop below enumerates a snapshot
                    // while each cmd.Dispose runs.
                    DCMCommandCollection cmds = m_dcmTransaction.Commands;
                    List<DCMCommand> tmp = new List<DCMCommand>();
                    foreach (DCMCommand c in cmds)
                    {
                        tmp.Add(c);
                    }
                    foreach (DCMCommand c in tmp)
                    {
                        if (c != null && c.isValid)
                        {
                            aaDBCommand cmd = (aaDBCommand)c.Tag;
                            if (cmd != null)
                            {
                                // Each command wrapper is disposed before the DCM transaction that
                                // holds it.
                                cmd.Dispose();
                            }
                        }
                    }
                    tmp.Clear();

                    // now dispose the transaction
                    m_dcmTransaction.Dispose();
                }
            }
            // Set even when disposing is false, so ExecutionState reports Disposed afterward.
            disposed = true;
            m_dcmTransaction = null;
        }

        #endregion
        #region ExecuteCompleted Processing from DCMCommand

        /// <summary>
        /// Maps the DCM outcome onto this wrapper and its commands; reached from DCM's event or
        /// directly from ExecuteSync.
        /// </summary>
        private void DCMTransaction_ExecuteCompleted(object sender, DCMTransactionExecuteCompletedEventArgs e)
        {

            try
            {
                ElleLix.Diagnostics.Logger.LogTrace("DCMTransaction_ExecuteCompleted callback from DCM");
                // NotSet stays only if no branch below assigns a completion.
                aaDBTransactionState completion = aaDBTransactionState.NotSet;
                // A missing or invalid DCM transaction is treated as Canceled, and the commands
                // are still updated.
                if (m_dcmTransaction == null || (!m_dcmTransaction.isValid))
                {
                    ElleLix.Diagnostics.Logger.LogWarning("Callback from DCM, but DCM command object is invalid");
                    completion = aaDBTransactionState.Canceled;
                }
                else
                {
                    // we know that we reference our parent connection
                    DCMConnection dconn = (DCMConnection)m_dcmTransaction.Connection;
                    if (dconn != null && dconn.isValid)
                    {
                        // The DCM connection's Tag holds the owning aaDBConnection.
                        aaDBConnection connection = (aaDBConnection)dconn.Tag;
                        if (connection != null)
                        {
                            // when the session is not connected, report the session problem as the connection error
                            if (dconn.ConnectionStatus != DCMConnectionStatus.Connected)
                            {
                                // Error text precedence while disconnected: the event's error,
                                // then the transaction exception when Failed, then a generic
                                // message only if no error was already stored.
                                if (e != null && e.Error != null)
                                {
                                    connection.ConnectionError = e.Error.Message;
                                }
                                else if (m_dcmTransaction.TransactionStatus == DCMTransactionStatus.Failed)
                                {
                                    connection.ConnectionError = m_dcmTransaction.TransactionException.Message;
                                }
                                else if (connection.ConnectionError == string.Empty)
                                {
                                    connection.ConnectionError = "Connection not connected during command completion";
                                }
                            }
                            else
                            {
                                // A connected session clears any earlier connection error.
                                connection.ConnectionError = string.Empty;
                            }
                        }
                    }
                    // now set the state of the transaction and command accordingly
                    m_sqlError = string.Empty;
                    switch (m_dcmTransaction.TransactionStatus)
                    {
                        case DCMTransactionStatus.Canceled:
                            completion = aaDBTransactionState.Canceled;
                            break;
                        case DCMTransactionStatus.Failed:
                            if (this.m_dcmTransaction.TransactionException != null)
                            {
                                m_sqlError = this.m_dcmTransaction.TransactionException.Message;
                            }
                            completion = aaDBTransactionState.Failed;
                            break;
                        case DCMTransactionStatus.Succeeded:
                            completion = aaDBTransactionState.Completed;
                            break;
                        // Any other status returns early without updating commands or
                        // m_transState, so the transaction stays Queued and Dispose keeps waiting
                        // until its timeout.
                        default:
                            ElleLix.Diagnostics.Logger.LogWarning("Transaction callback with unexpected DCM status :" + m_dcmTransaction.TransactionStatus.ToString());
                            return;
                    }
                }

                // update each command with the completion state
                UpdateEachCommand(completion);
                // Set only after UpdateEachCommand has run, so anyone polling for the state to
                // leave Queued sees every command already updated.
                m_transState = completion;
            }
            catch (Exception ex)
            {
                // The exception is logged and not rethrown; m_transState keeps whatever value it
                // had.
                ElleLix.Diagnostics.Logger.LogError(string.Format(
                    "Caught exception processing DCMTransaction_ExecuteCompleted: '{0}'", ex.Message));
            }
            return;
        }


        // update the state of each command of the transaction after completion
        internal void UpdateEachCommand(aaDBTransactionState state)
        {
            // Logs each command's DCM status, then calls every live command's completion, marks
            // commands canceled when the state is Canceled, and looks for the failing command when
            // the state is neither Canceled nor Completed.
            ElleLix.Diagnostics.Logger.LogTrace("UpdateEachCommand called with status:" + state.ToString());

            if (this.m_dcmTransaction != null && this.m_dcmTransaction.isValid)
            {
                DCMCommandCollection cmds = this.m_dcmTransaction.Commands;
                for (int x = 0; x < cmds.Count; x++)
                {
                    DCMCommand c = cmds[x];
                    if (c != null && c.isValid)
                    {
                        // Trace numbering starts at 1, unlike the 0-based index stored in
                        // m_failedCommandIndex.
                        ElleLix.Diagnostics.Logger.LogTrace(string.Format("Status of DCMCommand[{0}]: {1}", x + 1, c.CommandStatus.ToString()));
                    }
                }
            }

            // now query the state of each command, since we may not get a callback on a failed transaction
            m_failedCommandIndex = -1;
            // first indicate completion
            if (this.m_dcmTransaction != null && this.m_dcmTransaction.isValid)
            {
                DCMCommandCollection cmds = this.m_dcmTransaction.Commands;
                foreach (DCMCommand c in cmds)
                {
                    if (c != null && c.isValid)
                    {
                        ElleLix.Diagnostics.Logger.LogTrace("Examining DCM command in order to call execution completion callback");
                        aaDBCommand cmd = (aaDBCommand)c.Tag;
                        if (cmd != null && (!cmd.Disposed))
                        {
                            ElleLix.Diagnostics.Logger.LogTrace("Calling execution callback for command");
                            // Each live command runs its own completion processing here with null
                            // arguments, whether or not DCM raised a per-command callback.
                            cmd.DCMCommand_ExecuteCompleted(null, null);
                        }
                        else if (cmd == null)
                        {
                            ElleLix.Diagnostics.Logger.LogTrace("Not calling execution callback, command is null");
                        }
                        else if (cmd.Disposed)
                        {
                            ElleLix.Diagnostics.Logger.LogTrace("Not calling execution callback, command is disposed");
                        }
                    }
                }
            }
            // Cancellation is applied after the completion calls, so SetCanceled has the last word
            // on each command.
            if (state == aaDBTransactionState.Canceled)
            {
                if (this.m_dcmTransaction != null && this.m_dcmTransaction.isValid)
                {
                    DCMCommandCollection cmds = this.m_dcmTransaction.Commands;
                    foreach (DCMCommand c in cmds)
                    {
                        if (c != null && c.isValid)
                        {
                            aaDBCommand cmd = (aaDBCommand)c.Tag;
                            if (cmd != null && (!cmd.Disposed))
                                cmd.SetCanceled();
                        }
                    }
                }
            }
            else if (state != aaDBTransactionState.Completed)
            {
                // only query for non-successful transactions for failed state
                if (this.m_dcmTransaction != null && this.m_dcmTransaction.isValid)
                {
                    // index counts every slot, including null entries, so it matches the position
                    // FailedCommandID reads from Commands.
                    int index = 0;
                    DCMCommandCollection cmds = this.m_dcmTransaction.Commands;
                    foreach (DCMCommand c in cmds)
                    {
                        if (c != null)
                        {
                            // The first command that is invalid or reports Failed wins; for
                            // Commands [ok, null, failed] the loop stops with index 2.
                            if ((!c.isValid) || (c.CommandStatus == DCMCommandStatus.Failed))
                            {
                                m_failedCommandIndex = index;
                                break;
                            }
                        }
                        index++;
                    }
                }
            }
        }

        #endregion
    }

    #endregion
}
