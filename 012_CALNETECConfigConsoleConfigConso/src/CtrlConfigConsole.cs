/*
 * Shows a tree of ConsoleNodeBase objects in a split view: each TreeNode carries its console node
 * in Tag, the ListView lists the ContentNodes of the node last shown, and a context menu is
 * rebuilt from node actions on every right click. Tree nodes are built recursively from RootNode,
 * and each built node subscribes Node_NodeDirty, which updates text and image, rebuilds child tree
 * nodes for the SubNodes flag and re-shows the list when the dirty node or its child is shown.
 * _shownNode is the state the list, the column sorter and the dirty handler share. Menu actions
 * run through PerformAction, which hands the handler's NodesDirty to SetDirty on each node.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace CALNETEC.ConfigConsole.ConfigConsole {
	/// <summary>
	/// The console: the tree of RootNode and its SubNodes on the left, the ContentNodes of the
	/// selected node with their Properties as columns on the right, the nodes' Actions as context
	/// menu. A node is refreshed (Refresh) when it is selected or expanded while not Filled; a
	/// NodeDirty event rebuilds its tree node and, when it is shown, the list.
	/// </summary>
	public class CtrlConfigConsole:UserControl {
		private SplitContainer _split=new SplitContainer();
		private TreeView _tree=new TreeView();
		private ListView _list=new ListView();
		private ContextMenuStrip _menu=new ContextMenuStrip();
		/// <summary>
		/// The root starts with an empty DisplayName; RootNodeCaption sets it on the node and on
		/// the tree node together.
		/// </summary>
		private ConsoleNodeBase _rootNode=new ConsoleNodeBase(String.Empty);
		private ScreenSizeHolder _screenSizeHolder=new ScreenSizeHolder();
		/// <summary>
		/// Null until the first ShowContent; the dirty handler and the column sorter both read it.
		/// </summary>
		private ConsoleNodeBase _shownNode;
		private bool _autoShowNewNodes=true;
		private bool _detailsVisible=true;

		public CtrlConfigConsole() {
			_split.Dock=DockStyle.Fill;
			_tree.Dock=DockStyle.Fill;
			// Keeps the selected tree node highlighted while focus is in the list or the context
			// menu.
			_tree.HideSelection=false;
			_list.Dock=DockStyle.Fill;
			_list.View=View.Details;
			_list.FullRowSelect=true;
			_list.HideSelection=false;
			_split.Panel1.Controls.Add(_tree);
			_split.Panel2.Controls.Add(_list);
			this.Controls.Add(_split);
			_tree.AfterSelect+=new TreeViewEventHandler(_tree_AfterSelect);
			_tree.BeforeExpand+=new TreeViewCancelEventHandler(_tree_BeforeExpand);
			_tree.NodeMouseClick+=new TreeNodeMouseClickEventHandler(_tree_NodeMouseClick);
			_list.MouseUp+=new MouseEventHandler(_list_MouseUp);
			_list.DoubleClick+=new EventHandler(_list_DoubleClick);
			_list.ColumnClick+=new ColumnClickEventHandler(_list_ColumnClick);
			// The root tree node is always Nodes[0]; RootNodeCaption, RestoreSavedViewSettings and
			// DoSaveViewSettings index it that way.
			_tree.Nodes.Add(CreateTreeNode(_rootNode));
		}

		#region Properties
		public string RootNodeCaption {
			get {return _rootNode.DisplayName;}
			set {
				_rootNode.DisplayName=value;
				_tree.Nodes[0].Text=value;
			}
		}
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ConsoleNodeBase RootNode {get {return _rootNode;}}
		public ImageList ImageList {
			get {return _tree.ImageList;}
			set {
				_tree.ImageList=value;
				// One ImageList serves both views, so a node's ImageIndex gives the same picture
				// in tree and list.
				_list.SmallImageList=value;
			}
		}
		/// <summary>
		/// Whether a node added below an expanded tree node is made visible.
		/// </summary>
		public bool AutoShowNewNodes {get {return _autoShowNewNodes;} set {_autoShowNewNodes=value;}}
		/// <summary>
		/// Whether the list shows the properties as columns (details) or only the names.
		/// </summary>
		public bool DetailsVisible {
			get {return _detailsVisible;}
			set {
				_detailsVisible=value;
				// In View.List only the item text shows, which ShowContent fills from the first
				// column name.
				_list.View=value?View.Details:View.List;
			}
		}
		public Color SplitterColor {get {return _split.BackColor;} set {_split.BackColor=value;}}
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ScreenSizeHolder ScreenSizeHolder {get {return _screenSizeHolder;}}
		#endregion

		#region Tree
		/// <summary>
		/// Recursive through FillSubTreeNodes, so one call builds the whole subtree for the node's
		/// current SubNodes.
		/// </summary>
		private TreeNode CreateTreeNode(ConsoleNodeBase yNode) {
			TreeNode treeNode=new TreeNode(yNode.DisplayName);
			treeNode.Tag=yNode;
			treeNode.ImageIndex=yNode.ImageIndex;
			treeNode.SelectedImageIndex=yNode.ImageIndex;
			yNode.NodeDirty+=new ConsoleNodesDirtyDelegate(Node_NodeDirty);
			FillSubTreeNodes(treeNode);
			return treeNode;
		}

		/// <summary>
		/// Rebuilds the tree nodes below yTreeNode from the node's SubNodes.
		/// </summary>
		private void FillSubTreeNodes(TreeNode yTreeNode) {
			ConsoleNodeBase node=(ConsoleNodeBase)yTreeNode.Tag;
			// The expanded state is read before the children are replaced; it is put back only
			// when AutoShowNewNodes is set.
			bool wasExpanded=yTreeNode.IsExpanded;
			yTreeNode.Nodes.Clear();
			foreach (ConsoleNodeBase subNode in node.SubNodes) {
				yTreeNode.Nodes.Add(CreateTreeNode(subNode));
			}
			if (wasExpanded && _autoShowNewNodes) {
				yTreeNode.Expand();
			}
		}

		/// <summary>
		/// Depth-first search by reference on Tag; returns the first match, or null when no tree
		/// node shows yNode.
		/// </summary>
		private TreeNode FindTreeNode(TreeNodeCollection yNodes,ConsoleNodeBase yNode) {
			foreach (TreeNode treeNode in yNodes) {
				if (treeNode.Tag==yNode) {
					return treeNode;
				}
				TreeNode found=FindTreeNode(treeNode.Nodes,yNode);
				if (found!=null) {
					return found;
				}
			}
			return null;
		}

		private void Node_NodeDirty(object sender,ConsoleNodesDirtyArgs e) {
			// NodeDirty may come from another thread; BeginInvoke reposts the same call on the UI
			// thread and returns at once, so the update happens later there.
			if (this.InvokeRequired) {
				this.BeginInvoke(new ConsoleNodesDirtyDelegate(Node_NodeDirty),sender,e);
				return;
			}
			foreach (ConsoleNodeBase node in e.Nodes) {
				TreeNode treeNode=FindTreeNode(_tree.Nodes,node);
				if (treeNode!=null) {
					treeNode.Text=node.DisplayName;
					treeNode.ImageIndex=node.ImageIndex;
					treeNode.SelectedImageIndex=node.ImageIndex;
					// Only the SubNodes flag rebuilds children; any other flag only refreshes text
					// and image.
					if ((e.NodeDirty&ConsoleNodeDirtyTypes.SubNodes)==ConsoleNodeDirtyTypes.SubNodes) {
						FillSubTreeNodes(treeNode);
					}
					// Cleared without an event, so the next change raises NodeDirty again.
					node.SetClean();
				}
				// Runs even when no tree node was found, so a changed content node that is not in
				// the tree still refreshes the list of its shown parent.
				if (_shownNode!=null && (node==_shownNode || node.ParentNode==_shownNode)) {
					ShowContent(_shownNode);
				}
			}
		}

		public void SelectConsoleNodeInTreeView(ConsoleNodeBase yNode) {
			TreeNode treeNode=FindTreeNode(_tree.Nodes,yNode);
			if (treeNode!=null) {
				_tree.SelectedNode=treeNode;
			}
		}

		private void _tree_AfterSelect(object sender,TreeViewEventArgs e) {
			ConsoleNodeBase node=(ConsoleNodeBase)e.Node.Tag;
			// The class contract refreshes a node when it is selected, so notifying it before
			// ShowContent lets the fresh content be listed.
			node.NodeIsNowSelected(this,new ConsoleNodesSelectionArgs(node));
			ShowContent(node);
		}

		private void _tree_BeforeExpand(object sender,TreeViewCancelEventArgs e) {
			ConsoleNodeBase node=(ConsoleNodeBase)e.Node.Tag;
			node.NodeIsNowExpanded(this,new ConsoleNodesSelectionArgs(node));
		}

		private void _tree_NodeMouseClick(object sender,TreeNodeMouseClickEventArgs e) {
			if (e.Button==MouseButtons.Right) {
				// Selecting first raises AfterSelect, so the list shows the clicked node before
				// its menu opens.
				_tree.SelectedNode=e.Node;
				ShowActions((ConsoleNodeBase)e.Node.Tag,_tree,e.Location);
			}
		}
		#endregion

		#region List
		/// <summary>
		/// Shows the ContentNodes of yNode, one column a property name.
		/// </summary>
		private void ShowContent(ConsoleNodeBase yNode) {
			// Set before filling, so later dirty events and column clicks refer to this node.
			_shownNode=yNode;
			_list.BeginUpdate();
			try {
				_list.Items.Clear();
				_list.Columns.Clear();
				StringCollection names=new StringCollection();
				foreach (ConsoleNodeBase contentNode in yNode.ContentNodes) {
					// The accumulated names pass through each content node's
					// GetLeastCommonMultipleFromNamesAndCollection; the final result becomes the
					// column list.
					names=contentNode.Properties.GetLeastCommonMultipleFromNamesAndCollection(names);
				}
				// With no content nodes or no property names, a single "Name" column keeps
				// names[0] valid; each row then shows a property called Name, or an empty cell.
				if (names.Count==0) {
					names.Add("Name");
				}
				foreach (string name in names) {
					_list.Columns.Add(name,120);
				}
				foreach (ConsoleNodeBase contentNode in yNode.ContentNodes) {
					// Column 0 is the item text and column i is SubItems[i], which is why
					// ColumnSorter can read SubItems[_column] for any column.
					ListViewItem item=new ListViewItem(DisplayValueOf(contentNode,names[0]));
					item.Tag=contentNode;
					item.ImageIndex=contentNode.ImageIndex;
					for (int i=1;i<names.Count;i++) {
						item.SubItems.Add(DisplayValueOf(contentNode,names[i]));
					}
					_list.Items.Add(item);
				}
				yNode.ContentNodes.ShowingListView=_list;
			} finally {
				// EndUpdate sits in finally so a throwing node or property does not leave the list
				// with drawing suspended.
				_list.EndUpdate();
			}
		}

		/// <summary>
		/// A node lacking the property gets an empty cell instead of an indexer lookup that may
		/// fail.
		/// </summary>
		private static string DisplayValueOf(ConsoleNodeBase yNode,string yName) {
			if (yNode.Properties.PropertyNames.Contains(yName)) {
				return yNode.Properties[yName].DisplayValue;
			}
			return String.Empty;
		}

		private ConsoleNodeBase[] SelectedContentNodes() {
			ConsoleNodeBase[] nodes=new ConsoleNodeBase[_list.SelectedItems.Count];
			for (int i=0;i<nodes.Length;i++) {
				nodes[i]=(ConsoleNodeBase)_list.SelectedItems[i].Tag;
			}
			return nodes;
		}

		private void _list_MouseUp(object sender,MouseEventArgs e) {
			// A right click with nothing selected opens no menu; the count check also guarantees
			// ShowActions gets at least one node.
			if (e.Button==MouseButtons.Right && _list.SelectedItems.Count>0) {
				ShowActions(SelectedContentNodes(),_list,e.Location);
			}
		}

		private void _list_DoubleClick(object sender,EventArgs e) {
			ConsoleNodeBase[] nodes=SelectedContentNodes();
			// Only a single selected node with a DefaultAction reacts; several selected nodes do
			// nothing on double click.
			if (nodes.Length==1 && nodes[0].DefaultAction!=null) {
				PerformAction(nodes[0].DefaultAction,nodes);
			}
		}

		private void _list_ColumnClick(object sender,ColumnClickEventArgs e) {
			// A new sorter replaces the old one on each column click; assigning ListViewItemSorter
			// makes the ListView sort at once.
			_list.ListViewItemSorter=new ColumnSorter(e.Column,_shownNode,_list.Columns[e.Column].Text);
		}

		/// <summary>
		/// Sorts by one column in the way the property's SortingType names.
		/// </summary>
		private class ColumnSorter:System.Collections.IComparer {
			private int _column;
			private ContentPropertySortingType _type;

			/// <summary>
			/// The sorting type comes from the first content node that has the column's property;
			/// with none, _type keeps default(ContentPropertySortingType).
			/// </summary>
			public ColumnSorter(int yColumn,ConsoleNodeBase yShownNode,string yName) {
				_column=yColumn;
				foreach (ConsoleNodeBase node in yShownNode.ContentNodes) {
					if (node.Properties.PropertyNames.Contains(yName)) {
						_type=node.Properties[yName].SortingType;
						break;
					}
				}
			}

			public int Compare(object x,object y) {
				string a=((ListViewItem)x).SubItems[_column].Text;
				string b=((ListViewItem)y).SubItems[_column].Text;
				// If either text fails to parse, the case falls through to the text compare at the
				// end; e.g. numeric "9" vs "10" gives 9 before 10, but "9" vs "n/a" compares as
				// text.
				switch (_type) {
					case ContentPropertySortingType.NumericSort:
						double da,db;
						if (Double.TryParse(a,out da) && Double.TryParse(b,out db)) {
							return da.CompareTo(db);
						}
						break;
					case ContentPropertySortingType.DateTimeSort:
						DateTime ta,tb;
						if (DateTime.TryParse(a,out ta) && DateTime.TryParse(b,out tb)) {
							return ta.CompareTo(tb);
						}
						break;
					case ContentPropertySortingType.VersionSort:
						Version va,vb;
						if (Version.TryParse(a,out va) && Version.TryParse(b,out vb)) {
							return va.CompareTo(vb);
						}
						break;
					case ContentPropertySortingType.CaseSensitiveSort:
						return String.CompareOrdinal(a,b);
				}
				// Also used for any sorting type without its own case.
				return String.Compare(a,b,StringComparison.CurrentCultureIgnoreCase);
			}
		}
		#endregion

		#region Actions
		private void ShowActions(ConsoleNodeBase yNode,Control yControl,Point yLocation) {
			ShowActions(new ConsoleNodeBase[] {yNode},yControl,yLocation);
		}

		/// <summary>
		/// The actions of the first node (with its parent's actions marked VisibleInSubNode when
		/// MergeParentActions); with several nodes only the MultipleEnabled ones.
		/// </summary>
		private void ShowActions(ConsoleNodeBase[] yNodes,Control yControl,Point yLocation) {
			_menu.Items.Clear();
			// The first node decides which actions are listed; the others only filter through
			// MultipleEnabled and are passed to the handlers.
			ConsoleNodeBase node=yNodes[0];
			AddActionItems(_menu.Items,node.Actions,yNodes);
			if (node.MergeParentActions && node.ParentNode!=null) {
				// Parent actions are appended after the node's own and filtered by
				// VisibleInSubNode, which separators carry as well.
				foreach (ConsoleNodeAction action in node.ParentNode.Actions) {
					if (action.VisibleInSubNode) {
						AddActionItem(_menu.Items,action,yNodes);
					}
				}
			}
			// Separators count as items here, so a menu holding only separators is still shown.
			if (_menu.Items.Count>0) {
				_menu.Show(yControl,yLocation);
			}
		}

		private void AddActionItems(ToolStripItemCollection yItems,ConsoleNodeActionCollection yActions,ConsoleNodeBase[] yNodes) {
			foreach (ConsoleNodeAction action in yActions) {
				AddActionItem(yItems,action,yNodes);
			}
		}

		private void AddActionItem(ToolStripItemCollection yItems,ConsoleNodeAction yAction,ConsoleNodeBase[] yNodes) {
			// Separators are added before the MultipleEnabled check, so they stay with several
			// nodes selected.
			if (yAction.DisplayName=="-") {
				yItems.Add(new ToolStripSeparator());
				return;
			}
			if (yNodes.Length>1 && !yAction.MultipleEnabled) {
				return;
			}
			ToolStripMenuItem item=new ToolStripMenuItem(yAction.DisplayName);
			// Shortcut values are Keys combinations, so the cast keeps the key; Shortcut.None
			// becomes Keys.None.
			item.ShortcutKeys=(Keys)yAction.ShortCut;
			// One args object is shared by the GetEnabled and GetChecked handlers.
			ConsoleNodesActionArgs args=new ConsoleNodesActionArgs(yAction,yNodes);
			item.Enabled=yAction.IsEnabled(this,args);
			item.Checked=yAction.IsChecked(this,args);
			// An item with sub actions becomes a drop-down without a Click handler; sub actions
			// get the same node array.
			if (yAction.SubActions.Count>0) {
				AddActionItems(item.DropDownItems,yAction.SubActions,yNodes);
			} else {
				// The anonymous delegate captures yAction and yNodes, so the click acts on the
				// nodes selected when the menu was built.
				item.Click+=delegate {PerformAction(yAction,yNodes);};
			}
			yItems.Add(item);
		}

		/// <summary>
		/// Performs the action; the NodesDirty that the handler sets is applied to the nodes.
		/// </summary>
		private void PerformAction(ConsoleNodeAction yAction,ConsoleNodeBase[] yNodes) {
			ConsoleNodesPerformActionArgs args=new ConsoleNodesPerformActionArgs(yAction,yNodes);
			yAction.PerformAction(this,args);
			// The handler sets NodesDirty on args; Clean means no node is marked.
			if (args.NodesDirty!=ConsoleNodeDirtyTypes.Clean) {
				foreach (ConsoleNodeBase node in yNodes) {
					node.SetDirty(args.NodesDirty);
				}
			}
		}
		#endregion

		#region View settings
		/// <summary>
		/// Puts back the open tree nodes and the splitter position held in ScreenSizeHolder.
		/// </summary>
		public void RestoreSavedViewSettings() {
			_screenSizeHolder.RestoreTree(_tree.Nodes[0]);
			// The saved position is used only when strictly between 0 and the current width; e.g.
			// 300 on a 250-wide control, or 0, leaves the splitter where it is.
			if (_screenSizeHolder.SplitterPosition>0 && _screenSizeHolder.SplitterPosition<_split.Width) {
				_split.SplitterDistance=_screenSizeHolder.SplitterPosition;
			}
		}

		/// <summary>
		/// Takes the open tree nodes and the splitter position into ScreenSizeHolder.
		/// </summary>
		public void DoSaveViewSettings() {
			// Only the tree under the root tree node is taken, together with the current splitter
			// distance.
			_screenSizeHolder.SaveTree(_tree.Nodes[0]);
			_screenSizeHolder.SplitterPosition=_split.SplitterDistance;
		}
		#endregion
	}
}
