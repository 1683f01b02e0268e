namespace CALNETEC.Common.Document
{
	using System;
	using System.IO;
	using System.Xml;
	using System.Collections;
	using System.Collections.Generic;

	/// <summary>
	/// The text runs of a paragraph, in reading order.
	/// </summary>
	[Serializable]
	public sealed class PELMETRADocTextRunCollection : CollectionBase, IXmlNodeSaveable
	{
		public PELMETRADocTextRunCollection()
		{
		}

		public PELMETRADocTextRun this[int index]
		{
			get
			{
				return List[index] as PELMETRADocTextRun;
			}
			set
			{
				List[index] = value;
			}
		}

		/// <summary>
		/// null for an empty collection.
		/// </summary>
		public PELMETRADocTextRun FirstRun
		{
			get
			{
				if(this.Count == 0) return null;
				return this[0];
			}
		}

		/// <summary>
		/// null for an empty collection.
		/// </summary>
		public PELMETRADocTextRun LastRun
		{
			get
			{
				if(this.Count == 0) return null;
				return this[this.Count - 1];
			}
		}

		public int Add(PELMETRADocTextRun yTextRun)
		{
			return List.Add(yTextRun);
		}

		/// <summary>
		/// Adds a run with the given text and an empty font.
		/// </summary>
		public PELMETRADocTextRun Add(string yText)
		{
			PELMETRADocTextRun run = new PELMETRADocTextRun(yText);
			List.Add(run);
			return run;
		}

		public void InsertAt(int index, PELMETRADocTextRun yTextRun)
		{
			List.Insert(index, yTextRun);
		}

		public void Remove(PELMETRADocTextRun yTextRun)
		{
			List.Remove(yTextRun);
		}

		#region Text

		public bool ContainsAnyText()
		{
			foreach(PELMETRADocTextRun run in List)
			{
				if(run.ContainsAnyText()) return true;
			}
			return false;
		}

		public bool ContainsAnyTag()
		{
			foreach(PELMETRADocTextRun run in List)
			{
				if(run.IsTag) return true;
			}
			return false;
		}

		/// <summary>
		/// A run that starts at the next tab stop is written with a tab before its text.
		/// </summary>
		public void WritePlainText(TextWriter yWriter)
		{
			foreach(PELMETRADocTextRun run in List)
			{
				if(run.StartAtNextTabPosition)
				{
					yWriter.Write('\t');
				}
				run.WritePlainText(yWriter);
			}
		}

		public void WriteHTMLText(PELMETRADocumentInformation yDocumentInformation, TextWriter yWriter)
		{
			foreach(PELMETRADocTextRun run in List)
			{
				run.WriteHTMLText(yDocumentInformation, yWriter);
			}
		}

		/// <summary>
		/// yPrefixWithBlankIfDirectText tells whether control words were written just before, so
		/// the first run must separate its text from them by a blank. Tag runs are written as
		/// protected text (\protect ... \protect0), which is how the RTF import knows them.
		/// </summary>
		public void WriteRTFText(PELMETRADocumentState yPELMETRADocumentState, TextWriter yWriter, bool yPrefixWithBlankIfDirectText)
		{
			bool bBlank = yPrefixWithBlankIfDirectText;
			bool bInTag = false;
			foreach(PELMETRADocTextRun run in List)
			{
				if(run.IsTag != bInTag)
				{
					yWriter.Write(run.IsTag ? @"\protect" : @"\protect0");
					bInTag = run.IsTag;
					bBlank = true;
				}
				run.WriteRTFText(yPELMETRADocumentState, yWriter, bBlank);
				bBlank = false;
			}
			if(bInTag)
			{
				yWriter.Write(@"\protect0");
			}
		}

		#endregion Text

		#region Tags

		/// <summary>
		/// Joins neighbouring tag runs, which the RTF import may have cut apart, and then splits
		/// each tag run at the tag markers (see PELMETRADocTextRun.CheckConcattedTags).
		/// </summary>
		public void CheckConcattedTags(char yTagPrefixChar, char yTagPostfixChar)
		{
			ArrayList alJoined = new ArrayList();
			foreach(PELMETRADocTextRun run in List)
			{
				PELMETRADocTextRun last = (alJoined.Count > 0) ? alJoined[alJoined.Count - 1] as PELMETRADocTextRun : null;
				if(run.IsTag && last != null && last.IsTag && !run.StartAtNextTabPosition)
				{
					last.Text = last.Text + run.Text;
				}
				else
				{
					alJoined.Add(run);
				}
			}

			ArrayList alResult = new ArrayList();
			foreach(PELMETRADocTextRun run in alJoined)
			{
				PELMETRADocTextRun[] parts = run.CheckConcattedTags(yTagPrefixChar, yTagPostfixChar);
				for(int i = 0; i < parts.Length; i++)
				{
					// Only the first part keeps the run's jump to the next tab stop.
					if(i > 0) parts[i].StartAtNextTabPosition = false;
					alResult.Add(parts[i]);
				}
			}

			InnerList.Clear();
			InnerList.AddRange(alResult);
		}

		#endregion Tags

		#region MarkDown

		/// <summary>
		/// Gives the runs with leading and trailing whitespace cut off into runs of their own, so
		/// that Markdown emphasis never opens or closes next to a blank. Runs that need no cut are
		/// the same objects as in this collection; the cut ones are new.
		/// Example: " fett " gives " ", "fett" and " ".
		/// </summary>
		internal List<PELMETRADocTextRun> MarkDownSplitRunsBetweenWhitespaces()
		{
			List<PELMETRADocTextRun> result = new List<PELMETRADocTextRun>();
			foreach(PELMETRADocTextRun run in List)
			{
				string sText = run.Text;
				string sCore = sText.Trim();
				if(sCore.Length == 0 || sCore.Length == sText.Length)
				{
					result.Add(run);
					continue;
				}

				int nLead = sText.IndexOf(sCore, StringComparison.Ordinal);
				string sLead = sText.Substring(0, nLead);
				string sTrail = sText.Substring(nLead + sCore.Length);

				bool bFirst = true;
				foreach(string sPart in new string[] { sLead, sCore, sTrail })
				{
					if(sPart.Length == 0) continue;
					PELMETRADocTextRun part = run.CreateSameRunWithOtherText(sPart);
					part.StartAtNextTabPosition = bFirst && run.StartAtNextTabPosition;
					bFirst = false;
					result.Add(part);
				}
			}
			return result;
		}

		#endregion MarkDown

		#region IXmlNodeSaveable members

		/// <summary>
		/// Reads the "TextRun" children of the node; other children belong to the paragraph.
		/// </summary>
		public void ReadFromXmlNode(XmlNode yNode)
		{
			this.Clear();
			foreach(XmlNode child in yNode.ChildNodes)
			{
				if(child.LocalName == "TextRun")
				{
					PELMETRADocTextRun run = new PELMETRADocTextRun();
					run.ReadFromXmlNode(child);
					List.Add(run);
				}
			}
		}

		public void WriteToXmlNode(XmlNode yNode, XmlDocument yDocument)
		{
			foreach(PELMETRADocTextRun run in List)
			{
				XmlNode child = XmlHelper.CreateSubNode("TextRun", yNode, yDocument);
				run.WriteToXmlNode(child, yDocument);
			}
		}

		#endregion IXmlNodeSaveable members
	}
}
