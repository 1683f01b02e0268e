/*
 * Describes one importable field and turns raw text into typed values for it. A field has an
 * instance name, a dotted namespace and field name, a data type, a default, a mandatory flag and
 * optional range limits. The default and both limits are kept as strings and read on demand by
 * whichever typed property is called, and ParseFromStringUsingDataType picks the static converter
 * that matches the data type. ReadFromXmlNode and WriteToXmlNode store the definition as
 * attributes, and PELMETRADataImportFieldData pairs a definition with one field's text and value.
 */
using System;

using CALNETEC.Common;
using System.Xml;


namespace CALNETEC.Windows.Forms.DataImport
{
    [Serializable]
    public class PELMETRADataImportFieldDefinition : IXmlNodeSaveable, IIDTaintedObject
    {
        PELMETRADataImportFieldDataType _dataType;
        bool _mandatory;


        /// <summary>
        /// Two definitions are equal when instance, namespace and field name all match, and
        /// GetHashCode is derived from the same full name.
        /// </summary>
        public override bool Equals(object obj)
        {
            // Any definition with the same FullName matches, even if its ID, DataType or
            // ColumnIndex differs; for any other object, the reference comparison of object.Equals
            // applies.
            var yOther = obj as PELMETRADataImportFieldDefinition;
            if (yOther != null)
            {
                return FullName == yOther.FullName;
            }
            else
            {
                return base.Equals(obj);
            }
        }
        public override int GetHashCode()
        {
            return FullName.GetHashCode();
        }

        /// <summary>
        /// _id is a new Guid for each instance, and neither XML method reads or writes it, so a
        /// definition loaded from XML gets a new ID every time.
        /// </summary>
        public Guid ID => _id;

        public int SourceIndex
        {
            get => _sourceIndex;
            set => _sourceIndex = value;
        }

        public int ColumnIndex
        {
            get => _columnIndex;
            set => _columnIndex = value;
        }

        /// <summary>
        /// One-based form of ColumnIndex: 0 gives 1, and the unset value -1 gives 0.
        /// </summary>
        public int ColumnIndexBase1 => _columnIndex + 1;

        public bool IsBoolean => _dataType == PELMETRADataImportFieldDataType.Boolean;

        public bool IsString => _dataType == PELMETRADataImportFieldDataType.String;

        public bool IsInteger => _dataType == PELMETRADataImportFieldDataType.Integer;

        public bool IsDecimal => _dataType == PELMETRADataImportFieldDataType.Decimal;

        public bool IsDate => _dataType == PELMETRADataImportFieldDataType.DateTime;

        public bool IsGuid => _dataType == PELMETRADataImportFieldDataType.Guid;

        public bool IsLongInteger => _dataType == PELMETRADataImportFieldDataType.LongInteger;

        public bool IsDouble => _dataType == PELMETRADataImportFieldDataType.Double;

        /// <summary>
        /// Only "J" counts as true after upper-casing and trimming, so " j " is true while "Y", "1"
        /// and "true" are all false.
        /// </summary>
        public static bool GetBoolean(string yStringValue)
        {
            return yStringValue.ToUpper().Trim() == "J";
        }

        public static string GetString(string yStringValue)
        {
            return yStringValue.Trim();
        }
        public static int GetInteger(string yStringValue)
        {
            return yStringValue.E2XToInt();
        }

        public static decimal GetDecimal(string yStringValue)
        {
            return yStringValue.E2XToDecimal();
        }

        public static DateTime GetDate(string yStringValue)
        {
            return yStringValue.E2XToDateTime();
        }

        public static Guid GetGuid(string yStringValue)
        {
            return yStringValue.E2XToGuid();
        }

        public static long GetLongInteger(string yStringValue)
        {
            return yStringValue.E2XToLongInt();
        }

        public static double GetDouble(string yStringValue)
        {
            return yStringValue.E2XToDouble();
        }

