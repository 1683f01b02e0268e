using System;
using System.Collections;
using System.Collections.Generic;

namespace CALNETEC.Mime
{
    /// <summary>
    /// A list of body parts in the order they stand in the message. Adding null is ignored.
    /// </summary>
    [Serializable]
    public class MimeBodyPartCollection : IEnumerable<MimeBodyPart>
    {
        #region  Variablendeklaration 

        private List<MimeBodyPart> _innerList = new List<MimeBodyPart>();
        #endregion

        public void AddBodyPart(MimeBodyPart yPart)
        {
            if (yPart != null)
            {
                _innerList.Add(yPart);
            }
        }

        #region IEnumerable Members

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        public System.Collections.Generic.IEnumerator<MimeBodyPart> GetEnumerator()
        {
            return _innerList.GetEnumerator();
        }

        #endregion
    }
}
