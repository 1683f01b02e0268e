using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC.Windows.Forms.Menus;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CALNETEC.Windows.Forms.GroupBoxes;
using CALNETEC.Windows.Forms.ToolStrips;

namespace CALNETEC.Windows.Forms.DataGridViews
{
    /// <summary>
    /// DataGridView mit PELMETRA-Eigentümlichkeiten
    /// Fehlertoleranter ColumnIndex bei MouseOver
    /// Fehlertoleranter Cell bei GetCell (Auch für außerhalb liegende Rows und Columns)
    /// </summary>
    public class PELMETRADataGridViewControl : PELMETRADataControl, ISupportInitialize, IE2KGroupFrameProviderExtendee
    {
        /// <summary>
        /// Menu whose five command items XAbleControls enables and disables and whose items the
        /// toolbar imports; it is replaced only through PELMETRASetContextMenu, which keeps the
        /// event hooks, Grid.ContextMenuStrip and the toolbar in step with it.
        /// </summary>
        private PELMETRAContextMenuSimpleList contextMenu;

        #region manuelle Kommunikation
        /// <summary>
        /// Handlers are kept in the component's Events list under
        /// _eventKeyPELMETRAGridRowValidated. OnPELMETRAValidateRow raises this event with the row
        /// and a CheckErrorListener, and a handler reports problems through that listener rather
        /// than through a return value.
        /// </summary>
        [Category("PELMETRADataGridViewControl")]
        public event PELMETRADataGridViewValidateRowEventHandler PELMETRAGridRowValidated
        {
            add { Events.AddHandler(_eventKeyPELMETRAGridRowValidated, value); }
            remove { Events.RemoveHandler(_eventKeyPELMETRAGridRowValidated, value); }
        }
        /// <summary>
        /// Eigenes <C>event</C> aktiv?
        /// </summary>
        /// <returns><C>TRUE</C>, wenn aktiv</returns>
        protected bool IsHookedPELMETRAGridRowValidated()
        {
            // True when at least one handler is currently registered under the row-validated key.
            return Events[_eventKeyPELMETRAGridRowValidated] != null;
        }
        /// <summary>
        /// Eigenes <C>Event</C> aufrufen
        /// </summary>
        /// <param name="ySender">Ursprungsobjekt</param>
        /// <param name="yArgs">Ereignisdaten</param>
        private void RaisePELMETRAGridRowValidated(Object ySender, PELMETRADataGridViewValidateRowEventArgs yArgs)
        {
            // The as cast yields null when nothing is registered, and the null check then skips
            // the call, so raising with no subscribers does nothing.
            PELMETRADataGridViewValidateRowEventHandler tHandler = Events[_eventKeyPELMETRAGridRowValidated] as PELMETRADataGridViewValidateRowEventHandler;
            if (tHandler != null) tHandler(ySender, yArgs);
        }
        /// <summary>
        /// Stored in the Events list under _eventKeyPELMETRAMenuItemClicked; the accessors only
        /// change the handler list and trigger nothing themselves.
        /// </summary>
        [Category("PELMETRADataGridViewControl")]
        public event PELMETRAMenuItemClickedEventHandler PELMETRAMenuItemClicked
        {
            add { Events.AddHandler(_eventKeyPELMETRAMenuItemClicked, value); }
            remove { Events.RemoveHandler(_eventKeyPELMETRAMenuItemClicked, value); }
        }
        /// <summary>
        /// Eigenes <C>event</C> aktiv?
        /// </summary>
        /// <returns><C>TRUE</C>, wenn aktiv</returns>
        protected bool IsHookedPELMETRAMenuItemClicked()
        {
            // True when at least one handler is registered for the menu-item-clicked event.
            return Events[_eventKeyPELMETRAMenuItemClicked] != null;
        }
        /// <summary>
        /// Eigenes <C>Event</C> aufrufen
        /// </summary>
        /// <param name="ySender">Ursprungsobjekt</param>
        /// <param name="yArgs">Ereignisdaten</param>
        private void RaisePELMETRAMenuItemClicked(Object ySender, PELMETRAMenuItemClickedEventArgs yArgs)
        {
            // Invokes the combined delegate, so every registered handler runs synchronously on the
            // calling thread in the order it was added.
            PELMETRAMenuItemClickedEventHandler tHandler = Events[_eventKeyPELMETRAMenuItemClicked] as PELMETRAMenuItemClickedEventHandler;
            if (tHandler != null) tHandler(ySender, yArgs);
        }
        /// <summary>
        /// OnPELMETRABeforePopup für Subscriber auslösen
        /// </summary>
        [Category("PELMETRADataGridViewControl")]
        public event CancelEventHandler PELMETRABeforePopup
        {
            add { Events.AddHandler(_eventKeyPELMETRABeforePopup, value); }
            remove { Events.RemoveHandler(_eventKeyPELMETRABeforePopup, value); }
        }
        /// <summary>
        /// Eigenes <C>event</C> aktiv?
        /// </summary>
        /// <returns><C>TRUE</C>, wenn aktiv</returns>
        protected bool IsHookedPELMETRABeforePopup()
        {
            // True when at least one handler is registered for the before-popup event.
            return Events[_eventKeyPELMETRABeforePopup] != null;
        }
        /// <summary>
        /// Eigenes <C>Event</C> aufrufen
        /// </summary>
        /// <param name="ySender">Ursprungsobjekt</param>
        /// <param name="yArgs">Ereignisdaten</param>
        private void RaisePELMETRABeforePopup(Object ySender, CancelEventArgs yArgs)
        {
            // All handlers share one CancelEventArgs, so each sees Cancel as the earlier handlers
            // left it and the final value reflects the last writer.
            CancelEventHandler tHandler = Events[_eventKeyPELMETRABeforePopup] as CancelEventHandler;
            if (tHandler != null) tHandler(ySender, yArgs);
        }

        /// <summary>
        /// Each key is its own new object, so the three events can never share an entry in the
        /// Events list.
        /// </summary>
        private Object _eventKeyPELMETRABeforePopup          = new Object();
        private Object _eventKeyPELMETRAMenuItemClicked      = new Object();
        private Object _eventKeyPELMETRAGridRowValidated     = new Object();

