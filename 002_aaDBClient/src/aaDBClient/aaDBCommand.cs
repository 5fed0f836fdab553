using System;
using System.Collections;
using System.Data;
using ElleLix.Database.ConnectionManager;
using ElleLix.Diagnostics;

namespace aaDBClient
{
    #region Class aaDBCommand
    /// <summary>
    /// Wraps one DCM command for script use, on its own or as part of an aaDBTransaction. Execution
    /// results come back through DCMCommand_ExecuteCompleted: the rows of the first result table as
    /// aaDBRow objects, the number of records affected, or the error text.
    /// </summary>
    public class aaDBCommand : IDisposable
    {
        #region Constructors

        internal aaDBCommand(string CommandText, aaDBCommandType CommandType, bool ReturnDataset, DCMConnection dcmConnection)
            : this(CommandText, CommandType, ReturnDataset, dcmConnection, null)
        {
        }

        /// <summary>
        /// Creates the DCM command on the connection, or inside the DCM transaction when one is given.
        /// A command that returns a dataset is a query; any other is a non-query.
        /// </summary>
        internal aaDBCommand(string CommandText, aaDBCommandType CommandType, bool ReturnDataset, DCMConnection dcmConnection, DCMTransaction dcmTransaction)
        {
            DCMExecuteType executeType = ReturnDataset ? DCMExecuteType.Query : DCMExecuteType.NonQuery;
            m_commandType = CommandType;
            if (dcmTransaction != null && dcmTransaction.isValid)
            {
                m_dcmCommand = dcmTransaction.CreateCommand(executeType);
            }
            else if (dcmTransaction == null && dcmConnection != null && dcmConnection.isValid)
            {
                m_dcmCommand = dcmConnection.CreateCommand(executeType);
            }

            if (m_dcmCommand != null)
            {
                m_dcmCommand.CommandText = CommandText;
                m_dcmCommand.CommandType = (CommandType == aaDBCommandType.StoredProcedure) ? DCMCommandType.StoredProducere : DCMCommandType.Text;
                // The Tag points back to this wrapper, as the transaction and connection Tags do.
                m_dcmCommand.Tag = this;
                // Commands of a transaction get no DCM event; the transaction calls the handler.
                if (dcmTransaction == null)
                {
                    m_dcmCommand.ExecuteCompleted += new DCMCommandExecuteCompletedEventHandler(DCMCommand_ExecuteCompleted);
                }
                m_commandState = aaDBCommandState.Created;
            }
            else
            {
                Logger.LogWarning("aaDBCommand constructor called with invalid DCM connection or transaction object");
                m_commandState = aaDBCommandState.Failed;
            }
        }

        #endregion
        #region members and properties

        public string GetID()
        {
            if (disposed)
            {
                Logger.LogWarning("aaDBCommand.GetID: This object is disposed, and cannot be used");
                return string.Empty;
            }
            aaDbImplementation.m_dbInternal.PersistCommand(this);
            return this.m_Id;
        }

        public aaDBCommandState ExecutionState
        {
            get
            {
                if (disposed)
                {
                    return aaDBCommandState.Disposed;
                }
                return m_commandState;
            }
        }

        public string LastExecutionError
        {
            get
            {
                if (disposed)
                {
                    Logger.LogWarning("aaDBCommand.LastExecutionError: This object is disposed, and cannot be used");
                    return string.Empty;
                }
                return m_sqlError;
            }
        }

        /// <summary>Rows changed by the last non-query.</summary>
        public int RecordsAffected
        {
            get
            {
                if (disposed)
                {
                    Logger.LogWarning("aaDBCommand.RecordsAffected: This object is disposed, and cannot be used");
                    return 0;
                }
                return m_recordsAffected;
            }
        }

        /// <summary>Rows of the first table the last query returned.</summary>
        public int RowCount
        {
            get
            {
                if (disposed)
                {
                    Logger.LogWarning("aaDBCommand.RowCount: This object is disposed, and cannot be used");
                    return 0;
                }
                return m_rows.Count;
            }
        }

        /// <summary>The row at RowNum (from 0) of the last query's first table, or null.</summary>
        public aaDBRow GetRow(int RowNum)
        {
            if (disposed)
            {
                Logger.LogWarning("aaDBCommand.GetRow: This object is disposed, and cannot be used");
                return null;
            }
            if (RowNum < 0 || RowNum >= m_rows.Count)
            {
                Logger.LogWarning(string.Format("aaDBCommand.GetRow: invalid row number {0} ({1})", RowNum, ErrorCode.InvalidRowNum));
                return null;
            }
            return (aaDBRow)m_rows[RowNum];
        }

