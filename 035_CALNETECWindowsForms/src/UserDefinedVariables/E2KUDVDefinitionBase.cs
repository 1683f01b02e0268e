/*
 * Base class for user-defined variables, groups and messages. It keeps the shared settings (name,
 * caption, help text, scope, visibility, pre-merge flag, initial tag name), the link to the parent
 * group and a lazily built current value, and it stores the shared settings as XML attributes.
 * NewDefinition is the factory that picks the subclass for a data type. Subclasses supply the data
 * type, default value, formatted value and validation through the virtual members, whose base
 * versions return Undefined, "" or only the listener's state. ImportFrom copies another definition
 * by writing it to XML and reading it back, and every read drops the current value so it is
 * rebuilt from the default.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC.Windows.Forms.DocumentTags;

namespace CALNETEC.Windows.Forms.UserDefinedVariables
{
    /// <summary>
    /// Gemeinsame Basis aller benutzerdefinierten Variablen, Gruppen und Meldungen: Name,
    /// Beschriftung, Hilfetext, Gültigkeitsbereich, Wert und die Einordnung in die Gruppen-Hierarchie.
    /// </summary>
    [Serializable()]
    public class E2KUDVDefinitionBase : IXmlNodeSaveable, IIDTaintedObject
    {
        #region ********** Fields **********

        /// <summary>
        /// Set once per instance and never changed in this class, since there is no setter and the
        /// XML methods neither write nor read it; a definition read from XML or filled by
        /// ImportFrom keeps the ID it was created with.
        /// </summary>
        private Guid _id = Guid.NewGuid();
        private string _name = "";
        private string _caption = "";
        private string _helpText = "";
        /// <summary>
        /// Stays Undefined until set; NewDefinition always sets it from its yScope argument.
        /// </summary>
        private E2KUDVScopeType _scopeTyp = E2KUDVScopeType.Undefined;
        private bool _invisible = false;
        private bool _preMerge = false;
        private string _initialTagName = "";
        private E2KUDVGroupDefinition _parent = null;
        /// <summary>
        /// Wird erst beim ersten Zugriff mit dem Default-Wert angelegt, damit die Subklassen ihren
        /// Default zuvor aus dem Xml lesen können.
        /// </summary>
        private E2KUDVValue _value = null;

        #endregion

        #region ********** Construction **********

        /// <summary>
        /// Leaves every field at its initial value; ScopeTyp stays Undefined until set.
        /// </summary>
        public E2KUDVDefinitionBase()
        {
        }

        /// <summary>
        /// Legt eine leere Definition des Datentyps an; ein unbekannter Datentyp ergibt eine
        /// <see cref="E2KUDVDefinitionBase"/>.
        /// </summary>
        public static E2KUDVDefinitionBase NewDefinition(E2KUDVDataType yDataType, E2KUDVScopeType yScope)
        {
            // Each listed data type maps to its own subclass; Undefined and any other value fall
            // to the base class, whose DataType is then Undefined and not the requested type.
            // Example: (Integer, Public) gives an E2KUDVIntegerVariable with ScopeTyp Public.
            E2KUDVDefinitionBase def;
            switch (yDataType)
            {
                case E2KUDVDataType.Group:
                    def = new E2KUDVGroupDefinition();
                    break;
                case E2KUDVDataType.Text:
                    def = new E2KUDVTextVariable();
                    break;
                case E2KUDVDataType.Integer:
                    def = new E2KUDVIntegerVariable();
                    break;
                case E2KUDVDataType.Currency:
                    def = new E2KUDVCurrencyVariable();
                    break;
                case E2KUDVDataType.Double:
                    def = new E2KUDVDoubleVariable();
                    break;
                case E2KUDVDataType.Date:
                    def = new E2KUDVDateVariable();
                    break;
                case E2KUDVDataType.Boolean:
                    def = new E2KUDVBooleanVariable();
                    break;
                case E2KUDVDataType.ThreeState:
                    def = new E2KUDVThreeStateVariable();
                    break;
                case E2KUDVDataType.SingleSelection:
                    def = new E2KUDVSingleSelectionVariable();
                    break;
                case E2KUDVDataType.MultiSelection:
                    def = new E2KUDVMultiSelectionVariable();
                    break;
                case E2KUDVDataType.MultiLineText:
                    def = new E2KUDVMultiLineTextVariable();
                    break;
                case E2KUDVDataType.Message:
                    def = new E2KUDVMessageDefinition();
                    break;
                default:
                    def = new E2KUDVDefinitionBase();
                    break;
            }
            def.ScopeTyp = yScope;
            return def;
        }

        #endregion

        #region ********** Properties **********

        public Guid ID
        {
            get { return _id; }
        }

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        /// <summary>
        /// Der Name in Tag-Klammern, so wie er im Dokument steht (z.B. "«NAME»").
        /// </summary>
        public string TagName
        {
            get { return PELMETRADocumentTagDescriptor.HullTagName(_name); }
        }

        public string Caption
        {
            get { return _caption; }
            set { _caption = value; }
        }

        public string HelpText
        {
            get { return _helpText; }
            set { _helpText = value; }
        }

        public E2KUDVScopeType ScopeTyp
        {
            get { return _scopeTyp; }
            set { _scopeTyp = value; }
        }

        /// <summary>
        /// Lokale Variablen werden nie abgefragt.
        /// </summary>
        public bool IsLocal
        {
            // Only the Local scope counts; Undefined and Public both give false.
            get { return _scopeTyp == E2KUDVScopeType.Local; }
        }

        /// <summary>
        /// Variable wird beim Abfragen nicht angezeigt.
        /// </summary>
        public bool Invisible
        {
            get { return _invisible; }
            set { _invisible = value; }
        }

        public virtual bool Visible
        {
            // Reads and writes the same _invisible field as Invisible, inverted; Invisible itself
            // is not virtual and always reports the field.
            get { return !_invisible; }
            set { _invisible = !value; }
        }

        public bool PreMerge
        {
            get { return _preMerge; }
            set { _preMerge = value; }
        }

        public string InitialTagName
        {
            get { return _initialTagName; }
            set { _initialTagName = value; }
        }

        public E2KUDVGroupDefinition Parent
        {
            get { return _parent; }
            set { _parent = value; }
        }

        /// <summary>
        /// Oberste Gruppe der Hierarchie; null, solange die Definition keiner Gruppe angehört.
        /// </summary>
        public E2KUDVGroupDefinition Root
        {
            get
            {
                // Walks up the parent chain until a group without a parent. Example: a definition
                // in G1, where G1 sits in R and R has no parent, starts at G1, moves to R and
                // returns R. A definition with no parent, such as the top group itself, gets null
                // and not itself.
                E2KUDVGroupDefinition root = _parent;
                while ((root != null) && (root.Parent != null))
                {
                    root = root.Parent;
                }
                return root;
            }
        }

        /// <summary>
        /// Der aktuelle Wert; trägt immer den Namen der Definition.
        /// </summary>
        public E2KUDVValue Value
        {
            get
            {
                // Built only on first access, from GetDefaultValue, so a subclass can read its
                // default from XML first; assigning null makes the next get rebuild it from the
                // default.
                if (_value == null)
                {
                    _value = new E2KUDVValue(_name, GetDefaultValue());
                }
                // Refreshed on every get, so a renamed definition or an assigned value object
                // always carries the current Name.
                _value.Name = _name;
                return _value;
            }
            set { _value = value; }
        }

        public string DefaultValue
        {
            get { return GetDefaultValue(); }
        }

        /// <summary>
        /// Der Default-Wert enthält einen Tag und ist daher erst beim Mischen bekannt.
        /// </summary>
        public bool DefaultContainsTagName
        {
            // True as soon as at least one tag name is found in the default value.
            get { return PELMETRADocumentTagDescriptor.GetAllContainedTagNames(GetDefaultValue()).Length > 0; }
        }

        #endregion

        #region ********** DataType **********

        protected virtual E2KUDVDataType GetDataType()
        {
            return E2KUDVDataType.Undefined;
        }

        public E2KUDVDataType DataType
        {
            get { return GetDataType(); }
        }

        public string DataTypeText
        {
            // The enum member's name, e.g. "Integer"; the edit dialog shows it in its type list.
            get { return DataType.ToString(); }
        }

        public string DataTypeDescription
        {
            get
            {
                // Fixed German texts per data type; Undefined and any unlisted value give "".
                switch (DataType)
                {
                    case E2KUDVDataType.Group:
                        return "Gruppe von Variablen";
                    case E2KUDVDataType.Text:
                        return "Einzeiliger Text";
                    case E2KUDVDataType.Integer:
                        return "Ganze Zahl";
                    case E2KUDVDataType.Currency:
                        return "Betrag";
                    case E2KUDVDataType.Double:
                        return "Dezimalzahl";
                    case E2KUDVDataType.Date:
                        return "Datum";
                    case E2KUDVDataType.Boolean:
                        return "Ja/Nein";
                    case E2KUDVDataType.ThreeState:
                        return "Ja/Nein/Nicht gesetzt";
                    case E2KUDVDataType.SingleSelection:
                        return "Auswahl eines Elements aus einer Liste";
                    case E2KUDVDataType.MultiSelection:
                        return "Auswahl mehrerer Elemente aus einer Liste";
                    case E2KUDVDataType.MultiLineText:
                        return "Mehrzeiliger Text";
                    case E2KUDVDataType.Message:
                        return "Meldung (Info/Warnung/Fehler)";
                    default:
                        return "";
                }
            }
        }

        public bool IsGroup
        {
            // These checks go by the runtime type, not by DataType, so they hold for every
            // subclass of the named types.
            get { return this is E2KUDVGroupDefinition; }
        }

        public bool IsMessage
        {
            get { return this is E2KUDVMessageDefinition; }
        }

        public bool IsVariable
        {
            get { return this is E2KUDVVariableBase; }
        }

        /// <summary>
        /// Each As property returns null when the definition is not of that type.
        /// </summary>
        public E2KUDVGroupDefinition AsGroup { get { return this as E2KUDVGroupDefinition; } }
        public E2KUDVMessageDefinition AsMessage { get { return this as E2KUDVMessageDefinition; } }
        public E2KUDVVariableBase AsVariable { get { return this as E2KUDVVariableBase; } }
        public E2KUDVTextVariable AsText { get { return this as E2KUDVTextVariable; } }
        public E2KUDVMultiLineTextVariable AsMultiLineText { get { return this as E2KUDVMultiLineTextVariable; } }
        public E2KUDVIntegerVariable AsInteger { get { return this as E2KUDVIntegerVariable; } }
        public E2KUDVCurrencyVariable AsCurrency { get { return this as E2KUDVCurrencyVariable; } }
        public E2KUDVDoubleVariable AsDouble { get { return this as E2KUDVDoubleVariable; } }
        public E2KUDVDateVariable AsDate { get { return this as E2KUDVDateVariable; } }
        public E2KUDVBooleanVariable AsBoolean { get { return this as E2KUDVBooleanVariable; } }
        public E2KUDVThreeStateVariable AsThreeState { get { return this as E2KUDVThreeStateVariable; } }
        public E2KUDVSingleSelectionVariable AsSingleSelection { get { return this as E2KUDVSingleSelectionVariable; } }
        public E2KUDVMultiSelectionVariable AsMultiSelection { get { return this as E2KUDVMultiSelectionVariable; } }

        #endregion

        #region ********** Path **********

        /// <summary>
        /// Pfad der übergeordneten Gruppen unterhalb der Wurzel, z.B. ".Gruppe1.Gruppe2"; "." auf
        /// oberster Ebene.
        /// </summary>
        public string GetPath()
        {
            // Collects the names of the parent groups while each one still has a parent, so the
            // top group is left out, and so is the definition's own name. Example: a definition in
            // G2, where G2 is in G1 and G1 is in the top group R, collects G2, then puts G1 in
            // front, then stops at R and returns ".G1.G2"; directly under R or without any parent,
            // the loop never runs and the result is ".".
            List<string> _names = new List<string>();
            E2KUDVGroupDefinition group = _parent;
            while ((group != null) && (group.Parent != null))
            {
                _names.Insert(0, group.Name);
                group = group.Parent;
            }
            return "." + string.Join(".", _names.ToArray());
        }

        #endregion

        #region ********** Values **********

        public virtual object GetValue()
        {
            // The base returns the value's text as an object; subclasses may override it to return
            // a typed value.
            return Value.Value;
        }

        internal virtual string GetFormattedValue()
        {
            return Value.Value;
        }

        /// <summary>
        /// Der Wert, wie er im Dokument erscheint.
        /// </summary>
        public virtual string GetDocumentValue()
        {
            // Defaults to the formatted value.
            return GetFormattedValue();
        }

        protected virtual string GetDefaultValue()
        {
            // The base has no default; this "" also makes HasDefaultValue false and is the value a
            // fresh Value starts with.
            return "";
        }

        public virtual bool HasDefaultValue()
        {
            return GetDefaultValue() != "";
        }

        /// <summary>
        /// Does nothing in the base, so a base definition keeps its empty default.
        /// </summary>
        public virtual void SetDefaultValue(string yDefault)
        {
        }

        /// <summary>
        /// Setzt den Wert auf den Default-Wert zurück.
        /// </summary>
        public void RefreshFromDefaultValue()
        {
            // Goes through the Value getter, so a missing value is first created and then set to
            // the same default.
            Value.Value = GetDefaultValue();
        }

        public virtual bool ShowInitialTag()
        {
            return true;
        }

        #endregion

        #region ********** Validation **********

        public virtual bool ValidateValue(CheckErrorListener yListener)
        {
            // The base adds no errors itself; the result is false as soon as the passed listener
            // already holds errors, including ones added before this call.
            return !yListener.HasErrors();
        }

        public virtual bool ValidateDefinition(CheckErrorListener yListener)
        {
            return !yListener.HasErrors();
        }

        public bool IsValueValid()
        {
            // A fresh listener, so only errors found for this definition count.
            return ValidateValue(new CheckErrorListener());
        }

        /// <summary>
        /// Fehler der Wertprüfung, zeilenweise; "" wenn der Wert gültig ist.
        /// </summary>
        public string GetValidationErrorValue()
        {
            CheckErrorListener listener = new CheckErrorListener();
            ValidateValue(listener);
            return listener.ToString(CheckErrorTyp.Error);
        }

        /// <summary>
        /// Fehler der Definitionsprüfung, zeilenweise; "" wenn die Definition gültig ist.
        /// </summary>
        public string GetValidationErrorDefinition()
        {
            CheckErrorListener listener = new CheckErrorListener();
            ValidateDefinition(listener);
            return listener.ToString(CheckErrorTyp.Error);
        }

        #endregion

        #region ********** Tags **********

        public virtual string[] GetAllContainedTagNames()
        {
            // The base looks for tags only in InitialTagName.
            return PELMETRADocumentTagDescriptor.GetAllContainedTagNames(_initialTagName);
        }

        #endregion

        #region ********** ImportFrom **********

        /// <summary>
        /// Übernimmt die Daten einer anderen Definition über Xml.
        /// </summary>
        public virtual void ImportFrom(E2KUDVDefinitionBase yAnother)
        {
            // Only what WriteToXmlNode writes and ReadFromXmlNode reads is copied, so ID and
            // Parent stay as they are here, and the value is rebuilt from the new default on its
            // next access.
            XmlHelper.ImportDataByXML(yAnother, this);
        }

        #endregion

        #region ********** Network Streaming **********

        public virtual void ReadFromXmlNode(XmlNode yNode)
        {
            // A fresh base instance used only for its field initial values, which serve as
            // fallbacks for missing attributes: "" for the texts, false for the flags and
            // Undefined for the scope.
            E2KUDVDefinitionBase tStd = new E2KUDVDefinitionBase();

            _name = XmlHelper.GetAttributeValue("Name", tStd._name, yNode);
            _caption = XmlHelper.GetAttributeValue("Caption", tStd._caption, yNode);
            _helpText = PELMETRAXmlHelper.GetMultiLineString("HelpText", tStd._helpText, yNode);
            _scopeTyp = PELMETRAXmlHelper.GetEnum<E2KUDVScopeType>("ScopeTyp", tStd._scopeTyp, yNode);
            _invisible = XmlHelper.GetAttributeValue("Invisible", tStd._invisible, yNode);
            _preMerge = XmlHelper.GetAttributeValue("PreMerge", tStd._preMerge, yNode);
            _initialTagName = PELMETRAXmlHelper.GetMultiLineString("InitialTagName", tStd._initialTagName, yNode);
            // Der Wert wird beim nächsten Zugriff aus dem (neu gelesenen) Default gebildet.
            _value = null;
        }

        public virtual void WriteToXmlNode(XmlNode yNode, XmlDocument yDocument)
        {
            // Name, Caption and ScopeTyp are always written; the other attributes only when they
            // differ from the initial values. Reading a missing attribute gives that same initial
            // value back, so a round trip keeps them, e.g. Invisible false is left out and read
            // back as false.
            E2KUDVDefinitionBase tStd = new E2KUDVDefinitionBase();

            XmlHelper.SetAttributeValue("Name", _name, yNode, yDocument);
            XmlHelper.SetAttributeValue("Caption", _caption, yNode, yDocument);
            if (_helpText != tStd._helpText) { PELMETRAXmlHelper.SetMultiLineString("HelpText", _helpText, yNode, yDocument); }
            PELMETRAXmlHelper.SetEnum<E2KUDVScopeType>("ScopeTyp", _scopeTyp, yNode, yDocument);
            if (_invisible != tStd._invisible) { XmlHelper.SetAttributeValue("Invisible", _invisible, yNode, yDocument); }
            if (_preMerge != tStd._preMerge) { XmlHelper.SetAttributeValue("PreMerge", _preMerge, yNode, yDocument); }
            if (_initialTagName != tStd._initialTagName) { PELMETRAXmlHelper.SetMultiLineString("InitialTagName", _initialTagName, yNode, yDocument); }
        }

        #endregion
    }
}
