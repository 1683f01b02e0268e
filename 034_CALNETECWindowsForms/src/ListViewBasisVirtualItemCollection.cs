/*
 * Keeps ListViewItems in an ArrayList that serves a ListView running in virtual mode. It answers
 * the linked view's RetrieveVirtualItem, SearchForVirtualItem and range-selection events from that
 * list. Beside the list it keeps hash caches: item to position, ID to items (from a Tag
 * implementing IIDTaintedObject), Name to items, and the ID and Name each item was filed under.
 * While PushDisableAutomaticCacheRefresh is in effect, mutators skip cache upkeep and the finders
 * scan the list instead; the last matching pop rebuilds every cache. The view's VirtualListSize is
 * set either at once or by a one-shot timer, and is marshalled onto the view's thread when needed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;

namespace CALNETEC.Windows.Forms
{
	#region ListViewVirtualItemCollection

	public class ListViewBasisVirtualItemCollection : IDisposable, IEnumerable, ICollection, IList
	{
		#region CallUnHost

		/// <summary>
		/// Calls ListViewItem's non-public UnHost(int, bool) through reflection. The MethodInfo is
		/// resolved once, using double-checked locking on the shared static lock. If no such method
		/// is found, the call is skipped without error. RemoveAt passes -1 and false to detach a
		/// removed item.
		/// </summary>
		internal static void CallListViewItemUnHost(ListViewItem yItem, int yDisplayIndex, bool yCheckSelection)
		{
			if (_miUnHost == null)
			{
				lock (_lockObject)
				{
					if (_miUnHost == null)
					{
						_miUnHost = typeof(ListViewItem).GetMethod("UnHost", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new Type[] { typeof(int), typeof(bool) }, null);
					}
				}
			}
			if (_miUnHost != null)
			{
				_miUnHost.Invoke(yItem, new object[] { yDisplayIndex, yCheckSelection });
			}
		}

		#endregion

		#region Fields

		private ListView _linkedListView;

		/// <summary>
		/// The ordered store; an item's position here is the virtual index the ListView asks for.
		/// </summary>
		private ArrayList _listItems = new ArrayList();

		/// <summary>
		/// Position of each item in _listItems, kept only while AutomaticCacheRefresh is true.
		/// ChangeIndizesAboveOrEqual shifts these entries on every insert or removal that is not at
		/// the end.
		/// </summary>
		private HashtableEx<ListViewItem, int> _htexIndexByLVI = new HashtableEx<ListViewItem, int>();
		/// <summary>
		/// Several items may share an ID, so each ID maps to a list; single lookups answer with its
		/// first entry.
		/// </summary>
		private HashtableEx<Guid, List<ListViewItem>> _htexLVIByID = new HashtableEx<Guid, List<ListViewItem>>();
		/// <summary>
		/// Same as the ID cache but keyed by ListViewItem.Name; items with equal names share one
		/// list.
		/// </summary>
		private HashtableEx<String, List<ListViewItem>> _htexLVIByKey = new HashtableEx<String, List<ListViewItem>>();
		/// <summary>
		/// The ID each item was filed under, so HandleTagChanged can find the old list after the
		/// Tag has already changed.
		/// </summary>
		private HashtableEx<ListViewItem, Guid> _htexStoredIDByLVI = new HashtableEx<ListViewItem, Guid>();
		/// <summary>
		/// The Name each item was filed under, read by HandleKeyChanged after a rename.
		/// </summary>
		private HashtableEx<ListViewItem, string> _htexStoredKeyByLVI = new HashtableEx<ListViewItem, string>();

		/// <summary>
		/// Nesting depth of PushDisableAutomaticCacheRefresh; a value of zero or less means the
		/// caches are maintained.
		/// </summary>
		private int _disableAutomaticCacheRefreshCount = 0;

		public static int IntervalSyncVirtualCountMS = 200;

		/// <summary>
		/// One-shot timer (AutoReset off) that defers the VirtualListSize update after appends;
		/// SyncVirtualCount stops it.
		/// </summary>
		private System.Timers.Timer _timerSyncCount;

		private static object _lockObject = new object();

		private static MethodInfo _miUnHost = null;

		private IComparer _lastUsedSorter = null;

		/// <summary>
		/// Item count at which the next Insert into a ListViewEx forces an immediate size sync.
		/// </summary>
		private int _nextSyncCountCount;

		#endregion

		#region Construktor / Destruktor

		public ListViewBasisVirtualItemCollection()
		{
			// _intervallMS is initialised before the constructor body runs, so the timer starts at
			// 300 ms.
			_timerSyncCount = new System.Timers.Timer(_intervallMS);
			_timerSyncCount.AutoReset = false;
			_timerSyncCount.Elapsed += new System.Timers.ElapsedEventHandler(_timerSyncCount_Elapsed);
		}



		~ListViewBasisVirtualItemCollection()
		{
			Dispose(false);
		}

		/// <summary>
		/// Detaches from the view's events, disposes the timer and empties the list and all caches.
		/// The null checks make a second run harmless.
		/// </summary>
		protected virtual void Dispose(bool yInDipose)
		{
			EntlinkeListView();
			if (_timerSyncCount != null)
			{
				_timerSyncCount.Dispose();
				_timerSyncCount = null;
			}
			_listItems.Clear();
			_htexIndexByLVI.Clear();
			_htexLVIByID.Clear();
			_htexLVIByKey.Clear();
			_htexStoredIDByLVI.Clear();
			_htexStoredKeyByLVI.Clear();
		}

		public void Dispose()
		{
			Dispose(true);
		}

		#endregion

		#region Properties

		/// <summary>
		/// Setting detaches the current view's handlers and attaches them to the new view; null
		/// leaves the collection unlinked.
		/// </summary>
		public ListView ParentListView
		{
			get
			{
				return _linkedListView;
			}
			set
			{
				EntlinkeListView();
				VerlinkeListView(value);
			}
		}

		[System.ComponentModel.DefaultValue(true)]
		[System.ComponentModel.Browsable(true)]
		[System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Visible)]
		[System.ComponentModel.Category("Behavior")]
		public bool AutomaticCacheRefresh
		{
			get
			{
				return (_disableAutomaticCacheRefreshCount <= 0);
			}
			// Any assignment, whatever the value, re-enables refresh when it was off: the counter
			// drops to zero and all caches are rebuilt from _listItems.
			set
			{
				if (!this.AutomaticCacheRefresh)
				{
					this._disableAutomaticCacheRefreshCount = 0;
					RefreshAllCaches();
				}
			}
		}

		private int _intervallMS = 300;
		[System.ComponentModel.DefaultValue(300)]
		[System.ComponentModel.Browsable(true)]
		[System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Visible)]
		[System.ComponentModel.Category("Behavior")]
		public int IntervallMS
		{
			get
			{
				return _intervallMS;
			}
			// The timer takes the new interval only when it differs; Timer.Interval is a double,
			// hence the conversion.
			set
			{
				_intervallMS = value;
				if (_timerSyncCount != null && _timerSyncCount.Interval != Convert.ToDouble(_intervallMS))
				{
					_timerSyncCount.Interval = _intervallMS;
				}
			}
		}

		/// <summary>
		/// Number of appends between forced size syncs on a ListViewEx, and the distance Insert
		/// moves _nextSyncCountCount after each sync.
		/// </summary>
		private int _syncCountMaxCount = 1000;
		[System.ComponentModel.DefaultValue(1000)]
		[System.ComponentModel.Browsable(true)]
		[System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Visible)]
		[System.ComponentModel.Category("Behavior")]
		public int SyncCountMaxCount
		{
			get
			{
				return _syncCountMaxCount;
			}
			set
			{
				_syncCountMaxCount = value;
			}
		}

		/// <summary>
		/// An out-of-range get returns null rather than throwing.
		/// </summary>
		public ListViewItem this[int yIndex]
		{
			get
			{
				if (yIndex >= 0 && yIndex < _listItems.Count)
				{
					return _listItems[yIndex] as ListViewItem;
				}
				else
				{
					return null;
				}
			}
			set
			{
				// Index == Count appends. Assigning the same instance re-files it under its
				// current Tag ID and Name, which is how a caller reports a changed Tag or Name. A
				// different instance takes over the old one's cache entries.
				if (yIndex == _listItems.Count)
				{
					Add(value);
				}
				else
				{
					ListViewItem item = this[yIndex];
					if (item != value)
					{
						if (AutomaticCacheRefresh)
						{
							HandleInstanceChangeInCache(yIndex, item, value);
						}
						_listItems[yIndex] = value;
					}
					else
					{
						HandleTagChanged(value);
						HandleKeyChanged(value);
					}
				}
			}

		}

		/// <summary>
		/// Get returns the first item filed under the ID. Set prefers the existing item that is the
		/// same instance as value, else the first one, and replaces it at its position. It appends
		/// when nothing matches. Example: list [A,B]; value B keeps B and re-files it; value C puts
		/// C at A's index.
		/// </summary>
		public ListViewItem this[Guid yID]
		{
			get
			{
				var lvis = GetLVIsByID(yID, false);
				if (lvis != null && lvis.Count > 0)
				{
					return lvis[0];
				}
				return null;
			}
			set
			{
				ListViewItem lviOld = null;
				int indexOld = -1;
				//old ID => find existing LVI
				var lvis = GetLVIsByID(yID, false);
				if (lvis != null)
				{
					foreach (var lvi in lvis)
					{
						if (lviOld == null) lviOld = lvi;
						if (lvi == value)
						{
							lviOld = lvi;
							break;
						}
					}
				}
				indexOld = this.IndexOf(lviOld);
				if (lviOld == null || indexOld < 0)
				{
					Add(value);
				}
				else
				{
					//test for instance change
					if (lviOld != value)
					{
						if (AutomaticCacheRefresh)
						{
							HandleInstanceChangeInCache(indexOld, lviOld, value);
						}
						_listItems[indexOld] = value;
					}
					else
					{
						HandleTagChanged(value);
						HandleKeyChanged(value);
					}
				}
			}
		}

		/// <summary>
		/// Same lookup and replace rules as the ID indexer, keyed by ListViewItem.Name.
		/// </summary>
		public ListViewItem this[string yKey]
		{
			get
			{
				var lvis = GetLVIsByKey(yKey, false);
				if (lvis != null && lvis.Count > 0)
				{
					return lvis[0];
				}
				return null;
			}
			set
			{
				ListViewItem lviOld = null;
				int indexOld = -1;
				//old Key => find existing LVI
				var lvis = GetLVIsByKey(yKey, false);
				if (lvis != null)
				{
					foreach (var lvi in lvis)
					{
						if (lviOld == null) lviOld = lvi;
						if (lvi == value)
						{
							lviOld = lvi;
							break;
						}
					}
				}
				indexOld = this.IndexOf(lviOld);
				if (lviOld == null || indexOld < 0)
				{
					Add(value);
				}
				else
				{
					//test for instance change
					if (lviOld != value)
					{
						if (AutomaticCacheRefresh)
						{
							HandleInstanceChangeInCache(indexOld, lviOld, value);
						}
						_listItems[indexOld] = value;
					}
					else
					{
						HandleTagChanged(value);
						HandleKeyChanged(value);
					}
				}
			}
		}

		#endregion

		#region Finders + Accessors

		/// <summary>
		/// Uses the index cache, with -1 for unknown items, while refresh is on; otherwise does a
		/// linear ArrayList search.
		/// </summary>
		public int IndexOf(ListViewItem yListViewItem)
		{
			if (this.AutomaticCacheRefresh)
			{
				return _htexIndexByLVI[yListViewItem, -1]; ;
			}
			else
			{
				return _listItems.IndexOf(yListViewItem);
			}
		}

		/// <summary>
		/// True exactly when refresh is disabled, the state in which ContainsID and ContainsKey
		/// scan _listItems instead of reading the caches.
		/// </summary>
		public bool ContainsItemNeedsInvoke()
		{
			return (!this.AutomaticCacheRefresh);
		}

		/// <summary>
		/// With caches off, compares the ID of every item whose Tag implements IIDTaintedObject;
		/// items with other tags never match.
		/// </summary>
		public bool ContainsID(Guid yID)
		{
			if (this.AutomaticCacheRefresh)
			{
				var lvis = GetLVIsByID(yID, false);
				if (lvis != null && lvis.Count > 0)
				{
					return true;
				}
			}
			else
			{
				for (int i = 0; i < _listItems.Count; i++)
				{
					var lvi = _listItems[i] as ListViewItem;
					if (lvi != null)
					{
						var tio = lvi.Tag as IIDTaintedObject;
						if (tio != null && tio.ID == yID)
						{
							return true;
						}
					}
				}
			}
			return false;
		}

		public bool ContainsKey(String yKey)
		{
			if (this.AutomaticCacheRefresh)
			{
				var lvis = GetLVIsByKey(yKey, false);
				if (lvis != null && lvis.Count > 0)
				{
					return true;
				}
			}
			else
			{
				for (int i = 0; i < _listItems.Count; i++)
				{
					var lvi = _listItems[i] as ListViewItem;
					if (lvi != null)
					{
						if (lvi.Name == yKey)
						{
							return true;
						}
					}
				}
			}
			return false;
		}

		/// <summary>
		/// The foreach returns on its first element, so this is the position of the first item
		/// filed under the ID. An empty or absent list gives -1.
		/// </summary>
		public int IndexOfID(Guid yID)
		{
			if (this.AutomaticCacheRefresh)
			{
				var lvis = GetLVIsByID(yID, false);
				if (lvis != null)
				{
					foreach (var lvi in lvis)
					{
						return this.IndexOf(lvi);
					}
				}
			}
			else
			{
				for (int i = 0; i < _listItems.Count; i++)
				{
					var lvi = _listItems[i] as ListViewItem;
					if (lvi != null)
					{
						var tio = lvi.Tag as IIDTaintedObject;
						if (tio != null && tio.ID == yID)
						{
							return i;
						}
					}
				}
			}
			return -1;
		}

		/// <summary>
		/// Scan mode compares Name and returns the lowest position; cache mode returns the position
		/// of the first item filed under the key.
		/// </summary>
		public int IndexOfKey(String yKey)
		{
			if (this.AutomaticCacheRefresh)
			{
				var lvis = GetLVIsByKey(yKey, false);
				if (lvis != null)
				{
					foreach (var lvi in lvis)
					{
						return this.IndexOf(lvi);
					}
				}
			}
			else
			{
				for (int i = 0; i < _listItems.Count; i++)
				{
					var lvi = _listItems[i] as ListViewItem;
					if (lvi != null)
					{
						if (lvi.Name == yKey)
						{
							return i;
						}
					}
				}
			}
			return -1;
		}

		/// <summary>
		/// Reads the ID cache whatever the refresh state, and returns a new array, empty when no
		/// list exists for the ID.
		/// </summary>
		public ListViewItem[] GetItemsByID(Guid yID)
		{
			var lvis = GetLVIsByID(yID, false);
			if (lvis != null)
			{
				return lvis.ToArray();
			}
			return new ListViewItem[] { };
		}

		public ListViewItem[] GetItemsByKey(String yKey)
		{
			var lvis = GetLVIsByKey(yKey, false);
			if (lvis != null)
			{
				return lvis.ToArray();
			}
			return new ListViewItem[] { };
		}

		#endregion

		#region Modifyers

		/// <summary>
		/// Calls nest and must be paired with PopEnableAutomaticCacheRefresh. Example: push, push,
		/// pop leaves refresh off (count 1); the next pop brings it to 0 and rebuilds all caches.
		/// </summary>
		public void PushDisableAutomaticCacheRefresh()
		{
			_disableAutomaticCacheRefreshCount++;
		}

		/// <summary>
		/// A pop with the count already at zero does nothing.
		/// </summary>
		public void PopEnableAutomaticCacheRefresh()
		{
			if (_disableAutomaticCacheRefreshCount > 0)
			{
				_disableAutomaticCacheRefreshCount--;
				if (_disableAutomaticCacheRefreshCount <= 0)
				{
					RefreshAllCaches();
				}
			}
		}


		/// <summary>
		/// For a ListViewEx the threshold is reset, so the next forced sync comes after
		/// SyncCountMaxCount adds. The size is pushed immediately only if something was removed,
		/// and the caches are rebuilt (here, to empty).
		/// </summary>
		public void Clear()
		{
			if (this.ParentListView is ListViewEx)
			{
				_nextSyncCountCount = SyncCountMaxCount;
			}

			int oldCount = _listItems.Count;
			_listItems.Clear();
			if (_listItems.Count < oldCount)
			{
				//sync Virtual count if not done automatically
				SyncVirtualCount();
			}

			RefreshAllCaches();
		}

		/// <summary>
		/// Out-of-range indices are ignored. The view size is synced at once, since the view must
		/// not request the vanished last index.
		/// </summary>
		public void RemoveAt(int yIndex)
		{
			if (yIndex >= 0 && yIndex < _listItems.Count)
			{
				int oldCount = _listItems.Count;
				ListViewItem lvi = _listItems[yIndex] as ListViewItem;
				_listItems.RemoveAt(yIndex);

				if (this.AutomaticCacheRefresh)
				{
					// After the removal, yIndex < Count means items followed the removed one;
					// their cached positions drop by one.
					if (yIndex < _listItems.Count)
					{
						ChangeIndizesAboveOrEqual(yIndex, -1);
					}
					_htexIndexByLVI.Remove(lvi);
					RemoveFromIDCache(lvi);
					RemoveFromKeyCache(lvi);
				}
				if (_listItems.Count < oldCount)
				{
					//sync Virtual count if not done automatically
					SyncVirtualCount();
				}

				CallListViewItemUnHost(lvi, -1, false);
			}
		}


		/// <summary>
		/// int.MaxValue is clamped by Insert to the current count, so the item is appended.
		/// </summary>
		public int Add(ListViewItem yItem)
		{
			return Insert(int.MaxValue, yItem);
		}

		/// <summary>
		/// A null item returns -1 and changes nothing.
		/// </summary>
		public int Insert(int yIndex, ListViewItem yItem)
		{
			if (yItem == null) return -1;
			// Read before insertion, so a pre-selected item can be selected in the view once the
			// size includes it.
			bool selected = yItem.Selected;
			int newIndex = yIndex;

			// Clamps to [0, Count]. Example: with 5 items, -3 becomes 0 and 9 becomes 5, an
			// append.
			if (yIndex < 0) newIndex = 0;
			if (yIndex >= _listItems.Count) newIndex = _listItems.Count;

			bool doInsert = false;
			if (newIndex >= _listItems.Count)
			{
				_listItems.Add(yItem);
			}
			else
			{
				_listItems.Insert(newIndex, yItem);
				doInsert = true;
			}
			if (this.AutomaticCacheRefresh)
			{
				// The new item is not yet in the index cache, so only the others shift. Example:
				// positions 0..4, insert at 2: entries 2,3,4 become 3,4,5, then the new item gets
				// 2.
				if (newIndex < _listItems.Count - 1)
				{
					ChangeIndizesAboveOrEqual(newIndex, +1);
				}
				_htexIndexByLVI[yItem] = newIndex;
				AddToIDCache(yItem);
				AddToKeyCache(yItem);
			}

			bool synced = false;
			if (this.ParentListView is ListViewEx)
			{
				var lv = (ListViewEx)this.ParentListView;
				// Syncs at once when the threshold is reached, or on a middle insert where
				// existing rows moved. With SyncCountMaxCount 1000, forced syncs come at 1000
				// items, then 2000.
				if (_listItems.Count >= _nextSyncCountCount || doInsert)
				{
					SyncVirtualCount();
					synced = true;
					_nextSyncCountCount = _listItems.Count + SyncCountMaxCount;
				}
				// The view can only select the index after VirtualListSize covers it.
				if (selected)
				{
					if (!synced)
					{
						SyncVirtualCount();
					}
					lv.SelectedItems.Add(yItem);
				}
			}
			// Otherwise the one-shot timer applies the size later, batching a run of appends.
			if (!synced && _timerSyncCount != null)
			{
				_timerSyncCount.Start();
			}

			return newIndex;
		}

		/// <summary>
		/// Stops any pending timer so the deferred update does not repeat, then sets the size.
		/// </summary>
		public void SyncVirtualCount()
		{
			if (_timerSyncCount != null)
			{
				_timerSyncCount.Stop();
			}
			SetListViewItemCount();
		}

		/// <summary>
		/// Removes the item from the list of its recorded ID (Guid.Empty if it was never filed),
		/// then files it under its current Tag. A Tag without IIDTaintedObject leaves it out of the
		/// ID cache.
		/// </summary>
		public void HandleTagChanged(ListViewItem yItem)
		{
			var oldID = _htexStoredIDByLVI[yItem, Guid.Empty];

			var lvis = GetLVIsByID(oldID, false);
			if (lvis != null)
			{
				for (int i = 0; i < lvis.Count; i++)
				{
					if (lvis[i] == yItem)
					{
						lvis.RemoveAt(i);
						i--;
						break;
					}
				}
			}
			_htexStoredIDByLVI.Remove(yItem);
			AddToIDCache(yItem);
		}

		/// <summary>
		/// Removes the item from the list of its recorded Name and files it again under its current
		/// Name.
		/// </summary>
		public void HandleKeyChanged(ListViewItem yItem)
		{
			var oldKey = _htexStoredKeyByLVI[yItem, ""];
			var lvis = GetLVIsByKey(oldKey, false);
			if (lvis != null)
			{
				for (int i = 0; i < lvis.Count; i++)
				{
					if (lvis[i] == yItem)
					{
						lvis.RemoveAt(i);
						i--;
						break;
					}
				}
			}
			_htexStoredKeyByLVI.Remove(yItem);
			AddToKeyCache(yItem);
		}

		#endregion

		#region Helper-Methoden

		/// <summary>
		/// Calls from another thread, such as the timer's, are re-run on the view's thread through
		/// a blocking Invoke, and are skipped while the view is disposed or disposing.
		/// </summary>
		private void SetListViewItemCount()
		{
			try
			{
				if (this.ParentListView != null && this.ParentListView.InvokeRequired)
				{
					if (!this.ParentListView.IsDisposed && !this.ParentListView.Disposing)
					{
						this.ParentListView.Invoke((MethodInvoker)SetListViewItemCount);
					}
					return;
				}

				if (this.ParentListView != null)
				{
					this.ParentListView.VirtualListSize = _listItems.Count;
				}
			}
			catch
			{
			} //Super-GAU abfangen, wenn ListView nicht initialisiert ist
		}


		/// <summary>
		/// Collects the new values first, because the table cannot be written while it is
		/// enumerated. Example: yMinIndex 3, delta -1: positions 3,4,5 become 2,3,4.
		/// </summary>
		private void ChangeIndizesAboveOrEqual(int yMinIndex, int yDelta)
		{
			var list = new List<KeyValuePair<ListViewItem, int>>();
			foreach (var pair in _htexIndexByLVI)
			{
				if (pair.Value >= yMinIndex)
				{
					list.Add(new KeyValuePair<ListViewItem, int>(pair.Key, pair.Value + yDelta));
				}
			}
			foreach (var pair in list)
			{
				_htexIndexByLVI[pair.Key] = pair.Value;
			}
		}

		/// <summary>
		/// With yEnsure true an empty list is created and stored when none exists. With false, the
		/// caller gets what the table holds and tests for null.
		/// </summary>
		private List<ListViewItem> GetLVIsByID(Guid yID, bool yEnsure)
		{
			var lvis = _htexLVIByID[yID];
			if (yEnsure && lvis == null)
			{
				lvis = new List<ListViewItem>();
				_htexLVIByID[yID] = lvis;
			}
			return lvis;
		}

		private List<ListViewItem> GetLVIsByKey(String yKey, bool yEnsure)
		{
			var lvis = _htexLVIByKey[yKey];
			if (yEnsure && lvis == null)
			{
				lvis = new List<ListViewItem>();
				_htexLVIByKey[yKey] = lvis;
			}
			return lvis;
		}

		/// <summary>
		/// Files only items whose Tag implements IIDTaintedObject, and records the ID for later tag
		/// changes.
		/// </summary>
		private void AddToIDCache(ListViewItem yItem)
		{
			var tio = yItem.Tag as IIDTaintedObject;
			if (tio != null)
			{
				var lvis = GetLVIsByID(tio.ID, true);
				lvis.Add(yItem);
				_htexStoredIDByLVI[yItem] = tio.ID;
			}
		}

		/// <summary>
		/// Files every non-null item under its Name, whatever that value is.
		/// </summary>
		private void AddToKeyCache(ListViewItem yItem)
		{
			if (yItem != null)
			{
				var lvis = GetLVIsByKey(yItem.Name, true);
				lvis.Add(yItem);
				_htexStoredKeyByLVI[yItem] = yItem.Name;
			}
		}


		/// <summary>
		/// Looks the item up by its current Tag ID, so it must run before the Tag changes;
		/// otherwise use HandleTagChanged.
		/// </summary>
		private void RemoveFromIDCache(ListViewItem yItem)
		{
			var tio = yItem.Tag as IIDTaintedObject;
			if (tio != null)
			{
				var lvis = GetLVIsByID(tio.ID, false);
				for (int i = 0; i < lvis.Count; i++)
				{
					if (lvis[i] == yItem)
					{
						lvis.RemoveAt(i);
						i--;
						break;
					}
				}
				_htexStoredIDByLVI.Remove(yItem);
			}
		}

		private void RemoveFromKeyCache(ListViewItem yItem)
		{
			if (yItem != null)
			{
				var lvis = GetLVIsByKey(yItem.Name, false);
				for (int i = 0; i < lvis.Count; i++)
				{
					if (lvis[i] == yItem)
					{
						lvis.RemoveAt(i);
						i--;
						break;
					}
				}
				_htexStoredKeyByLVI.Remove(yItem);
			}
		}

		/// <summary>
		/// Rebuilds all five tables from _listItems in list order, in O(n).
		/// </summary>
		private void RefreshAllCaches()
		{
			_htexIndexByLVI.Clear();
			_htexLVIByID.Clear();
			_htexLVIByKey.Clear();
			_htexStoredIDByLVI.Clear();
			_htexStoredKeyByLVI.Clear();

			int index = 0;
			foreach (ListViewItem lvi in _listItems)
			{
				_htexIndexByLVI[lvi] = index;
				AddToIDCache(lvi);
				AddToKeyCache(lvi);
				index++;
			}
		}

		/// <summary>
		/// Rebuilds positions only; Sort uses it because sorting changes no ID or Name.
		/// </summary>
		private void RefreshIndexCache()
		{
			_htexIndexByLVI.Clear();
			int index = 0;
			foreach (ListViewItem lvi in _listItems)
			{
				_htexIndexByLVI[lvi] = index;
				index++;
			}
		}

		/// <summary>
		/// System.Timers raises this on a worker thread, which SetListViewItemCount marshals. For a
		/// ListViewBasis view it then re-applies IntervallMS to the timer.
		/// </summary>
		private void _timerSyncCount_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
		{
			SetListViewItemCount();
			if (this.ParentListView is ListViewBasis)
			{
				double newInterval = this.IntervallMS;
				if (_timerSyncCount != null && newInterval != _timerSyncCount.Interval)
				{
					_timerSyncCount.Interval = newInterval;
				}
			}
		}

		/// <summary>
		/// The new instance takes the old one's position and replaces it in every cache.
		/// </summary>
		private void HandleInstanceChangeInCache(int yIndex, ListViewItem yOldItem, ListViewItem yNewItem)
		{
			RemoveFromIDCache(yOldItem);
			RemoveFromKeyCache(yOldItem);
			AddToIDCache(yNewItem);
			AddToKeyCache(yNewItem);
			_htexIndexByLVI.Remove(yOldItem);
			_htexIndexByLVI[yNewItem] = yIndex;
		}

		#endregion

		#region Wrapping

		/// <summary>
		/// Builds a new item-to-position table by scanning the list, independent of the cache
		/// state.
		/// </summary>
		public Hashtable GetItemIndizes()
		{
			var ht = new Hashtable();
			int index = 0;
			foreach (ListViewItem lvi in _listItems)
			{
				ht[lvi] = index;
				index++;
			}
			return ht;
		}

		/// <summary>
		/// Wraps an IComparer and breaks ties by the items' cached positions, keeping equal items
		/// in their existing order. Example: equal compare, x at 4, y at 2 gives a positive result,
		/// so y sorts first. Ties stay 0 when either item has no cached position.
		/// </summary>
		private class WrappingSorter : IComparer<ListViewItem>, IComparer, IDisposable
		{
			#region Fields

			private ListViewBasisVirtualItemCollection _parent;
			private IComparer _comparer;

			#endregion

			#region Construktor/Destruktor

			public WrappingSorter(ListViewBasisVirtualItemCollection yParent, IComparer yComparer)
			{
				_parent = yParent;
				_comparer = yComparer;
			}

			~WrappingSorter()
			{
				Dispose(false);
			}

			protected virtual void Dispose(bool yInDispose)
			{
				_parent = null;
				_comparer = null;
			}

			public void Dispose()
			{
				Dispose(true);
			}

			#endregion

			#region IComparer<ListViewItem> Members

			public int Compare(ListViewItem x, ListViewItem y)
			{
				int result = _comparer.Compare(x, y);
				if (result == 0 && _parent._htexIndexByLVI != null)
				{
					int indexX = _parent._htexIndexByLVI[x, -1];
					int indexY = _parent._htexIndexByLVI[y, -1];
					if (indexX >= 0 && indexY >= 0)
					{
						result = indexX.CompareTo(indexY);
					}
				}
				return result;
			}
			#endregion

			#region IComparer Members

			public int Compare(object x, object y)
			{
				return this.Compare(x as ListViewItem, y as ListViewItem);
			}
			#endregion
		}
		#endregion

		#region Sorting

		/// <summary>
		/// Liefert den zuletzt entgegengenommenen Sorter. Kann auch null sein,
		/// wenn nicht sortiert wurde oder bei einem Aufruf einfach ein Nullsotrer
		/// übergeben wurde.
		/// </summary>
		public System.Collections.IComparer LastUsedSorter
		{
			get
			{
				return _lastUsedSorter;
			}
		}

		/// <summary>
		/// Records the IDs of selected rows, sorts, rebuilds positions, reselects rows whose ID was
		/// selected, and redraws. Selected rows whose Tag lacks an ID lose their selection. A null
		/// comparer is only stored as LastUsedSorter.
		/// </summary>
		public void Sort(IComparer yComparer)
		{
			var selectedUIDs = new Hashtable();
			if (_linkedListView != null)
			{
				foreach (int index in _linkedListView.SelectedIndices)
				{
					var tio = this[index].Tag as IIDTaintedObject;
					if (tio != null)
					{
						selectedUIDs[tio.ID] = null;
					}
				}
			}

			_lastUsedSorter = yComparer;
			if (yComparer != null)
			{
				_listItems.Sort(yComparer);
				RefreshIndexCache();
				if (_linkedListView != null)
				{
					_linkedListView.SelectedIndices.Clear();
					for (int i = 0; i < _listItems.Count; i++)
					{
						var tio = (_listItems[i] as ListViewItem).Tag as IIDTaintedObject;
						// The view's Items.Count follows VirtualListSize, which may lag behind the
						// list; indices beyond it are not selected.
						if (tio != null && selectedUIDs.ContainsKey(tio.ID) && i >= 0 && i < _linkedListView.Items.Count)
						{
							_linkedListView.SelectedIndices.Add(i);
						}
					}
				}
				RedrawAllItems();
			}
		}

		/// <summary>
		/// Zeichnet alle Items neu und gibt auch Windows einen Hinweis darauf, dass
		/// so ziemlich alles am Screen anders ist.
		/// </summary>
		private void RedrawAllItems()
		{
			// Marshals onto the view's thread. The size is synced first so that the RedrawItems
			// range lies within VirtualListSize.
			if (_linkedListView != null && _linkedListView.InvokeRequired)
			{
				if (!_linkedListView.IsDisposed && !_linkedListView.Disposing)
				{
					_linkedListView.Invoke((MethodInvoker)RedrawAllItems);
				}
				return;
			}
			SyncVirtualCount();
			if (_linkedListView != null && this.Count > 0)
			{
				_linkedListView.RedrawItems(0, this.Count - 1, true);
			}
		}



		#endregion

		#region ListView-Delegate-Eventhandling

		/// <summary>
		/// Aufschalten der Delegates auf eine Liste.
		/// </summary>
		/// <param name="yListView"></param>
		private void VerlinkeListView(ListView yListView)
		{
			// Returning early for the same view keeps handlers from being attached twice.
			if (yListView == _linkedListView)
			{
				return;
			}
			if (_linkedListView != null)
			{
				EntlinkeListView();
			}

			_linkedListView = yListView;

			if (_linkedListView != null)
			{
				if (this._linkedListView is ListViewEx)
				{
					// A fresh ListViewEx link forces its first sync after SyncCountMaxCount items.
					_nextSyncCountCount = SyncCountMaxCount;
				}
				_linkedListView.ItemSelectionChanged += new ListViewItemSelectionChangedEventHandler(_linkedListView_ItemSelectionChanged);
				_linkedListView.VirtualItemsSelectionRangeChanged += new ListViewVirtualItemsSelectionRangeChangedEventHandler(_linkedListView_VirtualItemsSelectionRangeChanged);
				_linkedListView.CacheVirtualItems += new CacheVirtualItemsEventHandler(_linkedListView_CacheVirtualItems);
				_linkedListView.RetrieveVirtualItem += new RetrieveVirtualItemEventHandler(_linkedListView_RetrieveVirtualItem);
				_linkedListView.SearchForVirtualItem += new SearchForVirtualItemEventHandler(_linkedListView_SearchForVirtualItem);
			}
		}

		/// <summary>
		/// Entfernung der ListView-Aufschaltung
		/// </summary>
		private void EntlinkeListView()
		{
			if (_linkedListView == null)
			{
				return;
			}

			// The finally block clears the link even if removing a handler throws.
			var lv = _linkedListView;
			try
			{
				lv.ItemSelectionChanged -= new ListViewItemSelectionChangedEventHandler(_linkedListView_ItemSelectionChanged);
				lv.VirtualItemsSelectionRangeChanged -= new ListViewVirtualItemsSelectionRangeChangedEventHandler(_linkedListView_VirtualItemsSelectionRangeChanged);
				lv.CacheVirtualItems -= new CacheVirtualItemsEventHandler(_linkedListView_CacheVirtualItems);
				lv.RetrieveVirtualItem -= new RetrieveVirtualItemEventHandler(_linkedListView_RetrieveVirtualItem);
				lv.SearchForVirtualItem -= new SearchForVirtualItemEventHandler(_linkedListView_SearchForVirtualItem);
			}
			finally
			{
				_linkedListView = null;
			}
		}

		/// <summary>
		/// The start index is clamped into the list, and the search runs only for the Up or Down
		/// hints. It scans forward from start to the end of the list and sets e.Index to the first
		/// match; with no match, e.Index is left unchanged.
		/// </summary>
		private void _linkedListView_SearchForVirtualItem(object sender, SearchForVirtualItemEventArgs e)
		{
			int start = e.StartIndex;
			if (start < 0) start = 0;
			if (start >= _listItems.Count) start = _listItems.Count - 1;
			int direction = 0;
			switch (e.Direction)
			{
				case SearchDirectionHint.Up:
					direction = -1;
					break;
				case SearchDirectionHint.Down:
					direction = 1;
					break;
			}
			if (direction != 0)
			{
				if (e.IsTextSearch)
				{
					bool found = false;
					for (int i = start; (i >= 0 && i < _listItems.Count) && !found; i++)
					{
						var lvi = _listItems[i] as ListViewItem;
						if (lvi != null)
						{
							for (int j = 0; j < lvi.SubItems.Count; j++)
							{
								// Prefix search matches the start of a sub-item's text; otherwise
								// an exact match is required. SubItems[0] is the item's own text.
								if (e.IsPrefixSearch && lvi.SubItems[j].Text.StartsWith(e.Text))
								{
									e.Index = i;
									found = true;
									break;
								}
								else if (!e.IsPrefixSearch && lvi.SubItems[j].Text == e.Text)
								{
									e.Index = i;
									found = true;
									break;
								}
								else if (j <= 0 && !e.IncludeSubItemsInSearch)
								{
									break;
								}
							}
						}
					}
				}
			}
		}


		private void _linkedListView_RetrieveVirtualItem(object sender, RetrieveVirtualItemEventArgs e)
		{
			// An index beyond the list, possible while VirtualListSize is out of step with the
			// list, gets a blank item with one sub-item per column, so the view can still paint
			// the row.
			if (e.ItemIndex >= 0 && e.ItemIndex < _listItems.Count)
			{
				e.Item = _listItems[e.ItemIndex] as ListViewItem;
			}
			else
			{
				// Cross-thread checks are turned off while the view's Columns are read, and the
				// previous setting is restored in the finally block.
				var valueCcFic = Control.CheckForIllegalCrossThreadCalls;
				Control.CheckForIllegalCrossThreadCalls = false;
				try
				{
					e.Item = new ListViewItem();
					while (e.Item.SubItems.Count < this._linkedListView.Columns.Count)
					{
						e.Item.SubItems.Add("");
					}
				}
				finally
				{
					Control.CheckForIllegalCrossThreadCalls = valueCcFic;
				}
			}
		}

		private void _linkedListView_CacheVirtualItems(object sender, CacheVirtualItemsEventArgs e)
		{
			return;
		}

		private void _linkedListView_VirtualItemsSelectionRangeChanged(object sender, ListViewVirtualItemsSelectionRangeChangedEventArgs e)
		{
			try
			{
				// Copies the range's selection state onto the items, stopping at the first null
				// item or at the first item whose Selected setter throws.
				bool selectedFlag = e.IsSelected;
				bool didChange = false;
				for (int i = e.StartIndex; i <= e.EndIndex; i++)
				{
					if (i >= 0 && i < _listItems.Count)
					{
						var lvi = _listItems[i] as ListViewItem;
						try
						{
							if (lvi != null)
							{
								if (lvi.Selected != selectedFlag)
								{
									lvi.Selected = selectedFlag;
									didChange = true;
								}
							}
							else
							{
								break;
							}
						}
						catch    //COMException oder so
						{
							break;
						}
					}
				}

				//OnSelectedIndexChanged hacken
				if (didChange)
				{
					// If any item changed, raises the view's protected OnSelectedIndexChanged
					// through reflection with the range event args. Failures are logged and not
					// rethrown.
					try
					{
						_linkedListView.GetType().InvokeMember("OnSelectedIndexChanged", BindingFlags.Instance | BindingFlags.InvokeMethod | BindingFlags.NonPublic, null, _linkedListView, new Object[] { e });
					}
					catch (Exception localException8)
					{
						DebugLog.WriteLine("Fehler bei Reflection-Aufruf von OnSelectedIndexChanged:\r\n{0}", new ExceptionInfo(localException8));
					}
				}
			}
			catch (Exception localException119)
			{
				DebugLog.WriteLine("ListViewVirtualItemCollection, Fehler:\r\n{0}", new ExceptionInfo(localException119));
			}
			return;
		}

		private void _linkedListView_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
		{
			return;
		}
		#endregion

		#region IEnumerable Members

		public IEnumerator GetEnumerator()
		{
			return _listItems.GetEnumerator();
		}

		#endregion

		#region ICollection Members

		void ICollection.CopyTo(Array array, int index)
		{
			_listItems.CopyTo(array, index);
		}

		bool ICollection.IsSynchronized
		{
			get { return false; }
		}

		private object _syncRoot = new Object();
		/// <summary>
		/// A private lock object, not tied to the list or the caches.
		/// </summary>
		public object SyncRoot
		{
			get { return _syncRoot; }
		}

		#endregion

		#region IList Members

		/// <summary>
		/// A value that is not a ListViewItem becomes null, so nothing is added and -1 is returned.
		/// </summary>
		int IList.Add(object value)
		{
			return this.Add(value as ListViewItem);
		}

		bool IList.Contains(object value)
		{
			int index = this.IndexOf(value as ListViewItem);
			return (index >= 0);
		}

		int IList.IndexOf(object value)
		{
			return this.IndexOf(value as ListViewItem);
		}

		void IList.Insert(int index, object value)
		{
			this.Insert(index, value as ListViewItem);
		}

		public bool IsFixedSize
		{
			get { return false; }
		}

		public bool IsReadOnly
		{
			get { return false; }
		}

		/// <summary>
		/// An item that is not found gives index -1, which RemoveAt ignores.
		/// </summary>
		void IList.Remove(object value)
		{
			var lvi = value as ListViewItem;
			int index = IndexOf(lvi);
			this.RemoveAt(index);
		}

		object IList.this[int index]
		{
			get
			{
				return this[index];
			}
			set
			{
				this[index] = value as ListViewItem;
			}
		}

		#endregion

		#region Collections

		public class ListViewWrappedSelectedItemsCollection
		{
			public ListViewWrappedSelectedItemsCollection()
			{
			}
		}
		#endregion

		#region Count

		/// <summary>
		/// The list's count, which may run ahead of the view's VirtualListSize until the next sync.
		/// </summary>
		public int Count
		{
			get
			{
				return _listItems.Count;
			}
		}
		#endregion
	}

	#endregion
}
