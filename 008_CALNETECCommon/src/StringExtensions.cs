/*
 * Extension methods, all prefixed PELMETRA, give string, StringBuilder, IEnumerable<string>, int,
 * byte[] and Uri values instance-style access to helper routines. Most forward unchanged to
 * StringHelpers, Crypt or CommaSeparated. Their behaviour, including how null and empty input are
 * treated, is set by those classes. A few are implemented here: hex grouping of bytes, comma-space
 * joining, plural-suffix selection, ordinal prefix and suffix tests on a StringBuilder, a fallback
 * for blank text, and run-if-not-empty helpers.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.Globalization;

using System.Text;
using System.Linq;
using CALNETEC.Common.Exceptions;
#endregion

namespace CALNETEC.Common
{
	public static class StringExtensions
	{
		public static string PELMETRAIfNullEmpty(this String yText)
		{
			return StringHelpers.IfNullEmpty(yText);
		}
		
		
		
		
		/// <summary>
		/// The CI variant below forwards to StringHelpers.EqualsAnyCI instead; the params array
		/// lets callers list candidates inline.
		/// </summary>
		public static bool PELMETRAEqualsAny(this string text, params string[] strings)
		{
			return StringHelpers.EqualsAny(text, strings);
		}


		public static bool PELMETRAEqualsAnyCI(this string text, params string[] strings)
		{
			return StringHelpers.EqualsAnyCI(text, strings);
		}
		
		public static bool PELMETRAContainsAny(this String text, params String[] contained)
		{
			return StringHelpers.ContainsAny(text, contained);
		}


		public static bool PELMETRAContainsAny(this String text, params Char[] contained)
		{
			return StringHelpers.ContainsAny(text, contained);
		}
		public static bool PELMETRAContainsAll(this String text, params String[] contained)
		{
			return StringHelpers.ContainsAll(text, contained);
		}
		public static bool PELMETRAContainsAll(this String text, params Char[] contained)
		{
			return StringHelpers.ContainsAll(text, contained);
		}
		
		public static bool PELMETRAContainsCI(this string yToSearch, string ySearchText)
		{
			return StringHelpers.ContainsCI(yToSearch, ySearchText);
		}


		#region AppendX

		public static string PELMETRAAppend(this string ySource, string yAppend, string ySeparator = ",")
		{
			return StringHelpers.Append(ySource, yAppend, ySeparator);
		}
		/// <summary>
		/// Same as PELMETRAAppend, with Environment.NewLine as the separator.
		/// </summary>
		public static string PELMETRAAppendLine(this string ySource, string yAppend)
		{
			return StringHelpers.Append(ySource, yAppend, Environment.NewLine);
		}
		
		/// <summary>
		/// The StringBuilder overloads change the builder in place and return nothing, unlike the
		/// string overloads, which return a new string.
		/// </summary>
		public static void PELMETRAAppend(this StringBuilder ySource, string yAppend, string ySeparator = ",")
		{
			StringHelpers.Append(ySource, yAppend, ySeparator);
		}
		public static void PELMETRAAppendLine(this StringBuilder ySource, string yAppend)
		{
			StringHelpers.Append(ySource, yAppend, Environment.NewLine);
		}
		
		#endregion

		
		#region AppendFormatX

		public static string PELMETRAAppendFormat(this string ySource, string yFormat, params object[] yParameters)
		{
			return StringHelpers.AppendFormat(ySource, yFormat, yParameters);
		}
		public static string PELMETRAAppendFormat(this string ySource, string ySeparator, string yFormat, params object[] yParameters)
		{
			return StringHelpers.AppendFormat(ySource, ySeparator, yFormat, yParameters);
		}
		#endregion
		
		#region SubstringX
		public static string PELMETRASubstring(this string ySource, int yOffset)
		{
			return StringHelpers.Substring(ySource, yOffset);
		}
		public static string PELMETRASubstring(this string ySource, int yOffset, int yLength)
		{
			return StringHelpers.Substring(ySource, yOffset, yLength);
		}
		#endregion

		#region LeftX
		/// <summary>
		/// This overload always passes true for yDoLimit.
		/// </summary>
		public static string PELMETRALeft(this String s, int maxlength)
		{
			return StringHelpers.Left(s, maxlength, true);
		}
		
		public static string PELMETRALeft(this String s, int maxlength, bool yDoLimit)
		{
			return StringHelpers.Left(s, maxlength, yDoLimit);
		}

		public static string PELMETRALeft3Dots(this String s, int maxlength)
		{
			return StringHelpers.Left3Dots(s, maxlength);
		}

		public static string PELMETRALeft3Dots(this String s, int maxlength, bool yDoLimit)
		{
			return StringHelpers.Left3Dots(s, maxlength, yDoLimit);
		}
		#endregion

		#region Right3Dots, RightX

		public static string PELMETRARight3Dots(this String s, int maxlength)
		{
        	return StringHelpers.Right3Dots(s, maxlength);
		}
		
		public static string PELMETRARight(this String s, int maxlength)
		{
        	return StringHelpers.Right(s, maxlength);
		}
		#endregion
		
		#region LeftUntil
		
		public static string PELMETRALeftUntilCI(this string yDurchsucht, string yGesucht)
		{
			return StringHelpers.LeftUntilCI(yDurchsucht, yGesucht);
		}
		
		public static string PELMETRALeftUntil(this string yDurchsucht, string yGesucht)
		{
			return StringHelpers.LeftUntil(yDurchsucht, yGesucht);
		}
		
		public static string PELMETRALeftUntil(this string yDurchsucht, string yGesucht, bool yCaseINSensitive)
		{
			return StringHelpers.LeftUntil(yDurchsucht, yGesucht, yCaseINSensitive);
		}
		
		public static string PELMETRALeftUntil(this string yDurchsucht, string yGesucht, int yMaxLength, bool yCaseINSensitive)
		{
			return StringHelpers.LeftUntil(yDurchsucht, yGesucht, yMaxLength, yCaseINSensitive);
		}
		
		public static string PELMETRALeftUntil(this string yDurchsucht, string yGesucht, int yMaxLength, bool yCaseINSensitive, CultureInfo yCultureInfo)
		{
			return StringHelpers.LeftUntil(yDurchsucht, yGesucht, yMaxLength, yCaseINSensitive, yCultureInfo);
		}
		#endregion
		
		#region RightFrom
		public static string PELMETRARightFromCI(this string yDurchsucht, string yGesucht)
		{
			return StringHelpers.RightFromCI(yDurchsucht, yGesucht);
		}
		
		public static string PELMETRARightFrom(this string yDurchsucht, string yGesucht)
		{
			return StringHelpers.RightFrom(yDurchsucht, yGesucht);
		}
		
		public static string PELMETRARightFrom(this string yDurchsucht, string yGesucht, bool yCaseINSensitive)
		{
			return StringHelpers.RightFrom(yDurchsucht, yGesucht, yCaseINSensitive);
		}
		
		public static string PELMETRARightFrom(this string yDurchsucht, string yGesucht, int yMaxLength, bool yCaseINSensitive)
		{
			return StringHelpers.RightFrom(yDurchsucht, yGesucht, yMaxLength, yCaseINSensitive);
		}

		public static string PELMETRARightFrom(this string yDurchsucht, string yGesucht, int yMaxLength, bool yCaseINSensitive, CultureInfo yCultureInfo)
		{
        	return StringHelpers.RightFrom(yDurchsucht, yGesucht, yMaxLength, yCaseINSensitive, yCultureInfo);
		}
		#endregion

		#region EndsWithCI
		/// <summary>
		/// The Invariant variant passes CultureInfo.InvariantCulture. PELMETRAEndsWithCI passes
		/// null and leaves the culture choice to StringHelpers.EndsWithCI.
		/// </summary>
		public static bool PELMETRAEndsWithCIInvariant(this string yDurchsucht, string yGesucht)
		{
			return StringHelpers.EndsWithCI(yDurchsucht, yGesucht, CultureInfo.InvariantCulture);
		}
		public static bool PELMETRAEndsWithCI(this string yDurchsucht, string yGesucht)
		{
			return StringHelpers.EndsWithCI(yDurchsucht, yGesucht, null);
		}
		
		public static bool PELMETRAEndsWithCI(this string yDurchsucht, string yGesucht, CultureInfo yCultureInfo)
		{
			return StringHelpers.EndsWithCI(yDurchsucht, yGesucht, yCultureInfo);
		}
		#endregion

		#region StartsWithCI
		/// <summary>
		/// Follows the same split as the EndsWithCI group: InvariantCulture here, null in the plain
		/// variant.
		/// </summary>
		public static bool PELMETRAStartsWithCIInvariant(this string yDurchsucht, string yGesucht)
		{
			return StringHelpers.StartsWithCI(yDurchsucht, yGesucht, CultureInfo.InvariantCulture);
		}
		public static bool PELMETRAStartsWithCI(this string yDurchsucht, string yGesucht)
		{
			return StringHelpers.StartsWithCI(yDurchsucht, yGesucht, null);
		}
		
		public static bool PELMETRAStartsWithCI(this string yDurchsucht, string yGesucht, CultureInfo yCultureInfo)
		{
        	return StringHelpers.StartsWithCI(yDurchsucht, yGesucht, yCultureInfo);
		}
		#endregion

		#region ProperEx
		public static string PELMETRAProperEx(this string yText)
		{
			// Uses the current thread culture; the second overload lets the caller pick one.
			return StringHelpers.ProperEx(yText, CultureInfo.CurrentCulture);
		}
		
        public static string PELMETRAProperEx(this string yText, CultureInfo yCultureInfo)
        {
        	return StringHelpers.ProperEx(yText, yCultureInfo);
        }
        #endregion

        #region PadX

        /// <summary>
        /// The overloads without a padding character pad with a space.
        /// </summary>
        public static string PELMETRAPadRight(this string yText, int yWidth)
        {
        	return StringHelpers.PadRight(yText, yWidth, ' ');
        }

        public static string PELMETRAPadRight(this string yText, int yWidth, char yPaddingChar)
        {
        	return StringHelpers.PadRight(yText, yWidth, yPaddingChar);
        }

        public static string PELMETRAPadLeft(this string yText, int yWidth)
        {
        	return StringHelpers.PadLeft(yText, yWidth, ' ');
        }
        
        public static string PELMETRAPadLeft(this string yText, int yWidth, char yPaddingChar)
        {
        	return StringHelpers.PadLeft(yText, yWidth, yPaddingChar);
        }

        #endregion PadX


        /// <summary>
        /// Returns true when StringHelpers.GetANSIText hands back text equal to the input.
        /// </summary>
        public static bool PELMETRAIsANSI(this string yInput)
        {
            return (yInput == StringHelpers.GetANSIText(yInput));
        }


		#region CharCount

		public static int PELMETRACharCount(this string yString, Char yCharToCount ) 
		{
			return StringHelpers.CharCount(yString, yCharToCount);
		}
		#endregion

		#region IndexOfX
		public static int PELMETRAIndexOf(this string yDurchsucht, string yGesucht)
		{
			return StringHelpers.IndexOf(yDurchsucht, yGesucht);
		}
		
		public static int PELMETRAIndexOf(this string yDurchsucht, string yGesucht, bool yCaseINSensitive)
		{
			return StringHelpers.IndexOf(yDurchsucht, yGesucht, yCaseINSensitive);
		}
		public static int PELMETRAIndexOf(this string yDurchsucht, string yGesucht, bool yCaseINSensitive, CultureInfo yCultureInfo)
		{
        	return StringHelpers.IndexOf(yDurchsucht, yGesucht, yCaseINSensitive, yCultureInfo);
		}
		#endregion

		#region EqualsCI
		public static bool PELMETRAEqualsCI(this string yA, string yB)
		{
        	return StringHelpers.EqualsCI(yA, yB);
		}
		
		public static bool PELMETRAEqualsCI(this string yA, string yB, CultureInfo yCultureInfo)
		{
        	return StringHelpers.EqualsCI(yA, yB, yCultureInfo);
		}
		#endregion

		public static string PELMETRARemoveQuotation(this string yText)
		{
        	return StringHelpers.RemoveQuotation(yText);
		}
		
		public static string PELMETRARemoveQuotation(this string yText, params string[] yPossibleQuotationMarks)
		{
        	return StringHelpers.RemoveQuotation(yText, yPossibleQuotationMarks);
		}


		public static string PELMETRARemoveTrailingWhiteSpace(this string yText)
		{
        	return StringHelpers.RemoveTrailingWhiteSpace(yText);
		}


		#region IsAllX

		public static bool PELMETRAIsAllDigits(this string yText, bool yIgnoreWhiteSpace = false)
		{
			return StringHelpers.IsAllDigits(yText, yIgnoreWhiteSpace);
		}
		
		
		public static bool PELMETRAIsAllLower(this string yString, bool yIgnoreWhiteSpace = false)
		{
			return StringHelpers.IsAllLower(yString, yIgnoreWhiteSpace);
		}
		
		public static bool PELMETRAIsAllUpper(this string yString, bool yIgnoreWhiteSpace = false)
		{
			return StringHelpers.IsAllUpper(yString, yIgnoreWhiteSpace);
		}
		
		public static bool PELMETRAIsAllLetter(this string yString, bool yIgnoreWhiteSpace = false)
		{
			return StringHelpers.IsAllLetter(yString, yIgnoreWhiteSpace);
		}
		
		public static bool PELMETRAIsAllLetterOrDigit(string yString, bool yIgnoreWhiteSpace = false)
		{
			return StringHelpers.IsAllLetterOrDigit(yString, yIgnoreWhiteSpace);
		}

		#endregion IsAllX




		/// <summary>
		/// PELMETRADecrypt calls the matching Crypt decode method with the same null and true
		/// arguments.
		/// </summary>
		public static string PELMETRAEncrypt(this string yText)
		{
			return Crypt.EncodeTextToBase64String(yText, null, true);
		}

		public static string PELMETRADecrypt(this string yEncryptedTextBase64)
		{
			return Crypt.DecodeTextFromBase64String(yEncryptedTextBase64, null, true);
		}


		/// <summary>
		/// Hexadecimal text of the bytes (two upper-case characters each), in groups of yPacketSize
		/// bytes joined by ySeparator; a packet size of 0 or less gives one group.
		/// </summary>
		public static string PELMETRAGroupString(this byte[] yBytes, int yPacketSize, string ySeparator)
		{
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < yBytes.Length; i++)
			{
				// A separator goes before every group but the first. Example: bytes 01 AB FF with
				// packet size 2 and separator "-" give "01AB-FF".
				if (i > 0 && yPacketSize > 0 && i % yPacketSize == 0)
					sb.Append(ySeparator);
				sb.Append(yBytes[i].ToString("X2"));
			}
			return sb.ToString();
		}

		/// <summary>
		/// yTrimmed selects StringHelpers.IsNullOrEmptyTrimmed instead of IsNullOrEmpty.
		/// </summary>
		public static bool PELMETRAIsNullOrEmpty(this String yText, bool yTrimmed = false)
		{
			if (yTrimmed)
				return StringHelpers.IsNullOrEmptyTrimmed(yText);
			else
				return StringHelpers.IsNullOrEmpty(yText);
		}


		public static string[] PELMETRADecollateList(this IEnumerable<String> yListe)
		{
			return StringHelpers.DecollateList(yListe);
		}
		
		public static string[] PELMETRADecollateListCI(this IEnumerable<String> yListe)
		{
			return StringHelpers.DecollateListCI(yListe);
		}
		
		public static bool PELMETRAContainsCI(IEnumerable<String> yListe, string ySearch)
		{
			return StringHelpers.ContainsCI (yListe, ySearch);
		}


		public static string PELMETRACommaSeparated(this IEnumerable<String> yTexte)
		{
			return CommaSeparated.GetList(yTexte);
		}


		public static String PELMETRACommaSpaceSeparated(this IEnumerable<String> yTexte)
		{
			StringBuilder sb = new StringBuilder();
			bool isFirst = true;
			foreach (var text in yTexte)
			{
				// Each entry is trimmed, and null or blank entries are skipped. For example, " a
				// ", null, "" and "b" give "a, b".
				string t = text?.Trim() ?? "";
				if (t != "")
				{
					if (isFirst)
						isFirst = false;
					else
						sb.Append(", ");
					sb.Append(t);
				}
			}

			return sb.ToString();
		}

		/// <summary>
		/// Works on the absolute value: above 1 gives yMehrzahl and exactly 1 gives yEinzahl. Zero
		/// gives yNullForm when it is supplied, otherwise yMehrzahl. So -1 yields yEinzahl and 0
		/// with no null form yields yMehrzahl. For int.MinValue, Math.Abs throws OverflowException.
		/// </summary>
		public static string PELMETRAMehrZahl(this int yCount, string yMehrzahl, string yEinzahl = "", string yNullForm = null)
		{
			var count = Math.Abs(yCount);
			if (count > 1)
				return yMehrzahl;
			else
			if (count <= 0)
			{
				if (yNullForm != null)
					return yNullForm;
				else
					return yMehrzahl;
			}
			else
				return yEinzahl;
		}

		/// <summary>
		/// Example: 2 and 0 give "e", while 1 and -1 give the default empty singular.
		/// </summary>
		public static string PELMETRAMehrzahl_e(this int yCount)
		{
			return PELMETRAMehrZahl(yCount, "e");
		}

		public static string PELMETRAMehrzahl_s(this int yCount)
		{
			return PELMETRAMehrZahl(yCount, "s");
		}

		/// <summary>
		/// Passes "r" as the singular format and "" as the plural format to
		/// StringHelpers.FormatEinMehrzahl.
		/// </summary>
		public static string PELMETRAEinzahl_r(this int yCount)
		{
			return PELMETRAFormatEinMehrzahl(yCount, "r", "");
		}

		public static string PELMETRAEinzahl_s(this int yCount)
		{
			return PELMETRAFormatEinMehrzahl(yCount, "s", "");
		}

		public static string PELMETRAMehrzahl_en(this int yCount)
		{
			return PELMETRAMehrZahl(yCount, "en");
		}

		public static string PELMETRAMehrzahl_n(this int yCount)
		{
			return PELMETRAMehrZahl(yCount, "n");
		}


		/// <summary>
		/// A null yFormatStringNull selects the three-argument FormatEinMehrzahl overload, so zero
		/// is then handled however that overload decides.
		/// </summary>
		public static string PELMETRAFormatEinMehrzahl(this int yCount, string yFormatStringEinzahl, string yFormatStringMehrzahl, string yFormatStringNull = null)
		{
			if (yFormatStringNull == null)
				return StringHelpers.FormatEinMehrzahl(yCount, yFormatStringEinzahl, yFormatStringMehrzahl);
			else
				return StringHelpers.FormatEinMehrzahl(yCount, yFormatStringEinzahl, yFormatStringMehrzahl, yFormatStringNull);
		}

		/// <summary>
		/// Ordinal, case-sensitive character comparison through the builder's indexer, with no
		/// string copy. An empty yText is always a match, and a builder shorter than yText never
		/// is.
		/// </summary>
		public static bool PELMETRAStartsWith(this StringBuilder ySB, string yText)
		{
			if (yText.Length <= 0)
				return true;
			if (ySB.Length < yText.Length)
				return false;

			for (int i = 0; i < yText.Length; i++)
			{
				if (ySB[i] != yText[i])
					return false;
			}

			return true;
		}

		/// <summary>
		/// Ordinal suffix compare, in the same way as PELMETRAStartsWith.
		/// </summary>
		public static bool PELMETRAEndsWith(this StringBuilder ySB, string yText)
		{
			if (yText.Length <= 0)
				return true;
			if (ySB.Length < yText.Length)
				return false;

			for (int i = 0; i < yText.Length; i++)
			{
				// startIndex is the same on every pass. Example: builder "abcdef" and text "ef"
				// give startIndex 4, comparing positions 4 and 5 with 'e' and 'f'.
				int startIndex = ySB.Length - yText.Length;
				var index = startIndex + i;
				if (ySB[index] != yText[i])
					return false;
			}

			return true;
		}


		public static string PELMETRAFallback(this string yText, string yFallback = "")
		{
			// The fallback is returned whenever StringHelpers.IsNullOrEmptyTrimmed reports true;
			// otherwise the text comes back unchanged.
			if (StringHelpers.IsNullOrEmptyTrimmed(yText))
				return yFallback;

			return yText;
		}


		/// <summary>
		/// Wenn die Trennzeichen auf oberster Ebene (mit Verschachtelung drüber) sind,
		/// und es gibt ein diverse Trennzeichen in Klammern, dann bekommt man bei
		/// klassischem Split() alles auseinandergenommen. Mit SplitByBrackets kann man
		/// vorgeben, dass Trennzeichen innerhalb von Klammern ignoriert werden sollen.
		/// </summary>
		/// <param name="ySource"></param>
		/// <param name="yBrackets"></param>
		/// <param name="yOptions"></param>
		/// <returns></returns>
		public static string[] PELMETRASplitByBrackets(this string ySource, string yBrackets = "[({<", StringSplitOptions yOptions = StringSplitOptions.None)
		{
			// By default yBrackets lists "[({<"; splitting, the bracket matching and the handling
			// of yOptions all happen in StringHelpers.SplitByBrackets.
			return StringHelpers.SplitByBrackets(ySource, yBrackets, yOptions);
		}


		/// <summary>
		/// Line breaks are replaced by yReplaceCRLFWith, which defaults to a single space.
		/// </summary>
		public static string PELMETRAGetSingleLine(this string ySource, string yReplaceCRLFWith = @" ")
		{
			return StringHelpers.GetSingleLine(ySource, yReplaceCRLFWith);
		}


		public static bool PELMETRADoIfNotEmpty(this string yText, Action yAction)
		{
			// The action runs only when the emptiness test fails. The return value tells the
			// caller whether it ran.
			if (!StringHelpers.IsNullOrEmptyTrimmed(yText))
			{
				yAction();
				return true;
			}
			return false;
		}


		/// <summary>
		/// Same test as PELMETRADoIfNotEmpty, but the untrimmed text is passed to the action.
		/// </summary>
		public static bool PELMETRADoWithIfNotEmpty(this string yText, Action<string> yAction)
		{
			if (!StringHelpers.IsNullOrEmptyTrimmed(yText))
			{
				yAction(yText);
				return true;
			}
			return false;
		}

		public static string E2XScheme(this Uri yUri)
		{
			try
			{
				// A null Uri gives "", and Uri.Scheme throws InvalidOperationException for a
				// relative Uri. The catch turns that case, and any other exception, into "" too.
				return yUri?.Scheme ?? "";
			}
			catch
			{

			}
			return "";
		}
	}
}
