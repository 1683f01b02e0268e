/*
 * Holds a 64-bit integer behind a numeric text box and keeps the value, its range limits and the
 * shown text in step. Assigning LongIntValue stores the number, then OnCheckNumericValue clamps it
 * into MinimumValue..MaximumValue (with the floor raised to 0 when AllowNegative is false), then
 * OnSetTextAccordingToNumericValue rewrites Text. Typed text comes back through
 * OnTryParseNumericValue. Each of these paths raises LongIntValueChanged through
 * OnLongIntValueChanged when the number or the shown text changes. The event args class carries
 * the value at the moment of raising.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using CALNETEC.Common;

namespace CALNETEC.Windows.Forms.TextBoxes
{
    /// <summary>
    /// This TextBox valids in Long.
    /// </summary>
    public class PELMETRALongIntTextBox : PELMETRANumericTextBoxBase
    {
        /// <summary>
        /// Zero doubles as the empty state: IsEmpty and OnIsNumericValueNull both report true for
        /// 0, and OnPELMETRAClearValue writes 0.
        /// </summary>
        private long _longIntValue;

        #region Constructor
        public PELMETRALongIntTextBox()
            : base()
        {
        }
        #endregion

        #region Events/EventHandling

        /// <summary>
        /// Raised, when the NumericValue changes.
        /// </summary>
        [Category("PELMETRATextBox")]
        public event PELMETRALongIntTextBoxEventHandler LongIntValueChanged
        {
            // Handlers live in the component's Events list under a per-instance key rather than in
            // a delegate field, so adding and removing go through that shared list.
            add { this.Events.AddHandler(_eventKeyLongIntValueChanged, value); }
            remove { this.Events.RemoveHandler(_eventKeyLongIntValueChanged, value); }
        }

        /// <summary>
        /// True when at least one handler is stored under the key; OnLongIntValueChanged checks
        /// this before raising.
        /// </summary>
        protected bool IsHookedIntegerValueChanged()
        {
            bool result = (Events[_eventKeyLongIntValueChanged] != null);

            return result;
        }


        private void RaiseLongIntValueChanged(object ySender, PELMETRALongIntTextBoxEventArgs yArgs)
        {
            // The list returns the combined delegate for the key, or null when no handler is
            // attached.
            PELMETRALongIntTextBoxEventHandler handler = Events[_eventKeyLongIntValueChanged] as PELMETRALongIntTextBoxEventHandler;

            if (handler != null)
            {
                handler(ySender, yArgs);
            }
        }

        #endregion

        #region implementation for PELMETRANumericBoxBase

        protected override bool IsEmpty()
        {
            return _longIntValue == 0;
        }


        protected override void OnPELMETRAClearValue()
        {
            this.LongIntValue = 0;
        }

        protected override PELMETRANumericType OnGetNumericType()
        {
            return PELMETRANumericType.Integer;
        }

        protected override void OnChangeSignOfNumericValue()
        {
            // Goes through the property setter, so the negated value is clamped again: 5 with
            // AllowNegative false becomes -5 and is then clamped up to 0.
            LongIntValue = -LongIntValue;
        }


        protected override string OnGetMinusNullString()
        {
            return String.Format("-");
        }

        protected override bool OnIsNumericValueNegative()
        {
            bool result = (LongIntValue < 0);

            return result;
        }


        protected override bool OnIsNumericValueNull()
        {
            bool result = (LongIntValue == 0);

            return result;
        }

        /// <summary>
        /// Parse the IntegerValue and inits the Text-Property with value.
        /// </summary>
        /// <param name="yText">Text</param>
        /// <returns>true/false</returns>
        protected override bool OnTryParseNumericValue(string yText)
        {
            long longIntValue = this._longIntValue;
            // On success the parsed number is stored directly, without the range clamp, and the
            // event fires only if it differs from the old value. On failure only the local is
            // overwritten, the field keeps its value and false is returned.
            bool result = Int64.TryParse(yText, out longIntValue);

            if (result)
            {
                if (_longIntValue != longIntValue)
                {
                    _longIntValue = longIntValue;
                    PELMETRALongIntTextBoxEventArgs e = new PELMETRALongIntTextBoxEventArgs(this._longIntValue);

                    OnLongIntValueChanged(e);
                }
            }

            return result;
        }


        /// <summary>
        /// Converts the value into a string.
        /// </summary>
        /// <returns>string</returns>
        protected override string OnGetTextFormatted()
        {
            // With ShowZeroAsBlank, 0 shows as an empty string; any other value, e.g. -42, is
            // formatted by ToString under the current culture as "-42".
            if ((LongIntValue == 0) && ShowZeroAsBlank)
            {
                return "";
            }

            return LongIntValue.ToString();
        }


        /// <summary>
        /// This sub checks the value of the "_longIntValue"-member.
        /// This member will be adjusted, if it doesn't fit the borders.
        /// </summary>
        protected override void OnCheckNumericValue()
        {
            // Worked example: _minimumValue -10, AllowNegative false, value -5: the floor becomes
            // 0, Max(-5, 0) gives 0, Min(0, max) keeps 0, and the event fires. The maximum is
            // applied last, so if the minimum exceeds the maximum the maximum wins (min 10, max 5,
            // value 7 gives 5).
            long tempLong = _longIntValue;
            long minimumValue = _minimumValue;

            if (AllowNegative == false)
            {
                minimumValue = Math.Max(minimumValue, 0);
            }

            tempLong = Math.Max(tempLong, minimumValue);
            tempLong = Math.Min(tempLong, _maximumValue);

            if (_longIntValue != tempLong)
            {
                // no trapping of the event is possible, because we must
                // test the new Text before raising the event
                _longIntValue = tempLong;
                PELMETRALongIntTextBoxEventArgs e = new PELMETRALongIntTextBoxEventArgs(this._longIntValue);

                OnLongIntValueChanged(e);
            }
        }

        /// <summary>
        /// Sets the Text Property according to the "_longIntValue"-member.
        /// </summary>
        protected override void OnSetTextAccordingToNumericValue()
        {
            string oldText = this.Text;

            // The base writes Text; comparing before and after means the event fires only when the
            // shown text changes, so setting 7 while "7" is already shown stays silent.
            base.OnSetTextAccordingToNumericValue();

            if (oldText != this.Text)
            {
                PELMETRALongIntTextBoxEventArgs e = new PELMETRALongIntTextBoxEventArgs(this._longIntValue);

                OnLongIntValueChanged(e);
            }
        }

        /// <summary>
        /// When overridden in a derived class, raises the
        /// LongIntValueChanged event.
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnLongIntValueChanged(PELMETRALongIntTextBoxEventArgs e)
        {
            // Derived classes that override this must call the base for subscribers to be
            // notified.
            if (IsHookedIntegerValueChanged())
            {
                RaiseLongIntValueChanged(this, e);
            }
        }

        /// <summary>
        /// Key down
        /// </summary>
        /// <param name="e"></param>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Up and Down step by 1 through the setter, so the step is clamped (MaximumValue 10,
            // Up at 10 gives 11, clamped back to 10); OnTextChanged is then raised explicitly.
            // Other keys, and all keys when the option is off, go to the base.
            if (this.UseUpDownKeys)
            {
                if (e.KeyCode == Keys.Up)
                {
                    LongIntValue += 1;
                    OnTextChanged(EventArgs.Empty);
                }
                else if (e.KeyCode == Keys.Down)
                {
                    LongIntValue -= 1;
                    OnTextChanged(EventArgs.Empty);
                }
                else
                {
                    base.OnKeyDown(e);
                }
            }
            else
                base.OnKeyDown(e);
        }
        #endregion

        #region Properties

        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(true)]
        [Category("PELMETRANumericTextBox")]
        public bool UseUpDownKeys
        {
            get { return _useUpDownKeys; }
            set { _useUpDownKeys = value; }
        }

        /// <summary>
        /// The limits only take effect on the next assignment through LongIntValue; changing them
        /// does not re-clamp the current value.
        /// </summary>
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(Int64.MinValue)]
        [Category("PELMETRANumericTextBox")]
        public long MinimumValue
        {
            get { return this._minimumValue; }
            set { this._minimumValue = value; }
        }

        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(Int64.MaxValue)]
        [Category("PELMETRANumericTextBox")]
        public long MaximumValue
        {
            get { return _maximumValue; }
            set { _maximumValue = value; }
        }

        /// <summary>
        /// Gets the IntegerValue.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public long LongIntValue
        {
            get { return _longIntValue; }
            set
            {
                // Order matters: store, clamp, then write text. Both later steps can raise
                // LongIntValueChanged, so one assignment that is clamped and also changes the text
                // raises it twice.
                _longIntValue = value;
                OnCheckNumericValue();
                OnSetTextAccordingToNumericValue();
            }
        }

        #endregion

        #region Methoden

        public void PELMETRASetLongIntValue(long yValue, PELMETRANotificationEventType yEventType = PELMETRANotificationEventType.ControlValueChange)
        {
            // Compares the requested value with the old one before clamping: old 10, MaximumValue
            // 10, request 50 gives valueChanged true and a notification, although the stored value
            // stays 10.
            bool valueChanged = _longIntValue != yValue;
            bool enforceNotification = yEventType == PELMETRANotificationEventType.ForcedNotification;

            this.LongIntValue = yValue;

            if (valueChanged || enforceNotification)
            {
                OnPELMETRADataChangedNotification(yEventType);
            }
        }
        #endregion

        #region member

        /// <summary>
        /// Identity key for the Events list; a new object per control keeps subscriptions of
        /// different instances apart.
        /// </summary>
        private object _eventKeyLongIntValueChanged = new object();
        private long _minimumValue = long.MinValue;
        private long _maximumValue = long.MaxValue;
        private bool _useUpDownKeys = true;

        #endregion

    }

    [Serializable]
    public class PELMETRALongIntTextBoxEventArgs : EventArgs
    {
        /// <summary>
        /// The Constructor.
        /// </summary>
        /// <param name="yValue"></param>
        public PELMETRALongIntTextBoxEventArgs(long yValue)
        {
            _value = yValue;
        }

        private long _value;

        /// <summary>
        /// The current Value.
        /// </summary>
        public long Value
        {
            get { return _value; }
            set { _value = value; }
        }

    }
}
