/*
 * Implements a drop-down control whose popup is a details-view ListView filled from an
 * AnnotatedList, with single-line, multi-select or checkbox selection. Data reaches the list from
 * DataSource, or from a DataSourceNeeded handler or InitializeDataSource override while the source
 * is marked dirty. FillListViewWithData rebuilds items, columns and popup size only when
 * _datasourcechanged is set, and on every pass it mirrors the control's Text back into list
 * selections. The reverse path, from clicks, checks and arrow keys, rebuilds Text by joining item
 * texts with MultiSelectSeparator. Typed characters build a short-lived match key, and a one-shot
 * timer uses it to jump to the next item whose name starts with that key.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Text;
using System.Threading;
using System.Timers;
using System.Windows.Forms;

using CALNETEC.Common;
using CALNETEC.Common.Delegates;
using CALNETEC.Windows.Forms.Tools;

namespace CALNETEC.Windows.Forms {
    /// <summary>
    /// By default the popup is a Panel hosting a docked ListView. If PopupControl is replaced by
    /// the caller's own ListView, the next rebuilding fill disposes the panel and takes over that
    /// ListView.
    /// </summary>
    [
     Designer(typeof(ListViewDropDownBaseDesigner), typeof(IDesigner)),
     ToolboxBitmap(typeof(ListViewDropDown), "ToolboxBitmaps.ListViewDropDown.bmp")
    ]
    public class ListViewDropDown : CALNETEC.Windows.Forms.Tools.ComboDropDown, IDropDownEventNotifier, System.ComponentModel.ISupportInitialize {
        /// <summary>
        /// The window opens with the first character of a new key and is not extended by later
        /// ones. For example, typing "a" then "b" within 500 ms searches for "AB", but a third key
        /// 600 ms after the first starts a new key holding only that character.
        /// </summary>
        public const int MatchKeyMaximumAgeMilliSeconds = 500;

        /// <summary>
        /// These are identity keys into the component's Events list. Each event has its own
        /// instance, so handler lookups for different events never mix.
        /// </summary>
        private object _eventKeyDataSourceNeeded = new object();
        private object _eventKeyCheckChangeCommitted = new object();
        private object _eventKeyKeyPreview = new object();
        private object _eventKeyKeyCharPreview = new object();

        /// <summary>
        /// These item fonts are created and owned here, and are disposed in OnFontChanged and
        /// Dispose. Each style has one shared instance, so refilling the list does not allocate a
        /// font per item.
        /// </summary>
        private System.Drawing.Font _boldItemFont, _regularItemFont;
        /// <summary>
        /// This is true when the panel's Font is the very object _regularItemFont. While it is
        /// true, that font must not be disposed, because the panel still draws with it.
        /// </summary>
        private bool _regularItemFontUsedForPanel;
        private string _matchKey = "";
        /// <summary>
        /// This is the time after which the next typed character discards _matchKey and starts a
        /// new one. MinValue makes the first keystroke always start fresh.
        /// </summary>
        private DateTime _matchKeyLimit = DateTime.MinValue;
        AnnotatedList _datasource;
        string _columnHeaders = "Name,Beschreibung";
        string _columnWidths = "";
        int _popupheight = 0;
        /// <summary>
        /// This holds the text-box width that column widths were last computed for. It is -1 until
        /// SizeListViewHeaders has run, so the first non-rebuilding fill always sizes the columns.
        /// </summary>
        int _resizedWithOfTextBox = -1;
        private int WidthOfTextBox { get { return Width - this.WidthOfScrollBar; } }
        /// <summary>
        /// The reserved width is the vertical scroll bar plus the 3D border plus 2 pixels. For
        /// example, a 17-pixel scroll bar and a 2-pixel border reserve 21 pixels, so a
        /// 200-pixel-wide control gives the first column 179.
        /// </summary>
        private int WidthOfScrollBar { get { return SystemInformation.VerticalScrollBarWidth + SystemInformation.Border3DSize.Width + 2; } }
        /// <summary>
        /// This counter stops FillListViewWithData from calling ShowPopup again while a ShowPopup
        /// it started is still running.
        /// </summary>
        int _preventShowPopup = 0;
        protected Panel _panelListView = null;
        ListView _listView = null;
        int _maxDropDownItems = 15;
        string _defaulttext = "";
        string _separator = ",";
        ColumnHeaderStyle _headerstyle = ColumnHeaderStyle.None;
        ListViewSelectStyle _selection = ListViewSelectStyle.SingleLine;
        bool _scrollable = true;
        int _maxwidth = 0;
        bool _gridlines = false;
        bool _autoSizeColumnWidthByContent = true;
        bool _nothingSelectedItemVisible = false;
        string _tooltiptext = "";
        string _tooltipheader = "";
        ToolTip _tooltip;
        /// <summary>
        /// This is set once the ListView event handlers have been attached, so that later fills do
        /// not subscribe them a second time.
        /// </summary>
        bool _eventstrapped = false;
        /// <summary>
        /// When set, the next fill rebuilds items, columns and popup size. It is raised by the
        /// DataSource setter, by font changes and by the NothingSelected properties, and it is
        /// cleared only after a rebuild.
        /// </summary>
        bool _datasourcechanged = true;
        /// <summary>
        /// The flag starts true, so the first EnsureDataSource asks for data. Only the DataSource
        /// setter clears it.
        /// </summary>
        bool _dataSourceDirty = true;
        /// <summary>
        /// This is the tag of the item currently shown in Text, kept beside Text so that
        /// GetSelectedTag can still resolve it when Text alone does not identify an item.
        /// </summary>
        object _selectedTag = null;
        /// <summary>
        /// This re-entrancy counter for EnsureDataSource stops a DataSourceNeeded handler that
        /// indirectly calls back into this control from raising the event again.
        /// </summary>
        int _preventInitializingDataSource = 0;
        System.Timers.Timer _timerProcessCmdKey;
        /// <summary>
        /// This holds the characteristic key of the font the current items were built with.
        /// OnFontChanged compares it with the new font to decide whether items must be rebuilt; it
        /// is null when the items live in an external ListView.
        /// </summary>
        string _fontKeyFilledLVIs = null;
        /// <summary>
        /// These hold a snapshot of Text and the selected tag, taken when the list drops down.
        /// OnPopupClosed compares against it to raise one commit for all the checks or selections
        /// made while the list was open.
        /// </summary>
        object _checkBoxMerkeTag = null;
        string _checkBoxMerkeText = "";

        /// <summary>
        /// Builds the internal panel with a docked ListView and installs it as the popup. It then
        /// prepares the one-shot search timer, fixes the style to DropDownList and hooks the popup
        /// event so focus moves into the list when it opens.
        /// </summary>
        public ListViewDropDown() {
            _panelListView = new Panel();
            _panelListView.Name = "_panelListView";
            _panelListView.GotFocus += new EventHandler(_panelListView_GotFocus);
            _listView = new ListView();
            _listView.Name = "_listView";
            _panelListView.Controls.Add(_listView);
            _listView.Dock = DockStyle.Fill;
            this.PopupControl = _panelListView;

            // With AutoReset false, each Start yields at most one Elapsed. Because no
            // SynchronizingObject is set, Elapsed runs on a thread-pool thread, which is why the
            // search path goes through Invoke-aware helpers.
            _timerProcessCmdKey = new System.Timers.Timer(50);
            _timerProcessCmdKey.AutoReset = false;
            _timerProcessCmdKey.Elapsed += new ElapsedEventHandler(_timerProcessCmdKey_Elapsed);

            FlatStyle = ComboFlatStyle.System;

            // This assignment goes to the base property directly, because the hiding DropDownStyle
            // setter below discards every value.
            base.DropDownStyle = ComboBoxStyle.DropDownList;
            this._tooltip = new ToolTip();

            this.PopupContainer.Popup += new EventHandler(PopupContainer_Popup);

        }

        /// <summary>
        /// This hides the base property so that designers and callers cannot leave DropDownList.
        /// Reads still report the base value.
        /// </summary>
        [DefaultValue(ComboBoxStyle.DropDownList), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
        public new ComboBoxStyle DropDownStyle {
            get { return base.DropDownStyle; }
            set { }
        }
        public void ShowPopupControl() {
            ShowPopup();
        }

        /// <summary>
        /// Handlers run from ProcessCmdKey before any other key handling. Setting Handled in the
        /// event arguments swallows the key entirely.
        /// </summary>
        public event KeyEventHandler KeyPreview {
            add { Events.AddHandler(this._eventKeyKeyPreview, value); }
            remove { Events.RemoveHandler(this._eventKeyKeyPreview, value); }
        }
        /// <summary>
        /// This is raised for each printable character before it is added to the match key. Setting
        /// Handled stops both the search and the base key processing.
        /// </summary>
        public event KeyPressEventHandler KeyCharPreview {
            add { Events.AddHandler(this._eventKeyKeyCharPreview, value); }
            remove { Events.RemoveHandler(this._eventKeyKeyCharPreview, value); }
        }
        /// <summary>
        /// This is raised by EnsureDataSource while the data source is dirty. A handler is expected
        /// to assign DataSource, which clears the dirty flag.
        /// </summary>
        public event EventHandler DataSourceNeeded {
            add { Events.AddHandler(this._eventKeyDataSourceNeeded, value); }
            remove { Events.RemoveHandler(this._eventKeyDataSourceNeeded, value); }
        }
        protected bool IsHookedDataSourceNeeded() {
            return Events[this._eventKeyDataSourceNeeded] != null;
        }
        protected virtual void OnDataSourceNeeded(object ySender, EventArgs yArgs) {
            EventHandler evt = Events[this._eventKeyDataSourceNeeded] as EventHandler;
            if(evt != null) {
                evt(ySender, yArgs);
            }
        }

        /// <summary>
        /// When the popup is the internal panel, this works out the regular-style font the items
        /// should use. If that font's characteristic key differs from the one the items were built
        /// with, it disposes the cached item fonts and refills.
        /// </summary>
        protected override void OnFontChanged(EventArgs e) {
            base.OnFontChanged(e);
            bool yRecreatePanelItems = false;
            string fontKey=null;
            if (_panelListView!=null && PopupControl == _panelListView) {
                // A regular control font is used by the panel as it is. Clearing the panel font
                // first detaches it from _regularItemFont, so that object can be disposed further
                // down when no longer needed.
                if (this.Font.Style == FontStyle.Regular) {
                    if (_panelListView.Font == this._regularItemFont) {
                        _panelListView.Font = null;
                    }
                    _panelListView.Font = this.Font;
                    _regularItemFontUsedForPanel = _panelListView.Font == this._regularItemFont;
                    fontKey = FontDisposer.GetFontCharacteristicKey(_panelListView.Font);
                    if (fontKey != _fontKeyFilledLVIs) {
                        yRecreatePanelItems = true;
                    }
                } else {
                    fontKey = FontDisposer.GetFontCharacteristicKeyByPrototype(this.Font, FontStyle.Regular);
                    if (fontKey != _fontKeyFilledLVIs) {
                        yRecreatePanelItems = true;
                    }
                    if (yRecreatePanelItems) {
                        System.Drawing.Font yDisposeRegular = this._regularItemFont;
                        _regularItemFont = new System.Drawing.Font(this.Font, FontStyle.Regular);
                        _panelListView.Font = this._regularItemFont;
                        _regularItemFontUsedForPanel = _panelListView.Font == this._regularItemFont;
                        // The old regular font is disposed only after the panel has switched to
                        // the new one, so the panel never holds a disposed font.
                        if (yDisposeRegular != null) { yDisposeRegular.Dispose(); }
                        fontKey = FontDisposer.GetFontCharacteristicKey(_regularItemFont);
                    }
                }
            }
            // The bold font is always rebuilt, because it was derived from the previous item font.
            // The regular font is kept only while the panel uses it.
            if (yRecreatePanelItems) {
                if (this._boldItemFont != null) { this._boldItemFont.Dispose(); }
                this._boldItemFont = null;
                if (!_regularItemFontUsedForPanel) {
                    if (this._regularItemFont != null) { this._regularItemFont.Dispose(); }
                    this._regularItemFont = null;
                }
                // With data present, setting _datasourcechanged forces a full rebuild, which
                // records the new font key itself. Without data, only the key is stored.
                if (DataSource != null) {
                    this._datasourcechanged = true;
                    FillListViewWithData(false);
                } else {
                    this._fontKeyFilledLVIs = fontKey;
                }
            }
        }

        [Browsable(false)]
        public AnnotatedList SelectedItems {
            get {
                if (_datasource != null && _listView != null) {
                    AnnotatedList yList = new AnnotatedList();
                    if (_listView.CheckBoxes) {
                        foreach (ListViewItem item in _listView.CheckedItems) {
                            yList.Add(new AnnotatedListItem(item.Text, item.SubItems[1].Text, item.Tag));
                        }
                    } else {
                        foreach (ListViewItem item in _listView.SelectedItems) {
                            yList.Add(new AnnotatedListItem(item.Text, item.SubItems[1].Text, item.Tag));
                        }
                    }
                    return yList;
                } else {
                    return new AnnotatedList();
                }
            }
        }

        [Browsable(false)]
        public ListView.ListViewItemCollection ListViewItems {
            get { return this._listView == null ? null : this._listView.Items; }
        }

        [Browsable(false)]
        public int SelectedIndex {
            get {
                if (_selection == ListViewSelectStyle.SingleLine) {
                    if (_listView != null && _listView.SelectedIndices.Count == 1) {
                        return _listView.SelectedIndices[0];
                    }
                }
                return -1;
            }
        }

        [
         Category("ListView"),
         Description("eine ListView, die anstelle der internen Listview verwendet wird, sämtliche Formatierungen müssen selbst vorgenommen werden"),
         DefaultValue(null)
        ]
        public override System.Windows.Forms.Control PopupControl {
            get { return base.PopupControl; }
            set { base.PopupControl = value; }
        }

        [
         Category("ListView"),
         Description("eine (meist mehrspaltige) DataSource"),
         DefaultValue(null)
        ]
        public AnnotatedList DataSource {
            // Assigning data clears the dirty flag, marks the list for rebuild and fills right
            // away. That fill shows the popup again only if the list is already dropped down.
            get { return this._datasource; }
            set {
                this._dataSourceDirty = false;
                this._datasource = value;
                this._datasourcechanged = true;
                this.OnListViewDropDown(EventArgs.Empty);
            }
        }

        [
         Category("ListView"),
         Description("Spaltennamen für die Listview, wenn leer : Spalte1,Spalte2..."),
         DefaultValue("Name,Beschreibung")
        ]
        public string ColumnHeaders {
            get { return this._columnHeaders; }
            set { _columnHeaders = value; }
        }

        [
         Category("ListView"),
         Description("Spaltenbreiten für die Listview mit Beistrich getrennt; Wenn ausgelassen oder 0, bei Spalte1=die Texboxbreite,sonst die maximale Inhalts bzw. die Column-Caption Länge"),
         DefaultValue("")]
        public string ColumnWidths {
            get { return this._columnWidths; }
            set { this._columnWidths = value; }
        }

        [
         Category("ListView"),
         Description("die Höhe des ListView-Forms, wenn 0 dann wird autosize versucht"),
         DefaultValue(0)
        ]
        public int PopupHeight {
            get { return this._popupheight; }
            set { this._popupheight = value; }
        }

        [
         Category("ListView"),
         Description("maximale Anzahl der DropDown-Elemente, wenn 0 dann wird autosize versucht"),
         DefaultValue(15)
        ]
        public int MaxDropDownItems {
            get { return this._maxDropDownItems; }
            set { this._maxDropDownItems = value; }
        }

        [
         Category("ListView"),
         Description("die Art wie der Listviewheader anzuzeigen ist"),
         DefaultValue(ColumnHeaderStyle.None)
        ]
        public ColumnHeaderStyle ColumnHeaderStyle {
            get { return this._headerstyle; }
            set { this._headerstyle = value; }
        }

        [
         Category("ListView"),
         Description("die Art der Auswahl von Items aus der ListView"),
         DefaultValue(ListViewSelectStyle.SingleLine)
        ]
        public ListViewSelectStyle ListViewSelection {
            // Changing the mode updates the ListView's MultiSelect and CheckBoxes flags at once.
            // Items and Text are only resynchronised on the next fill.
            get { return this._selection; }
            set {
                if (this._selection != value) {
                    this._selection = value;
                    SwitchListViewSwitches(false);
                }
            }
        }

        [
         Category("ListView"),
         Description("Gridlines-Property der ListView"),
         DefaultValue(false)
        ]
        public bool GridLines {
            get { return this._gridlines; }
            set { this._gridlines = value; }
        }

        [
         Category("ListView"),
         Description("Scrollable-Property der ListView"),
         DefaultValue(true)
        ]
        public bool Scrollable {
            get { return this._scrollable; }
            set { this._scrollable = value; }
        }

        [
         Category("Sonstiges"),
         Description("dieses Zeichen trennt bei Multiselect oder Checkboxes die selektierten Items im Text der Combobox"),
         Localizable(true),
         DefaultValue(",")
        ]
        public string MultiSelectSeparator {
            get { return this._separator; }
            set { this._separator = value; }
        }

        [
         Category("Sonstiges"),
         Description("Dieser Text wird in die Text-Eigenschaft gschrieben, wenn kein Listview-Item Selected() oder Checked() ist"),
         Localizable(true),
         DefaultValue("")
        ]
        public string NothingSelectedText {
            get { return this._defaulttext; }
            set { this._defaulttext = value; this._datasourcechanged = true; }
        }

        [
         Category("Sonstiges"),
         Description("Tooltip Text für doe ComboBox, unabhängig vom Inhalt der Textbox"),
         Localizable(true),
         DefaultValue("")
        ]
        public string ToolTipText {
            get { return this._tooltiptext; }
            set { this._tooltiptext = value; }
        }

        [
         Category("Sonstiges"),
         Description("Dieser Text wird dem Inhalt der Textbox vorangestellt und anstelle des TooltipTextes angezeigt"),
         Localizable(true),
         DefaultValue("")
        ]
        public string ToolTipHeader {
            get { return this._tooltipheader; }
            set { this._tooltipheader = value; }
        }

        [
         Category("Sonstiges"),
         Description("Gibt an, ob ein zusätzliches ListViewItem mit dem NothingSelectedText in der Liste angezeigt wird"),
         Localizable(true),
         DefaultValue(false)
        ]
        public bool NothingSelectedItemVisible {
            get { return this._nothingSelectedItemVisible; }
            set { this._nothingSelectedItemVisible = value; this._datasourcechanged = true; }
        }

        /// <summary>
        /// Central refresh, marshalled to the UI thread. A rebuild regenerates items, columns,
        /// popup width and height, while a plain pass only re-sizes columns if the text box width
        /// changed. Both then restore selection from Text, attach list handlers once and, when
        /// yShow is set, move focus into the list.
        /// </summary>
        private void FillListViewWithData(bool yShow) {
            if (this._listView == null) {
                return;
            }
            if (this.InvokeRequired) {
                this.Invoke(new BoolTellerDelegate(this.FillListViewWithData), yShow);
                return;
            }
            // With no data, Text falls back to NothingSelectedText and the remembered tag is
            // dropped; the list is left as it is.
            if (this._datasource == null) {
                this.SetText(NothingSelectedText, false);
                this._selectedTag = null;
                return;
            }
            // An empty source that was already applied needs no work. An empty source that was
            // just assigned still rebuilds, so old items get cleared.
            if (this._datasource.Count == 0 && !this._datasourcechanged) {
                return;
            }
            if (this._datasourcechanged) {
                // This seeds the width accumulator with the scroll bar width. SizeListViewHeaders
                // then adds each column width to it.
                _maxwidth = WidthOfScrollBar;
                //
                if (PopupControl == this._panelListView && _panelListView != null) {
                    SetupListView();
                    FillListViewFromDataSource();
                    this.SizeListViewHeaders();
                    if (_panelListView.Width != _maxwidth) {
                        _panelListView.Width = _maxwidth;
                    }
                } else {
                    if (this._panelListView != null) {
                        _panelListView.Dispose();
                    }
                    this._panelListView = null;
                    _listView = PopupControl as ListView;
                    _maxwidth = _listView.Width;
                    FillListViewFromDataSource();
                    _listView.Width = _maxwidth;
                }
                //
                base.DropDownWidth = PopupControl.Width;
                PopupControl.Parent.Width = PopupControl.Width;
                //
                if (_listView.Items.Count > 0) {
                    Rectangle yBounds = _listView.GetItemRect(0);
                    int yDelta = PopupControl.Height - _listView.Height;
                    //
                    if (_popupheight <= 0) {
                        if (_maxDropDownItems > 0) {
                            if (_listView.Items.Count <= _maxDropDownItems) {
                                PopupControl.Height = 10 + yBounds.Height * _listView.Items.Count + yDelta;
                            } else {
                                PopupControl.Height = 10 + yBounds.Height * _maxDropDownItems + yDelta;
                            }
                        } else {
                            PopupControl.Height = 10 + yBounds.Height * _listView.Items.Count + yDelta;
                        }
                    } else {
                        // With a fixed PopupHeight of 200, 5 items of 17 pixels give a natural 95,
                        // which fits, so 95 is used; 30 items give 520, so the height is capped at
                        // 200.
                        int yNaturalHeight = 10 + yBounds.Height * _listView.Items.Count;
                        if (yNaturalHeight <= _popupheight - yDelta) {
                            PopupControl.Height = yNaturalHeight + yDelta;
                        } else {
                            PopupControl.Height = _popupheight;
                        }
                    }
                    if (this._headerstyle != ColumnHeaderStyle.None) {
                        PopupControl.Height += yBounds.Height + 3;
                    }
                    PopupControl.Parent.Height = PopupControl.Height;
                }
                UpdatePopupBounds();
                //
                if (yShow && base.DroppedDown && _preventShowPopup <= 0) {
                    _preventShowPopup++;
                    try {
                        ShowPopup();
                    } finally {
                        _preventShowPopup--;
                    }
                }
                this._datasourcechanged = false;
            } else {
                // Without a rebuild, columns are re-sized only when the text box width differs
                // from the width they were last computed for.
                if (this._resizedWithOfTextBox < 0 || this._resizedWithOfTextBox != this.WidthOfTextBox) {

                    if (PopupControl == this._panelListView && _panelListView != null) {
                        this.SizeListViewHeaders();
                        if (_panelListView.Width != _maxwidth) {
                            _panelListView.Width = _maxwidth;
                        }
                    } else {
                        if (this._panelListView != null) {
                            _panelListView.Dispose();
                        }
                        this._panelListView = null;
                        _maxwidth = _listView.Width;
                        _listView.Width = _maxwidth;
                    }
                    base.DropDownWidth = PopupControl.Width;
                    PopupControl.Parent.Width = PopupControl.Width;
                }
            }
            // Each pass re-applies Text to the list, so selections made by setting Text directly
            // appear the next time the list is shown.
            this.SelectListViewItemsFromText();
            // Handlers are attached only the first time a fill gets this far, to whichever
            // ListView is current at that moment.
            if (!this._eventstrapped) {
                _listView.Click += new EventHandler(_listView_Click);
                _listView.DoubleClick += new EventHandler(_listView_DoubleClick);
                _listView.ItemCheck += new ItemCheckEventHandler(_listView_ItemCheck);
                _listView.ItemActivate += new EventHandler(_listView_ItemActivate);
                _listView.SelectedIndexChanged += new EventHandler(_listView_SelectedIndexChanged);
                this._eventstrapped = true;
            }
            if (yShow) {
                if (_panelListView != null) {
                    _panelListView.Focus();
                }
                _listView.Focus();
            }
        }

        private delegate void OnListViewDropDownDelegate(System.EventArgs e);
        /// <summary>
        /// Public entry that fills the list and, when the list is open, shows and focuses it.
        /// </summary>
        public void OnListViewDropDown(System.EventArgs e) {
            this.FillListViewWithData(true);
        }
        /// <summary>
        /// Data is requested before the base drop-down logic runs, so the fill that follows sees
        /// the current source. Text and tag are then recorded for the comparison in OnPopupClosed.
        /// </summary>
        protected override void OnDropDown(System.EventArgs e) {
            this.EnsureDataSource();
            base.OnDropDown(e);

            OnListViewDropDown(EventArgs.Empty);
            this._checkBoxMerkeText = this.Text;
            this._checkBoxMerkeTag = this._selectedTag;

        }

        /// <summary>
        /// Multi-select and checkbox modes do not commit on each click. Closing raises one
        /// SelectionChangeCommitted, and only if Text differs from the value recorded at drop-down.
        /// </summary>
        protected override void OnPopupClosed() {
            base.OnPopupClosed();
            if (this.ListViewSelection == ListViewSelectStyle.Checkboxes ||
                this.ListViewSelection == ListViewSelectStyle.Multiselect) {
                if (this.Text != this._checkBoxMerkeText) {
                    this.OnSelectionChangeCommitted(new EventArgs());
                }
            }
        }


        /// <summary>
        /// The tooltip is shown only while the owning form is active. ToolTipText, when set,
        /// replaces the header-plus-Text form; for example, header "Status: " with Text "Open"
        /// shows "Status: Open".
        /// </summary>
        protected override void OnMouseEnter(System.EventArgs e) {
            base.OnMouseEnter(e);
            Form yForm = this.FindForm();
            //
            if ((yForm != null) && (yForm == Form.ActiveForm)) {
                string yToolTipString = this._tooltipheader + this.Text;
                if (this._tooltiptext != string.Empty) {
                    yToolTipString = this._tooltiptext;
                }
                if (yToolTipString != string.Empty) {
                    _tooltip.Active = false;
                    this._tooltip.SetToolTip(this, yToolTipString);
                    _tooltip.Active = true;
                }
            }
        }

        /// <summary>
        /// Alt+Down moves focus to the panel. In single-line mode, while the list is closed, Up and
        /// Down step the selection with wrap-around and update Text with the change event. Return
        /// while closed commits.
        /// </summary>
        protected override void OnKeyUp(KeyEventArgs e) {
            base.OnKeyUp(e);
            if ((e.KeyCode == Keys.Down) && e.Alt && _panelListView != null) {
                _panelListView.Focus();
            }
            if (this._selection == ListViewSelectStyle.SingleLine && !this.DroppedDown) {
                this.FillListViewWithData(false);
                // int.MaxValue marks "not an arrow key", so other keys skip the stepping block.
                int yDelta = int.MaxValue;
                if (e.KeyCode == Keys.Up) {
                    yDelta = -1;
                } else if (e.KeyCode == Keys.Down) {
                    yDelta = +1;
                }
                if (yDelta != int.MaxValue) {
                    // With no selection the start is 0, so Down selects index 1 and Up wraps to
                    // the last row. With 5 items and index 0 selected, Up gives -1 + 5 = 4.
                    int ySelectedIndex = 0;
                    if (_listView != null && _listView.SelectedIndices.Count > 0) {
                        ySelectedIndex = _listView.SelectedIndices[0];
                    }
                    ySelectedIndex += yDelta;
                    if (ySelectedIndex < 0) {
                        ySelectedIndex += _listView.Items.Count;
                    }
                    if (_listView != null && ySelectedIndex >= _listView.Items.Count) {
                        ySelectedIndex -= _listView.Items.Count;
                    }
                    if (ySelectedIndex >= 0 && _listView != null && ySelectedIndex < _listView.Items.Count) {
                        _listView.SelectedItems.Clear();
                        _listView.Items[ySelectedIndex].Selected = true;
                        _listView.Items[ySelectedIndex].Focused = true;
                    }
                    this.SetTextFromListViewItems();
                }
            }

            if (!base.DroppedDown) {
                if ((e.KeyCode == Keys.Return) || (e.KeyCode == Keys.Return)) {
                    this.CommitChanges();
                }
            }
        }

        /// <summary>
        /// Maps the selection mode onto the ListView flags: SingleLine turns both off, Multiselect
        /// sets MultiSelect and Checkboxes sets CheckBoxes. Each property is written only when it
        /// differs, unless yAlways forces every assignment during setup.
        /// </summary>
        private void SwitchListViewSwitches(bool yAlways) {
            if (this._listView == null) {
                return;
            }
            if (this.InvokeRequired) {
                this.Invoke(new BoolTellerDelegate(this.SwitchListViewSwitches), yAlways);
                return;
            }
            if (yAlways || this._listView.HeaderStyle != this._headerstyle) {
                this._listView.HeaderStyle = this._headerstyle;
            }
            bool yMultiSelect = false;
            bool yCheckBoxes = false;
            switch (this._selection) {
                case ListViewSelectStyle.SingleLine:
                    yMultiSelect = false;
                    yCheckBoxes = false;
                    break;
                case ListViewSelectStyle.Multiselect:
                    yMultiSelect = true;
                    yCheckBoxes = false;
                    break;
                case ListViewSelectStyle.Checkboxes:
                    yMultiSelect = false;
                    yCheckBoxes = true;
                    break;
            }
            if (yAlways || this._listView.MultiSelect != yMultiSelect) {
                this._listView.MultiSelect = yMultiSelect;
            }
            if (yAlways || this._listView.CheckBoxes != yCheckBoxes) {
                this._listView.CheckBoxes = yCheckBoxes;
            }
            if (yAlways || this._gridlines != this._listView.GridLines) {
                this._listView.GridLines = this._gridlines;
            }
            if (yAlways || this._scrollable != this._listView.Scrollable) {
                this._listView.Scrollable = this._scrollable;
            }
        }

        /// <summary>
        /// Applies the mode flags unconditionally, reserves room for check boxes in checkbox mode
        /// and fixes the details view with full-row, always-visible selection.
        /// </summary>
        private void SetupListView() {
            //ListView nach den angegeben Eigenschaftenwerten einstellen
            //Regelwerte setzen
            if (this._listView == null) {
                return;
            }
            this.SwitchListViewSwitches(true);
            if (this._selection == ListViewSelectStyle.Checkboxes) {
                _maxwidth += SystemInformation.MenuCheckSize.Width;
            }
            this._listView.FullRowSelect = true;
            this._listView.HideSelection = false;
            this._listView.View = View.Details;
        }

        /// <summary>
        /// Reads display markers in an item name. A name wrapped in parentheses is non-preferred
        /// and loses the parentheses, for example "(Old)" becomes "Old". A leading backslash-b is
        /// bold and is removed, for example "\bTitle" becomes "Title". "()" is flagged but kept as
        /// it is. The name must not be null.
        /// </summary>
        string StripFormatCharacters(string yInput, out bool yIsNonPreferred, out bool yIsBold) {
            yIsNonPreferred = false;
            yIsBold = false;
            string yRetourInput = yInput;
            if (yInput.StartsWith("(") && yInput.EndsWith(")")) {
                yIsNonPreferred = true;
                if (yInput.Length>2) {
                    yRetourInput=yInput.Substring(1, yInput.Length-2);
                }
            }
            if(yInput.StartsWith("\\b")) {
                if(yInput.Length>2) {
                    yRetourInput=yInput.Substring(2);
                } else {
                    yRetourInput="";
                }
                yIsBold=true;
            }
            return yRetourInput;
        }

        /// <summary>
        /// Rebuilds every row from DataSource. Each row gets the stripped name, the description as
        /// subitem 1 and the tag, and rows are bolded or greyed according to the name markers. The
        /// font key used is recorded so font changes can tell whether a rebuild is needed.
        /// </summary>
        private void FillListViewFromDataSource() {
            //DataSource zeilenweise in die ListView einlesen

            if (this._listView == null) {
                return;
            }
            this._listView.Items.Clear();
            if (this.DataSource != null) {
                if (_panelListView != null && PopupControl == this._panelListView) {
                    _fontKeyFilledLVIs = FontDisposer.GetFontCharacteristicKey(_panelListView.Font);
                } else {
                    _fontKeyFilledLVIs = null;
                }
                ListViewItem yItem = null;
                //
                if (this._nothingSelectedItemVisible) {
                    // The NothingSelected row gets an empty description so that SubItems[1] exists
                    // for every row, and a null tag so tag lookups never match it.
                    yItem = this._listView.Items.Add(this.NothingSelectedText);
                    yItem.SubItems.Add("");
                    yItem.Tag = null;
                }
                //
                foreach (IAnnotatedListItem annolist in this.DataSource) {
                    bool yIsNonPreferred, yIsBold;
                    string yNonPreferredRemovedText = StripFormatCharacters(annolist.Name, out yIsNonPreferred, out yIsBold);
                    yItem = this._listView.Items.Add(yNonPreferredRemovedText);

                    if (yIsBold) {
                        // A font is assigned only when the inherited style differs. The shared
                        // bold or regular font is created lazily from the first item that needs
                        // it.
                        if (yItem.Font.Style != FontStyle.Bold) {
                            if (this._boldItemFont == null) {
                                Font yBaseFont = yItem.Font;
                                this._boldItemFont = new System.Drawing.Font(yBaseFont, FontStyle.Bold);
                            }
                            yItem.Font = this._boldItemFont;
                        }
                    } else {
                        if (yItem.Font.Style != FontStyle.Regular) {
                            if (this._regularItemFont == null) {
                                Font yBaseFont = yItem.Font;
                                this._regularItemFont = new System.Drawing.Font(yBaseFont, FontStyle.Regular);
                            }
                            yItem.Font = this._regularItemFont;
                        }
                    }
                    yItem.SubItems.Add(annolist.Description);
                    yItem.Tag = annolist.Tag;
                    // Non-preferred rows are grey. Every other row takes the control's ForeColor,
                    // so recoloured rows reset on rebuild.
                    if (yIsNonPreferred) {
                        yItem.ForeColor = Color.Gray;
                    } else {
                        yItem.ForeColor = this.ForeColor;
                    }
                }
            }
        }

        /// <summary>
        /// Recreates the columns from ColumnHeaders and ColumnWidths and totals their widths into
        /// _maxwidth, widening the internal panel to match. For example, headers
        /// "Name,Beschreibung" with widths "" give column 0 the text-box width and column 1 an
        /// automatic width; widths "120,0" give 120 and automatic.
        /// </summary>
        protected void SizeListViewHeaders() {
            if (this._columnHeaders.Trim() == string.Empty) {
                this._columnHeaders = "Name,Beschreibung";
            }
            string[] xSpaltenname;
            xSpaltenname = this._columnHeaders.Split(",".ToCharArray());
            string[] xWidthstr = new string[] { "0" };
            if (_columnWidths != string.Empty) {
                xWidthstr = _columnWidths.Split(",".ToCharArray());
            }
            int[] xAutomaticWidths = null;
            if (_listView != null) {
                _listView.Columns.Clear();
            }
            // A single Graphics object measures every header and item text of this pass and is
            // released at the end.
            using (Graphics graphics = this.CreateGraphics()) {
                //Breite eines Scrollbalkens berücksichtigen
                _maxwidth = this.WidthOfScrollBar;
                for (int i = 0; i < xSpaltenname.Length; i++) {
                    int yCalculatedWidth = 0;
                    try {
                        // Fewer width entries than headers disables every explicit width. A
                        // non-numeric entry makes Convert.ToInt32 throw, and the empty catch then
                        // adds that column with width 0.
                        if (xWidthstr.Length < xSpaltenname.Length) {
                            yCalculatedWidth = 0;
                        } else {
                            if (xWidthstr[i] == string.Empty) {
                                xWidthstr[i] = "0";
                            }
                            yCalculatedWidth = Convert.ToInt32(xWidthstr[i]);
                        }
                        if (yCalculatedWidth <= 0) {
                            if (i == 0) {
                                // The first column matches the text box so the item text lines up
                                // with the edit area.
                                yCalculatedWidth = this.WidthOfTextBox;
                            } else {
                                if (_autoSizeColumnWidthByContent) {
                                    // Content widths are measured once per sizing pass, on the
                                    // first column that needs them.
                                    if (xAutomaticWidths == null) {
                                        DetermineAutoSizeColumnWidths(ref xAutomaticWidths);
                                    }
                                    yCalculatedWidth = xAutomaticWidths[i];
                                } else {
                                    yCalculatedWidth = GetListViewStringSize(xSpaltenname[i], graphics) + 20;
                                }
                                // A column whose measurement came out as 0, for example because no
                                // item has text there, falls back to 50 pixels.
                                if (yCalculatedWidth == 0) {
                                    yCalculatedWidth = 50;
                                }
                            }
                        }
                    } catch (Exception) {
                    }
                    if (_listView != null) {
                        _listView.Columns.Add(xSpaltenname[i], yCalculatedWidth, HorizontalAlignment.Left);
                    }
                    _maxwidth += yCalculatedWidth;
                    if (PopupControl == this._panelListView && _panelListView != null && _panelListView.Width != _maxwidth) {
                        _panelListView.Width = _maxwidth;
                    }
                }
            }
            // Records the width these columns were sized for, so later plain fills can skip the
            // work while the control keeps its size.
            this._resizedWithOfTextBox = WidthOfTextBox;
        }

        private void DetermineAutoSizeColumnWidths(ref int[] yColumnwidths) {
            yColumnwidths = GetAutoSizeColumnWidths();
        }

        /// <summary>
        /// For each column index within the array, keeps the widest subitem text measured plus the
        /// scroll bar width. For example, texts measuring 80 and 120 with a 21-pixel scroll bar
        /// give 141.
        /// </summary>
        private int[] GetAutoSizeColumnWidths() {
            int[] yWidths = new int[this.ColumnHeaders.Length];
            int yScrollBarWidth = WidthOfScrollBar;
            int yWidthsLength = yWidths.Length;
            using (Graphics graphics = this.CreateGraphics()) {
                if (this._listView != null) {
                    foreach (ListViewItem yItem in this._listView.Items) {
                        for (int i = 0; i < yItem.SubItems.Count; i++) {
                            if (i < yWidthsLength) {
                                int yStringWidth = GetListViewStringSize(yItem.SubItems[i].Text, graphics);
                                if (yWidths[i] <= yStringWidth + yScrollBarWidth) {
                                    yWidths[i] = yStringWidth + yScrollBarWidth;
                                }
                            }
                        }
                    }
                }
            }
            return yWidths;
        }

        /// <summary>
        /// Measures with the panel font for the internal list, or with the external popup's font.
        /// The float width is rounded to the nearest integer.
        /// </summary>
        private int GetListViewStringSize(string caption, System.Drawing.Graphics yGraphics) {
            //Die Anzeigebreite der Überschrift ermitteln
            System.Drawing.SizeF ySizeF;
            if (PopupControl == this._panelListView && _panelListView != null) {
                ySizeF = yGraphics.MeasureString(caption, _panelListView.Font);
            } else {
                ySizeF = yGraphics.MeasureString(caption, this.PopupControl.Font);
            }
            return Convert.ToInt32(ySizeF.Width);
        }

        /// <summary>
        /// Restores list state from Text. In checkbox and multi-select modes, both sides are
        /// wrapped in the separator so only whole entries match: Text "A,BC" becomes ",A,BC,", so
        /// item "BC" matches and item "B" does not. Single-line mode needs an exact match.
        /// </summary>
        private void SelectListViewItemsFromText() {
            //wird die Textbox von extern verändert, so müssen die gemachten Selektionen im Listview nachgezogen werden
            string ySeparator = this._separator;
            bool yIsFirstSelectedListViewItem = false;
            ListViewItem yFirstListViewItem = null;
            if (_listView != null) {
                foreach (ListViewItem yItem in _listView.Items) {
                    if (this._listView.CheckBoxes) {
                        yItem.Checked = (ySeparator + this.Text + ySeparator).IndexOf(ySeparator + yItem.Text + ySeparator) >= 0;
                        if (yFirstListViewItem == null) {
                            yFirstListViewItem = yItem;
                        }
                        if (yItem.Checked) {
                            yIsFirstSelectedListViewItem = true;
                        }
                    } else if (this._listView.MultiSelect) {
                        yItem.Selected = (ySeparator + this.Text + ySeparator).IndexOf(ySeparator + yItem.Text + ySeparator) >= 0;
                        if (yFirstListViewItem == null) {
                            yFirstListViewItem = yItem;
                        }
                        if (yItem.Selected) {
                            yIsFirstSelectedListViewItem = true;
                        }
                    } else {
                        // An exact match is selected but other rows are not deselected here. The
                        // clearing step at the end handles the case where nothing matched.
                        if (yItem.Text == this.Text) {
                            yItem.Selected = true;
                            if (yFirstListViewItem == null) {
                                yFirstListViewItem = yItem;
                            }
                            yIsFirstSelectedListViewItem = true;
                        }
                    }
                }
            }
            // The focused row is the first list row in checkbox and multi modes, or the first
            // match in single-line mode.
            if (yFirstListViewItem != null) {
                yFirstListViewItem.Focused = true;
            }
            //
            //und einen NichtsAusgewähltText eintragen, wenn sonst nichts im Listview markiert ist
            if (this._nothingSelectedItemVisible) {
                if (_listView != null && _listView.SelectedItems.Count == 0 && this.DropDownStyle == ComboBoxStyle.DropDownList) {
                    if (_listView.Items.Count > 0) {
                        _listView.Items[0].Selected = true;
                    }
                }
            } else {
                if (_listView != null && !yIsFirstSelectedListViewItem && this.DropDownStyle == ComboBoxStyle.DropDownList) {
                    this._listView.SelectedItems.Clear();
                }
            }
        }

        public void SetTextFromListViewItems() {
            SetTextFromListViewItems(true);
        }
        /// <summary>
        /// Joins checked texts in checkbox mode, or selected texts otherwise, with the separator.
        /// Single-select stops at the first item and remembers its tag, while multi-select ends
        /// with the last selected tag. An empty result shows NothingSelectedText and drops the tag.
        /// yFireEvent is handed to SetText.
        /// </summary>
        public virtual void SetTextFromListViewItems(bool yFireEvent) {
            //Text der Combobox setzen

            StringBuilder xText = new StringBuilder();
            if (_listView != null && this._listView.CheckBoxes) {
                bool yIsFirst = true;
                foreach (ListViewItem Item in _listView.CheckedItems) {
                    xText.Append(yIsFirst ? "" : this._separator);
                    xText.Append(Item.Text);
                    yIsFirst = false;
                }
            } else if (_listView != null) {
                bool yIsFirst = true;
                foreach (ListViewItem Item in this._listView.SelectedItems) {
                    xText.Append(yIsFirst ? "" : this._separator);
                    xText.Append(Item.Text);
                    yIsFirst = false;
                    _selectedTag = Item.Tag;
                    if (!this._listView.MultiSelect) {
                        break;
                    }
                }
            }
            if (xText.Length <= 0) {
                xText.Append(this._defaulttext);
                _selectedTag = null;
            }
            this.SetText(xText.ToString(), yFireEvent);
        }

        //LV-Event:Click
        private void _listView_Click(object sender, EventArgs e) {
            if (!base.DroppedDown) {
                return;
            }
            if (this._selection == ListViewSelectStyle.SingleLine) {
                base.DroppedDown = false;
                this.CommitChanges();
            }
        }

        /// <summary>
        /// A double click closes and commits in every mode.
        /// </summary>
        private void _listView_DoubleClick(object sender, EventArgs e) {
            if (!base.DroppedDown) {
                return;
            }
            base.DroppedDown = false;
            this.CommitChanges();
        }

        //LV-Event:SelectedIndexChanged
        private void _listView_SelectedIndexChanged(object sender, EventArgs e) {
            if (!base.DroppedDown) {
                return;
            }
            if (_panelListView != null) {
                _panelListView.Focus();
            }
            if (_listView != null && !_listView.CheckBoxes) {
                this.SetTextFromListViewItems(false);
            }
        }

        private void _panelListView_GotFocus(object sender, EventArgs e) {
            if (_listView != null) {
                _listView.Focus();
            }
        }

        /// <summary>
        /// ItemCheck fires before the item's Checked changes, so the toggled row is judged by
        /// e.NewValue and all others by their current state. For example, with A checked and C
        /// being checked, Text becomes "A,C". The tag is cleared because checkbox mode has no
        /// single selection.
        /// </summary>
        private void _listView_ItemCheck(object sender, ItemCheckEventArgs e) {
            if (!base.DroppedDown) {
                return;
            }
            this.OnBeforeCheckChangeCommitted();
            StringBuilder xText = new StringBuilder();
            bool yIsFirst = true;
            if (_listView != null) {
                foreach (ListViewItem yItem in this._listView.Items) {
                    if (e.Index == yItem.Index) {
                        if (e.NewValue == CheckState.Checked) {
                            xText.Append(yIsFirst ? "" : this._separator);
                            yIsFirst = false;
                            xText.Append(yItem.Text);
                        }
                    } else if (yItem.Checked) {
                        xText.Append(yIsFirst ? "" : this._separator);
                        yIsFirst = false;
                        xText.Append(yItem.Text);
                    }
                }
            }
            if (xText.Length <= 0) {
                xText.Append(this._defaulttext);
            }
            this.SetText(xText.ToString(), false);
            this._selectedTag = null;
            this.RaiseCheckChangeCommitted();
            this.OnAfterCheckChangeCommitted();
        }

        /// <summary>
        /// This is raised after each user check or uncheck while the list is open, once Text
        /// already reflects the new state.
        /// </summary>
        public event EventHandler CheckChangeCommitted {
            add { Events.AddHandler(this._eventKeyCheckChangeCommitted, value); }
            remove { Events.RemoveHandler(this._eventKeyCheckChangeCommitted, value); }
        }
        protected bool IsHookedCheckChangeCommitted() {
            return Events[this._eventKeyCheckChangeCommitted] != null;
        }
        private void RaiseCheckChangeCommitted(object ySender, EventArgs yArgs) {
            EventHandler evt = Events[this._eventKeyCheckChangeCommitted] as EventHandler;
            if(evt != null) {
                evt(ySender, yArgs);
            }
        }
        private void RaiseCheckChangeCommitted() {
            RaiseCheckChangeCommitted(this, new EventArgs());
        }
        /// <summary>
        /// Subclass hooks around each check commit. They run before Text is rebuilt and after the
        /// event has fired.
        /// </summary>
        protected virtual void OnBeforeCheckChangeCommitted() { }
        protected virtual void OnAfterCheckChangeCommitted() { }

        private void _listView_ItemActivate(object sender, EventArgs e) {
            if (!base.DroppedDown) { return; }
        }

        /// <summary>
        /// Unchecks or deselects every row according to the current mode, then shows
        /// NothingSelectedText with no tag. No change event is raised here beyond what setting Text
        /// does.
        /// </summary>
        public void ClearSelection() {
            if (_listView != null) {
                foreach (ListViewItem yItem in this._listView.Items) {
                    if (_listView.CheckBoxes) {
                        yItem.Checked = false;
                    } else {
                        yItem.Selected = false;
                    }
                }
            }
            this.InternSetText(this.NothingSelectedText, null);
        }

        private delegate object GetSelectedTagDelegate(object yDefaultValue);
        public virtual object GetSelectedTag() {
            return GetSelectedTag(null);
        }
        /// <summary>
        /// When called off the UI thread, the call is marshalled there, and a disposed control
        /// returns null. After refreshing data in single-line mode, the tag is found from the
        /// current Text, then from the remembered tag, and otherwise yDefaultValue is returned.
        /// Other modes always return yDefaultValue.
        /// </summary>
        public virtual object GetSelectedTag(object yDefaultValue) {

            if (this.InvokeRequired) {
                if(!Disposing && !IsDisposed)
                    return this.Invoke(new GetSelectedTagDelegate(this.GetSelectedTag), yDefaultValue);
                return null;
            }
            this.EnsureDataSource();

            object yTag = yDefaultValue;
            if (this._selection == ListViewSelectStyle.SingleLine) {
                if (this.DataSource != null) {
                    yTag = this.DataSource.GetTag(this.Text);
                    if (yTag == null && _selectedTag != null) {
                        IAnnotatedListItem item = this.DataSource.GetItemByTag(_selectedTag);
                        if (item != null) {
                            yTag = item.Tag;
                        }
                    }
                }
            }
            if (yTag == null) {
                yTag = yDefaultValue;
            }
            return yTag;
        }

        private delegate bool SetSelectedTagDelegate(object yTag);
        /// <summary>
        /// Runs SetSelectedTag on a thread-pool thread through the delegate's BeginInvoke, and that
        /// call marshals itself back to the UI thread. EndInvoke in the callback completes the
        /// call, and any exception surfaces on that callback thread.
        /// </summary>
        public void StartSetSelectedTag(object yTag) {
            SetSelectedTagDelegate del = new SetSelectedTagDelegate(this.SetSelectedTag);
            del.BeginInvoke(yTag, new AsyncCallback(EndSetSelectedTag), del);
        }
        private void EndSetSelectedTag(IAsyncResult yResult) {
            (yResult.AsyncState as SetSelectedTagDelegate).EndInvoke(yResult);
        }

        private delegate bool SetSelectedTextDelegate(string yText);
        /// <summary>
        /// Looks up the item by its raw name and shows the name without markers, remembering its
        /// tag. If no item is found, or the mode is not single-line, NothingSelectedText is shown
        /// and false is returned. Off the UI thread the call is marshalled there, and a disposed
        /// control returns false.
        /// </summary>
        public virtual bool SetSelectedText(string yText) {
            if (this.InvokeRequired) {
                return (!IsDisposed && !Disposing) && (bool)this.Invoke(new SetSelectedTextDelegate(this.SetSelectedText), yText);
            }
            this.EnsureDataSource();

            bool yFound = false;
            if (this._selection == ListViewSelectStyle.SingleLine) {
                if (this.DataSource != null) {
                    IAnnotatedListItem item = this.DataSource.GetItemByName(yText);
                    if (item != null) {
                        bool yIsNonPreferred, yIsBold;
                        string yFormatRemovedText = StripFormatCharacters(item.Name, out yIsNonPreferred, out yIsBold);
                        this.InternSetText(yFormatRemovedText, item.Tag);
                        yFound = true;
                    }
                }
            }
            if (!yFound) {
                this.InternSetText(this.NothingSelectedText, null);
            }
            return yFound;
        }

        /// <summary>
        /// Marshals only once a handle exists, since Invoke needs one. Otherwise it works like
        /// SetSelectedText but looks the item up by tag.
        /// </summary>
        public virtual bool SetSelectedTag(object yTag) {
            if (this.IsHandleCreated && this.InvokeRequired) {
                return (!IsDisposed && !Disposing) && (bool)this.Invoke(new SetSelectedTagDelegate(this.SetSelectedTag), yTag);
            }
            this.EnsureDataSource();

            bool yFound = false;
            if (this._selection == ListViewSelectStyle.SingleLine) {
                if (this.DataSource != null) {
                    IAnnotatedListItem item = this.DataSource.GetItemByTag(yTag, null);
                    if (item != null) {
                        bool yIsNonPreferred, yIsBold;
                        this.InternSetText(StripFormatCharacters(item.Name, out yIsNonPreferred,out yIsBold), item.Tag);
                        yFound = true;
                    }
                }
            }
            if (!yFound) {
                this.InternSetText(this.NothingSelectedText, null);
            }
            return yFound;
        }

        private delegate bool SetCheckedTagsDelegate(System.Array yTags);
        /// <summary>
        /// Collects the tags of checked rows into an array of yType. If conversion fails, for
        /// example because a tag is not of that type, the error is logged and an empty array is
        /// returned. The result is never null.
        /// </summary>
        public virtual System.Array GetCheckedTags(Type yType) {
            Array yCheckedValues = null;
            ArrayList yCheckedValueList = new ArrayList();
            if (this.ListViewSelection == ListViewSelectStyle.Checkboxes) {
                if (this.DataSource != null) {
                    try {
                        if (_listView != null) {
                            foreach (ListViewItem lvi in _listView.CheckedItems) {
                                yCheckedValueList.Add(lvi.Tag);
                            }
                        }
                        yCheckedValues = yCheckedValueList.ToArray(yType);
                    } catch (Exception exc) {
                        DebugLog.WriteLine(exc.ToString());
                        yCheckedValueList.Clear();
                        yCheckedValues = null;
                    }
                }
            }
            if (yCheckedValues == null) {
                yCheckedValues = Array.CreateInstance(yType, 0);
            }
            return yCheckedValues;
        }

        /// <summary>
        /// Tags that are not of type T, null included, are skipped rather than causing a failure.
        /// </summary>
        public virtual T[] GetCheckedTags<T>() {
            List<T> yCheckedValueList = new List<T>();
            if (this.ListViewSelection == ListViewSelectStyle.Checkboxes) {
                if (this.DataSource != null) {
                    try {
                        if (_listView != null) {
                            foreach (ListViewItem lvi in _listView.CheckedItems) {
                                if (lvi.Tag is T) {
                                    yCheckedValueList.Add((T)(lvi.Tag));
                                }
                            }
                        }
                    } catch (Exception exc) {
                        DebugLog.WriteLine(exc.ToString());
                    }
                }
            }
            return yCheckedValueList.ToArray();
        }


        /// <summary>
        /// Checks every row whose tag is in yTags and unchecks the others, then rebuilds Text from
        /// the checks. Rows with a null tag keep their state. An empty array unchecks everything
        /// and returns false. A non-empty array returns true even if no tag matched.
        /// </summary>
        public virtual bool SetCheckedTags(System.Array yTags) {
            if(base.IsDisposed) {
                return false;
            }
            if(base.IsHandleCreated && this.InvokeRequired) {
                return ((bool)this.Invoke(new SetCheckedTagsDelegate(this.SetCheckedTags), yTags));
            }
            bool yFound = false;
            if (this.ListViewSelection == ListViewSelectStyle.Checkboxes) {
                if (this.DataSource != null && yTags != null) {
                    if (yTags.Length <= 0) {
                        if (_listView != null) {
                            foreach (ListViewItem lvi in _listView.Items) {
                                lvi.Checked = false;
                            }
                        }
                    } else {
                        // Tags go into a hashtable so each row is tested in constant time.
                        // Matching uses the tags' own Equals and GetHashCode, and duplicate tags
                        // collapse into one entry.
                        System.Collections.Hashtable yTagHashtable = new Hashtable();
                        foreach (object yTag in yTags) {
                            yTagHashtable[yTag] = null;
                        }
                        try {
                            if (_listView != null) {
                                foreach (ListViewItem lvi in _listView.Items) {
                                    if (lvi.Tag != null) {
                                        lvi.Checked = yTagHashtable.ContainsKey(lvi.Tag);
                                    }
                                }
                            }
                            yFound = true;
                        } catch (Exception exc) {
                            DebugLog.WriteLine(exc.ToString());
                            if (_listView != null) {
                                foreach (ListViewItem lvi in _listView.Items) {
                                    lvi.Checked = false;
                                }
                            }
                            yFound = false;
                        }
                    }
                    this.SetTextFromListViewItems();
                }
            }
            if (!yFound) {
                // A false result overrides the text built from the checks with
                // NothingSelectedText.
                this.InternSetText(this.NothingSelectedText, null);
            }
            return yFound;
        }

        /// <summary>
        /// The next EnsureDataSource, run on drop-down or by the tag and text accessors, raises
        /// DataSourceNeeded again.
        /// </summary>
        public virtual void SetDataSourceDirty() {
            _dataSourceDirty = true;
        }

        protected virtual void InitializeDataSource() { }

        private void InternSetText(string yText, object yTag) {
            this.Text = yText;
            this._selectedTag = yTag;
        }

        /// <summary>
        /// Requests data only while the dirty flag is set. If neither the handler nor
        /// InitializeDataSource assigns DataSource, the request is repeated on every later call.
        /// The counter blocks nested requests made from within the handler.
        /// </summary>
        private void EnsureDataSource() {
            if (_preventInitializingDataSource > 0) { return; }
            _preventInitializingDataSource++;
            try {
                if (this._dataSourceDirty) {
                    this.OnDataSourceNeeded(this, EventArgs.Empty);
                    this.InitializeDataSource();
                }
            } finally {
                _preventInitializingDataSource--;
            }
        }

        /// <summary>
        /// Opening the popup queues a focus change on a thread-pool thread. That thread waits 50
        /// ms, then marshals back to the UI thread to focus the popup and the list; any exception
        /// there is swallowed.
        /// </summary>
        private void PopupContainer_Popup(object sender, EventArgs e) {
            MethodInvoker mi = new MethodInvoker(SetFocusToDroppedDownControl);
            mi.BeginInvoke(new AsyncCallback(EndSetFocusToDroppedDownControl), mi);
        }
        private void EndSetFocusToDroppedDownControl(IAsyncResult yResult) {
            (yResult.AsyncState as MethodInvoker).EndInvoke(yResult);
        }
        private void SetFocusToDroppedDownControl() {
            try {
                Thread.Sleep(50);
                if (this.InvokeRequired) {
                    this.Invoke(new MethodInvoker(this.SetFocusToDroppedDownControl));
                } else {
                    if (PopupControl != null) {
                        PopupControl.Focus();
                    }
                    if (_listView != null) {
                        _listView.Focus();
                    }
                }
            } catch { }
        }

        /// <summary>
        /// Return keys reported by ConvertKeyToChar are swallowed. KeyPreview handlers may swallow
        /// any key, and two fixed key combinations go straight to the base. Any other printable
        /// character may be swallowed by KeyCharPreview; otherwise it is appended in upper case to
        /// the match key, the search timer is started and the key continues to the base.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message m, Keys key) {
            // Adds the modifier bits to the raw key code, so Back and Return reach the base only
            // when pressed without modifiers; with modifiers they fall to the default branch.
            int SSSValue = (int)(m.WParam) | (int)ModifierKeys;

            bool yIsReturnKey = false;
            char yCharacter = KeyPressHelper.ConvertKeyToChar((int)m.WParam, ref yIsReturnKey);
            if (yIsReturnKey) {
                return true;
            }

            if (OnKeyPreview(key)) {
                return true;
            }

            if (
                (key == (Keys.Alt | Keys.RButton | Keys.MButton | Keys.Space)) ||
                (key == (Keys.Alt | Keys.Back | Keys.Space))
                ) {
                return base.ProcessCmdKey(ref m, key);
            }

            switch (SSSValue) {
                case (int)Keys.Back:
                    break;
                case (int)Keys.Return:
                    break;
                default:
                    if (IsValidCharacter(yCharacter)){

                        if (!OnKeyCharPreview(yCharacter)) {

                            // Once the window has expired, the key starts over and a new window
                            // begins from this character.
                            if (this._matchKeyLimit<DateTime.Now) {
                                this._matchKey = "";
                                this._matchKeyLimit=DateTime.Now.AddMilliseconds(ListViewDropDown.MatchKeyMaximumAgeMilliSeconds);
                            }
                            this._matchKey+= Char.ToUpper(yCharacter).ToString();
                            this._timerProcessCmdKey.Start();

                            return base.ProcessCmdKey(ref m, key); 
                        } else {
                            return true;
                        }
                    } else {
                        return base.ProcessCmdKey(ref m, key);
                    }
            }

            return base.ProcessCmdKey (ref m, key);
        }

        /// <summary>
        /// Returns whether any KeyPreview handler set Handled. With no handlers, the result is
        /// false.
        /// </summary>
        protected virtual bool OnKeyPreview(Keys yKeys) {
            KeyEventArgs yKeyDescriptor = new KeyEventArgs(yKeys);
            KeyEventHandler xCall = Events[this._eventKeyKeyPreview] as KeyEventHandler;
            if (xCall != null) {
                xCall(this, yKeyDescriptor);
            }
            return yKeyDescriptor.Handled;
        }

        protected virtual bool OnKeyCharPreview(char yChar) {
            KeyPressEventArgs yKeyDescriptor = new KeyPressEventArgs(yChar);
            KeyPressEventHandler xCall = Events[this._eventKeyKeyCharPreview] as KeyPressEventHandler;
            if (xCall != null) {
                xCall(this, yKeyDescriptor);
            }
            return yKeyDescriptor.Handled;
        }

        /// <summary>
        /// Decides whether a character may join the match key. Control characters such as tab or
        /// escape are rejected, so they take normal key processing.
        /// </summary>
        protected bool IsValidCharacter(char inputCharacter) {
            bool IsValidCharacter = false;

            // Check that the received character is not the null character,
            // which is the value returned by the ConvertKeyToChar method if 
            // the processed Key is not handled by it.
            if (inputCharacter == '\0') {
                return false;
            }

            // Only control characters and printable (not control) characters
            // are being processed here.
            if (!Char.IsControl(inputCharacter)) {
                // Process printable (not control) characters.

                // IsLetterOrDigit determines whether the character is categorized as 
                // an alphabetic Unicode character or a decimal digit Unicode character.
                // IsPunctuation determines whether the character belongs to any of 
                // the punctuation categories.
                // IsSymbol determines whether the character is categorized as a symbol.
                // IsSeparator determines whether the UnicodeCategory property of 
                // the specified character is Separator. 
                // IsWhiteSpace determines whether the specified character has 
                // white space.

                if (Char.IsLetterOrDigit(inputCharacter) ||
            Char.IsSymbol(inputCharacter) ||
            Char.IsSeparator(inputCharacter) ||
            Char.IsPunctuation(inputCharacter) ||
            Char.IsWhiteSpace(inputCharacter)) {

                    IsValidCharacter = true;

                } else {

                    IsValidCharacter = false;

                }
            } else {

                IsValidCharacter = false;

            }
            return IsValidCharacter;
        }

        /// <summary>
        /// Maps numeric keypad keys to their digit characters; any other key returns the given
        /// character unchanged.
        /// </summary>
        protected char TransformChar(Keys yKey, char yInputCharacter) {
            char yChar = yInputCharacter;
            switch (yKey) {
                case Keys.NumPad0:
                    yChar = '0';
                    break;
                case Keys.NumPad1:
                    yChar = '1';
                    break;
                case Keys.NumPad2:
                    yChar = '2';
                    break;
                case Keys.NumPad3:
                    yChar = '3';
                    break;
                case Keys.NumPad4:
                    yChar = '4';
                    break;
                case Keys.NumPad5:
                    yChar = '5';
                    break;
                case Keys.NumPad6:
                    yChar = '6';
                    break;
                case Keys.NumPad7:
                    yChar = '7';
                    break;
                case Keys.NumPad8:
                    yChar = '8';
                    break;
                case Keys.NumPad9:
                    yChar = '9';
                    break;


            }
            return yChar;
        }
        /// <summary>
        /// Removes the modifier bits, then reports false for the top-row digits, the letters A to
        /// Z, the keypad digits and the listed arithmetic, space and punctuation keys. Every other
        /// key, such as function keys, arrows or Escape, counts as a command key.
        /// </summary>
        protected bool IsSpecialCommandKey(Keys yKey) {
            Keys yOtherKeys = yKey & Keys.KeyCode;

            int yLetterOrDigitOrF = (int)yOtherKeys;
            if ((yLetterOrDigitOrF >= 48) && (yLetterOrDigitOrF <= 57)) { return false; }//nummern oberhalb von A-Z
            if ((yLetterOrDigitOrF >= 65) && (yLetterOrDigitOrF <= 90)) { return false; }//buchstaben A-Z

            if ((yLetterOrDigitOrF >= 96) && (yLetterOrDigitOrF <= 105)) { return false; }//nummern des num-keypad 0-9
            switch (yOtherKeys) {
                case Keys.None:
                case Keys.Space:
                case Keys.Multiply:
                case Keys.Add:
                case Keys.Separator:
                case Keys.Subtract:
                case Keys.Decimal:
                case Keys.Divide:

                case Keys.OemSemicolon:
                case Keys.Oemplus:
                case Keys.Oemcomma:
                case Keys.OemMinus:
                case Keys.OemPeriod:
                case Keys.OemQuestion:
                case Keys.Oemtilde:
                case Keys.OemOpenBrackets:
                case Keys.OemPipe:
                case Keys.OemCloseBrackets:
                case Keys.OemQuotes:
                case Keys.OemBackslash:
                    return false;
                default:
                    return true;
            }
        }

        private delegate int GetSelectedIndexDelegate();
        /// <summary>
        /// The search timer runs on a pool thread, so the selected index is read on the UI thread
        /// through Invoke.
        /// </summary>
        private int GetSelectedIndex() {
            if (this.InvokeRequired) {
                GetSelectedIndexDelegate del = new GetSelectedIndexDelegate(this.GetSelectedIndex);
                return (int)this.Invoke(del);
            } else {
                return this.SelectedIndex;
            }
        }

        /// <summary>
        /// Searches the data for the next name, markers stripped and compared in upper case, that
        /// starts with the match key. The search begins after the current selection and wraps to
        /// the start once. For example, with "Apple", "Banana", "Berry", "Banana" selected and key
        /// "B", "Berry" is chosen, and pressing "B" again wraps back to "Banana".
        /// </summary>
        void _timerProcessCmdKey_Elapsed(object sender, ElapsedEventArgs e) {

            if (ReadOnly || this._selection != ListViewSelectStyle.SingleLine) { return; }

            AnnotatedList yDataSource = this.DataSource;
            if (yDataSource != null) {
                int ySelectedIndex = GetSelectedIndex();
                // The NothingSelected row is not part of the data, so the list index is shifted
                // down by one. Any negative index then starts the search at data index 0.
                if (this._nothingSelectedItemVisible) {
                    ySelectedIndex--;
                }
                if(ySelectedIndex<0) {
                    ySelectedIndex = -1;
                }
                ySelectedIndex++;
                bool yIsFound = false;
                while (!yIsFound) {
                    for (int i = ySelectedIndex; i < yDataSource.Count; i++) {
                        IAnnotatedListItem item = yDataSource[i];
                        bool yIsNonPreferred;
                        bool yIsBold;
                        string yFormatRemovedText = StripFormatCharacters(item.Name, out yIsNonPreferred, out yIsBold);
                        if (yFormatRemovedText.ToUpper().StartsWith(this._matchKey)) {
                            this.SetSelectedText(item.Name);
                            this.FillListViewWithData(false);
                            yIsFound = true;
                            break;
                        }
                    }
                    // A miss on the first pass retries from 0, which covers the whole list. A miss
                    // that already started at 0 ends the search without changing the selection.
                    if (!yIsFound) {
                        if (ySelectedIndex <= 0) {
                            break;
                        }
                        ySelectedIndex = 0;
                    }
                }
            }
        }

        /// <summary>
        /// Every owned object is disposed and its field set to null, so a second call finds nothing
        /// left to release. The Events list is disposed only on an explicit Dispose.
        /// </summary>
        protected override void Dispose(bool disposing) {
            base.Dispose(disposing);
            if (disposing) {
                Events.Dispose();
            }
            if (this._timerProcessCmdKey != null) { this._timerProcessCmdKey.Dispose(); }
            this._timerProcessCmdKey = null;
            if (this._tooltip != null) { this._tooltip.Dispose(); }
            this._tooltip = null;
            if (this._boldItemFont != null) { this._boldItemFont.Dispose(); }
            this._boldItemFont = null;
            if (this._regularItemFont != null) { this._regularItemFont.Dispose(); }
            this._regularItemFont = null;
            if (this._panelListView != null) { this._panelListView.Dispose(); }
            this._panelListView = null;
            if (this._listView != null) { this._listView.Dispose(); }
            this._listView = null;
        }

        [
         DefaultValue(true),
         DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
         Browsable(true),
         Category("Appearance"),
         Description("Wenn false, wird aufgrund des Headers die Breite bestimmt (geht schneller)")
        ]
        public virtual bool AutoSizeColumnWidthByContent {
            [System.Diagnostics.DebuggerStepThrough()]
            get { return _autoSizeColumnWidthByContent; }
            [System.Diagnostics.DebuggerStepThrough()]
            set { 
                _autoSizeColumnWidthByContent =value;
            }
        }




        #region ISupportInitialize-Membere

        void System.ComponentModel.ISupportInitialize.BeginInit() {


        }

        void System.ComponentModel.ISupportInitialize.EndInit() {

        }

        #endregion


        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
        public Guid[] CheckedIDTaintedTagIDs {
            get {
                List<Guid> yGuidList = new List<Guid>();
                if (this.ListViewSelection == ListViewSelectStyle.Checkboxes) {
                    Array yCheckedTags = this.GetCheckedTags(typeof(object));
                    foreach (object yCheckedTag in yCheckedTags) {
                        IIDTaintedObject yIIDTaintedObject = yCheckedTag as IIDTaintedObject;
                        if (yIIDTaintedObject != null) {
                            yGuidList.Add(yIIDTaintedObject.ID);
                        }
                    }
                }
                return yGuidList.ToArray();
            }
            set {
                this.ClearSelection();
                if (value != null && this.ListViewSelection == ListViewSelectStyle.Checkboxes) {
                    Hashtable yLookup = new Hashtable();
                    foreach (Guid yGuid in value) {
                        yLookup[yGuid] = null;
                    }
                    if (this.DataSource != null) {
                        ArrayList yCheckedItems = new ArrayList();
                        foreach (IAnnotatedListItem yAnnotatedItem in this.DataSource) {
                            IIDTaintedObject yIIDTaintedObject = yAnnotatedItem.Tag as IIDTaintedObject;
                            if (yIIDTaintedObject != null) {
                                if (yLookup.ContainsKey(yIIDTaintedObject.ID)) {
                                    yCheckedItems.Add(yAnnotatedItem.Tag);
                                }
                            }
                        }
                        this.SetCheckedTags(yCheckedItems.ToArray());
                    }
                }
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
        public Guid SelectedIDTaintedTagID {
            get {
                IIDTaintedObject yTaintedObject = this.GetSelectedTag(null) as IIDTaintedObject;
                if (yTaintedObject != null) {
                    return yTaintedObject.ID;
                }
                return Guid.Empty;
            }
            set {
                this.ClearSelection();
                if (this._selection == ListViewSelectStyle.SingleLine) {
                    if (this.DataSource != null) {
                        foreach (IAnnotatedListItem yAnnotatedItem in this.DataSource) {
                            IIDTaintedObject yTaintedObject = yAnnotatedItem.Tag as IIDTaintedObject;
                            if (yTaintedObject != null) {
                                if (yTaintedObject.ID == value) {
                                    this.SetSelectedTag(yAnnotatedItem.Tag);
                                    return;
                                }
                            }
                        }
                    }
                }
            }
        }


        #region IDropDownEventNotifier Members

        /// <summary>
        /// The interface events are forwarded to the control's own SelectionChangeCommitted and
        /// TextChanged, so subscribers through the interface receive the same notifications.
        /// </summary>
        event EventHandler IDropDownEventNotifier.SelectionChangeCommitted {
            add { base.SelectionChangeCommitted += value; }
            remove { base.SelectionChangeCommitted -= value; }
        }

        event EventHandler IDropDownEventNotifier.TextChanged {
            add { this.TextChanged += value; }
            remove { this.TextChanged -= value; }
        }
        #endregion
    }
}
