/*
 * Hosts filter expander panels in a flow layout, passes their events on to its own listeners, and
 * stores their layout together with the caption and auto-refresh settings through a settings
 * holder. Panels join through PELMETRAAddFilterPanel, which records their defaults, applies the
 * stored scale factor, hooks their events and adds a matching context-menu item. After that, each
 * forwarded state, availability or content-length change calls PELMETRALayoutWriteToInfoNodes.
 * Writing is skipped while _uiEvents is inside a PushPopSection, so loading settings or adding
 * panels does not store half-applied state. Context-menu commands toggle, expand, hide or reset
 * panels, or raise fetch, save or close events for the host, and most methods that touch controls
 * first move to the UI thread with Invoke.
 */
namespace CALNETEC.Windows.Forms.FilterControls
{
    using System;
    using System.Drawing;

    using System.ComponentModel;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Forms;
    using System.Xml.Serialization;

    using CALNETEC.Common;
    using CALNETEC.Common.Delegates;

    using CALNETEC.Windows.Forms.Panels;
    using CALNETEC.Windows.Forms;
    using CALNETEC.Windows.Forms.Images;
    using CALNETEC.Windows.Forms.Menus;
    using CALNETEC.Windows.Forms.Settings;

    /* Der Filter kann im Menü sichtbar sein */

    /// <summary>
    /// Eine Anwendungsbeschreibung der Benutzerschnittstelle 'FilterPanel.cs'.
    /// </summary>
    public class PELMETRAFilterLayoutPanel : FlowLayoutPanel
    {
        #region Fields
        /// <summary>
        /// Each event key is a distinct object instance that serves only as an identity key into
        /// the inherited Events list, so every event gets its own handler slot.
        /// </summary>
        private object _eventKeyAutoRefreshPropertiesChanged = new object();
        #region Panel Events
        private object _eventKeyPELMETRAPanelLeave = new object();
        private object _eventKeyPELMETRAPanelEnter = new object();
        private object _eventKeyPELMETRAPanelContentLengthChanged = new object();
        private object _eventKeyPELMETRAPanelStateChanged = new object();
        private object _eventKeyPELMETRAPanelAvailableChanged = new object();
        private object _eventKeyPELMETRAPanelFilterDataChanged = new object();
        #endregion Panel Events

        /// <summary>
        /// Keys for events the panel raises for its host rather than forwarding from child panels.
        /// </summary>
        private object _eventKeyPELMETRAGetLayoutInfoNodePath = new object();
        private object _eventKeyPELMETRACloseFilter = new object();
        private object _eventKeyPELMETRASaveFilter = new object();
        private object _eventKeyPELMETRAStartFetch = new object();

        /// <summary>
        /// Height of the tallest panel added so far plus the vertical margins, set in
        /// PELMETRAAddFilterPanel; ResizeCaptionsForWrapping compares Height against it.
        /// </summary>
        private int _curSize;

        /// <summary>
        /// Section guard whose Enabled flag gates PELMETRALayoutWriteToInfoNodes; PushPopSection
        /// turns writing off for the length of a using block.
        /// </summary>
        private StatusStack _uiEvents = new StatusStack();
        /// <summary>
        /// Remembers the last scale factor from ScaleControl so panels added later can be scaled to
        /// match.
        /// </summary>
        private PELMETRAScaleFactorStore _sfs = new PELMETRAScaleFactorStore();
        /// <summary>
        /// Starts from the global list-control default and can be overridden by stored layout
        /// settings or the context menu.
        /// </summary>
        private bool _useAutoRefresh = E2KGUIManager.GUISettings.ListControlDefaults.UseAutoRefresh;
        /// <summary>
        /// Default delays in milliseconds; they are loaded and saved with the layout, and the
        /// filter delay is shown in the auto-refresh menu text.
        /// </summary>
        private int _autoRefreshDelayFilterMS = 300;
        private int _autoRefreshDelayTextMS = 800;

        private bool _useImages = true;
        private bool _useCaption = true;

        #endregion Fields

        #region Konstruktionen
        /// <summary>
        /// Builds the designer parts first, so components exists before the context menu is created
        /// with it and both are disposed together in Dispose.
        /// </summary>
        public PELMETRAFilterLayoutPanel()
        {
            //
            // The InitializeComponent() call is required for Windows Forms designer support.
            //
            InitializeComponent();

            if (CALNETECRunMode.Active)
            {
                // The context menu exists only when CALNETECRunMode.Active is true; otherwise
                // ctxMenu stays null and PELMETRAAddFilterPanel creates no menu items.
                ctxMenu = new PELMETRAFilterPanelContextMenu(components);
                this.ContextMenuStrip = ctxMenu;

                // The before-popup handler refreshes item states each time the menu opens; the
                // click handler sends each command to its action.
                ctxMenu.PELMETRABeforePopup += new PELMETRAContextMenuBeforePopupEventHandler(PELMETRAItemsContextMenu_PELMETRABeforePopup);
                ctxMenu.PELMETRAMenuItemClicked += new PELMETRAContextMenuItemClickedEventHandler(PELMETRAItemsContextMenu_PELMETRAMenuItemClicked);
            }
        }
        #endregion Konstruktionen

