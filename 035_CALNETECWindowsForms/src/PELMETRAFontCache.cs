/*
 * Caches System.Drawing fonts so that each distinct name, size and style combination is created
 * once and then reused. Every GetFont overload builds a PELMETRAFontInfo from its arguments, looks
 * up that key's hash string in one shared table, and creates and stores a new Font only on a miss.
 * The size-step methods pick a neighbouring size from PELMETRAFontInfo.FontSizes and reuse the
 * same lookup. Dispose frees the cached fonts, so callers should not dispose fonts they get from
 * here.
 */
using System;
using System.Drawing;
using CALNETEC.Common;
using CALNETEC.Common.Document;
using CALNETEC.Common.Exceptions;

namespace CALNETEC.Windows.Forms {
	public class PELMETRAFontCache : IDisposable {

		/// <summary>
		/// Maps the key string from PELMETRAFontInfo.GetHashKey to the single Font created for it.
		/// </summary>
		private HashtableEx<string, Font> _htFontsByKey = new HashtableEx<string, Font>();
		public HashtableEx<string, Font> HTFontsByKey {
			get {
				// Dispose and the finalizer set the field to null, so the next access after them
				// starts a fresh, empty table.
				if (_htFontsByKey == null) { _htFontsByKey = new HashtableEx<string, Font>(); }
				return (_htFontsByKey);
			}
		}

		public PELMETRAFontCache() {
		}

		/// <summary>
		/// The finalizer only drops the table; fonts handed out may still be in use, so only Dispose frees them.
		/// </summary>
		~PELMETRAFontCache() {
			_htFontsByKey = null;
		}

		public Font GetFont(string yFontName, int yFontSize, FontStyle yFontStyle) {
			Font oFont = null;
			PELMETRAFontInfo oKey = new PELMETRAFontInfo(yFontName, yFontSize, yFontStyle);
			// A null result is treated as a miss, and a new Font is created from the same three
			// values.
			oFont = ((Font)(HTFontsByKey[oKey.GetHashKey()]));
			if (oFont == null) {
				oFont = AddFont(oKey, new Font(yFontName, yFontSize, yFontStyle));
			}
			return oFont;
		}

		public Font GetFont(PELMETRAFontInfo yFontKey) {
			Font oFont = null;
			PELMETRAFontInfo oKey = yFontKey;
			oFont = ((Font)(HTFontsByKey[oKey.GetHashKey()]));
			if (oFont == null) {
				oFont = AddFont(oKey, new Font(oKey.Name, oKey.Size, oKey.Style));
			}
			return oFont;
		}

		public Font GetFont(PELMETRADocFont yDocFont) {
			Font oFont = null;
			PELMETRAFontInfo oKey = new PELMETRAFontInfo(yDocFont.Name, yDocFont.SizeInPoints, yDocFont.NativeFontStyle);
			oFont = ((Font)(HTFontsByKey[oKey.GetHashKey()]));
			if (oFont == null) {
				oFont = AddFont(oKey, new Font(oKey.Name, oKey.Size, oKey.Style));
			}
			return oFont;
		}

		public Font GetFont(Font yFont, int yFontSize, FontStyle yFontStyle) {
			Font oFont = null;
			// Only the name of the passed font is used; its own size and style are replaced by the
			// arguments.
			PELMETRAFontInfo oKey = new PELMETRAFontInfo(yFont.Name, yFontSize, yFontStyle);
			oFont = ((Font)(HTFontsByKey[oKey.GetHashKey()]));
			if (oFont == null) {
				oFont = AddFont(oKey, new Font(yFont.Name, yFontSize, yFontStyle));
			}
			return oFont;
		}

		public Font GetFont(Font yFont, FontStyle yFontStyle) {
			Font oFont = null;
			PELMETRAFontInfo oKey = new PELMETRAFontInfo(yFont.Name, yFont.Size, yFontStyle);
			oFont = ((Font)(HTFontsByKey[oKey.GetHashKey()]));
			if (oFont == null) {
				oFont = AddFont(oKey, new Font(yFont.Name, yFont.Size, yFontStyle));
			}
			return oFont;
		}

		public Font GetFont(Font yFont, int yFontSize) {
			Font oFont = null;
			PELMETRAFontInfo oKey = new PELMETRAFontInfo(yFont.Name, yFontSize, yFont.Style);
			oFont = ((Font)(HTFontsByKey[oKey.GetHashKey()]));
			if (oFont == null) {
				oFont = AddFont(oKey, new Font(yFont.Name, yFontSize, yFont.Style));
			}
			return oFont;
		}

		private Font AddFont(PELMETRAFontInfo yKey, Font yFont) {
			// Assigning by key replaces any font already stored under that key.
			HTFontsByKey[yKey.GetHashKey()] = yFont;
			return yFont;
		}

		public Font GetFontNextSize(Font yFont) {
			// The current size is converted to an int first, so the search runs over the integer
			// size list.
			int intSize = PELMETRAFontInfo.GetIntSize(yFont.Size);
			int intNextSize = PELMETRAFontInfo.FontSizes.GetNextSizeTo(intSize);
			return GetFont(yFont, intNextSize);
		}

		public Font GetFontPreviousSize(Font yFont) {
			int intSize = PELMETRAFontInfo.GetIntSize(yFont.Size);
			int intPreviousSize = PELMETRAFontInfo.FontSizes.GetPreviousSizeTo(intSize);
			return GetFont(yFont, intPreviousSize);
		}

		public void Dispose() {
			if (_htFontsByKey != null) {
				try {
					// The loop runs over an array copy of the values, not over the table itself.
					foreach (Font oFont in _htFontsByKey.ValuesToArray()) {
						// Fonts flagged IsSystemFont are left undisposed.
						if (!oFont.IsSystemFont) {
							oFont.Dispose();
						}
					}
					_htFontsByKey.Clear();
				} catch (Exception x) {
					DebugLogE.WriteLine(new ExceptionInfo(x));
				}
			}
			// The field is cleared even if disposal threw and the error was only logged.
			_htFontsByKey = null;
		}
	}
}
