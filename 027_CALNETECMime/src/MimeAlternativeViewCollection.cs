using System;
using System.Collections;
using System.Collections.Generic;

namespace CALNETEC.Mime
{
    #region "MimeAlternativeViewCollection"

    /// <summary>
    /// Represents a collection of alternative views
    /// </summary>
    [Serializable()]
    public class MimeAlternativeViewCollection : IDisposable, IEnumerable<MimeAlternativeView>
    {
        #region local objects

        // Local collection of objects
        private List<MimeAlternativeView> _innerList = new List<MimeAlternativeView>();

        #endregion

        #region Public Interfaces

        /// <summary>
        /// Gets collection of items
        /// </summary>
        public List<MimeAlternativeView> InnerList
        {
            // Returns the live list, so callers can add or remove views directly; nothing here
            // checks them for null or duplicates.
            get { return _innerList; }
        }

        /// <summary>
        /// Gets an enumerator object for this collection class
        /// </summary>
        /// <returns>An IEnumerator object</returns>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Gets an enumerator object for this collection class
        /// </summary>
        /// <returns>An IEnumerator of MimeAlternativeView objects</returns>
        public IEnumerator<MimeAlternativeView> GetEnumerator()
        {
            // The cast is needed because List's enumerator is a struct; it boxes it as the generic
            // interface.
            return InnerList.GetEnumerator();
        }

        /// <summary>
        /// Clears items from the list
        /// </summary>
        public void Clear()
        {
            InnerList.Clear();
        }

        /// <summary>
        /// Returns the size of the collection.
        /// </summary>
        public int Count
        {
            get
            {
                return InnerList.Count;
            }
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Disposing releases every view and empties the list, so the collection can still be used
        /// afterwards, but the views it held are gone.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// The flag is ignored; both paths dispose the items. A null entry would throw here before
        /// the list is cleared.
        /// </summary>
        private void Dispose(bool yInDispose)
        {
            foreach (MimeAlternativeView oItem in _innerList)
            {
                oItem.Dispose();
            }
            _innerList.Clear();
        }
        #endregion

    }
    #endregion
}
