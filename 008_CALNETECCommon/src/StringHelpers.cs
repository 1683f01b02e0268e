#region Using directives

using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
#endregion

namespace CALNETEC.Common
{
	/// <summary>
	/// Optionen für StringHelpers.SplitToLinesOfFixedLength. Mehrere Namen stehen für dieselbe Option.
	/// </summary>
	[Serializable]
	[Flags]
	public enum SplitToLinesOptions
	{
		None = 0,
		/// <summary>Leerraum am Zeilenanfang entfernen.</summary>
		TrimLeft = 1,
		TrimStart = TrimLeft,
		/// <summary>Leerraum am Zeilenende entfernen.</summary>
		TrimRight = 2,
		TrimEnd = TrimRight,
		/// <summary>Zeilen, die (nach dem Trimmen) leer sind, weglassen.</summary>
		StripEmptyLines = 4,
		RemoveEmptyLines = StripEmptyLines,
		SkipEmptyLines = StripEmptyLines,
		NoBlankLines = StripEmptyLines
	}

	/// <summary>
	/// Sammlung von Hilfsroutinen für Zeichenketten. Die Methoden sind gegen null robust: null wird wie ein
	/// Leerstring behandelt, soweit nichts anderes angegeben ist.
	/// </summary>
	public static class StringHelpers
	{
		#region Kodierungen

		/// <summary>
		/// Die Kodierung, in der die Textdateien des Systems geschrieben werden (Windows-1252, "ANSI").
		/// </summary>
		public static readonly Encoding UnserEncoding = Encoding.GetEncoding(1252);

		/// <summary>
		/// UTF-8 ohne Byte Order Mark.
		/// </summary>
		public static readonly Encoding UTF8WOBOM = new UTF8Encoding(false);

		#endregion

		#region Leer-Prüfungen

		public static bool IsNullOrEmpty(this string yText)
		{
			return string.IsNullOrEmpty(yText);
		}

		/// <summary>
		/// True für null, einen Leerstring oder eine Zeichenkette nur aus Leerraum.
		/// </summary>
		public static bool IsNullOrEmptyTrimmed(this string yText)
		{
			return yText == null || yText.Trim().Length == 0;
		}

		public static string IfNullEmpty(string yText)
		{
			return yText ?? string.Empty;
		}

		#endregion

		#region Vergleiche

		public static bool EqualsCI(string yA, string yB)
		{
			return EqualsCI(yA, yB, null);
		}

		/// <summary>
		/// Vergleich ohne Beachtung der Groß-/Kleinschreibung; null-Kultur bedeutet die aktuelle Kultur.
		/// Zwei null-Werte gelten als gleich, null und ein Text nicht.
		/// </summary>
		public static bool EqualsCI(string yA, string yB, CultureInfo yCultureInfo)
		{
			if (yA == null || yB == null)
				return yA == null && yB == null;
			return string.Compare(yA, yB, true, yCultureInfo ?? CultureInfo.CurrentCulture) == 0;
		}

		public static bool EqualsAny(string yText, params string[] yStrings)
		{
			return yStrings != null && yStrings.Any(s => string.Equals(yText, s));
		}

		public static bool EqualsAnyCI(string yText, params string[] yStrings)
		{
			return yStrings != null && yStrings.Any(s => EqualsCI(yText, s));
		}

		public static bool StartsWithCI(string yDurchsucht, string yGesucht, CultureInfo yCultureInfo)
		{
			if (yDurchsucht == null || yGesucht == null)
				return false;
			return yDurchsucht.StartsWith(yGesucht, true, yCultureInfo ?? CultureInfo.CurrentCulture);
		}

		public static bool EndsWithCI(string yDurchsucht, string yGesucht, CultureInfo yCultureInfo)
		{
			if (yDurchsucht == null || yGesucht == null)
				return false;
			return yDurchsucht.EndsWith(yGesucht, true, yCultureInfo ?? CultureInfo.CurrentCulture);
		}

		public static bool ContainsCI(string yToSearch, string ySearchText)
		{
			return IndexOf(yToSearch, ySearchText, true) >= 0;
		}

		/// <summary>
		/// True, wenn die Liste einen Eintrag enthält, der ohne Beachtung der Groß-/Kleinschreibung gleich ist.
		/// </summary>
		public static bool ContainsCI(IEnumerable<string> yListe, string ySearch)
		{
			return yListe != null && yListe.Any(s => EqualsCI(s, ySearch));
		}

		public static bool ContainsAny(string yText, params string[] yContained)
		{
			return yText != null && yContained != null && yContained.Any(c => c != null && yText.Contains(c));
		}

		public static bool ContainsAny(string yText, params char[] yContained)
		{
			return yText != null && yContained != null && yText.IndexOfAny(yContained) >= 0;
		}

		public static bool ContainsAll(string yText, params string[] yContained)
		{
			return yText != null && yContained != null && yContained.All(c => c != null && yText.Contains(c));
		}

		public static bool ContainsAll(string yText, params char[] yContained)
		{
			return yText != null && yContained != null && yContained.All(c => yText.IndexOf(c) >= 0);
		}

		/// <summary>
		/// True, wenn yGesucht (Groß-/Kleinschreibung beachtet) in der Liste steht.
		/// </summary>
		public static bool Contains(string yGesucht, IEnumerable yListe)
		{
			return IndexOf(yGesucht, yListe) >= 0;
		}

		/// <summary>
		/// True, wenn ein Element der Liste yGesucht entspricht; siehe IndexOf mit Eigenschaftsnamen.
		/// </summary>
		public static bool Contains(string yGesucht, IEnumerable yListe, bool yIgnoreCase, string yPropertyName)
		{
			return IndexOf(yGesucht, yListe, yIgnoreCase, yPropertyName) >= 0;
		}

