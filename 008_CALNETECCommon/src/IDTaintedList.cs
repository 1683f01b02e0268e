using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Remoting.Lifetime;
using System.Security.Permissions;


namespace CALNETEC.Common
{
	/// <summary>
	/// <para>Enthält eine List(Kollektion) von IIDTaintedObject Objekten</para>
	/// </summary>
	[Serializable]
	public class IDTaintedList<T> : IDTaintedCollectionBase, ICloneable, IList<T>, IIDTaintedReadOnlyList<T> where T : class, IIDTaintedObject
	{
		/// <summary>
		/// Monitoring is active only while this flag is set and no disable levels are stacked. Both
		/// start off, so AreChangesMonitored is false for a new list.
		/// </summary>
		private bool _monitorChanges = false;

		/// <summary>
		/// Nesting depth of PushDisableMonitorChanges calls. Each pop lowers it by one, and it
		/// never goes below zero.
		/// </summary>
		private int _stackedMonitorChanges = 0;

		/// <summary>
		/// Konstruktor für die Kollektion
		/// </summary>
		public IDTaintedList(IIDTaintedCollectionParent yParent) : base(yParent) { }
		/// <summary>
		/// Konstruktor für die Kollektion
		/// </summary>
		public IDTaintedList() : base() { }

		/// <summary>
		/// constructor accepting an IEnumerable<> of T
		/// </summary>
		public IDTaintedList(IEnumerable<T> yCollection) : this()
		{
			// Items go through Add one at a time, so each gets the same per-item handling as a
			// normal add.
			foreach (T l in yCollection)
			{
				this.Add(l);
			}
		}

		/// <summary>
		/// constructor accepting an IEnumerable
		/// </summary>
		public IDTaintedList(IEnumerable yCollection) : this()
		{
			foreach (Object l in yCollection)
			{
				// Nulls and elements that are not T are skipped silently.
				if (l is T)
				{
					this.Add((T)l);
				}
			}
		}

		/// <summary>
		/// enhanced indexers returning test class
		/// </summary>
		public T this[Guid yID]
		{
			get
			{
				// The `as T` cast yields null when the stored object is not a T.
				return this.InternLookupByID(yID) as T;
			}
			set
			{
				this.InternSetByID(yID, value);
			}
		}

		/// <summary>
		/// enhanced indexers returning test class
		/// </summary>
		public T this[int yIndex]
		{
			get
			{
				return this.List[yIndex] as T;
			}
			set
			{
				this.List[yIndex] = value;
			}
		}

		/// <summary>
		/// enhanced add method returning test class
		/// </summary>
		public int Add(T yItem)
		{
			return InternAdd(yItem);
		}

		/// <summary>
		/// enhanced AddRange method
		/// </summary>
		public void AddRange(params T[] yItems)
		{
			InternAddRange(yItems);
		}

		/// <summary>
		/// enhanced AddRange method accepting an IEnumerable<> of T
		/// </summary>
		public void AddRange(IEnumerable<T> yCollection)
		{
			InternAddRange(yCollection);
		}

		/// <summary>
		/// <para>Überschreibt Clone von Object, erstellt object copy</para>
		/// </summary>
		/// <returns>Neues Objekt, dass kopiert ist - nicht als ein von System.Object abgeleitetes Objekt</returns>
		public override object Clone()
		{
			// The copy is built through the enumerating constructor, so it holds the same item
			// references, not copies of the items. It has no parent and starts with change
			// monitoring switched off.
			return new IDTaintedList<T>(this);
		}

		/// <summary>
		/// Gibt einen Range von dieser Kollektion zurück
		/// </summary>
		/// <param name="yStartIndex">Index, bei dem der Range ausgeschnitten wird</param>
		/// <param name="yAnzahl">Anzahl an Elementen</param>
		public IDTaintedList<T> GetRange(int yStartIndex, int yAnzahl)
		{
			IDTaintedList<T> l = new IDTaintedList<T>();
			// Copies positions yStartIndex up to yStartIndex + yAnzahl - 1. For example, start 2
			// and count 3 take items 2, 3 and 4. A count of zero gives an empty list, and a range
			// running past the end fails on the first missing index.
			for (int i = (yStartIndex + yAnzahl), j = yStartIndex; j < i; j++)
			{
				// The direct cast throws for a stored object that is not a T.
				l.Add((T)this.List[j]);
			}

			return l;
		}

