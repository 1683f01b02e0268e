using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using CALNETEC.Windows.Forms.Menus;
using CALNETEC.Common;

namespace CALNETEC.Windows.Forms.TreeViews
{
	/// <summary>
	/// Override of TreeView -- handling TreeNodaDescriptors  
	/// </summary>
	/// <remarks>
	/// A feature to handle URL paths is included
	/// </remarks>
	public class PELMETRAFilterTreeView : TreeView
	{
		/// <summary>
		/// Event keys are per-instance objects so each tree keeps its own handler lists in the
		/// component's Events collection.
		/// </summary>
		private object _eventKeyGetResponsibleMenuItem = new object();
		private object _eventKeySelectedNodeProcessed = new object();
		private object _eventKeySelectedNodeChanged = new object();
		private IContainer components;
		private PELMETRAContextMenuStrip contextMenu;

		//for temporary buffering:
		private TreeNode _lastSelectedNode;

		/// <summary>
		/// Buffers events (changes in selected node in this case) while the value is not true
		/// </summary>
		private StatusStack _uiEvents = new StatusStack();

		/// <summary>
		/// List of IE2KFilterTreeViewEnabledControls as keys handled with this PELMETRAFilterTreeView
		/// </summary>
		/// <remarks>
		/// Values are descriptors TreeNode arrays added by calling CreateFilterTreeViewNodes()
		/// </remarks>
		private Hashtable _htHandledControls = new Hashtable();

		/// <summary>
		/// Lists of handled tree nodes with handled control as key
		/// </summary>
		private Hashtable _htHandledNodeListsByHandledControl = new Hashtable();

		/// <summary>
		/// After context menu appeared the tree control restore its selection automatically,
		/// to make it disturbing detectable. Set to false to suppress that for consistntly 
		/// changing appearance back e.g. at opening of suddessive context menus.  
		/// </summary>
		private bool _restoreLastSelectNode = true;

		/// <summary>
		/// Associated context menu item with current context menu clicked 
		/// </summary>
		private PELMETRAMenuItem _currentMenuItem;

		/// <summary>
		/// Raised when selection of tree nodes changed. All handling controls are sequential for given node.
		/// To terminat the control chain call args-object's Cancel() method.
		/// </summary>
		[Category("PELMETRAFilterTreeView")]
		public event PELMETRAFilterTreeViewSelectedNodeHandler SelectedNodeChanged
		{
			add
			{
				Events.AddHandler(_eventKeySelectedNodeChanged, value);
			}
			remove
			{
				Events.RemoveHandler(_eventKeySelectedNodeChanged, value);
			}
		}
		protected bool IsHookedSelectedNodeChanged()
		{
			return Events[_eventKeySelectedNodeChanged] != null;
		}
		/// <summary>
		/// Raises subscribers directly without checking the event buffer; OnSelectedNodeChanged is
		/// the buffered path.
		/// </summary>
		private void RaiseSelectedNodeChanged(object ySender, PELMETRAFilterTreeViewSelectedNodeEventArgs yArgs)
		{
			var handler = Events[_eventKeySelectedNodeChanged] as PELMETRAFilterTreeViewSelectedNodeHandler;
			if (handler != null) handler(ySender, yArgs);
		}
		[Category("PELMETRAFilterTreeView")]
		public event PELMETRAFilterTreeViewSelectedNodeHandler SelectedNodeProcessed
		{
			add
			{
				Events.AddHandler(_eventKeySelectedNodeProcessed, value);
			}
			remove
			{
				Events.RemoveHandler(_eventKeySelectedNodeProcessed, value);
			}
		}
		protected bool IsHookedSelectedNodeProcessed()
		{
			return Events[_eventKeySelectedNodeProcessed] != null;
		}
		private void RaiseSelectedNodeProcessed(object ySender, PELMETRAFilterTreeViewSelectedNodeEventArgs yArgs)
		{
			var handler = Events[_eventKeySelectedNodeProcessed] as PELMETRAFilterTreeViewSelectedNodeHandler;
			if (handler != null) handler(ySender, yArgs);
		}

		[Category("PELMETRAFilterTreeView")]
		public event PELMETRAFilterTreeviewMenuItemEventHandler GetResponsibleMenuItem
		{
			add
			{
				Events.AddHandler(_eventKeyGetResponsibleMenuItem, value);
			}
			remove
			{
				Events.RemoveHandler(_eventKeyGetResponsibleMenuItem, value);
			}
		}
		protected bool IsHookedGetResponsibleMenuItem()
		{
			return Events[_eventKeyGetResponsibleMenuItem] != null;
		}
		private void RaiseGetResponsibleMenuItem(object ySender, PELMETRAFilterTreeviewMenuItemEventArgs yArgs)
		{
			var handler = Events[_eventKeyGetResponsibleMenuItem] as PELMETRAFilterTreeviewMenuItemEventHandler;
			if (handler != null) handler(ySender, yArgs);
		}

