/*
 * Builds one collapsible section of a side navigation list: a header row with an expand toggle on
 * the left, a title label that can show an item count, and a context-menu button on the right,
 * above a content panel that is hidden until content is set. Expand first collapses every expanded
 * sibling panel in the same parent, then stretches this panel over the parent height its siblings
 * leave free, while Collapse shrinks it back to header height. Clicks, selection changes,
 * expanding and collapsing are reported through events kept in the component's Events list. Tab
 * and Shift+Tab are tracked so focus can wrap when leaving, and the focused child is remembered at
 * leave so it can be refocused. Holding a left-button drag over the header for 500 ms raises the
 * click event.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using CALNETEC.Windows.Forms.Images;
using CALNETEC.Windows.Forms.Labels;
using CALNETEC.Windows.Forms.Menus;
using CALNETEC.Windows.Forms.Panels;

namespace CALNETEC.Windows.Forms.Navigation
{
    public class PELMETRASideNavigationPanel : PELMETRAPanel
    {
        #region design time

        /// <summary>
        /// Created only by the public constructor, so members that read it (GetHeight, Selected,
        /// the paint and click handlers) need that constructor to have run.
        /// </summary>
        internal PELMETRALabel lblHeader;
        private PELMETRALabel lblExpand, lblContextMenu;
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// _useSmallImage fixes the header row height at 20 + 2 pixels instead of 32 + 2. _expanded
        /// is changed only by Expand and Collapse.
        /// </summary>
        private bool _useSmallImage, _expanded, _hasContentControl, _useItemsCount;
        private int _itemsCount = 0;
        private bool _cycleTabIndex = false;
        /// <summary>
        /// Set by ProcessCmdKey from the most recent command key and read by OnLeave to know which
        /// direction focus was moving.
        /// </summary>
        private bool _checkNextLeaveForwards, _checkNextLeaveBackwards;
        /// <summary>
        /// Deepest focused descendant found at the last Leave, which
        /// SelectLastFocusedControlAtLeave restores once and then clears.
        /// </summary>
        private System.Windows.Forms.Control _lastFocusedControlAtLeave;

        #endregion

        #region events

        #region NavigationPanelCollapsed

        /// <summary>
        /// Each event is stored under its own private key object in the Events list, so the four
        /// events never share handlers.
        /// </summary>
        private object _eventKeyNavigationPanelClicked = new object();
        private object _eventKeyNavigationPanelSelectionChanged = new object();
        private object _eventKeyNavigationPanelExpanded = new object();
        private object _eventKeyNavigationPanelCollapsed = new object();

        [Category("WCNNavigationPanel")]
        public event PELMETRASideNavigationPanelEventHandler NavigationPanelCollapsed
        {
            add
            {
                this.Events.AddHandler(_eventKeyNavigationPanelCollapsed, value);
            }
            remove
            {
                this.Events.RemoveHandler(_eventKeyNavigationPanelCollapsed, value);
            }
        }

        /// <summary>
        /// True once at least one handler is attached; removing all handlers makes it false again.
        /// </summary>
        protected bool IsHookedNavigationPanelCollapsed()
        {
            return (this.Events[_eventKeyNavigationPanelCollapsed] != null);
        }

        private void RaiseNavigationPanelCollapsed(object ySender, PELMETRASideNavigationPanelEventArgs yArgs)
        {
            // The stored entry is cast to the handler type, and the null check means raising with
            // no subscribers does nothing.
            PELMETRASideNavigationPanelEventHandler myHandler = (this.Events[_eventKeyNavigationPanelCollapsed]
                as PELMETRASideNavigationPanelEventHandler);
            if (myHandler != null)
            {
                myHandler(ySender, yArgs);
            }
        }

        #endregion NavigationPanelCollapsed

        #region NavigationPanelExpanded

        [Category("WCNNavigationPanel")]
        public event PELMETRASideNavigationPanelEventHandler NavigationPanelExpanded
        {
            add
            {
                this.Events.AddHandler(_eventKeyNavigationPanelExpanded, value);
            }
            remove
            {
                this.Events.RemoveHandler(_eventKeyNavigationPanelExpanded, value);
            }
        }

        protected bool IsHookedNavigationPanelExpanded()
        {
            return (this.Events[_eventKeyNavigationPanelExpanded] != null);
        }

        private void RaiseNavigationPanelExpanded(object ySender, PELMETRASideNavigationPanelEventArgs yArgs)
        {
            PELMETRASideNavigationPanelEventHandler myHandler = (this.Events[_eventKeyNavigationPanelExpanded]
                as PELMETRASideNavigationPanelEventHandler);
            if (myHandler != null)
            {
                myHandler(ySender, yArgs);
            }
        }

        #endregion NavigationPanelExpanded

        #region NavigationPanelSelectionChanged

        [Category("WCNNavigationPanel")]
        public event PELMETRASideNavigationPanelEventHandler NavigationPanelSelectionChanged
        {
            add
            {
                this.Events.AddHandler(_eventKeyNavigationPanelSelectionChanged, value);
            }
            remove
            {
                this.Events.RemoveHandler(_eventKeyNavigationPanelSelectionChanged, value);
            }
        }

        protected bool IsHookedNavigationPanelSelectionChanged()
        {
            return (this.Events[_eventKeyNavigationPanelSelectionChanged] != null);
        }

        private void RaiseNavigationPanelSelectionChanged(object ySender, PELMETRASideNavigationPanelEventArgs yArgs)
        {
            PELMETRASideNavigationPanelEventHandler myHandler = (this.Events[_eventKeyNavigationPanelSelectionChanged]
                as PELMETRASideNavigationPanelEventHandler);
            if (myHandler != null)
            {
                myHandler(ySender, yArgs);
            }
        }

        #endregion NavigationPanelSelectionChanged

        #region NavigationPanelClicked

        [Category("WCNNavigationPanel")]
        public event PELMETRASideNavigationPanelEventHandler NavigationPanelClicked
        {
            add
            {
                this.Events.AddHandler(_eventKeyNavigationPanelClicked, value);
            }
            remove
            {
                this.Events.RemoveHandler(_eventKeyNavigationPanelClicked, value);
            }
        }

        protected bool IsHookedNavigationPanelClicked()
        {
            return (this.Events[_eventKeyNavigationPanelClicked] != null);
        }

        private void RaiseNavigationPanelClicked(object ySender, PELMETRASideNavigationPanelEventArgs yArgs)
        {
            PELMETRASideNavigationPanelEventHandler myHandler = (this.Events[_eventKeyNavigationPanelClicked]
                as PELMETRASideNavigationPanelEventHandler);
            if (myHandler != null)
            {
                myHandler(ySender, yArgs);
            }
        }

        #endregion NavigationPanelClicked

        #endregion events

        #region properties

        /// <summary>
        /// The designer default is false, while the public constructor passes true unless told
        /// otherwise.
        /// </summary>
        [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public bool CycleTabIndex
        {
            get { return _cycleTabIndex; }
            set { _cycleTabIndex = value; }
        }

        protected virtual void ResetCycleTabIndex()
        {
            _cycleTabIndex = false;
        }

        /// <summary>
        /// Serialized only when true, which matches the false value that ResetCycleTabIndex
        /// restores.
        /// </summary>
        protected virtual bool ShouldSerializeCycleTabIndex()
        {
            return _cycleTabIndex;
        }

        /// <summary>
        /// Nothing here sets it; when it is null, SetContextMenuStrip skips setting the tooltip.
        /// </summary>
        private PELMETRASideNavigationControl _parentControl;

        public PELMETRASideNavigationControl ParentAsSideNavigationControl
        {
            get { return _parentControl; }
            set { _parentControl = value; }
        }


        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool Expanded
        {
            get
            {
                return _expanded;
            }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool Selected
        {
            get
            {
                // Selection lives on the header label, and changes to it are forwarded as
                // NavigationPanelSelectionChanged by lblHeader_SelectionChanged.
                return this.lblHeader.Selected;
            }
            set
            {
                this.lblHeader.Selected = value;
            }
        }

        public bool UseSmallImage
        {
            get { return _useSmallImage; }
        }


        /// <summary>
        /// Checked both when the drag enters and again when the timer fires, so turning it off
        /// during the 500 ms wait stops the click.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool SelectOnDragEnter
        {
            get { return _selectOnDragEnter; }
            set { _selectOnDragEnter = value; }
        }

        #region items count
        
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool UseItemsCount
        {
            get { return _useItemsCount; }
            set { _useItemsCount = value; }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int ItemsCount
        {
            get { return _itemsCount; }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string ItemsCountText
        {
            get { return _itemsCountText; }
        }

        /// <summary>
        /// This text is what the header paint handler draws; ItemsCount may not match it after
        /// SetItemsCountText.
        /// </summary>
        private string _itemsCountText = "";

        public void SetItemsCount(int yItemsCount, bool yBlankZero)
        {
            _itemsCount = yItemsCount;
            // With yBlankZero set, a zero count shows no text, so SetItemsCount(0, true) gives ""
            // while SetItemsCount(5, false) gives "5".
            if (yBlankZero && yItemsCount == 0)
                _itemsCountText = "";
            else
                _itemsCountText = _itemsCount.ToString();
            XShowItemsCount();
        }

        public void SetItemsCountText(string yItemsCountText)
        {
            // A free text replaces the number, so the numeric count is reset to 0.
            _itemsCount = 0;
            _itemsCountText = yItemsCountText;
            XShowItemsCount();
        }

        public void XShowItemsCount()
        {
            // May be called from a worker thread; the call is marshalled to the UI thread with
            // Invoke, which blocks until the repaint request is made.
            if (InvokeRequired)
            {
                this.Invoke(new System.Windows.Forms.MethodInvoker(XShowItemsCount));
                return;
            }
            // Invalidating the header label makes lblHeader_Paint draw the new text; nothing is
            // drawn unless UseItemsCount is true.
            this.lblHeader.Invalidate();
        }

        #endregion items count

        #region context menu

        public void SetContextMenuStrip(PELMETRAContextMenuStrip yContextMenu, string yToolTipText, string yToolTipHeader)
        {
            lblHeader.ContextMenuStrip = yContextMenu;
            // The arrow button appears only while a menu is attached, and passing null hides it
            // again.
            lblContextMenu.Visible = (this.lblHeader.ContextMenuStrip != null);
            if (this.ParentAsSideNavigationControl != null)
                this.ParentAsSideNavigationControl.ToolTip.SetToolTipHeaderAndText(this.lblContextMenu, yToolTipHeader, yToolTipText);
        }

        #endregion context menu
        
        #region content control

        public T GetFirstContentControl<T>()
        {
            if (this.panelContent != null && this.panelContent.Controls.Count > 0)
            {
                var content = this.panelContent.Controls[0];
                // T has no constraints, so the cast goes through object; if the first child is not
                // a T the result is default(T), which is null for reference types.
                if (content is T)
                    return (T)(object)content;
            }
            return default(T);
        }

        public System.Windows.Forms.Control GetFirstContentControl()
        {
            if (this.panelContent != null && this.panelContent.Controls.Count > 0)
                return this.panelContent.Controls[0];
            return null;
        }

        public void SetContentControl(System.Windows.Forms.Control yControl)
        {
            if (yControl == null)
            {
                // Passing null removes all content controls and hides the content area.
                this.panelContent.Controls.Clear();
                this.panelContent.Visible = false;
                return;
            }
            yControl.Dock = DockStyle.Fill;
            // Content set earlier is not removed, so with several children GetFirstContentControl
            // still returns the one at index 0.
            if (!this.panelContent.Controls.Contains(yControl))
                this.panelContent.Controls.Add(yControl);
            this.panelContent.Visible = true;
        }

        public bool HasContentControl
        {
            get
            {
                // True when the flag was set or real content exists, so setting the flag to false
                // does not hide content that is present.
                return ((_hasContentControl) ||
                    (this.panelContent != null && this.panelContent.Controls.Count > 0));
            }
            set
            {
                _hasContentControl = value;
            }
        }

        #endregion

        #endregion properties
        private System.Windows.Forms.Panel panelHeader;
        private System.Windows.Forms.Panel panelContent;
        private System.Windows.Forms.Timer timerDragDropEnter;

        /// <summary>
        /// Only builds the timer and the two inner panels; the header labels come from the public
        /// constructor, which chains to this one.
        /// </summary>
        protected PELMETRASideNavigationPanel()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();
        }

        /// <summary>
        /// panelContent is added before panelHeader; WinForms docks the last added control first,
        /// so the Top header takes its strip and the Fill content gets what remains. The drag timer
        /// belongs to components so Dispose releases it.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.timerDragDropEnter = new System.Windows.Forms.Timer(this.components);
            this.panelHeader = new System.Windows.Forms.Panel();
            this.panelContent = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            // 
            // timerDragDropEnter
            // 
            this.timerDragDropEnter.Interval = 500;
            this.timerDragDropEnter.Tick += timerDragDropEnter_Tick;

            // panelHeader
            // 
            this.panelHeader.AutoSize = true;
            this.panelHeader.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.panelHeader.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelHeader.Location = new System.Drawing.Point(0, 0);
            this.panelHeader.Name = "panelHeader";
            this.panelHeader.Size = new System.Drawing.Size(200, 0);
            this.panelHeader.TabIndex = 0;
            // 
            // panelContent
            // 
            this.panelContent.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelContent.Location = new System.Drawing.Point(0, 0);
            this.panelContent.Name = "panelContent";
            this.panelContent.Size = new System.Drawing.Size(200, 100);
            this.panelContent.TabIndex = 0;
            this.panelContent.Visible = false;
            // 
            // NavigationPanel
            // 
            this.Controls.Add(this.panelContent);
            this.Controls.Add(this.panelHeader);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region methods

        bool _selectOnDragEnter = true;

        /// <summary>
        /// The two side labels are added after the header label, so they dock Left and Right first
        /// and the header label fills the top strip between them.
        /// </summary>
        public PELMETRASideNavigationPanel(string yName, string yText, string yImageKeyPath, bool yUseSmallImage, bool yHasContentControl = false, bool yCycleTabIndex = true)
            : this()
        {
            // Das Label für das NavigationPanel
            // 
            this.Name = yName;
            this._useSmallImage = yUseSmallImage;
            this._hasContentControl = yHasContentControl;

            lblHeader = new PELMETRALabel();
            lblHeader.Name = yName;
            lblHeader.PELMETRASetImageAndText(GetImage(yImageKeyPath), yText, ContentAlignment.MiddleLeft);
            // The row height is the image size plus 2, giving 22 for small images and 34 for 32x32
            // images; the side labels use the same height.
            lblHeader.Size =  new Size(34, (_useSmallImage  ? 20 : 32) + 2);
            lblHeader.Dock = DockStyle.Top;
            lblHeader.BorderColor = Color.Gainsboro;
            lblHeader.Borders = CALNETEC.Windows.Forms.PELMETRABorderStyle.All;
            lblHeader.EnableMouseHighLighting = true;
            lblHeader.AllowDrop = true;
            lblHeader.Click += new EventHandler(lblHeader_Click);
            lblHeader.SelectionChanged += new PELMETRABoolSelectedEventHandler(lblHeader_SelectionChanged);
            lblHeader.DragEnter += new DragEventHandler(lblHeader_DragEnter);
            lblHeader.Paint += new PaintEventHandler(lblHeader_Paint);
            this.panelHeader.Controls.Add(lblHeader);

            // Das Label für das Expand-Image
            this.lblExpand = new PELMETRALabel();
            this.lblExpand.Name = "exp" + yName;
            lblExpand.PELMETRASetImageAndText(PELMETRAImageNames.LISTVIEW.NodeCollapsed, "", ContentAlignment.MiddleCenter);
            lblExpand.BorderColor = Color.Gainsboro;
            lblExpand.Borders = CALNETEC.Windows.Forms.PELMETRABorderStyle.Left | 
                CALNETEC.Windows.Forms.PELMETRABorderStyle.Top | CALNETEC.Windows.Forms.PELMETRABorderStyle.Bottom;
            lblExpand.Size = new Size(24, (_useSmallImage ? 20 : 32) + 2);
            lblExpand.MaximumSize = new Size(24, (_useSmallImage ? 20 : 32) + 2);
            lblExpand.Dock = DockStyle.Left;
            lblExpand.EnableMouseHighLighting = true;
            lblExpand.Click += new EventHandler(lblExpand_Click);
            this.panelHeader.Controls.Add(this.lblExpand);

            // Das Label für das Context menu
            this.lblContextMenu = new PELMETRALabel();
            this.lblContextMenu.Name = "ctx" + yName;
            lblContextMenu.PELMETRASetImageAndText(PELMETRAImageNames.ARROWS.PopupRight, "", ContentAlignment.MiddleCenter);
            lblContextMenu.BorderColor = Color.Gainsboro;
            lblContextMenu.Borders = CALNETEC.Windows.Forms.PELMETRABorderStyle.Top | CALNETEC.Windows.Forms.PELMETRABorderStyle.Right | CALNETEC.Windows.Forms.PELMETRABorderStyle.Bottom;
            lblContextMenu.Size = new Size(24, (_useSmallImage ? 20 : 32) + 2);
            lblContextMenu.MaximumSize = new Size(24, (_useSmallImage ? 20 : 32) + 2);
            lblContextMenu.Dock = DockStyle.Right;
            lblContextMenu.EnableMouseHighLighting = true;
            // At construction no menu is attached yet, so the arrow button starts hidden until
            // SetContextMenuStrip is called.
            lblContextMenu.Visible = lblHeader.ContextMenuStrip != null;
            lblContextMenu.Click += new EventHandler(lblContextMenu_Click);
            this.panelHeader.Controls.Add(this.lblContextMenu);

            // Das Panel für das NavigationPanel
            this.Padding = new System.Windows.Forms.Padding(0, 2, 0, 2);
            // Padding must be set first because GetHeight adds it: with large images 34 + 4 = 38
            // pixels, with small ones 22 + 4 = 26.
            this.Height = this.GetHeight();
            this.Dock = DockStyle.Top;
          
            this.CycleTabIndex = yCycleTabIndex;
        }


        protected override bool ProcessCmdKey(ref System.Windows.Forms.Message msg, System.Windows.Forms.Keys keyData)
        {
            // Each command key overwrites both flags, so only the latest key counts, and any key
            // other than Tab or Shift+Tab clears both.
            _checkNextLeaveForwards = keyData == Keys.Tab;
            _checkNextLeaveBackwards = keyData == (Keys.Tab | Keys.Shift);
            return base.ProcessCmdKey(ref msg, keyData);
        }

        protected override void OnLeave(EventArgs e)
        {
            base.OnLeave(e);

            // When focus left through Tab or Shift+Tab, SelectNextControl is called with this
            // panel as start and wrap on, in the direction of the key.
            if (_cycleTabIndex)
            {
                if (_checkNextLeaveForwards)
                    SelectNextControl(this, true, true, true, true);
                if (_checkNextLeaveBackwards)
                    SelectNextControl(this, false, true, true, true);
                // The flags are cleared only inside this branch; without cycling, the next command
                // key overwrites them anyway.
                _checkNextLeaveBackwards = false;
                _checkNextLeaveForwards = false;
            }

            // Runs on every leave, cycling or not, so the remembered control is always the one
            // focused at the latest leave.
            this._lastFocusedControlAtLeave = DetermineFocusedControl(this);        
        }

        private static System.Windows.Forms.Control DetermineFocusedControl(System.Windows.Forms.Control yControl)
        {
            if (yControl != null)
            {
                // Depth-first search: a focused parent is returned before its children, and the
                // first focused descendant in control order wins.
                if (yControl.Focused)
                    return yControl;
                foreach (System.Windows.Forms.Control myChildControl in yControl.Controls)
                {
                    var focusedControl = DetermineFocusedControl(myChildControl);
                    if (focusedControl != null)
                        return focusedControl;
                }
            }
            return null;
        }

        public void SelectLastFocusedControlAtLeave()
        {
            // Selects the panel first; the remembered control is then refocused and cleared, so a
            // second call falls back to the next tab stop.
            Select();
            if (this._lastFocusedControlAtLeave != null)
            {
                this._lastFocusedControlAtLeave.Select();
                this._lastFocusedControlAtLeave.Focus();
                this._lastFocusedControlAtLeave = null;
            }
            else
                SelectNextControl(this, true, true, true, true);

        }

        private void lblHeader_Paint(object sender, PaintEventArgs e)
        {
            if (!_useItemsCount)
                return;

            // The box is the measured text width plus 16 pixels; for text 12 pixels wide and a
            // clip 200 wide it spans x 172 to 200.
            Int32 w = System.Windows.Forms.TextRenderer.MeasureText(e.Graphics, this._itemsCountText, this.Font).Width + 16;
            // Placed at the right edge of the clip rectangle and spanning its full height, with
            // the text centred in it.
            Rectangle myRect = new Rectangle(e.ClipRectangle.Width - w, 0, w, e.ClipRectangle.Height);
            System.Windows.Forms.TextRenderer.DrawText(e.Graphics, this._itemsCountText, this.Font, myRect, 
                Color.SteelBlue, System.Windows.Forms.TextFormatFlags.HorizontalCenter | System.Windows.Forms.TextFormatFlags.VerticalCenter);
        }
        

        private void lblContextMenu_Click(object sender, EventArgs e)
        {
            if (this.lblHeader.ContextMenuStrip != null)
            {
                // Opens the header's menu just right of the arrow button, 8 pixels beyond its
                // width, at its top edge.
                this.lblHeader.ContextMenuStrip.Show(this.lblContextMenu, new Point(lblContextMenu.Width + 8, 0));
            }
        }

        private void lblHeader_SelectionChanged(object sender, PELMETRABoolSelectedEventArgs e)
        {
            this.OnPELMETRANavigationPanelSelectionChanged(new PELMETRASideNavigationPanelEventArgs(this));
        }

        private void lblExpand_Click(object sender, System.EventArgs e)
        {
            // The EventArgs is cast to MouseEventArgs, and only a left-button click toggles the
            // panel.
            if (((MouseEventArgs)e).Button == MouseButtons.Left)
                this.ToggleExpanded();
        }

        private void lblHeader_Click(object sender, System.EventArgs e)
        {

            if (((MouseEventArgs)e).Button == MouseButtons.Left)
                this.OnPELMETRANavigationPanelClicked(new PELMETRASideNavigationPanelEventArgs(this));
        }

        protected virtual void OnPELMETRANavigationPanelClicked(PELMETRASideNavigationPanelEventArgs e)
        {
            this.RaiseNavigationPanelClicked(this, e);
        }

        protected virtual void OnPELMETRANavigationPanelSelectionChanged(PELMETRASideNavigationPanelEventArgs e)
        {
            this.RaiseNavigationPanelSelectionChanged(this, e);
        }

        protected virtual void OnPELMETRANavigationPanelExpanded(PELMETRASideNavigationPanelEventArgs e)
        {
            this.RaiseNavigationPanelExpanded(this, e);
        }

        protected virtual void OnPELMETRANavigationPanelCollapsed(PELMETRASideNavigationPanelEventArgs e)
        {
            this.RaiseNavigationPanelCollapsed(this, e);
        }

        public void ToggleExpanded()
        {
            if (!_expanded)
                Expand();
            else 
                Collapse();
        }

        public void Expand()
        {
            // Expanded siblings are collapsed before measuring, so GetRestHeight sums their header
            // heights rather than their expanded heights.
            foreach (System.Windows.Forms.Control myControl in this.Parent.Controls)
            {
                PELMETRASideNavigationPanel myPanel = myControl as PELMETRASideNavigationPanel;
                if (myPanel != null && myPanel.Expanded)
                    myPanel.Collapse();
            }
            this.Padding = new System.Windows.Forms.Padding(0, 2, 0, 2);
            // Height is computed before _expanded is set and before the Expanded event fires, so
            // handlers see the final size.
            this.Height = this.GetRestHeight();
            lblExpand.PELMETRASetImageAndText(PELMETRAImageNames.LISTVIEW.NodeExpanded, "", ContentAlignment.MiddleCenter);
            this._expanded = true;
            this.OnPELMETRANavigationPanelExpanded(new PELMETRASideNavigationPanelEventArgs(this));
        }

        public void Collapse()
        {
            // The old state is saved so the Collapsed event fires only on a real change;
            // collapsing an already collapsed panel just resets height and icon.
            bool myExpanded = this._expanded;
            this._expanded = false;
            this.Padding = new System.Windows.Forms.Padding(0, 2, 0, 2); 
            this.Height = this.GetHeight();
            lblExpand.PELMETRASetImageAndText(PELMETRAImageNames.LISTVIEW.NodeCollapsed, "", ContentAlignment.MiddleCenter);
            if (myExpanded)
                this.OnPELMETRANavigationPanelCollapsed(new PELMETRASideNavigationPanelEventArgs(this));
        }

        private System.Drawing.Image GetImage(string yPath)
        {
            // Small images and 32x32 images come from two different image sources, matching the
            // row heights chosen in the constructor.
            if (this._useSmallImage)
                return ImageListStatifier.GetEnsuredImage(yPath);
            else
                return PELMETRAImageListStatifier.GetImage32x32(yPath);
        }

        private int GetHeight()
        {
            // Padding.Size has a height equal to the top plus bottom padding, so the result is the
            // header label height plus 4.
            return (this.lblHeader.Size + this.Padding.Size).Height;
        }

        internal void SetRestHeight()
        {
            this.Height = this.GetRestHeight();
        }

        private int GetRestHeight()
        {
            int myHeight = 0;
            foreach (System.Windows.Forms.Control myControl in this.Parent.Controls)
            {
                if (myControl != this && myControl.Visible)
                    myHeight += myControl.Height;
            }
            // Example: a parent client height of 400 with two other visible panels of 38 each
            // gives 400 - 76 - 2 = 322.
            return this.Parent.ClientSize.Height - myHeight - 2;
        }

        private void lblHeader_DragEnter(object sender, DragEventArgs e)
        {
            if (_selectOnDragEnter)
            {
                // The Copy effect is offered only when drag selection is on; the timer is
                // restarted on each enter, so the wait starts again.
                e.Effect = DragDropEffects.Copy;
                this.timerDragDropEnter.Interval = 500;
                this.timerDragDropEnter.Start();
            }
        }

        private void timerDragDropEnter_Tick(object sender, EventArgs e)
        {
            // Stopped first so the timer acts once per drag enter.
            this.timerDragDropEnter.Stop();
            // The click is raised only for an unselected panel while the pointer is still over the
            // header label with the left button held.
            if (_selectOnDragEnter && !this.Selected)
                if (this.RectangleToScreen(lblHeader.Bounds).Contains(Control.MousePosition) && Control.MouseButtons == MouseButtons.Left)
                {
                    // Raises the event directly, without going through the virtual
                    // OnPELMETRANavigationPanelClicked, so an override of that method is not called
                    // here.
                    this.RaiseNavigationPanelClicked(this, new PELMETRASideNavigationPanelEventArgs(this));
                }
        }

        #endregion methods
    }
}
