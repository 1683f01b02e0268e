/*
 * Builds one node of an HTML element tree and writes it as markup, and also turns a
 * PELMETRADocument into nested paragraphs and spans under this node. The header writer opens the
 * tag with its attributes and applies the effective font. It does this either as a style or as b,
 * i, u, strike and font wrappers. It records in _divTagOpened and _fontTagOpened what it opened,
 * and the footer writer reads those flags to close the same things, so the header must run before
 * the footer. The import path goes from ImportFrom through one paragraph at a time. Tab-separated
 * runs become fixed-width spans, and ApplyFont writes on each tag only the font properties that
 * differ from its parent.
 */
using System;
using System.Drawing;
using System.IO;
using System.Text;
using CALNETEC.Common;
using CALNETEC.Common.Document;

namespace CALNETEC.HTML
{
    [Serializable]
    public class HTMLTag : HTMLContainer
    {
        /// <summary>
        /// Empty means the tag has no element of its own: the header then writes a div only when
        /// attributes exist.
        /// </summary>
        private string _tagname = "";
        private HTMLAttributeCollection _attributes;
        /// <summary>
        /// Transparent stands for "no background": the BGColor setter removes the bgcolor attribute
        /// for this value.
        /// </summary>
        private Color _bgColor = Color.Transparent;
        /// <summary>
        /// When true, CRLF is written after "/&gt;" of a self-closed tag and after the closing tag.
        /// </summary>
        private bool _endsWithNewline;
        /// <summary>
        /// When true, CRLF is written after the "&gt;" of an opening tag that has children.
        /// </summary>
        private bool _endStartWithNewLine;
        /// <summary>
        /// Created on first read of Style; while null, the header skips writing a style attribute.
        /// </summary>
        private HTMLStyleHandler _styleHandler;
        /// <summary>
        /// Set by WriteHeaderContent and read by WriteFooterContent to decide whether
        /// "&lt;/font&gt;" is needed.
        /// </summary>
        private bool _fontTagOpened;
        /// <summary>
        /// Set by WriteHeaderContent only when it wrapped an unnamed tag in a div with children;
        /// WriteFooterContent then writes "&lt;/div&gt;".
        /// </summary>
        private bool _divTagOpened;
        /// <summary>
        /// Read only through the virtual IsStyleBreaker, whose value is passed to
        /// HTMLFont.FillStyle.
        /// </summary>
        private bool _isStyleBreaker;

        public HTMLTag()
        {
            _attributes = new HTMLAttributeCollection(this);
        }

        /// <summary>
        /// Chains to the parameterless constructor so the attribute collection exists before the
        /// name is set.
        /// </summary>
        public HTMLTag(string yTagName) : this()
        {
            _tagname = yTagName;
        }

        public string Class
        {
            // Class, Name and ID are thin views on the attribute collection under the keys
            // "class", "name" and "id".
            get { return Attributes["class"]; }
            set { Attributes["class"] = value; }
        }

        public string Name
        {
            get { return Attributes["name"]; }
            set { Attributes["name"] = value; }
        }

        public string ID
        {
            get { return Attributes["id"]; }
            set { Attributes["id"] = value; }
        }


