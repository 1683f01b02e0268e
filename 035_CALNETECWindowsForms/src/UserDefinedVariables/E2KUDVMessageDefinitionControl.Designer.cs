namespace CALNETEC.Windows.Forms.UserDefinedVariables
{
    partial class E2KUDVMessageDefinitionControl
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.txtMessageText = new CALNETEC.Windows.Forms.TextBoxes.PELMETRATextBox();
            this.lblHMessageTyp = new CALNETEC.Windows.Forms.Labels.PELMETRALabel();
            this.lblHMessageText = new CALNETEC.Windows.Forms.Labels.PELMETRALabel();
            this.lddMessageTyp = new CALNETEC.Windows.Forms.DropDowns.PELMETRAListDropDown();
            this.lblIcon = new CALNETEC.Windows.Forms.Labels.PELMETRALabel();
            this.mtxtInitialVisible = new CALNETEC.Windows.Forms.TextBoxes.PELMETRASingleLineTextPopupControl();
            this.lblHInitialVisible = new CALNETEC.Windows.Forms.Labels.PELMETRALabel();
            this.chkVisible = new System.Windows.Forms.CheckBox();
            this.lblHGroupVisible = new CALNETEC.Windows.Forms.Labels.PELMETRALabel();
            this.chkPreMerge = new System.Windows.Forms.CheckBox();
            this.panelCaption.SuspendLayout();
            this.panelContents.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lddMessageTyp)).BeginInit();
            this.SuspendLayout();
            // 
            // panelCaption
            // 
            this.panelCaption.Controls.Add(this.lblIcon);
            this.panelCaption.Controls.Add(this.lblHMessageTyp);
            this.panelCaption.Controls.Add(this.lblHMessageText);
            this.panelCaption.Controls.Add(this.lblHGroupVisible);
            this.panelCaption.Size = new System.Drawing.Size(120, 131);
            // 
            // panelContents
            // 
            this.panelContents.Controls.Add(this.chkPreMerge);
            this.panelContents.Controls.Add(this.mtxtInitialVisible);
            this.panelContents.Controls.Add(this.lblHInitialVisible);
            this.panelContents.Controls.Add(this.chkVisible);
            this.panelContents.Controls.Add(this.lddMessageTyp);
            this.panelContents.Controls.Add(this.txtMessageText);
            this.panelContents.Size = new System.Drawing.Size(517, 131);
            // 
            // txtMessageText
            // 
            this.txtMessageText.AcceptsReturn = true;
            this.txtMessageText.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cmEventNotifier.SetEventNotification(this.txtMessageText, true);
            this.txtMessageText.Location = new System.Drawing.Point(6, 58);
            this.txtMessageText.Multiline = true;
            this.txtMessageText.Name = "txtMessageText";
            this.txtMessageText.PromptText = "<Hinweistext>";
            this.txtMessageText.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtMessageText.Size = new System.Drawing.Size(508, 67);
            this.txtMessageText.TabIndex = 5;
            // 
            // lblHMessageTyp
            // 
            this.lblHMessageTyp.AutoSize = true;
            this.lblHMessageTyp.Location = new System.Drawing.Point(6, 7);
            this.lblHMessageTyp.Name = "lblHMessageTyp";
            this.lblHMessageTyp.Size = new System.Drawing.Size(61, 13);
            this.lblHMessageTyp.TabIndex = 0;
            this.lblHMessageTyp.Text = "Hinweistyp:";
            // 
            // lblHMessageText
            // 
            this.lblHMessageText.AutoSize = true;
            this.lblHMessageText.Location = new System.Drawing.Point(3, 61);
            this.lblHMessageText.Name = "lblHMessageText";
            this.lblHMessageText.Size = new System.Drawing.Size(64, 13);
            this.lblHMessageText.TabIndex = 2;
            this.lblHMessageText.Text = "Hinweistext:";
            // 
            // lddMessageTyp
            // 
            this.lddMessageTyp.AttachToEditContextMenu = true;
            this.cmEventNotifier.SetEventNotification(this.lddMessageTyp, true);
            this.lddMessageTyp.Location = new System.Drawing.Point(6, 3);
            this.lddMessageTyp.Name = "lddMessageTyp";
            this.lddMessageTyp.Size = new System.Drawing.Size(135, 21);
            this.lddMessageTyp.TabIndex = 0;
            this.lddMessageTyp.SelectionChangeCommitted += new System.EventHandler(this.lddMessageTyp_SelectionChangeCommitted);
            // 
            // lblIcon
            // 
            this.lblIcon.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblIcon.BackColor = System.Drawing.Color.Transparent;
            this.lblIcon.Location = new System.Drawing.Point(93, 3);
            this.lblIcon.Name = "lblIcon";
            this.lblIcon.Size = new System.Drawing.Size(21, 20);
            this.lblIcon.TabIndex = 3;
            this.lblIcon.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // mtxtInitialVisible
            // 
            this.mtxtInitialVisible.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cmEventNotifier.SetEventNotification(this.mtxtInitialVisible, true);
            this.mtxtInitialVisible.Location = new System.Drawing.Point(147, 32);
            this.mtxtInitialVisible.Name = "mtxtInitialVisible";
            this.mtxtInitialVisible.PromptText = "<Initial Tag-Name oder ProcessCode>";
            this.mtxtInitialVisible.Size = new System.Drawing.Size(367, 20);
            this.mtxtInitialVisible.TabIndex = 4;
            // 
            // lblHInitialVisible
            // 
            this.lblHInitialVisible.AutoSize = true;
            this.lblHInitialVisible.Location = new System.Drawing.Point(79, 36);
            this.lblHInitialVisible.Name = "lblHInitialVisible";
            this.lblHInitialVisible.Size = new System.Drawing.Size(54, 13);
            this.lblHInitialVisible.TabIndex = 3;
            this.lblHInitialVisible.Text = "Initialwert:";
            // 
            // chkVisible
            // 
            this.chkVisible.AutoSize = true;
            this.chkVisible.Location = new System.Drawing.Point(8, 35);
            this.chkVisible.Name = "chkVisible";
            this.chkVisible.Size = new System.Drawing.Size(65, 17);
            this.chkVisible.TabIndex = 2;
            this.chkVisible.Text = "Sichtbar";
            this.chkVisible.UseVisualStyleBackColor = true;
            // 
            // lblHGroupVisible
            // 
            this.lblHGroupVisible.AutoSize = true;
            this.lblHGroupVisible.Location = new System.Drawing.Point(6, 36);
            this.lblHGroupVisible.Name = "lblHGroupVisible";
            this.lblHGroupVisible.Size = new System.Drawing.Size(49, 13);
            this.lblHGroupVisible.TabIndex = 1;
            this.lblHGroupVisible.Text = "Sichtbar:";
            // 
            // chkPreMerge
            // 
            this.chkPreMerge.AutoSize = true;
            this.cmEventNotifier.SetEventNotification(this.chkPreMerge, true);
            this.chkPreMerge.Location = new System.Drawing.Point(147, 6);
            this.chkPreMerge.Name = "chkPreMerge";
            this.chkPreMerge.Size = new System.Drawing.Size(75, 17);
            this.chkPreMerge.TabIndex = 1;
            this.chkPreMerge.Text = "Pre-Merge";
            this.chkPreMerge.UseVisualStyleBackColor = true;
            // 
            // E2KUDVMessageDefinitionControl
            // 
            this.Name = "E2KUDVMessageDefinitionControl";
            this.Size = new System.Drawing.Size(637, 131);
            this.panelCaption.ResumeLayout(false);
            this.panelCaption.PerformLayout();
            this.panelContents.ResumeLayout(false);
            this.panelContents.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lddMessageTyp)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private CALNETEC.Windows.Forms.TextBoxes.PELMETRATextBox txtMessageText;
        private CALNETEC.Windows.Forms.Labels.PELMETRALabel lblHMessageTyp;
        private CALNETEC.Windows.Forms.Labels.PELMETRALabel lblHMessageText;
        private CALNETEC.Windows.Forms.DropDowns.PELMETRAListDropDown lddMessageTyp;
        private CALNETEC.Windows.Forms.Labels.PELMETRALabel lblIcon;
        private CALNETEC.Windows.Forms.Labels.PELMETRALabel lblHGroupVisible;
        private CALNETEC.Windows.Forms.TextBoxes.PELMETRASingleLineTextPopupControl mtxtInitialVisible;
        private CALNETEC.Windows.Forms.Labels.PELMETRALabel lblHInitialVisible;
        private System.Windows.Forms.CheckBox chkVisible;
        private System.Windows.Forms.CheckBox chkPreMerge;
    }
}
