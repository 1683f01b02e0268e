/*
 * Adds a check box to the group header whose state switches the group's content on or off, either
 * by enabling or disabling the child controls or by expanding or collapsing the group, as
 * CheckMethodStyle selects. The constructor builds the check box label and docks it left in the
 * header. A click on the label, or on the caption when CheckOnCaptionClick is set, goes through
 * the Checked setter. That setter syncs the label, applies the content state when
 * AutoXableControls is on, marks the data as changed on a real change and raises
 * PELMETRACheckedValueSetOrChanged. When initialization ends the content state is applied again,
 * and the caption and check box mirror each other's mouse-over highlighting if both labels have
 * highlighting enabled.
 */
using System;
using CALNETEC.Windows.Forms.Controls;
using System.Drawing;
using System.Windows.Forms;
using CALNETEC.Windows.Forms.Errors;
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC.Windows.Forms.Labels;
using CALNETEC.Windows.Forms.Collapsibles;
using System.ComponentModel;

namespace CALNETEC.Windows.Forms.GroupControls
{
    public class PELMETRACheckedDataGroupControl : PELMETRADataGroupControl
    {
        /// <summary>
        /// Each instance has its own key object, so handlers are stored per control in the Events
        /// handler list.
        /// </summary>
        private object _eventKeyPELMETRACheckedValueSetOrChanged = new object();
        [Category("PELMETRACheckedDataGroupControl")]
        public event PELMETRABoolValueSetEventHandler PELMETRACheckedValueSetOrChanged
        {
            add { Events.AddHandler(_eventKeyPELMETRACheckedValueSetOrChanged, value); }
            remove { Events.RemoveHandler(_eventKeyPELMETRACheckedValueSetOrChanged, value); }
        }

        /// <summary>
        /// Lets derived classes skip building event args when no handler is attached.
        /// </summary>
        protected bool IsHookedPELMETRACheckedValueSetOrChanged()
        {
            return (Events[_eventKeyPELMETRACheckedValueSetOrChanged] != null);
        }

        /// <summary>
        /// Looks up the combined delegate under the key; when no handler is attached the type test
        /// fails and nothing is called.
        /// </summary>
        private void RaisePELMETRACheckedValueSetOrChanged(object ySender, PELMETRABoolValueSetEventArgs yArgs)
        {
            if (Events[_eventKeyPELMETRACheckedValueSetOrChanged] is PELMETRABoolValueSetEventHandler eventDelegate) eventDelegate(ySender, yArgs);
        }

        protected override PELMETRACollapseDirection GetDefaultCollapseDirection()
        {
            return PELMETRACollapseDirection.Vertical;
        }

        protected override Color GetDefaultHeaderBorderColor()
        {
            return SystemColors.ControlDark;
        }

        protected override bool GetDefaultCaptionMouseHighlighting()
        {
            return true;
        }

        protected override PELMETRAExpandMethodStyle GetDefaultExpandMethodStyle()
        {
            return PELMETRAExpandMethodStyle.RestoreLastExpandedSize;
        }

        /// <summary>
        /// Initial checked state, copied into _checked in the constructor; ShouldSerializeChecked
        /// and ResetChecked also use it as the designer default.
        /// </summary>
        protected virtual bool GetDefaultChecked()
        {
            return true;
        }

        protected virtual PELMETRACheckContentMethodStyle GetDefaultCheckStyle()
        {
            return PELMETRACheckContentMethodStyle.DisableContent;
        }

        /// <summary>
        /// State and WakeUpState appear in the property grid as read-only and are never written
        /// into designer code; both only forward to the base implementation.
        /// </summary>
        [Browsable(true)]
        [ReadOnly(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Category("PELMETRAGroupControl Info")]
        public override PELMETRACollapsibleState State
        {
            get { return base.State; }
            set { base.State = value; }
        }

        [Browsable(true)]
        [ReadOnly(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Category("PELMETRAGroupControl Info")]
        public override PELMETRACollapsibleState WakeUpState
        {
            get { return base.WakeUpState; }
            set { base.WakeUpState = value; }
        }

        /// <summary>
        /// When true, every Checked assignment and the end of initialization apply the content
        /// state through XShowOrEnableContentControls. When false, child controls and expansion are
        /// left alone.
        /// </summary>
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(true)]
        [Category("PELMETRACheckedDataGroupControl")]
        public bool AutoXableControls
        {
            get { return _autoXableControls; }
            set { _autoXableControls = value; }
        }

        /// <summary>
        /// Governs both whether a caption click toggles Checked and whether the caption and check
        /// box share mouse-over highlighting.
        /// </summary>
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(true)]
        [Category("PELMETRACheckedDataGroupControl")]
        public bool CheckOnCaptionClick
        {
            get { return _checkOnCaptionClick; }
            set { _checkOnCaptionClick = value; }
        }

