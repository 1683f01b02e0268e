/*
 * Holds a double behind a numeric text box and keeps it within the configured decimal places and
 * bounds. Text is parsed into _doubleValue by OnTryParseNumericValue. OnCheckNumericValue then
 * truncates the value toward zero to DecimalPlaces digits and clamps it between the minimum (zero
 * when negatives are disallowed) and MaximumValue. Every assignment through DoubleValue runs that
 * check and then rewrites the text from the result. DoubleValueChanged is raised by the shown code
 * only when parsing or checking changes the stored value, and PELMETRASetDoubleValue adds the base
 * data-changed notification on top.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;
using CALNETEC.Common;


namespace CALNETEC.Windows.Forms.TextBoxes
{
    public class PELMETRADoubleTextBox : PELMETRANumericTextBoxBase
    {
        /// <summary>
        /// The current number; parsing and checking write it directly, bypassing the DoubleValue
        /// setter, so those writes do not rewrite the text.
        /// </summary>
        private double _doubleValue;

        [Category("PELMETRANumericTextBox")]
        public event PELMETRADoubleTextBoxEventHandler DoubleValueChanged
        {
            add
            {
                this.Events.AddHandler(_eventKeyDoubleValueChanged, value);
            }
            remove
            {
                this.Events.RemoveHandler(_eventKeyDoubleValueChanged, value);
            }
        }
        protected bool IsHookedDoubleValueChanged()
        {
            return (!(this.Events[_eventKeyDoubleValueChanged] == null));
        }

        private void RaiseDoubleValueChanged(object ySender, PELMETRADoubleTextBoxEventArgs yArgs)
        {
            PELMETRADoubleTextBoxEventHandler evHandler;
            evHandler = (PELMETRADoubleTextBoxEventHandler)this.Events[_eventKeyDoubleValueChanged];
            if ((!(evHandler == null)))
            {
                evHandler(ySender, yArgs);
            }
        }

        /// <summary>
        /// Per-instance key object identifying the DoubleValueChanged entry in Events.
        /// </summary>
        private object _eventKeyDoubleValueChanged = new object();

        /// <summary>
        /// Template whose part before the dot is reused whenever DecimalPlaces rebuilds
        /// _formatString.
        /// </summary>
        private readonly string DEFAULTFORMATSTRING = "#,##0.00";
        private string _formatString = "#,##0.00";
        /// <summary>
        /// Digit count used for truncation in OnCheckNumericValue; the DecimalPlaces setter clamps
        /// it to 1..8.
        /// </summary>
        private int _digits = 2;
        private double _minimumValue = System.Double.MinValue;
        private double _maximumValue = System.Double.MaxValue;

        #region "Constructors"

        public PELMETRADoubleTextBox()
            : base()
        {
        }

        #endregion

        #region "Setup Functions"

        /// <summary>
        /// Used by the designer serialization helpers below to decide whether MinimumValue differs
        /// from its default; subclasses can override it.
        /// </summary>
        protected virtual double GetDefaultMinimumValue()
        {
            return System.Double.MinValue;
        }

        protected virtual double GetDefaultMaximumValue()
        {
            return System.Double.MaxValue;
        }

        #endregion

        #region "Overrides"

        /// <summary>
        /// Zero counts as empty, so a box holding 0 looks the same as one with no value.
        /// </summary>
        protected override bool IsEmpty()
        {
            return this._doubleValue == 0;
        }

        /// <summary>
        /// Goes through DoubleValue so the check and the text refresh run as for any other
        /// assignment.
        /// </summary>
        protected override void OnPELMETRAClearValue()
        {
            this.DoubleValue = 0;
        }

        protected override PELMETRANumericType OnGetNumericType()
        {
            return PELMETRANumericType.Double;

        }

        protected override bool DefaultValueAllowNegative()
        {
            return true;
        }

        protected override void OnChangeSignOfNumericValue()
        {
            this.DoubleValue = -this.DoubleValue;
        }

        /// <summary>
        /// Formats -1 with the current format and replaces the 1 with 0, giving a negative-zero
        /// display such as -0.00 for the default format.
        /// </summary>
        protected override string OnGetMinusNullString()
        {
            return (-1.0D).ToString(this._formatString).Replace("1", "0");
        }

        protected override bool OnIsNumericValueNegative()
        {
            return this.DoubleValue < 0;
        }

        protected override bool OnIsNumericValueNull()
        {
            return (this.DoubleValue == 0);
        }

        /// <summary>
        /// double.TryParse sets _doubleValue to 0 when the text does not parse, so a failed parse
        /// also clears the value and can raise DoubleValueChanged. The return value only reports
        /// success, and no clamping or truncation happens here.
        /// </summary>
        protected override bool OnTryParseNumericValue(string yText)
        {
            double olddoubleValue = this._doubleValue;
            bool val = double.TryParse(yText, out _doubleValue);

            if ((_doubleValue != olddoubleValue))
            {
                PELMETRADoubleTextBoxEventArgs evArgs = new PELMETRADoubleTextBoxEventArgs(_doubleValue);
                this.OnDoubleValueChanged(evArgs);
            }
            return val;
        }



        protected override string OnGetTextFormatted()
        {
            return this.DoubleValue.ToString(this._formatString);
        }

        private int FixedDigits
        {
            get
            {
                return this._digits;
            }
        }

        protected override void OnCheckNumericValue()
        {
            double newDoubleValue = this._doubleValue;
            double minValue;

            // Truncation is skipped when FixedDigits is not positive or the magnitude is at least
            // about 1.8E306; such values are only clamped.
            if ((FixedDigits > 0) && (System.Math.Abs(newDoubleValue) < 1.7976931348623156E+306D))
            {
                // helper is 10 raised to the digit count, for example 100 for two places.
                int helper = System.Convert.ToInt32(System.Math.Pow(10.0D, Convert.ToDouble(this.FixedDigits)));
                // Ceiling for negatives and Floor for positives both cut toward zero: with two
                // places 1.239 becomes 1.23 and -1.239 becomes -1.23.
                if (_doubleValue < 0)
                {
                    newDoubleValue = System.Math.Ceiling(RoundToDoublePrecision(this._doubleValue * helper)) / helper;
                }
                else
                {
                    newDoubleValue = System.Math.Floor(RoundToDoublePrecision(this._doubleValue * helper)) / helper;
                }
            }

            // When negatives are not allowed, the lower bound is zero regardless of MinimumValue.
            // Max is applied before Min, so if the minimum exceeds the maximum, the maximum wins.
            minValue = ((this.AllowNegative) ? this._minimumValue : 0);
            newDoubleValue = System.Math.Max(newDoubleValue, minValue);
            newDoubleValue = System.Math.Min(newDoubleValue, this._maximumValue);

            // Only a real change is written back and announced, so an in-range value with few
            // enough digits raises no event.
            if ((this._doubleValue != newDoubleValue))
            {
                this._doubleValue = newDoubleValue;
                PELMETRADoubleTextBoxEventArgs evArgs = new PELMETRADoubleTextBoxEventArgs(newDoubleValue);
                this.OnDoubleValueChanged(evArgs);
            }
        }

        /// <summary>
        /// Rounds to 15 significant digits through an invariant-culture string to remove binary
        /// error before Floor or Ceiling. For example, 0.29 * 100 is 28.999999999999996, which
        /// would floor to 28, but G15 turns it into 29, so 0.29 is kept.
        /// </summary>
        private static double RoundToDoublePrecision(double yValue)
        {
            return double.Parse(yValue.ToString("G15", CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
        }

        protected virtual void OnDoubleValueChanged(PELMETRADoubleTextBoxEventArgs e)
        {
            if (IsHookedDoubleValueChanged())
            {
                RaiseDoubleValueChanged(this, e);
            }
        }
        #endregion

        #region "Properties"

        [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), Category("PELMETRANumericTextBox"), DefaultValue(2)]
        public int DecimalPlaces
        {
            get
            {
                return this._digits;
            }
            set
            {
                // Values outside 1..8 are clamped, so 0 gives 1 and 12 gives 8.
                this._digits = System.Math.Min(8, System.Math.Max(1, value));
                // The format is rebuilt from the template's text before the dot plus one zero per
                // digit, and RefreshValue then applies it.
                this._formatString = StringHelpers.LeftUntil(this.DEFAULTFORMATSTRING, ".") + ".";
                this._formatString = this._formatString + "".PadRight(this._digits, '0');
                this.RefreshValue();
            }
        }

        /// <summary>
        /// Setting a bound does not recheck the current value; it takes effect at the next check
        /// through DoubleValue or parsing.
        /// </summary>
        [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), Category("PELMETRANumericTextBox")]
        public double MinimumValue
        {
            get
            {
                return this._minimumValue;
            }
            set
            {
                this._minimumValue = value;
            }
        }

        /// <summary>
        /// Matched by name under the designer convention: MinimumValue is written to generated code
        /// only when it differs from GetDefaultMinimumValue, and ResetMinimumValue restores that
        /// default.
        /// </summary>
        private bool ShouldSerializeMinimumValue()
        {
            return !((this._minimumValue == this.GetDefaultMinimumValue()));
        }

        private void ResetMinimumValue()
        {
            this._minimumValue = this.GetDefaultMinimumValue();
        }

        [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), Category("PELMETRANumericTextBox")]
        public double MaximumValue
        {
            get
            {
                return this._maximumValue;
            }
            set
            {
                this._maximumValue = value;
            }
        }

        /// <summary>
        /// Same designer pairing for MaximumValue against GetDefaultMaximumValue.
        /// </summary>
        private bool ShouldSerializeMaximumValue()
        {
            return !((this._maximumValue == this.GetDefaultMaximumValue()));
        }

        private void ResetMaximumValue()
        {
            this._maximumValue = this.GetDefaultMaximumValue();
        }

        /// <summary>
        /// Passes the value through PELMETRAMathHelpers.E2XRound with the current DecimalPlaces;
        /// the setter then goes through DoubleValue, so truncation and clamping still apply.
        /// </summary>
        public double DoubleValueRounded
        {
            get
            {
                return PELMETRAMathHelpers.E2XRound(this.DoubleValue, this.DecimalPlaces);
            }
            set
            {
                this.DoubleValue = PELMETRAMathHelpers.E2XRound(value, this.DecimalPlaces);
            }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public double DoubleValue
        {
            get
            {
                return this._doubleValue;
            }
            // Order matters here. The raw value is stored first, then OnCheckNumericValue
            // truncates and clamps it, and only then is the text rebuilt from the final value. A
            // value that passes the check unchanged raises no DoubleValueChanged.
            set
            {
                this._doubleValue = value;
                this.OnCheckNumericValue();
                this.OnSetTextAccordingToNumericValue();
            }
        }

        #endregion

        #region "Setter Functions"

        /// <summary>
        /// changed is taken before the assignment and compares the requested value, not the clamped
        /// one, so a request that clamps back to the old value still notifies. ForcedNotification
        /// notifies even when nothing changed.
        /// </summary>
        public void PELMETRASetDoubleValue(double yValue, PELMETRANotificationEventType yEventType = PELMETRANotificationEventType.ControlValueChange)
        {
            var changed = this._doubleValue != yValue;
            var forced = yEventType == PELMETRANotificationEventType.ForcedNotification;

            this.DoubleValue = yValue;

            if (changed || forced)
            {
                this.OnPELMETRADataChangedNotification(yEventType);
            }
        }

        #endregion
    }

    /// <summary>
    /// Carries the value after a change; one instance is passed to every attached handler.
    /// </summary>
    [Serializable]
    public class PELMETRADoubleTextBoxEventArgs : EventArgs
    {

        private double _floatValue;

        public PELMETRADoubleTextBoxEventArgs(double yDoubleValue)
        {
            this._floatValue = yDoubleValue;
        }

        public double DoubleValue
        {
            get
            {
                return this._floatValue;
            }
            set
            {
                this._floatValue = value;
            }
        }
    }
}
