/*
 * Keeps process-wide registries that map generated string handles to command and transaction
 * objects, plus a list of parameters ordered by position. aaDbImplementation holds one static
 * DBInternal, whose constructor sets the logger identity and registers three custom log flags that
 * the LogCustom methods later pass back to Logger. Persist methods give an object a fresh GUID
 * handle and store it, Get methods return the stored object only while its inner DCM object exists
 * and is valid, and Remove methods drop the handle. aaDBParameters keeps parameters sorted by
 * zero-based position and can check that positions leave no gap below the highest one.
 */
namespace aaDBClient
{
    using System;
    using System.Collections;

    using ElleLix.Diagnostics;
    using ElleLix.Database.ConnectionManager;    
    

    #region class aaDbImplementation
    /// <summary>
    /// aaDbImplementation
    /// </summary>
    class aaDbImplementation
    {
        /// <summary>
        /// aaDbImplementation
        /// </summary>
        public aaDbImplementation() { }

        /// <summary>
        /// Built when aaDbImplementation's statics are first touched, so the DBInternal constructor
        /// has set the logger identity and registered the flags before any caller reaches this
        /// instance.
        /// </summary>
        public static DBInternal m_dbInternal = new DBInternal();

    }
    #endregion

    #region class DBInternal
    /// <summary>
    /// DBInternal
    /// </summary>
    class DBInternal
    {
        /// <summary>
        /// Ids returned by Logger.LogRegisterCustomFlag in the constructor; each is handed back to
        /// Logger.LogCustom by the matching LogCustom method below.
        /// </summary>
        int flagQueueOperation;
        int flagConnection;
        int flagCommand;

        /// <summary>
        /// Each table maps a handle string to its object and also serves as the lock for every read
        /// and write of that table.
        /// </summary>
        Hashtable htCommands = new Hashtable();
        Hashtable htTransactions = new Hashtable();

        /// <summary>
        /// Pairs the callback to run with a processed flag that always starts false.
        /// </summary>
        private delegate void OperationCommand(OperationData Data);
        private class OperationData
        {
            public OperationData(OperationCommand Command)
            {
                operCommand = Command;
                bProcessed = false;
            }


            public OperationCommand operCommand;
            public bool bProcessed;
        }


        /// <summary>
        /// Operation data that also carries the aaDBConnection the callback works on.
        /// </summary>
        private class ConnectionOperData : OperationData
        {
            internal aaDBConnection m_connection;
            public ConnectionOperData(OperationCommand Command, aaDBConnection conn)
                : base(Command)
            {
                this.m_connection = conn;
            }

        }

        /// <summary>
        /// Operation data that also carries the DCMCommand the callback works on.
        /// </summary>
        private class CommandOperData : OperationData
        {
            internal DCMCommand m_dcmCommand;
            public CommandOperData(OperationCommand Command, DCMCommand dcmCommand)
                : base(Command)
            {
                this.m_dcmCommand = dcmCommand;
            }

        }


        public DBInternal()
        {
            //Set the identity of the Logger system,
            Logger.LogSetIdentityName("aaDBIntegration");
            flagQueueOperation = Logger.LogRegisterCustomFlag("QueueOperation");
            flagConnection = Logger.LogRegisterCustomFlag("ConnectionManagement");
            flagCommand = Logger.LogRegisterCustomFlag("Command");
        }

        public void Shutdown()
        {
        }

        /// <summary>
        /// Runs on the finalizer thread; every exception is caught and logged so none escapes the
        /// finalizer.
        /// </summary>
        ~DBInternal()
        {
            try
            {
                Logger.LogStartStop(@"The ~DBInternal destructor is called.");
                Shutdown();
                Logger.LogStartStop("~DBInternal after Join() ");

                Logger.LogStartStop("The ~DBInternal destructor complete.");
            }
            catch (Exception e)
            {
                Logger.LogStartStop(
                    string.Format("~DBInternal() exception message: {0}", e.Message));
            }
        }


        /// <summary>
        /// Draws GUID strings until one is not already a key, so the handle is unique within the
        /// given table. The Persist methods call it while holding that table's lock, so no other
        /// thread can claim the same key between the check and the insert.
        /// </summary>
        private string GetNewHandle(Hashtable hTable)
        {
            Guid gid = Guid.NewGuid();
            string stHandle = gid.ToString();

            while (hTable.Contains(stHandle))
            {
                gid = Guid.NewGuid();
                stHandle = gid.ToString();
            }
            return stHandle;
        }

