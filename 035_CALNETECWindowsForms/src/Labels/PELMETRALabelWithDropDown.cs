/*
 * Opening always goes through PELMETRAShowDropDown. PELMETRAGetDropDownForm handlers put a form
 * into the args, then PELMETRAShowDropDownForm handlers see it and may set Handled. Otherwise the
 * form is shown at the label's bottom-left plus DropDownPositionOffset. The child arrow label at
 * the right edge opens it on click and mirrors hover and press into IsMouseOver and IsMouseDown,
 * so the whole control reacts.
 */
using CALNETEC.Common;
using CALNETEC.Windows.Forms.Forms;
using CALNETEC.Windows.Forms.Images;
using CALNETEC.Windows.Forms.Panels;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CALNETEC.Windows.Forms.Labels;

namespace CALNETEC.Windows.Forms.Labels
{
    /// <summary>
    /// Label with an arrow button docked at its right edge that opens a popup form supplied by the
    /// PELMETRAGetDropDownForm handler.
    /// </summary>
    public class PELMETRALabelWithDropDown : PELMETRALabel
    {
        #region Ereignisse
        /// <summary>
        /// Each instance's key object identifies its handlers in the inherited Events list, so the
        /// event needs no delegate field of its own.
        /// </summary>
        private object _eventKeyPELMETRAShowDropDownForm = new object();

        /// <summary>
        /// Vor dem Anzeigen eines DropDown-Formulars.
        /// </summary>
        [Category("PELMETRALabelWithDropDown")]
        public event PELMETRAPopupFormEventHandler PELMETRAShowDropDownForm
        {
            add { Events.AddHandler(_eventKeyPELMETRAShowDropDownForm, value); }
            remove { Events.RemoveHandler(_eventKeyPELMETRAShowDropDownForm, value); }
        }

        protected bool IsHookedPELMETRAShowDropDownForm()
        {
            return (Events[_eventKeyPELMETRAShowDropDownForm] != null);
        }
        /// <summary>
        /// Does nothing when no handler is attached.
        /// </summary>
        private void RaisePELMETRAShowDropDownForm(object ySender, PELMETRAPopupFormEventArgs yArgs)
        {
            Delegate yDelegate = (Delegate)(Events[_eventKeyPELMETRAShowDropDownForm]);
            PELMETRAPopupFormEventHandler yEventHandler = yDelegate as PELMETRAPopupFormEventHandler;
            if (null != yEventHandler)
            {
                yEventHandler(ySender, yArgs);
            }
        }

        private object _eventKeyPELMETRAGetDropDownForm = new object();

        /// <summary>
        /// Das DropDown-Formular muss in der Routine  OnPELMETRAGetDropDownForm(...)
        /// abgerufen werden. Wird hier die Property PELMETRAPopupFormEventArgs.PopupForm
        /// gesetzt, wird dieses dann auch angezeigt.
        /// </summary>
        [Category("PELMETRALabelWithDropDown")]
        public event PELMETRAPopupFormEventHandler PELMETRAGetDropDownForm
        {
            add { Events.AddHandler(_eventKeyPELMETRAGetDropDownForm, value); }
            remove { Events.RemoveHandler(_eventKeyPELMETRAGetDropDownForm, value); }
        }
        protected bool IsHookedPELMETRAGetDropDownForm()
        {
            return (Events[_eventKeyPELMETRAGetDropDownForm] != null);
        }
        private void RaisePELMETRAGetDropDownForm(object ySender, PELMETRAPopupFormEventArgs yArgs)
        {
            Delegate yDelegate = (Delegate)(Events[_eventKeyPELMETRAGetDropDownForm]);
            PELMETRAPopupFormEventHandler yEventHandler = yDelegate as PELMETRAPopupFormEventHandler;
            if (null != yEventHandler)
            {
                yEventHandler(ySender, yArgs);
            }
        }
        #endregion

        #region Virtuelle Methoden

        /// <summary>
        /// Default for DropDownOnButtonClick; subclasses may override it, and ShouldSerialize and
        /// Reset compare against it.
        /// </summary>
        protected virtual bool GetDefaultDropDownOnButtonClick()
        {
            return false;
        }

        /// <summary>
        /// Default offset, zero, used by the constructor, ShouldSerialize and Reset.
        /// </summary>
        protected virtual Size GetDefaultDropDownPositionOffset()
        {
            return new Size(0, 0);
        }

