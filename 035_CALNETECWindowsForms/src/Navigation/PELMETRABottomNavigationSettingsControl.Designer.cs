namespace CALNETEC.Windows.Forms.Navigation
{
    partial class PELMETRABottomNavigationSettingsControl
    {
        /// <summary>
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Verwendete Ressourcen bereinigen.
        /// </summary>
        /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        #region Vom Komponenten-Designer generierter Code

        /// <summary>
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            this.spnHoverDelay = new CALNETEC.Windows.Forms.TextBoxes.PELMETRASpinner();
            this.lblHHoverDelay = new System.Windows.Forms.Label();
            this.ctlPanelProperties = new CALNETEC.Windows.Forms.Navigation.PELMETRABottomNavigationPanelSettingsListControl();
            this.chkSmallImages = new System.Windows.Forms.CheckBox();
            this.lblOrder = new System.Windows.Forms.Label();
            this.btnResetToDefault = new System.Windows.Forms.Button();
            this.chkExpanderLeft = new System.Windows.Forms.CheckBox();
            this.chkExpanderSparse = new System.Windows.Forms.CheckBox();
            this.chkHoverParentActive = new System.Windows.Forms.CheckBox();
            this.grpOptions = new System.Windows.Forms.GroupBox();
            this.btnAccept = new System.Windows.Forms.Button();
            this.chkUseRightClick = new System.Windows.Forms.CheckBox();
            this.chkUseRightToLeft = new System.Windows.Forms.CheckBox();
            this.panelHeader = new System.Windows.Forms.Panel();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.spnHoverDelay)).BeginInit();
            this.grpOptions.SuspendLayout();
            this.panelHeader.SuspendLayout();
            this.SuspendLayout();
            // 
            // spnHoverDelay
            // 
            this.cmEventNotifier.SetEventNotification(this.spnHoverDelay, true);
            this.spnHoverDelay.Increment = 100;
            this.spnHoverDelay.Location = new System.Drawing.Point(200, 89);
            this.spnHoverDelay.Maximum = 2000;
            this.spnHoverDelay.Minimum = 300;
            this.spnHoverDelay.Name = "spnHoverDelay";
            this.spnHoverDelay.Size = new System.Drawing.Size(75, 20);
            this.spnHoverDelay.TabIndex = 4;
            this.spnHoverDelay.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.spnHoverDelay.Value = 1000;
            // 
            // lblHHoverDelay
            // 
            this.lblHHoverDelay.AutoSize = true;
            this.lblHHoverDelay.Location = new System.Drawing.Point(15, 91);
            this.lblHHoverDelay.Name = "lblHHoverDelay";
            this.lblHHoverDelay.Size = new System.Drawing.Size(165, 13);
            this.lblHHoverDelay.TabIndex = 3;
            this.lblHHoverDelay.Text = "Verzögerung für Mouse-Over(ms):";
            // 
            // ctlPanelProperties
            // 
            this.ctlPanelProperties.Dock = System.Windows.Forms.DockStyle.Fill;
            this.cmEventNotifier.SetEventNotification(this.ctlPanelProperties, true);
            this.ctlPanelProperties.Location = new System.Drawing.Point(0, 31);
            this.ctlPanelProperties.Name = "ctlPanelProperties";
            this.ctlPanelProperties.Size = new System.Drawing.Size(474, 213);
            this.ctlPanelProperties.TabIndex = 1;
            // 
            // chkSmallImages
            // 
            this.chkSmallImages.AutoSize = true;
            this.cmEventNotifier.SetEventNotification(this.chkSmallImages, true);
            this.chkSmallImages.Location = new System.Drawing.Point(18, 20);
            this.chkSmallImages.Name = "chkSmallImages";
            this.chkSmallImages.Size = new System.Drawing.Size(98, 17);
            this.chkSmallImages.TabIndex = 0;
            this.chkSmallImages.Text = "Kleine Symbole";
            this.chkSmallImages.UseVisualStyleBackColor = true;
            // 
            // lblOrder
            // 
            this.lblOrder.AutoSize = true;
            this.lblOrder.Location = new System.Drawing.Point(15, 14);
            this.lblOrder.Name = "lblOrder";
            this.lblOrder.Size = new System.Drawing.Size(156, 13);
            this.lblOrder.TabIndex = 0;
            this.lblOrder.Text = "In dieser Reihenfolge anzeigen:";
            // 
            // btnResetToDefault
            // 
            this.btnResetToDefault.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnResetToDefault.Location = new System.Drawing.Point(291, 5);
            this.btnResetToDefault.Name = "btnResetToDefault";
            this.btnResetToDefault.Size = new System.Drawing.Size(171, 23);
            this.btnResetToDefault.TabIndex = 1;
            this.btnResetToDefault.Text = "Zurücksetzen auf Standard";
            this.btnResetToDefault.UseVisualStyleBackColor = true;
            this.btnResetToDefault.Click += new System.EventHandler(this.btnResetToDefault_Click);
            // 
            // chkExpanderLeft
            // 
            this.chkExpanderLeft.AutoSize = true;
            this.cmEventNotifier.SetEventNotification(this.chkExpanderLeft, true);
            this.chkExpanderLeft.Location = new System.Drawing.Point(293, 20);
            this.chkExpanderLeft.Name = "chkExpanderLeft";
            this.chkExpanderLeft.Size = new System.Drawing.Size(133, 17);
            this.chkExpanderLeft.TabIndex = 5;
            this.chkExpanderLeft.Text = "Weitere links anzeigen";
            this.chkExpanderLeft.UseVisualStyleBackColor = true;
            // 
            // chkExpanderSparse
            // 
            this.chkExpanderSparse.AutoSize = true;
            this.cmEventNotifier.SetEventNotification(this.chkExpanderSparse, true);
            this.chkExpanderSparse.Location = new System.Drawing.Point(293, 43);
            this.chkExpanderSparse.Name = "chkExpanderSparse";
            this.chkExpanderSparse.Size = new System.Drawing.Size(170, 17);
            this.chkExpanderSparse.TabIndex = 6;
            this.chkExpanderSparse.Text = "Weitere nur als [•••] anzeigen";
            this.chkExpanderSparse.UseVisualStyleBackColor = true;
            // 
            // chkHoverParentActive
            // 
            this.chkHoverParentActive.AutoSize = true;
            this.cmEventNotifier.SetEventNotification(this.chkHoverParentActive, true);
            this.chkHoverParentActive.Location = new System.Drawing.Point(18, 69);
            this.chkHoverParentActive.Name = "chkHoverParentActive";
            this.chkHoverParentActive.Size = new System.Drawing.Size(209, 17);
            this.chkHoverParentActive.TabIndex = 2;
            this.chkHoverParentActive.Text = "Mouse-Over nur wenn Hauptform aktiv";
            this.chkHoverParentActive.UseVisualStyleBackColor = true;
            // 
            // grpOptions
            // 
            this.grpOptions.Controls.Add(this.btnAccept);
            this.grpOptions.Controls.Add(this.chkUseRightClick);
            this.grpOptions.Controls.Add(this.chkHoverParentActive);
            this.grpOptions.Controls.Add(this.chkSmallImages);
            this.grpOptions.Controls.Add(this.chkExpanderSparse);
            this.grpOptions.Controls.Add(this.lblHHoverDelay);
            this.grpOptions.Controls.Add(this.chkUseRightToLeft);
            this.grpOptions.Controls.Add(this.chkExpanderLeft);
            this.grpOptions.Controls.Add(this.spnHoverDelay);
            this.grpOptions.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.grpOptions.Location = new System.Drawing.Point(0, 244);
            this.grpOptions.Name = "grpOptions";
            this.grpOptions.Size = new System.Drawing.Size(474, 120);
            this.grpOptions.TabIndex = 2;
            this.grpOptions.TabStop = false;
            this.grpOptions.Text = "Einstellungen: ";
            // 
            // btnAccept
            // 
            this.btnAccept.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnAccept.Location = new System.Drawing.Point(291, 87);
            this.btnAccept.Name = "btnAccept";
            this.btnAccept.Size = new System.Drawing.Size(171, 23);
            this.btnAccept.TabIndex = 7;
            this.btnAccept.Text = "Änderungen übernehmen";
            this.btnAccept.UseVisualStyleBackColor = true;
            this.btnAccept.Click += new System.EventHandler(this.btnAccept_Click);
            // 
            // chkUseRightClick
            // 
            this.chkUseRightClick.AutoSize = true;
            this.cmEventNotifier.SetEventNotification(this.chkUseRightClick, true);
            this.chkUseRightClick.Location = new System.Drawing.Point(18, 43);
            this.chkUseRightClick.Name = "chkUseRightClick";
            this.chkUseRightClick.Size = new System.Drawing.Size(187, 17);
            this.chkUseRightClick.TabIndex = 1;
            this.chkUseRightClick.Text = "Rechtsklick für Popup verwenden";
            this.toolTip.SetToolTipHeader(this.chkUseRightClick, "Rechtsklick für Popup verwenden");
            this.toolTip.SetToolTipText(this.chkUseRightClick, "\r\nVerwenden Sie den Maus-Rechtsklick für die Aktivierung\r\nder Popup-Fenster; um ins " +
        "Kontext-Menu zu kommen\r\nhalte Sie bitte die Umschalttaste(Shift) gedrückt.");
            this.chkUseRightClick.UseVisualStyleBackColor = true;
            // 
            // chkUseRightToLeft
            // 
            this.chkUseRightToLeft.AutoSize = true;
            this.cmEventNotifier.SetEventNotification(this.chkUseRightToLeft, true);
            this.chkUseRightToLeft.Location = new System.Drawing.Point(293, 66);
            this.chkUseRightToLeft.Name = "chkUseRightToLeft";
            this.chkUseRightToLeft.Size = new System.Drawing.Size(140, 17);
            this.chkUseRightToLeft.TabIndex = 5;
            this.chkUseRightToLeft.Text = "Rechtsbündig anordnen";
            this.chkUseRightToLeft.UseVisualStyleBackColor = true;
            // 
            // panelHeader
            // 
            this.panelHeader.Controls.Add(this.btnResetToDefault);
            this.panelHeader.Controls.Add(this.lblOrder);
            this.panelHeader.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelHeader.Location = new System.Drawing.Point(0, 0);
            this.panelHeader.Name = "panelHeader";
            this.panelHeader.Size = new System.Drawing.Size(474, 31);
            this.panelHeader.TabIndex = 0;
            // 
            // PELMETRABottomNavigationSettingsControl
            // 
            this.Controls.Add(this.ctlPanelProperties);
            this.Controls.Add(this.grpOptions);
            this.Controls.Add(this.panelHeader);
            this.Name = "PELMETRABottomNavigationSettingsControl";
            this.Size = new System.Drawing.Size(474, 364);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.spnHoverDelay)).EndInit();
            this.grpOptions.ResumeLayout(false);
            this.grpOptions.PerformLayout();
            this.panelHeader.ResumeLayout(false);
            this.panelHeader.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private TextBoxes.PELMETRASpinner spnHoverDelay;
        private System.Windows.Forms.Label lblHHoverDelay;
        private PELMETRABottomNavigationPanelSettingsListControl ctlPanelProperties;
        private System.Windows.Forms.CheckBox chkSmallImages;
        private System.Windows.Forms.Label lblOrder;
        private System.Windows.Forms.Button btnResetToDefault;
        private System.Windows.Forms.CheckBox chkExpanderLeft;
        private System.Windows.Forms.CheckBox chkExpanderSparse;
        private System.Windows.Forms.CheckBox chkHoverParentActive;
        private System.Windows.Forms.GroupBox grpOptions;
        private System.Windows.Forms.CheckBox chkUseRightClick;
        private System.Windows.Forms.Panel panelHeader;
        private System.Windows.Forms.Button btnAccept;
        private System.Windows.Forms.CheckBox chkUseRightToLeft;
    }
}
