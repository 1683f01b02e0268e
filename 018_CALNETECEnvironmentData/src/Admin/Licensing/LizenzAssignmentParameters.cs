/*
 * Reads and writes the text form of licence assignment parameters: pieces separated by commas or
 * line breaks, each either a bare switch or a name=value pair, with quotes and backslashes
 * protecting delimiters. Every static parser goes through InternParsePieces twice: once with ','
 * and line breaks to cut the text into pieces, then once per piece with '=' in
 * DecodeParameterFromPiece. An instance holds the result as a switch list and a name/value table.
 * Parse fills them, and ToLizenzAssignmentParametersText writes them back in a quoting and
 * escaping that Parse reads again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using CALNETEC.Common;

namespace CALNETEC.Environment.Data.Admin.Licensing
{
	[Serializable]
	public class LizenzAssignmentParameters
	{
		#region Constants

		private const string PARAMETER_NAME_KANZLEIEN_MAXCOUNT = "KanzleiMaxCount";

		#endregion

		#region Public Static Methods

		/// <summary>
		/// Returns the names of pieces that have no unquoted, unescaped '=', in text order with
		/// duplicates kept; e.g. "A,B=1,A" gives A and A.
		/// </summary>
		public static string[] ParseSimpleSwitchesFromAssignmentParameters(string yLizenzAssignmentParameters)
		{
			List<string> alReturnWert = new List<string>();
			string[] arrPieces = ParsePiecesFromAssignmentParameters(yLizenzAssignmentParameters);
			foreach (string sPiece in arrPieces)
			{
				bool bIsSwitch;
				string sName;
				string sValue;
				DecodeParameterFromPiece(sPiece, out bIsSwitch, out sName, out sValue);
				if (bIsSwitch)
				{
					alReturnWert.Add(sName);
				}
			}
			return alReturnWert.ToArray();
		}

		/// <summary>
		/// The switches upper-cased with the invariant culture; e.g. "abc" gives "ABC".
		/// </summary>
		public static string[] ParseERVCodesFromAssignmentParameters(string yLizenzAssignmentParameters)
		{
			return ParseSimpleSwitchesFromAssignmentParameters(yLizenzAssignmentParameters).Select(x => x.ToUpperInvariant()).ToArray();
		}

		/// <summary>
		/// Pieces with a blank name are skipped. A repeated name keeps its last value, e.g.
		/// "x=1,x=2" gives x=2. With yIncludeSimpleSwitches, switches are added with a null value,
		/// which is how Parse tells them apart.
		/// </summary>
		public static HashtableEx<string, string> ParseNamedValuesFromAssignmentParameters(string yLizenzAssignmentParameters, bool yIncludeSimpleSwitches = false)
		{
			HashtableEx<string, string> htexReturnWert = new HashtableEx<string, string>();
			string[] arrPieces = ParsePiecesFromAssignmentParameters(yLizenzAssignmentParameters);
			foreach (string sPiece in arrPieces)
			{
				bool bIsSwitch;
				string sName;
				string sValue;
				DecodeParameterFromPiece(sPiece, out bIsSwitch, out sName, out sValue);
				if (((!bIsSwitch) | yIncludeSimpleSwitches) && (!StringHelpers.IsNullOrEmptyTrimmed(sName)))
				{
					htexReturnWert[sName] = sValue;
				}
			}
			return htexReturnWert;
		}

		/// <summary>
		/// Without '=' the piece is a switch with a null value; with '=' the value is at least "",
		/// so "flag" gives (switch, flag, null) and "n=" gives (n, ""). Only the first two parts
		/// are read, so a value holding '=' must be quoted or escaped.
		/// </summary>
		public static void DecodeParameterFromPiece(string yLizenzAssignmentParameterPiece, out bool yIsSwitch, out string yName, out string yValue)
		{
			yIsSwitch = false;
			yName = "";
			yValue = null;
			bool bHadDelimiter;
			// The preserve flag is false here, so a backslash before any character is dropped. A
			// line break outside quotes is neither split on nor kept.
			var arrNameValue = InternParsePieces(yLizenzAssignmentParameterPiece, '=', false, false, out bHadDelimiter);
			yIsSwitch = !bHadDelimiter;
			if (arrNameValue.Length == 0)
			{
				yName = "";
				if (bHadDelimiter)
				{
					yValue = "";
				}
			}
			else if (arrNameValue.Length == 1)
			{
				yName = StringHelpers.RemoveQuotation(arrNameValue[0].Trim(), new string[] { "\"", "'" });
				if (bHadDelimiter)
				{
					yValue = "";
				}
			}
			else
			{
				yName = StringHelpers.RemoveQuotation(arrNameValue[0].Trim(), new string[] { "\"", "'" });
				yValue = arrNameValue[1].Trim();
				yValue = StringHelpers.RemoveQuotation(yValue, new string[] { "\"", "'" });
			}
		}

		/// <summary>
		/// "\," loses its backslash in this pass while other escapes keep theirs, so "\=" survives
		/// for the second pass; e.g. a\,b,c gives "a,b" and "c". The text must not be null, since
		/// InternParsePieces reads its Length directly.
		/// </summary>
		public static string[] ParsePiecesFromAssignmentParameters(string yLizenzAssignmentParameters)
		{
			return InternParsePieces(yLizenzAssignmentParameters, ',', true, true, out bool bHadDelimiter);
		}

		/// <summary>
		/// Tracks two things: whether the previous character was a backslash, and which quote mark
		/// is open. Inside quotes, every character is copied, delimiters and line breaks included,
		/// until the same mark closes, and the quote marks stay in the piece. A backslash escapes
		/// even inside quotes, so an escaped quote does not close, and a trailing lone backslash is
		/// dropped.
		/// </summary>
		private static string[] InternParsePieces(string yLizenzAssignmentParameters, char yDelimiterChar, bool yLineBreakIsDelimiter, bool yPreserveOtherBackSlashes, out bool yHadDelimiter)
		{
			char[] arrDelimiters = new char[] { '\'', '"' };

			yHadDelimiter = false;
			List<string> alReturnWert = new List<string>();
			StringBuilder sbPiece = new StringBuilder();
			// An empty buffer adds nothing, so "a,,b" gives two pieces. A buffer of blanks passes
			// the length check and adds "", so "a, ,b" gives a, "" and b.
			void FlushPiece()
			{
				if (sbPiece.Length > 0)
				{
					alReturnWert.Add(sbPiece.ToString().Trim());
					sbPiece.Clear();
				}
			}

			bool bNextCharEscaped = false;
			char lastCharIsDelimiter = '\0'; // 0: keine Delimiter
			for (int i = 0; i < yLizenzAssignmentParameters.Length; i++)
			{
				char theChar = yLizenzAssignmentParameters[i];
				if (bNextCharEscaped)
				{
					// E.g. "\\" becomes "\\" in the ',' pass and "\" in the '=' pass.
					if (theChar != yDelimiterChar)
					{
						if (yPreserveOtherBackSlashes)
						{
							sbPiece.Append('\\');
						}
					}
					sbPiece.Append(theChar);
					bNextCharEscaped = false;
				}
				else if (theChar == '\\')
				{
					bNextCharEscaped = true;
				}
				else if (lastCharIsDelimiter != '\0')
				{
					// Only the mark that opened the quote closes it, so a double quote inside
					// single quotes is plain text.
					if (theChar == lastCharIsDelimiter)
					{
						lastCharIsDelimiter = '\0';
					}
					sbPiece.Append(theChar);
				}
				else
				{
					if ((theChar == '\r') || (theChar == '\n'))
					{
						if (yLineBreakIsDelimiter)
						{
							yHadDelimiter = true;
							FlushPiece();
						}
					}
					else if (theChar == yDelimiterChar)
					{
						yHadDelimiter = true;
						FlushPiece();
					}
					else if (arrDelimiters.Contains(theChar))
					{
						lastCharIsDelimiter = theChar;
						sbPiece.Append(theChar);
					}
					else
					{
						sbPiece.Append(theChar);
					}
				}
			}
			// The last piece has no trailing delimiter, so it is flushed here.
			FlushPiece();
			return alReturnWert.ToArray();
		}

		#endregion

		#region Constructors

		public LizenzAssignmentParameters()
		{
		}

		public LizenzAssignmentParameters(string yParametersText)
			: this()
		{
			Parse(yParametersText);
		}

		#endregion

		#region Instance Fields

		/// <summary>
		/// Holds only entries with a value; Parse moves null-valued entries, the switches, to
		/// _switches.
		/// </summary>
		private HashtableEx<string, string> _htexNamedValues = new HashtableEx<string, string>();

		private List<string> _switches = new List<string>();



		#endregion

		#region Public Instance Properties

		/// <summary>
		/// Returns the live list, so caller changes show up in ToLizenzAssignmentParametersText.
		/// </summary>
		public List<string> Switches
		{
			get { return _switches; }
		}

		public HashtableEx<string, string> HtexNamedValues
		{
			get { return _htexNamedValues; }
		}

		/// <summary>
		/// Maximale Anzahl von Kanzleien, die gechnitzt werden dürfen
		/// </summary>
		public int PARAMETER_KANZLEIEN_MAXCOUNT
		{
			get
			{
				// A blank or non-numeric value, or 0, reads as int.MaxValue; e.g. "12" gives 12
				// and "abc" gives int.MaxValue.
				string sParam = HtexNamedValues[PARAMETER_NAME_KANZLEIEN_MAXCOUNT, ""].Trim();
				if (StringHelpers.IsNullOrEmptyTrimmed(sParam))
				{
					return int.MaxValue;
				}
				else 
				{
					if (!int.TryParse(sParam, out int iReturnWert))
					{
						return int.MaxValue;
					}
					else
					{
						if (iReturnWert == 0)
						{
							iReturnWert = int.MaxValue;
						}
						return iReturnWert;
					}
				}
			}
			set
			{
				// Storing 0 or int.MaxValue removes the entry, which the getter turns back into
				// int.MaxValue; 5 is stored as "5".
				if ((value == 0) || (value == int.MaxValue))
				{
					HtexNamedValues.Remove(PARAMETER_NAME_KANZLEIEN_MAXCOUNT);
				}
				else
				{
					HtexNamedValues[PARAMETER_NAME_KANZLEIEN_MAXCOUNT] = value.ToString();
				}
			}
		}

		#endregion

		#region Public Instance Methods

		/// <summary>
		/// Clearing first makes a second call replace the data rather than merge it. Because
		/// switches and named values share one table, a name used both ways keeps only its last
		/// use, e.g. "x=1,x" makes x a switch.
		/// </summary>
		public void Parse(string yLizenzAssignmentParameters)
		{
			_switches.Clear();
			_htexNamedValues.Clear();
			var hteNamedValues = ParseNamedValuesFromAssignmentParameters(yLizenzAssignmentParameters, true);
			foreach (string sKey in hteNamedValues.Keys)
			{
				var sValue = hteNamedValues[sKey];
				if (sValue == null)
				{
					_switches.Add(sKey);
				}
				else
				{
					_htexNamedValues[sKey] = sValue;
				}
			}
		}

		/// <summary>
		/// Switches are written first, unescaped and unquoted, then named values. A new line starts
		/// once a line would pass 80 characters; the parser takes the line break as a separator.
		/// </summary>
		public string ToLizenzAssignmentParametersText()
		{
			const int LIMIT = 80;
			StringBuilder sbReturnWert = new StringBuilder();
			StringBuilder sbLine = new StringBuilder();
			void AddToLine(string yText)
			{
				// The comma added next is not counted, so a line can reach 81 characters: 75 + 5
				// is not over the limit and gives 75 + 1 + 5. If the first item alone is over 80,
				// the text begins with a line break.
				if (sbLine.Length + yText.Length > LIMIT)
				{
					FlushLine();
					sbReturnWert.AppendLine();
				}
				if (sbLine.Length > 0)
				{
					sbLine.Append(",");
				}
				sbLine.Append(yText);
			}
			void FlushLine()
			{
				if (sbLine.Length > 0)
				{
					sbReturnWert.Append(sbLine.ToString());
				}
				sbLine.Clear();
			}

			foreach (var sSwitch in _switches)
			{
				AddToLine(sSwitch);
			}
			foreach (string sKey in _htexNamedValues.Keys)
			{
				string sValueText = _htexNamedValues[sKey];
				// Null values are skipped; Parse never stores them, but the table is public.
				if (sValueText != null)
				{
					sValueText = sValueText.Trim();
					// E.g. 1,5 becomes 1\,5, and the parser's first pass turns "\," back into ",".
					string sText = sValueText.Replace(",", "\\,");
					sText = StringHelpers.RemoveQuotation(sText, new string[] { "\"", "'" });
					const char QUOTEMARK_NONE = ' ';
					const char QUOTEMARK_SINGLE = '\'';
					const char QUOTEMARK_DOUBLE = '"';
					char quoteMark = QUOTEMARK_NONE;
					bool bContainsDoubleQuote = sText.Contains(QUOTEMARK_DOUBLE);
					bool bContainsSingleQuote = sText.Contains(QUOTEMARK_SINGLE);
					// If the value holds both quote kinds, its double quotes are backslash-escaped
					// and double quotes wrap it. Only double quotes means single quotes wrap it;
					// otherwise double quotes do.
					if (bContainsDoubleQuote && bContainsSingleQuote)
					{
						sText = sText.Replace(QUOTEMARK_DOUBLE.ToString(), @"\" + QUOTEMARK_DOUBLE);
						quoteMark = QUOTEMARK_DOUBLE;
					}
					else if (bContainsDoubleQuote)
					{
						quoteMark = QUOTEMARK_SINGLE;
					}
					else if (bContainsSingleQuote)
					{
						quoteMark = QUOTEMARK_DOUBLE;
					}
					// Here QUOTEMARK_NONE becomes a double quote, so every value is written
					// quoted.
					if (quoteMark == QUOTEMARK_NONE)
					{
						quoteMark = QUOTEMARK_DOUBLE;
					}
					if (quoteMark != QUOTEMARK_NONE)
					{
						sText = $"{quoteMark}{sText}{quoteMark}";
					}
					AddToLine($"{sKey}={sText}");
				}
			}
			FlushLine();
			return sbReturnWert.ToString();
		}

		#endregion
	}
}
