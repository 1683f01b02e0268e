using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Runtime.InteropServices;
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC.Windows.Forms.Images;
using CALNETEC.Windows.Forms.ListViews;
using CALNETEC.Windows.Forms.Menus;
using CALNETEC.Windows.Forms.UIEditors;

namespace CALNETEC.Windows.Forms.TreeViews
{
    /// <summary>
    /// PELMETRATreeView class derives from System.Windows.Forms.TreeView
    /// </summary>
    public class PELMETRATreeView : TreeView, IReadOnlyControllable
    {
        #region Constants
        /// <summary>
        /// Used by CountColor when no color has been set.
        /// </summary>
        private static Color DEFAULT_COUNT_COLOR = Color.FromArgb(42, 141, 212);
        #endregion //Constants
        #region Privates

        /// <summary>
        /// Container for the components of the tree
        /// </summary>
        private IContainer components;
        /// <summary>
        /// Contains the state images (expanded/collapsed)
        /// </summary>
        private ImageList stateImageList;
        /// <summary>
        /// Contains a reference to the last selected Node
        /// </summary>
        private TreeNode _lastSelectedNode;
        /// <summary>
        /// Contains a reference to the node where the mouse is over
        /// </summary>
        private TreeNode _lastOverNode;
        /// <summary>
        /// Contains the bold drawing font for the tree
        /// </summary>
        private Font _boldFont;
        /// <summary>
        /// Contains the count font drawing color for the tree
        /// </summary>
        private Color _countColor = Color.Empty;
        /// <summary>
        /// Distance between Text and Count
        /// </summary>
        private int _countOffset = 8;
        /// <summary>
        /// Contains a reference to a ImageCache
        /// </summary>
        /// <remarks>All Nodes Images pass through the Cache, so Images are added only one time</remarks>
        private PELMETRAImageCache imageCache;
        /// <summary>
        /// If this property is true, the node will be selected on a mouse right click
        /// </summary>
        private bool _selectOnRightClick;
        /// <summary>
        /// If this bool is true, the selected node will drawn bold
        /// </summary>
        private bool _showSelectedNodeBold;
        /// <summary>
        /// If this bool is true, the groupNodes will drawn bold
        /// </summary>
        private bool _showGroupNodesBold;
        /// <summary>
        /// Should node count be displayed
        /// </summary>
        private bool _showNodeCount;
        /// <summary>
        /// From NodesCount of from userCount
        /// </summary>
        private PELMETRATreeViewNodeCountBehaviour _nodeCountBehaviour;
        /// <summary>
        /// The last node on that the mouse was over during a drag operation
        /// </summary>
        private PELMETRATreeNode _dragDropHoveredNode;
        /// <summary>
        /// The color to display items that are hovered during drag operations
        /// </summary>
        private PELMETRAColorPair _dragDropHoverItemColor = new PELMETRAColorPair(SystemColors.HighlightText, SystemColors.Highlight);
        /// <summary>
        /// Type of item hover handling.
        /// </summary>
        private PELMETRAListViewDragDropHoverMode _dragDropHoverMode;
        /// <summary>
        /// Should we also auto expand the node that the mouse is over during a drag operation?
        /// </summary>
        private bool _dragDropAutoExpand;
        /// <summary>
        /// Should the TreeView be focused if DragDrop is in progress?(as well as setting it as the current selection
        /// </summary>
        private bool _dragDropAutoFocus;
        /// <summary>
        /// Delay for the Expand
        /// </summary>
        private int _dragDropAutoExpandDelay = 1000;
        /// <summary>
        /// The node that was colored last during a drag operation
        /// </summary>
        private TreeNode _lastDragOverNode;
        /// <summary>
        /// Last overnode colors
        /// </summary>
        private PELMETRAColorPair _lastDragOverNodeColor = PELMETRAColorPair.Empty;
        /// <summary>
        /// Timer for delaye expanding
        /// </summary>
        private Timer timerDragging;
        /// <summary>
        /// The node waiting for the delayed expand
        /// </summary>
        private PELMETRATreeNode _lastDragOverExpandedNode;
        /// <summary>
        /// Should we show expanded/collapsed-StateImages at nodes > 0
        /// </summary>
        private bool _showExpandState = true;
        /// <summary>
        /// This property prevents the treeview from changing node states while the left mouse button is held down
        /// </summary>
        private bool _preventClickStateChange = false;
        /// <summary>
        /// doubleclickprevention: Derefereced Treenodes always can be clicked only to change expand/collapsed state
        /// </summary>
        private bool _preventNextDoubleClick;
        /// <summary>
        /// New property: Height of node is = ItemHeight (@see ItemHeight + ItemPadding) Default padding for windows.forms is 0
        /// </summary>
        private int _itemPadding;
        /// <summary>
        /// ShowChekBoxes
        /// </summary>
        private bool _showCheckBoxes;
        /// <summary>
        /// Checkbox Items Popup Menu: All-Nothing
        /// </summary>
        private bool _showCheckBoxSimpleMenu;
        /// <summary>
        /// Checking Behaviour
        /// </summary>
        private PELMETRATreeViewCheckBehaviour _checkBehaviour;
        /// <summary>
        /// Colors for hot tracked nodes
        /// </summary>
        private PELMETRAColorPair _hotTrackingColor = new PELMETRAColorPair(Color.White, Color.SteelBlue);
        /// <summary>
        /// Simple Menu All,None,...
        /// </summary>
        private PELMETRAContextMenuCheckedList ctxCheckSimpleMenu;
        /// <summary>
        /// True between PELMETRABeginUpdate and PELMETRAEndUpdate; OnDrawNode then draws nothing of
        /// its own.
        /// </summary>
        private bool _stopOwnerDraw;
        /// <summary>
        /// The selection saved before a drag operation selected hovered nodes
        /// </summary>
        private TreeNode _selectedNodeBeforeDrag;
        #endregion //Privates
        #region Obsoletedness
        /// <summary>
        /// Hides the base property from the designer and serialization and narrows the setter, so
        /// the constructor's setting is fixed for code using this type. Access through a TreeView
        /// reference still reaches the base property.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new bool FullRowSelect
        {
            get { return (base.FullRowSelect); }
            protected set { base.FullRowSelect = value; }
        }
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new bool HideSelection
        {
            get { return (base.HideSelection); }
            protected set { base.HideSelection = value; }
        }
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new bool ShowLines
        {
            get { return (base.ShowLines); }
            protected set { base.ShowLines = value; }
        }
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new bool ShowPlusMinus
        {
            get { return (base.ShowPlusMinus); }
            protected set { base.ShowPlusMinus = value; }
        }
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new bool ShowRootLines
        {
            get { return (base.ShowRootLines); }
            protected set { base.ShowRootLines = value; }
        }
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new TreeViewDrawMode DrawMode
        {
            get { return (base.DrawMode); }
            protected set { base.DrawMode = value; }
        }
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new bool CheckBoxes
        {
            get { return (base.CheckBoxes); }
            protected set { base.CheckBoxes = value; }
        }
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new ImageList ImageList
        {
            // No setter here; the constructor assigns the cached image list through base.
            get { return (base.ImageList); }
        }
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new int ItemHeight
        {
            get => base.ItemHeight;
            private set => base.ItemHeight = value;
        }
        #endregion //Obsoletedness
        #region Properties
        #region Special Meanings 

