/*
 * A list control set up for document tags. Its columns come from a blank
 * PELMETRADocumentTagListViewItem, and it uses native drag and drop, virtual mode with an image
 * cache, and item tooltips. All of this is set up only when CALNETECRunMode.Active is true.
 */
using System.Windows.Forms;
//
using CALNETEC.Common;
using CALNETEC.Windows.Forms.ListControls;
using CALNETEC.Windows.Forms.ListViews;
using CALNETEC;
//
namespace CALNETEC.Windows.Forms.DocumentTags
{
	/// <summary>
	/// 
	/// </summary>
	public class PELMETRADocumentTagListControl : PELMETRAListControl
	{
		#region Constructors (1) 

		/// <summary>
		/// 
		/// </summary>
		public PELMETRADocumentTagListControl()
		{
			if (CALNETECRunMode.Active)
			{
				// The blank item is created only so that its ApplyColumnHeaders can add the eight
				// tag columns to this control.
				this.PELMETRAApplyColumnHeadersFrom(new PELMETRADocumentTagListViewItem(), true);

				this.PELMETRAConfig.DragDropSupport = PELMETRAListViewDragDropSupport.Native;

				this.VirtualMode = true;
				this.UseImageCache = true;
				
				// Lets the section-name tooltip set on each descriptor row appear.
				this.ListView.ShowItemToolTips = true;
				this.Name = "PELMETRADocumentTagListControl";
			}
		}

		#endregion Constructors 
	}
}