		/// <summary>
		/// Create a node with related descriptor and IconKeyName 
		/// </summary>
		/// <param name="yCaption">Visible caption of node</param>
		/// <param name="yTagName">TagName of descriptor; obvoiously the base for building of an URL like string</param>
		/// <param name="yTag">Embedded tag</param>
		/// <param name="yToolTipText">ToolTipText of descriptor</param>
		/// <param name="yImageKeyPath">IconKey path separated by period "."</param>
		public static TreeNode BuildNodeTagged(string yCaption, string yTagName, object yTag, string yToolTipText, string yImageKeyPath)
		{
			// The image index is resolved before the node exists so both normal and selected
			// images share the same index.
			int imageIndex = ImageListStatifier.GetEnsuredImageIndex(yImageKeyPath);

			TreeNode node = new TreeNode(yCaption, imageIndex, imageIndex);
			// The descriptor replaces the node's Tag; all path and lookup helpers depend on Tag
			// being an PELMETRATreeNodeDescriptor.
			node.Tag = new PELMETRATreeNodeDescriptor(yTagName, yTag, yToolTipText);
			return node;
		}
		/// <summary>
		/// Create a node with related descriptor and IconKeyName 
		/// </summary>
		/// <param name="yCaption">Visible caption of node</param>
		/// <param name="yTagName">TagName of descriptor</param>
		/// <param name="yToolTipText">ToolTipText of descriptor</param>
		/// <param name="yImageKeyPath">IconKey path separated by period ".". 
		/// Use <see cref="PELMETRAImagesImageListManager.BuildImageKeyPath"/> for building</param>
		/// <example> 
		/// <code>
		///with (Me.CALNETECE2KFilterTreeView1)
		/// with (.Nodes)
		/// with (.Add(.BuildNodePlain("Transportbehälter", "Behälterverwaltung","CONTAINER")))
		/// with (.Nodes)
		///   .Add(Me.CALNETECE2KFilterTreeView1.BuildNodePlain("Details", "ContainerDetails", ("IMAGES".BuildImageKeyPath("TABLE", "DETAILS"))))
		///   with (.Add(Me.CALNETECE2KFilterTreeView1.BuildNodePlain("Bewegung", "Depotverwaltung", "IMAGES".BuildImageKeyPath("TABLE", "GROUP"))))
		///       .Nodes.Add(Me.CALNETECE2KFilterTreeView1.BuildNodePlain("Ausgang", "Depotverwaltung", "IMAGES".BuildImageKeyPath("TABLE", "EXPORT")))
		///   End With
		/// End With
		/// End With
		///End With
		///</code>
		///</example>
		public static TreeNode BuildNodePlain(string yCaption, string yTagName, string yToolTipText, string yImageKeyPath)
		{
			int imageIndex = ImageListStatifier.GetEnsuredImageIndex(yImageKeyPath);

			TreeNode node = new TreeNode(yCaption, imageIndex, imageIndex);
			node.Tag = new PELMETRATreeNodeDescriptor(yTagName, null, yToolTipText);
			return node;
		}

		/// <summary>
		/// Retrieve the tag object out of a TreeNode given 
		/// </summary>
		public static PELMETRATreeNodeDescriptor GetTreeNodeDescriptor(TreeNode ySelectedNode)
		{
			PELMETRATreeNodeDescriptor descriptor = null;
			// Returns null when the Tag is anything other than a descriptor; callers treat such
			// nodes as having no path.
			if (ySelectedNode.Tag is PELMETRATreeNodeDescriptor)
			{
				descriptor = ySelectedNode.Tag as PELMETRATreeNodeDescriptor;
				// Paths are recomputed on every call, so the descriptor's URL and URLExtended
				// reflect the node's current position in the tree.
				descriptor.SetURLs(GetURLPlain(ySelectedNode), GetURLExtended(ySelectedNode));
			}
			return descriptor;
		}
		/// <summary>
		/// The start node is not used; paths are still computed from the tree root.
		/// </summary>
		public static PELMETRATreeNodeDescriptor GetTreeNodeDescriptor(TreeNode yStartNode, TreeNode ySelectedNode)
		{
			PELMETRATreeNodeDescriptor descriptor = null;
			if (ySelectedNode.Tag is PELMETRATreeNodeDescriptor)
			{
				descriptor = ySelectedNode.Tag as PELMETRATreeNodeDescriptor;
				descriptor.SetURLs(GetURLPlain(ySelectedNode), GetURLExtended(ySelectedNode));
			}
			return descriptor;
		}
		public static PELMETRATreeNodeDescriptor GetParentTreeNodeDescriptor(TreeNode yStartNode, string yTagName)
		{
			PELMETRATreeNodeDescriptor ret = null;
			// Starts at the parent, so the start node itself never matches even if its TagName
			// equals yTagName.
			for (TreeNode node = yStartNode.Parent; node != null; node = node.Parent)
			{
				PELMETRATreeNodeDescriptor descriptor = GetTreeNodeDescriptor(node);
				if (descriptor != null && descriptor.TagName == yTagName)
				{
					ret = descriptor;
					break;
				}
			}
			return ret;
		}

