/*
 * Context menu with two commands, check all and uncheck all, that act on either a list view or a
 * tree view given at construction. The container-only constructor adds both items, and the two
 * parent-taking constructors chain to it and then store one parent. On click the item name picks
 * the command. The list view is used when set, otherwise the tree view; with neither set nothing
 * happens beyond the base handling.
 */
using System.Windows.Forms;
using CALNETEC.Windows.Forms;
using CALNETEC.Windows.Forms.Images;
using CALNETEC.Windows.Forms.ListViews;
using CALNETEC.Windows.Forms.TreeViews;
using System.ComponentModel;
using CALNETEC.Common;

namespace CALNETEC.Windows.Forms.Menus
{
	/// <summary>
	/// Kontextmenü für Listen mit Markierungen
	/// </summary>
	public class PELMETRAContextMenuCheckedList:PELMETRAContextMenuStrip
	{
		//names
		public const string NAME_CHECKALL="CHECKALL";
		public const string NAME_UNCHECKALL="UNCHECKALL";

		#region properties
		/// <summary>
		/// The constructors set at most one of these two parent fields; the container-only
		/// constructor leaves both null.
		/// </summary>
		private CALNETEC.Windows.Forms.ListViews.PELMETRAListView _parentListView=null;
		private CALNETEC.Windows.Forms.TreeViews.PELMETRATreeView _parentTreeView=null;
		#endregion

		#region constructors
		public PELMETRAContextMenuCheckedList(CALNETEC.Windows.Forms.ListViews.PELMETRAListView yParent,System.ComponentModel.IContainer yContainer):this(yContainer)
		{
			_parentListView=yParent;
		}

		public PELMETRAContextMenuCheckedList(CALNETEC.Windows.Forms.TreeViews.PELMETRATreeView yParent,System.ComponentModel.IContainer yContainer):this(yContainer)
		{
			_parentTreeView=yParent;
		}

		public PELMETRAContextMenuCheckedList(System.ComponentModel.IContainer yContainer):base(yContainer)
		{
			// The items are added here so that every constructor path gets them before any parent
			// is stored.
			this.PELMETRAAddItem(PELMETRAContextMenuCheckedList.NAME_CHECKALL,"Alle &markieren",Shortcut.CtrlM,PELMETRAImageNames.LISTVIEW.Checked,PELMETRASeparator.No,"");
			this.PELMETRAAddItem(PELMETRAContextMenuCheckedList.NAME_UNCHECKALL,"Kei&ne markieren",Shortcut.CtrlN,PELMETRAImageNames.LISTVIEW.Unchecked,PELMETRASeparator.No,"");
		}
		#endregion

		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
			// Parent references are dropped after base disposal, so the menu no longer holds on to
			// the views.
			_parentListView=null;
			_parentTreeView=null;
		}

		#region overrides
		public override void OnPELMETRAMenuItemClicked(PELMETRAMenuItemClickedEventArgs e)
		{
			base.OnPELMETRAMenuItemClicked (e);
			// Item names not handled below fall through without any action.
			switch (e.ClickedItem.Name)
			{
				case PELMETRAContextMenuCheckedList.NAME_CHECKALL:
					// The list view is tested first; the tree view is only used when no list view
					// was given.
					if(_parentListView!=null)
					{
						_parentListView.PELMETRASetAllItemsCheckState(CheckState.Checked);
					}
					else if(_parentTreeView!=null)
					{
						// Passing true to the tree view's recursive setter checks the nodes; the
						// uncheck case below passes false.
						_parentTreeView.PELMETRASetNodesCheckedRecursive(true);
					}
					break;
				case PELMETRAContextMenuCheckedList.NAME_UNCHECKALL:
					if(_parentListView!=null)
					{
						_parentListView.PELMETRASetAllItemsCheckState(CheckState.Unchecked);
					}
					else if(_parentTreeView!=null)
					{
						_parentTreeView.PELMETRASetNodesCheckedRecursive(false);
					}
					break;
			}
		}
		#endregion
	}
}