		#endregion

		#region IndexOf, Lookup

		public static int IndexOf(string yDurchsucht, string yGesucht)
		{
			return IndexOf(yDurchsucht, yGesucht, false, null);
		}

		public static int IndexOf(string yDurchsucht, string yGesucht, bool yCaseINSensitive)
		{
			return IndexOf(yDurchsucht, yGesucht, yCaseINSensitive, null);
		}

		/// <summary>
		/// Position von yGesucht in yDurchsucht oder -1; null-Kultur bedeutet die aktuelle Kultur.
		/// </summary>
		public static int IndexOf(string yDurchsucht, string yGesucht, bool yCaseINSensitive, CultureInfo yCultureInfo)
		{
			if (yDurchsucht == null || yGesucht == null)
				return -1;
			CompareInfo ci = (yCultureInfo ?? CultureInfo.CurrentCulture).CompareInfo;
			return ci.IndexOf(yDurchsucht, yGesucht, yCaseINSensitive ? CompareOptions.IgnoreCase : CompareOptions.None);
		}

		/// <summary>
		/// Index des ersten Elements der Liste, dessen Text gleich yGesucht ist (Groß-/Kleinschreibung beachtet), oder -1.
		/// </summary>
		public static int IndexOf(string yGesucht, IEnumerable yListe)
		{
			return IndexOf(yGesucht, yListe, false, "");
		}

		/// <summary>
		/// Index des ersten Elements der Liste, dessen Eigenschaft yPropertyName (bei leerem Namen das Element selbst)
		/// als Text gleich yGesucht ist, oder -1.
		/// </summary>
		public static int IndexOf(string yGesucht, IEnumerable yListe, bool yIgnoreCase, string yPropertyName)
		{
			if (yListe == null)
				return -1;
			int index = 0;
			foreach (object item in yListe)
			{
				string text = GetItemText(item, yPropertyName);
				if (yIgnoreCase ? EqualsCI(text, yGesucht) : string.Equals(text, yGesucht))
					return index;
				index++;
			}
			return -1;
		}

		/// <summary>
		/// Das erste Element der Liste, das nach IndexOf mit Eigenschaftsnamen passt, oder null.
		/// </summary>
		public static object EnumerationLookup(string yGesucht, IEnumerable yListe, bool yIgnoreCase, string yPropertyName)
		{
			if (yListe == null)
				return null;
			foreach (object item in yListe)
			{
				string text = GetItemText(item, yPropertyName);
				if (yIgnoreCase ? EqualsCI(text, yGesucht) : string.Equals(text, yGesucht))
					return item;
			}
			return null;
		}