        internal void PersistCommand(aaDBCommand dbCommand)
        {
            lock (htCommands)
            {
                // Only objects without an ID are registered: a second call keeps the first handle,
                // and an object that already carries an ID is never added.
                if (dbCommand.CommandID == null)
                {
                    dbCommand.CommandID = GetNewHandle(htCommands);
                    htCommands[dbCommand.CommandID] = dbCommand;
                }
            }
        }

        internal aaDBCommand GetCommand(string CommandId)
        {
            aaDBCommand dbCommand = null;
            try
            {
                lock (htCommands)
                {
                    dbCommand = (aaDBCommand)htCommands[CommandId];
                    // A missing entry and an entry whose DCM command is null or no longer valid
                    // both give the caller null; the entry itself stays in the table.
                    if ((dbCommand == null) ||
                        (dbCommand.m_dcmCommand == null) ||
                        !dbCommand.m_dcmCommand.isValid)
                    {
                        dbCommand = null;
                    }
                }
            }
            catch (Exception e)
            {
                // A null id makes the Hashtable indexer throw, as does a stored value that is not
                // an aaDBCommand; either way the warning is logged and null is returned.
                Logger.LogWarning(
                   string.Format("Unable to get aaDBCommand with Id:{0}, error:{1}",
                   CommandId, e.Message));
            }
            return dbCommand;
        }


        internal void RemoveCommand(string commandId)
        {
            try
            {
                lock (htCommands)
                {
                    // Removing a handle that is not present does nothing; only a null id throws,
                    // and that is logged below.
                    htCommands.Remove(commandId);
                }
            }
            catch (Exception e)
            {
                Logger.LogWarning(
                   string.Format("RemoveCommand: Unable to find aaDBCommand with Id:{0}, error:{1}",
                   commandId, e.Message));
            }
        }

        internal void PersistTransaction(aaDBTransaction dbTransaction)
        {
            lock (htTransactions)
            {
                // Same registration rule as PersistCommand: only a transaction without an ID gets
                // a handle and a table entry.
                if (dbTransaction.TransactionID == null)
                {
                    dbTransaction.TransactionID = GetNewHandle(htTransactions);
                    htTransactions[dbTransaction.TransactionID] = dbTransaction;
                }
            }
        }

        internal aaDBTransaction GetTransaction(string TransactionId)
        {
            aaDBTransaction dbTransaction = null;
            try
            {
                lock (htTransactions)
                {
                    dbTransaction = (aaDBTransaction)htTransactions[TransactionId];
                    // Missing, DCM-less or invalid transactions all come back as null.
                    if ((dbTransaction == null) ||
                        (dbTransaction.m_dcmTransaction == null) ||
                        !dbTransaction.m_dcmTransaction.isValid)
                    {
                        dbTransaction = null;
                    }
                }
            }
            catch (Exception e)
            {
                Logger.LogWarning(
                        string.Format("Unable to get aaDBTransaction with Id:{0}, error:{1}",
                        TransactionId, e.Message));
            }
            return dbTransaction;
        }


        internal void RemoveTransaction(string TransactionId)
        {
            try
            {
                lock (htTransactions)
                {
                    // An unknown handle is ignored; a null handle throws and is logged as a
                    // warning.
                    htTransactions.Remove(TransactionId);
                }
            }
            catch (Exception e)
            {
                Logger.LogWarning(
                    string.Format("RemoveTransaction: Unable to find aaDBTransaction with Id:{0}, error:{1}",
                    TransactionId, e.Message));
            }
        }

        #region Custom Logging

        /// <summary>
        /// Writes the message under the QueueOperation flag registered in the constructor.
        /// </summary>
        internal void LogCustomQueueOperation(string strMessage)
        {
            Logger.LogCustom(flagQueueOperation, strMessage);
        }

        internal void LogCustomConnection(string strMessage)
        {
            Logger.LogCustom(flagConnection, strMessage);
        }

        internal void LogCustomCommand(string strMessage)
        {
            Logger.LogCustom(flagCommand, strMessage);
        }
        #endregion
    }
    #endregion