        /// <summary>
        /// Returns Rootnode if there is only one todplevelnode
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PELMETRATreeNode Root
        {
            get
            {
                // A root is reported only when there is exactly one top-level node. With zero or
                // several, or a non-PELMETRATreeNode, the result is null.
                if (Nodes.Count == 1)
                {
                    return Nodes[0] as PELMETRATreeNode;
                }
                else
                {
                    return (null);
                }
            }
        }
        /// <summary>
        /// gets the root of a node
        /// </summary>
        public PELMETRATreeNode GetRoot(PELMETRATreeNode yNode)
        {
            TreeNode n;

            // Walks Parent links until the top-level node.
            for (n = yNode; n.Parent != null; n = n.Parent) ;
            // Null when that top-level node is not a PELMETRATreeNode.
            if (n != null)
                return n as PELMETRATreeNode;
            return null;
        }
        #endregion //Special Meanings 
        #region Showing Options
        /// <summary>
        /// Get/Sets whether or not expanding states are set
        /// </summary>
        [Category("PELMETRATreeView")]
        [DefaultValue(false)]
        [Browsable(true)]
        public bool PreventClickStateChange
        {
            get { return (_preventClickStateChange); }
            set { _preventClickStateChange = value; }
        }
        /// <summary>
        /// Get/Sets whether or not the selected node should be drawn bold
        /// </summary>
        [Category("PELMETRATreeView")]
        [DefaultValue(false)]
        [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public bool ShowSelectedNodeBold
        {
            get { return (_showSelectedNodeBold); }
            set { _showSelectedNodeBold = value; }
        }
        /// <summary>
        /// Get/Sets whether or not Nodes with childs should be drawn bold
        /// </summary>
        [Category("PELMETRATreeView")]
        [DefaultValue(false)]
        [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public bool ShowGroupNodesBold
        {
            get { return (_showGroupNodesBold); }
            set { _showGroupNodesBold = value; }
        }
        /// <summary>
        /// Gets/Sets whether or not to show node counters
        /// </summary>
        [Category("PELMETRATreeView")]
        [DefaultValue(false)]
        [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public bool ShowNodeCount
        {
            get { return (_showNodeCount); }
            set { _showNodeCount = value; }
        }
        /// <summary>
        /// Distance of Count behind Text
        /// </summary>
        [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Category("PELMETRATreeView")]
        [DefaultValue(8)]
        [Description("Offset in Pixel der Anzeige von Count hinterm Text")]
        public int CountOffset
        {
            get => _countOffset;
            set => _countOffset = value;
        }
        /// <summary>
        /// for ContextMenus, indicates whether the right click should select the node or not
        /// </summary>
        [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(false)]
        [Category("PELMETRATreeView")]
        [Description("Für ContextMenuStrip - soll der Knoten markiert bleiben?")]
        public bool SelectOnRightClick
        {
            get { return (_selectOnRightClick); }
            set { _selectOnRightClick = value; }
        }
        /// <summary>
        /// Gets/Sets ShowExpandState
        /// </summary>
        [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(true)]
        [Category("PELMETRATreeView")]
        [Description("Expanded/Collapses-StateImage anzeigen?")]
        public bool ShowExpandState
        {
            get { return (_showExpandState); }
            set { _showExpandState = value; }
        }

        /// <summary>
        /// Show CheckBoxes
        /// </summary>
        [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(false)]
        [Category("PELMETRATreeView")]
        [Description("Checkboxes anzeigen?")]
        public bool ShowCheckBoxes
        {
            get => _showCheckBoxes;
            set => _showCheckBoxes = value;
        }
        /// <summary>
        /// Show All-Nothing-Menu
        /// </summary>
        [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(false)]
        [Category("PELMETRATreeView")]
        [Description("Alle/Keine markieren Menu anzeigen")]
        public bool ShowCheckBoxSimpleMenu
        {
            get { return (_showCheckBoxSimpleMenu); }
            set
            {
                _showCheckBoxSimpleMenu = value;
                if (value == true)
                {
                    // Replaces any context menu already assigned.
                    ContextMenuStrip = ctxCheckSimpleMenu;
                }
                else
                {
                    // Clears the menu only if it is the checked-list menu, so a different menu
                    // assigned elsewhere is kept.
                    if (ContextMenuStrip is PELMETRAContextMenuCheckedList)
                    {
                        ContextMenuStrip = null;
                    }
                }
            }
        }
        /// <summary>
        /// Behaviour of Checking
        /// </summary>
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(PELMETRATreeViewCheckBehaviour.Standard)]
        [Category("PELMETRATreeView")]
        [Description("Chekbox Verhalten: RecurseDown, UncheckRecurseUp")]
        [Editor(typeof(PELMETRAFlagEnumUIEditor), typeof(UITypeEditor))]
        public PELMETRATreeViewCheckBehaviour CheckBehaviour
        {
            get => _checkBehaviour;
            set => _checkBehaviour = value;
        }
        /// <summary>
        /// Gets and Sets the ItemPadding
        /// </summary>
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(0)]
        [Category("PELMETRATreeView")]
        [Description("Wird zur ItemHeigth(=SystemInformation.SmallIconSize.Height)+2 hinzugefügt")]
        public int ItemPadding
        {
            get { return (_itemPadding); }
            set
            {
                _itemPadding = value;
                // Recomputed from the system icon height, not from the current value, so repeated
                // sets do not add up.
                ItemHeight = SystemInformation.SmallIconSize.Height + 2 + _itemPadding;
            }
        }
        [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(false)]
        [Category("PELMETRATreeView")]
        [Description("AutohighLight Current MouseOverNode")]
        public new bool HotTracking
        {
            get => base.HotTracking;
            set => base.HotTracking = value;
        }
        /// <summary>
        /// NodesCount of userCount
        /// </summary>
        [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(PELMETRATreeViewNodeCountBehaviour.NodesCount)]
        [Category("PELMETRATreeView")]
        [Description("Echter NodesCount oder Zusatzproperty Count")]
        public PELMETRATreeViewNodeCountBehaviour NodeCountBehaviour
        {
            get { return (_nodeCountBehaviour); }
            set { _nodeCountBehaviour = value; }
        }
        #endregion //Showing Options
        #region Special gettable EditMethode
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        bool IReadOnlyControllable.ReadOnly
        {
            get
            {
                // Read-only is mapped onto Enabled. This is visible only through
                // IReadOnlyControllable.
                return !Enabled;
            }
            set
            {
                Enabled = !value;
            }
        }
        /// <summary>
        /// gets the number of nodes in the tree view
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int NodeCount => Nodes.Count;

        /// <summary>
        /// gets the selected node in the tree view
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PELMETRATreeNode PELMETRASelectedNode => SelectedNode as PELMETRATreeNode;
        /// <summary>
        /// Get all the top level nodes in the tree view.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PELMETRATreeNode[] PELMETRANodes => PELMETRAGetNodesSafe();

        public PELMETRATreeNode[] PELMETRAGetNodesSafe()
        {
            // Marshals to the UI thread and blocks until the result is returned.
            if (InvokeRequired)
            {
                return Invoke(new GetNodesDelegate(PELMETRAGetNodesSafe)) as PELMETRATreeNode[];
            }
            var sL = new List<PELMETRATreeNode>();
            foreach (var tn in Nodes)
            {
                // Plain TreeNode items at the top level are skipped.
                if (tn is PELMETRATreeNode)
                {
                    sL.Add(tn as PELMETRATreeNode);
                }
            }
            return sL.ToArray();
        }
        #endregion //Special gettable EditMethode
        #region Nodes Appearance
        /// <summary>
        /// Returns the node count font drawing color for the tree
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Color CountColor
        {
            get
            {
                // An empty color falls back to the default, so assigning Color.Empty restores it.
                if (_countColor == Color.Empty)
                {
                    _countColor = DEFAULT_COUNT_COLOR;
                }
                return (_countColor);
            }
            set { _countColor = value; }
        }
        /// <summary>
        /// Returns the bold drawing font for the tree
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Font BoldFont
        {
            get
            {
                if (_boldFont == null)
                {
                    // Built from Font at first use and cached, so a later change of Font does not
                    // change it.
                    _boldFont = new Font(Font, FontStyle.Bold);
                }
                return (_boldFont);
            }
        }
        #endregion //Nodes Appearance
        #region List info: LastSelected - LastHovered
        /// <summary>
        /// Returns the last selected node
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public TreeNode LastSelectedNode => _lastSelectedNode;
        /// <summary>
        /// Returns the last node on that the mouse hovered
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public TreeNode LastOverNode => _lastOverNode;
        #endregion //List info: LastSelected - LastHovered 
        #region Hot Tracking
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PELMETRAColorPair HotTrackingColor
        {
            get => _hotTrackingColor;
            set => _hotTrackingColor = value;
        }
        #endregion() //Hot Tracking
        #region Drag and Drop Support
        /// <summary>
        /// gets the last node that the mouse was over during a drag drop operation
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PELMETRATreeNode DragDropHoveredNode => _dragDropHoveredNode;

        /// <summary>
        /// gets/sets the color displayed for hovered items during drag drop operations
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PELMETRAColorPair DragDropHoverItemColor
        {
            get => _dragDropHoverItemColor;
            set => _dragDropHoverItemColor = value;
        }
        /// <summary>
        /// gets if hover handling is Select or Hover. In both cases drag drop handling takes all over the drag handling
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool DragDropAutoHoverNode => DragDropHoverMode != PELMETRAListViewDragDropHoverMode.None;

        /// <summary>
        /// Controls item hover handling during drag drop operation. If None, all hover handling is left to the application.
        /// </summary>
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(PELMETRAListViewDragDropHoverMode.None)]
        [Category("PELMETRATreeView")]
        [Description("Soll das Item Selektiert werden, oder nur neu eingefärbelt, oder manuell handlen")]
        public PELMETRAListViewDragDropHoverMode DragDropHoverMode
        {
            get => _dragDropHoverMode;
            set => _dragDropHoverMode = value;
        }

