/*
 * Builds one entry of a bottom navigation bar: a panel holding a fill-docked header label with
 * image and caption, plus a narrow right-docked label that opens an optional popup menu. Mouse and
 * drag input on the header becomes three events, Clicked, SelectionChanged and HoverOccurred,
 * which are kept in the inherited Events list under private key objects. A one-shot hover timer is
 * restarted on each real mouse move and stopped on click, leave or a held button. When it fires,
 * it raises the hover event only if the pointer still lies on the header. A second timer selects
 * the panel when a drag stays on the header for half a second. Size and dock come from the owning
 * PELMETRABottomNavigationControl, which must be assigned through ParentAsBottomNavigationControl
 * before FormatMyImageAndSize is called, and colours come from the current E2KGUILayout set.
 */
#region Using directives

using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Imaging;
using System.Windows.Forms;
using CALNETEC.Windows.Forms.Images;
using CALNETEC.Windows.Forms.Labels;
using CALNETEC.Windows.Forms.Menus;
using CALNETEC.Windows.Forms.Panels;
using CALNETEC.Common;

#endregion
namespace CALNETEC.Windows.Forms.Navigation
{
    #region PELMETRABottomNavigationPanel
    /// <summary>
    /// NavigationPanel für ein PELMETRABottomNavigation-Control. Jedes Panel besteht aus einem Label
    /// </summary>
    public class PELMETRABottomNavigationPanel : PELMETRAPanel, IE2KGUILayoutSetAwareControl
    {
        #region Events ("WCNNavigationPanel")
        /// <summary>
        /// Private key object for NavigationPanelClicked handlers in the inherited Events list;
        /// each event has its own instance, so the three events never share a handler chain.
        /// </summary>
        private object _eventKeyNavigationPanelClicked = new object();
        /// <summary>Event wird ausgelöst, wenn der Benutzer auf ein PELMETRANavigationsPanel geklickt wurde</summary>
        [System.ComponentModel.Category("WCNNavigationPanel")]
        public event PELMETRABottomNavigationPanelEventHandler NavigationPanelClicked
        {
            add
            {
                this.Events.AddHandler(this._eventKeyNavigationPanelClicked, value);
            }
            remove
            {
                this.Events.RemoveHandler(this._eventKeyNavigationPanelClicked, value);
            }
        }

        /// <summary>Zugehöriges Ereignis für NavigationPanelClicked konfiguriert?</summary>
        protected bool IsHookedNavigationPanelClicked()
        {
            // The list returns null for a key until a handler is added, and again once all are
            // removed, so this tells whether any subscriber exists.
            return (this.Events[this._eventKeyNavigationPanelClicked] != null);
        }
        /// <summary>Löst das NavigationPanelClicked aus</summary>
        private void RaiseNavigationPanelClicked(object ySender, PELMETRABottomNavigationPanelEventArgs yArgs)
        {
            // Fetches the combined delegate for the key; the as-cast yields null when nothing is
            // subscribed, which the check turns into a no-op. Handlers run synchronously on the
            // calling thread.
            PELMETRABottomNavigationPanelEventHandler invocationList = this.Events[this._eventKeyNavigationPanelClicked] as PELMETRABottomNavigationPanelEventHandler;
            if (invocationList != null)
            {
                invocationList(ySender, yArgs);
            }
        }

        /// <summary>
        /// Separate key for NavigationPanelSelectionChanged, raised from lblHeader_SelectionChanged
        /// when the header label reports a selection change.
        /// </summary>
        private object _eventKeyNavigationPanelSelectionChanged = new object();
        /// <summary>Event wird ausgelöst, wenn sich die Auswahl eines PELMETRANavigationsPanels geändert hat</summary>
        [System.ComponentModel.Category("WCNNavigationPanel")]
        public event PELMETRABottomNavigationPanelEventHandler NavigationPanelSelectionChanged
        {
            add
            {
                this.Events.AddHandler(this._eventKeyNavigationPanelSelectionChanged, value);
            }
            remove
            {
                this.Events.RemoveHandler(this._eventKeyNavigationPanelSelectionChanged, value);
            }
        }

        /// <summary>Zugehöriges Ereignis für NavigationPanelSelectionChanged konfiguriert?</summary>
        protected bool IsHookedNavigationPanelSelectionChanged()
        {
            return (this.Events[this._eventKeyNavigationPanelSelectionChanged] != null);
        }
        /// <summary>Löst das NavigationPanelSelectionChanged aus</summary>
        private void RaiseNavigationPanelSelectionChanged(object ySender, PELMETRABottomNavigationPanelEventArgs yArgs)
        {
            PELMETRABottomNavigationPanelEventHandler invocationList = this.Events[this._eventKeyNavigationPanelSelectionChanged] as PELMETRABottomNavigationPanelEventHandler;
            if (invocationList != null)
            {
                invocationList(ySender, yArgs);
            }
        }


        /// <summary>
        /// Key for the hover event, raised by a Ctrl+left click, by a right click when hover forms
        /// are configured, or by the hover timer tick.
        /// </summary>
        private object _eventKeyNavigationPanelHoverOccurred = new object();
        /// <summary>Event wird ausgelöst, wenn die Maus über einem PELMETRANavigationsPanel verweilt</summary>
        [System.ComponentModel.Category("WCNNavigationPanel")]
        public event PELMETRABottomNavigationHoverEventHandler NavigationPanelHoverOccurred
        {
            add
            {
                this.Events.AddHandler(this._eventKeyNavigationPanelHoverOccurred, value);
            }
            remove
            {
                this.Events.RemoveHandler(this._eventKeyNavigationPanelHoverOccurred, value);
            }
        }

