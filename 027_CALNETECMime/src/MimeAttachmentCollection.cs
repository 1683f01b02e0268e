/*
 * Keeps MIME attachments in an ordered list and offers indexed access, adding that skips null,
 * removal by item or by position, enumeration and disposal. The list is the only state, and
 * InnerList hands out that same list to internal callers, so they see and change the stored items
 * directly. Dispose disposes each stored attachment before it empties the list. Clear and
 * RemoveAllAttachments only drop the references.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace CALNETEC.Mime
{
    [Serializable]
    public class MimeAttachmentCollection : IDisposable, IEnumerable<MimeAttachment>
    {
        #region  Variablendeklaration 

        private List<MimeAttachment> _innerList = new List<MimeAttachment>();
        #endregion

        #region  öffentliche Eigenschaften 
        /// <summary>
        /// Zeiger auf die innere Liste
        /// </summary>
        internal List<MimeAttachment> InnerList
        {
            get { return _innerList; }
        }
        #endregion

        public MimeAttachment GetAttachment(int yIndex)
        {
            // An index outside 0..Count-1 throws from the list indexer; only the index-based
            // RemoveAttachment checks the range first.
            return this.InnerList[yIndex];
        }

        public MimeAttachment this[int yIndex]
        {
            get { return GetAttachment(yIndex); }
        }

        public void AddAttachment(MimeAttachment yAtt)
        {
            // A null argument is ignored and not stored.
            if (yAtt != null)
            {
                this.InnerList.Add(yAtt);
            }
        }

        public void AddAttachmentRange(MimeAttachment[] yAtts)
        {
            // Only the array itself is checked; null elements inside it are added as they are.
            if (yAtts != null && yAtts.Length > 0)
            {
                this.InnerList.AddRange(yAtts);
            }
        }

        public void RemoveAttachment(MimeAttachment yAtt)
        {
            if (yAtt != null)
            {
                this.InnerList.Remove(yAtt);
            }
        }

        public void RemoveAttachment(int yIndex)
        {
            // An out-of-range position is ignored, so removing index 5 from a three-item
            // collection does nothing.
            if (yIndex >= 0 && yIndex < this.InnerList.Count)
            {
                this.InnerList.Remove(GetAttachment(yIndex));
            }
        }

        public void RemoveAllAttachments()
        {
            // Drops the references only; the attachments are not disposed here.
            this.Clear();
        }

        #region IEnumerable Members

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        public System.Collections.Generic.IEnumerator<MimeAttachment> GetEnumerator()
        {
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
            // Null entries, which AddAttachmentRange can store, are skipped.
            foreach (MimeAttachment att in _innerList)
            {
                if (att != null)
                {
                    att.Dispose();
                }
            }
            _innerList.Clear();
        }
        #endregion
    }
}