    /// <summary>
    /// Pairs a DCMParameter with its zero-based position.
    /// </summary>
    internal class aaDBParameter
    {
        public aaDBParameter(DCMParameter dcmParam, int ID)
        {
            m_dcmParameter = dcmParam;
            m_paramIndex = ID;
        }
        public DCMParameter m_dcmParameter;
        public int m_paramIndex;
    }

    internal class aaDBParameters
    {
        /// <summary>
        /// Kept in ascending m_paramIndex order when filled through the indexed AddParameter.
        /// </summary>
        internal ArrayList parameters;
        public int Count()
        {
            if (parameters == null)
            {
                return 0;
            }
            return parameters.Count;
        }
        /// <summary>
        /// Zero-based position set by the last append, or -1 while nothing has been appended.
        /// </summary>
        private int maxIndex = -1;

        /// <summary>
        /// aaDBParameters
        /// </summary>
        public aaDBParameters()
        {
            parameters = new ArrayList();
        }

        /// <summary>
        /// AddParameter
        /// </summary>
        /// <param name="dcmParam">dcmParam</param>
        /// <param name="index">index</param>
        public void AddParameter(DCMParameter dcmParam, int index)
        {
            // The index argument is one-based and stored as index - 1. Example: stored positions
            // [0,3], index 2 gives position 1.
            aaDBParameter par = new aaDBParameter(dcmParam, (index - 1));
            // Walks from the end and inserts at the first i whose position is larger and whose
            // left neighbour (if any) is smaller. Tracing [0,3] with position 1: at i = 1, 1 < 3
            // and 1 > 0, so the list becomes [0,1,3].
            for (int i = parameters.Count - 1; i > -1; i--)
            {
                aaDBParameter par1 = (aaDBParameter)parameters[i];
                if ((index - 1) < par1.m_paramIndex)
                {
                    if ((i < 1) ||
                        ((index - 1) > ((aaDBParameter)parameters[(i - 1)]).m_paramIndex))
                    {
                        // insert between i and i - 1
                        parameters.Insert(i, par);
                        return;
                    }
                }
            }
            // Reached when no stored position is larger, or when the position equals a stored one;
            // the parameter is appended and maxIndex becomes its position. maxIndex does not
            // change on an insert.
            parameters.Add(par);
            maxIndex = index - 1;
        }

        /// <summary>
        /// AddParameter
        /// </summary>
        /// <param name="dcmParam">dcmParam</param>
        public void AddParameter(DCMParameter dcmParam)
        {
            // The position is the count before the add, so a list of 2 gives the new parameter
            // position 2 and maxIndex 2.
            parameters.Add(new aaDBParameter(dcmParam, parameters.Count));
            maxIndex = parameters.Count - 1;
        }

        /// <summary>
        /// GetParameter.
        /// </summary>
        /// <param name="index">Index.</param>
        /// <returns>Returns GetParameter.</returns>
        public aaDBParameter GetParameter(int index)
        {

            // Index is one-based, matched against stored position index - 1 by linear search; null
            // if none matches.
            foreach (aaDBParameter par in parameters)
            {
                if (par.m_paramIndex == index - 1)
                {
                    return par;
                }
            }
            return null;
        }

        /// <summary>
        /// GetParameter.
        /// </summary>
        /// <param name="strParamName">strParamName.</param>
        /// <returns>Returns aaDBParameter.</returns>
        public aaDBParameter GetParameter(string strParamName)
        {

            foreach (aaDBParameter par in parameters)
            {
                // Case-insensitive via ToLower on both sides; the first match in list order wins,
                // null if none.
                if (par.m_dcmParameter.Name.ToLower() == strParamName.ToLower())
                {
                    return par;
                }
            }
            return null;
        }

        /// <summary>
        /// Validate.
        /// </summary>
        /// <returns>Returns Validate.</returns>
        public bool Validate()
        {
            // False when the highest appended position is not covered by the count, meaning a gap.
            // Example: positions 0 and 2 give Count 2 and maxIndex 2, so false; positions 0, 1 and
            // 2 pass; an empty list (maxIndex -1, Count 0) passes.
            if (maxIndex >= parameters.Count)
            {
                return false;
            }
            return true;
        }
    }
}
