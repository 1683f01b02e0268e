/*
 * Shows a DateTime as label text, formatted by PELMETRAFormatHelpers according to the day-of-week,
 * seconds and blank-zeros options. Only assigning DateTimeValue re-renders the text. The option
 * setters just store their flags, so they take effect on the next DateTimeValue assignment.
 * XRefreshDateValue moves onto the UI thread before writing Text.
 */
using System;
using CALNETEC.Common;
using CALNETEC.Windows.Forms.Panels;
using System.Windows.Forms;
using System.ComponentModel;

namespace CALNETEC.Windows.Forms.Labels
{
    public class PELMETRADateTimeLabel : PELMETRALabel
    {
        private bool _showDayOfWeek;
        private bool _showSeconds;
        private bool _blankZeros;

        /// <summary>
        /// Starts at DateTime.MinValue, and the label text is not written until DateTimeValue is
        /// assigned at least once.
        /// </summary>
        DateTime _dateValue = DateTime.MinValue;
        string _blankString = "";

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public DateTime DateTimeValue
        {
            get
            {
                return _dateValue;
            }
            set
            {
                _dateValue = value;
                XRefreshDateValue();
            }
        }

        void XRefreshDateValue()
        {
            // Invoke blocks the calling thread until the UI thread has run the refresh, so Text is
            // only set on the UI thread.
            if (this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(XRefreshDateValue));
                return;
            }
            // With BlankZeros the Z formatter also receives BlankString as its fallback text; the
            // plain formatter gets only the two display flags.
            if (_blankZeros)
            {
                this.Text = PELMETRAFormatHelpers.DateTimeFormattedZ(_dateValue, _showDayOfWeek, _showSeconds, _blankString);
            }
            else
            {
                this.Text = PELMETRAFormatHelpers.DateTimeFormatted(_dateValue, _showDayOfWeek, _showSeconds);
            }
        }

        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(false)]
        [Category("PELMETRADateTimeLabel")]
        public bool ShowDayOfWeek
        {
            get
            {
                return _showDayOfWeek;
            }
            set
            {
                // Stored only; the label keeps its old format until DateTimeValue is assigned
                // again. The same holds for ShowSeconds and BlankZeros.
                _showDayOfWeek = value;
            }
        }

        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(false)]
        [Category("PELMETRADateTimeLabel")]
        public bool ShowSeconds
        {
            get
            {
                return _showSeconds;
            }
            set
            {
                _showSeconds = value;
            }
        }

        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(false)]
        [Category("PELMETRADateTimeLabel")]
        [Description("Use PELMETRAFormatHelpers.DateTimeFormattedZ(...)")]
        public bool BlankZeros
        {
            get
            {
                return _blankZeros;
            }
            set
            {
                _blankZeros = value;
            }
        }

        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue("")]
        [Category("PELMETRADateTimeLabel")]
        [Description("PELMETRAFormatHelpers.DateFormattedZ(...,BlankString)")]
        public string BlankString
        {
            get
            {
                return _blankString;
            }
            set
            {
                // Passed only to the Z formatter, so it has no effect while BlankZeros is false.
                _blankString = value;
            }
        }



        public PELMETRADateTimeLabel() : base() { }

    }
}
