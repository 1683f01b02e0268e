using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

namespace CALNETEC.Common.PDF
{
	/// <summary>
	/// Umrechnungen, Textmessung und Formatierung für die PDF-Ausgabe sowie Prüfungen an
	/// vorhandenen PDF-Dateien. Längen mit "72" im Namen sind in 72tel Zoll (PDF-Punkte).
	/// </summary>
	public static class PDFHelpers
	{
		#region Einheiten

		public static float ConvertToMM(float yValue72)
		{
			return yValue72 / 72f * 25.4f;
		}

		public static float ConvertTo72Zoll(float yValueMM)
		{
			return yValueMM / 25.4f * 72f;
		}

		#endregion

		#region Formatierung

		/// <summary>
		/// Die aktuelle Ortszeit im PDF-Datumsformat, z.B. "D:20240131154500+01'00'".
		/// </summary>
		public static string FormatDateTime()
		{
			DateTime now = DateTime.Now;
			TimeSpan offset = TimeZoneInfo.Local.GetUtcOffset(now);
			string sign = (offset < TimeSpan.Zero) ? "-" : "+";
			offset = offset.Duration();
			return string.Format(CultureInfo.InvariantCulture, "D:{0:yyyyMMddHHmmss}{1}{2:00}'{3:00}'", now, sign, offset.Hours, offset.Minutes);
		}

		/// <summary>
		/// Maskiert Text für einen PDF-String in runden Klammern: \, ( und ) bekommen einen
		/// Backslash, Zeilenumbrüche werden zu \r und \n.
		/// </summary>
		public static string FormatTextForPDF(string yText)
		{
			if(yText == null) return "";
			StringBuilder sb = new StringBuilder(yText.Length);
			foreach(char c in yText)
			{
				switch(c)
				{
					case '\\': sb.Append(@"\\"); break;
					case '(': sb.Append(@"\("); break;
					case ')': sb.Append(@"\)"); break;
					case '\r': sb.Append(@"\r"); break;
					case '\n': sb.Append(@"\n"); break;
					default: sb.Append(c); break;
				}
			}
			return sb.ToString();
		}

		#endregion

		#region Textmessung

		/// <summary>
		/// Breite und Zeilenhöhe einer Zeile.
		/// </summary>
		public static SizeF MeasureString72(string yLine, PDFFont yFont, float ySize72)
		{
			return new SizeF(yFont.GetTextWidth72(yLine, ySize72), yFont.GetLineHeight72(ySize72));
		}

		/// <summary>
		/// Das Rechteck, das die Zeichen der Zeile einnehmen, von der Oberlänge bis zur Unterlänge,
		/// relativ zum Anfang der Zeile.
		/// </summary>
		public static RectangleF MeasureCharRange72(string yLine, PDFFont yFont, float ySize72, SizeF yMeasuredSize72)
		{
			return new RectangleF(0f, 0f, yMeasuredSize72.Width, yFont.GetAscent72(ySize72) - yFont.GetDescent72(ySize72));
		}

		/// <summary>
		/// Abstand von der Oberkante der Zeile bis zur Grundlinie.
		/// </summary>
		public static float GetCoreHeight(PDFFont yFont, float ySize72)
		{
			return yFont.GetAscent72(ySize72);
		}

		/// <summary>
		/// Eine umbrochene Zeile und wo sie im Ausgangstext beginnt.
		/// </summary>
		internal class PDFTextLine
		{
			public int Start;
			public string Text;
			/// <summary>
			/// Zeichen bis zum Anfang der nächsten Zeile, einschließlich Leerzeichen und
			/// Zeilenumbruch, an denen umbrochen wurde.
			/// </summary>
			public int ConsumedLength;
		}

		/// <summary>
		/// Bricht an Zeilenumbrüchen und, bei yMaxWidth72 &gt; 0, an Leerzeichen so um, dass jede
		/// Zeile in die Breite passt; ein Wort, das allein nicht passt, wird zwischen Zeichen
		/// getrennt.
		/// </summary>
		internal static PDFTextLine[] WrapLines(string yText, PDFFont yFont, float ySize72, float yMaxWidth72)
		{
			List<PDFTextLine> lines = new List<PDFTextLine>();
			string text = yText ?? "";
			int pos = 0;
			do
			{
				int lineEnd = text.IndexOfAny(new char[] { '\r', '\n' }, pos);
				int breakLength = 0;
				if(lineEnd < 0)
				{
					lineEnd = text.Length;
				}
				else
				{
					breakLength = (text[lineEnd] == '\r' && lineEnd + 1 < text.Length && text[lineEnd + 1] == '\n') ? 2 : 1;
				}

				int start = pos;
				while(true)
				{
					int end = lineEnd;
					if(yMaxWidth72 > 0 && yFont.GetTextWidth72(text.Substring(start, end - start).TrimEnd(' '), ySize72) > yMaxWidth72)
					{
						end = FindWrapPosition(text, start, lineEnd, yFont, ySize72, yMaxWidth72);
					}
					if(end >= lineEnd)
					{
						lines.Add(new PDFTextLine() { Start = start, Text = text.Substring(start, lineEnd - start), ConsumedLength = lineEnd - start + breakLength });
						break;
					}
					// Blanks at the wrap belong to the line that ends there.
					int next = end;
					while(next < lineEnd && text[next] == ' ') next++;
					lines.Add(new PDFTextLine() { Start = start, Text = text.Substring(start, end - start), ConsumedLength = next - start });
					start = next;
				}
				pos = lineEnd + breakLength;
			}
			while(pos < text.Length);
			return lines.ToArray();
		}

