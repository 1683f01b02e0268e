/*
 * Wraps NumericUpDown so that Value, Minimum, Maximum and Increment are read and written as float,
 * converting to and from the base decimal values on each access. DecimalPlaces and Hexadecimal are
 * pinned to 0 and false, and whenever the base class refreshes the edit text, a non-empty Format
 * string replaces it. The two subclasses only preset a format with a unit suffix and a range and
 * step.
 */
namespace CALNETEC.Windows.Forms.TextBoxes
{
    using System;
    using System.ComponentModel;
    using System.Windows.Forms;


    public class PELMETRASpinnerFloat : System.Windows.Forms.NumericUpDown
    {
        /// <summary>
        /// Hidden and fixed at 0, so the displayed decimals come from Format instead of the base
        /// setting.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        new public int DecimalPlaces
        {
            get { return 0; }
            set { base.DecimalPlaces = 0; }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        new public bool Hexadecimal
        {
            get { return false; }
            set { base.Hexadecimal = false; }
        }

        private bool _selectOnEnter;

        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(false)]
        [Category("PELMETRASpinner")]
        public bool SelectOnEnter
        {
            get { return _selectOnEnter; }
            set { _selectOnEnter = value; }
        }

        private string _formatString = "";

        public PELMETRASpinnerFloat()
        {
            // "#0.#" shows at most one decimal, for example 12.5 as "12.5" and 3 as "3".
            this.Format = "#0.#";
            this.Minimum = 0;
            this.Maximum = 10000;
            this.Increment = 1;
        }

        public float Value
        {
            get { return Convert.ToSingle(base.Value); }
            set { base.Value = Convert.ToDecimal(value); }
        }

        /// <summary>
        /// Runs after the base text update and overwrites it with the formatted value; ChangingText
        /// set to true makes NumericUpDown treat the next text change as its own rather than as
        /// user input. Changing Format does not redraw the text until this method runs again.
        /// </summary>
        protected override void UpdateEditText()
        {
            base.UpdateEditText();
            if (this.Format != "")
            {
                this.ChangingText = true;
                this.Text = this.Value.ToString(Format);
            }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string Format
        {
            get { return _formatString; }
            set { _formatString = value; }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        new public float Increment
        {
            get { return Convert.ToSingle(base.Increment); }
            set { base.Increment = Convert.ToDecimal(value); }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        new public float Minimum
        {
            get { return Convert.ToSingle(base.Minimum); }
            set { base.Minimum = Convert.ToDecimal(value); }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        new public float Maximum
        {
            get { return Convert.ToSingle(base.Maximum); }
            set { base.Maximum = Convert.ToDecimal(value); }
        }

        /// <summary>
        /// NumericUpDown's ReadOnly only blocks typing; here it also stops the arrow buttons and
        /// the arrow keys from changing the value.
        /// </summary>
        public override void UpButton()
        {
            if (!this.ReadOnly)
                base.UpButton();
        }

        public override void DownButton()
        {
            if (!this.ReadOnly)
                base.DownButton();
        }

        protected override void OnEnter(EventArgs e)
        {
            base.OnEnter(e);
            // Selects the whole text on focus so that typing replaces it.
            if (_selectOnEnter)
                this.Select(0, this.Text.Length);
        }
    }

    public class PELMETRASpinFloatMM : PELMETRASpinnerFloat
    {
        public PELMETRASpinFloatMM()
        {
            // Example: a value of 12.5 is shown as "12.5 mm".
            this.Format = "#0.# mm";
            this.Minimum = 0;
            this.Maximum = 10000;
            this.Increment = 1;
        }
    }

    public class PELMETRASpinFloatPts : PELMETRASpinnerFloat
    {
        public PELMETRASpinFloatPts()
        {
            this.Format = "#0.# Pt.";
            this.Minimum = 0;
            this.Maximum = 10000;
            // Each step adds or subtracts 6; for example, 12 stepped up once is shown as "18 Pt.".
            this.Increment = 6;
        }
    }

}