        #region Properties
        #region Events
        #region PELMETRAPanelContentLengthChanged
        /// <summary>
        /// Like the other events here, handlers are kept in the inherited Events list under their
        /// own key instead of in a delegate field.
        /// </summary>
        [Category("PELMETRAFilterLayoutPanel")]
        public event PELMETRAExpanderPanelEventHandler PELMETRAPanelContentLengthChanged
        {
            add
            {
                Events.AddHandler(_eventKeyPELMETRAPanelContentLengthChanged, value);
            }
            remove
            {
                Events.RemoveHandler(_eventKeyPELMETRAPanelContentLengthChanged, value);
            }
        }
        /// <summary>
        /// True when at least one handler is attached.
        /// </summary>
        protected bool IsHookedPELMETRAPanelContentLengthChanged()
        {
            return (Events[_eventKeyPELMETRAPanelContentLengthChanged] != null);
        }
        /// <summary>
        /// Raise methods read the combined delegate from Events and call it synchronously on the
        /// calling thread; nothing happens when no handler is attached.
        /// </summary>
        private void RaisePELMETRAPanelContentLengthChanged(object ySender, PELMETRAExpanderPanelEventArgs yArgs)
        {
            // Get event handler associated with this event object
            PELMETRAExpanderPanelEventHandler theHandler =
                (PELMETRAExpanderPanelEventHandler)(Events[_eventKeyPELMETRAPanelContentLengthChanged]);

            // Call event handlers associated with this event object
            if (theHandler != null)
            {
                theHandler(ySender, yArgs);
            }
        }
        #endregion PELMETRAPanelContentLengthChanged
        #region PELMETRAPanelStateChanged
        [Category("PELMETRAFilterLayoutPanel")]
        public event PELMETRAExpanderPanelEventHandler PELMETRAPanelStateChanged
        {
            add
            {
                Events.AddHandler(_eventKeyPELMETRAPanelStateChanged, value);
            }
            remove
            {
                Events.RemoveHandler(_eventKeyPELMETRAPanelStateChanged, value);
            }
        }
        protected bool IsHookedPELMETRAPanelStateChanged()
        {
            return (Events[_eventKeyPELMETRAPanelStateChanged] != null);
        }
        private void RaisePELMETRAPanelStateChanged(object ySender, PELMETRAExpanderPanelEventArgs yArgs)
        {
            // Get event handler associated with this event object
            PELMETRAExpanderPanelEventHandler theHandler =
                (PELMETRAExpanderPanelEventHandler)(Events[_eventKeyPELMETRAPanelStateChanged]);

            // Call event handlers associated with this event object
            if (theHandler != null)
            {
                theHandler(ySender, yArgs);
            }
        }
        #endregion PELMETRAPanelStateChanged
        #region PELMETRAPanelAvailableChanged
        [Category("PELMETRAFilterLayoutPanel")]
        public event PELMETRAExpanderPanelEventHandler PELMETRAPanelAvailableChanged
        {
            add
            {
                Events.AddHandler(_eventKeyPELMETRAPanelAvailableChanged, value);
            }
            remove
            {
                Events.RemoveHandler(_eventKeyPELMETRAPanelAvailableChanged, value);
            }
        }
        protected bool IsHookedPELMETRAPanelAvailableChanged()
        {
            return (Events[_eventKeyPELMETRAPanelAvailableChanged] != null);
        }
        private void RaisePELMETRAPanelAvailableChanged(object ySender, PELMETRAExpanderPanelEventArgs yArgs)
        {
            // Get event handler associated with this event object
            PELMETRAExpanderPanelEventHandler theHandler =
                (PELMETRAExpanderPanelEventHandler)(Events[_eventKeyPELMETRAPanelAvailableChanged]);

            // Call event handlers associated with this event object
            if (theHandler != null)
            {
                theHandler(ySender, yArgs);
            }
        }
        #endregion PELMETRAPanelAvailableChanged
        #region PELMETRAPanelEnter
        [Category("PELMETRAFilterLayoutPanel")]
        public event PELMETRAExpanderPanelEventHandler PELMETRAPanelEnter
        {
            add
            {
                Events.AddHandler(_eventKeyPELMETRAPanelEnter, value);
            }
            remove
            {
                Events.RemoveHandler(_eventKeyPELMETRAPanelEnter, value);
            }
        }
        protected bool IsHookedPELMETRAPanelEnter()
        {
            return (Events[_eventKeyPELMETRAPanelEnter] != null);
        }
        private void RaisePELMETRAPanelEnter(object ySender, PELMETRAExpanderPanelEventArgs yArgs)
        {
            // Get event handler associated with this event object
            PELMETRAExpanderPanelEventHandler theHandler =
                (PELMETRAExpanderPanelEventHandler)(Events[_eventKeyPELMETRAPanelEnter]);

            // Call event handlers associated with this event object
            if (theHandler != null)
            {
                theHandler(ySender, yArgs);
            }
        }
        #endregion PELMETRAPanelEnter
        #region PELMETRAPanelLeave
        [Category("PELMETRAFilterLayoutPanel")]
        public event PELMETRAExpanderPanelEventHandler PELMETRAPanelLeave
        {
            add
            {
                Events.AddHandler(_eventKeyPELMETRAPanelLeave, value);
            }
            remove
            {
                Events.RemoveHandler(_eventKeyPELMETRAPanelLeave, value);
            }
        }
        protected bool IsHookedPELMETRAPanelLeave()
        {
            return (Events[_eventKeyPELMETRAPanelLeave] != null);
        }
        private void RaisePELMETRAPanelLeave(object ySender, PELMETRAExpanderPanelEventArgs yArgs)
        {
            // Get event handler associated with this event object
            PELMETRAExpanderPanelEventHandler theHandler =
                (PELMETRAExpanderPanelEventHandler)(Events[_eventKeyPELMETRAPanelLeave]);

            // Call event handlers associated with this event object
            if (theHandler != null)
            {
                theHandler(ySender, yArgs);
            }
        }
        #endregion PELMETRAPanelLeave