		private static string GetItemText(object yItem, string yPropertyName)
		{
			if (yItem == null)
				return null;
			if (string.IsNullOrEmpty(yPropertyName))
				return yItem.ToString();
			PropertyInfo pi = yItem.GetType().GetProperty(yPropertyName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
			if (pi == null)
				return null;
			object value = pi.GetValue(yItem, null);
			return value?.ToString();
		}

		public static int CharCount(string yString, char yCharToCount)
		{
			if (yString == null)
				return 0;
			int count = 0;
			foreach (char c in yString)
				if (c == yCharToCount)
					count++;
			return count;
		}

		#endregion

		#region Teilstrings

		/// <summary>
		/// Wie String.Substring, aber ohne Ausnahme: ein Offset hinter dem Ende ergibt einen Leerstring.
		/// </summary>
		public static string Substring(string ySource, int yOffset)
		{
			if (ySource == null || yOffset >= ySource.Length)
				return string.Empty;
			if (yOffset < 0)
				yOffset = 0;
			return ySource.Substring(yOffset);
		}

		/// <summary>
		/// Wie String.Substring, aber die Länge wird auf das Ende gekürzt.
		/// </summary>
		public static string Substring(string ySource, int yOffset, int yLength)
		{
			string rest = Substring(ySource, yOffset);
			if (yLength <= 0)
				return string.Empty;
			return rest.Length > yLength ? rest.Substring(0, yLength) : rest;
		}

		public static string Left(string ySource, int yMaxLength)
		{
			return Left(ySource, yMaxLength, true);
		}

		/// <summary>
		/// Die ersten yMaxLength Zeichen; bei yDoLimit false wird der Text unverändert zurückgegeben.
		/// </summary>
		public static string Left(string ySource, int yMaxLength, bool yDoLimit)
		{
			if (ySource == null)
				return string.Empty;
			if (!yDoLimit)
				return ySource;
			if (yMaxLength <= 0)
				return string.Empty;
			return ySource.Length > yMaxLength ? ySource.Substring(0, yMaxLength) : ySource;
		}

		public static string Left3Dots(string ySource, int yMaxLength)
		{
			return Left3Dots(ySource, yMaxLength, true);
		}

		/// <summary>
		/// Ist der Text länger als yMaxLength, wird er so gekürzt, dass er mit "..." genau yMaxLength Zeichen lang ist.
		/// </summary>
		public static string Left3Dots(string ySource, int yMaxLength, bool yDoLimit)
		{
			if (ySource == null)
				return string.Empty;
			if (!yDoLimit || ySource.Length <= yMaxLength)
				return ySource;
			if (yMaxLength <= 3)
				return Left("...", yMaxLength);
			return ySource.Substring(0, yMaxLength - 3) + "...";
		}

		public static string Right(string ySource, int yMaxLength)
		{
			if (ySource == null || yMaxLength <= 0)
				return string.Empty;
			return ySource.Length > yMaxLength ? ySource.Substring(ySource.Length - yMaxLength) : ySource;
		}

		/// <summary>
		/// Ist der Text länger als yMaxLength, bleiben mit vorangestelltem "..." die letzten Zeichen, insgesamt yMaxLength.
		/// </summary>
		public static string Right3Dots(string ySource, int yMaxLength)
		{
			if (ySource == null)
				return string.Empty;
			if (ySource.Length <= yMaxLength)
				return ySource;
			if (yMaxLength <= 3)
				return Left("...", yMaxLength);
			return "..." + ySource.Substring(ySource.Length - (yMaxLength - 3));
		}

		public static string LeftUntilCI(string yDurchsucht, string yGesucht)
		{
			return LeftUntil(yDurchsucht, yGesucht, -1, true, null);
		}

		public static string LeftUntil(string yDurchsucht, string yGesucht)
		{
			return LeftUntil(yDurchsucht, yGesucht, -1, false, null);
		}

		public static string LeftUntil(string yDurchsucht, string yGesucht, bool yCaseINSensitive)
		{
			return LeftUntil(yDurchsucht, yGesucht, -1, yCaseINSensitive, null);
		}

		public static string LeftUntil(string yDurchsucht, string yGesucht, int yMaxLength, bool yCaseINSensitive)
		{
			return LeftUntil(yDurchsucht, yGesucht, yMaxLength, yCaseINSensitive, null);
		}

		/// <summary>
		/// Der Text vor dem ersten Vorkommen von yGesucht; kommt es nicht vor, der ganze Text. Ein yMaxLength
		/// größer 0 begrenzt das Ergebnis zusätzlich auf so viele Zeichen.
		/// </summary>
		public static string LeftUntil(string yDurchsucht, string yGesucht, int yMaxLength, bool yCaseINSensitive, CultureInfo yCultureInfo)
		{
			if (yDurchsucht == null)
				return string.Empty;
			int pos = IndexOf(yDurchsucht, yGesucht, yCaseINSensitive, yCultureInfo);
			string result = pos >= 0 ? yDurchsucht.Substring(0, pos) : yDurchsucht;
			return yMaxLength > 0 ? Left(result, yMaxLength) : result;
		}

		public static string RightFromCI(this string yDurchsucht, string yGesucht)
		{
			return RightFrom(yDurchsucht, yGesucht, -1, true, null);
		}

		public static string RightFrom(this string yDurchsucht, string yGesucht)
		{
			return RightFrom(yDurchsucht, yGesucht, -1, false, null);
		}

		public static string RightFrom(string yDurchsucht, string yGesucht, bool yCaseINSensitive)
		{
			return RightFrom(yDurchsucht, yGesucht, -1, yCaseINSensitive, null);
		}

		public static string RightFrom(string yDurchsucht, string yGesucht, int yMaxLength, bool yCaseINSensitive)
		{
			return RightFrom(yDurchsucht, yGesucht, yMaxLength, yCaseINSensitive, null);
		}

		/// <summary>
		/// Der Text nach dem ersten Vorkommen von yGesucht; kommt es nicht vor, ein Leerstring. Ein yMaxLength
		/// größer 0 begrenzt das Ergebnis zusätzlich auf so viele Zeichen.
		/// </summary>
		public static string RightFrom(string yDurchsucht, string yGesucht, int yMaxLength, bool yCaseINSensitive, CultureInfo yCultureInfo)
		{
			if (yDurchsucht == null || yGesucht == null)
				return string.Empty;
			int pos = IndexOf(yDurchsucht, yGesucht, yCaseINSensitive, yCultureInfo);
			string result = pos >= 0 ? yDurchsucht.Substring(pos + yGesucht.Length) : string.Empty;
			return yMaxLength > 0 ? Left(result, yMaxLength) : result;
		}

		#endregion

		#region Anhängen, Verketten

		/// <summary>
		/// Hängt yAppend mit ySeparator an; ist eine der beiden Seiten leer, entfällt der Trenner.
		/// </summary>
		public static string Append(string ySource, string yAppend, string ySeparator)
		{
			if (string.IsNullOrEmpty(ySource))
				return yAppend ?? string.Empty;
			if (string.IsNullOrEmpty(yAppend))
				return ySource;
			return ySource + ySeparator + yAppend;
		}

		public static void Append(StringBuilder ySource, string yAppend, string ySeparator)
		{
			if (string.IsNullOrEmpty(yAppend))
				return;
			if (ySource.Length > 0)
				ySource.Append(ySeparator);
			ySource.Append(yAppend);
		}

		public static string AppendFormat(string ySource, string yFormat, params object[] yParameters)
		{
			return AppendFormat(ySource, ",", yFormat, yParameters);
		}

		public static string AppendFormat(string ySource, string ySeparator, string yFormat, params object[] yParameters)
		{
			return Append(ySource, Format(yFormat, yParameters), ySeparator);
		}

		/// <summary>
		/// String.Format, das bei fehlenden Parametern oder einem fehlerhaften Format den Text unverändert lässt.
		/// </summary>
		public static string Format(string yFormat, params object[] yParameters)
		{
			if (yFormat == null)
				return string.Empty;
			if (yParameters == null || yParameters.Length == 0)
				return yFormat;
			try
			{
				return string.Format(yFormat, yParameters);
			}
			catch (FormatException)
			{
				return yFormat;
			}
		}

		/// <summary>
		/// yA und yB mit ySeparator dazwischen; ist eine Seite leer, entfällt der Trenner.
		/// </summary>
		public static string Concat(string yA, string yB, string ySeparator)
		{
			return Append(yA, yB, ySeparator);
		}

		/// <summary>
		/// Verbindet die Einträge mit yDelimiter; yLastDelimiter steht vor dem letzten Eintrag.
		/// </summary>
		public static string ConcatWithDelimiter(string yDelimiter, string yLastDelimiter, IEnumerable yTexte)
		{
			List<string> list = new List<string>();
			if (yTexte != null)
				foreach (object o in yTexte)
					list.Add(o?.ToString() ?? string.Empty);
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < list.Count; i++)
			{
				if (i > 0)
					sb.Append(i == list.Count - 1 ? yLastDelimiter : yDelimiter);
				sb.Append(list[i]);
			}
			return sb.ToString();
		}

