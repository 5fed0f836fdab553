using System;

namespace ElleLix.Database.ConnectionManager
{
    public delegate void DCMCommandExecuteCompletedEventHandler(object sender, DCMCommandExecuteCompletedEventArgs e);

    public delegate void DCMTransactionExecuteCompletedEventHandler(object sender, DCMTransactionExecuteCompletedEventArgs e);

    /// <summary>Handed to DCMTransaction.ExecuteCompleted when an asynchronous transaction has finished.</summary>
    public class DCMTransactionExecuteCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs
    {
        public DCMTransactionExecuteCompletedEventArgs(System.Exception exception, bool canceled, DCMTransaction transaction)
            : base(exception, canceled, null)
        {
            m_DCMTransaction = transaction;
        }

        public DCMTransaction Transaction
        {
            get { return m_DCMTransaction; }
        }

        DCMTransaction m_DCMTransaction;
    }
}