		/// <summary>
		/// Retrieves current path string of tree node
		/// </summary>
		/// <remarks>
		/// The sub path starts with root node and ends with selected node
		/// This path builds a descriptor path based on concatenation of node tags
		/// It is not yet applicable as an URL because nodes may be redundant with different
		/// descriptors
		/// </remarks>
		public static string GetURLPlain(TreeNode ySelectedNode)
		{
			return GetURLPlain(GetRootNode(ySelectedNode), ySelectedNode);
		}
		public static string GetURLPlain(TreeNode yStartNode, TreeNode ySelectedNode)
		{
			string url = "";

			//build the path up to yStart node, including the node itself
			for (TreeNode node = ySelectedNode; node != null; node = node.Parent)
			{
				// Nodes without a descriptor add no segment, so a path can skip levels, e.g. "A"
				// over an untagged node over "C" gives "A.C".
				PELMETRATreeNodeDescriptor tag = node.Tag as PELMETRATreeNodeDescriptor;
				if (tag != null)
					url = tag.TagName + ((url != "") ? "." : "") + url;

				// The start node's own segment is added before the break, so it is part of the
				// result; if it is not an ancestor the walk runs to the root.
				if (node == yStartNode) break;
			}

			return url;
		}

		/// <summary>
		/// Retrieves current path string of tree node
		/// </summary>
		/// <remarks>
		/// The sub path starts with root node and ends with selected node
		/// This path builds a descriptor path can be attributed by additional user specific data
		/// To be applicaple as an URL later on
		/// </remarks>
		public static string GetURLExtended(TreeNode ySelectedNode)
		{
			return GetURLExtended(GetRootNode(ySelectedNode), ySelectedNode);
		}
		public static string GetURLExtended(TreeNode yStartNode, TreeNode ySelectedNode)
		{
			string url = "";

			//build the path up to yStart node, including the node itself
			for (TreeNode node = ySelectedNode; node != null; node = node.Parent)
			{
				PELMETRATreeNodeDescriptor tag = node.Tag as PELMETRATreeNodeDescriptor;
				if (tag != null)
				{
					// Only Guid, string and int tags add a bracketed identifier, e.g. Orders with
					// int tag 42 under Root gives "Root.Orders[42]"; any other tag adds the bare
					// TagName.
					if (tag.Tag is Guid)
						url = string.Format("{0}[{1}]", tag.TagName, tag.TagAsID.ToString("d")) + ((url != "") ? "." : "") + url;
					else if (tag.Tag is string)
						url = string.Format("{0}[{1}]", tag.TagName, tag.TagAsString) + ((url != "") ? "." : "") + url;
					else if (tag.Tag is int)
						url = string.Format("{0}[{1}]", tag.TagName, tag.TagAsInt.ToString()) + ((url != "") ? "." : "") + url;
					else
						url = tag.TagName + ((url != "") ? "." : "") + url;
				}

				if (node == yStartNode) break;
			}

			return url;
		}

		public static TreeNode GetRootNode(TreeNode ySelectedNode)
		{
			TreeNode node = ySelectedNode;
			// Stops on the topmost node, returning it rather than null; a null input returns null.
			for (; node != null; node = node.Parent)
			{
				if (node.Parent == null) break;
			}
			return node;
		}

	//recursive lookup for names of given TagName

		/// <summary>
		/// Find tree node with Tag previously constructed containing given TagName
		/// </summary>
		public static TreeNode LookupTagByTagName(TreeView yTreeView, string yTagName)
		{
			TreeNode node = null;
			// Depth-first search in node order; the first match wins when several nodes share a
			// TagName.
			foreach (TreeNode nd in yTreeView.Nodes)
			{
				if ((node = LookupTagByTagName(nd, yTagName)) != null)
				{
					return node;
				}
			}
			return node;
		}
		/// <summary>
		/// Find tree node with Tag previously constructed containing given TagName
		/// </summary>
		public static TreeNode LookupTagByTagName(TreeNode yStartNode, string yTagName)
		{
			// The start node itself is tested first, so a match on it hides any matching
			// descendants.
			if (TagMatches(yStartNode, yTagName)) return yStartNode;

			TreeNode node = null;
			foreach (TreeNode child in yStartNode.Nodes)
			{
				if ((node = LookupTagByTagName(child, yTagName)) != null)
				{
					return node;
				}
			}

			return node;
		}

