/*
 * Holds one document paragraph: its text runs, horizontal alignment, indents in millimetres, tab
 * stops and a page-break flag. It can write itself as plain text, HTML, RTF or Markdown, and can
 * be read from and written to XML attributes. ConcatWithTab places a right paragraph beside a left
 * one at a tab stop, and its collection overload pairs paragraphs by index, using EnsureParagraphs
 * to fill in a side that is missing. RTF output shares a document state object across paragraphs:
 * only properties that differ from that state are written, and the state is then updated, so
 * paragraphs must be written in document order against one state.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace CALNETEC.Common.Document
{

	/// <summary>
	/// Paragraph model used by the document writers; text content lives in TextRuns, while
	/// everything else (alignment, indents, tabs, page break) is paragraph formatting that Import
	/// copies.
	/// </summary>
	[System.Serializable()]
	public sealed class PELMETRADocParagraph : IXmlNodeSaveable
	{
		// --------------------------------------------------------------------
		// Public methods
		// --------------------------------------------------------------------
		private static void EnsureParagraphs(ref PELMETRADocParagraph yLeftParagraph, ref PELMETRADocParagraph yRightParagraph, PELMETRADocParagraph yLastLeftParagraph)
		{
			// A null left paragraph is replaced by a new one, and a null right paragraph by an
			// empty new one; paragraphs that are passed in are never changed. A new left paragraph
			// copies its formatting from yLastLeftParagraph if there is one, otherwise from
			// nothing. It always gets exactly one empty run, so it carries a run format even
			// without text.
			if (yLeftParagraph == null)
			{
				yLeftParagraph = new PELMETRADocParagraph();
				// Import copies only formatting, so the empty run is added separately and takes
				// the font and other run settings of the last run of the template paragraph.
				if (yLastLeftParagraph != null)
				{
					// Der letzte linke Paragraph steht Pate für
					// den neuen.
					yLeftParagraph.Import(yLastLeftParagraph);
					if (yLastLeftParagraph.TextRuns.Count > 0)
					{
						yLeftParagraph.TextRuns.Add(yLastLeftParagraph.TextRuns.LastRun.CreateSameRunWithOtherText(""));
					}
					else
					{
						yLeftParagraph.TextRuns.Add("");
					}
				}
				else if (yRightParagraph != null && yRightParagraph.TextRuns.Count > 0)
				{
					// Erzeuge einen linken Paragraphen, der am rechten
					// orientiert ist.
					yLeftParagraph.TextRuns.Add(yRightParagraph.TextRuns.FirstRun.CreateSameRunWithOtherText(""));
				}
				else
				{
					// Wir haben nichts weiter als den (neuen) leeren
					// linken Paragraphen
					yLeftParagraph.TextRuns.Add("");
				}
			}
			if (yRightParagraph == null)
			{
				yRightParagraph = new PELMETRADocParagraph();
			}
		}

		// Baut einen Paragraphen zusammen. Das Ergebnis hat die Tabulatoren des linken
		// Paragraphen vor yPosition, einen Tabulator an yPosition und die um yPosition
		// verschobenen Tabulatoren des rechten Paragraphen.
		// Die TextRuns des rechten Paragraphen werden an die des linken angehängt
		// und beginnen am Tabulator yPosition.
		public static PELMETRADocParagraph ConcatWithTab(float yPosition, PELMETRADocParagraph yLeftParagraph, PELMETRADocParagraph yRightParagraph)
		{
			// The arguments are copied into locals so that EnsureParagraphs, which takes them by
			// ref, replaces nulls only within this method and not for the caller.
			PELMETRADocParagraph lSourceLeft = yLeftParagraph;
			PELMETRADocParagraph lSourceRight = yRightParagraph;
			EnsureParagraphs(ref lSourceLeft, ref lSourceRight, null);

			PELMETRADocParagraph lRetVal = new PELMETRADocParagraph();
			// The result takes the left paragraph's formatting and tabs but none of its runs; the
			// runs of both sides are copied one by one below, so neither source paragraph is
			// modified.
			lRetVal.Import(lSourceLeft);
			// Wir brauchen, wenn wir hinten anhängen, den zweiten Paragraphen unverändert!

			// ----------------------------------------------------------------
			// Zunächst für die Tabulatoren des ersten Paragraphen
			// ----------------------------------------------------------------
			// Tabulatoren ab yPosition werden entfernt, die davor liegenden
			// werden gezählt.
			int lFirstTabsCollapsed = 0;
			// Removal is deferred to a second loop so the tab collection is not changed while it
			// is being enumerated.
			ArrayList lToRemove = new ArrayList();
			foreach (PELMETRADocParagraphTabulator lTab in lRetVal.Tabulators)
			{
				// Example: yPosition 50 and left tabs at 20, 40 and 60 keep 20 and 40
				// (lFirstTabsCollapsed = 2) and drop 60. A tab at 50 is then added, and right tabs
				// at 10 and 30 become 60 and 80.
				if (lTab.PositionMM >= yPosition)
				{
					lToRemove.Add(lTab);
				}
				else
				{
					lFirstTabsCollapsed += 1;
				}
			}
			foreach (PELMETRADocParagraphTabulator lTab in lToRemove)
			{
				lRetVal.Tabulators.Remove(lTab);
			}
			lRetVal.Tabulators.Add(yPosition);

			// ----------------------------------------------------------------
			// Anschliessend für die des zweiten Paragraphen
			// ----------------------------------------------------------------
			foreach (PELMETRADocParagraphTabulator lTab in lSourceRight.Tabulators)
			{
				PELMETRADocParagraphTabulator lNewTab = new PELMETRADocParagraphTabulator();
				lNewTab.Import(lTab);
				// lNewTab has no parent yet, so this setter does not trigger a resort; the
				// collection's Add handles ordering.
				lNewTab.PositionMM += yPosition;
				lRetVal.Tabulators.Add(lNewTab);
			}

			// TextRuns des linken Paragraphen, die an einem entfernten Tabulator
			// beginnen würden, bekommen stattdessen ein Leerzeichen vorangestellt.
			int lRemovedNonTabCount = 0;
			// True while the preceding run already received a space replacement. A series of
			// consecutive runs that lost their tab therefore gets one space in total, with empty
			// runs for the rest.
			bool lCanInsertHiddenRun = false;
			// Erst den linken Paragraphen anhängen
			foreach (PELMETRADocTextRun lTextRun in lSourceLeft.TextRuns)
			{
				PELMETRADocTextRun lNewRun = new PELMETRADocTextRun();
				lNewRun.Import(lTextRun);
				// The n-th run that starts at a tab uses the n-th tab stop. Runs numbered beyond
				// the kept left tabs would land on removed tabs, so they lose their tab start.
				// Example with one kept tab: for runs A, tab B, tab C, tab D, B keeps its tab, C
				// is preceded by a " " run, and D by a "" run.
				if (lTextRun.StartAtNextTabPosition)
				{
					lRemovedNonTabCount += 1;
					if (lRemovedNonTabCount > lFirstTabsCollapsed)
					{
						// Für den entfernten Tabulator wird ein Leerzeichen
						// eingesetzt
						PELMETRADocTextRun lHiddenRun = lTextRun.CreateSameRunWithOtherText(lCanInsertHiddenRun ? "" : " ");
						lCanInsertHiddenRun = true;
						lHiddenRun.StartAtNextTabPosition = false;
						lRetVal.TextRuns.Add(lHiddenRun);
						lNewRun.StartAtNextTabPosition = false;
					}
				}
				else
				{
					// Any run that does not start at a tab ends a series, so the next removed tab
					// gets a space again.
					lCanInsertHiddenRun = false;
				}

				lRetVal.TextRuns.Add(lNewRun);
			}
			// Anschliessend den rechten Paragraphen
			if (lSourceRight.TextRuns.Count > 0)
			{
				// Only the first right run is adjusted; later runs keep their flags because the
				// right tabs were shifted by yPosition along with them.
				bool lIsFirst = true;
				foreach (PELMETRADocTextRun lTextRun in lSourceRight.TextRuns)
				{
					PELMETRADocTextRun lNewRun = new PELMETRADocTextRun();
					lNewRun.Import(lTextRun);
					if (lIsFirst)
					{
						// If the first right run already starts at a tab, an empty run is inserted
						// first to use up the new tab at yPosition. The right run then moves on to
						// the first shifted right tab, as it did in its own paragraph.
						if (lTextRun.StartAtNextTabPosition)
						{
							PELMETRADocTextRun lHiddenRun = lTextRun.CreateSameRunWithOtherText("");
							lHiddenRun.StartAtNextTabPosition = true;
							lRetVal.TextRuns.Add(lHiddenRun);
						}
						else
						{
							// Otherwise the first right run is made to start at the tab at
							// yPosition.
							lNewRun.StartAtNextTabPosition = true;
						}
						lIsFirst = false;
					}
					lRetVal.TextRuns.Add(lNewRun);
				}
			}

			return lRetVal;
		}

		// Kombiniert aus einer Reihe von linken und eine Reihe von rechten
		// Paragraphen eine Reihe von Paragraphen. Paragraphen mit gleichem
		// Index werden jeweils zusammengefügt.
		public static PELMETRADocParagraphCollection ConcatWithTab(float yPosition, PELMETRADocParagraphCollection yLeftParagraphs, PELMETRADocParagraphCollection yRightParagraphs)
		{
			// The result has as many paragraphs as the longer input. Example: 1 left and 3 right
			// paragraphs give 3 results, and for indexes 1 and 2 the left side is filled in from
			// the previous left paragraph.
			PELMETRADocParagraphCollection lRetVal = new PELMETRADocParagraphCollection();

			int lMax = yLeftParagraphs.Count;
			if (yRightParagraphs.Count > lMax)
			{
				lMax = yRightParagraphs.Count;
			}

			PELMETRADocParagraph lLastLeftParagraph = null;
			for (int lCounter = 0; lCounter < lMax; lCounter++)
			{
				PELMETRADocParagraph lLeftParagraph = null;
				if (lCounter < yLeftParagraphs.Count)
				{
					lLeftParagraph = yLeftParagraphs[lCounter];
				}
				PELMETRADocParagraph lRightParagraph = null;
				if (lCounter < yRightParagraphs.Count)
				{
					lRightParagraph = yRightParagraphs[lCounter];
				}

				// Once both sides are non-null, the EnsureParagraphs call inside ConcatWithTab
				// changes nothing, so the fill-in from the last left paragraph made here is the
				// one that applies.
				EnsureParagraphs(ref lLeftParagraph, ref lRightParagraph, lLastLeftParagraph);

				PELMETRADocParagraph lNewParagraph = ConcatWithTab(yPosition, lLeftParagraph, lRightParagraph);
				lRetVal.Add(lNewParagraph);

				// wird gebraucht, falls ein linker Paragraph fehlt
				lLastLeftParagraph = lLeftParagraph;
			}

			return lRetVal;
		}

		// --------------------------------------------------------------------
		// Private member field definitions
		// --------------------------------------------------------------------
		private PELMETRADocTextRunCollection _textRuns = new PELMETRADocTextRunCollection();
		private PELMETRADocHorizontalAlignment _hAlign;
		private float _leftIndentMM;
		private float _leftIndentFirstLineMM;
		private float _rightIndentMM;
		/// <summary>
		/// Created once in the constructor and never replaced; Import copies into this instance
		/// instead of sharing the other paragraph's collection.
		/// </summary>
		private PELMETRADocParagraphTabulatorCollection _tabulators;
		private bool _pageBreak;


		// --------------------------------------------------------------------
		// Constructor
		// --------------------------------------------------------------------
		public PELMETRADocParagraph() : base()
		{
			_tabulators = new PELMETRADocParagraphTabulatorCollection();
		}

		// --------------------------------------------------------------------
		public PELMETRADocParagraph(PELMETRADocHorizontalAlignment yHorizontalAlignment) : this()
		{
			_hAlign = yHorizontalAlignment;
		}

		// --------------------------------------------------------------------
		// Public property definitions
		// --------------------------------------------------------------------
		public PELMETRADocHorizontalAlignment HAlign
		{
			get { return _hAlign; }
			set { _hAlign = value; }
		}

		// --------------------------------------------------------------------
		public PELMETRADocTextRunCollection TextRuns
		{
			get { return _textRuns; }
		}

		// --------------------------------------------------------------------
		// Public method definitions
		// --------------------------------------------------------------------
		public override string ToString()
		{
			// Same text as WritePlainText, including a leading form feed for a page break.
			return ToPlainText();
		}
		// --------------------------------------------------------------------
		public string ToHTMLText(PELMETRADocumentInformation yDocumentInformation)
		{
			using (StringWriter lWriter=new StringWriter())
			{
				WriteHTMLText(yDocumentInformation,lWriter);
				return lWriter.ToString();
			}
		}
		// --------------------------------------------------------------------
		public void WriteHTMLText(PELMETRADocumentInformation yDocumentInformation,TextWriter yWriter)
		{
			TextRuns.WriteHTMLText(yDocumentInformation,yWriter);
		}

		// --------------------------------------------------------------------
		public string ToPlainText()
		{
			using (StringWriter lWriter = new StringWriter())
			{
				WritePlainText(lWriter);
				return lWriter.ToString();
			}
		}
		// --------------------------------------------------------------------
		public void WritePlainText(TextWriter yWriter)
		{
			// A page break is written as a form feed before the run text.
			if (_pageBreak)
			{
				yWriter.Write('\f');
			}
			TextRuns.WritePlainText(yWriter);
		}

		// --------------------------------------------------------------------
		public void WriteRTFText(PELMETRADocumentState yPELMETRADocumentState, TextWriter yWriter)
		{
			// Records whether any control word was emitted for this paragraph; it is passed to the
			// run writer at the end.
			bool lWritten = false;

			if (_pageBreak)
			{
				yWriter.Write("\\page");
				lWritten = true;
			}

			bool lNewParagraphNeeded = false;
			// Compares the tab stops already active in the document state with this paragraph's
			// tab stops. When the comparison requires it, \pard starts paragraph formatting from
			// RTF defaults, and the state is reset to match, so the later checks write any
			// property that differs from the reset state.
			PELMETRADocParagraphTabulatorCollection lIdenticalTabulators = yPELMETRADocumentState.Tabulators.Compare(this.Tabulators, out lNewParagraphNeeded);
			if (lNewParagraphNeeded)
			{
				yWriter.Write("\\pard\\ltrpar");
				yPELMETRADocumentState.ResetParagraphProperties();
				lWritten = true;
			}

			// Alignment is written only on change. An enum value outside the four cases writes
			// nothing but is still stored in the state.
			if (yPELMETRADocumentState.CurrentHAlignment != _hAlign)
			{
				switch (this.HAlign)
				{
					case PELMETRADocHorizontalAlignment.Left:
						yWriter.Write(@"\ql");
						lWritten = true;
						break;
					case PELMETRADocHorizontalAlignment.Center:
						yWriter.Write(@"\qc");
						lWritten = true;
						break;
					case PELMETRADocHorizontalAlignment.Right:
						yWriter.Write(@"\qr");
						lWritten = true;
						break;
					case PELMETRADocHorizontalAlignment.Justified:
						yWriter.Write(@"\qj");
						lWritten = true;
						break;
				}
				yPELMETRADocumentState.CurrentHAlignment = _hAlign;
			}

			// Der Default-Tab ist im RTF-Format zu setzen
			if (lNewParagraphNeeded || yPELMETRADocumentState.DefaultTabWidthMM != this.Tabulators.DefaultTabWidthMM)
			{
				// Millimetres are converted to twips as mm / 25.4 * 1440. Example: 12.5 mm gives
				// 708.66, which Convert.ToInt32 rounds to 709.
				yWriter.Write(@"\deftab{0}", System.Convert.ToInt32(this.Tabulators.DefaultTabWidthMM / 25.4f * 1440f));
				lWritten = true;
				yPELMETRADocumentState.DefaultTabWidthMM = this.Tabulators.DefaultTabWidthMM;
			}

			// Jetzt zählen die Tabulatoren
			bool lHasTabChanged;
			// Writes the tab stops from the comparison result and reports whether it emitted
			// anything.
			lIdenticalTabulators.WriteRTFText(yPELMETRADocumentState, out lHasTabChanged, yWriter);
			if (lHasTabChanged)
			{
				lWritten = true;
			}

			if (yPELMETRADocumentState.LeftIndentFirstLineMM != LeftIndentFirstLineMM)
			{
				// First-line indent, left indent and right indent use the same twips conversion.
				// Example: 5 mm gives 283.46, written as 283. Each value is written only when it
				// differs from the state, and the state is updated afterwards.
				yWriter.Write(@"\fi{0}", System.Convert.ToInt32(LeftIndentFirstLineMM / 25.4f * 1440f));
				yPELMETRADocumentState.LeftIndentFirstLineMM = LeftIndentFirstLineMM;
				lWritten = true;
			}

			if (yPELMETRADocumentState.LeftIndentMM != LeftIndentMM)
			{
				yWriter.Write(@"\li{0}", System.Convert.ToInt32(LeftIndentMM / 25.4f * 1440f));
				yPELMETRADocumentState.LeftIndentMM = LeftIndentMM;
				lWritten = true;
			}

			if (yPELMETRADocumentState.RightIndentMM != RightIndentMM)
			{
				yWriter.Write(@"\ri{0}", System.Convert.ToInt32(RightIndentMM / 25.4f * 1440f));
				yPELMETRADocumentState.RightIndentMM = RightIndentMM;
				lWritten = true;
			}

			// Runs are written after all paragraph control words, so their formatting applies to
			// this paragraph's text.
			TextRuns.WriteRTFText(yPELMETRADocumentState, yWriter, lWritten);

			// Tabulatoren merken
			foreach (PELMETRADocParagraphTabulator lTabulator in lIdenticalTabulators)
			{
				PELMETRADocParagraphTabulator lClonedTabulator = (PELMETRADocParagraphTabulator)lTabulator.Clone();
				yPELMETRADocumentState.Tabulators.Add(lClonedTabulator);
			}
		}
		// --------------------------------------------------------------------
		public bool ContainsAnyText()
		{
			return TextRuns.ContainsAnyText();
		}

		// --------------------------------------------------------------------
		public bool ContainsAnyTag()
		{
			return TextRuns.ContainsAnyTag();
		}

		// --------------------------------------------------------------------
		// Wenn im Format des PELMETRADocFont einzelne Werte nicht gesetzt sind,
		// werden sie beim jeweiligen Text-Run aus dem übergebenen Default-Font
		// gelesen und der ggf. nicht-gesetzte Wert übernommen.
		public void ApplyDefaultFont(PELMETRADocFont yDefaultFont)
		{
			foreach (PELMETRADocTextRun lTextRun in this.TextRuns)
			{
				// The run's own font settings take precedence, and the default only fills the
				// unset values; each run's Font is replaced by the merged result.
				lTextRun.Font = PELMETRADocFont.MakeMoreSpecificByOverride(yDefaultFont, lTextRun.Font);
			}
		}
		// --------------------------------------------------------------------
		public void CheckConcattedTags(char yTagPrefixChar, char yTagPostfixChar )
		{
			TextRuns.CheckConcattedTags(yTagPrefixChar, yTagPostfixChar);
		}

		// --------------------------------------------------------------------
		// XmlNode-Methoden
		// --------------------------------------------------------------------
		public void ReadFromXmlNode(XmlNode yNode)
		{
			// A missing attribute falls back to the given default, so alignment 0, no page break
			// and zero indents. The attribute names must match those used in WriteToXmlNode.
			HAlign = (PELMETRADocHorizontalAlignment)XmlHelper.GetAttributeValue("HAlign", 0, yNode);
			PageBreak = XmlHelper.GetAttributeValue("PageBreak", false, yNode);
			LeftIndentMM = XmlHelper.GetAttributeValue("LeftIndentMM", 0.0f, yNode);
			LeftIndentFirstLineMM = XmlHelper.GetAttributeValue("LeftIndentFirstLineMM", 0.0f, yNode);
			RightIndentMM = XmlHelper.GetAttributeValue("RightIndentMM", 0.0f, yNode);

			TextRuns.ReadFromXmlNode(yNode);
			Tabulators.ReadFromXmlNode(yNode);
		}
		// --------------------------------------------------------------------
		public void WriteToXmlNode(XmlNode yNode, XmlDocument yDocument)
		{
			XmlHelper.SetAttributeValue("HAlign", (int)HAlign, yNode, yDocument);
			XmlHelper.SetAttributeValue("PageBreak", _pageBreak, yNode, yDocument);
			XmlHelper.SetAttributeValue("LeftIndentFirstLineMM", LeftIndentFirstLineMM, yNode, yDocument);
			XmlHelper.SetAttributeValue("LeftIndentMM", LeftIndentMM, yNode, yDocument);
			XmlHelper.SetAttributeValue("RightIndentMM", RightIndentMM, yNode, yDocument);

			TextRuns.WriteToXmlNode(yNode, yDocument);
			Tabulators.WriteToXmlNode(yNode, yDocument);
		}

		// --------------------------------------------------------------------
		public float LeftIndentMM
		{
			get { return _leftIndentMM; }
			set { _leftIndentMM = value; }
		}

		// --------------------------------------------------------------------
		public float RightIndentMM
		{
			get { return _rightIndentMM; }
			set { _rightIndentMM = value; }
		}

		// --------------------------------------------------------------------
		public float LeftIndentFirstLineMM
		{
			get { return _leftIndentFirstLineMM; }
			set { _leftIndentFirstLineMM = value; }
		}

		// --------------------------------------------------------------------
		public PELMETRADocParagraphTabulatorCollection Tabulators
		{
			get { return _tabulators; }
		}

		// --------------------------------------------------------------------
		public void Import(PELMETRADocParagraph yOther)
		{
			// Copies formatting only; text runs are not touched, and tabulators are copied into
			// this paragraph's own collection.
			_hAlign = yOther._hAlign;
			_leftIndentMM = yOther._leftIndentMM;
			_leftIndentFirstLineMM = yOther._leftIndentFirstLineMM;
			_rightIndentMM = yOther._rightIndentMM;
			_tabulators.Import(yOther._tabulators);
			_pageBreak = yOther._pageBreak;
		}

		// --------------------------------------------------------------------
		public bool PageBreak
		{
			get { return _pageBreak; }
			set { _pageBreak = value; }
		}

		// --------------------------------------------------------------------
		// Teilt die TextRuns an Tabulatorzeichen in einzelne Runs auf, die
		// jeweils am nächsten Tabulator beginnen.
		public void SplitRunsByTab()
		{
			// Example: a run "a\tb" whose own flag is false becomes "a" (flag false) and "b" (flag
			// true). A leading tab, as in "\tb", gives an empty first run. Tag runs are never
			// split.
			for (int lCounter = 0; lCounter < TextRuns.Count; lCounter++)
			{
				PELMETRADocTextRun lCurrentRun = TextRuns[lCounter];
				if (lCurrentRun.IsTag == false)
				{
					ArrayList lSubRuns = new ArrayList();

					string lText = lCurrentRun.Text;
					// Split returns the whole text as one element exactly when there is no tab, so
					// the check below is true only for text containing a tab.
					string[] lSubTexts = lText.Split('\t');
					// Beispiel: "blub   fasel".Split(' ') entspricht {"blub", "", "", "fasel"}.
					if (lSubTexts.Length != 1 || lSubTexts[0] != lText)
					{
						bool lIsFirst = true;
						foreach (string lSubText in lSubTexts)
						{
							PELMETRADocTextRun lSubRun = lCurrentRun.CreateSameRunWithOtherText(lSubText);
							if (lIsFirst)
							{
								lIsFirst = false;
								lSubRun.StartAtNextTabPosition = lCurrentRun.StartAtNextTabPosition;
							}
							else
							{
								lSubRun.StartAtNextTabPosition = true;
							}
							lSubRuns.Add(lSubRun);
						}

						if (lSubRuns.Count > 0)
						{
							// The run is replaced in place. The counter moves past the inserted
							// runs and then back by one, because the loop increments it. Example:
							// [X, "a\tb\tc", Y] at index 1 ends with the counter at 3, so the next
							// step checks Y and the new runs are not scanned again.
							TextRuns.RemoveAt(lCounter);
							foreach (PELMETRADocTextRun lSubRun in lSubRuns)
							{
								TextRuns.InsertAt(lCounter, lSubRun);
								lCounter += 1;
							}
							lCounter -= 1;
						}
					}
				}
			}
		}
		// --------------------------------------------------------------------
		public bool HasUnwantedNonTags(PELMETRADocMerger yMerger)
		{
			// Stops at the first run that reports itself unwanted for yMerger; false for a
			// paragraph without runs.
			foreach (PELMETRADocTextRun lTextRun in TextRuns)
			{
				if (lTextRun.IsUnwantedNonTag(yMerger))
				{
					return true;
				}
			}
			return false;
		}
		// --------------------------------------------------------------------
		internal void FillMarkDownText(PELMETRADocument yDoc, PELMETRADocMarkDownArgs yArgs, StringWriter yWriter)
		{

			// A run's effective format is its own font completed with the document default font.
			PELMETRADocMarkDownFormatState CreateFormat (PELMETRADocTextRun yRun)
			{
				PELMETRADocMarkDownFormatState lRetVal= new PELMETRADocMarkDownFormatState(PELMETRADocFont.MakeMoreSpecificByOverride(yDoc.DocumentInfo.DefaultFont, yRun.Font));
				return lRetVal;
			}

			PELMETRADocMarkDownFormatState lFormatState = new PELMETRADocMarkDownFormatState();

			List<PELMETRADocTextRun> lTextRuns = TextRuns.MarkDownSplitRunsBetweenWhitespaces();

			// Erster Durchlauf: Formatierung an den abschließenden Runs ohne Text entfernen.
			bool lIsFirst = true;
			PELMETRADocMarkDownFormatState lNoFormatState = new PELMETRADocMarkDownFormatState();
			// Walks backwards from the end: trailing runs without text lose bold and italic, up to
			// the last run that has text.
			for (int lBackupCounter = lTextRuns.Count -1; lBackupCounter >= 0; lBackupCounter--)
			{
				PELMETRADocTextRun lTextRun = lTextRuns[lBackupCounter];

				// nachstehende Formatierungen raushauen.
				if (lIsFirst)
				{
					if (lTextRun.ContainsAnyText())
					{
						lIsFirst = false;
					}
					else
					{
						lTextRun.Font.Bold = E2DocTriState.OFF;
						lTextRun.Font.Italic = E2DocTriState.OFF;
					}
				}
			}


			// Zweiter Durchlauf: Bestehende Formatierungen im Text
			// Fachlich: Mittenstehendes miteinander verknüpfen, wo nötig.
			lIsFirst = true;
			lNoFormatState = new PELMETRADocMarkDownFormatState();
			// Leading runs without text lose bold and italic. From the first text run on, each run
			// is compared with the format of the run before it. Example: "a" plain then "b" bold:
			// at "b" the formats differ and "a" has text, so an empty unformatted run is inserted
			// and the list becomes a, "", b, with the counter moved on to "b".
			for (int lCounter = 0; lCounter < lTextRuns.Count; lCounter++)
			{
				PELMETRADocTextRun lTextRun = lTextRuns[lCounter];

				// linksbündige Formatierungen raushauen.
				if (lIsFirst)
				{
					if (lTextRun.ContainsAnyText())
					{
						lIsFirst = false;
					}
					else
					{
						lTextRun.Font.Bold = E2DocTriState.OFF;
						lTextRun.Font.Italic = E2DocTriState.OFF;
					}
				}

				if (!lIsFirst)
				{
					PELMETRADocMarkDownFormatState lRunFormatState = CreateFormat(lTextRun);
					if (lRunFormatState.FTag != lFormatState.FTag && 
						lCounter > 0)
					{
						PELMETRADocTextRun lPreviousRun = lTextRuns[lCounter - 1];
						if (lPreviousRun.ContainsAnyText())
						{
							PELMETRADocTextRun lInsertRun = lPreviousRun.CreateSameRunWithOtherText("");
							lInsertRun.Font.Bold = E2DocTriState.OFF;
							lInsertRun.Font.Italic = E2DocTriState.OFF;
							lTextRuns.Insert(lCounter, lInsertRun);
							// Skips the inserted run, so the counter again points at the run just
							// checked.
							lCounter += 1;
						}
						else
						{
							// Formatierung ausschalten reicht schon.
							lPreviousRun.Font.Bold = E2DocTriState.OFF;
							lPreviousRun.Font.Italic = E2DocTriState.OFF;
						}
					}
					lFormatState = lRunFormatState;
				}
			}

			// Dritter Durchlauf: Überschriften und Text schreiben.
			int lCurrentHeader = 0;
			// The header level comes from the font size of the first run. With no runs it stays 0
			// and no prefix is written.
			if (lTextRuns.Count > 0)
			{
				PELMETRADocFont lFont = PELMETRADocFont.MakeMoreSpecificByOverride(yDoc.DocumentInfo.DefaultFont, lTextRuns[0].Font);
				lCurrentHeader = yArgs.GetHeaderLevel(lFont.SizeInPoints);
			}
			WriteHeaderPrefix(yArgs, lCurrentHeader, yWriter);

			foreach (PELMETRADocTextRun lTextRun in lTextRuns)
			{
				PELMETRADocFont lFont = PELMETRADocFont.MakeMoreSpecificByOverride(yDoc.DocumentInfo.DefaultFont, lTextRun.Font);

				int lNextHeader = yArgs.GetHeaderLevel(lFont.SizeInPoints);
				// A change in font size that maps to another header level starts a new line with
				// the matching prefix.
				if (lNextHeader != lCurrentHeader)
				{
					yWriter.WriteLine();
					WriteHeaderPrefix(yArgs, lNextHeader, yWriter);
					lCurrentHeader = lNextHeader;
				}

				// The same lNoFormatState object is passed to every run and to the closing postfix
				// call, so all of them work on one shared state.
				lTextRun.FillMarkDownText(yDoc, yArgs, yWriter, lNoFormatState);
			}
			PELMETRADocTextRun.WriteMarkdownPostfix(yArgs, yWriter, lNoFormatState);
			yWriter.WriteLine(yArgs.NewLinePostfix);
		}

		private void WriteHeaderPrefix(PELMETRADocMarkDownArgs yArgs, int yHeaderLevel, StringWriter yWriter)
		{
			// Only levels 1 and 2 have marks; level 0, negative levels and levels above 2 write
			// nothing.
			if (yHeaderLevel > 0)
			{
				if (yHeaderLevel == 1)
				{
					yWriter.Write(yArgs.Header1Mark);
					return;
				}
				if (yHeaderLevel == 2)
				{
					yWriter.Write(yArgs.Header2Mark);
					return;
				}
			}
		}
	}
}