        /// <summary>
        /// Sends the text to the static converter that matches _dataType and returns the result
        /// boxed; an unknown data type yields null. For example, with DataType Boolean the text "j"
        /// gives a boxed true.
        /// </summary>
        public object ParseFromStringUsingDataType(string yStringValue)
        {
            switch (this._dataType)
            {
                case PELMETRADataImportFieldDataType.Boolean:
                    return GetBoolean(yStringValue);
                case PELMETRADataImportFieldDataType.String:
                    return GetString(yStringValue);
                case PELMETRADataImportFieldDataType.Integer:
                    return GetInteger(yStringValue);
                case PELMETRADataImportFieldDataType.Decimal:
                    return GetDecimal(yStringValue);
                case PELMETRADataImportFieldDataType.DateTime:
                    return GetDate(yStringValue);
                case PELMETRADataImportFieldDataType.Guid:
                    return GetGuid(yStringValue);
                case PELMETRADataImportFieldDataType.LongInteger:
                    return GetLongInteger(yStringValue);
                case PELMETRADataImportFieldDataType.Double:
                    return GetDouble(yStringValue);
                default:
                    return null;
            }
        }

        string _instanceName = "";
        string _nameSpace = "";
        string _fieldName = "";
        string _defaultValue = "";
        string _minValue = "";     //MinLength bei String, sonst Minimalwert; 
        string _maxValue = "";     //MaxLength bei String, sonst Maximalwert; 
        int _columnIndex = -1;      //ColumnIndex (0-basiert) im Quellbereich
        Guid _id = Guid.NewGuid();
        int _sourceIndex = -1;      //wird nicht gespeichert

        public PELMETRADataImportFieldDefinition()
        {

        }

        /// <summary>
        /// ColumnName is set through its property so that the dotted name is split into _nameSpace
        /// and _fieldName; the ID comes from the field initializer.
        /// </summary>
        public PELMETRADataImportFieldDefinition(string yInstanceName, string yColumnName, PELMETRADataImportFieldDataType yDataType, string yDefaultValue, bool yMandatory, string yMinimum = "", string yMaximum = "")
        {
            _instanceName = yInstanceName;
            this.ColumnName = yColumnName;
            _dataType = yDataType;
            _defaultValue = yDefaultValue;
            _mandatory = yMandatory;
            _minValue = yMinimum;
            _maxValue = yMaximum;
        }

        /// <summary>
        /// For each known data type this gives the same CLR type that ParseFromStringUsingDataType
        /// returns, for example int for Integer; an unknown type gives null.
        /// </summary>
        public Type GetDataType()
        {
            switch (this._dataType)
            {
                case PELMETRADataImportFieldDataType.Boolean:
                    return typeof(bool);
                case PELMETRADataImportFieldDataType.String:
                    return typeof(string);
                case PELMETRADataImportFieldDataType.Integer:
                    return typeof(int);
                case PELMETRADataImportFieldDataType.Decimal:
                    return typeof(decimal);
                case PELMETRADataImportFieldDataType.DateTime:
                    return typeof(DateTime);
                case PELMETRADataImportFieldDataType.Guid:
                    return typeof(Guid);
                case PELMETRADataImportFieldDataType.LongInteger:
                    return typeof(long);
                case PELMETRADataImportFieldDataType.Double:
                    return typeof(double);
                default:
                    return null; 
            }
        }

        public string InstanceName
        {
            get => _instanceName;
            set => _instanceName = value;
        }

        /// <summary>
        /// The getter joins the two parts with "."; the setter splits on "." using
        /// StringHelpers.LeftUntil and RightFrom. ReadFromXmlNode sets both parts directly and does
        /// not use this setter.
        /// </summary>
        public string ColumnName
        {
            get => _nameSpace + "." + _fieldName;
            set
            {
                _nameSpace = StringHelpers.LeftUntil(value, "."); 
                _fieldName = value.RightFrom("."); 
            }
        }
        /// <summary>
        /// Equals and GetHashCode depend on this value, so changing InstanceName or ColumnName on a
        /// definition held in a hash-based collection changes its hash code.
        /// </summary>
        public string FullName
        {
            get
            {
                return _instanceName + "." + _nameSpace + "." + _fieldName; 
            }
        }
        public PELMETRADataImportFieldDataType DataType
        {
            get => _dataType;
        }