        /// <summary>
        /// Writes the opening markup. It first runs the base header, then merges font and style
        /// into attributes, writes the tag or a substitute div, and finally opens legacy font
        /// wrappers when styles are off.
        /// </summary>
        protected override void WriteHeaderContent(TextWriter yWriter)
        {
            base.WriteHeaderContent(yWriter);
            HTMLFont effectiveFont = EffectiveFont;
            // With UseStyles the font is written into the style handler, relative to the parent's
            // font, and no b/i/u/font tags are opened further down.
            if (effectiveFont.UseStyles)
            {
                effectiveFont.FillStyle(Style, ParentEffectiveFont, IsStyleBreaker);
            }

            // Runs before the attribute loop so that the style just filled above appears among the
            // written attributes.
            if (_styleHandler != null) _styleHandler.WriteStyleToAttribute(this);

            // Computed once here. The footer recomputes it, so children must not change between
            // header and footer or the closing tags will not match.
            bool tagHasContent = TagHasContent();

            if (Tagname != string.Empty)
            {
                yWriter.Write("<{0}", Tagname);
                foreach (HTMLAttribute curAttr in _attributes)
                {
                    yWriter.Write(" ");
                    curAttr.WriteHTMLContent(yWriter);
                }

                // A tag without children closes itself, for example "<br/>", and the footer writes
                // no closing tag for it.
                if (!tagHasContent)
                {
                    yWriter.Write("/>" + (_endsWithNewline ? "\r\n" : ""));
                }
                else
                {
                    yWriter.Write(">" + (_endStartWithNewLine ? "\r\n" : ""));
                }
            }
            else
            {
                // An unnamed tag with no attributes writes no markup of its own here.
                if (_attributes.Count > 0)
                {
                    yWriter.Write("<div");
                    foreach (HTMLAttribute curAttr in _attributes)
                    {
                        yWriter.Write(" ");
                        curAttr.WriteHTMLContent(yWriter);
                    }

                    if (!TagHasContent())
                    {
                        yWriter.Write("/>" + (_endsWithNewline ? "\r\n" : ""));
                    }
                    else
                    {
                        yWriter.Write(">" + (_endStartWithNewLine ? "\r\n" : ""));

                        // Tells the footer to emit "</div>".
                        _divTagOpened = true;
                    }
                }
            }

            // Legacy wrappers are used only when styles are off and the tag has children. They
            // open in the order b, i, u, strike, font, and the footer closes strike, u, i, b.
            if ((!effectiveFont.UseStyles) && (tagHasContent))
            {
                if (effectiveFont.Bold)
                    yWriter.Write("<b>");
                if (effectiveFont.Italic)
                    yWriter.Write("<i>");
                if (effectiveFont.Underline)
                    yWriter.Write("<u>");
                if (effectiveFont.Strike)
                    yWriter.Write("<strike>");
                // A font element appears only when a name or a size is set, and color and style
                // are added only then. For example, name "Arial", size 3 and no color give <font
                // face="Arial" size="3">.
                if (effectiveFont.FontName != string.Empty || effectiveFont.Size != 0)
                {
                    string strFace = "";
                    string strSize = "";
                    string strColor = "";
                    string strStyle = "";
                    if (effectiveFont.FontName != string.Empty)
                    {
                        strFace = string.Format(" face=\"{0}\"", effectiveFont.FontName);
                    }

                    if (effectiveFont.Size != 0)
                    {
                        strSize = string.Format(" size=\"{0}\"", effectiveFont.Size);
                    }

                    if (!HTMLColor.IsEmptyColor(effectiveFont.Color))
                    {
                        strColor = string.Format(" color=\"{0}\"", HTMLColor.GetColorString(effectiveFont.Color));
                    }

                    if (effectiveFont.Style != string.Empty)
                    {
                        strStyle = string.Format(" style=\"{0}\"", effectiveFont.Style);
                    }

                    yWriter.Write(string.Format("<font{0}{1}{2}{3}>", strFace, strSize, strColor,
                        strStyle));
                    _fontTagOpened = true;
                }
                else
                {
                    // Reset on every header so a flag from an earlier write cannot add a stray
                    // "</font>".
                    _fontTagOpened = false;
                }
            }
            else
            {
                _fontTagOpened = false;
            }
        }


        // If you want to create generic Tags other than provided
        // and if you want to handle the Font yourself
        // set HTMLFont.UseStyles to false.
        // This way we cannot set the style tags for you.
        protected override void WriteFooterContent(TextWriter yWriter)
        {
            // Closing tags are chosen from the flags set by the header and from a fresh look at
            // EffectiveFont and TagHasContent, which must still match what the header saw.
            if (_divTagOpened)
            {
                yWriter.Write("</div>");
            }

            if (_fontTagOpened)
            {
                yWriter.Write("</font>");
            }

            HTMLFont effectiveFont = EffectiveFont;
            if ((!effectiveFont.UseStyles) && (TagHasContent()))
            {
                if (effectiveFont.Strike)
                    yWriter.Write("</strike>");
                if (effectiveFont.Underline)
                    yWriter.Write("</u>");
                if (effectiveFont.Italic)
                    yWriter.Write("</i>");
                if (effectiveFont.Bold)
                    yWriter.Write("</b>");
            }

            // Only named tags with children get an explicit closing tag, because childless ones
            // were self-closed by the header.
            if ((Tagname != string.Empty) && (TagHasContent()))
            {
                yWriter.Write("</" + Tagname + ">" + (_endsWithNewline ? "\r\n" : ""));
            }

            base.WriteFooterContent(yWriter);
        }


        protected override void OnDocumentChanged(object sender, HTMLObjectEventArgs e)
        {
            base.OnDocumentChanged(sender, e);
            // The check covers a call that arrives before the constructor body has assigned the
            // attribute collection.
            if (_attributes != null)
            {
                _attributes.HandleParentDocumentChanged();
            }
        }

        /// <summary>
        /// A tag counts as having content when it holds at least one child object. Subclasses
        /// override this to change self-closing and wrapper decisions.
        /// </summary>
        protected virtual bool TagHasContent()
        {
            if (Objects.Count > 0)
            {
                return true;
            }

            return false;
        }

        public HTMLRun AddRun(String yText)
        {
            HTMLRun objText = new HTMLRun(yText);
            AddObject<HTMLRun>(objText);
            return objText;
        }

        /// <summary>
        /// An empty URL leaves HRef unset. The link is returned typed as its base HTMLRun.
        /// </summary>
        public HTMLRun AddLink(string yText, string yURL)
        {
            HTMLLink objLink = new HTMLLink(yText);
            if (yURL != string.Empty)
            {
                objLink.HRef = yURL;
            }

            AddObject<HTMLLink>(objLink);
            return objLink;
        }

