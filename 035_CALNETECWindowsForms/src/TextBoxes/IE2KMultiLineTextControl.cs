/*
 * Extends the multiline text box contract with toolbar, status strip, rulers, fonts, context menu,
 * drag-drop, tag provider and read-only colour settings.
 */
using System;
using System.Drawing;

namespace CALNETEC.Windows.Forms.TextBoxes
{
	public interface IE2KMultiLineTextControl : IE2KMultiLineTextBox
	{
		/// <summary>
		/// ToolBarVisible takes visibility flags, while ToolBarItemsVisible takes item flags such
		/// as Standard.
		/// </summary>
		PELMETRAMultiLineTextToolbarVisibility ToolBarVisible { get; set; }

		PELMETRAMultiLineTextToolBarItems ToolBarItemsVisible { get; set; }
		
		Boolean ShowStatusStrip { get; set; }
		
		Boolean ShowVerticalRuler { get; set; }
		Boolean ShowHorizontalRuler { get; set; }

		/// <summary>
		/// The font comes from a fixed enum; its size is a separate int.
		/// </summary>
		PELMETRAMultiLineFonts TextFont { get; set; }
		int TextFontSize { get; set; }

		Boolean SelectOnEnter { get; set;  }

		Boolean AttachToEditContextMenu { get; set; }

		Boolean UsePrivatePELMETRAContextMenuEditText { get; set; }

		PELMETRATextBoxContextMenuStyle UsePrivatePELMETRAContextMenuTextStyle { get; set; }

		Boolean UseTextDragDropHandling { get; set; }

		Boolean UseDocumentTagContextProvider { get; set; }

		Color ReadOnlyForeColor { get; set; }
		Color ReadOnlyBackColor {get; set; }
	}
}
