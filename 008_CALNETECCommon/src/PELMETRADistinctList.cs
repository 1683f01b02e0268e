/*
 * Wraps a List<T> behind IList<T> so that Add, AddRange and Insert skip any item the list already
 * contains, using the default equality of List.Contains. The indexer, removal, lookup and
 * enumeration pass straight through to the inner list. The indexer setter writes without a
 * duplicate check.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace CALNETEC.Common
{
    [Serializable]
    public class PELMETRADistinctList<T> : IList<T>
    {
        private List<T> _innerList = new List<T>();

        public T this[int index]
        {
            get { return _innerList[index]; }
            set { _innerList[index] = value; }
        }

        public int Count
        {
            get { return _innerList.Count; }
        }

        public bool IsReadOnly
        {
            get { return ((IList<T>)_innerList).IsReadOnly ; }
        }

        /// <summary>
        /// Contains scans the whole list, so each Add costs O(n); an existing item is ignored
        /// silently, with no exception or result to signal it.
        /// </summary>
        public void Add(T item)
        {
            if (!_innerList.Contains(item))
            {
                ((IList<T>)_innerList).Add(item);
            }
        }


        /// <summary>
        /// Each check also sees items added earlier in this loop, so duplicates inside the
        /// collection collapse to their first occurrence: adding [1, 2, 1] to an empty list gives
        /// [1, 2].
        /// </summary>
        public void AddRange(IEnumerable<T> collection)
        {
            foreach (var item in collection)
            {
                if (!_innerList.Contains(item))
                {
                    _innerList.Add(item);
                }
            }
        }

        public void Clear()
        {
            ((IList<T>)_innerList).Clear();
        }

        public bool Contains(T item)
        {
            return ((IList<T>)_innerList).Contains(item);
        }

        public void CopyTo(T[] array, int arrayIndex)
        {
            ((IList<T>)_innerList).CopyTo(array, arrayIndex);
        }

        public IEnumerator<T> GetEnumerator()
        {
            return ((IList<T>)_innerList).GetEnumerator();
        }

        public int IndexOf(T item)
        {
            return ((IList<T>)_innerList).IndexOf(item);
        }

        /// <summary>
        /// When the item is already present nothing is inserted, and the existing copy keeps its
        /// position rather than moving to index.
        /// </summary>
        public void Insert(int index, T item)
        {
            if (!_innerList.Contains(item))
            {
                ((IList<T>)_innerList).Insert(index, item);
            }
        }

        public bool Remove(T item)
        {
            return ((IList<T>)_innerList).Remove(item);
        }

        public void RemoveAt(int index)
        {
            ((IList<T>)_innerList).RemoveAt(index);
        }

        System.Collections.IEnumerator IEnumerable.GetEnumerator()
        {
            return ((IEnumerable)_innerList).GetEnumerator();
        }
    }
}
