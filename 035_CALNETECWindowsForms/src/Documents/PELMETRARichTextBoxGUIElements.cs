/*
 * Flag enums naming the optional parts of a document editor, and PELMETRADocumentConfig, which
 * stores one set of each plus three rich-text style sets and answers yes-or-no queries on them.
 * Every Can method masks one stored set with a single flag and compares the result to that flag,
 * so it returns true when that flag is present, whatever else is set. A whole configuration can be
 * written at once through PELMETRASetGUICapabilities or one set at a time through the properties.
 */
using System;
using CALNETEC.Windows.Forms.RTFTextBoxes;
using CALNETEC.Windows.Forms.ToolStrips;
using WF=System.Windows.Forms;

namespace CALNETEC.Windows.Forms.Documents
{
	/// <summary>
	/// Single-bit values 1, 2 and 4, so they combine freely; All is 7.
	/// </summary>
	[Flags]
	public enum PELMETRADocumentGUIAvailableElements
	{
		MenuStrip = 1,
		ContextMenu = 2,
		StatusStrip = 4,
		All = MenuStrip | ContextMenu | StatusStrip,
	}

	/// <summary>
	/// Single-bit values up to 32; there is no All or None member, so a full set is the combination
	/// 63 and zero means no menu parts.
	/// </summary>
	[Flags]
	public enum PELMETRADocumentMenuAvailableElements
	{
		FontDialog = 1,
		FontNameCombo = 2,
		FontSizeCombo = 4,
		FontSizeButtons = 8,
		FormatButtons = 16,
		MarkDown = 32,
	}

	/// <summary>
	/// None is zero, so a default value has no extra menu parts.
	/// </summary>
	[Flags]
	public enum PELMETRADocumentMenuExtendedElements
	{
		None = 0,
		EditRegion = 1,
	}

	/// <summary>
	/// All combines the five status parts into 31.
	/// </summary>
	[Flags]
	public enum PELMETRADocumentStatusAvailableElements
	{
		ZoomFactor = 1,
		LockStatus = 2,
		TextWidth = 4,
		CaretPosition = 8,
		Text = 16,
		All = ZoomFactor | LockStatus | TextWidth | CaretPosition | Text,
	}

	/// <summary>
	/// None is zero; CheckCharset, DocumentTags, Gendering and UDVVariable are the bits 1, 2, 4 and
	/// 8.
	/// </summary>
	[Flags]
	public enum PELMETRADocumentSideBarElements
	{
		None = 0,
		CheckCharset = 1,
		DocumentTags = 2,
		Gendering = 4,
		UDVVariable = 8,
	}

	/// <summary>
	/// Records which editor features are offered. A new instance has every set empty, so every Can
	/// query returns false until PELMETRASetGUICapabilities or the properties fill it in.
	/// </summary>
	[Serializable]
	public class PELMETRADocumentConfig
	{
		private PELMETRADocumentGUIAvailableElements _avaliableGUIElements;
		private PELMETRADocumentMenuAvailableElements _avaliableMenuElements;
		private PELMETRADocumentMenuExtendedElements _availableExtendedMenuElements;
		private PELMETRADocumentStatusAvailableElements _avaliableStatusElements;
		private PELMETRADocumentSideBarElements _availableSideBarElements;
		private PELMETRARichTextBoxFontStyles _availableFontStyles;
		private PELMETRARichTextBoxAlignmentStyles _availableAlignmentStyles;
		private PELMETRARichTextBoxExtendedStyles _availableExtendedStyles;

		public PELMETRADocumentConfig()
		{
		}

		/// <summary>
		/// Replaces all eight sets in one call and is the only way shown to set the side-bar set.
		/// Alignment styles come before font styles in the parameter list, which differs from the
		/// order of the fields, so positional callers must follow this order.
		/// </summary>
		public void PELMETRASetGUICapabilities( PELMETRADocumentGUIAvailableElements yAvailableGUIElements, PELMETRADocumentMenuAvailableElements yAvailableMenuElements, PELMETRADocumentMenuExtendedElements yExtendedMenuElements, PELMETRADocumentStatusAvailableElements yAvailableStatusElements, PELMETRADocumentSideBarElements yAvailableSideBarElements, PELMETRARichTextBoxAlignmentStyles yAligmentStyles, PELMETRARichTextBoxFontStyles yFontStyles, PELMETRARichTextBoxExtendedStyles yExtendedStyles )
		{
			_avaliableGUIElements = yAvailableGUIElements;
			_avaliableMenuElements = yAvailableMenuElements;
			_availableExtendedMenuElements = yExtendedMenuElements;
			_avaliableStatusElements = yAvailableStatusElements;
			_availableSideBarElements = yAvailableSideBarElements;
			_availableAlignmentStyles = yAligmentStyles;
			_availableFontStyles = yFontStyles;
			_availableExtendedStyles = yExtendedStyles;
		}