        #endregion Kommunikation
        /// <summary>
        /// Plain text store; the setter only assigns and redraws nothing, and GroupFrameCaption
        /// reads the value for the group frame.
        /// </summary>
        [Browsable(true),DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),Category("Appearance"),DefaultValue("")]
        public string Caption { get { return _caption; } set { _caption = value; } }
        /// <summary>
        /// The setter calls the group frame provider only when the value actually changes, so
        /// assigning the current value again does nothing.
        /// </summary>
        [Browsable(true),DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),Category("Appearance"),DefaultValue(false)]
        public bool GroupBoxVisible
        {
            get { return _showGroupBox; }
            set
            {
                if (_showGroupBox != value)
                {
                    _showGroupBox = value;
                    grpProvider.SetUseGroupProvider(this,value);
                }
            }
        }
        /// <summary>
        /// Read-only alias of Caption.
        /// </summary>
        public string GroupFrameCaption { get { return Caption; } }
        /// <summary>
        /// ToolStrip des Controls.
        /// </summary>
        [Browsable(false),DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PELMETRAToolStrip ToolStrip
        {
            get { return toolStrip; }
        }
        /// <summary>
        /// User-Interface Gestaltung der DataGridViewControl mit einem ContextMenu
        /// </summary>
        [Browsable(false),DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PELMETRAContextMenuSimpleList PELMETRAContextMenu
        {
            get { return contextMenu; }
        }

        /// <summary>
        /// The setter pushes each assigned color straight into Grid; the attribute default matches
        /// the field's initial SystemColors.AppWorkspace.
        /// </summary>
        [Browsable(true),DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),Category("PELMETRADataGridView"),DefaultValue(typeof(Color),"AppWorkspace")]
        public Color GridBackgroundColor
        {
            get { return _gridBackgroundColor; }
            set
            {
                _gridBackgroundColor = value;
                Grid.BackgroundColor = _gridBackgroundColor;
            }
        }
        /// <summary>
        /// The four Button*Enabled flags are read only by XAbleControls, so a new value takes
        /// effect the next time a row, cell, removal or ControlsEnabled change recomputes the menu,
        /// not at assignment.
        /// </summary>
        [Browsable(true),DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),Category("PELMETRADataGridView"),DefaultValue(true)]
        public bool ButtonAddEnabled { get { return _buttonAddEnabled; } set { _buttonAddEnabled = value; } }
        [Browsable(true),DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),Category("PELMETRADataGridView"),DefaultValue(true)]
        public bool ButtonMoveEnabled { get { return _buttonMoveEnabled; } set { _buttonMoveEnabled = value; } }
        [Browsable(true),DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),Category("PELMETRADataGridView"),DefaultValue(true)]
        public bool ButtonDeleteEnabled { get { return _buttonDeleteEnabled; } set { _buttonDeleteEnabled = value; } }
        [Browsable(true),DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),Category("PELMETRADataGridView"),DefaultValue(true)]
        public bool ButtonDuplicateEnabled { get { return _buttonDuplicateEnabled; } set { _buttonDuplicateEnabled = value; } }
        /// <summary>
        /// Default used by the overloads without a populate flag; when false, new rows are added
        /// inside a _uiCanManipulateRows section and OnPELMETRAPopulateNewRow is skipped for them.
        /// </summary>
        [Browsable(true),DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),Category("PELMETRADataGridView"),DefaultValue(true)]
        public bool UseAutoPopulateNewRow { get { return _useAutoPopulateNewRow; } set { _useAutoPopulateNewRow = value; } }
        /// <summary>
        /// Gates all ShowDebugCellInfo output; the DebugLogE lines written by the column and cell
        /// lookups do not depend on it.
        /// </summary>
        [Browsable(true),DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),Category("PELMETRADataGridView"),DefaultValue(false)]
        public bool ShowEventsDebugInfo { get { return _showEventsDebugInfo; } set { _showEventsDebugInfo = value; } }

        /// <summary>
        /// Applied at once through XVisibleControls, but the toolbar and context menu only react
        /// after EndInit has set _initialized.
        /// </summary>
        [Category("PELMETRADataGridView"),Browsable(true),DefaultValue(true),DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public bool ControlsVisible
        {
            get { return _controlsVisible; }
            set
            {
                _controlsVisible = value;
                XVisibleControls();
            }

        }

        /// <summary>
        /// The setter recomputes with row index -1, so after re-enabling, Add follows its flag
        /// while the row-specific items stay disabled until a row enter or current-cell change
        /// passes a real index.
        /// </summary>
        [Category("PELMETRADataGridView"),Browsable(true),DefaultValue(true),DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public bool ControlsEnabled
        {
            get { return _controlsEnabled; }
            set
            {
                _controlsEnabled = value;
                XAbleControls(-1);
            }
        }

        /// <summary>
        /// Header and footer panels are toggled immediately, whether or not EndInit has run.
        /// </summary>
        [Category("PELMETRADataGridView"), Browsable(true), DefaultValue(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public bool HeaderVisible { get { return _headerVisible; } set { _headerVisible = value; XVisibleControls(); } }

        [Category("PELMETRADataGridView"), Browsable(true), DefaultValue(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public bool FooterVisible { get { return _footerVisible; } set { _footerVisible = value; XVisibleControls(); } }

        /// <summary>
        /// Backing fields; their initial values agree with the DefaultValue attributes above, so
        /// the designer treats unchanged properties as defaults and does not serialize them.
        /// </summary>
        private bool _headerVisible = true;
        private bool _footerVisible = true;
        private bool _controlsVisible = true;
        private bool _controlsEnabled = true;
        private bool _buttonAddEnabled = true;
        private bool _buttonMoveEnabled = true;
        private bool _buttonDeleteEnabled = true;
        private bool _buttonDuplicateEnabled = true;
        private Color _gridBackgroundColor = SystemColors.AppWorkspace;
        private string _caption = "";
        private bool _useAutoPopulateNewRow = true;
        /// <summary>
        /// While a PushPopSection scope is open, Enabled is false and Grid_RowsAdded skips
        /// populating; delete and both moves wrap their grid changes in such a scope so removed and
        /// reinserted rows are not populated again.
        /// </summary>
        protected StatusStack _uiCanManipulateRows = new StatusStack();

        /// <summary>
        /// Public field, so callers and subclasses reach the grid directly; rows added straight
        /// through Grid.Rows still raise RowsAdded and are populated with whatever
        /// _lastRowOperation holds at that moment.
        /// </summary>
        public System.Windows.Forms.DataGridView Grid;
        private System.ComponentModel.IContainer components;
        protected System.Windows.Forms.Panel panelFooter;
        protected System.Windows.Forms.Panel panelHeader;
        private PELMETRAToolStrip toolStrip;
        /// <summary>
        /// Copy of the grid's default style with a Control-colored background, built in the
        /// constructor only in run mode; PELMETRASetReadOnlyStyle assigns this single shared
        /// instance to every read-only cell.
        /// </summary>
        protected DataGridViewCellStyle _dgvReadOnlyStyle;
        private bool _showEventsDebugInfo = false;
        private bool _showGroupBox = false;
        /// <summary>
        /// Created on the components container, so Dispose releases it together with that
        /// container.
        /// </summary>
        private PELMETRAGroupFrameProvider grpProvider;

        /// <summary>
        /// Set before each grid change so Grid_RowsAdded can pass the kind of operation to
        /// OnPELMETRAPopulateNewRow.
        /// </summary>
        private PELMETRAGridViewRowOperationType _lastRowOperation = PELMETRAGridViewRowOperationType.Undefined;
        /// <summary>
        /// Set by EndInit; until then XVisibleControls leaves the toolbar and context menu
        /// untouched.
        /// </summary>
        private bool _initialized = false;

        /// <summary>
        /// InitializeComponent must run first because every hook below dereferences Grid; outside
        /// CALNETECRunMode.Active only the designer layout exists, with no grid handlers, no
        /// read-only style and the designer's menu still assigned.
        /// </summary>
        public PELMETRADataGridViewControl()
            : base()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();
            if (CALNETECRunMode.Active)
            {
                // Row-level handlers drive populating, validation and menu enabling; the
                // dirty-state handler marks the control's data as changed as soon as a cell edit
                // begins to differ.
                Grid.CurrentCellDirtyStateChanged += Grid_CurrentCellDirtyStateChanged;
                Grid.RowEnter += new DataGridViewCellEventHandler(Grid_RowEnter);
                Grid.RowLeave += new DataGridViewCellEventHandler(Grid_RowLeave);
                Grid.RowsAdded += new DataGridViewRowsAddedEventHandler(Grid_RowsAdded);
                Grid.RowsRemoved += new DataGridViewRowsRemovedEventHandler(Grid_RowsRemoved);

                // Copying DefaultCellStyle keeps font and colors and only the background is
                // changed, so read-only cells differ from editable ones by color alone.
                _dgvReadOnlyStyle = new DataGridViewCellStyle(Grid.DefaultCellStyle);
                _dgvReadOnlyStyle.BackColor = SystemColors.Control;

                // Most cell handlers below only write debug output; CellValidated and
                // CellValueChanged also act on the data, and CurrentCellChanged updates the menu.
                Grid.CellEnter += new System.Windows.Forms.DataGridViewCellEventHandler(Grid_CellEnter);
                Grid.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(Grid_CellClick);
                Grid.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(Grid_CellContentClick);
                Grid.CellValidating += new System.Windows.Forms.DataGridViewCellValidatingEventHandler(Grid_CellValidating);
                Grid.CellValidated += new System.Windows.Forms.DataGridViewCellEventHandler(Grid_CellValidated);
                Grid.CellValueNeeded += new System.Windows.Forms.DataGridViewCellValueEventHandler(Grid_CellValueNeeded);
                Grid.CellValuePushed += new System.Windows.Forms.DataGridViewCellValueEventHandler(Grid_CellValuePushed);
                Grid.CellStateChanged += new System.Windows.Forms.DataGridViewCellStateChangedEventHandler(Grid_CellStateChanged);
                Grid.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(Grid_CellValueChanged);
                Grid.CurrentCellChanged += new System.EventHandler(Grid_CurrentCellChanged);
                // Key events are forwarded to overridable OnPELMETRAGrid* methods, of which only
                // the KeyUp one has behaviour by default.
                Grid.KeyUp += new KeyEventHandler(Grid_KeyUp);
                Grid.KeyDown += new KeyEventHandler(Grid_KeyDown);
                Grid.KeyPress += new KeyPressEventHandler(Grid_KeyPress);

                // The designer-created menu is replaced here; PELMETRASetContextMenu unhooks and
                // disposes it, clears the toolbar and imports the new menu's items.
                PELMETRASetContextMenu(new PELMETRAContextMenuSimpleList(components));
            }
        }

        /// <summary>
        /// Calling Validate after focus has left the control runs the pending validation of the
        /// control that last had focus inside it, so a grid edit is validated before the outside
        /// control takes over.
        /// </summary>
        protected override void OnLeave(EventArgs e)
        {
            base.OnLeave(e);
            Validate();
        }

        #region Implementation of ISupportInitialize
        /// <summary>
        /// ISuppportInitialize: Beginnt die Initialisierungsphase
        /// </summary>
        public void BeginInit()
        {
            // ganz unwichtig
        }

        public void EndInit()
        {
            // Must precede XVisibleControls, which touches the toolbar and menu only once this
            // flag is set.
            _initialized = true;
            if (CALNETECRunMode.Active)
            {
                XVisibleControls();
                OnE2KXAbleMenuItems(new PELMETRAMenuItemEventArgs(false));   // PELMETRAMainMenu-MenuItems
            }
        }
        #endregion Implementation of ISupportInitialize
        #region Methoden des PELMETRAComponentToolStripMenuItem
        /// <summary>
        /// Relays the menu's click to the overridable dispatcher; hooked and unhooked only by
        /// PELMETRASetContextMenu.
        /// </summary>
        private void contextMenu_PELMETRAMenuItemClicked(object sender, PELMETRAContextMenuItemClickedEventArgs e)
        {
            OnPELMETRAContextMenuItemClicked(e);
        }
        /// <summary>
        /// Relays the menu's popup notification to the overridable handler, also hooked only by
        /// PELMETRASetContextMenu.
        /// </summary>
        private void contextMenu_PELMETRABeforePopup(object sender, PELMETRAContextMenuBeforePopupEventArgs e)
        {
            OnPELMETRAContextMenuBeforePopup(e);
        }

        /// <summary>
        /// Setzt das ContextMenu neu
        /// </summary>
        /// <param name="yContextMenu">PELMETRAContextMenuSimpleList</param>
        public void PELMETRASetContextMenu(PELMETRAContextMenuSimpleList yContextMenu)
        {
            // Reassigning the menu already held returns at once, so it is neither disposed nor
            // hooked a second time.
            if (contextMenu == yContextMenu) return;
            if (contextMenu != yContextMenu)
            {
                // The old menu's toolbar items are cleared, its handlers detached and the menu
                // disposed, so a caller must not keep using a menu it has replaced. On the
                // constructor's call this is the designer menu, whose handlers were never
                // attached, and detaching them has no effect.
                if (contextMenu != null)
                {
                    toolStrip.Items.Clear();
                    contextMenu.PELMETRABeforePopup -= new PELMETRAContextMenuBeforePopupEventHandler(contextMenu_PELMETRABeforePopup);
                    contextMenu.PELMETRAMenuItemClicked -= new PELMETRAContextMenuItemClickedEventHandler(contextMenu_PELMETRAMenuItemClicked);
                    contextMenu.Dispose();
                }
            }
            // Hooking, grid assignment and toolbar import follow for every new menu, so the toolbar
            // always mirrors the menu now held.
            contextMenu = yContextMenu;

            // yContextMenu must not be null, since its events are subscribed here before anything
            // else uses it.
            contextMenu.PELMETRABeforePopup += new PELMETRAContextMenuBeforePopupEventHandler(contextMenu_PELMETRABeforePopup);
            contextMenu.PELMETRAMenuItemClicked += new PELMETRAContextMenuItemClickedEventHandler(contextMenu_PELMETRAMenuItemClicked);

            // Right-clicking the grid shows this menu, and the import below copies its items into
            // the toolbar so both offer the same commands.
            Grid.ContextMenuStrip = contextMenu;

            toolStrip.PELMETRAImportFromContextMenu(contextMenu);

        }

        /// <summary>
        /// Dispatch by item Name for ADDNEW, DUPLICATE, MOVEUP, MOVEDOWN and DELETE; any other name
        /// falls through with no action, so an override can handle extra items and call the base
        /// method for these five.
        /// </summary>
        public virtual void OnPELMETRAContextMenuItemClicked(PELMETRAContextMenuItemClickedEventArgs e)
        {
            switch (e.ClickedItem.Name)
            {
                case "ADDNEW":
                    OnAddItem();
                    break;
                case "DUPLICATE":
                    OnDuplicateItem();
                    break;
                case "MOVEUP":
                    OnMoveItemUp();
                    break;
                case "MOVEDOWN":
                    OnMoveItemDown();
                    break;
                case "DELETE":
                    OnDeleteItem();
                    break;
            }
        }

        /// <summary>
        /// Logs the popup under the PELMETRAContextMenus channel and sets CallE2KXAbleMenuItems on
        /// the args; an override can change the flag or the items before returning.
        /// </summary>
        public virtual void OnPELMETRAContextMenuBeforePopup(PELMETRAContextMenuBeforePopupEventArgs e)
        {
            E2KGUIManager.DebugLog.AddIfActive("PELMETRAContextMenus", "PELMETRAButtonWithMenu.OnPELMETRABeforePopup in {0}", Name);
            e.CallE2KXAbleMenuItems = true;
        }
        /// <summary>
        /// Derives the row index from Grid.CurrentRow, -1 when there is none, and lets
        /// XAbleControls set the five item states before the separator check runs.
        /// </summary>
        public virtual void OnE2KXAbleMenuItems(PELMETRAMenuItemEventArgs e)
        {
            if (CALNETECRunMode.Active)
            {
                int tRowIndex = -1;
                if (Grid.CurrentRow != null)
                {
                    tRowIndex = Grid.CurrentRow.Index;
                }
                XAbleControls(tRowIndex);

                toolStrip.PELMETRACheckSeparatorVisiblity();
            }
        }
        #endregion

        /// <summary>
        /// Uses the UseAutoPopulateNewRow property as the populate flag.
        /// </summary>
        public DataGridViewRow PELMETRAAddRow()
        {
            return PELMETRAAddRow(UseAutoPopulateNewRow);
        }
        /// <summary>
        /// Appends one row and returns it. Order: commit any open edit, let OnPELMETRABeforeAddRow
        /// change the populate flag by reference, record Add in _lastRowOperation, add the row
        /// (populated by Grid_RowsAdded, or inside a disabled section when the flag is false), then
        /// pass the new row to OnPELMETRAAfterAddRow.
        /// </summary>
        public DataGridViewRow PELMETRAAddRow(bool yUseAutoPopulateRow)
        {
            DataGridViewRow rNewRow = null;

            // Da kann noch ein neues Control rumlungern (Row.IsNewRow = 
            Grid.EndEdit();

            // The hook runs after EndEdit and before the operation is recorded, so an override can
            // still switch populating on or off for this one call.
            OnPELMETRABeforeAddRow(ref yUseAutoPopulateRow);

            _lastRowOperation = PELMETRAGridViewRowOperationType.Add;
            if (yUseAutoPopulateRow)
            {
                // Rows.Add returns the index of the row it created; AllowUserToAddRows is false,
                // so there is no trailing placeholder and with three rows it returns 3. RowsAdded
                // fires inside Add, so the row is already populated when it is read back.
                rNewRow = Grid.Rows[Grid.Rows.Add()];
            }
            else
            {
                // Inside this section Grid_RowsAdded skips OnPELMETRAPopulateNewRow, so the row
                // stays as the grid created it.
                using (_uiCanManipulateRows.PushPopSection())
                {
                    rNewRow = Grid.Rows[Grid.Rows.Add()];
                }
            }

            OnPELMETRAAfterAddRow(rNewRow);
            return (rNewRow);
        }
        protected virtual void OnPELMETRABeforeAddRow(ref bool yUseAutoPopulateRow)
        {
        }
        protected virtual void OnPELMETRAAfterAddRow(DataGridViewRow yNewRow)
        {
        }

        /// <summary>
        /// Uses the UseAutoPopulateNewRow property as the populate flag.
        /// </summary>
        public DataGridViewRow PELMETRAInsertRow(int yIndex)
        {
            return PELMETRAInsertRow(yIndex, UseAutoPopulateNewRow);
        }
        /// <summary>
        /// Fügt eine neue Zeile an yIndex ein</summary>
        public DataGridViewRow PELMETRAInsertRow(int yIndex, bool yUseAutoPopulateRow)
        {
            // Same sequence as PELMETRAAddRow with Insert recorded; yIndex must lie between 0 and
            // Rows.Count, where Count appends at the end, or the grid's Insert throws.
            DataGridViewRow rNewRow = null;

            // Da kann noch ein neues Control rumlungern (Row.IsNewRow = 
            Grid.EndEdit();

            OnPELMETRABeforeInsertRow(yIndex, ref yUseAutoPopulateRow);

            _lastRowOperation = PELMETRAGridViewRowOperationType.Insert;
            if (yUseAutoPopulateRow)
            {
                // Inserting one row at index 1 into rows A, B, C shifts B and C down, so Rows[1]
                // then returns the new row, already populated by Grid_RowsAdded.
                Grid.Rows.Insert(yIndex, 1);
                rNewRow = Grid.Rows[yIndex];
            }
            else
            {
                using (_uiCanManipulateRows.PushPopSection())
                {
                    Grid.Rows.Insert(yIndex, 1);
                    rNewRow = Grid.Rows[yIndex];
                }
            }

            OnPELMETRAAfterInsertRow(rNewRow);
            return (rNewRow);
        }
        protected virtual void OnPELMETRABeforeInsertRow(int yIndex, ref bool yUseAutoPopulateRow)
        {
        }
        protected virtual void OnPELMETRAAfterInsertRow(DataGridViewRow yNewRow)
        {
        }

        // OnDuplicateRow - Original-Zeile
        public DataGridViewRow PELMETRADuplicateRow(int yIndex)
        {
            // Uses the UseAutoPopulateNewRow property as the populate flag.
            return PELMETRADuplicateRow(yIndex, UseAutoPopulateNewRow);
        }
        public DataGridViewRow PELMETRADuplicateRow(int yIndex, bool yUseAutoPopulateRow)
        {
            // Returns null when yIndex is negative or past the last row, without running EndEdit
            // or any hook.
            DataGridViewRow rNewRow = null;
            if ((yIndex >= 0) && (yIndex < Grid.Rows.Count))
            {
                rNewRow = PELMETRADuplicateRow(Grid.Rows[yIndex], yUseAutoPopulateRow);
            }
            return rNewRow;
        }

        public DataGridViewRow PELMETRADuplicateRow(DataGridViewRow yRowToDuplicate)
        {
            return PELMETRADuplicateRow(yRowToDuplicate, UseAutoPopulateNewRow);
        }
        public DataGridViewRow PELMETRADuplicateRow(DataGridViewRow yRowToDuplicate, bool yUseAutoPopulateRow)
        {
            // Inserts a copy directly below the source row and returns it; yRowToDuplicate must
            // belong to Grid because its Index drives both positions.
            DataGridViewRow rNewRow = null;

            // Da kann noch ein neues Control rumlungern (Row.IsNewRow = 
            Grid.EndEdit();

            OnPELMETRABeforeDuplicateRow(yRowToDuplicate, ref yUseAutoPopulateRow);

            _lastRowOperation = PELMETRAGridViewRowOperationType.Duplicate;
            if (yUseAutoPopulateRow)
            {
                // InsertCopy(source, source + 1): duplicating the row at index 2 places the new
                // row at 3 and shifts the rows formerly at 3 and later down by one, so Rows[3] is
                // returned.
                Grid.Rows.InsertCopy(yRowToDuplicate.Index, yRowToDuplicate.Index + 1);
                rNewRow = Grid.Rows[yRowToDuplicate.Index + 1];
            }
            else
            {
                using (_uiCanManipulateRows.PushPopSection())
                {
                    Grid.Rows.InsertCopy(yRowToDuplicate.Index, yRowToDuplicate.Index + 1);
                    rNewRow = Grid.Rows[yRowToDuplicate.Index + 1];
                }
            }
            OnPELMETRAAfterDuplicateRow(rNewRow);
            return (rNewRow);
        }
        protected virtual void OnPELMETRABeforeDuplicateRow(DataGridViewRow yRowToDuplicate, ref bool yUseAutoPopulateRow)
        {
        }
        protected virtual void OnPELMETRAAfterDuplicateRow(DataGridViewRow yNewRow)
        {
        }

        public bool PELMETRADeleteRow(int yIndex)
        {
            // Works on Grid.CurrentRow inside a disabled section; returns false when there is no
            // current row or OnPELMETRABeforeDeleteRow vetoes, and true once the row is removed,
            // renumbering has run and OnPELMETRAAfterDeleteRow has been called.
            bool result = false;
            using (_uiCanManipulateRows.PushPopSection())
            {
            if (Grid.CurrentRow != null)
            {
                    _lastRowOperation = PELMETRAGridViewRowOperationType.Delete;
                    if (OnPELMETRABeforeDeleteRow(Grid.CurrentRow))
                    {
                        // Removing the row raises RowsRemoved, whose handler disables the
                        // row-specific menu items through XAbleControls(-1) before the renumber
                        // hook runs.
                        Grid.Rows.Remove(Grid.CurrentRow);
                        OnPELMETRARenumberRows();
                        OnPELMETRAAfterDeleteRow();
                        result = true;
                    }
            }
            }
            return result;
        }
        /// <summary>
        /// Default allows every delete; an override returns false to keep the row.
        /// </summary>
        protected virtual bool OnPELMETRABeforeDeleteRow(DataGridViewRow yRowToDelete)
        {
            return true;
        }
        protected virtual void OnPELMETRAAfterDeleteRow()
        {
        }
        /// <summary>
        /// Reads the pointer's current screen position and converts it to grid client coordinates,
        /// so the result reflects where the mouse is now, not where an earlier event happened.
        /// </summary>
        public DataGridViewColumn PELMETRAGetColumnMouseOver()
        {
            // HitTest reports -1 for indices outside the cells, which PELMETRAGetColumn turns into
            // null.
            Point mousePosition = Grid.PointToClient(Control.MousePosition);
            DataGridView.HitTestInfo hitTest = Grid.HitTest(mousePosition.X, mousePosition.Y);
            DebugLogE.WriteLine("PELMETRAGetColumnMouseOver RowIndex: '{0}' ColumnIndex: {1}", hitTest.RowIndex, hitTest.ColumnIndex);

            return PELMETRAGetColumn(hitTest.ColumnIndex);
        }
        /// <summary>
        /// Returns the column for an index from 0 to ColumnCount - 1 and null otherwise, e.g. -1
        /// from a hit test on empty space or 5 in a grid with four columns.
        /// </summary>
        public DataGridViewColumn PELMETRAGetColumn(int yColumnIndex)
        {
            try
            {
                if ((yColumnIndex >= 0) && (yColumnIndex < Grid.ColumnCount))
                {
                    return Grid.Columns[yColumnIndex];
                }
            }
            catch (Exception)
            {
                DebugLogE.WriteLine("ColumnIndex: '{0}' ungültig, ColumnCount: {1}", yColumnIndex, Grid.ColumnCount);
            }
            return null;
        }
        /// <summary>
        /// Same current-pointer lookup as the column variant, resolved to a cell through
        /// PELMETRAGetCell.
        /// </summary>
        public DataGridViewCell PELMETRAGetCellMouseOver()
        {
            Point mousePosition = Grid.PointToClient(Control.MousePosition);
            DataGridView.HitTestInfo hitTest = Grid.HitTest(mousePosition.X, mousePosition.Y);
            DebugLogE.WriteLine("PELMETRAGetCellMouseOver RowIndex: '{0}' ColumnIndex: {1}", hitTest.RowIndex, hitTest.ColumnIndex);

            return PELMETRAGetCell(hitTest.RowIndex, hitTest.ColumnIndex);
        }
        /// <summary>
        /// Negative indices return null without logging; an index past the last row or column makes
        /// the indexer throw, which is caught, logged and turned into null. With three rows, (5, 0)
        /// yields null after a RowIndex log line.
        /// </summary>
        public DataGridViewCell PELMETRAGetCell(int yRowIndex, int yColumnIndex)
        {
            DataGridViewCell rCell = null;
            if ((yRowIndex >= 0) && (yColumnIndex >= 0))
            {
                try
                {
                    DataGridViewRow tRow = Grid.Rows[yRowIndex];
                    if (tRow != null)
                    {
                        try
                        {
                            rCell = tRow.Cells[yColumnIndex];
                        }
                        catch (Exception)
                        {
                            DebugLogE.WriteLine("ColumnIndex: '{0}' ungültig, ColumnCount: {1}", yColumnIndex, Grid.ColumnCount);
                        }
                    }
                }
                catch (Exception)
                {
                    DebugLogE.WriteLine("RowIndex: '{0}' ungültig, RowsCount: {1}", yRowIndex, Grid.RowCount);
                }
            }
            return rCell;
        }

        /// <summary>
        /// Called by Grid_RowsAdded for each added row while populating is enabled, with the
        /// operation recorded before the change; empty by default.
        /// </summary>
        protected virtual void OnPELMETRAPopulateNewRow(DataGridViewRow yRowToFill, PELMETRAGridViewRowOperationType yLastOperation)
        {
        }
        /// <summary>
        /// Called after a delete and after each move, once the rows stand in their new order.
        /// </summary>
        protected virtual void OnPELMETRARenumberRows()
        {
        }
        /// <summary>
        /// Default moves one position; an override can veto by returning false or pass a larger
        /// count in ySkipRows. OnMoveItemUp reinserts at index - ySkipRows, so that index must stay
        /// at 0 or above.
        /// </summary>
        protected virtual bool OnPELMETRABeforeRowMoveUp(DataGridViewRow yRowToMove, out int ySkipRows)
        {
            ySkipRows = 1;
            return true;
        }
        /// <summary>
        /// OnMoveItemDown reinserts at index + ySkipRows after the row has been removed, so that
        /// index must not exceed the remaining row count.
        /// </summary>
        protected virtual bool OnPELMETRABeforeRowMoveDown(DataGridViewRow yRowToMove, out int ySkipRows)
        {
            ySkipRows = 1;
            return true;
        }

        /// <summary>
        /// Überprüft eine Zeile auf Gültigkeit.
        /// </summary>
        /// <param name="yRowToValidate">die zu prüfende Datagridrow</param>
        /// <returns>true, wenn kein Fehler gemeldet wurde</returns>
        protected virtual bool OnPELMETRAValidateRow(DataGridViewRow yRowToValidate, CheckErrorListener yListener)
        {
            // The row counts as valid when no handler has set LastError on the listener; only that
            // property is inspected after the event.
            RaisePELMETRAGridRowValidated(this, new PELMETRADataGridViewValidateRowEventArgs(yRowToValidate, yListener));
            return yListener.LastError == null;
        }

        /// <summary>
        /// Resets a cell to its type's zero value instead of leaving null: "" for String, 0 for
        /// Int32 and Decimal, false for Boolean, DateTime.MinValue for DateTime and 0 for enums;
        /// cells of any other value type keep their value.
        /// </summary>
        protected virtual void OnPELMETRAClearCurrentCell(DataGridViewCell yCell)
        {
            // null-Wert für die aktuelle Zelle löschen
            if (yCell != null)
            {
                if (yCell.ValueType == typeof(String))
                {
                    yCell.Value = "";
                    return;
                }
                if (yCell.ValueType == typeof(Int32))
                {
                    yCell.Value = (Int32)0;
                    return;
                }
                if (yCell.ValueType == typeof(Decimal))
                {
                    yCell.Value = (Decimal)0M;
                    return;
                }
                if (yCell.ValueType == typeof(Boolean))
                {
                    yCell.Value = false;
                    return;
                }
                if (yCell.ValueType == typeof(DateTime))
                {
                    yCell.Value = DateTime.MinValue;
                    return;
                }
                if (yCell.ValueType.BaseType == typeof(System.Enum))
                {
                    // An int 0 is assigned for every enum type; no conversion to the specific enum
                    // happens here.
                    yCell.Value = 0;
                    return;
                }
            }
        }
        protected virtual void OnPELMETRAGridKeyDown(KeyEventArgs e)
        {
        }
        /// <summary>
        /// KeyData must equal Keys.Delete exactly, so Shift+Delete or Ctrl+Delete carry modifier
        /// bits and do not clear the cell.
        /// </summary>
        protected virtual void OnPELMETRAGridKeyUp(KeyEventArgs e)
        {
            // Delete - Taste
            if ((Grid.CurrentCell != null) && (e.KeyData == Keys.Delete))
            {
                OnPELMETRAClearCurrentCell(Grid.CurrentCell);
            }
        }
        protected virtual void OnPELMETRAGridKeyPress(KeyPressEventArgs e)
        {
        }
        /// <summary>
        /// A null value is turned into the typed zero value; assigning it raises CellValueChanged
        /// again, but the cell is then non-null and the chain stops, while cells of unhandled types
        /// stay null and trigger nothing further.
        /// </summary>
        protected virtual void OnPELMETRACellValueChanged(DataGridViewCell yCell)
        {
            // Fall, dass ein leeren DropDown und dann löschen(Entfernen)
            if (yCell.Value == null)
            {
                OnPELMETRAClearCurrentCell(yCell);
            }
        }

        #region ScriptExtension OnPELMETRA-Funktionen zum einbinden in eigene Controls
        /// <summary>
        /// Clearing the rows raises RowsRemoved, so Grid_RowsRemoved disables the row-specific menu
        /// items.
        /// </summary>
        protected override void OnPELMETRAClearData()
        {
            Grid.Rows.Clear();
        }
        protected override void OnPELMETRAReadData()
        {
        }
        protected override void OnPELMETRAWriteData()
        {
        }
        #endregion ScriptExtension OnPELMETRA-Funktionen zum einbinden in eigene Controls

        #region Methoden der Client-API

        /// <summary>
        /// Public entry to the overridable validation; the boolean result is dropped, so callers
        /// read any errors from yListener.
        /// </summary>
        public void PELMETRAValidateRow(DataGridViewRow yRowToValidate, CheckErrorListener yListener)
        {
            OnPELMETRAValidateRow(yRowToValidate, yListener);
        }

        /// <summary>
        /// ReadOnly is set first so the style choice follows the flag just assigned; the reference
        /// comparison avoids reassigning a style object the cell already holds.
        /// </summary>
        public void PELMETRASetReadOnlyStyle(DataGridViewCell yCell, bool yReadOnly)
        {
            yCell.ReadOnly = yReadOnly;
            DataGridViewCellStyle tStyle;
            if (yCell.ReadOnly)
            {
                tStyle = _dgvReadOnlyStyle;
            }
            else
            {
                // Editable cells get the grid's default style object itself, not a copy.
                tStyle = Grid.DefaultCellStyle;
            }
            if (yCell.Style != tStyle)
            {
                yCell.Style = tStyle;
            }
        }
        /// <summary>
        /// Reapplies the style that matches the cell's current ReadOnly flag.
        /// </summary>
        public void PELMETRASetReadOnlyStyle(DataGridViewCell yCell)
        {
            PELMETRASetReadOnlyStyle(yCell, yCell.ReadOnly);
        }

        #endregion

        /// <summary>
        /// Runs for every row the grid adds, including rows added outside the PELMETRA methods,
        /// which receive whatever _lastRowOperation was set last. Example: RowIndex 4 with RowCount
        /// 2 populates rows 4 and 5.
        /// </summary>
        private void Grid_RowsAdded(Object sender, DataGridViewRowsAddedEventArgs e)
        {
            ShowDebugCellInfo("RowsAdded");
            if (_uiCanManipulateRows.Enabled)
            {
                for (int i = 0; i < e.RowCount; i++)
                {
                    DataGridViewRow tRow = Grid.Rows[e.RowIndex + i];
                    OnPELMETRAPopulateNewRow(tRow, _lastRowOperation);
                }
            }
        }
        /// <summary>
        /// Any removal resets the item states as if no row were selected.
        /// </summary>
        private void Grid_RowsRemoved(Object sender, DataGridViewRowsRemovedEventArgs e)
        {
            ShowDebugCellInfo("RowsRemoved");

            XAbleControls(-1);
        }
        /// <summary>
        /// Item states follow the entered row, which is then validated with a new listener so
        /// PELMETRAGridRowValidated handlers see the row as it is entered.
        /// </summary>
        private void Grid_RowEnter(object sender, DataGridViewCellEventArgs e)
        {
            ShowDebugCellInfo("RowEnter", e);

            XAbleControls(e.RowIndex);
            if (Grid.Rows[e.RowIndex] != null)
            {
                CheckErrorListener tListener = new CheckErrorListener();
                OnPELMETRAValidateRow(Grid.Rows[e.RowIndex], tListener);
            }
        }

        private void Grid_RowLeave(object sender, DataGridViewCellEventArgs e)
        {
            ShowDebugCellInfo("RowLeave", e);

            // Validates the row being left so handlers of PELMETRAGridRowValidated see its final
            // state.
            if (Grid.Rows[e.RowIndex] != null)
            {
                CheckErrorListener tListener = new CheckErrorListener();
                OnPELMETRAValidateRow(Grid.Rows[e.RowIndex], tListener);
            }
        }
        /// <summary>
        /// Debug output only.
        /// </summary>
        private void Grid_CellStateChanged(object sender, DataGridViewCellStateChangedEventArgs e)
        {
            ShowDebugCellInfo("CellStateChanged", e.Cell);
        }
        private void Grid_CellValuePushed(object sender, DataGridViewCellValueEventArgs e)
        {
            ShowDebugCellInfo("CellValuePushed", e.RowIndex, e.ColumnIndex);
        }
        private void Grid_CellValueNeeded(object sender, DataGridViewCellValueEventArgs e)
        {
            ShowDebugCellInfo("CellValueNeeded", e.RowIndex, e.ColumnIndex);
        }
        /// <summary>
        /// After a cell passes validation the whole row is revalidated, so row-level rules see the
        /// committed cell value.
        /// </summary>
        private void Grid_CellValidated(object sender, DataGridViewCellEventArgs e)
        {
            ShowDebugCellInfo("CellValidated", e);

            if (Grid.Rows[e.RowIndex] != null)
            {
                CheckErrorListener tListener = new CheckErrorListener();
                OnPELMETRAValidateRow(Grid.Rows[e.RowIndex], tListener);
            }
        }
        private void Grid_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
        {
            ShowDebugCellInfo("CellValidating", e.RowIndex, e.ColumnIndex);
        }
        private void Grid_CellEnter(object sender, DataGridViewCellEventArgs e)
        {
            ShowDebugCellInfo("CellEnter", e);
        }
        private void Grid_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            ShowDebugCellInfo("CellContentClick", e);
        }
        private void Grid_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            ShowDebugCellInfo("CellEndEdit", e);
        }
        private void Grid_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            ShowDebugCellInfo("CellClick", e);
        }
        /// <summary>
        /// Debug output, then the null-to-zero handling for cells inside the grid.
        /// </summary>
        private void Grid_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            ShowDebugCellInfo("CellValueChanged", e);
            // Header cells report -1 indices; the bounds check keeps them from reaching
            // OnPELMETRACellValueChanged.
            if ((e.ColumnIndex >= 0) && (e.ColumnIndex < Grid.ColumnCount) && (e.RowIndex >= 0) && (e.RowIndex < Grid.RowCount))
            {
                OnPELMETRACellValueChanged(Grid[e.ColumnIndex, e.RowIndex]);
            }
        }
        /// <summary>
        /// A null CurrentCell, for example after the last row is removed, maps to -1 and disables
        /// the row-specific items.
        /// </summary>
        private void Grid_CurrentCellChanged(object sender, EventArgs e)
        {
            ShowDebugCellInfo("CurrentCellChanged", Grid.CurrentCell);

            if (Grid.CurrentCell != null)
            {
                XAbleControls(Grid.CurrentCell.RowIndex);
            }
            else
            {
                XAbleControls(-1);
            }
        }
        /// <summary>
        /// An uncommitted edit in the current cell marks the control's data as changed through the
        /// base class.
        /// </summary>
        private void Grid_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            ShowDebugCellInfo("CurrentCellDirtyStateChanged", Grid.CurrentCell);

            PELMETRASetDataChanged();
        }
        /// <summary>
        /// Key forwarders keep grid key handling overridable without subclasses subscribing to the
        /// grid themselves.
        /// </summary>
        void Grid_KeyPress(object sender, KeyPressEventArgs e)
        {
            OnPELMETRAGridKeyPress(e);
        }
        void Grid_KeyDown(object sender, KeyEventArgs e)
        {
            OnPELMETRAGridKeyDown(e);
        }
        void Grid_KeyUp(object sender, KeyEventArgs e)
        {
            OnPELMETRAGridKeyUp(e);
        }
        /// <summary>
        /// Index overloads resolve the cell through PELMETRAGetCell, so header positions with -1
        /// indices produce no output.
        /// </summary>
        protected void ShowDebugCellInfo(string yText, DataGridViewCellEventArgs e)
        {
            ShowDebugCellInfo(yText, e.RowIndex, e.ColumnIndex);
        }
        protected void ShowDebugCellInfo(string yText, int yRowIndex, int yColumnIndex)
        {
            DataGridViewCell tCell = PELMETRAGetCell(yRowIndex, yColumnIndex);
            if (tCell != null)
            {
                ShowDebugCellInfo(yText, tCell);
            }
        }
        /// <summary>
        /// Writes column name, position, value and value type when debug info is on; a null value
        /// prints as &lt;NULL&gt;.
        /// </summary>
        protected void ShowDebugCellInfo(string yText, DataGridViewCell c)
        {
            if (_showEventsDebugInfo)
            {
                if (c != null)
                    DebugLog.WriteLine("{0}: {1}[{2},{3}]='{4}' Type: '{5}'", yText, Grid.Columns[c.ColumnIndex].Name, c.RowIndex, c.ColumnIndex, c.Value == null ? "<NULL>" : c.Value, c.ValueType);
            }
        }
        /// <summary>
        /// Writes plain text, gated by the same debug flag.
        /// </summary>
        protected void ShowDebugCellInfo(string yText)
        {
            if (_showEventsDebugInfo)
                DebugLog.WriteLine(yText);
        }

        /// <summary>
        /// Aktiviert und Deaktiviert die ControlGroup sowie den ContextMenü bzw. Toolleiste
        /// </summary>
        private void XVisibleControls()
        {
            // Property setters may run on another thread; Invoke re-enters this method on the UI
            // thread and waits for it, and the early return keeps the calling thread from touching
            // the controls.
            if (InvokeRequired)
            {
                Invoke(new MethodInvoker(XVisibleControls));
                return;
            }

            // Panels follow their flags at once; toolbar and menu wait for EndInit, which calls
            // this method again in run mode.
            panelHeader.Visible = HeaderVisible;
            panelFooter.Visible = FooterVisible;

            if (_initialized)
            {
                toolStrip.Visible = ControlsVisible;
                contextMenu.Available = ControlsVisible;
            }


        }
        /// <summary>
        /// Aktiviert und Deaktiviert die ControlGroup sowie den ContextMenü bzw. Toolleiste
        /// </summary>
        /// <param name="yRowIndex">-1 Kein Eintrag in der Grid vorhanden</param>
        private void XAbleControls(int yRowIndex)
        {
            // The row index is passed through Invoke as an argument, so the UI-thread call sees
            // the same value.
            if (InvokeRequired)
            {
                Invoke(new Common.Delegates.IntTellerDelegate(XAbleControls), new Object[] { yRowIndex });
                return;
            }

            ShowDebugCellInfo($"XAbleControls({yRowIndex})");

            // With five rows and ControlsEnabled set: index 0 disables Move Up, index 4 disables
            // Move Down, indices 1 to 3 enable both when ButtonMoveEnabled is true, and -1
            // disables everything except Add. With ControlsEnabled false every item is disabled
            // whatever the flags say.
            if (ControlsEnabled)
            {
                contextMenu.biAddNew.Enabled = ButtonAddEnabled;
                if (yRowIndex == -1) // kein Eintrag in der Grid
                {
                    contextMenu.biDelete.Enabled = false;
                    contextMenu.biDuplicate.Enabled = false;
                    contextMenu.biMoveUp.Enabled = false;
                    contextMenu.biMoveDown.Enabled = false;
                }
                else
                {
                    contextMenu.biDelete.Enabled = ButtonDeleteEnabled;
                    contextMenu.biDuplicate.Enabled = ButtonDuplicateEnabled;
                    contextMenu.biMoveUp.Enabled = ButtonMoveEnabled && yRowIndex > 0;
                    contextMenu.biMoveDown.Enabled = ButtonMoveEnabled && yRowIndex < Grid.Rows.Count - 1;
                }
            }
            else
            {
                contextMenu.biAddNew.Enabled = false;
                contextMenu.biDelete.Enabled = false;
                contextMenu.biDuplicate.Enabled = false;
                contextMenu.biMoveUp.Enabled = false;
                contextMenu.biMoveDown.Enabled = false;
            }

            // Separator visibility is rechecked after each recomputation of the item states.
            toolStrip.PELMETRACheckSeparatorVisiblity();
        }

        /// <summary>
        /// Appends a row using the property flag, then puts the current cell on its first column
        /// and focuses the grid so typing starts there; at least one column must exist.
        /// </summary>
        private void OnAddItem()
        {
            DataGridViewRow rNewRow;
                rNewRow = PELMETRAAddRow(UseAutoPopulateNewRow);
            Grid.CurrentCell = rNewRow.Cells[0];
            Grid.Focus();
        }
        /// <summary>
        /// Acts only on the current row; the Undefined value is overwritten by
        /// PELMETRADuplicateRow, which records Duplicate before inserting.
        /// </summary>
        private void OnDuplicateItem()
        {
            _lastRowOperation = PELMETRAGridViewRowOperationType.Undefined;
            if (Grid.CurrentRow != null)
            {
                DataGridViewRow rNewRow;
                    rNewRow = PELMETRADuplicateRow(Grid.CurrentRow, UseAutoPopulateNewRow);
                Grid.CurrentCell = rNewRow.Cells[0];
                Grid.Focus();
            }
        }
        /// <summary>
        /// Runs inside a disabled section so the reinserted row is not repopulated. Validate
        /// commits the current edit before the hook decides, then the row is removed and reinserted
        /// ySkipRows higher, the renumber hook runs, and the current cell returns to the same
        /// column of the moved row.
        /// </summary>
        private void OnMoveItemUp()
        {
            _lastRowOperation = PELMETRAGridViewRowOperationType.MoveUp;
            using (_uiCanManipulateRows.PushPopSection())
            {
            if (Grid.CurrentRow != null)
            {
                DataGridViewRow tRow2Move = Grid.CurrentRow;

                Validate();

                int tSkipRows;
                if (OnPELMETRABeforeRowMoveUp(tRow2Move, out tSkipRows))
                {
                int selectedIndex = tRow2Move.Index;
                // Row index and column are captured before the row leaves the grid, because both
                // are needed after reinsertion.
                int selectedColumnIndex = this.Grid.CurrentCell.ColumnIndex;
                Grid.Rows.Remove(Grid.CurrentRow);
                // Moving D in A B C D E F (index 3, skip 1): removal leaves A B C E F, and
                // inserting at 2 gives A B D C E F.
                Grid.Rows.Insert(selectedIndex - tSkipRows, tRow2Move);
                OnPELMETRARenumberRows();
                Grid.CurrentCell = tRow2Move.Cells[selectedColumnIndex];
                }
            }
        }
        }
        private void OnMoveItemDown()
        {
            // Same pattern as moving up, with the reinsert index raised instead of lowered.
            _lastRowOperation = PELMETRAGridViewRowOperationType.MoveDown;
            using (_uiCanManipulateRows.PushPopSection())
            {
            if (Grid.CurrentRow != null)
            {
                DataGridViewRow tRow2Move = Grid.CurrentRow;

                Validate();

                int tSkipRows;
                if (OnPELMETRABeforeRowMoveDown(tRow2Move, out tSkipRows))
                {
                    int selectedIndex = tRow2Move.Index;
                    int selectedColumnIndex = this.Grid.CurrentCell.ColumnIndex;
                Grid.Rows.Remove(Grid.CurrentRow);
                // Moving D in A B C D E F (index 3, skip 1): removal leaves A B C E F, and
                // inserting at 4 gives A B C E D F, so D lands after E.
                Grid.Rows.Insert(selectedIndex + tSkipRows, tRow2Move);
                OnPELMETRARenumberRows();
                    Grid.CurrentCell = tRow2Move.Cells[selectedColumnIndex];
                }
            }
        }
        }
        private void OnDeleteItem()
        {
            // PELMETRADeleteRow sets the same value again and removes the current row.
            _lastRowOperation = PELMETRAGridViewRowOperationType.Delete;
            if (Grid.CurrentRow != null)
            {
                PELMETRADeleteRow(Grid.CurrentRow.Index);
            }
        }
        /// <summary>
        /// Writes each cell's column name, value and runtime type name to DebugLog, row by row; a
        /// null value prints as an empty value followed by &lt;NULL&gt;.
        /// </summary>
        private void btnDisplay_Click(object sender, EventArgs e)
        {
            foreach (DataGridViewRow tRow in Grid.Rows)
            {
                foreach (DataGridViewCell tCell in tRow.Cells)
                {
                    if (tCell.Value == null)
                    {
                        DebugLog.WriteLine("{0}:\t\t{1},{2}", Grid.Columns[tCell.ColumnIndex].Name, tCell.Value, "<NULL>");
                    }
                    else
                    {
                        DebugLog.WriteLine("{0}:\t\t{1},{2}", Grid.Columns[tCell.ColumnIndex].Name, tCell.Value, tCell.Value.GetType().FullName);
                    }
                }
            }
        }
