using System;
using System.Collections;
using System.Collections.Generic;
using ElleLix.Diagnostics;

namespace ElleLix.Database.ConnectionManager
{
    /// <summary>
    /// Defines a collection class for DCM command objects.
    /// </summary>
    public class DCMCommandCollection : CollectionBase, IDisposable
    {

        /// <summary>
        /// This method is internal because only the DCMConnection class can build this.
        /// </summary>
        internal DCMCommandCollection()
            : base()
        {
        }

        /// <summary>
        /// Class destructor.  It's purpose is to log the fact that the Dispose method was NOT called.
        /// </summary>
        ~DCMCommandCollection()
        {
            
            // This runs on the finalizer thread, and only when Dispose was never called, because
            // Dispose suppresses finalization.
            Logger.LogCtorDtor("~DCMCommandCollection() - Dispose method for DCMCommandCollection was not called");
            // When disposing is false, the contained commands are left alone, because they may
            // already have been finalized.
            this.Dispose(false);
        }
         /// <summary>
        /// This is the default integer indexer.  It provides
        /// access to an object in the list by its position.
        /// </summary>
        /// <value>
        /// The default indexer for the list.
        /// </value>
        public DCMCommand this[int index]
        {
            get
            {
                // The cast cannot fail for items that went through OnValidate, because only exact
                // DCMCommand instances are stored.
                return (DCMCommand)List[index];
            }
            internal set
            {
                // The setter is internal, so only code in this assembly can replace entries.
                // OnValidate still checks the new value.
                List[index] = (DCMCommand)value;
            }
        }

        /// <summary>
        /// Adds a strongly typed object to the collection.
        /// </summary>
        internal int Add(DCMCommand value)
        {
            // This returns the zero-based position of the new item. CollectionBase calls
            // OnValidate first, so a wrong type throws before it is stored.
            return List.Add(value);
        }

        /// <summary>
        /// Method to look for a specific item in the collection.
        /// Once found, the associated index is returned.
        /// </summary>
        /// <param name="value">The value to look for.</param>
        /// <returns>The index of the value if it is in the indexer. -1 is returned otherwise.</returns>
        public int IndexOf(DCMCommand value)
        {
            // The match uses Equals, so it may differ from a reference check if DCMCommand
            // overrides Equals.
            return (List.IndexOf(value));
        }

        /// <summary>
        /// Inserts a strongly typed object into the collection at the given index.
        /// </summary>
        ///<returns>Does not return a value</returns>
        /// <param name="index">index of inserted item</param>
        /// <param name="value">the action item to insert</param>
        internal void Insert(int index, DCMCommand value)
        {
            // The index must be between 0 and Count. Anything outside that range makes the
            // underlying list throw ArgumentOutOfRangeException.
            List.Insert(index, value);
        }

        /// <summary>
        /// Removes a strongly typed object from the collection.
        /// </summary>
        /// <param name="value">The value object to remove from the collection.</param>
        ///<returns>Does not return a value</returns>
        internal void Remove(DCMCommand value)
        {
            // Nothing happens if the value is not in the list. Only the first matching entry is
            // removed.
            List.Remove(value);
        }

        /// <summary>
        /// Determines if the collection contains the specific object.
        /// </summary>
        /// <param name="value">Value object that is being searched for in the index.</param>
        /// <returns>True if the item is in the index. False otherwise.</returns>
        public bool Contains(DCMCommand value)
        {
            // if value is not of type DCMCommand, this will return false.
            return (List.Contains(value));
        }

        #region CollectionBase virtuals/events

        /// <summary>
        /// Called before an item is inserted. No additional processing is done.
        /// </summary>
        /// <returns>Does not return a value</returns>
        /// <param name="index">index of inserted item</param>
        /// <param name="value">value inserted item</param>
        protected override void OnInsert(int index, Object value)
        {
        }

        /// <summary>
        /// Called before an item is removed. No additional processing is done.
        /// </summary>
        /// <returns>Does not return a value</returns>
        /// <param name="index">index of removed item</param>
        /// <param name="value">value of removed item</param>
        protected override void OnRemove(int index, Object value)
        {
        }

        /// <summary>
        /// Called before an item is set. No additional processing is done.
        /// </summary>
        /// <returns>Does not return a value</returns>
        /// <param name="index">index of set item</param>
        /// <param name="oldValue">old value</param>
        /// <param name="newValue">value to set</param>
        protected override void OnSet(int index, Object oldValue, Object newValue)
        {
        }

        /// <summary>
        /// Validates that the value is a DCMCommand.
        /// </summary>
        /// <returns>Does not return a value</returns>
        /// <param name="value">value</param>
        protected override void OnValidate(Object value)
        {
            // The check is for the exact type, so an instance of a class derived from DCMCommand
            // is rejected too. A null value would throw NullReferenceException here rather than
            // ArgumentException, because GetType is called on it.
            if (value.GetType() != typeof(DCMCommand))
            {
                throw new System.ArgumentException("Object being added to DCMCommandCollection is not a supported type.",
                                                   "value");
            }
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// This is the formal implementation of the Dispose interface used to clean up the collection.
        /// </summary>
        public void Dispose()
        {
            // Dispose of all first level members and
            // call GC.SuppressFinalize()
            Dispose(true);
            // After the commands have been released, finalization is suppressed so the destructor
            // does not log a false warning or run cleanup again.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// This is the implementation of the recommended pattern for deterministic disposin of unmanaged memory
        /// by GC interaction.
        /// </summary>
        /// <param name="disposing">Indicates if this function was called from the public Dispose method or not. When
        /// this is called from the Public implementation it is true. When called from the Destructor, it is false.</param>
        protected virtual void Dispose(bool disposing)
        {
            // Dispose of all first level managed objects:
            //  - if called from the public Dispose, all the items
            //    will be cleaned up
            //  - if called from the destructor nothing is disposed here.
            if (disposing && Count > 0)
            {
                DCMCommandCollection toDel = new DCMCommandCollection();

                // The commands are copied into a second collection first, so the loop that
                // disposes them does not walk this list while it is being changed.
                foreach (DCMCommand cmd in this)
                {                                        
                    toDel.Add(cmd);
                }

                foreach (DCMCommand cmd in toDel)
                {
                    // Each command is disposed once. The copy holds the same references, so
                    // disposing the copy afterwards finds it empty and does nothing more.
                    cmd.Dispose();
                }

                // Clear the collection and dispose of the collection object
                this.Clear();
                // Clearing the copy before disposing it keeps its own Dispose from reaching the
                // commands a second time.
                toDel.Clear();
                toDel.Dispose();
                toDel = null;
            }
        }

        #endregion
    }
}
