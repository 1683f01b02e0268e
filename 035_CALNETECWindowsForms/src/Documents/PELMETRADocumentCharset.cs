/*
 * Checks text one character at a time against a configurable set of allowed characters and reports
 * the bad ones to an error listener. A character is judged first by its Unicode category, each
 * category switched on or off by a flag. Only characters outside every enabled category are looked
 * up in the ValidSymbols list. CheckCharset walks the text through IsValid, records one error per
 * invalid character and merges neighbouring errors into highlight sections.
 */
using System;
using System.Linq;

namespace CALNETEC.Windows.Forms.Documents
{
    /// <summary>
    /// Carries a finished check result to handlers of the edit control's check-ended event; the
    /// result is set once in the constructor and only read afterwards.
    /// </summary>
    public class PELMETRADocumentCheckCharsetEventArgs : EventArgs
    {
        public PELMETRADocumentCheckCharsetEventArgs(PELMETRADocumentCheckCharsetResult yResult)
        {
            _result = yResult;
        }

        private PELMETRADocumentCheckCharsetResult _result;

        public PELMETRADocumentCheckCharsetResult Result
        {
            get { return _result; }
        }

    }

    /// <summary>
    /// All category flags start true and the symbol list starts empty, so a new instance accepts
    /// letters, digits, blanks, tabs, separators and punctuation but rejects symbol-category
    /// characters such as '+' or '€'.
    /// </summary>
    [Serializable()]
    public class PELMETRADocumentCharset : IE2KDocumentCharset
    {
        public const string SYSTEM_PUNCTUATIONS = ".,:;{}()[]/#_!-?&*'%\\\"";
        public const string STANDARD_SYMBOLS    = "<>=+|~^°§$`´@€";

        public static PELMETRADocumentCharset New(String yValidChars)
        {
            return new PELMETRADocumentCharset(yValidChars);
        }


        /// <summary>
        /// Builds a new instance on every access, so changes made to one Empty result never show up
        /// in a later one.
        /// </summary>
        public static PELMETRADocumentCharset Empty
        {
            get { return new PELMETRADocumentCharset(); }
        }


        private string _name = "";
        private string _validSymbols = "";
        private bool _numbers = true;
        private bool _digits = true;
        private bool _uppers = true;
        private bool _lowers = true;
        private bool _blanks = true;
        private bool _separators = true;
        private bool _punctuations = true;
        private bool _tabs = true;
        private bool _usePunctuations = true;

        public PELMETRADocumentCharset() : base() { }
        public PELMETRADocumentCharset(String yValidChars) : base()
        {
            _validSymbols = yValidChars;
        }

        /// <summary>
        /// Looks only in the ValidSymbols string, not in the category flags; a letter reports false
        /// here even though IsValid accepts it.
        /// </summary>
        public bool Contains(Char yChar)
        {
            return ValidSymbols.Contains(yChar);
        }


        /// <summary>
        /// Empties only the symbol list; the category flags keep their values.
        /// </summary>
        public void Clear()
        {
            ValidSymbols = "";   
        }


        /// <summary>
        /// Appends without checking for duplicates; a repeated character changes nothing for
        /// Contains.
        /// </summary>
        public void AddSymbolChar(char yChar)
        {
            ValidSymbols += yChar.ToString();
        }


        public void AddSymbolChars(String yString)
        {
            ValidSymbols += yString;
        }
        

        public bool LettersUpper
        {
            get { return _uppers; }
            set { _uppers = value; }
        }


        public bool LettersLower
        {
            get { return _lowers; }
            set { _lowers = value; }
        }


        /// <summary>
        /// Reads true only when both cases are allowed; setting it writes the same value to both
        /// case flags.
        /// </summary>
        public bool AllLetters
        {
            get { return _uppers && _lowers; }
            set { _uppers = value; _lowers = value; }
        }


        public bool Digits
        {
            get { return _digits; }
            set { _digits = value; }
        }


        /// <summary>
        /// Numbers covers numeric characters that are not decimal digits, because IsValid tests
        /// Digits first.
        /// </summary>
        public bool Numbers
        {
            get { return _numbers; }
            set { _numbers = value; }
        }


