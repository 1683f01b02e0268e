/*
 * A percent text box built on PELMETRADecimalTextBoxBase: DecimalValue holds the percent figure
 * itself, formatted with "#,##0.00" and the "%" symbol. DoubleValue and DoubleValueRounded map it
 * to a fraction, dividing by 100 unless DoubleValueRange100Percent is set. OnCheckNumericValue can
 * widen DecimalPlaces to fit a value before the base check runs. PELMETRASetDoubleValue sets the
 * value and raises a change notification through the base text box.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using CALNETEC.Common;

#region Namensraum CALNETEC.Windows.Forms.TextBoxes

namespace CALNETEC.Windows.Forms.TextBoxes
{
    #region PELMETRAPercentTextBox

    public class PELMETRAPercentTextBox : PELMETRADecimalTextBoxBase
    {
        #region Felder

        /// <summary>
        /// When set, DoubleValue uses the same scale as DecimalValue (12.5 means 12.5 %) instead of
        /// fractions (0.125).
        /// </summary>
        bool _doubleValueRange100Percent;

        /// <summary>
        /// Upper limit for widening DecimalPlaces in OnCheckNumericValue; -1 turns widening off.
        /// </summary>
        int _autoExpandDigitsMax = -1;
        #endregion


        #region Konstruktoren

        public PELMETRAPercentTextBox()
        {
        }

        #endregion


        #region Interne Routinen

        /// <summary>
        /// Clearing sets the value to zero rather than leaving it empty.
        /// </summary>
        protected override void OnPELMETRAClearValue()
        {
            this.DecimalValue = decimal.Zero;
        }

        protected override PELMETRANumericType OnGetNumericType()
        {
            return PELMETRANumericType.Percentage;
        }

        protected override string GetDefaultFormatString()
        {
            return "#,##0.00";
        }

        protected override string GetDefaultFormatSymbol()
        {
            return "%";
        }
        #endregion


        #region Öffentliche Eigenschaften 

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool DoubleValueRange100Percent
        {
            get
            {
                return this._doubleValueRange100Percent;
            }
            set
            {
                this._doubleValueRange100Percent = value;
            }
        }

        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Category("PELMETRANumericTextBox")]
        [DefaultValue(-1)]
        [Description("Beim SETZEN DES DECIMALVALUES automatisch auf diese maximalen Dezimalstellen erweitern, wenn notwendig.")]
        public int MaximumAutoExpandDecimalPlaces
        {
            get
            {
                return this._autoExpandDigitsMax;
            }
            set
            {
                this._autoExpandDigitsMax = value;
            }
        }   // MaximumAutoExpandDecimalPlaces

        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Category("PELMETRANumericTextBox")]
        [DefaultValue(2)]
        [Description("2-8 sinnvoll erlaubt")]
        public int DecimalPlaces
        {
            get
            {
                return this.UsedDigits;
            }
            set
            {
                // Any request is clamped to 1 through 8 places; for example, 0 gives 1 and 12
                // gives 8.
                int d = Math.Min(8, Math.Max(1, value));

                // The new format is the part of the default format that StringHelpers.LeftUntil
                // returns for ".", then "." and d zeros, so 3 ends in ".000".
                string yNewFormat = StringHelpers.LeftUntil(this.GetDefaultFormatString(), ".") + ".";
                yNewFormat += "".PadRight(d, '0');

                this.SetFormatString(yNewFormat);
            }
        }

        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(false)]
        [Category("PELMETRANumericTextBox")]
        public bool ShowSymbol
        {
            get
            {
                return this._showSymbol;
            }
            set
            {
                this.SetShowSymbol(value);
            }
        }

        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Category("PELMETRANumericTextBox")]
        [Description("Bitte KEINE Währungssmybole oder Prozentzeichen!")]
        public string FormatString
        {
            get
            {
                return this._formatString;
            }
        }

        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Category("PELMETRANumericTextBox")]
        [Description("nur Währungssmybole oder Prozentzeichen o.ä.!")]
        public string FormatSymbol
        {
            get
            {
                return this._formatSymbol;
            }
        }
        #endregion


        #region Werte

        protected override void OnCheckNumericValue()
        {
            if (this.MaximumAutoExpandDecimalPlaces > -1)
            {
                int yFractionDigits = PELMETRADecimalTextBoxBase.GetFractionDigits(this.DecimalValue);

                // Widens only when the value has more fraction digits than are shown and no more
                // than the limit: with 2 places and a limit of 4, 12.345 widens to 3 places, but
                // 12.34567 keeps 2.
                if ((this.UsedDigits < yFractionDigits) && (yFractionDigits <= this.MaximumAutoExpandDecimalPlaces))
                {
                    this.DecimalPlaces = yFractionDigits;
                }
            }
            
            base.OnCheckNumericValue();
        }

        [Browsable( false )]
        [DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
        public double DoubleValueRounded
        {
            get
            {
                // Rounds the displayed percent to the displayed places before dividing by 100, so
                // 12.345% with 2 places gives 0.1235 (midpoints are rounded away from zero).
                return this.GetDoubleValue( DataHelpers.Round( this.DecimalValue, this.DecimalPlaces ) );
            }
            set
            {
                // The fraction is scaled to percent first and then rounded to DecimalPlaces, so
                // 0.12345 with 2 places is stored as 12.35 when rounding away from zero.
                this.SetDoubleValue( value, this.DecimalPlaces );
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public double DoubleValue
        {
            get
            {
                return this.GetDoubleValue(this.DecimalValue);
            }
            set
            {
                this.SetDoubleValue(value);
            }
        }   // DoubleValue

        #endregion


        #region Interne Routinen

        /// <summary>
        /// Any conversion failure yields 0.0 instead of an exception.
        /// </summary>
        private double GetDoubleValue(decimal value)
        {
            double d = 0.0;

            try
            {
                d = Convert.ToDouble(value);

                if (!this.DoubleValueRange100Percent)
                {
                    d = d / 100;
                }
            }
            catch
            {
                d = 0.0;
            }

            return d;
        }   // GetDoubleValue

        private void SetDoubleValue(double value, int yRoundDigits = -1)
        {
            try
            {
                // Convert.ToDecimal throws for NaN, infinity or values outside the decimal range,
                // and so can the multiplication by 100; the empty catch then leaves DecimalValue
                // unchanged.
                decimal d = Convert.ToDecimal(value);

                if (!this.DoubleValueRange100Percent)
                {
                    d = d * 100;
                }

                // A negative rounding count, the default, stores the value unrounded.
                if (yRoundDigits >= 0)
                {
                    d = DataHelpers.Round(d, yRoundDigits);
                }

                this.DecimalValue = d;
            }
            catch
            {
            }
        }   // SetDoubleValue

        public void PELMETRASetDoubleValue( double yValue, PELMETRANotificationEventType yEventType = PELMETRANotificationEventType.ControlValueChange )
        {
            // Compares before assigning; the notification is raised when the value changed or when
            // ForcedNotification is passed, and a ControlValueChange notification reaches
            // subscribers as PELMETRAEventOccurred.
            bool yNotify = ( this.DoubleValue != yValue );

            this.DoubleValue = yValue;

            if ( yNotify || ( yEventType == PELMETRANotificationEventType.ForcedNotification ) )
            {
                this.OnPELMETRADataChangedNotification( yEventType );
            }
        }

        #endregion
    }   // Klasse PELMETRAPercentTextBox

    #endregion
}   // Namensraum

#endregion
