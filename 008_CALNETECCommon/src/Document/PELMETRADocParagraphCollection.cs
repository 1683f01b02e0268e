namespace CALNETEC.Common.Document
{
	using System;
	using System.IO;
	using System.Xml;
	using System.Collections;

	/// <summary>
	/// The paragraphs of a document, in reading order.
	/// </summary>
	[Serializable]
	public sealed class PELMETRADocParagraphCollection : CollectionBase, IXmlNodeSaveable
	{
		public PELMETRADocParagraphCollection()
		{
		}

		public PELMETRADocParagraph this[int index]
		{
			get
			{
				return List[index] as PELMETRADocParagraph;
			}
			set
			{
				List[index] = value;
			}
		}

		public int Add(PELMETRADocParagraph yParagraph)
		{
			return List.Add(yParagraph);
		}

		public void AddRange(PELMETRADocParagraphCollection yParagraphs)
		{
			foreach(PELMETRADocParagraph para in yParagraphs)
			{
				List.Add(para);
			}
		}

		public void InsertAt(int index, PELMETRADocParagraph yParagraph)
		{
			List.Insert(index, yParagraph);
		}

		public void Remove(PELMETRADocParagraph yParagraph)
		{
			List.Remove(yParagraph);
		}

		#region Text

		public bool ContainsAnyText()
		{
			foreach(PELMETRADocParagraph para in List)
			{
				if(para.ContainsAnyText()) return true;
			}
			return false;
		}

		public bool ContainsAnyTag()
		{
			foreach(PELMETRADocParagraph para in List)
			{
				if(para.ContainsAnyTag()) return true;
			}
			return false;
		}

		/// <summary>
		/// The paragraphs' plain texts, separated by line breaks.
		/// </summary>
		public string ToPlainText()
		{
			using(StringWriter sw = new StringWriter())
			{
				for(int i = 0; i < List.Count; i++)
				{
					if(i > 0) sw.Write("\r\n");
					((PELMETRADocParagraph)List[i]).WritePlainText(sw);
				}
				return sw.ToString();
			}
		}

		/// <summary>
		/// Writes a whole RTF document: the header with the state's font table, a \pard that starts
		/// the content, and every paragraph closed by \par.
		/// </summary>
		public void WriteRTFText(PELMETRADocumentState yPELMETRADocumentState, TextWriter yWriter)
		{
			yWriter.Write(@"{\rtf1\ansi\ansicpg1252\deff0");
			yPELMETRADocumentState.FontTable.WriteRTFText(yWriter);
			yWriter.Write("\r\n");
			// The reader skips everything before the first \pard as header.
			yWriter.Write(@"\pard");
			yPELMETRADocumentState.ResetParagraphProperties();
			foreach(PELMETRADocParagraph para in List)
			{
				para.WriteRTFText(yPELMETRADocumentState, yWriter);
				yWriter.Write("\\par\r\n");
			}
			yWriter.Write('}');
		}

		internal void FillMarkDownText(PELMETRADocument yDoc, PELMETRADocMarkDownArgs yArgs, StringWriter yWriter)
		{
			foreach(PELMETRADocParagraph para in List)
			{
				para.FillMarkDownText(yDoc, yArgs, yWriter);
			}
		}

		/// <summary>
		/// Values a run's font leaves open are taken from yDefaultFont, in every paragraph.
		/// </summary>
		public void ApplyDefaultFont(PELMETRADocFont yDefaultFont)
		{
			foreach(PELMETRADocParagraph para in List)
			{
				para.ApplyDefaultFont(yDefaultFont);
			}
		}

		/// <summary>
		/// Appends the run to the last paragraph; without paragraphs a new one is made for it.
		/// </summary>
		public void AddTextRunAtEndOfText(PELMETRADocTextRun yTextRun)
		{
			if(List.Count == 0)
			{
				List.Add(new PELMETRADocParagraph());
			}
			this[List.Count - 1].TextRuns.Add(yTextRun);
		}

		/// <summary>
		/// Puts the run in front of the first paragraph's runs; without paragraphs a new one is
		/// made for it.
		/// </summary>
		public void InsertTextRunAtBeginningOfText(PELMETRADocTextRun yTextRun)
		{
			if(List.Count == 0)
			{
				List.Add(new PELMETRADocParagraph());
			}
			this[0].TextRuns.InsertAt(0, yTextRun);
		}

		#endregion Text

		#region Tags

		public void CheckConcattedTags(char yTagPrefixChar, char yTagPostfixChar)
		{
			foreach(PELMETRADocParagraph para in List)
			{
				para.CheckConcattedTags(yTagPrefixChar, yTagPostfixChar);
			}
		}

		/// <summary>
		/// Removes every tag run whose text is yTagName.
		/// </summary>
		public void RemoveTag(string yTagName)
		{
			foreach(PELMETRADocParagraph para in List)
			{
				for(int i = para.TextRuns.Count - 1; i >= 0; i--)
				{
					PELMETRADocTextRun run = para.TextRuns[i];
					if(run.IsTag && run.Text == yTagName)
					{
						para.TextRuns.RemoveAt(i);
					}
				}
			}
		}

		/// <summary>
		/// Renames every tag run whose text is yTagName.
		/// </summary>
		public void ReplaceTag(string yTagName, string yChangeToTagName)
		{
			foreach(PELMETRADocParagraph para in List)
			{
				foreach(PELMETRADocTextRun run in para.TextRuns)
				{
					if(run.IsTag && run.Text == yTagName)
					{
						run.Text = yChangeToTagName;
					}
				}
			}
		}

		/// <summary>
		/// Replaces every tag run for which the merger has content by that content, and gives true
		/// if at least one tag was replaced. The content's runs take the tag's font where their own
		/// font leaves values open. Content of several paragraphs splits the tag's paragraph: the
		/// runs behind the tag move to the end of the last inserted paragraph. Tags inside the
		/// inserted content are not merged in the same pass.
		/// </summary>
		public bool MergeTags(PELMETRADocumentInformation yDocumentInfo, PELMETRADocMerger yMerger)
		{
			bool bChanged = false;
			int nPara = 0;
			int nRun = 0;
			while(nPara < List.Count)
			{
				PELMETRADocParagraph para = this[nPara];
				if(nRun >= para.TextRuns.Count)
				{
					nPara++;
					nRun = 0;
					continue;
				}

				PELMETRADocTextRun run = para.TextRuns[nRun];
				object content = run.IsTag ? yMerger.GetTagContent(run.Text) : null;
				if(content == null)
				{
					nRun++;
					continue;
				}

				bChanged = true;
				PELMETRADocParagraphCollection contentParas = CreateMergeParagraphs(content, para, run);
				para.TextRuns.RemoveAt(nRun);
				if(contentParas.Count == 0)
				{
					continue;
				}

				int nInsertAt = nRun;
				foreach(PELMETRADocTextRun contentRun in contentParas[0].TextRuns)
				{
					para.TextRuns.InsertAt(nInsertAt++, contentRun);
				}
				if(contentParas.Count == 1)
				{
					nRun = nInsertAt;
					continue;
				}

				PELMETRADocParagraph lastPara = contentParas[contentParas.Count - 1];
				int nLastOwnRuns = lastPara.TextRuns.Count;
				while(para.TextRuns.Count > nInsertAt)
				{
					lastPara.TextRuns.Add(para.TextRuns[nInsertAt]);
					para.TextRuns.RemoveAt(nInsertAt);
				}
				for(int i = 1; i < contentParas.Count; i++)
				{
					List.Insert(nPara + i, contentParas[i]);
				}
				// Carries on behind the inserted content, in the paragraph that holds the rest.
				nPara += contentParas.Count - 1;
				nRun = nLastOwnRuns;
			}
			return bChanged;
		}

		/// <summary>
		/// Turns merge content into copied paragraphs whose runs are no tags unless the content
		/// says so. Paragraphs made from text get the format of yParagraph.
		/// </summary>
		private static PELMETRADocParagraphCollection CreateMergeParagraphs(object yContent, PELMETRADocParagraph yParagraph, PELMETRADocTextRun yTagRun)
		{
			PELMETRADocParagraphCollection result = new PELMETRADocParagraphCollection();

			if(yContent is string[])
			{
				yContent = String.Join("\r\n", (string[])yContent);
			}

			if(yContent is PELMETRADocTextRun)
			{
				PELMETRADocParagraph para = new PELMETRADocParagraph();
				para.TextRuns.Add(DeepCloner.CloneWithSerialize<PELMETRADocTextRun>((PELMETRADocTextRun)yContent));
				result.Add(para);
			}
			else if(yContent is PELMETRADocTextRunCollection)
			{
				PELMETRADocParagraph para = new PELMETRADocParagraph();
				foreach(PELMETRADocTextRun run in (PELMETRADocTextRunCollection)yContent)
				{
					para.TextRuns.Add(DeepCloner.CloneWithSerialize<PELMETRADocTextRun>(run));
				}
				result.Add(para);
			}
			else if(yContent is PELMETRADocParagraph)
			{
				result.Add(DeepCloner.CloneWithSerialize<PELMETRADocParagraph>((PELMETRADocParagraph)yContent));
			}
			else if(yContent is PELMETRADocParagraphCollection)
			{
				result = DeepCloner.CloneWithSerialize<PELMETRADocParagraphCollection>((PELMETRADocParagraphCollection)yContent);
			}
			else if(yContent is PELMETRADocument)
			{
				PELMETRADocument doc = (PELMETRADocument)yContent;
				result = DeepCloner.CloneWithSerialize<PELMETRADocParagraphCollection>(doc.Paragraphs);
				if(doc.DocumentInfo.DefaultFont != null)
				{
					result.ApplyDefaultFont(doc.DocumentInfo.DefaultFont);
				}
			}
			else
			{
				// Text, and the text form of any other value.
				string sText = yContent.ToString().Replace("\r\n", "\n").Replace('\r', '\n');
				bool bFirst = true;
				foreach(string sLine in sText.Split('\n'))
				{
					PELMETRADocParagraph para = new PELMETRADocParagraph();
					para.Import(yParagraph);
					// A page break stays with the paragraph that had it, not with the new ones.
					para.PageBreak = false;
					if(sLine != "")
					{
						PELMETRADocTextRun run = yTagRun.CreateSameRunWithOtherText(sLine);
						run.IsTag = false;
						run.StartAtNextTabPosition = bFirst && yTagRun.StartAtNextTabPosition;
						para.TextRuns.Add(run);
					}
					bFirst = false;
					result.Add(para);
				}
				return result;
			}

			// Values the content's fonts leave open are taken from the tag's font.
			result.ApplyDefaultFont(yTagRun.Font);
			return result;
		}

		#endregion Tags

		#region IXmlNodeSaveable members

		/// <summary>
		/// Reads the "Paragraph" children of the node; other children belong to the document.
		/// </summary>
		public void ReadFromXmlNode(XmlNode yNode)
		{
			this.Clear();
			foreach(XmlNode child in yNode.ChildNodes)
			{
				if(child.LocalName == "Paragraph")
				{
					PELMETRADocParagraph para = new PELMETRADocParagraph();
					para.ReadFromXmlNode(child);
					List.Add(para);
				}
			}
		}

		public void WriteToXmlNode(XmlNode yNode, XmlDocument yDocument)
		{
			foreach(PELMETRADocParagraph para in List)
			{
				XmlNode child = XmlHelper.CreateSubNode("Paragraph", yNode, yDocument);
				para.WriteToXmlNode(child, yDocument);
			}
		}

		#endregion IXmlNodeSaveable members
	}
}