        public bool Disposed
        {
            get { return disposed; }
        }

        // the handle under which DBInternal keeps this command
        internal string CommandID
        {
            get { return this.m_Id; }
            set { this.m_Id = value; }
        }

        // members
        internal DCMCommand m_dcmCommand;
        internal aaDBConnection m_connection;      // the connection that created us, if not created by a transaction
        internal aaDBTransaction m_Transaction;    // the transaction that created us, if any
        internal aaDBCommandState m_commandState = aaDBCommandState.Created;
        private aaDBCommandType m_commandType;
        private aaDBParameters m_parameters = new aaDBParameters();
        private ArrayList m_rows = new ArrayList();
        private int m_recordsAffected;
        private string m_Id;
        private string m_sqlError = string.Empty;
        private bool disposed;

        #endregion
        #region parameters

        /// <summary>
        /// Sets the parameter at position Index (from 1), the n-th '?' marker of the statement.
        /// </summary>
        public int SetParameter(int Index, object Value, aaDBParameterDirection Direction)
        {
            if (disposed)
            {
                Logger.LogWarning("aaDBCommand.SetParameter: This object is disposed, and cannot be used");
                return (int)ErrorCode.aadbObjectDisposed;
            }
            if (m_dcmCommand == null || !m_dcmCommand.isValid)
            {
                return (int)ErrorCode.aadbNotValid;
            }
            aaDBParameter par = m_parameters.GetParameter(Index);
            if (par == null)
            {
                m_parameters.AddParameter(m_dcmCommand.CreateParameter(), Index);
                par = m_parameters.GetParameter(Index);
            }
            par.m_dcmParameter.Value = Value ?? DBNull.Value;
            par.m_dcmParameter.Direction = ToParameterDirection(Direction);
            return 0;
        }

        /// <summary>
        /// Sets the parameter of that name; named parameters are for stored procedures only.
        /// </summary>
        public int SetParameter(string Name, object Value, aaDBParameterDirection Direction)
        {
            if (disposed)
            {
                Logger.LogWarning("aaDBCommand.SetParameter: This object is disposed, and cannot be used");
                return (int)ErrorCode.aadbObjectDisposed;
            }
            if (m_dcmCommand == null || !m_dcmCommand.isValid)
            {
                return (int)ErrorCode.aadbNotValid;
            }
            if (m_commandType != aaDBCommandType.StoredProcedure)
            {
                return (int)ErrorCode.NamedParametersNotSupported;
            }
            if (string.IsNullOrEmpty(Name))
            {
                return (int)ErrorCode.ParameterNameIsRequired;
            }
            aaDBParameter par = m_parameters.GetParameter(Name);
            if (par == null)
            {
                DCMParameter dcmParam = m_dcmCommand.CreateParameter();
                dcmParam.Name = Name;
                m_parameters.AddParameter(dcmParam);
                par = m_parameters.GetParameter(Name);
            }
            par.m_dcmParameter.Value = Value ?? DBNull.Value;
            par.m_dcmParameter.Direction = ToParameterDirection(Direction);
            return 0;
        }

        /// <summary>The value of the parameter at Index (from 1) after execution, or null.</summary>
        public object GetParameterValue(int Index)
        {
            aaDBParameter par = disposed ? null : m_parameters.GetParameter(Index);
            return par == null ? null : par.m_dcmParameter.Value;
        }

        /// <summary>The value of the named parameter after execution, or null.</summary>
        public object GetParameterValue(string Name)
        {
            aaDBParameter par = disposed ? null : m_parameters.GetParameter(Name);
            return par == null ? null : par.m_dcmParameter.Value;
        }

        private static ParameterDirection ToParameterDirection(aaDBParameterDirection direction)
        {
            switch (direction)
            {
                case aaDBParameterDirection.InputOutput: return ParameterDirection.InputOutput;
                case aaDBParameterDirection.Output: return ParameterDirection.Output;
                case aaDBParameterDirection.ReturnValue: return ParameterDirection.ReturnValue;
                default: return ParameterDirection.Input;
            }
        }

        #endregion
        #region methods to execute the command

