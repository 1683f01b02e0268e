/*
 * Keeps one selected day for a drop-down text box and turns typing, keys, double-clicks and
 * calendar picks into that day. Typed text is parsed on Return, on Delete-to-empty, on validation
 * and on the delayed text timer. Up/Down step by one day. Each path ends in SetSelectedDate, which
 * stores the date without its time, rewrites the box text and, unless asked to suppress, raises
 * DateValueChanged and then the generic PELMETRA notification of the caller's kind. ReferenceDate
 * configures the shared parser, and DateValueEventArgs carries the day, its end-of-day moment and
 * the shown text.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using CALNETEC.Common;
using System.Data.SqlTypes;

namespace CALNETEC.Windows.Forms.DropDowns {
    /// <summary>
    /// Single-date drop-down that parses typed text, steps by day with Up/Down, and raises
    /// DateValueChanged together with an PELMETRA notification of the given kind.
    /// </summary>
    public class PELMETRADateDropDown : PELMETRADropDownBase {

        /// <summary>
        /// Handlers are stored in the component's Events list under _eventKeyDateValueChanged, so
        /// no delegate field is kept per event.
        /// </summary>
        [Category("PELMETRADropDown")]
        public event DateValueEventHandler DateValueChanged {
            add { Events.AddHandler(_eventKeyDateValueChanged, value); }
            remove { Events.RemoveHandler(_eventKeyDateValueChanged, value); }
        }
        protected bool IsHookedDateValueChanged() {
            return (Events[_eventKeyDateValueChanged] != null);
        }
        /// <summary>
        /// The handler is looked up at raise time, so handlers added or removed up to that moment
        /// are honoured; nothing happens when none is attached.
        /// </summary>
        private void RaiseDateValueChanged(object ySender, DateValueEventArgs yArgs) {
            DateValueEventHandler yHandler = Events[_eventKeyDateValueChanged] as DateValueEventHandler;
            if (yHandler != null) {
                yHandler(ySender, yArgs);
            }
        }

        /// <summary>
        /// The popup gets this instance so it can read the selected day and push calendar picks
        /// back through SetSelectedDate.
        /// </summary>
        protected override PELMETRADropDownPopupFormBase OnPELMETRADropDownCreatePopupForm() {
            return new PELMETRADateDropDownPopupForm(this);
        }

        /// <summary>
        /// Empty text clears the date. Other text is cut to the part LeftUntil yields before '('
        /// and trimmed, so a parenthesised suffix never reaches the parser. Both outcomes report
        /// ControlTextChange.
        /// </summary>
        protected override void OnDropDownValidateText() {
            base.OnDropDownValidateText();
            if (ComboText == string.Empty) {
                ClearSelectedDateValue(PELMETRANotificationEventType.ControlTextChange);
                return;
            }

            string yTestText = StringHelpers.LeftUntil(ComboText, "(").Trim();
            SetSelectedDate(_dateParser.Parse(yTestText), PELMETRANotificationEventType.ControlTextChange);
        }

        protected override void OnComboTextChanged() {
            base.OnComboTextChanged();
        }
        /// <summary>
        /// Parses the same way as OnDropDownValidateText, but reports TimerTextChange so listeners
        /// can tell delayed typing apart from an explicit validation.
        /// </summary>
        protected override void OnComboDelayedTextChanged() {
            base.OnComboDelayedTextChanged();
            if (ComboText == string.Empty) {
                ClearSelectedDateValue(PELMETRANotificationEventType.TimerTextChange);
                return;
            }
            string yTestText = StringHelpers.LeftUntil(ComboText, "(").Trim();
            SetSelectedDate(_dateParser.Parse(yTestText), PELMETRANotificationEventType.TimerTextChange);
        }

        /// <summary>
        /// A left double-click fills an empty control with today; a control that already holds a
        /// date is left as it is.
        /// </summary>
        protected override void OnMouseDoubleClick(MouseEventArgs e) {
            if ((e.Button == MouseButtons.Left) && (this.DateValue == DateTime.MinValue)) {
                SetSelectedDate(DateTime.Today, PELMETRANotificationEventType.ControlClick);
            }
            base.OnMouseDoubleClick(e);
        }

        /// <summary>
        /// Return validates the typed text. Delete validates only once the text is blank, which
        /// OnComboKeyDown's Delete handling brings about, so the date is then cleared with a
        /// ControlTextChange notification.
        /// </summary>
        protected override void OnComboKeyUp(KeyEventArgs e) {
            if (IsDisposed || Disposing) {
                return;
            }
            base.OnComboKeyUp(e);
            if (e.KeyCode == Keys.Return) {
                OnDropDownValidateText();
            }
            if (e.KeyCode == Keys.Delete && StringHelpers.IsNullOrEmptyTrimmed(ComboText)) {
                OnDropDownValidateText();
            }
        }

        /// <summary>
        /// Delete empties the whole text instead of one character and swallows the key press,
        /// leaving the clearing to OnComboKeyUp. With UseUpDownKeys, Down moves one day back and Up
        /// one day forward, and both keys are suppressed so the box itself does not act on them.
        /// </summary>
        protected override void OnComboKeyDown(KeyEventArgs e) {
            if (e.KeyCode == Keys.Delete) {
                SetComboBoxText("");
                e.SuppressKeyPress = true;
            } else if (UseUpDownKeys) {
                if (e.KeyCode == Keys.Down) {
                    SelectPreviousItemByKey();
                    e.SuppressKeyPress = true;
                } else if (e.KeyCode == Keys.Up) {
                    SelectNextItemByKey();
                    e.SuppressKeyPress = true;
                }
            }
            base.OnComboKeyDown(e);
        }

        protected override void OnKeyPress(KeyPressEventArgs e) {
            if (IsValidChar(e.KeyChar)) {
                base.OnKeyPress(e);
            }
        }

        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(true)]
        [Category("PELMETRADropDown")]
        public bool UseUpDownKeys {
            get { return _useUpDownKeys; }
            set { _useUpDownKeys = value; }
        }
        [Browsable(true)]
        [DefaultValue(true)]
        [Category("PELMETRADropDown")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public bool ShowDayOfWeek {
            get { return _showDayOfWeek; }
            set { _showDayOfWeek = value; }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public DateTime DateValue {
            get { return GetSelectedDate(); }
            set { SetSelectedDate(value); }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public DateTime ReferenceDate {
            // A MinValue reference makes the parser use today as its StichTag; any other value
            // becomes both StichTagMinus and StichTagPlus.
            get => _referenceDate; set {
                _referenceDate = value;
                if (_dateParser != null) {
                    if (value == DateTime.MinValue) {
                        _dateParser.UseTodayAsStichTag = true;
                    } else {
                        _dateParser.UseTodayAsStichTag = false;
                        _dateParser.StichTagMinus = value;
                        _dateParser.StichTagPlus = value;
                    }
                }
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public DateTime DateValueEndOfDay {
            // Moves the selected day to SqlDateTime.MaxValue's time of day (23:59:59.997), but
            // only for a day that IsNonNeutralVonDatum accepts; any other value is returned
            // unchanged.
            get {
                DateTime yDateValue = GetSelectedDate();
                if (DataHelpers.IsNonNeutralVonDatum(yDateValue)) {
                    yDateValue = yDateValue.Date.Add(SqlDateTime.MaxValue.Value.TimeOfDay);
                }
                return yDateValue;
            }
        }
       

        public PELMETRADateDropDown() {
            InitializeComponent();
        }
        /// <summary>
        /// Returns DateTime.MinValue when no date is selected, which is the value every check in
        /// this class treats as empty.
        /// </summary>
        public DateTime GetSelectedDate() {
            return this._selectedDate.Date;
        }

        public string GetSelectedDateFormatted() {
            return GetDateFormatted(this._selectedDate.Date);
        }
            
        /// <summary>
        /// The result depends on ShowDayOfWeek, which is read at call time.
        /// </summary>
        public string GetDateFormatted(DateTime yDate) {
            return PELMETRAFormatHelpers.DateFormatted(yDate, _showDayOfWeek);
        }

        public void ClearSelectedDateValue(PELMETRANotificationEventType yNotification = PELMETRANotificationEventType.SuppressNotification) {

            SetSelectedDate(DateTime.MinValue, yNotification );
        }

        /// <summary>
        /// The time is dropped, so two moments on the same day count as one date and cause no
        /// change event. Only days strictly between MinValue and MaxValue's day get formatted text;
        /// passing MinValue shows NothingSelectedText and leaves GetSelectedDate at MinValue. The
        /// text and the field are both updated inside a _uiEvents section.
        /// </summary>
        public void SetSelectedDate(DateTime yDate, PELMETRANotificationEventType yNotification = PELMETRANotificationEventType.SuppressNotification) {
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
            // SuppressNotification is the default and updates the display silently, even when the
            // day changed.
            if (yNotification == PELMETRANotificationEventType.SuppressNotification) {
                return;
            }

            // The typed event goes first, then the generic PELMETRA notification with the caller's
            // kind.
            if((dateChanged && _uiEvents.Enabled) || (yNotification == PELMETRANotificationEventType.ForcedNotification)) {
                // Raised only for a real change while _uiEvents is enabled, or for
                // ForcedNotification, which resends an unchanged day. The args carry the stored
                // day and the text just shown.
                DateValueEventArgs ys = new DateValueEventArgs(GetSelectedDate(), comboText);
                OnDateValueChanged(ys);
                OnPELMETRADataChangedNotification(yNotification);
            }
        }

        /// <summary>
        /// Subclasses can override this to react to the change; calling the base is what raises
        /// DateValueChanged.
        /// </summary>
        protected virtual void OnDateValueChanged(DateValueEventArgs e) {
            if (IsHookedDateValueChanged()) {
                RaiseDateValueChanged(this, e);
            }
        }

        private object _eventKeyDateValueChanged = new object();
        private DateTime _referenceDate = DateTime.MinValue;
        private DateParser _dateParser = new DateParser();
        /// <summary>
        /// MinValue stands for no selected date throughout this class.
        /// </summary>
        private DateTime _selectedDate = DateTime.MinValue;
        private bool _showDayOfWeek = true;
        private bool _useUpDownKeys = true;
        private IContainer components;

        private void InitializeComponent() {
            SuspendLayout();
            // 
            // PELMETRADateDropDown
            // 
            this.Size = new System.Drawing.Size(372, 21);
            ResumeLayout(false);
        }

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private bool IsValidChar(char yKeyChar) {
            return true;
        }

        /// <summary>
        /// Down on an empty control first jumps to today and then steps back, so it ends on
        /// yesterday and sends two ControlValueChange notifications. The guard never steps onto
        /// MinValue, which would read as empty, so the lowest reachable day is MinValue plus one
        /// day.
        /// </summary>
        private void SelectPreviousItemByKey() {
            if (_selectedDate == DateTime.MinValue) {
                SetSelectedDate(DateTime.Today, PELMETRANotificationEventType.ControlValueChange);
            }
            if (_selectedDate > DateTime.MinValue.AddDays(1)) {
                SetSelectedDate(_selectedDate.AddDays(-1), PELMETRANotificationEventType.ControlValueChange);
            }
        }

        /// <summary>
        /// Mirrors SelectPreviousItemByKey: Up on an empty control ends on tomorrow, and forward
        /// steps stop at MaxValue's day.
        /// </summary>
        private void SelectNextItemByKey() {
            if (_selectedDate == DateTime.MinValue) {
                SetSelectedDate(DateTime.Today, PELMETRANotificationEventType.ControlValueChange);
            }

            if (_selectedDate < DateTime.MaxValue.AddDays(-1)) {
                SetSelectedDate(_selectedDate.AddDays(1), PELMETRANotificationEventType.ControlValueChange);
            }
        }
        /// <summary>
        /// Tells the base class not to fire its data-changed notification on text edits;
        /// notifications come from SetSelectedDate with their specific kind.
        /// </summary>
        protected override bool PELMETRADoFirePELMETRADataChangedNotificationAtTextChanged() { return false; }
    }
    [Serializable]
    public class DateValueEventArgs : EventArgs {
        /// <summary>
        /// The end-of-day value is computed for any input, including MinValue, which becomes
        /// MinValue's day at 23:59:59.997.
        /// </summary>
        public DateValueEventArgs(DateTime yDateValue, String yDateValueFormatted) {
            _dateValue = yDateValue;
            _dateValueEndOfDay = yDateValue.Date.Add(SqlDateTime.MaxValue.Value.TimeOfDay);
            _dateValueFormatted = yDateValueFormatted;

        }
        private DateTime _dateValue = DateTime.MinValue;
        private DateTime _dateValueEndOfDay = DateTime.MinValue;
        private string _dateValueFormatted = "";
        public DateTime DateValue {
            get { return _dateValue; }
        }
        public DateTime DateValueEndOfDay {
            get { return _dateValueEndOfDay;}
        }
        public string DateValueFormatted {
            get {return _dateValueFormatted; }
        }
    }
}