        public HTMLTag AddTag(string yTagName)
        {
            HTMLTag objTag = new HTMLTag(yTagName);
            AddObject<HTMLTag>(objTag);
            return objTag;
        }

        /// <summary>
        /// Returns the inner run, not the new tag, so callers chaining text edits work on the text.
        /// </summary>
        public HTMLRun AddTag(string yTagName, string yText)
        {
            return (AddTag(yTagName).AddRun(yText));
        }

        /// <summary>
        /// AddP, AddDiv(text) and AddH1 to AddH3 add the container first and return the run inside
        /// it, not the container.
        /// </summary>
        public HTMLRun AddP(string yText)
        {
            HTMLParagraph objIPar = new HTMLParagraph();
            AddObject<HTMLParagraph>(objIPar);
            return objIPar.AddRun(yText);
        }

        public HTMLRun AddDiv(string yText)
        {
            HTMLDiv objDiv = new HTMLDiv();
            AddObject<HTMLDiv>(objDiv);
            return objDiv.AddRun(yText);
        }

        /// <summary>
        /// Returns whatever AddObject hands back for the new div.
        /// </summary>
        public HTMLDiv AddDiv()
        {
            HTMLDiv objDiv = new HTMLDiv();
            return AddObject<HTMLDiv>(objDiv);
        }

        public HTMLRun AddH1(string yText)
        {
            HTMLHeaderParagraph1 objIPar = new HTMLHeaderParagraph1();
            AddObject<HTMLHeaderParagraph1>(objIPar);
            return objIPar.AddRun(yText);
        }

        public HTMLRun AddH2(string yText)
        {
            HTMLHeaderParagraph2 objIPar = new HTMLHeaderParagraph2();
            AddObject<HTMLHeaderParagraph2>(objIPar);
            return objIPar.AddRun(yText);
        }

        public HTMLRun AddH3(string yText)
        {
            HTMLHeaderParagraph3 objIPar = new HTMLHeaderParagraph3();
            AddObject<HTMLHeaderParagraph3>(objIPar);
            return objIPar.AddRun(yText);
        }


        public HTMLLiteral AddLiteral(string yLiteralText)
        {
            HTMLLiteral objLiteral = new HTMLLiteral();
            objLiteral.Literal = yLiteralText;
            AddObject<HTMLLiteral>(objLiteral);
            return objLiteral;
        }

        public void AddBR()
        {
            AddObject<HTMLBreak>(new HTMLBreak());
        }

        /// <summary>
        /// Transparent removes the bgcolor attribute. Any other color is written as "#RRGGBB"
        /// without alpha, so Color.FromArgb(255, 128, 0) becomes "#FF8000".
        /// </summary>
        public Color BGColor
        {
            get { return _bgColor; }
            set
            {
                _bgColor = value;
                if (_bgColor == Color.Transparent)
                {
                    Attributes.Remove("bgcolor");
                }
                else
                {
                    string strcolor = string.Format("#{0:X2}{1:X2}{2:X2}", _bgColor.R, _bgColor.G,
                        _bgColor.B);
                    Attributes["bgcolor"] = strcolor;
                }
            }
        }

        /// <summary>
        /// Virtual so subclasses can supply a fixed element name. An empty name changes how the
        /// header and footer write the tag.
        /// </summary>
        public virtual string Tagname
        {
            get { return _tagname; }
            set { _tagname = value; }
        }


        protected bool EndsWithNewline
        {
            get { return _endsWithNewline; }
            set { _endsWithNewline = value; }
        }

        public bool EndStartWithNewLine
        {
            get { return _endStartWithNewLine; }
            set { _endStartWithNewLine = value; }
        }


        public HTMLAttributeCollection Attributes
        {
            get { return _attributes; }
        }

        /// <summary>
        /// Creates the handler on first access, so reading Style also makes the header write its
        /// style attribute.
        /// </summary>
        public HTMLStyleHandler Style
        {
            get
            {
                if (_styleHandler == null)
                {
                    _styleHandler = new HTMLStyleHandler();
                }

                return _styleHandler;
            }
        }


        public virtual bool IsStyleBreaker
        {
            get { return _isStyleBreaker; }
        }


        /// <summary>
        /// Wraps the whole document in a div of class PELMETRADocument carrying the default font, then
        /// imports each paragraph into it.
        /// </summary>
        public void ImportFrom(PELMETRADocument yDocument)
        {
            HTMLTag htmlDoc = new HTMLTag("div");
            htmlDoc.Attributes["class"] = "PELMETRADocument";
            if (yDocument.DocumentInfo.DefaultFont != null)
            {
                // Passes no old parent font and no substitute font, so only differences from this
                // tag's effective font are written to the wrapper div.
                ApplyFont(htmlDoc, EffectiveFont, yDocument.DocumentInfo.DefaultFont, null, null);
            }

            // The div is attached before the paragraphs are imported, so each paragraph sits in
            // this tree while it is built and can resolve inherited font and indent through its
            // parents.
            AddObject<HTMLTag>(htmlDoc);
            ImportFrom(htmlDoc, yDocument.Paragraphs);
        }


