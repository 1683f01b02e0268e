/*
 * Presents the selected items of a ListViewBasis as a list of ListViewItem objects, choosing a
 * source on every call. When the parent is a ListViewEx in virtual mode, the selection is held as
 * indices in SelectedIndices, and each index is mapped to an item through VirtualItems. Otherwise
 * calls go straight to BaseSelectedItems. Reads, lookups, copying and enumeration follow that
 * split, while Add and AddRange always locate items through Items and write to SelectedIndices.
 * The only state kept is the parent reference, so every answer reflects the parent's current
 * selection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms
{
    /// <summary>
    /// The attribute keeps this list out of data binding, and the internal constructor means only
    /// code in the same assembly can create one.
    /// </summary>
    [ListBindable(false)]
    public class ListViewBasisSelectedItemsCollection : IList, System.Collections.ICollection
    {
        /// <summary>
        /// Parent list view whose selection is read and changed; it is set once in the constructor
        /// and never replaced.
        /// </summary>
        ListViewBasis _parentListView;

        internal ListViewBasisSelectedItemsCollection(ListViewBasis yParent)
        {
            _parentListView = yParent;
        }

        // Hilfseigenschaft: Ist Parent eine ListViewEx mit VirtualMode = true?
        private ListViewEx ParentAsListViewEx
        {
            get { return _parentListView as ListViewEx; }
        }
        private bool ParentInVirtualMode
        {
            get
            {
                // True only when the parent is a ListViewEx with VirtualMode set; every other
                // parent, including a plain ListViewBasis, takes the BaseSelectedItems path.
                return (_parentListView is ListViewEx) && ParentAsListViewEx.VirtualMode;
            }
        }


        public void Clear()
        {
            if (ParentInVirtualMode)
            {
                _parentListView.SelectedIndices.Clear();
            }
            else
            {
                _parentListView.BaseSelectedItems.Clear();
            }
        }

        // Abgleich zwischen Parent.VirtualListSize and Parent.VirtualItems.Count
        private void SyncCountIfNeeded()
        {
            // Runs before indices are added so that VirtualListSize and VirtualItems.Count agree;
            // the sync call is skipped when they already match.
            if (_parentListView.VirtualListSize != _parentListView.VirtualItems.Count)
            {
                _parentListView.VirtualItems.SyncVirtualCount();
            }
        }


        public bool Contains(ListViewItem yItem)
        {
            if (ParentInVirtualMode)
            {
                // In virtual mode the item is first turned into its position in VirtualItems, and
                // that position is then looked up among the selected indices.
                int i = _parentListView.VirtualItems.IndexOf(yItem);
                return _parentListView.SelectedIndices.Contains(i);
            }
            else
            {
                return _parentListView.BaseSelectedItems.Contains(yItem);
            }
        }

        public bool ContainsKey(String yKey)
        {
            if (ParentInVirtualMode)
            {
                int i = _parentListView.VirtualItems.IndexOfKey(yKey);
                return _parentListView.SelectedIndices.Contains(i);
            }
            else
            {
                return _parentListView.BaseSelectedItems.ContainsKey(yKey);
            }
        }

        public void CopyTo(Array array, int index)
        {
            if (ParentInVirtualMode)
            {
                // i counts the entries written, and items go out in SelectedIndices order: with
                // selected indices {2,5} and index 3, array[3] gets VirtualItems[2] and array[4]
                // gets VirtualItems[5].
                int i = 0;
                foreach (int j in _parentListView.SelectedIndices)
                {
                    array.SetValue(_parentListView.VirtualItems[j], index + i);
                    i++;
                }
            }
            else
            {
                _parentListView.BaseSelectedItems.CopyTo(array, index);
            }
        }

        public int Count
        {
            get
            {
                if (ParentInVirtualMode)
                {
                    return _parentListView.SelectedIndices.Count;
                }
                else
                {
                    return _parentListView.BaseSelectedItems.Count;
                }
            }
        }

        public System.Collections.IEnumerator GetEnumerator()
        {
            if (ParentInVirtualMode)
            {
                // The enumerator maps selected indices to items one at a time instead of building
                // a list first.
                return new MyOwnEnumerator(this);
            }
            else
            {
                return _parentListView.BaseSelectedItems.GetEnumerator();
            }
        }


        public int IndexOf(ListViewItem yItem)
        {
            if (ParentInVirtualMode)
            {
                // The result is a position within the selection, not within the list: with
                // selected indices {2,5}, the item at VirtualItems[5] yields 1.
                int i = _parentListView.VirtualItems.IndexOf(yItem);
                return _parentListView.SelectedIndices.IndexOf(i);
            }
            else
            {
                return _parentListView.BaseSelectedItems.IndexOf(yItem);
            }
        }

        public int IndexOfKey(String yKey)
        {
            if (ParentInVirtualMode)
            {
                int i = _parentListView.VirtualItems.IndexOfKey(yKey);
                return _parentListView.SelectedIndices.IndexOf(i);
            }
            else
            {
                return _parentListView.BaseSelectedItems.IndexOfKey(yKey);
            }
        }

        public bool IsReadOnly
        {
            // IList callers see a read-only list, while the public Add, AddRange, Remove and Clear
            // still change the parent's selection.
            get { return true; }
        }

        public ListViewItem this[int yIndex]
        {
            get
            {
                if (ParentInVirtualMode)
                {
                    // yIndex counts within the selection: with selected indices {2,5}, yIndex 1
                    // gives SelectedIndices[1] = 5 and returns VirtualItems[5].
                    int i = _parentListView.SelectedIndices[yIndex];
                    return _parentListView.VirtualItems[i];
                }
                else
                {
                    return _parentListView.BaseSelectedItems[yIndex];
                }
            }
        }

        public ListViewItem this[string yKey]
        {
            get
            {
                if (ParentInVirtualMode)
                {
                    // The key is looked up in the whole virtual list first; the item is returned
                    // only if its position is also selected, and null comes back otherwise.
                    ListViewItem li = _parentListView.VirtualItems[yKey];
                    if (li != null)
                    {
                        int i = _parentListView.VirtualItems.IndexOf(li);
                        if (_parentListView.SelectedIndices.Contains(i))
                        {
                            return li;
                        }
                    }
                    return null;
                }
                else
                {
                    return _parentListView.BaseSelectedItems[yKey];
                }
            }
        }

        public void Add(ListViewItem yItem)
        {
            // When the parent has no handle this only writes a debug message; the method carries
            // on either way.
            if (!_parentListView.IsHandleCreated && _parentListView.Handle == IntPtr.Zero)
            {
                CALNETEC.Common.DebugLog.WriteLine("Kein Handle!!");
            }

            // The position comes from Items in both modes, and selection is set through
            // SelectedIndices as well as the item's Selected flag; items not found in Items are
            // ignored.
            int i = _parentListView.Items.IndexOf(yItem);

            if (i >= 0)
            {
                SyncCountIfNeeded();
                _parentListView.SelectedIndices.Add(i);
                yItem.Selected = true;

            }
        }

        public void AddRange(ListViewItem[] yItems)
        {
            if (!_parentListView.IsHandleCreated && _parentListView.Handle == IntPtr.Zero)
            {
                CALNETEC.Common.DebugLog.WriteLine("Kein Handle!!");
            }

            // Indices of all found items are gathered first, so the count sync and the batch of
            // additions happen once, between BeginUpdate and EndUpdate.
            List<int> indices = new List<int>();

            foreach (ListViewItem item in yItems)
            {
                int j = _parentListView.Items.IndexOf(item);

                if (j >= 0)
                {
                    indices.Add(j);
                    item.Selected = true;
                }
            }

            if (indices.Count > 0)
            {
                SyncCountIfNeeded();
                _parentListView.BeginUpdate();
                // Indices are added in ascending order: items found at 7 and 2 are added as 2,
                // then 7.
                indices.Sort();
                foreach (int j in indices)
                    _parentListView.SelectedIndices.Add(j);
                _parentListView.EndUpdate();
            }
        }


        public void Remove(ListViewItem yItem)
        {
            if (ParentInVirtualMode)
            {
                // Virtual mode removes the item's index from the selection only if it is currently
                // selected, and ignores items not in Items; other modes just clear the item's own
                // Selected flag.
                int i = _parentListView.Items.IndexOf(yItem);
                if (i >= 0)
                {
                    if (_parentListView.SelectedIndices.Contains(i))
                    {
                        _parentListView.SelectedIndices.Remove(i);
                    }
                }
            }
            else
            {
                yItem.Selected = false;
            }
        }


        #region Interface IList


        int IList.Add(Object value)
        {
            // A value that is not a ListViewItem reaches Add as null; the returned position is
            // Count - 1 after the call.
            this.Add(value as System.Windows.Forms.ListViewItem);
            return this.Count - 1;
        }

        bool System.Collections.IList.Contains(object value)
        {
            return Contains(value as ListViewItem);
        }

        int System.Collections.IList.IndexOf(object value)
        {
            return IndexOf(value as ListViewItem);
        }

        void System.Collections.IList.Insert(int index, object value)
        {
            // The IList members that insert, remove or assign by position always throw
            // InvalidOperationException.
            throw new InvalidOperationException();
        }

        bool System.Collections.IList.IsFixedSize
        {
            get { return true; }
        }


        void System.Collections.IList.Remove(object value)
        {
            throw new InvalidOperationException();
        }

        void System.Collections.IList.RemoveAt(int index)
        {
            throw new InvalidOperationException();
        }

        object System.Collections.IList.this[int index]
        {
            get
            {
                return this[index];
            }
            set
            {
                throw new InvalidOperationException();
            }
        }

        #endregion


        #region Interface ICollection

        bool System.Collections.ICollection.IsSynchronized
        {
            get { return false; }
        }

        object System.Collections.ICollection.SyncRoot
        {
            get { return this; }
        }

        #endregion



        #region MyOwnEnumerator
        /// <summary>
        /// Wraps an enumerator over SelectedIndices; Current turns the current index into its
        /// VirtualItems entry only when it is read, so MoveNext and Reset just move through the
        /// indices.
        /// </summary>
        private class MyOwnEnumerator : IEnumerator
        {
            #region Felder
            private ListViewBasisSelectedItemsCollection _parent;
            private IEnumerator _indexEnumerator;
            #endregion


            #region Konstruktor
            public MyOwnEnumerator(ListViewBasisSelectedItemsCollection yParent)
            {
                _parent = yParent;
                _indexEnumerator = yParent._parentListView.SelectedIndices.GetEnumerator();
            }
            #endregion


            #region Interface IEnumerator

            public object Current
            {
                get
                {
                    int i = (int)_indexEnumerator.Current;
                    return _parent._parentListView.VirtualItems[i];
                }
            }

            public bool MoveNext()
            {
                return _indexEnumerator.MoveNext();
            }

            public void Reset()
            {
                _indexEnumerator.Reset();
            }

            #endregion
        }
        #endregion
    }
}
