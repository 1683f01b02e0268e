/*
 * Holds one named value for later use as a SqlCommand parameter, with a GUID that identifies it
 * apart from its name. The value is stored in XML as a string plus the type's full name, and
 * rebuilt on read when that type name can be resolved. GetValueDebugString formats the value by
 * its runtime type for debug output. Parameter collections compare IDs so that the same parameter
 * under the same name is not renamed as a duplicate.
 */
using System;
using System.Data.SqlClient;
using System.Xml;

namespace CALNETEC.Common.SQL.Universal.QueryDef
{
    #region UMQDParameter
    /// <summary>
    /// Parameter fÃžr eine spÃĪtere SqlCommand-AusfÃžhrung.
    /// </summary>
    [Serializable()]
    public sealed class UMQDParameter : UMQDBase
    {
        #region Member
        /// <summary>
        /// Each new instance gets a fresh GUID. ReadFromXmlNode replaces it, and a missing ID
        /// attribute becomes Guid.Empty.
        /// </summary>
        private Guid _id = Guid.NewGuid();
        private string _name = string.Empty;
        private object _value = null;
        #endregion
        #region Constructor(s)
        public UMQDParameter()
        {
        }
        #endregion
        #region Properties
        public Guid ID
        {
            get { return _id; }
            set { _id = value; }
        }
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }
        public object Value
        {
            get { return _value; }
            set { _value = value; }
        }
        #endregion
        #region Debug
        public string GetValueDebugString()
        {
            string tReturner = "";
            // Strings are quoted, numbers use the "g" format, and DateTime uses the current
            // culture's short date and long time. Booleans are written upper case, null gives
            // NULL, and anything else uses ToString.
            if (_value is string)
                tReturner = string.Format("\"{0}\"", _value);
            else if (_value is short
                || _value is int
                || _value is long
                || _value is byte
                || _value is ushort
                || _value is uint
                || _value is ulong
                || _value is float
                || _value is sbyte
                || _value is double
                || _value is decimal)
                tReturner = string.Format("{0:g}", _value);
            else if (_value is DateTime)
                tReturner = ((DateTime)_value).ToShortDateString() + " " + ((DateTime)_value).ToLongTimeString();
            else if (_value is TimeSpan)
            {
                TimeSpan tTimeSpan = (TimeSpan)_value;
                // Days are folded into hours and only milliseconds are padded. Example: 1 day 2 h
                // 3 min 4 s 5 ms gives "26:3:4.005".
                tReturner = string.Format(
                    "{0}:{1}:{2}.{3:000}", 
                    tTimeSpan.Days*24 + tTimeSpan.Hours, 
                    tTimeSpan.Minutes, 
                    tTimeSpan.Seconds, 
                    tTimeSpan.Milliseconds);
            }
            else if (_value is bool)
                tReturner = ((bool)_value) ? "TRUE" : "FALSE";
            else
                tReturner = (_value == null) ? "NULL" : _value.ToString();
            return tReturner;
        }
        public override string GetDebugString(int yIndentLevel)
        {
            return Indent(yIndentLevel) + GetValueDebugString();
        }
        #endregion
        #region Allgemeines Verhalten UMQDBase
        protected override void OnCapabilitiesChanged()
        {
        }
        #endregion
        #region Xml (De)Serialisierung
        public override void ReadFromXmlNode(XmlNode yNode)
        {
            _id = new Guid(XmlHelper.GetAttributeValue("ID", Guid.Empty.ToString(), yNode));
            _name = XmlHelper.GetAttributeValue("Name", string.Empty, yNode);
            // NullValue is compared case-insensitively, because WriteToXmlNode stores it with
            // bool.ToString as "True" or "False".
            if (XmlHelper.GetAttributeValue("NullValue", "false", yNode).ToUpper() == "TRUE")
                _value = null;
            else
            {
                string tStringValue = XmlHelper.GetAttributeValue("Value", "", yNode);
                // Resolved with throwOnError false and ignoreCase true. If the type name does not
                // resolve, _value keeps whatever it held before the read.
                Type tValueType = Type.GetType(XmlHelper.GetAttributeValue("ValueType", "", yNode), false, true);
                if (tValueType != null)
                {
                    _value = StringHelpers.GetObjectEntsprechung(tStringValue, tValueType);
                }
            }
        }
        public override void WriteToXmlNode(XmlNode yNode, XmlDocument yDocument)
        {
            XmlHelper.EnsureAttribute("ID", yNode, yDocument).Value = _id.ToString();
            XmlHelper.EnsureAttribute("Name", yNode, yDocument).Value = _name;
            // DBNull is written as a null value, so it reads back as null, not DBNull.
            XmlHelper.EnsureAttribute("NullValue", yNode, yDocument).Value = (_value == null || _value is DBNull).ToString();
            XmlAttribute tStringValue = XmlHelper.EnsureAttribute("Value", yNode, yDocument);
            XmlAttribute tValueType = XmlHelper.EnsureAttribute("ValueType", yNode, yDocument);
            if (_value != null && !(_value is DBNull))
            {
                tStringValue.Value = StringHelpers.GetStringEntsprechung(_value);
                // FullName has no assembly part, so Type.GetType on read finds the type only in
                // the calling assembly or mscorlib.
                tValueType.Value = _value.GetType().FullName;
            }
            else
            {
                tStringValue.Value = string.Empty;
                tValueType.Value = "null";
            }
        }
        #endregion
    }
    #endregion
}
