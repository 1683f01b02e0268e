/*
 * Models a text font in which each attribute may be left unset, so one font can describe only what
 * differs from another. Name and size have separate specified flags that their setters raise. The
 * four style toggles use NotSpecified as unset, and Color.Empty marks an unset color. The static
 * helpers merge an override onto a default font, or pick out the attributes of a second font that
 * differ from a first, and both skip unset values. Instances are built from System.Drawing fonts
 * and styles and round-trip through XML attributes via XmlHelper.
 */
namespace CALNETEC.Common.Document
{
	using System;
	using System.Xml;
	using System.Drawing;
	using System.Security.Permissions;

	#region E2DocFont

	/// <summary>
	/// A serializable font class.
	/// </summary>
	[Serializable]
	public sealed class PELMETRADocFont : IXmlNodeSaveable
	{ // class
		#region Static

		/// <summary>
		/// Calculates the difference of fonts.
		/// </summary>
		/// <remarks>
		///    PELMETRADocFont f1 = new PELMETRADocFont();
		///    f1.Name = "Arial";
		///    f1.SizeInPoints = 12;
		///    f1.Strikeout = E2DocTriState.ON;
		/// 
		///    PELMETRADocFont f2 = new PELMETRADocFont();
		///    f2.Name = "Arial";
		///    f2.SizeInPoints = 11;
		///    f2.Strikeout = E2DocTriState.OFF;
		/// 
		///    PELMETRADocFont diff = PELMETRADocFont.CalculateDifference(f1, f2);
		/// 
		///    -----> diff.Name would be Empty
		///    -----> diff.SizeInPoints would be 11
		///    -----> diff.Strikeout would be E2DocTriState.OFF
		/// </remarks>
		public static PELMETRADocFont CalculateDifference(PELMETRADocFont yPELMETRADocFont1, PELMETRADocFont yPELMETRADocFont2)
		{ // CalculateDifference
			// The result starts with nothing specified, so only attributes copied in below show as
			// set; a null second font therefore gives a fully unset font.
			PELMETRADocFont difference = new PELMETRADocFont();
			if (yPELMETRADocFont1 == null)
			{
				// A null first font is compared as an unset font (empty name, size 0,
				// NotSpecified, Color.Empty), so each specified attribute of the second font that
				// differs from those defaults is carried over.
				yPELMETRADocFont1 = PELMETRADocFont.Empty;
			}
			if (yPELMETRADocFont2 != null)
			{
				// An attribute is copied only when the second font sets it and its value differs.
				// In the remarks example both names are Arial, so Name stays unset; 12 against 11
				// copies 11; Strikeout ON against OFF copies OFF; and Bold, unset in f2, is
				// skipped whatever f1 holds.
				if (yPELMETRADocFont2.IsNameSpecified && yPELMETRADocFont1.Name != yPELMETRADocFont2.Name)
				{
					difference.Name = yPELMETRADocFont2.Name;
				}
				if (yPELMETRADocFont2.IsSizeSpecified && yPELMETRADocFont1.SizeInPoints != yPELMETRADocFont2.SizeInPoints)
				{
					difference.SizeInPoints = yPELMETRADocFont2.SizeInPoints;
				}
				if (yPELMETRADocFont2.Bold != E2DocTriState.NotSpecified && yPELMETRADocFont1.Bold != yPELMETRADocFont2.Bold)
				{
					difference.Bold = yPELMETRADocFont2.Bold;
				}
				if (yPELMETRADocFont2.Italic != E2DocTriState.NotSpecified && yPELMETRADocFont1.Italic != yPELMETRADocFont2.Italic)
				{
					difference.Italic = yPELMETRADocFont2.Italic;
				}
				if (yPELMETRADocFont2.Underline != E2DocTriState.NotSpecified && yPELMETRADocFont1.Underline != yPELMETRADocFont2.Underline)
				{
					difference.Underline = yPELMETRADocFont2.Underline;
				}
				if (yPELMETRADocFont2.Strikeout != E2DocTriState.NotSpecified && yPELMETRADocFont1.Strikeout != yPELMETRADocFont2.Strikeout)
				{
					difference.Strikeout = yPELMETRADocFont2.Strikeout;
				}
				if (yPELMETRADocFont2.Color != Color.Empty && yPELMETRADocFont1.Color != yPELMETRADocFont2.Color)
				{
					difference.Color = yPELMETRADocFont2.Color;
				}
			}
			return difference;
		} // CalculateDifference