#region erweiterte Typen und Hilfsmethoden
        /// <summary>
        /// Instance wrappers pass Grid to the static builders below, which can also configure any
        /// other DataGridView.
        /// </summary>
        public DataGridViewImageColumn AddImageColumn(string yName, string yHeaderText, int yWidth)
        {
            return AddImageColumn(Grid, yName, yHeaderText, yWidth);
        }
        public DataGridViewCheckBoxColumn AddCheckBoxColumn(string yName, string yHeaderText, int yWidth)
        {
            return AddCheckBoxColumn(Grid, yName, yHeaderText, yWidth);
        }
        public DataGridViewTextBoxColumn AddTextColumn(string yName, string yHeaderText, int yWidth, int yMaxInputLength)
        {
            return AddTextColumn(Grid, yName, yHeaderText, yWidth, yMaxInputLength);
        }
        public PELMETRAComboDropDownColumn AddComboDropDownColumn(string yName, string yHeaderText, int yWidth, IEnumerable<string> yDataSource, Type yValueType)
        {
            return AddComboDropDownColumn(Grid, yName, yHeaderText, yWidth, yDataSource, yValueType);
        }
        public DataGridViewTextBoxColumn AddDateTimeColumn(string yName, string yHeaderText)
        {
            return AddDateTimeColumn(Grid, yName, yHeaderText);
        }
        public DataGridViewComboBoxColumn AddComboColumn(string yName, string yHeaderText, IEnumerable<string> yDataSource, Type yValueType)
        {
            return AddComboColumn(Grid, yName, yHeaderText, yDataSource, yValueType);
        }
        public PELMETRAListViewDropDownColumn AddListViewDropDownColumn(string yName, string yHeaderText, int yWidth, AnnotatedList yDataSource, Type yValueType)
        {
            return AddListViewDropDownColumn(Grid, yName, yHeaderText, yWidth, yDataSource, yValueType);
        }
        public PELMETRACurrencyColumn AddCurrencyColumn(string yName, string yHeaderText, int yWidth, HorizontalAlignment yTextAlign, bool yAllowNegative, bool yShowCurrencySymbol)
        {
            return AddCurrencyColumn(Grid, yName, yHeaderText, yWidth, yTextAlign, yAllowNegative, yShowCurrencySymbol);
        }
        public PELMETRAZinsenColumn AddZinsenColumn(string yName, string yHeaderText, int yWidth, HorizontalAlignment yTextAlign, bool yShowZinsenSymbol)
        {
            return AddZinsenColumn(Grid, yName, yHeaderText, yWidth, yTextAlign, yShowZinsenSymbol);
        }
        public PELMETRAIntegerColumn AddIntegerColumn(string yName, string yHeaderText, int yWidth, int yMaxInputLength)
        {
            return AddIntegerColumn(Grid, yName, yHeaderText, yWidth, yMaxInputLength);
        }
        public PELMETRADateDropDownColumn AddDateDropDownColumn(string yName, string yHeaderText, int yWidth)
        {
            return AddDateDropDownColumn(Grid, yName, yHeaderText, yWidth);
        }

        /// <summary>
        /// Builders set header text and name, a width where one is given, and the value type that
        /// OnPELMETRAClearCurrentCell uses, then add the column to yGrid and return it. With
        /// AutoSizeMode AllCells, as here, the grid sizes the column to its content, so yWidth is
        /// only a starting width.
        /// </summary>
        public static DataGridViewImageColumn AddImageColumn(DataGridView yGrid, string yName, string yHeaderText, int yWidth)
        {
            DataGridViewImageColumn tColumn = new DataGridViewImageColumn();
            tColumn.HeaderText = yHeaderText;
            tColumn.Name = yName;
            tColumn.Width = yWidth;
            tColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            yGrid.Columns.Add(tColumn);
            return tColumn;
        }
        public static DataGridViewCheckBoxColumn AddCheckBoxColumn(DataGridView yGrid, string yName, string yHeaderText, int yWidth)
        {
            DataGridViewCheckBoxColumn tColumn = new DataGridViewCheckBoxColumn();
            tColumn.HeaderText = yHeaderText;
            tColumn.Name = yName;
            tColumn.Width = yWidth;
            tColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            // ValueType matches OnPELMETRAClearCurrentCell, so Delete resets the box to false.
            tColumn.ValueType = typeof(Boolean);
            yGrid.Columns.Add(tColumn);
            return tColumn;
        }
        /// <summary>
        /// ValueType String makes Delete clear the cell to ""; MaxInputLength limits how much text
        /// can be typed.
        /// </summary>
        public static DataGridViewTextBoxColumn AddTextColumn(DataGridView yGrid, string yName, string yHeaderText, int yWidth, int yMaxInputLength)
        {
            DataGridViewTextBoxColumn tColumn = new DataGridViewTextBoxColumn();
            tColumn.HeaderText = yHeaderText;
            tColumn.Name = yName;
            tColumn.Width = yWidth;
            tColumn.MaxInputLength = yMaxInputLength;
            tColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            tColumn.ValueType = typeof(String);
            yGrid.Columns.Add(tColumn);
            return tColumn;
        }
        /// <summary>
        /// Items are copied into the column, so later changes to the source sequence do not reach
        /// it; AddComboColumn instead binds its sequence as DataSource.
        /// </summary>
        public static PELMETRAComboDropDownColumn AddComboDropDownColumn(DataGridView yGrid, string yName, string yHeaderText, int yWidth, IEnumerable<string> yDataSource, Type yValueType)
        {
            PELMETRAComboDropDownColumn tColumn = new PELMETRAComboDropDownColumn();
            tColumn.HeaderText = yHeaderText;
            tColumn.Name = yName;
            tColumn.Width = yWidth;
            // The sequence is added item by item.
            foreach (string tItem in yDataSource) tColumn.Items.Add(tItem);
            tColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            tColumn.ValueType = yValueType;
            yGrid.Columns.Add(tColumn);
            return tColumn;
        }
        /// <summary>
        /// No width parameter: the column autosizes to all cells, centers header and values, and
        /// uses DateTime so Delete resets to DateTime.MinValue.
        /// </summary>
        public static DataGridViewTextBoxColumn AddDateTimeColumn(DataGridView yGrid, string yName, string yHeaderText)
        {
            DataGridViewTextBoxColumn tColumn = new DataGridViewTextBoxColumn();
            tColumn.HeaderText = yHeaderText;
            tColumn.Name = yName;
            tColumn.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            tColumn.HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
            tColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            tColumn.ValueType = typeof(DateTime);
            yGrid.Columns.Add(tColumn);
            return tColumn;
        }
        /// <summary>
        /// Binds yDataSource as DataSource instead of copying items; neither width nor autosize is
        /// set here.
        /// </summary>
        public static DataGridViewComboBoxColumn AddComboColumn(DataGridView yGrid, string yName, string yHeaderText, IEnumerable<string> yDataSource, Type yValueType)
        {
            DataGridViewComboBoxColumn tColumn = new DataGridViewComboBoxColumn();
            tColumn.DisplayStyle = DataGridViewComboBoxDisplayStyle.ComboBox;
            tColumn.HeaderText = yHeaderText;
            tColumn.Name = yName;
            tColumn.DataSource = yDataSource;
            tColumn.ValueType = yValueType;
            yGrid.Columns.Add(tColumn);
            return tColumn;
        }
        /// <summary>
        /// The annotated list becomes the DataSource and yValueType decides which zero value Delete
        /// assigns.
        /// </summary>
        public static PELMETRAListViewDropDownColumn AddListViewDropDownColumn(DataGridView yGrid, string yName, string yHeaderText, int yWidth, AnnotatedList yDataSource, Type yValueType)
        {
            PELMETRAListViewDropDownColumn tColumn = new PELMETRAListViewDropDownColumn();
            tColumn.HeaderText = yHeaderText;
            tColumn.Name = yName;
            tColumn.Width = yWidth;
            tColumn.DataSource = yDataSource;
            tColumn.ValueType = yValueType;
            yGrid.Columns.Add(tColumn);
            return tColumn;
        }
        /// <summary>
        /// Decimal value type makes Delete reset to 0; negative input and the currency symbol are
        /// column settings passed straight through.
        /// </summary>
        public static PELMETRACurrencyColumn AddCurrencyColumn(DataGridView yGrid, string yName, string yHeaderText, int yWidth, HorizontalAlignment yTextAlign, bool yAllowNegative, bool yShowCurrencySymbol)
        {
            PELMETRACurrencyColumn tColumn = new PELMETRACurrencyColumn();
            tColumn.HeaderText = yHeaderText;
            tColumn.Name = yName;
            tColumn.Width = yWidth;
            tColumn.TextAlign = yTextAlign;
            tColumn.AllowNegative = yAllowNegative;
            tColumn.ShowCurrencySymbol = yShowCurrencySymbol;
            tColumn.ValueType = typeof(Decimal);
            yGrid.Columns.Add(tColumn);
            return tColumn;
        }
        /// <summary>
        /// Decimal value type, so Delete resets to 0.
        /// </summary>
        public static PELMETRAZinsenColumn AddZinsenColumn(DataGridView yGrid, string yName, string yHeaderText, int yWidth, HorizontalAlignment yTextAlign, bool yShowZinsenSymbol)
        {
            PELMETRAZinsenColumn tColumn = new PELMETRAZinsenColumn();
            tColumn.HeaderText = yHeaderText;
            tColumn.Name = yName;
            tColumn.Width = yWidth;
            tColumn.TextAlign = yTextAlign;
            tColumn.ShowZinsenSymbol = yShowZinsenSymbol;
            tColumn.ValueType = typeof(Decimal);
            yGrid.Columns.Add(tColumn);
            return tColumn;
        }
        /// <summary>
        /// Int32 value type, so Delete resets to 0.
        /// </summary>
        public static PELMETRAIntegerColumn AddIntegerColumn(DataGridView yGrid, string yName, string yHeaderText, int yWidth, int yMaxInputLength)
        {
            PELMETRAIntegerColumn tColumn = new PELMETRAIntegerColumn();
            tColumn.HeaderText = yHeaderText;
            tColumn.Name = yName;
            tColumn.Width = yWidth;
            tColumn.MaxInputLength = yMaxInputLength;
            tColumn.ValueType = typeof(Int32);
            yGrid.Columns.Add(tColumn);
            return tColumn;
        }
        /// <summary>
        /// DateTime value type, so Delete resets to DateTime.MinValue.
        /// </summary>
        public static PELMETRADateDropDownColumn AddDateDropDownColumn(DataGridView yGrid, string yName, string yHeaderText, int yWidth)
        {
            PELMETRADateDropDownColumn tColumn = new PELMETRADateDropDownColumn();
            tColumn.HeaderText = yHeaderText;
            tColumn.Name = yName;
            tColumn.Width = yWidth;
            tColumn.ValueType = typeof(DateTime);
            yGrid.Columns.Add(tColumn);
            return tColumn;
        }
