/*
 * Holds one span of document text together with its font, a tag flag and a tab flag, and renders
 * that span as plain text, RTF, HTML or Markdown, and saves or loads it as XML attributes plus a
 * font subnode. RTF and Markdown output compare the run's effective font with a state object that
 * the caller passes from run to run, so they must be called in document order. The RTF writer
 * reads and updates CurrentFont on that state and emits only the properties that changed.
 * CheckConcattedTags and Import build new runs as copies of this one with a deep-cloned font.
 */
using System.Text;
using System.Xml;
using System.Drawing;
using System;
using System.IO;

namespace CALNETEC.Common.Document
{
    [System.Serializable]
    public sealed class PELMETRADocTextRun : IXmlNodeSaveable
    {
        /// <summary>
        /// Marks a run whose text is treated as a merge tag; CheckConcattedTags and
        /// IsUnwantedNonTag branch on it.
        /// </summary>
        private bool _isTag;
        private string _text = "";
        private PELMETRADocFont _font = PELMETRADocFont.Empty;
        /// <summary>
        /// When set, each renderer puts a tab before the text: "\tab " in RTF, a tab character in
        /// HTML and Markdown, and "{TAB}" in ToString.
        /// </summary>
        private bool _startAtNextTabPosition;
        private bool _preserveAllWhitespaces;


        public PELMETRADocTextRun()
        {

        }

        public PELMETRADocTextRun(string yText)
            : this(PELMETRADocFont.Empty, yText)
        {
        }

        /// <summary>
        /// The other constructors chain here: the parameterless one keeps the field defaults, and
        /// the single-argument one passes PELMETRADocFont.Empty.
        /// </summary>
        public PELMETRADocTextRun(PELMETRADocFont yFont, string yText)
            : this()
        {
            // A null font is replaced by PELMETRADocFont.Empty, so Font is not null after construction.
            if (yFont == null)
                _font = PELMETRADocFont.Empty;
            else
                _font = yFont;

            _text = yText;
        }

        public string Text
        {
            get { return _text; }
            set { _text = value; }
        }

        public PELMETRADocFont Font
        {
            get { return _font; }
            set { _font = value; }
        }

        public bool IsTag
        {
            get { return _isTag; }
            set { _isTag = value; }
        }

        public bool StartAtNextTabPosition
        {
            get { return _startAtNextTabPosition; }
            set { _startAtNextTabPosition = value; }
        }

        public bool PreserveAllWhitespaces
        {
            get
            {
                return _preserveAllWhitespaces;
            }
            set
            {
                _preserveAllWhitespaces = value;
            }
        }



        /// <summary>
        /// Builds a debug string from the font name, the size and one fixed label for each style
        /// that is ON, with "{TAB}" first if the run is tabbed.
        /// </summary>
        public override string ToString()
        {
            string sFontDef = Font.Name + "," + Font.SizeInPoints;
            if (Font.Bold == E2DocTriState.ON) sFontDef += ",fett";
            if (Font.Italic == E2DocTriState.ON) sFontDef += ",kursiv";
            if (Font.Underline == E2DocTriState.ON) sFontDef += ",unterstrichen";
            if (Font.Strikeout == E2DocTriState.ON) sFontDef += ",durchgestrichen";

            if (_startAtNextTabPosition) sFontDef = "{TAB}" + sFontDef;

            string sRet = string.Format("[{0}]:{1}", sFontDef, this.Text);

            return sRet;
        }


        public string ToPlainText()
        {
            return Text;
        }

        public void WritePlainText(TextWriter yWriter)
        {
            yWriter.Write(Text);
        }


        /// <summary>
        /// Copies the tag flag, the tab flag and a new font built from this one, so changing the
        /// copy's font leaves this run unchanged.
        /// </summary>
        public PELMETRADocTextRun CreateSameRunWithOtherText(string yText)
        {
            PELMETRADocTextRun oRet = new PELMETRADocTextRun();
            oRet._isTag = _isTag;
            oRet._font = new PELMETRADocFont(_font);
            oRet._text = yText;
            oRet._startAtNextTabPosition = _startAtNextTabPosition;
            return oRet;
        }


