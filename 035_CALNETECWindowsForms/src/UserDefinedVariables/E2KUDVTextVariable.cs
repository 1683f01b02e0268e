/*
 * Defines a single-line text variable that keeps its value as a string inside the Value object. It
 * checks length and emptiness against its own minimum, maximum and AllowEmpty settings, once for
 * an entered value and once for the definition's default text. It reports the tag names in its
 * current and default text. All settings are stored as XML attributes, written only when they
 * differ from a fresh instance, so reading restores any missing setting to that instance's value.
 */
using System;
using System.Collections.Generic;
using CALNETEC.Common;
using System.Xml;
using CALNETEC.Windows.Forms.DocumentTags;
using CALNETEC.Common.Exceptions;

namespace CALNETEC.Windows.Forms.UserDefinedVariables
{
    [Serializable()]
    public class E2KUDVTextVariable : E2KUDVVariableBase
    {
        #region ********** Datentyp **********

        protected override E2KUDVDataType GetDataType()
        {
            return E2KUDVDataType.Text;
        }

        public override object GetValue()
        {
            return GetValueTypeSafe();
        }

        #endregion

        #region ********** Fields **********

        /// <summary>
        /// Default text; when it contains tag names, ValidateDefinition skips its checks entirely.
        /// </summary>
        private string _default = "";
        /// <summary>
        /// Zero disables the upper limit, because both length checks require MaxLength above zero.
        /// </summary>
        private int _maxLength = 0;
        private int _minLength = 0;
        /// <summary>
        /// Only decides whether an empty string is accepted; whitespace is not trimmed before the
        /// check.
        /// </summary>
        private bool _allowEmpty = true;

        #endregion

        #region ********** Grundelemente **********

        /// <summary>
        /// HasDefaultValue is not overridden here, so whether a default counts as present is up to
        /// the base class.
        /// </summary>
        protected override string GetDefaultValue()
        {
            return _default;
        }

        public override void SetDefaultValue(string yDefault)
        {
            _default = yDefault;
        }

        public string GetValueTypeSafe()
        {
            return Value.Value;			// klappt nur bei E2KUDVTextVariable anders bei Subklassen implementiert
        }

        public void SetValueTypeSafe(string yString)
        {
            Value.Value = yString;		// klappt nur bei E2KUDVTextVariable anders bei Subklassen implementiert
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
		#endregion

        #region ********** ValidateValue **********

        /// <summary>
        /// An empty string skips the length checks, so MinLength only applies to non-empty text.
        /// Example with MinLength 2 and MaxLength 5: "a" fails the minimum, "abcdef" fails the
        /// maximum, and "" passes unless AllowEmpty is false.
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

                // If MaxLength is below MinLength, the maximum check is dropped here and the
                // mismatch is left for ValidateDefinition to report.
                if ((MaxLength > 0) && (MaxLength >= MinLength) && (_string.Length > MaxLength))
                {
                    yListener.AddError("Text darf maximal {0} Zeichen lang sein!", MaxLength);
                }
            }

            return base.ValidateValue(yListener);
        }

        #endregion

        #region ********** ValidateDefinition **********

        public override bool ValidateDefinition(CheckErrorListener yListener)
        {
            // A default that contains tag names turns off every check below, including the check
            // on the bounds themselves.
            if (!DefaultContainsTagName)
            {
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

                    // Uses the same rule as ValidateValue, so a default that passes here also
                    // passes as an entered value with the same length settings.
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
        /// Merges the base class's tags with those in the document value and in the default, then
        /// drops repeats with PELMETRADecollateList.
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

            E2KUDVTextVariable _defaults = new E2KUDVTextVariable();
            // Unlike the multi-line variable, the default is a plain attribute.
            _default = XmlHelper.GetAttributeValue("Default", _defaults._default, yNode);
            _maxLength = XmlHelper.GetAttributeValue("MaxLength", _defaults._maxLength, yNode);
            _minLength = XmlHelper.GetAttributeValue("MinLength", _defaults._minLength, yNode);
            _allowEmpty = XmlHelper.GetAttributeValue("AllowEmpty", _defaults._allowEmpty, yNode);
        }

        public override void WriteToXmlNode(XmlNode yNode, XmlDocument yDocument)
        {
            base.WriteToXmlNode(yNode, yDocument);

            // Each setting is written only when it differs from a fresh instance, and
            // ReadFromXmlNode falls back to the same fresh values, so leaving one out loses
            // nothing.
            E2KUDVTextVariable _defaults = new E2KUDVTextVariable();
            if (_default != _defaults._default)
                XmlHelper.SetAttributeValue("Default", _default, yNode, yDocument);

            if (_maxLength != _defaults._maxLength)
                XmlHelper.SetAttributeValue("MaxLength", _maxLength, yNode, yDocument);

            if (_minLength != _defaults._minLength)
                XmlHelper.SetAttributeValue("MinLength", _minLength, yNode, yDocument);

            if (_allowEmpty != _defaults._allowEmpty)
                XmlHelper.SetAttributeValue("AllowEmpty", _allowEmpty, yNode, yDocument);
        }

        #endregion
    }
}
