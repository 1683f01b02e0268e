using System;
using System.Drawing;

namespace CALNETEC.HTML
{
	/// <summary>
	/// The font of a HTML object. Each value counts as set when it differs from its initial value
	/// (for the flags: once assigned); unset values are taken from the parent's font (see
	/// HTMLContainer.EffectiveFont). With UseStyles the font is written as CSS into the style
	/// attribute, otherwise as &lt;b&gt;, &lt;i&gt;, &lt;u&gt;, &lt;strike&gt; and &lt;font&gt; tags.
	/// </summary>
	[Serializable]
	public class HTMLFont : ICloneable
	{
		#region Variables
		private string _fontName = "";
		private int _size;
		private string _sizeUnit = "";
		private Color _color = Color.Empty;
		private string _style = "";
		private bool? _useStyles;
		private bool? _bold;
		private bool? _italic;
		private bool? _underline;
		private bool? _strike;
		#endregion

		public HTMLFont()
		{
		}

		#region Properties
		public string FontName
		{
			get { return _fontName; }
			set { _fontName = value; }
		}

		/// <summary>
		/// 0 means no size. Without SizeUnit the size is a relative HTML size (1 to 7).
		/// </summary>
		public int Size
		{
			get { return _size; }
			set { _size = value; }
		}

		/// <summary>
		/// The CSS unit of Size, e.g. "pt"; empty for a relative HTML size.
		/// </summary>
		public string SizeUnit
		{
			get { return _sizeUnit; }
			set { _sizeUnit = value; }
		}

		public bool IsRelativeSize
		{
			get { return _sizeUnit == ""; }
		}

		public Color Color
		{
			get { return _color; }
			set { _color = value; }
		}

		/// <summary>
		/// Further CSS text, written as style attribute of the &lt;font&gt; tag.
		/// </summary>
		public string Style
		{
			get { return _style; }
			set { _style = value; }
		}

		public bool UseStyles
		{
			get { return _useStyles == true; }
			set { _useStyles = value; }
		}

		public bool Bold
		{
			get { return _bold == true; }
			set { _bold = value; }
		}

		public bool BoldSet
		{
			get { return _bold.HasValue; }
		}

		public bool Italic
		{
			get { return _italic == true; }
			set { _italic = value; }
		}

		public bool ItalicSet
		{
			get { return _italic.HasValue; }
		}

		public bool Underline
		{
			get { return _underline == true; }
			set { _underline = value; }
		}

		public bool UnderlineSet
		{
			get { return _underline.HasValue; }
		}

		public bool Strike
		{
			get { return _strike == true; }
			set { _strike = value; }
		}

		public bool StrikeSet
		{
			get { return _strike.HasValue; }
		}
		#endregion

		#region Public methods
		public object Clone()
		{
			return this.MemberwiseClone();
		}

		/// <summary>
		/// Writes this font as CSS properties into yStyle. Only values that differ from the parent's
		/// font are written, since the rest is inherited; without a parent font, or for a tag that
		/// does not inherit the font (yIsStyleBreaker, e.g. a table), every set value is written.
		/// </summary>
		public void FillStyle(HTMLStyleHandler yStyle, HTMLFont yParentFont, bool yIsStyleBreaker)
		{
			bool lWriteAll = yParentFont == null || yIsStyleBreaker;
			if (_fontName != "" && (lWriteAll || _fontName != yParentFont._fontName))
				yStyle["font-family"] = _fontName;
			if (_size != 0 && !IsRelativeSize && (lWriteAll || _size != yParentFont._size || _sizeUnit != yParentFont._sizeUnit))
				yStyle["font-size"] = _size + _sizeUnit;
			if (!HTMLColor.IsEmptyColor(_color) && (lWriteAll || _color != yParentFont._color))
				yStyle["color"] = HTMLColor.GetColorString(_color);
			if (BoldSet && (lWriteAll || Bold != yParentFont.Bold))
				yStyle["font-weight"] = Bold ? "bold" : "normal";
			if (ItalicSet && (lWriteAll || Italic != yParentFont.Italic))
				yStyle["font-style"] = Italic ? "italic" : "normal";
			if ((UnderlineSet || StrikeSet) && (lWriteAll || Underline != yParentFont.Underline || Strike != yParentFont.Strike))
			{
				if (Underline && Strike)
					yStyle["text-decoration"] = "underline line-through";
				else if (Underline)
					yStyle["text-decoration"] = "underline";
				else if (Strike)
					yStyle["text-decoration"] = "line-through";
				else
					yStyle["text-decoration"] = "none";
			}
		}
		#endregion

		#region Internal methods
		/// <summary>
		/// Returns a new font with the parent's values, overwritten by the values set here.
		/// </summary>
		internal HTMLFont InheritFrom(HTMLFont yParentFont)
		{
			HTMLFont lResult = (HTMLFont) yParentFont.Clone();
			if (_fontName != "") lResult._fontName = _fontName;
			if (_size != 0) lResult._size = _size;
			if (_sizeUnit != "") lResult._sizeUnit = _sizeUnit;
			if (!HTMLColor.IsEmptyColor(_color)) lResult._color = _color;
			if (_style != "") lResult._style = _style;
			if (_useStyles.HasValue) lResult._useStyles = _useStyles;
			if (_bold.HasValue) lResult._bold = _bold;
			if (_italic.HasValue) lResult._italic = _italic;
			if (_underline.HasValue) lResult._underline = _underline;
			if (_strike.HasValue) lResult._strike = _strike;
			return lResult;
		}
		#endregion
	}
}
