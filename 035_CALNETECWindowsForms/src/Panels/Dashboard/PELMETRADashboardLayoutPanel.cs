/*
 * Hosts dashboard panels in a flow layout panel and tracks them in two parallel collections.
 * Controls sets z-order and layout, and _lstPanels holds the order used by selection, range
 * selection and removal. PELMETRAAddPanel styles, places, scales and registers a panel, raises the
 * added event and then selects it, while RemovePanelInternAndDispose drops a panel from both
 * collections and disposes it. With PELMETRAFlowDirection.None, panels stay at cascaded or dragged
 * positions; any other value lets the base flow layout arrange them. Several public methods re-run
 * themselves on the UI thread through Invoke, and most changes to _lstPanels happen under
 * _lockObjectPanels.
 */
using CALNETEC.Common;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms.Panels.Dashboard
{
    /// <summary>
    /// Some ready to use DashboardPanels in a FlowLayout Panel ready to use on forms
    /// </summary>
    public partial class PELMETRADashboardLayoutPanel : System.Windows.Forms.FlowLayoutPanel
    {
        /// <summary>
        /// Guard used by Panel_SizeChanged. Resizing the other panels there raises their
        /// SizeChanged again, and sizes are only propagated while _uiEvents.Enabled, inside a
        /// PushPopSection of it.
        /// </summary>
        protected StatusStack _uiEvents = new StatusStack();

        /// <summary>
        /// Identity keys into the Events list inherited from Component; each event stores its
        /// handlers under its own object, so the four events never share an entry.
        /// </summary>
        private object _eventKeyPELMETRADashboardPanelRemoved = new object();
        private object _eventKeyPELMETRADashboardPanelAdded = new object();
        private object _eventKeyPELMETRAOpenPanelContents = new object();
        private object _eventKeyPELMETRABeforeOpenPanelContents = new object();

        /// <summary>
        /// Taken around changes to _lstPanels and the selection. Monitor locks are re-entrant, so
        /// PELMETRAAddPanel can call PELMETRAShowPanelSelected, which locks again on the same
        /// thread.
        /// </summary>
        protected object _lockObjectPanels = new object();
        /// <summary>
        /// Copied into each panel when it is added, by PELMETRAAddPanel and by OnControlAdded;
        /// setting it later does not change panels already present.
        /// </summary>
        private Size _minimumContentSize;
        /// <summary>
        /// One instance handed to every added panel whose Style is null, so all such panels hold
        /// the same object.
        /// </summary>
        private PELMETRADashboardPanelLayoutStyle _defaultPanelStyle = GetDefaultPanelStyle();
        /// <summary>
        /// Selection order. NewPanelPosition either appends a panel or puts it at index 0. Drag
        /// reordering changes only Controls, so this list keeps insertion order.
        /// </summary>
        private List<PELMETRADashboardPanel> _lstPanels = new List<PELMETRADashboardPanel>();
        private bool _multiSelect;
        private PELMETRADashboardNewPanelPositionType _newPanelPosition = PELMETRADashboardNewPanelPositionType.AddAfterLast;
        private PELMETRADashboardPanelAutoSizeType _panelAutoSize;

        /// <summary>
        /// Cascade cursor used only when PELMETRAFlowDirection is None; Point.Empty means "not
        /// started" and is replaced by the margin corner on first add.
        /// </summary>
        private Point _nextInsertPosition = Point.Empty;
        /// <summary>
        /// Step between cascaded positions: each added panel moves the cursor 22 pixels right and
        /// 22 down.
        /// </summary>
        private Size _insertPositionIncrement = new Size(22, 22);
        /// <summary>
        /// Column counter for the cascade. It starts at 1, so the first wrap puts the next column
        /// at Margin.Left plus 2 × 22 = 44 pixels.
        /// </summary>
        private int _insertPositionIncrements = 1;
        /// <summary>
        /// Last factor from ScaleControl, applied to each panel added afterwards; it starts at 1,1
        /// so panels added before any scaling are left unchanged.
        /// </summary>
        private SizeF _lastAppliedScaleFactor = new SizeF(1, 1);
        /// <summary>
        /// Own direction value, which adds None to the choices of the base FlowDirection.
        /// </summary>
        private PELMETRAFlowDirection _flowDirection;

        public PELMETRADashboardLayoutPanel()
        {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            if (Controls != null)
            {
                // ControlsArray is a snapshot, because disposing a child removes it from Controls,
                // and Controls must not change while it is being enumerated.
                foreach (Control yCtrl in ControlsArray)
                {
                    // The handler is detached first so size changes during disposal do not run
                    // Panel_SizeChanged.
                    yCtrl.SizeChanged -= Panel_SizeChanged;
                    yCtrl.Dispose();
                }

                this.Controls.Clear();
            }

            if (_lstPanels != null)
            {
                _lstPanels.Clear();
            }

            _lstPanels = null;

            base.Dispose(disposing);
        }

        /// <summary>
        /// Records the factor the form applied so PELMETRAAddPanel can scale later panels to match.
        /// </summary>
        protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
        {
            base.ScaleControl(factor, specified);
            _lastAppliedScaleFactor = factor;
        }

        /// <summary>
        /// Raised first by PELMETRAOpenPanelContent; setting Cancel stops the rest of the opening.
        /// </summary>
        [Category("PELMETRADashboardLayoutPanel")]
        public event PELMETRADashboardPanelCancelEventHandler PELMETRABeforeOpenPanelContents
        {
            add { base.Events.AddHandler(_eventKeyPELMETRABeforeOpenPanelContents, value); }
            remove { base.Events.RemoveHandler(_eventKeyPELMETRABeforeOpenPanelContents, value); }
        }

        protected bool IsHookedPELMETRABeforeOpenPanelContents()
        {
            return (Events[_eventKeyPELMETRABeforeOpenPanelContents] != null);
        }

        private void RaisePELMETRABeforeOpenPanelContents(object ySender, PELMETRADashboardPanelCancelEventArgs yArgs)
        {
            if (Events[_eventKeyPELMETRABeforeOpenPanelContents] is PELMETRADashboardPanelCancelEventHandler eh)
            {
                eh(ySender, yArgs);
            }
        }

        /// <summary>
        /// Raised when the before-open event was not cancelled; setting Handled skips the default
        /// window.
        /// </summary>
        [Category("PELMETRADashboardLayoutPanel")]
        public event PELMETRADashboardPanelHandledEventHandler PELMETRAOpenPanelContents
        {
            add { base.Events.AddHandler(_eventKeyPELMETRAOpenPanelContents, value); }
            remove { base.Events.RemoveHandler(_eventKeyPELMETRAOpenPanelContents, value); }
        }

        protected bool IsHookedPELMETRAOpenPanelContents()
        {
            return (Events[_eventKeyPELMETRAOpenPanelContents] != null);
        }

        private void RaisePELMETRAOpenPanelContents(object ySender, PELMETRADashboardPanelHandledEventArgs yArgs)
        {
            if (Events[_eventKeyPELMETRAOpenPanelContents] is PELMETRADashboardPanelHandledEventHandler eh)
            {
                eh(ySender, yArgs);
            }
        }

        /// <summary>
        /// Raised by PELMETRAAddPanel while the panel lock is held, before the new panel is
        /// selected.
        /// </summary>
        [Category("PELMETRADashboardLayoutPanel")]
        public event PELMETRADashboardPanelEventHandler PELMETRADashboardPanelAdded
        {
            add { base.Events.AddHandler(_eventKeyPELMETRADashboardPanelAdded, value); }
            remove { base.Events.RemoveHandler(_eventKeyPELMETRADashboardPanelAdded, value); }
        }

        protected bool IsHookedPELMETRADashboardPanelAdded()
        {
            return (Events[_eventKeyPELMETRADashboardPanelAdded] != null);
        }

        private void RaisePELMETRADashboardPanelAdded(object ySender, PELMETRADashboardPanelEventArgs yArgs)
        {
            if (Events[_eventKeyPELMETRADashboardPanelAdded] is PELMETRADashboardPanelEventHandler eh)
            {
                eh(ySender, yArgs);
            }
        }

        /// <summary>
        /// Raised once per removal call, with empty arguments that name no panel.
        /// </summary>
        [Category("PELMETRADashboardLayoutPanel")]
        public event EventHandler PELMETRADashboardPanelRemoved
        {
            add { base.Events.AddHandler(_eventKeyPELMETRADashboardPanelRemoved, value); }
            remove { base.Events.RemoveHandler(_eventKeyPELMETRADashboardPanelRemoved, value); }
        }

        protected bool IsHookedPELMETRADashboardPanelRemoved()
        {
            return (Events[_eventKeyPELMETRADashboardPanelRemoved] != null);
        }

        private void RaisePELMETRADashboardPanelRemoved(object ySender, EventArgs yArgs)
        {
            if (Events[_eventKeyPELMETRADashboardPanelRemoved] is EventHandler eh)
            {
                eh(ySender, yArgs);
            }
        }

        /// <summary>
        /// Raises the same handlers as RaisePELMETRADashboardPanelRemoved; kept virtual so
        /// subclasses can react.
        /// </summary>
        protected virtual void OnPELMETRADashboardPanelRemoved(object ySender, EventArgs yArgs)
        {
            if (Events[_eventKeyPELMETRADashboardPanelRemoved] is EventHandler eh)
            {
                eh(ySender, yArgs);
            }
        }

        public static PELMETRADashboardPanelLayoutStyle GetDefaultPanelStyle()
        {
            return new PELMETRADashboardPanelLayoutStyle();
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Browsable(true)]
        [Category("PELMETRADashboardLayoutPanel")]
        public PELMETRAFlowDirection PELMETRAFlowDirection
        {
            get { return _flowDirection; }
            set
            {
                _flowDirection = value;
                // None matches no case and leaves the base FlowDirection as it was; OnLayout then
                // skips the base layout instead.
                switch (_flowDirection)
                {
                    case PELMETRAFlowDirection.LeftToRight:
                        {
                            FlowDirection = FlowDirection.LeftToRight;
                            break;
                        }

                    case PELMETRAFlowDirection.TopDown:
                        {
                            FlowDirection = FlowDirection.TopDown;
                            break;
                        }

                    case PELMETRAFlowDirection.RightToLeft:
                        {
                            FlowDirection = FlowDirection.RightToLeft;
                            break;
                        }

                    case PELMETRAFlowDirection.BottomUp:
                        {
                            FlowDirection = FlowDirection.BottomUp;
                            break;
                        }
                }
                AutoFlowLayoutPanels();
            }
        }

        /// <summary>
        /// WinForms finds ShouldSerialize and Reset methods by name. The designer writes the
        /// property only when it differs from GetDefaultPELMETRAFlowDirection, and Reset restores
        /// that default.
        /// </summary>
        private bool ShouldSerializePELMETRAFlowDirection()
        {
            return PELMETRAFlowDirection != GetDefaultPELMETRAFlowDirection();
        }

        private void ResetPELMETRAFlowDirection()
        {
            PELMETRAFlowDirection = GetDefaultPELMETRAFlowDirection();
        }

        /// <summary>
        /// Virtual so a subclass can change the default, which both the ShouldSerialize and Reset
        /// methods follow.
        /// </summary>
        protected virtual PELMETRAFlowDirection GetDefaultPELMETRAFlowDirection()
        {
            return PELMETRAFlowDirection.None;
        }

        /// <summary>
        /// Read only by PELMETRAAddPanel. InsertBeforeFirst puts a new panel first in both Controls
        /// and _lstPanels; any other value appends it to _lstPanels.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Browsable(true)]
        [Category("PELMETRADashboardLayoutPanel")]
        [DefaultValue(PELMETRADashboardNewPanelPositionType.AddAfterLast)]
        public PELMETRADashboardNewPanelPositionType NewPanelPosition
        {
            get { return _newPanelPosition; }
            set { _newPanelPosition = value; }
        }

        /// <summary>
        /// AllSameSize makes Panel_SizeChanged copy a resized panel's size onto the other children.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Browsable(true)]
        [Category("PELMETRADashboardLayoutPanel")]
        [DefaultValue(PELMETRADashboardPanelAutoSizeType.None)]
        public PELMETRADashboardPanelAutoSizeType PanelAutoSize
        {
            get { return _panelAutoSize; }
            set { _panelAutoSize = value; }
        }

        /// <summary>
        /// When off, only plain selection applies, and a background click stops at the first
        /// selected panel. When on, Control-click adds a panel and Shift-click selects a range in
        /// PELMETRAShowPanelSelected.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Browsable(true)]
        [Category("PELMETRADashboardLayoutPanel")]
        [DefaultValue(false)]
        public bool MultiSelect
        {
            get { return _multiSelect; }
            set { _multiSelect = value; }
        }

        /// <summary>
        /// Hidden from the designer, so it is never serialized; assign it in code before adding
        /// panels.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public PELMETRADashboardPanelLayoutStyle DefaultPanelStyle
        {
            get { return _defaultPanelStyle; }
            set { _defaultPanelStyle = value; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public System.Drawing.Size MinimumContentSize
        {
            get { return _minimumContentSize; }
            set { _minimumContentSize = value; }
        }

        /// <summary>
        /// Copy of _lstPanels in selection order, so callers can change the dashboard while walking
        /// it.
        /// </summary>
        public PELMETRADashboardPanel[] PELMETRAGetAllPanels()
        {
            return _lstPanels.ToArray();
        }

        public int PanelsCount { get { return _lstPanels.Count; } }

        /// <summary>
        /// Subclass hook called after the PELMETRADashboardPanelAdded handlers and before the new
        /// panel is selected.
        /// </summary>
        protected virtual void OnPELMETRAPanelAdded(PELMETRADashboardPanel yPanel)
        {
        }

        /// <summary>
        /// Subclass hook called once per removal call after the removed event, even when
        /// PELMETRARemoveAllPanels closed no panel.
        /// </summary>
        protected virtual void OnPELMETRAPanelRemoved()
        {
        }

        /// <summary>
        /// With no flow direction the base flow layout is suppressed, keeping the cascaded
        /// locations set by PELMETRAAddPanel and by drag-drop.
        /// </summary>
        protected override void OnLayout(LayoutEventArgs levent)
        {
            if (_flowDirection != PELMETRAFlowDirection.None)
            {
                base.OnLayout(levent);
            }
        }

        /// <summary>
        /// A copy of the child controls, so callers can add or remove children while walking it.
        /// </summary>
        protected Control[] ControlsArray
        {
            get
            {
                List<Control> lst = new List<Control>();
                foreach (Control yControl in Controls)
                {
                    lst.Add(yControl);
                }

                return lst.ToArray();
            }
        }

        #region Public Methods

        /// <summary>
        /// Searches Controls, not _lstPanels, so a panel currently shown in its own window by
        /// PELMETRAOpenPanelContent is not found.
        /// </summary>
        public bool Contains(Guid yID)
        {
            return PELMETRAGetPanelByID(yID) != null;
        }

        public PELMETRADashboardPanel PELMETRAGetPanelByID(Guid yID)
        {
            // Off the UI thread, the call is re-run on it through Invoke, which waits for the
            // result and returns it.
            if (InvokeRequired)
            {
                return (PELMETRADashboardPanel)Invoke(new GetPanelByIDDelegate(PELMETRAGetPanelByID), yID);
            }

            foreach (object yObject in Controls)
            {
                PELMETRADashboardPanel ret = yObject as PELMETRADashboardPanel;

                if (ret != null)
                {
                    if (ret.ID == yID)
                    {
                        return ret;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Size.Empty and an empty image key are passed on unchanged to the PELMETRADashboardPanel
        /// constructor.
        /// </summary>
        public PELMETRADashboardPanel PELMETRAAddPanel(Guid yID, string yCaption, Control yControl)
        {
            return PELMETRAAddPanel(yID, yCaption, yControl, Size.Empty, "");
        }

        public PELMETRADashboardPanel PELMETRAAddPanel(Guid yID, string yCaption, Control yControl, Size ySize, string yImageKeyPath)
        {
            PELMETRADashboardPanel yNewPanel = new PELMETRADashboardPanel(yID, yCaption, yControl, ySize, yImageKeyPath);
            PELMETRAAddPanel(yNewPanel);
            return yNewPanel;
        }

        private PELMETRADashboardPanel PELMETRAAddPanel(Guid yID, string yCaption, Control yControl, Size ySize, Image yImage)
        {
            PELMETRADashboardPanel yNewPanel = new PELMETRADashboardPanel(yID, yCaption, yControl, ySize, yImage);
            PELMETRAAddPanel(yNewPanel);
            return yNewPanel;
        }

        /// <summary>
        /// Fills in the style and minimum content size and places the panel. It then adds it to
        /// Controls, scales it, records it in _lstPanels and raises the added event. Finally it
        /// selects the panel as the only selection.
        /// </summary>
        public void PELMETRAAddPanel(PELMETRADashboardPanel yPanel)
        {
            lock (_lockObjectPanels)
            {
                if (yPanel.Style == null)
                {
                    yPanel.Style = DefaultPanelStyle;
                }
                yPanel.MinimumContentSize = MinimumContentSize;
                // Cascade placement, e.g. with a margin of 3. The first panel lands at (3,3) and
                // the cursor moves to (25,25). If 25 plus that panel's height exceeds the client
                // height, the cursor jumps to a new column at (3 + 2 × 22, 3) = (47,3). The fit
                // test uses the height of the panel just placed.
                if (_flowDirection == PELMETRAFlowDirection.None)
                {
                    if (_nextInsertPosition == Point.Empty)
                    {
                        _nextInsertPosition = new Point(Margin.Left, Margin.Top);
                    }
                    yPanel.Location = _nextInsertPosition;
                    _nextInsertPosition += _insertPositionIncrement;
                    if (_nextInsertPosition.Y + yPanel.Height > ClientRectangle.Height)
                    {
                        _insertPositionIncrements += 1;
                        _nextInsertPosition.X = Margin.Left + (_insertPositionIncrements * _insertPositionIncrement.Width);
                        _nextInsertPosition.Y = Margin.Top;
                    }
                }
                Controls.Add(yPanel);
                // Subscribed for AllSameSize syncing; Dispose detaches it again.
                yPanel.SizeChanged += Panel_SizeChanged;
                // Scaling once the panel is in Controls brings it to the factor the form already
                // applied to the existing children.
                yPanel.Scale(_lastAppliedScaleFactor);
                if (NewPanelPosition == PELMETRADashboardNewPanelPositionType.InsertBeforeFirst)
                {
                    // InsertBeforeFirst keeps Controls z-order and _lstPanels order aligned at index 0.
                    Controls.SetChildIndex(yPanel, 0);
                    _lstPanels.Insert(0, yPanel);
                }
                else
                {
                    _lstPanels.Add(yPanel);
                }

                RaisePELMETRADashboardPanelAdded(this, new PELMETRADashboardPanelEventArgs(yPanel));
                OnPELMETRAPanelAdded(yPanel);

                // Keys.None makes the new panel the only selected one.
                PELMETRAShowPanelSelected(yPanel, Keys.None);
            }
        }

        protected override void OnDragEnter(DragEventArgs e)
        {
            base.OnDragEnter(e);
        }

        protected override void OnDragDrop(DragEventArgs e)
        {
            base.OnDragDrop(e);

            if (e.Data.PELMETRAGetDataPresent(typeof(PELMETRADashboardPanel)))
            {
                // PointToClient turns the drop's screen coordinates into client coordinates.
                // Subtracting DragStartLocation, the grab offset inside the panel, keeps the panel
                // under the cursor where it was picked up. For example, a drop at client (200,150)
                // with a grab offset of (10,5) puts the panel at (190,145).
                Point yScreenPosition = PointToClient(new Point(e.X, e.Y));
                PELMETRADashboardPanel yDashboardPanel = e.Data.GetData(typeof(PELMETRADashboardPanel)) as PELMETRADashboardPanel;

                if (yDashboardPanel != null)
                {
                    yDashboardPanel.Location = new Point(yScreenPosition.X - yDashboardPanel.DragStartLocation.X, yScreenPosition.Y - yDashboardPanel.DragStartLocation.Y);
                    yDashboardPanel.PELMETRASelect();
                }
            }
        }

        protected override void OnDragOver(DragEventArgs e)
        {
            base.OnDragOver(e);

            if (e.Data.PELMETRAGetDataPresent(typeof(PELMETRADashboardPanel)))
            {
                Point point = PointToClient(new Point(e.X, e.Y));
                Control DragToControl = null;

                if (this != null)
                {
                    // The first child whose bounds contain the cursor is the drop target.
                    foreach (Control c in this.Controls)
                    {
                        if (c.Bounds.Contains(point))
                        {
                            DragToControl = c;
                            break;
                        }
                    }
                }

                PELMETRADashboardPanel DragFromPanel = e.Data.GetData(typeof(PELMETRADashboardPanel)) as PELMETRADashboardPanel;

                if (DragFromPanel != null)
                {
                    // Over another child, the dragged panel takes that child's index in Controls,
                    // so a flow layout reorders live while _lstPanels is left as it was. Over
                    // empty space or over itself, the effect is Move.
                    if ((DragToControl != null) && (DragToControl != DragFromPanel))
                    {
                        e.Effect = e.AllowedEffect | DragDropEffects.Link;
                        int DragToIndex = this.Controls.GetChildIndex(DragToControl);
                        this.Controls.SetChildIndex(DragFromPanel, DragToIndex);
                        DebugLog.WriteLine("DashboardPanel_DragOver-Sender: {0}", DragFromPanel.Caption);
                    }
                    else
                    {
                        e.Effect = e.AllowedEffect | DragDropEffects.Move;
                    }
                }
            }
        }

        /// <summary>
        /// Clicking the empty background deselects; without MultiSelect the search stops at the
        /// selected panel, as at most one is selected.
        /// </summary>
        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);

            foreach (object yObject in Controls)
            {
                PELMETRADashboardPanel yDashboardPanel = yObject as PELMETRADashboardPanel;

                if (yDashboardPanel != null)
                {
                    // Read before clearing so the break can tell it has reached the one selected
                    // panel.
                    bool yWasSelected = yDashboardPanel.Selected;
                    yDashboardPanel.Selected = false;

                    if ((MultiSelect == false) && yWasSelected)
                    {
                        break;
                    }
                }
            }
        }

        public void PELMETRAShowPanelSelected(PELMETRADashboardPanel yPanel, Keys yModifierKeys)
        {
            if (InvokeRequired)
            {
                Invoke(new ShowPanelSelectedDelegate(PELMETRAShowPanelSelected), yPanel, yModifierKeys);
                return;
            }

            // Keys must equal Shift or Control exactly. Any other value, including Shift+Control,
            // or MultiSelect being off, takes the plain branch.
            bool shiftKey = (yModifierKeys == Keys.Shift);
            bool controlKey = (yModifierKeys == Keys.Control);
            lock (_lockObjectPanels)
            {
                // Plain selection sets each panel in _lstPanels to whether it is yPanel. With no
                // flow direction, the selected panel goes to child index 0, which brings it to the
                // front of the z-order.
                if ((MultiSelect == false) || ((shiftKey == false) && (controlKey == false)))
                {
                    foreach (PELMETRADashboardPanel yDashboardPanel in _lstPanels)
                    {
                        yDashboardPanel.Selected = (yDashboardPanel == yPanel);

                        if (yDashboardPanel.Selected)
                        {
                            if (_flowDirection == PELMETRAFlowDirection.None)
                            {
                                Controls.SetChildIndex(yDashboardPanel, 0);
                            }
                            else
                            {
                                AutoFlowLayoutPanels();
                            }

                        }
                    }
                }
                else if (controlKey)
                {
                    // Control adds yPanel to the selection without clearing the others; an already
                    // selected panel stays selected, and a panel not in _lstPanels changes
                    // nothing.
                    foreach (PELMETRADashboardPanel yDashboardPanel in _lstPanels)
                    {
                        if (yDashboardPanel == yPanel)
                        {
                            yDashboardPanel.Selected = true;
                            break;
                        }
                    }
                }
                else if (shiftKey)
                {
                    // Selects a range in _lstPanels order between the first selected panel and
                    // yPanel, inclusive. With A,B,C,D and B selected, Shift-clicking D selects
                    // B,C,D, while Shift-clicking A swaps the ends and selects A,B. Selections
                    // outside the range stay. With nothing selected, yFirstSelected is null, no
                    // panel matches the start and nothing is selected.
                    bool yBeginSelect = false;
                    PELMETRADashboardPanel yStartPanel;
                    PELMETRADashboardPanel yEndPanel;
                    PELMETRADashboardPanel yFirstSelected = PELMETRAGetFirstSelectedPanel();
                    // Both indices come from _lstPanels, so the comparison uses one order.
                    if (GetPanelIndex(yFirstSelected) > GetPanelIndex(yPanel))
                    {
                        yStartPanel = yPanel;
                        yEndPanel = yFirstSelected;
                    }
                    else
                    {
                        yStartPanel = yFirstSelected;
                        yEndPanel = yPanel;
                    }

                    foreach (PELMETRADashboardPanel yDashboardPanel in _lstPanels)
                    {
                        if (!yBeginSelect)
                        {
                            yBeginSelect = (yDashboardPanel == yStartPanel);
                        }

                        if (yBeginSelect)
                        {
                            yDashboardPanel.Selected = true;

                            if (yDashboardPanel == yEndPanel)
                            {
                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Selected panels in _lstPanels order, as a fresh array.
        /// </summary>
        public PELMETRADashboardPanel[] PELMETRAGetSelectedPanels()
        {
            lock (_lockObjectPanels)
            {
                List<PELMETRADashboardPanel> ySelectedPanels = new List<PELMETRADashboardPanel>();
                foreach (PELMETRADashboardPanel yPanel in _lstPanels)
                {
                    if (yPanel.Selected)
                    {
                        ySelectedPanels.Add(yPanel);
                    }
                }

                return ySelectedPanels.ToArray();
            }
        }

        public PELMETRADashboardPanel PELMETRAGetFirstSelectedPanel()
        {
            lock (_lockObjectPanels)
            {
                foreach (PELMETRADashboardPanel yPanel in _lstPanels)
                {
                    if (yPanel.Selected)
                    {
                        return yPanel;
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// Index in _lstPanels, or -1 if the panel is not listed; PELMETRAShowPanelSelected
        /// compares these to order Shift ranges.
        /// </summary>
        public int GetPanelIndex(PELMETRADashboardPanel yPanel)
        {
            lock (_lockObjectPanels)
            {
                return _lstPanels.IndexOf(yPanel);
            }
        }

        /// <summary>
        /// Finds the first selected panel in _lstPanels order but returns its index in Controls,
        /// which can differ after drags or after selection moved a panel to index 0. It returns -1
        /// if none is selected or the panel is not in Controls, e.g. while it is shown in its own
        /// window.
        /// </summary>
        public int GetFirstSelectedPanelIndex()
        {
            lock (_lockObjectPanels)
            {
                foreach (PELMETRADashboardPanel yPanel in _lstPanels)
                {
                    if ((yPanel != null) && yPanel.Selected)
                    {
                        return Controls.IndexOf(yPanel);
                    }
                }
            }

            return -1;
        }

        /// <summary>
        /// With AllSameSize, one panel's new size is copied to every other child. Those assignments
        /// raise SizeChanged on them, and the _uiEvents check with its section keeps that from
        /// cascading further.
        /// </summary>
        private void Panel_SizeChanged(object sender, EventArgs e)
        {
            if ((_panelAutoSize == PELMETRADashboardPanelAutoSizeType.AllSameSize) && _uiEvents.Enabled)
            {
                using (_uiEvents.PushPopSection())
                {
                    foreach (PELMETRADashboardPanel yDashboardPanel in Controls)
                    {
                        if (yDashboardPanel != sender)
                        {
                            yDashboardPanel.Size = ((Control)sender).Size;
                        }
                    }
                }
            }

            AutoFlowLayoutPanels();
        }

        /// <summary>
        /// Applies to any PELMETRAResizeablePanel added to Controls, including one put back from a
        /// content window.
        /// </summary>
        protected override void OnControlAdded(ControlEventArgs e)
        {
            base.OnControlAdded(e);

            PELMETRAResizeablePanel yResizable = e.Control as PELMETRAResizeablePanel;

            if (yResizable != null)
            {
                yResizable.MinimumContentSize = _minimumContentSize;
            }
        }

        /// <summary>
        /// Returns the panels whose close was vetoed, which stay in place; yCheckCanClose lets each
        /// panel veto through OnPELMETRABeforeRemovePanel.
        /// </summary>
        public PELMETRADashboardPanel[] PELMETRARemoveAllPanels(bool yCheckCanClose)
        {
            if (InvokeRequired)
            {
                return (PELMETRADashboardPanel[])Invoke(new DeshboardRemoveAllPanelsDelegate(PELMETRARemoveAllPanels), yCheckCanClose);
            }

            // A copy, because RemovePanelInternAndDispose removes from _lstPanels during the loop.
            var yPanels = new List<PELMETRADashboardPanel>(_lstPanels.ToArray());
            var yNotClosedPanels = new List<PELMETRADashboardPanel>();

            try
            {
                // Layout is suspended for the whole batch and resumed in finally even if a panel
                // throws.
                SuspendLayout();

                lock (_lockObjectPanels)
                {
                    foreach (PELMETRADashboardPanel yDashboardPanel in yPanels)
                    {
                        bool yCancel = false;

                        if (yCheckCanClose)
                        {
                            yDashboardPanel.OnPELMETRABeforeRemovePanel(out yCancel);
                        }

                        if (yCancel)
                        {
                            yNotClosedPanels.Add(yDashboardPanel);
                        }
                        else
                        {
                            RemovePanelInternAndDispose(yDashboardPanel);
                        }
                    }

                    // Raised once for the whole batch, even if every panel vetoed.
                    RaisePELMETRADashboardPanelRemoved(this, EventArgs.Empty);
                    OnPELMETRAPanelRemoved();
                    AutoFlowLayoutPanels();
                }
            }
            finally
            {
                ResumeLayout();
            }

            return yNotClosedPanels.ToArray();
        }

        public void PELMETRARemovePanel(PELMETRADashboardPanel yPanel, bool yCheckCanClose)
        {
            if (InvokeRequired)
            {
                Invoke(new DashboardRemovePanelDelegate(PELMETRARemovePanel), yPanel, yCheckCanClose);
                return;
            }

            // The veto is asked before the lock is taken; a selected panel that is removed hands
            // the selection to a neighbour.
            bool yCancel = false;

            if (yCheckCanClose)
            {
                yPanel.OnPELMETRABeforeRemovePanel(out yCancel);
            }

            if (!yCancel)
            {
                lock (_lockObjectPanels)
                {
                    if (yPanel.Selected)
                    {
                        // The neighbour is found first, since the search needs yPanel's place in
                        // Controls.
                        PELMETRADashboardPanel yNewSelected = FindSuccessorOrPredessor(yPanel);

                        RemovePanelInternAndDispose(yPanel);

                        if (yNewSelected != null)
                        {
                            yNewSelected.Selected = true;
                        }
                    }
                    else
                    {
                        RemovePanelInternAndDispose(yPanel);
                    }

                    RaisePELMETRADashboardPanelRemoved(this, EventArgs.Empty);
                    OnPELMETRAPanelRemoved();
                    AutoFlowLayoutPanels();
                }
            }
        }

        /// <summary>
        /// Removes the panel from the selection list, then from Controls, then disposes it. Callers
        /// raise the removed event themselves.
        /// </summary>
        protected void RemovePanelInternAndDispose(PELMETRADashboardPanel yPanel)
        {
            _lstPanels.Remove(yPanel);

            Controls.Remove(yPanel);

            yPanel.Dispose();
        }

        protected virtual void OnPELMETRABeforeOpenPanelContent(PELMETRADashboardPanelCancelEventArgs e)
        {
            RaisePELMETRABeforeOpenPanelContents(this, e);
        }

        protected virtual void OnPELMETRAOpenPanelContent(PELMETRADashboardPanelHandledEventArgs e)
        {
            RaisePELMETRAOpenPanelContents(this, e);
        }

        public void PELMETRAOpenPanelContent(PELMETRADashboardPanel yPanel)
        {
            if (InvokeRequired)
            {
                Invoke(new DashboardPanelDelegate(PELMETRAOpenPanelContent), yPanel);
                return;
            }

            // Opening runs in three steps. Listeners may cancel, then a listener may handle it,
            // and only otherwise is the panel moved into a new window.
            PELMETRADashboardPanelCancelEventArgs e = new PELMETRADashboardPanelCancelEventArgs(yPanel);
            OnPELMETRABeforeOpenPanelContent(e);

            if (e.Cancel)
            {
                return;
            }

            PELMETRADashboardPanelHandledEventArgs eHandled = new PELMETRADashboardPanelHandledEventArgs(yPanel);
            OnPELMETRAOpenPanelContent(eHandled);

            if (eHandled.Handled)
            {
                return;
            }

            // Adding the panel to the form's Controls takes it out of this control's Controls,
            // since a control has one parent; it remains in _lstPanels.
            var yNewForm = new Form()
            {
                Text = yPanel.Caption,
                Controls = { yPanel },
            };

            yPanel.Dock = DockStyle.Fill;

            yNewForm.Show();
            yNewForm.FormClosed += SimpleHullForm_FormClosed;
        }

        private void SimpleHullForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Moves the panel back when its window closes. FormClosed runs before the closed form
            // disposes its children, so the panel survives.
            var yHull = (Form)sender;

            yHull.FormClosed -= SimpleHullForm_FormClosed;

            lock (_lockObjectPanels)
            {
                // Nothing to return if the panel was already taken out of the window.
                if (yHull.Controls.Count == 0)
                {
                    return;
                }

                PELMETRADashboardPanel yPanel = yHull.Controls[0] as PELMETRADashboardPanel;
                yPanel.Dock = DockStyle.None;
                Controls.Add(yPanel);
            }
        }

        /// <summary>
        /// First selected panel in Controls order, which can differ from the _lstPanels order used
        /// by PELMETRAGetFirstSelectedPanel.
        /// </summary>
        public PELMETRADashboardPanel FindSelectedPanel()
        {
            foreach (Control c in this.Controls)
            {
                PELMETRADashboardPanel yDashboardPanel = c as PELMETRADashboardPanel;
                if (yDashboardPanel != null)
                {
                    if (yDashboardPanel.Selected)
                    {
                        return yDashboardPanel;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Scans Controls from the last index down and returns the panel scanned right after
        /// yPanel, i.e. the next lower index. With A,B,C, passing B gives A, passing C gives B, and
        /// passing A gives B, the last other panel scanned. With no other panel it returns null.
        /// </summary>
        protected PELMETRADashboardPanel FindSuccessorOrPredessor(PELMETRADashboardPanel yPanel)
        {
            PELMETRADashboardPanel yFoundPanel = null;
            bool bWasFound = false;

            for (int i = this.Controls.Count - 1; i >= 0; i--)
            {
                PELMETRADashboardPanel c = this.Controls[i] as PELMETRADashboardPanel;

                if (c != null)
                {
                    if (c != yPanel)
                    {
                        yFoundPanel = c;
                    }

                    if (bWasFound)
                    {
                        return c;
                    }

                    if (c == yPanel)
                    {
                        bWasFound = true;
                    }
                }
            }

            return yFoundPanel;
        }

        #endregion Public Methods

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            AutoFlowLayoutPanels();
        }

        public void AutoFlowLayoutPanels()
        {
        }

        #region Component Designer generated code

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Delegates used to re-run the public methods on the UI thread through Invoke.
        /// </summary>
        private delegate void DashboardPanelDelegate(PELMETRADashboardPanel yPanel);

        private delegate void DashboardRemovePanelDelegate(PELMETRADashboardPanel yPanel, bool yCheckCanClose);

        private delegate PELMETRADashboardPanel[] DeshboardRemoveAllPanelsDelegate(bool yCheckCanClose);

        private delegate PELMETRADashboardPanel GetPanelByIDDelegate(Guid yID);

        private delegate void ShowPanelSelectedDelegate(PELMETRADashboardPanel yPanel, Keys yModifierKeys);

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }

        #endregion Component Designer generated code
    }
}
