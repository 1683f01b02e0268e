using System;
using System.Xml;
using CALNETEC.Windows.Forms.UserDefinedVariables;
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;

namespace CALNETEC.Windows.Forms.UserDefinedVariables {
    /// <summary>
    /// Repräsentiert eine benutzerdefinierte Variable, die ein Datum fasst
    /// </summary>
    [Serializable]
    public class E2KUDVDateVariable : E2KUDVVariableBase {

        /// <summary>
        /// Art der Variable: Datum
        /// </summary>
        /// <returns></returns>
        protected override E2KUDVDataType GetDataType() {
            return E2KUDVDataType.Date;
        }

        /// <summary>
        /// Formatierten Variablenwert holen (Wert im Dokument) um ggf. Default-Wert-Text im
        /// Dokument zu unterdrücken
        /// </summary>
        /// <returns></returns>
        internal override string GetFormattedValue() {
            return PELMETRAFormatHelpers.DateFormattedZ(GetValueTypeSafe(), false);
        }

        /// <summary>
        /// Typensichere Value-Eigenschaftsfunktion für Variablentyp Date
        /// </summary>
        /// <returns></returns>
        public override object GetValue() {
            return GetValueTypeSafe();
        }


        private bool _allowEmpty = true;
        /// <summary>
        /// Leere Datumseingabe erlauben
        /// </summary>
        public bool AllowEmpty {
            get { return _allowEmpty; }
            set { _allowEmpty = value; }
        }

        private string _defaultText = "";
        /// <summary>
        /// Default-Wert der Variablen
        /// </summary>
        /// <returns></returns>
        protected override string GetDefaultValue() {
            return Default.ToShortDateString();
        }

        /// <summary>
        /// This is always TRUE
        /// </summary>
        /// <returns></returns>
        public override bool HasDefaultValue() {
            return true;
        }

        /// <summary>
        /// Einstellen des Default-Wertes der Variablen
        /// </summary>
        /// <param name="yDefault"></param>
        public override void SetDefaultValue(string yDefault) {
            _defaultText = yDefault;
        }

        /// <summary>
        /// Typensichere Default-Wert-Eigenschaftsfunktion für Variablentyp Date
        /// </summary>
        public DateTime Default {
            get {
                return new DateParser().Parse(_defaultText);
            }
        }

        /// <summary>
        /// Typensichere Value-Eigenschaftsfunktion für Variablentyp Date
        /// </summary>
        /// <returns></returns>
        public DateTime GetValueTypeSafe() {
            DateTime result;
            // Unparseable or empty text yields DateTime.MinValue instead of throwing, so callers
            // must treat MinValue as "no date".
            if (DateTime.TryParse(Value.Value, out result))
                return result;
            return DateTime.MinValue;
        }

        /// <summary>
        /// Typensichere Value-Eigenschaftsfunktion für Variablentyp Date
        /// </summary>
        /// <param name="yDate"></param>
        public void SetValueTypeSafe(DateTime yDate) {
            // Stored as a short date string in the current culture, so GetValueTypeSafe must parse
            // it under the same culture to round-trip.
            Value.Value = yDate.ToShortDateString();
        }

        /// <summary>
        /// Überprüft den Variablenwert auf Prüfkriterien
        /// </summary>
        /// <param name="yListener">Prüffehler-Auflistungsobjekt</param>
        /// <returns></returns>
        public override bool ValidateValue(CheckErrorListener yListener) {
            // Validation works on the parsed value, so text that fails to parse arrives here as
            // DateTime.MinValue.
            DateTime aktDate = GetValueTypeSafe();
            //aktDate ist gültiges Datum:
            if (DataHelpers.IsNeutralVonDatum(aktDate)) { //Datum nicht definiert
                // An undefined date is checked only against AllowEmpty; the range checks below
                // apply to defined dates.
                if (!AllowEmpty) {
                    yListener.AddError("Datum darf nicht leer sein!");
                }
            }
            else {
                //Datum kleiner als Minimum?:
                if (aktDate < MinValue) {
                    yListener.AddError("Datum nicht im Bereich [{0:d}-{1:d}]!", MinValue, MaxValue);
                }
                //Datum grösser als Maximum?:
                if ((MaxValue > MinValue) && (aktDate > MaxValue)) {
                    yListener.AddError("Datum nicht im Bereich [{0:d}-{1:d}]!", MinValue, MaxValue);
                }

            }
            // The base check runs after the date checks and its result is returned; the errors
            // added here go only to the listener.
            return base.ValidateValue(yListener);
        }

