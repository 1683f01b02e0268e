/*
 * Lets the user pick a text separator. A drop-down offers paragraph, line break, tab, blank and a
 * user-defined entry, and the text box next to it takes the custom text while the user-defined
 * entry is selected. The chosen kind is kept in _specialChar and the custom text in _other. Both
 * change handlers update these fields and, while _uiEvents.Enabled is set, mark the data as
 * changed and raise PELMETRASeparatorChanged with the kind, the custom text and the string
 * GetSeparatorEffective resolves. SetSeparator sets the state from code and then runs the same
 * selection handler inside a _uiEvents section.
 */
using System;
using System.ComponentModel;
using CALNETEC.Common;
using CALNETEC.Windows.Forms.Images;

namespace CALNETEC.Windows.Forms
{
    public partial class PELMETRASelectSeparatorControl : PELMETRADataControl
    {


        #region Designer-Events

        /// <summary>
        /// Private key under which the handlers of PELMETRASeparatorChanged are stored in the
        /// inherited Events list; a new object per instance keeps the key unique.
        /// </summary>
        private object _eventKeyPELMETRASeparatorChanged = new object();


        [System.ComponentModel.Category("PELMETRASelectSeparatorControl")]
        public event PELMETRASeparatorChangedEventHandler PELMETRASeparatorChanged
        {
            add { Events.AddHandler(_eventKeyPELMETRASeparatorChanged, value); }
            remove { Events.RemoveHandler(_eventKeyPELMETRASeparatorChanged, value); }
        }

        protected bool IsHookedPELMETRASeparatorChanged()
        {
            return Events[_eventKeyPELMETRASeparatorChanged] != null;
        }

        /// <summary>
        /// The handler list is read under the key at call time, so no call is made when nothing is
        /// subscribed.
        /// </summary>
        private void RaisePELMETRASeparatorChanged(object ySender, PELMETRASeparatorChangedEventArgs yArgs)
        {
            PELMETRASeparatorChangedEventHandler temp = Events[_eventKeyPELMETRASeparatorChanged] as PELMETRASeparatorChangedEventHandler;
            if (temp != null) temp(ySender, yArgs);
        }

        #endregion


        #region Designer-Properties

        private PELMETRASpecialChars _specialChar;
        private string _other = "";

        //
        // @@Designer-Properties

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PELMETRASpecialChars SpecialChar { get { return _specialChar; } }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string Other { get { return _other; } }

        #endregion

        #region Public Methoden

        //
        // @@Public Methoden

        public string GetSeparatorEffective()
        {
            // Maps the kind to its control string; Undefined and any unlisted value fall through
            // to the custom text. For example, Tab gives a tab character, while Undefined with
            // _other ";" gives ";".
            switch (_specialChar)
            {
                case PELMETRASpecialChars.Paragraph: return "\r\n";
                case PELMETRASpecialChars.NewLine: return "\n";
                case PELMETRASpecialChars.Tab: return "\t";
                case PELMETRASpecialChars.Blank: return " ";
                default: return _other;
            }
        }

        public void SetSeparator(PELMETRASpecialChars yTyp, string yOther = "")
        {
            _specialChar = yTyp;
            // Custom text is kept only for the user-defined kind; any other kind clears it, so
            // GetSeparatorEffective cannot return leftover text.
            if (yTyp != PELMETRASpecialChars.Undefined) _other = ""; else _other = yOther;
            using (_uiEvents.PushPopSection())
            {
                cmbSep.SetSelectedTag(_specialChar);
                // Calling the handler directly brings _specialChar, the text box content and its
                // visibility in line with the drop-down's selection right away, still inside the
                // section opened above.
                cmbSep_PELMETRADropDownSelectionChanged(this, EventArgs.Empty);
            }
        }

        #endregion


