namespace CALNETEC.Common.Document
{
	using System;

	/// <summary>
	/// Supplies the content for the tags of a PELMETRADocument. A subclass names the tag markers
	/// (for example « and ») and answers for each tag name; the content can be a string, a string
	/// array, a PELMETRADocTextRun, a PELMETRADocTextRunCollection, a PELMETRADocParagraph, a
	/// PELMETRADocParagraphCollection or a PELMETRADocument. Null means "no content", and the tag
	/// stays in the document.
	/// </summary>
	[Serializable]
	public abstract class PELMETRADocMerger
	{
		private HandleNotFoundTagsPolicy _notFoundTags = HandleNotFoundTagsPolicy.Handle;

		protected PELMETRADocMerger()
		{
		}

		#region abstract members

		public abstract string TagNamePrefix { get; }

		public abstract string TagNamePostFix { get; }

		protected abstract string[] InternGetAllPossibleTagNames();

		/// <summary>
		/// yTagName comes without the tag markers.
		/// </summary>
		protected abstract object InternGetTagContent(string yTagName);

		#endregion abstract members

		/// <summary>
		/// What GetTagContent does with a tag that is not among GetAllPossibleTagNames().
		/// </summary>
		public HandleNotFoundTagsPolicy NotFoundTags
		{
			get { return _notFoundTags; }
			set { _notFoundTags = value; }
		}

		public string[] GetAllPossibleTagNames()
		{
			string[] saNames = InternGetAllPossibleTagNames();
			if(saNames == null) return new string[0];
			return saNames;
		}

		/// <summary>
		/// The name may be given with or without the tag markers ("«Name»" or "Name"); the subclass
		/// always gets it without them.
		/// </summary>
		public object GetTagContent(string yTagName)
		{
			string sName = PELMETRADocument.StripTagName(this, yTagName);
			if(_notFoundTags == HandleNotFoundTagsPolicy.DontHandle)
			{
				bool bFound = false;
				foreach(string sPossibleName in GetAllPossibleTagNames())
				{
					if(PELMETRADocument.StripTagName(this, sPossibleName) == sName)
					{
						bFound = true;
						break;
					}
				}
				if(!bFound) return null;
			}
			return InternGetTagContent(sName);
		}

		/// <summary>
		/// Splits every run of the document at the tag markers, so that each "prefix...postfix"
		/// becomes a run of its own marked as tag and the text around it becomes runs that are no
		/// tags. A run without markers keeps its tag flag. Example with « and »: "a «X» b" gives
		/// "a " (text), "«X»" (tag) and " b" (text).
		/// </summary>
		public static void SplitToWithAndWithoutTags(PELMETRADocument yDocument, string yTagNamePrefix, string yTagNamePostFix)
		{
			if(String.IsNullOrEmpty(yTagNamePrefix) || String.IsNullOrEmpty(yTagNamePostFix)) return;

			foreach(PELMETRADocParagraph para in yDocument.Paragraphs)
			{
				for(int i = 0; i < para.TextRuns.Count; i++)
				{
					PELMETRADocTextRun run = para.TextRuns[i];
					System.Collections.ArrayList alParts = new System.Collections.ArrayList();
					string sRest = run.Text;
					while(sRest != "")
					{
						int nStart = sRest.IndexOf(yTagNamePrefix, StringComparison.Ordinal);
						int nEnd = (nStart < 0) ? -1 : sRest.IndexOf(yTagNamePostFix, nStart + yTagNamePrefix.Length, StringComparison.Ordinal);
						if(nEnd < 0)
						{
							// No complete tag left: the rest keeps the run's own flag.
							alParts.Add(CreatePart(run, sRest, run.IsTag));
							break;
						}
						if(nStart > 0)
						{
							alParts.Add(CreatePart(run, sRest.Substring(0, nStart), false));
						}
						int nTagEnd = nEnd + yTagNamePostFix.Length;
						alParts.Add(CreatePart(run, sRest.Substring(nStart, nTagEnd - nStart), true));
						sRest = sRest.Substring(nTagEnd);
					}

					if(alParts.Count == 0
						|| (alParts.Count == 1 && ((PELMETRADocTextRun)alParts[0]).IsTag == run.IsTag))
					{
						// nothing to split
						continue;
					}

					para.TextRuns.RemoveAt(i);
					bool bFirst = true;
					foreach(PELMETRADocTextRun part in alParts)
					{
						// Only the first part keeps the run's jump to the next tab stop.
						if(!bFirst) part.StartAtNextTabPosition = false;
						bFirst = false;
						para.TextRuns.InsertAt(i, part);
						i++;
					}
					// the for-increment moves on behind the inserted parts
					i--;
				}
			}
		}

		private static PELMETRADocTextRun CreatePart(PELMETRADocTextRun yRun, string yText, bool yIsTag)
		{
			PELMETRADocTextRun part = yRun.CreateSameRunWithOtherText(yText);
			part.IsTag = yIsTag;
			return part;
		}
	}
}