		/// <summary>
		/// enhanced Insert method
		/// </summary>
		public void Insert(int yIndex, T yItem)
		{
			InternInsert(yIndex, yItem);
		}

		/// <summary>
		/// enhanced InsertRange method
		/// </summary>
		public void InsertRange(int yStartIndex, params T[] yItems)
		{
			InternInsertRange(yStartIndex, yItems);
		}

		/// <summary>
		/// enhanced SetRange method
		/// </summary>
		public void SetRange(int yZielStartIndex, params T[] yItems)
		{
			InternSetRange(yZielStartIndex, yItems);
		}

		/// <summary>
		/// Zeigt ob die Änderungen monitored werden sollen. Ist bei Lookup default-mässig false
		/// </summary>
		protected override bool MonitorChanges
		{
			// Example: with the flag on and two pushes outstanding this is false. It turns true
			// again only after two pops.
			get { return _monitorChanges && !(this._stackedMonitorChanges > 0); }
		}

		/// <summary>
		/// Zeigt ob die Änderungen monitored werden sollen. Ist bei Lookup default-mässig false
		/// </summary>
		public bool DoMonitorChanges
		{
			// Setting the flag leaves the stacked disable count untouched, so the list stays
			// unmonitored while any push is outstanding.
			set { _monitorChanges = value; }
			get { return _monitorChanges; }
		}

		/// <summary>
		/// Zeigt ob die Änderungen monitored werden sollen. Ist bei Lookup default-mässig false
		/// </summary>
		public void SetMonitorChanges(bool yDoMonitor)
		{
			this._monitorChanges = yDoMonitor;
		}

		/// <summary>
		/// Gets whether or not the list is currently monitoring changes to its data. If set to true, the collection becomes a parent to all IIDTaintedObject items in the collection
		/// </summary>
		public bool AreChangesMonitored { get { return this.MonitorChanges; } }

		/// <summary>
		/// Kopiert die Collection in ein Array
		/// </summary>
		public new T[] ToArray()
		{
			// The `as T[]` cast gives null instead of throwing if the base returns an array of
			// another element type.
			Array t = ToArray(typeof(T));
			return t as T[];
		}

		/// <summary>
		/// removes an object reference from the internal list, by ID when the ID is known.
		/// </summary>
		/// <returns>false when object was not found in list</returns>
		public bool Remove(T yObject)
		{
			// yObject must not be null, because its ID is read first. Items found by ID are
			// removed through the ID path, and anything else falls back to reference removal in
			// the base.
			if (ContainsID(yObject.ID))
				return RemoveByID(yObject.ID);
			else
				return base.Remove(yObject);
		}

		/// <summary>
		/// returns the newly added or changed instances of this list
		/// </summary>
		public T[] GetNewlyAddedOrChangedInstances()
		{
			// Null if the base returns an array whose element type is not T.
			return GetObjectsChanged(typeof(T)) as T[];
		}

		/// <summary>
		/// returns the IDs of the instances removed from this list
		/// </summary>
		public Guid[] GetRemovedInstanceIDs()
		{
			return this.GetIDsOfObjectsRemoved();
		}

		/// <summary>
		/// updates list from database. Clears the list and adds the given instances with change monitoring disabled,
		/// then resets the changed status.
		/// If you need to bulk update a very large list use FillFromPersistBulk below instead
		/// </summary>
		/// <param name="yInstances">Zu ladende Instances</param>
		public void FillFromPersist(IEnumerable<T> yInstances)
		{
			// Holding SyncRoot keeps the clear-and-refill from interleaving with other callers
			// that lock the same object.
			lock (SyncRoot)
			{
				try
				{
					// Disposing this section pops one disable level when the block is left.
					using (this.PushPopDisableMonitorChangesSection())
					{
						this.Clear();

						foreach (T a in yInstances)
						{
							this.Add(a);
						}
						return;
					}
				}
				finally
				{
					// Runs even if enumerating yInstances throws, so after a load, complete or
					// partial, the list is not left marked as changed.
					this.ResetChangedStatus();
				}
			}
		}