        private PELMETRACheckedLabel lblCheckBox;

        [Browsable(false)]
        public PELMETRACheckedLabel NativeLabelCheckBox
        {
            get { return lblCheckBox; }
        }

        [Browsable(true)]
        [DefaultValue(0)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Category("PELMETRACheckedDataGroupControl")]
        public int CheckedLabelIndent
        {
            // The indent is stored as the check label's left padding, not in a field of its own.
            get => lblCheckBox.Padding.Left;
            set
            {
                lblCheckBox.E2XPaddingSet(value, -1, -1, -1);
                // The width is the 20-pixel base plus left and right padding; for example, left
                // padding 10 and right padding 2 give 20 + 12 = 32.
                lblCheckBox.Width = (20 + lblCheckBox.Padding.Horizontal);
            }
        }

        [Browsable(true)]
        [DefaultValue(PELMETRACheckedLabelCheckBoxStyle.CheckBox)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Category("PELMETRACheckedDataGroupControl")]
        public PELMETRACheckedLabelCheckBoxStyle CheckedLabelStyle
        {
            get { return lblCheckBox.CheckBoxStyle; }
            set { lblCheckBox.CheckBoxStyle = value; }
        }

        /// <summary>
        /// Overwritten in the constructor from GetDefaultChecked, so derived classes control the
        /// real start value.
        /// </summary>
        private bool _checked = true;
        private PELMETRACheckContentMethodStyle _checkMethodStyle;
        private bool _checkOnCaptionClick = true;
        private bool _autoXableControls = true;

