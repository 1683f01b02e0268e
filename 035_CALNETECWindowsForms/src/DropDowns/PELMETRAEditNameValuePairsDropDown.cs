/*
 * Keeps a list of name/value pairs behind a read-only drop-down whose text is a comma-joined
 * summary of them. PELMETRASetNameValuePairs replaces the list and rebuilds the text.
 * PELMETRAGetNameValuePairs hands out an array copy, which the popup form reads when it is built
 * and writes back through the setter. Typing into the combo never changes its text directly.
 * Delete clears all pairs, and other non-navigation keys open the popup editor instead. Focus
 * changes of the inner combo are passed on as focus events of this control.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows.Forms;

using CALNETEC.Common;
using CALNETEC.Windows.Forms.ListViews;


namespace CALNETEC.Windows.Forms.DropDowns
{
    public partial class PELMETRAEditNameValuePairsDropDown : PELMETRADropDownBase
    {
        #region Declarations
        #region ShowNamesOnly
        /// <summary>
        /// Read only inside PELMETRASetNameValuePairs, so changing it does not reformat text that
        /// is already shown until the next set.
        /// </summary>
        private bool _showNamesOnly = true;
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(true)]
        [Category("PELMETRAEditNameValuePairsDropDown")]
        public bool ShowNamesOnly
        {
            get { return _showNamesOnly; }
            set { _showNamesOnly = value; }
        }
        #endregion
        #region ColumnHeaderName
        /// <summary>
        /// Copied into the popup's list control when the popup is constructed. Changes while a
        /// popup is open do not reach it.
        /// </summary>
        private string _columnHeaderName = "Name";
        [Category("PELMETRAEditNameValuePairsDropDown")]
        [Browsable(true)]
        [DefaultValue("Name")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Description("Column-Header-Text der ersten Spalte")]
        public string ColumnHeaderName
        {
            get
            {
                return _columnHeaderName;
            }
            set
            {
                _columnHeaderName = value;
            }
        }
        #endregion
        #region ColumnHeaderValue
        private string _columnHeaderValue = "Wert";
        [Category("PELMETRAEditNameValuePairsDropDown")]
        [Browsable(true)]
        [DefaultValue("Wert")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Description("Column-Header-Text der zweiten Spalte")]
        public string ColumnHeaderValue
        {
            get
            {
                return _columnHeaderValue;
            }
            set
            {
                _columnHeaderValue = value;
            }
        }
        #endregion
        #region Internals (Stings)

        /// <summary>
        /// The only store of the pairs. It is replaced as a whole on each set and is never exposed
        /// directly.
        /// </summary>
        List<IE2KNameValuePair> _innerList = new List<IE2KNameValuePair>();

        #endregion
        #endregion

        #region Startups
        protected override bool GetDefaultOpenDropDownOnTextboxClick()
        {
            return true;
        }


        #endregion

        #region Public methods
        /// <summary>
        /// The argument is enumerated twice, once by AddRange and once to build the text. Example:
        /// pairs (A,1) and (B,2) give "A,B" when ShowNamesOnly is set, otherwise "A:='1',B:='2'".
        /// An empty sequence leaves an empty list and empty text.
        /// </summary>
        public void PELMETRASetNameValuePairs(IEnumerable<IE2KNameValuePair> yNameValuePairs)
        {
            _innerList.Clear();

            _innerList.AddRange(yNameValuePairs);

            StringBuilder tmpSb = new StringBuilder();
            foreach (var tmpNameValue in yNameValuePairs)
            {
                // A comma goes before every item once the builder already holds text, so there is
                // no leading or trailing comma.
                tmpSb.Append(tmpSb.Length == 0 ? "" : ",");
                if (_showNamesOnly == true)
                {
                    tmpSb.Append(tmpNameValue.Name);
                }
                else
                {
                    // Z.B. Systemstatus:='AKTIV'
                    tmpSb.Append(string.Format("{0}:='{1}'", tmpNameValue.Name, tmpNameValue.Value));
                }
            }

            this.SetComboBoxText(tmpSb.ToString());
        }

        public IE2KNameValuePair[] PELMETRAGetNameValuePairs()
        {
            // Returns a new array, so changes to it do not touch _innerList.
            return _innerList.ToArray();
        }

        #endregion

        #region EventHandling
        #region Overrides (Override -> OnCustomizeEventsChange -> On_DT9_FASTCUST_Change)
        /// <summary>
        /// Re-raises the inner combo's focus changes as this control's own GotFocus and LostFocus,
        /// after the base handling.
        /// </summary>
        protected override void OnComboGotFocus(EventArgs e)
        {
            base.OnComboGotFocus(e);
            this.OnGotFocus(e);
        }

        protected override void OnComboLostFocus(EventArgs e)
        {
            base.OnComboLostFocus(e);
            this.OnLostFocus(e);
        }

        protected override PELMETRADropDownPopupFormBase OnPELMETRADropDownCreatePopupForm()
        {
            // Each opening builds a fresh popup bound to this drop-down, which loads the current
            // pairs in its constructor.
            var tmpForm = new PELMETRAEditNameValuePairsDropDownPopupForm(this);
            return tmpForm;
        }

        protected override void OnDropDownValidateText()
        {
            base.OnDropDownValidateText();
        }

        protected override void OnComboTextChanged()
        {
            base.OnComboTextChanged();
            if (_uiEvents.Enabled == false)
            {
                return;
            }
        }

        protected override void OnComboKeyUp(KeyEventArgs e)
        {
            // Key-up can still arrive while the control is being torn down, so nothing runs then.
            if (this.IsDisposed || this.Disposing)
            {
                return;
            }

            base.OnComboKeyUp(e);

            // Return validates the text. Delete validates only once the text is empty or
            // whitespace, which OnComboKeyDown brings about by clearing all pairs.
            if (e.KeyCode == Keys.Return)
            {
                // Enter wird unterdrückt im span_text_KeyDown, so bleibt der Modus im Edit
                this.OnDropDownValidateText();
            }
            if (e.KeyCode == Keys.Delete)
            {
                if (ComboText.IsNullOrEmptyTrimmed() == true)
                {
                    this.OnDropDownValidateText();
                }
            }
        }

        protected override void OnComboKeyDown(KeyEventArgs e)
        {
            // Delete clears every pair at once and swallows the key. Shift, Ctrl, Alt and caret
            // keys fall through untouched. Any other key opens the popup and is suppressed, so the
            // combo text changes only through the pair list.
            if (e.KeyCode == Keys.Delete)
            {
                this.PELMETRASetNameValuePairs(new IE2KNameValuePair[0]);
                e.SuppressKeyPress = true;
            }
            else if (
                (e.KeyCode != Keys.ShiftKey) &&
                (e.KeyCode != Keys.ControlKey) &&
                (e.KeyCode != Keys.Menu) &&
                (e.KeyCode != Keys.Left) &&
                (e.KeyCode != Keys.Right) &&
                (e.KeyCode != Keys.Home) &&
                (e.KeyCode != Keys.End))
            {
                _lastKeyEventArgs = new KeyEventArgs(e.KeyData);

                DropDownShowForm();
                e.Handled = true;
                e.SuppressKeyPress = true; //Hier werden nun alle Eingaben in der ComboBox unterdrückt...
            }
            // The base handler runs for every key, after Handled and SuppressKeyPress have been
            // set above.
            base.OnComboKeyDown(e);
        }

        KeyEventArgs _lastKeyEventArgs = null;

        #endregion
        #endregion

        #region HelperMethods
        /// <summary>
        /// Public so editors can force a data-changed notification after writing pairs back. It
        /// raises ForcedNotification through the base class.
        /// </summary>
        public void SetDataChanged()
        {
            OnPELMETRADataChangedNotification(PELMETRANotificationEventType.ForcedNotification);
        }
        #endregion

    }
}
