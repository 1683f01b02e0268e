/*
 * Declares the parent side of a popup: alignment-based placement, border overlap cues, the parent
 * control, and notifications when a child closes.
 */
using System.Windows.Forms;
using System.Drawing;
using CALNETEC.Documentation;


namespace CALNETEC.Windows.Forms.Tools.XPMenus
{
	[DocumentationExclude]
	public interface IDropDownItem
	{
		void ChildClosing(IPopupChild childUI, PopupCloseType popupCloseType);
		/// <summary>
		/// Takes the previous alignment, returns the location, and passes the chosen alignment back
		/// through the out parameter.
		/// </summary>
		Point GetLocationForPopupAlignment(PopupRelativeAlignment prevAlign, 
			out PopupRelativeAlignment newAlign);
		
		// returns the popupPosition in which to have the region close.
		Point[] GetBorderOverlapCue(PopupRelativeAlignment rAlign);
		Control GetPopupParentControl();
		void AfterChildClosing();
	}
}