        #region PELMETRAPanelFilterDataChanged
        [Category("PELMETRAFilterLayoutPanel")]
        public event PELMETRAFilterPanelNotificationEventHandler PELMETRAPanelFilterDataChanged
        {
            add
            {
                Events.AddHandler(_eventKeyPELMETRAPanelFilterDataChanged, value);
            }
            remove
            {
                Events.RemoveHandler(_eventKeyPELMETRAPanelFilterDataChanged, value);
            }
        }
        protected bool IsHookedPELMETRAPanelFilterDataChanged()
        {
            return (Events[_eventKeyPELMETRAPanelFilterDataChanged] != null);
        }
        /// <summary>
        /// Protected, unlike the other raise methods, so derived classes can raise the filter-data
        /// notification themselves.
        /// </summary>
        protected void RaisePELMETRAPanelFilterDataChanged(object ySender, PELMETRAFilterPanelNotificationEventArgs yArgs)
        {
            // Get event handler associated with this event object
            PELMETRAFilterPanelNotificationEventHandler theHandler =
                (PELMETRAFilterPanelNotificationEventHandler)(Events[_eventKeyPELMETRAPanelFilterDataChanged]);

            // Call event handlers associated with this event object
            if (theHandler != null)
            {
                theHandler(ySender, yArgs);
            }
        }
        #endregion PELMETRAPanelFilterDataChanged
        #region PELMETRAGetLayoutInfoNodePath
        [Category("PELMETRAFilterLayoutPanel")]
        public event PELMETRAStringSelectedEventHandler PELMETRAGetLayoutInfoNodePath
        {
            add
            {
                Events.AddHandler(_eventKeyPELMETRAGetLayoutInfoNodePath, value);
            }
            remove
            {
                Events.RemoveHandler(_eventKeyPELMETRAGetLayoutInfoNodePath, value);
            }
        }
        protected bool IsHookedPELMETRAGetLayoutInfoNodePath()
        {
            return (Events[_eventKeyPELMETRAGetLayoutInfoNodePath] != null);
        }
        private void RaisePELMETRAGetLayoutInfoNodePath(object ySender, PELMETRAStringSelectedEventArgs yArgs)
        {
            // Get event handler associated with this event object
            PELMETRAStringSelectedEventHandler theHandler =
                (PELMETRAStringSelectedEventHandler)(Events[_eventKeyPELMETRAGetLayoutInfoNodePath]);

            // Call event handlers associated with this event object
            if (theHandler != null)
            {
                theHandler(ySender, yArgs);
            }
        }
        #endregion PELMETRAGetLayoutInfoNodePath
        #region PELMETRASaveFilter
        /// <summary>
        /// Raised from the context menu's save command so the host can store the current filter.
        /// </summary>
        [Category("PELMETRAFilterLayoutPanel")]
        public event EventHandler PELMETRASaveFilter
        {
            add
            {
                Events.AddHandler(_eventKeyPELMETRASaveFilter, value);
            }
            remove
            {
                Events.RemoveHandler(_eventKeyPELMETRASaveFilter, value);
            }
        }
        protected bool IsHookedPELMETRASaveFilter()
        {
            return (Events[_eventKeyPELMETRASaveFilter] != null);
        }
        private void RaisePELMETRASaveFilter(object ySender, EventArgs yArgs)
        {
            // Get event handler associated with this event object
            EventHandler theHandler =
                (EventHandler)(Events[_eventKeyPELMETRASaveFilter]);

            // Call event handlers associated with this event object
            if (theHandler != null)
            {
                theHandler(ySender, yArgs);
            }
        }
        #endregion PELMETRASaveFilter

        #region PELMETRACloseFilter
        /// <summary>
        /// Raised from the context menu's close command; the panel does nothing else itself.
        /// </summary>
        [Category("PELMETRAFilterLayoutPanel")]
        public event EventHandler PELMETRACloseFilter
        {
            add
            {
                Events.AddHandler(_eventKeyPELMETRACloseFilter, value);
            }
            remove
            {
                Events.RemoveHandler(_eventKeyPELMETRACloseFilter, value);
            }
        }
        protected bool IsHookedPELMETRACloseFilter()
        {
            return (Events[_eventKeyPELMETRACloseFilter] != null);
        }
        private void RaisePELMETRACloseFilter(object ySender, EventArgs yArgs)
        {
            // Get event handler associated with this event object
            EventHandler theHandler =
                (EventHandler)(Events[_eventKeyPELMETRACloseFilter]);

            // Call event handlers associated with this event object
            if (theHandler != null)
            {
                theHandler(ySender, yArgs);
            }
        }
        #endregion PELMETRACloseFilter

        #region PELMETRAStartFetch
        /// <summary>
        /// Raised from the context menu's start-fetch command so the host runs the search.
        /// </summary>
        [Category("PELMETRAFilterLayoutPanel")]
        public event EventHandler PELMETRAStartFetch
        {
            add
            {
                Events.AddHandler(_eventKeyPELMETRAStartFetch, value);
            }
            remove
            {
                Events.RemoveHandler(_eventKeyPELMETRAStartFetch, value);
            }
        }
        protected bool IsHookedPELMETRAStartFetch()
        {
            return (Events[_eventKeyPELMETRAStartFetch] != null);
        }
        private void RaisePELMETRAStartFetch(object ySender, EventArgs yArgs)
        {
            // Get event handler associated with this event object
            EventHandler theHandler =
                (EventHandler)(Events[_eventKeyPELMETRAStartFetch]);

            // Call event handlers associated with this event object
            if (theHandler != null)
            {
                theHandler(ySender, yArgs);
            }
        }
        #endregion PELMETRAStartFetch