        [Serializable]
        private class PELMETRARunsSpan
        {
            private PELMETRADocParagraphTabulator _tabDef;
            private float _widthMM;

            private System.Collections.Generic.List<PELMETRADocTextRun> _listRuns =
                new System.Collections.Generic.List<PELMETRADocTextRun>();

            private HTMLTag _spanTag = new HTMLTag("span");

            public System.Collections.Generic.List<PELMETRADocTextRun> Runs
            {
                get { return _listRuns; }
            }

            public PELMETRADocParagraphTabulator TabDef
            {
                get { return _tabDef; }
                set { _tabDef = value; }
            }

            public float WidthMM
            {
                get { return _widthMM; }
                set { _widthMM = value; }
            }

            /// <summary>
            /// The first group has no tab definition and so starts at 0 mm.
            /// </summary>
            public float PositionMM
            {
                get
                {
                    if (_tabDef != null) return _tabDef.PositionMM;
                    return 0;
                }
            }

            /// <summary>
            /// True only for groups whose tab stop is right-aligned. These are laid out with a
            /// filler and right alignment.
            /// </summary>
            public bool IsRight
            {
                get { return (_tabDef != null) && (_tabDef.Type == PELMETRADocParagraphTabulatorType.Right); }
            }

            public HTMLTag SpanTag
            {
                get { return _spanTag; }
            }
        }

        /// <summary>
        /// Imports the paragraphs in collection order into yParent and returns them in the same
        /// order.
        /// </summary>
        private HTMLParagraph[] ImportFrom(HTMLTag yParent,
            PELMETRADocParagraphCollection yParagraphs)
        {
            System.Collections.Generic.List<HTMLParagraph> resData =
                new System.Collections.Generic.List<HTMLParagraph>();
            foreach (PELMETRADocParagraph loopPar in yParagraphs)
            {
                resData.Add(ImportFrom(yParent, loopPar));
            }

            return resData.ToArray();
        }

        /// <summary>
        /// Finds the nearest text-indent by walking up the HTMLTag parents, then splits it into a
        /// number and a unit. For example, "12.5mm" gives 12.5 and "mm". When no ancestor has one,
        /// or parsing fails, the result is 0.
        /// </summary>
        private void DetermineTextIndentFromAbove(HTMLTag yParagraph, out float yTextIndentFromAbove,
            out string yUnit)
        {
            string unit;
            string textIndentString = yParagraph.Style["text-indent"];
            if (textIndentString != "")
            {
                // Ends as the index of the last digit or dot in the string, or -1 if there is
                // none. Everything after it is taken as the unit.
                int iBeginOfUnit = -1;
                for (int i = 0; i < textIndentString.Length; i++)
                {
                    if (char.IsDigit(textIndentString, i) || textIndentString[i] == '.')
                    {
                        iBeginOfUnit = i;
                    }
                }

                string valueString = StringHelpers.Left(textIndentString, iBeginOfUnit + 1).Trim();
                unit = StringHelpers.Substring(textIndentString, iBeginOfUnit + 1);
                yUnit = unit;
                // Invariant culture keeps "1.5" parsing the same in every locale. A leading sign
                // allows negative indents such as "-5mm".
                if (float.TryParse(valueString,
                        System.Globalization.NumberStyles.AllowDecimalPoint | System.Globalization.NumberStyles.AllowLeadingSign,
                        System.Globalization.CultureInfo.InvariantCulture, out float value))
                {
                    yTextIndentFromAbove = value;
                    return;
                }

                yTextIndentFromAbove = 0;
                return;
            }
            else
            {
                // Recursion stops at the first ancestor that is not an HTMLTag, which gives 0 and
                // an empty unit.
                if (yParagraph.ParentObject is HTMLTag)
                    DetermineTextIndentFromAbove((HTMLTag)yParagraph.ParentObject,
                        out yTextIndentFromAbove, out yUnit);
                else
                {
                    yTextIndentFromAbove = 0f;
                    yUnit = "";
                    return;
                }
            }
        }

        /// <summary>
        /// Formats the number with the invariant culture and appends the unit directly, with no
        /// space between them.
        /// </summary>
        private string FormatUnit(float yWert, string yUnit)
        {
            return string.Format("{0}{1}",
                StringHelpers.FormatValueToNeededFractionDigits(System.Globalization.CultureInfo.InvariantCulture, yWert),
                yUnit);
        }

        private string FormatMM(float yWertMM)
        {
            return FormatUnit(yWertMM, "mm");
        }

