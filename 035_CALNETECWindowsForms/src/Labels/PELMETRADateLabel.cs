/*
 * A label whose Text is always generated from a stored date. Assigning DateValue keeps only the
 * date part and reformats the text at once through PELMETRAFormatHelpers, moving to the UI thread
 * when needed. ShowDayOfWeek, BlankZeros and BlankString only feed that formatting. Their setters
 * do not refresh the text, so a change shows only on the next DateValue assignment.
 */
using System;
using System.Windows.Forms;
using CALNETEC.Common;
using System.ComponentModel;

namespace CALNETEC.Windows.Forms.Labels
{
    /// <summary>
    /// Text properties is handled internally and parametrized by ShowDayOfWeek and DateValue
    /// </summary>
    public class PELMETRADateLabel : PELMETRALabel
    {
        #region Properties

        /// <summary>
        /// Starts at DateTime.MinValue, and the constructor does not format it, so Text stays as
        /// the base label sets it until DateValue is first assigned.
        /// </summary>
        private DateTime _dateValue = DateTime.MinValue;
        /// <summary>
        /// The Date the label represents.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public DateTime DateValue
        {
            get
            {
                return _dateValue.Date;
            }
            set
            {
                // The time part is dropped before storing, so any two times on the same day
                // produce identical text.
                _dateValue = value.Date;
                XRefreshDateValue();
            }
        }

        private void XRefreshDateValue()
        {
            // When called off the UI thread, Invoke re-runs this method on the owning thread, and
            // the return keeps the worker thread from also writing Text.
            if (this.InvokeRequired)
            {
                Invoke(new MethodInvoker(XRefreshDateValue));
                return;
            }

            // BlankZeros picks the DateFormattedZ variant, which is the only call that receives
            // BlankString.
            if (_blankZeros)
            {
                this.Text = PELMETRAFormatHelpers.DateFormattedZ(_dateValue, _showDayOfWeek, _blankString);
            }
            else
            {
                this.Text = PELMETRAFormatHelpers.DateFormatted(_dateValue, _showDayOfWeek);
            }
        }

        private bool _showDayOfWeek;
        /// <summary>
        /// Should be set BEFORE setting DateValue.
        /// Otherwise formatting won't properly update.
        /// </summary>
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(false)]
        [Category("PELMETRADateLabel")]
        public bool ShowDayOfWeek
        {
            get
            {
                return _showDayOfWeek;
            }
            set
            {
                // Only stores the flag; the text keeps its old format until DateValue is set
                // again.
                _showDayOfWeek = value;
            }
        }

        private bool _blankZeros;
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(false)]
        [Category("PELMETRADateLabel")]
        [Description("Use PELMETRAFormatHelpers.DateFormattedZ(...)")]
        public bool BlankZeros
        {
            get
            {
                return _blankZeros;
            }
            set
            {
                // Like ShowDayOfWeek, this setter does not reformat the current text.
                _blankZeros = value;
            }
        }

        /// <summary>
        /// Read only on the BlankZeros branch of XRefreshDateValue, so it has no effect while
        /// BlankZeros is false.
        /// </summary>
        private string _blankString = "";

        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue("")]
        [Category("PELMETRADateLabel")]
        [Description("PELMETRAFormatHelpers.DateFormattedZ(...,BlankString)")]
        public string BlankString
        {
            get
            {
                return _blankString;
            }
            set
            {
                _blankString = value;
            }
        }


        #endregion

        #region Constructor
        public PELMETRADateLabel()
            : base()
        {
        }
        #endregion
    }
}