		/// <summary>
		/// updates list from db in a bulk way.
		/// just copies object references into the inner list without checking, then refreshes the caches
		/// </summary>
		public void FillFromPersistBulk(IEnumerable<T> yInstances)
		{
			try
			{
				// Writes InnerList directly and bypasses Add and its per-item handling. The caches
				// stay stale until RefreshCaches rebuilds them once for the whole load.
				this.InnerList.Clear();
				foreach (T a in yInstances)
				{
					this.InnerList.Add(a);
				}
				this.RefreshCaches();
			}
			finally
			{
				// As in FillFromPersist, the changed status is reset even when the load throws
				// midway.
				this.ResetChangedStatus();
			}
		}

		/// <summary>
		/// disables change monitoring by one more level
		/// </summary>
		public void PushDisableMonitorChanges()
		{
			lock (SyncRoot)
			{
				_stackedMonitorChanges++;
			}
		}

		/// <summary>
		/// reenables change monitoring by one level
		/// </summary>
		public void PopEnableMonitorChanges()
		{
			lock (SyncRoot)
			{
				// Extra pops are ignored, so an unmatched pop cannot drive the count negative.
				if (_stackedMonitorChanges > 0)
				{
					_stackedMonitorChanges--;
				}
			}
		}

		/// <summary>
		/// returns an object that reenables change monitoring by one level when disposed
		/// </summary>
		public IDisposable PushPopDisableMonitorChangesSection()
		{
			// Disposing the returned object pops one level. Later disposals of the same object do
			// nothing.
			this.PushDisableMonitorChanges();
			return new MyOwnStackedPushPopDisabler(this);
		}

		/// <summary>
		/// Sortiert mit System.Collections.Generic.IComparer der List (Kollektion)
		/// </summary>
		/// <param name="yComparer">Sortierer</param>
		public void Sort(IComparer<T> yComparer)
		{
			Sort(0, InnerList.Count, yComparer);
		}

		/// <summary>
		/// Sortiert mit System.Comparison der List (Kollektion)
		/// </summary>
		/// <param name="yComparison">Vergleich</param>
		public void Sort(Comparison<T> yComparison)
		{
			// TComparer adapts the delegate to the non-generic comparer that InnerList.Sort takes.
			// It is disposed right after the sort to drop the delegate.
			using (TComparer kerl = new TComparer(yComparison))
			{
				InnerList.Sort(kerl);
			}
			// Sorting moves items to new positions, so the index cache is rebuilt before anything
			// relies on it.
			this.RefreshIndexCache();
			OnAfterSort();
		}

		/// <summary>
		/// <para>Sortiert mit System.Collections.Generic.IComparer der List (Kollektion)</para>
		/// </summary>
		/// <param name="yIndex">Start Index</param>
		/// <param name="yCount">Anzahl Objekte</param>
		/// <param name="yComparer">Sortierer</param>
		public void Sort(int yIndex, int yCount, IComparer<T> yComparer)
		{
			// Items are copied into a typed List<T> so the generic comparer can be used, and each
			// is cast to T on the way. yIndex and yCount bound only the sorted part. For example,
			// index 1 and count 3 reorder positions 1 to 3 while the rest keeps its order.
			List<T> sortList = new List<T>();
			foreach (T item in InnerList)
			{
				sortList.Add(item);
			}
			sortList.Sort(yIndex, yCount, yComparer);

			// The inner list is refilled in sorted order. Its index cache is out of step until
			// RefreshIndexCache below.
			InnerList.Clear();
			foreach (T item in sortList)
			{
				object o = item;
				InnerList.Add(o);
			}


			this.RefreshIndexCache();
			OnAfterSort();
		}

		/// <summary>
		/// Gibt einen typsicheren Enumerator über die Collection zurück
		/// </summary>
		public new IEnumerator<T> GetEnumerator()
		{
			// The enumerator reads the live list by position on each step. Adding or removing
			// items during a loop therefore shifts what it returns rather than throwing.
			return new MyOwnTypeSafeEnumerator(this);
		}