        /// <summary>
        /// Überprüft die Variablendefinition auf korrekte Eingaben
        /// </summary>
        /// <param name="yListener">Prüffehler-Auflistungsobjekt</param>
        /// <returns></returns>
        public override bool ValidateDefinition(CheckErrorListener yListener) {
            // A reversed range is reported but not corrected; ValidateValue then skips the upper
            // bound because MaxValue is not greater than MinValue.
            if (MaxValue < MinValue) {
                yListener.AddError("Bis-Wert kleiner als Von-Wert!");
            }
            DateTime def = Default;
            // An undefined default date is not range-checked.
            if (!DataHelpers.IsNeutralVonDatum(def)) { //Datum definiert
                if (def < MinValue) {
                    yListener.AddError("Default-Datum kleiner als Von-Datum!");
                }
                //Datum grösser als Maximum?:
                if ((MaxValue > MinValue) && (def > MaxValue)) {
                    yListener.AddError("Default-Datum grösser als Bis-Datum!");
                }
            }
            return base.ValidateDefinition(yListener);
        }

        private string _maxValueText = "";
        /// <summary>
        /// Maximalwert des Datum (optional)
        /// </summary>
        public DateTime MaxValue {
            get {
                // Parsed again on every read, so changes to MaxValueText take effect at once.
                return new DateParser().Parse(_maxValueText);
            }
        }

        private string _minValueText = "";
        /// <summary>
        /// Minimalwert des Datum (optional)
        /// </summary>
        public DateTime MinValue {
            get {
                return new DateParser().Parse(_minValueText);
            }
        }

        /// <summary>
        /// Holt oder stellt den Default-Text ein
        /// </summary>
        public string DefaultText {
            get { return _defaultText; }
            set { _defaultText = value; }
        }

        /// <summary>
        /// Holt oder stellt den Maximum-Text ein
        /// </summary>
        public string MaxValueText {
            get { return _maxValueText; }
            set { _maxValueText = value; }
        }

        /// <summary>
        /// Holt oder stellt den Minimum-Text ein
        /// </summary>
        public string MinValueText {
            get { return _minValueText; }
            set { _minValueText = value; }
        }

        /// <summary>
        /// Modifiziertes XML-Template für XML-Serialisierung
        /// 
        /// Hinzugefügt wird Default, MaxValue und MinValue.
        /// </summary>
        /// <param name="yNode"></param>
        /// <param name="yDocument"></param>
        public override void WriteToXmlNode(XmlNode yNode, XmlDocument yDocument) {
            base.WriteToXmlNode(yNode, yDocument);

            // A fresh instance supplies the default field values, so an attribute is written only
            // when its value differs; ReadFromXmlNode falls back to the same defaults, so omitted
            // attributes round-trip.
            E2KUDVDateVariable def = new E2KUDVDateVariable();

            if (_defaultText != def._defaultText) {
                XmlHelper.SetAttributeValue("Default", _defaultText, yNode, yDocument);
            }
            if (_maxValueText != def._maxValueText) {
                XmlHelper.SetAttributeValue("MaxValue", _maxValueText, yNode, yDocument);
            }
            if (_minValueText != def._minValueText) {
                XmlHelper.SetAttributeValue("MinValue", _minValueText, yNode, yDocument);
            }
            if (_allowEmpty != def._allowEmpty) {
                XmlHelper.SetAttributeValue("AllowEmpty", _allowEmpty, yNode, yDocument);
            }

        }

        /// <summary>
        /// Modifiziertes XML-Template für XML-Deserialisierung
        /// 
        /// Hinzugefügt wird Default, MaxValue und MinValue.
        /// </summary>
        /// <param name="yNode"></param>
        public override void ReadFromXmlNode(XmlNode yNode) {
            base.ReadFromXmlNode(yNode);
            E2KUDVDateVariable def = new E2KUDVDateVariable();

            // Attributes that are missing take the defaults of a new instance, matching what
            // WriteToXmlNode leaves out.
            _defaultText = XmlHelper.GetAttributeValue("Default", def._defaultText, yNode);
            _maxValueText = XmlHelper.GetAttributeValue("MaxValue", def._maxValueText, yNode);
            _minValueText = XmlHelper.GetAttributeValue("MinValue", def._minValueText, yNode);
            _allowEmpty = XmlHelper.GetAttributeValue("AllowEmpty", def._allowEmpty, yNode);
        }

    }

}
