using System;
using System.Collections;

namespace ElleLix.Database.ConnectionManager
{
    /// <summary>The transactions of a connection; disposing it disposes them.</summary>
    internal class DCMTransactionCollection : CollectionBase, IDisposable
    {
        internal int Add(DCMTransaction value)
        {
            return List.Add(value);
        }

        internal void Remove(DCMTransaction value)
        {
            List.Remove(value);
        }

        public void Dispose()
        {
            // Disposing a transaction removes it from this list, so the loop runs over a copy.
            ArrayList copy = new ArrayList(InnerList);
            foreach (DCMTransaction tx in copy)
            {
                tx.Dispose();
            }
            Clear();
        }
    }
}
