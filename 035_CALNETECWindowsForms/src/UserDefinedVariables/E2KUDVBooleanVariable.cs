using System;
using System.Collections.Generic;
using System.Xml;
using System.Windows.Forms;
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC.Windows.Forms.UserDefinedVariables;
using CALNETEC.Windows.Forms.TextBoxes;
using CALNETEC.Windows.Forms.Labels;

namespace CALNETEC.Windows.Forms.UserDefinedVariables {
    /// <summary>
    /// Repräsentiert eine benutzerdefinierte Variable, die einen Boolschen Wert fasst
    /// </summary>
    [Serializable]
    public class E2KUDVBooleanVariable : E2KUDVVariableBase {

        /// <summary>
        /// Art der Variable: Boolean
        /// </summary>
        /// <returns></returns>
        protected override E2KUDVDataType GetDataType() {
            return E2KUDVDataType.Boolean;
        }

        /// <summary>
        /// Typensichere Value-Eigenschaftsfunktion für Variablentyp Boolean
        /// </summary>
        /// <returns></returns>
        public override object GetValue() {
            return GetValueTypeSafe();
        }

        /// <summary>
        /// Formatierten Variablenwert holen (für Wert im Dokument)
        /// </summary>
        /// <returns></returns>
        public override string GetDocumentValue() {
            // A formatted text, when set, takes precedence; otherwise SkipEmptyText chooses
            // between an empty result and the plain value text.
            if (GetValueTypeSafe()) {
                if (_trueFormattedValue != "") return _trueFormattedValue;
                return _skipEmptyText ? "" : _trueValue;
            }
            else {
                if (_falseFormattedValue != "") return _falseFormattedValue;
                return _skipEmptyText ? "" : _falseValue;
            }
        }

        /// <summary>
        /// Formatierten Variablenwert holen (Wert im Dokument) um ggf. Default-Wert-Text im
        /// Dokument zu unterdrücken
        /// </summary>
        /// <returns></returns>
        internal override string GetFormattedValue() {
            // Returns the plain texts and never the formatted ones, unlike GetDocumentValue.
            return (GetValueTypeSafe()) ? _trueValue : _falseValue;
        }

        private string _trueValue = "JA";
        /// <summary>
        /// Wert, wenn True
        /// </summary>
        public string TrueValue {
            get {
                return _trueValue;
            }
            set {
                _trueValue = value;
            }
        }

        private string _falseValue = "NEIN";
        /// <summary>
        /// Wert, wenn False
        /// </summary>
        public string FalseValue {
            get {
                return _falseValue;
            }
            set {
                _falseValue = value;
            }
        }

        private string _trueFormattedValue = "";
        /// <summary>
        /// Formatierter Wert, wenn True
        /// </summary>
        public string TrueFormattedValue {
            get {
                return _trueFormattedValue;
            }
            set {
                _trueFormattedValue = value;
            }
        }

        private string _falseFormattedValue = "";
        /// <summary>
        /// Formatierter Wert, wenn False
        /// </summary>
        public string FalseFormattedValue {
            get {
                return _falseFormattedValue;
            }
            set {
                _falseFormattedValue = value;
            }
        }

        private bool _default = false;
        /// <summary>
        /// Default-Wert
        /// </summary>
        public bool Default {
            get { return _default; }
            set { _default = value; }
        }

        private bool _skipEmptyText = false;
        /// <summary>
        /// Soll bei leerem Wert der Dokumentenwert leer bleiben?
        /// </summary>
        public bool SkipEmptyText {
            get {
                return _skipEmptyText;
            }
            set {
                _skipEmptyText = value;
            }
        }

        /// <summary>
        /// Default-Wert der Variablen
        /// </summary>
        /// <returns></returns>
        protected override string GetDefaultValue() {
            return (_default) ? _trueValue : _falseValue;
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
            // Text matching neither TrueValue nor FalseValue leaves the default unchanged. If both
            // texts are equal, the true branch wins.
            if (yDefault == _trueValue) {
                _default = true;
            }
            else if (yDefault == _falseValue) {
                _default = false;
            }
        }

