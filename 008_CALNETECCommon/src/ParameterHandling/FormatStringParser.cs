using System;
using System.Collections;
using System.Globalization;

namespace CALNETEC.Common.ParameterHandling
{
	// Grundsätzliche Funktionsweise :
	/*
		Tags haben folgende Form:
			{TAGNAME,Alignment:Formatspezifikation}
		Alignment und Formatspezifikation sind dabei Optional.
		Mehrere Formatspezifikationen werden mit ';' getrennt.
		
		Bsp:
			{Firma,80:TOUPPER;ELLIPSIS}

		Formatierungsspezifikation :

			"TOUPPER"		:	Der gesamte gefüllte Tag wird in Großbuchstaben konvertiert

			"TOLOWER"		:	Der gesamte gefüllte Tag wird in Kleinbuchstaben konvertiert

			"ELLIPSIS"		:	Der gesamte gefüllte Tag wird abgeschnitten, und mit 3 Punkten ... gekennzeichnet.
								Ist der Wert alignment größer 0, dann wird immer vorn abgeschnitten,
								ansonsten immer hinten.
			
			"FILLCHAR=x"	:	Füllzeichen, im Normalfall " "

			"NOCUT"			:	kein Abschneiden wenn Länge Überschritten wird

			"TRIM"			:	Der Tag wird nicht mit Füllzeichen auf die Länge des Alignments aufgefüllt.
	*/

