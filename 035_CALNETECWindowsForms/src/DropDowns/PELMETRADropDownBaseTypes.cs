#region Using Directives
using System;
using System.Windows.Forms;
using CALNETEC.Common;
using CALNETEC.Windows.Forms.Fonts;
#endregion

namespace CALNETEC.Windows.Forms.DropDowns {
	/// <summary>
	/// Bit flags: combine with |. None is 0, so testing it with HasFlag is always true.
	/// </summary>
	[Serializable]
	[Flags]
	public enum PELMETRADropDownBoxDrawStyles {
		None						= 0x00000000, // no draw style needed
		CreateClientLabel			= 0x00000001,
		RenderTextInOnPaint			= 0x00000002,
		RenderPromptTextInOnPaint	= 0x00000004,
		RenderFocusRectangle		= 0x00000008,
		/// <summary>
		/// Only useful together with CreateClientLabel, because the highlight is drawn after the
		/// label so that it covers it.
		/// </summary>
		DrawFullBoundsHighlight		= 0x00000010, //Painting in OnPaint, ist needed in Form Edit like 700, because of: Draw the highlight after creating the client label (to cover the label) 
		DrawDropDownPortion			= 0x00000020, // Draws the DropDown Button like ComboBox or In OnRender paint, BackControlThemeManually
		/// <summary>
		/// Shorthand for the three text and focus flags. Adding a rendering flag here changes every
		/// caller that uses this value.
		/// </summary>
		AllTextAndFocusRendering	= RenderTextInOnPaint | RenderPromptTextInOnPaint | RenderFocusRectangle,
	}

	/// <summary>
	/// Legt die Richtung des DropDowns fest
	/// </summary>
	[Serializable]
	public enum PELMETRADropDownDirection {
		/// <summary>
		/// Down is 0, so it is the default for an unset field.
		/// </summary>
		Down,
		Up,
	}

	/// <summary>
	/// Delegate zur Benachrichtung über Änderungen an DropDownEditMask Form.
	/// </summary>
	public delegate void PELMETRADropDownFormEventHandler( object sender, PELMETRADropDownFormEventArgs e );

	/// <summary>
	/// Legt die Position des DropDowns in Bezug auf das Textfeld fest
	/// </summary>
	[Serializable]
	public enum PELMETRADropDownPosition {
		/// <summary>
		/// Below is 0, so it is the default for an unset field.
		/// </summary>
		Below,
		Above,
	}

	/// <summary>
	/// Legt den Stil der Selektion in einer Liste fest.
	/// </summary>
	[Serializable]
	public enum PELMETRADropDownSelectionStyle {
		SingleSelection,
		CheckBoxes
	}

	/// <summary>
	/// Flags festlegen wie die Daten abgefragt und übergeben werden können
	/// </summary>
	[Serializable]
	[Flags]
	public enum PELMETRADropDownSetDataSourceFlags {
		/// <summary>
		/// None is 0, so the default call neither keeps the selection nor sets any other option.
		/// </summary>
		None = 0x00000000,
		/// <summary>
		/// Asks the drop-down to keep the current selection when a new data source is set.
		/// </summary>
		PreserveSelection = 0x00000001,
	}

	[Serializable]
	public enum PELMETRAListBoxDrawMode
	{
		/// <summary>
		/// Simple is 0, so it is the default for an unset field.
		/// </summary>
		Simple,
		Advanced,
		Imaged
	}

	[Serializable]
	public enum PELMETRAListMouseBehaviour
	{
		/// <summary>
		/// SingleClick is 0, so it is the default for an unset field.
		/// </summary>
		SingleClick,
		DoubleClick
	}

	/// <summary>
	/// Delegate zum Abrufen der Daten for das Suchielisten-Dropdown.
	/// </summary>
	public delegate void PELMETRASearchListDropDownFetchDataHandler( object sender, PELMETRASearchListDropDownFetchDataArgs e );

	/// <summary>
	/// Event signatures used by the multi tab page, time range and time value controls.
	/// </summary>
	public delegate void PELMETRAMultiTabPageEventHandler( object sender, PELMETRAMultiTabPageEventArgs e );

	public delegate void PELMETRATimeRangeEventHandler( object sender, PELMETRATimeRangeEventArgs e );

	public delegate void TimeValueEventHandler( object sender, TimeValueEventArgs e );

	public delegate void DateValueEventHandler( object sender, DateValueEventArgs e );

}
