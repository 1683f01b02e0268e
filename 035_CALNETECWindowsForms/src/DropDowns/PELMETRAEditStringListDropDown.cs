/*
 * Keeps a list of strings behind a read-only drop-down whose text is the list joined by
 * CommaSeparated.GetList. PELMETRASetStringList replaces the list and rebuilds the text, and the
 * CS variants convert to and from one comma-separated string. The popup form reads the list and
 * the item limits when built, then writes edits back through the setter. Key handling matches the
 * name/value drop-down: Delete clears the list, other non-navigation keys open the popup instead
 * of editing the text.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

using CALNETEC.Common;
using CALNETEC.Windows.Forms.ListControls;



namespace CALNETEC.Windows.Forms.DropDowns
{
    public partial class PELMETRAEditStringListDropDown : PELMETRADropDownBase
    {
        #region Declarations
        #region Properties
        #region MinimumItems
        /// <summary>
        /// Only stored here and passed to the popup's list control. Per the description, 0 switches
        /// the check off.
        /// </summary>
        private int _minimumItems = 0;
        [Browsable(true)]
        [DefaultValue(0)]
        [Category("PELMETRAEditStringListDropDown")]
        [Description("Prüfung greift nur bei Wert>0")]
        public int MinimumItems
        {
            get { return _minimumItems; }
            set { _minimumItems = value; }
        }
        #endregion
        #region MaximumItems
        private int _maximumItems = 0;
        [Browsable(true)]
        [DefaultValue(0)]
        [Category("PELMETRAEditStringListDropDown")]
        [Description("Prüfung greift nur bei Wert>0")]
        public int MaximumItems
        {
            get { return _maximumItems; }
            set { _maximumItems = value; }
        }
        #endregion
        #endregion
        #region NativeStringList
        /// <summary>
        /// Returns the live list. Changes made through it do not update the displayed text until
        /// the next PELMETRASetStringList.
        /// </summary>
        public List<string> NativeStringList
        {
            get
            {
                return _innerList;
            }
        }
        #endregion

        #region Setters und Getters
        #region PELMETRAGetStringList
        public String[] PELMETRAGetStringList()
        {
            // A copy, so callers cannot change the stored list through it.
            return _innerList.ToArray();
        }
        #endregion
        #region PELMETRASetStringList
        /// <param name="yListe"></param>
        public void PELMETRASetStringList(IEnumerable<String> yListe)
        {
            // The argument is enumerated twice, by AddRange and by GetList. Passing _innerList
            // itself would clear it before it is read.
            _innerList.Clear();

            _innerList.AddRange(yListe);

            this.SetComboBoxText(CommaSeparated.GetList(yListe));
        }
        #endregion
        #endregion

        #region (SCSV) PELMETRASetStringListCS / PELMETRAGetStringListCS
        #region PELMETRAGetStringListCS
        public string PELMETRAGetStringListCS()
        {
            // Built from the array copy, so it reflects _innerList even after direct edits through
            // NativeStringList, while the combo text may not.
            return CommaSeparated.GetList(this.PELMETRAGetStringList());
        }
        #endregion
        #region PELMETRASetStringListCS
        /// <summary>
        /// The text is parsed into items and stored through PELMETRASetStringList, which also
        /// rebuilds the displayed text.
        /// </summary>
        public void PELMETRASetStringListCS(string yCommaSeparatedList)
        {
            this.PELMETRASetStringList(CommaSeparated.ParseList(yCommaSeparatedList));
        }
        #endregion
        #endregion

        #region Internals (Stings)

        /// <summary>
        /// The only store of the items. It is replaced as a whole by each set and shared by
        /// reference through NativeStringList.
        /// </summary>
        List<String> _innerList = new List<String>();

        #endregion
        #endregion

        #region Startups
        /// <summary>
        /// Always returns true for this drop-down.
        /// </summary>
        protected override bool GetDefaultOpenDropDownOnTextboxClick()
        {
            return true;
        }


        #endregion

        #region EventHandling
        #region Overrides (Override -> OnCustomizeEventsChange -> On_DT9_FASTCUST_Change)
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

        /// <summary>
        /// A new popup is built for every opening and loads the current list and limits in its
        /// constructor.
        /// </summary>
        protected override PELMETRADropDownPopupFormBase OnPELMETRADropDownCreatePopupForm()
        {
            var tmpForm = new PELMETRAEditStringListDropDownPopupForm(this);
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
            if (this.IsDisposed || this.Disposing)
            {
                return;
            }

            base.OnComboKeyUp(e);

            // Return validates the text. Delete validates only when the text is empty or
            // whitespace, which follows from the list being cleared on key-down.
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
            // Delete empties the whole list and swallows the key. Modifier and caret keys fall
            // through. All other keys open the popup and are suppressed, so no typed character
            // reaches the combo.
            if (e.KeyCode == Keys.Delete)
            {
                this.PELMETRASetStringList(new string[0]);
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
            // Base handling runs for every key, with the suppression flags already set.
            base.OnComboKeyDown(e);
        }

        KeyEventArgs _lastKeyEventArgs = null;

        #endregion
        #endregion

        #region HelperMethods
        /// <summary>
        /// Called by the popup after each write-back to raise a ForcedNotification.
        /// </summary>
        public void SetDataChanged()
        {
            OnPELMETRADataChangedNotification(PELMETRANotificationEventType.ForcedNotification);
        }
        #endregion

    }
}
