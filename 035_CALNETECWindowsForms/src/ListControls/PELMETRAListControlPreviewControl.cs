/*
 * Declares the preview item event handler and the contract a preview control fulfils. The control
 * claims responsibility for an item, has separate prepare, load and show steps for its preview in
 * a context, clears it, and learns its parent's dock style.
 */
#region Using Statements
using System;
using System.Windows.Forms;
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC.Windows.Forms.Previews;
using CALNETEC.Windows.Forms.ListViews;
#endregion

namespace CALNETEC.Windows.Forms.ListControls {

	public delegate void PELMETRAPreviewListViewItemEventHandler( object sender, PELMETRAPreviewListViewItemEventArgs e );

	public interface IE2KListControlPreviewControl {
		Boolean IsResponsible( PELMETRAListViewItemBase yItem );
		bool PreparePreview( PELMETRAListViewItemBase yItem, PELMETRAPreviewContext yContext );
		bool LoadPreview( PELMETRAListViewItemBase yItem, PELMETRAPreviewContext yContext );
		bool ShowPreview( PELMETRAListViewItemBase yItem, PELMETRAPreviewContext yContext );
		void ClearPreview();
		void AnnounceParentDock( DockStyle yDock );

	}
	
}
