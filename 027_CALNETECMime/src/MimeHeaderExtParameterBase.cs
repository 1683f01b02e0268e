/*
 * Holds one extended header parameter as four independent strings (attribute, value, character set
 * and language), each starting as string.Empty and set freely through its property with no parsing
 * or checks.
 */
using System;

namespace CALNETEC.Mime
{
    #region "MimeHeaderExtParameterBase"

    [Serializable()]
    public class MimeHeaderExtParameterBase
    {
        #region Variables

        private string _attribute = string.Empty;
        private string _value = string.Empty;
        /// <summary>
        /// Stays empty until CharacterSet is assigned, since nothing in this class fills it in.
        /// </summary>
        private string _characterSet = string.Empty;
        private string _language = string.Empty;

        #endregion

        public string Attribute
        {
            get { return _attribute; }
            set { _attribute = value; }
        }

        public string Value
        {
            get { return _value; }
            set { _value = value; }
        }

        public string CharacterSet
        {
            get { return _characterSet; }
            set { _characterSet = value; }
        }

        public string Language
        {
            get { return _language; }
            set { _language = value; }
        }
    }
}
#endregion
