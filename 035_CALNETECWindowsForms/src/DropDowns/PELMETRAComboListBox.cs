/*
 * Wraps a WinForms ComboBox so it is filled from a PELMETRAListDataSource and reports selection
 * and text changes through its own PELMETRA events. Binding goes through SetListDataSource, which
 * swaps the base DataSource inside a _uiEvents section so the rebuild stays silent. Each change of
 * binding, style, list draw mode, default image key or image size then re-reads formats and image
 * keys from the bound source. Items can be selected by index, name, description, item or tag, and
 * an index the base rejects falls back to no selection. In the Advanced and Imaged list modes the
 * box is owner-drawn: OnMeasureItem sets row heights, and OnDrawItem paints item text, an optional
 * image and the NothingSelectedText placeholder for indexes outside the list.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using CALNETEC.Common;
using static CALNETEC.Windows.Forms.PELMETRAGraphics;
using System.Windows.Forms.Design;
using System.Drawing.Design;


namespace CALNETEC.Windows.Forms.DropDowns
{
    /// <summary>
    /// Drop-down box bound to a PELMETRAListDataSource, with a placeholder for no selection, tag and
    /// name based selection, and optional owner-drawn images.
    /// </summary>
    [DefaultEvent("PELMETRASelectedItemChanged")]
    public class PELMETRAComboListBox : ComboBox, IReadOnlyControllable, IE2KBoldFontConsumer
    {
        /// <summary>
        /// Row heights in pixels, applied through ItemHeightIntern when ListBoxDrawMode is
        /// assigned. In Imaged mode OnMeasureItem uses ImageSizePadded.Height instead of 16, which
        /// is 19 with the default 16x16 image and 2x3 padding.
        /// </summary>
        public const int ITEMHEIGHT_SIMPLE = 13;
        public const int ITEMHEIGHT_ADVANCED = 15;
        public const int ITEMHEIGHT_IMAGED = 16;

        /// <summary>
        /// Per-instance keys into the Component Events list. Each add, remove and raise below finds
        /// its handler by one of these objects, so no two events may share a key.
        /// </summary>
        private object _eventKeyPELMETRAGetImageForListDataItem = new object();
        private object _eventKeyPELMETRASelectedItemChanged = new object();
        private object _eventKeyPELMETRATextChanged = new object();
        private object _eventKeyPELMETRAListBoxDrawModeChanged = new object();
        private object _eventKeyDrawModeInternChanged = new object();
        private object _eventKeyItemHeightInternChanged = new object();
        /// <summary>
        /// Gate for the forwarded events: OnTextChanged and OnSelectedIndexChanged raise the
        /// PELMETRA events only while _uiEvents.Enabled is true. SetListDataSource and
        /// SetTextProgrammatically open a PushPopSection around their base assignments to keep
        /// those changes out. It is protected, so derived boxes can open their own sections.
        /// </summary>
        protected StatusStack _uiEvents = new StatusStack();

        /// <summary>
        /// _thisLastItemHeight is taken from ItemHeight in the constructor, on handle creation and
        /// after each ItemHeightIntern assignment. _listLastItemHeight holds the last height set in
        /// OnMeasureItem and stays -1 until owner-draw measuring runs.
        /// </summary>
        private int _thisLastItemHeight = -1;
        private int _listLastItemHeight = -1;
        private bool _readOnly = false;
        /// <summary>
        /// Image size plus padding gives ImageSizePadded; with these defaults that is 18x19, the
        /// row height used in Imaged mode.
        /// </summary>
        private Size _imageSize = new Size(16, 16);
        private Size _imagePadding = new Size(2, 3);
        private bool _allowClearSelection = true;
        bool _applyDefaultImage = true;
        string _defaultImageKeyName = "";
        /// <summary>
        /// Drawn for any index the bound list does not contain, and compared against Text in
        /// IsSelectionEmpty.
        /// </summary>
        string _nothingSelectedText = "<Undefiniert>";
        Color _nothingSelectedColor = Color.SteelBlue;
        Color _disabledForeColor = Color.Black;
        Color _disabledBackColor = Color.WhiteSmoke;
        /// <summary>
        /// Format objects used by ToStringDropDownText and ToStringListBoxText. The re-read after
        /// each binding change may replace them with the bound source's own format objects.
        /// </summary>
        PELMETRAListDataSourceFormat _dropDownTextFormat = new PELMETRAListDataSourceFormat(PELMETRAListDataSourceFormatType.Name);
        PELMETRAListDataSourceFormat _listBoxTextFormat = new PELMETRAListDataSourceFormat(PELMETRAListDataSourceFormatType.NameDescription);
        private PELMETRAListBoxDrawMode _listBoxDrawMode = PELMETRAListBoxDrawMode.Simple;
        private bool _bold = false;

        private bool _pelmetraMouseWheelSelectionOnlyFocused;

        #region Intern Event Forwarding
        /// <summary>
        /// Raised only by the ItemHeightIntern setter, which also runs on every ListBoxDrawMode
        /// assignment. DrawModeInternChanged below is raised only by DrawModeIntern, not by the
        /// base.DrawMode assignments made when the list draw mode changes.
        /// </summary>
        [Category("PELMETRADropDownBox.Intern")]
        public event System.EventHandler ItemHeightInternChanged
        {
            add { Events.AddHandler(_eventKeyItemHeightInternChanged, value); }
            remove { Events.RemoveHandler(_eventKeyItemHeightInternChanged, value); }
        }//ItemHeightInternChanged

        /// <summary>
        /// True when at least one handler is attached under this key; every IsHooked method here
        /// works the same way.
        /// </summary>
        protected bool IsHookedItemHeightInternChanged()
        {
            return (Events[_eventKeyItemHeightInternChanged] != null);
        }//IsHookedItemHeightInternChanged

        /// <summary>
        /// Reads the delegate once from the Events list so the null check and the call use the same
        /// value; with no subscriber nothing happens. Every Raise method in these two regions
        /// follows this pattern.
        /// </summary>
        private void RaiseItemHeightInternChanged(object ySender, System.EventArgs yArgs)
        {
            System.EventHandler yHandler;
            yHandler = (System.EventHandler)Events[_eventKeyItemHeightInternChanged];
            if (yHandler != null)
            {
                yHandler(ySender, yArgs);
            }
        }//RaiseItemHeightInternChanged


        [Category("PELMETRADropDownBox.Intern")]
        public event System.EventHandler DrawModeInternChanged
        {
            add { Events.AddHandler(_eventKeyDrawModeInternChanged, value); }
            remove { Events.RemoveHandler(_eventKeyDrawModeInternChanged, value); }
        }//DrawModeInternChanged

        protected bool IsHookedDrawModeInternChanged()
        {
            return (Events[_eventKeyDrawModeInternChanged] != null);
        }//IsHookedDrawModeInternChanged

        private void RaiseDrawModeInternChanged(object ySender, System.EventArgs yArgs)
        {
            System.EventHandler yHandler;
            yHandler = (System.EventHandler)Events[_eventKeyDrawModeInternChanged];
            if (yHandler != null)
            {
                yHandler(ySender, yArgs);
            }
        }//RaiseDrawModeInternChanged



        #endregion


        #region Event Forwarding

        /// <summary>
        /// Raised at the end of each ListBoxDrawMode assignment, after DrawMode, ItemHeight and
        /// DropDownHeight are applied but before the data source is re-read.
        /// </summary>
        [Category("PELMETRADropDownBox")]
        public event System.EventHandler PELMETRAListBoxDrawModeChanged
        {
            add { Events.AddHandler(_eventKeyPELMETRAListBoxDrawModeChanged, value); }
            remove { Events.RemoveHandler(_eventKeyPELMETRAListBoxDrawModeChanged, value); }
        }//PELMETRAListBoxDrawModeChanged

        protected bool IsHookedPELMETRAListBoxDrawModeChanged()
        {
            return (Events[_eventKeyPELMETRAListBoxDrawModeChanged] != null);
        }//IsHookedPELMETRAListBoxDrawModeChanged

        private void RaisePELMETRAListBoxDrawModeChanged(object ySender, System.EventArgs yArgs)
        {
            System.EventHandler yHandler;
            yHandler = (System.EventHandler)Events[_eventKeyPELMETRAListBoxDrawModeChanged];
            if (yHandler != null)
            {
                yHandler(ySender, yArgs);
            }
        }//RaisePELMETRAListBoxDrawModeChanged


        /// <summary>
        /// Raised from OnSelectedIndexChanged with the selected PELMETRAListDataItem and its index;
        /// the item is null when the index is -1.
        /// </summary>
        [Category("PELMETRADropDownBox")]
        [Description("Dieses Event Kommt NUR, wenn _uiEvents.Enabled(keine Modifikation der ListDataSource)")]
        public event PELMETRAListDataItemEventHandler PELMETRASelectedItemChanged
        {
            add { Events.AddHandler(_eventKeyPELMETRASelectedItemChanged, value); }
            remove { Events.RemoveHandler(_eventKeyPELMETRASelectedItemChanged, value); }
        }//PELMETRASelectedItemChanged

        protected bool IsHookedPELMETRASelectedItemChanged()
        {
            return (Events[_eventKeyPELMETRASelectedItemChanged] != null);
        }//IsHookedPELMETRASelectedItemChanged

        private void RaisePELMETRASelectedItemChanged(object ySender, PELMETRAListDataItemEventArgs yArgs)
        {
            PELMETRAListDataItemEventHandler yHandler = (PELMETRAListDataItemEventHandler)Events[_eventKeyPELMETRASelectedItemChanged];
            if (yHandler != null)
            {
                yHandler(ySender, yArgs);
            }
        }//RaisePELMETRASelectedItemChanged


        /// <summary>
        /// Raised from OnTextChanged with the current Text and the focus state.
        /// </summary>
        [Category("PELMETRADropDownBox")]
        [Description("Dieses Event Kommt NUR, wenn _uiEvents.Enabled(keine Modifikation der ListDataSource)")]
        public event PELMETRATextChangedEventHandler PELMETRATextChanged
        {
            add { Events.AddHandler(_eventKeyPELMETRATextChanged, value); }
            remove { Events.RemoveHandler(_eventKeyPELMETRATextChanged, value); }
        }//PELMETRATextChanged

        protected bool IsHookedPELMETRATextChanged()
        {
            return (Events[_eventKeyPELMETRATextChanged] != null);
        }//IsHookedPELMETRATextChanged

        private void RaisePELMETRATextChanged(object ySender, PELMETRATextChangedEventArgs yArgs)
        {
            PELMETRATextChangedEventHandler yHandler;
            yHandler = (PELMETRATextChangedEventHandler)Events[_eventKeyPELMETRATextChanged];
            if (yHandler != null)
            {
                yHandler(ySender, yArgs);
            }
        }//RaisePELMETRATextChanged



        /// <summary>
        /// Raised once per item during the re-read in Imaged mode, and only for items the bound
        /// data source did not handle. A handler must set Handled together with ImageKeyName for
        /// the key to be stored on the item.
        /// </summary>
        [Category("PELMETRADropDownBox")]
        public event PELMETRAListDataItemEventHandler PELMETRAGetImageForListDataItem
        {
            add { Events.AddHandler(_eventKeyPELMETRAGetImageForListDataItem, value); }
            remove { Events.RemoveHandler(_eventKeyPELMETRAGetImageForListDataItem, value); }
        }//PELMETRAGetImageForListDataItem

        protected bool IsHookedPELMETRAGetImageForListDataItem()
        {
            return (Events[_eventKeyPELMETRAGetImageForListDataItem] != null);
        }//IsHookedPELMETRAGetImageForListDataItem

        private void RaisePELMETRAGetImageForListDataItem(object ySender, PELMETRAListDataItemEventArgs yArgs)
        {
            PELMETRAListDataItemEventHandler yHandler = (PELMETRAListDataItemEventHandler)Events[_eventKeyPELMETRAGetImageForListDataItem];
            if (yHandler != null)
            {
                yHandler(ySender, yArgs);
            }
        }//RaisePELMETRAGetImageForListDataItem
        #endregion

        #region IReadOnlyControllable Member

        /// <summary>
        /// Counts the selection as empty when the displayed Text equals NothingSelectedText, or
        /// when the selected tag read as T equals yTagUndefined. Example: with yTagUndefined 0 and
        /// a selected item tagged 0, the result is true even though an item is selected.
        /// </summary>
        public virtual bool IsSelectionEmpty<T>(T yTagUndefined)
        {
            if (Text == NothingSelectedText)
                return true;
            // A selected item whose tag is not of type T also yields the given undefined value and
            // so counts as empty. The result is compared with object.Equals, so a null result is handled.
            if (object.Equals(PELMETRAGetSelectedItemTag<T>(yTagUndefined), yTagUndefined))
                return true;
            else
                return false;
        }//IsSelectionEmpty

        /// <summary>
        /// Read-only is shown by disabling the control: each change sets Enabled to the opposite
        /// value. A read-only box therefore paints with DisabledForeColor and DisabledBackColor in
        /// OnDrawItem and takes no input. Assigning the current value does nothing, and setting
        /// Enabled directly leaves ReadOnly unchanged.
        /// </summary>
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(false)]
        [Category("Behavior")]
        public bool ReadOnly
        {
            get { return _readOnly; }
            set
            {
                if (_readOnly != value)
                {
                    _readOnly = value;
                    Enabled = !ReadOnly;
                    XShowReadOnly();
                }
            }
        }//ReadOnly

        private void XShowReadOnly()
        {
        }//XShowReadOnly
        #endregion

        /// <summary>
        /// Default for ImagePadding, equal to the field initializer. ShouldSerializeImagePadding
        /// and ResetImagePadding compare against it, so an override changes what the designer
        /// treats as the default but not the starting field value.
        /// </summary>
        protected virtual Size GetDefaultImagePadding()
        {
            return new Size(2, 3);
        }//GetDefaultImagePadding

        #region ListData


        #region SetListDataSource

        /// <summary>
        /// Every public binding overload goes through SetListDataSource. Only this overload and the
        /// Array and AnnotatedList ones take flags, so the string overloads always replace the list
        /// without keeping the selection.
        /// </summary>
        public void PELMETRASetListDataSource(PELMETRAListDataSource yListDataSource, PELMETRADropDownSetDataSourceFlags yFlags = PELMETRADropDownSetDataSourceFlags.None)
        {
            SetListDataSource(yListDataSource, yFlags);
        }//PELMETRASetListDataSource

        public void PELMETRASetListDataSource(params string[] yStrings)
        {
            SetListDataSource(PELMETRAListDataSource.FromStringList(yStrings), PELMETRADropDownSetDataSourceFlags.None);
        }//PELMETRASetListDataSource

        public void PELMETRASetListDataSourceIX(params string[] yStrings)
        {
            SetListDataSource(PELMETRAListDataSource.FromStringListIndexed(yStrings), PELMETRADropDownSetDataSourceFlags.None);
        }//PELMETRASetListDataSourceIX


        public void PELMETRASetListDataSource(Array yArray, PELMETRADropDownSetDataSourceFlags yFlags = PELMETRADropDownSetDataSourceFlags.None)
        {
            SetListDataSource(new PELMETRAListDataSource(yArray), yFlags);
        }//PELMETRASetListDataSource

        public void PELMETRASetListDataSource(AnnotatedList yALI, PELMETRADropDownSetDataSourceFlags yFlags = PELMETRADropDownSetDataSourceFlags.None)
        {
            SetListDataSource(new PELMETRAListDataSource(yALI, ""), yFlags);
        }//PELMETRASetListDataSource


        /// <summary>
        /// Unbinds by passing null. The base empties its item list, and the re-read that follows
        /// the data source change finds no source and does nothing.
        /// </summary>
        public void PELMETRAClearListDataSource()
        {
            SetListDataSource(null);
        }//PELMETRAClearListDataSource

        #endregion

        #region Property ListDataSourceJIT,ListDataSource

        /// <summary>
        /// Returns the bound source, first binding a new empty PELMETRAListDataSource if none is
        /// bound, so callers can add to it without a null check. That binding goes through
        /// SetListDataSource and so also calls OnPELMETRAListDataSourceChanged.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PELMETRAListDataSource ListDataSourceJIT
        {
            get
            {
                if (ListDataSource == null)
                {
                    SetListDataSource(new PELMETRAListDataSource());
                }
                return ListDataSource;
            }
        }//ListDataSourceJIT


        /// <summary>
        /// Reads base.DataSource back as a PELMETRAListDataSource; the result is null when the box
        /// is unbound. The private setter routes through SetListDataSource so suppression and the
        /// hook still apply.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PELMETRAListDataSource ListDataSource
        {
            get
            {
                return base.DataSource as PELMETRAListDataSource;
            }
            private set
            {
                SetListDataSource(value);
            }
        }//ListDataSource

        /// <summary>
        /// Steps: remember the selected tag if PreserveSelection is set, note whether a source was
        /// bound, swap the base source silently, restore the selection, then call
        /// OnPELMETRAListDataSourceChanged. Example: old list tagged 1,2,3 with 2 selected and new
        /// list tagged 3,2 with the flag set; the restore finds tag 2 at index 1 and selects it.
        /// </summary>
        private void SetListDataSource(PELMETRAListDataSource yPELMETRAListDataSource, PELMETRADropDownSetDataSourceFlags yFlags = PELMETRADropDownSetDataSourceFlags.None)
        {
            object yCurrentTag = null;
            if (yFlags.HasFlag(PELMETRADropDownSetDataSourceFlags.PreserveSelection))
            {
                // Null when nothing is selected; restoring null later matches no item, so the
                // selection is cleared.
                yCurrentTag = PELMETRAGetSelectedItemTag();
            }
            // Read before the swap, so on a first binding the PreserveSelection flag has no
            // effect.
            bool yItemsWasEmpty = base.DataSource == null;


            // The base data source is replaced inside a suppressed event section. The binding
            // raises text and selection changes while it rebuilds, and these must not reach
            // PELMETRATextChanged or PELMETRASelectedItemChanged.
            using (_uiEvents.PushPopSection())
            {
                // This assignment also runs OnDataSourceChanged, which re-reads formats and image
                // keys while events are still suppressed.
                base.DataSource = yPELMETRAListDataSource;
            }

            // Selection is restored only if a data source was bound before. Restoring runs outside
            // the suppressed section, so a successful restore raises PELMETRASelectedItemChanged,
            // and if the tag is not found the selection is cleared.
            if (!yItemsWasEmpty && yFlags.HasFlag(PELMETRADropDownSetDataSourceFlags.PreserveSelection))
            {
                PELMETRASetSelectedItemTag(yCurrentTag, true);
            }
            OnPELMETRAListDataSourceChanged();
        }//SetListDataSource

        /// <summary>
        /// Hook for derived classes, called after the new source is bound and any selection restore
        /// has run.
        /// </summary>
        protected virtual void OnPELMETRAListDataSourceChanged()
        {
        }//OnPELMETRAListDataSourceChanged

        /// <summary>
        /// SelectedValue and SelectedItem are hidden by getter-only members, so code typed as this
        /// class changes the selection through SelectedIndex or the PELMETRASetSelected methods. A
        /// reference typed as ComboBox still reaches the base setters.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new object SelectedValue
        {
            get
            {
                return base.SelectedValue;
            }
        }//SelectedValue


        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new object SelectedItem
        {
            get
            {
                return base.SelectedItem;
            }
        }//SelectedItem

        /// <summary>
        /// Read-only when reached through this type. A ComboBox-typed reference can still assign
        /// base.DataSource directly, which skips the suppression and PreserveSelection handling in
        /// SetListDataSource.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Obsolete("PELMETRADropDwnBox_Datasource-bitte ListDataSource verwenden", false)]
        public new object DataSource
        {
            get
            {
                return base.DataSource;
            }
        }//DataSource

        #endregion

        #region Property FormattingEnabled

        /// <summary>
        /// The public FormattingEnabled is read-only; changes go through FormattingEnabledIntern or
        /// SetFormattingEnabledIntern. The constructor turns formatting on.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new bool FormattingEnabled
        {
            get { return base.FormattingEnabled; }
        }//FormattingEnabled


        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        protected bool FormattingEnabledIntern
        {
            get { return base.FormattingEnabled; }
            set { base.FormattingEnabled = value; }
        }//FormattingEnabledIntern

        public void SetFormattingEnabledIntern(bool yFormattingEnabled)
        {
            FormattingEnabledIntern = yFormattingEnabled;
        }//SetFormattingEnabledIntern

        #endregion

        #region Property Items

        /// <summary>
        /// Returns the live base collection. While a data source is bound, the base ComboBox
        /// refuses changes to it, so items are managed through the ListDataSource instead.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Obsolete("PELMETRADropDwnBox_Items-bitte ListDataSource verwenden", false)]
        public new ObjectCollection Items
        {
            get
            {
                return base.Items;
            }
        }//Items
        #endregion

        #region Property ItemHeight

        /// <summary>
        /// Read-only here; changes go through ItemHeightIntern, which also records the height and
        /// raises ItemHeightInternChanged. A later ListBoxDrawMode assignment overwrites any height
        /// set that way.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new int ItemHeight
        {
            get { return base.ItemHeight; }
        }//ItemHeight

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        protected int ItemHeightIntern
        {
            get { return base.ItemHeight; }
            set
            {
                // The height is read back from the base after the assignment, so
                // _thisLastItemHeight holds the value the control accepted.
                base.ItemHeight = value;
                _thisLastItemHeight = base.ItemHeight;
                OnItemHeightInternChanged(System.EventArgs.Empty);
            }
        }//ItemHeightIntern

        public void SetItemHeightIntern(int yItemHeight)
        {
            ItemHeightIntern = yItemHeight;
        }//SetItemHeightIntern

        #endregion

        #region DrawMode

        /// <summary>
        /// Read-only here; DrawModeIntern changes it and raises DrawModeInternChanged. A later
        /// ListBoxDrawMode assignment replaces the mode, and OnDrawItem is only called by the base
        /// in an owner-draw mode.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new DrawMode DrawMode
        {
            get { return base.DrawMode; }
        }//DrawMode

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        protected DrawMode DrawModeIntern
        {
            get { return base.DrawMode; }
            set
            {
                base.DrawMode = value;
                OnDrawModeInternChanged(System.EventArgs.Empty);
            }
        }//DrawModeIntern

        public void SetDrawModeIntern(DrawMode yDrawMode)
        {
            DrawModeIntern = yDrawMode;
        }//SetDrawModeIntern

        #endregion

        #region Property DropDownStyle

        /// <summary>
        /// Read-only here; assigning through DropDownStyleIntern triggers OnDropDownStyleChanged,
        /// which re-reads the bound source. The constructor starts in DropDownList, the only style
        /// in which Delete clears the selection and OnDrawItem uses the two text formats
        /// separately.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new ComboBoxStyle DropDownStyle
        {
            get
            {
                return base.DropDownStyle;
            }
        }//DropDownStyle

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        protected ComboBoxStyle DropDownStyleIntern
        {
            get { return base.DropDownStyle; }
            set { base.DropDownStyle = value; }
        }//DropDownStyleIntern

        public void SetDropDownStyleIntern(ComboBoxStyle yDropDownStyle)
        {
            DropDownStyleIntern = yDropDownStyle;
        }//SetDropDownStyleIntern

        #endregion

        /// <summary>
        /// True only in Imaged list mode. It gates both the image key assignment in the re-read and
        /// the image drawing in OnDrawItem.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool UseImages
        {
            get { return (_listBoxDrawMode == PELMETRAListBoxDrawMode.Imaged); }
        }//UseImages

        /// <summary>
        /// The setter re-reads the data source but does not recompute DropDownHeight, which is only
        /// set on a ListBoxDrawMode assignment. Set ImageSize before ListBoxDrawMode if the
        /// drop-down height should follow it; OnMeasureItem uses the current size at measuring
        /// time.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Size ImageSize
        {
            get
            {
                return _imageSize;
            }
            set
            {
                _imageSize = value;
                OnImageSizeChanged(System.EventArgs.Empty);
            }
        }//ImageSize

        /// <summary>
        /// Sum of the two sizes, component by component: 16x16 plus 2x3 gives 18x19. It sizes the
        /// image rectangle and the text offset in OnDrawItem, and gives the Imaged row height and
        /// the per-row factor of DropDownHeight.
        /// </summary>
        private Size ImageSizePadded
        {
            get
            {
                return _imageSize + _imagePadding;
            }
        }//ImageSizePadded

        /// <summary>
        /// A format object set here lasts only until the next re-read, which takes the bound
        /// source's FormatDropDownText whenever that is not null; ListBoxTextFormat below behaves
        /// the same way.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PELMETRAListDataSourceFormat DropDownTextFormat
        {
            get
            {
                return _dropDownTextFormat;
            }
            set
            {
                _dropDownTextFormat = value;
            }
        }//DropDownTextFormat

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PELMETRAListDataSourceFormat ListBoxTextFormat
        {
            get
            {
                return _listBoxTextFormat;
            }
            set
            {
                _listBoxTextFormat = value;
            }
        }//ListBoxTextFormat

        /// <summary>
        /// Colour of the placeholder text while the control is enabled and the drawn row lacks the
        /// focus state.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Color NothingSelectedColor
        {
            get { return _nothingSelectedColor; }
            set { _nothingSelectedColor = value; }
        }//NothingSelectedColor

        /// <summary>
        /// Used instead of the colours in the draw arguments whenever Enabled is false, which
        /// includes the read-only state; DisabledBackColor fills only rows whose bounds do not
        /// start at X 0.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Color DisabledForeColor
        {
            get { return _disabledForeColor; }
            set { _disabledForeColor = value; }
        }//DisabledForeColor


        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Color DisabledBackColor
        {
            get { return _disabledBackColor; }
            set { _disabledBackColor = value; }
        }//DisabledBackColor


        /// <summary>
        /// Read in OnMouseWheel; when true, wheel input is dropped while the box is neither focused
        /// nor dropped down.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool PELMETRAMouseWheelSelectionOnlyFocused
        {
            get
            {
                return _pelmetraMouseWheelSelectionOnlyFocused;
            }
            set
            {
                _pelmetraMouseWheelSelectionOnlyFocused = value;
            }
        }//PELMETRAMouseWheelSelectionOnlyFocused

        /// <summary>
        /// Checked in OnKeyUp together with Enabled, the DropDownList style and a closed list.
        /// </summary>
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(true)]
        [Category("PELMETRADropDown")]
        [Description("Darf die Selection, wenn Style=DropDownList und Focused mit Delete(Entf) gelöscht werden (NothingSelected)?")]
        public bool AllowClearSelection
        {
            get
            {
                return _allowClearSelection;
            }
            set
            {
                _allowClearSelection = value;
            }
        }//AllowClearSelection

        /// <summary>
        /// An empty string draws no placeholder at all. The default attribute matches the field
        /// initializer, so the designer stores only other values.
        /// </summary>
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue("<Undefiniert>")]
        [Category("PELMETRADropDown")]
        [Description("Was wenn SelectedIndex = -1?")]
        public string NothingSelectedText
        {
            get { return _nothingSelectedText; }
            set { _nothingSelectedText = value; }
        }//NothingSelectedText

        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(false)]
        [Category("PELMETRADropDown")]
        public bool Bold
        {
            get { return _bold; }
            set { _bold = value; }
        }//Bold

        /// <summary>
        /// Every assignment, even of the current value, runs OnPELMETRAListBoxDrawModeChanged. The
        /// constructor never assigns it, and the designer omits the default Simple, so a box left
        /// at Simple keeps the base DrawMode and ItemHeight until code sets the property.
        /// </summary>
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(PELMETRAListBoxDrawMode.Simple)]
        [Category("PELMETRADropDown")]
        [Description("Welche Art der Darstellung ist gewünscht")]
        public PELMETRAListBoxDrawMode ListBoxDrawMode
        {
            get { return _listBoxDrawMode; }
            set
            {
                _listBoxDrawMode = value;
                OnPELMETRAListBoxDrawModeChanged(System.EventArgs.Empty);
            }
        }//ListBoxDrawMode

        /// <summary>
        /// The setter does not trigger a re-read, so a change takes effect at the next one.
        /// </summary>
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(true)]
        [Category("PELMETRADropDown")]
        [Description("Wenn in der ListDataSource kein Image angegeben/gefunden wird, soll ein DefaultImage(KeyName) benutzt werden?")]
        public bool ApplyDefaultImage
        {
            get { return _applyDefaultImage; }
            set { _applyDefaultImage = value; }
        }//ApplyDefaultImage

        /// <summary>
        /// Each assignment re-reads the source, but only items whose ImageKeyName is exactly ""
        /// receive the key. Example: default "A" fills the blank items; changing it to "B" leaves
        /// those items at "A" because they are no longer blank, unless the source or a handler
        /// assigns them again.
        /// </summary>
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue("")]
        [Category("PELMETRADropDown")]
        [Description("Ein ImageKeyname für alle Items, die kein Image haben")]
        public string DefaultImageKeyName
        {
            get { return _defaultImageKeyName; }
            set
            {
                _defaultImageKeyName = value;
                OnImageKeyNameChanged(System.EventArgs.Empty);
            }
        }//DefaultImageKeyName

        /// <summary>
        /// The setter only stores the value. Drawing and measuring pick it up the next time they
        /// run, and DropDownHeight picks it up at the next ListBoxDrawMode assignment.
        /// </summary>
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Category("PELMETRADropDown")]
        [Description("Ein Image wird um wieviel aufgeblasen?")]
        public Size ImagePadding
        {
            get { return _imagePadding; }
            set { _imagePadding = value; }
        }//ImagePadding
        /// <summary>
        /// Designer convention methods: ImagePadding is serialized only when it differs from
        /// GetDefaultImagePadding, and Reset restores that value.
        /// </summary>
        private bool ShouldSerializeImagePadding()
        {
            return ImagePadding != GetDefaultImagePadding();
        }//ShouldSerializeImagePadding
        private void ResetImagePadding()
        {
            ImagePadding = GetDefaultImagePadding();
        }//ResetImagePadding


        /// <summary>
        /// Changes the Format of the current format object in place. The re-read may have stored
        /// the bound source's own format object here, so this change is then also visible through
        /// the source.
        /// </summary>
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(PELMETRAListDataSourceFormatType.Name)]
        [Category("PELMETRADropDown.Format")]
        [Description("Welche Spalte soll der DropdownText angezeigt werden(default:'Name'), nur änderbar bei Style=DopDownList")]
        public PELMETRAListDataSourceFormatType DropDownTextFormatTyp
        {
            get { return _dropDownTextFormat.Format; }
            set { _dropDownTextFormat.Format = value; }
        }//DropDownTextFormatTyp

        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(PELMETRAListDataSourceFormatType.NameDescription)]
        [Category("PELMETRADropDown.Format")]
        [Description("Welche Spalte soll in der Dropdown-ListBox angezeigt werden(default:'Name Description')")]
        public PELMETRAListDataSourceFormatType ListBoxTextFormatTyp
        {
            get { return _listBoxTextFormat.Format; }
            set { _listBoxTextFormat.Format = value; }
        }//ListBoxTextFormatTyp


        /// <summary>
        /// Null when nothing is selected or when the selected item is not a PELMETRAListDataItem,
        /// as with an unbound box.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PELMETRAListDataItem PELMETRASelectedItem
        {
            get { return SelectedItem as PELMETRAListDataItem; }
        }//PELMETRASelectedItem

        /// <summary>
        /// Tries yName, then yFallback unless it is "", and clears only if yClearIfNotFound is
        /// true. Example with names "A","B": ByName("X","B") selects and returns 1; ByName("X")
        /// returns -1 and leaves nothing selected; with yClearIfNotFound false the earlier
        /// selection stays. With no source bound it returns -1 and clears.
        /// </summary>
        public int PELMETRASetSelectedItemByName(string yName, string yFallback = "", bool yClearIfNotFound = true)
        {
            int yResIndex = -1;
            if (ListDataSource != null)
            {
                yResIndex = ListDataSource.IndexOfName(yName);
                if (yResIndex >= 0)
                {
                    SelectedIndex = yResIndex;
                    return yResIndex;
                }
                if (yFallback != "")
                {
                    yResIndex = ListDataSource.IndexOfName(yFallback);
                    if (yResIndex >= 0)
                    {
                        SelectedIndex = yResIndex;
                        return yResIndex;
                    }
                }
            }

            if (yClearIfNotFound)
            {
                SelectedIndex = -1;
            }

            return -1;
        }//PELMETRASetSelectedItemByName

        /// <summary>
        /// Same not-found handling as the name lookup, without a fallback.
        /// </summary>
        public int PELMETRASetSelectedItemByDescription(string yDescription, bool yClearIfNotFound = true)
        {
            int yResIndex = -1;
            if (ListDataSource != null)
            {
                yResIndex = ListDataSource.IndexOfDescription(yDescription);
                if (yResIndex >= 0)
                {
                    SelectedIndex = yResIndex;
                    return yResIndex;
                }
            }

            if (yClearIfNotFound)
            {
                SelectedIndex = -1;
            }

            return -1;
        }//PELMETRASetSelectedItemByDescription


        /// <summary>
        /// Finds the item through ListDataSource.IndexOf, with the same not-found handling.
        /// </summary>
        public int PELMETRASetSelectedItem(PELMETRAListDataItem yItem, bool yClearIfNotFound = true)
        {
            int yResIndex = -1;
            if (ListDataSource != null)
            {
                yResIndex = ListDataSource.IndexOf(yItem);
                if (yResIndex >= 0)
                {
                    SelectedIndex = yResIndex;
                    return yResIndex;
                }
            }

            if (yClearIfNotFound)
            {
                SelectedIndex = -1;
            }

            return -1;
        }//PELMETRASetSelectedItem


        /// <summary>
        /// Returns the selected tag cast to T. It returns yDefault when nothing is selected, when
        /// Tag is null, or when the tag has another type; for example, a boxed long tag read with T
        /// int gives yDefault.
        /// </summary>
        public T PELMETRAGetSelectedItemTag<T>(T yDefault)
        {
            T yRes = yDefault;
            if (PELMETRASelectedItem != null && PELMETRASelectedItem.Tag is T)
            {
                yRes = (T)PELMETRASelectedItem.Tag;
            }
            return yRes;
        }//PELMETRAGetSelectedItemTag

        /// <summary>
        /// Assigns whatever IndexOfTag returns, with no not-found option; an index the base rejects
        /// falls back to -1 through the SelectedIndex override. When unbound, the selection is left
        /// alone. A one-argument call with a typed value such as an int binds here rather than to
        /// the object overload, because T matches exactly while object needs boxing.
        /// </summary>
        public void PELMETRASetSelectedItemTag<T>(T yValue)
        {
            if (ListDataSource != null)
            {
                int yIDX = ListDataSource.IndexOfTag<T>(yValue);
                SelectedIndex = yIDX;
            }
        }//PELMETRASetSelectedItemTag



        /// <summary>
        /// In the editable DropDown style the edit text is reset as well, so no typed text is left
        /// beside an empty selection.
        /// </summary>
        public void PELMETRAClearSelectedItem()
        {
            SelectedIndex = -1;

            if (DropDownStyle == ComboBoxStyle.DropDown)
                this.ResetText();
        }//PELMETRAClearSelectedItem





        public object PELMETRAGetSelectedItemTag()
        {
            if (PELMETRASelectedItem != null)
                return PELMETRASelectedItem.Tag;
            return null;
        }//PELMETRAGetSelectedItemTag

        /// <summary>
        /// Compares with the item tag's Equals, so the types must match: a boxed int 1 does not
        /// equal a boxed long 1. Returns the index found or -1. A missing or empty list goes
        /// straight to the not-found handling.
        /// </summary>
        public int PELMETRASetSelectedItemTag(object yTag, bool yClearIfNotFound = true)
        {
            int yResIndex = -1;
            if (ListDataSource != null && ListDataSource.Count > 0)
            {
                // The index counts items in enumeration order, which has to match the list
                // positions. An item with a null Tag never matches.
                foreach (PELMETRAListDataItem yDH in ListDataSource)
                {
                    yResIndex++;
                    if (yDH.Tag != null && yDH.Tag.Equals(yTag))
                    {
                        SelectedIndex = yResIndex;
                        return yResIndex;
                    }
                }//foreach im IX
            }//if ListDataSource != null

            if (yClearIfNotFound)
            {
                SelectedIndex = -1;
            }

            return -1;
        }//PELMETRASetSelectedItemTag

        /// <summary>
        /// Goes through the SelectedIndex override, so its exception fallback applies.
        /// </summary>
        public void PELMETRASetSelectedIndex(int yIndex)
        {
            SelectedIndex = yIndex;
        }//PELMETRASetSelectedIndex





        /// <summary>
        /// Each assignment is logged and passed to the base. If the base throws, as for an index
        /// below -1 or past the last item, the selection becomes -1 and the exception does not
        /// reach the caller. Example: with three items, SelectedIndex = 5 ends with -1.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override int SelectedIndex
        {
            get
            {
                return base.SelectedIndex;
            }
            set
            {
                try
                {
                    E2KGUIManager.DebugLog.AddIfActive("PELMETRADropDowns", "SelectedIndex.Set: {0}", value);
                    base.SelectedIndex = value;
                }
                catch (Exception e)
                {
                    E2KGUIManager.DebugLog.AddIfActive("PELMETRADropDowns", "Exception: SelectedIndex.Set: " + e.ToString());
                    base.SelectedIndex = -1;
                }
            }//set
        }//SelectedIndex



        /// <summary>
        /// The setter logs the value and passes it to the base; an exception from the base is
        /// logged and dropped, leaving the text as it was.
        /// </summary>
        public override string Text
        {
            get
            {
                return base.Text;
            }
            set
            {
                try
                {
                    E2KGUIManager.DebugLog.AddIfActive("PELMETRADropDowns", "Text.Set: {0}", value);
                    base.Text = value;
                }
                catch (Exception e)
                {
                    E2KGUIManager.DebugLog.AddIfActive("PELMETRADropDowns", "Exception: Text.Set: " + e.ToString());
                }
            }//set
        }//Text

        /// <summary>
        /// Sets the text without raising PELMETRATextChanged, because events are suppressed for the
        /// duration of this section.
        /// </summary>
        public void SetTextProgrammatically(string yText)
        {
            // Uses the base property directly, so this path also skips the logging and exception
            // handling of the Text override.
            using (_uiEvents.PushPopSection())
            {
                base.Text = yText;
            }
        }//SetTextProgrammatically

        #endregion

        #region CTor Dtor

        /// <summary>
        /// Starts with formatting on, normal (non-owner) drawing and DropDownList style.
        /// ListBoxDrawMode is not applied here.
        /// </summary>
        public PELMETRAComboListBox() : base()
        {
            base.FormattingEnabled = true;
            base.DrawMode = DrawMode.Normal;
            base.DropDownStyle = ComboBoxStyle.DropDownList;
            _thisLastItemHeight = this.ItemHeight;
        }//PELMETRAComboListBox

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            // Records the height again once the native handle exists.
            _thisLastItemHeight = this.ItemHeight;
        }//OnHandleCreated

        protected override void OnParentChanged(EventArgs e)
        {
            base.OnParentChanged(e);
        }//OnParentChanged

        protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
        {
            base.ScaleControl(factor, specified);
        }//ScaleControl


        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }//Dispose

        #endregion

        #region Methodes

        /// <summary>
        /// Overridable text for rows whose bounds do not start at X 0 in DropDownList style;
        /// ToStringListBoxText below is used for all other rows and for every row in other styles.
        /// </summary>
        protected virtual string ToStringDropDownText(PELMETRAListDataItem yDH, int index)
        {
            return _dropDownTextFormat.GetFormatted(yDH);
        }//ToStringDropDownText

        protected virtual string ToStringListBoxText(PELMETRAListDataItem yDH, int index)
        {
            return _listBoxTextFormat.GetFormatted(yDH);
        }//ToStringListBoxText

        #endregion


        #region WindowsProc Overrides

        /// <summary>
        /// Reached from OnSelectedIndexChanged only while events are not suppressed and a source is
        /// bound.
        /// </summary>
        protected virtual void OnPELMETRASelectedItemChanged(PELMETRAListDataItemEventArgs e)
        {
            RaisePELMETRASelectedItemChanged(this, e);
        }//OnPELMETRASelectedItemChanged

        protected virtual void OnPELMETRATextChanged(PELMETRATextChangedEventArgs e)
        {
            RaisePELMETRATextChanged(this, e);
        }//OnPELMETRATextChanged


        /// <summary>
        /// The bound source gets the first chance at the item. If it sets Handled, the control
        /// event is not raised; if no source is bound, the event is raised directly.
        /// </summary>
        protected virtual void OnPELMETRAGetImageForListDataItem(PELMETRAListDataItemEventArgs e)
        {
            PELMETRAListDataSource yDS = base.DataSource as PELMETRAListDataSource;
            if (yDS != null)
            {
                yDS.OnGetImageForListDataItem(e);
                if (e.Handled) return;
            }
            RaisePELMETRAGetImageForListDataItem(this, e);
        }//OnPELMETRAGetImageForListDataItem


        /// <summary>
        /// Applies the chosen list mode. Example with MaxDropDownItems at 8: Simple gives DrawMode
        /// Normal, ItemHeight 13 and DropDownHeight 104; Imaged with default image size gives
        /// ItemHeight 16 and DropDownHeight 8 * 19 = 152. It then raises the change event and
        /// re-reads the source, so image keys are assigned on entering Imaged mode.
        /// </summary>
        protected virtual void OnPELMETRAListBoxDrawModeChanged(EventArgs e)
        {
            switch (_listBoxDrawMode)
            {
                case PELMETRAListBoxDrawMode.Simple:
                    base.DrawMode = DrawMode.Normal;
                    ItemHeightIntern = ITEMHEIGHT_SIMPLE;
                    DropDownHeight = (MaxDropDownItems * PELMETRAComboListBox.ITEMHEIGHT_SIMPLE);
                    break;
                case PELMETRAListBoxDrawMode.Advanced:
                    // Switching to OwnerDrawFixed first makes the next assignment a real change
                    // when the box is already OwnerDrawVariable, instead of assigning the value it
                    // already has.
                    if (base.DrawMode == DrawMode.OwnerDrawVariable)
                    {
                        base.DrawMode = DrawMode.OwnerDrawFixed;
                    }
                    base.DrawMode = DrawMode.OwnerDrawVariable;
                    ItemHeightIntern = ITEMHEIGHT_ADVANCED;
                    DropDownHeight = (MaxDropDownItems * PELMETRAComboListBox.ITEMHEIGHT_SIMPLE);
                    break;
                case PELMETRAListBoxDrawMode.Imaged:
                    if (base.DrawMode == DrawMode.OwnerDrawVariable)
                    {
                        base.DrawMode = DrawMode.OwnerDrawFixed;
                    }
                    base.DrawMode = DrawMode.OwnerDrawVariable;
                    ItemHeightIntern = ITEMHEIGHT_IMAGED;
                    // Sized by the padded image height, the same row height OnMeasureItem gives in
                    // this mode.
                    DropDownHeight = (MaxDropDownItems * ImageSizePadded.Height);
                    break;
            }//switch

            // Handlers see the new DrawMode and heights, but image keys are not yet assigned when
            // this runs.
            RaisePELMETRAListBoxDrawModeChanged(this, System.EventArgs.Empty);

            OnPELMETRAReReadDataSourceAfterChanged();
        }//OnPELMETRAListBoxDrawModeChanged

        protected virtual void OnDrawModeInternChanged(System.EventArgs e)
        {
            RaiseDrawModeInternChanged(this, System.EventArgs.Empty);
        }//OnDrawModeInternChanged


        protected virtual void OnItemHeightInternChanged(System.EventArgs e)
        {
            RaiseItemHeightInternChanged(this, System.EventArgs.Empty);
        }//OnItemHeightInternChanged

        protected virtual void OnImageKeyNameChanged(System.EventArgs e)
        {
            OnPELMETRAReReadDataSourceAfterChanged();
        }//OnImageKeyNameChanged

        protected virtual void OnImageSizeChanged(System.EventArgs e)
        {
            OnPELMETRAReReadDataSourceAfterChanged();
        }//OnImageSizeChanged

        /// <summary>
        /// Called after binding, style changes, ListBoxDrawMode assignments, DefaultImageKeyName
        /// changes and ImageSize changes. It copies non-null format objects from the source,
        /// replacing any set on the control. In Imaged mode it writes image keys onto the source's
        /// items, so the items themselves are changed.
        /// </summary>
        protected virtual void OnPELMETRAReReadDataSourceAfterChanged()
        {
            PELMETRAListDataSource yDS = base.DataSource as PELMETRAListDataSource;
            if (yDS != null)
            {
                if (yDS.FormatDropDownText != null)
                {
                    _dropDownTextFormat = yDS.FormatDropDownText;
                }
                if (yDS.FormatListBoxText != null)
                {
                    _listBoxTextFormat = yDS.FormatListBoxText;
                }


                // Images are assigned only in Imaged mode. The data source gets the first chance
                // at each item; the PELMETRAGetImageForListDataItem event is raised only if the
                // data source did not handle it.
                if (UseImages)
                {
                    int yIndex = 0;
                    // yIndex counts in enumeration order and is passed as the item's position.
                    foreach (PELMETRAListDataItem iU in yDS)
                    {
                        PELMETRAListDataItemEventArgs e = new PELMETRAListDataItemEventArgs(iU, yIndex++);
                        OnPELMETRAGetImageForListDataItem(e);
                        // Items nobody handled keep their current key.
                        if (e.Handled)
                        {
                            iU.ImageKeyName = e.ImageKeyName;
                        }
                    }//foreach

                    //DefaultImage anwenden
                    if (ApplyDefaultImage)
                    {
                        //das ist schon Hacki, aber oldstyle CMB...
                        foreach (PELMETRAListDataItem iU in yDS)
                        {
                            // Only exactly "" counts as missing. This pass runs after all
                            // handlers, so a key assigned by a handler is never overwritten by the
                            // default.
                            if (iU.ImageKeyName == "")
                            {
                                iU.ImageKeyName = _defaultImageKeyName;
                            }
                        }//foreach iU In yDS
                    }//if ApplyDefaultImage
                }//if UseImages

            }//if yDS != null
        }//OnPELMETRAReReadDataSourceAfterChanged

        protected override void OnDataSourceChanged(EventArgs e)
        {
            // The base runs first so the new items exist before the re-read.
            base.OnDataSourceChanged(e);
            OnPELMETRAReReadDataSourceAfterChanged();
        }//OnDataSourceChanged

        protected override void OnDropDownStyleChanged(EventArgs e)
        {
            base.OnDropDownStyleChanged(e);
            OnPELMETRAReReadDataSourceAfterChanged();
        }//OnDropDownStyleChanged

        /// <summary>
        /// Wheel input is dropped only when the option is on, the box lacks focus and the list is
        /// closed. Marking HandledMouseEventArgs as handled stops the default wheel processing, so
        /// the selection stays. The base call still notifies MouseWheel subscribers, and args of
        /// another type are not blocked.
        /// </summary>
        protected override void OnMouseWheel(MouseEventArgs e)
        {
            if (PELMETRAMouseWheelSelectionOnlyFocused
                && !this.Focused
                && !DroppedDown)
            {
                HandledMouseEventArgs yHa = e as HandledMouseEventArgs;
                if (yHa != null)
                {
                    yHa.Handled = true;
                }
            }
            base.OnMouseWheel(e);
        }//OnMouseWheel

        protected override void OnKeyUp(KeyEventArgs e)
        {
            base.OnKeyUp(e);

            // Delete clears only when allowed, enabled (so not read-only), in DropDownList style
            // and with the list closed.
            if (_allowClearSelection && Enabled
                && DropDownStyle == ComboBoxStyle.DropDownList
                && !DroppedDown
                && e.KeyCode == Keys.Delete)
            {
                PELMETRAClearSelectedItem();
                // Raised by hand because the native control raises SelectionChangeCommitted only
                // for user choices, not for a selection cleared in code.
                OnSelectionChangeCommitted(System.EventArgs.Empty);
            }
        }//OnKeyUp


        /// <summary>
        /// Rows whose bounds start at an X other than 0 count as yInDropDown: they get an extra
        /// fill and, in DropDownList style, the DropDownTextFormat text. Rows at X 0 use
        /// ListBoxTextFormat. An index the source does not contain draws the placeholder, and with
        /// no source bound the items draw their ToString().
        /// </summary>
        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            base.OnDrawItem(e);
            bool yInDropDown = (e.Bounds.X != 0);
            // Disabled rows, including read-only ones, use the Disabled colours instead of the
            // colours supplied in e.
            Color yForeColor = Enabled ? e.ForeColor : DisabledForeColor;
            Color yBackColor = Enabled ? e.BackColor : DisabledBackColor;




            // DrawBackground paints e.BackColor, including the selection highlight, for every row;
            // the extra fill with yBackColor is added only for rows not at X 0.
            e.DrawBackground();
            if(yInDropDown)
                e.Graphics.FillRectangle(yBackColor, e.Bounds);


            PELMETRAListDataSource yDS = base.DataSource as PELMETRAListDataSource;
            if (yDS != null)
            {
                string yText;
                // An index the source does not contain, such as the one drawn while nothing is
                // selected, takes the placeholder branch below.
                if (yDS.ContainsIndex(e.Index))
                {
                    //Anzeige in Dropdown-Button und in DropDownList unterscheiden
                    if (DropDownStyle == ComboBoxStyle.DropDownList)
                    {
                        if (yInDropDown)
                        {
                            yText = ToStringDropDownText(yDS[e.Index], e.Index);
                        }
                        else
                        {
                            yText = ToStringListBoxText(yDS[e.Index], e.Index);
                        }
                    }
                    else
                    {
                        yText = ToStringListBoxText(yDS[e.Index], e.Index);
                    }


                    //Achtung das wird v.a. dann verständlich, wenn nicht alle items Images haben
                    //und unterschiedliche Imagehöhen zulässig werden(16x16 vormals gefixed)
                    //Dann stimmt's hier dokopp nicht mehr!
                    if (UseImages)
                    {
                        string yImageKeyName = yDS[e.Index].ImageKeyName;
                        Rectangle yOutArea;
                        Rectangle yInArea;
                        Rectangle yTextArea;

                        Brush yBrush;
                        // For rows not at X 0 the white 20x20 box sits at the origin and the image
                        // at (3,3). For rows at X 0 they sit at (0,Y) and (2,Y+2).
                        // DrawImageUnscaled draws at the rectangle's location at the image's own
                        // size, so ImageSizePadded only positions it. The text is pushed right by
                        // 18, or by 20 for rows at X 0.
                        if (yInDropDown)
                        {
                            yBrush = Brushes.White;
                            yOutArea = new Rectangle(new Point(0, 0), new Size(20, 20));
                            yInArea = new Rectangle(new Point(3, 3), ImageSizePadded);

                            yTextArea = e.Bounds.ShiftShrink(new Point(ImageSizePadded.Width, 1));
                        }
                        else
                        {
                            yBrush = Brushes.White;
                            yOutArea = new Rectangle(new Point(0, e.Bounds.Y), new Size(20, 20));
                            yInArea = new Rectangle(new Point(2, e.Bounds.Y + 2), ImageSizePadded);

                            yTextArea = e.Bounds.ShiftShrink(new Point(2 + ImageSizePadded.Width, 2));
                        }//if !yInDropDown

                        // When the key is "" or no image is returned, neither the white box nor
                        // the image is drawn, but the text keeps its shifted area so it lines up
                        // with rows that have images.
                        if (yImageKeyName != "")
                        {
                            Image yImage = ImageListStatifier.GetEnsuredImage(yImageKeyName);
                            if (yImage != null)
                            {
                                e.Graphics.FillRectangle(yBrush, yOutArea);
                                e.Graphics.DrawImageUnscaled(yImage, yInArea);
                            }
                        }//if yImageKeyName != ""
                        TextRenderer.DrawText(e.Graphics, yText, e.Font, yTextArea, yForeColor);
                    }//if UseImages
                    else
                    {
                        if (yInDropDown)
                        {
                            // The text is placed at (0,3) with the row's size, not at the bounds'
                            // location.
                            Rectangle yTextArea = new Rectangle(0, 3, e.Bounds.Width, e.Bounds.Height);
                            TextRenderer.DrawText(e.Graphics, yText, e.Font, yTextArea, yForeColor);
                        }
                        else
                        {
                            TextRenderer.DrawText(e.Graphics, yText, e.Font, e.Bounds, yForeColor);
                        }//if !yInDropDown
                    }//!UseImages
                }//if yDS.ContainsIndex(e.Index)
                else
                { //die nothingSelected entryDescription
                    yText = _nothingSelectedText;

                    // A row with the focus state keeps the normal or disabled foreground; other
                    // rows use the placeholder colour.
                    if (!e.State.HasFlag(DrawItemState.Focus))
                    {
                        yForeColor = Enabled ? _nothingSelectedColor : DisabledForeColor;
                    }//if focused


                    if (yText != "")
                    {
                        // Drawn at (0,3) regardless of e.Bounds.Y.
                        Rectangle yFormatRectangle = new Rectangle(0, 3, e.Bounds.Width, e.Bounds.Height);
                        TextRenderer.DrawText(e.Graphics, yText, e.Font, yFormatRectangle, yForeColor);
                    }
                }//if yDS.ContainsIndex(e.Index)
            }//yDS != null
            else //yDS == null
            {
                // With no PELMETRAListDataSource bound, items fall back to their ToString(). The
                // index is bounds-checked because owner draw can be asked to paint index -1.
                if (base.Items.Count > 0 && e.Index >= 0 && e.Index < base.Items.Count)
                {
                    string yText = base.Items[e.Index].ToString();
                    TextRenderer.DrawText(e.Graphics, yText, e.Font, e.Bounds, e.ForeColor);
                }
            }

            // Drawn for every row, including placeholder and unbound rows.
            e.DrawFocusRectangle();
        }//OnDrawItem


        protected override void OnMeasureItem(MeasureItemEventArgs e)
        {
            base.OnMeasureItem(e);
            // The base only asks for measurements in OwnerDrawVariable, so in practice this runs
            // for Advanced and Imaged. Imaged uses the current ImageSizePadded.Height, 19 by
            // default, not ITEMHEIGHT_IMAGED.
            switch (_listBoxDrawMode)
            {
                case PELMETRAListBoxDrawMode.Simple:
                    e.ItemHeight = ITEMHEIGHT_SIMPLE;
                    break;
                case PELMETRAListBoxDrawMode.Advanced:
                    e.ItemHeight = ITEMHEIGHT_ADVANCED;
                    break;
                case PELMETRAListBoxDrawMode.Imaged:
                    e.ItemHeight = ImageSizePadded.Height;
                    break;
            }//switch

            _listLastItemHeight = e.ItemHeight;
        }//OnMeasureItem


        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            // Rebinding and SetTextProgrammatically run inside a suppressed section, so their text
            // changes are not forwarded.
            if (_uiEvents.Enabled)
            {
                PELMETRATextChangedEventArgs yArgs = new PELMETRATextChangedEventArgs(Text, Focused, false);
                OnPELMETRATextChanged(yArgs);
            }
        }//OnTextChanged

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            base.OnSelectedIndexChanged(e);
            // No PELMETRASelectedItemChanged is raised while unbound, since there is no list item
            // to report.
            if (_uiEvents.Enabled && ListDataSource != null)
            {
                // PELMETRASelectedItem is null when SelectedIndex is -1, so handlers must accept a
                // null item.
                PELMETRAListDataItemEventArgs yArgs = new PELMETRAListDataItemEventArgs(PELMETRASelectedItem, SelectedIndex);
                OnPELMETRASelectedItemChanged(yArgs);
            }
        }//OnSelectedIndexChanged


        protected override void OnSelectedItemChanged(EventArgs e)
        {
            base.OnSelectedItemChanged(e);
        }//OnSelectedItemChanged

        protected override void OnSelectedValueChanged(EventArgs e)
        {
            base.OnSelectedValueChanged(e);
        }//OnSelectedValueChanged


        /// <summary>
        /// Also reached from OnKeyUp after a Delete clear, so an override here sees both user
        /// choices and cleared selections.
        /// </summary>
        protected override void OnSelectionChangeCommitted(EventArgs e)
        {
            base.OnSelectionChangeCommitted(e);
        }//OnSelectionChangeCommitted

        protected override void OnDropDown(EventArgs e)
        {
            base.OnDropDown(e);
        }//OnDropDown


        protected override void OnDropDownClosed(EventArgs e)
        {
            base.OnDropDownClosed(e);
        }//OnDropDownClosed


        #endregion

        #region Paint

        /// <summary>
        /// Neither override calls its base method, so Paint and PaintBackground subscribers are not
        /// invoked from here.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
        }//OnPaint

        protected override void OnPaintBackground(PaintEventArgs e)
        {
        }//OnPaintBackground


        #endregion
    }//class PELMETRAComboListBox
}