        /// <summary>
        /// Splits a tag run whose text holds several tags or surrounding text into runs that each
        /// have one tag or one piece of plain text. A non-tag run comes back as a one-element array
        /// with this same instance. Example with '&lt;' and '&gt;': "a&lt;x&gt;b&lt;y" gives "a"
        /// (non-tag), "&lt;x&gt;" (tag), "b" (non-tag) and "&lt;y" (tag, because no closing char
        /// follows). A tag run with empty text gives an empty array.
        /// </summary>
        public PELMETRADocTextRun[] CheckConcattedTags(char yTagPrefixChar, char yTagPostfixChar)
        {


            if (!IsTag)
            {
                return new PELMETRADocTextRun[] { this };
            }

            System.Collections.ArrayList oRetList = new System.Collections.ArrayList();
            string sText = _text;

            while (true)
            {
                int nStartOfTag = sText.IndexOf(yTagPrefixChar);
                if (nStartOfTag >= 0)
                {
                    // Text before the prefix char becomes its own non-tag run, and sText is cut so
                    // that it starts at the prefix.
                    if (nStartOfTag > 0)
                    {
                        var oTagPart = new PELMETRADocTextRun();
                        oTagPart.Import(this);
                        oTagPart._text = sText.Substring(0, nStartOfTag);
                        oTagPart.IsTag = false;
                        oRetList.Add(oTagPart);

                        sText = sText.Substring(nStartOfTag);
                    }


                    // The search starts at index 1 so that the prefix at index 0 is never taken as
                    // the closer, which matters when both chars are the same.
                    int nEndOfTag = sText.IndexOf(yTagPostfixChar, 1);
                    if (nEndOfTag >= 0)
                    {
                        var oTagPart = new PELMETRADocTextRun();
                        oTagPart.Import(this);
                        oTagPart.IsTag = true;
                        oTagPart._text = sText.Substring(0, nEndOfTag + 1);
                        oRetList.Add(oTagPart);


                        // Stops when the closer is the last char, so no empty trailing run is
                        // added.
                        if (nEndOfTag >= sText.Length - 1) break;

                        sText = sText.Substring(nEndOfTag + 1);
                    }
                    else
                    {
                        {
                            // With no closer left, the rest of the text is still kept as one tag
                            // run.
                            var oTagPart = new PELMETRADocTextRun();
                            oTagPart.Import(this);
                            oTagPart.IsTag = true;
                            oTagPart._text = sText;
                            oRetList.Add(oTagPart);
                        }
                        sText = "";
                        break;
                    }
                }
                else
                {
                    // Text after the last tag becomes a non-tag run, unless nothing is left.
                    if (sText != "")
                    {
                        var oTagPart = new PELMETRADocTextRun();
                        oTagPart.Import(this);
                        oTagPart._text = sText;
                        oTagPart.IsTag = false;
                        oRetList.Add(oTagPart);
                    }
                    break;
                }
            }

            return oRetList.ToArray(typeof(PELMETRADocTextRun)) as PELMETRADocTextRun[];
        }


        /// <summary>
        /// Returns true as soon as it finds a char that is not whitespace, so empty or
        /// whitespace-only text gives false.
        /// </summary>
        public bool ContainsAnyText()
        {
            bool bRet = false;
            for (int i = 0; i < _text.Length; i++)
            {
                if (!(char.IsWhiteSpace(_text, i)))
                {
                    bRet = true;
                    break;
                }
            }
            return bRet;
        }


        /// <summary>
        /// Writes the format header, then a separating blank if needed, the optional tab and the
        /// escaped text.
        /// </summary>
        public void WriteRTFText(PELMETRADocumentState yPELMETRADocumentState, TextWriter yWriter, bool yPrefixWithBlankIfDirectText)
        {
            int nHeaderLength;
            string sHeader = PELMETRADocTextRun.CreateRTFFormatHeader(this, yPELMETRADocumentState, out nHeaderLength);

            yWriter.Write(sHeader);

            // A non-empty header ends in a control word, which needs a space before literal text.
            // With a tab no blank is added, because "\tab " follows and carries its own space. The
            // caller's flag forces a blank in every case.
            bool bNeedsBlank = false;
            if (nHeaderLength > 0)
                bNeedsBlank = true;
            if (_startAtNextTabPosition)
                bNeedsBlank = false;
            if (yPrefixWithBlankIfDirectText)
                bNeedsBlank = true;

            if (bNeedsBlank)
                yWriter.Write(@" ");

            if (_startAtNextTabPosition)
                yWriter.Write(@"\tab ");

            string sRunText = TranslateSpecialCharsToRTF(Text);
            yWriter.Write(sRunText);
        }