        /// <summary>
        /// Gives German labels for the data type, and "&lt;unbekannt&gt;" for any value not listed.
        /// </summary>
        public string TypeName
        {
            get
            {
                switch (this._dataType)
                {
                    case PELMETRADataImportFieldDataType.Boolean:
                        return "Logisch(J/N)"; 
                    case PELMETRADataImportFieldDataType.String:
                        return "Zeichenkette";
                    case PELMETRADataImportFieldDataType.Integer:
                        return "Ganzzahl";
                    case PELMETRADataImportFieldDataType.Decimal:
                        return "Dezimalzahl";
                    case PELMETRADataImportFieldDataType.DateTime:
                        return "Datum";
                    case PELMETRADataImportFieldDataType.Guid:
                        return "UniqueID";
                    case PELMETRADataImportFieldDataType.LongInteger:
                        return "Ganzzahl(lang)";
                    case PELMETRADataImportFieldDataType.Double:
                        return "Fließkommazahl";
                    default:
                        return "<unbekannt>";
                }
            }
        }
        public string DefaultValue
        {
            get => _defaultValue;
            set => _defaultValue = value;
        }
        /// <summary>
        /// Parses DefaultValue on every read, so the result follows the current DataType; an
        /// unknown type gives null.
        /// </summary>
        public object DefaultValueTyped
        {
            get
            {
                return this.ParseFromStringUsingDataType(this.DefaultValue);
            }
        }
        public bool Mandatory
        {
            get => _mandatory;
            set => _mandatory = value;
        }
        /// <summary>
        /// MinLength, IntMinValue, LongMinValue, DatMinValue, DecMinValue and DblMinValue all read
        /// and write the single _minValue string, and the Max properties share _maxValue. For
        /// example, setting MinLength to 3 makes IntMinValue read 3 as well.
        /// </summary>
        public int MinLength
        {
            get
            {
                return DataHelpers.ConvertToInt(_minValue);
            }
            set
            {
                _minValue = value.ToString(); 
            }
            
        }
        public int MaxLength
        {
            get
            {
                return DataHelpers.ConvertToInt(_maxValue);
            }
            set
            {
                _maxValue = value.ToString();
            }
        }
        /// <summary>
        /// Text that does not parse gives DateTime.MinValue from TryParse; both the setter's
        /// ToString and the parse use the current culture.
        /// </summary>
        public DateTime DatMinValue
        {
            get
            {
                DateTime.TryParse(_minValue, out DateTime yResult); 
                return yResult; 
            }
            set
            {
                _minValue = value.ToString();
            }
        }
        public DateTime DatMaxValue
        {
            get
            {
                DateTime.TryParse(_maxValue, out DateTime yResult);
                return yResult;
            }
            set
            {
                _maxValue = value.ToString();
            }
        }
        public int IntMinValue
        {
            get
            {
                return DataHelpers.ConvertToInt(_minValue);
            }
            set
            {
                _minValue = value.ToString();
            }
        }
        public int IntMaxValue
        {
            get
            {
                return DataHelpers.ConvertToInt(_maxValue);
            }
            set
            {
                _maxValue = value.ToString();
            }
        }
        public long LongMinValue
        {
            get
            {
                return DataHelpers.ConvertToLong(_minValue);
            }
            set
            {
                _minValue = value.ToString();
            }
        }
        public long LongMaxValue
        {
            get
            {
                return DataHelpers.ConvertToLong(_maxValue);
            }
            set
            {
                _maxValue = value.ToString();
            }
        }
        /// <summary>
        /// Text that does not parse gives 0, and the double properties below behave the same way.
        /// </summary>
        public decimal DecMinValue
        {
            get
            {
                decimal.TryParse(_minValue, out decimal yResult);
                return yResult;
            }
            set
            {
                _minValue = value.ToString();
            }
        }
        public decimal DecMaxValue
        {
            get
            {
                decimal.TryParse(_maxValue, out decimal yResult);
                return yResult;
            }
            set
            {
                _maxValue = value.ToString();
            }
        }
        public double DblMinValue
        {
            get
            {
                double.TryParse(_minValue, out double yResult);
                return yResult;
            }
            set
            {
                _minValue = value.ToString();
            }
        }
        public double DblMaxValue
        {
            get
            {
                double.TryParse(_maxValue, out double yResult);
                return yResult;
            }
            set
            {
                _maxValue = value.ToString();
            }
        }