		public static string ConcatWithBlank(string[] yTexte)
		{
			return ConcatWithDelimiter(" ", " ", yTexte);
		}

		/// <summary>
		/// Verbindet die Zeilen mit CRLF.
		/// </summary>
		public static string ConcatZeilen(string[] yZeilen)
		{
			return ConcatZeilen(yZeilen, false);
		}

		/// <summary>
		/// Verbindet die Zeilen mit CRLF; bei ySkipEmpty entfallen leere Zeilen.
		/// </summary>
		public static string ConcatZeilen(string[] yZeilen, bool ySkipEmpty)
		{
			if (yZeilen == null)
				return string.Empty;
			IEnumerable<string> zeilen = yZeilen.Select(z => z ?? string.Empty);
			if (ySkipEmpty)
				zeilen = zeilen.Where(z => z.Length > 0);
			return string.Join("\r\n", zeilen);
		}

		/// <summary>
		/// Trimmt jede Zeile und verbindet sie mit CRLF; bei ySkipEmpty entfallen leere Zeilen.
		/// </summary>
		public static string ConcatTrimmedZeilen(string[] yZeilen, bool ySkipEmpty)
		{
			if (yZeilen == null)
				return string.Empty;
			return ConcatZeilen(yZeilen.Select(z => (z ?? string.Empty).Trim()).ToArray(), ySkipEmpty);
		}

		public static string CombineLines(string[] yZeilen)
		{
			return ConcatZeilen(yZeilen, false);
		}

		/// <summary>
		/// Verbindet die Zeilen mit CRLF und rückt jede ab der yStartIndex-ten um yIndent ein; yPrefix ist z. B. ein Tabulator.
		/// Die ersten yStartIndex Zeilen werden mit den Einträgen von yFirstPrefixes eingeleitet.
		/// </summary>
		public static string ConcatStringArrays(string[] yFirstPrefixes, int yStartIndex, string yPrefix, string[] yZeilen)
		{
			if (yZeilen == null)
				return string.Empty;
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < yZeilen.Length; i++)
			{
				if (i > 0)
					sb.Append("\r\n");
				if (i < yStartIndex && yFirstPrefixes != null && i < yFirstPrefixes.Length)
					sb.Append(yFirstPrefixes[i]);
				else
					sb.Append(yPrefix);
				sb.Append(yZeilen[i]);
			}
			return sb.ToString();
		}

		public static string Replicate(char yChar, int yCount)
		{
			return yCount > 0 ? new string(yChar, yCount) : string.Empty;
		}

		#endregion

		#region Zeilen

		/// <summary>
		/// Teilt den Text an CRLF, CR oder LF in Zeilen.
		/// </summary>
		public static string[] SplitToLines(string yText)
		{
			if (yText == null)
				return new string[0];
			return yText.Replace("\r\n", "\n").Replace('\r', '\n').Split('\n');
		}

		/// <summary>
		/// Ersetzt die Zeilenumbrüche durch yReplaceCRLFWith, so dass eine einzige Zeile entsteht.
		/// </summary>
		public static string GetSingleLine(string ySource, string yReplaceCRLFWith)
		{
			if (ySource == null)
				return string.Empty;
			return string.Join(yReplaceCRLFWith, SplitToLines(ySource));
		}

		/// <summary>
		/// Teilt den Text in Zeilen von höchstens yLength Zeichen; vorhandene Zeilenumbrüche bleiben, lange Zeilen
		/// werden möglichst an einem Leerzeichen umgebrochen.
		/// </summary>
		public static string[] FormatInMehrereZeilen(string yText, int yLength)
		{
			return SplitToLinesOfFixedLength(yText, yLength, SplitToLinesOptions.None);
		}

		/// <summary>
		/// Teilt den Text in Zeilen von höchstens yMaxColumns Zeichen; vorhandene Zeilenumbrüche bleiben, lange Zeilen
		/// werden möglichst an einem Leerzeichen umgebrochen. yOptions bestimmt Trimmen und Weglassen leerer Zeilen.
		/// </summary>
		public static string[] SplitToLinesOfFixedLength(string yText, int yMaxColumns, SplitToLinesOptions yOptions)
		{
			List<string> result = new List<string>();
			foreach (string line in SplitToLines(yText))
			{
				string rest = line;
				do
				{
					string part;
					if (yMaxColumns > 0 && rest.Length > yMaxColumns)
					{
						int cut = rest.LastIndexOf(' ', yMaxColumns);
						if (cut <= 0)
							cut = yMaxColumns;
						part = rest.Substring(0, cut);
						rest = rest.Substring(cut);
						if (rest.StartsWith(" "))
							rest = rest.Substring(1);
					}
					else
					{
						part = rest;
						rest = string.Empty;
					}
					if ((yOptions & SplitToLinesOptions.TrimLeft) != 0)
						part = part.TrimStart();
					if ((yOptions & SplitToLinesOptions.TrimRight) != 0)
						part = part.TrimEnd();
					if ((yOptions & SplitToLinesOptions.StripEmptyLines) == 0 || part.Trim().Length > 0)
						result.Add(part);
				}
				while (rest.Length > 0);
			}
			return result.ToArray();
		}

