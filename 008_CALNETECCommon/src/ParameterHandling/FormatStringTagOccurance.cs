/*
 * Represents one place where a tag occurs in a parsed format string, with its offset, length,
 * alignment and format-spec areas. Its value is the occurrence's own override if one is set;
 * otherwise it is the parent tag's shared value. GetReplacedString applies the format options to
 * that value. A positive alignment right-aligns, cutting and padding at the front; a negative
 * alignment left-aligns, cutting and padding at the end. Case conversion is applied to the whole
 * padded result.
 */
using System;

namespace CALNETEC.Common.ParameterHandling
{
	/// <summary>
	/// Zusammenfassung für FormatStringTagOccurances
	/// </summary>
	[Serializable()]
	public class FormatStringTagOccurance
	{
		const string FillCharTag = "FILLCHAR=";
		//--------------------------------
		// Members
		//--------------------------------
		private FormatStringTag _parent;
		private int _offset;
		private int _length;
		private int _alignment;
		private string[] _formatSpecAreas;
		/// <summary>
		/// Null means no override. An empty string counts as an override, because Value only checks
		/// for null.
		/// </summary>
		private string _overriddenTagOccuranceValue = null;
		//--------------------------------
		// Construction
		//--------------------------------
		internal FormatStringTagOccurance(FormatStringTag yParentTag, int yOffset, int yLength, int yAlignment, string[] yFormatSpecAreas)
		{
			_parent = yParentTag;
			_offset = yOffset;
			_length = yLength;
			_alignment = yAlignment;
			_formatSpecAreas = yFormatSpecAreas;
		}
		//--------------------------------
		// Public Functions & Properties
		//--------------------------------
		internal int Offset
		{
			get
			{
				return _offset;
			}
		}
		//-----------
		internal int Length
		{
			get
			{
				return _length;
			}
		}
		//-----------
		public int Alignment
		{
			get
			{
				return _alignment;
			}
			set
			{
				_alignment = value;
			}
		}
		//-----------
		public string[] FormatSpecAreas
		{
			get
			{
				return _formatSpecAreas;
			}
			set
			{
				_formatSpecAreas = value;
			}
		}
		//-----------
		public FormatStringTag Parent
		{
			get
			{
				return _parent;
			}
		}
		//-----------
		public string OverriddenTagOccuranceValue
		{
			get
			{
				return _overriddenTagOccuranceValue;
			}
			set
			{
				_overriddenTagOccuranceValue = value;
			}
		}
		//-----------
		public string Value
		{
			get
			{
				if (_overriddenTagOccuranceValue != null)
					return _overriddenTagOccuranceValue;
				return _parent.Value;
			}
		}
		//--------------------------------
		/// <summary>
		/// Liefert den gesamten String inklusive Formatierung
		/// </summary>
		public string GetReplacedString(bool yIgnoreFormatOptions = false)
		{
			string text = Value;
			string s_before = "";
			string s_after = "";
			bool toUpper = false;
			bool toLower = false;

			// When options are ignored, the case flags also stay false, so the plain value is
			// returned without padding or case change.
			if (!yIgnoreFormatOptions)
			{
				string fillChar = " ";
				// True means cutting is allowed; a NOCUT area turns it off.
				bool noCut = true;
				bool ellipsis = false;
				bool trim = false;

				// Every area is checked against every keyword, so the flags accumulate and unknown
				// areas are ignored. If several FILLCHAR areas are given, the last one wins.
				foreach (string area in _formatSpecAreas)
				{
					if (string.Compare(area.Trim(), "ELLIPSIS", true) == 0)
					{
						ellipsis = true;
					}
					if (string.Compare(area.Trim(), "NOCUT", true) == 0)
					{
						noCut = false;
					}
					if (string.Compare(area.Trim(), "TOUPPER", true) == 0)
					{
						toUpper = true;
					}
					if (string.Compare(area.Trim(), "TOLOWER", true) == 0)
					{
						toLower = true;
					}
					if (string.Compare(area.Trim(), "TRIM", true) == 0)
					{
						trim = true;
					}
					if (area.Trim().ToUpper().StartsWith(FillCharTag) 
						&& area.Length > FillCharTag.Length)
						fillChar = area.Substring(FillCharTag.Length);
				}

				#region RightAlign
				// Right alignment keeps the end of the text. With alignment 6 and a 12-character
				// text plus ELLIPSIS, the helper is called with start 9 and length 3, giving "..."
				// plus the last 3 characters. Without ELLIPSIS, the last 6 characters are kept.
				if (_alignment > 0)
				{
					if (text.Length > _alignment && noCut)
					{
						if (ellipsis)
						{
							if (_alignment > 3)
								text = "..." + StringHelpers.Substring(text, text.Length - _alignment + 3, _alignment - 3);
							else
								text = StringHelpers.Left("...", _alignment);
						}							
						else
							text = text.Substring(text.Length - _alignment, _alignment);
					}
					// The fill string is repeated length times and then cut from the end. With
					// fill "ab" and length 3, "ababab" becomes "bab". TRIM skips the padding.
					if (text.Length < _alignment && !trim)
					{
						int length = _alignment - text.Length;
						s_before = "";
						for (int i=0; i < length; i++)
						{
							s_before += fillChar;
						}
						s_before = s_before.Substring(s_before.Length - length, length);
					}					
				}
						#endregion

				#region LeftAlign
				// Left alignment keeps the start of the text. With alignment -5, "Stuttgart" is
				// cut to "Stutt", or to its first 2 characters plus "..." when ELLIPSIS is set.
				if (_alignment < 0)
				{
					int absAlign = -_alignment;
					if (text.Length > absAlign && noCut)
					{
						if (ellipsis)
						{
							if (absAlign > 3)
								text = StringHelpers.Left(text, absAlign - 3) + "...";
							else
								text = StringHelpers.Left("...", absAlign);
						}							
						else
							text = text.Substring(0, absAlign);
					}
					if (text.Length < absAlign && !trim)
					{
						int length = absAlign - text.Length;
						s_after = "";
						for (int i=0; i < length; i++)
						{
							s_after += fillChar;
						}
						// Cut from the start, so fill "ab" and length 3 give "aba".
						s_after = s_after.Substring(0, length);
					}
				}
						#endregion
			}


			// Case conversion comes after padding, so fill characters are converted too. If both
			// TOLOWER and TOUPPER are given, upper case wins because it is applied last.
			string txt = s_before + text + s_after;
			if (toLower)
				txt = txt.ToLower();
			if (toUpper)
				txt = txt.ToUpper();
			return txt;
		}
		//--------------------------------
	}
}