		/// <summary>
		/// Lookup a tree node lying upstairs a given node
		/// </summary>
		public static TreeNode LookupTagAsParent(string yTagName, TreeNode yNode)
		{
			// Unlike GetParentTreeNodeDescriptor, this includes yNode itself before climbing.
			if (TagMatches(yNode, yTagName)) return yNode;
			if (yNode.Parent != null)
			{
				return LookupTagAsParent(yTagName, yNode.Parent);
			}
			return null;
		}

		/// <summary>
		/// Return true if treenode's descriptor matches given TagName
		/// </summary>
		public static bool TagMatches(TreeNode yNode, string yTagName)
		{
			PELMETRATreeNodeDescriptor desc1 = yNode.Tag as PELMETRATreeNodeDescriptor;
			// TagName comparison is case-sensitive ordinal string equality.
			if (desc1 != null && desc1.TagName == yTagName)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Search for a tree node satisfying given TagName within given TreeView
		/// </summary>
		/// <example>
		/// dim desc as PELMETRATreeNodeDescriptor = LookupTreeNodeDescriptorByTagName("Details", ctlContainerDetails.CALNETECE2KFilterTreeView1)'
		///</example> 
		public static PELMETRATreeNodeDescriptor LookupTreeNodeDescriptorByTagName(string yTagName, TreeView yTreeView)
		{
			PELMETRATreeNodeDescriptor descriptor = null;
			TreeNode node = LookupTagByTagName(yTreeView, yTagName);
			if (node != null)
			{
				descriptor = GetTreeNodeDescriptor(node);
			}
			return descriptor;
		}
		/// <summary>
		/// Search for a tree node upstairs given node satisfying parent with given TagName 
		/// </summary>
		public static PELMETRATreeNodeDescriptor LookupTreeNodeDescriptorByTagNameAsParent(string yTagName, TreeNode yNode)
		{
			PELMETRATreeNodeDescriptor descriptor = null;
			TreeNode node = LookupTagAsParent(yTagName, yNode);
			if (node != null)
			{
				descriptor = GetTreeNodeDescriptor(node);
			}
			return descriptor;
		}


		public PELMETRAFilterTreeView()
		{
			//This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		#region Component Designer generated code
		//Required by the Windows.Forms Designer
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			this.SuspendLayout();

			//The context menu must be created to get notified when right-mouse-click events are starting 

			this.contextMenu = new PELMETRAContextMenuStrip(this.components);
			this.contextMenu.PELMETRAMenuItemClicked += this.contextMenu_PELMETRAMenuItemClicked;
			this.contextMenu.PELMETRABeforePopup += this.contextMenu_PELMETRABeforePopup;
			this.contextMenu.Closed += this.contextMenu_Closed;
			this.ContextMenuStrip = this.contextMenu;

			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion

		#region Dispose
		/// <summary>
		/// Release embedded contained and ControlHandler's lists
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}

				//Clean up the ContorlHandler's lists 
				ArrayList keys = new ArrayList(_htHandledControls.Keys);
				// Keys are copied first so the lists can be cleared without enumerating the live
				// table.
				foreach (Control key in keys)
				{
					IE2KFilterTreeViewEnabledControl control = key as IE2KFilterTreeViewEnabledControl;
					// GetHandledNodeList creates a list for any missing key, so this never gets
					// null.
					GetHandledNodeList(control).Clear();
				}
				_htHandledControls.Clear();
				_htHandledNodeListsByHandledControl.Clear();

				//Dispose own events
				Events.Dispose();
			}

			base.Dispose(disposing);
		}
		#endregion

