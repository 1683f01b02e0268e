/*
 * Defines the drag-over actions, item kinds and event handler signatures for flow layout items. It
 * also declares the contract each item's panel control fulfils: it exposes text, image and its
 * item, sizes itself, paints hover and pressed states, and refreshes either fully or just its
 * image.
 */
#region Using Directives
using System;
using System.Drawing;
#endregion

namespace CALNETEC.Windows.Forms.FlowLayoutItems {

	[Serializable]
	public enum PELMETRAFlowLayoutButtonDragOverAction {
		None				= 0,
		HighlightItemOnly	= 1,
		PerformSelectItem	= 2,
		PerformButtonClick	= 3,
	}

	public delegate void PELMETRAFlowLayoutItemCancelEventHandler( object sender, PELMETRAFlowLayoutItemCancelEventArgs e );

	public delegate void PELMETRAFlowLayoutItemEventHandler( object sender, PELMETRAFlowLayoutItemEventArgs e );

	[Serializable]
	public enum PELMETRAFlowLayoutItemTyp {
		Undefiniert			= 0,
		Label				= 1,
		Button				= 2,
		FlatButton			= 3,
		FlatStatedButton	= 4,
		LinkLabel			= 5,
	}

	public delegate void PELMETRAFlowLayoutItemsDragEventHandler( object sender, PELMETRAFlowLayoutItemsDragEventArgs e );

	public delegate void PELMETRAFlowLayoutItemsEventHandler( object sender, PELMETRAFlowLayoutItemsEventArgs e );

	public interface IE2KFlowLayoutItemPanelControl {
		string Name { get; set; }
		string Text { get; set; }
		Image Image { get; set; }
		ContentAlignment ImageAlign { get; set; }
		PELMETRAFlowLayoutItem Item { get; set; }
		PELMETRAFlowLayoutItemControlBaseStyle Style { get; }

		bool IsSelectable();
		void CalculateSize();
		void PerformClick();
		/// <summary>
		/// The two flags describe mouse-over and mouse-down, giving four combinations that the
		/// control maps to a back colour.
		/// </summary>
		void SetBackColor( bool yMouseOver, bool yMouseDown );
		void RefreshItem();
		void RefreshImageOnly();
	}

}