        /// <summary>
        /// Builds one HTML paragraph from a document paragraph. It sets alignment, indents and the
        /// first run's font, and groups runs into tab spans when tabs are present. Each run is
        /// added as a run or a styled span, and empty or break-ending paragraphs are padded with a
        /// non-breaking space.
        /// </summary>
        private HTMLParagraph ImportFrom(HTMLTag yParent,
            PELMETRADocParagraph yParagraph)
        {
            // Create new paragraph
            HTMLParagraph par = new HTMLParagraph();

            // Attached first, so that EffectiveFont and DetermineTextIndentFromAbove can reach the
            // parent chain during the steps below.
            yParent.AddObject<HTMLParagraph>(par);

            par.Attributes["class"] = "PELMETRADocParagraph";
            // Zero vertical margins make consecutive imported paragraphs sit directly on top of
            // each other.
            par.Style["margin-top"] = "0px";
            par.Style["margin-bottom"] = "0px";

            PELMETRADocHorizontalAlignment hAlignView = yParagraph.HAlign;
            // Left and unknown alignments write no align attribute, which leaves the browser
            // default in place.
            switch (hAlignView)
            {
                case PELMETRADocHorizontalAlignment.Center:
                    par.Attributes["align"] = "center";
                    break;
                case PELMETRADocHorizontalAlignment.Justify:
                    par.Attributes["align"] = "justify";
                    break;
                case PELMETRADocHorizontalAlignment.Right:
                    par.Attributes["align"] = "right";
                    break;
                case PELMETRADocHorizontalAlignment.Left:
                default:
                    break;
            }

            // indent
            float fLeftIndentFirstLine = yParagraph.LeftIndentFirstLineMM;
            float fLeftIndent = yParagraph.LeftIndentMM;
            // Zero indents are left out. A nonzero first-line indent becomes text-indent, and the
            // general indent becomes margin-left, both in mm.
            if (fLeftIndentFirstLine != 0f)
            {
                par.Style["text-indent"] = FormatMM(fLeftIndentFirstLine);
            }

            if (fLeftIndent != 0f)
            {
                par.Style["margin-left"] = FormatMM(fLeftIndent);
            }

            // Font
            PELMETRADocFont startingFont = null;
            // This deep copy of the parent's font, taken before the paragraph gets its own font,
            // is later passed as the old parent font so that runs can fall back to it.
            HTMLFont oldEffectiveFont = DeepCloner.CloneWithSerialize<HTMLFont>(yParent.EffectiveFont);
            if (yParagraph.TextRuns.Count > 0)
            {
                // The first run's font becomes the paragraph's font, and it is later passed to
                // each run as the substitute parent font.
                startingFont = yParagraph.TextRuns[0].Font;
                ApplyFont(par, yParent.EffectiveFont, startingFont, null, null);
            }

            // Tabulators
            yParagraph.SplitRunsByTab();
            System.Collections.Generic.List<PELMETRARunsSpan> runSpans =
                new System.Collections.Generic.List<PELMETRARunsSpan>();

            // The first group holds the runs before any tab and has no tab definition.
            HTMLTag.PELMETRARunsSpan runsSpan = new HTMLTag.PELMETRARunsSpan();
            runSpans.Add(runsSpan);

            bool bDataExists = false;
            bool bChapterFound = false;
            foreach (PELMETRADocTextRun runLoop in yParagraph.TextRuns)
            {
                // Each run flagged to start at the next tab opens a new group. For example, A,
                // B(tab), C(tab) give the groups [A], [B], [C].
                if (runLoop.StartAtNextTabPosition)
                {
                    bChapterFound = true;
                    runsSpan = new HTMLTag.PELMETRARunsSpan();
                    runSpans.Add(runsSpan);
                }

                runsSpan.Runs.Add(runLoop);
                // Tracks whether any run has non-empty text. Without any, a non-breaking space is
                // added at the end.
                if (runLoop.Text != "")
                {
                    bDataExists = true;
                }
            }

            // Span elements are added to the paragraph only when a tab split happened; otherwise
            // runs go straight into the paragraph below.
            if (bChapterFound)
            {
                foreach (HTMLTag.PELMETRARunsSpan oldSpanLoop in runSpans)
                {
                    par.AddObject<HTMLTag>(oldSpanLoop.SpanTag);
                }
            }

            // Starts at 1 because group 0 has no tab. Sorted tabulators are assigned to groups 1,
            // 2 and so on.
            int iSpanIndex = 1;
            float fPosTemp = 0f;

            System.Collections.Generic.List<PELMETRADocParagraphTabulator> listTabSorted =
                new System.Collections.Generic.List<PELMETRADocParagraphTabulator>();
            foreach (PELMETRADocParagraphTabulator tabuloop in yParagraph.Tabulators)
            {
                listTabSorted.Add(tabuloop);
            }

            // Uses the tabulator type's own comparison to order the stops.
            listTabSorted.Sort();
            foreach (PELMETRADocParagraphTabulator loopTab in listTabSorted)
            {
                // Surplus tab stops get no group, but fPosTemp still moves on to the last stop's
                // position.
                if (iSpanIndex < runSpans.Count)
                {
                    runSpans[iSpanIndex].TabDef = loopTab;
                }

                fPosTemp = loopTab.PositionMM;
                iSpanIndex++;
            }

            // Groups beyond the defined stops get left stops spaced by the default width. For
            // example, one stop at 40 mm, a default of 12.5 mm and four groups give positions 40,
            // 52.5 and 65.
            for (; iSpanIndex < runSpans.Count; iSpanIndex++)
            {
                fPosTemp = fPosTemp + yParagraph.Tabulators.DefaultTabWidthMM;
                PELMETRADocParagraphTabulator defaultTab =
                    new PELMETRADocParagraphTabulator(fPosTemp, PELMETRADocParagraphTabulatorType.Left);
                runSpans[iSpanIndex].TabDef = defaultTab;
            }

            if (runSpans.Count > 0)
            {
                // Each group's width is the gap to the next group's start. Positions 0, 40 and
                // 52.5 give widths 40, 12.5 and 0, so the last group keeps width 0.
                for (int iIndex = 0; iIndex < runSpans.Count - 1; iIndex++)
                {
                    PELMETRARunsSpan span1 = runSpans[iIndex];
                    PELMETRARunsSpan span2 = runSpans[iIndex + 1];
                    span1.WidthMM = span2.PositionMM - span1.PositionMM;
                }
            }

            if (bChapterFound)
            {
                float fTextIndentFromAbove;
                string unit;
                // The indent in effect for this paragraph, its own or inherited, has to be moved
                // from the paragraph onto the first span below.
                DetermineTextIndentFromAbove(par, out fTextIndentFromAbove, out unit);
                iSpanIndex = 0;
                // Repeats the grouping rule of the first pass, so each run lands in the group it
                // was counted into.
                foreach (PELMETRADocTextRun textRunLoop in yParagraph.TextRuns)
                {
                    if (textRunLoop.StartAtNextTabPosition) iSpanIndex++;
                    runSpans[iSpanIndex].SpanTag.AddObject<HTMLTag>(
                        ImportTextRunFrom(par, textRunLoop, oldEffectiveFont, startingFont));
                }

                iSpanIndex = 0;

                float fMarginLeft = 0;
                // foreach mit Index auf die Collection.
                // geht so, aber wenn runSpans als List<class> mit eigenem ForEach Enumerator umgesetzt wäre sähe das eleganter aus.
                foreach (PELMETRARunsSpan loopSpan in runSpans)
                {
                    // With an indent in effect, every span resets text-indent to 0mm, and only the
                    // first span carries the indent as margin-left.
                    if (fTextIndentFromAbove != 0f)
                    {
                        loopSpan.SpanTag.Style["text-indent"] = "0mm";
                        if (iSpanIndex == 0)
                        {
                            loopSpan.SpanTag.Style["margin-left"] =
                                FormatUnit(fTextIndentFromAbove, unit);
                        }
                    }

                    // Example of a right stop: spans before it total 40 mm, the stop is at 40 mm
                    // and the span is 30 mm wide. The span gets margin-left "-40mm", width 70 mm,
                    // right-aligned text and a 30 mm filler, so the text ends at 40 mm.
                    if (loopSpan.IsRight)
                    {
                        float fFillerWidth = 0f;
                        if (loopSpan.WidthMM > 0)
                        {
                            fFillerWidth = loopSpan.WidthMM;
                            // The filler follows the runs already placed in the span and takes up
                            // the space up to the next stop.
                            HTMLTag tag = new HTMLTag("span");
                            tag.Style["text-indent"] = "0mm";
                            tag.Style["margin-left"] = "0mm";
                            tag.Style["width"] = FormatMM(fFillerWidth);
                            tag.AddLiteral("&nbsp;");
                            loopSpan.SpanTag.AddObject<HTMLTag>(tag);
                        }

                        loopSpan.SpanTag.Style["margin-left"] = FormatMM(-fMarginLeft);
                        loopSpan.SpanTag.Style["width"] = FormatMM(loopSpan.PositionMM + fFillerWidth);
                        loopSpan.SpanTag.Style["text-align"] = "right";
                    }
                    else
                    {
                        // Left stops get a fixed width only when they have a following stop. The
                        // last span stays unbounded.
                        if (loopSpan.WidthMM > 0)
                        {
                            loopSpan.SpanTag.Style["width"] = FormatMM(loopSpan.WidthMM);
                        }
                    }

                    // The running total of widths before the next span is the amount a
                    // right-aligned span pulls back with its negative margin.
                    fMarginLeft += loopSpan.WidthMM;
                    iSpanIndex++;
                }
            }
            else
            {
                foreach (PELMETRADocTextRun runLoop in yParagraph.TextRuns)
                {
                    par.AddObject<HTMLTag>(
                        ImportTextRunFrom(par, runLoop, oldEffectiveFont, startingFont));
                }
            }

            // A paragraph whose runs all have empty text gets a non-breaking-space run so that it
            // has visible content.
            if (!bDataExists)
            {
                HTMLRun run = new HTMLRun();
                run.AddLiteral("&nbsp;");
                par.AddObject<HTMLRun>(run);
            }

            if (par.Objects.Count > 0)
            {
                // The check ignores case. A run ending in "<br/>" gets a trailing non-breaking
                // space so that the break is followed by content.
                if ((par.Objects[par.Objects.Count - 1] is HTMLRun) &&
                    ((HTMLRun)par.Objects[par.Objects.Count - 1]).Value.ToUpperInvariant()
                    .EndsWith("<BR/>"))
                {
                    ((HTMLRun)par.Objects[par.Objects.Count - 1]).AddLiteral("&nbsp;");
                }
            }

            return par;
        }