        /// <summary>
        /// Combines the state's default font with the run's font, gets the font-table index by
        /// name, and outputs only the control words whose values differ from the state's
        /// CurrentFont. When CurrentFont is empty, every property is written. yLength returns the
        /// header length so the caller can decide on a blank.
        /// </summary>
        internal static string CreateRTFFormatHeader(PELMETRADocTextRun yTextRun, PELMETRADocumentState yPELMETRADocumentState, out int yLength)
        {
            string sHeader = "";

            PELMETRADocFont oFont = PELMETRADocFont.MakeMoreSpecificByOverride(yPELMETRADocumentState.DefaultFont, yTextRun.Font);
            // If the run adds nothing to the default, the default font is used directly; if that
            // is null, PELMETRADocFont.Empty is used.
            if (oFont.IsEmpty())
                oFont = yPELMETRADocumentState.DefaultFont;
            if (oFont == null)
                oFont = PELMETRADocFont.Empty;

            bool bProcessAllProps = yPELMETRADocumentState.CurrentFont.IsEmpty();
            int nFontTableEntry = yPELMETRADocumentState.FontTable.IndexOf(oFont.Name);

            if (bProcessAllProps || oFont.Name != yPELMETRADocumentState.CurrentFont.Name)
                sHeader += @"\f" + nFontTableEntry;

            // RTF \fs counts half-points, so 12 pt is written as \fs24.
            if (bProcessAllProps || oFont.SizeInPoints != yPELMETRADocumentState.CurrentFont.SizeInPoints)
                sHeader += @"\fs" + (oFont.SizeInPoints * 2);

            // The tri-state styles each write an on or off control word; every value other than ON
            // writes the off form, e.g. \b0.
            if (bProcessAllProps || oFont.Bold != yPELMETRADocumentState.CurrentFont.Bold)
            {
                if (oFont.Bold == E2DocTriState.ON)
                    sHeader += @"\b";
                else
                    sHeader += @"\b0";
            }
            if (bProcessAllProps || oFont.Italic != yPELMETRADocumentState.CurrentFont.Italic)
            {
                if (oFont.Italic == E2DocTriState.ON)
                    sHeader += @"\i";
                else
                    sHeader += @"\i0";
            }



            if (bProcessAllProps || oFont.Underline != yPELMETRADocumentState.CurrentFont.Underline)
            {
                if (oFont.Underline == E2DocTriState.ON)
                    sHeader += @"\ul";
                else
                    sHeader += @"\ulnone";
            }


            if (bProcessAllProps || oFont.Strikeout != yPELMETRADocumentState.CurrentFont.Strikeout)
            {
                if (oFont.Strikeout == E2DocTriState.ON)
                    sHeader += @"\strike";
                else
                    sHeader += @"\strike0";
            }


            // Later runs compare against this font, so a run that repeats the same formatting gets
            // an empty header.
            yPELMETRADocumentState.CurrentFont = oFont;

            yLength = sHeader.Length;

            return sHeader;
        }


        internal static string TranslateSpecialCharsFromRTF(string yText)
        {
            return yText.Replace(@"\'c4", "Ä")
                    .Replace(@"\'d6", "Ö")
                    .Replace(@"\'dc", "Ü")
                    .Replace(@"\'e4", "ä")
                    .Replace(@"\'f6", "ö")
                    .Replace(@"\'fc", "ü")
                    .Replace(@"\'df", "ß")
                    .Replace(@"\'ab", "«")
                    .Replace(@"\'bb", "»")
                    .Replace(@"\'80", "€");
        }


        /// <summary>
        /// Line breaks are made uniform first: CRLF goes to CR before single LFs become CR, so one
        /// CRLF gives a single "\line " and not two.
        /// </summary>
        internal static string TranslateSpecialCharsToRTF(string yText)
        {
            string sIn = yText
              .Replace("\x0D\x0A","\x0D")
              .Replace("\x0A", "\x0D")
              .Replace("\x0D", "\\line ");


            StringBuilder sbRet = new StringBuilder();
            foreach (char actChar in sIn)
            {
                if (actChar == 'Ä') sbRet.Append(@"\'c4");
                else if (actChar == 'Ö') sbRet.Append(@"\'d6");
                else if (actChar == 'Ü') sbRet.Append(@"\'dc");
                else if (actChar == 'ä') sbRet.Append(@"\'e4");
                else if (actChar == 'ö') sbRet.Append(@"\'f6");
                else if (actChar == 'ü') sbRet.Append(@"\'fc");
                else if (actChar == 'ß') sbRet.Append(@"\'df");
                else if (actChar == '«') sbRet.Append(@"\'ab");
                else if (actChar == '»') sbRet.Append(@"\'bb");
                else if (actChar == '€') sbRet.Append(@"\'80");
                // Backslash and braces are RTF syntax and must be escaped to stay text.
                else if (actChar == '\\' || actChar == '{' || actChar == '}') sbRet.Append('\\').Append(actChar);
                else if (actChar <= 127) sbRet.Append(@actChar);
                else
                {
                    sbRet.Append(@"\u" + Convert.ToUInt32(actChar) + "?");
                }
            }

            return sbRet.ToString();
        }



