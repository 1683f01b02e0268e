using System.ComponentModel;
using CALNETEC.Windows.Forms;
using CALNETEC.Documentation;

namespace CALNETEC.Windows.Forms.Tools
{
	/// <summary>
	/// DockTabPage is a placeholder which is used as an storage unit for the docking, when the visible interface is created.
	/// This type cannot be directly created
	/// </summary>
	[ToolboxItem(false)]
    [DesignTimeVisible(false)]
	[DocumentationExclude()]
	public class DockTabPage : TabPageAdv
	{
		/// <summary>
		/// Reference to the dock host controller the DockTabPage is used in
		/// </summary>
		public DockHostController dhcClient = null;
		/// <summary>
		/// Creates a new DockTabPage. .
		/// </summary>
		public DockTabPage( DockHostController dhc, string text, int imgindex ) 
			: base() 
		{ 
			dhcClient = dhc;
			Text = text;
			ImageIndex = imgindex;
		    // The counter is shared by all pages, so the first gets "DockTabPage_1" and later ones
		    // count up.
		    nNamingCount ++;
            this.Name = "DockTabPage_" + nNamingCount.ToString();
		}

		protected static int nNamingCount = 0;

		/// <summary>
		/// Does nothing, so the base class never creates a window handle and the page only holds
		/// docked panels.
		/// </summary>
		protected override void CreateHandle()
		{
		}
		
		/// <summary>
		/// Gets called on dispose - removes references to the DHC
		/// </summary>
		protected override void Dispose( bool bdisposing )
		{
			if( bdisposing && dhcClient != null )
			{
				dhcClient = null;
			}
			base.Dispose( bdisposing );
		}
	}
}
