/*
 * Serializable kinds of bar update numbered from zero, covering inserts, removal, modifications,
 * recent-item clicks, custom bars, partial menus and icon size.
 */
using System;
using CALNETEC.Documentation;

namespace CALNETEC.Windows.Forms.Tools.XPMenus
{
	[Serializable]
	[DocumentationExclude]
	public enum UpdateType
	{
		InsertBefore,
		InsertAfter,
		Remove, 
		CustomParentItem, 
		ModifiedPaintStyle,
		ModifiedGrouping,
		ModifiedText, 
		RecentlyUsedItemClicked,
		CustomBarAdded,
        UsePartialMenus,
        LargeIcons
    }
}
