/*
 * Provides a panel whose header strip can shrink it to the header's width or height, close it, and
 * show it again, reporting each change through events. Assigning State stores the value, runs
 * OnShowHeader to resize along the dock axis, and raises PanelStateChanged. Left and Right docks
 * collapse the width, Top and Bottom docks collapse the height, and a Fill-docked panel switches
 * to FallbackDock while collapsed. Layout runs only in run mode, only outside the
 * PELMETRABeginInit/PELMETRAEndInit bracket, and only while Dock is not None. Header clicks toggle
 * or close the panel and then raise PanelInteractiveChange.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using CALNETEC.Common;
using CALNETEC.Windows.Forms.Collapsibles;
using CALNETEC.Windows.Forms.Labels;

namespace CALNETEC.Windows.Forms.Panels
{
    /// <summary>
    /// Abstract base for a panel with a header strip that collapses to the header along its dock
    /// axis, can be closed and shown again, and reports these changes through events. It implements
    /// ISupportInitialize so that layout waits until PELMETRAEndInit.
    /// </summary>
    public abstract class E2KHCollapsiblePanelBase : PELMETRAPanelWithSplitter, ISupportInitialize
    {
        #region Declarations
        /// <summary>
        /// Each event has its own key into the inherited Events list, so a handler list exists only
        /// once someone subscribes.
        /// </summary>
        private readonly object _eventKeyPanelStateChanged = new object();
        private readonly object _eventKeyPanelClosed = new object();
        private readonly object _eventKeyBeforePanelClose = new object();
        private readonly object _eventKeyPanelInteractiveChange = new object();
        /// <summary>
        /// Starts true, so OnShowHeader does nothing until PELMETRAEndInit runs. A panel built in
        /// code has to call PELMETRAEndInit (or PELMETRAAddContentControl) before it collapses or
        /// resizes.
        /// </summary>
        private bool _initializing = true;
        /// <summary>
        /// Created in InitializeComponent, which also wires its three click events to the handlers
        /// near the end of the class.
        /// </summary>
        public E2KHCollapsiblePanelHeaderPanel panelHeader;
        private PELMETRACollapsiblePanelStyle _panelStyle;
        private PELMETRACollapsibleState _panelState;
        /// <summary>
        /// Dock used while a Fill-docked panel is collapsed. The default None takes part in no
        /// layout, because OnShowHeader returns early when Dock is None.
        /// </summary>
        private DockStyle _fallbackDock;
        private string _caption = "";
        private ContentAlignment _captionAlignment = ContentAlignment.MiddleCenter;
        /// <summary>
        /// This default must match the Padding(2) used by ShouldSerializeHeaderPadding and
        /// ResetHeaderPadding.
        /// </summary>
        private Padding _headerPadding = new Padding(2);
        private bool _collapseVisible = true;
        private bool _closeVisible = true;
        private bool _headerVisible = true;
        /// <summary>
        /// Changed only by PELMETRAClosePanel and PELMETRAShowPanel, so hiding the panel through
        /// Visible leaves it false.
        /// </summary>
        private bool _closed;
        /// <summary>
        /// The size restored on expand. PELMETRAEndInit sets it from Size, and OnShowHeader sets it
        /// each time it shrinks an expanded panel to its header.
        /// </summary>
        private Size _expandedSize;
        /// <summary>
        /// True when the last OnShowHeader run shrank the panel to its header. This keeps a
        /// repeated collapse from overwriting _expandedSize. For example, a panel docked Left at
        /// width 200 collapses and stores 200. A second Collapsed assignment finds this flag set,
        /// so 200 is kept rather than the header width.
        /// </summary>
        private bool _layoutCollapsed;
        private bool _showBorderLine;
        private string _toolTipTextCollapse = "";
        private string _toolTipTextClose = "";
        private string _toolTipTextCaption = "";
        private bool _useWhiteImages;
        /// <summary>
        /// Applied as MinimumSize only while the panel is expanded with a Left or Right dock.
        /// Setting it does not trigger a layout.
        /// </summary>
        private int _minimumWidth;
        private int _minimumHeight;

        /// <summary>
        /// Raised only by the header click handlers, after the toggle or close attempt has
        /// finished. Setting State or calling the Close methods from code does not raise it.
        /// </summary>
        [Category("PELMETRACollapsiblePanel")]
        public event EventHandler PanelInteractiveChange
        {
            add => Events.AddHandler(_eventKeyPanelInteractiveChange, value);
            remove => Events.RemoveHandler(_eventKeyPanelInteractiveChange, value);
        }

        /// <summary>
        /// True when at least one handler is subscribed. Derived classes can check this before
        /// building event arguments.
        /// </summary>
        protected bool IsHookedPanelInteractiveChange()
        {
            return (Events[_eventKeyPanelInteractiveChange] != null);
        }

        private void RaisePanelInteractiveChange(object ySender, EventArgs yArgs)
        {
            // The pattern match fails when nobody is subscribed, so raising with no handlers does
            // nothing.
            if (Events[_eventKeyPanelInteractiveChange] is EventHandler handler)
            {
                handler(ySender, yArgs);
            }
        }
        /// <summary>
        /// Raised by PELMETRAClosePanel before anything changes. A handler that sets Cancel keeps
        /// the panel open.
        /// </summary>
        [Category("PELMETRACollapsiblePanel")]
        public event CancelEventHandler BeforePanelClose
        {
            add => Events.AddHandler(_eventKeyBeforePanelClose, value);
            remove => Events.RemoveHandler(_eventKeyBeforePanelClose, value);
        }

        protected bool IsHookedBeforePanelClose()
        {
            return (Events[_eventKeyBeforePanelClose] != null);
        }

        private void RaiseBeforePanelClose(object ySender, CancelEventArgs yArgs)
        {
            if (Events[_eventKeyBeforePanelClose] is CancelEventHandler handler)
            {
                // All handlers share one CancelEventArgs, and the caller reads Cancel only after
                // every handler has run, so the last value written wins.
                handler(ySender, yArgs);
            }
        }
        [Category("PELMETRACollapsiblePanel")]
        public event EventHandler PanelClosed
        {
            add => Events.AddHandler(_eventKeyPanelClosed, value);
            remove => Events.RemoveHandler(_eventKeyPanelClosed, value);
        }

        protected bool IsHookedPanelClosed()
        {
            return (Events[_eventKeyPanelClosed] != null);
        }

        private void RaisePanelClosed(object ySender, EventArgs yArgs)
        {
            if (Events[_eventKeyPanelClosed] is EventHandler handler)
            {
                handler(ySender, yArgs);
            }
        }
        /// <summary>
        /// Raised on every State assignment, even when the value is unchanged or the layout was
        /// skipped during initialization.
        /// </summary>
        [Category("PELMETRACollapsiblePanel")]
        public event PELMETRACollapsibleStateEventHandler PanelStateChanged
        {
            add => Events.AddHandler(_eventKeyPanelStateChanged, value);
            remove => Events.RemoveHandler(_eventKeyPanelStateChanged, value);
        }

        protected bool IsHookedPanelStateChanged()
        {
            return (Events[_eventKeyPanelStateChanged] != null);
        }

        private void RaisePanelStateChanged(object ySender, PELMETRACollapsibleStateEventArgs yArgs)
        {
            if (Events[_eventKeyPanelStateChanged] is PELMETRACollapsibleStateEventHandler handler)
            {
                handler(ySender, yArgs);
            }
        }

        /// <summary>
        /// Called from the base constructor, so an override runs before the derived constructor's
        /// body and must not rely on state set there. ShouldSerializeCaptionAlignment and the reset
        /// also compare against it.
        /// </summary>
        protected virtual ContentAlignment GetDefaultCaptionAlignment()
        {
            return ContentAlignment.MiddleCenter;
        }

        /// <summary>
        /// The constructor assigns this to the field directly, not through Style, so CloseVisible
        /// and CollapseVisible keep their initial true until Style is set.
        /// </summary>
        protected virtual PELMETRACollapsiblePanelStyle GetDefaultPanelStyle()
        {
            return PELMETRACollapsiblePanelStyle.HostPanel;
        }
        #endregion

        #region access to inner controls
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PELMETRARotatingLabel LabelCaption
        {
            // These getters forward to the header's child labels and are usable as soon as the
            // constructor has run InitializeComponent.
            get { return panelHeader.labelCaption; }
        }
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PELMETRALabel LabelCollapse
        {
            get { return panelHeader.labelCollapse; }
        }
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PELMETRALabel LabelClose
        {
            get { return panelHeader.labelClose; }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PELMETRALabel LabelImage
        {
            get { return panelHeader.labelImage; }
        }
        #endregion

        #region Properties
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Size HeaderSize
        {
            // OnShowHeader uses the header's width or height as the collapsed size.
            get { return panelHeader.Size; }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Size ExpandedSize
        {
            // Setting this does not relayout; the value is used the next time the panel expands.
            // PELMETRAEndInit overwrites it with Size unless the panel is currently shrunk.
            get { return _expandedSize; }
            set { _expandedSize = value; }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool IsClosed
        {
            get
            {
                return _closed;
            }
        }
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool IsCollapsed
        {
            get
            {
                // The state is stored even when OnShowHeader skips layout, so this can be true
                // while the panel still has its full size.
                return (State == PELMETRACollapsibleState.Collapsed);
            }
        }
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool IsExpanded
        {
            get
            {
                return (State == PELMETRACollapsibleState.Expanded);
            }
        }
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool Initializing
        {
            get { return _initializing; }
        }
        #endregion

        #region functions
        /// <summary>
        /// Ändert den Collaps-Status
        /// </summary>
        /// <param name="yExpanded">true, der Panel-Inhalt wird sichtbar, andernfalls nur die Caption-Area</param>
        public void PELMETRAChangePanelState(bool yExpanded)
        {
            // Goes through the State setter, so the layout runs and PanelStateChanged is raised
            // even if the state was already the requested one.
            State = yExpanded ? PELMETRACollapsibleState.Expanded : PELMETRACollapsibleState.Collapsed;
        }

        /// <summary>
        /// Ändert den Collaps-Status
        /// </summary>
        /// <param name="yState">Collapsed, die Caption-Area ist etwa sichtbar, Expanded - sichtbar</param>
        public void PELMETRAChangePanelState(PELMETRACollapsibleState yState)
        {
            State = yState;
        }

        /// <summary>
        /// Wechselt den Collaps-Status auf andeständig
        /// </summary>
        public void PELMETRATogglePanelState()
        {
            // Any state other than Collapsed becomes Collapsed.
            if (State == PELMETRACollapsibleState.Collapsed)
            {
                State = PELMETRACollapsibleState.Expanded;
            }
            else
            {
                State = PELMETRACollapsibleState.Collapsed;
            }
        }

        /// <summary>
        /// zeigt den Panel wieder, nachdem es geschlossen wurde
        /// </summary>
        public void PELMETRAShowPanel()
        {
            // Clears the closed flag and shows the panel without raising any event and without
            // touching State.
            this._closed = false;
            Visible = true;
        }
        /// <summary>
        /// zeigt den Panel wieder, nachdem es geschlossen wurde
        /// </summary>
        public void PELMETRAShowPanel(PELMETRACollapsibleState yState)
        {
            // Shows the panel first, then sets State, so the layout runs on a visible panel and
            // PanelStateChanged follows.
            PELMETRAShowPanel();
            State = yState;
        }

        /// <summary>
        /// schließt das Panel, durch BeforePanelClose kann das Schließen verhindert werden.
        /// </summary>
        public void PELMETRAClosePanel()
        {
            // A fresh CancelEventArgs starts with Cancel false, so the panel closes unless a
            // BeforePanelClose handler cancels it.
            CancelEventArgs e = new CancelEventArgs();
            OnBeforePanelClose(e);

            if (!e.Cancel)
            {
                // Runs only when no handler cancelled. PanelClosed is raised after the panel is
                // hidden, so handlers already see Visible false and IsClosed true.
                this._closed = true;
                Visible = false;
                OnPanelClosed(EventArgs.Empty);
            }
        }
        #endregion

        /// <summary>
        /// Constructor
        /// </summary>
        public E2KHCollapsiblePanelBase()
        {
            // The defaults are read before InitializeComponent builds the header.
            _panelStyle = GetDefaultPanelStyle();
            _captionAlignment = GetDefaultCaptionAlignment();

            InitializeComponent();
            if (CALNETECRunMode.Active)
            {
                // _initializing is still true here, so this call does no layout; the first real
                // layout comes from PELMETRAEndInit.
                OnShowHeader();
            }
        }

        public E2KHCollapsiblePanelBase(PELMETRACollapsibleState yPanelState, Size yExpandedSize)
            : this()
        {
            // Fields are set directly rather than through State, so no PanelStateChanged is raised
            // and no layout runs. PELMETRAEndInit later replaces _expandedSize with the Size
            // current at that moment.
            _panelState = yPanelState;
            _expandedSize = yExpandedSize;
            // Size is assigned as well, because PELMETRAEndInit copies Size into _expandedSize
            // while the panel is not shrunk. The value survives only if nothing resizes the panel
            // before then.
            Size = yExpandedSize;
        }
        #region Initialisation

        /// <summary>
        /// Builds the header docked Top with an initial 200x18 size. Because panelHeader is
        /// assigned before Controls.Add, OnControlAdded already sees it and sends it to the back.
        /// </summary>
        private void InitializeComponent()
        {
            this.panelHeader = new CALNETEC.Windows.Forms.Panels.E2KHCollapsiblePanelHeaderPanel();
            this.SuspendLayout();
            // 
            // panelHeader
            // 
            this.panelHeader.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelHeader.Location = new System.Drawing.Point(0, 0);
            this.panelHeader.Name = "panelHeader";
            this.panelHeader.Size = new System.Drawing.Size(200, 18);
            this.panelHeader.TabIndex = 0;
            this.panelHeader.CloseClick += new System.EventHandler(this.panelHeader_CloseClick);
            this.panelHeader.CaptionClick += new System.EventHandler(this.panelHeader_CaptionClick);
            this.panelHeader.CollapseClick += new System.EventHandler(this.panelHeader_CollapseClick);
            // 
            // E2KHCollapsiblePanelBase
            // 
            this.Controls.Add(this.panelHeader);
            this.ResumeLayout(false);
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }
        #endregion

        #region PELMETRA-Functions
        /// <summary>
        /// There is no nesting count: a single PELMETRAEndInit ends initialization however many
        /// times this was called.
        /// </summary>
        public void PELMETRABeginInit()
        {
            _initializing = true;
            OnPELMETRABeginInit();
        }

        /// <summary>
        /// Clears the flag, records the current Size as the expanded size unless the panel is
        /// already shrunk, and only then lays out. For example, a panel designed at 250x400, docked
        /// Left and Collapsed, stores 250x400, shrinks to the header width, and grows back to 250
        /// when expanded.
        /// </summary>
        public void PELMETRAEndInit()
        {
            _initializing = false;
            if (!_layoutCollapsed)
            {
                _expandedSize = Size;
            }
            OnPELMETRAEndInit();
            OnShowHeader();
        }

        /// <summary>
        /// Do not mess with any controls during this event
        /// </summary>
        protected virtual void OnPELMETRABeginInit()
        {

        }

        /// <summary>
        /// Do not mess with any controls during this event
        /// </summary>
        protected virtual void OnPELMETRAEndInit()
        {

        }

        /// <summary>
        /// Overrides of these On methods must call the base method, or the matching event is not
        /// raised.
        /// </summary>
        protected virtual void OnBeforePanelClose(CancelEventArgs e)
        {
            RaiseBeforePanelClose(this, e);
        }

        protected virtual void OnPanelClosed(EventArgs e)
        {
            RaisePanelClosed(this, e);
        }

        protected virtual void OnPanelStateChanged(PELMETRACollapsibleStateEventArgs e)
        {
            RaisePanelStateChanged(this, e);
        }

        protected virtual void OnPanelInteractiveChange(EventArgs e)
        {
            RaisePanelInteractiveChange(this, e);
        }

        protected virtual void OnShowHeader()
        {
            // When called from another thread, this marshals to the control's thread with the
            // blocking Invoke and runs the same method there.
            if (InvokeRequired)
            {
                Invoke(new MethodInvoker(OnShowHeader));
            }
            else
            {
                // Layout runs only in run mode, after initialization has ended, and while the
                // panel is docked.
                if (CALNETECRunMode.Active && !_initializing && Dock != DockStyle.None)
                {
                    PELMETRACollapsibleState panelState = _panelState;

                    // Remembers the current size before shrinking, unless a previous run already
                    // shrank the panel.
                    if (panelState == PELMETRACollapsibleState.Collapsed)
                    {
                        if (!_layoutCollapsed)
                        {
                            _expandedSize = Size;
                        }
                        // A Fill-docked panel cannot shrink, so it moves to FallbackDock.
                        // Assigning Dock raises DockChanged, whose override runs this method again
                        // for the new dock before this call goes on.
                        if (Dock == DockStyle.Fill)
                        {
                            Dock = FallbackDock;
                        }
                    }
                    else
                    {
                        // Any panel whose Dock equals FallbackDock is docked Fill while expanded,
                        // including one that was designed with that dock.
                        if (Dock == FallbackDock)
                        {
                            Dock = DockStyle.Fill;
                        }
                    }

                    if (panelHeader != null)
                    {
                        // The header is arranged for the final dock, after any Fill/FallbackDock
                        // swap above.
                        panelHeader.Visible = _headerVisible;
                        panelHeader.ShowHeader(Dock, FallbackDock, panelState);

                        // Größe anpassen:
                        PELMETRACollapseDirection collapseDir = PELMETRACollapseDirection.None;

                        // Fill and None leave the direction at None, so such a panel is not
                        // resized.
                        switch (Dock)
                        {
                            case DockStyle.Left:
                            case DockStyle.Right:
                                collapseDir = PELMETRACollapseDirection.Horizontal;
                                break;
                            case DockStyle.Top:
                            case DockStyle.Bottom:
                                collapseDir = PELMETRACollapseDirection.Vertical;
                                break;
                        }

                        if (collapseDir == PELMETRACollapseDirection.Horizontal)
                        {
                            if (panelState == PELMETRACollapsibleState.Collapsed)
                            {
                                // MinimumSize is cleared first, otherwise the width could not go
                                // below _minimumWidth. For example, a header width of 24 with a
                                // minimum width of 150 would be clamped to 150.
                                MinimumSize = Size.Empty;
                                Width = panelHeader.Width;
                            }
                            else
                            {
                                // While expanded, the minimum applies only along the collapse
                                // axis; the other dimension gets 0.
                                MinimumSize = new Size(_minimumWidth, 0);
                                Width = _expandedSize.Width;
                            }
                        }
                        else if (collapseDir == PELMETRACollapseDirection.Vertical)
                        {
                            if (panelState == PELMETRACollapsibleState.Collapsed)
                            {
                                MinimumSize = Size.Empty;
                                Height = panelHeader.Height;
                            }
                            else
                            {
                                MinimumSize = new Size(0, _minimumHeight);
                                Height = _expandedSize.Height;
                            }
                        }

                        // The inherited splitter is enabled only for an expanded panel that is not
                        // filling its parent.
                        SplitterActive = (_panelState == PELMETRACollapsibleState.Expanded) && !(Dock == DockStyle.Fill);
                        // A Fill or undocked panel never counts as shrunk, so the next collapse on
                        // an axis records its size again.
                        _layoutCollapsed = (collapseDir != PELMETRACollapseDirection.None) && (panelState == PELMETRACollapsibleState.Collapsed);
                    }
                }
            }
        }

        /// <summary>
        /// setzt die Anordung der Controls - vgl. auch im Designer: E2KHCollapsiblePanelAddonControlsForDesign
        /// </summary>
        private void OnChangeLayout()
        {
            // Updates only the header's visibility and arrangement. It does not resize the panel
            // and runs even during initialization.
            if (panelHeader != null)
            {
                panelHeader.Visible = HeaderVisible;
                panelHeader.ChangeLayout();
            }
        }
        #endregion
        #region PELMETRA-Properties

        #region PanelStyle
        /// <summary>
        /// only for Host-Panel
        /// </summary>
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Category("PELMETRACollapsiblePanel")]
        public PELMETRACollapsiblePanelStyle Style
        {
            get { return _panelStyle; }
            // The setter resets CloseVisible and CollapseVisible to the style's defaults, so a
            // value for either that was set before Style is lost.
            set
            {
                _panelStyle = value;

                ResetCloseVisible();
                ResetCollapseVisible();

                OnChangeLayout();
            }    
        }

        /// <summary>
        /// The designer finds these ShouldSerialize and Reset methods by name and uses them to
        /// decide what to write and what to reset.
        /// </summary>
        private bool ShouldSerializeStyle()
        {
            return (Style != GetDefaultPanelStyle());
        }

        private void ResetStyle()
        {
            Style = GetDefaultPanelStyle();
        }
        #endregion

        #region State
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Category("PELMETRACollapsiblePanel")]
        [DefaultValue(PELMETRACollapsibleState.Expanded)]
        public PELMETRACollapsibleState State
        {
            get { return _panelState; }
            set
            {
                // There is no equality check: every assignment runs the layout and raises
                // PanelStateChanged.
                _panelState = value;
                OnShowHeader();
                OnPanelStateChanged(new PELMETRACollapsibleStateEventArgs(_panelState, false));
            }
        }
        #endregion

        #region FallbackDock
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Category("PELMETRACollapsiblePanel")]
        [DefaultValue(DockStyle.None)]
        public DockStyle FallbackDock
        {
            get { return _fallbackDock; }
            set
            {
                // A new fallback dock triggers a relayout at once, which can move a collapsed Fill
                // panel or an expanded panel docked at the new value.
                _fallbackDock = value;
                OnFallbackDockChanged(EventArgs.Empty);
            }
        }
        #endregion

        #region ToolTipTextCaption
        [Category("PELMETRACollapsiblePanel")]
        [DefaultValue("")]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Editor(typeof(System.ComponentModel.Design.MultilineStringEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public string ToolTipTextCaption
        {
            get { return _toolTipTextCaption; }
            set
            {
                // The text is stored here, and OnChangeLayout asks the header to apply it.
                _toolTipTextCaption = value;
                OnChangeLayout();
            }
        }
        #endregion

        #region ToolTipTextCollapse
        [Category("PELMETRACollapsiblePanel")]
        [DefaultValue("")]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Editor(typeof(System.ComponentModel.Design.MultilineStringEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public string ToolTipTextCollapse
        {
            get { return _toolTipTextCollapse; }
            set
            {
                _toolTipTextCollapse = value;
                OnChangeLayout();
            }
        }
        #endregion

        #region ToolTipTextClose
        [Category("PELMETRACollapsiblePanel")]
        [DefaultValue("")]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Editor(typeof(System.ComponentModel.Design.MultilineStringEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public string ToolTipTextClose
        {
            get { return _toolTipTextClose; }
            set
            {
                _toolTipTextClose = value;
                OnChangeLayout();
            }
        }
        #endregion

        [Category("PELMETRACollapsiblePanel")]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(true)]
        [Description("Hier kann man das ganze Header-Panel ausblenden")]
        public bool HeaderVisible
        {
            get { return _headerVisible; }
            set
            {
                // Only the header's visibility changes here; a collapsed panel keeps the header's
                // height or width as its size.
                _headerVisible = value;
                OnChangeLayout();
            }
        }

        #region Show Closed-Label
        [Category("PELMETRACollapsiblePanel")]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public bool CollapseVisible
        {
            get { return _collapseVisible; }
            set
            {
                _collapseVisible = value;
                OnChangeLayout();
            }
        }
        private bool ShouldSerializeCollapseVisible()
        {
            // Serialized only when the value differs from the style's default: visible for a
            // HostPanel, hidden otherwise.
            return (_collapseVisible != (_panelStyle == PELMETRACollapsiblePanelStyle.HostPanel));
        }

        /// <summary>
        /// Assigns the field without calling OnChangeLayout; the Style setter calls it after both
        /// resets.
        /// </summary>
        private void ResetCollapseVisible()
        {
            if (_panelStyle == PELMETRACollapsiblePanelStyle.HostPanel)
            {
                _collapseVisible = true;
            }
            else
            {
                _collapseVisible = false;
            }
        }
        #endregion

        #region Show Closed-Label
        [Category("PELMETRACollapsiblePanel")]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public bool CloseVisible
        {
            get { return _closeVisible; }
            set
            {
                _closeVisible = value;
                OnChangeLayout();
            }
        }
        private bool ShouldSerializeCloseVisible()
        {
            return (_closeVisible != (_panelStyle == PELMETRACollapsiblePanelStyle.HostPanel));
        }

        private void ResetCloseVisible()
        {
            if (_panelStyle == PELMETRACollapsiblePanelStyle.HostPanel)
            {
                _closeVisible = true;
            }
            else
            {
                _closeVisible = false;
            }
        }

        #endregion

        #region Caption
        [Category("PELMETRACollapsiblePanel")]
        [DefaultValue("")]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public string Caption
        {
            get { return _caption; }
            set
            {
                _caption = value;
                OnChangeLayout();
            }
        }
        #endregion

        #region CaptionAlignment
        [Category("PELMETRACollapsiblePanel")]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public ContentAlignment CaptionAlignment
        {
            get { return _captionAlignment; }
            set
            {
                // Only stored: no relayout is triggered here.
                _captionAlignment = value;
            }
        }
        private bool ShouldSerializeCaptionAlignment()
        {
            return (_captionAlignment != GetDefaultCaptionAlignment());
        }
        private void ResetHeaderCaptionAlignment()
        {
            _captionAlignment = GetDefaultCaptionAlignment();
        }
        #endregion

        #region HeaderPadding
        [Category("PELMETRACollapsiblePanel")]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public Padding HeaderPadding
        {
            get { return _headerPadding; }
            set
            {
                _headerPadding = value;
                OnChangeLayout();
            }
        }
        private bool ShouldSerializeHeaderPadding()
        {
            // Compares against the same Padding(2) as the field initializer.
            return (_headerPadding != new Padding(2));
        }
        private void ResetHeaderPadding()
        {
            HeaderPadding = new Padding(2);
        }
        #endregion

        /// <summary>
        /// Borders wird dann automatisch gesetzt
        /// </summary>
        [DefaultValue(false)]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Category("PELMETRACollapsiblePanel")]
        [Description("VORSICHT: wenn Borderline=true wird die Borders-Eigenschaft automatisch verändert!")]
        public bool ShowBorderLine
        {
            get { return _showBorderLine; }
            set
            {
                // Borders follow the Dock that is current when this is set; OnDockChanged does not
                // apply them again.
                _showBorderLine = value;
                ApplyShowBorderLine();
                Invalidate();
            }
        }

        private void ApplyShowBorderLine()
        {
            if (_showBorderLine)
            {
                // The line goes on the edge that faces the rest of the parent, so Left gets a
                // right border. With Fill or None, Borders keeps its value.
                switch (Dock)
                {
                    case DockStyle.Left:
                        Borders = PELMETRABorderStyle.Right;
                        break;
                    case DockStyle.Right:
                        Borders = PELMETRABorderStyle.Left;
                        break;
                    case DockStyle.Top:
                        Borders = PELMETRABorderStyle.Bottom;
                        break;
                    case DockStyle.Bottom:
                        Borders = PELMETRABorderStyle.Top;
                        break;
                }
            }
            else
            {
                Borders = PELMETRABorderStyle.None;
            }
        }

        [DefaultValue(false)]
        [Category("PELMETRACollapsiblePanel")]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public bool UseWhiteImages
        {
            get { return _useWhiteImages; }
            set
            {
                _useWhiteImages = value;
                OnChangeLayout();
            }
        }

        [DefaultValue(0)]
        [Category("PELMETRACollapsiblePanel")]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public int MinimumWidth
        {
            get { return _minimumWidth; }
            set { _minimumWidth = value; }
        }
        [DefaultValue(0)]
        [Category("PELMETRACollapsiblePanel")]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public int MinimumHeight
        {
            get { return _minimumHeight; }
            set { _minimumHeight = value; }
        }
        #endregion

        #region Event Handler

        /// <summary>
        /// The collapse and caption clicks both toggle first, so PanelStateChanged fires before
        /// PanelInteractiveChange.
        /// </summary>
        private void panelHeader_CollapseClick(object sender, EventArgs e)
        {
            PELMETRATogglePanelState();
            OnPanelInteractiveChange(e);
        }

        private void panelHeader_CaptionClick(object sender, EventArgs e)
        {
            PELMETRATogglePanelState();
            OnPanelInteractiveChange(e);
        }

        /// <summary>
        /// PanelInteractiveChange is raised even when a BeforePanelClose handler cancelled the
        /// close.
        /// </summary>
        private void panelHeader_CloseClick(object sender, EventArgs e)
        {
            PELMETRAClosePanel();
            OnPanelInteractiveChange(e);
        }

        private void OnFallbackDockChanged(EventArgs e)
        {
            OnShowHeader();
        }

        /// <summary>
        /// Every dock change relayouts, including the ones OnShowHeader itself makes.
        /// </summary>
        protected override void OnDockChanged(EventArgs e)
        {
            base.OnDockChanged(e);
            OnShowHeader();
        }

        protected override void OnControlAdded(ControlEventArgs e)
        {
            base.OnControlAdded(e);
            if (panelHeader != null)
            {
                // WinForms docks controls from the back of the z-order first, so keeping the
                // header at the back lets it take the top strip before Fill content takes the
                // rest.
                panelHeader.SendToBack();
            }
        }
        #endregion


        /// <summary>
        /// Docks the control Fill and adds it inside an init bracket, so PELMETRAEndInit records
        /// the size and lays out once. This also ends any initialization already in progress. A
        /// null argument throws at the Dock assignment, before anything is added.
        /// </summary>
        public Control PELMETRAAddContentControl(Control yControl)
        {
            try
            {
                // The matching ResumeLayout is in finally, so layout resumes even if Add or the
                // init calls throw.
                SuspendLayout();
                yControl.Dock = DockStyle.Fill;
                PELMETRABeginInit();
                // Adding triggers OnControlAdded, which moves the header back behind the new
                // content.
                this.Controls.Add(yControl);
                PELMETRAEndInit();
            }
            finally
            {
                ResumeLayout();
            }

            return yControl;
        }
        #region for implementing ISupportInitialize
        /// <summary>
        /// Designer-generated code calls these through the interface, which routes them to the same
        /// PELMETRABeginInit and PELMETRAEndInit path as code callers.
        /// </summary>
        void ISupportInitialize.BeginInit()
        {
            PELMETRABeginInit();
        }
        void ISupportInitialize.EndInit()
        {
            PELMETRAEndInit();
        }
        #endregion

    }
}
