/*
 * Keeps an ordered CollectionBase list whose IIDTaintedObject items are also held in two
 * hashtables, one mapping each ID to its object and one to its current position, so lookups by ID
 * need no scan. The CollectionBase insert, remove, set and clear hooks route into
 * HandleAddOrInsert and HandleRemove, which update both caches step by step, replace an item whose
 * ID is already present, notify an optional parent and raise ListChanged. Sorting, reversing,
 * clone import and edit cancel write InnerList directly, bypass those hooks and rebuild the caches
 * afterwards. MonitorChanges decides whether added and removed IDs are recorded, data holders are
 * subscribed for change events only once a ListChanged or ItemDataHolderDataWasChanged handler has
 * been attached, and BeginEdit, EndEdit and CancelEdit snapshot and restore the contents.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Collections.Generic;
using System.Runtime.Serialization;

using CALNETEC.Common.SQL.Universal;

namespace CALNETEC.Common
{
    [Serializable()]
    public abstract class IDTaintedCollectionBase :
        CollectionBase, IChangeMonitorable, ICloneImportable,
        ICloneable, IEditableObject, IDeserializationCallback
    {
        /// <summary>
        /// Snapshot of InnerList taken by BeginEdit; it is non-null exactly while in edit mode, and
        /// CancelEdit restores the list from it.
        /// </summary>
        private ArrayList _alObjectsBeforeEditMode;
        /// <summary>
        /// Copies of the removed and new ID lists taken at BeginEdit and put back by CancelEdit.
        /// </summary>
        private List<Guid> _alRemovedIDsBeforeEditMode;
        private List<Guid> _alNewIDsBeforeEditMode;

        /// <summary>
        /// Set by the first subscription to ListChanged or ItemDataHolderDataWasChanged and not
        /// cleared when handlers unsubscribe; while false, no data holder is subscribed for
        /// DataWasChanged.
        /// </summary>
        [NonSerialized]
        private bool _needLinkedDataHolders;

        /// <summary>
        /// Remembers which data holders this collection subscribed to, so each is subscribed once
        /// and can be unsubscribed on removal.
        /// </summary>
        [NonSerialized]
        private Hashtable _htLinkedDataHoldersIfNeeded; //key: UniversalDataHolderBase, value: null

        [NonSerialized]
        private UniversalDataHolderDataChangedDelegate _itemDataHolderDataWasChanged;
        [NonSerialized]
        private EventHandler _listChanged;

        //used when is c-ref
        private IIDTaintedCollectionParent _parentSimple;

        //used when is c-ref
        private IIDTaintedCollectionParentEx _parentEx;

        /// <summary>
        /// Only IIDTaintedObject items enter these caches; other items stay in the list but cannot
        /// be reached by ID.
        /// </summary>
        private Hashtable _htObjects = new Hashtable();   //key: ID, value: object
        private Hashtable _htIndizes = new Hashtable();   //key: ID, value: index

        public IDTaintedCollectionBase()
        {
        }

        public IDTaintedCollectionBase(IIDTaintedCollectionParent yParent)
            : this()
        {
            _parentSimple = yParent;
            // _parentEx is set only when the parent also implements IIDTaintedCollectionParentEx;
            // it receives the per-item add, remove and clear callbacks, while _parentSimple
            // receives the list and data change notifications.
            _parentEx = yParent as IIDTaintedCollectionParentEx;
        }

        /// <summary>
        /// When true, HandleAddOrInsert and HandleRemove record IDs in _alNewIDs and _alRemovedIDs.
        /// </summary>
        protected abstract bool MonitorChanges { get; }

        /// <summary>
        /// Returns each distinct ID once, in order of first appearance: items with IDs x, y, x give
        /// [x, y].
        /// </summary>
        public static Guid[] ExtractIDs(IEnumerable<IIDTaintedObject> yListe)
        {
            List<Guid> t_ids = new List<Guid>();
            Hashtable t_seen = new Hashtable();
            foreach (IIDTaintedObject obj in yListe)
            {
                Guid t_id = obj.ID;
                if (!t_seen.ContainsKey(t_id))
                {
                    t_seen[t_id] = null;
                    t_ids.Add(t_id);
                }
            }
            return t_ids.ToArray();
        }

        #region ItemDataHolderDataWasChanged
        public event UniversalDataHolderDataChangedDelegate ItemDataHolderDataWasChanged
        {
            add
            {
                _itemDataHolderDataWasChanged += value;
                // Only the first subscription to this event or to ListChanged links the items
                // already in the list; later subscriptions just add the handler.
                if (!_needLinkedDataHolders)
                {
                    _needLinkedDataHolders = true;
                    EnsureLinkedDataHolders(); // ggf. in bestehender Liste vorhandene Objekte jetzt noch verlinken
                }
            }
            remove
            {
                _itemDataHolderDataWasChanged -= value;
            }
        }
        #endregion


        #region ListChanged
        /// <summary>
        /// handle event, if one of objects within this collection
        /// is added, removed or replaced
        /// </summary>
        public event EventHandler ListChanged
        {
            add
            {
                _listChanged += value;
                if (!_needLinkedDataHolders)
                {
                    _needLinkedDataHolders = true;
                    EnsureLinkedDataHolders(); // ggf. in bestehender Liste vorhandene Objekte jetzt noch verlinken
                }
            }
            remove
            {
                _listChanged -= value;
            }
        }
        #endregion

        #region raise event helper
        /// <summary>
        /// Called by each Sort overload after the index cache is rebuilt; the base does nothing and
        /// Reverse does not call it.
        /// </summary>
        protected virtual void OnAfterSort() {}

        /// <summary>
        /// this method is called when the data of an object within this collection was changed
        /// </summary>
        protected virtual void OnItemDataHolderDataWasChanged(DataChangedEventArgs e)
        {
            // The parent is told before this collection's own subscribers.
            if (_parentSimple != null)
                _parentSimple.OnItemDataHolderDataWasChanged(e);
            if (_itemDataHolderDataWasChanged != null)
                _itemDataHolderDataWasChanged(this, e);
        }

        /// <summary>
        /// this method is called when an object within this collection is added or removed
        /// </summary>
        protected virtual void OnListChanged()
        {
            if (_parentSimple != null)
                _parentSimple.OnListChanged();
            if (_listChanged != null)
                _listChanged(this, new EventArgs());
        }
        #endregion

        /// <summary>
        /// Reads the object cache, so an unknown ID and the ID of an item that is not an
        /// IIDTaintedObject both give null.
        /// </summary>
        protected virtual object InternLookupByID(Guid yID)
        {
            //use cache object
            object oDummy = _htObjects[yID];
            if (oDummy != null)
                return oDummy;
            else
                return null;
        }

        /// <summary>
        /// Replaces the item cached under yID at its cached position by removing and then
        /// inserting, so the remove and insert hooks both update the caches; an unknown ID appends
        /// the value instead, and a null value is ignored.
        /// </summary>
        protected virtual void InternSetByID(Guid yID, object yValue)
        {
            if (yValue == null)
                return;

            object oValue = _htObjects[yID];
            if (oValue != null)
            {
                int ix = (int)_htIndizes[yID];

                if (ix >= 0)
                {
                    List.RemoveAt(ix);
                    List.Insert(ix, yValue);
                }
            }
            else
                List.Add(yValue);
        }

        public virtual bool ContainsID(Guid yID)
        {
            return _htObjects.ContainsKey(yID);
        }

        public virtual object SyncRoot 
        {
            get { return List.SyncRoot; }
        }

        /// <summary>
        /// Marked obsolete as an error, so any call fails to compile; the body is a linear IndexOf
        /// with the comparer, not a binary search.
        /// </summary>
        [Obsolete("Bitte entsprechende IndexOf-Überladung verwenden!", true)]
        public int BinarySearch(object yObject, IComparer yComparer)
        {
            return IndexOf(yObject, yComparer);
        }

        public bool Contains(object yObject)
        {
            return List.Contains(yObject);
        }

        /// <summary>
        /// Copies yAnzahl items starting at yStartIndex; a count of zero or less copies nothing.
        /// The whole list from index 0 goes straight to List.CopyTo, and any other range is copied
        /// out of a temporary array of all items.
        /// </summary>
        public void CopyTo(int yStartIndex, Array yZielArray, int yZielStartIndex, int yAnzahl)
        {
            if (yAnzahl > 0)
            {
                if (yAnzahl == List.Count && yStartIndex == 0)
                    List.CopyTo(yZielArray, yZielStartIndex);
                else
                {
                    object[] t_contents = new object[List.Count];
                    List.CopyTo(t_contents, 0);
                    Array.Copy(t_contents, yStartIndex, yZielArray, yZielStartIndex, yAnzahl);
                }
            }
        }

        public void CopyTo(Array yZielArray, int yZielStartIndex)
        {
            List.CopyTo(yZielArray, yZielStartIndex);
        }

        public void CopyTo(Array yZielArray)
        {
            List.CopyTo(yZielArray, 0);
        }

        /// <summary>
        /// Linear scan that returns the first position the comparer reports as equal to yObject; a
        /// null yObject gives -1 without calling the comparer.
        /// </summary>
        public int IndexOf(object yObject, IComparer yComparer)
        {
            int t_index = -1;
            if (yObject != null)
            {
                for (int i = 0; i < List.Count; i++)
                {
                    if (yComparer.Compare(yObject, List[i]) == 0)
                    {
                        t_index = i;
                        break;
                    }
                }
            }
            return t_index;
        }

        public int IndexOf(object yObject)
        {
            return List.IndexOf(yObject);
        }
        
        /// <summary>
        /// Answers from the index cache rather than by scanning, so it is only as accurate as that
        /// cache; an ID absent from it gives -1.
        /// </summary>
        public int IndexOfID(Guid yID)
        {
            object oID = _htIndizes[yID];
            if (oID is int)
                return (int)oID;

            //if object is avaiable, data out of date
            //if object is not avaiable, ID is wrong
            return -1;
        }

        /// <summary>
        /// Built from the object cache keys, so the order follows the hashtable, not the list.
        /// </summary>
        public Guid[] IDs
        {
            get
            {
                ArrayList t_temp = new ArrayList(_htObjects.Keys);
                return t_temp.ToArray(typeof(Guid)) as Guid[];
            }
        }

        #region Sort
        /// <summary>
        /// Sorts a copy and refills InnerList, so no insert or remove hooks fire and ListChanged is
        /// not raised. The items stay the same objects, so only the index cache is rebuilt. The
        /// default comparer needs items that are comparable.
        /// </summary>
        public void Sort()
        {
            ArrayList t_list = new ArrayList(this.InnerList);
            t_list.Sort();
            this.InnerList.Clear();
            foreach (object obj in t_list)
            {
                this.InnerList.Add(obj);
            }

            RefreshIndexCache();    // indizes müssen nach dem sortieren neu ermittelt werden         
            OnAfterSort();
        }

        /// <summary>
        /// Only the yCount items from yIndex are reordered and the rest keep their places, but the
        /// whole index cache is rebuilt.
        /// </summary>
        public void Sort(int yIndex, int yCount, IComparer yComparer)
        {
            ArrayList t_list = new ArrayList(this.InnerList);
            t_list.Sort(yIndex, yCount, yComparer);
            this.InnerList.Clear();
            foreach (object obj in t_list)
            {
                this.InnerList.Add(obj);
            }

            RefreshIndexCache();    // indizes müssen nach dem sortieren neu ermittelt werden
            OnAfterSort();
        }

        public void Sort(IComparer yComparer)
        {
            Sort(0, Count, yComparer);
        }
        #endregion

        /// <summary>
        /// The array has Count elements in list order, and each item must be assignable to yType or
        /// SetValue throws.
        /// </summary>
        public System.Array ToArray(Type yType)
        {
            Array t_arr = Array.CreateInstance(yType, Count);
            for (int i = 0; i < Count; i++)
            {
                t_arr.SetValue(List[i], i);
            }
            return t_arr;
        }

        public object[] ToObjectArray()
        {
            return ToArray(typeof(object)) as object[];
        }

        #region Remove
        /// <summary>
        /// An IIDTaintedObject is removed by its ID, so whichever item holds that ID is removed,
        /// even a different object with the same ID. Other values are matched by reference or
        /// Equals, and only the first match is removed.
        /// </summary>
        public bool Remove(object yObject)
        {
            IIDTaintedObject t_tmp = yObject as IIDTaintedObject;
            if (t_tmp != null)
                return RemoveByID(t_tmp.ID);

            // RemoveByID macht auch einiges an Book-Keeping, deshalb nur fallbacken, wenn´s keine ID gibt
            for (int i = 0; i < List.Count; i++)
            {
                object acItem = List[i];
                if (acItem == yObject || acItem.Equals(yObject))
                {
                    List.RemoveAt(i);
                    return true;
                }
            }
            return false;       // not in list
        }

        /// <summary>
        /// List.RemoveAt runs OnRemoveComplete, which updates the caches and change lists.
        /// </summary>
        public virtual bool RemoveByID(Guid yID)
        {
            int t_ix = IndexOfID(yID);
            if (t_ix >= 0)
            {
                List.RemoveAt(t_ix);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Removes the item at yStartIndex yCount times; each removal moves the next item into that
        /// slot and fires the hooks and ListChanged once per item.
        /// </summary>
        public void RemoveRange(int yStartIndex, int yCount)
        {
            for (int i = 0; i < yCount; i++)
                this.RemoveAt(yStartIndex);
        }
        #endregion

        /// <summary>
        /// Reverses InnerList and then rebuilds the index cache, because no hooks fire.
        /// </summary>
        public void Reverse(int yStartIndex, int yCount)
        {
            this.InnerList.Reverse(yStartIndex, yCount);
            RefreshIndexCache();
        }

        public void Reverse()
        {
            Reverse(0, List.Count);
        }

        #region ChangesTracking
        /// <summary>
        /// Used only when MonitorChanges is true; adding an ID takes it out of the removed list,
        /// and removing it takes it out of the new list.
        /// </summary>
        private List<Guid> _alRemovedIDs = new List<Guid>();
        private List<Guid> _alNewIDs = new List<Guid>();

        /// <summary>
        /// True if any ID was added or removed since the last reset; otherwise true only if some
        /// item reports Changed itself. Items that do not implement IChangeMonitorable count as
        /// unchanged.
        /// </summary>
        public virtual bool Changed
        {
            get
            {
                if (_alRemovedIDs.Count == 0 && _alNewIDs.Count == 0)
                {
                    bool t_atLeastOneChangedObject = false;
                    foreach (object o in List)
                    {
                        IChangeMonitorable monitorable = o as IChangeMonitorable;
                        if (monitorable != null)
                        {
                            if (monitorable.Changed)
                            {
                                t_atLeastOneChangedObject = true;
                                break;
                            }
                        }
                    }
                    return t_atLeastOneChangedObject;
                }
                return true;
            }
        }

        public virtual void ResetChangedStatus()
        {
            // reset changed status of all added or removed objects
            _alNewIDs.Clear();
            _alRemovedIDs.Clear();

            // reset changed status of all existing objects in this container
            foreach (object o in List)
            {
                IChangeMonitorable monitorable = o as IChangeMonitorable;
                if (monitorable != null)
                {
                    monitorable.ResetChangedStatus();
                }
            }
        }

        protected Guid[] GetIDsOfObjectsRemoved()
        {
            return _alRemovedIDs.ToArray();
        }
        protected void RemoveIDFromRemovedList(Guid yRemovedID)
        {
            int t_ix = _alRemovedIDs.IndexOf(yRemovedID);
            if (t_ix >= 0)
                _alRemovedIDs.RemoveAt(t_ix);
        }
        /// <summary>
        /// An ID already present is ignored, so each removed ID appears once.
        /// </summary>
        protected void AddIDToRemovedList(Guid yRemovedID)
        {
            if (_alRemovedIDs.IndexOf(yRemovedID) < 0)
                _alRemovedIDs.Add(yRemovedID);
        }

        protected object[] GetObjectsChanged()
        {
            return GetObjectsChanged(typeof(object));
        }

        /// <summary>
        /// Returns, in list order, the items added since the last reset (matched by ID) and the
        /// items that report Changed, as an array of element type yType.
        /// </summary>
        protected object[] GetObjectsChanged(Type yType)
        {
            ArrayList t_list = new ArrayList();
            foreach (object o in List)
            {
                IIDTaintedObject obj = o as IIDTaintedObject;
                IChangeMonitorable monitorable = o as IChangeMonitorable;

                if ((obj != null && _alNewIDs.Contains(obj.ID)) ||
                    (monitorable != null && monitorable.Changed))
                {
                    t_list.Add(o);
                }
            }
            return t_list.ToArray(yType) as object[];
        }
        #endregion


        #region VERLINKUNG

        #region HandleXXXX
        /// <summary>
        /// Null gives -1 because CollectionBase rejects null values. A non-null item passes through
        /// the insert hooks, which remove an existing item with the same ID and leave the new one
        /// last.
        /// </summary>
        protected int InternAdd(IIDTaintedObject yObject)
        {
            if (yObject != null)
                return this.List.Add(yObject);
            return -1;
        }

        /// <summary>
        /// Every item is added even if its ID is already present, so a later duplicate replaces the
        /// earlier item.
        /// </summary>
        protected void InternAddRange(params IIDTaintedObject[] yObjects)
        {
            if (yObjects != null)
                foreach (IIDTaintedObject obj in yObjects)
                    InternAdd(obj);
        }

        /// <summary>
        /// Unlike the params overload, an item whose ID is already present is skipped, so the
        /// existing item stays. Values that are not IIDTaintedObject are ignored.
        /// </summary>
        protected void InternAddRange(IEnumerable yCollection)
        {
            if (yCollection != null)
            {
                foreach (object obj in yCollection)
                {
                    IIDTaintedObject taintedObject = obj as IIDTaintedObject;
                    if (taintedObject != null)
                    {
                        if (!this.ContainsID(taintedObject.ID))
                            InternAdd(taintedObject);
                    }
                }
            }
        }

        /// <summary>
        /// The result has no parent. Items that are not IIDTaintedObject become null and Add skips
        /// them, so the result can hold fewer than yAnzahl items; indices outside the list throw
        /// from the indexer.
        /// </summary>
        protected IDTaintedArrayList InternGetRange(int yStartIndex, int yAnzahl)
        {
            IDTaintedArrayList t_list = new IDTaintedArrayList();
            for (int i = yStartIndex, l = yStartIndex + yAnzahl; i < l; i++)
            {
                t_list.Add(this.List[i] as IIDTaintedObject);
            }
            return t_list;
        }

        protected void InternInsert(int yIndex, IIDTaintedObject yObject)
        {
            this.List.Insert(yIndex, yObject);
        }

        /// <summary>
        /// Item i goes to yStartIndex + i and is appended once that position reaches the end, so
        /// inserting a, b at 5 into a two-item list appends both.
        /// </summary>
        protected void InternInsertRange(int yStartIndex, params IIDTaintedObject[] yObjects)
        {
            for (int i = 0; i < yObjects.Length; i++)
            {
                int nextIndex = yStartIndex + i;
                if (nextIndex >= List.Count)
                    this.InternAdd(yObjects[i]);
                else
                    this.InternInsert(nextIndex, yObjects[i]);
            }
        }

        /// <summary>
        /// Removes up to yObjects.Length items from the target index, then inserts each new item
        /// after the previous one. As a result they keep their order: setting a,b at 0 gives
        /// a,b,...
        /// </summary>
        protected void InternSetRange(int yZielStartIndex, params IIDTaintedObject[] yObjects)
        {
            // anzahl is capped at the number of items from the target index to the end: with [x,
            // y, z], setting a, b at 2 removes only z and then appends a and b, giving [x, y, a,
            // b].
            int anzahl = yObjects.Length;
            int freespace = this.List.Count - yZielStartIndex;
            if (anzahl > freespace)
                anzahl = freespace;
            for (int i = 0; i < anzahl; i++)
            {
                this.List.RemoveAt(yZielStartIndex);
            }
            int t_pos = yZielStartIndex;
            foreach (IIDTaintedObject obj in yObjects)
            {
                if (t_pos >= this.List.Count)
                    this.List.Add(obj);
                else
                    this.List.Insert(t_pos, obj);
                t_pos++;
            }
        }
        #endregion

        #region CollectionBase
        /// <summary>
        /// CollectionBase calls this before it empties InnerList, so HandleClear can still walk the
        /// items, and ListChanged is raised before the list is actually empty.
        /// </summary>
        protected override void OnClear()
        {
            this.HandleClear();
            base.OnClear();
            OnListChanged();
        }

        /// <summary>
        /// The item already sits at index, so HandleAddOrInsert is told yAlreadyAdded and moves the
        /// cached indices of later items up by one.
        /// </summary>
        protected override void OnInsertComplete(int index, object value)
        {
            base.OnInsertComplete(index, value);
            this.HandleAddOrInsert(index, value, true, true);
            OnListChanged();
        }

        /// <summary>
        /// The item is already gone, so HandleRemove is told yAlreadyRemoved and moves the cached
        /// indices of later items down by one.
        /// </summary>
        protected override void OnRemoveComplete(int index, object value)
        {
            base.OnRemoveComplete(index, value);
            this.HandleRemove(value, true, false, true);
            OnListChanged();
        }

        /// <summary>
        /// Entries with an index equal to or above yGrenze are collected first and changed in a
        /// second pass, because a Hashtable cannot be modified while it is being enumerated. The
        /// removed item's own ID has already left the cache when this runs.
        /// </summary>
        private void PeformDecrementIndexCacheAbove(int yGrenze)
        {
            ArrayList t_keys = new ArrayList();

            foreach (DictionaryEntry e in this._htIndizes)
            {
                if (e.Value is int && (int)e.Value >= yGrenze)
                {
                    t_keys.Add(e);
                }
            }

            foreach (DictionaryEntry e in t_keys)
            {
                this._htIndizes[e.Key] = (int)e.Value - (int)1;
            }

        }

        /// <summary>
        /// Uses the same two passes; yExceptID keeps the item just stored at yGrenze from being
        /// moved. Inserting C at 0 into [A, B] moves A from 0 to 1 and B from 1 to 2.
        /// </summary>
        private void PeformIncrementIndexCacheEqualOrAbove(int yGrenze, Guid yExceptID)
        {
            ArrayList t_keys = new ArrayList();

            foreach (DictionaryEntry e in this._htIndizes)
            {
                if (e.Value is int && e.Key is Guid && (Guid)e.Key != yExceptID &&
                    (int)e.Value >= yGrenze)
                {
                    t_keys.Add(e);
                }
            }

            foreach (DictionaryEntry e in t_keys)
            {
                this._htIndizes[e.Key] = (int)e.Value + (int)1;
            }
        }

        /// <summary>
        /// A replacement leaves every other position unchanged, so neither handler moves indices;
        /// the old value leaves the caches and the new one takes index.
        /// </summary>
        protected override void OnSetComplete(int index, object oldValue, object newValue)
        {
            base.OnSetComplete(index, oldValue, newValue);
            this.HandleRemove(oldValue, false, false, false);
            this.HandleAddOrInsert(index, newValue, false, true);
            OnListChanged();
        }

        /// <summary>
        /// If two items share an ID, the later position wins.
        /// </summary>
        protected void RefreshIndexCache()
        {
            _htIndizes.Clear();
            for (int i = 0; i < List.Count; i++)
            {
                object obj = List[i];
                if (obj is IIDTaintedObject)
                {
                    IIDTaintedObject tainted = obj as IIDTaintedObject;
                    _htIndizes[tainted.ID] = i;
                }
            }
        }

        /// <summary>
        /// Reads InnerList and gives the same object cache as RefreshCaches.
        /// </summary>
        protected void RefreshIDCache()
        {
            _htObjects.Clear();
            foreach (object obj in InnerList)
            {
                if (obj is IIDTaintedObject)
                {
                    IIDTaintedObject tainted = obj as IIDTaintedObject;
                    _htObjects[tainted.ID] = obj;
                }
            }
        }

        /// <summary>
        /// Rebuilds both caches in one pass over InnerList; a later item with a repeated ID
        /// overwrites the earlier entry.
        /// </summary>
        public void RefreshCaches()
        {
            _htIndizes.Clear();
            _htObjects.Clear();
            for (int i = 0; i < InnerList.Count; i++)
            {
                object obj = InnerList[i];
                if (obj is IIDTaintedObject)
                {
                    IIDTaintedObject tainted = obj as IIDTaintedObject;
                    _htIndizes[tainted.ID] = i;
                    _htObjects[tainted.ID] = obj;
                }
            }
        }
        #endregion
        #endregion


        #region CollectionBase Verlinkungsmethoden

        /// <summary>
        /// Runs while the items are still in the list. Each item goes through HandleRemove with
        /// yIsClear set, which skips the per-item cache work, unlinks data holders, notifies
        /// _parentEx and, when MonitorChanges is true, records removed IDs. The caches are then
        /// emptied at once. Remaining links are released from a copy of the keys because
        /// EntlinkeDataHolder removes entries from that table.
        /// </summary>
        protected internal virtual void HandleClear()
        {
            foreach (object obj in List)
                this.HandleRemove(obj, false, true, false);
            _htObjects.Clear();
            _htIndizes.Clear();

            lock (this.SyncRoot)
            {
                if (this._htLinkedDataHoldersIfNeeded != null)
                    foreach (object o in new ArrayList(_htLinkedDataHoldersIfNeeded.Keys))
                        EntlinkeDataHolder(o);
            }

            // für evtl. Vater-Zeiger
            if (_parentEx != null)
                _parentEx.OnListCleared();
        }

        /// <summary>
        /// yHandleIndex asks for later indices to be moved down, yIsClear skips all cache work, and
        /// yAlreadyRemoved says whether Count already excludes the item.
        /// </summary>
        protected internal virtual void HandleRemove(object yValue, bool yHandleIndex, bool yIsClear, bool yAlreadyRemoved)
        {
            if (!yIsClear && yValue is IIDTaintedObject)
            {
                IIDTaintedObject aobj = (IIDTaintedObject)yValue;

                // store this maby performance intense get region
                int count_fake = IndexOfID(aobj.ID);

                _htObjects.Remove(aobj.ID);
                _htIndizes.Remove(aobj.ID);

                // summary:
                // this method allows to update this collections
                // after every statement
                // call is: 
                //      HandleRemove(value, true, clear, true);
                //
                // with this update, every call within oneself - collection is 
                // also allowed and proper statements are executed
                //
                // this does the trick, by calling properly after each statement
                // including HandleRemove and HandleAddOrInsert without reindexing

                int count_old = Count;
                // count_old is the count including the item, and nothing moves when the item was
                // last. Removing A from [A, B, C] gives count_fake 0 and count_old 3, so B and C
                // go from 1 and 2 to 0 and 1.
                if (yAlreadyRemoved)
                    count_old += 1;

                if (yHandleIndex && count_fake < count_old - 1)
                    PeformDecrementIndexCacheAbove(count_fake);
            }

            // Unlinking also runs during a clear and for items without an ID; it does nothing
            // until linking is enabled.
            this.EntlinkeDataHolder(yValue);

            if (_parentEx != null)
                _parentEx.OnHandleObjectRemove(yValue, yIsClear, yAlreadyRemoved);

            // An ID that was new since the last reset leaves the new list and is still recorded as
            // removed.
            if (MonitorChanges)
            {
                IIDTaintedObject aobj = yValue as IIDTaintedObject;
                if (aobj != null)
                {
                    if (this._alNewIDs.Contains(aobj.ID))
                        this._alNewIDs.Remove(aobj.ID);
                    if (!this._alRemovedIDs.Contains(aobj.ID))
                        this._alRemovedIDs.Add(aobj.ID);                    
                }
            }
        }

        /// <summary>
        /// A duplicate ID removes the older copy first. That nested removal re-enters the hooks,
        /// and yIndex is moved down one when the old copy was before it. The new item is then
        /// cached and the entries from yIndex up shift by one. A non-IIDTaintedObject value skips
        /// the caches.
        /// </summary>
        protected internal virtual void HandleAddOrInsert(int yIndex, object yValue, bool yHandleIndex, bool yAlreadyAdded)
        {
            IIDTaintedObject aobj = yValue as IIDTaintedObject;
            if (aobj != null)
            {
                //added for handling double adds without possibilitiy of Insert(at, value)
                object t_temp2 = _htObjects[aobj.ID];
                // During an insert the cached index can be out of step, because later items have
                // not been moved yet: inserting A2 at 0 into [A1, B] finds A2, not A1, at cached
                // index 0, so the old object is found by scanning. Both paths remove the old copy
                // through List, which re-enters HandleRemove.
                if (t_temp2 != null)
                {
                    int t_temp = IndexOfID(aobj.ID);
                    if (List[t_temp] == t_temp2)
                    {
                        //remove from old index, new index mapping will be done after that
                        List.RemoveAt(t_temp);

                        //last modified: take care about true index
                        if (yIndex > t_temp)
                            yIndex--;
                        //last modified: take care about true index
                    }
                    else
                    {
                        //original (not ID mapping before but scanning)
                        t_temp = List.IndexOf(t_temp2);
                        // Continuing that example, A1 is found at 1 and removed, which moves B
                        // from 1 to 0; A is then cached at 0 and B is moved back to 1, leaving
                        // [A2, B].
                        if (t_temp >= 0)
                        {
                            //last modified: take care about true index
                            if (yIndex > t_temp)
                                yIndex--;
                            //last modified: take care about true index

                            List.RemoveAt(t_temp);
                        }
                    }
                }

                _htObjects[aobj.ID] = aobj;
                _htIndizes[aobj.ID] = yIndex;

                // summary:
                // this method allows to update this collections
                // after every statement
                // call is: 
                //      HandleAddOrInsert(-i-, value, true, true);
                //
                // with this update, every call within oneself - collection is 
                // also allowed and proper statements are executed
                //
                // this does the trick, by calling properly after each statement
                // including HandleRemove and HandleAddOrInsert without reindexing

                int count_old = Count;
                // count_old is the count including the new item, and other entries move only when
                // it did not land at the end, so appending C to [A, B] moves nothing.
                if (!yAlreadyAdded)
                    count_old += 1;

                if (yHandleIndex && yIndex < count_old - 1)
                    PeformIncrementIndexCacheEqualOrAbove(yIndex, aobj.ID);
            }

            // An item added during an edit session enters edit mode too, so a later EndEdit or
            // CancelEdit reaches it; a data holder that is already editing is left as it is.
            if (InEditMode)
            {
                UniversalDataHolderBase udhb = yValue as UniversalDataHolderBase;
                if (udhb != null)
                {
                    if (!udhb.InEditMode)
                        udhb.BeginEdit();
                }
                else
                {
                    IEditableObject o = yValue as IEditableObject;
                    if (o != null)
                        o.BeginEdit();
                }
            }

            if (_parentEx != null)
                _parentEx.OnHandleAddOrInsert(yIndex, yValue, yAlreadyAdded);

            // An ID that was removed earlier and is added again leaves the removed list and counts
            // as new.
            if (MonitorChanges)
            {
                IIDTaintedObject tainted = yValue as IIDTaintedObject;
                if (tainted != null)
                {
                    if (!this._alNewIDs.Contains(tainted.ID))
                        this._alNewIDs.Add(tainted.ID);
                    if (this._alRemovedIDs.Contains(tainted.ID))
                        this._alRemovedIDs.Remove(tainted.ID);
                }
            }

            // Linking comes last, after the caches, parent and change lists are updated.
            this.VerlinkeDataHolder(yValue);
        }
        #endregion




        #region UniversalDataHolderDataWasChanged - verlinkung

        // muss z.B für VorgangsPositions-Objekte ausgeführt werden
        // da diese nur verlinkt, wenn dieses/die Liste(n) explizit einen Eventhandler registriert
        // dieses werden von uns nicht gefeuert, wenn der einzige Handler auf UniversalDataHolder-Objekten 
        // von diesen selber registriert wird (so wollen wir das aber)

        private void EnsureLinkedDataHolders()
        {
            // Subscribes every data holder already in the list; it runs when linking is first
            // enabled and on deserialization while the flag is set.
            if (!_needLinkedDataHolders)
                return;
            lock (this.SyncRoot)
            {
                if (_htLinkedDataHoldersIfNeeded == null)
                    _htLinkedDataHoldersIfNeeded = new Hashtable();

                foreach (object onext in List)
                    VerlinkeDataHolder(onext);
            }
        }

        /// <summary>
        /// The table keeps an item added twice from being subscribed twice. Locking uses the list's
        /// SyncRoot, and the nested lock taken from EnsureLinkedDataHolders is allowed because
        /// Monitor locks are reentrant.
        /// </summary>
        private void VerlinkeDataHolder(object yDataHolder)
        {
            if (!_needLinkedDataHolders)
                return;
            UniversalDataHolderBase dh = yDataHolder as UniversalDataHolderBase;
            if (dh != null)
            {
                lock (this.SyncRoot)
                {
                    if (_htLinkedDataHoldersIfNeeded == null)
                        _htLinkedDataHoldersIfNeeded = new Hashtable();
                    if (!_htLinkedDataHoldersIfNeeded.ContainsKey(dh))
                    {
                        // speichern, dass es mit diesem Verlinkt wurde
                        _htLinkedDataHoldersIfNeeded[dh] = null;
                        // registrieren für dessen Änderungsevents
                        dh.DataWasChanged += new UniversalDataHolderDataChangedDelegate(dh_DataWasChanged);
                    }
                }
            }
        }

        /// <summary>
        /// Unsubscribes only holders this collection subscribed, so removing an item never detaches
        /// a handler this collection did not attach.
        /// </summary>
        private void EntlinkeDataHolder(object yDataHolder)
        {
            if (!_needLinkedDataHolders)
                return;
            UniversalDataHolderBase dh = yDataHolder as UniversalDataHolderBase;
            if (dh != null)
            {
                lock (this.SyncRoot)
                {
                    if (_htLinkedDataHoldersIfNeeded == null)
                        _htLinkedDataHoldersIfNeeded = new Hashtable();
                    if (_htLinkedDataHoldersIfNeeded.ContainsKey(dh))
                    {
                        // Zuordnung aus entsprechender Liste löschen
                        _htLinkedDataHoldersIfNeeded.Remove(dh);
                        // Deregistrieren (sonst bleiben die Items nach entfernen stehen und nerven!!)
                        dh.DataWasChanged -= new UniversalDataHolderDataChangedDelegate(dh_DataWasChanged);
                    }
                }
            }
        }

        /// <summary>
        /// sender is dropped; subscribers receive the collection as sender along with the item's
        /// event args.
        /// </summary>
        private void dh_DataWasChanged(object sender, DataChangedEventArgs e)
        {
            // dies auch als direkte Kollektions-Änderung auslösen
            OnItemDataHolderDataWasChanged(e);
        }
        #endregion UniversalDataHolderDataWasChanged - verlinkung

        #region clone e.g. for deep copy
        /// <summary>
        /// The copy is made by DeepCloner.CloneWithSerialize, so fields marked NonSerialized, such
        /// as event handlers and the linking state, are not carried over.
        /// </summary>
        public virtual object Clone()
        {
            return DeepCloner.CloneWithSerialize(this);
        }
        /// <summary>
        /// Replaces the items in InnerList with the clone's items, and no insert hooks fire. The
        /// caches are then rebuilt and the change lists copied over.
        /// </summary>
        public virtual void ImportFromClone(object yClone)
        {
            // Anything that is not an IDTaintedCollectionBase is ignored.
            IDTaintedCollectionBase t_clone = yClone as IDTaintedCollectionBase;
            if (t_clone != null)
            {
                _alNewIDs.Clear();
                _alRemovedIDs.Clear();
                _htIndizes.Clear();
                _htObjects.Clear();
                foreach (Guid g in t_clone._alNewIDs)
                    _alNewIDs.Add(g);
                foreach (Guid g in t_clone._alRemovedIDs)
                    _alRemovedIDs.Add(g);
                this.InnerList.Clear();
                // The clone's own item references are taken, and neither edit mode nor data holder
                // linking is applied to them.
                this.InnerList.AddRange(t_clone.InnerList);
                this.RefreshCaches();
            }
        }
        #endregion clone e.g. for deep copy

        #region Edit Begin/Ended/Cancelled events

        [NonSerialized]
        private EventHandler _editBegun;
        [NonSerialized]
        private CancelEventHandler _editEnding;
        [NonSerialized]
        private EventHandler _editEnded;
        [NonSerialized]
        private EventHandler _editCancelled;

        public event EventHandler EditBegun
        {
            add { _editBegun += value; }
            remove { _editBegun -= value; }
        }

        public event CancelEventHandler EditEnding
        {
            add { _editEnding += value; }
            remove { _editEnding -= value; }
        }

        public event EventHandler EditEnded
        {
            add { _editEnded += value; }
            remove { _editEnded -= value; }
        }

        public event EventHandler EditCancelled
        {
            add { _editCancelled += value; }
            remove { _editCancelled -= value; }
        }

        protected virtual void OnEditBegun()
        {
            if (_editBegun != null)
                _editBegun(this, new EventArgs());
        }
        protected virtual void OnEditEnded()
        {
            if (_editEnded != null)
                _editEnded(this, new EventArgs());
        }
        protected virtual void OnEditCancelled()
        {
            if (_editCancelled != null)
                _editCancelled(this, new EventArgs());
        }
        /// <summary>
        /// Subscribers may set Cancel, which makes EndEdit keep the collection in edit mode.
        /// </summary>
        protected virtual void OnEditEnding(CancelEventArgs args)
        {
            if (_editEnding != null)
                _editEnding(this, args);
        }
        #endregion
        
        #region Edit
        /// <summary>
        /// True from BeginEdit until an EndEdit that is not cancelled, or until CancelEdit.
        /// </summary>
        public bool InEditMode
        {
            get
            {
                return this._alObjectsBeforeEditMode != null;
            }
        }
        
        /// <summary>
        /// Does nothing outside edit mode. If an EditEnding handler cancels, the items stay in edit
        /// mode and the snapshots are kept; otherwise each item's EndEdit runs and the snapshots
        /// are dropped.
        /// </summary>
        public virtual void EndEdit()
        {
            lock (SyncRoot)
            {
                if (this._alObjectsBeforeEditMode != null)
                {
                    CancelEventArgs e = new CancelEventArgs(false);
                    OnEditEnding(e);
                    if (!e.Cancel)
                    {
                        foreach (object o in InnerList)
                        {
                            IEditableObject eo = o as IEditableObject;
                            if (eo != null)
                                eo.EndEdit();
                        }
                        this._alObjectsBeforeEditMode = null;
                        this._alNewIDsBeforeEditMode = null;
                        this._alRemovedIDsBeforeEditMode = null;
                        OnEditEnded();
                    }
                }
            }
        }

        /// <summary>
        /// CancelEdit runs on the current items first. InnerList and the change lists are then
        /// restored from the snapshots, and CancelEdit runs again on the restored items, so items
        /// added or removed during the edit are both reached. The caches are rebuilt because
        /// InnerList was written directly, and ListChanged is not raised.
        /// </summary>
        public virtual void CancelEdit()
        {
            lock (SyncRoot)
            {
                if (this._alObjectsBeforeEditMode != null)
                {
                    foreach (object o in InnerList)
                    {
                        IEditableObject eo = o as IEditableObject;
                        if (eo != null)
                            eo.CancelEdit();
                    }
                    InnerList.Clear();
                    InnerList.AddRange(_alObjectsBeforeEditMode);
                    _alNewIDs = new List<Guid>(_alNewIDsBeforeEditMode);
                    _alRemovedIDs = new List<Guid>(_alRemovedIDsBeforeEditMode);
                    this._alObjectsBeforeEditMode = null;
                    this._alNewIDsBeforeEditMode = null;
                    this._alRemovedIDsBeforeEditMode = null;
                    foreach (object o in InnerList)
                    {
                        IEditableObject eo = o as IEditableObject;
                        if (eo != null)
                            eo.CancelEdit();
                    }
                    RefreshIDCache();
                    RefreshIndexCache();
                    OnEditCancelled();
                }
            }
        }

        /// <summary>
        /// A repeated BeginEdit does nothing. The ID snapshots copy the current lists, so
        /// cancelling restores the new and removed lists as they were before the edit.
        /// </summary>
        public virtual void BeginEdit()
        {
            lock (SyncRoot)
            {
                if (this._alObjectsBeforeEditMode == null)
                {
                    this._alObjectsBeforeEditMode = new ArrayList(InnerList);
                    this._alNewIDsBeforeEditMode = new List<Guid>(_alNewIDs);
                    this._alRemovedIDsBeforeEditMode = new List<Guid>(_alRemovedIDs);
                    foreach (object obj in InnerList)
                    {
                        // Unlike HandleAddOrInsert, a data holder gets BeginEdit here even if it
                        // is already editing.
                        UniversalDataHolderBase udhb = obj as UniversalDataHolderBase;
                        if (udhb != null)
                        {
                            udhb.BeginEdit();
                        }
                        else
                        {
                            IEditableObject o = obj as IEditableObject;
                            if (o != null)
                                o.BeginEdit();
                        }
                    }
                    OnEditBegun();
                }
            }
        }

        /// <summary>
        /// Data holders are relinked only if the linking flag is set at this point.
        /// </summary>
        public virtual void OnDeserialization(object sender)
        {
            if (_needLinkedDataHolders)
                EnsureLinkedDataHolders();
        }

        #endregion Edit
    }
}