        /// <summary>
        /// Returns the bare run when ApplyFont finds no difference from the paragraph's font, or
        /// else a span holding the run that carries only the differing font properties.
        /// </summary>
        private HTMLTag ImportTextRunFrom(HTMLParagraph yParentParagraph,
            PELMETRADocTextRun yRun, HTMLFont yOldParentFont, PELMETRADocFont yErsatzParentFont)
        {
            HTMLRun run = new HTMLRun();
            HTMLTag resultTag = run;

            HTMLTag spanTag = new HTMLTag("span");

            // Passes the pre-paragraph parent font and the first run's font, so properties the
            // paragraph took from the first run can fall back to the parent for this run.
            if (ApplyFont(spanTag, yParentParagraph.EffectiveFont, yRun.Font, yOldParentFont,
                    yErsatzParentFont))
            {
                float fTextIndentFromAbove;
                string unit;
                DetermineTextIndentFromAbove(yParentParagraph, out fTextIndentFromAbove, out unit);
                if (fTextIndentFromAbove != 0f)
                {
                    // Neutralises the inherited first-line indent inside the span, in the same way
                    // as the tab spans.
                    spanTag.Style["text-indent"] = "0mm";
                }


                resultTag = spanTag;

                spanTag.AddObject<HTMLRun>(run);
            }

            // Set after any wrapping, on the same run object, so it appears whether or not the
            // span was created.
            run.Value = FormatTextForHTML(yRun.Text);
            return resultTag;
        }

