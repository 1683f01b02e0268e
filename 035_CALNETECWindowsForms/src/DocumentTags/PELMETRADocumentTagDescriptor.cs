/*
 * Describes one document tag and holds the static helpers for tag markers and colon-separated
 * paths. Tag names are stored without the « and » markers and rebuilt in hulled form on demand,
 * and IsValidTag and StripToName let callers accept both forms. GetAllContainedTagNames and
 * ContainsTag scan text or document objects for markers. Paths are split into trimmed parts by
 * PathGetNormalizedParts, where a backslash escapes the next character, and joined by
 * PathConcatParts, which escapes again; the other path helpers build on these two. Descriptors
 * sort by section, then path, then tag name.
 */
using System;
using System.Collections.Generic;

using CALNETEC.Common;
using CALNETEC.Common.Document;

namespace CALNETEC.Windows.Forms.DocumentTags
{
	/// <summary>
	/// .
	/// </summary>
	[Serializable]
	public class PELMETRADocumentTagDescriptor : PELMETRATaggedObject, IComparable<PELMETRADocumentTagDescriptor>
	{
		#region Constants
		public static readonly char PATH_SEPARATOR_CHAR = ':';
		public static readonly char PATH_SEPARATOR_CHAR_ESCAPE = '\\';
		#endregion
		/// <summary>
		/// .
		/// </summary>
		/// <param name="yDescription"></param>
		/// <returns></returns>
		public static string PathNormalizePath(string yDescription)
		{
			// Splits and rejoins, e.g. " A :: B " gives "A:B", since parts are trimmed and empty
			// ones dropped.
			return PathConcatParts(PathGetNormalizedParts(yDescription));
		}
		/// <summary>
		/// .
		/// </summary>
		/// <param name="yParts"></param>
		/// <returns></returns>
		public static string PathConcatParts(string[] yParts)
		{
			return PathConcatParts(yParts, 0, yParts.Length);
		}
		/// <summary>
		/// .
		/// </summary>
		/// <param name="yParts"></param>
		/// <param name="yOffset"></param>
		/// <param name="yCount"></param>
		/// <returns></returns>
		public static string PathConcatParts(string[] yParts, int yOffset, int yCount)
		{
			bool firstPart = true;
			System.Text.StringBuilder outPath = new System.Text.StringBuilder();
			// The range is clipped at the array end, so a count past it just stops early.
			for (int i = yOffset; i < yOffset + yCount && i < yParts.Length; i++)
			{
				// Parts are trimmed, and empty parts add neither text nor a separator.
				string part = yParts[i].Trim();
				if (part != "")
				{
					if (firstPart == false)
						outPath.AppendFormat("{0}", PATH_SEPARATOR_CHAR);
					else
						firstPart = false;
					// Backslashes are doubled before colons are escaped; in the other order the
					// backslash added before each colon would be doubled too. E.g. the part "B:C"
					// becomes "B\:C".
					outPath.Append(part
						.Replace(PATH_SEPARATOR_CHAR_ESCAPE.ToString(),
							PATH_SEPARATOR_CHAR_ESCAPE.ToString() + PATH_SEPARATOR_CHAR_ESCAPE)
						.Replace(PATH_SEPARATOR_CHAR.ToString(),
							PATH_SEPARATOR_CHAR_ESCAPE.ToString() + PATH_SEPARATOR_CHAR));
				}
			}
			return outPath.ToString();
		}
		/// <summary>
		/// .
		/// </summary>
		/// <param name="yDescription"></param>
		/// <returns></returns>
		public static string[] PathGetNormalizedParts(string yDescription)
		{
			System.Collections.Generic.List<string> outPathList =
				new System.Collections.Generic.List<string>();
			// Sized to the whole input, since no single part can be longer.
			char[] charArray = new char[yDescription.Length];
			int posCharArray = 0;
			bool isEscapeChar = false;
			for (int i = 0; i < yDescription.Length; i++)
			{
				char currChar = yDescription[i];
				// The character after a backslash is kept as it is, whatever it is, and the
				// backslash itself is dropped; a backslash at the very end is dropped with nothing
				// after it.
				if (isEscapeChar == true)
				{
					charArray[posCharArray] = currChar;
					posCharArray++;
					isEscapeChar = false;
				}
				else if (currChar == PATH_SEPARATOR_CHAR_ESCAPE)
					isEscapeChar = true;
				else if (currChar == PATH_SEPARATOR_CHAR)
				{
					// Trace of "A : B\:C ::": "A " is closed at the first colon as "A", the
					// escaped colon stays inside "B:C", and the last colon closes an empty part
					// that is dropped, giving ["A", "B:C"].
					string parts =
						new string(charArray, 0, posCharArray).Trim();
					if (parts != "")
						outPathList.Add(parts);
					posCharArray = 0;
				}
				else
				{
					charArray[posCharArray] = currChar;
					posCharArray++;
				}
			}
			// Flushes the last part, which has no separator after it.
			if (posCharArray > 0)
			{
				string parts =
					new string(charArray, 0, posCharArray).Trim();
				if (parts != "")
					outPathList.Add(parts);
				posCharArray = 0;
			}
			return outPathList.ToArray();
		}
		/// <summary>
		/// .
		/// </summary>
		/// <param name="yNormalizedParts"></param>
		/// <returns></returns>
		public static string PathGetParentPath(string[] yNormalizedParts)
		{
			// All parts except the last, e.g. ["A","B","C"] gives "A:B"; one part or none gives an
			// empty string.
			if (yNormalizedParts.Length > 1)
				return PathConcatParts(yNormalizedParts, 0, yNormalizedParts.Length - 1);
			else
				return "";
		}
		/// <summary>
		/// .
		/// </summary>
		/// <param name="yDescription"></param>
		/// <returns></returns>
		public static string PathGetParentPath(string yDescription)
		{
			// Null or whitespace-only input returns an empty string before parsing.
			if (StringHelpers.IsNullOrEmptyTrimmed(yDescription))
				return "";
			return PathGetParentPath(PathGetNormalizedParts(yDescription));
		}
		/// <summary>
		/// .
		/// </summary>
		/// <param name="yNormalizedParts"></param>
		/// <returns></returns>
		public static string PathGetLeafName(string[] yNormalizedParts)
		{
			// Last part, or an empty string when there are none; for "A:B\:C" the leaf is the
			// unescaped "B:C".
			if (yNormalizedParts.Length > 0)
				return yNormalizedParts[yNormalizedParts.Length - 1];
			else
				return "";
		}
		/// <summary>
		/// .
		/// </summary>
		/// <param name="yDescription"></param>
		/// <returns></returns>
		public static string PathGetLeafName(string yDescription)
		{
			if (StringHelpers.IsNullOrEmptyTrimmed(yDescription))
				return "";
			return PathGetLeafName(PathGetNormalizedParts(yDescription));
		}
		/// <summary>
		/// .
		/// </summary>
		/// <param name="yNormalizedParts1"></param>
		/// <param name="yNormalizedParts2"></param>
		/// <returns></returns>
		public static string PathCombinePath(string[] yNormalizedParts1, string[] yNormalizedParts2)
		{
			// Joins the two arrays through PathConcatParts, so parts are trimmed, escaped and
			// empty ones skipped again.
			string[] outStringArray = new string[yNormalizedParts1.Length + yNormalizedParts2.Length];
			System.Array.Copy(yNormalizedParts1, outStringArray, yNormalizedParts1.Length);
			System.Array.Copy(yNormalizedParts2, 0, outStringArray, yNormalizedParts1.Length,
				yNormalizedParts2.Length);
			return PathConcatParts(outStringArray);
		}
		/// <summary>
		/// .
		/// </summary>
		/// <param name="yPath1"></param>
		/// <param name="yPath2"></param>
		/// <returns></returns>
		public static string PathCombinePath(string yPath1, string yPath2)
		{
			string[] parts1 = PathGetNormalizedParts(yPath1);
			string[] parts2 = PathGetNormalizedParts(yPath2);
			return PathCombinePath(parts1, parts2);
		}
		private PELMETRADocumentTagContentType _contentHint;
		private object _tag;
		/// <summary>
		/// .
		/// </summary>
		public const char TAG_START_CHAR = '«';
		/// <summary>
		/// .
		/// </summary>
		public const char TAG_END_CHAR = '»';
		/// <summary>
		/// .
		/// </summary>
		public const string TAG_START_STRING = "«";
		/// <summary>
		/// .
		/// </summary>
		public const string TAG_END_STRING = "»";