	public class FormatStringParser
	{
		// Members
		//----------------------------------
		private FormatStringTagCollection _formatStringTags = new FormatStringTagCollection();
		private string _formatString = "";
		private bool _canEscapeTagBracket = true;		
		private bool _doubleTagBracketIsBracket = true;
		//----------------------------------
		// Public functions & properties
		//----------------------------------
		public FormatStringParser()
		{

		}
		//----------------------------------
		/// <summary>
		/// Parses the format string and sets all Tag-Occurances
		/// </summary>
		public void Parse(string yFormatString)
		{
			// The template is kept because GetReplacedFormatString cuts the literal text between
			// tag occurrences out of it by offset.
			_formatString = yFormatString;

			bool insideTag = false;
			bool inEscape = false;
			string tag = "";
			int tagStart = -1;
			for (int i=0; i < _formatString.Length; i++)
			{
				char ch = _formatString[i];

				if (!inEscape)
				{
					// While escaping is enabled, a backslash skips only the next character, so \{
					// does not start a tag. The backslash itself stays in the template text.
					if (_canEscapeTagBracket && ch == '\\')
					{
						inEscape = true;
					}
					else if (!insideTag && ch == '{')
					{
						insideTag = true;
						tagStart = i;
					}
					else if (insideTag &&  ch == '{')
					{
						// With this option, a second opening brace inside an open tag cancels the
						// tag, so {{ stays as literal text. Without it, the newer brace restarts
						// the tag.
						if (_doubleTagBracketIsBracket)
						{
							insideTag = false;
							tagStart = -1;
							tag = "";
						}
						else
						{
							tag = "";
							tagStart = i;
						}
					}

					// The character is appended before the closing-brace check, so the collected
					// tag text always includes both braces.
					if (insideTag)
						tag += ch.ToString();

					if (insideTag && ch == '}')
					{
						insideTag = false;
						AddTag(tag, tagStart);
						tag = "";
					}
				}
				else
				{
					inEscape = false;
				}
			}
			// A tag that is never closed is still registered from its start to the end of the
			// template.
			if (tag != "")
			{
				AddTag(tag, tagStart);
			}
		}
		//----------------------------------
		/// <summary>
		/// Returns the replaced string with all overriddens
		/// </summary>
		public string GetReplacedFormatString(bool yIgnoreFormatOptions = false)
		{
			// Occurrences are replaced in the order in which Parse added them, which is ascending
			// offset, so each literal gap is the text between the end of one tag and the start of
			// the next.
			ArrayList list = new ArrayList();

			// die einzelnen Strings zusammenbauen
			int actPos = 0;
			foreach (FormatStringTagOccurance fso in this.FormatStringTags.OccurencesFlat)
			{
				int length = fso.Offset - actPos;
				if (length > 0)
				{
					list.Add(_formatString.Substring(actPos, length));
				}
				list.Add(fso.GetReplacedString(yIgnoreFormatOptions));
				actPos = fso.Offset + fso.Length;
			}
			if (actPos < _formatString.Length)
			{
				list.Add(_formatString.Substring(actPos));
			}

			string text = "";
			foreach (string str in list)
			{
				text += str;
			}

			return text;
		}
		//----------------------------------
		public FormatStringTagCollection FormatStringTags
		{
			get
			{
				return _formatStringTags;
			}
		}
		//----------------------------------
		// Private functions & properties
		//----------------------------------
		private void AddTag(string yTagString, int yOffset)
		{
			string tagname = "";
			string alignment = "";
			string formatSpec = "";
			string tag = yTagString;
			// The braces are stripped here because the tag string comes from Parse with both
			// braces included.
			if (tag.StartsWith("{"))
			{
				if (tag.Length > 1)
					tag = tag.Substring(1);
				else
					tag = "";
			}
			if (tag.EndsWith("}"))
			{
				if (tag.Length > 1)
					tag = tag.Substring(0, tag.Length - 1);
				else
					tag = "";
			}
			// A comma before any colon separates the name from the alignment. The colon is
			// searched again only in the text after the comma, so a colon inside the name is not
			// taken as the separator.
			int commaIndex = tag.IndexOf(",");
			int colonIndex = tag.IndexOf(":");
			if (commaIndex >= 0)
			{
				if (commaIndex > 0)
					tagname = tag.Substring(0, commaIndex).Trim();
				else
					tagname = "";

				if (commaIndex < tag.Length - 1)
					tag = tag.Substring(commaIndex + 1);
				else
					tag = "";

				colonIndex = tag.IndexOf(":");
				if (colonIndex >= 0)
				{
					if (colonIndex > 0)
						alignment = tag.Substring(0, colonIndex);
					else
						alignment = "";

					if (colonIndex < tag.Length - 1)
						formatSpec = tag.Substring(colonIndex + 1);
					else
						formatSpec = "";
				}
				else
				{
					alignment = tag;
					formatSpec = "";
				}
			}
			else if (colonIndex >= 0)
			{
				if (colonIndex > 0)
					tagname = tag.Substring(0, colonIndex);
				else
					tagname = "";

				if (colonIndex < tag.Length - 1)
					formatSpec = tag.Substring(colonIndex + 1);
				else
					formatSpec = "";
			}
			else
			{
				tagname = tag.Trim();
				formatSpec = "";
			}

			// Only the leading digits and minus signs count; for example "-20abc" gives -20, and
			// text that does not parse, such as "5-3", gives 0.
			int alignmentI = ParseMaximumIntFromString(alignment);
			string[] areas  = formatSpec.Split(new char[]{';'});

			// The occurrence length is taken from the raw tag text including braces, so
			// replacement covers the whole tag in the template.
			this.FormatStringTags[tagname].AddOccurance(yOffset, yTagString.Length, alignmentI, areas);
		}
		//----------------------------------
		private int ParseMaximumIntFromString(string yText)
		{
			string i_string = "";
			string str = yText.Replace(" ", "");

			for (int i=0; i < str.Length; i++)
			{
				if (!Char.IsDigit(str[i]) && str[i] != '-')
					break;

				i_string+= str[i].ToString();
			}

			try
			{
				if (i_string != "")
					return int.Parse(i_string, CultureInfo.InvariantCulture);
				else return 0;
			}
			catch
			{
				return 0;
			}
		}
		//----------------------------------
		public bool CanEscapeTagBracket
		{
			get
			{
				return _canEscapeTagBracket;
			}
			set
			{
				_canEscapeTagBracket = value;
			}
		}
		//----------------------------------
		public bool ContainsTag(string yTagName)
		{
			return this.FormatStringTags.ContainsTag(yTagName);
		}
		//----------------------------------
		public FormatStringTag this[string yTagName]
		{
			get
			{
				return this.FormatStringTags[yTagName];
			}
		}
		//----------------------------------
		public bool DoubleTagBracketIsBracket
		{
			get
			{
				return _doubleTagBracketIsBracket;
			}
			set
			{
				_doubleTagBracketIsBracket = value;
			}
		}
		//----------------------------------
	}
}