		#region Events: ContextMenu raising, MouseDown
		protected override void OnMouseDown(MouseEventArgs e)
		{
			// Base handling runs before the context menu is chosen, so the menu is decided before
			// it opens on mouse up.
			base.OnMouseDown(e);
			if (e.Button == MouseButtons.Right)
			{
				//retrieve actual position determined by click event;
				TreeNode node = GetNodeAt(e.X, e.Y);

				if (node != null)
				{
					PELMETRATreeNodeDescriptor descriptor = GetTreeNodeDescriptor(node);
					if (descriptor != null)
					{
						// Menu sources are tried in order: a whole strip from an
						// IE2KContextMenuProvider, then a nested item from an
						// IE2KMenuItemProvider, then the GetResponsibleMenuItem event; the first
						// hit wins.
						bool bFound = false;

						//engaging registered IE2KContextMenuProvider-controls by GetPELMETRAContextMenu(yURLExtended) 
						foreach (Control control in _htHandledControls.Keys)
						{
							IE2KContextMenuProvider contextProvider = control as IE2KContextMenuProvider;
							if (contextProvider != null)
							{
								PELMETRAContextMenuStrip contextMenu = contextProvider.GetPELMETRAContextMenu(descriptor.URLExtended);
								if (contextMenu != null)
								{
									// A provider strip replaces the tree's own menu; it stays
									// assigned until a later right-click assigns another, and
									// _currentMenuItem is left unchanged.
									this.ContextMenuStrip = contextMenu;
									bFound = true;
									break;
								}
							}
						}

						//substituting contextmenu engaging menuitem providing controls  by nesting the menus
						if (!bFound)
						{
							foreach (Control control in _htHandledControls.Keys)
							{
								IE2KMenuItemProvider menuProvider = control as IE2KMenuItemProvider;
								if (menuProvider != null)
								{
									PELMETRAMenuItem item = menuProvider.GetPELMETRAMenuItem(descriptor.URLExtended);
									if (item != null)
									{
										bFound = true;

										// The shared strip is rebuilt from the item each time, so
										// entries from an earlier right-click do not remain.
										this.contextMenu.Items.Clear();
										_currentMenuItem = item;
										this.contextMenu.PELMETRAImportFromMenuItem(item, true, false);
										// Remembers the prior selection so contextMenu_Closed can
										// put it back.
										_lastSelectedNode = SelectedNode;
										if (RestoreLastSelectNode)
										{
											// Selecting the clicked node inside a pushed section
											// keeps AfterSelect from notifying handled controls
											// and subscribers.
											using (_uiEvents.PushPopSection())
											{
												SelectedNode = node;
											}
										}
										this.ContextMenuStrip = this.contextMenu;
										break;
									}
								}
							}
						}

						if (!bFound)
						{
							PELMETRAFilterTreeviewMenuItemEventArgs eArgs = new PELMETRAFilterTreeviewMenuItemEventArgs(descriptor);
							RaiseGetResponsibleMenuItem(this, eArgs);
							// When no handler sets Handled, the menu from the last right-click
							// stays assigned and opens unchanged.
							if (eArgs.Handled)
							{
								this.contextMenu.Items.Clear();
								_currentMenuItem = eArgs.OmittedRootMenuItem;
								this.contextMenu.PELMETRAImportFromMenuItem(eArgs.OmittedRootMenuItem, true, false);
								this.ContextMenuStrip = this.contextMenu;
								_lastSelectedNode = SelectedNode;
								if (RestoreLastSelectNode)
								{
									using (_uiEvents.PushPopSection())
									{
										SelectedNode = node;
									}
								}
							}
							bFound = eArgs.Handled;
						}
					}
				}
			}
		}
		#endregion

		#region ContextMenu handlers

		private void contextMenu_PELMETRABeforePopup(object sender, PELMETRAContextMenuBeforePopupEventArgs e)
		{
			if (_currentMenuItem != null)
			{
				// Forwards the popup to the item the strip was built from; a fresh CancelEventArgs
				// means any cancel it sets is not read back.
				_currentMenuItem.OnPELMETRABeforePopup(new CancelEventArgs());
			}
		}

		private void contextMenu_PELMETRAMenuItemClicked(object sender, PELMETRAContextMenuItemClickedEventArgs e)
		{
			if (_currentMenuItem != null)
			{
				_currentMenuItem.OnPELMETRAMenuItemClicked(e.CreateClickEventArgs());
			}
		}


		private void contextMenu_Closed(object sender, ToolStripDropDownClosedEventArgs e)
		{
			// Restoring runs in a pushed section, so going back to the previous node raises no
			// selection events; it can restore null when nothing was selected.
			if (RestoreLastSelectNode)
			{
				using (_uiEvents.PushPopSection())
				{
					SelectedNode = _lastSelectedNode;
				}
			}
		}
		#endregion

		#region Public: members
		/// <summary>
		/// Current URL representing the actual selected TreeNode's path position
		/// </summary>
		/// <remarks>
		/// This path formula is the lesser version not including tag specific identifiers. 
		/// See also SelectedURLExtended;
		/// </remarks> 
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string SelectedURLPlain
		{
			get
			{
				var node = GetSelectedNodeThreadSafe();
				if (node != null)
					return GetURLPlain(node);
				else
					return "";
			}
		}