		/// <summary>
		/// Eigene Classe für TypeSafe Enumeratoren innerhalb der eigenen Collections
		/// </summary>
		private class MyOwnTypeSafeEnumerator : IEnumerator<T>
		{
			/// <summary>
			/// -1 means before the first element. Current returns null there and past the end.
			/// </summary>
			private int _index = -1;
			private IDTaintedList<T> _list;

			public MyOwnTypeSafeEnumerator(IDTaintedList<T> yList)
			{
				_list = yList;
			}

			/// <summary>
			/// Gibt das aktuelle Objekt zurück
			/// </summary>
			public T Current
			{
				get
				{
					if (_index >= 0 && _index < _list.Count)
					{
						return _list[_index];
					}
					else
					{
						return default(T);
					}
				}
			}

			public void Dispose()
			{
				this._list = null;
			}

			object IEnumerator.Current
			{
				get
				{
					return this.Current;
				}
			}

			/// <summary>
			/// Setzt den Index um 1 und gibt true zurück wenn noch ein Container vorhanden wird
			/// </summary>
			public bool MoveNext()
			{
				_index++;
				if (_index >= 0 && _index < _list.Count)
				{
					return true;
				}
				else
				{
					return false;
				}
			}

			/// <summary>
			/// Setzt den Index auf den Start zurück
			/// </summary>
			public void Reset()
			{
				_index = -1;
			}
		}

		#region special features of this collection

		/// <summary>
		/// Pops one monitoring level of the owning list when disposed. If Dispose is never called,
		/// the finalizer pops it instead, but only whenever collection happens. Clearing _list
		/// makes the pop happen at most once.
		/// </summary>
		private class MyOwnStackedPushPopDisabler : IDisposable
		{

			private IDTaintedList<T> _list;

			public MyOwnStackedPushPopDisabler(IDTaintedList<T> yList)
			{
				_list = yList;
			}

			~MyOwnStackedPushPopDisabler()
			{
				this.Dispose(false);
			}

			protected virtual void Dispose(Boolean yInDispose)
			{
				IDTaintedList<T> l = this._list;
				if (l != null)
				{
					l.PopEnableMonitorChanges();
					this._list = null;
				}
			}

			public void Dispose()
			{
				this.Dispose(true);
			}

		}

		/// <summary>
		/// comparer
		/// </summary>
		private class TComparer : MarshalByRefWithLifetimeManagement, System.Collections.IComparer
		{
			private Comparison<T> _compi = null;

			public TComparer(Comparison<T> yCompi)
			{
				_compi = yCompi;
			}

			protected override void Dispose(Boolean yInDispose)
			{
				base.Dispose(yInDispose);

				this._compi = null;
			}

			/// <summary>
			/// Nulls and objects that are not T sort before every T, and two such objects compare
			/// equal. Only pairs of T reach the delegate.
			/// </summary>
			public int Compare(object x, Object y)
			{
				T xx = x as T;
				T yy = y as T;

				if (xx != null && yy != null)
				{
					return _compi(xx, yy);
				}
				else if (xx != null && yy == null)
				{
					return 1;
				}
				else if (xx == null && yy != null)
				{
					return -1;
				}
				else
				{
					return 0;
				}
			}
		}

		#endregion

		#region IList<T> Members

		int IList<T>.IndexOf(T item)
		{
			return this.IndexOf(item);
		}

		void IList<T>.Insert(int index, T item)
		{
			this.Insert(index, item);
		}

		void IList<T>.RemoveAt(int index)
		{
			this.RemoveAt(index);
		}

		#endregion

		#region ICollection<T> Members

		void ICollection<T>.Add(T item)
		{
			this.Add(item);
		}

		bool ICollection<T>.Contains(T item)
		{
			return this.Contains(item);
		}

		void ICollection<T>.CopyTo(T[] array, int arrayIndex)
		{
			this.CopyTo(array, arrayIndex);
		}

		bool ICollection<T>.IsReadOnly
		{
			// This view is always writable.
			get { return false; }
		}

		bool ICollection<T>.Remove(T item)
		{
			return this.Remove(item);
		}

		#endregion

		#region IEnumerable<T> Members

		IEnumerator<T> IEnumerable<T>.GetEnumerator()
		{
			return this.GetEnumerator();
		}

		#endregion

		#region IEnumerable Members