        public PELMETRACheckedDataGroupControl()
            : base()
        {
            // Set before the label exists so that the label can be given the default state right
            // after it is created.
            _checked = GetDefaultChecked();
            // The check label is a 20-pixel wide strip that shows only its image, aligned to the
            // right.
            this.lblCheckBox = PELMETRALabelFactory.CreateCheckedLabel("CHECKED", "", false, "", "", true, PELMETRALabelStripAlignment.Left, (l) =>
            {
                l.Width = 20;
                l.ImageAlign = ContentAlignment.MiddleRight;
                l.LabelStripDisplayStyle = PELMETRALabelStripDisplayStyle.ImageOnly;
                l.E2XPaddingAdd(0, 1, 0, 0, 0);
                l.E2XPaddingSet(-1, -1, 2, -1);
            });
            lblCheckBox.CheckBoxStyle = PELMETRACheckedLabelCheckBoxStyle.CheckBox;
            lblCheckBox.Checked = this.Checked;
            // The click handler copies the label's state into Checked, so a user click updates the
            // content and raises the event.
            lblCheckBox.Click += new EventHandler(lblCheckBox_Click);
            this.PanelHeader.PELMETRAAddLabel(lblCheckBox, DockStyle.Left, PELMETRAControlZOrder.SendToBack);
        }

        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(PELMETRACheckContentMethodStyle.DisableContent)]
        [Category("PELMETRACheckedDataGroupControl")]
        public PELMETRACheckContentMethodStyle CheckMethodStyle
        {
            get { return _checkMethodStyle; }
            set
            {
                // Choosing CollapseGroup switches ExpandMethodStyle to UseAutoSizeContent, and any
                // other style switches it back to RestoreLastExpandedSize. Setting this property
                // therefore replaces any ExpandMethodStyle that was set earlier.
                _checkMethodStyle = value;
                if (_checkMethodStyle == PELMETRACheckContentMethodStyle.CollapseGroup)
                    this.ExpandMethodStyle = PELMETRAExpandMethodStyle.UseAutoSizeContent;
                else
                    this.ExpandMethodStyle = PELMETRAExpandMethodStyle.RestoreLastExpandedSize;
            }
        }

        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Category("PELMETRACheckedDataGroupControl")]
        public bool Checked
        {
            get { return _checked; }
            // The label, the content state (with AutoXableControls) and the event are always
            // updated, even when the value is unchanged. Only a real change marks the data as
            // changed. Listeners can tell the two cases apart through the changed flag in the event args.
            set
            {
                bool changed = (_checked != value);
                _checked = value;
                lblCheckBox.Checked = this.Checked;
                if (this.AutoXableControls) XShowOrEnableContentControls();
                if (changed) PELMETRASetDataChanged();
                OnPELMETRACheckedValueSetOrChanged(value, changed);
            }
        }

        /// <summary>
        /// These follow the designer's ShouldSerialize/Reset naming convention: Checked is written
        /// into designer code only when it differs from GetDefaultChecked, and Reset in the
        /// property grid calls ResetChecked.
        /// </summary>
        private bool ShouldSerializeChecked()
        {
            return _checked != GetDefaultChecked();
        }

        private void ResetChecked()
        {
            _checked = GetDefaultChecked();
        }

        /// <summary>
        /// Virtual hook between the Checked setter and the event; an override that does not call
        /// base suppresses PELMETRACheckedValueSetOrChanged.
        /// </summary>
        protected virtual void OnPELMETRACheckedValueSetOrChanged(bool yChecked, bool yChanged)
        {
            RaisePELMETRACheckedValueSetOrChanged(this, new PELMETRABoolValueSetEventArgs(yChecked, yChanged));
        }

        /// <summary>
        /// With DisableContent, or any style not listed, every direct child except the header is
        /// enabled or disabled to match Checked, and only while CALNETECRunMode.Active is set. With
        /// CollapseGroup the group is expanded when checked and collapsed when unchecked.
        /// </summary>
        private void XShowOrEnableContentControls()
        {
            switch (_checkMethodStyle)
            {
                case PELMETRACheckContentMethodStyle.DisableContent:
                default:
                    if (CALNETECRunMode.Active)
                    {
                        foreach (Control control in Controls)
                        {
                            // The header holds the check box, so it stays enabled and the user can
                            // still check the group again.
                            if (control != PanelHeader)
                            {
                                control.Enabled = this.Checked;
                            }
                        }
                    }
                    break;
                case PELMETRACheckContentMethodStyle.CollapseGroup:
                    this.PELMETRASetExpanded(this.Checked);
                    break;
            }
        }

        /// <summary>
        /// Content state is applied again here because designer code may set CheckMethodStyle or
        /// AutoXableControls after Checked. The highlight mirroring is wired up only when both
        /// labels have mouse highlighting enabled.
        /// </summary>
        protected override void OnPELMETRAEndInit()
        {
            base.OnPELMETRAEndInit();
            if (this.NativeLabelCaption.EnableMouseHighLighting && this.NativeLabelCheckBox.EnableMouseHighLighting)
            {
                this.NativeLabelCaption.AfterChangeColorsByMouseState += new EventHandler(nativeLabelCaption_AfterChangeColorsByMouseState);
                this.NativeLabelCheckBox.AfterChangeColorsByMouseState += new EventHandler(nativeLabelCheckBox_AfterChangeColorsByMouseState);
            }
            if (this.AutoXableControls)
            {
                XShowOrEnableContentControls();
            }
        }

        /// <summary>
        /// Replaces the caption click handling; base is not called, so without CheckOnCaptionClick
        /// a caption click does nothing here.
        /// </summary>
        protected override void OnLabelCaptionClicked(EventArgs e)
        {
            if (this.CheckOnCaptionClick)
            {
                this.Checked = !this.Checked;
            }
        }

        /// <summary>
        /// While the mouse is over the check box the caption is drawn as hovered, and the reverse
        /// in the handler below, so both labels look like one clickable area.
        /// </summary>
        void nativeLabelCheckBox_AfterChangeColorsByMouseState(object sender, EventArgs e)
        {
            if (CheckOnCaptionClick) NativeLabelCaption.FakeMouseOver(NativeLabelCheckBox.IsMouseOver);
        }

        void nativeLabelCaption_AfterChangeColorsByMouseState(object sender, EventArgs e)
        {
            if (CheckOnCaptionClick) NativeLabelCheckBox.FakeMouseOver(NativeLabelCaption.IsMouseOver);
        }

        void NativeLabelCaption_MouseMove(object sender, MouseEventArgs e)
        {

        }

        void lblCheckBox_Click(object sender, EventArgs e)
        {
            this.Checked = lblCheckBox.Checked;
        }
    }
}