		#endregion

		#region Auffüllen

		public static string PadRight(string yText, int yWidth)
		{
			return PadRight(yText, yWidth, ' ');
		}

		/// <summary>
		/// Füllt rechts auf yWidth Zeichen auf; ein längerer Text wird auf yWidth gekürzt.
		/// </summary>
		public static string PadRight(string yText, int yWidth, char yPaddingChar)
		{
			return Left(IfNullEmpty(yText).PadRight(yWidth, yPaddingChar), yWidth);
		}

		public static string PadLeft(string yText, int yWidth)
		{
			return PadLeft(yText, yWidth, ' ');
		}

		/// <summary>
		/// Füllt links auf yWidth Zeichen auf; von einem längeren Text bleiben die letzten yWidth Zeichen.
		/// </summary>
		public static string PadLeft(string yText, int yWidth, char yPaddingChar)
		{
			return Right(IfNullEmpty(yText).PadLeft(yWidth, yPaddingChar), yWidth);
		}

		/// <summary>
		/// Für mehrzeiligen Text: hängt an jede Zeile yCount Füllzeichen an.
		/// </summary>
		public static string PadRightML(string yText, int yCount, char yPaddingChar)
		{
			return ConcatZeilen(SplitToLines(yText).Select(z => z + new string(yPaddingChar, yCount)).ToArray());
		}

		/// <summary>
		/// Für mehrzeiligen Text: stellt jeder Zeile yCount Füllzeichen voran.
		/// </summary>
		public static string PadLeftML(string yText, int yCount, char yPaddingChar)
		{
			return ConcatZeilen(SplitToLines(yText).Select(z => new string(yPaddingChar, yCount) + z).ToArray());
		}

		#endregion

		#region Entfernen, Ersetzen

		public static string RemoveLeadingChar(string yText, char yChar)
		{
			return IfNullEmpty(yText).TrimStart(yChar);
		}

		/// <summary>
		/// Entfernt die Zeichen am Anfang; bei yAll alle aufeinander folgenden, sonst nur eines.
		/// </summary>
		public static string RemoveLeadingChars(string yText, bool yAll, char[] yChars)
		{
			string text = IfNullEmpty(yText);
			if (yAll)
				return text.TrimStart(yChars);
			return text.Length > 0 && yChars.Contains(text[0]) ? text.Substring(1) : text;
		}

		/// <summary>
		/// Entfernt die Zeichen am Ende; bei yAll alle aufeinander folgenden, sonst nur eines.
		/// </summary>
		public static string RemoveTrailingChars(string yText, bool yAll, char[] yChars)
		{
			string text = IfNullEmpty(yText);
			if (yAll)
				return text.TrimEnd(yChars);
			return text.Length > 0 && yChars.Contains(text[text.Length - 1]) ? text.Substring(0, text.Length - 1) : text;
		}

		/// <summary>
		/// Entfernt den ersten der Präfixe, mit dem der Text beginnt.
		/// </summary>
		public static string RemoveLeadingString(string yText, string[] yPrefixes)
		{
			string text = IfNullEmpty(yText);
			foreach (string prefix in yPrefixes)
				if (!string.IsNullOrEmpty(prefix) && text.StartsWith(prefix, StringComparison.Ordinal))
					return text.Substring(prefix.Length);
			return text;
		}

		/// <summary>
		/// Entfernt ySuffix am Ende, so oft es dort steht.
		/// </summary>
		public static string RemoveTrailingString(string yText, string ySuffix)
		{
			string text = IfNullEmpty(yText);
			if (string.IsNullOrEmpty(ySuffix))
				return text;
			while (text.EndsWith(ySuffix, StringComparison.Ordinal))
				text = text.Substring(0, text.Length - ySuffix.Length);
			return text;
		}

		public static string RemoveTrailingWhiteSpace(string yText)
		{
			return IfNullEmpty(yText).TrimEnd();
		}

		public static string RemoveQuotation(string yText)
		{
			return RemoveQuotation(yText, "\"", "'");
		}

		/// <summary>
		/// Steht der Text (getrimmt) zwischen zwei gleichen Anführungszeichen aus yPossibleQuotationMarks, werden diese entfernt.
		/// </summary>
		public static string RemoveQuotation(string yText, params string[] yPossibleQuotationMarks)
		{
			string text = IfNullEmpty(yText).Trim();
			foreach (string q in yPossibleQuotationMarks)
			{
				if (!string.IsNullOrEmpty(q) && text.Length >= 2 * q.Length && text.StartsWith(q, StringComparison.Ordinal) && text.EndsWith(q, StringComparison.Ordinal))
					return text.Substring(q.Length, text.Length - 2 * q.Length);
			}
			return text;
		}

		/// <summary>
		/// Setzt den Text in Anführungszeichen, wenn er nicht schon darin steht.
		/// </summary>
		public static string EnsureQuoted(string yText)
		{
			string text = IfNullEmpty(yText).Trim();
			if (text.Length >= 2 && text.StartsWith("\"") && text.EndsWith("\""))
				return text;
			return "\"" + text + "\"";
		}