        /// <summary>
        /// Typensichere Value-Eigenschaftsfunktion für Variablentyp Boolean
        /// </summary>
        /// <returns></returns>
        public bool GetValueTypeSafe() {
            // Exact, case-sensitive match against TrueValue; every other text, including
            // FalseValue and an empty value, reads as false.
            return (Value.Value == TrueValue);
        }

        /// <summary>
        /// Typensichere Value-Eigenschaftsfunktion für Variablentyp Boolean
        /// </summary>
        /// <returns></returns>
        public void SetValueTypeSafe(bool yBoolean) {
            // The stored value is the text, so changing TrueValue or FalseValue later makes
            // earlier stored values read differently.
            Value.Value = yBoolean ? TrueValue : FalseValue;
        }

        /// <summary>
        /// Überprüft den Variablenwert auf Prüfkriterien
        /// </summary>
        /// <param name="yListener">Prüffehler-Auflistungsobjekt</param>
        /// <returns></returns>
        public override bool ValidateValue(CheckErrorListener yListener) {
            return base.ValidateValue(yListener);
        }

        /// <summary>
        /// Überprüft die Variablendefinition auf korrekte Eingaben
        /// </summary>
        /// <param name="yListener">Prüffehler-Auflistungsobjekt</param>
        /// <returns></returns>
        public override bool ValidateDefinition(CheckErrorListener yListener) {
            return base.ValidateDefinition(yListener);
        }

        /// <summary>
        /// Enthaltene Tag-Namen listen
        /// </summary>
        /// <returns></returns>
        public override string[] GetAllContainedTagNames() {
            List<string> tagNames = new List<string>(base.GetAllContainedTagNames());
            // Tags in both formatted texts are collected together with the base tags; the list is
            // then passed through PELMETRADecollateList.
            tagNames.AddRange(Windows.Forms.DocumentTags.PELMETRADocumentTagDescriptor.GetAllContainedTagNames(FalseFormattedValue));
            tagNames.AddRange(Windows.Forms.DocumentTags.PELMETRADocumentTagDescriptor.GetAllContainedTagNames(TrueFormattedValue));
            return tagNames.PELMETRADecollateList();
        }

        #region IXMLSerializable Members

        /// <summary>
        /// Modifiziertes XML-Template für XML-Serialisierung
        /// 
        /// Hinzugefügt wird Default, TrueValue und FalseValue.
        /// </summary>
        /// <param name="yNode"></param>
        /// <param name="yDocument"></param>
        public override void WriteToXmlNode(XmlNode yNode, XmlDocument yDocument) {
            base.WriteToXmlNode(yNode, yDocument);

            // Attributes equal to the values of a new instance are skipped, so "JA", "NEIN" and
            // false are never written.
            E2KUDVBooleanVariable def = new E2KUDVBooleanVariable();

            if (_default != def._default) {
                XmlHelper.SetAttributeValue("Default", _default, yNode, yDocument);
            }
            if (_trueValue != def._trueValue) {
                XmlHelper.SetAttributeValue("TrueValue", _trueValue, yNode, yDocument);
            }
            if (_falseValue != def._falseValue) {
                XmlHelper.SetAttributeValue("FalseValue", _falseValue, yNode, yDocument);
            }
            if (_trueFormattedValue != def._trueFormattedValue) {
                // The formatted texts go through the multi-line helper rather than plain
                // attributes and must be read back the same way.
                PELMETRAXmlHelper.SetMultiLineString("TrueFormattedValue", _trueFormattedValue, yNode, yDocument);
            }
            if (_falseFormattedValue != def._falseFormattedValue) {
                PELMETRAXmlHelper.SetMultiLineString("FalseFormattedValue", _falseFormattedValue, yNode, yDocument);
            }
            if (_skipEmptyText != def._skipEmptyText) {
                XmlHelper.SetAttributeValue("SkipEmptyText", _skipEmptyText, yNode, yDocument);
            }

        }

