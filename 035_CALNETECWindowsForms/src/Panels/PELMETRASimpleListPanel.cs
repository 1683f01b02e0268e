/*
 * Shows a vertical list of row controls, each implementing IE2KSimpleListPanelRow, inside a
 * scrolling content panel, with a toolbar and a context menu for add, move up, move down and
 * delete. Rows are kept in contentPanel.Controls and docked Top, so the highest child index is the
 * topmost row; every public index is counted from the top and converted with Count - childIndex -
 * 1. Adding or removing a row wires or unwires the row's select, size and notification events.
 * Those handlers track the single selected row, refresh the menu and toolbar enable state, resize
 * the panel and raise this panel's list-count and notification events. Row data is read on select
 * and written on unselect or delete, and read-only state is pushed down to rows that support it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC.Windows.Forms;
using CALNETEC.Windows.Forms.EditForms;
using CALNETEC.Windows.Forms.Menus;
using CALNETEC.Windows.Forms.Panels;
using CALNETEC.Windows.Forms.ToolStrips;

namespace CALNETEC.Windows.Forms.Panels
{
    /// <summary>
    /// Holds the row list and its menus; derived classes supply rows by overriding
    /// OnPELMETRACreateSimpleListPanelRow and may add height through OnPELMETRAGetAdditionalHeight.
    /// </summary>
    public class PELMETRASimpleListPanel : PELMETRAContextMenuHolder, IE2KEventNotifier, IReadOnlyControllable
    {
        /// <summary>
        /// Lower bound for the computed height in PELMETRACalculateSize; zero or less disables the
        /// bound.
        /// </summary>
        private int _contentMinHeight;
        /// <summary>
        /// Upper bound for the computed height in PELMETRACalculateSize; zero or less disables the
        /// bound, so the panel then grows with its rows.
        /// </summary>
        private int _contentMaxHeight;
        /// <summary>
        /// Decides whether the toolbar height is added in PELMETRACalculateSize and how the toolbar
        /// is docked.
        /// </summary>
        private PELMETRASimpleListToolStripAlignment _toolStripAlignment;

        #region Properties & Events

        // Event Handling: PELMETRAListCountChanged, RaisePELMETRAListCountChanged, IsHookedPELMETRAListCountChanged

        private static readonly object _eventKeyPELMETRAListCountChanged = new object();

        /// <summary>
        /// Raised with the new RowsCount after every row add and every row removal, including each
        /// row removed by PELMETRAClearSimpleListContentPanel.
        /// </summary>
        [Category("PELMETRASimpleList")]
        public event PELMETRAIntSelectedEventHandler PELMETRAListCountChanged
        {
            // Handlers are stored in the component's shared Events list under a static key, so no
            // per-instance delegate field is needed.
            add { Events.AddHandler(_eventKeyPELMETRAListCountChanged, value); }
            remove { Events.RemoveHandler(_eventKeyPELMETRAListCountChanged, value); }
        }

        /// <summary>
        /// Lets derived classes skip building event arguments when nobody listens.
        /// </summary>
        protected bool IsHookedPELMETRAListCountChanged()
        {
            return (Events[_eventKeyPELMETRAListCountChanged] != null);
        }

        private void RaisePELMETRAListCountChanged(object ySender, PELMETRAIntSelectedEventArgs yArgs)
        {
            // The list holds the combined delegate for the key; it is null when no handler was
            // added or all were removed.
            PELMETRAIntSelectedEventHandler eventDelegate = (PELMETRAIntSelectedEventHandler)Events[_eventKeyPELMETRAListCountChanged];
            if (eventDelegate != null)
            {
                eventDelegate(ySender, yArgs);
            }
        }

        // Event Handling: PELMETRAEventOccurred, IsHookedPELMETRAEventOccurred, RaisePELMETRAEventOccurred, OnPELMETRAEventOccurred

        private static readonly object _eventKeyPELMETRAEventOccurred = new object();

        /// <summary>
        /// Carries this panel's own notifications and the notifications forwarded from its rows,
        /// always with this panel as sender.
        /// </summary>
        [Category("PELMETRAEventNotifier")]
        public event PELMETRANotificationEventHandler PELMETRAEventOccurred
        {
            add { Events.AddHandler(_eventKeyPELMETRAEventOccurred, value); }
            remove { Events.RemoveHandler(_eventKeyPELMETRAEventOccurred, value); }
        }

        protected bool IsHookedPELMETRAEventOccurred()
        {
            return (Events[_eventKeyPELMETRAEventOccurred] != null);
        }

        private void RaisePELMETRAEventOccurred(object ySender, PELMETRANotificationEventArgs yArgs)
        {
            PELMETRANotificationEventHandler eventDelegate = (PELMETRANotificationEventHandler)Events[_eventKeyPELMETRAEventOccurred];
            if (eventDelegate != null)
            {
                eventDelegate(ySender, yArgs);
            }
        }

        /// <summary>
        /// Sends the arguments on unchanged, with this panel as sender, so listeners see a row's
        /// notification as coming from the list.
        /// </summary>
        protected void OnPELMETRAEventOccurred(PELMETRANotificationEventArgs e)
        {
            RaisePELMETRAEventOccurred(this, e);
        }

        [Category("PELMETRASimpleListPanel")]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(PELMETRASimpleListToolStripAlignment.Right)]
        public PELMETRASimpleListToolStripAlignment ToolStripAlignment
        {
            get
            {
                return _toolStripAlignment;
            }
            // With Top, the toolbar height counts toward PELMETRACalculateSize. With any other value,
            // the toolbar docks on the right and adds no height.
            set
            {
                _toolStripAlignment = value;
                if (_toolStripAlignment == PELMETRASimpleListToolStripAlignment.Top)
                {
                    toolStrip.Dock = DockStyle.Top;
                    toolStrip.LayoutStyle = ToolStripLayoutStyle.HorizontalStackWithOverflow;
                }
                else
                {
                    toolStrip.Dock = DockStyle.Right;
                    toolStrip.LayoutStyle = ToolStripLayoutStyle.VerticalStackWithOverflow;
                }
            }
        }

        [Category("PELMETRASimpleListPanel")]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(0)]
        public int ContentMinHeight
        {
            get
            {
                return _contentMinHeight;
            }
            set
            {
                _contentMinHeight = value;
            }
        }

        [Category("PELMETRASimpleListPanel")]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(0)]
        public int ContentMaxHeight
        {
            get
            {
                return _contentMaxHeight;
            }
            set
            {
                _contentMaxHeight = value;
            }
        }

        /// <summary>
        /// Background given to a row when it loses selection; applied only in
        /// yControl_RowUnselected, so rows already shown keep their old color until unselected.
        /// </summary>
        [Category("PELMETRASimpleListPanel")]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(typeof(Color), "Control")]
        public Color PanelBackColor
        {
            get
            {
                return _panelBackColor;
            }
            set
            {
                _panelBackColor = value;
                // Only reapplies ContentPanelBackColor; it does not repaint existing rows.
                ShowContentPanel();
            }
        }
        /// <summary>
        /// Transparent by default so the content panel shows the control's own background behind
        /// the rows.
        /// </summary>
        private Color _contentPanelBackColor = Color.Transparent;

        [Category("PELMETRASimpleListPanel")]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(typeof(Color), "GradientInactiveCaption")]
        public Color PanelHighlightColor
        {
            get
            {
                return _panelHighlightColor;
            }
            set
            {
                _panelHighlightColor = value;
                ShowContentPanel();
            }
        }

        [Category("PELMETRASimpleListPanel")]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(typeof(Color), "Transparent")]
        public Color ContentPanelBackColor
        {
            get
            {
                return _contentPanelBackColor;
            }
            set
            {
                _contentPanelBackColor = value;
                ShowContentPanel();
            }
        }

        /// <summary>
        /// Marshals to the UI thread with Invoke when called from another thread, then copies
        /// ContentPanelBackColor to the content panel.
        /// </summary>
        private void ShowContentPanel()
        {
            if (InvokeRequired)
            {
                Invoke(new MethodInvoker(ShowContentPanel));
            }
            else
            {
                contentPanel.BackColor = this.ContentPanelBackColor;
            }
        }

        private Color _panelBackColor = SystemColors.Control;
        private Color _panelHighlightColor = SystemColors.GradientInactiveCaption;

        /// <summary>
        /// Set by row notifications while UI events are enabled; cleared on load in run mode and by
        /// PELMETRAResetDataChanged.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool IsDataChanged
        {
            get
            {
                return _isDataChanged;
            }
        }

        /// <summary>
        /// The row that last raised RowSelected and has not since raised RowUnselected or been
        /// removed; null when none.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IE2KSimpleListPanelRow SelectedRow
        {
            get
            {
                return _selectedRow;
            }
        }

        /// <summary>
        /// Topmost row: Top docking lays out the highest child index first, so the top row sits at
        /// the end of the collection. Returns null when the list is empty or that control is not a
        /// row.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IE2KSimpleListPanelRow FirstRow
        {
            get
            {
                if (contentPanel.Controls.Count > 0)
                {
                    return contentPanel.Controls[contentPanel.Controls.Count - 1] as IE2KSimpleListPanelRow;
                }
                return null;
            }
        }

        /// <summary>
        /// Bottom row, which is child index 0; null when the list is empty or that control is not a
        /// row.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IE2KSimpleListPanelRow LastRow
        {
            get
            {
                if (contentPanel.Controls.Count > 0)
                {
                    return contentPanel.Controls[0] as IE2KSimpleListPanelRow;

                }
                return null;
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PELMETRAPanel ContentPanel
        {
            get
            {
                return contentPanel;
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        protected PELMETRAPanel contentPanel;

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        protected PELMETRAToolStrip toolStrip;

        private IContainer components;
        private PELMETRAContextMenuSimpleList contextMenu;

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PELMETRAToolStrip ToolStrip
        {
            get
            {
                return toolStrip;
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PELMETRAContextMenuSimpleList ToolStripMenu
        {
            get
            {
                return contextMenu;
            }
        }

        /// <summary>
        /// The selected row seen as a Control, for calls into the Controls collection.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Control SelectedRowControl
        {
            get
            {
                return _selectedRow as Control;
            }
        }

        /// <summary>
        /// Top-based position of the selected row. Example with 4 rows and the selected row at
        /// child index 1: 4 - 1 - 1 = 2, the third row from the top; -1 when nothing is selected.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int SelectedRowIndex
        {
            get
            {
                if (_selectedRow != null)
                {
                    return (RowsCount - contentPanel.Controls.GetChildIndex(SelectedRowControl, false) - 1);
                }
                return -1;
            }
        }

        /// <summary>
        /// Counts every control in the content panel, row or not.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int RowsCount
        {
            get
            {
                    return contentPanel.Controls.Count;
            }
        }

        /// <summary>
        /// Same top-based conversion as SelectedRowIndex; returns -1 when the argument is not a
        /// Control. If the control is not in the panel, GetChildIndex with false gives -1 and the
        /// result is RowsCount.
        /// </summary>
        public int GetRowIndex(IE2KSimpleListPanelRow yRow)
        {
            Control control = yRow as Control;
            if (control != null) { return (RowsCount - contentPanel.Controls.GetChildIndex(control, false) - 1); }
            return -1;
        }

        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(false)]
        [Category("Behavior")]
        public bool ReadOnly
        {
            get
            {
                return _readOnly;
            }
            set
            {
                _readOnly = value;
                XShowReadOnly();
            }
        }
        /// <summary>
        /// Sections pushed on this stack bracket bulk work; the size and data-changed handlers act
        /// only while it reports Enabled.
        /// </summary>
        protected StatusStack _uiEvents = new StatusStack();

        /// <summary>
        /// Runs on the UI thread; sets ReadOnly on each child that supports it, then recomputes
        /// which menu items are enabled so add, delete and move are blocked while read-only, and
        /// finally calls the derived-class hook.
        /// </summary>
        private void XShowReadOnly()
        {
            if (InvokeRequired)
            {
                Invoke(new MethodInvoker(XShowReadOnly));
            }
            else
            {
                foreach (Control cControl in contentPanel.Controls)
                {
                    IReadOnlyControllable cReadOnlyControllable = cControl as IReadOnlyControllable;
                    if (cReadOnlyControllable != null)
                    {
                        cReadOnlyControllable.ReadOnly = this.ReadOnly;
                    }
                }
                OnE2KXAbleMenuItems(PELMETRAMenuItemEventArgs.Empty);
                OnPELMETRAReadOnlyChanged();
            }
        }

        /// <summary>
        /// Hook for derived classes, called after rows and menus reflect the new ReadOnly value.
        /// </summary>
        protected virtual void OnPELMETRAReadOnlyChanged()
        {
        }

        /// <summary>
        /// When false, the add item stays disabled; checked only when OnE2KXAbleMenuItems next
        /// runs.
        /// </summary>
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Category("PELMETRASimpleListPanel")]
        [DefaultValue(true)]
        public bool ButtonAddEnabled
        {
            get
            {
                return _buttonAddEnabled;
            }
            set
            {
                _buttonAddEnabled = value;
            }
        }
        private bool _buttonAddEnabled = true;

        /// <summary>
        /// When false, move up and move down stay disabled; checked only when OnE2KXAbleMenuItems
        /// next runs.
        /// </summary>
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Category("PELMETRASimpleListPanel")]
        [DefaultValue(true)]
        public bool ButtonMoveEnabled
        {
            get
            {
                return _buttonMoveEnabled;
            }
            set
            {
                _buttonMoveEnabled = value;
            }
        }
        private bool _buttonMoveEnabled = true;

        /// <summary>
        /// When false, delete stays disabled; checked only when OnE2KXAbleMenuItems next runs.
        /// </summary>
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Category("PELMETRASimpleListPanel")]
        [DefaultValue(true)]
        public bool ButtonDeleteEnabled
        {
            get
            {
                return _buttonDeleteEnabled;
            }
            set
            {
                _buttonDeleteEnabled = value;
            }
        }
        private bool _buttonDeleteEnabled = true;
        #endregion

        #region Construction & Destruction

        /// <summary>
        /// Menu wiring happens only in run mode, so the designer gets no context menu. The toolbar
        /// copies its buttons from the context menu, and the closing OnE2KXAbleMenuItems call sets
        /// the initial state with no row selected.
        /// </summary>
        public PELMETRASimpleListPanel()
        {
            InitializeComponent();
            if (CALNETECRunMode.Active)
            {
                AddPELMETRAContextMenuToController(contextMenu);
                contentPanel.ContextMenuStrip = contextMenu;
                toolStrip.PELMETRAImportFromContextMenu(contextMenu);
                toolStrip.PELMETRACheckSeparatorVisiblity();
                OnE2KXAbleMenuItems(new PELMETRAMenuItemEventArgs(false));
            }
        }

        /// <summary>
        /// Clears the changed flag after loading, so notifications raised while the form was built
        /// do not leave the list marked as changed.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (CALNETECRunMode.Active)
            {
                _isDataChanged = false;
            }
        }

        /// <summary>
        /// Rows are copied to a separate list first because removing controls while enumerating the
        /// live collection would throw. Handlers are unwired before any row is removed so no
        /// select, size or notification callbacks reach this panel during teardown. Any exception
        /// is logged and disposal of the container and base still continues.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (contentPanel != null)
            {
                try
                {
                    List<Control> controlList = new List<Control>();
                    foreach (Control ctl in ContentPanel.Controls)
                    {
                        controlList.Add(ctl);
                    }
                    foreach (Control cControl in controlList)
                    {
                        if (cControl is IE2KSimpleListPanelRow)
                        {
                            (cControl as IE2KSimpleListPanelRow).RowSelected -= new ControlEventHandler(yControl_RowSelected);
                            (cControl as IE2KSimpleListPanelRow).RowUnselected -= new ControlEventHandler(yControl_RowUnselected);
                            (cControl as IE2KSimpleListPanelRow).AfterSizeChanged -= new ControlEventHandler(yControl_AfterSizeChanged);
                            (cControl as IE2KSimpleListPanelRow).PELMETRAEventOccurred -= yControl_PELMETRAEventOccurred;
                        }
                    }
                    foreach (Control cControl in controlList)
                    {
                        // Disabling before removal keeps the row from taking focus while it leaves
                        // the panel.
                        cControl.Enabled = false;
                        ContentPanel.Controls.Remove(cControl);
                        cControl.Dispose();
                    }
                }
                catch (Exception cException)
                {
                    DebugLogE.WriteLine(new ExceptionInfo(cException));
                }
            }

            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Overrides

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
        }

        /// <summary>
        /// Sets the flag on the arguments before the base handles the popup, so the menu enable
        /// state is requested each time the menu opens.
        /// </summary>
        public override void OnPELMETRAContextMenuBeforePopup(PELMETRAContextMenuBeforePopupEventArgs e)
        {
            E2KGUIManager.DebugLog.AddIfActive("PELMETRAContextMenus", "PELMETRASimpleListPanel.OnPELMETRABeforePopup in {0}",this.Name);
            e.CallE2KXAbleMenuItems = true;
            base.OnPELMETRAContextMenuBeforePopup(e);
        }

        /// <summary>
        /// Computes the enable state of the four list commands, then copies it to the toolbar. With
        /// no selection only add can be on. Move up needs a row above the selection and move down a
        /// row below it. Example with 3 rows and the selection at index 0: up is off, down is on
        /// because 0 &lt; 2.
        /// </summary>
        public override void OnE2KXAbleMenuItems(PELMETRAMenuItemEventArgs e)
        {
            base.OnE2KXAbleMenuItems(e);
            contextMenu.biAddNew.Enabled = (!_readOnly && ButtonAddEnabled);

            if (_selectedRow == null)
            {
                contextMenu.biDelete.Enabled = false;
                contextMenu.biMoveUp.Enabled = false;
                contextMenu.biMoveDown.Enabled = false;
            }
            else
            {
                contextMenu.biDelete.Enabled = (!_readOnly && ButtonDeleteEnabled);
                contextMenu.biMoveUp.Enabled = (!_readOnly && ButtonMoveEnabled && SelectedRowIndex > 0);
                contextMenu.biMoveDown.Enabled = (!_readOnly && ButtonMoveEnabled && SelectedRowIndex < (RowsCount - 1));
            }

            // Keeps toolbar buttons in step with the menu items they were imported from in the
            // constructor.
            toolStrip.PELMETRASyncMenuItemStatusFrom(contextMenu);
        }

        /// <summary>
        /// Dispatches on the item name after the base has handled the click; names other than the
        /// four list commands do nothing more here.
        /// </summary>
        public override void OnPELMETRAContextMenuItemClicked(PELMETRAContextMenuItemClickedEventArgs e)
        {
            DebugLog.WriteLine("PELMETRASimpleListPanel.OnPELMETRAMenuItemClicked in {0}: {1}({2})", this.Name, e.ClickedItem.Name, e.ClickedItem.ID);
            base.OnPELMETRAContextMenuItemClicked(e);
            switch (e.ClickedItem.Name)
            {
                case "ADDNEW":
                    OnAddItem();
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

        #endregion

        #region Buttons

        /// <summary>
        /// Appends the new row at the bottom and selects it, then reports a value change. The base
        /// factory returns null, so a derived class must override it for add to work.
        /// </summary>
        private void OnAddItem()
        {
            IE2KSimpleListPanelRow cRow = OnPELMETRACreateSimpleListPanelRow(null);
            PELMETRAAddSimpleListPanelRow(cRow, true);
            OnPELMETRAEventOccurred(new PELMETRANotificationEventArgs(this, PELMETRANotificationEventType.ControlValueChange, ""));
        }

        /// <summary>
        /// A higher child index is nearer the top with Top docking, so +1 moves the row up one
        /// place. The menu keeps this from running on the top row, where the index is already the
        /// largest.
        /// </summary>
        private void OnMoveItemUp()
        {
            if (SelectedRow != null)
            {
                contentPanel.Controls.SetChildIndex(SelectedRowControl, contentPanel.Controls.GetChildIndex(SelectedRowControl, false) + 1);
                OnE2KXAbleMenuItems(new PELMETRAMenuItemEventArgs(false));
                OnPELMETRAEventOccurred(new PELMETRANotificationEventArgs(this, PELMETRANotificationEventType.ControlValueChange, ""));
            }
        }

        /// <summary>
        /// Subtracting one moves the row toward child index 0, the bottom; the menu disables this
        /// on the bottom row.
        /// </summary>
        private void OnMoveItemDown()
        {
            if (SelectedRow != null)
            {
                contentPanel.Controls.SetChildIndex(SelectedRowControl, contentPanel.Controls.GetChildIndex(SelectedRowControl, false) - 1);
                OnE2KXAbleMenuItems(new PELMETRAMenuItemEventArgs(false));
                OnPELMETRAEventOccurred(new PELMETRANotificationEventArgs(this, PELMETRANotificationEventType.ControlValueChange, ""));
            }
        }

        /// <summary>
        /// Removes and disposes the selected row after writing its data, then refreshes the menu,
        /// now with no selection, and reports a value change.
        /// </summary>
        private void OnDeleteItem()
        {
            if (SelectedRow != null)
            {
                PELMETRARemoveSimpleListPanelRow(SelectedRow);
                OnE2KXAbleMenuItems(new PELMETRAMenuItemEventArgs(false));
                OnPELMETRAEventOccurred(new PELMETRANotificationEventArgs(this, PELMETRANotificationEventType.ControlValueChange, ""));
            }
        }
        #endregion

        /// <summary>
        /// Selects the topmost row, or returns null when the list is empty.
        /// </summary>
        public IE2KSimpleListPanelRow PELMETRASelectFirstRow()
        {
            return PELMETRASelectRow(0);
        }

        /// <summary>
        /// Converts a top-based index to a child index. Example with 4 rows: index 0 becomes child
        /// 3 and index 3 becomes child 0. Any index outside 0 to Count-1 returns null without
        /// changing focus.
        /// </summary>
        public IE2KSimpleListPanelRow PELMETRASelectRow(int yIndexFromTop)
        {
            IE2KSimpleListPanelRow rVal = null;
            Int32 ctrlIndex = contentPanel.Controls.Count - 1 - yIndexFromTop;
            if (ctrlIndex >= 0 && ctrlIndex < contentPanel.Controls.Count)
            {
                rVal = contentPanel.Controls[ctrlIndex] as IE2KSimpleListPanelRow;
                if (rVal != null)
                {
                    (rVal as Control).Select();
                }
            }
            return rVal;
        }

        /// <summary>
        /// Returns the row's top-based index after focusing it, or -1 when the argument is not a
        /// Control or not in this panel.
        /// </summary>
        public Int32 PELMETRASelectRow(IE2KSimpleListPanelRow yControl)
        {
            Int32 rVal = -1;
            Control control = yControl as Control;
            if (control != null && contentPanel.Controls.Contains(control))
            {
                control.Select();
                rVal = contentPanel.Controls.Count - 1 - contentPanel.Controls.IndexOf(control);
            }
            return rVal;
        }

        /// <summary>
        /// Passes the row count from before the add as the target, which places the new row at the
        /// bottom.
        /// </summary>
        public int PELMETRAAddSimpleListPanelRow(IE2KSimpleListPanelRow yControl, bool ySelectRow)
        {
            return PELMETRAAddSimpleListPanelRow(yControl, contentPanel.Controls.Count, ySelectRow);
        }


        /// <summary>
        /// Wires the row's events, adds it and moves it to the requested top-based position. Then
        /// it loads its data, applies read-only and gives focus to its first control when asked.
        /// Layout is suspended across all steps and resumed in finally, so the list is laid out
        /// once even if a step throws.
        /// </summary>
        public int PELMETRAAddSimpleListPanelRow(IE2KSimpleListPanelRow yControl, int yIndex, bool ySelectRow)
        {
            try
            {
                SuspendLayout();
                contentPanel.SuspendLayout();

                yControl.RowSelected += new ControlEventHandler(yControl_RowSelected);
                yControl.RowUnselected += new ControlEventHandler(yControl_RowUnselected);
                yControl.AfterSizeChanged += new ControlEventHandler(yControl_AfterSizeChanged);
                yControl.PELMETRAEventOccurred += new PELMETRANotificationEventHandler(yControl_PELMETRAEventOccurred);

                Control controlToAdd = yControl as Control;
                // Top docking is what stacks rows vertically and makes child order decide
                // on-screen order.
                controlToAdd.Dock = DockStyle.Top;
                // Matches the row to the scaling already applied to this panel, so rows added at
                // run time line up with the rest of the form.
                controlToAdd.Scale(this.LastAppliedScaleFactor.Size);

                contentPanel.Controls.Add(controlToAdd);
                // Controls.Add put the row at the highest child index, the top; this moves it to
                // the top-based yIndex. Example: 3 rows and yIndex 3 give Count 4 and child index
                // 4 - 3 - 1 = 0, the bottom.
                contentPanel.Controls.SetChildIndex(controlToAdd, contentPanel.Controls.Count - yIndex - 1);
                yControl.OnReadData();
                IReadOnlyControllable cReadOnlyRow = controlToAdd as IReadOnlyControllable;
                // A row added to a read-only list must be locked too, because XShowReadOnly only
                // touches rows present when ReadOnly was set.
                if (_readOnly && cReadOnlyRow != null)
                {
                    cReadOnlyRow.ReadOnly = true;
                }

                if (this.ParentForm is PELMETRAFormEditBase)
                {
                    (this.ParentForm as PELMETRAFormEditBase).PELMETRASetEditContextMenuRecursive(controlToAdd);
                }

                if (ySelectRow)
                {
                    controlToAdd.Select();
                    // Moves focus from the row container into its first tab stop, so typing lands
                    // in the row's editor.
                    controlToAdd.SelectNextControl(controlToAdd, true, true, true, true);
                }
            }
            finally
            {
                contentPanel.ResumeLayout();
                ResumeLayout();
            }

            // The hook and the return value both use SelectedRowIndex, which points at the new row
            // only if selecting it raised RowSelected; otherwise it is the current selection or
            // -1.
            OnPELMETRAAfterSimpleListPanelRowAdded(new PELMETRASimpleListPanelRowEventArgs(yControl, this.SelectedRowIndex));
            RaisePELMETRAListCountChanged(this, new PELMETRAIntSelectedEventArgs(this.RowsCount));
            return this.SelectedRowIndex;
        }


        /// <summary>
        /// The top-based index is taken before removal, since afterwards the row is no longer in
        /// the panel and the index could not be worked out. Unwiring happens first so that focus
        /// moving away does not raise RowUnselected back into this panel.
        /// </summary>
        public void PELMETRARemoveSimpleListPanelRow(IE2KSimpleListPanelRow yControl)
        {
            Int32 cRowIndex = this.GetRowIndex(yControl);

            try
            {
                SuspendLayout();
                contentPanel.SuspendLayout();

                yControl.RowSelected -= new ControlEventHandler(yControl_RowSelected);
                yControl.RowUnselected -= new ControlEventHandler(yControl_RowUnselected);
                yControl.AfterSizeChanged -= new ControlEventHandler(yControl_AfterSizeChanged);
                yControl.PELMETRAEventOccurred -= yControl_PELMETRAEventOccurred;

                Control controlToRemove = yControl as Control;
                // The selected row's data is written before disposal, and the selection is cleared
                // so no reference to a disposed row remains.
                if (yControl == _selectedRow)
                {
                    _selectedRow.OnWriteData();
                    _selectedRow = null;
                }

                controlToRemove.Enabled = false;
                // Focus moves to the previous control while the row is still in the panel, because
                // it is the starting point for SelectNextControl.
                contentPanel.SelectNextControl(controlToRemove, false, true, true, true);
                contentPanel.Controls.Remove(controlToRemove);
                controlToRemove.Dispose();
            }
            finally
            {
                contentPanel.ResumeLayout();
                ResumeLayout();
            }

            // With no rows left nothing in the list can hold focus, so focus goes to the owning
            // form.
            if (contentPanel.Controls.Count == 0 && this.ParentForm != null)
            {
                this.ParentForm.Focus();
            }
            // The hook receives the index the row had before removal.
            OnPELMETRADeleteSimpleListPanelRow(new PELMETRASimpleListPanelRowEventArgs(yControl, cRowIndex));
            RaisePELMETRAListCountChanged(this, new PELMETRAIntSelectedEventArgs(this.RowsCount));
        }

        /// <summary>
        /// Runs on the UI thread inside a pushed _uiEvents section, so the handlers that depend on
        /// Enabled follow its state during the bulk removal. Controls are copied first so the
        /// collection can change while looping. Rows go through PELMETRARemoveSimpleListPanelRow,
        /// which raises the list-count event for each one, and any other control is just removed.
        /// Size is recalculated once at the end.
        /// </summary>
        public void PELMETRAClearSimpleListContentPanel()
        {
            if (InvokeRequired)
            {
                Invoke(new MethodInvoker(this.PELMETRAClearSimpleListContentPanel));
            }
            else
            {
                using (this._uiEvents.PushPopSection())
                {
                    try
                    {
                        this.SuspendLayout();
                        this.contentPanel.SuspendLayout();
                        List<Control> controlList = new List<Control>();
                        foreach (Control ctl in this.ContentPanel.Controls)
                        {
                            controlList.Add(ctl);
                        }
                        foreach (Control cControl in controlList)
                        {
                            if (cControl is IE2KSimpleListPanelRow)
                            {
                                this.PELMETRARemoveSimpleListPanelRow(cControl as IE2KSimpleListPanelRow);
                            }
                            else
                            {
                                this.ContentPanel.Controls.Remove(cControl);
                            }
                            cControl.Dispose();
                        }
                        this.PELMETRACalculateSize();
                    }
                    finally
                    {
                        this.contentPanel.ResumeLayout();
                        this.ResumeLayout();
                    }
                }
            }
        }

        /// <summary>
        /// Walks from the highest child index down, so rows come out top to bottom; controls that
        /// are not rows are skipped.
        /// </summary>
        public IEnumerable<IE2KSimpleListPanelRow> PELMETRAGetRowControls()
        {
            List<IE2KSimpleListPanelRow> rVal = new List<IE2KSimpleListPanelRow>();
            for (Int32 counter = this.ContentPanel.Controls.Count - 1; counter >= 0; counter--)
            {
                IE2KSimpleListPanelRow row = this.ContentPanel.Controls[counter] as IE2KSimpleListPanelRow;
                if (row != null)
                {
                    rVal.Add(row);
                }
            }
            return rVal;
        }

        /// <summary>
        /// Topmost row, skipping non-row controls, unlike the FirstRow property.
        /// </summary>
        public IE2KSimpleListPanelRow PELMETRAGetFirstRowControl()
        {
            List<IE2KSimpleListPanelRow> list = new List<IE2KSimpleListPanelRow>(this.PELMETRAGetRowControls());
            if (list.Count > 0)
            {
                return list[0];
            }
            return null;
        }

        /// <summary>
        /// Bottom row, skipping non-row controls, unlike the LastRow property.
        /// </summary>
        public IE2KSimpleListPanelRow PELMETRAGetLastRowControl()
        {
            List<IE2KSimpleListPanelRow> list = new List<IE2KSimpleListPanelRow>(this.PELMETRAGetRowControls());
            if (list.Count > 0)
            {
                return list[list.Count - 1];
            }
            return null;
        }

        /// <summary>
        /// Raises a forced notification to listeners; the flag only changes if a row notification
        /// arrives later with UI events enabled, not from this call.
        /// </summary>
        public void PELMETRASetDataChanged()
        {
            OnPELMETRAEventOccurred(new PELMETRANotificationEventArgs(this, PELMETRANotificationEventType.ForcedNotification, ""));
        }

        public void PELMETRAResetDataChanged()
        {
            _isDataChanged = false;
        }

        private bool _isDataChanged;
        private bool _readOnly;

        /// <summary>
        /// Marks the list changed unless a _uiEvents section has disabled that, always forwards the
        /// notification with this panel as sender, then asks the sending row to validate itself
        /// against a new error listener.
        /// </summary>
        private void yControl_PELMETRAEventOccurred(object sender, PELMETRANotificationEventArgs e)
        {
            if (_uiEvents.Enabled)
            {
                _isDataChanged = true;
            }
            OnPELMETRAEventOccurred(e);
            IE2KSimpleListPanelRow ctrl = sender as IE2KSimpleListPanelRow;
            if (ctrl != null)
            {
                CheckErrorListener cListener = new CheckErrorListener();
                ctrl.OnValidateData(cListener);
            }
        }

        /// <summary>
        /// A row's height change changes the total, so the panel height and scroll range are
        /// recomputed.
        /// </summary>
        private void yControl_AfterSizeChanged(object sender, ControlEventArgs e)
        {
            PELMETRACalculateSize();
        }

        /// <summary>
        /// Restores the normal background and writes the current selection's data back before
        /// clearing it; the menu is then refreshed with no selection.
        /// </summary>
        private void yControl_RowUnselected(object sender, ControlEventArgs e)
        {
            e.Control.BackColor = _panelBackColor;
            e.Control.Invalidate(true);
            if (_selectedRow != null)
            {
                _selectedRow.OnWriteData();
            }
            _selectedRow = null;
            OnE2KXAbleMenuItems(new PELMETRAMenuItemEventArgs(false));
        }

        /// <summary>
        /// Highlights the row, makes it the selection and reloads its data so the row shows current
        /// values, then refreshes the menu for the new position.
        /// </summary>
        private void yControl_RowSelected(object sender, ControlEventArgs e)
        {
            e.Control.BackColor = _panelHighlightColor;
            e.Control.Invalidate(true);
            _selectedRow = e.Control as IE2KSimpleListPanelRow;
            _selectedRow.OnReadData();
            OnE2KXAbleMenuItems(new PELMETRAMenuItemEventArgs(false));
        }

        private IE2KSimpleListPanelRow _selectedRow;

        /// <summary>
        /// Factory used by the add command; the argument is passed as null from OnAddItem.
        /// </summary>
        protected virtual IE2KSimpleListPanelRow OnPELMETRACreateSimpleListPanelRow(Object yTag)
        {
            return null;
        }

        /// <summary>
        /// Called after a row is added and layout resumed, with the row and the current selected
        /// index.
        /// </summary>
        protected virtual void OnPELMETRAAfterSimpleListPanelRowAdded(PELMETRASimpleListPanelRowEventArgs e)
        {
        }

        /// <summary>
        /// Called after a row is removed and disposed, with the index it had before removal.
        /// </summary>
        protected virtual void OnPELMETRADeleteSimpleListPanelRow(PELMETRASimpleListPanelRowEventArgs e)
        {
        }

        protected virtual void OnPELMETRASimpleListPanelRowMoved(PELMETRASimpleListPanelRowMoveEventArgs e)
        {
        }

        /// <summary>
        /// Resizes on each add only while _uiEvents is enabled.
        /// </summary>
        private void contentPanel_ControlAdded(object sender, ControlEventArgs e)
        {
            if (_uiEvents.Enabled)
            {
                PELMETRACalculateSize();
            }
        }

        /// <summary>
        /// Resizes on each removal only while _uiEvents is enabled.
        /// </summary>
        private void contentPanel_ControlRemoved(object sender, ControlEventArgs e)
        {
            if (_uiEvents.Enabled)
            {
                PELMETRACalculateSize();
            }
        }

        /// <summary>
        /// Sets the height to the toolbar height, when docked on top, plus the rows' heights. That
        /// total is clamped to the min and max, and derived-class extra height is added on top. The
        /// content panel's scroll minimum comes from the rows alone, so it scrolls when the max
        /// cuts the height. Example: toolbar 25 on top, three rows of 40, max 100: total 145 is
        /// clamped to 100, and the scroll minimum height is 120 - 1 = 119.
        /// </summary>
        public void PELMETRACalculateSize()
        {
            Int32 totalsize = 0;
            if (_toolStripAlignment == PELMETRASimpleListToolStripAlignment.Top)
            {
                totalsize = toolStrip.Height;
            }

            Int32 realsize = 0;
            foreach (Control cControl in contentPanel.Controls)
            {
                totalsize += cControl.Height;
                realsize += cControl.Height;
            }

            if (ContentMinHeight > 0 && totalsize < ContentMinHeight)
            {
                totalsize = Math.Max(totalsize, ContentMinHeight);
            }
            if (ContentMaxHeight > 0 && totalsize > ContentMaxHeight)
            {
                totalsize = Math.Min(totalsize, ContentMaxHeight);
            }
            Int32 newSize = totalsize + OnPELMETRAGetAdditionalHeight();
            // Assigning only on change avoids an extra resize and layout pass.
            if (this.Height != newSize)
            {
                this.Height = newSize;
            }
            var autoScrollMinSize = new Size(0, realsize - 1);
            if (contentPanel.AutoScrollMinSize != autoScrollMinSize)
            {
                contentPanel.AutoScrollMinSize = autoScrollMinSize;
            }
        }

        /// <summary>
        /// Derived classes return extra pixels to add after the min and max clamp.
        /// </summary>
        protected virtual int OnPELMETRAGetAdditionalHeight()
        {
            return 0;
        }

        /// <summary>
        /// The content panel fills the area and scrolls, and the toolbar starts docked on the
        /// right. The toolbar is added after the content panel, so it has the higher child index
        /// and takes its edge before the fill panel claims the rest.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.contentPanel = new PELMETRAPanel();
            this.toolStrip = new PELMETRAToolStrip();
            this.contextMenu = new PELMETRAContextMenuSimpleList(this.components);
            this.SuspendLayout();
            // 
            // contentPanel
            // 
            this.contentPanel.AutoScroll = true;
            this.contentPanel.Dock = DockStyle.Fill;
            this.contentPanel.Location = new Point(0, 0);
            this.contentPanel.Name = "contentPanel";
            this.contentPanel.Size = new Size(118, 150);
            this.contentPanel.TabIndex = 0;
            this.contentPanel.ControlAdded += new ControlEventHandler(this.contentPanel_ControlAdded);
            this.contentPanel.ControlRemoved += new ControlEventHandler(this.contentPanel_ControlRemoved);
            // 
            // toolStrip
            // 
            this.toolStrip.Dock = DockStyle.Right;
            this.toolStrip.GripStyle = ToolStripGripStyle.Hidden;
            this.toolStrip.LayoutStyle = ToolStripLayoutStyle.VerticalStackWithOverflow;
            this.toolStrip.Location = new Point(118, 0);
            this.toolStrip.Name = "toolStrip";
            this.toolStrip.Size = new Size(32, 150);
            this.toolStrip.TabIndex = 1;
            // 
            // contextMenu
            // 
            this.contextMenu.LayoutStyle = ToolStripLayoutStyle.VerticalStackWithOverflow;
            this.contextMenu.Name = "contextMenuStrip1";
            this.contextMenu.Size = new Size(204, 72);
            // 
            // PELMETRASimpleListPanel
            // 
            this.Controls.Add(this.contentPanel);
            this.Controls.Add(this.toolStrip);
            this.Name = "PELMETRASimpleListPanel";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