        /// <summary>
        /// Keeps a space as a plain space only when the next character is not whitespace. A space
        /// before whitespace, or at the end, becomes U+00A0, so "a  b " becomes "a", U+00A0, " b",
        /// U+00A0. Other characters pass through unchanged.
        /// </summary>
        private string FormatTextForHTML(string yRunText)
        {
            StringBuilder returnValue = new StringBuilder();
            char cNonBreakingSpace = (char)160;
            for (int i = 0; i < yRunText.Length; i++)
            {
                char c = yRunText[i];
                if (c == ' ')
                {
                    if (i + 1 < yRunText.Length)
                    {
                        if (!char.IsWhiteSpace(yRunText, i + 1))
                        {
                            returnValue.Append(' ');
                        }
                        else
                        {
                            returnValue.Append(cNonBreakingSpace);
                        }
                    }
                    else
                    {
                        returnValue.Append(cNonBreakingSpace);
                    }
                }
                else
                {
                    returnValue.Append(c);
                }
            }

            return returnValue.ToString();
        }

        /// <summary>
        /// An explicit value is kept. NotSet takes the parent's bool when the parent marks it as
        /// set, and otherwise stays NotSet.
        /// </summary>
        private E2DocTriState InheritTristate(bool yParentWert, bool yParentWertSet, E2DocTriState yWert)
        {
            if (yWert == E2DocTriState.E2NotSet)
            {
                if (!yParentWertSet) return E2DocTriState.E2NotSet;
                return (yParentWert == false) ? E2DocTriState.E2False : E2DocTriState.E2True;
            }

            return yWert;
        }

