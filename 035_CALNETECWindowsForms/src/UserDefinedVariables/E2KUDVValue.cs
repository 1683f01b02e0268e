/*
 * Pairs a variable name with a string value and stores both in one "Value" attribute, joined by
 * the delimiter, for example a name "TEXT001" and value "abc" stored as "TEXT001:=abc".
 */
using System;
using System.Xml;
using CALNETEC.Common;

namespace CALNETEC.Windows.Forms.UserDefinedVariables
{
    [Serializable()]
    public class E2KUDVValue : IXmlNodeSaveable
    {
        #region ********** Fields **********

        public const string DELIMITER = ":=";

        private string _name = "";
        private string _value = "";

        #endregion

        #region ********** Construction **********

        public E2KUDVValue()
        {
        }

        public E2KUDVValue(string yName, string yValue)
        {
            _name = yName;
            _value = yValue;
        }

        #endregion

        #region ********** Properties **********

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public string Value
        {
            get { return _value; }
            set { _value = value; }
        }

        public bool IsEmpty
        {
            get
            {
                // The name plays no part, and a value made only of whitespace counts as empty.
                return _value.Trim() == "";
            }
        }

        #endregion

        #region ********** Network Streaming **********

        public void ReadFromXmlNode(XmlNode yNode)
        {
            string _attribute = XmlHelper.GetAttributeValue("Value", "", yNode);
            // An attribute without the delimiter, or a missing attribute, leaves the name and
            // value unchanged.
            if (_attribute.Contains(DELIMITER))
            {
                // The text before the delimiter becomes the name and the text after it becomes the
                // value.
                _name = StringHelpers.LeftUntil(_attribute, DELIMITER);
                _value = StringHelpers.RightFrom(_attribute, DELIMITER);
            }
        }

        public void WriteToXmlNode(XmlNode yNode, XmlDocument yDocument)
        {
            string _attribute = string.Format("{0}{1}{2}", _name, DELIMITER, _value);
            XmlHelper.SetAttributeValue("Value", _attribute, yNode, yDocument);
        }

        #endregion
    }
}
