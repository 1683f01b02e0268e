/*
 * Wraps a SortedArrayList of content chunks in an IList. Adds go through InsertSorted, and each
 * member locks the inner list for the duration of its single operation.
 */
namespace CALNETEC.Infos.Store.Remoting.SQL
{
	using System;
	using System.Collections;

	using CALNETEC.Common;
	/// <summary>
	/// Summary description for NodeInfoContentCollection.
	/// </summary>
	[Serializable()]
	public class NodeInfoContentCollection : MarshalByRefObject, ICollection, IList
	{
		/// <summary>
		/// Walks the collection by index through the public indexer and re-reads Count on every
		/// MoveNext. Iteration therefore sees changes made meanwhile instead of a snapshot, and it
		/// holds no lock between steps.
		/// </summary>
		private class MyEnumerator : IEnumerator 
		{
			private NodeInfoContentCollection _collection;
			private int _counter = -1;
			public MyEnumerator(NodeInfoContentCollection yCollection)
			{
				_collection = yCollection;
			}
			#region IEnumerator Members

			public void Reset()
			{
				_counter = -1;
			}

			public object Current
			{
				get
				{
					return _collection [_counter];
				}
			}

			public bool MoveNext()
			{
				_counter++;
				if (_counter < _collection.Count)
				{
					return true;
				}
				else 
				{
					return false;
				}
			}

			#endregion
		}
		private SortedArrayList _list = new SortedArrayList();

		public NodeInfoContentCollection()
		{
		}
		#region ICollection Members

		public bool IsSynchronized
		{
			get
			{
				return true;
			}
		}

		public int Count
		{
			get
			{
				int lTemp = 0;
				lock (_list)
				{
					lTemp = _list.Count;
				}
				return lTemp;
			}
		}

		/// <summary>
		/// Copies while holding the lock, so a caller that needs a consistent snapshot should use
		/// this instead of enumerating.
		/// </summary>
		public void CopyTo(System.Array array, int index)
		{
			lock (_list)
			{
				_list.CopyTo (array, index);
			}
		}

		public object SyncRoot
		{
			get
			{
				return this;
			}
		}

		#endregion

		#region IEnumerable Members

		IEnumerator IEnumerable.GetEnumerator()
		{
			return new NodeInfoContentCollection.MyEnumerator (this);
		}

		#endregion

		#region IList Members

		public bool IsReadOnly
		{
			get
			{
				return false;
			}
		}

		public object this[int index]
		{
			get
			{
				object lContent = null;
				lock (_list)
				{
					lContent = _list [index];
				}
				return lContent;
			}
			set
			{
			}
		}

		public void RemoveAt(int index)
		{
			lock (_list)
			{
				_list.RemoveAt (index);
			}
				
		}

		void IList.Insert(int index, object value)
		{
		}

		public void Remove(object value)
		{
			lock (_list)
			{
				_list.Remove (value);
			}
		}

		/// <summary>
		/// Uses == on object, which is reference equality, so an equal but separate NodeInfoContent
		/// is not found.
		/// </summary>
		public bool Contains(object value)
		{
			bool lValue = false;
			lock (_list)
			{
				foreach (object lItem in _list)
				{
					if (lItem == value)
					{
						lValue = true;
						break;
					}

				}
			}
			return lValue;
		}

		public void Clear()
		{
			lock (_list)
			{
				_list.Clear();
			}
		}

		/// <summary>
		/// Returns -1 when the object is absent, and also compares by reference.
		/// </summary>
		public int IndexOf(object value)
		{
			int lIndex = -1;
			lock (_list)
			{
				for (int i= 0; i < _list.Count; i++ )
				{
					if (_list[i] == value)
					{
						lIndex = i;
						break;
					}
				}
			}
			return lIndex;
		}
		/// <summary>
		/// Returns the position reported by InsertSorted, not the end of the list.
		/// </summary>
		int IList.Add(object value)
		{
			lock (_list)
			{
				return _list.InsertSorted (value);
			}
		}

		public void Add(NodeInfoContent yContent)
		{
			lock (_list)
			{
				_list.InsertSorted (yContent);
			}
		}
		#endregion

		#region IList Members

		public bool IsFixedSize
		{
			get
			{
				return false;
			}
		}

		#endregion
	}
}