        /// <summary>
        /// Writes onto yTag.Font only the properties that differ from the parent's effective font,
        /// and returns true if any was written. With a null parent font, every property is written.
        /// </summary>
        private bool ApplyFont(HTMLTag yTag, HTMLFont yEffectiveParentFontOptional,
            PELMETRADocFont yRunFont, HTMLFont yOldEffectiveParentFontOptional, PELMETRADocFont yErsatzParentFontOptional)
        {
            yTag.Font.UseStyles = true;
            PELMETRADocFont fontToInsert = yRunFont;
            // Used only when both optional fonts are given, that is, for runs. A property the
            // first run set but this run leaves NotSet is taken from the pre-paragraph parent. For
            // example, a bold first run, a second run with Bold NotSet and a non-bold parent give
            // E2False, and the span writes Bold false.
            if (yOldEffectiveParentFontOptional != null && yErsatzParentFontOptional != null)
            {
                // A copy is made so the document run's font is not changed by the inheritance
                // below.
                fontToInsert = new PELMETRADocFont(yRunFont);
                if (yErsatzParentFontOptional.Bold != E2DocTriState.E2NotSet &&
                    fontToInsert.Bold == E2DocTriState.E2NotSet)
                {
                    fontToInsert.Bold = InheritTristate(yOldEffectiveParentFontOptional.Bold,
                        yOldEffectiveParentFontOptional.BoldSet, fontToInsert.Bold);
                }

                if (yErsatzParentFontOptional.Italic != E2DocTriState.E2NotSet &&
                    fontToInsert.Italic == E2DocTriState.E2NotSet)
                {
                    fontToInsert.Italic = InheritTristate(yOldEffectiveParentFontOptional.Italic,
                        yOldEffectiveParentFontOptional.ItalicSet, fontToInsert.Italic);
                }

                if (yErsatzParentFontOptional.Strikeout != E2DocTriState.E2NotSet &&
                    fontToInsert.Strikeout == E2DocTriState.E2NotSet)
                {
                    fontToInsert.Strikeout = InheritTristate(yOldEffectiveParentFontOptional.Strike,
                        yOldEffectiveParentFontOptional.StrikeSet, fontToInsert.Strikeout);
                }

                if (yErsatzParentFontOptional.Underline != E2DocTriState.E2NotSet &&
                    fontToInsert.Underline == E2DocTriState.E2NotSet)
                {
                    fontToInsert.Underline = InheritTristate(yOldEffectiveParentFontOptional.Underline,
                        yOldEffectiveParentFontOptional.UnderlineSet, fontToInsert.Underline);
                }

                if (yErsatzParentFontOptional.IsSizeSpecified && !fontToInsert.IsSizeSpecified)
                {
                    // The parent's size is copied unless it is a relative size of 0.
                    if (!yOldEffectiveParentFontOptional.IsRelativeSize ||
                        yOldEffectiveParentFontOptional.Size != 0)
                    {
                        fontToInsert.SizeInPoints = yOldEffectiveParentFontOptional.Size;
                    }
                }
            }

            bool bChanged = false;
            // An empty name never replaces the parent's name.
            if (yEffectiveParentFontOptional == null ||
                (yEffectiveParentFontOptional.FontName != fontToInsert.Name && fontToInsert.Name != ""))
            {
                yTag.Font.FontName = fontToInsert.Name;
                bChanged = true;
            }


            if (yEffectiveParentFontOptional == null ||
                (yEffectiveParentFontOptional.Size != fontToInsert.SizeInPoints &&
                 fontToInsert.IsSizeSpecified))
            {
                yTag.Font.Size = fontToInsert.SizeInPoints;
                bChanged = true;
            }

            // This alone marks the tag as changed whenever the parent's unit is not "pt".
            if (yEffectiveParentFontOptional == null || yEffectiveParentFontOptional.SizeUnit != "pt")
            {
                yTag.Font.SizeUnit = "pt";
                bChanged = true;
            }

            // Color.Empty counts as unset and is never written over a parent color.
            if ((yEffectiveParentFontOptional == null ||
                 (yEffectiveParentFontOptional.Color != fontToInsert.Color &&
                  fontToInsert.Color != Color.Empty)))
            {
                yTag.Font.Color = fontToInsert.Color;
                bChanged = true;
            }

            // Tri-state values are compared as "is E2True" against the parent's bool. NotSet never
            // writes anything, and the same rule holds for italic, underline and strike.
            if ((yEffectiveParentFontOptional == null ||
                 (yEffectiveParentFontOptional.Bold != (fontToInsert.Bold == E2DocTriState.E2True) &&
                  fontToInsert.Bold != E2DocTriState.E2NotSet)))
            {
                yTag.Font.Bold = fontToInsert.Bold == E2DocTriState.E2True;
                bChanged = true;
            }

            if ((yEffectiveParentFontOptional == null ||
                 (yEffectiveParentFontOptional.Italic != (fontToInsert.Italic == E2DocTriState.E2True) &&
                  fontToInsert.Italic != E2DocTriState.E2NotSet)))
            {
                yTag.Font.Italic = fontToInsert.Italic == E2DocTriState.E2True;
                bChanged = true;
            }

            if ((yEffectiveParentFontOptional == null ||
                 (yEffectiveParentFontOptional.Underline != (fontToInsert.Underline == E2DocTriState.E2True) &&
                  fontToInsert.Underline != E2DocTriState.E2NotSet)))
            {
                yTag.Font.Underline = fontToInsert.Underline == E2DocTriState.E2True;
                bChanged = true;
            }

            if ((yEffectiveParentFontOptional == null ||
                 (yEffectiveParentFontOptional.Strike != (fontToInsert.Strikeout == E2DocTriState.E2True) &&
                  fontToInsert.Strikeout != E2DocTriState.E2NotSet)))
            {
                yTag.Font.Strike = fontToInsert.Strikeout == E2DocTriState.E2True;
                bChanged = true;
            }

            return bChanged;
        }
    }
}