        /// <summary>
        /// Extra width RenderLabel reserves so text stays clear of the arrow: the arrow label's
        /// width, or 20 before InitializeComponent has created lblImage.
        /// </summary>
        protected internal override int GetDefaultAdditionalWidthForImage()
        {
            if (lblImage != null) return lblImage.Width;
            return 20;
        }
        #endregion

        #region Dienstleistende Eigenschaften

        [Browsable(true)]
        [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Visible)]
        [Category("PELMETRALabelWithDropDown")]
        public Size DropDownPositionOffset
        {
            get { return _dropDownPositionOffset; }
            set { _dropDownPositionOffset = value; }
        } private Size _dropDownPositionOffset = new Size(0, 0);
        /// <summary>
        /// The Windows Forms designer finds this pair by name: the offset is written to designer
        /// code only when it differs from the default, and Reset restores that default.
        /// </summary>
        private bool ShouldSerializeDropDownPositionOffset()
        {
            return DropDownPositionOffset != GetDefaultDropDownPositionOffset();
        }
        private void ResetDropDownPositionOffset()
        {
            DropDownPositionOffset = GetDefaultDropDownPositionOffset();
        }

        [Browsable(true)]
        [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Visible)]
        [Category("PELMETRALabelWithDropDown")]
        public bool DropDownOnButtonClick
        {
            get { return _dropDownOnButtonClick; }
            // The arrow image changes only while CALNETECRunMode.Active; otherwise just the flag
            // is stored.
            set
            {
                _dropDownOnButtonClick = value;
                if (CALNETECRunMode.Active)
                {
                    XShowImageAccordingToDropDownOnButtonClick();
                }
            }
        } private bool _dropDownOnButtonClick = default(bool);
        private bool ShouldSerializeDropDownOnButtonClick()
        {
            return DropDownOnButtonClick != GetDefaultDropDownOnButtonClick();
        }
        private void ResetDropDownOnButtonClick()
        {
            DropDownOnButtonClick = GetDefaultDropDownOnButtonClick();
        }

        /// <summary>
        /// Called off the UI thread, it re-runs itself on the control's thread through Invoke. True
        /// selects the ribbon-style arrow and false the button-style arrow.
        /// </summary>
        private void XShowImageAccordingToDropDownOnButtonClick()
        {
            if (InvokeRequired == true)
            {
                Invoke(new MethodInvoker(XShowImageAccordingToDropDownOnButtonClick));
            }
            else
            {
                if (_dropDownOnButtonClick)
                {
                    lblImage.Image = ImageListStatifier.GetEnsuredImage(PELMETRAImageNames.MENUS.RibbonDropDownArrow);
                }
                else
                {
                    lblImage.Image = ImageListStatifier.GetEnsuredImage(PELMETRAImageNames.MENUS.ButtonDropDownArrow);
                }
            }
        }
        #endregion

        #region Kontruktor und Destruktor

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label lblImage;

        /// <summary>
        /// InitializeComponent must run first because the defaults below use lblImage. Setting
        /// DropDownOnButtonClick to false already picks the button-style arrow, which the last line
        /// sets again.
        /// </summary>
        public PELMETRALabelWithDropDown()
          : base()
        {
            InitializeComponent();

            if (CALNETECRunMode.Active)
            {
                DropDownOnButtonClick = GetDefaultDropDownOnButtonClick();
                DropDownPositionOffset = GetDefaultDropDownPositionOffset();
                lblImage.Image = ImageListStatifier.GetEnsuredImage(PELMETRAImageNames.MENUS.ButtonDropDownArrow);
            }
        }

        /// <summary>
        /// The arrow label is 20 wide and docked right, and the right padding of 18 keeps the
        /// label's own text clear of it. Its click opens the drop-down, and its mouse events feed
        /// the hover and press state.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblImage = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // lblImage
            // 
            this.lblImage.BackColor = System.Drawing.Color.Transparent;
            this.lblImage.Dock = System.Windows.Forms.DockStyle.Right;
            this.lblImage.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblImage.Location = new System.Drawing.Point(80, 0);
            this.lblImage.Name = "lblImage";
            this.lblImage.Size = new System.Drawing.Size(20, 23);
            this.lblImage.TabIndex = 0;
            this.lblImage.Click += new System.EventHandler(this.lblImage_Click);
            this.lblImage.MouseDown += new System.Windows.Forms.MouseEventHandler(this.lblImage_MouseDown);
            this.lblImage.MouseEnter += new System.EventHandler(this.lblImage_MouseEnter);
            this.lblImage.MouseLeave += new System.EventHandler(this.lblImage_MouseLeave);
            this.lblImage.MouseUp += new System.Windows.Forms.MouseEventHandler(this.lblImage_MouseUp);
            // 
            // PELMETRALabelWithDropDown
            // 
            this.Controls.Add(this.lblImage);
            this.Padding = new System.Windows.Forms.Padding(0, 0, 18, 0);
            this.ResumeLayout(false);
        }
        #endregion

        #region Frühgebundene Methoden

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Only left clicks are handled; other buttons never reach base.OnMouseClick. With
        /// DropDownOnButtonClick true a left click anywhere opens the drop-down. Otherwise only
        /// clicks in the rightmost 18 pixels open it, for example X ≥ 82 on a 100-wide label, and
        /// other left clicks go to the base.
        /// </summary>
        protected override void OnMouseClick(System.Windows.Forms.MouseEventArgs e)
        {
            if (e.Button == System.Windows.Forms.MouseButtons.Left)
            {
                if (DropDownOnButtonClick || e.Location.X >= this.Width - 18)
                {
                    PELMETRAShowDropDown();
                }
                else
                {
                    base.OnMouseClick(e);
                }
            }
        }

        /// <summary>
        /// A click on the arrow opens the drop-down whatever DropDownOnButtonClick is set to.
        /// </summary>
        private void lblImage_Click(object sender, EventArgs e)
        {
            PELMETRAShowDropDown();
        }

        protected virtual void OnPELMETRAGetDropDownForm(PELMETRAPopupFormEventArgs e)
        {
            RaisePELMETRAGetDropDownForm(this, e);
        }

        /// <summary>
        /// If no Get handler supplies a form, the Show handlers receive the same empty args and
        /// nothing is displayed.
        /// </summary>
        public void PELMETRAShowDropDown()
        {
            PELMETRAPopupFormEventArgs e = new PELMETRAPopupFormEventArgs();
            OnPELMETRAGetDropDownForm(e);
            // A supplied form is moved into new args before the Show handlers run.
            if (null != e.PopupForm)
            {
                e = new PELMETRAPopupFormEventArgs(e.PopupForm);
            }
            OnPELMETRAShowDropDownForm(e);
            // The form read here, after the Show handlers, is the one shown; setting Handled
            // suppresses this default display.
            if (e.Handled == false)
            {
                PELMETRAPopupFormBase yMenu = e.PopupForm;
                if (yMenu != null)
                {
                    // Left and Bottom are in the parent's client coordinates, so conversion goes
                    // through Parent, which must not be null. Example: Left 10, Bottom 40 and
                    // offset (5, 2) give (15, 42) in the parent before conversion to screen
                    // coordinates.
                    int yLeft = Left + _dropDownPositionOffset.Width;
                    int yBottom = Bottom + _dropDownPositionOffset.Height;
                    Point yPt = this.Parent.PointToScreen(new Point(yLeft, yBottom));
                    yMenu.PELMETRAShowAt(this, yPt);
                }
            }
        }

        protected virtual void OnPELMETRAShowDropDownForm(PELMETRAPopupFormEventArgs e)
        {
            RaisePELMETRAShowDropDownForm(this, e);
        }
        #endregion

        #region  Eventsteuerung

        /// <summary>
        /// Hovering over the arrow counts as hovering over the label. The pressed state is read
        /// from the current global mouse buttons, so entering while holding the left button shows
        /// as pressed.
        /// </summary>
        private void lblImage_MouseEnter(object sender, EventArgs e)
        {
            IsMouseOver = true;
            IsMouseDown = ((MouseButtons & MouseButtons.Left) == MouseButtons.Left);
            OnShowColorsByMouseState();
        }

        /// <summary>
        /// Leaving the arrow clears both flags, even when the pointer moves onto the label itself.
        /// </summary>
        private void lblImage_MouseLeave(object sender, EventArgs e)
        {
            IsMouseOver = false;
            IsMouseDown = false;
            OnShowColorsByMouseState();
        }

        /// <summary>
        /// Press and release on the arrow change only IsMouseDown; hover stays as set on enter.
        /// </summary>
        private void lblImage_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            IsMouseDown = ((MouseButtons & MouseButtons.Left) == MouseButtons.Left);
            OnShowColorsByMouseState();
        }

        private void lblImage_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            IsMouseDown = false;
            OnShowColorsByMouseState();
        }
        #endregion
    }
}