		/// <summary>
		/// With MenuStrip and StatusStrip set the stored value is 5: 5 &amp; 1 equals 1, so this is
		/// true, while 5 &amp; 2 is 0, so the context-menu query is false.
		/// </summary>
		public bool PELMETRACanMenuStrip()
		{
			return ( _avaliableGUIElements & PELMETRADocumentGUIAvailableElements.MenuStrip ) == PELMETRADocumentGUIAvailableElements.MenuStrip;
		}

		public bool PELMETRACanContextMenu()
		{
			return ( _avaliableGUIElements & PELMETRADocumentGUIAvailableElements.ContextMenu ) == PELMETRADocumentGUIAvailableElements.ContextMenu;
		}

		public bool PELMETRACanStatusStrip()
		{
			return ( _avaliableGUIElements & PELMETRADocumentGUIAvailableElements.StatusStrip ) == PELMETRADocumentGUIAvailableElements.StatusStrip;
		}

		/// <summary>
		/// The status queries read only the status set; the All member makes all five of them true.
		/// </summary>
		public bool PELMETRACanStatusZoomFactor()
		{
			return ( _avaliableStatusElements & PELMETRADocumentStatusAvailableElements.ZoomFactor ) == PELMETRADocumentStatusAvailableElements.ZoomFactor;
		}

		public bool PELMETRACanStatusLockStatus()
		{
			return ( _avaliableStatusElements & PELMETRADocumentStatusAvailableElements.LockStatus ) == PELMETRADocumentStatusAvailableElements.LockStatus;
		}

		public bool PELMETRACanStatusTextWidth()
		{
			return ( _avaliableStatusElements & PELMETRADocumentStatusAvailableElements.TextWidth ) == PELMETRADocumentStatusAvailableElements.TextWidth;
		}

		public bool PELMETRACanStatusCaretPosition()
		{
			return ( _avaliableStatusElements & PELMETRADocumentStatusAvailableElements.CaretPosition ) == PELMETRADocumentStatusAvailableElements.CaretPosition;
		}

		public bool PELMETRACanStatusText()
		{
			return ( _avaliableStatusElements & PELMETRADocumentStatusAvailableElements.Text ) == PELMETRADocumentStatusAvailableElements.Text;
		}

		/// <summary>
		/// Reads the extended-menu set, which so far has the single flag EditRegion.
		/// </summary>
		public bool PELMETRACanEditRegion()
		{
			return ( _availableExtendedMenuElements & PELMETRADocumentMenuExtendedElements.EditRegion ) == PELMETRADocumentMenuExtendedElements.EditRegion;
		}

		/// <summary>
		/// The side-bar queries stay false unless PELMETRASetGUICapabilities set the side-bar
		/// flags.
		/// </summary>
		public bool PELMETRACanCheckCharset()
		{
			return ( _availableSideBarElements & PELMETRADocumentSideBarElements.CheckCharset ) == PELMETRADocumentSideBarElements.CheckCharset;
		}

		public bool PELMETRACanDocumentTags()
		{
			return ( _availableSideBarElements & PELMETRADocumentSideBarElements.DocumentTags ) == PELMETRADocumentSideBarElements.DocumentTags;
		}

		public bool PELMETRACanGendering()
		{
			return ( _availableSideBarElements & PELMETRADocumentSideBarElements.Gendering ) == PELMETRADocumentSideBarElements.Gendering;
		}

		public bool PELMETRACanUDVVariable()
		{
			return ( _availableSideBarElements & PELMETRADocumentSideBarElements.UDVVariable ) == PELMETRADocumentSideBarElements.UDVVariable;
		}

		/// <summary>
		/// The font-dialog, combo and button queries read the menu set.
		/// </summary>
		public bool PELMETRACanFontDialog()
		{
			return ( _avaliableMenuElements & PELMETRADocumentMenuAvailableElements.FontDialog ) == PELMETRADocumentMenuAvailableElements.FontDialog;
		}

		public bool PELMETRACanFontNameCombo()
		{
			return ( _avaliableMenuElements & PELMETRADocumentMenuAvailableElements.FontNameCombo ) == PELMETRADocumentMenuAvailableElements.FontNameCombo;
		}

		public bool PELMETRACanFontSizeCombo()
		{
			return ( _avaliableMenuElements & PELMETRADocumentMenuAvailableElements.FontSizeCombo ) == PELMETRADocumentMenuAvailableElements.FontSizeCombo;
		}

		public bool PELMETRACanFontSizeButtons()
		{
			return ( _avaliableMenuElements & PELMETRADocumentMenuAvailableElements.FontSizeButtons ) == PELMETRADocumentMenuAvailableElements.FontSizeButtons;
		}

		public bool PELMETRACanFormatButtons()
		{
			return ( _avaliableMenuElements & PELMETRADocumentMenuAvailableElements.FormatButtons ) == PELMETRADocumentMenuAvailableElements.FormatButtons;
		}

		/// <summary>
		/// The font-style queries compare against the flag itself, so if a style member spans
		/// several bits, every one of them must be set for a true result.
		/// </summary>
		public bool PELMETRACanSubscript()
		{
			return ( _availableFontStyles & PELMETRARichTextBoxFontStyles.Subscript ) == PELMETRARichTextBoxFontStyles.Subscript;
		}

