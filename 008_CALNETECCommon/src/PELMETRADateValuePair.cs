/*
 * Holds one date paired with a single typed value (string, date, integer or decimal), plus a
 * data-type tag that records which value slot is meant. Each typed constructor and each value
 * setter fills one slot and sets the tag to match. The other slots keep their defaults.
 * ReadFromXmlNode and WriteToXmlNode move the pair to and from XML attributes through XmlHelper.
 * Value attributes are written only when they differ from their defaults. Line breaks in the
 * string value are swapped with ¶ on write and swapped back on read.
 */
using System;
using System.Xml;

namespace CALNETEC.Common
{
    [Serializable]
    public class PELMETRADateValuePair : IE2KDateValuePair, IXmlNodeSaveable
    {
        DateTime _date = DateTime.MinValue;
        private PELMETRADateValueDataType _dataType;
        private string _stringValue = "";
        private DateTime _dateValue = DateTime.MinValue;
        private int _integerValue = 0;
        private decimal _decimalValue = 0.0m;

        /// <summary>
        /// Creates a pair tagged with the given type while the date and every value slot stay at
        /// their defaults (MinValue, "", 0).
        /// </summary>
        public PELMETRADateValuePair(PELMETRADateValueDataType yDataType)
        {
            _dataType = yDataType;
        }

        /// <summary>
        /// ReadFromXmlNode builds an instance with this constructor to get the field defaults as
        /// fallbacks for missing attributes.
        /// </summary>
        private PELMETRADateValuePair()
        {
        }

        public PELMETRADateValuePair(DateTime yDate, string yStringValue)
        {
            _date = yDate;
            _stringValue = yStringValue;
            _dataType = PELMETRADateValueDataType.String;
        }

        public PELMETRADateValuePair(DateTime yDate, DateTime yDateValue)
        {
            _date = yDate;
            _dateValue = yDateValue;
            _dataType = PELMETRADateValueDataType.Date;
        }

        public PELMETRADateValuePair(DateTime yDate, int yIntegerValue)
        {
            _date = yDate;
            _integerValue = yIntegerValue;
            _dataType = PELMETRADateValueDataType.Integer;
        }

        public PELMETRADateValuePair(DateTime yDate, decimal yDecimalValue)
        {
            _date = yDate;
            _decimalValue = yDecimalValue;
            _dataType = PELMETRADateValueDataType.Decimal;
        }

        public void ReadFromXmlNode(XmlNode yNode)
        {
            // Only Date, DataType and StringValue fall back to this default instance; DateValue,
            // IntegerValue and DecimalValue fall back to this object's current fields, so a
            // missing attribute leaves the value already held.
            var defaultObject = new PELMETRADateValuePair();

            _date = XmlHelper.GetAttributeValue("Date", defaultObject._date, yNode);
            // DataType travels as the enum's integer value; a missing attribute yields the enum's
            // default value held by the fresh instance.
            _dataType = (PELMETRADateValueDataType)XmlHelper.GetAttributeValue("DataType", (int)defaultObject._dataType, yNode);
            // Reverses the ¶ substitution made in WriteToXmlNode, turning each ¶ back into CRLF.
            _stringValue = XmlHelper.GetAttributeValue("StringValue", defaultObject._stringValue, yNode).Replace("¶", "\r\n");
            _dateValue = XmlHelper.GetAttributeValue("DateValue", _dateValue, yNode);
            _integerValue = XmlHelper.GetAttributeValue("IntegerValue", _integerValue, yNode);
            _decimalValue = XmlHelper.GetAttributeValue("DecimalValue", _decimalValue, yNode);
        }

        public void WriteToXmlNode(XmlNode yNode, XmlDocument yDocument)
        {
            XmlHelper.SetAttributeValue("Date", _date, yNode, yDocument);
            XmlHelper.SetAttributeValue("DataType", (int)_dataType, yNode, yDocument);
            // Default-valued slots are skipped, so an Integer pair holding 0 writes only Date and
            // DataType; reading it back yields 0 through the fallback.
            if (_stringValue != "")
            {
                XmlHelper.SetAttributeValue("StringValue", _stringValue.Replace("\r\n", "¶"), yNode, yDocument);
            }
            if (_dateValue != DateTime.MinValue)
            {
                XmlHelper.SetAttributeValue("DateValue", _dateValue, yNode, yDocument);
            }
            if (_integerValue != 0)
            {
                XmlHelper.SetAttributeValue("IntegerValue", _integerValue, yNode, yDocument);
            }

            if (_decimalValue != 0)
            {
                XmlHelper.SetAttributeValue("DecimalValue", _decimalValue, yNode, yDocument);
            }
        }


        #region properties

        /// <summary>
        /// There is no setter; the tag changes only through the constructors, ReadFromXmlNode or
        /// the value setters below.
        /// </summary>
        public PELMETRADateValueDataType DataType
        {
            get { return _dataType; }
        }

        public DateTime Date
        {
            get { return _date; }
            set { _date = value; }
        }

        public string StringValue
        {
            get { return _stringValue; }
            // Assigning a value retags the pair but does not reset the other slots, so an earlier
            // non-default value in another slot is still written by WriteToXmlNode.
            set
            {
                _stringValue = value;
                _dataType = PELMETRADateValueDataType.String;
            }
        }

        public DateTime DateValue
        {
            get { return _dateValue; }
            set
            {
                _dateValue = value;
                _dataType = PELMETRADateValueDataType.Date;
            }
        }

        public int IntegerValue
        {
            get { return _integerValue; }
            set
            {
                _integerValue = value;
                _dataType = PELMETRADateValueDataType.Integer;
            }
        }

        public decimal DecimalValue
        {
            get { return _decimalValue; }
            set
            {
                _decimalValue = value;
                _dataType = PELMETRADateValueDataType.Decimal;
            }
        }

        #endregion
    }
}
