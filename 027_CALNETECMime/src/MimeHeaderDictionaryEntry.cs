using System;
using System.Collections.Generic;
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;

namespace CALNETEC.Mime
{
    /// <summary>
    /// One header name with all of its content strings. WasEncoded is only stored here and is set
    /// by the code that fills the entry.
    /// </summary>
    [Serializable]
    public class MimeHeaderDictionaryEntry
    {
        public MimeHeaderDictionaryEntry()
        {
        }

        #region  Variablendefinition 

        private string _name = "";
        private bool _wasEncoded = false;
        private List<string> _contentStrings = new List<string>();
        #endregion

        #region  Eigenschaften 
        /// <summary>
        /// Name des Eintrags
        /// </summary>
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        /// <summary>
        /// true = Header ist ein RFC822-Standard-Header
        /// </summary>
        public bool IsRFC822Standard
        {
            // Computed from Name on every call, so it follows later changes of Name.
            get { return MimeHeader.IsStandardRFC822Header(_name); }
        }

        /// <summary>
        /// true = Header ist ein Mime-Standard-Header
        /// </summary>
        public bool IsMimeStandard
        {
            get { return MimeHeader.IsStandardMimeHeader(_name); }
        }

        /// <summary>
        /// true, falls der Wert des Headers kodiert war
        /// </summary>
        public bool WasEncoded
        {
            get { return _wasEncoded; }
            set { _wasEncoded = value; }
        }

        /// <summary>
        /// Inhalt des Headers
        /// </summary>
        public List<string> ContentStrings
        {
            get { return _contentStrings; }
            set { _contentStrings = value; }
        }
        #endregion

    }
}