        /// <summary>
        /// Checks the parameters and hands them to the DCM command in position order; clears the results
        /// of the last execution.
        /// </summary>
        internal ErrorCode PrepareForExecution()
        {
            if (disposed)
            {
                return ErrorCode.aadbObjectDisposed;
            }
            if (m_dcmCommand == null || !m_dcmCommand.isValid)
            {
                return ErrorCode.aadbNotValid;
            }
            if (!m_parameters.Validate())
            {
                return ErrorCode.MissingParameter;
            }
            DCMParameters dcmParams = new DCMParameters();
            foreach (aaDBParameter par in m_parameters.parameters)
            {
                dcmParams.Add(par.m_dcmParameter);
            }
            m_dcmCommand.Parameters = dcmParams;
            m_rows = new ArrayList();
            m_recordsAffected = 0;
            m_sqlError = string.Empty;
            return ErrorCode.aadbNoError;
        }

        // issue the command and wait for its completion
        public int ExecuteSync()
        {
            int result = CheckExecute("ExecuteSync");
            if (result != 0)
            {
                return result;
            }
            m_commandState = aaDBCommandState.Queued;
            try
            {
                m_dcmCommand.Execute();
            }
            catch (InvalidOperationException)
            {
                return (int)ErrorCode.aadbAlreadyActive;
            }
            catch
            {
                return (int)ErrorCode.aaFailure;
            }
            this.DCMCommand_ExecuteCompleted(null, null);
            return 0;
        }

        // issue the command; ExecutionState tells when it has completed
        public int ExecuteAsync()
        {
            int result = CheckExecute("ExecuteAsync");
            if (result != 0)
            {
                return result;
            }
            try
            {
                m_dcmCommand.ExecuteAsync();
            }
            catch (InvalidOperationException)
            {
                return (int)ErrorCode.aadbAlreadyActive;
            }
            catch
            {
                return (int)ErrorCode.aaFailure;
            }
            // The completion may already have run on a worker thread.
            lock (this)
            {
                if (m_dcmCommand.CommandStatus == DCMCommandStatus.Queued || m_dcmCommand.CommandStatus == DCMCommandStatus.Executing)
                {
                    m_commandState = aaDBCommandState.Queued;
                }
            }
            return 0;
        }

        // cancel a command that is in progress
        public int ExecuteAsyncCancel()
        {
            if (disposed)
            {
                Logger.LogWarning("aaDBCommand.ExecuteAsyncCancel: This object is disposed, and cannot be used");
                return (int)ErrorCode.aadbObjectDisposed;
            }
            if (m_Transaction != null)
            {
                return (int)ErrorCode.InvalidRequestPartOfTransaction;
            }
            if (m_dcmCommand == null || !m_dcmCommand.isValid)
            {
                return (int)ErrorCode.aadbNotValid;
            }
            if (m_dcmCommand.CommandStatus == DCMCommandStatus.Queued || m_dcmCommand.CommandStatus == DCMCommandStatus.Executing)
            {
                m_dcmCommand.Cancel();
                return 0;
            }
            return (int)ErrorCode.aadbNotActive;
        }

        private int CheckExecute(string method)
        {
            if (disposed)
            {
                Logger.LogWarning("aaDBCommand." + method + ": This object is disposed, and cannot be used");
                return (int)ErrorCode.aadbObjectDisposed;
            }
            if (m_Transaction != null)
            {
                // the transaction executes its commands
                return (int)ErrorCode.InvalidRequestPartOfTransaction;
            }
            if (m_dcmCommand == null || !m_dcmCommand.isValid)
            {
                Logger.LogWarning("aaDBCommand." + method + ": DCM command object is invalid");
                return (int)ErrorCode.aadbNotValid;
            }
            if (m_dcmCommand.CommandStatus == DCMCommandStatus.Queued || m_dcmCommand.CommandStatus == DCMCommandStatus.Executing)
            {
                Logger.LogWarning("Invalid request, previous call to DCMCommand::ExecuteAsync is still in progress.");
                return (int)ErrorCode.aadbAlreadyActive;
            }
            return (int)PrepareForExecution();
        }

        #endregion
        #region ExecuteCompleted Processing from DCMCommand

