/*
 * Builds, in code, a bottom-docked bar that every derived dialog inherits. The close button,
 * docked right, is the form's CancelButton, so a click or Escape closes a modal dialog with
 * DialogResult.Cancel. The check box, docked left, stays hidden until ShowConfirmationCheckBox
 * sets a name. After that, each click stores its checked state in E2KGUIManager.DialogConfirmation
 * under that name. The bar is built in the constructor, so it exists before any derived
 * constructor runs.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CALNETEC.Common;

namespace CALNETEC.Windows.Forms.Dialogs
{
    /// <summary>
    /// Dialog with a close bar at the bottom: a Close button (Esc) and an optional "do not show
    /// again" check box whose answer is stored under a confirmation name.
    /// </summary>
    public class PELMETRADialogWithCloseBox : PELMETRADialogBase
    {
        private Panel panelCloseBar;
        private Button btnClose;
        private CheckBox chkConfirmation;
        /// <summary>
        /// Empty means no name was given; clicks then store nothing.
        /// </summary>
        private string _confirmationName = "";

        public PELMETRADialogWithCloseBox()
            : base()
        {
            InitializeCloseBar();
        }

        private void InitializeCloseBar()
        {
            this.panelCloseBar = new Panel();
            this.btnClose = new Button();
            this.chkConfirmation = new CheckBox();
            // Layout is suspended while the children are set up and resumed at the end, so docking
            // is computed once rather than after each property.
            this.panelCloseBar.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnClose
            // 
            this.btnClose.DialogResult = DialogResult.Cancel;
            // With Dock Right the button keeps its 90 pixel width and takes the bar's inner
            // height: 32 minus 4 top and 4 bottom padding gives 24.
            this.btnClose.Dock = DockStyle.Right;
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new Size(90, 24);
            this.btnClose.TabIndex = 1;
            this.btnClose.Text = "Schließen";
            this.btnClose.UseVisualStyleBackColor = true;
            // 
            // chkConfirmation
            // 
            this.chkConfirmation.AutoSize = true;
            // With AutoSize, the width follows the text, and the box sits against the bar's left
            // padding of 6.
            this.chkConfirmation.Dock = DockStyle.Left;
            this.chkConfirmation.Name = "chkConfirmation";
            this.chkConfirmation.TabIndex = 0;
            this.chkConfirmation.Text = "Diesen Dialog nicht mehr anzeigen.";
            this.chkConfirmation.Visible = false;
            // Click, not CheckedChanged, so setting Checked in code stores nothing.
            this.chkConfirmation.Click += new EventHandler(this.chkConfirmation_Click);
            // 
            // panelCloseBar
            // 
            this.panelCloseBar.Controls.Add(this.chkConfirmation);
            this.panelCloseBar.Controls.Add(this.btnClose);
            this.panelCloseBar.Dock = DockStyle.Bottom;
            this.panelCloseBar.Name = "panelCloseBar";
            this.panelCloseBar.Padding = new Padding(6, 4, 8, 4);
            this.panelCloseBar.Size = new Size(300, 32);
            this.panelCloseBar.TabIndex = 99;
            // 
            // PELMETRADialogWithCloseBox
            // 
            this.Controls.Add(this.panelCloseBar);
            // Escape then presses btnClose, whose DialogResult.Cancel closes the dialog.
            this.CancelButton = this.btnClose;
            this.panelCloseBar.ResumeLayout(false);
            this.panelCloseBar.PerformLayout();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Hidden from the designer and its serializer, so derived dialogs get no generated code
        /// for this base-created button.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Button ButtonClose
        {
            get { return btnClose; }
        }

        /// <summary>
        /// Shows the check box; ticking it stores the answer under yConfirmationName via
        /// E2KGUIManager.DialogConfirmation. An empty text keeps the default text.
        /// </summary>
        public void ShowConfirmationCheckBox(string yConfirmationName, string yText = null)
        {
            // Null becomes "", which the click handler's empty check relies on.
            _confirmationName = yConfirmationName ?? "";
            if (!string.IsNullOrEmpty(yText))
                chkConfirmation.Text = yText;
            chkConfirmation.Visible = true;
        }

        private void chkConfirmation_Click(object sender, EventArgs e)
        {
            // With no name, a click only toggles the box.
            if (_confirmationName != "")
                E2KGUIManager.DialogConfirmation.SetConfirmed(_confirmationName, chkConfirmation.Checked);
        }
    }
}
