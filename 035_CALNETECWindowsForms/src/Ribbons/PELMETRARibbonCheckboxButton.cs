/*
 * A ribbon button that carries a check state, paints a checkbox image beside its caption and, when
 * AutoCheck is on, advances that state on each click. Setting CheckState or Checked updates the
 * button's Selected flag and repaints it. After a click changes the state, a check-changed event
 * is raised through the control's event list.
 */
using System;
using CALNETEC.Windows.Forms.Images;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using CALNETEC.Windows.Forms.Panels;
using CALNETEC.Windows.Forms.GroupBoxes;
using CALNETEC.Common;

namespace CALNETEC.Windows.Forms.Ribbons
{
    [Obsolete("Wer verwendet das?")]
    public class PELMETRARibbonCheckboxButton : PELMETRARibbonButton
    {
        #region "PELMETRARibbonCheckboxButton Events"

        #region "PELMETRARibbonCheckboxButton:Declarations"

        /// <summary>
        /// A unique key for storing this event's handlers in the shared Events list.
        /// </summary>
        private object _eventKeyPELMETRACheckChanged = new object();

        #endregion

        #region "PELMETRARibbonCheckboxButton:Events"

        [Category("PELMETRARibbonCheckboxButton")]
        public event PELMETRACheckChangeEventHandler PELMETRACheckChanged
        {
            add { Events.AddHandler(_eventKeyPELMETRACheckChanged, value); }
            remove { Events.RemoveHandler(_eventKeyPELMETRACheckChanged, value); }
        }

        protected bool IsHookedPELMETRACheckChanged()
        {
            // True when at least one handler is attached.
            return (Events[_eventKeyPELMETRACheckChanged] != null);
        }

        private void RaisePELMETRACheckChanged(object ySender, PELMETRACheckChangeEventArgs yArgs)
        {
            PELMETRACheckChangeEventHandler lHandler = Events[_eventKeyPELMETRACheckChanged] as PELMETRACheckChangeEventHandler;
            if (lHandler != null)
            {
                lHandler(ySender, yArgs);
            }
        }

        #endregion

        #endregion

        #region CheckState

        private CheckState _checkState = CheckState.Unchecked;
        [Category("PELMETRARibbonCheckboxButton")]
        [DefaultValue(CheckState.Unchecked)]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public CheckState CheckState
        {
            get { return _checkState; }
            set {
                _checkState = value;
                // Selected is true for both Checked and Unchecked; it is false only for
                // Indeterminate.
                this.Selected = (_checkState != CheckState.Indeterminate);
                Invalidate();
            }
        }

        #endregion

        #region ThreeState

        private bool _threeState = false;
        [Category("PELMETRARibbonCheckboxButton")]
        [DefaultValue(false)]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public bool ThreeState
        {
            get { return _threeState; }
            set { _threeState = value; Invalidate(); }
        }

        #endregion

        
        [Category("PELMETRARibbonCheckboxButton")]
        [DefaultValue(false)]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public bool Checked
        {
            get { return CheckState == CheckState.Checked; }
            set
            {
                // Writes the field directly, bypassing the CheckState setter, so Selected follows
                // Checked here: it is true only when checked.
                _checkState = value ? CheckState.Checked : CheckState.Unchecked;
                Selected = Checked;
                Invalidate();
            }
        }

        #region AutoCheck

        private bool _autoCheck = true;
        [Category("PELMETRARibbonCheckboxButton")]
        [DefaultValue(true)]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public bool AutoCheck
        {
            get { return _autoCheck; }
            set
            {
                _autoCheck = value;
            }
        }

        #endregion

        #region OnPELMETRAButtonClick

        protected override void OnPELMETRAButtonClick(EventArgs e)
        {
            base.OnPELMETRAButtonClick(e);

            if (_autoCheck)
            {
                // The three-state cycle is Checked to Unchecked to Indeterminate and back to
                // Checked. Otherwise the click simply flips Checked.
                if (ThreeState)
                {
                    switch (_checkState)
                    {
                        case CheckState.Checked:
                            CheckState = CheckState.Unchecked;
                            break;
                        case CheckState.Unchecked:
                            CheckState = CheckState.Indeterminate;
                            break;
                        case CheckState.Indeterminate:
                            CheckState = CheckState.Checked;
                            break;
                    }
                }
                else
                {
                    Checked = !Checked;
                }
                // Raised after base click handling and after the state has changed. The argument
                // is Checked, so Indeterminate is reported as false.
                RaisePELMETRACheckChanged(this, new PELMETRACheckChangeEventArgs(Checked));
            }
        }

        #endregion

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            // The image is painted only in run mode, so the designer shows the plain button.
            if (CALNETECRunMode.Active)
            {
                Point pnt = GetCaptionPortion().Location;
                // For a large button the 16-pixel image sits just inside the caption's right edge
                // at its top. For a small button it sits past the right edge, vertically centred:
                // a caption 24 high gives preY = (24-16)/2 = 4.
                int preX = (ButtonStyle == PELMETRARibbonButtonStyle.LargeButton ? 16 : 0);
                int preY = ButtonStyle == PELMETRARibbonButtonStyle.LargeButton ? 0 : (GetCaptionPortion().Height-16)/2;
                pnt.Offset(GetCaptionPortion().Width - preX, preY);
                switch (_checkState)
                {
                    case CheckState.Checked:
                        e.Graphics.DrawImage(ImageListStatifier.GetEnsuredImage(PELMETRAImageNames.LISTVIEW.Checked), pnt);
                        break;
                    case CheckState.Unchecked:
                        e.Graphics.DrawImage(ImageListStatifier.GetEnsuredImage(PELMETRAImageNames.LISTVIEW.Unchecked), pnt);
                        break;
                    case CheckState.Indeterminate:
                        e.Graphics.DrawImage(ImageListStatifier.GetEnsuredImage(PELMETRAImageNames.LISTVIEW.Indeterminate), pnt);
                        break;
                }
            }
        }
    }
}