        /// <summary>
        /// Modifiziertes XML-Template für XML-Deserialisierung
        /// 
        /// Hinzugefügt wird Default, TrueValue und FalseValue.
        /// </summary>
        /// <param name="yNode"></param>
        public override void ReadFromXmlNode(XmlNode yNode) {
            base.ReadFromXmlNode(yNode);
            E2KUDVBooleanVariable def = new E2KUDVBooleanVariable();

            // Missing attributes fall back to the defaults of a new instance, mirroring the skips
            // in WriteToXmlNode.
            _default = XmlHelper.GetAttributeValue("Default", def._default, yNode);
            _trueValue = XmlHelper.GetAttributeValue("TrueValue", def._trueValue, yNode);
            _falseValue = XmlHelper.GetAttributeValue("FalseValue", def._falseValue, yNode);
            _trueFormattedValue = PELMETRAXmlHelper.GetMultiLineString("TrueFormattedValue", def._trueFormattedValue, yNode);
            _falseFormattedValue = PELMETRAXmlHelper.GetMultiLineString("FalseFormattedValue", def._falseFormattedValue, yNode);
            _skipEmptyText = XmlHelper.GetAttributeValue("SkipEmptyText", def._skipEmptyText, yNode);
        }

        #endregion
    }
    /// <summary>
    /// Repräsentiert eine benutzerdefinierte Variable, die einen Wert mit drei Zuständen fasst
    /// </summary>
    [Serializable]
    public class E2KUDVThreeStateVariable : E2KUDVVariableBase {

        /// <summary>
        /// Art der Variable: Drei Status 
        /// </summary>
        /// <returns></returns>
        protected override E2KUDVDataType GetDataType() {
            return E2KUDVDataType.ThreeState;
        }

        /// <summary>
        /// Typensichere Value-Eigenschaftsfunktion für Variablentyp Three State
        /// </summary>
        /// <returns></returns>
        public override object GetValue() {
            return GetValueTypeSafe();
        }

        /// <summary>
        /// Formatierten Variablenwert holen (für Wert im Dokument)
        /// </summary>
        /// <returns></returns>
        public override string GetDocumentValue() {
            System.Windows.Forms.CheckState state = GetValueTypeSafe();
            // Same precedence as the yes/no variable: formatted text first, then empty or plain
            // text depending on SkipEmptyText.
            if (state == CheckState.Checked) {
                if (_trueFormattedValue != "") return _trueFormattedValue;
                return _skipEmptyText ? "" : _trueValue;
            }
            else if (state == CheckState.Unchecked) {
                if (_falseFormattedValue != "") return _falseFormattedValue;
                return _skipEmptyText ? "" : _falseValue;
            }
            else {
                // Indeterminate and any other CheckState end up here.
                if (_notSetFormattedValue != "") return _notSetFormattedValue;
                return _skipEmptyText ? "" : _notSetValue;
            }
        }

        /// <summary>
        /// Formatierten Variablenwert holen (Wert im Dokument) um ggf. Default-Wert-Text im
        /// Dokument zu unterdrücken
        /// </summary>
        /// <returns></returns>
        internal override string GetFormattedValue() {
            CheckState state = GetValueTypeSafe();
            return (state == CheckState.Checked) ? _trueValue :
                ((state == CheckState.Unchecked) ? _falseValue :
                _notSetValue);
        }

        /// <summary>
        /// The default differs from the yes/no variable: unset rather than false.
        /// </summary>
        private CheckState _default = CheckState.Indeterminate;
        /// <summary>
        /// Default-Wert
        /// </summary>
        public System.Windows.Forms.CheckState Default {
            get { return _default; }
            set { _default = value; }
        }

        private string _trueValue = "JA";
        /// <summary>
        /// Wert, wenn True
        /// </summary>
        public string TrueValue {
            get {
                return _trueValue;
            }
            set {
                _trueValue = value;
            }
        }

        private string _falseValue = "NEIN";
        /// <summary>
        /// Wert, wenn False
        /// </summary>
        public string FalseValue {
            get {
                return _falseValue;
            }
            set {
                _falseValue = value;
            }
        }

        private string _notSetValue = "";
        /// <summary>
        /// Wert, wenn nicht gesetzt
        /// </summary>
        public string NotSetValue {
            get {
                return _notSetValue;
            }
            set {
                _notSetValue = value;
            }
        }