		/// <summary>
		/// .
		/// </summary>
		/// <param name="yTagNameHulled"></param>
		/// <returns></returns>
		public static bool IsValidTag(string yTagNameHulled)
		{
			// True only for one leading « and one trailing »: LastIndexOf must find « at 0 and
			// IndexOf must find » at the end, so "«A»" and even "«»" pass, while "«A«B»", "A»" and
			// "" fail.
			return yTagNameHulled.Length > 0
				&& yTagNameHulled.LastIndexOf(TAG_START_CHAR) == 0
				&& yTagNameHulled.IndexOf(TAG_END_CHAR) == (yTagNameHulled.Length - 1);
		}
		/// <summary>
		/// .
		/// </summary>
		/// <param name="yTagName"></param>
		/// <returns></returns>
		public static string HullTagName(string yTagName)
		{
			// Strips first, so hulling an already hulled name such as "«X»" gives "«X»" again.
			return TAG_START_CHAR + StripToName(yTagName) + TAG_END_CHAR;
		}
		/// <summary>
		/// .
		/// </summary>
		/// <param name="yTagNameHulled"></param>
		/// <returns></returns>
		public static string StripToName(string yTagNameHulled)
		{
			// Markers become spaces and the ends are trimmed: "«Name»" gives "Name", while a
			// marker inside the text, as in "A«B", leaves an inner space, "A B".
			return yTagNameHulled.Replace(TAG_START_CHAR, ' ')
								 .Replace(TAG_END_CHAR, ' ').Trim();
		}
		/// <summary>
		/// .
		/// </summary>
		/// <param name="yPlainText"></param>
		/// <returns></returns>
		public static string[] GetAllContainedTagNames(string yPlainText)
		{
			System.Collections.Generic.List<string> list =
				new System.Collections.Generic.List<string>();
			// After splitting on «, each piece that contains » yields a name cut at that marker;
			// the text before the first « is checked the same way, and repeated tags appear
			// repeatedly.
			if (yPlainText.Contains(TAG_START_STRING))
			{
				string[] strings =
					yPlainText.Split(new char[] { TAG_START_CHAR });
				foreach (string subCur in strings)
				{
					if (subCur.Contains(TAG_END_STRING))
					{
						string tagCur = subCur.PELMETRALeftUntil(TAG_END_STRING);
						tagCur = StripToName(tagCur);
						if (tagCur != "")
							list.Add(tagCur);
					}
				}
			}
			return list.ToArray();
		}
		/// <summary>
		/// .
		/// </summary>
		/// <param name="yTagNames"></param>
		/// <returns></returns>
		public static string[] HullTagNames
			(System.Collections.Generic.IEnumerable<string> yTagNames)
		{
			System.Collections.Generic.List<string> outList =
				new System.Collections.Generic.List<string>();
			foreach (string tagCur in yTagNames)
				outList.Add(PELMETRADocumentTagDescriptor.HullTagName(tagCur));
			return outList.ToArray();
		}
		/// <summary>
		/// .
		/// </summary>
		/// <param name="yTagNames"></param>
		/// <returns></returns>
		public static string[] StripToNames
			(System.Collections.Generic.IEnumerable<string> yTagNames)
		{
			System.Collections.Generic.List<string> outList =
				new System.Collections.Generic.List<string>();
			foreach (string tagCur in yTagNames)
				outList.Add(PELMETRADocumentTagDescriptor.StripToName(tagCur));
			return outList.ToArray();
		}
		/// <summary>
		/// .
		/// </summary>
		/// <param name="yContent"></param>
		/// <returns></returns>
		public static bool ContainsTag(object yContent)
		{
			// Dispatches on the runtime type; documents, paragraphs and text runs are tested
			// through their plain text, and any other type returns false.
			if (yContent == null)
				return false;
			if (yContent is PELMETRADocument)
				return ContainsTag((PELMETRADocument)yContent);
			else if (yContent is PELMETRADocParagraph)
				return ContainsTag((PELMETRADocParagraph)yContent);
			else if (yContent is PELMETRADocTextRun)
				return ContainsTag((PELMETRADocTextRun)yContent);
			else if (yContent is String)
				return ContainsTag((String)yContent);
			return false;
		}
		/// <summary>
		/// .
		/// </summary>
		/// <param name="yPlainOrRTFText"></param>
		/// <returns></returns>
		public static bool ContainsTag(string yPlainOrRTFText)
		{
			// Only the start marker is looked for, so a lone « counts as a tag.
			return yPlainOrRTFText.Contains(TAG_START_STRING);
		}
		/// <summary>
		/// .
		/// </summary>
		/// <param name="yPELMETRADocument"></param>
		/// <returns></returns>
		public static bool ContainsTag(PELMETRADocument yPELMETRADocument)
		{
			return yPELMETRADocument.ToPlainText().Contains(TAG_START_STRING);
		}
		/// <summary>
		/// .
		/// </summary>
		/// <param name="yPELMETRADocParagraph"></param>
		/// <returns></returns>
		public static bool ContainsTag(PELMETRADocParagraph yPELMETRADocParagraph)
		{
			return yPELMETRADocParagraph.ToPlainText().Contains(TAG_START_STRING);
		}
		/// <summary>
		/// .
		/// </summary>
		/// <param name="yPELMETRADocTextRun"></param>
		/// <returns></returns>
		public static bool ContainsTag(PELMETRADocTextRun yPELMETRADocTextRun)
		{
			return yPELMETRADocTextRun.ToPlainText().Contains(TAG_START_STRING);
		}