		/// <summary>
		/// Copies the default font, then overwrites each attribute the override specifies; neither
		/// argument is changed. For example, Arial 10 bold as default with an override of size 14
		/// and Bold OFF gives Arial 14 not bold.
		/// </summary>
		public static PELMETRADocFont MakeMoreSpecificByOverride(PELMETRADocFont yDefaultFont, PELMETRADocFont yOverrideFont)
		{
			// Empty builds a fresh instance on every read, so setting attributes on final cannot
			// touch any other font; with a null default the result holds just the override's
			// specified attributes.
			PELMETRADocFont final = PELMETRADocFont.Empty;

			if (yDefaultFont != null)
			{
				final = new PELMETRADocFont(yDefaultFont);
			}

			if (yOverrideFont != null)
			{
				if (yOverrideFont.IsNameSpecified)
				{
					final.Name = yOverrideFont.Name;

				}
				if (yOverrideFont.IsSizeSpecified)
				{
					final.SizeInPoints = yOverrideFont.SizeInPoints;
				}
				if (yOverrideFont.Bold != E2DocTriState.NotSpecified)
				{
					final.Bold = yOverrideFont.Bold;
				}
				if (yOverrideFont.Italic != E2DocTriState.NotSpecified)
				{
					final.Italic = yOverrideFont.Italic;
				}
				if (yOverrideFont.Underline != E2DocTriState.NotSpecified)
				{
					final.Underline = yOverrideFont.Underline;
				}
				if (yOverrideFont.Strikeout != E2DocTriState.NotSpecified)
				{
					final.Strikeout = yOverrideFont.Strikeout;
				}
				if (yOverrideFont.Color != Color.Empty)
				{
					final.Color = yOverrideFont.Color;
				}
			}

			return final;
		}

		/// <summary>
		/// Checks wether the font is empty.
		/// </summary>
		public bool IsEmpty()
		{
			// Tests the flags rather than the values, so a name set to an empty string or a size
			// set to 0 still makes the font non-empty.
			if (this.IsNameSpecified
				|| this.IsSizeSpecified
				|| this.Bold != E2DocTriState.NotSpecified
				|| this.Italic != E2DocTriState.NotSpecified
				|| this.Underline != E2DocTriState.NotSpecified
				|| this.Strikeout != E2DocTriState.NotSpecified
				|| this.Color != Color.Empty)
			{
				return false;
			}
			return true;
		}

		#endregion

		#region Variables

		/// <summary>
		/// The size of the font.
		/// </summary>
		private int _sizeInPoints = 0;

		/// <summary>
		/// The Name of the font.
		/// </summary>
		private string _name = "";

		/// <summary>
		/// bold-toggle.
		/// </summary>
		private E2DocTriState _bold = E2DocTriState.NotSpecified;

		/// <summary>
		/// italic-toggle.
		/// </summary>
		private E2DocTriState _italic = E2DocTriState.NotSpecified;

		/// <summary>
		/// underline-toggle.
		/// </summary>
		private E2DocTriState _underline = E2DocTriState.NotSpecified;

		/// <summary>
		/// strikeout-toggle.
		/// </summary>
		private E2DocTriState _strikeout = E2DocTriState.NotSpecified;

		/// <summary>
		/// Color of the font.
		/// </summary>
		private Color _color = Color.Empty;

		/// <summary>
		/// These flags tell a deliberate empty name or size 0 apart from an unset one. The Name and
		/// SizeInPoints setters raise them; only the flag properties and Import can lower them
		/// again.
		/// </summary>
		private bool _isNameSpecified = false;
		private bool _isSizeSpecified = false;

		#endregion

		#region Construction

		/// <summary>
		/// Private standard-constructor.
		/// </summary>
		private PELMETRADocFont()
		{ }

