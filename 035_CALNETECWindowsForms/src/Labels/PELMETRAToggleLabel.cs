/*
 * A label that works as an on/off switch. Checked picks one of two checkbox image keys and raises
 * CheckedChanged on every assignment, and each click flips it. AutoSize, TextAlign and ImageAlign
 * are redeclared with new only to give them DefaultValue attributes that match what the
 * constructor sets. That way the designer does not write those constructor values into generated
 * code.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using CALNETEC.Windows.Forms.Images;

namespace CALNETEC.Windows.Forms.Labels
{
    /// <summary>
    /// label with checked image that can be toggled
    /// </summary>
    public class PELMETRAToggleLabel : PELMETRALabel
    {
        #region EventDeclarations

        #region CheckedChanged

        /// <summary>
        /// Per-instance key into the inherited Events list for CheckedChanged handlers.
        /// </summary>
        private object _eventKeyCheckedChanged = new object();

        /// <summary>
        /// OnCheckedChanged
        /// </summary>
        [Category("PELMETRAStateLabel")]
        public event EventHandler CheckedChanged
        {
            add { Events.AddHandler(_eventKeyCheckedChanged, value); }
            remove { Events.RemoveHandler(_eventKeyCheckedChanged, value); }
        }

        protected bool IsHookedCheckedChanged()
        {
            return (Events[_eventKeyCheckedChanged] != null);
        }

        /// <summary>
        /// RaiseCheckedChanged
        /// </summary>
        /// <param name="ySender"></param>
        /// <param name="yArgs"></param>
        private void RaiseCheckedChanged(object ySender, EventArgs yArgs)
        {
            EventHandler myEvent = Events[_eventKeyCheckedChanged] as EventHandler;
            if (myEvent != null)
            {
                myEvent(ySender, yArgs);
            }
        }
        #endregion

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets a value indicating whether the label is displayed in a checked state.
        /// </summary>
        [Browsable(true)]
        [DefaultValue(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Category("PELMETRAToggleLabel")]
        public bool Checked
        {
            get
            {
                return _checked;
            }
            set
            {
                // Unlike PELMETRAStateLabelCollapse, the event fires on every assignment, even
                // when the value does not change.
                _checked = value;
                // The image is swapped before the event, so handlers see the label already showing
                // the new state.
                XShowStateImage();
                RaiseCheckedChanged(this, EventArgs.Empty);
            }
        }
        /// <summary>
        /// Defaults to false, which matches the ToggleOff image set in the constructor.
        /// </summary>
        private bool _checked;



        /// <summary>
        /// disable auto width computation my default.
        /// </summary>
        [DefaultValue(false)]
        public new bool AutoSize
        {
            get
            {
                return base.AutoSize;
            }
            set
            {
                // Forwards to the base property; the new declaration only changes the designer
                // default.
                base.AutoSize = value;
            }
        }

        /// <summary>
        /// overwrites base default
        /// </summary>
        [DefaultValue(ContentAlignment.MiddleLeft)]
        public new ContentAlignment TextAlign
        {
            get
            {
                return base.TextAlign;
            }
            set
            {
                base.TextAlign = value;
            }
        }

        /// <summary>
        ///  overwrites base default
        /// </summary>
        [DefaultValue(ContentAlignment.MiddleRight)]
        public new ContentAlignment ImageAlign
        {
            get
            {
                return base.ImageAlign;
            }
            set
            {
                base.ImageAlign = value;
            }
        }

        #endregion

        #region ConstructionAndHelpers

        public PELMETRAToggleLabel()
        {
            // Must stay in step with the DefaultValue attribute above; otherwise the designer
            // would serialize the constructor value as if it were a change.
            this.AutoSize = false; // prevent backward compatibility issues
            this.TextAlign = ContentAlignment.MiddleLeft;
            this.ImageAlign = ContentAlignment.MiddleRight;

            //if not set, set toggle off image
            this.ImageKeyName = PELMETRAImageNames.CHECKBOX.ToggleOff;
            // Matches GetDefaultEnableMouseHighLighting, which also returns true.
            this.EnableMouseHighLighting = true;
        }

        private void XShowStateImage()
        {
            // Only two images are used: ToggleOff when unchecked and ToggleOnBlue when checked.
            if (!_checked)
            {
                this.ImageKeyName = PELMETRAImageNames.CHECKBOX.ToggleOff;
            }
            else
            {
                this.ImageKeyName = PELMETRAImageNames.CHECKBOX.ToggleOnBlue;
            }
        }
        #endregion

        #region OnChanged

        protected override void OnClick(EventArgs e)
        {
            // Base Click handlers run before the state flips, so they still see the old Checked
            // value; CheckedChanged fires afterwards with the new one.
            base.OnClick(e);
            this.Checked = (!this.Checked);
        }

        protected override bool GetDefaultEnableMouseHighLighting()
        {
            // Reports true as the default, consistent with the constructor turning highlighting
            // on.
            return true;
        }

        #endregion
    }
}