		IEnumerator IEnumerable.GetEnumerator()
		{
			return this.GetEnumerator();
		}

		#endregion
	}

	/// <summary>
	/// expands the IDTaintedList<> with Indexed fields that work with Hashtables in the background.
	/// works a bit slower for Adding/Refreshing items because updating of the Hastables of the active indexes is needed whenever the index data changes
	/// But increases the performance for accessing indexed datasets if the Hash algorithm can benefit from it. Means:
	/// Use the indexed fields whenever you get one or possibly very many items of the list by a property 
	/// that owns more than just one possible instance of the master object, that can not be defined as a primary key
	/// and that is not a property the object has been sorted by.
	/// </summary>
	[Serializable]
	public class IDTaintedIndexedList<T> : IDTaintedList<T> where T : class, IIDTaintedObject
	{
		/// <summary>
		/// Maps index name to key function. A name lives in only one of the Guid and String maps,
		/// because AddIndex first removes it from both.
		/// </summary>
		private HashtableEx<string, Func<T, Guid>> _htexGuidIndizes = new HashtableEx<string, Func<T, Guid>>();
		private HashtableEx<string, Func<T, String>> _htexStringIndizes = new HashtableEx<string, Func<T, String>>();
		/// <summary>
		/// Maps index name to key to item. Each key holds one item, so when several items give the
		/// same key, the last one indexed wins.
		/// </summary>
		private HashtableEx<string, HashtableEx<Guid, T>> _htexGuidIndexDictionaries = new HashtableEx<string, HashtableEx<Guid, T>>();
		private HashtableEx<string, HashtableEx<String, T>> _htexStringIndexDictionaries = new HashtableEx<string, HashtableEx<String, T>>();

		/// <summary>
		/// Konstruktor für die Kollektion
		/// </summary>
		public IDTaintedIndexedList(IIDTaintedCollectionParent yParent) : base(yParent) { }
		/// <summary>
		/// Konstruktor für die Kollektion
		/// </summary>
		public IDTaintedIndexedList() : base() { }

		/// <summary>
		/// constructor accepting an IEnumerable<> of T
		/// </summary>
		public IDTaintedIndexedList(IEnumerable<T> yCollection) : base(yCollection) { }
		/// <summary>
		/// constructor accepting an IEnumerable
		/// </summary>
		public IDTaintedIndexedList(IEnumerable yCollection) : base(yCollection) { }

		/// <summary>
		/// add an Index (a type safe predicate) so retrieval of items by a subpropery of the object in sql fashion indexname == "xyz" is possible
		/// </summary>
		public void AddIndex(string yName, Func<T, Guid> yPredicate)
		{
			// Removing first also drops any built dictionary. Items already in the list are not
			// found under the new index until RebuildIndex runs; only later adds fill it.
			RemoveIndex(yName);
			lock (_htexGuidIndizes.SyncRoot)
			{
				_htexGuidIndizes[yName] = yPredicate;
			}
		}

		/// <summary>
		/// add an Index (a type safe predicate) so retrieval of items by a subpropery of the object in sql fashion indexname == "xyz" is possible
		/// </summary>
		public void AddIndex(string yName, Func<T, String> yPredicate)
		{
			RemoveIndex(yName);
			lock (_htexStringIndizes.SyncRoot)
			{
				_htexStringIndizes[yName] = yPredicate;
			}
		}

		/// <summary>
		/// clears all indexes 
		/// </summary>
		public void ClearIndizes()
		{
			lock (_htexGuidIndizes.SyncRoot)
			{
				// Key functions are dropped together with their dictionaries, so later adds index
				// nothing until AddIndex is called again.
				this._htexGuidIndizes.Clear();
				foreach (HashtableEx<Guid, T> ht in _htexGuidIndexDictionaries.ValuesToArray())
				{
					ht.Clear();
				}
				this._htexGuidIndexDictionaries.Clear();
			}
			lock (_htexStringIndizes.SyncRoot)
			{
				this._htexStringIndizes.Clear();
				foreach (HashtableEx<string, T> ht in _htexStringIndexDictionaries.ValuesToArray())
				{
					ht.Clear();
				}
				this._htexStringIndexDictionaries.Clear();
			}
		}