        /// <summary>
        /// Gets/Sets whether or not to focus the TreeView if a DragDrop operation enters the control
        /// </summary>
        [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(false)]
        [Description("Auch den Focus auf den Treeview setzen?")]
        [Category("PELMETRATreeView")]
        public bool DragDropAutoFocus
        {
            get { return (_dragDropAutoFocus); }
            set { _dragDropAutoFocus = value; }
        }
        /// <summary>
        /// Gets/Sets whether or not to automatically expand nodes that the mouse is over during a drag and drop operation
        /// </summary>
        [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(false)]
        [Description("Auch den Over-Node(delayed) Expanden?")]
        [Category("PELMETRATreeView")]
        public bool DragDropAutoExpand
        {
            get { return (_dragDropAutoExpand); }
            set { _dragDropAutoExpand = value; }
        }

        /// <summary>
        /// Gets/Sets the auto expand delay used when a mouse hovers over a node that is collapsed
        /// </summary>
        [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(1000)]
        [Category("PELMETRATreeView")]
        [Description("DragDrop - DragOverAuto-Expand Delay im Millsekunden (default=1000)")]
        public int DragDropAutoExpandDelay
        {
            get { return (_dragDropAutoExpandDelay); }
            set
            {
                _dragDropAutoExpandDelay = value;
                // Safe during designer deserialization because the constructor creates
                // timerDragging before any property is set.
                if (_dragDropAutoExpandDelay > 0)
                {
                    timerDragging.Interval = DragDropAutoExpandDelay;
                }
            }
        }
        #endregion //Drag and Drop Support
        #endregion //Properties
        #region Constructur and animations

        /// <summary>
        /// Begins an update and suspends the owner drawing
        /// </summary>
        public void PELMETRABeginUpdate()
        {
            _stopOwnerDraw = true;
            BeginUpdate();
        }

        /// <summary>
        /// Ends an update and resumes the owner drawing
        /// </summary>
        public void PELMETRAEndUpdate()
        {
            _stopOwnerDraw = false;
            EndUpdate();
        }
        /// <summary>
        /// Logs cursor changes
        /// </summary>
        protected override void OnCursorChanged(EventArgs e)
        {
            base.OnCursorChanged(e);
            E2KGUIManager.DebugLog.AddIfActive("PELMETRATreeViews", "{0}.CursorChanged: {1}", new object[] { Name, Cursor.ToString() });
        }
        /// <summary>
        /// Initializes a new instance of the PELMETRATreeView class
        /// </summary>
        public PELMETRATreeView()
        {
            //Need owner drawing for scrollbars, et
            DrawMode = TreeViewDrawMode.OwnerDrawText;
            FullRowSelect = true;
            HideSelection = false;
            ShowLines = false;
            ShowPlusMinus = false;
            ShowRootLines = false;
            // Same base height that ItemPadding adds to. Example: a small icon height of 16 gives
            // 18; with padding 3 it gives 21.
            ItemHeight = SystemInformation.SmallIconSize.Height + 2;

            InitializeComponent();

            // Images, the checkbox menu and the timer interval are set up only in run mode.
            // Otherwise the state list stays empty, the base image list is not assigned, and
            // ctxCheckSimpleMenu stays null.
            if (CALNETECRunMode.Active)
            {
                ctxCheckSimpleMenu = new PELMETRAContextMenuCheckedList(this, components);
                //CheckBoxes
                stateImageList.Images.Add(ImageListStatifier.GetEnsuredImage(PELMETRAImageNames.COMMON.EmptyImage));    // Add the empty image.
                stateImageList.Images.Add(ImageListStatifier.GetEnsuredImage(PELMETRAImageNames.LISTVIEW.NodeCollapsed));
                stateImageList.Images.Add(ImageListStatifier.GetEnsuredImage(PELMETRAImageNames.LISTVIEW.NodeCollapsedOver));
                stateImageList.Images.Add(ImageListStatifier.GetEnsuredImage(PELMETRAImageNames.LISTVIEW.NodeCollapsedOverRed));
                stateImageList.Images.Add(ImageListStatifier.GetEnsuredImage(PELMETRAImageNames.LISTVIEW.NodeExpanded));
                stateImageList.Images.Add(ImageListStatifier.GetEnsuredImage(PELMETRAImageNames.LISTVIEW.NodeExpandedOver));
                stateImageList.Images.Add(ImageListStatifier.GetEnsuredImage(PELMETRAImageNames.LISTVIEW.NodeExpandedOverRed));


                StateImageList = stateImageList;
                // Node ImageIndex values refer to this cached list, so it must not be replaced
                // while nodes exist.
                base.ImageList = imageCache.CachedImageList;

                timerDragging.Interval = DragDropAutoExpandDelay;
            }
        }
        /// <summary>
        /// Initializes the TreeView component
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            stateImageList = new System.Windows.Forms.ImageList(components);
            imageCache = new PELMETRAImageCache(components);
            timerDragging = new System.Windows.Forms.Timer(components);
            SuspendLayout();
            // 
            // stateImageList
            // 
            stateImageList.ColorDepth = ColorDepth.Depth8Bit;
            stateImageList.ImageSize = new System.Drawing.Size(16, 16);
            stateImageList.TransparentColor = Color.Transparent;
            // 
            // timerDragging
            // 
            timerDragging.Tick += new System.EventHandler(timerDragging_Tick);
            // 
            //TreeView
            LineColor = Color.Black;

