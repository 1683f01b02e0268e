using System;

namespace CALNETEC.Windows.Forms.SideBars
{
	/// <summary>
	/// A custom descriptor that is used when drag and dropping sidebars from a cmdbar onto the sidebar
	/// </summary>
	[Serializable]
	public class PELMETRASideBarDragDropDescriptor
	{
		/// <summary>
		/// Either reference may be null; no check is made here.
		/// </summary>
		private PELMETRASideBar _sideBar;
		
		private PELMETRASideBarGroupPanel _sideBarGroup;

		/// <summary>
		/// Initializes a new instance of the <see cref="PELMETRASideBarDragDropDescriptor"/> class.
		/// </summary>
		/// <param name="ySideBar">
		/// The y side bar.
		/// </param>
		/// <param name="ySideBarGroup">
		/// The y side bar group.
		/// </param>
		public PELMETRASideBarDragDropDescriptor(PELMETRASideBar ySideBar, PELMETRASideBarGroupPanel ySideBarGroup)
		{
			_sideBar = ySideBar;
			_sideBarGroup = ySideBarGroup;
		}

		/// <summary>
		/// Gets the side bar.
		/// </summary>
		/// <value>The side bar.</value>
		public PELMETRASideBar SideBar
		{
			get
			{
				return _sideBar;
			}
		}

		/// <summary>
		/// Gets the side bar group.
		/// </summary>
		/// <value>The side bar group.</value>
		public PELMETRASideBarGroupPanel SideBarGroup
		{
			get
			{
				return _sideBarGroup;
			}
		}
	}
}