		/// <summary>
		/// removes one index by the name given at adding time from the internal indexname->predicate list
		/// and clears and removes its prepared index dictionary from the internal indexname->dictionary list
		/// </summary>
		public void RemoveIndex(string yIndexName)
		{
			// The Count checks skip locking when no index of that kind exists.
			if (_htexGuidIndizes.Count > 0)
			{
				lock (_htexGuidIndizes.SyncRoot)
				{
					this._htexGuidIndizes.Remove(yIndexName);
					HashtableEx<Guid, T> x = this._htexGuidIndexDictionaries[yIndexName];
					if (x != null)
					{
						x.Clear();
					}
					this._htexGuidIndexDictionaries.Remove(yIndexName);
				}
			}
			if (_htexStringIndizes.Count > 0)
			{
				lock (_htexStringIndizes.SyncRoot)
				{
					this._htexStringIndizes.Remove(yIndexName);
					HashtableEx<String, T> x = this._htexStringIndexDictionaries[yIndexName];
					if (x != null)
					{
						x.Clear();
					}

					this._htexStringIndexDictionaries.Remove(yIndexName);
				}
			}
		}

		/// <summary>
		/// rebuilds all prepared indexes
		/// </summary>
		public void RebuildIndizes()
		{
			// Takes a snapshot of names from both kinds, then rebuilds each name in turn.
			List<string> veryNames = new List<string>();
			if (this._htexGuidIndizes.Count > 0)
			{
				lock (_htexGuidIndizes.SyncRoot)
				{
					veryNames.AddRange(this._htexGuidIndizes.KeysToArray());
				}
			}
			if (this._htexStringIndizes.Count > 0)
			{
				lock (_htexStringIndizes.SyncRoot)
				{
					veryNames.AddRange(this._htexStringIndizes.KeysToArray());
				}
			}
			if (veryNames.Count > 0)
			{
				foreach (var item in veryNames)
				{
					this.RebuildIndex(item);
				}
			}
		}

		/// <summary>
		/// rebuilds a given index 
		/// </summary>
		public void RebuildIndex(string yIndexName)
		{
			if (this._htexGuidIndizes.Count > 0)
			{
				lock (_htexGuidIndizes.SyncRoot)
				{
					// A null key function means the name is not a Guid index, and this branch does
					// nothing.
					Func<T, Guid> p = this._htexGuidIndizes[yIndexName];
					if (p != null)
					{
						HashtableEx<Guid, T> ht = this._htexGuidIndexDictionaries[yIndexName];
						if (ht == null)
						{
							ht = new HashtableEx<Guid, T>();
							this._htexGuidIndexDictionaries[yIndexName] = ht;
						}
						else
						{
							ht.Clear();
						}
						// Applies the key function to every item's current values. Duplicate keys
						// overwrite, so the last such item in list order is kept.
						foreach (T item in this)
						{
							Guid k = p(item);
							ht[k] = item;
						}
					}
				}
			}
			if (this._htexStringIndizes.Count > 0)
			{
				lock (_htexStringIndizes.SyncRoot)
				{
					Func<T, string> p = this._htexStringIndizes[yIndexName];
					if (p != null)
					{
						var ht = this._htexStringIndexDictionaries[yIndexName];
						if (ht == null)
						{
							ht = new HashtableEx<string, T>();
							this._htexStringIndexDictionaries[yIndexName] = ht;
						}
						else
						{
							ht.Clear();
						}
						foreach (T item in this)
						{
							string k = p(item);
							ht[k] = item;
						}
						return;
					}
				}
			}
		}