		/// <summary>
		/// Ersetzt alle Vorkommen von ySearch durch yReplace; bei yCaseSensitive false ohne Beachtung der Groß-/Kleinschreibung.
		/// </summary>
		public static string ReplaceText(string yText, string ySearch, string yReplace, bool yCaseSensitive)
		{
			if (string.IsNullOrEmpty(yText) || string.IsNullOrEmpty(ySearch))
				return IfNullEmpty(yText);
			StringComparison comparison = yCaseSensitive ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase;
			StringBuilder sb = new StringBuilder();
			int pos = 0;
			int found;
			while ((found = yText.IndexOf(ySearch, pos, comparison)) >= 0)
			{
				sb.Append(yText, pos, found - pos);
				sb.Append(yReplace);
				pos = found + ySearch.Length;
			}
			sb.Append(yText, pos, yText.Length - pos);
			return sb.ToString();
		}

		/// <summary>
		/// Setzt den Text für ein C#-Zeichenkettenliteral um: Backslash, Anführungszeichen und Steuerzeichen werden maskiert.
		/// </summary>
		public static string ConvertForQuotedUseInCSharp(string yText)
		{
			StringBuilder sb = new StringBuilder();
			foreach (char c in IfNullEmpty(yText))
			{
				switch (c)
				{
					case '\\': sb.Append("\\\\"); break;
					case '"': sb.Append("\\\""); break;
					case '\r': sb.Append("\\r"); break;
					case '\n': sb.Append("\\n"); break;
					case '\t': sb.Append("\\t"); break;
					case '\0': sb.Append("\\0"); break;
					default: sb.Append(c); break;
				}
			}
			return sb.ToString();
		}

		/// <summary>
		/// Lässt nur Buchstaben und Ziffern stehen.
		/// </summary>
		public static string StripToLettersOrDigit(string yText)
		{
			return new string(IfNullEmpty(yText).Where(char.IsLetterOrDigit).ToArray());
		}

		/// <summary>
		/// Entfernt die in Dateinamen ungültigen Zeichen.
		/// </summary>
		public static string StripToValidFileName(string yText)
		{
			char[] invalid = Path.GetInvalidFileNameChars();
			return new string(IfNullEmpty(yText).Where(c => !invalid.Contains(c)).ToArray());
		}

		/// <summary>
		/// Ersetzt Zeichen, die es in Windows-1252 nicht gibt, durch deren Ersatz ("?").
		/// </summary>
		public static string GetANSIText(string yInput)
		{
			if (yInput == null)
				return null;
			return UnserEncoding.GetString(UnserEncoding.GetBytes(yInput));
		}

		/// <summary>
		/// Setzt Umgebungsvariablen ein, bis keine mehr aufgelöst werden.
		/// </summary>
		public static string ExpandEnvironmentVariablesRecursive(string yText)
		{
			string current = IfNullEmpty(yText);
			for (int i = 0; i < 32; i++)
			{
				string expanded = Environment.ExpandEnvironmentVariables(current);
				if (expanded == current)
					break;
				current = expanded;
			}
			return current;
		}

		#endregion

		#region Groß-/Kleinschreibung, Zeichenklassen

		/// <summary>
		/// Jedes Wort beginnt groß, der Rest klein (aktuelle Kultur).
		/// </summary>
		public static string Proper(string yText)
		{
			return ProperEx(yText, CultureInfo.CurrentCulture);
		}

		public static string ProperEx(string yText, CultureInfo yCultureInfo)
		{
			CultureInfo ci = yCultureInfo ?? CultureInfo.CurrentCulture;
			return ci.TextInfo.ToTitleCase(IfNullEmpty(yText).ToLower(ci));
		}

		private static bool IsAll(string yText, bool yIgnoreWhiteSpace, Func<char, bool> yTest)
		{
			if (string.IsNullOrEmpty(yText))
				return false;
			return yText.All(c => (yIgnoreWhiteSpace && char.IsWhiteSpace(c)) || yTest(c));
		}

		public static bool IsAllDigits(string yText, bool yIgnoreWhiteSpace)
		{
			return IsAll(yText, yIgnoreWhiteSpace, char.IsDigit);
		}

		public static bool IsAllLower(string yText, bool yIgnoreWhiteSpace)
		{
			return IsAll(yText, yIgnoreWhiteSpace, char.IsLower);
		}

		public static bool IsAllUpper(string yText, bool yIgnoreWhiteSpace)
		{
			return IsAll(yText, yIgnoreWhiteSpace, char.IsUpper);
		}

		public static bool IsAllLetter(string yText, bool yIgnoreWhiteSpace)
		{
			return IsAll(yText, yIgnoreWhiteSpace, char.IsLetter);
		}

		public static bool IsAllLetterOrDigit(string yText, bool yIgnoreWhiteSpace)
		{
			return IsAll(yText, yIgnoreWhiteSpace, char.IsLetterOrDigit);
		}

		#endregion

		#region Listen

		/// <summary>
		/// Entfernt doppelte Einträge (Groß-/Kleinschreibung beachtet); die Reihenfolge des ersten Auftretens bleibt.
		/// </summary>
		public static string[] DecollateList(IEnumerable<string> yListe)
		{
			return GetDistinctStrings(yListe, true);
		}

		/// <summary>
		/// Entfernt doppelte Einträge ohne Beachtung der Groß-/Kleinschreibung.
		/// </summary>
		public static string[] DecollateListCI(IEnumerable<string> yListe)
		{
			return GetDistinctStrings(yListe, false);
		}

		/// <summary>
		/// Entfernt doppelte Einträge; yCaseSensitive false vergleicht ohne Beachtung der Groß-/Kleinschreibung.
		/// </summary>
		public static string[] GetDistinctStrings(IEnumerable<string> yListe, bool yCaseSensitive)
		{
			if (yListe == null)
				return new string[0];
			return yListe.Distinct(yCaseSensitive ? StringComparer.CurrentCulture : StringComparer.CurrentCultureIgnoreCase).ToArray();
		}

