/*
 * Shows a modal message box: each static Show... overload fills in a default caption, icon and the
 * shared DefaultMessageOptions, then creates a private instance in a using block and calls its
 * private ShowDialog. ShowDialog stores the button set and options in fields, sizes the icon and
 * form, tags each button with its own flag, shows only the buttons whose flags the requested set
 * contains, and blocks until the form closes. A click handler shared by all buttons turns the
 * clicked button's tag into the result that ShowDialog returns. OnShown and the message label's
 * SizeChanged handler read the stored fields to pick the focused button and to grow the height.
 * Translator methods convert between this dialog's enums and the WinForms MessageBox enums, so
 * Show takes and returns the WinForms types.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using CALNETEC.Windows.Forms.Labels;
using CALNETEC.Windows.Forms.Dialogs;

namespace CALNETEC.Windows.Forms.Dialogs
{
    /// <summary>
    /// Each instance lives for one call: a static method creates it, shows it once and disposes it
    /// when the using block ends.
    /// </summary>
    public class PELMETRADialogBox : PELMETRADialogBase
    {
        /// <summary>
        /// Written only by AllButtons_Click and returned by ShowDialog once the modal loop ends.
        /// </summary>
        private PELMETRADialogBoxResult _result;
        /// <summary>
        /// Stored by ShowDialog before the form is shown, because OnShown reads it later to choose
        /// which button gets focus.
        /// </summary>
        private PELMETRADialogBoxButtons _buttons;
        /// <summary>
        /// Stored by ShowDialog and read afterwards by OnShown (DefaultNo) and
        /// lblMessage_SizeChanged (AdjustHeight), so it must be set before the form is shown and
        /// before the message text changes.
        /// </summary>
        private PELMETRADialogBoxOptions _options; 

        #region Constructors

        /// <summary>
        /// Private, so boxes can only be created by the static methods below, and each of those
        /// disposes its box as soon as ShowDialog returns.
        /// </summary>
        private PELMETRADialogBox()
        {
            // The InitializeComponent() call is required for Windows Forms designer support.
            //
            InitializeComponent(); 
        }

        #endregion

        #region Methods and Properties

        /// <summary>
        /// Shared by every box: each overload that takes no options argument reads this value at
        /// call time, so changing it affects all later calls that omit options.
        /// </summary>
        static PELMETRADialogBoxOptions _defaultMessageOptions = PELMETRADialogBoxOptions.AdjustHeight;

        //----------------------------------------------------------------------
        // DefaultMessageOptions Property
        //
        //----------------------------------------------------------------------
        // <value> DefaultMessageOptions property value. </value>
        // <remarks> DefaultMessageOptions property. </remarks>
        //----------------------------------------------------------------------

        public static PELMETRADialogBoxOptions DefaultMessageOptions
        {
            get { return _defaultMessageOptions; }
            set { _defaultMessageOptions = value; }
        }


        //----------------------------------------------------------------------
        // ShowInfo Method
        //
        //----------------------------------------------------------------------

        public static void ShowInfo(IWin32Window yParent, string yMessage)
        {
            // The shorter overloads only add defaults and chain down to the five-argument form,
            // which takes the options from DefaultMessageOptions unless they are passed in.
            PELMETRADialogBox.ShowInfo(yParent, "Zu Ihrer Information:", yMessage, PELMETRADialogIcon.Info);
        }

        public static void ShowInfo(IWin32Window yParent, string yCaption, string yMessage)
        {
            PELMETRADialogBox.ShowInfo(yParent, yCaption, yMessage, PELMETRADialogIcon.Info);
        }

        public static void ShowInfo(IWin32Window yParent, string yCaption, string yMessage, PELMETRADialogIcon yIcon)
        {
            PELMETRADialogBox.ShowInfo(yParent, yCaption, yMessage, yIcon, PELMETRADialogBox.DefaultMessageOptions);
        }

        public static void ShowInfo(IWin32Window yParent, string yCaption, string yMessage, PELMETRADialogIcon yIcon, PELMETRADialogBoxOptions yOptions)
        {
            // Only OK is offered, so the result is discarded, and the using block disposes the
            // form once the modal call returns.
            using (PELMETRADialogBox lDialogBox = new PELMETRADialogBox())
            {
                lDialogBox.ShowDialog(yParent, yCaption, yMessage, PELMETRADialogBoxButtons.OK, yIcon, yOptions);
            }
        }

        //----------------------------------------------------------------------
        // ShowOKCancel Method
        //
        //----------------------------------------------------------------------
        public static PELMETRADialogBoxResult ShowOKCancel(IWin32Window yParent, string yMessage)
        {
            // The default caption and the Question icon are filled in, then the chain continues as
            // for ShowInfo.
            return PELMETRADialogBox.ShowOKCancel(yParent, "Frage:", yMessage, PELMETRADialogIcon.Question);
        }

        public static PELMETRADialogBoxResult ShowOKCancel(IWin32Window yParent, string yCaption, string yMessage)
        {
            return PELMETRADialogBox.ShowOKCancel(yParent, yCaption, yMessage, PELMETRADialogIcon.Question);
        }

        public static PELMETRADialogBoxResult ShowOKCancel(IWin32Window yParent, string yCaption, string yMessage, PELMETRADialogIcon yIcon)
        {
            return PELMETRADialogBox.ShowOKCancel(yParent, yCaption, yMessage, yIcon, PELMETRADialogBox.DefaultMessageOptions);
        }

        public static PELMETRADialogBoxResult ShowOKCancel(IWin32Window yParent, string yCaption, string yMessage, PELMETRADialogIcon yIcon, PELMETRADialogBoxOptions yOptions)
        {
            using (PELMETRADialogBox lDialogBox = new PELMETRADialogBox())
            {
                // The result is read before the using block disposes the form, so returning from
                // inside the block is sound.
                return lDialogBox.ShowDialog(yParent, yCaption, yMessage, PELMETRADialogBoxButtons.OKCancel, yIcon, yOptions);
            }
        }

        //----------------------------------------------------------------------
        // ShowYesNo Method
        //
        //----------------------------------------------------------------------
        public static PELMETRADialogBoxResult ShowYesNo(IWin32Window yParent, string yMessage)
        {
            // Same chain as ShowOKCancel, ending with the YesNo button set.
            return PELMETRADialogBox.ShowYesNo(yParent, "Frage:", yMessage, PELMETRADialogIcon.Question);
        }

        public static PELMETRADialogBoxResult ShowYesNo(IWin32Window yParent, string yCaption, string yMessage)
        {
            return PELMETRADialogBox.ShowYesNo(yParent, yCaption, yMessage, PELMETRADialogIcon.Question);
        }

        public static PELMETRADialogBoxResult ShowYesNo(IWin32Window yParent, string yCaption, string yMessage, PELMETRADialogIcon yIcon)
        {
            return PELMETRADialogBox.ShowYesNo(yParent, yCaption, yMessage, yIcon, PELMETRADialogBox.DefaultMessageOptions);
        }

        public static PELMETRADialogBoxResult ShowYesNo(IWin32Window yParent, string yCaption, string yMessage, PELMETRADialogIcon yIcon, PELMETRADialogBoxOptions yOptions)
        {
            using (PELMETRADialogBox lDialogBox = new PELMETRADialogBox())
            {
                return lDialogBox.ShowDialog(yParent, yCaption, yMessage, PELMETRADialogBoxButtons.YesNo, yIcon, yOptions);
            }
        }

        //----------------------------------------------------------------------
        // ShowYesNoCancel Method
        //
        //----------------------------------------------------------------------
        public static PELMETRADialogBoxResult ShowYesNoCancel(IWin32Window yParent, string yMessage)
        {
            // Same chain, ending with the YesNoCancel button set; with DefaultNo in the options,
            // OnShown focuses No instead of Yes.
            return PELMETRADialogBox.ShowYesNoCancel(yParent, "Frage:", yMessage, PELMETRADialogIcon.Question);
        }

        public static PELMETRADialogBoxResult ShowYesNoCancel(IWin32Window yParent, string yCaption, string yMessage)
        {
            return PELMETRADialogBox.ShowYesNoCancel(yParent, yCaption, yMessage, PELMETRADialogIcon.Question);
        }

        public static PELMETRADialogBoxResult ShowYesNoCancel(IWin32Window yParent, string yCaption, string yMessage, PELMETRADialogIcon yIcon)
        {
            return PELMETRADialogBox.ShowYesNoCancel(yParent, yCaption, yMessage, yIcon, PELMETRADialogBox.DefaultMessageOptions);
        }

        public static PELMETRADialogBoxResult ShowYesNoCancel(IWin32Window yParent, string yCaption, string yMessage, PELMETRADialogIcon yIcon, PELMETRADialogBoxOptions yOptions)
        {
            using (PELMETRADialogBox lDialogBox = new PELMETRADialogBox())
            {
                return lDialogBox.ShowDialog(yParent, yCaption, yMessage, PELMETRADialogBoxButtons.YesNoCancel, yIcon, yOptions);
            }
        }

        //----------------------------------------------------------------------
        // ShowAbortRetryInore Method
        //
        //----------------------------------------------------------------------
        public static PELMETRADialogBoxResult ShowAbortRetryInore(IWin32Window yParent, string yMessage)
        {
            // Unlike the other question boxes, this chain defaults to the Warning icon.
            return PELMETRADialogBox.ShowAbortRetryInore(yParent, "Frage:", yMessage, PELMETRADialogIcon.Warning);
        }

        public static PELMETRADialogBoxResult ShowAbortRetryInore(IWin32Window yParent, string yCaption, string yMessage)
        {
            return PELMETRADialogBox.ShowAbortRetryInore(yParent, yCaption, yMessage, PELMETRADialogIcon.Warning);
        }

        public static PELMETRADialogBoxResult ShowAbortRetryInore(IWin32Window yParent, string yCaption, string yMessage, PELMETRADialogIcon yIcon)
        {
            return PELMETRADialogBox.ShowAbortRetryInore(yParent, yCaption, yMessage, yIcon, PELMETRADialogBox.DefaultMessageOptions);
        }

        public static PELMETRADialogBoxResult ShowAbortRetryInore(IWin32Window yParent, string yCaption, string yMessage, PELMETRADialogIcon yIcon, PELMETRADialogBoxOptions yOptions)
        {
            using (PELMETRADialogBox lDialogBox = new PELMETRADialogBox()) 
            {
                // OnShown focuses Retry here, or Abort when the options contain DefaultNo.
                return lDialogBox.ShowDialog(yParent, yCaption, yMessage, PELMETRADialogBoxButtons.AbortRetryIgnore, yIcon, yOptions);
            }
        }

        //----------------------------------------------------------------------
        // Show Method
        //
        //----------------------------------------------------------------------
        public static DialogResult Show(IWin32Window yParent, string yCaption, string yMessage, MessageBoxButtons yButtons, MessageBoxIcon yIcon)
        {
            DialogResult lResult = DialogResult.None;
            using (PELMETRADialogBox lDialogBox = new PELMETRADialogBox())
            {
                // The WinForms button and icon values are translated first, because the private
                // ShowDialog understands only this dialog's enums.
                PELMETRADialogBoxButtons lButtons = PELMETRADialogBox.FromMessageBoxButtons(yButtons);
                PELMETRADialogIcon lIcon = PELMETRADialogBox.FromMessageBoxIcon(yIcon);
                // Show has no options parameter, so it always uses the shared
                // DefaultMessageOptions.
                PELMETRADialogBoxResult lDialogResult = lDialogBox.ShowDialog(yParent, yCaption, yMessage, lButtons, lIcon, PELMETRADialogBox.DefaultMessageOptions);
                // The dialog's own result is converted back; a result with no DialogResult
                // counterpart comes out as DialogResult.None.
                lResult = PELMETRADialogBox.FromMessageBoxResult(lDialogResult);
            }
            return lResult;
        }

        // Translators 

        //----------------------------------------------------------------------
        // FromMessageBoxIcon Method
        //
        //----------------------------------------------------------------------
        public static PELMETRADialogIcon FromMessageBoxIcon(MessageBoxIcon yIcon)
        {
            // MessageBoxIcon aliases share values with the cases listed (Hand and Stop equal
            // Error, Asterisk equals Information, Exclamation equals Warning), so they map as
            // well; None and anything else falls through to the dialog's None icon.
            switch (yIcon)
            {
                case MessageBoxIcon.Error:
                    return PELMETRADialogIcon.Error;

                case MessageBoxIcon.Information:
                    return PELMETRADialogIcon.Info;

                case MessageBoxIcon.Question:
                    return PELMETRADialogIcon.Question;

                case MessageBoxIcon.Warning:
                    return PELMETRADialogIcon.Warning;
            }
            return PELMETRADialogIcon.None;
        }

        //----------------------------------------------------------------------
        // FromMessageBoxButtons Method
        //
        //----------------------------------------------------------------------
        public static PELMETRADialogBoxButtons FromMessageBoxButtons(MessageBoxButtons yButtons)
        {
            // Any value without a case, such as OK or RetryCancel, falls back to the single OK
            // button.
            switch (yButtons)
            {
                case MessageBoxButtons.OKCancel:
                    return PELMETRADialogBoxButtons.OKCancel;

                case MessageBoxButtons.AbortRetryIgnore:
                    return PELMETRADialogBoxButtons.AbortRetryIgnore;

                case MessageBoxButtons.YesNoCancel:
                    return PELMETRADialogBoxButtons.YesNoCancel;

                case MessageBoxButtons.YesNo:
                    return PELMETRADialogBoxButtons.YesNo;
            }
            return PELMETRADialogBoxButtons.OK;
        }

        //----------------------------------------------------------------------
        // FromDialogResult Method
        //
        //----------------------------------------------------------------------
        public static  PELMETRADialogBoxResult FromDialogResult(DialogResult yResult)
        {
            // Each DialogResult with a matching dialog result is mapped one to one; None and any
            // other value yield the dialog's None.
            switch (yResult)
            {
                case DialogResult.Cancel:
                    return PELMETRADialogBoxResult.Cancel;

                case DialogResult.OK: 
                    return PELMETRADialogBoxResult.OK;

                case DialogResult.Abort:
                    return PELMETRADialogBoxResult.Abort;

                case DialogResult.Retry:
                    return PELMETRADialogBoxResult.Retry;

                case DialogResult.Ignore: 
                    return PELMETRADialogBoxResult.Ignore;

                case DialogResult.No: 
                    return PELMETRADialogBoxResult.No;

                case DialogResult.Yes: 
                    return PELMETRADialogBoxResult.Yes;
            }
            return PELMETRADialogBoxResult.None;
        }

        //----------------------------------------------------------------------
        // FromMessageBoxResult Method
        //
        //----------------------------------------------------------------------
        public static DialogResult FromMessageBoxResult(PELMETRADialogBoxResult yResult)
        {
            // This is the reverse of FromDialogResult, turning a dialog result into a WinForms
            // DialogResult; a value without a case here, for example one cast from a button such
            // as YesAll or Close, becomes DialogResult.None.
            switch (yResult)
            {
                case PELMETRADialogBoxResult.OK:
                    return DialogResult.OK;

                case PELMETRADialogBoxResult.Cancel:
                    return DialogResult.Cancel;

                case PELMETRADialogBoxResult.Abort:
                    return DialogResult.Abort;

                case PELMETRADialogBoxResult.Retry:
                    return DialogResult.Retry;

                case PELMETRADialogBoxResult.Ignore:
                    return DialogResult.Ignore;

                case PELMETRADialogBoxResult.No:
                    return DialogResult.No;

                case PELMETRADialogBoxResult.Yes:
                    return DialogResult.Yes;
            }
            return DialogResult.None;
        }
 
        #region EventHandlers

        protected override void OnShown(EventArgs e)
        {
            // Focus is set here rather than in ShowDialog because the buttons can take focus only
            // once the form is actually on screen.
            base.OnShown(e);

            // Set the focus on the default button
            //
            switch (_buttons)
            {
                case PELMETRADialogBoxButtons.OK:
                case PELMETRADialogBoxButtons.OKClose:
                case PELMETRADialogBoxButtons.OKCancel:
                    btnOK.Focus();
                    break;
                case PELMETRADialogBoxButtons.YesNo:
                case PELMETRADialogBoxButtons.YesNoCancel:
                    // Example: ShowYesNo called with options that contain DefaultNo focuses btnNo,
                    // so pressing Enter or Space right away answers No.
                    if ((_options & PELMETRADialogBoxOptions.DefaultNo) == PELMETRADialogBoxOptions.DefaultNo)
                    {
                        btnNo.Focus();
                    }
                    else
                    {
                        btnYes.Focus();
                    }
                    break;
                case PELMETRADialogBoxButtons.AbortRetryIgnore:
                    // DefaultNo is reused for this button set and selects Abort as the safer
                    // default over Retry.
                    if ((_options & PELMETRADialogBoxOptions.DefaultNo) == PELMETRADialogBoxOptions.DefaultNo)
                    {
                        btnAbort.Focus();
                    }
                    else
                    {
                        btnRetry.Focus();
                    }
                    break;
                // For Close and Cancel no button is focused explicitly, so focus stays wherever
                // the form put it.
                case PELMETRADialogBoxButtons.Close:
                case PELMETRADialogBoxButtons.Cancel:
                    break;
            }
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            base.OnKeyUp(e);

            // Escape closes without going through AllButtons_Click, so _result is not assigned on
            // this path and ShowDialog returns the value the field already held, which is its
            // default for a fresh box.
            if (e.KeyData == Keys.Escape)
            {
                this.Close();
            }
        }

        /// <summary>
        /// Sets up caption, icon, message and buttons and shows the dialog modally.
        /// </summary>
        //----------------------------------------------------------------------
        PELMETRADialogBoxResult ShowDialog(IWin32Window yParent, string yCaption, string yMessage, PELMETRADialogBoxButtons yButtons, PELMETRADialogIcon yIcon, PELMETRADialogBoxOptions yOptions)
        {
            // Caption und Message einstellen
            //
            this.Text = string.Format("{0} - {1}", PELMETRADialogBase.DialogHeader, yCaption);
            // The title is built by prefixing the base class's DialogHeader to the caption with "
            // - ", so a caption of "Frage:" appears after that header.
            _buttons = yButtons;
            // Options are stored before lblMessage.Text is assigned below, so a SizeChanged caused
            // by the new text is checked against this call's options rather than stale ones.
            _options = yOptions;

            // Icon laden 
            //
            if ((_options & PELMETRADialogBoxOptions.PreferLargeImage) == PELMETRADialogBoxOptions.PreferLargeImage)
            {
                lblIcon.PreferLargeImage = true;
                // The designer gives the icon label a width of 20; the larger image needs 36.
                lblIcon.Width = 36;
            }
            // The base class turns the icon enum into an image key path, and the label loads the
            // image from that path.
            lblIcon.PELMETRASetImage(PELMETRADialogBase.PELMETRAGetDialogIconKeyPath(yIcon));

            // Breite der Box dynamisch anpassen 
            //
            if ((_options & PELMETRADialogBoxOptions.AdjustWidth) == PELMETRADialogBoxOptions.AdjustWidth)
            {
                // The text is measured with the label's font, using the label's current size as
                // the proposed size, before the text is assigned.
                Size lTextMessage = TextRenderer.MeasureText(yMessage, lblMessage.Font, lblMessage.Size); 

                if (lTextMessage.Width > lblMessage.Width)
                {
                    int lWidth = lTextMessage.Width - lblMessage.Width; 
                    // Example: if the label is 388 wide and the text measures 500, the form grows
                    // by 112. The form's designer MaximumSize of 800 by 600 limits how far it can
                    // grow, and the docked panels pass the extra width on to the label.
                    this.Width += lWidth; 
                }
            }
            lblMessage.Text = yMessage;

            // Tags der Buttons setzen
            //
            btnOK.Tag = PELMETRADialogBoxButtons.OK;
            // Every button carries its own single flag in Tag; AllButtons_Click unboxes that Tag,
            // so a button with no Tag set would throw when clicked.
            btnYes.Tag = PELMETRADialogBoxButtons.Yes;
            btnYesAll.Tag = PELMETRADialogBoxButtons.YesAll;
            btnNo.Tag = PELMETRADialogBoxButtons.No;
            btnNoNone.Tag = PELMETRADialogBoxButtons.NoNone;
            btnCancel.Tag = PELMETRADialogBoxButtons.Cancel;
            btnClose.Tag = PELMETRADialogBoxButtons.Close;
            btnAbort.Tag = PELMETRADialogBoxButtons.Abort;
            btnRetry.Tag = PELMETRADialogBoxButtons.Retry;
            btnIgnore.Tag = PELMETRADialogBoxButtons.Ignore;

            // Sichtbarkeit der Buttons festlegen
            //
            btnOK.Visible = (_buttons & PELMETRADialogBoxButtons.OK) != 0;
            // The button set is tested bit by bit, so a combined value such as YesNoCancel shows
            // every button whose flag it contains. The modal ShowDialog(yParent) call that follows
            // blocks until a click or Escape closes the form.
            btnYes.Visible = (_buttons & PELMETRADialogBoxButtons.Yes) != 0;
            btnYesAll.Visible = (_buttons & PELMETRADialogBoxButtons.YesAll) != 0;
            btnNo.Visible = (_buttons & PELMETRADialogBoxButtons.No) != 0;
            btnNoNone.Visible = (_buttons & PELMETRADialogBoxButtons.NoNone) != 0;
            btnCancel.Visible = (_buttons & PELMETRADialogBoxButtons.Cancel) != 0;
            btnClose.Visible = (_buttons & PELMETRADialogBoxButtons.Close) != 0;
            btnAbort.Visible = (_buttons & PELMETRADialogBoxButtons.Abort) != 0;
            btnRetry.Visible = (_buttons & PELMETRADialogBoxButtons.Retry) != 0;
            btnIgnore.Visible = (_buttons & PELMETRADialogBoxButtons.Ignore) != 0;

            // Anzeigen 
            //-----------------------------------------------------------------
            this.ShowDialog(yParent);

            // Ende
            return _result; 
        }

        //----------------------------------------------------------------------
        // AllButtons_Click Method
        //
        //----------------------------------------------------------------------

        private void AllButtons_Click(object sender, EventArgs e)
        {
            // The sender is always one of the ten buttons wired to this handler in
            // InitializeComponent, and its Tag was set by ShowDialog.
            PELMETRADialogBoxButtons lButton = (PELMETRADialogBoxButtons)(sender as Control).Tag;
            // This cast relies on each single-button member of PELMETRADialogBoxButtons having the
            // same numeric value as the PELMETRADialogBoxResult member with the same meaning. If
            // either enum is renumbered without the other, clicks report the wrong result.
            _result = (PELMETRADialogBoxResult)lButton;
            // Assigning DialogResult on a modal form ends its modal loop and replaces the Cancel
            // value that the designer put on every button.
            DialogResult = PELMETRADialogBox.FromMessageBoxResult(_result);
            Close();
        }


        //----------------------------------------------------------------------
        // Sizing Methods
        //----------------------------------------------------------------------



        //----------------------------------------------------------------------
        // lblMessage_SizeChanged Method
        //
        //----------------------------------------------------------------------
        // If the detail text were displayed, after the size had already been calculated,
        // then we have to adjust the height of the form. 
        //----------------------------------------------------------------------

        private void lblMessage_SizeChanged(object sender, EventArgs e)
        {
            // Grows only in height, and only by the amount the two labels overflow panelText; the
            // form is never shrunk here.
            if ((_options & PELMETRADialogBoxOptions.AdjustHeight) == PELMETRADialogBoxOptions.AdjustHeight)
            {
                // The designer fields are null until InitializeComponent has assigned them, so the
                // handler skips the resize until all three exist.
                if (lblMessage != null && lblDescription != null && panelText != null)
                {
                    if (lblMessage.Height + lblDescription.Height > panelText.Height)
                    {
                        // Example: with a message height of 110, a description height of 16
                        // (counted even while the description is hidden) and a panel height of
                        // 114, the form grows by 12.
                        int lDelta = lblMessage.Height + lblDescription.Height - panelText.Height;
                        int lHeight = this.Height + lDelta;
                        this.Height = lHeight;
                    }
                }
            }
        }


        #endregion

        #endregion

        #region Member


        //----------------------------------------------------------------------
        // MessageResult Property
        //
        //----------------------------------------------------------------------
        // <value> MessageResult property value. </value>
        // <remarks> MessageResult property. </remarks>
        //----------------------------------------------------------------------

        public PELMETRADialogBoxResult MessageResult
        {
            // Returns the same value ShowDialog returns, that is, whatever the last click
            // assigned.
            get { return this._result; }
        }

        #endregion

        #region IDisposable override

        protected override void Dispose(bool disposing)
        {
            // components holds the designer's non-control components, if any; the child controls
            // are released by base.Dispose.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Settings 

        //----------------------------------------------------------------------
        // OnPELMETRASettingsUseInfoStorage Method
        //
        //----------------------------------------------------------------------
        protected override bool OnPELMETRASettingsUseInfoStorage()
        {
            // This box answers false to the base class's info-storage hook for every caption,
            // button set and options value.
            return false; 
        }

        #endregion

        #region Windows Forms Designer

        // Required designer variable.
        private System.ComponentModel.IContainer components = null;

        #region InitializeComponent

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.panelCloseBar = new System.Windows.Forms.Panel();
            this.panelLayout = new System.Windows.Forms.Panel();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnYes = new System.Windows.Forms.Button();
            this.btnYesAll = new System.Windows.Forms.Button();
            this.btnNo = new System.Windows.Forms.Button();
            this.btnNoNone = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnClose = new System.Windows.Forms.Button();
            this.btnAbort = new System.Windows.Forms.Button();
            this.btnRetry = new System.Windows.Forms.Button();
            this.btnIgnore = new System.Windows.Forms.Button();
            this.line1 = new CALNETEC.Windows.Forms.PELMETRASpacer();
            this.panelBase = new System.Windows.Forms.Panel();
            this.panelText = new System.Windows.Forms.Panel();
            this.lblDescription = new CALNETEC.Windows.Forms.Labels.PELMETRAAutoSizeLabel();
            this.lblMessage = new CALNETEC.Windows.Forms.Labels.PELMETRAAutoSizeLabel();
            this.panelOptions = new System.Windows.Forms.Panel();
            this.lblIcon = new CALNETEC.Windows.Forms.Labels.PELMETRALabel();
            this.panelCloseBar.SuspendLayout();
            this.panelLayout.SuspendLayout();
            this.panelBase.SuspendLayout();
            this.panelText.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelCloseBar
            // 
            this.panelCloseBar.Controls.Add(this.panelLayout);
            this.panelCloseBar.Controls.Add(this.line1);
            this.panelCloseBar.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelCloseBar.Location = new System.Drawing.Point(0, 130);
            this.panelCloseBar.Name = "panelCloseBar";
            this.panelCloseBar.Size = new System.Drawing.Size(424, 32);
            this.panelCloseBar.TabIndex = 1;
            // 
            // panelLayout
            // 
            this.panelLayout.Controls.Add(this.btnOK);
            this.panelLayout.Controls.Add(this.btnYes);
            this.panelLayout.Controls.Add(this.btnYesAll);
            this.panelLayout.Controls.Add(this.btnNo);
            this.panelLayout.Controls.Add(this.btnNoNone);
            this.panelLayout.Controls.Add(this.btnCancel);
            this.panelLayout.Controls.Add(this.btnClose);
            this.panelLayout.Controls.Add(this.btnAbort);
            this.panelLayout.Controls.Add(this.btnRetry);
            this.panelLayout.Controls.Add(this.btnIgnore);
            this.panelLayout.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelLayout.Location = new System.Drawing.Point(0, 5);
            this.panelLayout.Name = "panelLayout";
            this.panelLayout.Padding = new System.Windows.Forms.Padding(3, 3, 10, 2);
            this.panelLayout.Size = new System.Drawing.Size(424, 27);
            this.panelLayout.TabIndex = 7;
            // 
            // btnOK
            // 
            this.btnOK.AutoSize = true;
            this.btnOK.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnOK.Dock = System.Windows.Forms.DockStyle.Right;
            this.btnOK.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnOK.Location = new System.Drawing.Point(-387, 3);
            this.btnOK.MinimumSize = new System.Drawing.Size(80, 0);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(80, 22);
            this.btnOK.TabIndex = 3;
            this.btnOK.Text = "OK";
            this.btnOK.Click += new System.EventHandler(this.AllButtons_Click);
            // 
            // btnYes
            // 
            this.btnYes.AutoSize = true;
            this.btnYes.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.btnYes.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnYes.Dock = System.Windows.Forms.DockStyle.Right;
            this.btnYes.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnYes.Location = new System.Drawing.Point(-307, 3);
            this.btnYes.MinimumSize = new System.Drawing.Size(80, 0);
            this.btnYes.Name = "btnYes";
            this.btnYes.Size = new System.Drawing.Size(80, 22);
            this.btnYes.TabIndex = 6;
            this.btnYes.Text = "Ja";
            this.btnYes.Click += new System.EventHandler(this.AllButtons_Click);
            // 
            // btnYesAll
            // 
            this.btnYesAll.AutoSize = true;
            this.btnYesAll.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.btnYesAll.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnYesAll.Dock = System.Windows.Forms.DockStyle.Right;
            this.btnYesAll.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnYesAll.Location = new System.Drawing.Point(-227, 3);
            this.btnYesAll.MinimumSize = new System.Drawing.Size(80, 0);
            this.btnYesAll.Name = "btnYesAll";
            this.btnYesAll.Size = new System.Drawing.Size(80, 22);
            this.btnYesAll.TabIndex = 7;
            this.btnYesAll.Text = "Ja, Alle";
            this.btnYesAll.Click += new System.EventHandler(this.AllButtons_Click);
            // 
            // btnNo
            // 
            this.btnNo.AutoSize = true;
            this.btnNo.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.btnNo.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnNo.Dock = System.Windows.Forms.DockStyle.Right;
            this.btnNo.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnNo.Location = new System.Drawing.Point(-147, 3);
            this.btnNo.MinimumSize = new System.Drawing.Size(80, 0);
            this.btnNo.Name = "btnNo";
            this.btnNo.Size = new System.Drawing.Size(80, 22);
            this.btnNo.TabIndex = 5;
            this.btnNo.Text = "Nein";
            this.btnNo.Click += new System.EventHandler(this.AllButtons_Click);
            // 
            // btnNoNone
            // 
            this.btnNoNone.AutoSize = true;
            this.btnNoNone.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.btnNoNone.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnNoNone.Dock = System.Windows.Forms.DockStyle.Right;
            this.btnNoNone.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnNoNone.Location = new System.Drawing.Point(-67, 3);
            this.btnNoNone.MinimumSize = new System.Drawing.Size(80, 0);
            this.btnNoNone.Name = "btnNoNone";
            this.btnNoNone.Size = new System.Drawing.Size(80, 22);
            this.btnNoNone.TabIndex = 8;
            this.btnNoNone.Text = "Nein, Keine";
            this.btnNoNone.Click += new System.EventHandler(this.AllButtons_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.AutoSize = true;
            this.btnCancel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Dock = System.Windows.Forms.DockStyle.Right;
            this.btnCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnCancel.Location = new System.Drawing.Point(13, 3);
            this.btnCancel.MinimumSize = new System.Drawing.Size(80, 0);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(80, 22);
            this.btnCancel.TabIndex = 4;
            this.btnCancel.Text = "Abbrechen";
            this.btnCancel.Click += new System.EventHandler(this.AllButtons_Click);
            // 
            // btnClose
            // 
            this.btnClose.AutoSize = true;
            this.btnClose.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnClose.Dock = System.Windows.Forms.DockStyle.Right;
            this.btnClose.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnClose.Location = new System.Drawing.Point(93, 3);
            this.btnClose.MinimumSize = new System.Drawing.Size(80, 0);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(80, 22);
            this.btnClose.TabIndex = 0;
            this.btnClose.Text = "Schließen";
            this.btnClose.Click += new System.EventHandler(this.AllButtons_Click);
            // 
            // btnAbort
            // 
            this.btnAbort.AutoSize = true;
            this.btnAbort.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.btnAbort.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnAbort.Dock = System.Windows.Forms.DockStyle.Right;
            this.btnAbort.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnAbort.Location = new System.Drawing.Point(173, 3);
            this.btnAbort.MinimumSize = new System.Drawing.Size(80, 0);
            this.btnAbort.Name = "btnAbort";
            this.btnAbort.Size = new System.Drawing.Size(80, 22);
            this.btnAbort.TabIndex = 11;
            this.btnAbort.Text = "Abbrechen";
            this.btnAbort.Click += new System.EventHandler(this.AllButtons_Click);
            // 
            // btnRetry
            // 
            this.btnRetry.AutoSize = true;
            this.btnRetry.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.btnRetry.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnRetry.Dock = System.Windows.Forms.DockStyle.Right;
            this.btnRetry.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnRetry.Location = new System.Drawing.Point(253, 3);
            this.btnRetry.MinimumSize = new System.Drawing.Size(80, 0);
            this.btnRetry.Name = "btnRetry";
            this.btnRetry.Size = new System.Drawing.Size(81, 22);
            this.btnRetry.TabIndex = 10;
            this.btnRetry.Text = "Wiederholen";
            this.btnRetry.Click += new System.EventHandler(this.AllButtons_Click);
            // 
            // btnIgnore
            // 
            this.btnIgnore.AutoSize = true;
            this.btnIgnore.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.btnIgnore.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnIgnore.Dock = System.Windows.Forms.DockStyle.Right;
            this.btnIgnore.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnIgnore.Location = new System.Drawing.Point(334, 3);
            this.btnIgnore.MinimumSize = new System.Drawing.Size(80, 0);
            this.btnIgnore.Name = "btnIgnore";
            this.btnIgnore.Size = new System.Drawing.Size(80, 22);
            this.btnIgnore.TabIndex = 9;
            this.btnIgnore.Text = "Ignorieren";
            this.btnIgnore.Click += new System.EventHandler(this.AllButtons_Click);
            // 
            // line1
            // 
            this.line1.Dock = System.Windows.Forms.DockStyle.Top;
            this.line1.Location = new System.Drawing.Point(0, 0);
            this.line1.Name = "line1";
            this.line1.Padding = new System.Windows.Forms.Padding(2);
            this.line1.Size = new System.Drawing.Size(424, 5);
            this.line1.TabIndex = 8;
            // 
            // panelBase
            // 
            this.panelBase.Controls.Add(this.panelText);
            this.panelBase.Controls.Add(this.panelOptions);
            this.panelBase.Controls.Add(this.lblIcon);
            this.panelBase.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelBase.Location = new System.Drawing.Point(0, 0);
            this.panelBase.Name = "panelBase";
            this.panelBase.Padding = new System.Windows.Forms.Padding(8);
            this.panelBase.Size = new System.Drawing.Size(424, 130);
            this.panelBase.TabIndex = 7;
            // 
            // panelText
            // 
            this.panelText.AutoScroll = true;
            this.panelText.Controls.Add(this.lblDescription);
            this.panelText.Controls.Add(this.lblMessage);
            this.panelText.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelText.Location = new System.Drawing.Point(28, 8);
            this.panelText.Name = "panelText";
            this.panelText.Size = new System.Drawing.Size(388, 114);
            this.panelText.TabIndex = 5;
            // 
            // lblDescription
            // 
            this.lblDescription.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblDescription.Location = new System.Drawing.Point(0, 29);
            this.lblDescription.Name = "lblDescription";
            this.lblDescription.Padding = new System.Windows.Forms.Padding(2, 8, 8, 8);
            this.lblDescription.Size = new System.Drawing.Size(388, 16);
            this.lblDescription.TabIndex = 3;
            this.lblDescription.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblDescription.Visible = false;
            // 
            // lblMessage
            // 
            this.lblMessage.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblMessage.Location = new System.Drawing.Point(0, 0);
            this.lblMessage.Name = "lblMessage";
            this.lblMessage.Padding = new System.Windows.Forms.Padding(2, 8, 8, 8);
            this.lblMessage.Size = new System.Drawing.Size(388, 29);
            this.lblMessage.TabIndex = 2;
            this.lblMessage.Text = "Message";
            this.lblMessage.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblMessage.SizeChanged += new System.EventHandler(this.lblMessage_SizeChanged);
            // 
            // panelOptions
            // 
            this.panelOptions.AutoSize = true;
            this.panelOptions.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelOptions.Location = new System.Drawing.Point(28, 8);
            this.panelOptions.Name = "panelOptions";
            this.panelOptions.Size = new System.Drawing.Size(388, 0);
            this.panelOptions.TabIndex = 4;
            // 
            // lblIcon
            // 
            this.lblIcon.Dock = System.Windows.Forms.DockStyle.Left;
            this.lblIcon.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.lblIcon.Location = new System.Drawing.Point(8, 8);
            this.lblIcon.Name = "lblIcon";
            this.lblIcon.Padding = new System.Windows.Forms.Padding(0, 4, 0, 0);
            this.lblIcon.Size = new System.Drawing.Size(20, 114);
            this.lblIcon.TabIndex = 1;
            // 
            // PELMETRADialogBox
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.ClientSize = new System.Drawing.Size(424, 162);
            this.Controls.Add(this.panelBase);
            this.Controls.Add(this.panelCloseBar);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(800, 600);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(440, 200);
            this.Name = "PELMETRADialogBox";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "PELMETRADialogBox";
            this.panelCloseBar.ResumeLayout(false);
            this.panelLayout.ResumeLayout(false);
            this.panelLayout.PerformLayout();
            this.panelBase.ResumeLayout(false);
            this.panelBase.PerformLayout();
            this.panelText.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        /// <summary>
        /// panelCloseBar is docked to the bottom with the line1 spacer on top and panelLayout
        /// filling the rest. Inside panelLayout the buttons are docked right, so hidden buttons
        /// take no space and the visible ones line up from the right edge.
        /// </summary>
        private System.Windows.Forms.Panel panelCloseBar;
        private System.Windows.Forms.Panel panelLayout;
        private PELMETRASpacer line1;
        private System.Windows.Forms.Button btnClose;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnYes;
        private System.Windows.Forms.Button btnYesAll;
        private System.Windows.Forms.Button btnNo;
        private System.Windows.Forms.Button btnNoNone;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Panel panelBase;
        private System.Windows.Forms.Panel panelOptions;
        private PELMETRAAutoSizeLabel lblDescription;
        private PELMETRAAutoSizeLabel lblMessage;
        private CALNETEC.Windows.Forms.Labels.PELMETRALabel lblIcon;
        private System.Windows.Forms.Panel panelText;
        private System.Windows.Forms.Button btnAbort;
        private System.Windows.Forms.Button btnRetry;
        private System.Windows.Forms.Button btnIgnore; 
        #endregion
    }
}