		public bool PELMETRACanSuperscript()
		{
			return ( _availableFontStyles & PELMETRARichTextBoxFontStyles.Superscript ) == PELMETRARichTextBoxFontStyles.Superscript;
		}

		public bool PELMETRACanStrikeout()
		{
			return ( _availableFontStyles & PELMETRARichTextBoxFontStyles.Strikeout ) == PELMETRARichTextBoxFontStyles.Strikeout;
		}

		public bool PELMETRACanUnderline()
		{
			return ( _availableFontStyles & PELMETRARichTextBoxFontStyles.Underline ) == PELMETRARichTextBoxFontStyles.Underline;
		}

		public bool PELMETRACanItalics()
		{
			return ( _availableFontStyles & PELMETRARichTextBoxFontStyles.Italic ) == PELMETRARichTextBoxFontStyles.Italic;
		}

		public bool PELMETRACanBold()
		{
			return ( _availableFontStyles & PELMETRARichTextBoxFontStyles.Bold ) == PELMETRARichTextBoxFontStyles.Bold;
		}

		/// <summary>
		/// The alignment queries read the alignment set given to PELMETRASetGUICapabilities or
		/// AvailAbleAlignmentStyles.
		/// </summary>
		public bool PELMETRACanAlignLeft()
		{
			return ( _availableAlignmentStyles & PELMETRARichTextBoxAlignmentStyles.Left ) == PELMETRARichTextBoxAlignmentStyles.Left;
		}

		public bool PELMETRACanAlignCenter()
		{
			return ( _availableAlignmentStyles & PELMETRARichTextBoxAlignmentStyles.Center ) == PELMETRARichTextBoxAlignmentStyles.Center;
		}

		public bool PELMETRACanAlignRight()
		{
			return ( _availableAlignmentStyles & PELMETRARichTextBoxAlignmentStyles.Right ) == PELMETRARichTextBoxAlignmentStyles.Right;
		}

		public bool PELMETRACanAlignJustify()
		{
			return ( _availableAlignmentStyles & PELMETRARichTextBoxAlignmentStyles.Justify ) == PELMETRARichTextBoxAlignmentStyles.Justify;
		}

		/// <summary>
		/// Bullets and both color features come from the extended-style set, not from the menu set.
		/// </summary>
		public bool PELMETRACanBullets()
		{
			return ( _availableExtendedStyles & PELMETRARichTextBoxExtendedStyles.Bullets ) == PELMETRARichTextBoxExtendedStyles.Bullets;
		}

		public bool PELMETRACanForeColor()
		{
			return ( _availableExtendedStyles & PELMETRARichTextBoxExtendedStyles.ForeColor ) == PELMETRARichTextBoxExtendedStyles.ForeColor;
		}

		public bool PELMETRACanBackColor()
		{
			return ( _availableExtendedStyles & PELMETRARichTextBoxExtendedStyles.BackColor ) == PELMETRARichTextBoxExtendedStyles.BackColor;
		}

		/// <summary>
		/// MarkDown belongs to the menu set even though it is queried after the style methods.
		/// </summary>
		public bool PELMETRACanMarkDown()
		{
			return ( _avaliableMenuElements & PELMETRADocumentMenuAvailableElements.MarkDown ) == PELMETRADocumentMenuAvailableElements.MarkDown;
		}

		/// <summary>
		/// There is no property for the side-bar set, so it can only be set through
		/// PELMETRASetGUICapabilities.
		/// </summary>
		public PELMETRADocumentGUIAvailableElements AvaliableGUIElements
		{
			get { return _avaliableGUIElements; }
			set { _avaliableGUIElements = value; }
		}

		/// <summary>
		/// Each property reads or replaces one whole set; to add one flag, combine it with the
		/// current value, for example the current menu set OR MarkDown.
		/// </summary>
		public PELMETRADocumentMenuAvailableElements AvaliableMenuElements
		{
			get { return _avaliableMenuElements; }
			set { _avaliableMenuElements = value; }
		}

		public PELMETRADocumentMenuExtendedElements ExtendedMenuElements
		{
			get { return _availableExtendedMenuElements; }
			set { _availableExtendedMenuElements = value; }
		}

		public PELMETRADocumentStatusAvailableElements AvaliableStatusElements
		{
			get { return _avaliableStatusElements; }
			set { _avaliableStatusElements = value; }
		}

		/// <summary>
		/// Backs the Subscript through Bold queries.
		/// </summary>
		public PELMETRARichTextBoxFontStyles AvailAbleFontStyles
		{
			get { return _availableFontStyles; }
			set { _availableFontStyles = value; }
		}

		public PELMETRARichTextBoxAlignmentStyles AvailAbleAlignmentStyles
		{
			get { return _availableAlignmentStyles; }
			set { _availableAlignmentStyles = value; }
		}

		public PELMETRARichTextBoxExtendedStyles AvailAbleExtendedStyles
		{
			get { return _availableExtendedStyles; }
			set { _availableExtendedStyles = value; }
		}
	}
}
