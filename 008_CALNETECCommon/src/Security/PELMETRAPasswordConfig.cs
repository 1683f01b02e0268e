using System;
using System.Security.Cryptography;
using System.Xml;

using CALNETEC.Common.Exceptions;

namespace CALNETEC.Common.Security
{
    /// <summary>
    /// Holds the password rules: the allowed or required character classes, the length range and
    /// whether the entry must be repeated. Without arguments it defaults to ZLowNum, 6 to 8
    /// characters, with the repeat required.
    /// </summary>
    [Serializable]
    public class PELMETRAPasswordConfig : IXmlNodeSaveable
    {
        /// <summary>
        /// Flags für die im Password zulässigen bzw. geforderten Zeichen
        /// </summary>
        private PELMETRAPasswordFlags _flags = PELMETRAPasswordFlags.ZLowNum;
        /// <summary>
        /// Mindestlänge des zu generierenden Passwords
        /// </summary>
        private int _minLength = 6;
        /// <summary>
        /// Maximale Länge des Passwordes
        /// </summary>
        private int _maxLength = 8;
        /// <summary>
        /// Ist die Passwordwiederholung bei der Eingabe erforderlich?
        /// </summary>
        private bool _repeatInput = true;

        public static PELMETRAPasswordConfig Strong(int yMinLength, int yMaxLength = 0, bool yRepeatInput = true)
        {
            // A maximum of 0 means "same as the minimum", so Strong(8) yields a fixed length of 8.
            // No check is made that an explicit maximum is at least the minimum.
            int vMaxLength = yMaxLength == 0 ? yMinLength : yMaxLength;
            return new PELMETRAPasswordConfig(PELMETRAPasswordFlags.AllStrong, yMinLength, vMaxLength, yRepeatInput);
        }

        public static PELMETRAPasswordConfig ZUpLowNum(int yMinLength, int yMaxLength = 0, bool yRepeatInput = true)
        {
            int vMaxLength = yMaxLength == 0 ? yMinLength : yMaxLength;
            return new PELMETRAPasswordConfig(PELMETRAPasswordFlags.ZUpLowNum, yMinLength, vMaxLength, yRepeatInput);
        }

        public static PELMETRAPasswordConfig ZLowNum(int yMinLength, int yMaxLength = 0, bool yRepeatInput = true)
        {
            int vMaxLength = yMaxLength == 0 ? yMinLength : yMaxLength;
            return new PELMETRAPasswordConfig(PELMETRAPasswordFlags.ZLowNum, yMinLength, vMaxLength, yRepeatInput);
        }




        /// <summary>
        /// Passwort gemäß dieser Konfiguration prüfen
        /// </summary>
        public bool Validate(string yPassword, CheckErrorListener yListener)
        {
            // Checks the single entry only. The overload with a repeat also compares the two
            // entries.
            return PELMETRAPasswordGenerator.Validate(this, yPassword, yListener);
        }

        /// <summary>
        /// Vom Benutzer eingegebene Password auf Gültigkeit prüfen
        /// </summary>
        public bool Validate(string yPassword, string yPasswordRepeat, CheckErrorListener yListener)
        {
            return PELMETRAPasswordGenerator.Validate(this, yPassword, yPasswordRepeat, yListener);
        }




        /// <summary>
        ///  Initialisiert die PELMETRAPasswordConfig-Instanz mit den angegebenen Parametern.
        /// </summary>
        /// <param name="yFlags">Die Flags, die angeben, welche Zeichen im Kennwort enthalten sein müssen.</param>
        /// <param name="yMinLength">Die minimale Länge des Kennworts.</param>
        /// <param name="yMaxLength">Die maximale Länge des Kennworts.</param>
        /// <param name="yRepeatInput">Gibt an, ob das Kennwort zweimal eingegeben werden muss.</param>
        /// <remarks>
        /// Der Konstruktor initialisiert die Felder der PELMETRAPasswordConfig-Instanz mit den angegebenen Parametern.
        /// Der Standardkonstruktor wird aufgerufen, um sicherzustellen, dass die Instanz korrekt initialisiert wird.
        /// </remarks>
        public PELMETRAPasswordConfig(PELMETRAPasswordFlags yFlags, int yMinLength, int yMaxLength, bool yRepeatInput) : this()
        {
            _flags = yFlags;
            _minLength = yMinLength;
            _maxLength = yMaxLength;
            _repeatInput = yRepeatInput;
        }
        /// <summary>
        /// Standardkonstruktor.
        /// </summary>
        public PELMETRAPasswordConfig()
        {
        }

