/*
 * Hosts the MDI children of one host form as tabs inside one or more tab-group controls, which are
 * laid out over the MDI client area. AttachToMDIParentForm must run first: it sets the theme
 * colours and hooks the MdiClient's add, remove and resize events. When a child form enters the
 * client, redrawing is suspended until the form is activated or removed, and the form is added to
 * the active tab group; the first group is created on demand. Three lookup tables (form to group,
 * ID to form, untabbed forms) and a table of saved window styles must be kept in step by the add,
 * move, untab and remove paths. Groups split VirtualBounds evenly, either stacked top to bottom or
 * side by side.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Drawing;
using System.Security.Permissions;
using System.Windows.Forms;
using System.Runtime.InteropServices;

using CALNETEC.Common;
using CALNETEC.Windows.Forms.XPPopupMenus;
using CALNETEC.Windows.Forms.FlowLayout;
using CALNETEC.Windows.Forms.Tools;

namespace CALNETEC.Windows.Forms.TabbedMDI
{
    /// <summary>
    /// Holds every tab group and lookup table for a single host form. Nothing is tabbed until
    /// AttachToMDIParentForm has found the host's MdiClient.
    /// </summary>
    public class TabbedMDIControllerBase : MarshalByRefObject
    {
        /// <summary>
        /// Stays Undefined until a second group is created with a given alignment, and is reset to
        /// Undefined when one group or none remains. ReArrangeMDITabGroups lays out Undefined the
        /// same way as Horizontal.
        /// </summary>
        private TabbedMDIPanelAlignment _alignment = TabbedMDIPanelAlignment.Undefined;
        /// <summary>
        /// While true, MDIClientChildForm_Added ignores new forms, so they are neither locked nor
        /// tabbed. Removal handling still runs.
        /// </summary>
        private bool _tabbingSuspended;
        /// <summary>
        /// Receives newly added children. It is replaced by SetActiveMDITabGroupIntern, and by the
        /// first remaining group when the active group is removed.
        /// </summary>
        private TabbedMDITabGroupControl _activeMDITabGroup;

        private Form _activeMDIChildForm;
        private PELMETRAFormBase _MDIHostForm;
        private MdiClient _MDIClient;
        /// <summary>
        /// This is a single flag, not a counter: one UnLockMdiClient resumes drawing however many
        /// LockMdiClient calls came before it.
        /// </summary>
        private bool _mdiClientLocked = false;

        /// <summary>
        /// Set only for the span of MoveMDIChildFormToMDITabGroupWithPosition by its try/finally.
        /// </summary>
        private bool _inMovingBetweenPanels;
        /// <summary>
        /// Set only for the span of AddMDIChildToMDITabGroupIntern by its try/finally.
        /// </summary>
        private bool _inManagingProgrammatically;


        #region WIN32 Declarations

        /// <summary>
        /// With wParam 0 this stops the MDI client from redrawing; with wParam 1 it allows
        /// redrawing again.
        /// </summary>
        internal const int WM_SETREDRAW = 0xB;
        //
        // Redraw Window
        private const int RDW_INVALIDATE = 0x1;
        /// <summary>
        /// These flags are OR-ed together in UnLockMdiClient so that a single RedrawWindow call
        /// repaints the client frame and all its children.
        /// </summary>
        private const int RDW_INTERNALPAINT = 0x2;
        private const int RDW_ERASE = 0x4;
        private const int RDW_ALLCHILDREN = 0x80;
        private const int RDW_ERASENOW = 0x200;
        private const int RDW_FRAME = 0x400;

        /// <summary>
        /// Dll Import of the win32 function SendMessage, required for form locking
        /// during the process of MDI child creation
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        internal static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

        /// <summary>
        /// Needed after WM_SETREDRAW is switched back on, because that message does not itself
        /// repaint what changed while drawing was off.
        /// </summary>
        [DllImport("user32.dll", ExactSpelling = true, CharSet = CharSet.Auto)]
        internal static extern bool RedrawWindow(IntPtr hWnd, IntPtr lprcUpdate, IntPtr hrgnUpdate, uint flags);
        #endregion


        #region EE Stuff

        /// <summary>
        /// The colour properties are plain storage. On a themed OS, AttachToMDIParentForm
        /// overwrites the tab strip and tab button colours, so values set before attaching may be
        /// replaced; the two tab client colours are never touched there.
        /// </summary>
        public Color TabClientActivBackColor
        {
            get { return _tabClientActivBackColor; }
            set { _tabClientActivBackColor = value; }
        }
        Color _tabClientActivBackColor = SystemColors.Control;
        public Color TabClientInActivBackColor
        {
            get { return _tabClientInActivBackColor; }
            set { _tabClientInActivBackColor = value; }
        }
        Color _tabClientInActivBackColor = SystemColors.Control;

        public Color TabStripActivBackColor
        {
            get { return _tabStripActivBackColor; }
            set { _tabStripActivBackColor = value; }
        }
        Color _tabStripActivBackColor = SystemColors.Menu;

        public Color TabStripInActivBackColor
        {
            get { return _tabStripInActivBackColor; }
            set { _tabStripInActivBackColor = value; }
        }
        Color _tabStripInActivBackColor = SystemColors.Menu;

        public Color TabButtonItemForeColor
        {
            get { return _tabButtonItemForeColor; }
            set { _tabButtonItemForeColor = value; }
        }
        Color _tabButtonItemForeColor = SystemColors.Menu;
        public Color TabButtonItemBackColor
        {
            get { return _tabButtonItemBackColor; }
            set { _tabButtonItemBackColor = value; }
        }
        Color _tabButtonItemBackColor = SystemColors.MenuText;
        public Color TabButtonMouseDownItemBackColor
        {
            get { return _tabButtonMouseDownItemBackColor; }
            set { _tabButtonMouseDownItemBackColor = value; }
        }
        Color _tabButtonMouseDownItemBackColor = SystemColors.Highlight;
        public Color TabButtonMouseOverItemBackColor
        {
            get { return _tabButtonMouseOverItemBackColor; }
            set { _tabButtonMouseOverItemBackColor = value; }
        }
        Color _tabButtonMouseOverItemBackColor = SystemColors.MenuHighlight;
        #endregion


        #region Properties

        #region Event MDI-Tab-Group changed

        /// <summary>
        /// Private key that identifies this event's handlers inside the EventHandlerList; each
        /// controller instance has its own key.
        /// </summary>
        private Object _eventKeyActiveMDITabGroupChanged = new Object();
        [Category("PageEvents")]
        public event TabbedMDITabGroupEventHandler ActiveMDITabGroupChanged
        {
            add { Events.AddHandler(_eventKeyActiveMDITabGroupChanged, value); }
            remove { Events.RemoveHandler(_eventKeyActiveMDITabGroupChanged, value); }
        }
        protected bool IsHookedActiveMDITabGroupChanged()
        {
            return Events[_eventKeyActiveMDITabGroupChanged] != null;
        }
        /// <summary>
        /// Invokes the combined delegate stored under the key, and does nothing when no handler is
        /// attached.
        /// </summary>
        private void RaiseActiveMDITabGroupChanged(object ySender,
            TabbedMDITabGroupEventArgs yArgs)
        {
            TabbedMDITabGroupEventHandler myHandler = Events[_eventKeyActiveMDITabGroupChanged]
                as TabbedMDITabGroupEventHandler;
            if (myHandler != null) myHandler(ySender, yArgs);
        }
        #endregion

        #region event tabbed mdi menu creating

        object _eventKeyTabbedMDIMenuCreating = new object();
        public event EventHandler TabbedMDIMenuCreating
        {
            add { Events.AddHandler(_eventKeyTabbedMDIMenuCreating, value); }
            remove { Events.RemoveHandler(_eventKeyTabbedMDIMenuCreating, value); }
        }
        protected bool IsHookedTabbedMDIMenuCreating()
        {
            return (Events[_eventKeyTabbedMDIMenuCreating] != null);
        }
        /// <summary>
        /// The handlers receive whatever args object the caller passes. GetNewTabButtonPopupMenu
        /// passes a TabbedMDIControllerPopupMenuEventArgs whose PopupMenu a handler may fill in
        /// after casting.
        /// </summary>
        protected virtual void OnTabbedMDIMenuCreating(Object ySender, EventArgs yArgs)
        {
            EventHandler myHandler = this.Events[_eventKeyTabbedMDIMenuCreating] as EventHandler;
            if (myHandler != null) myHandler(ySender, yArgs);
        }
        #endregion

        /// <summary>
        /// Gesamt Virtual-Bounds for Windows MDI Client.
        /// All controlable surfaces, that have bounds like TabbContrlos should use these bounds
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Rectangle VirtualBounds
        {
            get { return _virtualBounds; }
            // Every set re-lays out all groups, even when the value is unchanged;
            // MDIClient_SizeChanged compares the bounds first to avoid a redundant layout.
            set
            {
                _virtualBounds = value; 
                HandleSizeChanged(); 
            }
        }
        Rectangle _virtualBounds = Rectangle.Empty;

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int MDITabCount { get { return _listeTabGroups.Count; } }
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public TabbedMDIPanelAlignment MDITabAlignment { get { return _alignment; } }
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public TabbedMDITabGroupControl ActiveMDITabGroup { get { return _activeMDITabGroup; } }


        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Form ActiveMDIChildForm { get { return ActiveMDIChildFormInternal; } }
        /// <summary>
        /// Written only by SetActiveMDITabGroupIntern, which stores the selected form of the group
        /// being activated.
        /// </summary>
        Form ActiveMDIChildFormInternal { get { return _activeMDIChildForm; } set { _activeMDIChildForm = value; } }
        
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Form[] MDIChildForms { get { return _htxMDIChildFormByIDString.ValuesToArray(); } }
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int MDIChildFormCount { get { return _htxMDIChildFormByIDString.Values.Count; } }
        
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Form[] MDIChildFormsUntabbed { get { return _htxMDIUnTabbedChildForms.ValuesToArray(); } }
        
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int MDIChildFormUnTabbedCount { get { return _htxMDIUnTabbedChildForms.Values.Count; } }
        
        /// <summary>
        /// The untabbed table uses each form as both key and value, so this is a plain membership
        /// test.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool ContainsMDIChildFormUntabbed(Form yForm) { return _htxMDIUnTabbedChildForms.ContainsKey(yForm); }

        private EventHandlerList Events { get { return _events; } }

        /// <summary>
        /// Forms that have entered the MDI client but have not been activated yet. Each entry
        /// records that MDIClientChildForm_Added locked the client for that form; the entry is
        /// cleared on activation or on removal.
        /// </summary>
        HashtableEx<Form, object> _htexFormsNotActivated = new HashtableEx<Form, object>();
        EventHandlerList _events = new EventHandlerList();
        /// <summary>
        /// Saved original window styles and the generated ID of each tabbed form;
        /// ContainsMDIChildForm and GetMDIChildFormID read from it.
        /// </summary>
        TabbedMDIChildStates _MDIChildStates = new TabbedMDIChildStates();

        internal TabbedMDITabButton DDStarter
        {
            get { return _ddStarter; }
            set { _ddStarter = value; }
        }
        TabbedMDITabButton _ddStarter;

        /// <summary>
        /// Filled by AddMDIChildToMDICache and cleared by RemoveMDIChildFromMDICache under the same
        /// ID.
        /// </summary>
        HashtableEx<string, Form> _htxMDIChildFormByIDString = new HashtableEx<string, Form>();
        /// <summary>
        /// Forms taken out of the tab groups by UnTabMDIChildFromMDITabGroupIntern; an entry is
        /// dropped when the form is added to the MDI client again or removed through
        /// RemoveMDIChildFrom.
        /// </summary>
        HashtableEx<Form, Form> _htxMDIUnTabbedChildForms = new HashtableEx<Form, Form>();
        HashtableEx<Form, TabbedMDITabGroupControl> _htxMDITabGroupsByChildForm =
            new HashtableEx<Form, TabbedMDITabGroupControl>();
        /// <summary>
        /// The order of this list is the layout order (top to bottom, or left to right) and also
        /// defines the previous and next group used by the move methods.
        /// </summary>
        List<TabbedMDITabGroupControl> _listeTabGroups = new List<TabbedMDITabGroupControl>();

        #region Properties
        /// <summary>
        /// Stays true within this class, so on a themed OS AttachToMDIParentForm always takes the
        /// first branch.
        /// </summary>
        bool _useOffice2003Color = true;

        internal int DefaultTabAddAtPosition
        {
            get
            {
                return _defaultTabAddAtPosition;
            }
            set
            {
                _defaultTabAddAtPosition = value;
            }
        }
        /// <summary>
        /// Passed unchanged as the insert position to the group's AddMDIChildForm for every add
        /// that does not name an explicit position.
        /// </summary>
        int _defaultTabAddAtPosition = -1;

        internal PELMETRAFormBase MDIParentForm { get { return _MDIHostForm; } }
        #endregion
        #endregion

        #region Public Methods
        /// <summary>
        /// Affects only MDIClientChildForm_Added; forms added while suspended stay untabbed even
        /// after ResumeTabbing.
        /// </summary>
        public void SuspendTabbing()
        {
            _tabbingSuspended = true;
        }
        public void ResumeTabbing()
        {
            _tabbingSuspended = false;
        }

        /// <summary>
        /// Call this once, before child forms are created. For example, the inactive strip colour
        /// is the base strip colour shifted by +20 brightness and the button background by -20. If
        /// the host has no MdiClient, no client events are hooked and VirtualBounds stays empty.
        /// </summary>
        public void AttachToMDIParentForm(PELMETRAFormBase yParentForm)
        {
            if (XPThemes.IsThemedOS)
            {
                if (_useOffice2003Color)
                {
                    Color xColor = Office2003Colors.DockBarColorLight;
                    HSBColor xTabStripColor = HSBColor.FromColor(xColor);
                    _tabStripActivBackColor = xTabStripColor.Color;
                    _tabStripInActivBackColor = HSBColor.ShiftBrighness(xTabStripColor.Color, +20); ;
                    _tabButtonItemBackColor = HSBColor.ShiftBrighness(xTabStripColor.Color, -20);
                    _tabButtonItemForeColor = Office2003Colors.GroupBarItemTextColor;
                    _tabButtonMouseDownItemBackColor = Office2003Colors.MenuItemHotColorLight;
                    _tabButtonMouseOverItemBackColor = Office2003Colors.MenuItemPressedColorLight;
                }
                else
                {
                    _tabStripActivBackColor = SystemColors.GradientActiveCaption;
                    _tabStripInActivBackColor = SystemColors.GradientInactiveCaption;
                    _tabButtonItemForeColor = SystemColors.ActiveCaptionText;
                    _tabButtonItemBackColor = SystemColors.ActiveCaption;
                    _tabButtonMouseDownItemBackColor = SystemColors.Highlight;
                    _tabButtonMouseOverItemBackColor = SystemColors.MenuHighlight;
                }
            }

            _MDIHostForm = yParentForm;
            // MdiChildActivate is hooked only for MDI containers, and its handler has an empty
            // body.
            if (MDIParentForm != null && MDIParentForm.IsMdiContainer)
            {
                MDIParentForm.MdiChildActivate += new EventHandler(ParentForm_MdiChildActivate);
            }
            // Only the first MdiClient found is used; the method returns right after hooking it.
            foreach (Control xCt in MDIParentForm.Controls)
            {
                if (xCt is MdiClient)
                {
                    _MDIClient = xCt as MdiClient;
                    _MDIClient.ControlAdded += new ControlEventHandler(MDIClientChildForm_Added);
                    _MDIClient.ControlRemoved += new ControlEventHandler(MDIClientChildForm_Removed);
                    _MDIClient.SizeChanged += new EventHandler(MDIClient_SizeChanged);
                    _MDIClient.Layout += new LayoutEventHandler(_MDIClient_Layout);
                    // Setting this runs HandleSizeChanged, so any groups that already exist are
                    // fitted to the client bounds.
                    VirtualBounds = _MDIClient.Bounds;
                    return;
                }
            }
        }

        void _MDIClient_Layout(object sender, LayoutEventArgs e)
        {
        }


        /// <summary>
        /// Suspends client redrawing so the style change and placement of the new form are not
        /// drawn step by step; the lock is released in OnMdiChildActivated or
        /// MDIClientChildForm_Removed. A form that still has a saved state (ContainsMDIChildForm)
        /// is not added a second time.
        /// </summary>
        void MDIClientChildForm_Added(object sender, ControlEventArgs e)
        {
            if (!_tabbingSuspended)
            {
                Form xNewForm = e.Control as Form;
                if (xNewForm != null)
                {
                    _htexFormsNotActivated[xNewForm] = null;
                    LockMdiClient();

                    // A form that returns to the MDI client is no longer treated as untabbed.
                    if (_htxMDIUnTabbedChildForms.ContainsKey(xNewForm))
                    {
                        _htxMDIUnTabbedChildForms.Remove(xNewForm);
                    }
                    if (!ContainsMDIChildForm(xNewForm))
                    {
                        AddMDIChildToActiveTabGroup(xNewForm);
                    }
                }
            }
        }
        /// <summary>
        /// Releases the redraw lock if the form left before it was ever activated. Only
        /// DockingWrapperForm instances are unlinked from their group and caches here; an untabbed
        /// form that leaves the client is not unlinked by this handler.
        /// </summary>
        void MDIClientChildForm_Removed(object sender, System.Windows.Forms.ControlEventArgs e)
        {
            Form xRemoveForm = e.Control as Form;
            if (xRemoveForm != null)
            {
                if (_htexFormsNotActivated.ContainsKey(xRemoveForm))
                {
                    _htexFormsNotActivated.Remove(xRemoveForm);
                    UnLockMdiClient();
                }
                if (xRemoveForm is Tools.DockingWrapperForm)
                {
                    RemoveMDIChildFrom(xRemoveForm);
                }
            }
        }
        /// <summary>
        /// Compares first, so a resize to the same bounds does not trigger a new layout.
        /// </summary>
        void MDIClient_SizeChanged(object sender, EventArgs e)
        {
            Rectangle rcNow = (sender as Control).Bounds;
            if (rcNow != VirtualBounds)
                VirtualBounds = rcNow;
        }
        /// <summary>
        /// Unlocks the client even when the sender is not a Form; UnLockMdiClient does nothing if
        /// the client is not locked.
        /// </summary>
        internal void OnMdiChildActivated(object sender, EventArgs e)
        {
            Form xActiveForm = sender as Form;
            if (xActiveForm != null)
            {
                _htexFormsNotActivated.Remove(xActiveForm);
            }
            UnLockMdiClient();
        }

        void ParentForm_MdiChildActivate(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Returns true only when the key was handled, so the caller can fall back to default
        /// processing otherwise. Example: Ctrl+Shift+Tab yields modifiers Control|Shift and key
        /// Tab, which moves to the previous child. Ctrl+F4 closes the selected child of the active
        /// group; with no active group or no selected child it returns false.
        /// </summary>
        public bool ProcessCommandKeyHook(Keys yKeyDataGesamt)
        {
            System.Windows.Forms.Keys xLCKeys = yKeyDataGesamt & System.Windows.Forms.Keys.Modifiers;
            System.Windows.Forms.Keys xLKeys = yKeyDataGesamt & System.Windows.Forms.Keys.KeyCode;
            bool xReturn = false;
            if ((xLCKeys & System.Windows.Forms.Keys.Control) == System.Windows.Forms.Keys.Control)
            {
                if (xLKeys == System.Windows.Forms.Keys.F4)
                {
                    TabbedMDITabGroupControl xTabControl = _activeMDITabGroup;
                    if (xTabControl != null)
                    {
                        System.Windows.Forms.Form xChildForm = xTabControl.GetSelectedMDIChildForm();
                        if (xChildForm != null)
                        {
                            xReturn = true;

                            DebugLogI.WriteLine("ParentForm_KeyDown: F4 Close: {0}", xChildForm.Text);

                            xChildForm.Close();

                        }
                    }

                }
                else if (xLKeys == System.Windows.Forms.Keys.Tab)
                {
                    TabbedMDITabGroupControl xTabControl = _activeMDITabGroup;
                    if (xTabControl != null)
                    {
                        if ((xLCKeys & System.Windows.Forms.Keys.Shift) == System.Windows.Forms.Keys.Shift)
                        {
                            DebugLogI.WriteLine("ParentForm_KeyDown: Strg+Shift-Tab -> Previous");

                            xReturn = true;
                            xTabControl.MoveToPreviousPreviousMDIChildForm();
                        }
                        else
                        {
                            DebugLogI.WriteLine("ParentForm_KeyDown: Strg-Tab -> Next");

                            xReturn = true;
                            xTabControl.MoveToNextMDIChildForm();
                        }
                    }
                }
            }
            return xReturn;
        }

        void HandleSizeChanged()
        {
            ReArrangeMDITabGroups();
        }


        /// <summary>
        /// Does nothing when the form is null or belongs to no group; otherwise the owning group
        /// selects it.
        /// </summary>
        public void ActivateMDIChildForm(Form yMDIChildForm)
        {
            if (yMDIChildForm != null)
            {
                TabbedMDITabGroupControl xPanel = GetMDITabGroupByChildForm(yMDIChildForm);
                if (xPanel != null)
                {
                    xPanel.ActivateMDIChildForm(yMDIChildForm);
                }
            }
            return;
        }

        /// <summary>
        /// Uses the saved style state rather than the group table. A form counts as contained from
        /// the moment its styles are changed for tabbing until RemoveStatusForMDIChild runs; an
        /// empty ID means unknown.
        /// </summary>
        public bool ContainsMDIChildForm(Form yMDIChildForm)
        {
            return (_MDIChildStates.GetIDByMDIChildForm(yMDIChildForm) != "");
        }


        internal void AddMDIChildToActiveTabGroup(Form yMDIChildForm) 
        {
            AddMDIChildToActiveTabGroupIntern(yMDIChildForm);
        }
        internal void RefreshTabButtonByMDIChildForm(Form yMDIChildForm)
        {
            TabbedMDITabGroupControl xPanel = GetMDITabGroupByChildForm(yMDIChildForm);
            if (xPanel != null)
            {
                xPanel.RefreshTabButtonByMDIChildForm(yMDIChildForm);
            }
        }

        /// <summary>
        /// The first group is created lazily when the first child arrives; after that, new children
        /// go to whichever group is currently active.
        /// </summary>
        internal void AddMDIChildToActiveTabGroupIntern(Form yMDIChildForm)
        {
            if (MDITabCount == 0)
            {
                _activeMDITabGroup = AddMDITabGroup();
            }
            AddMDIChildToMDITabGroupIntern(_activeMDITabGroup, yMDIChildForm,
                MDIAddOptions.NewChildForm, DefaultTabAddAtPosition);
        }
        internal void AddMDIChildToMDITabGroupIntern(TabbedMDITabGroupControl yMDITabGroup, Form yMDIChildForm)
        {
            AddMDIChildToMDITabGroupIntern(yMDITabGroup, yMDIChildForm, MDIAddOptions.NewChildForm, DefaultTabAddAtPosition);
        }

        /// <summary>
        /// The form-to-group entry is written only when the group reports that it accepted the
        /// form. A null group makes the call do nothing apart from toggling the flag.
        /// </summary>
        void AddMDIChildToMDITabGroupIntern(TabbedMDITabGroupControl yMDITabGroup, Form yMDIChildForm,
            MDIAddOptions yOptions, int yPosition)
        {
            try
            {
                _inManagingProgrammatically = true;

                if (yMDITabGroup != null)
                {
                    if (yMDITabGroup.AddMDIChildForm(yMDIChildForm, yOptions, yPosition))
                    {
                        _htxMDITabGroupsByChildForm[yMDIChildForm] = yMDITabGroup;
                    }
                }
            }
            finally
            {
                _inManagingProgrammatically = false;
            }
        }

        /// <summary>
        /// Turns a tabbed child into a top-level window: it leaves the group but stays linked, is
        /// recorded as untabbed, loses its MDI parent, appears in the taskbar, gets its saved
        /// styles back and leaves every cache. An emptied group is removed and the host's active
        /// child is reactivated. Exceptions are logged and swallowed.
        /// </summary>
        internal void UnTabMDIChildFromMDITabGroupIntern(Form yMDIChildForm)
        {
            try
            {
                TabbedMDITabGroupControl xPanel = _htxMDITabGroupsByChildForm[yMDIChildForm];
                if (xPanel != null)
                {
                    xPanel.RemoveMDIChildFormAndStayLinked(yMDIChildForm);
                    _htxMDIUnTabbedChildForms[yMDIChildForm] = yMDIChildForm;
                    yMDIChildForm.MdiParent = null;
                    yMDIChildForm.BringToFront();
                    yMDIChildForm.ShowInTaskbar = true;
                    // RestoreFormStyle is used here because the form stays open outside the MDI
                    // client and needs its original border, buttons and bounds back.
                    RemoveMDIChildFromMDICache(yMDIChildForm, MDIRemoveStyleOptions.RestoreFormStyle);

                    if (xPanel.MDIChildFormCount == 0)
                    {
                        RemoveMDITabGroup(xPanel);
                        if (_MDIHostForm.ActiveMdiChild != null)
                        {
                            ActivateMDIChildForm(_MDIHostForm.ActiveMdiChild);
                        }
                    }
                }
            }
            catch (Exception xEx)
            {
                CALNETEC.Common.DebugLogE.WriteLine(new Common.Exceptions.ExceptionInfo(xEx));
            }
        }
        /// <summary>
        /// Used when a child form is leaving for good. Its styles are not restored, the untabbed
        /// entry is dropped, and the active group reselects its last selected child.
        /// </summary>
        internal void RemoveMDIChildFrom(Form yMDIChildForm)
        {
            RemoveMDIChildFormAndUnlinkIntern(yMDIChildForm, MDIRemoveOptions.RemoveFromCache);

            if (ContainsMDIChildFormUntabbed(yMDIChildForm))
            {
                _htxMDIUnTabbedChildForms.Remove(yMDIChildForm);
            }

            if (ActiveMDITabGroup != null)
            {
                ActivateMDIChildForm(ActiveMDITabGroup.GetLastSelectedMDIChildForm());
            }
        }

        /// <summary>
        /// Moves pass DontRemoveFromCache so the ID and saved styles survive until the form is
        /// added to the target group. Either way, a group left with no children is removed and
        /// disposed.
        /// </summary>
        internal void RemoveMDIChildFormAndUnlinkIntern(Form yMDIChildForm, MDIRemoveOptions yOptions)
        {
            TabbedMDITabGroupControl xPanel = _htxMDITabGroupsByChildForm[yMDIChildForm];
            if (xPanel != null)
            {
                xPanel.RemoveMDIChildFormAndUnlink(yMDIChildForm);
                if (yOptions == MDIRemoveOptions.RemoveFromCache)
                {
                    RemoveMDIChildFromMDICache(yMDIChildForm, MDIRemoveStyleOptions.DontRestoreFormStyle);
                }
                if (xPanel.MDIChildFormCount == 0)
                {
                    RemoveMDITabGroup(xPanel);
                }
            }
        }
        /// <summary>
        /// The new active group's selected form becomes the active child. The refresh loop walks
        /// the form-to-group table's values, so a group holding three children is told three times,
        /// and a group with no mapped children is skipped. Any exception, including one from a null
        /// argument, is logged and the change event is not raised.
        /// </summary>
        internal void SetActiveMDITabGroupIntern(TabbedMDITabGroupControl yMDITabGroupToActivate)
        {
            try
            {
                _activeMDITabGroup = yMDITabGroupToActivate;
                ActiveMDIChildFormInternal = yMDITabGroupToActivate.GetSelectedMDIChildForm();

                // Make Tab Panel visible
                foreach (TabbedMDITabGroupControl xPanel in _htxMDITabGroupsByChildForm.Values)
                    xPanel.ShowTabbedMDIPanelActiveIfContainsActiveChildForm();

                RaiseActiveMDITabGroupChanged(this, new TabbedMDITabGroupEventArgs(_activeMDITabGroup));
            }
            catch (Exception xEx)
            {
                CALNETEC.Common.DebugLogE.WriteLine(new Common.Exceptions.ExceptionInfo(xEx));
            }
        }
        /// <summary>
        /// A null form is thrown and caught here at once, so a null argument only produces a log
        /// entry.
        /// </summary>
        internal void SetActiveMDITabGroupByFormAfterSelect(Form yMDIChildForm)
        {
            try
            {
                if (yMDIChildForm == null)
                {
                    throw new ArgumentNullException("MDIChildForm");
                }
                TabbedMDITabGroupControl xPanel = _htxMDITabGroupsByChildForm[yMDIChildForm];
                SetActiveMDITabGroupIntern(xPanel);
            }
            catch (Exception xEx)
            {
                CALNETEC.Common.DebugLogE.WriteLine(new Common.Exceptions.ExceptionInfo(xEx));
            }
        }

        /// <summary>
        /// Returns an empty string for a form that has no saved state.
        /// </summary>
        internal string GetMDIChildFormID(Form yMDIChildForm)
        {
            return _MDIChildStates.GetIDByMDIChildForm(yMDIChildForm);
        }
        /// <summary>
        /// The lookup passes null as the fallback value, so an unknown ID gives null.
        /// </summary>
        internal Form GetMDIChildFormByID(string yID)
        {
            return _htxMDIChildFormByIDString[yID, null];
        }
        internal TabbedMDITabGroupControl GetMDITabGroupByChildForm(Form yMDIChildForm)
        {
            return _htxMDITabGroupsByChildForm[yMDIChildForm, null];
        }

        /// <summary>
        /// An unknown ID, or a form without a group entry, yields null.
        /// </summary>
        internal TabbedMDITabGroupControl GetMDITabGroupByChildFormID(String yID)
        {
            if (GetMDIChildFormByID(yID) != null)
            {
                return _htxMDITabGroupsByChildForm[GetMDIChildFormByID(yID), null];
            }
            else
            {
                return null;
            }
        }
        /// <summary>
        /// A new group needs an active group holding at least two children, so moving one out never
        /// empties it, and an alignment that is either unset or equal to the request. Example:
        /// three children and alignment Vertical, asked for Horizontal, gives false; one child
        /// gives false.
        /// </summary>
        internal bool CanCreateNewMDITabGroup(TabbedMDIPanelAlignment yAlignment)
        {
            return (_activeMDITabGroup != null && (_activeMDITabGroup.MDIChildFormCount > 1)
                && (_alignment == TabbedMDIPanelAlignment.Undefined || _alignment == yAlignment));
        }

        /// <summary>
        /// Example with three groups: a form in the group at index 0 cannot move to a previous
        /// group, while forms at index 1 or 2 can.
        /// </summary>
        internal bool CanMoveMDIChildFormPrevious(Form yMDIChildForm)
        {
            if (yMDIChildForm != null)
            {
                TabbedMDITabGroupControl xPanel = _htxMDITabGroupsByChildForm[yMDIChildForm];
                if (xPanel != null) return (_listeTabGroups.IndexOf(xPanel) >= 1);
            }
            return false;
        }

        /// <summary>
        /// Example with three groups: only groups at index 0 and 1 have a next group; index 2 is
        /// last, and IndexOf -1 (group not in the list) is rejected.
        /// </summary>
        internal bool CanMoveMDIChildFormNext(Form yMDIChildForm)
        {
            if (yMDIChildForm != null)
            {
                TabbedMDITabGroupControl xPanel = _htxMDITabGroupsByChildForm[yMDIChildForm];
                if (xPanel != null)
                {
                    int xIndex = _listeTabGroups.IndexOf(xPanel);
                    return ((xIndex >= 0) && (xIndex < _listeTabGroups.Count - 1));
                }
            }
            return false;
        }

        /// <summary>
        /// Silently does nothing for a null form, an unmapped form, or a form in the first group.
        /// </summary>
        internal void MoveMDIChildFormToPreviousTabGroup(Form yMDIChildForm)
        {
            if (yMDIChildForm != null)
            {
                TabbedMDITabGroupControl xPanel = _htxMDITabGroupsByChildForm[yMDIChildForm];
                if (xPanel != null)
                {
                    int xIndex = _listeTabGroups.IndexOf(xPanel);
                    if (xIndex >= 1)
                    {
                        TabbedMDITabGroupControl xPrevPanel = _listeTabGroups[xIndex - 1];
                        MoveMDIChildFormToTabGroup(yMDIChildForm, xPrevPanel);
                    }
                }
            }
        }

        /// <summary>
        /// Silently does nothing for a null form, an unmapped form, or a form in the last group.
        /// </summary>
        internal void MoveMDIChildFormToNextTabGroup(Form yMDIChildForm)
        {
            if (yMDIChildForm != null)
            {
                TabbedMDITabGroupControl xPanel = _htxMDITabGroupsByChildForm[yMDIChildForm];
                if (xPanel != null)
                {
                    int xIndex = _listeTabGroups.IndexOf(xPanel);
                    if ((xIndex >= 0) && (xIndex < _listeTabGroups.Count - 1))
                    {
                        TabbedMDITabGroupControl xPrevPanel = _listeTabGroups[xIndex + 1];
                        MoveMDIChildFormToTabGroup(yMDIChildForm, xPrevPanel);
                    }
                }
            }
        }

        internal void MoveMDIChildFormToTabGroup(Form yMDIChildForm, TabbedMDITabGroupControl yNewTabGroup)
        {
            if (yMDIChildForm == null)
            {
                return;
            }
            MoveMDIChildFormToMDITabGroupWithPosition(yMDIChildForm, yNewTabGroup, DefaultTabAddAtPosition);
        }

        /// <summary>
        /// The steps must run in this order: unlink while keeping the cache, so the form keeps its
        /// ID and saved styles; add it to the target group as an existing child; then activate it.
        /// If unlinking empties the source group, that group is removed and disposed before the
        /// add.
        /// </summary>
        internal void MoveMDIChildFormToMDITabGroupWithPosition(Form yMDIChildForm, TabbedMDITabGroupControl yNewTabGroup, int yPosition)
        {
            try
            {
                _inMovingBetweenPanels = true;
                RemoveMDIChildFormAndUnlinkIntern(yMDIChildForm, MDIRemoveOptions.DontRemoveFromCache);
                AddMDIChildToMDITabGroupIntern(yNewTabGroup, yMDIChildForm, MDIAddOptions.MoveExistingChildForm, yPosition);
                ActivateMDIChildForm(yMDIChildForm);
            }
            finally
            {
                _inMovingBetweenPanels = false;
            }
        }

        /// <summary>
        /// ChangeFormStylesToTabbedMDI must run before the ID is read, because it creates the saved
        /// state that holds the generated ID. An existing state is reused, so a form keeps the same
        /// ID across moves. A null form returns an empty string.
        /// </summary>
        internal String AddMDIChildToMDICache(Form yMDIChildForm, TabbedMDITabGroupControl yMITabGroup)
        {
            if (yMDIChildForm != null)
            {
                _htxMDITabGroupsByChildForm[yMDIChildForm] = yMITabGroup;
                ChangeFormStylesToTabbedMDI(yMDIChildForm);
                String xID = GetMDIChildFormID(yMDIChildForm);
                _htxMDIChildFormByIDString[xID] = yMDIChildForm;

                return xID;
            }
            return "";
        }
        /// <summary>
        /// The ID must be read before RemoveStatusForMDIChild, because afterwards GetMDIChildFormID
        /// returns an empty string and the ID entry could no longer be found.
        /// </summary>
        internal void RemoveMDIChildFromMDICache(Form yMDIChildForm, MDIRemoveStyleOptions yOptions)
        {
            if (yMDIChildForm != null)
            {
                if (yOptions == MDIRemoveStyleOptions.RestoreFormStyle)
                {
                    _MDIChildStates.RestoreFormStylesForNonMDIDisplay(yMDIChildForm);
                }
                _htxMDIChildFormByIDString.Remove(GetMDIChildFormID(yMDIChildForm));
                _htxMDITabGroupsByChildForm.Remove(yMDIChildForm);
                _MDIChildStates.RemoveStatusForMDIChild(yMDIChildForm);
            }
        }
        /// <summary>
        /// Acts only on a form that currently has a group. If CanCreateNewMDITabGroup refuses, no
        /// group is created and the form stays where it is.
        /// </summary>
        internal void AddMDITabGroupAndMoveMDIChildform(TabbedMDIPanelAlignment yAlignment, Form yMDIChildForm)
        {
            if (yMDIChildForm != null && _htxMDITabGroupsByChildForm[yMDIChildForm] != null)
            {
                TabbedMDITabGroupControl xPanel = AddMDITabGroup(yAlignment);
                if (xPanel != null)
                {
                    MoveMDIChildFormToTabGroup(yMDIChildForm, xPanel);
                }
            }
        }
        void ChangeFormStylesToTabbedMDI(Form yMDIChildForm)
        {
            _MDIChildStates.ChangeFormStylesToTabbedMDI(yMDIChildForm);
        }

        void RestoreFormStylesForNonMDIDisplay(Form yMDIChildForm)
        {
            _MDIChildStates.RestoreFormStylesForNonMDIDisplay(yMDIChildForm);
        }

        #region Private Methodes
        /// <summary>
        /// The alignment is stored before the group is created so that the layout run inside
        /// AddMDITabGroup() already uses it. Returns null when creation is not allowed.
        /// </summary>
        TabbedMDITabGroupControl AddMDITabGroup(TabbedMDIPanelAlignment yAlignment)
        {
            TabbedMDITabGroupControl xPanel = null;
            if (CanCreateNewMDITabGroup(yAlignment))
            {
                _alignment = yAlignment;
                xPanel = AddMDITabGroup();
            }
            return xPanel;
        }

        /// <summary>
        /// Adds the group to the list and to the host's controls, scales it to the host's last
        /// applied factor, and then re-lays out every group.
        /// </summary>
        TabbedMDITabGroupControl AddMDITabGroup()
        {
            TabbedMDITabGroupControl xPanel = new TabbedMDITabGroupControl(this);
            _listeTabGroups.Add(xPanel);
            MDIParentForm.Controls.Add(xPanel);
            xPanel.EnsureScaled(MDIParentForm.LastAppliedScaleFactor);
            ReArrangeMDITabGroups();
            return xPanel;
        }
        /// <summary>
        /// Detaches the group before relaying out and activating the replacement group, which
        /// raises ActiveMDITabGroupChanged; the removed group is disposed last. With one group or
        /// none left, alignment returns to Undefined.
        /// </summary>
        void RemoveMDITabGroup(TabbedMDITabGroupControl yMDITabGroupToRemove)
        {
            _listeTabGroups.Remove(yMDITabGroupToRemove);
            MDIParentForm.Controls.Remove(yMDITabGroupToRemove);
            if (yMDITabGroupToRemove == _activeMDITabGroup && _listeTabGroups.Count > 0)
            {
                _activeMDITabGroup = _listeTabGroups[0];
            }
            if (_listeTabGroups.Count <= 1)
            {
                _alignment = TabbedMDIPanelAlignment.Undefined;
            }
            ReArrangeMDITabGroups();
            SetActiveMDITabGroupIntern(_activeMDITabGroup);
            yMDITabGroupToRemove.Dispose();
        }
        /// <summary>
        /// Splits VirtualBounds by integer division. Example: height 601 with three horizontal
        /// groups gives height 200 at tops 0, 200 and 400, and the remaining 1 pixel lies below the
        /// last group. Because the lock is a single flag, the unlock in finally also ends a lock
        /// taken earlier by MDIClientChildForm_Added.
        /// </summary>
        void ReArrangeMDITabGroups()
        {
            LockMdiClient();
            try
            {
                int xTabCount = _listeTabGroups.Count;

                if (xTabCount > 0)
                {
                    if (_alignment == TabbedMDIPanelAlignment.Horizontal || _alignment == TabbedMDIPanelAlignment.Undefined)
                    {
                        int xTabHeight = VirtualBounds.Height / xTabCount;
                        int xTop = 0;

                        foreach (TabbedMDITabGroupControl xPanel in _listeTabGroups)
                        {
                            Rectangle xBounds = new Rectangle(VirtualBounds.Left, VirtualBounds.Top + xTop, VirtualBounds.Width, xTabHeight);
                            // Assigns bounds only when they differ, so an unchanged group does not
                            // lay itself out again.
                            if (xPanel.VirtualBounds != xBounds)
                            {
                                xPanel.VirtualBounds = xBounds;
                            }

                            xTop += xTabHeight;
                        }
                    }
                    else if (_alignment == TabbedMDIPanelAlignment.Vertical)
                    {
                        int xTabWidth = VirtualBounds.Width / xTabCount;
                        int xLeft = 0;

                        foreach (TabbedMDITabGroupControl xPanel in _listeTabGroups)
                        {
                            Rectangle xBounds = new Rectangle(VirtualBounds.Left + xLeft, VirtualBounds.Top, xTabWidth, VirtualBounds.Height);
                            if (xPanel.VirtualBounds != xBounds)
                            {
                                xPanel.VirtualBounds = xBounds;
                            }
                            xLeft += xTabWidth;
                        }
                    }
                }
            }
            catch (Exception xEx)
            {
                CALNETEC.Common.DebugLogE.WriteLine(xEx.ToString());
            }
            finally
            {
                UnLockMdiClient();
            }
        }
        #endregion

        internal bool MdiClientLocked
        {
            get 
            { 
                return _mdiClientLocked; 
            }
        }

        /// <summary>
        /// Does nothing when there is no client, when it is disposed, or when it is already locked.
        /// </summary>
        internal void LockMdiClient()
        {
            if (_MDIClient != null && !_MDIClient.IsDisposed && !_mdiClientLocked)
            {
                _mdiClientLocked = true;
                SendMessage(_MDIClient.Handle, WM_SETREDRAW, new IntPtr(0), IntPtr.Zero);
            }
        }

        /// <summary>
        /// Turns drawing back on and then repaints the client frame and every child immediately,
        /// erasing the background, so changes made while locked become visible.
        /// </summary>
        internal void UnLockMdiClient()
        {
            if (_MDIClient != null && !_MDIClient.IsDisposed && _mdiClientLocked)
            {
                SendMessage(_MDIClient.Handle, WM_SETREDRAW, new IntPtr(1), IntPtr.Zero);
                RedrawWindow(_MDIClient.Handle, IntPtr.Zero, IntPtr.Zero,
                    RDW_FRAME | RDW_ERASENOW | RDW_ALLCHILDREN | RDW_ERASE | RDW_INTERNALPAINT | RDW_INVALIDATE);
                _mdiClientLocked = false;
            }
        }

        /// <summary>
        /// Returns null when there is no active group.
        /// </summary>
        public TabbedMDITabButtonMenuBase GetActiveTabButtonPopupMenu()
        {
            TabbedMDITabButtonMenuBase xPopupMenu = null;
            if (ActiveMDITabGroup != null)
            {
                xPopupMenu = ActiveMDITabGroup.GetActivePopupMenu();
            }
            return xPopupMenu;
        }
        /// <summary>
        /// Raises TabbedMDIMenuCreating so a handler can supply its own menu through the args; if
        /// none does, a plain TabbedMDITabButtonMenuBase is returned. The result is never null.
        /// </summary>
        public virtual TabbedMDITabButtonMenuBase GetNewTabButtonPopupMenu()
        {
            TabbedMDIControllerPopupMenuEventArgs xArgs = new TabbedMDIControllerPopupMenuEventArgs();
            OnTabbedMDIMenuCreating(this, xArgs);
            if (xArgs.PopupMenu == null)
            {
                xArgs.PopupMenu = new TabbedMDITabButtonMenuBase();
            }
            return xArgs.PopupMenu;
        }

        #region Virtual Methods for Menu-Callback
        /// <summary>
        /// Empty hook for derived controllers; called for menu operations on a tab button.
        /// </summary>
        public virtual void HandleMenuOperation(
            Object sender,
            XPPopupMenuOperationArgs e,
            TabbedMDITabGroupControl yGroupControl,
            FlowLayoutItem yFlowLayoutItem)
        {
        }
        #endregion
        #endregion

        /// <summary>
        /// Stores, for each tabbed form, the window styles it had before tabbing, so they can be
        /// put back when it becomes a top-level window again.
        /// </summary>
        [Serializable]
        public class TabbedMDIChildStates
        {
            HashtableEx<Form, TabbedMDIChildState> _htxMDIChildStates = new HashtableEx<Form, TabbedMDIChildState>();

            public class TabbedMDIChildState
            {
                /// <summary>
                /// Set once to a new GUID string in the constructor; it serves as the form's key in
                /// the controller's ID table.
                /// </summary>
                internal String ID = "";
                internal bool IsTabbed;
                internal FormBorderStyle formBorderStyle;
                internal bool ControlBox;
                internal bool HelpButton;
                internal bool MaximizeBox;
                internal bool MinimizeBox;
                internal bool ShowInTaskBar;
                internal SizeGripStyle SizeGripStyle;
                internal FormStartPosition StartPosition;
                internal Rectangle Bounds;
                internal FormWindowState WindowState;
                internal Icon Icon;

                /// <summary>
                /// Captures the form's current bounds, border, buttons, taskbar flag, grip, start
                /// position and window state. It keeps a clone of the icon, so the state holds its
                /// own Icon object.
                /// </summary>
                public TabbedMDIChildState(Form yMDIChild)
                {
                    ID = System.Guid.NewGuid().ToString();
                    Bounds = yMDIChild.Bounds;
                    StartPosition = yMDIChild.StartPosition;
                    formBorderStyle = yMDIChild.FormBorderStyle;
                    if (Icon != null)
                    {
                        Icon.Dispose();
                        Icon = null;
                    }
                    Icon = yMDIChild.Icon.Clone() as Icon;
                    ControlBox = yMDIChild.ControlBox;
                    HelpButton = yMDIChild.HelpButton;
                    MaximizeBox = yMDIChild.MaximizeBox;
                    MinimizeBox = yMDIChild.MinimizeBox;
                    ShowInTaskBar = yMDIChild.ShowInTaskbar;
                    SizeGripStyle = yMDIChild.SizeGripStyle;
                    WindowState = yMDIChild.WindowState;
                }
            }

            /// <summary>
            /// Returns an empty string when the form has no state; callers use that value to mean
            /// "not tabbed".
            /// </summary>
            public String GetIDByMDIChildForm(Form yMDIChildForm)
            {
                if (_htxMDIChildStates.Keys.Contains(yMDIChildForm))
                {
                    return _htxMDIChildStates[yMDIChildForm].ID;
                }
                else
                {
                    return "";
                }
            }

            public void RemoveStatusForMDIChild(Form yMDIChildForm)
            {
                if (_htxMDIChildStates.ContainsKey(yMDIChildForm))
                {
                    _htxMDIChildStates.Remove(yMDIChildForm);
                }
            }
            /// <summary>
            /// A state is created only on the first call, so later calls (for example after a move)
            /// keep the original styles instead of capturing the already borderless ones. The form
            /// is then made Normal, placed at 0,0 with a manual start position, and stripped of its
            /// border, buttons and size grip.
            /// </summary>
            public void ChangeFormStylesToTabbedMDI(Form yMDIChildForm)
            {
                TabbedMDIChildState xState = _htxMDIChildStates[yMDIChildForm];
                if (xState == null)
                {
                    xState = new TabbedMDIChildState(yMDIChildForm);
                    xState.Bounds = yMDIChildForm.Bounds;
                    _htxMDIChildStates[yMDIChildForm] = xState;
                }
                xState.IsTabbed = true;

                yMDIChildForm.WindowState = FormWindowState.Normal;
                yMDIChildForm.Location = new Point(0, 0);
                yMDIChildForm.StartPosition = FormStartPosition.Manual;
                yMDIChildForm.FormBorderStyle = FormBorderStyle.None;
                yMDIChildForm.ControlBox = false;
                yMDIChildForm.HelpButton = false;
                yMDIChildForm.MaximizeBox = false;
                yMDIChildForm.MinimizeBox = false;
                yMDIChildForm.SizeGripStyle = SizeGripStyle.Hide;
            }

            /// <summary>
            /// Does nothing for a form without saved state. Location and size are restored only
            /// when the saved window state was Normal; for other states only the state itself is
            /// set back. The form's current icon is disposed and replaced by the state's saved
            /// clone.
            /// </summary>
            public void RestoreFormStylesForNonMDIDisplay(Form yMDIChildForm)
            {
                TabbedMDIChildState xState = _htxMDIChildStates[yMDIChildForm];
                if (xState == null) return;
                xState.IsTabbed = false;

                yMDIChildForm.StartPosition = xState.StartPosition;
                yMDIChildForm.FormBorderStyle = xState.formBorderStyle;
                yMDIChildForm.ControlBox = xState.ControlBox;
                if (yMDIChildForm.Icon != null)
                {
                    yMDIChildForm.Icon.Dispose();
                    yMDIChildForm.Icon = null;
                }
                yMDIChildForm.Icon = xState.Icon;
                yMDIChildForm.HelpButton = xState.HelpButton;
                yMDIChildForm.MaximizeBox = xState.MaximizeBox;
                yMDIChildForm.MinimizeBox = xState.MinimizeBox;
                yMDIChildForm.SizeGripStyle = xState.SizeGripStyle;
                yMDIChildForm.WindowState = xState.WindowState;
                if (xState.WindowState == FormWindowState.Normal)
                {
                    yMDIChildForm.Location = xState.Bounds.Location;
                    yMDIChildForm.Size = xState.Bounds.Size;
                }
            }
        }
    }
}