        #region AutoRefreshPropertiesChanged
        /// <summary>
        /// Raised after auto-refresh settings are loaded or changed, once the new values are
        /// already in place.
        /// </summary>
        public event EventHandler AutoRefreshPropertiesChanged
        {
            add
            {
                Events.AddHandler(_eventKeyAutoRefreshPropertiesChanged, value);
            }
            remove
            {
                Events.RemoveHandler(_eventKeyAutoRefreshPropertiesChanged, value);
            }
        }
        protected bool IsHookedAutoRefreshPropertiesChanged()
        {
            return (Events[_eventKeyAutoRefreshPropertiesChanged] != null);
        }
        private void RaiseAutoRefreshPropertiesChanged(object ySender, EventArgs yArgs)
        {
            // Get event handler associated with this event object
            EventHandler theHandler =
                (EventHandler)(Events[_eventKeyAutoRefreshPropertiesChanged]);

            // Call event handlers associated with this event object
            if (theHandler != null)
            {
                theHandler(ySender, yArgs);
            }
        }
        #endregion AutoRefreshPropertiesChanged
        #endregion Events

        #region Layout Save/Load

        /// <summary>
        /// Loads stored layout into the holder and applies it to this panel and all current panels;
        /// does nothing while ObjectKeyName is empty, so PELMETRALayoutEnsureScopeAndPath normally
        /// comes first.
        /// </summary>
        public void PELMETRALayoutReadFromInfoNodes()
        {
            if (_layoutHolder.ObjectKeyName != "")
            {
                // Applying the stored values changes panel state, which raises panel events that
                // call PELMETRALayoutWriteToInfoNodes; that method writes only while
                // _uiEvents.Enabled.
                using (_uiEvents.PushPopSection())
                {
                    // The store fills the holder first; the values below are copied out of it only
                    // afterwards.
                    E2KGUIManager.SettingsStore.Manager.PELMETRAReadSettingsHolder(_layoutHolder);

                    UseCaption = _layoutHolder.UseCaption;
                    UseAutoRefresh = _layoutHolder.UseAutoRefresh;
                    AutoRefreshDelayFilterMS = _layoutHolder.AutoRefreshDelayFilterMS;
                    AutoRefreshDelayTextMS = _layoutHolder.AutoRefreshDelayTextMS;
                    // Panel settings are applied to the snapshot from GetPanels, so only panels
                    // added before this call get the stored layout.
                    _layoutHolder.PanelSettings.ApplySettingsToPanels(this.GetPanels());

                    // Raised last so listeners read the final auto-refresh values.
                    RaiseAutoRefreshPropertiesChanged(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Collects current panel settings and the four panel-level values into the holder and
        /// hands it to the settings store; this is a no-op without a key name or while a
        /// PushPopSection is open.
        /// </summary>
        public void PELMETRALayoutWriteToInfoNodes()
        {
            if (_layoutHolder.ObjectKeyName != "" && _uiEvents.Enabled)
            {
                _layoutHolder.PanelSettings.ReadSettingsFromPanels(this.GetPanels());

                _layoutHolder.UseCaption = UseCaption;
                _layoutHolder.UseAutoRefresh = UseAutoRefresh;
                _layoutHolder.AutoRefreshDelayFilterMS = AutoRefreshDelayFilterMS;
                _layoutHolder.AutoRefreshDelayTextMS = AutoRefreshDelayTextMS;

                E2KGUIManager.SettingsStore.Manager.PELMETRAWriteSettingsHolder(_layoutHolder);
            }
        }

        /// <summary>
        /// Forwards scope and key path to the holder; later reads and writes use that location.
        /// </summary>
        private void LayoutSetInfoNodeScopeAndPath(PELMETRAInfoScopeType yScopeTyp, string yObjectKeyPath)
        {
            _layoutHolder.SetInfoNodeScopeAndPath(yScopeTyp, yObjectKeyPath);
        }

        /// <summary>
        /// Derives the layout key from the caller's path; for example "Orders.Filter" becomes
        /// "Orders.Filter.Layout", and the scope comes from the global GUI settings.
        /// </summary>
        public void PELMETRALayoutEnsureScopeAndPath(string yPath)
        {
            // überscheibt wenn nötig die InfoHodes
            string newObjectKeyPath = yPath + ".Layout";
            LayoutSetInfoNodeScopeAndPath(E2KGUIManager.GUISettings.PELMETRASettingsInfosScopeType, newObjectKeyPath);
        }
        #endregion

        #region AutoRefresh Properties

        /// <remarks/>
        [Browsable(false), DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
        public bool SuppressAutoRefresh
        {
            // Read from global configuration on every access, so a change there takes effect at
            // the next check.
            get { return E2KGUIManager.Configuration.ListControls.SuppressAutoRefresh; }
        }
        /// <summary>
        /// Auto-refresh is active only when the local flag is on and global suppression is off;
        /// with _useAutoRefresh true and SuppressAutoRefresh true the result is false.
        /// </summary>
        public bool UseAutoRefreshEffective()
        {
            return _useAutoRefresh && !SuppressAutoRefresh;
        }

        /// <remarks/>
        [Browsable(false), DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
        public bool UseAutoRefresh
        {
            get
            {
                return _useAutoRefresh;
            }
            // Storing the flag also recolors the panel background to show the new state.
            set
            {
                _useAutoRefresh = value;
                XShowAutoRefreshColor();
            }
        }

        /// <remarks/>
        [Browsable(false), DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
        public int AutoRefreshDelayFilterMS
        {
            get
            {
                return _autoRefreshDelayFilterMS;
            }
            // Stores the value without checks, recoloring or saving; SetAutoRefreshAndSave does
            // the saving.
            set
            {
                _autoRefreshDelayFilterMS = value;
            }
        }

        /// <remarks/>
        [Browsable(false), DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
        public int AutoRefreshDelayTextMS
        {
            get
            {
                return _autoRefreshDelayTextMS;
            }
            set
            {
                _autoRefreshDelayTextMS = value;
            }
        }

        /// <summary>
        /// Sets all three values, saves them, then notifies listeners, so handlers of
        /// AutoRefreshPropertiesChanged see values that are already stored.
        /// </summary>
        public void SetAutoRefreshAndSave(bool yUseAutoRefresh, int yAutoRefreshDelayFilterMS, int yAutoRefreshDelayTextMS)
        {
            UseAutoRefresh = yUseAutoRefresh;
            AutoRefreshDelayFilterMS = yAutoRefreshDelayFilterMS;
            AutoRefreshDelayTextMS = yAutoRefreshDelayTextMS;
            PELMETRALayoutWriteToInfoNodes();
            RaiseAutoRefreshPropertiesChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// Background color signals auto-refresh state: MistyRose when globally suppressed,
        /// MintCream when on and the control is enabled, otherwise the parent's color, or
        /// Color.Empty with no parent.
        /// </summary>
        private void XShowAutoRefreshColor()
        {
            // Calls from another thread are re-run on the UI thread through Invoke before any
            // property is touched.
            if (this.InvokeRequired)
            {
                this.Invoke((MethodInvoker)(XShowAutoRefreshColor));
                return;
            }
            if (SuppressAutoRefresh)
            {
                this.BackColor = Color.MistyRose;
            }
            else if (_useAutoRefresh && this.Enabled)
            {
                this.BackColor = Color.MintCream;
            }
            else
            {
                if (this.Parent != null)
                {
                    this.BackColor = this.Parent.BackColor;
                }
                else
                {
                    this.BackColor = Color.Empty;
                }
            }
        }
        #endregion AutoRefresh Properties

        #region Icons/Caption Properties

        /// <remarks/>
        [Browsable(false), DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
        public bool UseImages
        {
            get
            {
                return _useImages;
            }
            set
            {
                _useImages = value;
            }
        }

        /// <remarks/>
        [Browsable(false), DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
        public bool UseCaption
        {
            get
            {
                return _useCaption;
            }
            // Goes through ShowPanelCaptions, which stores the flag and pushes it to every panel
            // on the UI thread.
            set
            {
                ShowPanelCaptions(value);
            }
        }
        #endregion Icons/Caption Properties

        #region FilterDataChanged Properties

        /// <summary>
        /// Computed on each read by scanning the panels, not cached.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool IsAnyFilterDataChanged
        {
            get
            {
                return GetAnyFilterDataChanged();
            }
        }

        #endregion FilterDataChanged Properties
        #endregion Properties

        public PELMETRAFilterExpanderPanel GetPanelByName(string yName)
        {
            // Returns null when no child has that name or the child is not a
            // PELMETRAFilterExpanderPanel. Windows Forms matches the key without regard to case.
            return Controls[yName] as PELMETRAFilterExpanderPanel;
        }

        /// <summary>
        /// Returns an array copy of the expander panels, skipping other child controls; later
        /// changes to Controls do not alter a returned result.
        /// </summary>
        public IEnumerable<PELMETRAFilterExpanderPanel> GetPanels()
        {
            var panels = new List<PELMETRAFilterExpanderPanel>();
            foreach (Control panel in Controls)
            {
                var expander = panel as PELMETRAFilterExpanderPanel;
                if (expander != null)
                    panels.Add(expander);
            }
            return panels.ToArray();
        }

        #region ScaleFactor
        protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
        {
            // The factor is stored before the base call so PELMETRAAddFilterPanel can apply the
            // same scaling to panels added later.
            _sfs.ApplyScaleFactor(factor, specified);
            base.ScaleControl(factor, specified);
        }
        #endregion ScaleFactor

        #region Panels fügen
        /// <summary>
        /// Ein Panel wird in die liste der Controls angehängt dabei wird das Layout korrigiert.
        /// </summary>
        public PELMETRAFilterExpanderPanel PELMETRAAddFilterPanel(PELMETRAFilterExpanderPanel yPanel, bool yVisible, bool yExpanded)
        {
            // The section keeps the panel changes made here from writing layout to the store
            // before the panel is fully set up.
            using (_uiEvents.PushPopSection())
            {
                // Checked before the add so only the first panel's menu item is inserted without a
                // separator.
                bool FirstPanel = (Controls.Count == 0);
                Controls.Add(yPanel);

                // Catches the new panel up to the scale already applied to this container.
                yPanel.EnsureScaled(_sfs.LastAppliedScaleFactor);

                // Defaults are taken from the panel's current lengths and the requested flags;
                // OnResetPanels later returns to these.
                yPanel.DefaultCaptionLength = yPanel.CaptionLength;
                yPanel.DefaultContentLength = yPanel.ContentLength;
                yPanel.Expanded = yExpanded;
                yPanel.DefaultExpanded = yExpanded;

                // Example: margins 3 and 3 with a panel of height 40 give 46; a later panel of
                // height 44 leaves 46, since 46 < 44 is false, while a panel of height 50 makes it
                // 56.
                if (_curSize < yPanel.Height)
                    _curSize = yPanel.Height + this.Margin.Top + this.Margin.Bottom;

                // Handlers are hooked after Expanded is set but before Available, so only the
                // later changes can reach this panel's forwarding handlers.
                VerlinkeControl(yPanel);
                yPanel.Available = yVisible;
                yPanel.DefaultAvailable = yVisible;
                yPanel.UseCaption = UseCaption;

                if (ctxMenu != null)
                {
                    // The item goes before the placeholder item named DUMMYFORPANELS and takes the
                    // panel's name.
                    PELMETRAMenuItem mi = ctxMenu.PELMETRAAddBefore("DUMMYFORPANELS", yPanel.Name, yPanel.GetMenuItemTextEffektiv()
                        , Shortcut.None, "", FirstPanel ? PELMETRASeparator.No : PELMETRASeparator.Yes, "");
                    mi.Checked = yPanel.Visible;
                    // The panel name in Tag is how the popup and click handlers find the panel
                    // again.
                    mi.Tag = yPanel.Name;
                }

                // Registers the panel with the holder so stored settings can be read from and
                // applied to it.
                _layoutHolder.PanelSettings.AddPanel(yPanel);
            }

            return yPanel;
        }
        #endregion Panels fügen

        /// <summary>
        /// Tells every expander panel to refresh its display, marshalled to the UI thread.
        /// </summary>
        public void PELMETRAShowState()
        {
            if (this.InvokeRequired)
            {
                this.Invoke((MethodInvoker)(PELMETRAShowState));
                return;
            }

            try
            {
                // Layout is suspended across all panel updates and resumed in finally, even if a
                // panel throws.
                this.SuspendLayout();
                foreach (var control in this.Controls)
                {
                    var panel = control as PELMETRAFilterExpanderPanel;
                    if (panel != null)
                        panel.PELMETRAShowState();
                }
            }
            finally { this.ResumeLayout(); }
        }


        #region Dispose
        /// <summary>
        /// The components container, which holds the tooltip and context menu, is disposed only
        /// when disposing is true; panel handlers are unhooked in either case before base.Dispose.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }

            foreach (var control in Controls)
            {
                var panel = control as PELMETRAFilterExpanderPanel;
                if (panel != null)
                    EntlinkeControl(panel);
            }

            base.Dispose(disposing);
        }

        #endregion Dispose

        #region designed Events

        #region OnSizeChanged
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
        }
        #endregion OnSizeChanged
        #endregion designed Events

        #region ContextMenu

        /// <summary>
        /// Validates the panels, then syncs each panel item's check mark and text with its panel,
        /// and sets the caption and auto-refresh items from current state; items whose Tag is not a
        /// string, such as the fixed commands, are left alone.
        /// </summary>
        private void PELMETRAItemsContextMenu_PELMETRABeforePopup(object sender, PELMETRAContextMenuBeforePopupEventArgs e)
        {
            ValidatePanels();
            var ctxMenu = e.ContextMenu as PELMETRAFilterPanelContextMenu;
            foreach (var item in ctxMenu.Items)
            {
                var mi = item as PELMETRAMenuItem;
                if (mi != null)
                {
                    if (mi.Tag is string)
                    {
                        var panel = GetPanelByName((string)mi.Tag);
                        if (panel != null)
                        {
                            mi.Checked = panel.Visible;
                            mi.Text = panel.GetMenuItemTextEffektiv();
                        }
                    }
                }
            }
            // The auto-refresh item shows the effective state and is disabled while global
            // suppression is on; with the default delay its text ends in "(300 ms)".
            ctxMenu.biUseCaption.Checked = UseCaption;
            ctxMenu.biAutoRefresh.Checked = UseAutoRefreshEffective();
            ctxMenu.biAutoRefresh.Enabled = !SuppressAutoRefresh;
            if (UseAutoRefreshEffective())
            {
                ctxMenu.biAutoRefresh.Text = string.Format("Autom. Suche beim Ändern der Filter-Felder ({0} ms)", _autoRefreshDelayFilterMS);
                ctxMenu.biAutoRefresh.ImageKeyPath = PELMETRAImageNames.VIEW.RefreshTextBoxOn;
            }
            else
            {
                ctxMenu.biAutoRefresh.Text = "Autom. Suche beim Ändern der Filter-Felder (aus)";
                ctxMenu.biAutoRefresh.ImageKeyPath = PELMETRAImageNames.VIEW.RefreshTextBoxOff;
            }
        }
        /// <summary>
        /// Fixed command names map to their actions; any other item is treated as a panel toggle
        /// looked up by the name stored in its Tag.
        /// </summary>
        private void PELMETRAItemsContextMenu_PELMETRAMenuItemClicked(object sender, PELMETRAContextMenuItemClickedEventArgs e)
        {
            var key = e.ClickedItem.Name;
            switch (key)
            {
                case "STARTFETCH"   : OnStartFetch(); break;
                case "AUTOREFRESH"  : OnToggleAutoRefresh(); break;
                case "EXPANDALL"    : OnExpandOrCollapseAllPanels(true); break;
                case "COLLAPSEALL"  : OnExpandOrCollapseAllPanels(false); break;
                case "SHOWALL"      : OnShowOrHideAllPanels(true); break;
                case "HIDEALL"      : OnShowOrHideAllPanels(false); break;
                case "RESETTODEFAULTS": OnResetPanels(); break;
                case "USECAPTION"   : OnTogglePanelCaptions(); break;
                case "SAVEFILTER"   : OnSaveFilter(); break;
                case "CLOSEFILTER"  : OnCloseFilter(); break;
                default:
                    var panel = GetPanelByName((string)e.ClickedItem.Tag);
                    if (panel != null)
                    {
                        // Flips the panel's availability, tells listeners with
                        // SuppressNotification, then saves the layout.
                        panel.Available = !panel.Available;
                        RaisePELMETRAPanelFilterDataChanged(this, new PELMETRAFilterPanelNotificationEventArgs(panel, sender as Control, PELMETRANotificationEventType.SuppressNotification));
                        PELMETRALayoutWriteToInfoNodes();
                    }
                    break;
            }
        }

        private void OnStartFetch()
        {
            RaisePELMETRAStartFetch(this, EventArgs.Empty);
        }
        private void OnSaveFilter()
        {
            RaisePELMETRASaveFilter(this, EventArgs.Empty);
        }
        private void OnCloseFilter()
        {
            RaisePELMETRACloseFilter(this, EventArgs.Empty);
        }
        /// <summary>
        /// Flips the local flag, not the effective value, and keeps both delays unchanged.
        /// </summary>
        private void OnToggleAutoRefresh()
        {
            SetAutoRefreshAndSave(!UseAutoRefresh, this.AutoRefreshDelayFilterMS, this.AutoRefreshDelayTextMS);
        }
        /// <summary>
        /// Sets Expanded on every expander panel, then writes the layout once at the end.
        /// </summary>
        private void OnExpandOrCollapseAllPanels(bool yExpanded)
        {
            if (this.InvokeRequired)
            {
                this.Invoke((BoolTellerDelegate)(OnExpandOrCollapseAllPanels), yExpanded);
                return;
            }

            foreach (Control panel in this.Controls)
            {
                var filterPanel = panel as PELMETRAFilterExpanderPanel;
                if (filterPanel != null)
                    filterPanel.Expanded = yExpanded;
            }

            PELMETRALayoutWriteToInfoNodes();
        }

        /// <summary>
        /// Showing applies to all panels, but hiding skips panels whose filter is active; with
        /// three panels and one active, hide-all leaves that one visible.
        /// </summary>
        private void OnShowOrHideAllPanels(bool yVisible)
        {
            if (this.InvokeRequired)
            {
                this.Invoke((BoolTellerDelegate)(OnShowOrHideAllPanels), yVisible);
                return;
            }

            foreach (Control panel in this.Controls)
            {
                var filterPanel = panel as PELMETRAFilterExpanderPanel;
                if (filterPanel != null)
                {
                    if  (yVisible || ! filterPanel.IsFilterActive)
                        filterPanel.Available = yVisible;
                }
            }

            PELMETRALayoutWriteToInfoNodes();
        }

        /// <summary>
        /// Resets each panel to the defaults recorded in PELMETRAAddFilterPanel, refreshes their
        /// display, then saves the result.
        /// </summary>
        private void OnResetPanels()
        {
            if (this.InvokeRequired)
            {
                this.Invoke((MethodInvoker)(OnResetPanels));
                return;
            }

            foreach (Control control in this.Controls)
            {
                var filterPanel = control as PELMETRAFilterExpanderPanel;
                if (filterPanel != null)
                    filterPanel.PELMETRAResetLayoutToDefaults();
            }

            PELMETRAShowState();
            PELMETRALayoutWriteToInfoNodes();
        }

        /// <summary>
        /// Stores the flag before the loop, since each panel is given the value read back through
        /// UseCaption.
        /// </summary>
        private void ShowPanelCaptions(bool yUseCaption)
        {
            if (this.InvokeRequired)
            {
                // The argument is passed in an object array to match Invoke's parameter list.
                this.Invoke((BoolTellerDelegate)(ShowPanelCaptions), new object[] { yUseCaption });
                return;
            }

            _useCaption = yUseCaption;
            foreach (Control panel in this.Controls)
            {
                var filterPanel = panel as PELMETRAFilterExpanderPanel;
                if (filterPanel != null)
                    filterPanel.UseCaption = UseCaption;
            }
        }
        /// <summary>
        /// Flips captions, refreshes the panels and saves, in that order, so the stored layout
        /// reflects the new caption state.
        /// </summary>
        private void OnTogglePanelCaptions()
        {
            if (this.InvokeRequired)
            {
                this.Invoke((MethodInvoker)(OnTogglePanelCaptions));
                return;
            }

            ShowPanelCaptions(!UseCaption);
            PELMETRAShowState();
            PELMETRALayoutWriteToInfoNodes();
        }

        #endregion ContextMenu

        #region private Helpers

        /// <summary>
        /// Hooks the six panel events this container forwards; EntlinkeControl must remove the same
        /// set.
        /// </summary>
        private void VerlinkeControl(PELMETRAFilterExpanderPanel yPanel)
        {
            yPanel.PELMETRAPanelStateChanged += new PELMETRAExpanderPanelEventHandler(yPanel_PELMETRAPanelStateChanged);
            yPanel.PELMETRAPanelAvailableChanged += new PELMETRAExpanderPanelEventHandler(yPanel_PELMETRAPanelAvailableChanged);
            yPanel.PELMETRAPanelContentLengthChanged += new PELMETRAExpanderPanelEventHandler(yPanel_PELMETRAPanelContentLengthChanged);
            yPanel.PELMETRAPanelEnter += new PELMETRAExpanderPanelEventHandler(yPanel_PELMETRAPanelEnter);
            yPanel.PELMETRAPanelLeave += new PELMETRAExpanderPanelEventHandler(yPanel_PELMETRAPanelLeave);
            yPanel.PELMETRAPanelFilterDataChanged += new PELMETRAFilterPanelNotificationEventHandler(yPanel_PELMETRAPanelFilterDataChanged);
        }
        /// <summary>
        /// Removing with new delegate instances works because delegates compare equal when target
        /// and method match.
        /// </summary>
        private void EntlinkeControl(PELMETRAFilterExpanderPanel yPanel)
        {
            yPanel.PELMETRAPanelStateChanged -= new PELMETRAExpanderPanelEventHandler(yPanel_PELMETRAPanelStateChanged);
            yPanel.PELMETRAPanelAvailableChanged -= new PELMETRAExpanderPanelEventHandler(yPanel_PELMETRAPanelAvailableChanged);
            yPanel.PELMETRAPanelContentLengthChanged -= new PELMETRAExpanderPanelEventHandler(yPanel_PELMETRAPanelContentLengthChanged);
            yPanel.PELMETRAPanelEnter -= new PELMETRAExpanderPanelEventHandler(yPanel_PELMETRAPanelEnter);
            yPanel.PELMETRAPanelLeave -= new PELMETRAExpanderPanelEventHandler(yPanel_PELMETRAPanelLeave);
            yPanel.PELMETRAPanelFilterDataChanged -= new PELMETRAFilterPanelNotificationEventHandler(yPanel_PELMETRAPanelFilterDataChanged);
        }
        #region event handlers from Panels

        /// <summary>
        /// Passes filter-data changes on with this container as sender; no layout is saved here.
        /// </summary>
        void yPanel_PELMETRAPanelFilterDataChanged(object sender, PELMETRAFilterPanelNotificationEventArgs e)
        {
            RaisePELMETRAPanelFilterDataChanged(this, e);
        }
        void yPanel_PELMETRAPanelLeave(object sender, PELMETRAExpanderPanelEventArgs e)
        {
            OnPELMETRAPanelLeave(e);
        }
        void yPanel_PELMETRAPanelEnter(object sender, PELMETRAExpanderPanelEventArgs e)
        {
            OnPELMETRAPanelEnter(e);
        }
        /// <summary>
        /// Content length, availability and state changes are passed on and then saved, subject to
        /// the _uiEvents gate.
        /// </summary>
        void yPanel_PELMETRAPanelContentLengthChanged(object sender, PELMETRAExpanderPanelEventArgs e)
        {
            RaisePELMETRAPanelContentLengthChanged(this, e);
            PELMETRALayoutWriteToInfoNodes();
        }
        void yPanel_PELMETRAPanelAvailableChanged(object sender, PELMETRAExpanderPanelEventArgs e)
        {
            RaisePELMETRAPanelAvailableChanged(this, e);
            PELMETRALayoutWriteToInfoNodes();
        }
        /// <summary>
        /// Reassigns the current width before passing the state change on and saving the layout.
        /// </summary>
        void yPanel_PELMETRAPanelStateChanged(object sender, PELMETRAExpanderPanelEventArgs e)
        {
            this.Width = this.Width;
            RaisePELMETRAPanelStateChanged(this, e);
            PELMETRALayoutWriteToInfoNodes();
        }
        /// <summary>overrideable</summary>
        protected virtual void OnPELMETRAPanelEnter(PELMETRAExpanderPanelEventArgs e)
        {
            // Overrides that skip the base call stop PELMETRAPanelEnter from being raised.
            this.RaisePELMETRAPanelEnter(this, e);
        }
        /// <summary>overrideable</summary>
        protected virtual void OnPELMETRAPanelLeave(PELMETRAExpanderPanelEventArgs e)
        {
            // Overrides that skip the base call stop PELMETRAPanelLeave from being raised.
            this.RaisePELMETRAPanelLeave(this, e);
        }
        #endregion event handlers from Panels

        /// <summary>
        /// Returns true at the first panel reporting FilterDataChangedOccurred, false when none do
        /// or there are no children; the cast in the foreach expects every child to be a
        /// PELMETRAFilterExpanderPanel.
        /// </summary>
        private bool GetAnyFilterDataChanged()
        {
            if (this.InvokeRequired)
                return (bool)this.Invoke((BoolGetterDelegate)GetAnyFilterDataChanged);

            foreach (PELMETRAFilterExpanderPanel panel in this.Controls)
                if (panel.FilterDataChangedOccurred)
                    return true;
            return false;

        }

        /// <summary>
        /// Validates each child before the menu reads panel state; like the scan above, it expects
        /// only expander panels as children.
        /// </summary>
        private void ValidatePanels()
        {
            foreach (PELMETRAFilterExpanderPanel panel in this.Controls )
                panel.Validate();
        }

        /// <summary>
        /// Runs only when captions are shown and Height exceeds _curSize; it then gives every panel
        /// the widest current caption, so widths 60, 85 and 70 all become 85, and sets other
        /// controls' Width to that value.
        /// </summary>
        private void ResizeCaptionsForWrapping()
        {
            if (this.InvokeRequired)
            {
                this.Invoke((MethodInvoker)(ResizeCaptionsForWrapping));
                return;
            }

            if (this.Height > _curSize && this.UseCaption)
            {
                int maxCaptionWidth = 0;
                foreach (Control panel in this.Controls)
                {
                    var fPanel = panel as PELMETRAFilterExpanderPanel;
                    if (fPanel != null && fPanel.GetCurrentCaptionWidth() > maxCaptionWidth )
                        maxCaptionWidth = fPanel.GetCurrentCaptionWidth();
                }

                foreach (Control panel in this.Controls)
                {
                    var fPanel = panel as PELMETRAFilterExpanderPanel;
                    if (fPanel != null)
                        fPanel.CaptionLength = maxCaptionWidth ;
                    else
                        panel.Width = maxCaptionWidth;
                }
            }
        }


        #endregion private Helpers

        #region Designer generated Code
        /// <summary>
        /// The container is created first so the tooltip, and the context menu made in the
        /// constructor, are owned by it; AutoSize with GrowAndShrink lets the panel size itself to
        /// its content.
        /// </summary>
        void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.toolTip = new PELMETRAToolTip(components);

            // 
            // PELMETRAListControlFilterPanel
            // 
            this.SuspendLayout();
            this.AutoSize = true;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Name = "PELMETRAListControlFilterPanel";
            this.Size = new System.Drawing.Size(562, 46);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Owns the tooltip and context menu and is disposed in Dispose when disposing is true.
        /// </summary>
        private IContainer components;
        private PELMETRAToolTip toolTip;

        /// <summary>
        /// Eine Instanz des LayoutHolders
        /// </summary>
        PELMETRAFilterLayoutSettingsInfoHolder _layoutHolder = new PELMETRAFilterLayoutSettingsInfoHolder();

        #endregion designer code

        /// <summary>
        /// Null unless CALNETECRunMode.Active was true at construction; the popup handler uses the
        /// menu passed in its event arguments instead.
        /// </summary>
        private PELMETRAFilterPanelContextMenu ctxMenu;
    }
}
