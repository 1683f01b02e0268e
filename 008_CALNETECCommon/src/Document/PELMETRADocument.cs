/*
 * Holds a formatted document as an ordered collection of paragraphs made of text runs, plus
 * document information such as the default font, page size and margins. Some runs are flagged as
 * tags, which a merger replaces with content. The document is read from and written to XML through
 * IXmlNodeSaveable and XmlHelper. It can be exported as RTF, plain text or Markdown, and it can
 * import plain text and RTF. RTF import walks a parsed RTF tree recursively, and one shared state
 * object carries the current font, the tag flag and the paragraph settings through the whole walk.
 * Paragraphs, runs and documents handed to the Add and Insert methods are deep-cloned through
 * serialization, and edit mode keeps a non-serialized snapshot for CancelEdit.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Drawing;

using System.Xml;
using System.Xml.Serialization;
using System.IO;


using CALNETEC.Common.RTF;
using CALNETEC.Common.Exceptions;

namespace CALNETEC.Common.Document
{
	/// <summary>
	/// Die IXmlNodeSaveable Schnittstelle ist damit auch implementiert!
	/// </summary>
	[Serializable]
	public sealed class PELMETRADocument : IXmlNodeSaveable
	{

		#region Dokumenttags manipulieren

		/// <summary>
		/// Removes the merger's prefix from the start and its postfix from the end, each only if
		/// present, so text without them passes through unchanged. With prefix "[" and postfix "]",
		/// "[Name]" becomes "Name", "Name" stays "Name", and "[]" becomes empty: the prefix is
		/// removed, and the remaining "]" is no longer than the postfix.
		/// </summary>
		internal static string StripTagName(PELMETRADocMerger yMerger, string yText)
		{
			string sReturn = yText;
			if(sReturn.StartsWith(yMerger.TagNamePrefix))
			{
				if(sReturn.Length > yMerger.TagNamePrefix.Length)
				{
					sReturn = sReturn.Substring(yMerger.TagNamePrefix.Length);
				}
				else
				{
					sReturn = string.Empty;
				}
			}
			if(sReturn.EndsWith(yMerger.TagNamePostFix))
			{
				if(sReturn.Length > yMerger.TagNamePostFix.Length)
				{
					sReturn = sReturn.Substring(0, sReturn.Length - yMerger.TagNamePostFix.Length);
				}
				else
				{
					sReturn = string.Empty;
				}
			}

			return sReturn;
		}

		#endregion Dokumenttags manipulieren

		#region static members

		/// <summary>
		/// Returns null for null or empty input, for XML without any nodes, and for any parse or
		/// fill failure, which is logged instead of thrown; callers must check for null.
		/// </summary>
		public static PELMETRADocument CreateFromXmlString(string yXMLText)
		{
			PELMETRADocument eReturn = null;
			try
			{
				if(yXMLText != null && yXMLText != "")
				{
					XmlDocument doc = new XmlDocument();
					doc.LoadXml(yXMLText);
					if(doc.ChildNodes.Count > 0)
					{
						eReturn = new PELMETRADocument();
						XmlHelper.FillFromDocumentNode(eReturn, doc);
					}
				}
			}
			catch(Exception ex)
			{
				DebugLogE.WriteLine("Es konnte ein PELMETRADocument nicht geladen werden, daher wird \"null\" retourniert:\r\n{0}",
					new ExceptionInfo(ex));
				eReturn = null;
			}
			return eReturn;
		}

		public static string GetXmlString(PELMETRADocument yDocument)
		{
			// A null document yields an empty string rather than XML.
			if(yDocument == null) return "";
			return XmlHelper.WriteToStringAsXmlDocument(yDocument);
		}

		#endregion static members

		#region members

		/// <summary>
		/// kann null ergeben!!
		/// </summary>
		private PELMETRADocumentInformation _documentInfo = new PELMETRADocumentInformation();
		/// <summary>
		/// Every content operation in this class reads or changes this one collection; CancelEdit
		/// swaps in a different instance.
		/// </summary>
		private PELMETRADocParagraphCollection _paragraphs = new PELMETRADocParagraphCollection();

		#endregion members

		#region constructors

		public PELMETRADocument()
		{
		}

		/// <summary>
		/// Starts with no paragraphs and fills only those default-font attributes that the fresh
		/// document information lacks, taking them from yDefaultFont.
		/// </summary>
		public PELMETRADocument(PELMETRADocFont yDefaultFont)
		{
			//Fehlende Properties ergänzen, aber nicht überschreiben, die bereits im Dokument vorhanden sind.
			EnsureDefaultFontExists(yDefaultFont);
		}

		/// <summary>
		/// Copy constructor: the source's document information is deep-cloned through
		/// serialization, and its paragraphs are cloned and appended by AddDocument, so the new
		/// document shares no objects with the source.
		/// </summary>
		public PELMETRADocument(PELMETRADocument yPELMETRADocument)
		{
			_documentInfo = DeepCloner.CloneWithSerialize<PELMETRADocumentInformation>(yPELMETRADocument.DocumentInfo);
			AddDocument(yPELMETRADocument);
		}

		public PELMETRADocument(PELMETRADocumentInformation yPELMETRADocumentInfo)
		{
			// Keeps a serialized deep copy of the information and starts with an empty paragraph
			// collection.
			_documentInfo = DeepCloner.CloneWithSerialize<PELMETRADocumentInformation>(yPELMETRADocumentInfo);
		}

		#endregion constructors

		#region public methods

		public PELMETRADocParagraphCollection Paragraphs
		{
			get { return _paragraphs; }
		}

		public PELMETRADocumentInformation DocumentInfo
		{
			get { return _documentInfo; }
		}

		/// <summary>
		/// Setzt die Standard-Schrift für das aktuelle Dokument "hart" in den Dokumentinformationen.
		/// </summary>
		/// <param name="yDefaultFont"></param>
		public void SetDefaultFont(PELMETRADocFont yDefaultFont)
		{
			// Unlike EnsureDefaultFontExists, this overwrites the default font instead of only
			// filling gaps.
			DocumentInfo.SetDefaultFont(yDefaultFont);
		}

		/// <summary>
		/// Ergänzt nur fehlende Schriftattribute um Standardwerte.
		/// </summary>
		public void EnsureDefaultFontExists()
		{
			DocumentInfo.EnsureDefaultFontExists();
		}

		/// <summary>
		/// Ergänzt nur fehlende Schriftattribute um diejenigen Schriftattribute, welche im Parameter angegeben sind.
		/// </summary>
		/// <param name="yFallbackFont"></param>
		public void EnsureDefaultFontExists(PELMETRADocFont yFallbackFont)
		{
			DocumentInfo.EnsureDefaultFontExists(yFallbackFont);
		}

		/// <summary>
		/// wird beim Einlesen aus XML auf true gesetzt, damit man weiß, ob man die
		/// DokuInfos unbedingt als inkl. Defaultschrift speichern, also mit Defaultschrift
		/// speichern muss.
		/// 
		/// es gibt denselben Mechanismus für die dokukategorien:
		/// PELMETRADokuCollection.DataWasPersistedByCategory
		/// </summary>
		private bool _dataWasPersisted = false;
		/// <summary>
		/// erstmals am 12.10.2006 eingeführt
		/// </summary>
		public bool DataWasPersisted
		{
			get { return _dataWasPersisted; }
		}


		/// <summary>
		/// erzeugt einen RTFText im Defaultencoding
		/// </summary>
		/// <returns></returns>
		public string ToRTFText()
		{
			// The state gets no RTF document information (null), because the export has no RTF
			// source.
			PELMETRADocumentState state = new PELMETRADocumentState(this, null);
			return ToRTFText(state);
		}

		public string ToRTFText(PELMETRADocumentState yState)
		{
			using(System.IO.StringWriter sw = new System.IO.StringWriter())
			{
				// The paragraph collection writes all RTF into the in-memory writer, and its
				// content is returned as one string.
				Paragraphs.WriteRTFText(yState, sw);
				return sw.ToString();
			}
		}

		public string ToPlainText()
		{
			// Concatenating with "" turns a null result into an empty string.
			return "" + Paragraphs.ToPlainText();
		}

		public string ToXMLText()
		{
			return XmlHelper.WriteToStringAsXmlDocument(this);
		}

		public string ToXMLText(Encoding yEncoding)
		{
			return XmlHelper.WriteToStringAsXmlDocument(this, yEncoding, true);
		}

		public void Save(System.IO.TextWriter yWriter)
		{
			// The writer's own encoding is passed along, so the XML text is produced for the
			// encoding it is written in.
			string s = XmlHelper.WriteToStringAsXmlDocument(this, yWriter.Encoding, true);
			yWriter.Write(s);
		}

		public void Save(System.IO.Stream yStream)
		{
			Save(yStream, Encoding.UTF8);
		}

		public void Save(System.IO.Stream yStream, Encoding yEncoding)
		{
			// The StreamWriter is flushed but not disposed, because disposing it would also close
			// the caller's stream.
			System.IO.TextWriter sw = new StreamWriter(yStream, yEncoding);
			Save(sw);
			sw.Flush();
		}

		public void Save(string yFileName)
		{
			Save(yFileName, Encoding.UTF8);
		}

		public void Save(string yFileName, Encoding yEncoding)
		{
			// File.Create creates the file or truncates an existing one; the finally block closes
			// it even if serialization throws.
			System.IO.FileStream fos = System.IO.File.Create(yFileName);
			try
			{
				Save(fos, yEncoding);
			}
			finally
			{
				fos.Close();
			}
		}

		public void Load(XmlDocument yDocument)
		{
			// Fills this instance from the parsed XML through XmlHelper.
			XmlHelper.FillFromDocumentNode(this, yDocument);
		}

		public void Load(System.IO.TextReader yReader)
		{
			XmlDocument doc = new XmlDocument();
			doc.Load(yReader);
			Load(doc);
		}

		public void Load(System.IO.Stream yStream, Encoding yEncoding)
		{
			// The reader decodes with the given encoding, whereas the overload below lets
			// XmlDocument detect the encoding from the stream itself.
			System.IO.TextReader sr = new StreamReader(yStream, yEncoding);
			Load(sr);
		}

		public void Load(System.IO.Stream yStream)
		{
			XmlDocument doc = new XmlDocument();
			doc.Load(yStream);
			Load(doc);
		}

		public void Load(string yFileName)
		{
			// The file is opened read-only and closed in the finally block, even if parsing fails.
			System.IO.FileStream fis = System.IO.File.OpenRead(yFileName);
			try
			{
				Load(fis);
			}
			finally
			{
				fis.Close();
			}
		}


		public bool ContainsAnyText()
		{
			return Paragraphs.ContainsAnyText();
		}


		public bool ContainsAnyTags()
		{
			return Paragraphs.ContainsAnyTag();
		}


		/// <summary>
		/// Collects one font per distinct font name, in order of first use; a later run with the
		/// same name but other attributes adds nothing.
		/// </summary>
		private Font[] GetUsedFontTable(PELMETRADocParagraphCollection yParagraphs)
		{
			Hashtable htFontNames = new Hashtable();
			ArrayList alFonts = new ArrayList();
			foreach(PELMETRADocParagraph para in yParagraphs)
			{
				foreach(PELMETRADocTextRun tr in para.TextRuns)
				{
					if(htFontNames.ContainsKey(tr.Font.Name) == false)
					{
						htFontNames.Add(tr.Font.Name, tr.Font);
						alFonts.Add(tr.Font);
					}
				}
			}
			return alFonts.ToArray(typeof(Font)) as Font[];
		}

		public void ImportFromPlainText(string yPlainText)
		{
			// Appends one left-aligned paragraph per line, each holding a single run in the
			// document's default font; existing paragraphs are kept.
			string[] saLines = StringHelpers.SplitToLines(yPlainText);

			foreach(string s in saLines)
			{
				PELMETRADocParagraph para = new PELMETRADocParagraph(PELMETRADocHorizontalAlignment.Left);
				PELMETRADocTextRun tr = new PELMETRADocTextRun(_documentInfo.DefaultFont, s);
				para.TextRuns.Add(tr);
				Paragraphs.Add(para);
			}
		}

		/// <summary>
		/// ergibt true, falls mindestens ein Tag ersetzt wurde
		/// </summary>
		/// <param name="yMerger"></param>
		/// <returns></returns>
		public bool MergeTags(PELMETRADocMerger yMerger)
		{
			// A null merger replaces nothing and reports false.
			if(yMerger == null) return false;
			return Paragraphs.MergeTags(DocumentInfo, yMerger);
		}

		/// <summary>
		/// ergibt das Ergebnis des letzten Merge-Durchlaufs.
		/// Diese Methode Merged nach dem Muster <=> Tag-ersetzt <=> Tag-ersetzt <=> ...
		/// bis auch der letzte Tag ersetzt wurde
		/// </summary>
		/// <param name="yMerger"></param>
		/// <returns></returns>
		public bool MergeTagsRecursive(PELMETRADocMerger yMerger)
		{
			bool bChanged = false;
			if(yMerger != null)
			{
				// A pass can insert replacement text that itself contains tag markers. Splitting
				// afterwards turns those into separate tag runs, so the next pass can replace
				// them. The loop ends when no tags remain or when a pass replaces nothing, so a
				// tag the merger cannot resolve does not keep it running.
				while(this.ContainsAnyTags())
				{
					bChanged = MergeTags(yMerger);
					if(true != bChanged) break;
					PELMETRADocMerger.SplitToWithAndWithoutTags(this, yMerger.TagNamePrefix, yMerger.TagNamePostFix);
				}
			}

			// False when the document had no tags or the last pass changed nothing; true only when
			// a successful pass left no tags behind.
			return bChanged;
		}

		public void CheckConcattedTags(char yTagPrefixChar, char yTagPostfixChar)
		{
			Paragraphs.CheckConcattedTags(yTagPrefixChar, yTagPostfixChar);
		}

		/// <summary>
		/// yRTFText darf auch null ergeben!!
		///
		/// Wegen Performancegründen sollte die Methode CheckConcattedTags(..) auch aufgerufen werden,
		/// wenn nicht erwünscht ist, dass verlinkte Dokumente eingefügt werden (die alle den selben Tagnamen
		/// haben sollten!).
		/// </summary>
		/// <param name="yRTFText"></param>
		public void ImportFromRTFText(string yRTFText, char yTagPrefixChar, char yTagPostfixChar)
		{
			RTFTree t = new RTFTree();
			t.LoadRtfText(yRTFText);
			RTFDocumentInfo di = t.GetDocumentInfo();

			// The first font-table entry, at 10 points and black, becomes the default font; with
			// an empty font table the default font is set to null.
			PELMETRADocFont DefaultFont = null;
			if(di.FontTable.Anzahl > 0)
			{
				DefaultFont = new PELMETRADocFont(di.FontTable[0], 10, Color.Black);
			}
			// Existing paragraphs are discarded, so the import replaces the content instead of
			// appending to it.
			Paragraphs.Clear();
			DocumentInfo.SetDefaultFont(DefaultFont);

			PELMETRADocumentState state = new PELMETRADocumentState(this, di);
			// This copy is taken before parsing changes the state, so paragraphs created below for
			// loose leading runs get the paragraph settings that were in effect before the first
			// RTF keyword.
			PELMETRADocumentState stateclone = DeepCloner.CloneWithSerialize<PELMETRADocumentState>(state);

			// Hex escapes are decoded with this encoding, one byte at a time.
			state.Encoding = StringHelpers.UnserEncoding;

			//RTFTest.rtf.level0.text0   im Root
			//RTFTest.rtf.level0.level1  im Root.Child(0)
			int StartWithChildNodeNr = 0;
			// Counts the children that come before the first pard keyword, so header groups such
			// as the font table are skipped. If there is no pard at all, the count equals the
			// number of children and nothing is parsed.
			foreach(RTFTreeNode node in t.RootNode.FirstChild.ChildNodes)
			{
				if(node.NodeKey == "pard") break;
				StartWithChildNodeNr++;
			}

			// A uc length of 1 is the RTF default number of fallback characters that follow a
			// Unicode character.
			ArrayList runsOrparagraphs = BuildRunsOrParagraphsFromRTFText(t.RootNode.FirstChild, StartWithChildNodeNr, state, 1);

			//wenn es ein margleft im RTF gibt, so muss der nächste / einzige vorhandene / neue Paragraph diesen
			//als erste zeile als linken einzug bekommen!
			_documentInfo.GetWidthAndMarginsFromDocumentState(state);

			// Assembles the result: loose runs join the current paragraph, which is created from
			// the pre-parse state if needed, and each paragraph object closes the previous one.
			// Runs that come after a paragraph object are appended to that paragraph.
			PELMETRADocParagraph currentParagraph = null;

			foreach(object o in runsOrparagraphs)
			{
				if(o is PELMETRADocTextRun)
				{
					if(currentParagraph == null)
					{
						stateclone.FillOrCreateParagraph(ref currentParagraph);
					}
					currentParagraph.TextRuns.Add(o as PELMETRADocTextRun);
				}
				else if(o is PELMETRADocParagraph)
				{
					if(currentParagraph != null)
					{
						Paragraphs.Add(currentParagraph);
					}
					currentParagraph = o as PELMETRADocParagraph;
				}
			}

			// The last paragraph is still pending after the loop and is added here.
			if(currentParagraph != null)
			{
				Paragraphs.Add(currentParagraph);
			}

			// Runs once all paragraphs are in place, with the caller's tag delimiter characters.
			CheckConcattedTags(yTagPrefixChar, yTagPostfixChar);
		}

		//Diese Methode kann Run-Elemente zurückliefern, das Aufrufende Programm muss diese wieder reparsen.
		//Es kommen dann PELMETRADocParagraph zurück.
		//Am einfachsten ist also ein CheckConcattedTags()
		//Alternativ könnte die aufrufende Methode noch Runs erwarten
		private static ArrayList BuildRunsOrParagraphsFromRTFText(RTFTreeNode yNode, int yStartWithNode, PELMETRADocumentState yPELMETRADocumentState, int yUCLength)
		{
			// The result mixes PELMETRADocTextRun and PELMETRADocParagraph objects in document
			// order. A run is loose only when no paragraph was open at the moment its text was
			// flushed.
			ArrayList alReturnWert = new ArrayList();
			PELMETRADocParagraph currentParagraph = null;
			string currentText = "";

			// Turns the gathered text into a run whose font is the difference between the state's
			// default font and its current font, so the run stores only the attributes that
			// deviate. The run is marked as a tag while the protect flag is on, and it goes into
			// the open paragraph or, if none is open, loose into the result.
			void HandleFlushCurrentText()
			{
				if(currentText != String.Empty)
				{
					PELMETRADocTextRun newrun = new PELMETRADocTextRun(PELMETRADocFont.CalculateDifference(yPELMETRADocumentState.DefaultFont, yPELMETRADocumentState.CurrentFont), currentText);
					newrun.IsTag = yPELMETRADocumentState.CurrentIsTag;
					if(currentParagraph != null)
					{
						currentParagraph.TextRuns.Add(newrun);
					}
					else
					{
						alReturnWert.Add(newrun);
					}
					currentText = "";
				}
			};
			// Makes sure a paragraph is open, then pulls the loose runs at the end of the result
			// into it, stopping at the first paragraph. For [P1, r1, r2], r2 and then r1 are
			// removed and inserted at the front of the history, giving [r1, r2] in original order
			// and leaving [P1].
			void HandleEnsureCurrentParagraphAndFlushTextRuns(bool yCurrentParagraphCameFilled)
			{
				if(currentParagraph == null)
				{
					yPELMETRADocumentState.FillOrCreateParagraph(ref currentParagraph);
				}
				List<PELMETRADocTextRun> historischeTextRuns = new List<PELMETRADocTextRun>();
				bool bLoopBreaker = false;
				while(false == bLoopBreaker)
				{
					if(alReturnWert.Count > 0)
					{
						PELMETRADocTextRun runLetzterRun = alReturnWert[alReturnWert.Count - 1] as PELMETRADocTextRun;
						if(runLetzterRun != null)
						{
							alReturnWert.RemoveAt(alReturnWert.Count - 1);
							historischeTextRuns.Insert(0, runLetzterRun);
						}
						else
						{
							bLoopBreaker = true;
						}
					}
					else
					{
						bLoopBreaker = true;
					}
				}

				//der aktuelle Paragraph muss also die historischen Runs vorne angehängt bekommen.
				if(yCurrentParagraphCameFilled && currentParagraph.TextRuns.Count > 0)
				{
					// A paragraph returned filled by a child group already holds later content, so
					// the earlier loose runs go in front of its runs.
					for(int i = 0; i < historischeTextRuns.Count; i++)
					{
						currentParagraph.TextRuns.InsertAt(i, historischeTextRuns[i]);
					}
				}
				else
				{
					//ansonsten ist es egal, da er ja eh noch keine Inhalte hat.
					foreach(PELMETRADocTextRun runAltesMitglied in historischeTextRuns)
					{
						currentParagraph.TextRuns.Add(runAltesMitglied);
					}
				}
			};

			// A pending tab stop, built up by tqr, tql or tqc and completed by the next tx
			// keyword.
			PELMETRADocParagraphTabulator newTabulator = null;

			RTFTreeNode subnode = new RTFTreeNode();
			// uclength is how many fallback characters to skip after a Unicode character; ucskip
			// counts how many are still to be skipped.
			int uclength = yUCLength;
			int ucskip = 0;
			// Set by \*, so the rest of this group is skipped.
			bool ignorefollowingchars = false;
			for(int i = yStartWithNode; i < yNode.ChildNodes.Count; i++)
			{
				// Keywords change only this copy, which is written back to the shared state at the
				// end of the iteration, after any flush; text gathered before a formatting keyword
				// therefore keeps the old formatting. Because the copy is taken before a child
				// group is parsed, writing it back also undoes the group's font and tag changes.
				PELMETRADocFont Prev_NewFontDif = new PELMETRADocFont(yPELMETRADocumentState.CurrentFont);
				bool Prev_NewProtected = yPELMETRADocumentState.CurrentIsTag;

				subnode = yNode.ChildNodes[i];
				if(subnode.NodeType == RTFNodeType.Group)
				{
					// Text gathered before the group is flushed with the formatting in effect now,
					// before the child group changes the shared state.
					HandleFlushCurrentText();
					// The child shares the same state object and inherits the current uc length.
					ArrayList rekursivRunsOderParagraphs = BuildRunsOrParagraphsFromRTFText(subnode, 0, yPELMETRADocumentState,
						uclength);
					// Text gathered before the group has already been flushed, so it stays in
					// front of the group's output.
					if(rekursivRunsOderParagraphs.Count > 0)
					{
						HandleFlushCurrentText();
					}
					foreach(object o in rekursivRunsOderParagraphs)
					{
						if(o is PELMETRADocTextRun)
						{
							// A run from the group needs an open paragraph; loose runs already in
							// the result are pulled into that paragraph first, so their order is
							// kept.
							HandleEnsureCurrentParagraphAndFlushTextRuns(false);

							currentParagraph.TextRuns.Add(o as PELMETRADocTextRun);
						}
						else if(o is PELMETRADocParagraph)
						{
							//das 'currentParagraph' dieser Methode ist der, der bei Aufruf ausgefüllt zurückgelassen wurde.
							//Es kann also keinen anderen FilledParagraph geben - es sei denn, der folgt noch, kommt nach der
							//Rekursion nach Typ-PELMETRADocParagraph in der aktuellen Iteration zum Einsatz.
							if(currentParagraph != null)
							{
								// The paragraph that was open is complete once the group returns a
								// paragraph, so it is emitted before the group's paragraph takes
								// over.
								alReturnWert.Add(currentParagraph);
							}
							currentParagraph = o as PELMETRADocParagraph;
							HandleEnsureCurrentParagraphAndFlushTextRuns(true);
						}
					}
				}
				else if(subnode.NodeType == RTFNodeType.Control)
				{
					if(subnode.NodeKey == "'")
					{
						try
						{
							// Convert.ToByte throws for values outside 0 to 255; such a value is
							// logged and its byte is dropped.
							Byte thebyte = Convert.ToByte(subnode.Parameter);
							// While fallback characters of a preceding Unicode character are
							// pending, each hex byte counts as one of them and is discarded.
							if(ucskip > 0)
							{
								ucskip--;
							}
							else
							{
								currentText += yPELMETRADocumentState.Encoding.GetString(new byte[] { thebyte });
							}
						}
						catch(Exception ex)
						{
							DebugLogE.WriteLine("Fehler: Es wird Encoding ANSI angenommen, daher ist der Wert {0} komisch:\r\n{1}",
								subnode.Parameter, new ExceptionInfo(ex));
						}
					}
					else if(subnode.NodeKey == "*")
					{
						ignorefollowingchars = true;
					}
					else if(subnode.NodeKey == "~")
					{
						currentText += " ";
					}
					else if(subnode.NodeKey == "-")
					{
						currentText += "\u00AD";
					}
					else if(subnode.NodeKey == "_")
					{
						currentText += "‑";
					}
				}
				else if(subnode.NodeType == RTFNodeType.Keyword)
				{
					bool CloseText = false;
					bool FlushParagraph = false;
					switch(subnode.NodeKey)
					{
						case "f":
							// \f switches the font-table entry but keeps the current bold, italic,
							// underline, strike, colour and, if set, size.
							Prev_NewFontDif = new PELMETRADocFont(yPELMETRADocumentState.FontTable[subnode.Parameter]);
							Prev_NewFontDif.Bold = yPELMETRADocumentState.CurrentFont.Bold;
							Prev_NewFontDif.Italic = yPELMETRADocumentState.CurrentFont.Italic;
							Prev_NewFontDif.Underline = yPELMETRADocumentState.CurrentFont.Underline;
							Prev_NewFontDif.Strikeout = yPELMETRADocumentState.CurrentFont.Strikeout;
							Prev_NewFontDif.Color = yPELMETRADocumentState.CurrentFont.Color;
							if(yPELMETRADocumentState.CurrentFont.IsSizeSpecified)
							{
								Prev_NewFontDif.SizeInPoints = yPELMETRADocumentState.CurrentFont.SizeInPoints;
							}
							CloseText = true;
							break;
						case "cf":
							// The colour table is used only while the debug switch is on;
							// otherwise the state's current colour is set to black and the run
							// colour stays unchanged.
							if(yPELMETRADocumentState.DebugSwitchUseColorTable == true)
							{
								Prev_NewFontDif.Color = yPELMETRADocumentState.GetColorTable(subnode.Parameter);
							}
							else
							{
								yPELMETRADocumentState.CurrentColor = Color.Black;
							}
							CloseText = true;
							break;
						case "fs":
							// Half-points become points through integer division: \fs24 gives 12
							// and \fs21 gives 10.
							Prev_NewFontDif.SizeInPoints = subnode.Parameter / 2;
							CloseText = true;
							break;

						case "b":
							// \b and \b1 turn bold on, and \b0 or any other value turns it off;
							// italic, strike and protect follow the same rule.
							if(!subnode.HasParameter || subnode.Parameter == 1)
							{
								Prev_NewFontDif.Bold = E2DocTriState.ON;
							}
							else
							{
								Prev_NewFontDif.Bold = E2DocTriState.OFF;
							}
							CloseText = true;
							break;
						case "i":
							if(!subnode.HasParameter || subnode.Parameter == 1)
							{
								Prev_NewFontDif.Italic = E2DocTriState.ON;
							}
							else
							{
								Prev_NewFontDif.Italic = E2DocTriState.OFF;
							}
							CloseText = true;
							break;
						case "uc":
							if(!subnode.HasParameter)
							{
								break;
							}
							uclength = subnode.Parameter;
							break;
						case "u":
							// A parameter above 255 is appended as a character, and the next
							// uclength fallback characters are skipped; any other value is handled
							// as an underline switch.
							if(subnode.HasParameter && subnode.Parameter > 255)
							{
								//Für Unicode-Zeichen, die bestimmte ASCII-Zeichen überschreiben!
								UInt32 n = (UInt32)(subnode.Parameter);
								currentText += ((Char)n).ToString();
								ucskip = uclength;
							}
							else if(!subnode.HasParameter || subnode.Parameter == 1)
							{
								Prev_NewFontDif.Underline = E2DocTriState.ON;
							}
							else
							{
								Prev_NewFontDif.Underline = E2DocTriState.OFF;
							}
							CloseText = true;
							break;
						case "ul":
							Prev_NewFontDif.Underline = E2DocTriState.ON;
							CloseText = true;
							break;
						case "ulnone":
							Prev_NewFontDif.Underline = E2DocTriState.OFF;
							CloseText = true;
							break;
						case "strike":
							if(!subnode.HasParameter || subnode.Parameter == 1)
							{
								Prev_NewFontDif.Strikeout = E2DocTriState.ON;
							}
							else
							{
								Prev_NewFontDif.Strikeout = E2DocTriState.OFF;
							}
							CloseText = true;
							break;
						case "protect":
							// Protected text is what ends up in tag runs, through CurrentIsTag.
							if(!subnode.HasParameter || subnode.Parameter == 1)
							{
								Prev_NewProtected = true;
							}
							else
							{
								Prev_NewProtected = false;
							}
							CloseText = true;
							break;

						case "ql":
							// Alignment keywords update the shared state and push it into the open
							// paragraph, creating a paragraph if none is open.
							yPELMETRADocumentState.CurrentHAlignment = PELMETRADocHorizontalAlignment.Left;
							yPELMETRADocumentState.FillOrCreateParagraph(ref currentParagraph);
							break;
						case "qc":
							yPELMETRADocumentState.CurrentHAlignment = PELMETRADocHorizontalAlignment.Center;
							yPELMETRADocumentState.FillOrCreateParagraph(ref currentParagraph);
							break;
						case "qr":
							yPELMETRADocumentState.CurrentHAlignment = PELMETRADocHorizontalAlignment.Right;
							yPELMETRADocumentState.FillOrCreateParagraph(ref currentParagraph);
							break;
						case "qj":
							yPELMETRADocumentState.CurrentHAlignment = PELMETRADocHorizontalAlignment.Justified;
							yPELMETRADocumentState.FillOrCreateParagraph(ref currentParagraph);
							break;
						case "pard":
							{
								// Returns the state's paragraph settings to their defaults; it
								// does not touch the open paragraph.
								yPELMETRADocumentState.ResetParagraphProperties();
							}
							break;
						case "fi":
							// Twips to millimetres: 1440 twips per inch and 25.4 mm per inch, so
							// \fi720 gives 12.7 mm.
							yPELMETRADocumentState.LeftIndentFirstLineMM = (float)subnode.Parameter / 1440.0f * 25.4f;
							yPELMETRADocumentState.FillOrCreateParagraph(ref currentParagraph);
							break;
						case "li":
							yPELMETRADocumentState.LeftIndentMM = (float)subnode.Parameter / 1440.0f * 25.4f;
							yPELMETRADocumentState.FillOrCreateParagraph(ref currentParagraph);
							break;
						case "ri":
							yPELMETRADocumentState.RightIndentMM = (float)subnode.Parameter / 1440.0f * 25.4f;
							yPELMETRADocumentState.FillOrCreateParagraph(ref currentParagraph);
							break;
						case "tab":
							currentText += "\t";
							break;

						case "deftab":
							yPELMETRADocumentState.DefaultTabWidthMM = (float)subnode.Parameter / 1440.0f * 25.4f;
							break;
						case "tx":
							float ftabPosMM = (float)subnode.Parameter / 1440.0f * 25.4f;
							// The stop is added to the state's tab list, and the open paragraph,
							// if any, is refreshed from the state; newTabulator is then cleared so
							// the next type keyword starts a new stop.
							if(newTabulator == null) newTabulator = new PELMETRADocParagraphTabulator();
							newTabulator.PositionMM = ftabPosMM;
							yPELMETRADocumentState.Tabulators.Add(newTabulator);
							if(currentParagraph != null)
							{
								yPELMETRADocumentState.FillParagraph(currentParagraph);
							}
							newTabulator = null;
							break;
						case "tqr":
							if(newTabulator == null) newTabulator = new PELMETRADocParagraphTabulator();
							newTabulator.Type = PELMETRADocParagraphTabulatorType.Right;
							break;
						case "tql":
							if(newTabulator == null) newTabulator = new PELMETRADocParagraphTabulator();
							newTabulator.Type = PELMETRADocParagraphTabulatorType.Left;
							break;
						case "tqc":
							if(newTabulator == null) newTabulator = new PELMETRADocParagraphTabulator();
							newTabulator.Type = PELMETRADocParagraphTabulatorType.Center;
							break;

						case "line":
							// A line break stays inside the paragraph as CR LF text, and the run
							// is closed.
							currentText += "\r\n";
							CloseText = true;
							break;
						case "page":
							if(currentParagraph == null)
							{
								yPELMETRADocumentState.FillOrCreateParagraph(ref currentParagraph);
							}
							// A page break is a flag on the paragraph, which is created first if
							// none is open.
							currentParagraph.PageBreak = true;
							break;
						case "par":
							CloseText = true;
							FlushParagraph = true;
							break;

						case "paperw":
							yPELMETRADocumentState.PaperWidthMM = (float)subnode.Parameter / 1440.0f * 25.4f;
							break;
						case "paperh":
							yPELMETRADocumentState.PaperHeightMM = (float)subnode.Parameter / 1440.0f * 25.4f;
							break;
						case "margl":
							yPELMETRADocumentState.LeftMarginMM = (float)subnode.Parameter / 1440.0f * 25.4f;
							break;
						case "margt":
							yPELMETRADocumentState.TopMarginMM = (float)subnode.Parameter / 1440.0f * 25.4f;
							break;
						case "margr":
							yPELMETRADocumentState.RightMarginMM = (float)subnode.Parameter / 1440.0f * 25.4f;
							break;
						case "margb":
							yPELMETRADocumentState.BottomMarginMM = (float)subnode.Parameter / 1440.0f * 25.4f;
							break;

						case "emdash":
							currentText += "—";
							break;
						case "endash":
							currentText += "–";
							break;
						case "emspace":
							currentText += "\x2001";
							break;
						case "enspace":
							currentText += "\x2002";
							break;
						case "bullet":
							currentText += "•";
							break;
						case "lquote":
							currentText += "‘";
							break;
						case "rquote":
							currentText += "’";
							break;
						case "ldblquote":
							currentText += "“";
							break;
						case "rdblquote":
							currentText += "”";
							break;
						case "~":
							currentText += " ";
							break;
						case "-":
							currentText += "\xAD";
							break;
						case "_":
							currentText += "‑";
							break;
						case "zwj":
							currentText += "\x200D";
							break;
						case "zwnj":
							currentText += "\x200C";
							break;
					}
					if(CloseText)
					{
						HandleFlushCurrentText();
					}
					if(FlushParagraph)
					{
						HandleEnsureCurrentParagraphAndFlushTextRuns(false);
						// Each \par emits exactly one paragraph, possibly without runs, and leaves
						// no paragraph open.
						alReturnWert.Add(currentParagraph);
						currentParagraph = null;
					}
				}
				else if(subnode.NodeType == RTFNodeType.Text)
				{
					// A text node first drops pending fallback characters: with ucskip 1, "?abc"
					// becomes "abc"; a text shorter than the count only lowers the count.
					string sText = subnode.NodeKey;
					if(ucskip > 0)
					{
						int nSkip = Math.Min(ucskip, sText.Length);
						sText = sText.Substring(nSkip);
						ucskip -= nSkip;
					}
					currentText += sText;
				}

				yPELMETRADocumentState.CurrentFont = Prev_NewFontDif;
				yPELMETRADocumentState.CurrentIsTag = Prev_NewProtected;
				// After \* the loop stops once the state is written back, so the remaining
				// children of this group are ignored.
				if(ignorefollowingchars) break;
			}
			// Remaining text is flushed, and a paragraph left open because no \par followed is
			// still returned.
			HandleFlushCurrentText();
			if(currentParagraph != null)
			{
				alReturnWert.Add(currentParagraph);
			}
			return alReturnWert;
		}

		#endregion public methods

		#region XML Serialisierung

		#region IXmlNodeSaveable Members

		public void ReadFromXmlNode(XmlNode yNode)
		{
			// Set before reading, so any document filled from XML reports DataWasPersisted.
			_dataWasPersisted = true;
			_documentInfo.ReadFromXmlNode(yNode);
			_paragraphs.ReadFromXmlNode(yNode);
		}

		public void WriteToXmlNode(XmlNode yNode, XmlDocument yDocument)
		{
			// Writes document information first and paragraphs second, the same order that
			// ReadFromXmlNode reads them in.
			_documentInfo.WriteToXmlNode(yNode, yDocument);
			_paragraphs.WriteToXmlNode(yNode, yDocument);
		}

		#endregion IXmlNodeSaveable Members

		#endregion XML Serialisierung

		/// <summary>
		/// Returns tag texts in order of first occurrence, compared as exact, case-sensitive
		/// strings.
		/// </summary>
		public string[] GetDistinctTagNames()
		{
			ArrayList alReturn = new ArrayList();
			Hashtable hashtableAlreadyAddedTags = new Hashtable();
			foreach(PELMETRADocParagraph par in Paragraphs)
			{
				foreach(PELMETRADocTextRun run in par.TextRuns)
				{
					if(run.IsTag
						&& hashtableAlreadyAddedTags.ContainsKey(run.Text) == false)
					{
						hashtableAlreadyAddedTags[run.Text] = run.Text;
						alReturn.Add(run.Text);
					}
				}
			}

			return alReturn.ToArray(typeof(string)) as string[];
		}

		/// <summary>
		/// Holds the same distinct set, with each tag text as both key and value; the order is not
		/// kept.
		/// </summary>
		public Hashtable GetDistinctTagNamesAsHashTable()
		{
			Hashtable hashReturn = new Hashtable();
			foreach(PELMETRADocParagraph par in Paragraphs)
			{
				foreach(PELMETRADocTextRun run in par.TextRuns)
				{
					if(run.IsTag)
					{
						hashReturn[run.Text] = run.Text;
					}
				}
			}

			return hashReturn;
		}

		#region hinzufügen eines Dokuments an ein anderes Dokument

		public void AddDocument(PELMETRADocument yPELMETRADocument)
		{
			// The source is cloned through serialization and its default font is applied to the
			// copies only, so the source document stays unchanged.
			PELMETRADocParagraphCollection cloneParas = DeepCloner.CloneWithSerialize<PELMETRADocParagraphCollection>(yPELMETRADocument.Paragraphs);
			if(yPELMETRADocument.DocumentInfo.DefaultFont != null)
			{
				cloneParas.ApplyDefaultFont(yPELMETRADocument.DocumentInfo.DefaultFont);
			}
			Paragraphs.AddRange(cloneParas);
		}

		public void AddParagraph(PELMETRADocParagraph yPELMETRADocParagraph)
		{
			AddParagraph(yPELMETRADocParagraph, null);
		}

		public void AddParagraph(PELMETRADocParagraph yPELMETRADocParagraph, PELMETRADocFont yDefaultFont)
		{
			// The paragraph is cloned, so the caller's object is never part of this document; the
			// default font, if given, is applied to the clone.
			PELMETRADocParagraph clonePELMETRADocParagraph = DeepCloner.CloneWithSerialize<PELMETRADocParagraph>(yPELMETRADocParagraph);
			if(yDefaultFont != null)
			{
				clonePELMETRADocParagraph.ApplyDefaultFont(yDefaultFont);
			}
			Paragraphs.Add(clonePELMETRADocParagraph);
		}

		public void AddConcatted(float yPosition, PELMETRADocParagraph yLeftParagraph, PELMETRADocParagraph yRightParagraph)
		{
			// The joined paragraph goes through AddParagraph and is therefore cloned once more
			// before it is stored.
			PELMETRADocParagraph newParagraph = PELMETRADocParagraph.ConcatWithTab(yPosition, yLeftParagraph, yRightParagraph);
			AddParagraph(newParagraph);
		}

		public void AddConcatted(float yPosition, PELMETRADocParagraphCollection yLeftParagraphs, PELMETRADocParagraphCollection yRightParagraphs)
		{
			foreach(PELMETRADocParagraph newParagraph in PELMETRADocParagraph.ConcatWithTab(yPosition, yLeftParagraphs, yRightParagraphs))
			{
				AddParagraph(newParagraph);
			}
		}

		#region InsertParagraph

		public void InsertParagraph(int index, PELMETRADocParagraph yPELMETRADocParagraph)
		{
			InsertParagraph(index, yPELMETRADocParagraph, null);
		}

		public void InsertParagraph(int index, PELMETRADocParagraph yPELMETRADocParagraph, PELMETRADocFont yDefaultFont)
		{
			PELMETRADocParagraph clonePELMETRADocParagraph = DeepCloner.CloneWithSerialize<PELMETRADocParagraph>(yPELMETRADocParagraph);
			if(yDefaultFont != null)
			{
				clonePELMETRADocParagraph.ApplyDefaultFont(yDefaultFont);
			}
			// Inserts at the given index of the collection, again as a clone.
			Paragraphs.InsertAt(index, clonePELMETRADocParagraph);
		}

		#endregion InsertParagraph

		#region an bestimmten Stellen im vorhandenen Text einfügen

		/// <summary>
		/// f&uuml;gt einen TextRun an den EndOfText an.
		/// EndOfText bedeutet im allgemeinen Sinne "id&ouml;neller Weise" der EndOfText des gesamten ersten
		/// (Trailing) Paragraphes, falls der nicht leer ist.
		/// 
		/// ist der EndOfText des ersten (Trailing) Paragraphen nahezu? dann der des zweiten u.s.w. Ist alles leer,
		/// dann wird ein neu angelegter Paragraph mit einem Textrun verwendet.
		/// </summary>
		/// <param name="yPELMETRADocTextRun"></param>
		public void AddTextRunAtEndOfText(PELMETRADocTextRun yPELMETRADocTextRun)
		{
			AddTextRunAtEndOfText(yPELMETRADocTextRun, null);
		}

		public void AddTextRunAtEndOfText(PELMETRADocTextRun yPELMETRADocTextRun, PELMETRADocFont yDefaultFont)
		{
			// The run's own font is combined with the given default through
			// MakeMoreSpecificByOverride on the clone, leaving the caller's run untouched.
			PELMETRADocTextRun clonePELMETRADocTextRun = DeepCloner.CloneWithSerialize<PELMETRADocTextRun>(yPELMETRADocTextRun);
			if(yDefaultFont != null)
			{
				clonePELMETRADocTextRun.Font = PELMETRADocFont.MakeMoreSpecificByOverride(yDefaultFont, clonePELMETRADocTextRun.Font);
			}
			Paragraphs.AddTextRunAtEndOfText(clonePELMETRADocTextRun);
		}

		/// <summary>
		/// fügt einen TextRun an den BeginOfText an.
		/// EndOfText bedeutet im allgemeinen Sinne "id&ouml;neller Weise" der BeginOfText des gesamten ersten
		/// (Trailing) Paragraphes, falls der nicht leer ist.
		/// 
		/// ist der EndOfText des ersten (Leading) Paragraphen nahezu? dann der des zweiten u.s.w. Ist alles leer,
		/// dann wird ein neu angelegter Paragraph mit einem Textrun verwendet.
		/// </summary>
		/// <param name="yPELMETRADocTextRun"></param>
		public void InsertTextRunAtBeginningOfText(PELMETRADocTextRun yPELMETRADocTextRun)
		{
			InsertTextRunAtBeginningOfText(yPELMETRADocTextRun, null);
		}

		public void InsertTextRunAtBeginningOfText(PELMETRADocTextRun yPELMETRADocTextRun, PELMETRADocFont yDefaultFont)
		{
			PELMETRADocTextRun clonePELMETRADocTextRun = DeepCloner.CloneWithSerialize<PELMETRADocTextRun>(yPELMETRADocTextRun);
			if(yDefaultFont != null)
			{
				clonePELMETRADocTextRun.Font = PELMETRADocFont.MakeMoreSpecificByOverride(yDefaultFont, clonePELMETRADocTextRun.Font);
			}
			Paragraphs.InsertTextRunAtBeginningOfText(clonePELMETRADocTextRun);
		}

		#endregion an bestimmten Stellen im vorhandenen Text einfügen

		#region Write(), WriteLine() ohne Font-Argument

		/// <summary>
		/// An den vorhandenen Abschlussparagraphen (redundant mit AddParagraph...)
		/// </summary>
		/// <param name="yString"></param>
		public void Write(string yString)
		{
			// The first line is appended to the existing end of text, and each further line
			// becomes a new left-aligned paragraph, empty lines included. For "a\r\nb", "a"
			// extends the current text and "b" starts a new paragraph.
			string[] a_strings = StringHelpers.SplitToLines(yString);
			int i = 0;
			foreach(string s in a_strings)
			{
				PELMETRADocParagraph para = new PELMETRADocParagraph(PELMETRADocHorizontalAlignment.Left);
				PELMETRADocTextRun tr = new PELMETRADocTextRun(PELMETRADocFont.Empty, s);
				if(i == 0)
				{
					if(s != string.Empty)
					{
						Paragraphs.AddTextRunAtEndOfText(tr);
					}
				}
				else
				{
					if(s != string.Empty)
					{
						para.TextRuns.Add(tr);
					}
					Paragraphs.Add(para);
				}
				i++;
			}
		}

		public void WriteLine(string yString)
		{
			// The leading break makes the first piece empty, so nothing is appended and the text
			// starts a new paragraph.
			Write("\r\n" + yString);
		}

		/// <summary>
		/// "Write" is not a proper name.
		/// </summary>
		/// <param name="yString"></param>
		public void AddLine(string yString)
		{
			// The trailing break follows the text, so the text extends the current paragraph and
			// the break comes after it.
			Write(yString + "\r\n");
		}

		/// <summary>
		/// Diese Methode hängt die Tags an den Schluss eines vorhandenen Paragraphen
		/// </summary>
		/// <param name="yTagName"></param>
		public void AddTag(string yTagName)
		{
			// The tag run uses the run's parameterless constructor font, and only its text and tag
			// flag are set.
			PELMETRADocTextRun tr = new PELMETRADocTextRun();
			tr.Text = yTagName;
			tr.IsTag = true;
			Paragraphs.AddTextRunAtEndOfText(tr);
		}

		public void InsertTag(string yTagName)
		{
			PELMETRADocTextRun tr = new PELMETRADocTextRun();
			tr.Text = yTagName;
			tr.IsTag = true;
			Paragraphs.InsertTextRunAtBeginningOfText(tr);
		}

		/// <summary>
		/// entfernt den Tag, falls vorhanden
		/// </summary>
		/// <param name="yTagName"></param>
		public void RemoveTag(string yTagName)
		{
			Paragraphs.RemoveTag(yTagName);
		}

		public void ReplaceTag(string yTagName, string yChangeToTagName)
		{
			Paragraphs.ReplaceTag(yTagName, yChangeToTagName);
		}

		#endregion an bestimmten Stellen im vorhandenen Text einfügen

		#endregion hinzufügen eines Dokuments an ein anderes Dokument

		#region Jetzt wird für Export zu HTML-Formaten im Flüssigkeitsformat geschrieben

		/// <summary>
		/// Erstellt MarkDownText.
		/// Wichtig: falls keine Schriftgrößen vorgegeben sind, werden sie aus dem Dokument ermittelt.
		/// </summary>
		/// <param name="yArgs"></param>
		/// <returns></returns>
		public string ToMarkDownText(PELMETRADocMarkDownArgs yArgs)
		{
			using(StringWriter sw = new StringWriter())
			{
				// Sizes are determined automatically only when all three values are zero; if any
				// of them is set, all are used as given.
				if(
					yArgs.RegularFontSizeInPoints == 0
					&& yArgs.Header2FontSizeAdditive == 0
					&& yArgs.Header1FontSizeAdditive == 0
					)
				{
					this.AutoDetermineHeaderFontSizes(yArgs);
				}

				this._paragraphs.FillMarkDownText(this, yArgs, sw);

				return sw.ToString();
			}
		}

		private void AutoDetermineHeaderFontSizes(PELMETRADocMarkDownArgs yArgs)
		{
			// Collects the distinct point sizes of runs that contain text, each merged with the
			// document's default font first.
			List<int> ints = new List<int>();

			foreach(PELMETRADocParagraph par in this.Paragraphs)
			{
				foreach(PELMETRADocTextRun run in par.TextRuns)
				{
					if(run.ContainsAnyText())
					{
						//auch hier zuerst mit der document default
						PELMETRADocFont e2fontRun = PELMETRADocFont.MakeMoreSpecificByOverride(this.DocumentInfo.DefaultFont, run.Font);
						if(false == ints.Contains(e2fontRun.SizeInPoints))
						{
							ints.Add(e2fontRun.SizeInPoints);
						}
					}
				}
			}

			ints.Sort();
			if(ints.Count > 0)
			{
				yArgs.RegularFontSizeInPoints = ints[0];
				// With three or more sizes, the smallest is regular, the second largest is header
				// 2 and the largest is header 1, each additive relative to the level below. For
				// sizes 10, 12, 14 and 18: regular 10, header 2 adds 4 and header 1 adds 18-4-10 =
				// 4.
				if(ints.Count > 2)
				{
					yArgs.Header2FontSizeAdditive = ints[ints.Count - 2] - yArgs.RegularFontSizeInPoints;
					yArgs.Header1FontSizeAdditive = ints[ints.Count - 1] - yArgs.Header2FontSizeAdditive - yArgs.RegularFontSizeInPoints;
				}
				else if(ints.Count > 1)
				{
					yArgs.Header1FontSizeAdditive = ints[ints.Count - 1] - yArgs.RegularFontSizeInPoints;
					// With two sizes the gap is split, a third to header 2 and the rest to header
					// 1. For 10 and 16: the gap is 6, header 2 adds 2 and header 1 adds 16-2-10 =
					// 4.
					yArgs.Header2FontSizeAdditive = 0.33333334f * yArgs.Header1FontSizeAdditive;
					yArgs.Header1FontSizeAdditive = ints[ints.Count - 1] - yArgs.Header2FontSizeAdditive - yArgs.RegularFontSizeInPoints;
				}
				else
				{
					// A single size gets one point per header level; with no text at all the
					// arguments stay unchanged.
					yArgs.Header2FontSizeAdditive = 1;
					yArgs.Header1FontSizeAdditive = 1;
				}
			}
		}
		#endregion Jetzt wird für Export zu HTML-Formaten im Flüssigkeitsformat geschrieben

		public void Clear()
		{
			Paragraphs.Clear();
		}

		public PELMETRADocument Clone()
		{
			// _savedKopie is not serialized, so a clone made in edit mode is not itself in edit
			// mode.
			return DeepCloner.CloneWithSerialize<PELMETRADocument>(this);
		}

		public bool HasUnwantedNonTags(PELMETRADocMerger yMerger)
		{
			foreach(PELMETRADocParagraph para in Paragraphs)
			{
				// Stops at the first paragraph that reports unwanted non-tags.
				if(para.HasUnwantedNonTags(yMerger)) return true;
			}
			return false;
		}

		#region EditMode

		/// <summary>
		/// The snapshot taken by BeginEdit; it is non-null exactly while in edit mode.
		/// </summary>
		[NonSerialized]
		private PELMETRADocument _savedKopie;

		public bool InEditMode
		{
			get { return _savedKopie != null; }
		}
		/// <summary>
		/// Created den internen Kopie-Speicher, falls noch nicht InEditMode
		/// </summary>
		public void BeginEdit()
		{
			if(InEditMode == false)
			{
				// A nested BeginEdit keeps the first snapshot, so CancelEdit always returns to the
				// state from before the outermost BeginEdit.
				_savedKopie = DeepCloner.CloneWithSerialize<PELMETRADocument>(this);
			}
		}
		/// <summary>
		/// beendet den EditMode, ohne Wiederherstellungsmöglichkeit. Der Editmode kann auch mit BeginEdit wieder gestartet werden.
		/// </summary>
		public void EndEdit()
		{
			if(InEditMode == true)
			{
				// Dropping the snapshot makes the current content final.
				_savedKopie = null;
			}
		}
		/// <summary>
		/// Stellt die wichtigsten Eigenschaften des Objekts als vor dem letzten BeginEdit herrschende Eigenschaften wieder her.<br/>
		/// Falls der Edit Mode mehrfach ausgelöst wurde, so wird nur der äußerste Edit Mode beendet, der insgesamt Änderungen bewirkt
		/// hat. Der Edit Mode wird insgesamt also nur 1x abgebrochen.
		/// </summary>
		public void CancelEdit()
		{
			if(InEditMode == true)
			{
				if(this._documentInfo == null)
				{
					this._documentInfo = new PELMETRADocumentInformation();
				}
				// Document information is imported into the existing object, but the paragraphs
				// become the snapshot's collection instance. A Paragraphs reference obtained
				// before the cancel still points at the edited collection.
				this._documentInfo.Import(this._savedKopie._documentInfo);
				this._paragraphs = this._savedKopie.Paragraphs;
				this._dataWasPersisted = this._savedKopie._dataWasPersisted;
				this._savedKopie = null;
			}
		}

		#endregion EditMode
	}
}
