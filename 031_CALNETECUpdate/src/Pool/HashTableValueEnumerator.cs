using System;

using System.Collections;


using System.Xml.XPath;

using System.Xml.Xsl;

namespace CALNETEC.Update.Pool
{
	/// <summary>
	/// Enumerates the values of a Hashtable through a snapshot of its keys. The object is both
	/// enumerable and its own enumerator, so two loops over it share one position.
	/// </summary>
	public class HashTableValueEnumerator: IEnumerator, IEnumerable
	{
		private Hashtable _table;
		private object[] _keys;
		private int _count=-1;
		
		//
		// The Constructor gets a Hashtable as a parameter, so you
		// can use the provided methods through a Hashtable.
		//
		public HashTableValueEnumerator ( Hashtable yTable )
		{
			// Keys are copied at construction. Removing or adding entries later leaves stale keys
			// or misses new ones; bounds use the copied keys.
			_keys=new object[yTable.Count];
			int count=0;
			foreach (DictionaryEntry dictEntry in yTable)
				{
				_keys[count]=dictEntry.Key;
				count++;
				}
			_table=yTable;

		}


		

		////////////////////////////////////////////////////////////
		// Implementation of IEnumerator
		#region IEnumerator Members

		void IEnumerator.Reset ()
		{
			_count = -1;
		}

		object IEnumerator.Current 
		{
			get
			{
				// Before the first MoveNext or past the end, Current returns null instead of
				// throwing.
				if ( (_count >= 0 && _count < _keys.Length ) )
				{
					object key=_keys[_count];
					if (key==null)
					{
					return null;
					}
					else
					{
					return this._table[key];
					}


				}
				else
					return null;
			}
		}

		bool IEnumerator.MoveNext()
		{
			_count++;

			if ( (_count >= 0 && _count < _keys.Length ) )
				return true;
			else
				return false;
		}

		#endregion

		//////////////////////////////////////////////////////////////
		// Implementation of IEnumerable (GetEnumerator)
		#region IEnumerable Members

		IEnumerator IEnumerable.GetEnumerator()
		{
			// Returns this without a reset, so a second foreach starts where the previous one
			// stopped.
			return this;
		}

		#endregion
	}





}
