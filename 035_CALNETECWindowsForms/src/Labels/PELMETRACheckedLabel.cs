/*
 * Shows a checkbox-like image beside the label text and flips a boolean state on left-button or
 * non-mouse clicks. Every state or appearance change goes through XShowStateImage. It picks an
 * image key from HideCheckBox, CheckBoxStyle and the checked flag, then assigns it to the
 * inherited ImageKeyName, moving to the UI thread first when needed. CheckedChanged handlers are
 * kept in the component's Events list under a private key object. The Checked setter and
 * SetChecked are the only paths that raise that event.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using CALNETEC.Windows.Forms.Panels;
using CALNETEC.Windows.Forms.Controls;
using CALNETEC.Windows.Forms.Colors;
using CALNETEC.Common;
using CALNETEC.Windows.Forms.Images;

namespace CALNETEC.Windows.Forms.Labels
{
    /// <summary>
    /// Label similar to a checkbox
    /// </summary>
    public class PELMETRACheckedLabel : PELMETRALabel, IReadOnlyControllable
    {
        /// <summary>
        /// Backing state for Checked; written only by the Checked setter and SetChecked, and both
        /// of these may redraw the image.
        /// </summary>
        private bool _checked;
        private PELMETRACheckedLabelCheckBoxStyle _checkBoxStyle;
        /// <summary>
        /// True by default, so a plain click toggles the state unless a consumer turns this off.
        /// </summary>
        private bool _autoToggle = true;
        private bool _hideCheckBox;
        private bool _readOnly;

        [Category("PELMETRAStateLabel")]
        public event EventHandler CheckedChanged
        {
            add
            {
                // Handlers live in the inherited Events list under _eventKeyCheckedChanged, so
                // this one key object per instance identifies the event.
                Events.AddHandler(_eventKeyCheckedChanged, value);
            }
            remove
            {
                Events.RemoveHandler(_eventKeyCheckedChanged, value);
            }
        }

        protected bool IsHookedCheckedChanged()
        {
            return this.Events[_eventKeyCheckedChanged] != null;
        }

        /// <summary>
        /// Reads the combined delegate at call time; with no subscribers the lookup yields null and
        /// nothing is invoked.
        /// </summary>
        private void RaiseCheckedChanged(object ySender, EventArgs yArgs)
        {
            EventHandler handler = this.Events[_eventKeyCheckedChanged] as EventHandler;
            if (handler != null)
            {
                handler(ySender, yArgs);
            }
        }

        [Browsable(true)]
        [DefaultValue(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Category("PELMETRACheckedLabel")]
        public bool Checked
        {
            get
            {
                return _checked;
            }
            set
            {
                // The order matters: state first, then image, then event, so handlers see the new
                // value and the updated image. The event fires on every assignment, including
                // assigning the value the control already has.
                _checked = value;
                XShowStateImage();
                RaiseCheckedChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Set the value of the control, show image, and (optionally) raise the CheckedChanged event.
        /// </summary>
        /// <param name="yValue"></param>
        /// <param name="yFireEvent"></param>
        public void SetChecked(bool yValue, bool yFireEvent, bool yShowImage = true)
        {
            // Unlike the Checked setter, this lets callers update state silently; SetChecked(true,
            // false, false) stores true but keeps the old image and raises nothing until a later
            // XShowStateImage call.
            _checked = yValue;
            if (yShowImage)
            {
                XShowStateImage();
            }
            if (yFireEvent)
            {
                RaiseCheckedChanged(this, EventArgs.Empty);
            }
        }

        [Browsable(true)]
        [DefaultValue(PELMETRACheckedLabelCheckBoxStyle.CheckBox)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Category("PELMETRACheckedLabel")]
        public PELMETRACheckedLabelCheckBoxStyle CheckBoxStyle
        {
            get
            {
                return _checkBoxStyle;
            }
            set
            {
                // Redraws at once, so switching the style swaps the image for the current checked
                // state.
                _checkBoxStyle = value;
                XShowStateImage();
            }
        }

        [Browsable(true)]
        [DefaultValue(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Category("PELMETRACheckedLabel")]
        public bool AutoToggle
        {
            get
            {
                return _autoToggle;
            }
            set
            {
                _autoToggle = value;
            }
        }

        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(false)]
        [Category("PELMETRACheckedLabel")]
        public bool ReadOnly
        {
            get
            {
                return _readOnly;
            }
            set
            {
                // Only stops toggling in OnClick; code can still change Checked while this is
                // true.
                _readOnly = value;
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool HideCheckBox
        {
            get
            {
                return _hideCheckBox;
            }
            set
            {
                // Hidden from the designer; set in code to replace the check image with the empty
                // image whatever the style is.
                _hideCheckBox = value;
                this.XShowStateImage();
            }
        }


        void XShowStateImage()
        {
            // Invoke runs this method synchronously on the control's thread and the calling thread
            // then returns, so ImageKeyName is only touched on the UI thread.
            if (this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(XShowStateImage));
                return;
            }

            // Hiding takes priority over every style and checked state.
            if (_hideCheckBox)
            {
                this.ImageKeyName = PELMETRAImageNames.COMMON.EmptyImage;
                return;
            }

            // Each style maps the checked flag to a pair of image keys; a style value outside
            // these four leaves the current image unchanged.
            switch (_checkBoxStyle)
            {
                case PELMETRACheckedLabelCheckBoxStyle.CheckBox:
                    {
                        if (_checked)
                        {
                            ImageKeyName = PELMETRAImageNames.CHECKBOX.Checked;
                        }
                        else
                        {
                            ImageKeyName = PELMETRAImageNames.CHECKBOX.Unchecked;
                        }
                        break;
                    }
                case PELMETRACheckedLabelCheckBoxStyle.CheckBoxRO:
                    {
                        if (_checked)
                        {
                            ImageKeyName = PELMETRAImageNames.CHECKBOX.CheckedRo;
                        }
                        else
                        {
                            ImageKeyName = PELMETRAImageNames.CHECKBOX.UncheckedRo;
                        }
                        break;
                    }
                case PELMETRACheckedLabelCheckBoxStyle.ListView:
                    {
                        if (_checked)
                        {
                            ImageKeyName = PELMETRAImageNames.LISTVIEW.Checked;
                        }
                        else
                        {
                            ImageKeyName = PELMETRAImageNames.LISTVIEW.Unchecked;
                        }
                        break;
                    }
                case PELMETRACheckedLabelCheckBoxStyle.ListViewLight:
                    {
                        if (_checked)
                        {
                            ImageKeyName = PELMETRAImageNames.LISTVIEW.CheckedLight;
                        }
                        else
                        {
                            ImageKeyName = PELMETRAImageNames.LISTVIEW.UncheckedLight;
                        }
                        break;
                    }
            }

            
        }

        /// <summary>
        /// Redeclared only to give the designer a default of false for serialization; get and set
        /// pass straight to the base.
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
                base.AutoSize = value;
            }
        }


        /// <summary>
        /// Redeclared to make MiddleLeft the designer default, matching what the constructor
        /// assigns.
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

        [DefaultValue(ContentAlignment.MiddleLeft)]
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

        /// <summary>
        /// Key object for CheckedChanged in the Events list; as a field initializer it exists
        /// before the constructor body runs.
        /// </summary>
        object _eventKeyCheckedChanged = new object();

        public PELMETRACheckedLabel()
            : base()
        {
            // Both alignments are set here so the actual values agree with the DefaultValue
            // attributes on the redeclared properties.
            this.TextAlign = ContentAlignment.MiddleLeft;
            this.ImageAlign = ContentAlignment.MiddleLeft;
            // Outside the run mode only the alignment defaults are set. The initial image and
            // AutoSize off are applied only when CALNETECRunMode.Active is true.
            if (CALNETECRunMode.Active)
            {
                AutoSize = false;
                // The constructor does not call XShowStateImage, so this key stays shown until
                // Checked, CheckBoxStyle or HideCheckBox is assigned.
                ImageKeyName = PELMETRAImageNames.CHECKBOX.ToggleOff;
            }
        }

        protected override void OnClick(EventArgs e)
        {
            // ReadOnly and AutoToggle only block the toggle; base.OnClick still runs, so Click
            // subscribers are notified either way.
            if (!ReadOnly)
            {
                MouseEventArgs me = e as MouseEventArgs;
                // A plain EventArgs, as from PerformClick or the keyboard, counts like a left
                // click; right and middle mouse clicks never toggle.
                if (me == null || me.Button == MouseButtons.Left)
                {
                    if (AutoToggle)
                    {
                        // Toggles through the setter so the image refreshes and CheckedChanged
                        // fires.
                        this.Checked = !Checked;
                    }
                }
            }
            base.OnClick(e);
        }
    }
}
