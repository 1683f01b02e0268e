/*
 * Implements a drop-down control whose selectable entries come from a PELMETRAListDataSource.
 * Every path that installs, replaces or clears the source goes through SetListDataSource. That
 * method first re-reads text formats and image keys from the source, then loads its items into
 * Items inside a _uiEvents section. The popup form is a nested class. It copies the owner's items
 * into a PELMETRAListBox and sizes itself from the owner's draw mode. It draws rows through the
 * IE2KListBoxRendererProvider members of the owner and writes the chosen index back to the owner
 * before closing. Selection can be set by item, by tag or by index, and the selected item's Tag
 * can be read back.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

using CALNETEC.Common;
using CALNETEC.Windows.Forms.Controls;

namespace CALNETEC.Windows.Forms.DropDowns
{
    public class PELMETRADropDownBoxListBox : PELMETRADropDownBoxComboBoxBase, IE2KListBoxRendererProvider

    {
        #region Private member

        /// <summary>
        /// Row heights for the popup list box. ListBoxItemHeight picks one according to
        /// ListBoxDrawMode.
        /// </summary>
        public const int ITEMHEIGHT_SIMPLE = 13;
        public const int ITEMHEIGHT_ADVANCED = 15;
        public const int ITEMHEIGHT_IMAGED = 16;

        /// <summary>
        /// Each key object is unique to the instance and indexes the inherited Events handler list.
        /// Each event below stores and looks up its delegates only through its own key.
        /// </summary>
        private readonly object _eventKeyPELMETRAGetImageForListDataItem = new object();
        private readonly object _eventKeyPELMETRASelectedItemChanged = new object();
        private readonly object _eventKeyPELMETRATextChanged = new object();
        private readonly object _eventKeyPELMETRAListBoxDrawModeChanged = new object();
        private readonly object _eventKeyDrawModeInternChanged = new object();
        private readonly object _eventKeyItemHeightInternChanged = new object();

        /// <summary>
        /// Default image size and padding. Their sum, ImageSizePadded, can raise the row height in
        /// Imaged mode.
        /// </summary>
        private Size _imageSize = new Size(16,16);
        private Size _imagePadding = new Size(2,3);

        /// <summary>
        /// Kept within 1 to 100 by its setter.
        /// </summary>
        private int _maxDropDownItems = 8;

        /// <summary>
        /// Drives UseImages, ListBoxItemHeight and NativeListBoxDrawMode. Any change re-reads the
        /// data source.
        /// </summary>
        private PELMETRAListBoxDrawMode _listBoxDrawMode;
        private bool _allowClearSelection = true;
        private bool _bold;

        private bool _applyDefaultImage = true;
        private string _defaultImageKeyName = "";

        private string _nothingSelectedText = "<Undefiniert>";
        private Color _nothingSelectedColor = Color.SteelBlue;

        private Color _disabledForeColor = SystemColors.GrayText;
        private Color _disabledBackColor = SystemColors.Control;


        /// <summary>
        /// Backing field of ListDataSource. Only SetListDataSource assigns it.
        /// </summary>
        private PELMETRAListDataSource _listDataSource;

        /// <summary>
        /// Wie soll der Text in der DropDown-Zeile angezeigt werden, einfach, z.B.: nur der Name ?
        /// </summary>
        private PELMETRAListDataSourceFormat _dropDownTextFormat = new PELMETRAListDataSourceFormat(PELMETRAListDataSourceFormatType.Name);

        /// <summary>
        /// Wie soll der Textinhalt per void OnDrawItem in der dropdown-ListBox angezeigt werden ?
        /// </summary>
        private PELMETRAListDataSourceFormat _listBoxTextFormat = new PELMETRAListDataSourceFormat(PELMETRAListDataSourceFormatType.NameDescription);
        #endregion

        #region Eventsemantik
        /// <summary>
        /// Only raised through OnItemHeightInternChanged. No code here calls that method.
        /// </summary>
        [Category("PELMETRADropDownBox.Intern")]
        public event EventHandler ItemHeightInternChanged
        {
            add { Events.AddHandler(_eventKeyItemHeightInternChanged, value); }
            remove { Events.RemoveHandler(_eventKeyItemHeightInternChanged, value); }
        }

        /// <summary>
        /// True once at least one handler has been added under this key.
        /// </summary>
        protected bool IsHookedItemHeightInternChanged()
        {
            return Events[_eventKeyItemHeightInternChanged] != null;
        }

        /// <summary>
        /// Reads the delegate from the handler list at call time, so handlers added or removed in
        /// between are respected. Does nothing when none are hooked.
        /// </summary>
        private void RaiseItemHeightInternChanged(object ySender, EventArgs yArgs)
        {
            var lhsEventHandler = Events[_eventKeyItemHeightInternChanged] as EventHandler;
            lhsEventHandler?.Invoke(ySender, yArgs);
        }

        /// <summary>
        /// Only raised through OnDrawModeInternChanged, which no code here calls.
        /// </summary>
        [Category("PELMETRADropDownBox.Intern")]
        public event EventHandler DrawModeInternChanged
        {
            add { Events.AddHandler(_eventKeyDrawModeInternChanged, value); }
            remove { Events.RemoveHandler(_eventKeyDrawModeInternChanged, value); }
        }

        protected bool IsHookedDrawModeInternChanged()
        {
            return  Events[_eventKeyDrawModeInternChanged] != null;
        }

        private void RaiseDrawModeInternChanged(object ySender, EventArgs yArgs)
        {
            var lhsEventHandler = Events[_eventKeyDrawModeInternChanged] as EventHandler;
            lhsEventHandler?.Invoke(ySender, yArgs);
        }



        /// <summary>
        /// Event fired auf grund von DrawMode-Änderungen
        /// </summary>
        [Category("PELMETRADropDownBox")]
        public event EventHandler PELMETRAListBoxDrawModeChanged
        {
            // Raised from OnPELMETRAListBoxDrawModeChanged every time ListBoxDrawMode is assigned,
            // even when the value is unchanged.
            add
            {
                Events.AddHandler(_eventKeyPELMETRAListBoxDrawModeChanged, value);
            }
            remove
            {
                Events.RemoveHandler(_eventKeyPELMETRAListBoxDrawModeChanged, value);
            }
        }


        protected bool IsHookedPELMETRAListBoxDrawModeChanged()
        {
            return Events[_eventKeyPELMETRAListBoxDrawModeChanged] != null;
        }

        private void RaisePELMETRAListBoxDrawModeChanged(object ySender, EventArgs yArgs)
        {
            EventHandler lhsEventHandler = Events[_eventKeyPELMETRAListBoxDrawModeChanged] as EventHandler;
            lhsEventHandler?.Invoke(ySender, yArgs);
        }



        /// <summary>
        /// Auswahl hat sich geändert (Benutzeraktion)
        /// </summary>
        [Category("PELMETRADropDownBox"),
        Description("Dieses Event Kommt NUR, wenn _uiEvents.Enabled(keine Modifikation der ListDataSource)")]
        public event PELMETRAListDataItemEventHandler PELMETRASelectedItemChanged
        {
            // Only declared and raised here through OnPELMETRASelectedItemChanged. No call site in
            // this class invokes that method.
            add
            {
                Events.AddHandler(_eventKeyPELMETRASelectedItemChanged, value);
            }
            remove
            {
                Events.RemoveHandler(_eventKeyPELMETRASelectedItemChanged, value);
            }
        }


        protected bool IsHookedPELMETRASelectedItemChanged()
        {
            return Events[_eventKeyPELMETRASelectedItemChanged] != null;
        }

        private void RaisePELMETRASelectedItemChanged(object ySender, PELMETRAListDataItemEventArgs yArgs)
        {
            var lhsEventHandler = Events[_eventKeyPELMETRASelectedItemChanged] as PELMETRAListDataItemEventHandler;
            lhsEventHandler?.Invoke(ySender, yArgs);
        }

        /// <summary>
        /// Feste Member dürfen geändert werden -- und andere Zelle bekommt den Focus
        /// </summary>
        [Category("PELMETRADropDownBox"),
        Description("Dieses Event Kommt NUR, wenn _uiEvents.Enabled(keine Modifikation der ListDataSource)")]
        public event PELMETRATextChangedEventHandler PELMETRATextChanged
        {
            add
            {
                Events.AddHandler(_eventKeyPELMETRATextChanged, value);
            }
            remove
            {
                Events.RemoveHandler(_eventKeyPELMETRATextChanged, value);
            }
        }


        protected bool IsHookedPELMETRATextChanged()
        {
            return Events[_eventKeyPELMETRATextChanged] != null;
        }

        private void RaisePELMETRATextChanged(object ySender, PELMETRATextChangedEventArgs yArgs)
        {
            PELMETRATextChangedEventHandler lhsEventHandler = Events[_eventKeyPELMETRATextChanged] as PELMETRATextChangedEventHandler;
            lhsEventHandler?.Invoke(ySender, yArgs);
        }

        
        /// <summary>
        /// Asked once per item while UseImages is true and the data source is re-read. It is raised
        /// only when the data source did not already set Handled.
        /// </summary>
        [Category("PELMETRADropDownBox")]
        public event PELMETRAListDataItemEventHandler PELMETRAGetImageForListDataItem
        {
            add
            {
                Events.AddHandler(_eventKeyPELMETRAGetImageForListDataItem,value);
            }
            remove
            {
                Events.RemoveHandler(_eventKeyPELMETRAGetImageForListDataItem, value);
            }
        }

        protected bool IsHookedPELMETRAGetImageForListDataItem()
        {
            return Events[_eventKeyPELMETRAGetImageForListDataItem] != null;
        }

        private void RaisePELMETRAGetImageForListDataItem(object ySender, PELMETRAListDataItemEventArgs yArgs)
        {
            var lhsEventHandler = Events[_eventKeyPELMETRAGetImageForListDataItem] as PELMETRAListDataItemEventHandler;
            lhsEventHandler?.Invoke(ySender, yArgs);
        }

        //Interface IE2KListBoxRendererProvider
        PELMETRAListDataSource IE2KListBoxRendererProvider.ListDataSource => ListDataSource;

        /// <summary>
        /// The explicit interface members forward to the public properties. They let
        /// PELMETRAListBoxRenderer draw popup rows from this control's settings, including the
        /// private ImageSizePadded.
        /// </summary>
        String IE2KListBoxRendererProvider.NothingSelectedText => NothingSelectedText;
        Color IE2KListBoxRendererProvider.NothingSelectedColor => NothingSelectedColor;
        Boolean IE2KListBoxRendererProvider.Enabled => Enabled;

        bool IE2KListBoxRendererProvider.UseImages => UseImages;
        Size IE2KListBoxRendererProvider.ImageSize => ImageSize;
        Size IE2KListBoxRendererProvider.ImageSizePadded => ImageSizePadded;

        Color IE2KListBoxRendererProvider.DisabledForeColor => DisabledForeColor;
        Color IE2KListBoxRendererProvider.DisabledBackColor => DisabledBackColor;


        String IE2KListBoxRendererProvider.ToStringDropDownText(PELMETRAListDataItem yDH)
        {
            return ToStringDropDownText(yDH);
        }

        String IE2KListBoxRendererProvider.ToStringListBoxText(PELMETRAListDataItem yDH)
        {
            return ToStringListBoxText(yDH);
        }
        
        #endregion
        #region Constructorsemantik
        /// <summary>
        /// Only sets name and default size. Items stay empty until a data source is set.
        /// </summary>
        public PELMETRADropDownBoxListBox()
        {
            InitializeComponent();

            var lhsIsRuntime = CALNETECRunMode.Active;
        }

        #region Designersemantik

        /// <summary>
        /// 3 pixels on every side.
        /// </summary>
        protected override Padding DefaultPadding => new Padding(3);         //Standard: 3

        protected override Color GetDefaultBorderColor() => Color.DimGray;

        
        protected override ComboBoxStyle GetDefaultDropDownStyle() => ComboBoxStyle.DropDownList;


        /// <summary>
        /// Called by the base class to create a new popup. The popup snapshots the current Items
        /// and draw mode at construction.
        /// </summary>
        protected override PELMETRADropDownBoxPopupFormBase OnPELMETRADropDownCreateForm() => new PELMETRADropDownBoxListBoxPopupForm(this);

        protected override PELMETRADropDownBoxDrawStyles GetDefaultDropDownBoxSyles()
        {
            return PELMETRADropDownBoxDrawStyles.AllTextAndFocusRendering;
        }

        /// <summary>
        /// Draws nothing when no item is selected. The image is drawn only in Imaged mode and only
        /// if the item has a non-empty ImageKeyName. The text, taken from Text, is then placed in
        /// TextPortionRectangle to the right of the image area.
        /// </summary>
        protected override void OnDrawText(PaintEventArgs e)
        {
            PELMETRAListDataItem lhsLDSItem = PELMETRASelectedItem;
            if (lhsLDSItem != null)
            {
                if (UseImages && lhsLDSItem.ImageKeyName != "")
                {
                    var lhsImageCord = ImagePortionRectangle;


                    // The image is looked up by key through ImageListStatifier.GetEnsuredImage and
                    // drawn unscaled, centred in the image rectangle.
                    PELMETRAGraphics.DrawImageUnscaledCentered(e.Graphics, ImageListStatifier.GetEnsuredImage(lhsLDSItem.ImageKeyName), lhsImageCord);
                }

                TextRenderer.DrawText(e.Graphics, Text, Font, TextPortionRectangle, ForeColor, TextFormatFlags.TextBoxControl);
            }
        }

        [Browsable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override String Text => base.Text;


        [Browsable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override String PromptText => base.PromptText;


        [Browsable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Color NothingSelectedColor
        {
            get => _nothingSelectedColor;
            set => _nothingSelectedColor = value;
        }


        [Browsable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Color DisabledForeColor
        {
            get => _disabledForeColor; set => _disabledForeColor = value;
        }

        [Browsable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Color DisabledBackColor
        {
            get => _disabledBackColor;set => _disabledBackColor = value; }


        [Browsable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool UseImages => _listBoxDrawMode == PELMETRAListBoxDrawMode.Imaged;

        [Browsable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Size ImageSize
        {
            get => _imageSize;
            // Assigning re-reads the data source, even with an unchanged size.
            set
            {
                _imageSize = value;

                OnImageSizeChanged(EventArgs.Empty);
            }
        }

        [Browsable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Size ImagePadding
        {
            get => _imagePadding;
            set => _imagePadding = value;
        }

        /// <summary>
        /// With the defaults: 16x16 plus 2x3 gives 18x19.
        /// </summary>
        Size ImageSizePadded => _imageSize + _imagePadding;


        /// <summary>
        /// Image area at the top-left of the client portion, exactly ImageSize in size.
        /// </summary>
        public Rectangle ImagePortionRectangle => new Rectangle(ClientPortionRectangle.Location, ImageSize);
        /// <summary>
        /// In Imaged mode the client portion is passed to ShiftShrink with the image width, so text
        /// starts after the image. Otherwise text uses the full client portion.
        /// </summary>
        public Rectangle TextPortionRectangle => UseImages ? ClientPortionRectangle.ShiftShrink(new Point(ImageSize.Width, 0)) : ClientPortionRectangle;


        public int MaxDropDownItems
        {
            get => _maxDropDownItems;
            // Clamped through E2XMinMax with bounds 1 and 100. The popup form below sizes itself
            // with its own cap and does not read this property.
            set => _maxDropDownItems = value.E2XMinMax(1, 100);
        }



        

        /// <summary>
        /// Imaged mode takes the larger of 16 and the padded image height. With default sizes,
        /// Max(16, 19) gives 19. An image height of 10 would give Max(16, 13), which is 16. Unknown
        /// modes fall back to the simple height.
        /// </summary>
        public int ListBoxItemHeight
        {
            get
            {
                switch (_listBoxDrawMode)
                {
                    case PELMETRAListBoxDrawMode.Simple:
                        return ITEMHEIGHT_SIMPLE;

                    case PELMETRAListBoxDrawMode.Advanced:
                        return ITEMHEIGHT_ADVANCED;

                    case PELMETRAListBoxDrawMode.Imaged:
                        return Math.Max(ITEMHEIGHT_IMAGED,ImageSizePadded.Height);

                }

                return ITEMHEIGHT_SIMPLE;
            }
        }

        /// <summary>
        /// Simple keeps native drawing. Advanced and Imaged both need owner-draw-variable, so the
        /// popup's DrawItem handler and the renderer paint the rows.
        /// </summary>
        public DrawMode NativeListBoxDrawMode
        {
            get
            {
                switch (_listBoxDrawMode)
                {
                    case PELMETRAListBoxDrawMode.Simple:
                        return DrawMode.Normal;

                    case PELMETRAListBoxDrawMode.Advanced:
                        return DrawMode.OwnerDrawVariable;

                    case PELMETRAListBoxDrawMode.Imaged:
                        return DrawMode.OwnerDrawVariable;
                }

                return DrawMode.Normal;
            }
        }


        [Browsable(true),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
        DefaultValue(false),
        Category("PELMETRADropDown")]
        public Boolean Bold
        {
            get => _bold;
            set => _bold = value;
        }


        [Browsable(true),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
        DefaultValue(true),
        Category("PELMETRADropDown"),
        Description("Darf die Selection, wenn Style=DropDownList und Focused mit Delete(Entf) gelöscht werden (NothingSelected)?")]
        public bool AllowClearSelection
        {
            get => _allowClearSelection;
            set => _allowClearSelection = value;
        }



        

        [Browsable(true),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
        DefaultValue("<Undefiniert>"),
        Category("PELMETRADropDown"),
        Description("Was wenn SelectedIndex = -1?")]
        public string NothingSelectedText
        {
            get => _nothingSelectedText;
            set => _nothingSelectedText = value;
        }
        


        [Browsable(true),
            DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
            DefaultValue(PELMETRAListBoxDrawMode.Simple),
            Category("PELMETRADropDown"),
            Description("Welche Art der Darstellung ist gewünscht")]
        public PELMETRAListBoxDrawMode ListBoxDrawMode
        {
            get => _listBoxDrawMode;
            // Raises PELMETRAListBoxDrawModeChanged and re-reads the data source on every
            // assignment, so image keys are resolved once Imaged is chosen.
            set
            {
                _listBoxDrawMode = value;

                OnPELMETRAListBoxDrawModeChanged(EventArgs.Empty);
            }
        }
        
        [Browsable(true),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
        DefaultValue(true),
        Category("PELMETRADropDown"),
        Description("Wenn in der ListDataSource kein Image angegeben/gefunden wird, soll ein DefaultImage(KeyName) benutzt werden?")]
        public Boolean ApplyDefaultImage
        {
            get => _applyDefaultImage;
            set => _applyDefaultImage = value;
        }


        [Browsable(true),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
        DefaultValue(""),
        Category("PELMETRADropDown"),
        Description("Ein ImageKeyname für alle Items, die kein Image haben")]
        public String DefaultImageKeyName
        {
            get => _defaultImageKeyName;
            set
            {
                // Re-reading applies the new default only to items whose ImageKeyName is still
                // empty. Items that already received the previous default keep it.
                _defaultImageKeyName = value;

                OnImageKeyNameChanged(EventArgs.Empty);
            }
        }


        [Browsable(true),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
        DefaultValue(PELMETRAListDataSourceFormatType.Name),
        Category("PELMETRADropDown.Format"),
        Description("Welche Spalte soll der DropdownText angezeigt werden(default:'Name'), nur änderbar bei Style=DopDownList")]
        public PELMETRAListDataSourceFormatType DropDownTextFormatTyp
        {
            // Reads and writes the Format of the current format object. That object may have been
            // replaced by the data source's FormatDropDownText during a re-read.
            get => _dropDownTextFormat.Format;
            set => _dropDownTextFormat.Format = value;
        }


        [Browsable(true),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
        DefaultValue(PELMETRAListDataSourceFormatType.NameDescription),
        Category("PELMETRADropDown.Format"),
        Description("Welche Spalte soll in der Dropdown-ListBox angezeigt werden(default:'Name Description')")]
        public PELMETRAListDataSourceFormatType ListBoxTextFormatTyp
        {
            get => _listBoxTextFormat.Format;
            set => _listBoxTextFormat.Format = value;
        }


        private void InitializeComponent()
        {
            SuspendLayout();
            // 
            // PELMETRADropDownBox
            // 
            Name = "PELMETRADropDownBoxListBox";
            Size = new Size(153, 19);
            ResumeLayout(false);
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        #endregion

        #endregion
        #region Protected virtual
        /// <summary>
        /// Returns the item text produced by the current drop-down format. The renderer uses it
        /// through the interface.
        /// </summary>
        protected virtual String ToStringDropDownText(PELMETRAListDataItem yDH)
        {
            String lhsRetStr = _dropDownTextFormat.GetFormatted(yDH);

            return lhsRetStr;
        }

        /// <summary>
        /// Returns the item text produced by the current list-box format. The popup renderer uses
        /// it for each row.
        /// </summary>
        protected virtual String ToStringListBoxText(PELMETRAListDataItem yDH)
        {
            String lhsRetStr = _listBoxTextFormat.GetFormatted(yDH);

            return lhsRetStr;
        }

        protected virtual void OnPELMETRASelectedItemChanged(PELMETRAListDataItemEventArgs e)
        {
            RaisePELMETRASelectedItemChanged(this, e);
        }

        protected virtual void OnPELMETRATextChanged(PELMETRATextChangedEventArgs e)
        {
            RaisePELMETRATextChanged(this, e);
        }

        /// <summary>
        /// The data source gets the first chance to supply an image. If it sets Handled, control
        /// handlers are skipped. Otherwise the same args object goes to
        /// PELMETRAGetImageForListDataItem handlers, whose result the caller reads from it.
        /// </summary>
        protected virtual void OnPELMETRAGetImageForListDataItem(PELMETRAListDataItemEventArgs e)
        {
            PELMETRAListDataSource lhsDatenquelle = ListDataSource;
            if (lhsDatenquelle != null)
            {
                lhsDatenquelle.OnGetImageForListDataItem(e);

                if (e.Handled)
                    return;
            }
            
            RaisePELMETRAGetImageForListDataItem(this,e);
        }

        protected virtual void OnPELMETRAListBoxDrawModeChanged(EventArgs e)
        {
           // No case performs any work. After the switch, the change event is raised and the
           // source is re-read.
           switch (_listBoxDrawMode)
           {
               case PELMETRAListBoxDrawMode.Simple:
               {
               }
               break;

               case PELMETRAListBoxDrawMode.Advanced:
               {
               }
               break;

               case PELMETRAListBoxDrawMode.Imaged:
               {
               }
               break;
           }


           RaisePELMETRAListBoxDrawModeChanged(this,EventArgs.Empty);

           OnPELMETRAReReadDataSourceAfterChanged();
        }


        protected virtual void OnDrawModeInternChanged(EventArgs e)
        {
            RaiseDrawModeInternChanged(this, EventArgs.Empty);
        }

        protected virtual void OnItemHeightInternChanged(EventArgs e)
        {
            RaiseItemHeightInternChanged(this, EventArgs.Empty);
        }
        /// <summary>
        /// Default-image and image-size changes both trigger a full re-read so item keys are
        /// recomputed.
        /// </summary>
        protected virtual void OnImageKeyNameChanged(EventArgs e)
        {
            OnPELMETRAReReadDataSourceAfterChanged();
        }

        protected virtual void OnImageSizeChanged(EventArgs e)
        {
            OnPELMETRAReReadDataSourceAfterChanged();
        }


        /// <summary>
        /// Does nothing without a data source. Formats supplied by the source replace the control's
        /// own formats, but a null format keeps the current one. Image keys are resolved only in
        /// Imaged mode.
        /// </summary>
        protected virtual void OnPELMETRAReReadDataSourceAfterChanged()
        {
            PELMETRAListDataSource lhsDS = ListDataSource;
            if (lhsDS != null)
            {
                if (lhsDS.FormatDropDownText != null)
                    _dropDownTextFormat = lhsDS.FormatDropDownText;

                if (lhsDS.FormatListBoxText != null)
                    _listBoxTextFormat = lhsDS.FormatListBoxText;
                
                if (UseImages)
                {
                    // Running index handed to each item's event args. Row 0 gets index 0, and the
                    // counter is incremented after each use.
                    int lhsIndex = 0;
                    foreach (PELMETRAListDataItem lhsItem in lhsDS)
                    {
                        var lhsEA = new PELMETRAListDataItemEventArgs(lhsItem, lhsIndex++);

                        OnPELMETRAGetImageForListDataItem(lhsEA);


                        // Only a handled request overwrites the item's key. An unhandled request
                        // leaves the existing key in place.
                        if(lhsEA.Handled)
                            lhsItem.ImageKeyName = lhsEA.ImageKeyName;
                    }


                    // Runs after all requests, so the default fills only keys that stayed empty.
                    // With DefaultImageKeyName "doc", an item with no key becomes "doc", while one
                    // keyed "pdf" stays "pdf".
                    if (ApplyDefaultImage)
                    {
                        foreach (PELMETRAListDataItem lhsItem in lhsDS)
                        {
                            if (lhsItem.ImageKeyName == "")
                            {
                                lhsItem.ImageKeyName = _defaultImageKeyName;
                            }
                        }
                    }
                }
            }
        }
        #endregion

        #region Public

        public void PELMETRASetListDataSource(PELMETRAListDataSource yListDataSource, PELMETRADropDownSetDataSourceFlags yFlags = PELMETRADropDownSetDataSourceFlags.None)
        {
            SetListDataSource(yListDataSource,yFlags);
        }


        /// <summary>
        /// Builds the source from plain strings. The IX variant below uses FromStringListIndexed
        /// instead.
        /// </summary>
        public void PELMETRASetListDataSource(params string[] yStrings)
        {
            SetListDataSource(PELMETRAListDataSource.FromStringList(yStrings),PELMETRADropDownSetDataSourceFlags.None);
        }

        public void PELMETRASetListDataSourceIX(params string[] yStrings)
        {
            SetListDataSource(PELMETRAListDataSource.FromStringListIndexed(yStrings),PELMETRADropDownSetDataSourceFlags.None);
        }

        public void PELMETRASetListDataSource(Array yArray, PELMETRADropDownSetDataSourceFlags yFlags = PELMETRADropDownSetDataSourceFlags.None)
        {
            SetListDataSource(new PELMETRAListDataSource(yArray), yFlags);
        }

        public void PELMETRASetListDataSource(AnnotatedList yALI, PELMETRADropDownSetDataSourceFlags yFlags = PELMETRADropDownSetDataSourceFlags.None)
        {
            // The second argument passed to the source constructor is an empty string.
            SetListDataSource(new PELMETRAListDataSource(yALI, ""), yFlags);
        }


        /// <summary>
        /// setze ListDataSource auf Null 
        /// </summary>
        public void PELMETRAClearListDataSource()
        {
            // Passing null makes SetListDataSource clear Items.
            SetListDataSource(null, PELMETRADropDownSetDataSourceFlags.None);
        }

        #endregion
        #region Private
        /// <summary>
        /// Lazily installs an empty data source on first access, so callers always get a non-null
        /// source. The install goes through SetListDataSource and replaces Items with the empty
        /// set.
        /// </summary>
        [Browsable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PELMETRAListDataSource ListDataSourceJIT
        {
            get
            {
                //Evaluiere ob ListDataSource gesetzt ist
                //Existiert eine ListDataSource, so liefere Sie ab....

                if (ListDataSource == null)
                {
                    SetListDataSource(new PELMETRAListDataSource(), PELMETRADropDownSetDataSourceFlags.None);
                }

                return ListDataSource;
            }
        }


        [Browsable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PELMETRAListDataSource ListDataSource
        {
            get => _listDataSource;

            // Routes through SetListDataSource with no flags, so the selection is not preserved.
            private set => SetListDataSource(value);
        }

        /// <summary>
        /// With PreserveSelection, the selected item's Tag is captured before the swap and
        /// reselected afterwards. This only happens if a source existed beforehand. When the old
        /// source was null, nothing is restored.
        /// </summary>
        private void SetListDataSource(PELMETRAListDataSource yPELMETRAListDataSource, PELMETRADropDownSetDataSourceFlags yFlags = PELMETRADropDownSetDataSourceFlags.None)
        {
            object lhsPreservedSelectedTag = null;
            if (yFlags.HasFlag(PELMETRADropDownSetDataSourceFlags.PreserveSelection))
            {
                lhsPreservedSelectedTag = PELMETRAGetSelectedItemTag();
            }

            var lhsRefreshSelection = (_listDataSource == null);

            // The items are swapped inside the _uiEvents section. Per the event descriptions,
            // PELMETRASelectedItemChanged and PELMETRATextChanged are not raised for changes made
            // inside it.
            using(_uiEvents.PushPopSection())
            {
                _listDataSource = yPELMETRAListDataSource;
                if (_listDataSource == null)
                {
                    Items.Clear();
                }
                else
                {
                    // Re-reads before filling Items so formats and image keys are set on the items
                    // when they are loaded.
                    OnPELMETRAReReadDataSourceAfterChanged();
                    Items.SetRange(_listDataSource.ToArray());
                }
            }

            // Reselects by Tag with yClearIfNotFound true. If no item in the new source carries
            // the saved tag, the selection is cleared.
            if (!lhsRefreshSelection && yFlags.HasFlag(PELMETRADropDownSetDataSourceFlags.PreserveSelection))
                PELMETRASetSelectedItemTag(lhsPreservedSelectedTag, true);
        }
        #endregion
        #region Encapsulations
        /// <summary>
        /// Guards against a stale or -1 index. An entry that is not a PELMETRAListDataItem also
        /// yields null.
        /// </summary>
        PELMETRAListDataItem SelectedItem => (SelectedIndex >= 0 && SelectedIndex < Items.Count) ? Items[SelectedIndex] as PELMETRAListDataItem : null;
        #endregion
        #region Provider

        /// <summary>
        /// Selected entry as a list item. It is null when nothing is selected or the entry is of
        /// another type.
        /// </summary>
        [Browsable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PELMETRAListDataItem PELMETRASelectedItem => SelectedItem;

        
        /// <summary>
        /// Finds the item's position in the data source and selects it. Returns that index, or -1
        /// if there is no source or the item is absent. In that case the selection is cleared only
        /// when yClearIfNotFound is true.
        /// </summary>
        public int PELMETRASetSelectedItem(PELMETRAListDataItem yItem, bool yClearIfNotFound = true)
        {
            Int32 lhsIndex = -1;

            if (ListDataSource != null)
            {
                lhsIndex = ListDataSource.IndexOf(yItem);
                if (lhsIndex >= 0)
                {
                    SingleSelectItem(lhsIndex, false);
                    return lhsIndex;
                }
            }

            if (yClearIfNotFound)
                ClearSelectItem();

            return -1;
        }


        //Sucht im ausgewählten Item (Tag)
        public T PELMETRAGetSelectedItemTag<T>(T yDefault)
        {
            // Falls back to yDefault when nothing is selected or the Tag is not a T. A null Tag
            // also fails the type test.
            T lhsSTag = yDefault;
            var lhsItem = PELMETRASelectedItem;
            if(lhsItem != null && lhsItem.Tag is T)
            {
                lhsSTag =(T)lhsItem.Tag;
            }

            return lhsSTag;
        }


        //Sucht nach einem yTag in der DropDownListBox Sortimentsliste
        public void PELMETRASetSelectedItemTag<T>(T yValue, bool yClearIfNotFound = true)
        {
            // The index from IndexOfTag goes straight to SingleSelectItem, together with the
            // caller's clear flag. Without a data source the call does nothing.
            var lhsDS = ListDataSource;
            if (lhsDS != null)
            {
                var lhsIndex = lhsDS.IndexOfTag(yValue);
                SingleSelectItem(lhsIndex, yClearIfNotFound);
            }
        }

        public void PELMETRAClearSelectedItem()
        {
            ClearSelectItem();
        }

        //Teilsparte, sucht im ausgewählten Item (Tag)
        public Object PELMETRAGetSelectedItemTag()
        {
            // Null when nothing is selected, otherwise the raw Tag.
            var lhsItem = PELMETRASelectedItem;
            return lhsItem?.Tag;
        }


        //Sucht nach einem yTag in der DropDownListBox Sortimentsliste
        public Int32 PELMETRASetSelectedItemTag(Object yTag, bool yClearIfNotFound = true)
        {
            // Starts at -1 and is incremented before the comparison, so the first item is tested
            // as index 0.
            Int32 lhnRetIndex = -1;

            var lhsDS = ListDataSource;
            if (lhsDS != null && lhsDS.Count > 0)
            {
                foreach (PELMETRAListDataItem lhsItem in lhsDS)
                {
                    lhnRetIndex++;

                    // Items with a null Tag are skipped, so passing null never matches. The first
                    // equal tag wins when several items share it.
                    if (lhsItem.Tag != null && lhsItem.Tag.Equals(yTag))
                    {
                        SingleSelectItem(lhnRetIndex, false);
                        return lhnRetIndex;
                    }
                }
            }

            if (yClearIfNotFound)
            {
                ClearSelectItem();
            }

            //Item nicht gefunden!
            return -1;
        }


        /// <summary>
        /// Forwards the index and clear flag unchanged to SingleSelectItem.
        /// </summary>
        public void PELMETRASetSelectedIndex(int yIndex, bool yClearIfNotFound = true)
        {
            SingleSelectItem(yIndex, yClearIfNotFound);
        }


        /// <summary>
        /// Assigning Text inside the _uiEvents section marks the change as programmatic. Per the
        /// event descriptions, PELMETRATextChanged and PELMETRASelectedItemChanged are only raised
        /// outside such sections.
        /// </summary>
        public void SetTextProgrammatically(String yText)
        {
            using (_uiEvents.PushPopSection())
            {
                Text = yText;
            }
        }
        #endregion

        //PopupForm
        public class PELMETRADropDownBoxListBoxPopupForm : PELMETRADropDownBoxPopupFormBase
        {
            /// <summary>
            /// The popup's own list. Its items are copied from the owner when the popup is created
            /// and are not refreshed afterwards.
            /// </summary>
            private PELMETRAListBox listBox;

            //hier nur der Dokument-DropDown-Type
            private PELMETRADropDownBoxListBox DDLB => _sourceDropDown as PELMETRADropDownBoxListBox;

            /// <summary>
            /// Sizes the popup from the owner's row height and item count. Empty or single-item
            /// lists still get one row, and more than 24 items get 24 rows plus a scrollbar. For
            /// example, 5 items in Imaged mode with default sizes give 19 × 5 = 95, plus 2 for the
            /// vertical padding, so the popup is 97 pixels high. The width always matches the
            /// owner.
            /// </summary>
            public PELMETRADropDownBoxListBoxPopupForm(PELMETRADropDownBoxListBox yDD) : base(yDD)
            {
                Padding = new Padding(1);
                Borders = PELMETRABorderStyle.All;
                BorderColor = SystemColors.Highlight;

                listBox = new PELMETRAListBox();
                listBox.HoverSelection = true;
                listBox.Items.AddRange(DDLB.Items.ToArray());
                // Starts with no selection. The GotFocus handler later syncs it to the owner's
                // selection.
                listBox.SelectedIndex = -1;
                listBox.Font = Font;
                listBox.BorderStyle = BorderStyle.None;
                listBox.IntegralHeight = false;
                listBox.DrawMode = DDLB.NativeListBoxDrawMode;
                listBox.ItemHeight = DDLB.ListBoxItemHeight;


                const Int32 c_MaxDropDownItems = 24; //besser als Borderline/Randbedingung, ab der ein Scrollbar kommt!

                Int32 lhsVisibleItems = listBox.Items.Count;
                if (listBox.Items.Count <= 1)
                    lhsVisibleItems = 1;

                var lhsh = listBox.ItemHeight * Math.Min(lhsVisibleItems, c_MaxDropDownItems);

                this.E2XControlAddDocked(listBox, DockStyle.Fill);

                //Damit die FormAbmessungen angepasst werden für die Abfolge Instantiierung, Enter, OnDDOpen(Popupform anzeigen)
                Size = new Size(DDLB.Width, lhsh + Padding.Vertical);

                // Stores the computed size in the owner's layout so the popup opens at this size.
                DDLB.DropDownFormLayout.DropDownSize = Size;

                listBox.GotFocus += listBox_GotFocus;
                listBox.SingleItemSelected += listBox_SingleItemSelected;


                listBox.DrawItem += listBox_DrawItem;
            }

            /// <summary>
            /// Delegates painting to the shared renderer with the owner as provider. Images,
            /// formats and disabled colours therefore come from the owner.
            /// </summary>
            private void listBox_DrawItem(object sender, DrawItemEventArgs e)
            {
                PELMETRAListBoxRenderer.DrawListBoxItem(DDLB,e);
            }

            /// <summary>
            /// Mirrors the owner's current index into the list box each time it receives focus.
            /// </summary>
            private void listBox_GotFocus(object sender, EventArgs e)
            {
                listBox.SingleSelectItem(DDLB.SelectedIndex, true);
            }

            /// <summary>
            /// Writes the picked index back to the owner, then closes the popup with true.
            /// </summary>
            private void listBox_SingleItemSelected(object sender, EventArgs e)
            {
                DDLB.SingleSelectItem(listBox.SelectedIndex, true);

                PELMETRACloseForm(true);
            }
        }
    }
}