		public PELMETRADocFont(XmlNode yNode)
		{
			this.ReadFromXmlNode(yNode);
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="yFont">The font to copy the settings from.</param>
		/// <param name="yColor">The color the copy also.</param>
		public PELMETRADocFont(Font yFont, Color yColor)
		{
			// Name and size become specified through their setters; the color is stored as given,
			// so passing Color.Empty leaves it unset.
			this.Name = yFont.Name;
			this.Color = yColor;
			// Fractional sizes are rounded down, e.g. 10.5 becomes 10.
			this.SizeInPoints = Convert.ToInt32(Math.Floor(yFont.SizeInPoints));

			// Only styles present on the font are set to ON; absent styles stay NotSpecified
			// rather than OFF, so a merge does not override them.
			if (yFont.Bold)
			{
				this.SetFontBold(true);
			}
			if (yFont.Italic)
			{
				this.SetFontItalic(true);
			}
			if (yFont.Underline)
			{
				this.SetFontUnderline(true);
			}
			if (yFont.Strikeout)
			{
				this.SetFontStrikeout(true);
			}
		}

		/// <summary>
		/// Copy-constructor.
		/// </summary>
		/// <param name="yPELMETRADocFont"></param>
		public PELMETRADocFont(PELMETRADocFont yPELMETRADocFont)
		{
			// Each flag is copied after its value because the Name and SizeInPoints setters force
			// the flag to true; swapping the order would turn an unset name or size into a
			// specified one.
			this.Name = yPELMETRADocFont.Name;
			this.IsNameSpecified = yPELMETRADocFont.IsNameSpecified;
			this.SizeInPoints = yPELMETRADocFont.SizeInPoints;
			this.IsSizeSpecified = yPELMETRADocFont.IsSizeSpecified;
			this.Bold = yPELMETRADocFont.Bold;
			this.Italic = yPELMETRADocFont.Italic;
			this.Underline = yPELMETRADocFont.Underline;
			this.Strikeout = yPELMETRADocFont.Strikeout;
			this.Color = yPELMETRADocFont.Color;
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="yName">The name of the font as string.</param>
		public PELMETRADocFont(string yName)
		{
			this.Name = yName;
		}

		/// <summary>
		/// Constructor for an entry of an RTF font table; only the name is taken.
		/// </summary>
		public PELMETRADocFont(CALNETEC.Common.RTF.RTFFont yRTFFont)
			: this(yRTFFont.Name)
		{
		}

		public PELMETRADocFont(CALNETEC.Common.RTF.RTFFont yRTFFont, int ySizeInPoints, Color yColor)
			: this(yRTFFont.Name, ySizeInPoints, yColor)
		{
		}

		/// <summary>
		/// Sets the name and turns ON each style present in yNativeFontStyle; size and the other
		/// styles stay unspecified.
		/// </summary>
		public PELMETRADocFont(string yName, System.Drawing.FontStyle yNativeFontStyle)
		{
			this.Name = yName;
			this.NativeFontStyle = yNativeFontStyle;
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="yName">The name of the font as string.</param>
		/// <param name="ySizeInPoints">The size of the font in points.</param>
		public PELMETRADocFont(string yName, int ySizeInPoints)
		{
			this.Name = yName;
			this.SizeInPoints = ySizeInPoints;
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="yName">The name of the font as string.</param>
		/// <param name="ySizeInPoints">The size of the font in points.</param>
		public PELMETRADocFont(string yName, int ySizeInPoints, Color yColor)
		{
			this.Name = yName;
			this.SizeInPoints = ySizeInPoints;
			this.Color = yColor;
		}

		/// <summary>
		/// Name and size become specified; NotSpecified style arguments leave those styles unset.
		/// </summary>
		public PELMETRADocFont(string yName, int ySizeInPoints, Color yColor
						  , E2DocTriState yBold, E2DocTriState yItalic
						  , E2DocTriState yUnderline, E2DocTriState yStrikeout)
		{
			this.Name = yName;
			this.SizeInPoints = ySizeInPoints;
			this.Color = yColor;
			this.Bold = yBold;
			this.Italic = yItalic;
			this.Underline = yUnderline;
			this.Strikeout = yStrikeout;
		}

		#endregion

		#region Properties

		/// <summary>
		/// Empty-font.
		/// </summary>
		public static PELMETRADocFont Empty
		{
			get
			{
				// A new instance on each call with nothing specified, so IsEmpty returns true for
				// it and callers may change it freely.
				return new PELMETRADocFont();
			}
		}

		/// <summary>
		/// The name of the font.
		/// </summary>
		public string Name
		{ // Name
			get
			{
				return _name;
			}
			set
			{
				// Any assignment, even an empty string, marks the name as specified; SizeInPoints
				// behaves the same way for 0.
				_name = value;
				_isNameSpecified = true;
			}
		} // Name


		public bool IsNameSpecified
		{
			get
			{
				return _isNameSpecified;
			}
			set
			{
				_isNameSpecified = value;
			}
		}

		/// <summary>
		/// The size of the font in points.
		/// </summary>
		public int SizeInPoints
		{ // SizeInPoints
			get
			{
				return _sizeInPoints;
			}
			set
			{
				_sizeInPoints = value;
				_isSizeSpecified = true;
			}
		} // SizeInPoints

		public bool IsSizeSpecified
		{
			get
			{
				return _isSizeSpecified;
			}
			set
			{
				_isSizeSpecified = value;
			}
		}


		/// <summary>
		/// Toggle for bold.
		/// </summary>
		public E2DocTriState Bold
		{ // Bold
			get
			{
				return _bold;
			}
			set
			{
				_bold = value;
			}
		} // Bold


		/// <summary>
		/// Toggle for italic.
		/// </summary>
		public E2DocTriState Italic
		{ // Italic
			get
			{
				return _italic;
			}
			set
			{
				_italic = value;
			}
		} // Italic


		/// <summary>
		/// Toggle for underline.
		/// </summary>
		public E2DocTriState Underline
		{ // Underline
			get
			{
				return _underline;
			}
			set
			{
				_underline = value;
			}
		} // Underline


		/// <summary>
		/// Toggle for strikeout.
		/// </summary>
		public E2DocTriState Strikeout
		{ // Strikeout
			get
			{
				return _strikeout;
			}
			set
			{
				_strikeout = value;
			}
		} // Strikeout


		/// <summary>
		/// Color.
		/// </summary>
		public Color Color
		{ // Color
			get
			{
				return _color;
			}
			set
			{
				_color = value;
			}
		} // Color

		#endregion

		#region Methods

		/// <summary>
		/// These helpers store an explicit ON or OFF, never NotSpecified; only assigning the
		/// property directly can return a style to unset.
		/// </summary>
		public void SetFontBold(bool yOnOff)
		{
			this.Bold = (yOnOff ? E2DocTriState.ON : E2DocTriState.OFF);
		}


		public void SetFontItalic(bool yOnOff)
		{
			this.Italic = (yOnOff ? E2DocTriState.ON : E2DocTriState.OFF);
		}

		public void SetFontUnderline(bool yOnOff)
		{
			this.Underline = (yOnOff ? E2DocTriState.ON : E2DocTriState.OFF);
		}

		public void SetFontStrikeout(bool yOnOff)
		{
			this.Strikeout = (yOnOff ? E2DocTriState.ON : E2DocTriState.OFF);
		}

		#region IXmlNodeSaveable members -----------------------------------------------------------

		public void ReadFromXmlNode(XmlNode yNode)
		{
			// Name and size are assigned before their flags because the setters raise the flags;
			// the flag reads that follow restore the stored state, and a missing flag attribute
			// means not specified.
			this.Name = XmlHelper.GetAttributeValue("Name", "", yNode);
			this.IsNameSpecified = XmlHelper.GetAttributeValue("IsNameSpecified", false, yNode);

			this.SizeInPoints = XmlHelper.GetAttributeValue("SizeInPoints", 0, yNode);
			this.IsSizeSpecified = XmlHelper.GetAttributeValue("IsSizeSpecified", false, yNode);

			this.Bold = XmlHelper.GetAttributeValue("Bold", E2DocTriState.NotSpecified, yNode);
			this.Italic = XmlHelper.GetAttributeValue("Italic", E2DocTriState.NotSpecified, yNode);
			this.Underline = XmlHelper.GetAttributeValue("Underline", E2DocTriState.NotSpecified, yNode);
			this.Strikeout = XmlHelper.GetAttributeValue("Strikeout", E2DocTriState.NotSpecified, yNode);

			// A missing ColorEmpty attribute counts as false, so the color is rebuilt from its
			// component attributes, which default to opaque black (A 255, R, G and B 0) when
			// absent.
			if (XmlHelper.GetAttributeValue("ColorEmpty", false, yNode))
			{
				_color = Color.Empty;
			}
			else
			{
				int A = XmlHelper.GetAttributeValue("ColorA", 255, yNode);
				int R = XmlHelper.GetAttributeValue("ColorR", 0, yNode);
				int G = XmlHelper.GetAttributeValue("ColorG", 0, yNode);
				int B = XmlHelper.GetAttributeValue("ColorB", 0, yNode);

				_color = Color.FromArgb(A, R, G, B);
			}
		}

		public void WriteToXmlNode(XmlNode yNode, XmlDocument yDocument)
		{
			// Values and specified flags are written as separate attributes so that
			// ReadFromXmlNode can restore an unset name or size exactly.
			XmlHelper.SetAttributeValue("Name", this.Name, yNode, yDocument);
			XmlHelper.SetAttributeValue("IsNameSpecified", this.IsNameSpecified, yNode, yDocument);

			XmlHelper.SetAttributeValue("SizeInPoints", this.SizeInPoints, yNode, yDocument);
			XmlHelper.SetAttributeValue("IsSizeSpecified", this.IsSizeSpecified, yNode, yDocument);

			XmlHelper.SetAttributeValue("Bold", this.Bold, yNode, yDocument);
			XmlHelper.SetAttributeValue("Italic", this.Italic, yNode, yDocument);
			XmlHelper.SetAttributeValue("Underline", this.Underline, yNode, yDocument);
			XmlHelper.SetAttributeValue("Strikeout", this.Strikeout, yNode, yDocument);

			// ColorEmpty is always written, and the components only for a set color; without this
			// flag an empty color would read back as opaque black.
			XmlHelper.SetAttributeValue("ColorEmpty", (this.Color == Color.Empty), yNode, yDocument);
			if (this.Color != Color.Empty)
			{
				XmlHelper.SetAttributeValue("ColorA", this.Color.A, yNode, yDocument);
				XmlHelper.SetAttributeValue("ColorR", this.Color.R, yNode, yDocument);
				XmlHelper.SetAttributeValue("ColorG", this.Color.G, yNode, yDocument);
				XmlHelper.SetAttributeValue("ColorB", this.Color.B, yNode, yDocument);
			}
		}

		#endregion // IXmlNodeSaveable's members ---------------------------------------------------

		/// <summary>
		/// Copies every field, flags included, by writing the fields directly so the setters cannot
		/// raise flags; a null argument leaves this font unchanged.
		/// </summary>
		public void Import(PELMETRADocFont yOtherObject)
		{
			if (yOtherObject == null)
			{
				return;
			}

			this._name = yOtherObject._name;
			this._sizeInPoints = yOtherObject._sizeInPoints;
			this._bold = yOtherObject._bold;
			this._italic = yOtherObject._italic;
			this._underline = yOtherObject._underline;
			this._strikeout = yOtherObject._strikeout;
			this._isNameSpecified = yOtherObject._isNameSpecified;
			this._isSizeSpecified = yOtherObject._isSizeSpecified;
			this._color = yOtherObject._color;
		}

		/// <summary>
		/// Only ON adds a FontStyle flag, so OFF and NotSpecified both read as absent. The setter
		/// only turns styles ON and never OFF, so assigning Regular changes nothing and styles
		/// already ON stay ON.
		/// </summary>
		public System.Drawing.FontStyle NativeFontStyle
		{
			get
			{
				System.Drawing.FontStyle style = FontStyle.Regular;
				if (this.Bold == E2DocTriState.ON)
				{
					style |= System.Drawing.FontStyle.Bold;
				}
				if (this.Italic == E2DocTriState.ON)
				{
					style |= System.Drawing.FontStyle.Italic;
				}
				if (this.Underline == E2DocTriState.ON)
				{
					style |= System.Drawing.FontStyle.Underline;
				}
				if (this.Strikeout == E2DocTriState.ON)
				{
					style |= System.Drawing.FontStyle.Strikeout;
				}
				return style;
			}
			set
			{
				if ((value & System.Drawing.FontStyle.Bold) == System.Drawing.FontStyle.Bold)
				{
					this.Bold = E2DocTriState.ON;
				}
				if ((value & System.Drawing.FontStyle.Italic) == System.Drawing.FontStyle.Italic)
				{
					this.Italic = E2DocTriState.ON;
				}
				if ((value & System.Drawing.FontStyle.Underline) == System.Drawing.FontStyle.Underline)
				{
					this.Underline = E2DocTriState.ON;
				}
				if ((value & System.Drawing.FontStyle.Strikeout) == System.Drawing.FontStyle.Strikeout)
				{
					this.Strikeout = E2DocTriState.ON;
				}
			}
		}



		#endregion
	} // class
	#endregion
} // namespace
