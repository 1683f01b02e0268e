/*
 * Runs the popup life cycle shared by the drop-down boxes: it opens the form returned by
 * OnPELMETRADropDownCreateForm, places it below or above the control, and forgets it when it
 * closes. _dropDownForm is the only open-state record: IsDropDownOpen reads it,
 * PELMETRAShowDropDown sets it, and both the FormClosed handler and PELMETRACloseDropDown clear
 * it. The parent form's TopMost value is captured on open and restored on close. Explicit
 * IE2KDropDownBox members forward to protected virtual hooks so subclass overrides are reached
 * through the interface.
 */
namespace CALNETEC.Windows.Forms.DropDowns
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Reflection.Emit;
    using System.Windows.Forms;
    using CALNETEC.Common;
    using CALNETEC.Common.Exceptions;
    using CALNETEC.Common.Helpers;
    using CALNETEC.Windows.Forms.Panels;
    using CALNETEC.Windows.Forms.UIEditors;

    public class PELMETRADropDownBoxBaseBase : PELMETRABorderedSelectableControl, IE2KDropDownBox
    {
        #region " Members : External Access "

        
        #endregion " Members : External Access "

        #region " Members : Virtual "

        /// <summary>
        /// Non-null exactly while a popup is open.
        /// </summary>
        private PELMETRADropDownBoxPopupFormBase _dropDownForm;

        protected virtual PELMETRADropDownBoxPopupFormBase OnPELMETRADropDownCreateForm()
        {
            return null;
        }

        private PELMETRADropDownBoxFormLayout _dropDownFormLayout = new PELMETRADropDownBoxFormLayout();
        /// <summary>
        /// True only while PELMETRAShowDropDown runs, so re-entrant calls from inside it are turned
        /// away.
        /// </summary>
        private bool _isDropDownOpening;
        /// <summary>
        /// The parent form's TopMost value at opening, put back when the popup closes.
        /// </summary>
        private bool _wasParentOnTop = false;
        private bool _xEnabled = true;
        private bool _xVisible = true;

        #endregion " Members : Virtual "

        #region " Overrides "

        protected override Padding DefaultPadding
        {
            get
            {
                return Padding.Empty;
            }
        }

        #region " :: DropDownBoxPopups "

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool IsDropDownOpening
        {
            get
            {
                return this._isDropDownOpening;
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool XEnabled
        {
            get
            {
                return this._xEnabled;
            }
            // The flag is stored and then applied to Enabled; XVisible below does the same with
            // Visible. Direct changes to Enabled or Visible are not copied back into these flags.
            set
            {
                this._xEnabled = value;
                this.Enabled = value;
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool XVisible
        {
            get
            {
                return this._xVisible;
            }
            set
            {
                this._xVisible = value;
                this.Visible = value;
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PELMETRADropDownBoxFormLayout DropDownFormLayout
        {
            get
            {
                return this._dropDownFormLayout;
            }
        }

        #endregion " :: DropDownBoxPopups "

        #endregion Overrides "

        #region Interface

        #region " Virtual "

        protected virtual void OnPELMETRABeforeDropDownFormOpening(PELMETRADropDownBoxPopupFormEventArgs e)
        {
            
        }

        protected virtual void OnPELMETRAAfterDropDownFormOpened(PELMETRADropDownBoxPopupFormEventArgs e)
        {
            
        }

        protected virtual void OnPELMETRADropDownFormClosing(FormClosingEventArgs e)
        {
           
        }

        protected virtual void OnPELMETRADropDownFormClosed(FormClosedEventArgs e)
        {

        }

        protected virtual void OnPELMETRADropDownSelectionChanged()
        {
            
        }

        /// <summary>
        /// Both widths default to this control's width; subclasses can report others through
        /// IE2KDropDownBox.
        /// </summary>
        public virtual int CurrentParentWidth()
        {
            return this.Width;
        }

        protected virtual int DropDownTextBoxWidth()
        {
            return this.Width;
        }

        #endregion Virtual

        #region " Explicit "

        /// <summary>
        /// Each explicit member forwards to its protected virtual, so callers holding only the
        /// interface still reach subclass overrides.
        /// </summary>
        int IE2KDropDownBox.CurrentParentWidth()
        {
            return this.CurrentParentWidth();
        }

        int IE2KDropDownBox.DropDownTextBoxWidth()
        {
            return this.DropDownTextBoxWidth();
        }

        void IE2KDropDownBox.OnPELMETRABeforeDropDownFormOpening(PELMETRADropDownBoxPopupFormEventArgs e)
        {
            this.OnPELMETRABeforeDropDownFormOpening(e);
        }

        void IE2KDropDownBox.OnPELMETRAAfterDropDownFormOpened(PELMETRADropDownBoxPopupFormEventArgs e)
        {
            this.OnPELMETRAAfterDropDownFormOpened(e);
        }

        void IE2KDropDownBox.OnPELMETRADropDownFormClosing(FormClosingEventArgs e)
        {
            this.OnPELMETRADropDownFormClosing(e);
        }

        void IE2KDropDownBox.OnPELMETRADropDownFormClosed(FormClosedEventArgs e)
        {
            this.OnPELMETRADropDownFormClosed(e);
        }

        void IE2KDropDownBox.OnPELMETRADropDownSelectionChanged()
        {
            this.OnPELMETRADropDownSelectionChanged();
        }

        #endregion " Explicit "

        #region " Helpers "

        public bool IsDropDownOpen()
        {
            return this._dropDownForm != null;
        }

        /// <summary>
        /// Returns true only when a form was created, placed and shown. Re-entrant calls are
        /// refused and an open popup is closed first, so a read-only box stops after closing and
        /// never reopens. Any exception is logged and gives false, and finally always clears the
        /// opening flag.
        /// </summary>
        protected bool PELMETRAShowDropDown()
        {
            try
            {
                if (this._isDropDownOpening) { return false; }
                if (this._dropDownForm != null) { this.PELMETRACloseDropDown(); }
                if (this.ReadOnly) { return false; }

                this._isDropDownOpening = true;
                this._wasParentOnTop = this.ParentForm.TopMost;
                this._dropDownForm = this.OnPELMETRADropDownCreateForm();
                if (this._dropDownForm != null)
                {
                    this.OnPELMETRABeforeDropDownFormOpening(new PELMETRADropDownBoxPopupFormEventArgs(this._dropDownForm));
                    // Computed in parent coordinates, then converted to screen. With Left 10, Top
                    // 20, Bottom 39 and LocationOffset (0, 1), Below gives (10, 40) and Above
                    // gives (10, 21).
                    int xLeft = this.Left + this.DropDownFormLayout.LocationOffset.X;
                    int xTop = (this.DropDownFormLayout.DropDownPosition == PELMETRADropDownPosition.Above ? this.Top : this.Bottom) + this.DropDownFormLayout.LocationOffset.Y;
                    this._dropDownForm.Location = this.Parent.PointToScreen(new Point(xLeft, xTop));
                    this._dropDownForm.PELMETRAShowDropDownFormOnTop();
                    // Subscribed after showing; the handler is what clears the open state and
                    // restores TopMost.
                    this._dropDownForm.FormClosed += new FormClosedEventHandler(_dropDownForm_FormClosed);
                    return true;
                }
            }
            catch (Exception ex)
            {
                DebugLogE.WriteLine(new ExceptionInfo(ex));
            }
            finally
            {
                this._isDropDownOpening = false;
            }
            return false;
        }

        /// <summary>
        /// Unsubscribes itself and clears the field so IsDropDownOpen returns false. It also sets
        /// the parent form back to TopMost if it was so when the popup opened.
        /// </summary>
        private void _dropDownForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            if (this._dropDownForm != null)
            {
                this._dropDownForm.FormClosed -= new FormClosedEventHandler(_dropDownForm_FormClosed);
            }
            this._dropDownForm = null;
            if (this._wasParentOnTop)
            {
                this.ParentForm.TopMost = true;
            }
        }

        /// <summary>
        /// Closes, disposes and forgets the popup; with none open it does nothing.
        /// </summary>
        protected void PELMETRACloseDropDown()
        {
            if (this._dropDownForm != null)
            {
                this._dropDownForm.PELMETRACloseForm(true);
                this._dropDownForm.Dispose();
                this._dropDownForm = null;
            }
        }

        #endregion " Helpers "

        #endregion Interface
    }
}
