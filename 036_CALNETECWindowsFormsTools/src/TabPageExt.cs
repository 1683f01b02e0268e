/*
 * Declares TabPageExt, a TabPageAdv subclass that adds no behaviour; each of its three
 * constructors passes its arguments unchanged to the matching base constructor.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;

namespace CALNETEC.Windows.Forms.Tools
{
	[Obsolete("The TabPageExt type will soon be replaced with the TabPageAdv for consistency in naming in our library. Please replace all occurances of TabPageExt with TabPageAdv in your app.")]
	[ToolboxItem(false)]
	public class TabPageExt : TabPageAdv 
	{
		public TabPageExt()
		{
		}
		public TabPageExt(ITabData tabData, ITabPanelDefaultProperties tabPanelDefaultProperties) : base(tabData, tabPanelDefaultProperties)
		{
		}
		public TabPageExt( string label ) : base(label)
		{
		}
	}
}