        public PELMETRASelectSeparatorControl()
        {
            InitializeComponent();

            // In design mode nothing is wired and the drop-down gets no items.
            if (Common.CALNETECRunMode.Active)
            {
                this.txtOther.TextChanged += new EventHandler(txtOther_TextChanged);
                this.cmbSep.PELMETRAGetListViewImageKeyPath += new PELMETRAGetImageKeyPathEventHandler(cmbSep_PELMETRAGetListViewImageKeyPath);
                this.cmbSep.PELMETRADropDownSelectionChanged += new EventHandler(cmbSep_PELMETRADropDownSelectionChanged);

                // Each row gives the display text, an empty second column and the
                // PELMETRASpecialChars value used as tag; GetSelectedItemTag and the image handler
                // read that tag back.
                this.cmbSep.DataSource = new AnnotatedList(new object[,] { 
                    {"Absatzwechsel", "", PELMETRASpecialChars.Paragraph}, 
                    {"Zeilenwechsel", "", PELMETRASpecialChars.NewLine}, 
                    {"Tabulator", "", PELMETRASpecialChars.Tab}, 
                    {"Leerzeichen", "", PELMETRASpecialChars.Blank}, 
                    {"Benutzerdefiniert", "", PELMETRASpecialChars.Undefined} 
                });
            }
        }


        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            // Pins the control height to the drop-down height; the null check covers size changes
            // that arrive before InitializeComponent has created cmbSep.
            if (cmbSep != null) this.Height = cmbSep.Height;
        }


        #region PELMETRA-Business-Events

        //
        // @@Business-Events

        private void txtOther_TextChanged(object sender, EventArgs e)
        {
            // _other is taken from the box even while _uiEvents is not enabled, so text set by the
            // selection handler also updates the field.
            _other = txtOther.Text;
            if (_uiEvents.Enabled)
            {
                PELMETRASetDataChanged();
                RaisePELMETRASeparatorChanged(this, new PELMETRASeparatorChangedEventArgs(_specialChar, _other, GetSeparatorEffective()));
            }
        }

        private void cmbSep_PELMETRADropDownSelectionChanged(object sender, EventArgs e)
        {
            // Falls back to Undefined when no tag can be read from the selection.
            PELMETRASpecialChars sc = cmbSep.GetSelectedItemTag(PELMETRASpecialChars.Undefined);
            // _specialChar is set before the text box is touched, because setting txtOther.Text
            // can fire txtOther_TextChanged, which reports _specialChar.
            _specialChar = sc;
            if (sc == PELMETRASpecialChars.Undefined)
            {
                txtOther.Text = _other;
                txtOther.Visible = true;
            }
            else
            {
                // If the box held text, clearing it also clears _other through
                // txtOther_TextChanged, so leaving the user-defined entry drops the custom text.
                txtOther.Text = "";
                txtOther.Visible = false;
            }
            if (_uiEvents.Enabled)
            {
                PELMETRASetDataChanged();
                RaisePELMETRASeparatorChanged(this, new PELMETRASeparatorChangedEventArgs(_specialChar, _other, GetSeparatorEffective()));
            }
        }

        private void cmbSep_PELMETRAGetListViewImageKeyPath(object sender, PELMETRAGetImageKeyPathEventArgs e)
        {
            // The tag is cast without a check, so items must carry PELMETRASpecialChars tags.
            switch ((PELMETRASpecialChars)e.Tag)
            {
                case PELMETRASpecialChars.Paragraph:
                    e.ImageKeyPath = PELMETRAImageNames.SPECIALCHARS.Paragraph;
                    break;
                case PELMETRASpecialChars.NewLine:
                    e.ImageKeyPath = PELMETRAImageNames.SPECIALCHARS.NewLine;
                    break;
                case PELMETRASpecialChars.Tab:
                    e.ImageKeyPath = PELMETRAImageNames.SPECIALCHARS.Tab;
                    break;
                case PELMETRASpecialChars.Blank:
                    e.ImageKeyPath = PELMETRAImageNames.SPECIALCHARS.Blank;
                    break;
                default:
                    e.ImageKeyPath = PELMETRAImageNames.COMMON.EmptyImage;
                    break;
            }
            // Undefined and any unlisted tag take the default branch and get the empty image;
            // Handled is then set for every tag.
            e.Handled = true;
        }

        #endregion

    }


    /// <summary>
    /// Immutable snapshot passed with PELMETRASeparatorChanged: the kind, the custom text and the
    /// separator string that was in effect when the event was raised.
    /// </summary>
    public class PELMETRASeparatorChangedEventArgs : EventArgs
    {
        PELMETRASpecialChars _specialChar;
        string _other = "";
        string _effective = "";

        public PELMETRASeparatorChangedEventArgs(PELMETRASpecialChars ySpecialChar, string yOther, string yEffective)
        {
            this._specialChar = ySpecialChar;
            this._other = yOther;
            this._effective = yEffective;
        }

        public PELMETRASpecialChars SpecialChar
        {
            get { return _specialChar; }
        }

        public string Other
        {
            get { return _other; }
        }

        public string Effective
        {
            get { return _effective; }
        }
    }
}