		/// <summary>
		/// Teilt an den Trennzeichen yOptions-gemäß wie String.Split, aber Kommas innerhalb von Klammern
		/// (öffnende Zeichen in yBrackets, passende schließende dazu) trennen nicht.
		/// </summary>
		public static string[] SplitByBrackets(string ySource, string yBrackets, StringSplitOptions yOptions)
		{
			const string opening = "[({<";
			const string closing = "])}>";
			List<string> result = new List<string>();
			Stack<char> open = new Stack<char>();
			StringBuilder current = new StringBuilder();
			foreach (char c in IfNullEmpty(ySource))
			{
				int o = opening.IndexOf(c);
				int cl = closing.IndexOf(c);
				if (o >= 0 && yBrackets.IndexOf(c) >= 0)
					open.Push(closing[o]);
				else if (cl >= 0 && open.Count > 0 && open.Peek() == c)
					open.Pop();
				if (c == ',' && open.Count == 0)
				{
					result.Add(current.ToString());
					current.Clear();
				}
				else
					current.Append(c);
			}
			result.Add(current.ToString());
			if (yOptions == StringSplitOptions.RemoveEmptyEntries)
				result.RemoveAll(s => s.Length == 0);
			return result.ToArray();
		}

		#endregion

		#region Ein-/Mehrzahl, Nummerierung

		/// <summary>
		/// Formatiert yCount mit dem Format für die Einzahl (genau 1) oder für die Mehrzahl (sonst).
		/// </summary>
		public static string FormatEinMehrzahl(int yCount, string yFormatStringEinzahl, string yFormatStringMehrzahl)
		{
			return Format(Math.Abs(yCount) == 1 ? yFormatStringEinzahl : yFormatStringMehrzahl, yCount);
		}

		/// <summary>
		/// Wie oben, für 0 aber mit yFormatStringNull.
		/// </summary>
		public static string FormatEinMehrzahl(int yCount, string yFormatStringEinzahl, string yFormatStringMehrzahl, string yFormatStringNull)
		{
			if (yCount == 0)
				return Format(yFormatStringNull, yCount);
			return FormatEinMehrzahl(yCount, yFormatStringEinzahl, yFormatStringMehrzahl);
		}

		/// <summary>
		/// Höchste Positionsnummer, die NummerierePosNummer liefert (drei Buchstaben: "ZZZ").
		/// </summary>
		private const int MaxPosNummer = 26 + 26 * 26 + 26 * 26 * 26;

		/// <summary>
		/// Buchstaben-Nummerierung wie bei Tabellenspalten: 0 = "A", 25 = "Z", 26 = "AA" ... bis "ZZZ";
		/// größere Werte und negative ergeben einen Leerstring.
		/// </summary>
		public static string NummerierePosNummer(int yNummer)
		{
			if (yNummer < 0 || yNummer >= MaxPosNummer)
				return string.Empty;
			return NummerierePosNummerNoLimit(yNummer);
		}

		/// <summary>
		/// Buchstaben-Nummerierung wie bei Tabellenspalten (0 = "A", 26 = "AA") ohne Obergrenze.
		/// </summary>
		public static string NummerierePosNummerNoLimit(long yNummer)
		{
			if (yNummer < 0)
				return string.Empty;
			StringBuilder sb = new StringBuilder();
			long n = yNummer + 1;
			while (n > 0)
			{
				n--;
				sb.Insert(0, (char)('A' + (int)(n % 26)));
				n /= 26;
			}
			return sb.ToString();
		}

		#endregion

		#region Zahlen

		public static bool IsNumber(string yText)
		{
			decimal dummy;
			return decimal.TryParse(IfNullEmpty(yText).Trim(), NumberStyles.Number, CultureInfo.CurrentCulture, out dummy);
		}

		/// <summary>
		/// Wandelt in decimal (aktuelle Kultur); ein nicht lesbarer Text ergibt 0.
		/// </summary>
		public static decimal ConvertToDecimal(string yText)
		{
			return ConvertToDecimal(yText, 0m);
		}

		public static decimal ConvertToDecimal(string yText, decimal yDefault)
		{
			decimal result;
			if (decimal.TryParse(IfNullEmpty(yText).Trim(), NumberStyles.Number, CultureInfo.CurrentCulture, out result))
				return result;
			return yDefault;
		}

		/// <summary>
		/// Formatiert den Wert mit so vielen Nachkommastellen wie nötig (ohne nachgestellte Nullen, ohne Tausendertrenner).
		/// </summary>
		public static string FormatValueToNeededFractionDigits(CultureInfo yCultureInfo, double yValue)
		{
			return yValue.ToString("0.###############", yCultureInfo ?? CultureInfo.CurrentCulture);
		}

		public static string FormatValueToNeededFractionDigits(CultureInfo yCultureInfo, decimal yValue)
		{
			return yValue.ToString("0.############################", yCultureInfo ?? CultureInfo.CurrentCulture);
		}

		#endregion

		#region Hex

		/// <summary>
		/// Hexadezimaltext (zwei Zeichen je Byte, Großbuchstaben) für yCount Bytes ab yOffset.
		/// </summary>
		public static string GetHexString(byte[] yBytes, int yOffset, int yCount)
		{
			StringBuilder sb = new StringBuilder(yCount * 2);
			for (int i = yOffset; i < yOffset + yCount; i++)
				sb.Append(yBytes[i].ToString("X2"));
			return sb.ToString();
		}

		/// <summary>
		/// Die Bytes eines Hexadezimaltexts (zwei Zeichen je Byte).
		/// </summary>
		public static byte[] GetHexBytes(string yHex)
		{
			string hex = IfNullEmpty(yHex);
			byte[] result = new byte[hex.Length / 2];
			for (int i = 0; i < result.Length; i++)
				result[i] = Convert.ToByte(hex.Substring(2 * i, 2), 16);
			return result;
		}