        /// <summary>
        /// Runs from the DCM event, and with null arguments from ExecuteSync and from the transaction
        /// that owns this command. Takes the rows, the records affected or the error of the DCM command.
        /// </summary>
        internal void DCMCommand_ExecuteCompleted(object sender, DCMCommandExecuteCompletedEventArgs e)
        {
            try
            {
                Logger.LogTrace("DCMCommand_ExecuteCompleted callback from DCM");
                aaDBCommandState completion;
                if (m_dcmCommand == null || !m_dcmCommand.isValid)
                {
                    Logger.LogWarning("Callback from DCM, but DCM command object is invalid");
                    completion = aaDBCommandState.Canceled;
                }
                else
                {
                    DCMConnection dconn = m_dcmCommand.Connection;
                    if (m_Transaction == null && dconn != null && dconn.isValid)
                    {
                        aaDBConnection connection = dconn.Tag as aaDBConnection;
                        // when the session is not connected, its error (which the DCM also gives the
                        // command) becomes the connection error; a connected session clears it
                        if (connection != null)
                        {
                            connection.ConnectionError = (dconn.ConnectionStatus == DCMConnectionStatus.Connected) ? string.Empty
                                : (m_dcmCommand.CommandException != null ? m_dcmCommand.CommandException.Message : "Connection not connected during command completion");
                        }
                    }
                    m_sqlError = string.Empty;
                    switch (m_dcmCommand.CommandStatus)
                    {
                        case DCMCommandStatus.Aborted:
                            completion = aaDBCommandState.Canceled;
                            break;
                        case DCMCommandStatus.Failed:
                            if (m_dcmCommand.CommandException != null)
                            {
                                m_sqlError = m_dcmCommand.CommandException.Message;
                            }
                            completion = aaDBCommandState.Failed;
                            break;
                        case DCMCommandStatus.Success:
                            m_recordsAffected = m_dcmCommand.RowsAffected;
                            m_rows = ReadRows(m_dcmCommand.CommandDataSet);
                            completion = aaDBCommandState.Completed;
                            break;
                        default:
                            Logger.LogWarning("Command callback with unexpected DCM status :" + m_dcmCommand.CommandStatus.ToString());
                            return;
                    }
                }
                lock (this)
                {
                    m_commandState = completion;
                }
            }
            catch (Exception ex)
            {
                Logger.LogError(string.Format("Caught exception processing DCMCommand_ExecuteCompleted: '{0}'", ex.Message));
            }
        }

        // the rows of the first table, sharing one list of column names
        private static ArrayList ReadRows(DataSet dataSet)
        {
            ArrayList rows = new ArrayList();
            if (dataSet == null || dataSet.Tables.Count == 0)
            {
                return rows;
            }
            DataTable table = dataSet.Tables[0];
            ArrayList columnNames = new ArrayList();
            foreach (DataColumn col in table.Columns)
            {
                columnNames.Add(col.ColumnName);
            }
            foreach (DataRow dr in table.Rows)
            {
                rows.Add(new aaDBRow(dr, columnNames));
            }
            return rows;
        }

        // marks the command canceled, when its transaction was canceled
        internal void SetCanceled()
        {
            m_commandState = aaDBCommandState.Canceled;
        }

        #endregion
        #region Dispose, cleanup, and IDisposable support

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected void Dispose(bool disposing)
        {
            if (disposed)
                return;
            if (disposing)
            {
                // cancel a pending execution and wait for it, up to 15 seconds
                if (m_Transaction == null && m_dcmCommand != null && m_dcmCommand.isValid)
                {
                    if (this.ExecuteAsyncCancel() == 0)
                    {
                        DateTime start = DateTime.Now;
                        TimeSpan timeout = new TimeSpan(0, 0, 15);
                        while (this.m_commandState == aaDBCommandState.Queued && (DateTime.Now - start) < timeout)
                        {
                            System.Threading.Thread.Sleep(1);
                        }
                    }
                }

                // remove the command from the parent
                if (m_connection != null)
                {
                    m_connection.m_commands.Remove(this);
                    m_connection = null;
                }

                // dismiss any persisted command that the user still refers to
                if (this.m_Id != null)
                    aaDbImplementation.m_dbInternal.RemoveCommand(this.m_Id);

                if (m_dcmCommand != null && m_dcmCommand.isValid)
                {
                    m_dcmCommand.Dispose();
                }
            }
            disposed = true;
            m_dcmCommand = null;
            m_Transaction = null;
        }

        #endregion
    }

    #endregion
}