        public bool Tabs
        {
            get { return _tabs; }
            set { _tabs = value; }
        }
        

        public bool Blanks
        {
            get { return _blanks; }
            set { _blanks = value; }
        }


        /// <summary>
        /// Maps a space to "Blank" and a tab to "Tab", so whitespace gets a readable label in error
        /// lists; any other character is returned as itself.
        /// </summary>
        public static string GetTypeName(Char yChar)
        {
            switch (yChar)
            {
                case (' '):
                    return "Blank";
                case ('\t'):
                    return "Tab";
                default:
                    return yChar.ToString();
            }
        }


        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }


        public string ValidSymbols
        {
            get { return _validSymbols; }
            set { _validSymbols = value; }
        }


        public bool Punctuations
        {
            get { return _punctuations; }
            set { _punctuations = value; }
        }


        /// <summary>
        /// When false, punctuation skips the Punctuations flag and is judged by the symbol list
        /// instead.
        /// </summary>
        public bool UsePunctuations
        {
            get { return _usePunctuations; }
            set { _usePunctuations = value; }
        }


        public bool Separators
        {
            get { return _separators; }
            set { _separators = value; }
        }


        /// <summary>
        /// Decides validity by category, in order: line breaks, blank, tab, letters, digits,
        /// numbers, separators, punctuation, and finally the symbol list. The first category that
        /// matches decides, so the symbol list is consulted only for characters outside all the
        /// earlier categories.
        /// </summary>
        public bool IsValid(char c)
        {
            var yValid = true;
            switch (c)
            {
                // Carriage return and line feed never fail, whatever the flags say, so line breaks
                // are never reported.
                case ('\r'):
                    break;
                case ('\n'):
                    break;                
                case (' '):
                    yValid = Blanks;
                    break;                
                case ('\t'):
                    yValid = Tabs;
                    break;
                default:
                    {
                        if (char.IsLetter(c))
                        {
                            // With both cases allowed every letter stays valid; a letter that has
                            // no case, such as 'א', also stays valid whatever the case flags say.
                            if (!AllLetters)
                            {
                                if (Char.IsUpper(c))
                                {
                                    yValid = LettersUpper;
                                }
                                else if (Char.IsLower(c))
                                {
                                    yValid = LettersLower;
                                }
                            }                            
                        }
                        else if (char.IsDigit(c))
                        {
                            yValid = Digits;
                        }
                        else if (char.IsNumber(c))
                        {
                            yValid = Numbers;
                        }
                        else if (char.IsSeparator(c))
                        {
                            yValid = Separators;
                        }
                        else if ((UsePunctuations) && Char.IsPunctuation(c))
                        {
                            yValid = Punctuations;
                        }
                        else if (!Contains(c))
                        {
                            yValid = false;
                        }
                    }
                    break;
            }
            return yValid;
        }

        
        /// <summary>
        /// Throws NullReferenceException if yText is null; the listener is only touched when an
        /// invalid character is found.
        /// </summary>
        public bool CheckCharset(String yText, PELMETRADocumentCheckErrorListener yListener)
        {
            var yTextCopy = yText;
            String yError = "";
            PELMETRADocumentTextSection ySection = null;
            for (int i = 0; i < yTextCopy.Length; i++)
            {
                char c = yTextCopy[i];
                if (!IsValid(c))
                {
                    yListener.AddError(i, c);
                    // >---------- Section erzeugen, wenn nötig:
                    if (ySection == null)
                    {
                        ySection = new PELMETRADocumentTextSection(i, 1);
                    }
                    else if (ySection.End == i)
                    {
                        ySection.Length++;
                    }
                    else
                    {
                        yListener.AddHighLiteSection(ySection);
                        ySection = new PELMETRADocumentTextSection(i, 1);
                    }
                    // >---------- Section erzeugen ENDE
                    if (!yError.Contains(c))
                    {
                        yError += c.ToString();
                    }
                }
            }
            // The last open section is flushed here, because the loop only hands over a section
            // when a later gap ends it.
            if (ySection != null)
            {
                yListener.AddHighLiteSection(ySection);
            }
            // Counts every error in the listener, including errors added before this call, so a
            // reused listener can give false on clean text.
            return (yListener.CountErrors == 0);
        }
    }


}
