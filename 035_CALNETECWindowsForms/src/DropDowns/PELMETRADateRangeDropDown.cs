/*
 * Holds a day for a drop-down that can also show named entries from an AnnotatedList whose Tags
 * are DateTimes. Validation tries, in order, empty text, a name from the list, text starting with
 * '<' or a letter, and finally a parsed date; anything unresolved goes to the overridable
 * OnSetFallbackDateRange. SetSelectedDate here raises no PELMETRA notification.
 * SelectedValueChange is sent on Return, on Delete to empty, on double-click, and once after the
 * popup closes when NotifyChangeOnDropDownClose was called. The popup reaches the control through
 * the explicit IE2KDateRangeDropDown members.
 */
using System;
using System.ComponentModel;
using System.Data.SqlTypes;
using System.Windows.Forms;
using CALNETEC.Common;

namespace CALNETEC.Windows.Forms.DropDowns {
    public class PELMETRADateRangeDropDown : PELMETRADropDownBase, IE2KDateRangeDropDown {
        private IContainer components;

        [Browsable(true)]
        [DefaultValue(true)]
        [Category("PELMETRADropDown")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public bool ShowDayOfWeek {
            get { return _showDayOfWeek; }
            set { _showDayOfWeek = value; }
        }

        /// <summary>
        /// Exposed to the popup through IE2KDateRangeDropDown.SelectionType.
        /// </summary>
        [Browsable(true)]
        [DefaultValue(PELMETRADateRangeSelectionType.Click)]
        [Category("PELMETRADropDown")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public PELMETRADateRangeSelectionType SelectionType {
            get { return _selectionType; }
            set { _selectionType = value; }
        }
        /// <summary>
        /// Every item must be an AnnotatedListItem whose Tag is a DateTime; IsTextInDataSource and
        /// SetAnnotatedListItem cast to both, and a mismatch throws InvalidCastException.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        protected AnnotatedList DataSource {
            get { return _dataSource; }
            set { _dataSource = value; }
        }
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public DateTime DateValue {
            get { return GetSelectedDate(); }
            set { SetSelectedDate(value); }
        }
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public DateTime DateValueEndOfDay {
            get {
                DateTime yDateValue = GetSelectedDate();
                if (DataHelpers.IsNonNeutralVonDatum(yDateValue)) {
                    yDateValue = yDateValue.Date.Add(SqlDateTime.MaxValue.Value.TimeOfDay);
                }
                return yDateValue;
            }
        }
        public PELMETRADateRangeDropDown() {
            InitializeComponent();
        }

        protected override PELMETRADropDownPopupFormBase OnPELMETRADropDownCreatePopupForm() {
            return new PELMETRADateRangeDropDownPopupForm(this);
        }

        /// <summary>
        /// The flag covers one popup session: it is cleared after every close, whether or not it
        /// triggered the notification.
        /// </summary>
        protected override void OnPELMETRAAfterDropDownFormClosed(EventArgs e) {
            base.OnPELMETRAAfterDropDownFormClosed(e);
            if (_notifyChangesAfterDropDownClosed) {
                OnPELMETRADataChangedNotification(PELMETRANotificationEventType.SelectedValueChange);
            }
            _notifyChangesAfterDropDownClosed = false;
        }

        /// <summary>
        /// Unlike the single-date control, this one sends SelectedValueChange itself after
        /// validating, because its SetSelectedDate never does.
        /// </summary>
        protected override void OnComboKeyUp(KeyEventArgs e) {
            if (IsDisposed || Disposing) {
                return;
            }

            base.OnComboKeyUp(e);
            if (e.KeyCode == Keys.Return) {
                OnDropDownValidateText();
                OnPELMETRADataChangedNotification(PELMETRANotificationEventType.SelectedValueChange);
            }
            if (e.KeyCode == Keys.Delete && StringHelpers.IsNullOrEmptyTrimmed(ComboText)) {
                OnDropDownValidateText();
                OnPELMETRADataChangedNotification(PELMETRANotificationEventType.SelectedValueChange);
            }
        }

        /// <summary>
        /// The order matters: a list name that starts with a letter must be matched before the
        /// letter test sends it to the fallback. Parsing uses the part LeftUntil yields before '(',
        /// and a parse that leaves MinValue also falls back.
        /// </summary>
        protected override void OnDropDownValidateText() {
            base.OnDropDownValidateText();
            if (ComboText == string.Empty) {
                OnSetFallbackDateRange(ComboText);
                return;
            }

            if (IsTextInDataSource(ComboText)) {
                OnSetDateRangeByText(ComboText);
                return;
            }
            if (StartsWithChar(ComboText)) {
                OnSetFallbackDateRange(ComboText);
                return;
            }

            string yTestText = StringHelpers.LeftUntil(ComboText, "(").Trim();
            SetSelectedDate(_dateParser.Parse(yTestText));
            if (GetSelectedDate() == DateTime.MinValue) {
                OnSetFallbackDateRange(ComboText);
            }
        }

        /// <summary>
        /// Sets today through the DateValue setter, which raises no notification, so
        /// SelectedValueChange is sent explicitly.
        /// </summary>
        protected override void OnMouseDoubleClick(MouseEventArgs e) {
            if ((e.Button == MouseButtons.Left) && (this.DateValue == DateTime.MinValue)) {
                DateValue = DateTime.Today;
                OnPELMETRADataChangedNotification(PELMETRANotificationEventType.SelectedValueChange);
            }
            base.OnMouseDoubleClick(e);
        }

        /// <summary>
        /// An empty hook called by SetSelectedDate when the day changed; subclasses override it to
        /// react.
        /// </summary>
        protected virtual void OnDateValueChanged(DateValueEventArgs e) {
        }

        /// <summary>
        /// Applies every item whose trimmed name equals the trimmed text, so with duplicate names
        /// the last one in the list wins.
        /// </summary>
        protected virtual void OnSetDateRangeByText(string yComboText) {
            foreach (AnnotatedListItem item in DataSource) {
                if (item.Name.Trim() == yComboText.Trim()) {
                    SetAnnotatedListItem(item);
                }
            }
        }

        /// <summary>
        /// Hooks for subclasses: the fallback receives the unresolved text, and OnSetDateRange
        /// receives the name of the applied list item.
        /// </summary>
        protected virtual void OnSetFallbackDateRange(string yComboText) {
        }

        protected virtual void OnSetDateRange(string yComboText) {
        }

        /// <summary>
        /// Writes _selectedDate straight from the Tag and bypasses SetSelectedDate, so
        /// OnDateValueChanged does not run; the box shows the item name, not a formatted date.
        /// </summary>
        private void SetAnnotatedListItem(AnnotatedListItem yItem) {
            this._selectedDate = (DateTime)yItem.Tag;
            SetComboBoxText(yItem.Name);
            OnSetDateRange(yItem.Name);
        }

        private bool IsTextInDataSource(string yText) {
            foreach (object o in DataSource) {
                AnnotatedListItem yItem = (AnnotatedListItem)o;
                if (yItem.Name.Trim() == yText.Trim()) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Only the first character counts, and it must be '&lt;' or any Unicode letter; empty text
        /// yields false.
        /// </summary>
        private bool StartsWithChar(string yText) {
            if (yText.Length > 0) {
                char c = yText[0];
                return ((c == '<') || Char.IsLetter(c));
            }
            return false;
        }
        protected DateTime _selectedDate = DateTime.MinValue;
        private DateParser _dateParser = new DateParser();
        private bool _showDayOfWeek = true;
        private PELMETRADateRangeSelectionType _selectionType;
        private bool _notifyChangesAfterDropDownClosed;
        private AnnotatedList _dataSource = new AnnotatedList();
        #region IE2KDateRangeDropDown Members
        PELMETRADateRangeSelectionType IE2KDateRangeDropDown.SelectionType {
            get { return SelectionType; }
        }

        AnnotatedList IE2KDateRangeDropDown.DataSource {
            get { return DataSource; }
        }

        void IE2KDateRangeDropDown.SetAnnotatedListItem(AnnotatedListItem yItem) {
            SetAnnotatedListItem(yItem);
        }

        /// <summary>
        /// Through the interface only the text is set to the formatted date; _selectedDate keeps
        /// its value until the text is validated.
        /// </summary>
        void IE2KDateRangeDropDown.SetSelectedDate(DateTime yDate) {
            SetComboBoxText(GetDateFormatted(yDate));
        }

        string IE2KDateRangeDropDown.GetDateFormatted(DateTime yDate) {
            return GetDateFormatted(yDate);
        }

        DateTime IE2KDateRangeDropDown.GetSelectedDate() {
            return GetSelectedDate();
        }

        void IE2KDateRangeDropDown.NotifyChangeOnDropDownClose() {
            NotifyChangeOnDropDownClose();
        }
        #endregion
        public DateTime GetSelectedDate() {
            return this._selectedDate.Date;
        }

        public string GetSelectedDateFormatted() {
            return GetDateFormatted(this._selectedDate.Date);
        }

        /// <summary>
        /// Days that IsNeutralVonDatum accepts format as an empty string.
        /// </summary>
        public string GetDateFormatted(DateTime yDate) {
            if (DataHelpers.IsNeutralVonDatum(yDate)) {
                return "";
            }
            return PELMETRAFormatHelpers.DateFormatted(yDate, _showDayOfWeek);
        }

        public void ClearDateValue() {
            SetSelectedDate(DateTime.MinValue);
        }

        /// <summary>
        /// Follows the same storage and display rules as the single-date control: the time is
        /// dropped and only days strictly between MinValue and MaxValue's day get formatted text.
        /// The only reaction is OnDateValueChanged, called when the day changed and _uiEvents is
        /// enabled.
        /// </summary>
        public void SetSelectedDate(DateTime yDate) {
            DateTime selectedDate = yDate.Date;
            bool dateChanged = _selectedDate != selectedDate;
            string comboText = NothingSelectedText;
            using (_uiEvents.PushPopSection()) {
                if (selectedDate > DateTime.MinValue && selectedDate < DateTime.MaxValue.Date) {
                    comboText = GetDateFormatted(yDate);
                }
                SetComboBoxText(comboText);
                if (SelectTextBoxTextOnEnter) {
                    ShowTextSelected();
                }
                _selectedDate = selectedDate;
            }

            if (dateChanged && _uiEvents.Enabled) {
                DateValueEventArgs ys = new DateValueEventArgs(GetSelectedDate(), comboText);
                OnDateValueChanged(ys);
            }
        }

        /// <summary>
        /// Called through the interface; the notification is deferred to
        /// OnPELMETRAAfterDropDownFormClosed.
        /// </summary>
        private void NotifyChangeOnDropDownClose() {
            _notifyChangesAfterDropDownClosed = true;
        }

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        private void InitializeComponent() {
            ((System.ComponentModel.ISupportInitialize)this).BeginInit();
            this.SuspendLayout();
            // 
            // PELMETRADateRangeDropDown
            // 
            this.Name = "PELMETRADateRangeDropDown";
            ((System.ComponentModel.ISupportInitialize)this).EndInit();
            this.ResumeLayout(false);

        }
    }
}
