/*
 * Defines a text variable whose value may span several lines. It checks length and emptiness
 * against its own settings, both when a value is entered and when the definition itself is
 * checked. It reports the tag names used in its current and default text. It reads and writes its
 * settings as XML, where the default text goes through the multi-line helper and every other
 * setting is an attribute. Only settings that differ from a freshly created instance are written,
 * and reading falls back to those same values.
 */
using System;
using System.Collections.Generic;
using CALNETEC.Common;
using System.Xml;
using CALNETEC.Common.Exceptions;
using CALNETEC.Windows.Forms.DocumentTags;

namespace CALNETEC.Windows.Forms.UserDefinedVariables
{
    [Serializable()]
    public class E2KUDVMultiLineTextVariable : E2KUDVVariableBase
    {
        #region ********** DataType **********

        protected override E2KUDVDataType GetDataType()
        {
            return E2KUDVDataType.MultiLineText;
        }

        public override object GetValue()
        {
            return GetValueTypeSafe();
        }
                          
        #endregion

        #region ********** Fields **********

        /// <summary>
        /// Default text; it may contain tag names, in which case ValidateDefinition skips its
        /// length checks.
        /// </summary>
        private string _default = "";
        /// <summary>
        /// Zero means no upper limit, because both length checks only apply when MaxLength is above
        /// zero.
        /// </summary>
        private int _maxLength = 0;
        private int _minLength = 0;
        private bool _allowEmpty = true;
        /// <summary>
        /// Stored and serialized here, and written only when it differs from CR LF; nothing in this
        /// class splits or joins text with it.
        /// </summary>
        private string _separator = "\r\n";

        #endregion

        #region ********** Base Elements **********


        protected override string GetDefaultValue()
        {
            return _default;
        }

        /// <summary>
        /// Always true for this type, even when the default text is empty.
        /// </summary>
        public override bool HasDefaultValue()
        {
            return true;
        }

        public override void SetDefaultValue(string yDefault)
        {
            _default = yDefault;
        }

        /// <summary>
        /// Reads the string inside the Value object, so it needs a Value to be present.
        /// </summary>
        public string GetValueTypeSafe()
        {
            return Value.Value;			// klappt nur bei E2KUDVMultiLineTextVariable anders bei Subklassen implementiert
        }

        public void SetValueTypeSafe(string yString)
        {
            Value.Value = yString;		// klappt nur bei E2KUDVMultiLineTextVariable anders bei Subklassen implementiert
        }

        #endregion

        #region Eigenschaften

        /// <summary>
        /// Liefert/Legt die Default-Wert
        /// </summary>
        public string Default
        {
            get { return _default; }
            set { _default = value; }
        }

        /// <summary>
        /// Liefert/Legt die Bis-Länge
        /// </summary>
        public int MaxLength
        {
            get { return _maxLength; }
            set { _maxLength = value; }
        }

        /// <summary>
        /// Liefert/Legt die Von-Länge
        /// </summary>
        public int MinLength
        {
            get { return _minLength; }
            set { _minLength = value; }
        }


        /// <summary>
        /// Liefert/Legt die Einstellung, ob die Variable leer sein darf
        /// </summary>
        public bool AllowEmpty
        {
            get { return _allowEmpty; }
            set { _allowEmpty = value; }
        }
		   
        public string Separator
        {
            get { return _separator; }
            set { _separator = value; }
        }

		#endregion

        #region ********** ValidateValue **********

        /// <summary>
        /// An empty value skips both length checks, so with AllowEmpty set, an empty text passes
        /// even when MinLength is above zero. Text made only of whitespace counts as non-empty
        /// here. Example with MinLength 3 and MaxLength 10: "ab" gets the minimum-length error, 12
        /// characters get the maximum-length error, and "" gets no error unless AllowEmpty is
        /// false.
        /// </summary>
        public override bool ValidateValue(CheckErrorListener yListener)
        {
            string _string = GetValueTypeSafe();

            if (_string == "")
            {
                if (!AllowEmpty)
                {
                    yListener.AddError("Text darf nicht leer sein!");
                }
            }
            else
            {
                if (_string.Length < MinLength)
                {
                    yListener.AddError("Text muss mindestens {0} Zeichen lang sein!", MinLength);
                }

                // When MaxLength is below MinLength, the maximum check is skipped and only the
                // minimum is enforced; ValidateDefinition reports that mismatch separately.
                if ((MaxLength > 0) && (MaxLength >= MinLength) && (_string.Length > MaxLength))
                {
                    yListener.AddError("Text darf maximal {0} Zeichen lang sein!", MaxLength);
                }
            }

            // Errors go to the listener, and the return value is whatever the base check gives
            // after they have been added.
            return base.ValidateValue(yListener);
        }