        private string _trueFormattedValue = "";
        /// <summary>
        /// Formatierter Wert, wenn True
        /// </summary>
        public string TrueFormattedValue {
            get {
                return _trueFormattedValue;
            }
            set {
                _trueFormattedValue = value;
            }
        }

        private string _falseFormattedValue = "";
        /// <summary>
        /// Formatierter Wert, wenn False
        /// </summary>
        public string FalseFormattedValue {
            get {
                return _falseFormattedValue;
            }
            set {
                _falseFormattedValue = value;
            }
        }

        private string _notSetFormattedValue = "";
        /// <summary>
        /// Formatierter Wert, wenn nicht gesetzt
        /// </summary>
        public string NotSetFormattedValue {
            get {
                return _notSetFormattedValue;
            }
            set {
                _notSetFormattedValue = value;
            }
        }

        /// <summary>
        /// Left at false by default; WriteToXmlNode compares against a new instance, so the
        /// attribute is written only when true.
        /// </summary>
        private bool _skipEmptyText;
        /// <summary>
        /// Soll bei leerem Wert der Dokumentenwert leer bleiben?
        /// </summary>
        public bool SkipEmptyText {
            get {
                return _skipEmptyText;
            }
            set {
                _skipEmptyText = value;
            }
        }

        /// <summary>
        /// Default-Wert der Variablen
        /// </summary>
        /// <returns></returns>
        protected override string GetDefaultValue() {
            if (_default == CheckState.Checked) return TrueValue;
            if (_default == CheckState.Unchecked) return FalseValue;
            return NotSetValue;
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
            // Reset first, so text matching neither TrueValue nor FalseValue gives Indeterminate.
            // Here the default changes, unlike the yes/no variable, which keeps it.
            _default = CheckState.Indeterminate;
            if (yDefault == _trueValue) {
                _default = CheckState.Checked;
            }
            else if (yDefault == _falseValue) {
                _default = CheckState.Unchecked;
            }
        }

        /// <summary>
        /// Typensichere Value-Eigenschaftsfunktion für Variablentyp Three State
        /// </summary>
        /// <returns></returns>
        public CheckState GetValueTypeSafe() {
            // TrueValue is checked first. If TrueValue and FalseValue are equal, Unchecked can
            // never be read back. With NotSetValue empty, an empty value is Indeterminate.
            if (Value.Value == TrueValue) return CheckState.Checked;
            if (Value.Value == FalseValue) return CheckState.Unchecked;
            return CheckState.Indeterminate;
        }

        /// <summary>
        /// Typensichere Value-Eigenschaftsfunktion für Variablentyp Three State
        /// </summary>
        /// <returns></returns>
        public void SetValueTypeSafe(CheckState yCheckState) {
            switch (yCheckState) {
                case CheckState.Checked:
                    Value.Value = TrueValue;
                    break;
                case CheckState.Unchecked:
                    Value.Value = FalseValue;
                    break;
                // Indeterminate and out-of-range values store NotSetValue. If NotSetValue equals
                // TrueValue or FalseValue, it reads back as that state.
                default:
                    Value.Value = NotSetValue;
                    break;
            }
        }


        /// <summary>
        /// Überprüft den Variablenwert auf Prüfkriterien
        /// </summary>
        /// <param name="yListener">Prüffehler-Auflistungsobjekt</param>
        /// <returns></returns>
        public override bool ValidateValue(CheckErrorListener yListener) {
            return base.ValidateValue(yListener);
        }

        /// <summary>
        /// Überprüft die Variablendefinition auf korrekte Eingaben
        /// </summary>
        /// <param name="yListener">Prüffehler-Auflistungsobjekt</param>
        /// <returns></returns>
        public override bool ValidateDefinition(CheckErrorListener yListener) {
            return base.ValidateDefinition(yListener);
        }