        /// <summary>
        /// Gibt eine Zeichenfolge zurück, die die Konfiguration des Passwortgenerators darstellt.
        /// </summary>
        /// <returns>Eine Zeichenfolge, die die Konfiguration des Passwortgenerators darstellt.</returns>
        public override string ToString()
        {
            return GetParamsFormatted();
        }

        /// <summary>
        ///  Gibt eine formatierte Zeichenfolge zurück, die minimale Länge, maximale Länge und die gesetzten Flags anzeigt.
        /// </summary>
        /// <returns>Eine formatierte Zeichenfolge, die minimale Länge, maximale Länge und die gesetzten Flags anzeigt.</returns>
        public string GetParamsFormatted()
        {
            string vParams = "";
            // The trailing space before the first ",XX" tag gives output like "Min:6 Max:8
            // ,LC,NR". Trim only removes the space when no flag is set.
            vParams = string.Format("Min:{0} Max:{1} ", _minLength, _maxLength);

            if (_flags.HasFlag(PELMETRAPasswordFlags.Uppercase))
                vParams += ",UC";

            if (_flags.HasFlag(PELMETRAPasswordFlags.Lowercase))
                vParams += ",LC";

            if (_flags.HasFlag(PELMETRAPasswordFlags.Numerics))
                vParams += ",NR";

            if (_flags.HasFlag(PELMETRAPasswordFlags.SpecialsLight))
                vParams += ",S1";

            if (_flags.HasFlag(PELMETRAPasswordFlags.SpecialsStrong))
                vParams += ",S2";

            if (_flags.HasFlag(PELMETRAPasswordFlags.AllowAmbigious))
                vParams += ",AM";

            return vParams.Trim();
        }

        /// <summary>
        ///  Liest die Eigenschaften der PELMETRAPasswordConfig-Instanz aus einem XML-Knoten.
        /// </summary>
        /// <param name="yNode">XML-Knoten, aus dem die Eigenschaften gelesen werden sollen.</param>
        public virtual void ReadFromXmlNode(XmlNode yNode)
        {
            // A fresh default instance supplies the fallback for each attribute, so a missing
            // attribute takes the field initialiser's value, not the value this instance held
            // before.
            PELMETRAPasswordConfig vProps = new PELMETRAPasswordConfig();

            // Flags is stored as its integer value, so renumbering the enum members would change
            // the meaning of existing XML.
            _flags = (PELMETRAPasswordFlags)XmlHelper.GetAttributeValue("Flags", (int)vProps._flags, yNode);
            _minLength = XmlHelper.GetAttributeValue("MinLength", vProps._minLength, yNode);
            _maxLength = XmlHelper.GetAttributeValue("MaxLength", vProps._maxLength, yNode);
            _repeatInput = XmlHelper.GetAttributeValue("RepeatInput", vProps._repeatInput, yNode);
        }


        /// <summary>
        ///  Schreibt die Eigenschaften der PELMETRAPasswordConfig-Instanz in einen XML-Knoten.
        /// </summary>
        /// <param name="yNode">XML-Knoten, in den die Eigenschaften geschrieben werden sollen.</param>
        /// <param name="yDocument">XML-Dokument, in dem der XML-Knoten enthalten ist.</param>
        public virtual void WriteToXmlNode(XmlNode yNode, XmlDocument yDocument)
        {
            // The attribute names here must match those in ReadFromXmlNode, or saved values fall
            // back to the defaults when read back.
            XmlHelper.SetAttributeValue("Flags", (int)_flags, yNode, yDocument);
            XmlHelper.SetAttributeValue("MinLength", _minLength, yNode, yDocument);
            XmlHelper.SetAttributeValue("MaxLength", _maxLength, yNode, yDocument);
            XmlHelper.SetAttributeValue("RepeatInput", _repeatInput, yNode, yDocument);
        }



        /// <summary>
        ///  Liest oder schreibt das Flags-Feld der PELMETRAPasswordConfig-Instanz.
        /// </summary>
        public PELMETRAPasswordFlags Flags
        {
            get { return _flags; }
            set { _flags = value; }
        }

        /// <summary>
        /// Liest oder schreibt die minimale Länge des Passworts mit der PELMETRAPasswordConfig-Instanz.
        /// </summary>
        public int MinLength
        {
            get { return _minLength; }
            set { _minLength = value; }
        }

        /// <summary>
        /// Liest oder schreibt die maximale Länge des Passworts mit der PELMETRAPasswordConfig-Instanz.
        /// </summary>
        public int MaxLength
        {
            get { return _maxLength; }
            set { _maxLength = value; }
        }

        public bool RepeatInput
        {
            get { return _repeatInput; }
            set { _repeatInput = value; }
        }
    }
}
