/*
 * Provides the bar along the bottom of the client area that shows navigation panels, hover pop-up
 * forms and an overflow list. Callers register panels with PELMETRAAddNavigationPanel. When the
 * handle is created, the control loads its persisted settings and places each panel either in the
 * horizontally scrollable strip or in the overflow panel, following the order and flags kept in
 * those settings. Hovering a strip panel raises an event that can supply a content control. That
 * control is wrapped in a hover form and cached by panel name, and only one such form is active at
 * a time. The context menu and the customize dialog change the settings, rebuild the layout
 * through OnChangeLayout and write the settings back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;

// CALNETEC specific
using CALNETEC.Common;
using CALNETEC.Windows.Forms.Controls;
using CALNETEC.Windows.Forms.Images;
using CALNETEC.Windows.Forms.Menus;
using CALNETEC.Windows.Forms.Panels;
using CALNETEC.Windows.Forms.Settings;

namespace CALNETEC.Windows.Forms.Navigation
{
    /// <summary>
    /// Navigationsbar am unteren Rand des Clients.
    /// Control zum Befüllen mit PELMETRABottomNavigationPanel-Controls und deren Hover-Controls.
    /// </summary>
    public class PELMETRABottomNavigationControl : PELMETRABorderedControl, IE2KGUILayoutSetAwareControl
    {
        /// <summary>
        /// Name des control.
        /// </summary>
        public const string NAME_BOTTOM_NAVIGATIONBAR = "PELMETRABottomNavigationBar";
        /// <summary>
        /// Panel für den Überlauf.
        /// </summary>
        public const string NAME_PANEL_OVERFLOW = "OVERFLOW";

        // EDIT: Event KEYs
        #region EDIT: Implementing Event NavigationPanelClicked

        private object _eventKeyNavigationPanelClicked = new object(); // Implementing Event NavigationPanelClicked

        #endregion

        // EDIT: Event KEYs
        #region EDIT: Implementing Event NavigationPanelSelectionChanged

        private object _eventKeyNavigationPanelSelectionChanged = new object(); // Implementing Event NavigationPanelSelectionChanged

        #endregion

        // EDIT: Event KEYs
        #region EDIT: Implementing Event NavigationPanelHoverOccurred

        private object _eventKeyNavigationPanelHoverOccurred = new object(); // Implementing Event NavigationPanelHoverOccurred

        #endregion

        #region EDIT: Implementing Event NavigationPanelUndockHoveredControl

        /// <summary>
        /// Each event key is a private object whose only job is to be an identity key into the
        /// inherited Events list, so this key and the three above store handlers without a delegate
        /// field per event.
        /// </summary>
        private object _eventKeyNavigationPanelUndockHoveredControl = new object(); // Implementing Event NavigationPanelUndockHoveredControl

        #endregion

        /// <summary>
        /// Holds the set name last applied; OnPELMETRAApplyGUILayoutSet compares it with
        /// E2KGUILayout.CurrentSetName to skip reapplying an unchanged set.
        /// </summary>
        private string _lastAppliedGUILayoutSet = ""; // Implementing IE2KGUILayoutSetAwareControl

        /// <summary>
        /// Every panel registered through PELMETRAAddNavigationPanel, in registration order;
        /// GetPanel and the indexer search this list, and the overflow expander is never added to
        /// it.
        /// </summary>
        private List<PELMETRABottomNavigationPanel> _listPanels = new List<PELMETRABottomNavigationPanel>();
        /// <summary>
        /// Hosts the Standard-style panels; AddNavigationPanel adds them through
        /// PELMETRAAddContentControl and OnChangeLayout clears its NativeContentPanel before a
        /// rebuild.
        /// </summary>
        private E2KHScrollablePanel panelContentScrollable;
        /// <summary>
        /// Hosts the InOverflow-style panels and becomes the content of the overflow hover form; it
        /// is created in the constructor only in run mode.
        /// </summary>
        private Panel panelContentOverflow;
        /// <summary>
        /// The expander panel named NAME_PANEL_OVERFLOW, created in OnHandleCreated; clicking it
        /// opens the overflow form.
        /// </summary>
        private PELMETRABottomNavigationPanel bnpOverflow;
        /// <summary>
        /// Docked container of the expander, left or right depending on Settings.ExpanderLeft; its
        /// location anchors the overflow form on screen.
        /// </summary>
        private Panel panelBNPOverflow;
        private PELMETRAContextMenuStrip ctxNavigation;
        /// <summary>
        /// Cache of hover forms keyed by panel name, including NAME_PANEL_OVERFLOW; an entry lives
        /// until its form closes, and Dispose clears the table and sets it to null.
        /// </summary>
        private HashtableEx<string, PELMETRABottomNavigationHoverForm> _htxFormsToHover = new HashtableEx<string, PELMETRABottomNavigationHoverForm>();
        /// <summary>
        /// Started whenever a hover form hides or closes; its first tick resets _wasHovering, and
        /// because InitializeComponent sets no Interval it uses the Timer default.
        /// </summary>
        private Timer timerAfterHover;
        /// <summary>
        /// Tooltips for panels shown inside the overflow form; rebuilt whenever the overflow form
        /// is created.
        /// </summary>
        private ToolTip toolTipOverflow;

        /// <summary>
        /// Event occurs when undocking hover xontrol.
        /// </summary>
        [Category("WCNNavigationPanel")]
        public event PELMETRABottomNavigationHoverEventHandler NavigationPanelUndockHoveredControl // Implementing Event NavigationPanelUndockHoveredControl
        {
            // Subscribers are combined in the inherited Events list under the key, so several
            // handlers can be attached and removed independently.
            add { Events.AddHandler(_eventKeyNavigationPanelUndockHoveredControl, value); } // Implementing Event NavigationPanelUndockHoveredControl
            remove { Events.RemoveHandler(_eventKeyNavigationPanelUndockHoveredControl, value); } // Implementing Event NavigationPanelUndockHoveredControl
        }
        /// <summary>
        /// Returns true once at least one handler is attached to
        /// NavigationPanelUndockHoveredControl.
        /// </summary>
        protected bool IsHookedNavigationPanelUndockHoveredControl() // Implementing Event NavigationPanelUndockHoveredControl
        {
            return (Events[_eventKeyNavigationPanelUndockHoveredControl] != null); // Implementing Event NavigationPanelUndockHoveredControl
        }
        /// <summary>
        /// Fetches the combined delegate for the key, which is null when nobody subscribed, and
        /// invokes it synchronously on the calling thread.
        /// </summary>
        private void RaiseNavigationPanelUndockHoveredControl(Object ySender, PELMETRABottomNavigationHoverEventArgs yArgs) // Implementing Event NavigationPanelUndockHoveredControl
        {
            PELMETRABottomNavigationHoverEventHandler handler = (PELMETRABottomNavigationHoverEventHandler)Events[_eventKeyNavigationPanelUndockHoveredControl]; // Implementing Event NavigationPanelUndockHoveredControl
            if (handler != null) // Implementing Event NavigationPanelUndockHoveredControl
            {
                handler(ySender, yArgs); // Implementing Event NavigationPanelUndockHoveredControl
            }
        }

        /// <summary>
        /// Event occurs when WCNNavigationPanel was hovered.
        /// </summary>
        [Category("WCNNavigationPanel")]
        public event PELMETRABottomNavigationHoverEventHandler NavigationPanelHoverOccurred // Implementing Event NavigationPanelHoverOccurred
        {
            add { Events.AddHandler(_eventKeyNavigationPanelHoverOccurred, value); } // Implementing Event NavigationPanelHoverOccurred
            remove { Events.RemoveHandler(_eventKeyNavigationPanelHoverOccurred, value); } // Implementing Event NavigationPanelHoverOccurred
        }
        protected bool IsHookedNavigationPanelHoverOccurred() // Implementing Event NavigationPanelHoverOccurred
        {
            return (Events[_eventKeyNavigationPanelHoverOccurred] != null); // Implementing Event NavigationPanelHoverOccurred
        }
        /// <summary>
        /// Handlers run synchronously, so a subscriber can set HoveredControl on yArgs and
        /// OnPELMETRAPanelHover reads it right after this returns.
        /// </summary>
        private void RaiseNavigationPanelHoverOccurred(Object ySender, PELMETRABottomNavigationHoverEventArgs yArgs) // Implementing Event NavigationPanelHoverOccurred
        {
            PELMETRABottomNavigationHoverEventHandler handler = (PELMETRABottomNavigationHoverEventHandler)Events[_eventKeyNavigationPanelHoverOccurred]; // Implementing Event NavigationPanelHoverOccurred
            if (handler != null) // Implementing Event NavigationPanelHoverOccurred
            {
                handler(ySender, yArgs); // Implementing Event NavigationPanelHoverOccurred
            }
        }

        /// <summary>
        /// Event occurs when NavigationPanel was selected.
        /// </summary>
        [Category("WCNNavigationPanel")]
        public event PELMETRABottomNavigationPanelEventHandler NavigationPanelSelectionChanged // Implementing Event NavigationPanelSelectionChanged
        {
            add { Events.AddHandler(_eventKeyNavigationPanelSelectionChanged, value); } // Implementing Event NavigationPanelSelectionChanged
            remove { Events.RemoveHandler(_eventKeyNavigationPanelSelectionChanged, value); } // Implementing Event NavigationPanelSelectionChanged
        }
        protected bool IsHookedNavigationPanelSelectionChanged() // Implementing Event NavigationPanelSelectionChanged
        {
            return (Events[_eventKeyNavigationPanelSelectionChanged] != null); // Implementing Event NavigationPanelSelectionChanged
        }
        private void RaiseNavigationPanelSelectionChanged(Object ySender, PELMETRABottomNavigationPanelEventArgs yArgs) // Implementing Event NavigationPanelSelectionChanged
        {
            PELMETRABottomNavigationPanelEventHandler handler = (PELMETRABottomNavigationPanelEventHandler)Events[_eventKeyNavigationPanelSelectionChanged]; // Implementing Event NavigationPanelSelectionChanged
            if (handler != null) // Implementing Event NavigationPanelSelectionChanged
            {
                handler(ySender, yArgs); // Implementing Event NavigationPanelSelectionChanged
            }
        }

        /// <summary>
        /// Event occurs when NavigationPanel was clicked.
        /// </summary>
        [Category("WCNNavigationPanel")]
        public event PELMETRABottomNavigationPanelEventHandler NavigationPanelClicked // Implementing Event NavigationPanelClicked
        {
            add { Events.AddHandler(_eventKeyNavigationPanelClicked, value); } // Implementing Event NavigationPanelClicked
            remove { Events.RemoveHandler(_eventKeyNavigationPanelClicked, value); } // Implementing Event NavigationPanelClicked
        }
        protected bool IsHookedNavigationPanelClicked() // Implementing Event NavigationPanelClicked
        {
            return (Events[_eventKeyNavigationPanelClicked] != null); // Implementing Event NavigationPanelClicked
        }
        /// <summary>
        /// Called from OnPELMETRANavigationPanelClicked with the bar as sender; the clicked panel
        /// travels in yArgs.Panel.
        /// </summary>
        private void RaiseNavigationPanelClicked(Object ySender, PELMETRABottomNavigationPanelEventArgs yArgs) // Implementing Event NavigationPanelClicked
        {
            PELMETRABottomNavigationPanelEventHandler handler = (PELMETRABottomNavigationPanelEventHandler)Events[_eventKeyNavigationPanelClicked]; // Implementing Event NavigationPanelClicked
            if (handler != null) // Implementing Event NavigationPanelClicked
            {
                handler(ySender, yArgs); // Implementing Event NavigationPanelClicked
            }
        }

        #region Implementing IE2KGUILayoutSetAwareControl

        /// <summary>
        /// Gets the last applied layout set from its Name. (Implements IE2KGUILayoutSetAwareControl)
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string LastAppliedGUILayoutSet { get { return _lastAppliedGUILayoutSet; } } // Implements IE2KGUILayoutSetAwareControl

        /// <summary>
        /// Either use this call or OnApplyGUILayoutSetDelegate(yRefreshType)
        /// </summary>
        /// <param name="yRefreshType"></param>
        public void PELMETRAApplyGUILayoutSet(E2KGUILayoutSetAwareType yRefreshType)
        {
            // Goes through the virtual method so derived bars can extend how a layout set is
            // applied.
            OnPELMETRAApplyGUILayoutSet(yRefreshType);
        }

        protected virtual void OnPELMETRAApplyGUILayoutSet(E2KGUILayoutSetAwareType yRefreshType)
        {
            // Layout changes may be signalled from another thread; Invoke reruns this method
            // synchronously on the control's UI thread with the same argument.
            if (this.InvokeRequired)
            {
                this.Invoke(new PELMETRAApplyGUILayoutSetDelegate(OnPELMETRAApplyGUILayoutSet), new object[] { yRefreshType });
            }
            else
            {
                E2KGUIManager.DebugLog.AddIfActive("E2KGUILayout", "PELMETRABottomNavigationBar[{0}].OnPELMETRAApplyGUILayoutSet({1})", this.Name, yRefreshType.ToString());

                // Reapplies only when the current set name differs from the last one, or when
                // forced by a LayoutChanged event; a second OnHandleCreated call with an unchanged
                // set name does nothing.
                if (_lastAppliedGUILayoutSet != E2KGUILayout.CurrentSetName || yRefreshType == E2KGUILayoutSetAwareType.LayoutChangedEvent) // Check for changes
                {
                    // Recorded before applying, so later calls with the same set name are skipped.
                    _lastAppliedGUILayoutSet = E2KGUILayout.CurrentSetName;

                    E2KGUILayoutSet.PELMETRANavigationBarLayoutSet layoutSet = E2KGUILayout.CurrentSet.NavigationBar;

                    PELMETRAApplyColorSet(layoutSet.Bar); // BackColor for ClientArea

                    // The expander is not inside either content container, so it gets the message
                    // on its own.
                    bnpOverflow.PELMETRAApplyGUILayoutSet(yRefreshType); // pass the message to those navigaton bar panels

                    layoutSet.Bar.ApplyToControl(panelContentScrollable.NativeContentPanel);

                    layoutSet.Bar.ApplyToControl(panelContentOverflow);

                    // Only panels currently placed in the strip are recoloured here; panels
                    // registered but not placed receive nothing.
                    foreach (Control control in panelContentScrollable.PELMETRAGetContentControls())
                    {
                        PELMETRABottomNavigationPanel bnp = control as PELMETRABottomNavigationPanel;

                        if (bnp != null)
                        {
                            bnp.PELMETRAApplyGUILayoutSet(yRefreshType); // pass the message to those navigaton bar panels
                        }
                    }
                    // Panels in the overflow container get the same message as those in the strip.
                    foreach (Control control in panelContentOverflow.E2XGetControlsArray())
                    {
                        PELMETRABottomNavigationPanel bnp = control as PELMETRABottomNavigationPanel;

                        if (bnp != null)
                        {
                            bnp.PELMETRAApplyGUILayoutSet(yRefreshType); // pass the message to those navigaton bar panels
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Creates a bar carrying the fixed name NAME_BOTTOM_NAVIGATIONBAR, which the constructor
        /// also sets in run mode.
        /// </summary>
        public static PELMETRABottomNavigationControl CreateSystemBottomNavigationBar()
        {
            return new PELMETRABottomNavigationControl() { Name = NAME_BOTTOM_NAVIGATIONBAR };
        }

        #endregion

        #region Hover

        /// <summary>
        /// Client size passed to each new hover form for a normal panel.
        /// </summary>
        private Size _hoverFormSize = new Size(300, 500); // default

        /// <summary>
        /// Gets whether hovers are active.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool WasHovering { get { return _wasHovering; } }
        /// <summary>
        /// True from the moment a hover form hides or closes until the next timerAfterHover tick,
        /// and exposed through WasHovering.
        /// </summary>
        private bool _wasHovering;

        /// <summary>
        /// Größe der Hover-Formulare.
        /// <para>Default = 300, 500</para>
        /// </summary>
        /// <remarks>Do not use DesignerSerializeVisibility.Content because Size is a ValueCall.</remarks>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Size HoverFormSize
        {
            get
            {
                return _hoverFormSize;
            }
            set
            {
                // Read only when a hover form is created, so forms already cached in
                // _htxFormsToHover keep their old size.
                _hoverFormSize = value;
            }
        }
        #endregion

        #region Overflow

        /// <summary>
        /// Size of the overflow form; its width is also subtracted to right-align that form with
        /// the expander.
        /// </summary>
        private Size _overflowFormSize = new Size(200, 500); // default

        /// <summary>
        /// Größe des Overflow-Formulars.
        /// <para>Default = 200, 500</para>
        /// </summary>
        /// <remarks>Do not use DesignerSerializeVisibility.Content because Size is a ValueCall.</remarks>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Size OverflowFormSize
        {
            get { return _overflowFormSize; }
            set
            {
                // Like HoverFormSize, this affects only an overflow form created afterwards.
                _overflowFormSize = value;
            }
        }
        #endregion
        #region Font

        /// <summary>
        /// Chosen by ChangePanelFontAndHeight when Settings.UseSmallImages is true; the large info
        /// is used otherwise.
        /// </summary>
        private PELMETRAFontInfo _smallFontInfo = new PELMETRAFontInfo("Calibri", 9, FontStyle.Regular);
        private PELMETRAFontInfo _largeFontInfo = new PELMETRAFontInfo("Calibri", 12, FontStyle.Regular);
        #endregion
        #region Settings
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PELMETRABottomNavigationPanelSettings Settings
        {
            get
            {
                // Reads through _settingsHolder, which EnsureSettingsHolder assigns in
                // OnHandleCreated, so this needs the handle to exist and the control to sit on a
                // form.
                return _settingsHolder.GetSettingsAs<PELMETRABottomNavigationPanelSettings>();
            }
        }
        /// <summary>
        /// Returns null until EnsureSettingsHolder has found a form.
        /// </summary>
        public PELMETRASettingsHolderObject GetSettingsHolder()
        {
            return _settingsHolder;
        }
        #endregion
        #region Panels
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PELMETRABottomNavigationPanel[] Panels
        {
            get
            {
                // Returns a copy in registration order; changing the array does not change the
                // registered panels.
                return _listPanels.ToArray();
            }
        }
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PELMETRABottomNavigationPanel[] PanelsSorted
        {
            get
            {
                // Follows the order stored in Settings.Panels, not registration order; a settings
                // entry with no registered panel of that name yields a null element.
                List<PELMETRABottomNavigationPanel> sortedPanels = new List<PELMETRABottomNavigationPanel>();

                foreach (PELMETRABottomNavigationPanelProperties bnpProperty in this.Settings.Panels)
                {
                    sortedPanels.Add(this[bnpProperty.Name]);
                }
                return sortedPanels.ToArray();
            }
        }
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PELMETRABottomNavigationPanel[] PanelsAutoOpen
        {
            get
            {
                List<PELMETRABottomNavigationPanel> panelsAutoOpen = new List<PELMETRABottomNavigationPanel>();

                // Keeps settings order and picks entries flagged AutoOpenOnStartup; the result is
                // empty when none is flagged.
                foreach (PELMETRABottomNavigationPanelProperties bnpProperty in this.Settings.Panels)
                {
                    if (bnpProperty.AutoOpenOnStartup)
                    {
                        panelsAutoOpen.Add(this[bnpProperty.Name]);
                    }
                }
                return panelsAutoOpen.ToArray();
            }
        }
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PELMETRABottomNavigationPanel PanelAutoFocus
        {
            get
            {
                // Returns the first panel in settings order that is both auto-opened and
                // auto-focused, or null when there is none.
                foreach (PELMETRABottomNavigationPanelProperties bnpProperty in this.Settings.Panels)
                {
                    if (bnpProperty.AutoOpenOnStartup && bnpProperty.AutoFocus)
                    {
                        return this[bnpProperty.Name];
                    }
                }
                return null;
            }
        }
        #endregion
        #region Internal
        /// <summary>
        /// Snapshot of every registered panel's own properties, rebuilt in each
        /// AddAndShowNavigationPanels; PELMETRAResetSettingsToDefault copies it into Settings.
        /// </summary>
        private PELMETRABottomNavigationPanelSettings _defaults;

        /// <summary>
        /// The one hover form currently considered shown; IsHovering is true exactly while this is
        /// not null.
        /// </summary>
        private PELMETRABottomNavigationHoverForm _activeHoverForm;
        #endregion

        #region Designer stuff

        /// <summary>
        /// Owns the timer, the overflow tooltip and the context menu, which are disposed with it in
        /// Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Konstruktor.
        /// </summary>
        public PELMETRABottomNavigationControl()
        {

            // Creates the designer children (scroll panel, expander container, timer, overflow
            // tooltip) before the run-mode setup below uses them.
            InitializeComponent();

            // In the designer none of this runs, so the overflow container, context menu and
            // manager registrations exist only at run time.
            if (CALNETECRunMode.Active)
            {
                base.Name = NAME_BOTTOM_NAVIGATIONBAR;

                // Overflow
                panelContentOverflow = new Panel();

                panelContentOverflow.BackColor = Color.WhiteSmoke;
                panelContentOverflow.Padding = new System.Windows.Forms.Padding(2);
                panelContentOverflow.AutoScroll = true;

                // Filled with panel defaults on each layout rebuild; starts empty here.
                _defaults = new PELMETRABottomNavigationPanelSettings();

                // A single menu shared by the strip, every registered panel and the expander; its
                // handlers look at the source control's parent to see which panel was
                // right-clicked.
                ctxNavigation = new PELMETRAContextMenuStrip(components, "NAVIGATION", "Navigation");

                // The item names AUTO_OPEN, SHOWCAPTION and CUSTOMIZE are the keys the BeforePopup
                // and MenuItemClicked handlers switch on.
                ctxNavigation.PELMETRAAddItem("AUTO_OPEN", "Öffnen beim Programmstart", Shortcut.None, "", PELMETRASeparator.No, "Automatisch öffnen, wenn das Programm gestartet wird!");
                ctxNavigation.PELMETRAAddItem("SHOWCAPTION", "Beschriftung anzeigen", Shortcut.None, "", PELMETRASeparator.No, "");
                ctxNavigation.PELMETRAAddItem("CUSTOMIZE", "&Anpassen", Shortcut.None, PELMETRAImageNames.COMMON.Properties, PELMETRASeparator.Yes, "Konfigurieren Sie den Navigationbereich");

                ctxNavigation.PELMETRAMenuItemClicked += new PELMETRAContextMenuItemClickedEventHandler(ctxNavigation_PELMETRAMenuItemClicked);
                ctxNavigation.PELMETRABeforePopup += new PELMETRAContextMenuBeforePopupEventHandler(ctxNavigation_PELMETRABeforePopup);

                // Right-clicking empty space in the strip opens the same menu, with its panel
                // items hidden because no panel is the source.
                panelContentScrollable.NativeContentPanel.Padding = new Padding(3);
                panelContentScrollable.ContextMenuStrip = ctxNavigation;

                // Registers this bar as the manager's navigation, so a later instance constructed
                // in run mode replaces it there.
                E2KGUIManager.Navigation = this;

                // Both subscriptions are to static events, so the manager keeps this control
                // reachable until Dispose removes them.
                E2KGUIManager.Events.GUIEventOccurred += new CALNETEC.Windows.Forms.GUIEvents.E2KGUIEventHandler(Events_GUIEventOccurred);
                E2KGUILayout.LayoutChanged += new EventHandler(E2KGUILayout_LayoutChanged);
            }
        }

        /// <summary>
        /// Handle creation drives setup in a fixed order: settings first, because every following
        /// step reads Settings, then the expander, colours, font and height, and finally the
        /// panels, which must already be registered to appear now.
        /// </summary>
        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);

            EnsureSettingsHolder();

            // The expander is built here rather than in the constructor and is not added to
            // _listPanels, so GetPanel never finds it.
            bnpOverflow = new PELMETRABottomNavigationPanel(PELMETRABottomNavigationPanelStyle.Expander, NAME_PANEL_OVERFLOW, "Weitere", PELMETRAImageNames.COMMON.Elipsis, "Weitere anzeigen...", false);
            panelBNPOverflow.Controls.Add(bnpOverflow);
            bnpOverflow.ParentAsBottomNavigationControl = this;

            bnpOverflow.SetContextMenuStrip(ctxNavigation);
            bnpOverflow.FormatMyImageAndSize();
            // Expander clicks and normal panel clicks share one handler, which tells them apart by
            // the panel name.
            bnpOverflow.NavigationPanelClicked += new PELMETRABottomNavigationPanelEventHandler(bnpOverflow_NavigationPanelClicked);

            // Runs after the expander exists because the apply step passes the message on to
            // bnpOverflow.
            PELMETRAApplyGUILayoutSet(E2KGUILayoutSetAwareType.OnHandleCreated); // GUI Magic Color Management

            ChangePanelFontAndHeight(); // use small or large font and bnp height

            // Needs the settings holder and bnpOverflow created above.
            AddAndShowNavigationPanels();
        }

        private void EnsureSettingsHolder()
        {
            // FindForm returns null while the control is not yet parented, and the holder then
            // stays null.
            Form form = this.FindForm(); // After Loading but not too early

            // Creates the holder only once; later handle re-creations reuse it.
            if (_settingsHolder == null && form != null)
            {
                // The holder is keyed by form name and control name, so two bars on one form need
                // distinct names.
                _settingsHolder = PELMETRABottomNavigationPanelSettings.GetSettingsHolderObject(form.Name, this.Name);

                // Persisted values are loaded before the holder is registered with the manager.
                _settingsHolder.ReadFromSettingsStore();

                E2KGUIManager.Settings.RegisterSettingsHolder(_settingsHolder, this.Name);
            }
        }

        /// <summary>
        /// overrides 'dispose'.
        /// </summary>
        /// <param name="disposing">is true if called by 'dispose'.</param>
        protected override void Dispose(bool disposing)
        {
            // Removing a new delegate instance works because delegates compare equal when target
            // and method match.
            E2KGUILayout.LayoutChanged -= new EventHandler(E2KGUILayout_LayoutChanged);
            E2KGUIManager.Events.GUIEventOccurred -= new CALNETEC.Windows.Forms.GUIEvents.E2KGUIEventHandler(Events_GUIEventOccurred);

            if (disposing && components != null)
            {
                components.Dispose();
            }

            // Hides the visible hover form before all cached forms are closed and disposed below.
            PELMETRAHideActiveHoverForm();

            if (_htxFormsToHover != null)
            {
                // Iterates a copy of the values, since closing a form can raise FormClosed, whose
                // handler removes entries from the table.
                foreach (PELMETRABottomNavigationHoverForm form in _htxFormsToHover.ValuesToArray())
                {
                    form.Close();
                    form.FormHide -= new EventHandler(_hoverForm_FormHide);
                    form.UndockClicked -= new EventHandler(_hoverForm_UndockClicked);

                    form.Dispose();
                }

                _htxFormsToHover.Clear();
                _htxFormsToHover = null;
            }

            // The overflow container and expander are not children of this control's Controls in
            // every case, so they are disposed explicitly.
            if (panelContentOverflow != null) { panelContentOverflow.Dispose(); panelContentOverflow = null; }
            if (bnpOverflow != null) { bnpOverflow.Dispose(); bnpOverflow = null; }

            base.Dispose(disposing);
        }

        private void Events_GUIEventOccurred(CALNETEC.Windows.Forms.GUIEvents.E2KGUIEventArgs e)
        {
            if (E2KGUIManager.GUIIsClosing) { }// any active Overflow and hover-Forms are 'owned-forms' of the main form, and will be closed automatically
        }
        /// <summary>
        /// Passes LayoutChangedEvent so the set is reapplied even when its name has not changed.
        /// </summary>
        private void E2KGUILayout_LayoutChanged(object sender, EventArgs e)
        {
            PELMETRAApplyGUILayoutSet(E2KGUILayoutSetAwareType.LayoutChangedEvent);
        }

        /// <summary>
        /// Replaces the live settings with the defaults captured at the last rebuild; it does not
        /// rebuild the layout itself.
        /// </summary>
        internal void PELMETRAResetSettingsToDefault()
        {
            this.Settings.ImportFrom(_defaults);
        }

        private void ctxNavigation_PELMETRABeforePopup(object sender, PELMETRAContextMenuBeforePopupEventArgs e)
        {
            // The menu's source control is a child of a navigation panel, so its Parent is the
            // panel; for the strip background this cast yields null.
            PELMETRABottomNavigationPanel bnp = e.ContextMenu.SourceControl.Parent as PELMETRABottomNavigationPanel;
            // False for the expander and for right-clicks that did not land on a registered panel.
            bool normalPanel = (bnp != null && (bnp != this.bnpOverflow));

            // With UseRightClick enabled, a right-click on a panel in the strip belongs to the
            // panel and the menu is cancelled unless Shift is held; overflow panels and the
            // expander still get the menu.
            if (normalPanel && bnp.Style != PELMETRABottomNavigationPanelStyle.InOverflow && this.Settings.UseRightClick && !E2KGUIManager.IsShiftPressed)
            {
                e.Cancel = true;
            }
            else
            {
                // The per-panel items are hidden for the expander and the background, leaving only
                // CUSTOMIZE.
                ctxNavigation["AUTO_OPEN"].Available = normalPanel;
                ctxNavigation["SHOWCAPTION"].Available = normalPanel;

                if (normalPanel)
                {
                    // Check marks show the panel's current flags each time the menu opens.
                    ctxNavigation["AUTO_OPEN"].Checked = bnp.AutoOpenOnStartup;
                    ctxNavigation["SHOWCAPTION"].Checked = bnp.ShowCaption;
                }
            }
        }
        private void ctxNavigation_PELMETRAMenuItemClicked(object sender, PELMETRAContextMenuItemClickedEventArgs e)
        {
            // Resolves the clicked panel the same way as the BeforePopup handler.
            PELMETRABottomNavigationPanel bnp = e.ContextMenu.SourceControl.Parent as PELMETRABottomNavigationPanel;
            bool normalPanel = (bnp != null && (bnp != this.bnpOverflow));

            switch (e.ClickedItem.Name)
            {
                case "CUSTOMIZE":
                {
                    // CUSTOMIZE works for any source, including the expander and the background.
                    PELMETRAShowDialogCustomize();
                }
                break;
                case "SHOWCAPTION":
                {
                    if(normalPanel)
                    {
                        // The toggle changes the stored properties rather than the panel itself;
                        // OnChangeLayout then copies them onto the panel through
                        // AddNavigationPanel.
                        if (this.Settings.Contains(bnp.Name))
                        {
                            PELMETRABottomNavigationPanelProperties properties = this.Settings.GetProperties(bnp.Name);

                            if (properties != null)
                            {
                                properties.ShowCaption = !properties.ShowCaption; // toggle

                                // Rebuilds first so the new caption state is visible, then
                                // persists it.
                                OnChangeLayout();
                                PELMETRASettingsManagerSaveSettings();
                            }
                        }
                    }
                }
                break;
                case "AUTO_OPEN":
                {
                    if(normalPanel)
                    {
                        if (this.Settings.Contains(bnp.Name))
                        {
                            PELMETRABottomNavigationPanelProperties properties = this.Settings.GetProperties(bnp.Name);

                            if (properties != null)
                            {
                                // Only the settings entry flips here; PanelsAutoOpen reads it back
                                // at the next query.
                                properties.AutoOpenOnStartup = !properties.AutoOpenOnStartup; // toggle

                                OnChangeLayout();
                                PELMETRASettingsManagerSaveSettings();
                            }
                        }
                    }
                }
                break;
                default:
                break;
            }
        }

        /// <summary>
        /// Registers a panel that cannot be undocked.
        /// </summary>
        public PELMETRABottomNavigationPanel PELMETRAAddNavigationPanel(PELMETRABottomNavigationPanelStyle yStyle, string yName, string yCaption, string yImageKeyPath, string yToolTipText)
        {
            return PELMETRAAddNavigationPanel(yStyle, yName, yCaption, yImageKeyPath, yToolTipText, false);
        }
        /// <summary>
        /// Only registers and wires the panel; it becomes visible at the next
        /// AddAndShowNavigationPanels, and duplicate names are not rejected, with GetPanel
        /// returning the first.
        /// </summary>
        public PELMETRABottomNavigationPanel PELMETRAAddNavigationPanel(PELMETRABottomNavigationPanelStyle yStyle, string yName, string yCaption, string yImageKeyPath, string yToolTipText, bool yUndockPossible)
        {
            PELMETRABottomNavigationPanel retval = null;

            retval = new PELMETRABottomNavigationPanel(yStyle, yName, yCaption, yImageKeyPath, yToolTipText, yUndockPossible);
            _listPanels.Add(retval);
            retval.ParentAsBottomNavigationControl = this;
            // Normal panels reuse the expander's click handler, which forwards their clicks as
            // NavigationPanelClicked.
            retval.NavigationPanelClicked += new PELMETRABottomNavigationPanelEventHandler(bnpOverflow_NavigationPanelClicked);
            retval.NavigationPanelSelectionChanged += new PELMETRABottomNavigationPanelEventHandler(retval_NavigationPanelSelectionChanged);
            retval.NavigationPanelHoverOccurred += new PELMETRABottomNavigationHoverEventHandler(retval_NavigationPanelHoverOccurred);
            // Lets the context-menu handlers resolve this panel through the source control's
            // parent.
            retval.SetContextMenuStrip(ctxNavigation);

            return (retval);
        }

        /// <summary>
        /// panel was clicked
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void bnpOverflow_NavigationPanelClicked(object sender, PELMETRABottomNavigationPanelEventArgs e) // Overflow called
        {
            // Any click first hides the visible hover form, so a hover form and the overflow form
            // are never shown together by this path.
            PELMETRAHideActiveHoverForm();

            if (e.Panel.Name == NAME_PANEL_OVERFLOW)
            {
                // The overflow form is created once around panelContentOverflow and then reused
                // from the cache.
                if (!_htxFormsToHover.ContainsKey(NAME_PANEL_OVERFLOW))
                {
                    _htxFormsToHover[e.Panel.Name] = this.PELMETRACreateHoverForm(NAME_PANEL_OVERFLOW, panelContentOverflow);
                }
                PELMETRAShowHoverForm(NAME_PANEL_OVERFLOW);
            }
            else
            {
                // Clicks on every other panel go out unchanged as NavigationPanelClicked.
                OnPELMETRANavigationPanelClicked(e);
            }
        }
        protected virtual void OnPELMETRANavigationPanelClicked(PELMETRABottomNavigationPanelEventArgs e)
        {
            RaiseNavigationPanelClicked(this, e);
        }

        private void retval_NavigationPanelHoverOccurred(object sender, PELMETRABottomNavigationHoverEventArgs e)
        {
            // Panels inside the overflow form open no hover forms of their own.
            if (e.Panel.Style != PELMETRABottomNavigationPanelStyle.InOverflow)
            {
                this.OnPELMETRAPanelHover(e);
            }
        }

        protected virtual void OnPELMETRAPanelHover(PELMETRABottomNavigationHoverEventArgs e)
        {
            // A cached form is shown again without raising the event, so subscribers are asked for
            // content only on the first hover or after the form has closed.
            if (_htxFormsToHover.ContainsKey(e.Panel.Name))
            {
                this.PELMETRAShowHoverForm(e.Panel.Name);
            }
            else
            {
                RaiseNavigationPanelHoverOccurred(this, e); // raise event

                // When no subscriber supplied a control, nothing is cached and any visible hover
                // form is hidden.
                if (e.HoveredControl != null)
                {
                    _htxFormsToHover[e.Panel.Name] = this.PELMETRACreateHoverForm(e.Panel.Name, e.HoveredControl); // create hover
                    this.PELMETRAShowHoverForm(e.Panel.Name);
                }
                else
                {
                    this.PELMETRAHideActiveHoverForm();
                }
            }
        }
        /// <summary>
        /// Gets whether one panel is hovering.
        /// </summary>
        public bool IsHovering { get { return _activeHoverForm != null; } }

        protected virtual void PELMETRAHideActiveHoverForm()
        {
            // Hiding keeps the form cached in _htxFormsToHover; only closing removes it.
            if (_activeHoverForm != null)
            {
                _activeHoverForm.Hide();
            }
            _activeHoverForm = null;
        }

        protected virtual void PELMETRAUndockHoveredControl(PELMETRABottomNavigationHoverEventArgs e)
        {
            // Re-raises the hover event with the given args and shows the form cached under that
            // panel name.
            this.RaiseNavigationPanelHoverOccurred(this, e);
            this.PELMETRAShowHoverForm(e.Panel.Name);
        }

        /// <summary>
        /// Builds a form sized by panel kind, wires its hide, undock and close events back to this
        /// bar, and places the content control inside it.
        /// </summary>
        private PELMETRABottomNavigationHoverForm PELMETRACreateHoverForm(string yPanelName, Control yHoveredControl)
        {
            PELMETRABottomNavigationHoverForm retval;

            if (yPanelName == NAME_PANEL_OVERFLOW)
            {
                retval = new PELMETRABottomNavigationHoverForm(yPanelName, _overflowFormSize);
            }
            else
            {
                retval = new PELMETRABottomNavigationHoverForm(yPanelName, _hoverFormSize);
            }

            retval.FormHide += new EventHandler(_hoverForm_FormHide);
            retval.UndockClicked += new EventHandler(_hoverForm_UndockClicked);
            retval.FormClosed += new FormClosedEventHandler(_hoverForm_FormClosed);

            retval.AddContentControl(yHoveredControl);

            if (yPanelName == NAME_PANEL_OVERFLOW)
            {
                // The overflow tooltips are rebuilt from scratch for the panels inside the
                // overflow content.
                toolTipOverflow.RemoveAll();

                // Each child is cast to a navigation panel, which fits panelContentOverflow
                // because AddNavigationPanel puts only panels there.
                foreach (PELMETRABottomNavigationPanel bnp in yHoveredControl.Controls)
                {
                    toolTipOverflow.SetToolTip(bnp.LabelHeaderForToolTip, bnp.ToolTipText);
                }
            }

            return retval;
        }

        /// <summary>
        /// Raises NavigationPanelClicked directly for the named panel, skipping the hover hiding
        /// and expander handling of a real click; an unknown name does nothing.
        /// </summary>
        public void PELMETRAPerformClick(string yPanelName)
        {
            PELMETRABottomNavigationPanel actPanel = this[yPanelName];

            if (actPanel != null)
            {
                PELMETRABottomNavigationPanelEventArgs e = new PELMETRABottomNavigationPanelEventArgs(actPanel);

                this.OnPELMETRANavigationPanelClicked(e);
            }
        }

        protected virtual void PELMETRAShowHoverForm(string yPanelName)
        {
            // Looks up the form cached under the panel name; only a found form is shown.
            PELMETRABottomNavigationHoverForm hoverForm = _htxFormsToHover[yPanelName]; // nur wenn Hover-Form wirklich existiert, anzeigen

            if (hoverForm != null) // nur wenn Hover-Form wirklich existiert, anzeigen
            {
                // Switching to another form hides the previous one first, which keeps at most one
                // form active.
                if (_activeHoverForm != hoverForm)
                {
                    this.PELMETRAHideActiveHoverForm();
                }

                _activeHoverForm = hoverForm;

                // An already visible form is not moved, so repeated hovers do not reposition it.
                if (!_activeHoverForm.Visible)
                {
                    Point hoverPoint;

                    if (yPanelName == NAME_PANEL_OVERFLOW)
                    {
                        // panelBNPOverflow.Location is relative to this bar, so PointToScreen
                        // gives the expander container's screen position.
                        hoverPoint = this.PointToScreen(panelBNPOverflow.Location);
                        if (this.Settings.ExpanderLeft)
                        {
                            hoverPoint.X += 4;
                            _activeHoverForm.ShowAtScreenLocation(hoverPoint);
                        }
                        else
                        {
                            // Right-aligns the form with the expander: with the container at
                            // screen X 1000, an expander 40 wide and an overflow width of 200, X
                            // becomes 1000 + 40 - 200 = 840.
                            hoverPoint.X += bnpOverflow.Width;
                            hoverPoint.X -= _overflowFormSize.Width;
                            _activeHoverForm.ShowAtScreenLocation(hoverPoint);
                        }
                    }
                    else
                    {
                        PELMETRABottomNavigationPanel bnp = this.GetPanel(yPanelName);

                        if (bnp != null)
                        {
                            // Centres the form over the panel: a bar at screen X 0, panel X 100,
                            // OffsetLeft 10 and width 80 gives 0 + 100 + 10 + 40 = 150.
                            hoverPoint = this.PointToScreen(bnp.Location);
                            hoverPoint.X += panelContentScrollable.OffsetLeft;
                            hoverPoint.X += bnp.Width / 2;
                            _activeHoverForm.ShowCenteredOverScreenLocation(hoverPoint);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A closed form is dropped from the cache and disposed, so the next hover asks subscribers
        /// for content again.
        /// </summary>
        private void _hoverForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            PELMETRABottomNavigationHoverForm hoveredControl = sender as PELMETRABottomNavigationHoverForm;

            if (hoveredControl != null)
            {
                // Removes by the form's Name, which has to match the panel name it was cached
                // under for the entry to go.
                _htxFormsToHover.Remove(hoveredControl.Name);

                hoveredControl.Dispose();
            }
            _activeHoverForm = null;

            // Starts the after-hover window just as a hide does.
            _wasHovering = true;
            timerAfterHover.Start();
        }
        private void _hoverForm_FormHide(object sender, EventArgs e)
        {
            // Hiding keeps the cache entry and only clears the active form.
            _activeHoverForm = null;

            _wasHovering = true;
            timerAfterHover.Start();
        }

        private void timerAfterHover_Tick(object sender, EventArgs e)
        {
            // The timer acts as a one-shot: the first tick stops it and ends the after-hover
            // window.
            timerAfterHover.Stop();
            _wasHovering = false;
        }

        private void _hoverForm_UndockClicked(object sender, EventArgs e)
        {
            PELMETRAHideActiveHoverForm();

            PELMETRABottomNavigationHoverForm hoveredForm = sender as PELMETRABottomNavigationHoverForm;

            if (hoveredForm != null)
            {
                // The overflow form's name matches no registered panel, so undocking it finds
                // nothing and raises nothing.
                PELMETRABottomNavigationPanel bnp = this.GetPanel(hoveredForm.Name);

                if (bnp != null)
                {
                    // Hands the form's content control to subscribers together with its panel.
                    RaiseNavigationPanelUndockHoveredControl(this, new PELMETRABottomNavigationHoverEventArgs(bnp, hoveredForm.ContentControl));
                }
            }
        }

        private void retval_NavigationPanelSelectionChanged(object sender, PELMETRABottomNavigationPanelEventArgs e)
        {
        }

        /// <summary>
        /// Collects upper-cased names of the given panels and skips the expander.
        /// </summary>
        private string[] GetPanelNamesFromList(IEnumerable<PELMETRABottomNavigationPanel> yListPanels)
        {
            List<string> retval = new List<string>();

            foreach (PELMETRABottomNavigationPanel panel in yListPanels)
            {
                if (panel != bnpOverflow)
                {
                    retval.Add(panel.Name.ToUpper());
                }
            }
            return retval.ToArray();
        }


        /// <summary>
        /// Copies the stored flags onto the panel and places it according to the resulting style;
        /// it does not remove the panel from a container it already sits in.
        /// </summary>
        public void AddNavigationPanel(PELMETRABottomNavigationPanel yPanel, PELMETRABottomNavigationPanelProperties yProperties)
        {
            // The style is always reset from ShowInOverflow, so any other style given at
            // registration ends up as Standard or InOverflow here.
            yPanel.Style = yProperties.ShowInOverflow ? PELMETRABottomNavigationPanelStyle.InOverflow : PELMETRABottomNavigationPanelStyle.Standard;
            yPanel.ShowCaption = yProperties.ShowCaption;
            yPanel.AutoOpenOnStartup = yProperties.AutoOpenOnStartup;
            yPanel.AutoFocus = yProperties.AutoFocus;
            yPanel.UseSmallImage = this.Settings.UseSmallImages;
            yPanel.HoverParentActive = this.Settings.HoverParentActive;

            if(yPanel.Style == PELMETRABottomNavigationPanelStyle.Standard)
            {
                panelContentScrollable.PELMETRAAddContentControl(yPanel);

                toolTip.SetToolTipText(yPanel.LabelHeaderForToolTip, yPanel.ToolTipText);
            }
            else if (yPanel.Style == PELMETRABottomNavigationPanelStyle.InOverflow)
            {
                panelContentOverflow.Controls.Add(yPanel);
                // Each added overflow panel goes to child index 0, so panels end up in the reverse
                // of the order they were added.
                panelContentOverflow.Controls.SetChildIndex(yPanel, 0);
            }
            // Runs after the flags are set so image and size reflect UseSmallImages and
            // ShowCaption.
            yPanel.FormatMyImageAndSize();
        }

        /// <summary>
        /// Looks a panel up by exact, case-sensitive name; returns null when none is registered.
        /// </summary>
        public PELMETRABottomNavigationPanel this[string yName]
        {
            get
            {
                return GetPanel(yName);
            }
        }
        private PELMETRABottomNavigationPanel GetPanel(string yName)
        {
            foreach (PELMETRABottomNavigationPanel bnp in _listPanels)
            {
                // Linear search that returns the first match.
                if (bnp.Name == yName) return (bnp);
            }

            return null;
        }

        /// <summary>
        /// Rebuilds the bar from settings: it sets up the expander, refreshes defaults and settings
        /// entries from the registered panels, then places panels in settings order and saves if
        /// entries were added or removed.
        /// </summary>
        private void AddAndShowNavigationPanels()
        {
            bool settingsChanged = false;

            try
            {
                // Layout is suspended while many controls are added and resumed in finally even if
                // placing a panel throws.
                SuspendLayout();
                panelContentScrollable.SuspendLayout();
                panelContentScrollable.NativeContentPanel.SuspendLayout();

                // Tooltips are cleared because every placed panel gets its tooltip set again
                // below.
                toolTip.RemoveAll();
                toolTipOverflow.RemoveAll();

                if (this.Settings.ExpanderSparse)
                {
                    bnpOverflow.Caption = "";
                }
                else
                {
                    bnpOverflow.Caption = "Weitere";
                }
                if (this.Settings.ExpanderLeft)
                {
                    panelBNPOverflow.Dock = DockStyle.Left;
                    bnpOverflow.Borders = PELMETRABorderStyle.Right;
                }
                else
                {
                    panelBNPOverflow.Dock = DockStyle.Right;
                    bnpOverflow.Borders = PELMETRABorderStyle.Left;
                }

                // Defaults are rebuilt from the current panels, so PELMETRAResetSettingsToDefault
                // reflects the latest registrations.
                _defaults.Panels.Clear(); // COMPLETE for resetting to default

                foreach (PELMETRABottomNavigationPanel panel in _listPanels)
                {
                    _defaults.Panels.Add(new PELMETRABottomNavigationPanelProperties(panel));

                    PELMETRABottomNavigationPanelProperties bnpProperties = this.Settings.GetProperties(panel.Name);

                    // A registered panel missing from the stored settings gets a new entry built
                    // from its own properties, appended at the end.
                    if (bnpProperties == null)
                    {
                        bnpProperties = new PELMETRABottomNavigationPanelProperties(panel);
                        this.Settings.Panels.Add(bnpProperties);
                        settingsChanged = true;
                    }
                    // Caption and image always come from the panel, overriding whatever the stored
                    // settings held.
                    bnpProperties.Caption = panel.Caption; // from component (can change if language changes)
                    bnpProperties.ImageKeyName = panel.ImageKeyPath; // from component (must only change in the designer)
                }

                // A copy is iterated because the loop below removes stale entries from
                // Settings.Panels.
                PELMETRABottomNavigationPanelProperties[] panelProperties = this.Settings.Panels.ToArray();
                if (this.Settings.UseRightToLeft)
                {
                    // With UseRightToLeft the panels are added in reverse: settings order A, B, C
                    // is placed as C, B, A.
                    panelProperties = Enumerable.Reverse(panelProperties).ToArray();
                }

                foreach (PELMETRABottomNavigationPanelProperties properties in panelProperties)
                {
                    PELMETRABottomNavigationPanel bnpNew = this[properties.Name];

                    if (bnpNew == null)
                    {
                        // Drops settings entries whose panel is no longer registered.
                        this.Settings.Panels.Remove(properties); // remove not existing panels
                        settingsChanged = true;
                    }
                    else
                    {
                        // The containers are not cleared here, which is why OnChangeLayout clears
                        // them before calling this method.
                        this.AddNavigationPanel(bnpNew, properties);
                    }
                }

                bnpOverflow.FormatMyImageAndSize();
            }
            finally
            {
                panelContentScrollable.NativeContentPanel.ResumeLayout();
                panelContentScrollable.ResumeLayout();
                ResumeLayout();
            }
            panelContentScrollable.PELMETRAResizeContentPanel(false); // use later value

            if (settingsChanged)
            {
                PELMETRASettingsManagerSaveSettings();
            }
        }

        /// <summary>
        /// Rebuilds the whole bar after settings changed, from the context menu or the customize
        /// dialog.
        /// </summary>
        internal void OnChangeLayout()
        {
            try
            {
                SuspendLayout();
                panelContentScrollable.SuspendLayout();
                panelContentScrollable.NativeContentPanel.SuspendLayout();

                // Removing the panels from the containers does not dispose them;
                // AddAndShowNavigationPanels adds them back.
                panelContentScrollable.NativeContentPanel.Controls.Clear();
                panelContentOverflow.Controls.Clear();

                ChangePanelFontAndHeight(); // "Settings.UseSmallImages" has changed

                AddAndShowNavigationPanels();
            }
            finally
            {
                panelContentScrollable.NativeContentPanel.ResumeLayout();
                panelContentScrollable.ResumeLayout();
                ResumeLayout();
            }
            panelContentScrollable.PELMETRAResizeContentPanel(true); // read 'now' the new updated values
        }

        /// <summary>
        /// Small images use 32 and large ones 48 pixels, multiplied by
        /// LastAppliedScaleFactor.Height: a factor of 1.5 gives 48 or 72.
        /// </summary>
        private void ChangePanelFontAndHeight()
        {
            Font newFont;

            if (this.Settings.UseSmallImages)
            {
                newFont = E2KGUIManager.FontCache.GetFont(_smallFontInfo);
                this.Height = Convert.ToInt32(32f * this.LastAppliedScaleFactor.Height);
            }
            else
            {
                newFont = E2KGUIManager.FontCache.GetFont(_largeFontInfo);
                this.Height = Convert.ToInt32(48f * this.LastAppliedScaleFactor.Height);
            }

            // Strip and expander get the same font; overflow panels take theirs from
            // panelContentOverflow.
            panelContentScrollable.NativeContentPanel.Font = newFont;
            panelBNPOverflow.Font = newFont;
        }

        // NO AUTOSCALE BECAUSE ITS A FRAMEWORK CONTROL AND FONT SCALING IS NOT EQUAL WIN7/WIN10
        protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
        {
            base.ScaleControl(factor, specified);
        }

        private void PELMETRAShowDialogCustomize()
        {
            // Hides any hover form before the modal dialog opens.
            PELMETRAHideActiveHoverForm();

            using (PELMETRABottomNavigationDialogCustomize dlg = new PELMETRABottomNavigationDialogCustomize(this))
            {
                // Only OK rebuilds the layout and writes settings; any other result leaves the bar
                // as it is.
                if(dlg.ShowDialog(this) == DialogResult.OK)
                {
                    OnChangeLayout();
                    PELMETRASettingsManagerSaveSettings();
                }
            }
        }
        #endregion

        #region Saving settings in Settings.xml

        /// <summary>
        /// Created in EnsureSettingsHolder; null before that, which makes restore and save no-ops.
        /// </summary>
        private PELMETRASettingsHolderObject _settingsHolder;

        /// <summary>
        /// Reloads stored values into the holder without rebuilding the layout; OnChangeLayout is
        /// needed to show them.
        /// </summary>
        public void PELMETRASettingsManagerRestoreSettings()
        {
            if (_settingsHolder != null)
            {
                _settingsHolder.ReadFromSettingsStore();
            }
        }

        /// <summary>
        /// Writes the holder's current values, including toggles made through the context menu and
        /// the customize dialog.
        /// </summary>
        public void PELMETRASettingsManagerSaveSettings()
        {
            if (_settingsHolder != null)
            {
                _settingsHolder.WriteToSettingsStore();
            }
        }

        #region Designer generated code

        /// <summary>
        /// legt die Eigenschaften für das Control fest - Bitte den 
        /// Inhalt dieser Methode mit dem Code-Editor nicht ändern.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.panelBNPOverflow = new System.Windows.Forms.Panel();
            this.timerAfterHover = new System.Windows.Forms.Timer(this.components);
            this.panelContentScrollable = new CALNETEC.Windows.Forms.Panels.E2KHScrollablePanel();
            this.toolTipOverflow = new System.Windows.Forms.ToolTip(this.components);
            this.SuspendLayout();
            // 
            // panelOverflow
            // 
            this.panelBNPOverflow.AutoSize = true;
            this.panelBNPOverflow.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.panelBNPOverflow.Dock = System.Windows.Forms.DockStyle.Right;
            this.panelBNPOverflow.Font = new System.Drawing.Font("Calibri", 12F);
            this.panelBNPOverflow.Location = new System.Drawing.Point(483, 0);
            this.panelBNPOverflow.MinimumSize = new System.Drawing.Size(40, 0);
            this.panelBNPOverflow.Name = "panelOverflow";
            this.panelBNPOverflow.Size = new System.Drawing.Size(40, 48);
            this.panelBNPOverflow.TabIndex = 5;
            // 
            // timerAfterHover
            // 
            this.timerAfterHover.Tick += new System.EventHandler(this.timerAfterHover_Tick);
            // 
            // panelContentScrollable
            // 
            this.panelContentScrollable.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelContentScrollable.Font = new System.Drawing.Font("Calibri", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.panelContentScrollable.Location = new System.Drawing.Point(0, 0);
            this.panelContentScrollable.Name = "panelContent";
            this.panelContentScrollable.Size = new System.Drawing.Size(40, 48);
            this.panelContentScrollable.TabIndex = 0;
            // 
            // PELMETRABottomNavigationControl
            // 
            this.Controls.Add(this.panelContentScrollable);
            this.Controls.Add(this.panelBNPOverflow);
            this.Name = "PELMETRABottomNavigationBar";
            this.Size = new System.Drawing.Size(523, 48);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
        #endregion

    }
}