        #endregion

        #region ********** ValidateDefinition **********

        /// <summary>
        /// When the default contains tag names, every check on this definition is skipped,
        /// including the MaxLength versus MinLength comparison.
        /// </summary>
        public override bool ValidateDefinition(CheckErrorListener yListener)
        {
            if (!DefaultContainsTagName)
            {
                // Example: MinLength 5 with MaxLength 3 is reported, while MaxLength 0 never is,
                // since it means no limit.
                if ((MaxLength > 0) && (MaxLength < MinLength))
                {
                    yListener.AddError("Bis-Länge kleiner als Von-Länge!");
                }

                string _string = Default;
                if (_string != "")
                {
                    if (_string.Length < MinLength)
                    {
                        yListener.AddError("Default-Text muss mindestens {0} Zeichen lang sein!", MinLength);
                    }

                    if ((MaxLength > 0) && (MaxLength >= MinLength) && (_string.Length > MaxLength))
                    {
                        yListener.AddError("Default-Text darf maximal {0} Zeichen lang sein!", MaxLength);
                    }
                }
            }

            return base.ValidateDefinition(yListener);
        }

        #endregion

        #region ********** GetAllTagNames **********

        /// <summary>
        /// Combines the base class's tags with those found in the current document value and in the
        /// default text, then removes repeats through PELMETRADecollateList.
        /// </summary>
        public override string[] GetAllContainedTagNames()
        {
            List<string> _tagNames = new List<string>();

            _tagNames.AddRange(base.GetAllContainedTagNames());

            _tagNames.AddRange(PELMETRADocumentTagDescriptor.GetAllContainedTagNames(GetDocumentValue()));
            _tagNames.AddRange(PELMETRADocumentTagDescriptor.GetAllContainedTagNames(GetDefaultValue()));

            return _tagNames.PELMETRADecollateList();
        }

        #endregion

        #region ********** Network Streaming **********

        public override void ReadFromXmlNode(XmlNode yNode)
        {
            base.ReadFromXmlNode(yNode);

            E2KUDVMultiLineTextVariable _defaults = new E2KUDVMultiLineTextVariable();
            // The default text is read with the multi-line helper rather than as a plain
            // attribute, matching how WriteToXmlNode stores it.
            _default = PELMETRAXmlHelper.GetMultiLineString("Default", _defaults._default, yNode);
            _maxLength = XmlHelper.GetAttributeValue("MaxLength", _defaults._maxLength, yNode);
            _minLength = XmlHelper.GetAttributeValue("MinLength", _defaults._minLength, yNode);
            _allowEmpty = XmlHelper.GetAttributeValue("AllowEmpty", _defaults._allowEmpty, yNode);
            _separator = XmlHelper.GetAttributeValue("Separator", _defaults._separator, yNode);
        }

        public override void WriteToXmlNode(XmlNode yNode, XmlDocument yDocument)
        {
            base.WriteToXmlNode(yNode, yDocument);

            // A fresh instance supplies the default values; any setting equal to them is left out
            // of the node, and ReadFromXmlNode restores it from the same defaults.
            E2KUDVMultiLineTextVariable _defaults = new E2KUDVMultiLineTextVariable();
            if (_default != _defaults._default)
                PELMETRAXmlHelper.SetMultiLineString("Default", _default, yNode, yDocument);

            if (_maxLength != _defaults._maxLength)
                XmlHelper.SetAttributeValue("MaxLength", _maxLength, yNode, yDocument);

            if (_minLength != _defaults._minLength)
                XmlHelper.SetAttributeValue("MinLength", _minLength, yNode, yDocument);

            if (_allowEmpty != _defaults._allowEmpty)
                XmlHelper.SetAttributeValue("AllowEmpty", _allowEmpty, yNode, yDocument);

            if (_separator != _defaults._separator)
                XmlHelper.SetAttributeValue("Separator", _separator, yNode, yDocument);
        }

        #endregion
    }
}