#endregion erweiterte Typen

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The container owns the components created with it, including the constructor's
            // replacement menu and grpProvider, so disposing it releases them.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.Grid = new System.Windows.Forms.DataGridView();
            this.toolStrip = new CALNETEC.Windows.Forms.ToolStrips.PELMETRAToolStrip();
            this.panelFooter = new System.Windows.Forms.Panel();
            this.panelHeader = new System.Windows.Forms.Panel();
            this.contextMenu = new CALNETEC.Windows.Forms.Menus.PELMETRAContextMenuSimpleList(this.components);
            this.grpProvider = new CALNETEC.Windows.Forms.GroupBoxes.PELMETRAGroupFrameProvider(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.Grid)).BeginInit();
            this.SuspendLayout();
            // 
            // Grid
            // 
            this.Grid.AllowUserToAddRows = false;
            this.Grid.AllowUserToDeleteRows = false;
            this.Grid.AllowUserToResizeColumns = false;
            this.Grid.AllowUserToResizeRows = false;
            this.Grid.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.Grid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.Grid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Grid.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
            this.Grid.Location = new System.Drawing.Point(0, 32);
            this.Grid.Name = "Grid";
            this.Grid.RowHeadersVisible = false;
            this.Grid.Size = new System.Drawing.Size(627, 167);
            this.Grid.TabIndex = 0;
            // 
            // toolStrip
            // 
            this.toolStrip.Dock = System.Windows.Forms.DockStyle.Right;
            this.toolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStrip.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.VerticalStackWithOverflow;
            this.toolStrip.Location = new System.Drawing.Point(627, 32);
            this.toolStrip.Name = "toolStrip";
            this.toolStrip.Size = new System.Drawing.Size(26, 167);
            this.toolStrip.TabIndex = 4;
            // 
            // panelFooter
            // 
            this.panelFooter.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelFooter.Location = new System.Drawing.Point(0, 199);
            this.panelFooter.Name = "panelFooter";
            this.panelFooter.Size = new System.Drawing.Size(653, 32);
            this.panelFooter.TabIndex = 3;
            // 
            // panelHeader
            // 
            this.panelHeader.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelHeader.Location = new System.Drawing.Point(0, 0);
            this.panelHeader.Name = "panelHeader";
            this.panelHeader.Size = new System.Drawing.Size(653, 32);
            this.panelHeader.TabIndex = 2;
            // 
            // contextMenu
            // 
            this.contextMenu.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.VerticalStackWithOverflow;
            this.contextMenu.Name = "contextMenuStrip1";
            this.contextMenu.Size = new System.Drawing.Size(204, 72);
            // 
            // grpProvider
            // 
            this.grpProvider.GroupBackColor = System.Drawing.Color.Empty;
            this.grpProvider.GroupLineColor = System.Drawing.Color.Empty;
            // 
            // PELMETRADataGridViewControl
            // 
            this.Controls.Add(this.Grid);
            this.Controls.Add(this.toolStrip);
            this.Controls.Add(this.panelHeader);
            this.Controls.Add(this.panelFooter);
            this.Name = "PELMETRADataGridViewControl";
            this.Size = new System.Drawing.Size(653, 231);
            ((System.ComponentModel.ISupportInitialize)(this.Grid)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
