/*
 * Ribbon button that opens a popup form as its drop-down and reports the popup's life cycle
 * through two events. A show request is marked handled and runs DropDownShowFormIntern, which
 * raises PELMETRABeforeDropDownOpening, asks the overridable factory for a popup, places it under
 * the button and shows it on top. The popup reports back through the IE2KDropDownBase callbacks.
 * Opening sets DropdownOpen; closing raises PELMETRAAfterDropDownClosed, restores the form's
 * TopMost, drops the popup and starts the click delay timer. _popup is the state that opening,
 * HideDropDown and the close callback share.
 */
using CALNETEC.Windows.Forms.DropDowns;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms.Ribbons
{
    public class PELMETRARibbonDropDownButton : PELMETRARibbonButton, IE2KDropDownBase
    {
        public event EventHandler PELMETRABeforeDropDownOpening
        {
            // Handlers live in the Component's Events list under a per-instance key object, so the
            // event keeps no delegate field of its own.
            add { this.Events.AddHandler(_eventKeyPELMETRABeforeDropDownOpening, value); }
            remove { this.Events.RemoveHandler(_eventKeyPELMETRABeforeDropDownOpening, value); }
        }
        protected bool IsHookedPELMETRABeforeDropDownOpening() { return ((this.Events[_eventKeyPELMETRABeforeDropDownOpening] as EventHandler) != null); }
        private void RaisePELMETRABeforeDropDownOpening(Object ySender, EventArgs yArgs)
        {
            if (this.Events[_eventKeyPELMETRABeforeDropDownOpening] is EventHandler xDlgt)
            {
                xDlgt(ySender, yArgs);
            }
        }

        public event EventHandler PELMETRAAfterDropDownClosed
        {
            add { this.Events.AddHandler(_eventKeyPELMETRAAfterDropDownClosed, value); }
            remove { this.Events.RemoveHandler(_eventKeyPELMETRAAfterDropDownClosed, value); }
        }
        protected bool IsHookedPELMETRAAfterDropDownClosed() { return ((this.Events[_eventKeyPELMETRAAfterDropDownClosed] as EventHandler) != null); }
        private void RaisePELMETRAAfterDropDownClosed(Object ySender, EventArgs yArgs)
        {
            if (this.Events[_eventKeyPELMETRAAfterDropDownClosed] is EventHandler xDlgt)
            {
                xDlgt(ySender, yArgs);
            }
        }

        private object _eventKeyPELMETRAAfterDropDownClosed = new object();
        private object _eventKeyPELMETRABeforeDropDownOpening = new object();

        /// <summary>
        /// Handled is set before the popup is shown, and the base method then runs with that value.
        /// </summary>
        protected override void OnPELMETRAButtonShowDropDown(HandledEventArgs e)
        {
            e.Handled = true;

            DropDownShowFormIntern();

            base.OnPELMETRAButtonShowDropDown(e);
        }

        #region DropDown

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        protected PELMETRADropDownPopupFormBase _popup;

        private bool _isInOpeningDropDown = false;
        private bool _wasParentOnTop = false;

        void IE2KDropDownBase.OnHandlePELMETRADropDownFormOpened(PELMETRADropDownFormEventArgs e)
        {
            // DropdownOpen turns true only when the popup reports that it has opened, not when the
            // popup is created.
            this.DropdownOpen = true;
        }

        void IE2KDropDownBase.OnHandlePELMETRADropDownFormClosing(PELMETRADropDownFormEventArgs e)
        {
        }

        void IE2KDropDownBase.OnHandlePELMETRADropDownFormClosed(EventArgs e)
        {
            RaisePELMETRAAfterDropDownClosed(this, EventArgs.Empty);

            // TopMost is set back only when the form had it before opening; a form that was not
            // TopMost is left untouched.
            var xf = this.FindForm();

            //Refocus
            if (xf != null)
                if (_wasParentOnTop)
                    xf.TopMost = true;

            // Clearing _popup here makes a later HideDropDown call do nothing until the next
            // opening.
            _popup = null;
            this.DropdownOpen = false;

            StartClickDelayTimer();
        }

        void IE2KDropDownBase.OnHandlePELMETRADropDownSelectionChanged()
        {
        }

        /// <summary>
        /// The popup metrics reported to the drop-down base are constants; only CurrentParentWidth
        /// follows the button's actual width.
        /// </summary>
        int IE2KDropDownBase.DropDownTextBoxWidth { get { return 200; } }
        int IE2KDropDownBase.DropDownWidth { get { return 200; } }
        int IE2KDropDownBase.DropDownHeight { get { return 400; } }
        int IE2KDropDownBase.DropDownMaximumHeight { get { return 0; } }
        int IE2KDropDownBase.DropDownMinimumHeight { get { return 0; } }
        int IE2KDropDownBase.DropDownMaximumWidth { get { return 0; } }
        int IE2KDropDownBase.DropDownMinimumWidth { get { return 200; } }
        bool IE2KDropDownBase.LimitPopupToParentWidth { get { return false; } }
        int IE2KDropDownBase.CurrentParentWidth { get { return this.Width; } }

        public void HideDropDown()
        {
            // Off the UI thread it calls itself again through Invoke, so _popup is read and closed
            // only on the control's thread.
            if (InvokeRequired)
            {
                this.Invoke(new MethodInvoker(HideDropDown));
                return;
            }

            if (_popup != null)
            {
                _popup.Close();
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool IsInOpeningDropDown { get { return _isInOpeningDropDown; } }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool WasParentOnTop { get { return _wasParentOnTop; } }

        /// <summary>
        /// The default returns null, so a plain instance raises PELMETRABeforeDropDownOpening but
        /// shows nothing; subclasses override this to supply the popup.
        /// </summary>
        protected virtual PELMETRADropDownPopupFormBase OnPELMETRADropDownCreatePopupForm()
        {
            return null;
        }

        private void DropDownShowFormIntern()
        {
            // The flag stays true while the before-opening handlers and the factory run, so code
            // called from them can read IsInOpeningDropDown.
            _isInOpeningDropDown = true;
            var xf = this.FindForm();

            this.RaisePELMETRABeforeDropDownOpening(this, EventArgs.Empty);

            _popup = OnPELMETRADropDownCreatePopupForm();

            if (_popup != null)
            {
                var xIndent = _popup.OnGetDropDownLocationLeftIndent();
                // The popup goes to the button's bottom-left corner in parent coordinates, shifted
                // right by the popup's indent and then converted to screen coordinates; e.g. Left
                // 10, Bottom 40 and indent 5 give parent point (15, 40).
                _popup.Location = this.Parent.PointToScreen(new Point(this.Left + xIndent, this.Bottom));

                //Fix TopMost Problem
                _wasParentOnTop = xf.TopMost;

                // _wasParentOnTop is captured just before showing, so the close callback can
                // restore it.
                _popup.ShowOnTop();
            }

            _isInOpeningDropDown = false;
        }

        #endregion DropDown
    }
}
