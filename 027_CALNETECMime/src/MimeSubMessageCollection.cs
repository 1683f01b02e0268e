/*
 * Keeps embedded sub-messages in an ordered list and offers indexed access, adding that skips
 * null, removal by item or by position, enumeration and disposal. InnerList hands out the same
 * list to internal callers, such as the message writer that iterates it directly.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace CALNETEC.Mime
{
    [Serializable]
    public class MimeSubMessageCollection : IDisposable, IEnumerable<MimeSubMessage>
    {
        #region  Variablendeklaration 

        private List<MimeSubMessage> _innerList = new List<MimeSubMessage>();
        #endregion

        #region  öffentliche Eigenschaften 
        /// <summary>
        /// Zeiger auf die innere Liste
        /// </summary>
        internal List<MimeSubMessage> InnerList
        {
            get { return _innerList; }
        }
        #endregion

        public MimeSubMessage GetSubMessage(int yIndex)
        {
            // An index outside 0..Count-1 throws from the list indexer.
            return this.InnerList[yIndex];
        }

        public MimeSubMessage this[int yIndex]
        {
            get { return GetSubMessage(yIndex); }
        }

        public void AddSubMessage(MimeSubMessage yAtt)
        {
            // A null argument is ignored.
            if (yAtt != null)
            {
                this.InnerList.Add(yAtt);
            }
        }

        public void AddSubMessageRange(MimeSubMessage[] yAtts)
        {
            // Only the array itself is checked; null elements inside it are stored.
            if (yAtts != null && yAtts.Length > 0)
            {
                this.InnerList.AddRange(yAtts);
            }
        }

        public void RemoveSubMessage(MimeSubMessage yAtt)
        {
            if (yAtt != null)
            {
                this.InnerList.Remove(yAtt);
            }
        }

        public void RemoveSubMessage(int yIndex)
        {
            // An out-of-range position is ignored instead of throwing.
            if (yIndex >= 0 && yIndex < this.InnerList.Count)
            {
                this.InnerList.Remove(GetSubMessage(yIndex));
            }
        }

        public void RemoveAllSubMessages()
        {
            // Releases the references only; the sub-messages are not disposed.
            this.Clear();
        }

        #region IEnumerable Members

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        public System.Collections.Generic.IEnumerator<MimeSubMessage> GetEnumerator()
        {
            // Enumeration runs over the live list, so changing the collection during a foreach
            // throws from the list enumerator.
            return this.InnerList.GetEnumerator();
        }

        #endregion

        public void Clear()
        {
            this.InnerList.Clear();
        }

        public int Count
        {
            get { return this.InnerList.Count; }
        }

        #region IDisposable Members

        /// <summary>
        /// Objektzerstörung
        /// </summary>
        /// <remarks>
        /// Sub-Objekte werden zerstört
        /// </remarks>
        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Objektzerstörung
        /// </summary>
        /// <remarks>
        /// Sub-Objekte werden zerstört
        /// </remarks>
        private void Dispose(bool yInDispose)
        {
            // Each stored sub-message is disposed, which releases its Headers collection, before
            // the list is emptied.
            foreach (MimeSubMessage att in _innerList)
            {
                att.Dispose();
            }
            _innerList.Clear();
        }
        #endregion
    }
}
