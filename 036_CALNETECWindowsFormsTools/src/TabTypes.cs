using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms.Tools
{
	// Types of the tab controls, named by the tab interfaces and event handler delegates of this
	// library. The tab drawing engine is not in the product, so none of them carries data here.

	/// <summary>
	/// The data of one tab.
	/// </summary>
	public interface ITabData
	{
	}

	/// <summary>
	/// A control showing tabs.
	/// </summary>
	public interface ITabControl
	{
	}

	/// <summary>
	/// The data of the tabs of a tab panel.
	/// </summary>
	public class TabDataCollection : CollectionBase
	{
	}

	/// <summary>
	/// A tab control; it behaves as the Windows Forms tab control.
	/// </summary>
	public class TabControlAdv : TabControl
	{
	}

	/// <summary>
	/// The control that shows the tabs of tabbed MDI children.
	/// </summary>
	public class TabHost : Control
	{
	}

	public class DrawTabEventArgs : EventArgs
	{
	}

	public class SelectedIndexChangingEventArgs : CancelEventArgs
	{
	}

	public class TabPanelPropertyChangedEventArgs : EventArgs
	{
	}

	public class TabbedMDITabControlEventArgs : EventArgs
	{
	}
}