            ResumeLayout(false);
        }
        #endregion //Constructor and animations
        #region Public methods
        #region Superclassing 

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            // Disposed whether or not disposing is true, since the font is not part of components.
            if (_boldFont != null)
            {
                _boldFont.Dispose();
                _boldFont = null;
            }
            base.Dispose(disposing);
        }
        #endregion //overload

        /// <summary>
        /// Selects the RootNode
        /// </summary>
        public void SelectRootNode()
        {
            if (NodeCount > 0)
            {
                SelectedNode = Nodes[0];
            }
        }
        /// <summary>
        /// Check to see if it is ok to collapse a node
        /// </summary>
        protected override void OnBeforeCollapse(TreeViewCancelEventArgs e)
        {
            // Blocks expand and collapse only while the left button alone is held. Keyboard or
            // code-driven changes without a pressed button still go through.
            if (_preventClickStateChange && Control.MouseButtons == MouseButtons.Left)
            {
                e.Cancel = true;
            }
            base.OnBeforeCollapse(e);
        }
        /// <summary>
        /// Check to see if it is ok to expand a node
        /// </summary>
        protected override void OnBeforeExpand(TreeViewCancelEventArgs e)
        {
            if (_preventClickStateChange && Control.MouseButtons == MouseButtons.Left)
            {
                e.Cancel = true;
            }
            base.OnBeforeExpand(e);
        }
        /// <summary>
        /// Overridden and causes a node to be selected when the user right clicks on it
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (e.Button == MouseButtons.Right)
            {
                // Right-click selects the node under the pointer. A click on empty space leaves
                // the selection as it is.
                TreeNode n = GetNodeAt(e.X, e.Y);
                if (n != null)
                {
                    SelectedNode = n;
                }
            }
        }
        /// <summary>
        /// Overridden and resets the images when the mouse leaves the tree
        /// </summary>
        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            // Otherwise the last hovered node would keep its "over" image after the pointer
            // leaves.
            if (_lastOverNode != null)
            {
                ShowNodeState(_lastOverNode, false);
                _lastOverNode = null;
            }
        }

        //TreeView
        /// <summary>
        /// Handles a mouse click on a node
        /// </summary>
        protected override void OnNodeMouseClick(TreeNodeMouseClickEventArgs e)
        {
            _preventNextDoubleClick = false;
            base.OnNodeMouseClick(e);
            if (e.Button == MouseButtons.Left)
            {
                PELMETRATreeNode yClickedNode = e.Node as PELMETRATreeNode;
                if (yClickedNode == null)
                {
                    return;
                }
                // Bounds.Left is where the text starts. Clicks left of it fall on the state image,
                // which acts as the expander because plus/minus and lines are turned off.
                int left = yClickedNode.Bounds.Left;
                if (_showCheckBoxes)
                {
                    // In checkbox mode, a click on the text area toggles the check and returns, so
                    // only clicks left of the text can expand or collapse.
                    if (e.Location.X > left)
                    {
                        // Ctrl+click sets every node below the clicked node's top-level node to
                        // the opposite of the clicked node's old state, then toggles the clicked
                        // node. Example: clicked node unchecked, so all descendants of the root
                        // become checked and the clicked node ends checked too. The top-level node
                        // itself is not changed, and UncheckRecurseUp is not applied on this path.
                        if (Control.ModifierKeys.HasFlag(Keys.Control))
                        {
                            // Check all
                            PELMETRATreeNode yRootNode = GetRoot(yClickedNode);
                            if (yRootNode != null)
                            {
                                bool yNewChecked = !yClickedNode.Checked;
                                PELMETRASetNodesCheckedRecursive(yRootNode, yNewChecked);
                                yClickedNode.Checked = yNewChecked;
                                if (CheckBehaviour.HasFlag(PELMETRATreeViewCheckBehaviour.RecurseDown))
                                {
                                    PELMETRASetNodesCheckedRecursive(yClickedNode, yClickedNode.Checked);
                                }
                                PELMETRAShowNodeStateRecursive(yClickedNode);
                                Invalidate();
                                return;

                            }
                        }
                        // The clicked node is toggled first, so RecurseDown and UncheckRecurseUp
                        // use its new state.
                        yClickedNode.Checked = !yClickedNode.Checked;
                        if (CheckBehaviour.HasFlag(PELMETRATreeViewCheckBehaviour.RecurseDown))
                        {
                            PELMETRASetNodesCheckedRecursive(yClickedNode, yClickedNode.Checked);
                        }
                        if (yClickedNode.Checked == false)
                        {
                            if (CheckBehaviour.HasFlag(PELMETRATreeViewCheckBehaviour.UncheckRecurseUp))
                            {
                                PELMETRASetNodesUnCheckedRecursiveUp(yClickedNode);
                            }
                        }
                        PELMETRAShowNodeStateRecursive(yClickedNode);
                        Invalidate();
                        return;
                    }
                }
                if (yClickedNode.Nodes.Count > 0)
                {
                    if (e.Location.X < left)
                    {
                        if (yClickedNode.IsExpanded)
                        {
                            yClickedNode.Collapse();
                        }
                        else
                        {
                            yClickedNode.Expand();
                            // Set only when expanding, so the double-click that follows this click
                            // does not reach the base handler. The flag is cleared on every click,
                            // so it covers only the next double-click.
                            _preventNextDoubleClick = true;
                        }
                        ShowNodeState(yClickedNode, true);
                        Invalidate();
                    }
                }
            }
        }
        protected override void OnNodeMouseDoubleClick(TreeNodeMouseClickEventArgs e)
        {
            // The flag is consumed once; the next double-click goes to the base handler again.
            if (_preventNextDoubleClick)
            {
                _preventNextDoubleClick = false;
                return;
            }
            base.OnNodeMouseDoubleClick(e);
        }
        /// <summary>
        /// Makes sure the correct images are displayed when the mouse moves around in the tree
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            TreeNode n = _lastOverNode;
            _lastOverNode = GetNodeAt(e.Location);
            // The previous node loses its hover image only when the pointer is on another node or
            // on no node at all.
            if ((n != null) && (n != _lastOverNode))
            {
                ShowNodeState(n, false);
            }
            if (_lastOverNode != null)
            {
                int left = _lastOverNode.Bounds.Left;
                // The "over" image appears only while the pointer is left of the text, on the
                // expander area.
                ShowNodeState(_lastOverNode, e.Location.X < left);
            }
        }
        /// <summary>
        /// Checks to see if the mouse is hovering over the node and sets the appropriate state image
        /// </summary>
        public void PELMETRAShowNodeState(PELMETRATreeNode n)
        {
            // Uses the real pointer position, so the image shows "over" only when the pointer is
            // on this node.
            ShowNodeState(n, n == PELMETRAGetNodeMouseOver());
        }
        internal void ShowNodeState(TreeNode n, bool over)
        {
            // With ShowExpandState off, every node shows the empty image, whether it has children
            // or not.
            if (_showExpandState == false)
            {
                n.StateImageIndex = 0;
                return;
            }
            if (n.Nodes.Count > 0)
            {
                if (over)
                {
                    // A selected node under the pointer uses the "red" variants at indices 3 and
                    // 6.
                    if (SelectedNode == n)
                    {
                        if (n.IsExpanded)
                        {
                            n.StateImageIndex = PELMETRATreeView.STATE_IMAGE_EXPANDED_OVER_SELECTED;
                        }
                        else
                        {
                            n.StateImageIndex = PELMETRATreeView.STATE_IMAGE_COLLAPSED_OVER_SELECTED;
                        }
                    }
                    else
                    {
                        if (n.IsExpanded)
                        {
                            n.StateImageIndex = PELMETRATreeView.STATE_IMAGE_EXPANDED_OVER;
                        }
                        else
                        {
                            n.StateImageIndex = PELMETRATreeView.STATE_IMAGE_COLLAPSED_OVER;
                        }
                    }
                }
                else
                {
                    if (n.IsExpanded)
                    {
                        n.StateImageIndex = PELMETRATreeView.STATE_IMAGE_EXPANDED;
                    }
                    else
                    {
                        n.StateImageIndex = PELMETRATreeView.STATE_IMAGE_COLLAPSED;
                    }
                }
            }
            else
            {
                n.StateImageIndex = PELMETRATreeView.STATE_IMAGE_NONE;
            }
        }
        /// <summary>
        /// Remembers the last selected node
        /// </summary>
        protected override void OnAfterSelect(TreeViewEventArgs e)
        {
            // Stored before the base raises AfterSelect, so handlers already see the new
            // LastSelectedNode.
            _lastSelectedNode = e.Node;
            base.OnAfterSelect(e);
        }
        /// <summary>
        /// Constants for the stateImage Images
        /// </summary>
        public const int STATE_IMAGE_NONE = 0;
        /// <summary>
        /// These indices must match the order in which the constructor adds images to
        /// stateImageList: 0 empty, 1 collapsed, 2 collapsed-over, 3 collapsed-over-red, 4
        /// expanded, 5 expanded-over, 6 expanded-over-red. Reordering either side shows the wrong
        /// expander image.
        /// </summary>
        public const int STATE_IMAGE_COLLAPSED = 1;
        public const int STATE_IMAGE_COLLAPSED_OVER = 2;
        public const int STATE_IMAGE_COLLAPSED_OVER_SELECTED = 3;
        public const int STATE_IMAGE_EXPANDED = 4;
        public const int STATE_IMAGE_EXPANDED_OVER = 5;
        public const int STATE_IMAGE_EXPANDED_OVER_SELECTED = 6;
        /// <summary>
        /// Allows the tree to handle drawing of the tree
        /// </summary>
        protected override void OnDrawNode(DrawTreeNodeEventArgs e)
        {
            try
            {
                PELMETRATreeNode yCurNode = e.Node as PELMETRATreeNode;
                // Plain TreeNodes are drawn by the base control.
                if (yCurNode == null)
                {
                    e.DrawDefault = true;
                }
                else
                {
                    TextFormatFlags formatting = TextFormatFlags.NoPrefix | TextFormatFlags.VerticalCenter;

                    // TextFormatFlags.WordEllipsis not needed, since longer texts without newline dont exit!;

                    if (_stopOwnerDraw == false)
                    {
                        E2KGUIManager.DebugLog.AddIfActive("PELMETRATreeViews", "OnDrawNode: Node:{0} State:{1} e.Bounds:{2} e.Node.Bounds: {3} Level:{4} Expanded:{5}", new object[] { e.Node.Text, e.State, e.Bounds.ToString(), e.Node.Bounds.ToString(), e.Node.Level, e.Node.IsExpanded });
                        // Nodes added without the Add methods get their image index on first
                        // paint.
                        if (yCurNode.ImageKeyPath != "" && !yCurNode.IsImageEnsured)
                        {
                            EnsureImage(yCurNode);
                        }
                        PELMETRAColorPair yColorPair = PELMETRAGetNodeColor(e);
                        // Matches only when the state is exactly Hot. A hot node that is also
                        // selected or focused keeps its normal colors.
                        if (HotTracking && e.State == TreeNodeStates.Hot)
                        {
                            yColorPair = HotTrackingColor;
                        }
                        Font yFont = Font;

                        if (ShowSelectedNodeBold)
                        {
                            // Bold applies when the node is selected, or when its state is exactly
                            // Focused with no other flag set.
                            yFont = ((e.Node.IsSelected) || (e.State == TreeNodeStates.Focused)) ? BoldFont : Font;
                        }
                        if (ShowGroupNodesBold)
                        {
                            // Assigned after the selected-bold rule, so when both options are on,
                            // the group rule decides the font alone. Nodes with a NodeCount of 0
                            // or less get the normal font.
                            yFont = yCurNode.NodeCount <= 0 ? Font : BoldFont;
                        }
                        string yKeyPath;

                        yKeyPath = yCurNode.LeftImageKeyPath;

                        if (yKeyPath != "")
                        {
                            Image yImage = ImageListStatifier.GetEnsuredImage(yKeyPath);
                            if (yImage != null)
                            {
                                // Centers the image vertically in the row. Example: a row height
                                // of 18 and an image height of 16 give Y + 1.
                                Point new1 = new Point(2, e.Bounds.Y + (e.Bounds.Height - yImage.Height) / 2);
                                e.Graphics.DrawImage(yImage, new1);
                            }
                        }
                        yKeyPath = yCurNode.RightImageKeyPath;
                        if (yKeyPath != "")
                        {
                            Image yImage = ImageListStatifier.GetEnsuredImage(yKeyPath);
                            if (yImage != null)
                            {
                                // Right-aligned to the client area with a 2 px margin, independent
                                // of the node's indentation.
                                Point new2 = new Point(ClientRectangle.Right - yImage.Width - 2, e.Bounds.Y + (e.Bounds.Height - yImage.Height) / 2);
                                e.Graphics.DrawImage(yImage, new2);
                            }
                        }
                        int SecondImageWitdh = 0;
                        yKeyPath = yCurNode.SecondImageKeyPath;
                        if (yKeyPath != "")
                        {
                            Image yImage = ImageListStatifier.GetEnsuredImage(yKeyPath);
                            if (yImage != null)
                            {
                                Point new2 = new Point(e.Node.Bounds.X, e.Bounds.Y + (e.Bounds.Height - yImage.Height) / 2);
                                e.Graphics.DrawImage(yImage, new2);
                                SecondImageWitdh = yImage.Width;
                            }
                        }
                        if (_showCheckBoxes)
                        {
                            string yCheckBoxKeyPath = yCurNode.Checked ? PELMETRAImageNames.LISTVIEW.CheckedLight : PELMETRAImageNames.LISTVIEW.UncheckedLight;
                            if (yCheckBoxKeyPath != "")
                            {
                                Image yImage = ImageListStatifier.GetEnsuredImage(yCheckBoxKeyPath);
                                if (yImage != null)
                                {
                                    // This is drawn at the same X as the second image, so with
                                    // both present the checkbox covers it. Only the checkbox width
                                    // then shifts the text.
                                    Point new2 = new Point(e.Node.Bounds.X, e.Bounds.Y + (e.Bounds.Height - yImage.Height) / 2);
                                    e.Graphics.DrawImage(yImage, new2);
                                    SecondImageWitdh = yImage.Width;
                                }
                            }
                        }
                        int width = TextRenderer.MeasureText(e.Node.Text, yFont).Width;
                        // The text starts after the second image or checkbox. Example: Bounds.X 40
                        // and a 16 px image put the text at 56. Width comes from measuring with
                        // the chosen font, so bold text gets a wider rectangle.
                        Rectangle lRect = new Rectangle(e.Bounds.X + SecondImageWitdh, e.Bounds.Y, width, e.Bounds.Height);
                        bool selected = e.State.HasFlag(TreeNodeStates.Selected);

                        if (!yCurNode.AlternateColor.IsEmpty)
                        {
                            var ycolorPair = selected ? new PELMETRAColorPair(SystemColors.HighlightText, SystemColors.Highlight) : yCurNode.AlternateColor;
                            // Only unselected nodes get the background filled from the node's left
                            // edge to the client's right edge. Selected nodes with an alternate
                            // color use the system highlight pair instead.
                            if (!selected)
                            {
                                // Background nochmal ganz füllen
                                var rBack = new Rectangle(e.Node.Bounds.Left, e.Node.Bounds.Top, ClientSize.Width - e.Node.Bounds.Left, e.Node.Bounds.Height);
                                PELMETRAGraphics.FillRectangle(e.Graphics, ycolorPair.BackColor, rBack);
                            }
                            TextRenderer.DrawText(e.Graphics, e.Node.Text, yFont, lRect, ycolorPair.ForeColor, ycolorPair.BackColor, formatting);
                        }
                        else
                        {
                            TextRenderer.DrawText(e.Graphics, e.Node.Text, yFont, lRect, yColorPair.ForeColor, yColorPair.BackColor, formatting);
                        }
                        if (ShowNodeCount)
                        {
                            int yCount = yCurNode.NodeCount;
                            // UserCount replaces the child count entirely when that behaviour is
                            // chosen.
                            if (NodeCountBehaviour == PELMETRATreeViewNodeCountBehaviour.UserCount)
                            {
                                yCount = yCurNode.UserCount;
                            }
                            // A count of 0 is not drawn. Negative counts are drawn.
                            if (yCount != 0)
                            {
                                string nc = yCount.ToString();
                                Font yCountFont = yCurNode.CountBold ? BoldFont : Font;
                                Color yCountColor = yCurNode.CountColor == Color.Empty ? CountColor : yCurNode.CountColor;
                                int countWidth = TextRenderer.MeasureText(nc, yCountFont).Width;

                                // The count is switched to the highlight text color so it stays
                                // readable on the highlight background, which the selected,
                                // focused node gets from PELMETRAGetNodeColor.
                                if (e.Node.IsSelected && Focused)
                                {
                                    yCountColor = SystemColors.HighlightText;
                                }
                                // The count follows the text after CountOffset pixels. Example: a
                                // text rectangle at X 56 with width 60 ends at 116, so with offset
                                // 8 the count starts at 124.
                                Rectangle cRect = new Rectangle(lRect.Right + _countOffset, lRect.Y, countWidth, lRect.Height);
                                TextRenderer.DrawText(e.Graphics, nc, yCountFont, cRect, yCountColor, yColorPair.BackColor, formatting);
                            }
                        }
                    }
                    else
                    {
                        E2KGUIManager.DebugLog.AddIfActive("PELMETRATreeViews", "OnDrawNode.StopOwnerDraw: Node:{0} State:{1} e.Bounds:{2} e.Node.Bounds: {3} Level:{4} Expanded:{5}", new object[] { e.Node.Text, e.State, e.Bounds.ToString(), e.Node.Bounds.ToString(), e.Node.Level, e.Node.IsExpanded });
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged and not rethrown, so one failing node does not break
                // painting of the others.
                DebugLogE.WriteLine("Fehler:PELMETRATreeView\r\n{0}", new ExceptionInfo(ex));
            }
            finally
            {
                // Runs even after an exception or while owner drawing is stopped, so the base
                // DrawNode event is always raised.
                base.OnDrawNode(e);
            }
        }
        /// <summary>
        /// Gets the appropriate display colors for the given node
        /// </summary>
        protected PELMETRAColorPair PELMETRAGetNodeColor(DrawTreeNodeEventArgs e)
        {
            PELMETRAColorPair retVal = PELMETRAColorPair.Empty;
            // A selected node in an unfocused tree gets the control colors, since the selection
            // stays visible when focus is lost.
            if (e.Node == SelectedNode)
            {
                if (Focused)
                {
                    retVal.ForeColor = SystemColors.HighlightText;
                    retVal.BackColor = SystemColors.Highlight;
                }
                else
                {
                    retVal.ForeColor = SystemColors.ControlText;
                    retVal.BackColor = SystemColors.Control;
                }
            }
            else
            {

                retVal.ForeColor = e.Node.ForeColor;
                retVal.BackColor = e.Node.BackColor;
            }
            return (retVal);
        }
        #endregion //Public methods
        #region Methods

        /// <summary>
        /// Sets the icon states recursively
        /// </summary>
        public void PELMETRAShowNodeStateRecursive()
        {
            var n = this.PELMETRAGetNodesRecursive();
            foreach (var x in n)
            {
                ShowNodeState(x, false);
            }
        }
        /// <summary>
        /// Sets the icon states recursively
        /// </summary>
        public void PELMETRAShowNodeStateRecursive(PELMETRATreeNode yNode)
        {
            var n = PELMETRAGetNodesRecursive(yNode);
            foreach (var x in n)
            {
                ShowNodeState(x, false);
            }
        }
        /// <summary>
        /// Gets all the nodes under the tree recursively
        /// </summary>
        public PELMETRATreeNode[] PELMETRAGetNodesRecursive()
        {
            return PELMETRAGetNodesRecursive(this);
        }
        public static PELMETRATreeNode[] PELMETRAGetNodesRecursive(PELMETRATreeView yTreeView)
        {
            List<PELMETRATreeNode> sL = new List<PELMETRATreeNode>();
            foreach (var tn in yTreeView.Nodes)
            {
                if (tn is PELMETRATreeNode)
                {
                    sL.AddRange(PELMETRAGetNodesRecursive(tn as PELMETRATreeNode));
                }
            }
            return sL.ToArray();
        }
        /// <summary>
        /// A pre-order list that starts with the node itself. Children that are plain TreeNodes,
        /// and everything below them, are left out.
        /// </summary>
        public static PELMETRATreeNode[] PELMETRAGetNodesRecursive(PELMETRATreeNode yNode)
        {
            List<PELMETRATreeNode> nodeList = new List<PELMETRATreeNode>();
            nodeList.Add(yNode);
            foreach (var tn in yNode.Nodes)
            {
                if (tn is PELMETRATreeNode)
                {
                    nodeList.AddRange(PELMETRAGetNodesRecursive(tn as PELMETRATreeNode));
                }
            }
            return nodeList.ToArray();
        }
        /// <summary>
        /// Looks recursively for a node by the given name
        /// </summary>
        public PELMETRATreeNode PELMETRAFindNodeByNameRecursive(string yName)
        {
            return PELMETRAFindNodeByNameRecursive(this, yName);
        }
        /// <summary>
        /// Looks recursively for a node by the given name
        /// </summary>
        public static PELMETRATreeNode PELMETRAFindNodeByNameRecursive(PELMETRATreeView yTreeView, string yName)
        {
            foreach (var tn in yTreeView.Nodes)
            {
                if (tn is PELMETRATreeNode)
                {
                    var r = PELMETRAFindNodeByNameRecursive(tn as PELMETRATreeNode, yName);
                    if (r != null)
                    {
                        return r;
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// Depth-first in pre-order, with a case-sensitive ordinal name compare. With duplicate
        /// names, the first node in that order wins. Only PELMETRATreeNode children are searched.
        /// </summary>
        public static PELMETRATreeNode PELMETRAFindNodeByNameRecursive(PELMETRATreeNode yNode, string yName)
        {
            if (yNode.Name == yName)
            {
                return yNode;
            }
            else
            {
                foreach (TreeNode n in yNode.Nodes)
                {
                    if(n is PELMETRATreeNode)
                    {  var r= PELMETRAFindNodeByNameRecursive(n as PELMETRATreeNode, yName);
                        if (r != null)
                        {
                            return r;
                        }
                    }
                }
                return null;
            }
        }
        /// <summary>
        /// Looks recursively upwards for a node by the given name
        /// </summary>
        public PELMETRATreeNode PELMETRAFindParentNodeByNameRecursive(PELMETRATreeNode yNode, string yName)
        {
            if (yNode.Name == yName)
            {
                return yNode;
            }
            else if (yNode.Parent != null)
            {
                return PELMETRAFindParentNodeByNameRecursive(yNode.PELMETRAParentNode, yName);
            }
            return null;
        }
        /// <summary>
        /// Looks recursively for a node by the given tag
        /// </summary>
        public PELMETRATreeNode PELMETRAFindNodeByTagRecursive(object yTag)
        {
            return PELMETRAFindNodeByTagRecursive(this, yTag);
        }
        /// <summary>
        /// Looks recursively for a node by the given tag
        /// </summary>
        public static PELMETRATreeNode PELMETRAFindNodeByTagRecursive(PELMETRATreeView yTreeView, object yTag)
        {
            foreach (var tn in yTreeView.Nodes)
            {
                if (tn is PELMETRATreeNode)
                {

                    var r = PELMETRAFindNodeByTagRecursive(tn as PELMETRATreeNode, yTag);
                    if (r != null)
                    {
                        return r;
                    }
                }
            }
            return null;
        }
        public static PELMETRATreeNode PELMETRAFindNodeByTagRecursive(PELMETRATreeNode yNode, object yTag)
        {
            // Two IIDTaintedObject values match by ID. If the IDs differ, Equals is still tried
            // below. Strings match by value. A node with a null Tag never matches.
            if (yNode.Tag is IIDTaintedObject && yTag is IIDTaintedObject)
            {
                if ((yNode.Tag as IIDTaintedObject).ID == (yTag as IIDTaintedObject).ID)
                {
                    return yNode;
                }
            }
            else if (yNode.Tag is string && yTag is string && yNode.Tag.ToString() == yTag.ToString())
            {
                return yNode;
            }
            if (yNode.Tag != null && yNode.Tag.Equals(yTag))
            {
                return yNode;
            }
            foreach (TreeNode n in yNode.Nodes)
            {
                if(n is PELMETRATreeNode)
                {
                    var r = PELMETRAFindNodeByTagRecursive(n as PELMETRATreeNode, yTag);
                    if (r != null)
                    {
                        return r;
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// Looks recursively upwards for a node by the given tag
        /// </summary>
        public PELMETRATreeNode PELMETRAFindParentNodeByTagRecursive(PELMETRATreeNode yNode, object yTag)
        {
            // Uses Equals only, so the ID rule of the downward search does not apply here.
            if (yNode.Tag != null && yNode.Tag.Equals(yTag))
            {
                return yNode;
            }
            else if (yNode.Parent != null)
            {
                return PELMETRAFindParentNodeByTagRecursive(yNode.PELMETRAParentNode, yTag);
            }
            return null;
        }
        /// <summary>
        /// Adds a tree node to the given node
        /// </summary>
        public PELMETRATreeNode PELMETRAAddToNode(TreeNode yToNode, string yText, string yImageKeyPath, string ySecondImageKeyPath, string yLeftImageKeyPath, string yRightImageKeyPath, string yToolTipText)
        {
            PELMETRATreeNode lNode;
            lNode = new PELMETRATreeNode(yText, yImageKeyPath, yToolTipText);
            lNode.SecondImageKeyPath = ySecondImageKeyPath;
            lNode.LeftImageKeyPath = yLeftImageKeyPath;
            lNode.RightImageKeyPath = yRightImageKeyPath;

            // The image index is resolved before the node is added, so it exists at first paint.
            // The parent's state image is refreshed because it may have just gained its first
            // child.
            EnsureImage(lNode);
            yToNode.Nodes.Add(lNode);
            ShowNodeState(yToNode, false);
            ShowNodeState(lNode, false);
            return (lNode);
        }
        /// <summary>
        /// Adds a tagged tree node to the given node
        /// </summary>
        public PELMETRATreeNode PELMETRAAddToNodeTagged(TreeNode yToNode, string yName, string yText, string yImageKeyPath, string yToolTipText, object yTag)
        {
            PELMETRATreeNode lNode;
            lNode = new PELMETRATreeNode(yName, yText, yImageKeyPath, yToolTipText, yTag);
            EnsureImage(lNode);
            yToNode.Nodes.Add(lNode);
            ShowNodeState(yToNode, false);
            ShowNodeState(lNode, false);
            return (lNode);
        }
        /// <summary>
        /// Adds a tagged tree node to the given node
        /// </summary>
        public PELMETRATreeNode PELMETRAAddToNodeTagged(TreeNode yToNode, string yText, string yImageKeyPath, string yToolTipText, object yTag)
        {
            PELMETRATreeNode lNode;
            lNode = new PELMETRATreeNode(yText, yImageKeyPath, yToolTipText, yTag);
            EnsureImage(lNode);
            yToNode.Nodes.Add(lNode);
            ShowNodeState(yToNode, false);
            ShowNodeState(lNode, false);
            return (lNode);
        }
        /// <summary>
        /// Adds a tree node to the given node
        /// </summary>
        public PELMETRATreeNode PELMETRAAddToNode(TreeNode yToNode, string yText, string yImageKeyPath, string yToolTipText)
        {
            PELMETRATreeNode lNode;
            lNode = new PELMETRATreeNode(yText, yImageKeyPath, yToolTipText);

            EnsureImage(lNode);
            yToNode.Nodes.Add(lNode);
            ShowNodeState(yToNode, false);
            ShowNodeState(lNode, false);
            return (lNode);
        }
        /// <summary>
        /// Adds a tagged tree node at the top level
        /// </summary>
        public PELMETRATreeNode PELMETRAAddNodeTagged(string yName, string yText, string yImageKeyPath, string yToolTipText, object yTag)
        {
            PELMETRATreeNode lNode;
            lNode = new PELMETRATreeNode(yName, yText, yImageKeyPath, yToolTipText, yTag);
            return PELMETRAAddNode(lNode);
        }
        /// <summary>
        /// Adds a tagged tree node at the top level
        /// </summary>
        public PELMETRATreeNode PELMETRAAddNodeTagged(string yText, string yImageKeyPath, string yToolTipText, object yTag)
        {
            PELMETRATreeNode lNode;
            lNode = new PELMETRATreeNode(yText, yImageKeyPath, yToolTipText, yTag);
            return PELMETRAAddNode(lNode);
        }
        /// <summary>
        /// Adds a tree node at the top level
        /// </summary>
        public PELMETRATreeNode PELMETRAAddNode(string yText, string yImageKeyPath, string yToolTipText)
        {
            PELMETRATreeNode lNode;
            lNode = new PELMETRATreeNode(yText, yImageKeyPath, yToolTipText);

            return PELMETRAAddNode(lNode);
        }
        /// <summary>
        /// Adds a tree node at the top level
        /// </summary>
        public PELMETRATreeNode PELMETRAAddNode(PELMETRATreeNode yNode)
        {
            EnsureImage(yNode);
            Nodes.Add(yNode);
            ShowNodeState(yNode, false);
            return (yNode);
        }
        /// <summary>
        /// Adds a tree node at the top level and optionally expands it
        /// </summary>
        public PELMETRATreeNode PELMETRAAddNode(PELMETRATreeNode yNode, bool yExpand)
        {
            EnsureImage(yNode);
            Nodes.Add(yNode);
            if (yExpand)
            {
                // Expands the whole subtree, but only this node's state image is refreshed.
                yNode.ExpandAll();
            }
            ShowNodeState(yNode, false);
            return (yNode);
        }
        /// <summary>
        /// Descides to put a new image to the cache, or take an existing one
        /// </summary>
        /// <remarks>The images are separated from the Nodes in order to do better performance</remarks>
        private void EnsureImage(PELMETRATreeNode yNode)
        {
            // Nodes with the same key path share one cache index. The selected image is always the
            // same as the normal one.
            yNode.ImageIndex = imageCache.GetImageIndex(yNode.ImageKeyPath);
            yNode.SelectedImageIndex = yNode.ImageIndex;
            yNode.IsImageEnsured = true;
        }
        /// <summary>
        /// Sets the node to have a bold font (for root nodes)
        /// </summary>
        public void SetNodeBoldFont(TreeNode yNode, bool yValue)
        {
            if (yValue)
            {
                yNode.NodeFont = BoldFont;
            }
            else
            {
                yNode.NodeFont = Font;
            }
        }

        #endregion
        #region Ensure-methods

        /// <summary>
        /// Ensures that all images are carried over from the Cache
        /// </summary>
        public void PELMETRAEnsureImagesRecursiv(PELMETRATreeNode yNode)
        {
            EnsureImage(yNode);

            foreach (PELMETRATreeNode n in yNode.PELMETRANodes)
            {
                PELMETRAEnsureImagesRecursiv(n);
            }
        }
        #endregion //Ensure-methods
        #region Functionalety

        /// <summary>
        /// Gets the node that the mouse is currently hovering over
        /// </summary>
        public PELMETRATreeNode PELMETRAGetNodeMouseOver()
        {
            // MousePosition is in screen coordinates and must be converted before hit-testing.
            // Returns null when the pointer is not over a PELMETRATreeNode.
            return GetNodeAt(PointToClient(new Point(MousePosition.X, MousePosition.Y))) as PELMETRATreeNode;
        }
        /// <summary>
        /// Gets the node and selects it that the mouse is currently hovering over
        /// </summary>
        public PELMETRATreeNode PELMETRASelectNodeMouseOver(bool yFocus)
        {
            PELMETRATreeNode node;
            node = PELMETRAGetNodeMouseOver();
            SelectedNode = node;
            if (yFocus)
            {
                Focus();
            }
            return (node);
        }
        #endregion //Function
        #region Delayed support
        /// <summary>
        /// If specified in the property, automatially expands the node after the specified timeout
        /// </summary>
        public void PELMETRAStartDelayedExpand(PELMETRATreeNode yOver)
        {
            if (yOver != null)
            {
                // A delay of 0 expands at once without the timer. Otherwise the timer restarts
                // only when the hovered node changes, so staying over one node does not keep
                // pushing the expansion back. Example: with 1000 ms, hovering A at 0 ms and moving
                // to B at 600 ms expands B at 1600 ms, and A is never expanded.
                if (DragDropAutoExpandDelay == 0)
                {
                    yOver.Expand();
                }
                else if (yOver != _lastDragOverExpandedNode)
                {
                    _lastDragOverExpandedNode = yOver;
                    timerDragging.Interval = DragDropAutoExpandDelay;
                    timerDragging.Stop();
                    timerDragging.Start();
                }
            }
            // Always stores the latest argument, so a null argument cancels a pending expansion:
            // the tick then finds no node and only stops the timer.
            _lastDragOverExpandedNode = yOver;
        }
        /// <summary>
        /// Raised at the drag drop delay timeout event
        /// </summary>
        private void timerDragging_Tick(object sender, EventArgs e)
        {
            // Stopping first makes the timer one-shot, so each hover expands at most once.
            timerDragging.Stop();
            if (_lastDragOverExpandedNode != null)
            {
                _lastDragOverExpandedNode.Expand();
            }
            _lastDragOverExpandedNode = null;
        }
        #endregion //Delayed support
        #region Drag and Drop Events
        /// <summary>
        /// Highlights the hovered node when a drag operation enters
        /// </summary>
        protected override void OnDragEnter(DragEventArgs e)
        {
            if (DragDropAutoHoverNode)
            {
                PELMETRADragDropHandleHighLight();
            }
            base.OnDragEnter(e);
        }
        /// <summary>
        /// Highlights the hovered node during a drag operation
        /// </summary>
        protected override void OnDragOver(DragEventArgs e)
        {
            if (DragDropAutoHoverNode)
            {
                PELMETRADragDropHandleHighLight();
            }
            base.OnDragOver(e);
        }
        /// <summary>
        /// Resets the highlight when a drag operation leaves
        /// </summary>
        protected override void OnDragLeave(EventArgs e)
        {
            if (DragDropAutoHoverNode)
            {
                // Leaving the control restores the selection that was there before the drag.
                PELMETRADragDropResetHighLight(true);
            }
            base.OnDragLeave(e);
        }
        public void PELMETRADragDropHandleHighLight()
        {
            if (this.InvokeRequired)
            {
                Invoke(new MethodInvoker(PELMETRADragDropHandleHighLight));
                return;
            }
            PELMETRATreeNode node = PELMETRAGetNodeMouseOver();
            DragDropHandleHighLight(node);
        }
        public void PELMETRADragDropResetHighLight(bool yRestoreSelection)
        {
            if (this.InvokeRequired)
            {
                Invoke(new CALNETEC.Common.Delegates.BoolTellerDelegate(PELMETRADragDropResetHighLight), new object[] { yRestoreSelection });
                return;
            }

            // Select mode: true reselects the node that was selected before the drag; false keeps
            // the hovered node selected and forgets the saved one. Hover mode: false selects the
            // hovered node, then the highlight is removed. A drag that leaves the control calls
            // this with true.
            if (DragDropHoverMode == PELMETRAListViewDragDropHoverMode.Select)
            {
                if (yRestoreSelection)
                {
                    DragDropRestoreSelection();
                }
                else
                {
                    _selectedNodeBeforeDrag = null;
                }
                _dragDropHoveredNode = null;
            }
            else if (DragDropHoverMode == PELMETRAListViewDragDropHoverMode.Hover)
            {
                if (!yRestoreSelection && DragDropHoveredNode != null)
                {
                    // This must come before DragDropHandleHighLight(null), which clears
                    // DragDropHoveredNode.
                    SelectedNode = DragDropHoveredNode;
                }
                DragDropHandleHighLight(null);
            }
        }
        /// <summary>
        /// Does the drag drop item handling
        /// </summary>
        private void DragDropHandleHighLight(PELMETRATreeNode yNode)
        {
            if (DragDropHoverMode == PELMETRAListViewDragDropHoverMode.Select)
            {
                if (!Focused && DragDropAutoFocus)
                {
                    Focus();
                }
                // Saved only while nothing is saved yet, because every DragOver reselects the
                // hovered node. Without the guard, the original selection would be overwritten by
                // a hovered node after the second event.
                DragDropSaveCurrentSelection();
                // This always focuses the control, whatever DragDropAutoFocus says. It selects
                // null, and so clears the selection, while the pointer is over empty space.
                _dragDropHoveredNode = PELMETRASelectNodeMouseOver(true);

                if (_dragDropHoveredNode != null && DragDropAutoExpand && _dragDropHoveredNode.Nodes.Count > 0)
                {
                    PELMETRAStartDelayedExpand(_dragDropHoveredNode);
                }
            }
            else if (DragDropHoverMode == PELMETRAListViewDragDropHoverMode.Hover)
            {
                if (!Focused && DragDropAutoFocus)
                {
                    Focus();
                }
                // Colors change only when the hovered node changes. The previous node's saved
                // colors must be restored before _lastDragOverNodeColor is overwritten with the
                // new node's colors. Otherwise the highlight colors would be saved as the original
                // colors and stay on the node.
                if (yNode != _lastDragOverNode)
                {
                    if (_lastDragOverNode != null)
                    {
                        _lastDragOverNode.BackColor = _lastDragOverNodeColor.BackColor;
                        _lastDragOverNode.ForeColor = _lastDragOverNodeColor.ForeColor;
                    }

                    _lastDragOverNode = yNode;

                    if (yNode != null)
                    {
                        _lastDragOverNodeColor = new PELMETRAColorPair(yNode.ForeColor, yNode.BackColor);
                        yNode.BackColor = DragDropHoverItemColor.BackColor;
                        yNode.ForeColor = DragDropHoverItemColor.ForeColor;
                        // Scrolls the tree so the highlighted node is visible.
                        yNode.EnsureVisible();
                    }
                    else
                    {
                        _lastDragOverNodeColor = PELMETRAColorPair.Empty;
                    }
                }
                // Set in every Hover call, so a reset with null also clears DragDropHoveredNode.
                _dragDropHoveredNode = yNode;

                if (_dragDropHoveredNode != null && DragDropAutoExpand && _dragDropHoveredNode.Nodes.Count > 0)
                {
                    PELMETRAStartDelayedExpand(_dragDropHoveredNode);
                }
            }
        }
        /// <summary>
        /// Only the first save during a drag counts, until DragDropRestoreSelection or a reset
        /// clears it.
        /// </summary>
        private void DragDropSaveCurrentSelection()
        {
            if (_selectedNodeBeforeDrag == null)
            {
                _selectedNodeBeforeDrag = SelectedNode;
            }
        }
        /// <summary>
        /// Restoring a null saved selection clears the selection.
        /// </summary>
        private void DragDropRestoreSelection()
        {
            SelectedNode = _selectedNodeBeforeDrag;
            _selectedNodeBeforeDrag = null;
        }
        #endregion Drag and Drop Events

        #region Checking

        /// <summary>
        /// Checks or unchecks all nodes of the tree recursively
        /// </summary>
        public static void PELMETRASetNodesCheckedRecursive(PELMETRATreeView yTreeview, bool yChecked)
        {
            // Unlike the node overload, this also sets the top-level nodes, then repaints and
            // refreshes every state image.
            foreach (var x in yTreeview.PELMETRANodes)
            {
                x.Checked = yChecked;
                PELMETRASetNodesCheckedRecursive(x, yChecked);
            }
            yTreeview.Invalidate();
            yTreeview.PELMETRAShowNodeStateRecursive();
        }
        /// <summary>
        /// Checks or unchecks all child nodes recursively
        /// </summary>
        public static void PELMETRASetNodesCheckedRecursive(PELMETRATreeNode yNode, bool yChecked)
        {
            // Only descendants are set; yNode keeps its own state.
            foreach (var x in yNode.PELMETRANodes)
            {
                x.Checked = yChecked;
                PELMETRASetNodesCheckedRecursive(x, yChecked);
            }
        }
        /// <summary>
        /// Unchecks node with - recursively 
        /// </summary>
        public static void PELMETRASetNodesUnCheckedRecursiveUp(PELMETRATreeNode yNode, bool ySimple = true)
        {
            // Starts at the parent, so the node itself is not changed. Ancestors are handled
            // bottom-up, so in non-simple mode each parent is set from PELMETRAAnyNodesChecked
            // after its child has already been updated.
            while (yNode.PELMETRAParentNode != null)
            {
                yNode = yNode.PELMETRAParentNode;

                if (ySimple)
                {
                    yNode.Checked = false;
                }
                else
                {
                    yNode.Checked = yNode.PELMETRAAnyNodesChecked;
                }
            }
        }
        /// <summary>
        /// Checks or unchecks all nodes of the tree recursively
        /// </summary>
        public void PELMETRASetNodesCheckedRecursive(bool yChecked)
        {
            PELMETRASetNodesCheckedRecursive(this, yChecked);
        }
        #endregion //Checking
        #region Delegates
        /// <summary>
        /// Lets PELMETRAGetNodesSafe call itself on the UI thread through Invoke.
        /// </summary>
        private delegate PELMETRATreeNode[] GetNodesDelegate();
        #endregion //Delegates 
        #region Select and Expand by Name or Tag
        private delegate PELMETRATreeNode NodeByNameDelegate(string yName, bool yExpand);
        private delegate PELMETRATreeNode NodeByTagDelegate(object yTag, bool yExpand);

        /// <summary>
        /// Selects the node with the given name and optionally expands it
        /// </summary>
        public PELMETRATreeNode PELMETRASelectNodeByName(string yName, bool yExpand)
        {
            if (InvokeRequired)
            {
                // Runs the same method on the UI thread and returns its result.
                return Invoke(new NodeByNameDelegate(PELMETRASelectNodeByName), new object[] { yName, yExpand }) as PELMETRATreeNode;
            }
            else
            {
                PELMETRATreeNode fe = PELMETRAFindNodeByNameRecursive(yName);
                if (fe != null)
                {
                    fe.Select();
                    if (yExpand)
                    {
                        // Only nodes with children are expanded. The "over" image is shown even if
                        // the pointer is elsewhere.
                        if (fe.NodeCount > 0)
                        {
                            fe.Expand();
                            ShowNodeState(fe, true);
                            Invalidate();
                        }
                    }
                }
                return fe;
            }
        }
        /// <summary>
        /// Selects the node with the given tag and optionally expands it
        /// </summary>
        public PELMETRATreeNode PELMETRASelectNodeByTag(object yTag, bool yExpand)
        {
            if (InvokeRequired)
            {
                return Invoke(new NodeByTagDelegate(PELMETRASelectNodeByTag), new object[] { yTag, yExpand }) as PELMETRATreeNode;
            }
            else
            {
                PELMETRATreeNode fe = PELMETRAFindNodeByTagRecursive(yTag);
                if (fe != null)
                {
                    fe.Select();
                    if (yExpand)
                    {
                        if (fe.NodeCount > 0)
                        {
                            fe.Expand();
                            ShowNodeState(fe, true);
                            Invalidate();
                        }
                    }
                }
                return fe;
            }
        }
        /// <summary>
        /// sets the expanded state of node by the given name
        /// </summary>
        public PELMETRATreeNode PELMETRASetNodeStateByName(string yName, bool yExpand)
        {
            if (InvokeRequired)
            {
                return Invoke(new NodeByNameDelegate(PELMETRASetNodeStateByName), new object[] { yName, yExpand }) as PELMETRATreeNode;
            }
            else
            {
                PELMETRATreeNode fe = PELMETRAFindNodeByNameRecursive(yName);
                if (fe != null)
                {
                    // Nodes without children are left as they are but still returned. Null is
                    // returned when no node has the name.
                    if (fe.NodeCount > 0)
                    {
                        if (yExpand)
                        {
                            fe.Expand();
                        }
                        else
                        {
                            fe.Collapse();
                        }
                        ShowNodeState(fe, true);
                        Invalidate();
                    }
                }
                return fe;
            }
        }
        #endregion //Select and Expand by Name or Tag
    }
}
