/*
 * Represents one font of a PDF document: either one of the twelve standard Type1 fonts or a
 * TrueType font that is referenced but not embedded, both written with WinAnsiEncoding. The
 * CreateFont overloads turn a font type, or a family name and style, into a PDFSimpleFontType and
 * return the font with the same Key from the document's FontTable if there is one. Widths, ascent,
 * descent and line spacing are kept in thousandths of the font size. They are built on first use,
 * either from built-in width tables or by measuring with GDI+, and cached for the whole process.
 * The 72 methods scale these values to a font size, and the nested measurer combines them with
 * PDFHelpers.WrapLines. On output the font writes its dictionary and, for TrueType, its font
 * descriptor right after it.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Globalization;
using System.Text;

namespace CALNETEC.Common.PDF
{
	/// <summary>
	/// Eine Schrift im PDF-Dokument: entweder eine der Standardschriften (Times, Helvetica,
	/// Courier), die jeder PDF-Leser mitbringt, oder eine TrueType-Schrift des Systems, die nicht
	/// eingebettet wird. Texte werden im Windows-1252-Zeichensatz (WinAnsiEncoding) geschrieben.
	/// </summary>
	[Serializable]
	public class PDFFont:PDFObject
	{
		private readonly PDFSimpleFontType _fontType;
		private readonly string _familyName;
		private readonly FontStyle _style;
		/// <summary>
		/// True makes a TrueType font take its widths from the built-in Helvetica tables instead of
		/// measuring with GDI+; standard fonts are always created with true.
		/// </summary>
		private readonly bool _useBuiltInFontEstimates;
		/// <summary>
		/// Set only for TrueType fonts and null otherwise, which is why WriteToContext checks it
		/// before writing.
		/// </summary>
		private readonly PDFFontDescriptor _descriptor;

		private PDFFont(PDFDocument yDocument, PDFSimpleFontType yFontType, string yFamilyName, FontStyle yStyle, bool yUseBuiltInFontEstimates):base(yDocument)
		{
			_fontType = yFontType;
			_familyName = yFamilyName;
			_style = yStyle;
			_useBuiltInFontEstimates = yUseBuiltInFontEstimates;
			if(_fontType == PDFSimpleFontType.TrueType)
			{
				_descriptor = new PDFFontDescriptor(this);
			}
		}

		#region Erzeugen

		/// <summary>
		/// Eine der Standardschriften; TrueType und Undefined sind hier nicht erlaubt.
		/// </summary>
		public static PDFFont CreateFont(PDFDocument yDocument, PDFSimpleFontType yFontType)
		{
			if(yFontType == PDFSimpleFontType.Undefined || yFontType == PDFSimpleFontType.TrueType)
			{
				throw new ArgumentException("Es muss eine der einfachen Schriftarten angegeben werden.", "yFontType");
			}
			// Maps the type onto the order of the BaseFontName table: regular, bold, italic, bold
			// italic in each family of four. Example: type 6 gives (6 - 1) % 4 = 1, so Bold, which
			// is Helvetica-Bold.
			int variant = ((int) yFontType - 1) % 4;
			FontStyle style = FontStyle.Regular;
			if(variant == 1 || variant == 3) style |= FontStyle.Bold;
			if(variant == 2 || variant == 3) style |= FontStyle.Italic;
			// Standard fonts get an empty family name, so their Key depends only on type and
			// style.
			return GetOrCreate(yDocument, yFontType, "", style, true);
		}

		/// <summary>
		/// Arial/Helvetica, Times New Roman/Times und Courier New/Courier werden auf die
		/// Standardschriften abgebildet, jede andere Familie wird TrueType. Mit
		/// yUseBuiltInFontEstimates werden die Breiten einer TrueType-Schrift aus den eingebauten
		/// Helvetica-Breiten geschätzt statt über GDI+ gemessen. Steht die Schrift schon in der
		/// Schrifttabelle des Dokuments, wird diese geliefert.
		/// </summary>
		public static PDFFont CreateFont(PDFDocument yDocument, string yFamilyName, FontStyle yStyle, bool yUseBuiltInFontEstimates)
		{
			int family = GetStandardFamily(yFamilyName);
			if(family < 0)
			{
				// The family name is kept exactly as passed, so it becomes part of the Key with
				// its original case and spacing.
				return GetOrCreate(yDocument, PDFSimpleFontType.TrueType, yFamilyName, yStyle, yUseBuiltInFontEstimates);
			}
			int variant = 0;
			if((yStyle & FontStyle.Bold) == FontStyle.Bold) variant += 1;
			if((yStyle & FontStyle.Italic) == FontStyle.Italic) variant += 2;
			// Example: "Arial" with Bold and Italic gives family 1 and variant 3, so 1 * 4 + 3 + 1
			// = 8, which is Helvetica-BoldOblique. yStyle is passed unchanged, so Underline and
			// Strikeout stay in the style and the Key.
			return GetOrCreate(yDocument, (PDFSimpleFontType) (family * 4 + variant + 1), "", yStyle, true);
		}

		private static PDFFont GetOrCreate(PDFDocument yDocument, PDFSimpleFontType yFontType, string yFamilyName, FontStyle yStyle, bool yUseBuiltInFontEstimates)
		{
			// Only a font already in the table is reused; otherwise a new object is built with the
			// given values.
			PDFFont existing = yDocument.FontTable.Find(CreateKey(yFontType, yFamilyName, yStyle));
			if(existing != null)
			{
				return existing;
			}
			return new PDFFont(yDocument, yFontType, yFamilyName, yStyle, yUseBuiltInFontEstimates);
		}

		/// <summary>
		/// 0 = Times, 1 = Helvetica, 2 = Courier (wie in PDFSimpleFontType), -1 = keine
		/// Standardschrift.
		/// </summary>
		private static int GetStandardFamily(string yFamilyName)
		{
			// Null counts as empty, and the match ignores case and surrounding blanks, so " ARIAL
			// " is Helvetica.
			switch((yFamilyName ?? "").Trim().ToLowerInvariant())
			{
				case "times":
				case "times roman":
				case "times-roman":
				case "times new roman":
					return 0;
				case "helvetica":
				case "arial":
					return 1;
				case "courier":
				case "courier new":
					return 2;
				default:
					return -1;
			}
		}

		private static string CreateKey(PDFSimpleFontType yFontType, string yFamilyName, FontStyle yStyle)
		{
			// Example: Helvetica-Bold (type 6), empty family and FontStyle.Bold (1) give "6||1".
			return string.Format(CultureInfo.InvariantCulture, "{0}|{1}|{2}", (int) yFontType, yFamilyName, (int) yStyle);
		}

		#endregion

		#region Eigenschaften

		/// <summary>
		/// Gleiche Keys bedeuten gleiche Schrift, einschließlich Unterstreichen und Durchstreichen,
		/// die der Text selbst zeichnet.
		/// </summary>
		public string Key{get{return CreateKey(_fontType, _familyName, _style);}}

		public PDFSimpleFontType FontType{get{return _fontType;}}

		public FontStyle Style{get{return _style;}}

		/// <summary>
		/// Der Familienname einer TrueType-Schrift, leer bei den Standardschriften.
		/// </summary>
		public string FamilyName{get{return _familyName;}}

		/// <summary>
		/// Der Name im PDF, z.B. "Helvetica-Bold" oder "BookAntiqua,BoldItalic".
		/// </summary>
		public string BaseFontName
		{
			get
			{
				if(_fontType != PDFSimpleFontType.TrueType)
				{
					string[] names = new string[]
						{
							"Times-Roman", "Times-Bold", "Times-Italic", "Times-BoldItalic",
							"Helvetica", "Helvetica-Bold", "Helvetica-Oblique", "Helvetica-BoldOblique",
							"Courier", "Courier-Bold", "Courier-Oblique", "Courier-BoldOblique"
						};
					// Indexing with the enum value minus one relies on the standard types being
					// numbered 1 to 12 in this order.
					return names[(int) _fontType - 1];
				}
				StringBuilder sb = new StringBuilder();
				foreach(char c in _familyName)
				{
					// Leerzeichen und Begrenzer sind in PDF-Namen nicht erlaubt.
					if(c > ' ' && c < 127 && "()<>[]{}/%#".IndexOf(c) < 0) sb.Append(c);
				}
				bool bold = (_style & FontStyle.Bold) == FontStyle.Bold;
				bool italic = (_style & FontStyle.Italic) == FontStyle.Italic;
				if(bold && italic) sb.Append(",BoldItalic");
				else if(bold) sb.Append(",Bold");
				else if(italic) sb.Append(",Italic");
				return sb.ToString();
			}
		}

		#endregion

		#region Maße

		/// <summary>
		/// Breiten (Tausendstel der Schriftgröße) für die Zeichencodes 0..255 in Windows-1252,
		/// Ober- und Unterlänge sowie Zeilenabstand.
		/// </summary>
		[Serializable]
		private class PDFFontMetrics
		{
			/// <summary>
			/// Indexed directly by the byte code of a character. Codes 0 to 31 are never filled and
			/// stay 0.
			/// </summary>
			public readonly int[] Widths = new int[256];
			public int Ascent;
			public int Descent;
			public int LineSpacing;
		}

		/// <summary>
		/// Shared by all fonts of all documents in the process, so each access is made under a lock
		/// on the table.
		/// </summary>
		private static readonly Hashtable s_metricsCache = new Hashtable();

		/// <summary>
		/// Not serialized. After deserialization the metrics are rebuilt or taken from the cache on
		/// the next access.
		/// </summary>
		[NonSerialized]
		private PDFFontMetrics _metrics;

		private PDFFontMetrics Metrics
		{
			get
			{
				if(_metrics == null)
				{
					// The estimate flag is part of the key because the same font can be measured
					// either way. Example: "6||1|True".
					string key = this.Key + "|" + _useBuiltInFontEstimates;
					lock(s_metricsCache)
					{
						_metrics = s_metricsCache[key] as PDFFontMetrics;
						if(_metrics == null)
						{
							_metrics = (_fontType == PDFSimpleFontType.TrueType && !_useBuiltInFontEstimates)
								? MeasureTrueTypeMetrics()
								: CreateBuiltInMetrics();
							s_metricsCache[key] = _metrics;
						}
					}
				}
				return _metrics;
			}
		}

		// AFM-Breiten der Zeichen 32..126
		private static readonly int[] s_helveticaWidths = new int[]
			{
				278, 278, 355, 556, 556, 889, 667, 191, 333, 333, 389, 584, 278, 333, 278, 278,
				556, 556, 556, 556, 556, 556, 556, 556, 556, 556, 278, 278, 584, 584, 584, 556,
				1015, 667, 667, 722, 722, 667, 611, 778, 722, 278, 500, 667, 556, 833, 722, 778,
				667, 778, 722, 667, 611, 722, 667, 944, 667, 667, 611, 278, 278, 278, 469, 556,
				333, 556, 556, 500, 556, 556, 278, 556, 556, 222, 222, 500, 222, 833, 556, 556,
				556, 556, 333, 500, 278, 556, 500, 722, 500, 500, 500, 334, 260, 334, 584
			};
		private static readonly int[] s_helveticaBoldWidths = new int[]
			{
				278, 333, 474, 556, 556, 889, 722, 238, 333, 333, 389, 584, 278, 333, 278, 278,
				556, 556, 556, 556, 556, 556, 556, 556, 556, 556, 333, 333, 584, 584, 584, 611,
				975, 722, 722, 722, 722, 667, 611, 778, 722, 278, 556, 722, 611, 833, 722, 778,
				667, 778, 722, 667, 611, 722, 667, 944, 667, 667, 611, 333, 278, 333, 584, 556,
				333, 556, 611, 556, 611, 556, 333, 611, 611, 278, 278, 556, 278, 889, 611, 611,
				611, 611, 389, 556, 333, 611, 556, 778, 556, 556, 500, 389, 280, 389, 584
			};
		private static readonly int[] s_timesWidths = new int[]
			{
				250, 333, 408, 500, 500, 833, 778, 180, 333, 333, 500, 564, 250, 333, 250, 278,
				500, 500, 500, 500, 500, 500, 500, 500, 500, 500, 278, 278, 564, 564, 564, 444,
				921, 722, 667, 667, 722, 611, 556, 722, 722, 333, 389, 722, 611, 889, 722, 722,
				556, 722, 667, 556, 611, 722, 722, 944, 722, 722, 611, 333, 278, 333, 469, 500,
				333, 444, 500, 444, 500, 444, 333, 500, 500, 278, 278, 500, 278, 778, 500, 500,
				500, 500, 333, 389, 278, 500, 500, 722, 500, 500, 444, 480, 200, 480, 541
			};

		/// <summary>
		/// Helvetica und Courier haben die Breiten der Standardschrift; Times nimmt für alle
		/// Schnitte die Breiten von Times-Roman, TrueType-Schriften die von Helvetica. Zeichen über
		/// 127 werden wie ihr Grundbuchstabe (ä wie a) gemessen, sonst wie o.
		/// </summary>
		private PDFFontMetrics CreateBuiltInMetrics()
		{
			// For standard types, (type - 1) / 4 gives 0 for Times, 1 for Helvetica and 2 for
			// Courier. TrueType estimates use Helvetica.
			int family = (_fontType == PDFSimpleFontType.TrueType) ? 1 : ((int) _fontType - 1) / 4;
			bool bold = (_style & FontStyle.Bold) == FontStyle.Bold;
			// Only boldness picks the table: italic uses the upright widths, and every Times style
			// uses the Times-Roman widths.
			int[] ascii = (family == 0) ? s_timesWidths : (bold ? s_helveticaBoldWidths : s_helveticaWidths);

			PDFFontMetrics metrics = new PDFFontMetrics();
			Encoding encoding = StringHelpers.UnserEncoding;
			for(int code = 32; code < 256; code++)
			{
				if(family == 2)
				{
					// Courier is monospaced, so every code from 32 on gets 600.
					metrics.Widths[code] = 600;
					continue;
				}
				// Decodes the single byte with StringHelpers.UnserEncoding to find the character
				// whose width is looked up.
				char c = encoding.GetString(new byte[] { (byte) code })[0];
				// Maps typographic characters onto ASCII ones with similar widths; the euro sign
				// is measured as a digit.
				if(c == '\u00A0') c = ' ';
				else if(c == '\u00AD' || c == '\u2013') c = '-';
				else if(c == '\u2018' || c == '\u2019') c = '\'';
				else if(c == '\u201C' || c == '\u201D' || c == '\u201E') c = '"';
				else if(c == '\u20AC') c = '0';
				else if(c > 126) c = c.ToString().Normalize(NormalizationForm.FormD)[0];
				// Characters that still fall outside 32 to 126 (for example 'ß', which has no
				// decomposition) are measured as 'o'.
				if(c < 32 || c > 126) c = 'o';
				// The tables start at the space, so the index is the character minus 32 (95
				// entries).
				metrics.Widths[code] = ascii[c - 32];
			}

			switch(family)
			{
				case 0: metrics.Ascent = 683; metrics.Descent = -217; metrics.LineSpacing = 1150; break;
				case 2: metrics.Ascent = 629; metrics.Descent = -157; metrics.LineSpacing = 1133; break;
				default: metrics.Ascent = 718; metrics.Descent = -207; metrics.LineSpacing = 1150; break;
			}
			return metrics;
		}

		/// <summary>
		/// Misst jedes Zeichen der Schrift mit GDI+ bei 1000 Pixel Schriftgröße. Hat die Familie
		/// den Schnitt nicht, wird der normale Schnitt gemessen.
		/// </summary>
		private PDFFontMetrics MeasureTrueTypeMetrics()
		{
			PDFFontMetrics metrics = new PDFFontMetrics();
			// Only Bold and Italic matter for the shapes; Underline and Strikeout are left out of
			// the GDI+ font.
			FontStyle measureStyle = _style & (FontStyle.Bold | FontStyle.Italic);
			Font font;
			try
			{
				// At 1000 pixels a measured width in pixels is directly a width in thousandths of
				// the font size.
				font = new Font(_familyName, 1000f, measureStyle, GraphicsUnit.Pixel);
			}
			catch(ArgumentException)
			{
				// Font throws ArgumentException when the family lacks the style, so the regular
				// style is measured instead. A second failure is not caught.
				measureStyle = FontStyle.Regular;
				font = new Font(_familyName, 1000f, measureStyle, GraphicsUnit.Pixel);
			}

			using(font)
			using(Bitmap bitmap = new Bitmap(1, 1))
			using(Graphics graphics = Graphics.FromImage(bitmap))
			using(StringFormat format = new StringFormat(StringFormat.GenericTypographic))
			{
				graphics.PageUnit = GraphicsUnit.Pixel;
				// GenericTypographic leaves out the default padding, and without
				// MeasureTrailingSpaces a lone space would measure 0.
				format.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
				Encoding encoding = StringHelpers.UnserEncoding;
				for(int code = 32; code < 256; code++)
				{
					string s = encoding.GetString(new byte[] { (byte) code });
					metrics.Widths[code] = (int) Math.Round(graphics.MeasureString(s, font, PointF.Empty, format).Width);
				}

				FontFamily family = font.FontFamily;
				float emHeight = family.GetEmHeight(measureStyle);
				// Design units are scaled to thousandths of the em height. Descent is negated
				// because PDF puts it below the baseline as a negative value.
				metrics.Ascent = (int) Math.Round(family.GetCellAscent(measureStyle) * 1000f / emHeight);
				metrics.Descent = - (int) Math.Round(family.GetCellDescent(measureStyle) * 1000f / emHeight);
				metrics.LineSpacing = (int) Math.Round(family.GetLineSpacing(measureStyle) * 1000f / emHeight);
			}
			return metrics;
		}

		/// <summary>
		/// Breite des Textes in 72tel Zoll bei der Schriftgröße ySize72.
		/// </summary>
		internal float GetTextWidth72(string yText, float ySize72)
		{
			if(string.IsNullOrEmpty(yText)) return 0f;
			int[] widths = this.Metrics.Widths;
			// The sum is kept in thousandths and scaled once. Example: "Hi" in Helvetica at 10
			// gives (722 + 222) * 10 / 1000 = 9.44.
			long sum = 0;
			// Every byte is a valid index into the 256 widths, so no range check is needed.
			foreach(byte b in StringHelpers.UnserEncoding.GetBytes(yText))
			{
				sum += widths[b];
			}
			return sum * ySize72 / 1000f;
		}

		internal float GetAscent72(float ySize72){return this.Metrics.Ascent * ySize72 / 1000f;}

		/// <summary>
		/// Negativ: die Unterlänge liegt unter der Grundlinie.
		/// </summary>
		internal float GetDescent72(float ySize72){return this.Metrics.Descent * ySize72 / 1000f;}

		internal float GetLineHeight72(float ySize72){return this.Metrics.LineSpacing * ySize72 / 1000f;}

		#endregion

		#region Messen von Textbereichen

		public static PDFFontTrueTypeMeasurer GetMeasurer(PDFFont yFont, float ySize72)
		{
			return new PDFFontTrueTypeMeasurer(yFont, ySize72);
		}

		/// <summary>
		/// Misst Zeichenbereiche eines Textes wie Graphics.MeasureCharacterRanges, in 72tel Zoll.
		/// </summary>
		public class PDFFontTrueTypeMeasurer
		{
			private readonly PDFFont _font;
			private readonly float _size72;

			internal PDFFontTrueTypeMeasurer(PDFFont yFont, float ySize72)
			{
				_font = yFont;
				_size72 = ySize72;
			}

			/// <summary>
			/// Der Text wird im Layout-Rechteck umbrochen (außer mit StringFormatFlags.NoWrap) und
			/// nach yFormat.Alignment ausgerichtet. Jeder Bereich ergibt das Rechteck um seine
			/// Zeichen, über alle Zeilen, die er berührt; ein Bereich ohne sichtbares Zeichen ergibt
			/// RectangleF.Empty.
			/// </summary>
			public RectangleF[] MeasureCharacterRanges72(string yText, RectangleF yLayoutRect, StringFormat yFormat, CharacterRange[] yRanges)
			{
				bool noWrap = (yFormat.FormatFlags & StringFormatFlags.NoWrap) == StringFormatFlags.NoWrap;
				// A width of 0 makes WrapLines break only at line breaks, which is how NoWrap is
				// honoured.
				PDFHelpers.PDFTextLine[] lines = PDFHelpers.WrapLines(yText, _font, _size72, noWrap ? 0f : yLayoutRect.Width);
				float lineHeight = _font.GetLineHeight72(_size72);

				RectangleF[] result = new RectangleF[yRanges.Length];
				for(int r = 0; r < yRanges.Length; r++)
				{
					int rangeStart = yRanges[r].First;
					int rangeEnd = rangeStart + yRanges[r].Length;
					RectangleF bounds = RectangleF.Empty;
					for(int l = 0; l < lines.Length; l++)
					{
						PDFHelpers.PDFTextLine line = lines[l];
						// Clips the range to this line. Blanks consumed at a wrap are not part of
						// line.Text, so they never add width.
						int from = Math.Max(rangeStart, line.Start);
						int to = Math.Min(rangeEnd, line.Start + line.Text.Length);
						if(from >= to) continue;

						float lineWidth = _font.GetTextWidth72(line.Text, _size72);
						float lineX = yLayoutRect.X;
						// Center and Far shift the line by the free space in the layout width, as
						// the drawing does.
						if(yFormat.Alignment == StringAlignment.Center) lineX += (yLayoutRect.Width - lineWidth) / 2;
						else if(yFormat.Alignment == StringAlignment.Far) lineX += yLayoutRect.Width - lineWidth;

						// The left edge is the width of the line's text before the range starts.
						float x = lineX + _font.GetTextWidth72(line.Text.Substring(0, from - line.Start), _size72);
						float width = _font.GetTextWidth72(line.Text.Substring(from - line.Start, to - from), _size72);
						// Lines are stacked from the top of the layout rectangle, each one line
						// height tall.
						RectangleF part = new RectangleF(x, yLayoutRect.Y + l * lineHeight, width, lineHeight);
						// A range that spans several lines gets one rectangle covering all its
						// pieces.
						bounds = bounds.IsEmpty ? part : RectangleF.Union(bounds, part);
					}
					result[r] = bounds;
				}
				return result;
			}
		}

		#endregion

		#region PDF-Ausgabe

		public override string GetObjectHeader(PDFWriteContext yContext)
		{
			if(_fontType != PDFSimpleFontType.TrueType)
			{
				// Standard fonts need only their name and encoding, because every PDF reader has
				// their metrics.
				return string.Format(CultureInfo.InvariantCulture, "{0} 0 obj<</Type/Font/Subtype/Type1/BaseFont/{1}/Encoding/WinAnsiEncoding>>\rendobj\r",
					yContext.GetNumericID(this.ID), this.BaseFontName);
			}

			StringBuilder sbWidths = new StringBuilder();
			// Exactly 224 widths for codes 32 to 255, matching FirstChar and LastChar.
			for(int code = 32; code < 256; code++)
			{
				sbWidths.Append(this.Metrics.Widths[code].ToString(CultureInfo.InvariantCulture));
				sbWidths.Append(' ');
			}
			return string.Format(CultureInfo.InvariantCulture, "{0} 0 obj<</Type/Font/Subtype/TrueType/BaseFont/{1}/FirstChar 32/LastChar 255/Widths[{2}]/Encoding/WinAnsiEncoding/FontDescriptor {3} 0 R>>\rendobj\r",
				yContext.GetNumericID(this.ID), this.BaseFontName, sbWidths.ToString(), yContext.GetNumericID(_descriptor.ID));
		}

		public override string GetObjectBody(PDFWriteContext yContext)
		{
			return null;
		}

		public override string GetObjectFooter(PDFWriteContext yContext)
		{
			return null;
		}

		public override void WriteToContext(PDFWriteContext yContext)
		{
			// The descriptor is written right after the font that refers to it.
			base.WriteToContext(yContext);
			if(_descriptor != null)
			{
				_descriptor.WriteToContext(yContext);
			}
		}

		/// <summary>
		/// Der Font Descriptor, den eine nicht eingebettete TrueType-Schrift braucht.
		/// </summary>
		[Serializable]
		private class PDFFontDescriptor:PDFObject
		{
			private readonly PDFFont _font;

			public PDFFontDescriptor(PDFFont yFont):base(yFont.Document)
			{
				_font = yFont;
			}

			public override string GetObjectHeader(PDFWriteContext yContext)
			{
				bool italic = (_font.Style & FontStyle.Italic) == FontStyle.Italic;
				bool bold = (_font.Style & FontStyle.Bold) == FontStyle.Bold;
				// Flags: 32 = nicht symbolisch, 64 = kursiv
				int flags = 32 + (italic ? 64 : 0);
				PDFFontMetrics metrics = _font.Metrics;
				// The vertical extent of the bounding box comes from the metrics; the horizontal
				// one is fixed. CapHeight is 90 % of the ascent, so an ascent of 718 gives 646,
				// and StemV is only a bold or regular guess.
				return string.Format(CultureInfo.InvariantCulture, "{0} 0 obj<</Type/FontDescriptor/FontName/{1}/Flags {2}/FontBBox[-250 {3} 1250 {4}]/ItalicAngle {5}/Ascent {4}/Descent {3}/CapHeight {6}/StemV {7}>>\rendobj\r",
					yContext.GetNumericID(this.ID), _font.BaseFontName, flags, metrics.Descent, metrics.Ascent,
					italic ? -12 : 0, (int) (metrics.Ascent * 0.9), bold ? 120 : 80);
			}

			public override string GetObjectBody(PDFWriteContext yContext)
			{
				return null;
			}

			public override string GetObjectFooter(PDFWriteContext yContext)
			{
				return null;
			}
		}

		#endregion
	}
}