        /// <summary>
        /// Each attribute falls back to the value of a newly constructed definition, so a missing
        /// attribute resets that field to its initial value rather than keeping the current one.
        /// DataType is read as an integer and cast to the enum. ID and SourceIndex are left
        /// untouched.
        /// </summary>
        public void ReadFromXmlNode(XmlNode yNode)
        {
            var yDefault = new PELMETRADataImportFieldDefinition();
            _instanceName = XmlHelper.GetAttributeValue("InstanceName", yDefault._instanceName, yNode);
            _fieldName = XmlHelper.GetAttributeValue("FieldName", yDefault._fieldName, yNode);
            _nameSpace = XmlHelper.GetAttributeValue("NameSpace", yDefault._nameSpace, yNode);
            _dataType = (PELMETRADataImportFieldDataType)XmlHelper.GetAttributeValue("DataType", (int)yDefault._dataType, yNode);
            _defaultValue = XmlHelper.GetAttributeValue("DefaultValue", yDefault._defaultValue, yNode);
            _mandatory = XmlHelper.GetAttributeValue("Mandatory", yDefault._mandatory, yNode);
            _minValue = XmlHelper.GetAttributeValue("MinValue", yDefault._minValue, yNode);
            _maxValue = XmlHelper.GetAttributeValue("MaxValue", yDefault._maxValue, yNode);
            _columnIndex = XmlHelper.GetAttributeValue("ColumnIndex", yDefault._columnIndex, yNode);
        }

        /// <summary>
        /// An empty DefaultValue, MinValue or MaxValue and a negative ColumnIndex are not written;
        /// for those missing attributes, ReadFromXmlNode supplies the initial values as fallbacks.
        /// </summary>
        public void WriteToXmlNode(XmlNode yNode, XmlDocument yDocument)
        {
            XmlHelper.SetAttributeValue("InstanceName", _instanceName, yNode, yDocument);
            XmlHelper.SetAttributeValue("FieldName", _fieldName, yNode, yDocument);
            XmlHelper.SetAttributeValue("NameSpace", _nameSpace, yNode, yDocument);
            XmlHelper.SetAttributeValue("DataType", ((int)_dataType), yNode, yDocument);
            if (_defaultValue != "")
            {
                XmlHelper.SetAttributeValue("DefaultValue", _defaultValue, yNode, yDocument);
            }
            XmlHelper.SetAttributeValue("Mandatory", _mandatory, yNode, yDocument);
            if (_minValue != "")
            {
                XmlHelper.SetAttributeValue("MinValue", _minValue, yNode, yDocument);
            }
            if (_maxValue != "")
            {
                XmlHelper.SetAttributeValue("MaxValue", _maxValue, yNode, yDocument);
            }
            if (_columnIndex >= 0)
            {
                XmlHelper.SetAttributeValue("ColumnIndex", _columnIndex, yNode, yDocument);
            }
        }
    }

    /// <summary>
    /// Holds one field's raw text and its converted value against a definition; only assignments to
    /// FieldValue set Dirty, and changes to FieldText do not.
    /// </summary>
    [Serializable]
    public class PELMETRADataImportFieldData : INamedObject
    {
        PELMETRADataImportFieldDefinition _definition;        
        string _fieldText;
        object _fieldValue;
        bool _dirty; 

        /// <summary>
        /// Explicit INamedObject member: gives the definition's ColumnName without the instance
        /// prefix, or an empty string when the definition is null.
        /// </summary>
        string INamedObject.Name
        { 
            get
            {
                if (_definition != null)
                {
                    return _definition.ColumnName; 
                }
                else
                {
                    return "";
                }
            }
        }

        public bool Dirty => _dirty;

        public void ResetDirty()
        {
            _dirty = false; 
        }

        public PELMETRADataImportFieldData(PELMETRADataImportFieldDefinition yDefinition)
        {
            _definition = yDefinition; 
        }
        public PELMETRADataImportFieldDefinition Definition
        {
            get => _definition; 
        }

        /// <summary>
        /// Converts through the ToString text of the stored value, so FieldValue must not be null
        /// here.
        /// </summary>
        public T GetFieldValueAs<T>()
        {
            return _fieldValue.ToString().E2XConvertTo<T>(); 
        }

        /// <summary>
        /// Converts the raw text rather than the stored value.
        /// </summary>
        public T GetFieldTextAs<T>()
        {
            return _fieldText.E2XConvertTo<T>(); 
        }
        /// <summary>
        /// Every assignment sets Dirty, even one that stores the same value again, and it stays set
        /// until ResetDirty is called.
        /// </summary>
        public object FieldValue
        {
            get => _fieldValue;
            set
            {
                _fieldValue = value;
                _dirty = true;
            }
        }
        public string FieldText
        {
            get => _fieldText;
            set => _fieldText = value; 
        }

        
    }
}