		/// <summary>
		/// Current URL representing the actual selected TreeNode's path position
		/// </summary>
		/// <remarks>
		/// See also SelectedURLPlain
		/// </remarks> 
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string SelectedURLExtended
		{
			get
			{
				var node = GetSelectedNodeThreadSafe();
				if (node != null)
					return GetURLExtended(node);
				else
					return "";
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public PELMETRATreeNodeDescriptor SelectedTreeNodeDescriptor
		{
			get
			{
				var node = GetSelectedNodeThreadSafe();
				if (node != null)
					return GetTreeNodeDescriptor(node);
				else
					return null;
			}
		}

		private delegate TreeNode GetSelectedNodeDelegate();

		/// <summary>
		/// Returns the selected node, marshalling the call to the UI thread if required.
		/// </summary>
		public TreeNode GetSelectedNodeThreadSafe()
		{
			if (this.InvokeRequired)
			{
				// Calls itself again on the UI thread, where InvokeRequired is false and
				// SelectedNode is read directly.
				return (TreeNode)Invoke(new GetSelectedNodeDelegate(GetSelectedNodeThreadSafe), null);
			}
			else
			{
				return SelectedNode;
			}
		}

		/// <summary>
		/// The root node is the single parent for tree nodes considered as children 
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public TreeNode FirstRootNodeEnsured
		{
			get
			{
				// The getter adds an empty root node when the tree is empty, so reading it changes
				// the tree.
				if (Nodes.Count == 0)
					Nodes.Add("");

				return Nodes[0];
			}
			set
			{
				if (Nodes.Count == 0)
					Nodes.Add(value);
				else
					Nodes[0] = value;
			}
		}

		public bool HasRootNodes
		{
			get
			{
				return Nodes.Count > 0;
			}
		}

		/// <summary>
		/// Set this to false to suppress the restoration of last selected node
		/// for instance consistently changing appearance back at opening of each 
		/// context menu.  
		/// </summary>
		[Browsable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[DefaultValue(true)]
		[Category("PELMETRAFilterTreeView")]
		public bool RestoreLastSelectNode
		{
			get
			{
				return _restoreLastSelectNode;
			}
			set
			{
				_restoreLastSelectNode = value;
			}
		}

		public void SetRootNodeTextAndTag(string yCaption, string yTagName, string yToolTipText, string yImageKeyPath)
		{
			SetRootNodeTextAndTag(yCaption, yTagName, null, yToolTipText, yImageKeyPath);
		}
		public void SetRootNodeTextAndTag(string yCaption, string yTagName, object yTag, string yToolTipText, string yImageKeyPath)
		{
			int imageIndex = ImageListStatifier.GetEnsuredImageIndex(yImageKeyPath);
			// Each access returns Nodes[0], so all four assignments reach the same node.
			FirstRootNodeEnsured.Text = yCaption;
			FirstRootNodeEnsured.Tag = new PELMETRATreeNodeDescriptor(yTagName, yTag, yToolTipText);
			FirstRootNodeEnsured.ImageIndex = imageIndex;
			FirstRootNodeEnsured.SelectedImageIndex = imageIndex;
		}

		public void ClearHandledControls()
		{
			// Only the control table is cleared; the node lists stay, so a control added again is
			// treated as new and its nodes are added without removing the old ones.
			_htHandledControls.Clear();
		}
		private ArrayList GetHandledNodeList(IE2KFilterTreeViewEnabledControl yHandledControl)
		{
			ArrayList al = _htHandledNodeListsByHandledControl[yHandledControl] as ArrayList;
			if (al == null)
			{
				al = new ArrayList();
				// The list is created lazily and stored, so every caller shares one list per
				// control.
				_htHandledNodeListsByHandledControl[yHandledControl] = al;
			}
			return al;
		}

		public void AddHandledControl(IE2KFilterTreeViewEnabledControl yControl, params PELMETRATreeViewNodeStyle[] yNodeStyles)
		{
			TreeNode[] nodes = null;
			// The first call for a control appends its nodes; later calls rebuild them in place.
			bool bFirstRun = !_htHandledControls.ContainsKey(yControl);
			ArrayList alHandledNodeList = GetHandledNodeList(yControl);

			if (bFirstRun)
			{
				//add key as such that IE2KFilterTreeViewEnabledControl must implement 
				_htHandledControls[yControl] = null;

				//set up TreeNodes 
				nodes = yControl.CreateFilterTreeViewNodes();
				//keep track of the re-created nodes by the control

				alHandledNodeList.AddRange(nodes);

				// With a root node present, control nodes go under the first root; otherwise they
				// become root nodes.
				if (HasRootNodes)
					FirstRootNodeEnsured.Nodes.AddRange(nodes);
				else
					Nodes.AddRange(nodes);
			}
			else
			{
				//update nodes in tree
				//usually we have a fully constructed node hierarchy to replace in place.
				int insertIndex = -1;

				TreeNodeCollection nodesCollection = Nodes;
				if (HasRootNodes)
					nodesCollection = FirstRootNodeEnsured.Nodes;

				foreach (TreeNode nd in alHandledNodeList)
				{
					// The position of the first old node still found is taken as the insert point;
					// every old node still in the collection is removed.
					if (insertIndex < 0)
						insertIndex = nodesCollection.IndexOf(nd);
					if (nodesCollection.Contains(nd))
					{
						nodesCollection.Remove(nd);
					}
				}

				//simple replace doesn't work - datat are kept in the node tag !!

				alHandledNodeList.Clear();
				// New nodes are built again instead of reusing the old ones, because their data
				// lives in the node tags.
				nodes = yControl.CreateFilterTreeViewNodes();
				alHandledNodeList.AddRange(nodes);

				foreach (TreeNode nd in nodes)
				{
					// If no old node was found, insertIndex is still -1 and Insert throws.
					nodesCollection.Insert(insertIndex, nd);
					insertIndex++;
				}
			}

			//set behavior of added node
			if (nodes.Length != 0)
			{
				for (int i = 0; i < nodes.Length; i++)
				{
					TreeNode node = nodes[i];
					PELMETRATreeViewNodeStyle style = PELMETRATreeViewNodeStyle.Undefined;
					// Styles are matched to nodes by position, and the last style repeats, e.g.
					// styles {Expanded} for three nodes expands all three; no styles gives
					// Undefined, which changes nothing.
					if (i < yNodeStyles.Length)
					{
						style = yNodeStyles[i];
					}
					else if (yNodeStyles.Length != 0)
					{
						style = yNodeStyles[yNodeStyles.Length - 1];
					}
					ApplyTreeViewNodeStyle(node, style);
				}
			}
		}

		public void ApplyTreeViewNodeStyle(TreeNode yNode, PELMETRATreeViewNodeStyle yNodeStyle)
		{
			switch (yNodeStyle)
			{
				case PELMETRATreeViewNodeStyle.Collapsed:
					yNode.Collapse();
					break;
				case PELMETRATreeViewNodeStyle.FullyExpanded:
					yNode.ExpandAll();
					break;
				case PELMETRATreeViewNodeStyle.Expanded:
					yNode.Expand();
					break;
			}

		}

		#endregion

		#region Protected: OnSelectedNodeChanged raisings
		/// <summary>
		/// Raise selected node changed handled event and copies descriptor to node's tag property  
		/// </summary>
		/// <param name="e"></param>
		/// <returns>Returns false if execution is cancelled for allowing preemptive e.g. security controls</returns>
		protected virtual bool OnSelectedNodeChanged(TreeViewEventArgs e)
		{
			bool ret = true;
			// Skips everything while a pushed section is active, e.g. during selections made for
			// context menus.
			if (_uiEvents.Enabled)
			{
				var handler = Events[_eventKeySelectedNodeChanged] as PELMETRAFilterTreeViewSelectedNodeHandler;
				if (handler != null)
				{
					PELMETRATreeNodeDescriptor descriptor = GetTreeNodeDescriptor(e.Node);

					// A node without a descriptor fires no handler and returns true, so processing
					// continues.
					if (descriptor != null)
					{   //terrible hack - but required becaus of hte fact tha descriptor is missing for treeview nodes in designerx

						//Copy descriptor of the url position to the node's tag - which has been overwritten by the designer. 
						//As consequence the most significant position of the currentNode if read somehow later will represent it correctly.
						e.Node.Tag = descriptor;

						//EventHandler -> make arguments
						PELMETRAFilterTreeViewSelectedNodeEventArgs args = new PELMETRAFilterTreeViewSelectedNodeEventArgs(e.Node);

						handler(this, args);
						// A handler cancels by setting Cancel, which stops the handled controls
						// from being notified.
						ret = !args.Cancel;
					}
				}
			}
			return ret;
		}

		protected virtual bool OnSelectedNodeProcessed(TreeViewEventArgs e)
		{
			bool ret = true;
			if (_uiEvents.Enabled)
			{
				var handler = Events[_eventKeySelectedNodeProcessed] as PELMETRAFilterTreeViewSelectedNodeHandler;
				if (handler != null)
				{
					PELMETRATreeNodeDescriptor descriptor = GetTreeNodeDescriptor(e.Node);

					if (descriptor != null)
					{   //terrible hack - but required becaus of hte fact tha descriptor is missing for treeview nodes in designerx

						//Copy descriptor of the url position to the node's tag - which has been overwritten by the designer. 
						//As consequence the most significant position of the currentNode if read somehow later will represent it correctly.
						e.Node.Tag = descriptor;

						//EventHandler -> make arguments
						PELMETRAFilterTreeViewSelectedNodeEventArgs args = new PELMETRAFilterTreeViewSelectedNodeEventArgs(e.Node);

						handler(this, args);
						ret = !args.Cancel;
					}
				}
			}
			return ret;
		}
		/// <summary>
		/// Handle the IE2KFilterTreeViewHandlerControl in a stack for parent's insructions
		/// </summary>
		/// <param name="e"></param>
		/// <remarks>
		/// Don't try to overwrite NodeChanged-event; there is no need because of unandled parent instruction handled in sequence;
		/// The last raised eventm, isNOdeDonbe or isNanDed, updates the selected node. 
		/// </remarks>
		protected override void OnAfterSelect(TreeViewEventArgs e)
		{
			base.OnAfterSelect(e);

			//AfterSelect has been triggered either by tree control or by setting the from PELMETRAContextMenuStrip
			if (_uiEvents.Enabled)
			{
				// Handled controls run only when SelectedNodeChanged was not cancelled.
				if (OnSelectedNodeChanged(e))
				{
					//Preprocess IE2KFilterTreeViewEnabledControl: update UI content 
					foreach (IE2KFilterTreeViewEnabledControl control in _htHandledControls.Keys)
					{
						PELMETRATreeNodeDescriptor descriptor = e.Node.Tag as PELMETRATreeNodeDescriptor;
						if (descriptor != null && control.IsResponsibleForTreeNode(descriptor))
						{
							control.ProcessCurrentTreeNode(descriptor);
						}
					}
				}
				// Raised even after a cancel, so subscribers to SelectedNodeProcessed always see
				// the selection.
				OnSelectedNodeProcessed(e);
			}
		}

		#endregion

		#region Public: SelectNode
		public void SelectNode(string yUrl)
		{
			if (this.InvokeRequired)
				this.Invoke(new Common.Delegates.StringTellerDelegate(SelectNode), new object[] { yUrl });
			else
			{
				// The argument is matched against a single TagName, not a dotted path, so "A.B"
				// finds nothing unless a node's TagName is literally "A.B".
				TreeNode node = LookupTagByTagName(this, yUrl);
				if (node != null)
					this.SelectedNode = node;

			}
		}
		#endregion

	}

	/// <summary>
	/// Decorates base class CancelEventArgs 
	/// </summary>
	/// <remarks>
	/// Holds selected node and selected node's TreeNodeDescriptor. Allows 
	/// late controling of selection by derieved Cancel-property  
	/// </remarks>
	[Serializable()]
	public class PELMETRAFilterTreeViewSelectedNodeEventArgs : CancelEventArgs
	{
		public PELMETRAFilterTreeViewSelectedNodeEventArgs(TreeNode yTreeNode)
		{
			_selectedNode = yTreeNode;
		}
		private TreeNode _selectedNode;
		public TreeNode SelectedNode
		{
			get
			{
				return _selectedNode;
			}
		}
		public PELMETRATreeNodeDescriptor SelectedNodeDescriptor
		{
			get
			{
				// Returns null when the node's Tag is not a descriptor.
				return _selectedNode.Tag as PELMETRATreeNodeDescriptor;
			}
		}
	}

	/// <summary>
	/// Decorates base class HandledEventArgs 
	/// </summary>
	/// <remarks>
	/// Holds selected node and selected node's TreeNodeDescriptor. Allows 
	/// late controling of selection by derieved Handled-property  
	/// </remarks>
	[Serializable()]
	public class PELMETRAFilterTreeviewMenuItemEventArgs : HandledEventArgs
	{
		public PELMETRAFilterTreeviewMenuItemEventArgs(PELMETRATreeNodeDescriptor ySelectedNodeDescriptor)
		{
			_selectedNodeDescriptor = ySelectedNodeDescriptor;
		}
		private PELMETRATreeNodeDescriptor _selectedNodeDescriptor;
		public PELMETRATreeNodeDescriptor SelectedNodeDescriptor
		{
			get
			{
				return _selectedNodeDescriptor;
			}
			set
			{
				_selectedNodeDescriptor = value;
			}
		}
		private PELMETRAMenuItem _menuItem;
		/// <summary>
		/// Handlers set this together with Handled; the tree rebuilds its menu from this item.
		/// </summary>
		public PELMETRAMenuItem OmittedRootMenuItem
		{
			get
			{
				return _menuItem;
			}
			set
			{
				_menuItem = value;
			}
		}
	}
}