        /// <summary>Zugehöriges Ereignis für NavigationPanelHoverOccurred konfiguriert?</summary>
        protected bool IsHookedNavigationPanelHoverOccurred()
        {
            return (this.Events[this._eventKeyNavigationPanelHoverOccurred] != null);
        }
        /// <summary>Löst das NavigationPanelHoverOccurred aus</summary>
        private void RaiseNavigationPanelHoverOccurred(object ySender, PELMETRABottomNavigationHoverEventArgs yArgs)
        {
            PELMETRABottomNavigationHoverEventHandler invocationList = this.Events[this._eventKeyNavigationPanelHoverOccurred] as PELMETRABottomNavigationHoverEventHandler;
            if (invocationList != null)
            {
                invocationList(ySender, yArgs);
            }
        }

        #endregion
        #region Mir bekannte GUILayoutsetNames
        /// <summary>
        /// One-shot timer: each tick stops it first, so one start yields at most one hover, and
        /// every start overwrites its Interval with the owner's HoverDelay.
        /// </summary>
        private Timer timerHover;
        private IContainer components;
        /// <summary>
        /// Name of the layout set last applied, compared with E2KGUILayout.CurrentSetName so
        /// repeated calls for the same set skip the colour work.
        /// </summary>
        private string _lastAppliedGUILayoutSet = "";

        #region Interface: E2KGUILayoutSetAwareControl Members
        /// <summary>
        /// Letztes angewendete GUILayout-Set
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string LastAppliedGUILayoutSet
        {
            get { return _lastAppliedGUILayoutSet; }
        }
        /// <summary>
        /// Wendet ggf. das zentrale E2KGUILayout an
        /// </summary>
        /// <param name="yRefreshType">Typ des Aufrufs</param>
        public void PELMETRAApplyGUILayoutSet(E2KGUILayoutSetAwareType yRefreshType)
        {
            OnPELMETRAApplyGUILayoutSet(yRefreshType);
        }
        /// <summary>
        /// Wendet das zentrale E2KGUILayout an. Kann überschrieben werden
        /// </summary>
        /// <param name="yRefreshType">Typ des Aufrufs</param>
        protected virtual void OnPELMETRAApplyGUILayoutSet(E2KGUILayoutSetAwareType yRefreshType)
        {
            // Layout changes may be announced from another thread; the call is re-entered on the
            // UI thread with a blocking Invoke, and the original call returns once that re-entry
            // has done the work.
            if (InvokeRequired)
            {
                Invoke(new PELMETRAApplyGUILayoutSetDelegate(OnPELMETRAApplyGUILayoutSet), new object[] { yRefreshType });
                return;
            }
            E2KGUIManager.DebugLog.AddIfActive("E2KGUILayout", "PELMETRABottomNavigationPanel[{0}].OnPELMETRAApplyGUILayoutSet({1})",Name, yRefreshType.ToString());
            // Re-applies only when the current set name differs from the last applied one, or when
            // yRefreshType is LayoutChangedEvent, which forces a refresh under the same name.
            if (_lastAppliedGUILayoutSet != E2KGUILayout.CurrentSetName || yRefreshType == E2KGUILayoutSetAwareType.LayoutChangedEvent)
            {
                // The name is recorded before the colours are applied, so later calls for this set
                // skip the branch unless a LayoutChangedEvent forces it.
                _lastAppliedGUILayoutSet = E2KGUILayout.CurrentSetName;
                var zSet = E2KGUILayout.CurrentSet.NavigationBar;

                this.BorderColor = zSet.TabPanel.Borders;

                // The protected parameterless constructor creates no labels, while the public
                // constructor builds both, so testing lblHeader also covers lblContextMenu here.
                if (lblHeader != null)
                {
                    this.lblHeader.PELMETRAApplyColorSet(zSet.Labels);
                    this.lblContextMenu.PELMETRAApplyColorSet(zSet.Labels);
                }
            }
        }
        /// <summary>
        /// Parent als BottomNavigationControl
        /// </summary>
        public PELMETRABottomNavigationControl ParentAsBottomNavigationControl
        {
            // The owner supplies Settings for sizing, hover and right-click behaviour;
            // FormatMyImageAndSize and the Expander branch of lblContextMenu_MouseEnter require it
            // to be set.
            get { return _parentControl; }
            set { _parentControl = value; }
        }
        /// <summary>
        /// Returns the header label, which covers the panel area apart from the menu label and the
        /// vertical padding.
        /// </summary>
        internal Control LabelHeaderForToolTip
        {
            get { return lblHeader; }
        }
        #endregion

        #endregion

        #region Eigene Member