        /// <summary>
        /// Wraps the unescaped text in a font tag plus one tag for each ON style. HTML output
        /// ignores the document state, so every run carries its full formatting.
        /// </summary>
        public void WriteHTMLText(PELMETRADocumentInformation yDocumentInformation, TextWriter yTextWriter)
        {
            yTextWriter.Write(CreateHTMLFormatHeader(this.Font));
            if (_startAtNextTabPosition)
                yTextWriter.Write("\t");
            yTextWriter.Write(this.Text);
            yTextWriter.Write(CreateHTMLFormatTrailer(this.Font));
        }

        private string CreateHTMLFormatHeader(PELMETRADocFont yCurrentFont)
        {
            string sHeader = "";
            // The size attribute is the point size divided by 8, written with a plus sign; the
            // color comes from ToHTMLColor.
            sHeader += "<font face='" + yCurrentFont.Name + "' size='+" + (yCurrentFont.SizeInPoints / 8) + "' color='" + ToHTMLColor(yCurrentFont.Color) + "'>";
            if (yCurrentFont.Bold == E2DocTriState.ON)
                sHeader += "<b>";
            if (yCurrentFont.Italic == E2DocTriState.ON)
                sHeader += "<i>";
            if (yCurrentFont.Underline == E2DocTriState.ON)
                sHeader += "<u>";
            if (yCurrentFont.Strikeout == E2DocTriState.ON)
                sHeader += "<s>";
            return sHeader;
        }

        private string CreateHTMLFormatTrailer(PELMETRADocFont yCurrentFont)
        {
            string sTrailer = "";
            if (yCurrentFont.Bold == E2DocTriState.ON)
                sTrailer += "</b>";
            if (yCurrentFont.Italic == E2DocTriState.ON)
                sTrailer += "</i>";
            if (yCurrentFont.Underline == E2DocTriState.ON)
                sTrailer += "</u>";
            if (yCurrentFont.Strikeout == E2DocTriState.ON)
                sTrailer += "</s>";
            sTrailer += "</font>";
            return sTrailer;
        }



        /// <summary>
        /// An empty color falls back to black, "#000000"; otherwise each channel is two hex digits,
        /// e.g. R=255, G=8, B=0 gives "#ff0800".
        /// </summary>
        private string ToHTMLColor(Color actColor)
        {
            if (actColor == Color.Empty)
                return ToHTMLColor(Color.Black);

            return "#" + intToHex(actColor.R, 2) + intToHex(actColor.G, 2) + intToHex(actColor.B, 2);
        }

        /// <summary>
        /// Left-pads with zeros up to the given length, e.g. 10 becomes "a" and then "0a".
        /// </summary>
        private string intToHex(int hexint, int length)
        {
            string hexStr = Convert.ToString(hexint, 16);
            int nPadNulls = length - hexStr.Length;
            for (int i = 0; i < nPadNulls; i++)
            {
                hexStr = "0" + hexStr;
            }
            return (hexStr);
        }

        #region IXmlNodeSaveable Members

        /// <summary>
        /// Missing attributes give an empty text and false flags; the font subnode is read into the
        /// existing Font object, not into a new one.
        /// </summary>
        public void ReadFromXmlNode(XmlNode yNode)
        {
            _text = XmlHelper.GetAttributeValue("Text", "", yNode);
            _isTag = XmlHelper.GetAttributeValue("IsTag", false, yNode);
            _startAtNextTabPosition = XmlHelper.GetAttributeValue("Tabbed", false, yNode);
            XmlHelper.FillFromSubNode(this.Font, "Font", yNode);
        }

