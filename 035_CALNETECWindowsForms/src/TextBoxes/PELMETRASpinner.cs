/*
 * An integer-only NumericUpDown that adds two change notifications and an initialization guard.
 * Decimal places and hexadecimal display are pinned off, and the int wrappers for Increment,
 * Minimum, Maximum and Value truncate the base decimals toward zero. Value changes and focused
 * text edits both raise PELMETRAEventOccurred and then ChangedNotification. They do so only after
 * ISupportInitialize.EndInit has cleared _initializing. The up and down buttons do nothing while
 * ReadOnly is set.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;

namespace CALNETEC.Windows.Forms.TextBoxes
{
    public class PELMETRASpinner : NumericUpDown, IChangedNotifier, IE2KEventNotifier, ISupportInitialize
    {
        private bool _selectOnEnter;
        /// <summary>
        /// Keys into the control's Events list for ChangedNotification and PELMETRAEventOccurred;
        /// each instance has its own pair.
        /// </summary>
        private object _eventKeyChangedNotification = new object();
        private object _eventKeyPELMETRAEventOccurred = new object();
        public event System.EventHandler ChangedNotification
        {
            add
            {
                this.Events.AddHandler(this._eventKeyChangedNotification, value);
            }
            remove
            {
                this.Events.RemoveHandler(this._eventKeyChangedNotification, value);
            }
        }
        protected bool IsHookedChangedNotification()
        {
            return (this.Events[this._eventKeyChangedNotification] != null);
        }

        private void RaiseChangedNotification(object ySender, System.EventArgs yArgs)
        {
            EventHandler evHandler = (EventHandler)this.Events[this._eventKeyChangedNotification];
            if (evHandler != null)
            {
                evHandler(ySender, yArgs);
            }
        }


        public event PELMETRANotificationEventHandler PELMETRAEventOccurred
        {
            add
            {
                this.Events.AddHandler(this._eventKeyPELMETRAEventOccurred, value);
            }
            remove
            {
                this.Events.RemoveHandler(this._eventKeyPELMETRAEventOccurred, value);
            }
        }
        protected bool IsHookedPELMETRAEventOccurred()
        {
            return (this.Events[this._eventKeyPELMETRAEventOccurred] != null);
        }

        private void RaisePELMETRAEventOccurred(object ySender, PELMETRANotificationEventArgs yArgs)
        {
            PELMETRANotificationEventHandler evHandler = (PELMETRANotificationEventHandler)this.Events[this._eventKeyPELMETRAEventOccurred];
            if (evHandler != null)
            {
                evHandler(ySender, yArgs);
            }
        }

        
        #region "Properties"

        /// <summary>
        /// Always reports 0 and forces the base to 0 whatever is assigned, which keeps the spinner
        /// integer-only.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new int DecimalPlaces
        {
            get { return 0; }
            set { base.DecimalPlaces = 0; }
        }

        /// <summary>
        /// Likewise always reports false and forces decimal display.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new bool Hexadecimal
        {
            get { return false; }
            set { base.Hexadecimal = false; }
        }

        [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), DefaultValue(false), Category("PELMETRASpinner")]
        public bool SelectOnEnter
        {
            get { return _selectOnEnter; }
            set { _selectOnEnter = value; }
        }

        [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), Category("PELMETRASpinner"), DefaultValue(1)]
        public new int Increment
        {
            // Math.Truncate drops any fraction before conversion, so 2.9 gives 2 and -2.9 gives
            // -2; a value outside the int range makes Convert.ToInt32 throw OverflowException.
            get { return Convert.ToInt32(Math.Truncate(base.Increment)); }
            set { base.Increment = value; }
        }

        [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), Category("PELMETRASpinner"), DefaultValue(0)]
        public new int Minimum
        {
            get { return Convert.ToInt32(Math.Truncate(base.Minimum)); }
            set { base.Minimum = value; }
        }

        [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), Category("PELMETRASpinner"), DefaultValue(100)]
        public new int Maximum
        {
            get { return Convert.ToInt32(Math.Truncate(base.Maximum)); }
            set { base.Maximum = value; }
        }

        [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), Category("PELMETRASpinner"), DefaultValue(0)]
        public new int Value
        {
            get { return Convert.ToInt32(Math.Truncate(base.Value)); }
            // The base NumericUpDown.Value setter throws ArgumentOutOfRangeException for values
            // outside Minimum..Maximum.
            set { base.Value = value; }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public double DoubleValue
        {
            get { return Convert.ToDouble(Value); }
            // Convert.ToInt32 rounds to nearest with ties to even, so 2.5 becomes 2 and 3.5
            // becomes 4, unlike the truncating getters; the LongValue and DecimalValue setters
            // behave the same way.
            set { Value = Convert.ToInt32(value); }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public double LongValue
        {
            get { return Convert.ToInt64(Value); }
            set { Value = Convert.ToInt32(value); }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public decimal DecimalValue
        {
            get { return Convert.ToDecimal(Value); }
            set { Value = Convert.ToInt32(value); }
        }

        #endregion

        #region "Constructors"

        public PELMETRASpinner()
            : base()
        {
        }

        #endregion

        #region "Overrides"

        /// <summary>
        /// Stepping up or down is skipped entirely while ReadOnly is true.
        /// </summary>
        public override void UpButton()
        {
            if (this.ReadOnly == false)
            {
                base.UpButton();
            }
        }

        public override void DownButton()
        {
            if (this.ReadOnly == false)
            {
                base.DownButton();
            }
        }

        protected override void OnEnter(EventArgs e)
        {
            base.OnEnter(e);

            // After base entry handling, the whole text is selected when SelectOnEnter is set.
            if (_selectOnEnter)
            {
                this.Select(0, this.Text.Length);
            }
        }

        protected override void OnValueChanged(EventArgs e)
        {
            base.OnValueChanged(e);

            // PELMETRAEventOccurred is raised before ChangedNotification, and both are skipped
            // until EndInit has run.
            if (_initializing == false)
            {
                RaisePELMETRAEventOccurred(this, new PELMETRANotificationEventArgs(this, PELMETRANotificationEventType.ControlValueChange, ""));
                RaiseChangedNotification(this, System.EventArgs.Empty);
            }
        }

        protected override void OnTextBoxTextChanged(object source, System.EventArgs e)
        {
            base.OnTextBoxTextChanged(source, e);

            if (_initializing == false)
            {
                // Only text changes made while focused notify, so updates by code while unfocused
                // stay silent; a resulting value change still notifies through OnValueChanged.
                if (this.Focused)
                {
                    RaisePELMETRAEventOccurred(this, new PELMETRANotificationEventArgs(this, PELMETRANotificationEventType.ControlTextChange, ""));
                    RaiseChangedNotification(this, System.EventArgs.Empty);
                }
            }

        }

        #endregion

        
        
        #region ISupportInitialize Members

        /// <summary>
        /// Starts true, so no notifications fire until EndInit. A spinner created in code without
        /// BeginInit/EndInit therefore never raises ChangedNotification or PELMETRAEventOccurred.
        /// </summary>
        private bool _initializing = true;

        /// <summary>
        /// Explicit implementation, so callers reach it only through the ISupportInitialize
        /// interface. Calling it again after EndInit silences notifications until the next EndInit.
        /// </summary>
        void ISupportInitialize.BeginInit()
        {
            this._initializing = true;
        }

        void ISupportInitialize.EndInit()
        {
            this._initializing = false;
        }

        #endregion

     

    }
}
