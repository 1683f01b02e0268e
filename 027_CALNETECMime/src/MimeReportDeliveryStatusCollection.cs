using System;
using System.Collections;
using System.Collections.Generic;

namespace CALNETEC.Mime
{
    /// <summary>
    /// Die Empfängerblöcke eines message/delivery-status, https://tools.ietf.org/html/rfc3464#section-2.1
    /// </summary>
    [Serializable]
    public class MimeReportDeliveryStatusCollection : IEnumerable<MimeReportDeliveryStatusRecord>
    {
        #region  Variablendeklaration 

        private List<MimeReportDeliveryStatusRecord> _innerList = new List<MimeReportDeliveryStatusRecord>();
        #endregion

        /// <summary>
        /// The content is a block of per-message fields followed by one block per recipient, the
        /// blocks separated by empty lines. The first block is skipped; each further block that
        /// holds fields becomes one record.
        /// </summary>
        public void ParseFromString(string yContent)
        {
            int position = 0;
            MimeHeadersCollection perMessageFields = new MimeHeadersCollection();
            perMessageFields.ParseHeadersFromText(yContent, ref position);
            while (position < yContent.Length)
            {
                MimeHeadersCollection fields = new MimeHeadersCollection();
                fields.ParseHeadersFromText(yContent, ref position);
                if (fields.InnerList.Count > 0)
                {
                    _innerList.Add(new MimeReportDeliveryStatusRecord(fields));
                }
            }
        }

        #region IEnumerable Members

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        public System.Collections.Generic.IEnumerator<MimeReportDeliveryStatusRecord> GetEnumerator()
        {
            return _innerList.GetEnumerator();
        }

        #endregion
    }
}