        private PELMETRABottomNavigationLabel lblHeader;
        private PELMETRABottomNavigationLabel lblContextMenu;
        private PELMETRAContextMenuStrip _contextMenuStrip;
        private PELMETRABottomNavigationPanelStyle _style;
        private bool _undockPossible;
        private bool _autoOpenOnStartup;
        private bool _autoFocus;
        /// <summary>
        /// Caption display is on by default; when off, FormatMyImageAndSize clears the header text
        /// and the width formulas drop the text measurement.
        /// </summary>
        private bool _showCaption = true;
        private bool _showHoverForm = true;
        private bool _hoverParentActive;
        /// <summary>
        /// Chooses the source in GetImage: the ensured small image list when true, the 32x32 list
        /// otherwise.
        /// </summary>
        private bool _useSmallImage;
        private bool _expanded;
        private bool _selectOnDragEnter = true;
        private string _caption = "";
        private string _imageKeyPath = "";
        private string _toolTipText = "";
        /// <summary>
        /// Time of the last handled click, which lblHeader_MouseUp uses to suppress another click
        /// within 500 ms. Mouse enter and leave reset it to MinValue, so the first click after
        /// entering always passes that test.
        /// </summary>
        private DateTime _lastClicked = DateTime.MinValue;
        /// <summary>
        /// Last pointer position seen, used to ignore MouseMove messages that report no actual
        /// movement.
        /// </summary>
        private Point _lastHoveredPosition = Point.Empty;
        #endregion

        #region Konstruktion
        /// <summary>
        /// Creates only the timers; the labels stay null until the public constructor, which chains
        /// here first, builds them.
        /// </summary>
        protected PELMETRABottomNavigationPanel()
        {
            InitializeComponent();
        }
        private Timer timerDragDropEnter;
        /// <summary>
        /// Both timers are created with components as container, so Dispose releases them together.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.timerDragDropEnter = new System.Windows.Forms.Timer(this.components);
            this.timerHover = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();

            this.timerDragDropEnter.Interval = 500;
            this.timerDragDropEnter.Tick += new EventHandler(timerDragDropEnter_Tick);

            // 
            // timerHover
            // 
            this.timerHover.Interval = 1000;
            this.timerHover.Tick += new System.EventHandler(this.timerHover_Tick);

            // 
            // PELMETRABottomNavigationPanel
            // 
            this.AutoScroll = true;

            this.ResumeLayout(false);
        }
        /// <summary>
        /// The timers are disposed through components only when disposing is true; the menu and
        /// owner references are cleared in both cases.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            // Neither the menu nor the owner is disposed here; both are supplied from outside, so
            // only the references are dropped.
            this._contextMenuStrip = null;
            this._parentControl = null;

