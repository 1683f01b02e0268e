/*
 * Collapses a ribbon tab group into one large drop-down button. The constructor moves every child
 * control of the group into a private top-down flow panel, adds itself to the group and takes over
 * the group's caption. Each time the drop-down opens, that panel is placed in a new popup form,
 * and it is detached again when the form closes so it can be reused. Nested drop-down buttons
 * moved into the panel get handlers that keep the outer popup open while they are open and close
 * it after they close. ExpandAndHide reverses the move and disposes the button.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using CALNETEC.Windows.Forms.Panels;
using System.Drawing;
using CALNETEC.Windows.Forms.DropDowns;


namespace CALNETEC.Windows.Forms.Ribbons
{
    /// <summary>
    /// Contains Ribbon Buttons to be displayed in an tabgroup overflowed button.
    /// </summary>
    public class PELMETRAOverflowRibbonButton : PELMETRARibbonDropDownButton
    {
        protected override PELMETRARibbonButtonStyle GetDefaultButtonStyle()
        {
            return PELMETRARibbonButtonStyle.LargeButton;
        }

        protected override PELMETRARibbonDropDownStyle GetDefaultDropDownStyle()
        {
            return PELMETRARibbonDropDownStyle.DropDown;
        }


        #region "Buttons"

        /// <summary>
        /// Gets a list of buttons contained in this group button overflow.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PELMETRARibbonButton[] Buttons
        {
            get
            {
                // The list is rebuilt from the panel's current children on every read, and
                // non-button controls are skipped, so the returned array is a snapshot and editing
                // it does not change the panel.
                List<PELMETRARibbonButton> rButtons = new List<PELMETRARibbonButton>();
                foreach (Control btn in _panel.Controls)
                {
                    if (btn is PELMETRARibbonButton)
                    {
                        rButtons.Add(btn as PELMETRARibbonButton);
                    }
                }
                return rButtons.ToArray();
            }
        }

        #endregion

        /// <summary>
        /// Represents the panel storation the overflow buttons inside drop down when overflow button is activated.
        /// </summary>
        public class PELMETRAOverflowRibbonButtonPanel : FlowLayoutPanel, IE2KRibbonButtonContainer
        {
            /// <summary>
            /// Only the button whose Name equals yName ends up selected and every other button is
            /// cleared. With no match, all buttons are unselected, and non-button controls are left
            /// alone.
            /// </summary>
            void IE2KRibbonButtonContainer.SingleSelectButton(string yName)
            {
                foreach (Control ctrl in this.Controls)
                {
                    PELMETRARibbonButton btn = ctrl as PELMETRARibbonButton;
                    if (btn != null)
                    {
                        btn.Selected = btn.Name == yName;
                    }
                }
            }
        }

        /// <summary>
        /// Created once per overflow button and reused for every popup opening; between openings it
        /// holds the group's former controls.
        /// </summary>
        private PELMETRAOverflowRibbonButtonPanel _panel = new PELMETRAOverflowRibbonButtonPanel();
        private PELMETRARibbonTabGroup _parent;
        /// <summary>
        /// The group's caption before it was cleared, used by ExpandAndHide to restore it.
        /// </summary>
        private string _originalCaption = "";

        public PELMETRAOverflowRibbonButton(PELMETRARibbonTabGroup yParent)
        {
            _parent = yParent;

            _panel.FlowDirection = FlowDirection.TopDown;
            _panel.BackColor = yParent.BackColor;
            // The popup later copies this size, so the drop-down matches the group's width and its
            // height minus the bottom padding.
            _panel.Size = new Size(_parent.Width, _parent.Height - _parent.Padding.Bottom);
            _panel.BorderStyle = BorderStyle.FixedSingle;

            _originalCaption = _parent.Caption;

            // Controls are copied to a list first because adding a control to the panel removes it
            // from _parent.Controls, which would change the collection while it is being
            // enumerated.
            List<Control> ctrlsToMove = new List<Control>();
            foreach (Control ctrl in _parent.Controls)
            {
                ctrlsToMove.Add(ctrl);
            }
            foreach (Control ctrl in ctrlsToMove)
            {
                _panel.Controls.Add(ctrl);

                // Only nested drop-down buttons are hooked, since only they can open a second
                // popup on top of this one.
                if (ctrl is PELMETRARibbonDropDownButton)
                {
                    (ctrl as PELMETRARibbonDropDownButton).PELMETRABeforeDropDownOpening += new EventHandler(PELMETRAOverflowRibbonButton_PELMETRABeforeOpeningDropDown);
                    (ctrl as PELMETRARibbonDropDownButton).PELMETRAAfterDropDownClosed += new EventHandler(PELMETRAOverflowRibbonButton_PELMETRAAfterDropDownClosed);
                }
            }

            Margin = new Padding(1);
            
            // Example: "Page Setup" becomes "Page\r\nSetup" on two lines and the drop-down aligns
            // right; a single-word caption is used unchanged.
            if (_originalCaption.Contains(" "))
            {
                DropDownAlignment = PELMETRARibbonDropDownAlignment.Right;
                Caption = _originalCaption.Replace(" ", "\r\n");
            }
            else
            {
                Caption = _originalCaption;
            }

            // The text is measured with word breaks in a 50x20 proposal, and padding is then added
            // on both sides; MinimumSize keeps the result at 50 or wider.
            Width = TextRenderer.MeasureText(Caption, _parent.Font, new Size(50, 20), TextFormatFlags.WordBreak).Width;
            Width = Width + (Padding.Left + Padding.Right);

            MinimumSize = new Size(50, 0);
            ImageKeyPath = _parent.OverFlowImageKeyPath;
            // The group's caption moves into the tooltip, and the group's caption is then emptied;
            // the button becomes the group's only child.
            ToolTipTextButton = _parent.Caption;
            _parent.Caption = "";
            _parent.Controls.Add(this);
        }

        void PELMETRAOverflowRibbonButton_PELMETRAAfterDropDownClosed(object sender, EventArgs e)
        {
            // Does nothing when no popup is open. PopDisable undoes the PushDisable made when the
            // nested drop-down opened.
            if (_popup != null)
            {
                ((IE2KDropDownPopupFormBase)_popup).CloseOnLeave.PopDisable();

                //required in this class to close this dropdown top parent overflow button.
                _popup.CloseDropDown();
            }
        }

        /// <summary>
        /// Suspends close-on-leave so moving the mouse into the nested drop-down does not close
        /// this outer popup; it is paired with PopDisable after that drop-down closes.
        /// </summary>
        void PELMETRAOverflowRibbonButton_PELMETRABeforeOpeningDropDown(object sender, EventArgs e)
        {
            if (_popup != null)
            {
                ((IE2KDropDownPopupFormBase)_popup).CloseOnLeave.PushDisable();
            }
        }

        /// <summary>
        /// Removes this overflow button and expand dropdown buttons into group again.
        /// </summary>
        public void ExpandAndHide()
        {
            // The button is removed first, so the restored controls follow the caption in the
            // group, in the panel's order.
            _parent.Controls.Remove(this);
            _parent.Caption = _originalCaption;

            List<Control> ctrlsToMove = new List<Control>();
            foreach (Control ctrl in _panel.Controls)
            {
                ctrlsToMove.Add(ctrl);
            }
            foreach (Control ctrl in ctrlsToMove)
            {
                // Unsubscribing with new delegate instances works because delegate removal matches
                // on target and method, not on instance.
                if (ctrl is PELMETRARibbonDropDownButton)
                {
                    (ctrl as PELMETRARibbonDropDownButton).PELMETRABeforeDropDownOpening -= new EventHandler(PELMETRAOverflowRibbonButton_PELMETRABeforeOpeningDropDown);
                    (ctrl as PELMETRARibbonDropDownButton).PELMETRAAfterDropDownClosed -= new EventHandler(PELMETRAOverflowRibbonButton_PELMETRAAfterDropDownClosed);
                }

                _parent.Controls.Add(ctrl);
            }

            // The controls are already back in the group, so disposing the button does not take
            // them with it.
            this.Dispose();
        }

        protected override PELMETRADropDownPopupFormBase OnPELMETRADropDownCreatePopupForm()
        {
            // A new popup is built on every opening, with the shared panel as its only child and
            // its position taken from the button's Left and Bottom.
            PELMETRADropDownPopupFormBase rForm = new PELMETRADropDownPopupFormBase(this)
            {
                Controls =  {_panel},
                Size = _panel.Size,
                Location = this.PointToScreen(new Point(this.Left + 1, this.Bottom + 1))
            };

            rForm.FormClosed += new FormClosedEventHandler(f_FormClosed);

            return rForm;
        }

        private void f_FormClosed(object sender, FormClosedEventArgs e)
        {
            Form f = sender as Form;
            f.Controls.Remove(_panel); //must remove panel otherwise form will dispose containing (nested sub) panel too.
            // Each popup gets its own subscription, so it is removed here to release the form.
            f.FormClosed -= new FormClosedEventHandler(f_FormClosed);
        }

    }
}