		#endregion

		#region Wert-Entsprechungen

		/// <summary>
		/// Kulturunabhängige Textform eines Werts, die GetObjectEntsprechung wieder einliest.
		/// </summary>
		public static string GetStringEntsprechung(object yValue)
		{
			if (yValue == null || yValue is DBNull)
				return string.Empty;
			if (yValue is byte[] bytes)
				return Convert.ToBase64String(bytes);
			if (yValue is DateTime dt)
				return dt.ToString("o", CultureInfo.InvariantCulture);
			if (yValue is TimeSpan ts)
				return ts.ToString("c", CultureInfo.InvariantCulture);
			if (yValue is IFormattable f)
				return f.ToString(null, CultureInfo.InvariantCulture);
			return yValue.ToString();
		}

		/// <summary>
		/// Liest den Text von GetStringEntsprechung in den Typ mit dem Namen yTypeName (Type.Name, FullName oder "byte[]").
		/// Ein unbekannter Typ ergibt null.
		/// </summary>
		public static object GetObjectEntsprechung(string yValue, string yTypeName)
		{
			if (yTypeName == "byte[]")
				return GetObjectEntsprechung(yValue, typeof(byte[]));
			Type type = Type.GetType(yTypeName, false, true) ?? Type.GetType("System." + yTypeName, false, true);
			if (type == null)
				return null;
			return GetObjectEntsprechung(yValue, type);
		}

		/// <summary>
		/// Liest den Text von GetStringEntsprechung in den Typ yType.
		/// </summary>
		public static object GetObjectEntsprechung(string yValue, Type yType)
		{
			string value = IfNullEmpty(yValue);
			if (yType == typeof(string))
				return value;
			if (yType == typeof(byte[]))
				return Convert.FromBase64String(value);
			if (yType == typeof(Guid))
				return new Guid(value);
			if (yType == typeof(DateTime))
				return DateTime.Parse(value, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
			if (yType == typeof(TimeSpan))
				return TimeSpan.Parse(value, CultureInfo.InvariantCulture);
			if (yType.IsEnum)
				return Enum.Parse(yType, value, true);
			return Convert.ChangeType(value, yType, CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Serialisiert das Objekt binär und gibt es als Base64-Text zurück.
		/// </summary>
		public static string SerializeToString(object yObject)
		{
			using (MemoryStream ms = new MemoryStream())
			{
				new BinaryFormatter().Serialize(ms, yObject);
				return Convert.ToBase64String(ms.ToArray());
			}
		}

		/// <summary>
		/// Gegenstück zu SerializeToString.
		/// </summary>
		public static object DeserializeFromString(string yText)
		{
			using (MemoryStream ms = new MemoryStream(Convert.FromBase64String(IfNullEmpty(yText).Trim())))
			{
				return new BinaryFormatter().Deserialize(ms);
			}
		}

		#endregion

		#region Sonstiges

		/// <summary>
		/// Name und Version jeder in die aktuelle AppDomain geladenen Assembly, z. B. "CALNETEC.Common 2.481.9202.22452".
		/// </summary>
		public static string[] GetLoadedVersionsOfAppDomain()
		{
			return AppDomain.CurrentDomain.GetAssemblies()
				.Select(a => a.GetName())
				.Select(n => string.Format("{0} {1}", n.Name, n.Version))
				.OrderBy(s => s, StringComparer.OrdinalIgnoreCase)
				.ToArray();
		}

		/// <summary>
		/// Art eines Textknotens von SplitToBaseTextNodes.
		/// </summary>
		public enum TextNodeTyp
		{
			Wort,
			Zahl,
			Leerraum,
			Zeilenumbruch,
			Satzzeichen
		}

		/// <summary>
		/// Ein Stück Text gleicher Art.
		/// </summary>
		public class TextNode
		{
			public TextNode(TextNodeTyp yNodeTyp, string yText)
			{
				NodeTyp = yNodeTyp;
				Text = yText;
			}

			public TextNodeTyp NodeTyp { get; private set; }
			public string Text { get; private set; }
		}

		/// <summary>
		/// Zerlegt den Text in Wörter, Zahlen, Leerraum, Zeilenumbrüche und Satzzeichen.
		/// </summary>
		public static TextNode[] SplitToBaseTextNodes(string yText)
		{
			List<TextNode> result = new List<TextNode>();
			string text = IfNullEmpty(yText);
			int i = 0;
			while (i < text.Length)
			{
				char c = text[i];
				TextNodeTyp typ;
				int start = i;
				if (c == '\r' || c == '\n')
				{
					typ = TextNodeTyp.Zeilenumbruch;
					i += (c == '\r' && i + 1 < text.Length && text[i + 1] == '\n') ? 2 : 1;
				}
				else
				{
					Func<char, bool> same;
					if (char.IsLetter(c)) { typ = TextNodeTyp.Wort; same = char.IsLetter; }
					else if (char.IsDigit(c)) { typ = TextNodeTyp.Zahl; same = char.IsDigit; }
					else if (char.IsWhiteSpace(c)) { typ = TextNodeTyp.Leerraum; same = ch => char.IsWhiteSpace(ch) && ch != '\r' && ch != '\n'; }
					else { typ = TextNodeTyp.Satzzeichen; same = ch => false; }
					i++;
					while (i < text.Length && same(text[i]))
						i++;
				}
				result.Add(new TextNode(typ, text.Substring(start, i - start)));
			}
			return result.ToArray();
		}

		#endregion
	}
}
