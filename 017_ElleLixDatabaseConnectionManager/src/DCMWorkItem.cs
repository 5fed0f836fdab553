using System.ComponentModel;
using System.Threading;

namespace ElleLix.Database.ConnectionManager
{
    /// <summary>One entry of a connection's work queue: a command or a transaction, run blocking or asynchronously.</summary>
    internal class DCMWorkItem
    {
        internal DCMCommand m_command;
        internal DCMTransaction m_transaction;
        internal DCMConnection m_connection;
        internal bool m_isAsyncCall;
        internal bool m_bCancel;
        internal AsyncOperation m_operation;
        internal AutoResetEvent SyncEvent;
        /// <summary>Time spent in the queue, from AddToWorkItemQueues to the worker picking it up.</summary>
        internal DCMDiagnosticDuration m_queuedDuration = new DCMDiagnosticDuration("QueuedDuration", "Time spent in the queue", "msecs");

        internal DCMWorkItem(DCMCommand command, DCMTransaction transaction, DCMConnection connection, bool isAsyncCall, object state)
        {
            m_command = command;
            m_transaction = transaction;
            m_connection = connection;
            m_isAsyncCall = isAsyncCall;
        }
    }
}
