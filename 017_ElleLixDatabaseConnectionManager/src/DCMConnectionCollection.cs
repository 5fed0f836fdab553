/*
 * Holds DCMConnection objects in a typed list built on CollectionBase, and disposes every held
 * connection when the collection itself is disposed. Typed members forward to the base List, whose
 * OnValidate hook checks each item as it is added, inserted or set. Dispose(true) copies the
 * items, disposes each one and then empties the list.
 */
using System;
using ElleLix.Diagnostics;



namespace ElleLix.Database.ConnectionManager
{


	internal class DCMConnectionCollection : System.Collections.CollectionBase, IDisposable
	{
		internal DCMConnectionCollection()
		{
		}

		/// <summary>
		/// Runs only when Dispose was skipped; it logs that and passes false, so no held connection
		/// is touched.
		/// </summary>
		~DCMConnectionCollection()
		{
			Logger.LogCtorDtor("~DCMConnectionCollection() - Dispose method for DCMConnectionCollection was not called");
			this.Dispose(false);
		}

		public DCMConnection this[int index]
		{
			get
			{
				return (DCMConnection)List[index];
			}
			set
			{
				List[index] = value;
			}
		}

		public int Add(DCMConnection value)
		{
			return List.Add(value);
		}

		public int IndexOf(DCMConnection value)
		{
			return List.IndexOf(value);
		}

		public void Insert(int index, DCMConnection value)
		{
			List.Insert(index, value);
		}

		public void Remove(DCMConnection value)
		{
			List.Remove(value);
		}

		public bool Contains(DCMConnection value)
		{
			return (List.Contains(value));
		}

		protected override void OnInsert(int index, Object value)
		{
		}

		protected override void OnRemove(int index, Object value)
		{
		}

		protected override void OnSet(int index, Object oldValue, Object newValue)
		{
		}

		protected override void OnValidate(Object value)
		{
			// Compares exact types, so subclasses of DCMConnection are also rejected.
			if (value.GetType() != typeof(DCMConnection))
			{
				throw new ArgumentException("Object being added to DCMConnectionCollection is not a supported type.", "value");
			}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				// Looping over a copy means the dispose loop still works if a connection's Dispose
				// changes this collection.
				DCMConnectionCollection conCol = new DCMConnectionCollection();

				// copy current items to temp
				foreach (DCMConnection con in this)
				{
					conCol.Add(con);
				}

				// go through each connection and call dispose
				foreach (DCMConnection con in conCol)
				{
					con.Dispose();
				}

				// call clear to make sure the collection is empty just in case any are left in it
				this.Clear();
				conCol.Clear();
				conCol = null;
			}
		}



	}



}
