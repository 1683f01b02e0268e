/*
 * A label that shows a TimeSpan as formatted text. Assigning TimeValue rewrites Text through
 * PELMETRAFormatHelpers, choosing the blank-zero variant when BlankZeros is set. The format
 * options are plain fields, read only at the moment of that assignment.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using CALNETEC.Common;

namespace CALNETEC.Windows.Forms.Labels {
    public class PELMETRATimeLabel: PELMETRALabel {
        /// <summary>
        /// Starts at zero, but Text is not set from it until TimeValue is first assigned.
        /// </summary>
        private TimeSpan _timeValue = TimeSpan.Zero;
        private bool _blankZeros;
        private bool _showDays;
        private bool _showSeconds;
        private bool _round;
        private string _blankString="";

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public TimeSpan TimeValue {
            get {
                return _timeValue;
            }
            set {
                _timeValue = value;
                XRefreshTimeValue();
            }
        }

        /// <summary>
        /// Marshals to the control's thread with Invoke and returns, so Text is set once and only
        /// on that thread.
        /// </summary>
        private void XRefreshTimeValue() {
            if (InvokeRequired) {
                this.Invoke(new MethodInvoker(XRefreshTimeValue));
                return;
            }
            // With BlankZeros set, BlankString is passed to TimeFormattedZ; without it,
            // BlankString is not used at all.
            if (_blankZeros)
            {
                this.Text = PELMETRAFormatHelpers.TimeFormattedZ(_timeValue, _showDays, _showSeconds, _round,_blankString);
                return;
            }
            this.Text = PELMETRAFormatHelpers.TimeFormatted(_timeValue,_showDays , _showSeconds, _round);
        }
        /// <summary>
        /// Changing this or any other format option does not refresh Text; the new setting appears
        /// on the next TimeValue assignment.
        /// </summary>
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(false)]
        [Category("PELMETRATimeLabel")]
        public bool ShowSeconds {
            get { return _showSeconds; }
            set { _showSeconds = value; }
        }
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(false)]
        [Category("PELMETRATimeLabel")]
        [Description("ShowDay=false -> 27:03:16")]
        public bool ShowDays {
            get { return _showDays; }
            set { _showDays = value; }
        }

        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(false)]
        [Category("PELMETRATimeLabel")]
        [Description("Wenn true, wird entweder Minuten oder Sekunden gerundet! Also bei Minuten: Bei mehr als 30 Sekunden kommt eine Minute dazu!")]
        public bool Round {
            get { return _round; }
            set { _round = value; }
        }
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(false)]
        [Category("PELMETRATimeLabel")]
        [Description("Use PELMETRAFormatHelpers.TimeFormattedZ(...)")]
        public bool BlankZeros {
            get { return _blankZeros; }
            set { _blankZeros = value; }
        }
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue("")]
        [Category("PELMETRATimeLabel")]
        [Description("PELMETRAFormatHelpers.TimeFormattedZ(...,BlankString)")]
        public string BlankString {
            get { return _blankString; }
            set { _blankString = value; }
        }


    }






}