        /// <summary>
        /// Writes the same attribute names that ReadFromXmlNode reads, with the tab flag stored as
        /// "Tabbed".
        /// </summary>
        public void WriteToXmlNode(XmlNode yNode, XmlDocument yDocument)
        {
            XmlHelper.SetAttributeValue("Text", _text, yNode, yDocument);
            XmlHelper.SetAttributeValue("IsTag", _isTag, yNode, yDocument);
            XmlHelper.SetAttributeValue("Tabbed", _startAtNextTabPosition, yNode, yDocument);
            XmlHelper.WriteToSubNode(this.Font, "Font", yNode, yDocument);
        }

        #endregion

        /// <summary>
        /// The font is deep-cloned through serialization, so the copies made in CheckConcattedTags
        /// never share a font object with the source run.
        /// </summary>
        public void Import(PELMETRADocTextRun yOtherObject)
        {
            _isTag = yOtherObject._isTag;
            _text = yOtherObject._text;
            _font = DeepCloner.CloneWithSerialize<PELMETRADocFont>(yOtherObject._font);
            _startAtNextTabPosition = yOtherObject._startAtNextTabPosition;
        }

        /// <summary>
        /// Returns true for a non-tag run whose text contains the merger's tag prefix or postfix
        /// string; tag runs always return false.
        /// </summary>
        public bool IsUnwantedNonTag(PELMETRADocMerger yMerger)
        {
            string s = this.Text;
            if (s.Contains(yMerger.TagNamePrefix) || s.Contains(yMerger.TagNamePostFix))
            {
                if (!this.IsTag)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Closes the open Markdown markers and opens new ones only when bold or italic differ from
        /// yState. It then writes the escaped text.
        /// </summary>
        internal void FillMarkDownText(PELMETRADocument yDoc, PELMETRADocMarkDownArgs yArgs, StringWriter yWriter, PELMETRADocMarkDownFormatState yState)
        {
            var theEffectiveFont = PELMETRADocFont.MakeMoreSpecificByOverride(yDoc.DocumentInfo.DefaultFont, this.Font);

            var theRunState = new PELMETRADocMarkDownFormatState(theEffectiveFont.Bold == E2DocTriState.ON, theEffectiveFont.Italic == E2DocTriState.ON);
            if (yState.FTag != theRunState.FTag)
            {
                WriteMarkdownPostfix(yArgs, yWriter, yState);
                yState.Bold = false;
                yState.Italic = false;

                // New markers are opened only for runs with visible text, so a whitespace-only run
                // does not leave empty markers; yState then keeps both flags false.
                if (this.ContainsAnyText())
                {
                    WriteMarkdownPrefix(yArgs, yWriter, theRunState);
                    yState.Import(theRunState);
                }

            }

            string sRunText = GetMarkdownEscapedRunText(yArgs);

            yWriter.Write(sRunText);

        }

        /// <summary>
        /// Puts a backslash before every char listed in yArgs.EscapedChars, after the tab if the
        /// run is tabbed.
        /// </summary>
        private string GetMarkdownEscapedRunText(PELMETRADocMarkDownArgs yArgs)
        {
            var sRet = new StringBuilder();

            if (this.StartAtNextTabPosition)
                sRet.Append("\t");

            string sText = this.Text;
            for (int i = 0; i < sText.Length; i++)
            {
                char actChar = sText[i];

                if (yArgs.EscapedChars.IndexOf(actChar) >= 0)
                {
                    sRet.Append(@"\");
                }

                sRet.Append(actChar);
            }

            return sRet.ToString();
        }

        /// <summary>
        /// Writes the bold marker before the italic marker, and only for the flags set in yState.
        /// </summary>
        internal static void WriteMarkdownPrefix(PELMETRADocMarkDownArgs yArgs, StringWriter yWriter, PELMETRADocMarkDownFormatState yState)
        {
            if (yState.Bold)
                yWriter.Write(yArgs.BoldPrefix);
            if (yState.Italic)
                yWriter.Write(yArgs.ItalicPrefix);
        }

        /// <summary>
        /// Writes closing markers for the flags that are set in yState; FillMarkDownText calls it
        /// before it clears the flags.
        /// </summary>
        internal static void WriteMarkdownPostfix(PELMETRADocMarkDownArgs yArgs, StringWriter yWriter, PELMETRADocMarkDownFormatState yState)
        {
            if (yState.Bold)
                yWriter.Write(yArgs.BoldPostfix);
            if (yState.Italic)
                yWriter.Write(yArgs.ItalicPostfix);
        }

    }


}