            base.Dispose(disposing);
        }

        /// <summary>
        /// Instanziert eine PELMETRANavigationPanel
        /// </summary>
        /// <param name="yStyle">Navigationleisten-Style</param>
        /// <param name="yName">Interne NavigationPanel-Name</param>
        /// <param name="yText">Text des NavigationPanels</param>
        /// <param name="yImageKeyPath">Key des Image aus PELMETRAImageNames des NavigationPanels</param>
        /// <param name="yToolTipText">ToolTipText des NavigationPanels</param>
        /// <param name="yUndockPossible">Undock-Button wird für dieses Panel angeboten</param>
        public PELMETRABottomNavigationPanel(PELMETRABottomNavigationPanelStyle yStyle, string yName, string yText, string yImageKeyPath, string yToolTipText, bool yUndockPossible)
            : this()
        {
            // Stores the settings only. Image, dock and size are not rendered until
            // FormatMyImageAndSize runs, and the header text is set once below.
            this.Name = yName;
            this._caption = yText;
            this._imageKeyPath = yImageKeyPath;
            this._toolTipText = yToolTipText;
            this._style = yStyle;
            this._undockPossible = yUndockPossible;
            this.BorderColor = Color.Gainsboro;

            // The header fills the panel and carries every mouse, click, selection and drag
            // handler; its empty ContextMenuStrip is later replaced by SetContextMenuStrip.
            this.lblHeader = new PELMETRABottomNavigationLabel();
            this.lblHeader.Name = "lbl" + yName;
            this.lblHeader.Text = this.Caption;
            this.lblHeader.Dock = DockStyle.Fill;
            this.lblHeader.BorderColor = Color.Gainsboro;
            this.lblHeader.EnableMouseHighLighting = true;
            this.lblHeader.AllowDrop = true;
            this.lblHeader.Click += new EventHandler(this.lblHeader_Click);
            this.lblHeader.SelectionChanged += new PELMETRABoolSelectedEventHandler(this.lblHeader_SelectionChanged);
            this.lblHeader.MouseEnter += new EventHandler(this.lblHeader_MouseEnter);
            this.lblHeader.MouseLeave += new EventHandler(this.lblHeader_MouseLeave);
            this.lblHeader.MouseDown += new MouseEventHandler(this.lblHeader_MouseDown);
            this.lblHeader.MouseUp += new MouseEventHandler(this.lblHeader_MouseUp);
            this.lblHeader.MouseMove += new MouseEventHandler(this.lblHeader_MouseMove);
            this.lblHeader.DragEnter += new DragEventHandler(lblHeader_DragEnter);
            this.lblHeader.ContextMenuStrip = new ContextMenuStrip();
            this.Controls.Add(this.lblHeader);

            // The menu label is 24 pixels wide, docked right and added after the header. WinForms
            // docks later-added controls first, so it takes the right edge and the Fill header
            // gets the rest.
            this.lblContextMenu = new PELMETRABottomNavigationLabel();
            this.lblContextMenu.Name = "ctx" + yName;
            this.lblContextMenu.BorderColor = Color.Gainsboro;
            this.lblContextMenu.Borders = PELMETRABorderStyle.Right;
            this.lblContextMenu.Size = new Size(24, 0);
            this.lblContextMenu.Dock = DockStyle.Right;
            this.lblContextMenu.EnableMouseHighLighting = true;
            // Reads the panel's own ContextMenuStrip property; SetPopupMenuStrip later sets this
            // visibility from the popup menu.
            this.lblContextMenu.Visible = (this.ContextMenuStrip != null);
            this.lblContextMenu.Click += new EventHandler(this.lblContextMenu_Click);
            this.lblContextMenu.MouseEnter += new EventHandler(lblContextMenu_MouseEnter);

            this.Controls.Add(this.lblContextMenu);

            // Two pixels top and bottom only; left and right are zero, so the horizontal padding
            // terms in FormatMyImageAndSize add nothing.
            this.Padding = new Padding(0, 2, 0, 2);

            // The initial layout set is applied only while CALNETECRunMode.Active is true.
            if (CALNETECRunMode.Active)
            {
                PELMETRAApplyGUILayoutSet(E2KGUILayoutSetAwareType.InitializeComponent);
            }
        }
        #endregion

        #region FormatMyImageAndSize
        /// <summary>
        /// Renders the caption and image into the header, then docks and sizes the panel by Style.
        /// Every branch reads the owner's Settings. InOverflow stacks panels from the top with a
        /// bottom border and fixed size. Expander and the default style dock left, or right with
        /// UseRightToLeft, and take their width from the content.
        /// </summary>
        internal void FormatMyImageAndSize()
        {
            if (_showCaption)
            {
                lblHeader.Text = Caption;
            }
            else
            {
                lblHeader.Text = "";
            }
            // Passes the text just chosen, so a hidden caption gives an image-only header; the
            // image comes from GetImage and so depends on UseSmallImage.
            lblHeader.PELMETRASetImageAndText(this.GetImage(ImageKeyPath), lblHeader.Text, ContentAlignment.MiddleLeft);
            switch (_style)
            {
                case PELMETRABottomNavigationPanelStyle.InOverflow:
                    lblContextMenu.PELMETRASetImageAndText(PELMETRAImageNames.ARROWS.PopupRight, "", ContentAlignment.MiddleCenter);
                    Dock = DockStyle.Top;
                    Borders = PELMETRABorderStyle.Bottom;
                    // Fixed overflow size: width 34, height 20+2=22 with UseSmallImages and
                    // 32+2=34 otherwise.
                    Size = new Size(34, (_parentControl.Settings.UseSmallImages ? 20 : 32) + 2);
                    break;
                case PELMETRABottomNavigationPanelStyle.Expander:
                    lblContextMenu.PELMETRASetImageAndText(PELMETRAImageNames.ARROWS.PopupUp, "", ContentAlignment.MiddleCenter);
                    Dock = _parentControl.Settings.UseRightToLeft ? DockStyle.Right : DockStyle.Left;
                    Borders = _parentControl.Settings.UseRightToLeft ? PELMETRABorderStyle.Left : PELMETRABorderStyle.Right;
                    // Width is image width plus 4 plus the trimmed text width, plus 32 unless
                    // ExpanderLeft. Example: a 32-pixel image, text measuring 60 and ExpanderLeft
                    // false give 32+4+60+32=128. With a popup menu set, the next line adds the
                    // 24-pixel menu label for 152.
                    int zExpanderWidth = (lblHeader.Image != null ? lblHeader.Image.Width : 0) + 4 + (lblHeader.Text != "" ? TextRenderer.MeasureText(lblHeader.Text.Trim(), Font).Width : 0) + (_parentControl.Settings.ExpanderLeft ? 0 : 32);
                    Width = zExpanderWidth + (this._contextMenuStrip != null ? lblContextMenu.Width : 0) + this.Padding.Left + this.Padding.Right;
                    break;
                default:
                    lblContextMenu.PELMETRASetImageAndText(PELMETRAImageNames.ARROWS.PopupUp, "", ContentAlignment.MiddleCenter);
                    Borders = PELMETRABorderStyle.None;
                    Dock = _parentControl.Settings.UseRightToLeft ? DockStyle.Right : DockStyle.Left;
                    // Same as the Expander width without the 32-pixel allowance; an image-only
                    // header with a 32-pixel image and no popup menu is 36 wide.
                    int zDefaulWidth = (lblHeader.Image != null ? lblHeader.Image.Width : 0) + 4 + (lblHeader.Text != "" ? TextRenderer.MeasureText(lblHeader.Text.Trim(), Font).Width : 0);
                    Width = zDefaulWidth + (this._contextMenuStrip != null ? lblContextMenu.Width : 0) + this.Padding.Left + this.Padding.Right;
                    break;
            }
        }
        #endregion

        #region GetImage
        /// <summary>
        /// Both sources are looked up with the same key path; only the UseSmallImage flag decides
        /// which one is used.
        /// </summary>
        private Image GetImage(string yPath)
        {
            if (_useSmallImage)
            {
                return ImageListStatifier.GetEnsuredImage(yPath);
            }
            else
            {
                return PELMETRAImageListStatifier.GetImage32x32(yPath);
            }
        }
        #endregion

        #region Events

        /// <summary>
        /// A release can stand in for a click. With UseRightClick a right release, and while the
        /// owner reports WasHovering a left release, go to lblHeader_Click, but only if more than
        /// 500 ms have passed since the last handled click. Example: a click at t and a release at
        /// t+300 ms is ignored, while one at t+600 ms is handled.
        /// </summary>
        private void lblHeader_MouseUp(object sender, MouseEventArgs e)
        {
            StopHoverTimer(sender as PELMETRALabel, "MouseUp");

            if (e.Button == MouseButtons.Right)
            {
                // Nur auslösen wenn UseRightClick und iButton = rechts
                if (ParentAsBottomNavigationControl != null && ParentAsBottomNavigationControl.Settings.UseRightClick == true)
                {
                    // Doppel-Klick muss unterbunden werden
                    if (_lastClicked.AddMilliseconds(500) < DateTime.Now)
                    {
                        E2KGUIManager.DebugLog.AddIfActive("PELMETRABottomNavigation", "label_MouseUp: {0} (Hoverform)->Click",  Name);
                        lblHeader_Click(sender,  e);
                    }
                }
            }
            else
            {
                if (ParentAsBottomNavigationControl != null  && ParentAsBottomNavigationControl.WasHovering && e.Button == MouseButtons.Left)
                {
                    // Doppel-Klick muss unterbunden werden
                    if (_lastClicked.AddMilliseconds(500) < DateTime.Now)
                    {
                        E2KGUIManager.DebugLog.AddIfActive("PELMETRABottomNavigation", "label_MouseUp: {0} (Hoverform)->Click", Name);
                        lblHeader_Click(sender, e);
                    }
                }
            }

        }
        /// <summary>
        /// Casts e to MouseEventArgs. Right button raises the hover event unless exactly Shift is
        /// held, provided the owner's settings list this panel with ShowHoverForm. Left button with
        /// exactly Ctrl and the same settings raises hover; any other left click raises
        /// NavigationPanelClicked. Other buttons raise nothing and leave _lastClicked unchanged.
        /// </summary>
        private void lblHeader_Click(object sender, EventArgs e)
        {
            StopHoverTimer(sender as PELMETRALabel, "Click");

            // Rechts-Click für Hoverform
            if (((MouseEventArgs)e).Button == MouseButtons.Right)
            {
                // und dies ist auch angeordnet...
                if ((Control.ModifierKeys != Keys.Shift)
                    && ParentAsBottomNavigationControl != null
                    && ParentAsBottomNavigationControl.Settings.Contains(this.Name)
                    && ParentAsBottomNavigationControl.Settings.GetProperties(this.Name).ShowHoverForm)
                {
                    E2KGUIManager.DebugLog.AddIfActive("PELMETRABottomNavigation", "label_Click: {0} Control-Click,Hover", Name);
                    RaiseNavigationPanelHoverOccurred(this, new PELMETRABottomNavigationHoverEventArgs(this));
                }
                // Recorded even when no event was raised, so the MouseUp path ignores a release
                // within the next 500 ms.
                _lastClicked = DateTime.Now;
            }
            else if (((MouseEventArgs)e).Button == MouseButtons.Left)
            {
                // und dies ist auch angeordnet...
                if ((Control.ModifierKeys == Keys.Control)
                    && ParentAsBottomNavigationControl != null
                    && ParentAsBottomNavigationControl.Settings.Contains(this.Name)
                    && ParentAsBottomNavigationControl.Settings.GetProperties(this.Name).ShowHoverForm)
                {
                    E2KGUIManager.DebugLog.AddIfActive("PELMETRABottomNavigation", "label_Click: {0} Control-Click,Hover", Name);
                    RaiseNavigationPanelHoverOccurred(this, new PELMETRABottomNavigationHoverEventArgs(this));
                }
                // Linksklick => click wird entsprechend ausgelöst
                else
                {
                    E2KGUIManager.DebugLog.AddIfActive("PELMETRABottomNavigation", "label_Click: {0} Echter Click", Name);
                    RaiseNavigationPanelClicked(this, new PELMETRABottomNavigationPanelEventArgs(this));
                }
                _lastClicked = DateTime.Now;
            }
        }

        /// <summary>
        /// Only panels listed with ShowHoverForm in the owner's settings use the timer. A move
        /// without buttons restarts the countdown, so hover fires after the pointer rests for
        /// HoverDelay, while a move with a button held cancels it. The position comparison filters
        /// move messages that report an unchanged location.
        /// </summary>
        private void lblHeader_MouseMove(object sender, MouseEventArgs e)
        {
            if (ParentAsBottomNavigationControl != null && ParentAsBottomNavigationControl.Settings.Contains(this.Name)
                && ParentAsBottomNavigationControl.Settings.GetProperties(this.Name).ShowHoverForm)
            {
                if (e.Button == MouseButtons.None)
                {
                    // Mal wurde wir eine moise-move ausgelöst, ohne daß sich die Maus bewegt hat
                    if (this._lastHoveredPosition != e.Location)
                        StartHoverTimer(sender as PELMETRALabel, "MouseMove", ParentAsBottomNavigationControl.Settings.HoverDelay);
                }
                else
                {
                    StopHoverTimer(sender as PELMETRALabel, "MouseMove");
                }
            }
            // Updated on every move, also when hover is not configured, so the next comparison
            // uses the latest position.
            _lastHoveredPosition = e.Location;
        }

        /// <summary>
        /// Entering resets the click time, then starts the hover delay only when no mouse button is
        /// down; entering with a button held, as during a drag, cancels any countdown instead.
        /// </summary>
        private void lblHeader_MouseEnter(object sender, EventArgs e)
        {
            _lastClicked = DateTime.MinValue;

            // Hoverform anzeigen
            if (ParentAsBottomNavigationControl != null && ParentAsBottomNavigationControl.Settings.Contains(this.Name))
            {
                if (ParentAsBottomNavigationControl.Settings.GetProperties(this.Name).ShowHoverForm)
                {
                    if (Control.MouseButtons == MouseButtons.None)
                        StartHoverTimer(sender as PELMETRALabel, "MouseEnter", ParentAsBottomNavigationControl.Settings.HoverDelay);
                    else
                        StopHoverTimer(sender as PELMETRALabel, "MouseEnter");
                }
            }
            // Control.MousePosition is in screen coordinates, whereas MouseMove later compares
            // e.Location, which is in label coordinates.
            _lastHoveredPosition = Control.MousePosition;

        }

        /// <summary>
        /// Leaving clears the click time and stored position and cancels any pending hover.
        /// </summary>
        private void lblHeader_MouseLeave(object sender, EventArgs e)
        {
            _lastClicked = DateTime.MinValue;
            _lastHoveredPosition = Point.Empty;

            StopHoverTimer(sender as PELMETRALabel, "MouseLeave");
        }

        private void lblHeader_MouseDown(object sender, MouseEventArgs e)
        {
        }

        /// <summary>
        /// Runs once per started countdown and does nothing if the handle is missing or the panel
        /// is disposing. With HoverParentActive it also needs an owner with a parent form. If the
        /// active form is a hover form, it stops only when that form's Name equals this panel's
        /// Name; otherwise the owner's parent form must be the active form.
        /// </summary>
        private void timerHover_Tick(object sender, EventArgs e)
        {
            if (!IsHandleCreated || IsDisposed || Disposing)
                return;
            StopHoverTimer(lblHeader, "timerHover_Tick");
            if (HoverParentActive)
            {
                if (ParentAsBottomNavigationControl != null)
                {
                    if (ParentAsBottomNavigationControl.ParentForm == null)
                    {
                        E2KGUIManager.DebugLog.AddIfActive("PELMETRABottomNavigation", "HoverParentActive: {0} This.ParentAsBottomNavigationControl.Parentfom==null", Name);
                        return;
                    }

                    if (Form.ActiveForm != null && Form.ActiveForm as PELMETRABottomNavigationHoverForm != null)
                    {
                        if (this.Name == Form.ActiveForm.Name)
                            return;
                    }
                    // Das navigationControl-Parent-Form ist nicht das aktive(dieses Hoverform hat den Focus!) 
                    else if (ParentAsBottomNavigationControl.ParentForm != Form.ActiveForm)
                    {
                        E2KGUIManager.DebugLog.AddIfActive("PELMETRABottomNavigation", "HoverParentActive: {0} This.ParentAsBottomNavigationControl.Parent{1}<>{2}", Name, ParentAsBottomNavigationControl.ParentForm.Name, Form.ActiveForm == null ? "null" : Form.ActiveForm.Name);
                        return;
                    }
                }
                else
                {
                    E2KGUIManager.DebugLog.AddIfActive("PELMETRABottomNavigation", "HoverParentActive: {0} This.ParentAsBottomNavigationControl==null", Name);
                    return;
                }
            }
            // Analog zu ToolTip: Prüfen ob Maus eigentlich noch auf dem Label steckt
            Point zMousePos = lblHeader.PointToClient(Control.MousePosition);
            if (lblHeader.ClientRectangle.Contains(zMousePos))
                RaiseNavigationPanelHoverOccurred(this, new PELMETRABottomNavigationHoverEventArgs(this));
        }
        /// <summary>
        /// Stop before Start resets the countdown, so repeated calls postpone the tick instead of
        /// stacking. yIntervall must be positive, since Timer.Interval rejects zero or less.
        /// yLBLHeader is read for its Name in the log call, so it must not be null.
        /// </summary>
        private void StartHoverTimer(PELMETRALabel yLBLHeader, string yReason, int yIntervall)
        {
            E2KGUIManager.DebugLog.AddIfActive("PELMETRABottomNavigation", "StartHoverTimer: {0} {1} {2}",yLBLHeader.Name,yIntervall,yReason);
            timerHover.Stop();
            timerHover.Interval = yIntervall;
            timerHover.Start();
        }
        private void StopHoverTimer(PELMETRALabel yLBLHeader, string yReason)
        {
            E2KGUIManager.DebugLog.AddIfActive("PELMETRABottomNavigation", "StopHoverTimer: {0} {1}", yLBLHeader.Name,yReason);
            timerHover.Stop();
        }
        /// <summary>
        /// For the Expander style, pointing at the menu label moves focus to the owner control when
        /// the panel has no parent form or its parent form is active.
        /// </summary>
        private void lblContextMenu_MouseEnter(object sender, EventArgs e)
        {
            if (_style == PELMETRABottomNavigationPanelStyle.Expander)
            {
                if (this.ParentForm == null || ParentForm == Form.ActiveForm)
                    ParentAsBottomNavigationControl.Focus();
            }
        }
        /// <summary>
        /// Klick auf lblKontextmenü: Kontextmenü anzeigen
        /// </summary>
        private void lblContextMenu_Click(object sender, EventArgs e)
        {
            // Opens the popup menu only on a left click after SetPopupMenuStrip. In overflow it
            // opens beside the 24-pixel label at x=28 in the default direction; otherwise it opens
            // above and to the left from the label's right edge.
            if (((MouseEventArgs)e).Button == MouseButtons.Left && this._contextMenuStrip != null)
            {
                if (_style == PELMETRABottomNavigationPanelStyle.InOverflow)
                {
                    this._contextMenuStrip.Show(lblContextMenu, new Point(lblContextMenu.Width + 4, 0), ToolStripDropDownDirection.Default);
                }
                else
                {
                    this._contextMenuStrip.Show(lblContextMenu, new Point(lblContextMenu.Width, 0), ToolStripDropDownDirection.AboveLeft);
                }
            }
        }

        /// <summary>
        /// Fängt das Menü-Event von PELMETRAContextMenuStrip ab und setzt ggf SuspendHideOnDeactivate zurück bei einem Hoverform.
        /// </summary>
        private void _contextMenuStrip_PELMETRAMenuItemClicked(object sender, PELMETRAContextMenuItemClickedEventArgs e)
        {
            // When an item is chosen inside a hover form, the flag is cleared and the form is
            // hidden, so the selection closes both menu and hover form.
            PELMETRABottomNavigationHoverForm zForm = this.ParentForm as PELMETRABottomNavigationHoverForm;
            if (zForm != null)
            {
                zForm.SuspendHideOnDeactivate = false; // das Menu hat ja den Fokus bekommen...
                zForm.Hide();
            }
        }

        /// <summary>
        /// Fängt das Opening-Event von PELMETRAContextMenuStrip ab und setzt ggf SuspendHideOnDeactivate bei einem Hoverform.
        /// </summary>
        private void _contextMenuStrip_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // The flag stays set while the menu is open; Closed and the item click both clear it,
            // so it is false again however the menu ends.
            PELMETRABottomNavigationHoverForm zForm = this.ParentForm as PELMETRABottomNavigationHoverForm;
            if (zForm != null)
            {
                zForm.SuspendHideOnDeactivate = true; // das Menu hat ja den Fokus bekommen...
            }
        }

        /// <summary>
        /// Fängt das Closed-Event von PELMETRAContextMenuStrip ab und setzt ggf SuspendHideOnDeactivate zurück bei einem Hoverform.
        /// </summary>
        private void _contextMenuStrip_Closed(object sender, ToolStripDropDownClosedEventArgs e)
        {
            PELMETRABottomNavigationHoverForm zForm = this.ParentForm as PELMETRABottomNavigationHoverForm;
            if (zForm != null)
            {
                zForm.SuspendHideOnDeactivate = false;
            }
        }

        /// <summary>
        /// Forwards the header label's selection change with this panel, not the label, as sender
        /// and in the args.
        /// </summary>
        private void lblHeader_SelectionChanged(object sender, PELMETRABoolSelectedEventArgs e)
        {
            RaiseNavigationPanelSelectionChanged(this, new PELMETRABottomNavigationPanelEventArgs(this));
        }
        #endregion

        #region SetPopupMenuStrip

        /// <summary>
        /// Setzt das Kontexmenü dieses Panels
        /// </summary>
        public void SetPopupMenuStrip(PELMETRAContextMenuStrip yContextMenu)
        {
            // Stores the menu and subscribes the three hover-form handlers; the argument is
            // dereferenced right away, so it must not be null.
            this._contextMenuStrip = yContextMenu;
            this._contextMenuStrip.Opening += _contextMenuStrip_Opening;
            this._contextMenuStrip.Closed += _contextMenuStrip_Closed;
            this._contextMenuStrip.PELMETRAMenuItemClicked += _contextMenuStrip_PELMETRAMenuItemClicked;
            // Shows the menu label; FormatMyImageAndSize counts its 24 pixels into the width only
            // once _contextMenuStrip is set.
            this.lblContextMenu.Visible = (this._contextMenuStrip != null);
        }
        /// <summary>
        /// Setzt das Kontexmenü dieses Panels
        /// </summary>
        /// <param name="yContextMenu"></param>
        public void SetContextMenuStrip(PELMETRAContextMenuStrip yContextMenu)
        {
            // Sets the header label's right-click menu, replacing the empty one from the
            // constructor; _contextMenuStrip is left as it is and still decides the menu label's
            // visibility.
            this.lblHeader.ContextMenuStrip = yContextMenu;
            this.lblContextMenu.Visible = (this._contextMenuStrip != null);
        }


        #endregion

        #region LBLHeader - DragEnter

        /// <summary>
        /// Sorgt beim DragEnter auf ein NavigationPanel dafür, daß dieses Panel dann ausgewählt wird.
        /// </summary>
        private void lblHeader_DragEnter(object sender, DragEventArgs e)
        {
            // Accepts the drag as Copy, then restarts the 500 ms check, so every new drag entry
            // postpones the selection.
            if (_selectOnDragEnter)
            {
                // Der Erfolg des Drap-drop Vorgangs ist hier nicht so wichtig!
                e.Effect = DragDropEffects.Copy;

                timerDragDropEnter.Interval = 500;
                timerDragDropEnter.Start();
            }
        }

        /// <summary>
        /// Prüft ob innerhalb von 0,5 Sekunden noch der DragDrop läuft, dann Panel auswählen.
        /// </summary>
        private void timerDragDropEnter_Tick(object sender, EventArgs e)
        {
            // Stopped first, so each drag entry checks once. lblHeader.Bounds is in panel
            // coordinates, so the panel's RectangleToScreen maps it to screen coordinates for
            // comparison with Control.MousePosition. Only an unselected panel with the left button
            // still down is selected, by raising NavigationPanelClicked.
            timerDragDropEnter.Stop();
            if (_selectOnDragEnter && this.Selected == false)
            {
                // Drag&Drop muss noch aktiv sein
                if (this.RectangleToScreen(this.lblHeader.Bounds).Contains(Control.MousePosition) && Control.MouseButtons == MouseButtons.Left)
                {
                    RaiseNavigationPanelClicked(this, new PELMETRABottomNavigationPanelEventArgs(this));
                }
            }
        }
        #endregion

        #region Properties

        /// <summary>
        /// Owner navigation control, assigned only through ParentAsBottomNavigationControl and
        /// cleared in Dispose.
        /// </summary>
        private PELMETRABottomNavigationControl _parentControl;
        /// <summary>
        /// A new Style takes effect on the next FormatMyImageAndSize call, which picks dock,
        /// border, size and menu arrow from it.
        /// </summary>
        public PELMETRABottomNavigationPanelStyle Style
        {
            get { return _style; }
            set { _style = value; }
        }
        /// <summary>
        /// Setting Caption does not update the header; FormatMyImageAndSize copies it when
        /// ShowCaption is true.
        /// </summary>
        public string Caption
        {
            get { return _caption; }
            set { _caption = value; }
        }
        public string ImageKeyPath
        {
            get { return _imageKeyPath; }
            set { _imageKeyPath = value; }
        }
        public string ToolTipText
        {
            get
            {
                // An empty tooltip falls back to the caption; for example, caption "Orders" with
                // no tooltip text yields "Orders".
                if (_toolTipText == "")
                    return this.Caption;
                return _toolTipText;
            }
            set { _toolTipText = value; }
        }
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool Expanded
        {
            get { return _expanded; }
        }
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool Selected
        {
            // Selection state lives in the header label; the label's SelectionChanged is forwarded
            // by lblHeader_SelectionChanged as NavigationPanelSelectionChanged.
            get { return lblHeader.Selected; }
            set { lblHeader.Selected = value; }
        }
        /// <summary>
        /// Schaublatt abgetrennt angezeigt werden kann
        /// </summary>
        public bool UndockPossible
        {
            get { return _undockPossible; }
        }
        /// <summary>
        /// Ggfs hier die kleinen Images verwenden
        /// </summary>
        public bool UseSmallImage
        {
            get { return this._useSmallImage; }
            set { this._useSmallImage = value; }
        }
        /// <summary>
        /// Ggfs soll der Text angezeigt werden oder nur das Image
        /// </summary>
        public bool ShowCaption
        {
            get { return this._showCaption; }
            set { this._showCaption = value; }
        }

        /// <summary>
        /// Beim start der Anwendung dieses Panel öffnen? (kein Schaubild)
        /// </summary>
        public bool AutoOpenOnStartup
        {
            get { return _autoOpenOnStartup; }
            set { _autoOpenOnStartup = value; }
        }
        /// <summary>
        /// Soll dieses Panel das Focus erhalten (wenn es auf Normal angezeigt wird)
        /// </summary>
        public bool AutoFocus
        {
            get { return _autoFocus; }
            set { _autoFocus = value; }
        }
        /// <summary>
        /// Liegt das Panel im Überlauf (wird im nützlich bezug auf Hoverform entschieden)
        /// </summary>
        public bool ShowInOverflow
        {
            // Derived from Style: true only for InOverflow.
            get { return _style == PELMETRABottomNavigationPanelStyle.InOverflow; }
        }
        /// <summary>
        /// Soll sich beim longover eine Hoverform entpören
        /// </summary>
        public bool ShowHoverForm
        {
            get { return this._showHoverForm; }
            set { this._showHoverForm = value; }
        }

        /// <summary>
        /// Etwa Fensterverknüpfung: Hover-Form wird nur gezeigt, wenn das Parentform aktiv ist
        /// </summary>
        public bool HoverParentActive
        {
            // Checked in timerHover_Tick, where it makes hover depend on the owner having a parent
            // form that is active, or on a hover form being active.
            get { return this._hoverParentActive; }
            set { this._hoverParentActive = value; }
        }

        /// <summary>
        /// Kann durch die Anwendung gesteuert werden, da beim ersten Umfokussieren durch DragDrops 
        /// die Navigationsleiste selbst auf dieses Panel wechseln muß. Danach soll diese Funktionalität abgeschaltet erden
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool SelectOnDragEnter
        {
            // Read at drag enter and again at the timer tick, so switching it off within those 500
            // ms also cancels a pending selection.
            get { return _selectOnDragEnter; }
            set { _selectOnDragEnter = value; }
        }
        #endregion
    }
    #endregion

    #region PELMETRABottomNavigationLabel
    /// <summary>
    /// Label type used for both the header and the menu label; its override passes straight to the
    /// base layout method with the same arguments.
    /// </summary>
    public class PELMETRABottomNavigationLabel : PELMETRALabel
    {
        public PELMETRABottomNavigationLabel()
        {
        }
        protected override void OnPELMETRAApplyGUILayoutSet(E2KGUILayoutSetAwareType yRefreshType, PELMETRALabelColorSet yCS = null)
        {
            base.OnPELMETRAApplyGUILayoutSet(yRefreshType, yCS);
        }
    }
    #endregion
}