		/// <summary>
		/// The end of the longest part from yStart that fits: behind the last word that fits, or
		/// else behind the last character that fits, but always at least one character.
		/// </summary>
		private static int FindWrapPosition(string yText, int yStart, int yLineEnd, PDFFont yFont, float ySize72, float yMaxWidth72)
		{
			int lastFittingChar = yStart + 1;
			int lastFittingWord = -1;
			for(int i = yStart + 1; i <= yLineEnd; i++)
			{
				if(yFont.GetTextWidth72(yText.Substring(yStart, i - yStart).TrimEnd(' '), ySize72) > yMaxWidth72)
				{
					break;
				}
				lastFittingChar = i;
				if(i == yLineEnd || yText[i] == ' ')
				{
					lastFittingWord = i;
				}
			}
			if(lastFittingWord > yStart)
			{
				return lastFittingWord;
			}
			return lastFittingChar;
		}

		/// <summary>
		/// Umbricht den Text in die Layoutgröße yLayoutSizeMM (Breite 0: kein Umbruch, Höhe 0:
		/// keine Grenze; StringFormatFlags.NoWrap: kein Umbruch an Leerzeichen) und ergibt die
		/// Größe der Zeilen, die hineinpassen, in Millimetern. Eine nur teilweise sichtbare letzte
		/// Zeile zählt mit, außer bei StringFormatFlags.LineLimit. yWrappedText erhält diese Zeilen,
		/// getrennt durch "\r\n"; yCharsFilled zählt die Zeichen des Textes, die sie abdecken.
		/// </summary>
		public static SizeF MeasureString(string yText, out string yWrappedText, PDFFont yFont, float ySize72, SizeF yLayoutSizeMM,
			StringFormat yFormat, out int yLinesFilled, out int yCharsFilled)
		{
			bool noWrap = yFormat != null && (yFormat.FormatFlags & StringFormatFlags.NoWrap) == StringFormatFlags.NoWrap;
			bool lineLimit = yFormat != null && (yFormat.FormatFlags & StringFormatFlags.LineLimit) == StringFormatFlags.LineLimit;
			float maxWidth72 = noWrap ? 0f : ConvertTo72Zoll(yLayoutSizeMM.Width);
			float maxHeight72 = ConvertTo72Zoll(yLayoutSizeMM.Height);
			float lineHeight72 = yFont.GetLineHeight72(ySize72);

			PDFTextLine[] lines = WrapLines(yText, yFont, ySize72, maxWidth72);

			StringBuilder sbWrapped = new StringBuilder();
			float width72 = 0f;
			int linesFilled = 0;
			int charsFilled = 0;
			foreach(PDFTextLine line in lines)
			{
				if(maxHeight72 > 0)
				{
					float lineTop = linesFilled * lineHeight72;
					if(lineLimit ? (lineTop + lineHeight72 > maxHeight72 + 0.001f) : (lineTop >= maxHeight72))
					{
						break;
					}
				}
				if(linesFilled > 0) sbWrapped.Append("\r\n");
				sbWrapped.Append(line.Text);
				width72 = Math.Max(width72, yFont.GetTextWidth72(line.Text, ySize72));
				linesFilled++;
				charsFilled = Math.Min(line.Start + line.ConsumedLength, (yText ?? "").Length);
			}

			yWrappedText = sbWrapped.ToString();
			yLinesFilled = linesFilled;
			yCharsFilled = charsFilled;
			return new SizeF(ConvertToMM(width72), ConvertToMM(linesFilled * lineHeight72));
		}

		#endregion

		#region Prüfungen an PDF-Dateien

		/// <summary>
		/// true, wenn die XMP-Metadaten der Datei eine PDF/A-Kennung (pdfaid:part) tragen. Der
		/// Stream wird, wo möglich, zuerst an den Anfang gesetzt.
		/// </summary>
		public static bool GetPDFAConformance(Stream yStream)
		{
			string content = ReadAsLatin1(yStream, -1);
			return Regex.IsMatch(content, @"pdfaid:part\s*(=\s*[""']\s*\d|>\s*\d)");
		}

		/// <summary>
		/// Die Version aus dem Dateikopf ("%PDF-1.4" ergibt 1.4), oder null, wenn der Kopf fehlt.
		/// Der Stream wird, wo möglich, zuerst an den Anfang gesetzt.
		/// </summary>
		public static Version GetPDFVersion(Stream yStream)
		{
			string head = ReadAsLatin1(yStream, 1024);
			Match match = Regex.Match(head, @"%PDF-(\d+)\.(\d+)");
			if(!match.Success)
			{
				return null;
			}
			return new Version(int.Parse(match.Groups[1].Value, CultureInfo.InvariantCulture),
				int.Parse(match.Groups[2].Value, CultureInfo.InvariantCulture));
		}

		/// <summary>
		/// Liest höchstens yMaxBytes Bytes (bei -1 alle) und ergibt sie Byte für Zeichen.
		/// </summary>
		private static string ReadAsLatin1(Stream yStream, int yMaxBytes)
		{
			if(yStream.CanSeek)
			{
				yStream.Position = 0;
			}
			using(MemoryStream ms = new MemoryStream())
			{
				byte[] buffer = new byte[81920];
				int read;
				while((yMaxBytes < 0 || ms.Length < yMaxBytes)
					&& (read = yStream.Read(buffer, 0, (yMaxBytes < 0) ? buffer.Length : (int) Math.Min(buffer.Length, yMaxBytes - ms.Length))) > 0)
				{
					ms.Write(buffer, 0, read);
				}
				return Encoding.GetEncoding(28591).GetString(ms.ToArray());
			}
		}

		#endregion
	}
}