        /// <summary>
        /// Enthaltene Tag-Namen listen
        /// </summary>
        /// <returns></returns>
        public override string[] GetAllContainedTagNames() {
            List<string> tagNames = new List<string>(base.GetAllContainedTagNames());
            tagNames.AddRange(Windows.Forms.DocumentTags.PELMETRADocumentTagDescriptor.GetAllContainedTagNames(FalseFormattedValue));
            tagNames.AddRange(Windows.Forms.DocumentTags.PELMETRADocumentTagDescriptor.GetAllContainedTagNames(TrueFormattedValue));
            tagNames.AddRange(Windows.Forms.DocumentTags.PELMETRADocumentTagDescriptor.GetAllContainedTagNames(NotSetFormattedValue));
            return tagNames.PELMETRADecollateList();
        }

        #region IXMLSerializable Members

        /// <summary>
        /// Modifiziertes XML-Template für XML-Serialisierung
        /// 
        /// Hinzugefügt wird Default, TrueValue und FalseValue.
        /// </summary>
        /// <param name="yNode"></param>
        /// <param name="yDocument"></param>
        public override void WriteToXmlNode(XmlNode yNode, XmlDocument yDocument) {
            base.WriteToXmlNode(yNode, yDocument);

            E2KUDVThreeStateVariable def = new E2KUDVThreeStateVariable();

            if (_default != def._default) {
                // CheckState is saved as its integer value, and ReadFromXmlNode casts it back.
                XmlHelper.SetAttributeValue("Default", (int)_default, yNode, yDocument);
            }
            if (_trueValue != def._trueValue) {
                XmlHelper.SetAttributeValue("TrueValue", _trueValue, yNode, yDocument);
            }
            if (_falseValue != def._falseValue) {
                XmlHelper.SetAttributeValue("FalseValue", _falseValue, yNode, yDocument);
            }
            if (_notSetValue != def._notSetValue) {
                XmlHelper.SetAttributeValue("NotSetValue", _notSetValue, yNode, yDocument);
            }
            if (_trueFormattedValue != def._trueFormattedValue) {
                PELMETRAXmlHelper.SetMultiLineString("TrueFormattedValue", _trueFormattedValue, yNode, yDocument);
            }
            if (_falseFormattedValue != def._falseFormattedValue) {
                PELMETRAXmlHelper.SetMultiLineString("FalseFormattedValue", _falseFormattedValue, yNode, yDocument);
            }
            if (_notSetFormattedValue != def._notSetFormattedValue) {
                PELMETRAXmlHelper.SetMultiLineString("NotSetFormattedValue", _notSetFormattedValue, yNode, yDocument);
            }
            if (_skipEmptyText != def._skipEmptyText) {
                XmlHelper.SetAttributeValue("SkipEmptyText", _skipEmptyText, yNode, yDocument);
            }


        }

        /// <summary>
        /// Modifiziertes XML-Template für XML-Deserialisierung
        /// 
        /// Hinzugefügt wird Default, TrueValue und FalseValue und NotSetValue.
        /// </summary>
        /// <param name="yNode"></param>
        public override void ReadFromXmlNode(XmlNode yNode) {
            base.ReadFromXmlNode(yNode);
            E2KUDVThreeStateVariable def = new E2KUDVThreeStateVariable();

            // The integer is cast without a range check, so an unknown number yields a CheckState
            // outside the defined members.
            _default = (CheckState)XmlHelper.GetAttributeValue("Default", (int)def._default, yNode);
            _trueValue = XmlHelper.GetAttributeValue("TrueValue", def._trueValue, yNode);
            _falseValue = XmlHelper.GetAttributeValue("FalseValue", def._falseValue, yNode);
            _notSetValue = XmlHelper.GetAttributeValue("NotSetValue", def._notSetValue, yNode);
            _trueFormattedValue = PELMETRAXmlHelper.GetMultiLineString("TrueFormattedValue", def._trueFormattedValue, yNode);
            _falseFormattedValue = PELMETRAXmlHelper.GetMultiLineString("FalseFormattedValue", def._falseFormattedValue, yNode);
            _notSetFormattedValue = PELMETRAXmlHelper.GetMultiLineString("NotSetFormattedValue", def._notSetFormattedValue, yNode);
            _skipEmptyText = XmlHelper.GetAttributeValue("SkipEmptyText", def._skipEmptyText, yNode);
        }

        #endregion
    }
}