		/// <summary>
		/// .
		/// </summary>
		public PELMETRADocumentTagDescriptor(
			string ySectionName, string yTagName, string yDisplayName,
			string yDescription, string yCategoryName, string yPath, string yHelpText,
			string yImageKeyName, string yToolTipText, bool yIsSystem,
			PELMETRADocumentTagContentType yContentHint)
			: this()
		{
			_sectionName = ySectionName;
			_displayName = yDisplayName;
			_description = yDescription;
			_categoryName = yCategoryName;
			// Stored stripped of markers, so hulled and plain input give the same TagName; the
			// TagName setter does not strip.
			_tagName = StripToName(yTagName);
			_path = yPath;
			_helpText = yHelpText;
			_imageKeyName = yImageKeyName;
			_toolTipText = yToolTipText;
			_isSystem = yIsSystem;
			_contentHint = yContentHint;
		}
		/// <summary>
		/// .
		/// </summary>
		public PELMETRADocumentTagDescriptor() { }

		#region Private variables
		private string _tagName = "";
		private string _path = "";
		private string _displayName = "";
		private string _sectionName = "";
		private string _description = "";
		private string _helpText = "";
		private string _imageKeyName = "";
		private string _toolTipText = "";
		private string _categoryName = "";
		/// <summary>
		/// Descriptors made with the parameterless constructor are marked as system tags.
		/// </summary>
		private bool _isSystem = true;
		private List<PELMETRADocumentTagDescriptor> _items = new List<PELMETRADocumentTagDescriptor>();
		#endregion
		#region Properties
		/// <summary>
		/// .
		/// </summary>
		public string LeafName { get { return PathGetLeafName(this.Path); } }
		/// <summary>
		/// .
		/// </summary>
		public string TagName
		{
			get { return _tagName; }
			set { _tagName = value; }
		}
		/// <summary>
		/// .
		/// </summary>
		public string TagNameHulled
		{
			// Built on each read from _tagName, e.g. "Name" gives "«Name»".
			get { return PELMETRADocumentTagDescriptor.HullTagName(_tagName); }
		}
		/// <summary>
		/// .
		/// </summary>
		public string Path
		{
			get { return _path; }
			set { _path = value; }
		}
		/// <summary>
		/// .
		/// </summary>
		public int IndentFromPath
		{
			// Taken from the raw Path string with PELMETRACharCount on PATH_SEPARATOR_CHAR, not
			// from the parsed parts.
			get { return this.Path.PELMETRACharCount(PATH_SEPARATOR_CHAR); }
		}
		/// <summary>
		/// .
		/// </summary>
		public string DisplayName
		{
			get { return _displayName; }
			set { _displayName = value; }
		}
		/// <summary>
		/// .
		/// </summary>
		public string SectionName
		{
			get { return _sectionName; }
			set { _sectionName = value; }
		}
		/// <summary>
		/// .
		/// </summary>
		public string HelpText
		{
			get { return _helpText; }
			set { _helpText = value; }
		}
		/// <summary>
		/// .
		/// </summary>
		public string ImageKeyName
		{
			get { return _imageKeyName; }
			set { _imageKeyName = value; }
		}
		/// <summary>
		/// .
		/// </summary>
		public string ToolTipText
		{
			get { return _toolTipText; }
			set { _toolTipText = value; }
		}
		/// <summary>
		/// .
		/// </summary>
		public string Description
		{
			get { return _description; }
			set { _description = value; }
		}
		/// <summary>
		/// .
		/// </summary>
		public string CategoryName
		{
			get { return _categoryName; }
			set { _categoryName = value; }
		}
		/// <summary>
		/// .
		/// </summary>
		public bool IsSystem
		{
			get { return _isSystem; }
			set { _isSystem = value; }
		}
		/// <summary>
		/// .
		/// </summary>
		public PELMETRADocumentTagContentType ContentHint
		{
			get { return _contentHint; }
			set { _contentHint = value; }
		}
		/// <summary>
		/// .
		/// </summary>
		public List<PELMETRADocumentTagDescriptor> Items
		{
			get { return _items; }
		}
		#endregion
		#region Methods
		/// <summary>
		/// .
		/// </summary>
		/// <param name="other"></param>
		/// <returns></returns>
		public int CompareTo(PELMETRADocumentTagDescriptor other)
		{
			// Orders by section name, then path, then tag name, each compared with
			// string.CompareTo, which is culture-sensitive.
			int result = _sectionName.CompareTo(other._sectionName);
			if (result == 0)
				result = Path.CompareTo(other.Path);
			if (result == 0)
				result = TagName.CompareTo(other.TagName);
			return result;
		}
		#endregion Methods
	}
}