		/// <summary>
		/// override to update all index dictionaries
		/// </summary>
		protected internal override void HandleAddOrInsert(int yIndex, object yValue, bool yHandleIndex, bool yAlreadyAdded)
		{
			// Base handling runs first. The item is then stored under each index with the key its
			// property has now; a later change to that property leaves the old key in place until
			// RebuildIndex.
			base.HandleAddOrInsert(yIndex, yValue, yHandleIndex, yAlreadyAdded);
			if (yValue is T)
			{
				T val = (T)yValue;
				if (this._htexGuidIndizes.Count > 0)
				{
					lock (_htexGuidIndizes.SyncRoot)
					{
						foreach (var item in _htexGuidIndizes)
						{
							string x = item.Key;
							Guid k = item.Value(val);
							HashtableEx<Guid, T> ht = this._htexGuidIndexDictionaries[x];
							// An index added after items already exist gets its dictionary created
							// here, holding only items added from now on.
							if (ht == null)
							{
								ht = new HashtableEx<Guid, T>();
								this._htexGuidIndexDictionaries[x] = ht;
							}
							ht[k] = val;
						}
					}

				}
				if (this._htexStringIndizes.Count > 0)
				{
					lock (_htexStringIndizes.SyncRoot)
					{
						foreach (var item in _htexStringIndizes)
						{
							string x = item.Key;
							string k = item.Value(val);
							HashtableEx<string, T> ht = this._htexStringIndexDictionaries[x];
							if (ht == null)
							{
								ht = new HashtableEx<string, T>();
								this._htexStringIndexDictionaries[x] = ht;
							}
							ht[k] = val;
						}
						return;
					}
				}
			}
		}

		/// <summary>
		/// override to update all index dictionaries
		/// </summary>
		protected internal override void HandleClear()
		{
			// Only the built dictionaries are emptied. The key functions stay, so items added
			// after the clear are indexed again.
			base.HandleClear();
			if (this._htexGuidIndizes.Count > 0)
			{
				lock (_htexGuidIndizes.SyncRoot)
				{
					foreach (HashtableEx<Guid, T> ht in this._htexGuidIndexDictionaries.ValuesToArray())
					{
						ht.Clear();
					}
				}
			}
			if (this._htexStringIndizes.Count > 0)
			{
				lock (_htexStringIndizes.SyncRoot)
				{
					foreach (HashtableEx<string, T> ht in this._htexStringIndexDictionaries.ValuesToArray())
					{
						ht.Clear();
					}
				}
			}
		}
		/// <summary>
		/// override to update all index dictionaries
		/// </summary>

		protected internal override void HandleRemove(object yValue, bool yHandleIndex, bool yIsClear, bool yAlreadyRemoved)
		{
			// The key is recomputed from the item's current values. The entry is found only if the
			// indexed property is unchanged since the item was indexed.
			base.HandleRemove(yValue, yHandleIndex, yIsClear, yAlreadyRemoved);
			if (yValue is T)
			{
				T val = (T)yValue;
				if (this._htexGuidIndizes.Count > 0)
				{
					lock (_htexGuidIndizes.SyncRoot)
					{
						foreach (var item in _htexGuidIndizes)
						{
							string x = item.Key;
							Guid k = item.Value(val);
							HashtableEx<Guid, T> ht = this._htexGuidIndexDictionaries[x];
							if (ht != null)
							{
								ht.Remove(k);
							}
						}
					}

				}
				if (this._htexStringIndizes.Count > 0)
				{
					lock (_htexStringIndizes.SyncRoot)
					{
						foreach (var item in _htexStringIndizes)
						{
							string x = item.Key;
							string k = item.Value(val);
							HashtableEx<string, T> ht = this._htexStringIndexDictionaries[x];
							if (ht != null)
							{
								ht.Remove(k);
							}
						}
						return;
					}
				}
			}
		}

		/// <summary>
		/// gets an instance by indexname (given at index setting time) and key
		/// </summary>
		public T GetByIndex(string yIndexName, string yKey)
		{
			// Searches string indexes only; a Guid index of the same name is never consulted here.
			// Returns null when no dictionary has been built under that name.
			lock (_htexStringIndizes.SyncRoot)
			{
				HashtableEx<String, T> result = this._htexStringIndexDictionaries[yIndexName];
				if (result != null)
				{
					return result[yKey];
				}
			}
			return null;
		}
		/// <summary>
		/// gets an instance by indexname (given at index setting time) and key
		/// </summary>

		public T GetByIndex(string yIndexName, Guid yKey)
		{
			// Searches Guid indexes only. Returns null when no dictionary has been built under
			// that name.
			lock (_htexGuidIndizes.SyncRoot)
			{
				HashtableEx<Guid, T> result = this._htexGuidIndexDictionaries[yIndexName];
				if (result != null)
				{
					return result[yKey];
				}
			}
			return null;
		}

	}
}
