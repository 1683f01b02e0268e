namespace CALNETEC.Windows.Forms.DropDowns
{
    public partial class PELMETRAMultiPageDropDownConfigControl
    {
        /// <summary>
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Verwendete Ressourcen bereinigen.
        /// </summary>
        /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
        protected override void Dispose( bool disposing )
        {
            if( disposing && ( components != null ) )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        #region Vom Komponenten-Designer generierter Code

        /// <summary>
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
			this.components = new System.ComponentModel.Container();
			this.grpConfig = new System.Windows.Forms.GroupBox();
			this.chkSaveDropDownSize = new System.Windows.Forms.CheckBox();
			this.lime = new CALNETEC.Windows.Forms.PELMETRASpacer();
			this.chkHoverSelection = new System.Windows.Forms.CheckBox();
			this.chkSelectWithSingleClick = new System.Windows.Forms.CheckBox();
			this.chkActivateTabsWithMouseOver = new System.Windows.Forms.CheckBox();
			this.cncNotification = new CALNETEC.Windows.Forms.ChangedNotificationController(this.components);
			this.grpConfig.SuspendLayout();
			this.SuspendLayout();
			// 
			// grpConfig
			// 
			this.grpConfig.Controls.Add(this.chkSaveDropDownSize);
			this.grpConfig.Controls.Add(this.lime);
			this.grpConfig.Controls.Add(this.chkHoverSelection);
			this.grpConfig.Controls.Add(this.chkSelectWithSingleClick);
			this.grpConfig.Controls.Add(this.chkActivateTabsWithMouseOver);
			this.grpConfig.Dock = System.Windows.Forms.DockStyle.Fill;
			this.grpConfig.Location = new System.Drawing.Point(2, 2);
			this.grpConfig.Name = "grpConfig";
			this.grpConfig.Size = new System.Drawing.Size(338, 275);
			this.grpConfig.TabIndex = 0;
			this.grpConfig.TabStop = false;
			this.grpConfig.Text = "Listen-Auswahl konfigurieren... ";
			// 
			// chkSaveDropDownSize
			// 
			this.chkSaveDropDownSize.AutoSize = true;
			this.cncNotification.SetChangedNotification(this.chkSaveDropDownSize, true);
			this.chkSaveDropDownSize.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkSaveDropDownSize.Location = new System.Drawing.Point(8, 88);
			this.chkSaveDropDownSize.Name = "chkSaveDropDownSize";
			this.chkSaveDropDownSize.Size = new System.Drawing.Size(218, 18);
			this.chkSaveDropDownSize.TabIndex = 4;
			this.chkSaveDropDownSize.Text = "Fenstergröße beim Schließen speichern";
			this.chkSaveDropDownSize.UseVisualStyleBackColor = true;
			// 
			// lime
			// 
			this.lime.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.lime.Location = new System.Drawing.Point(8, 80);
			this.lime.Name = "lime";
			this.lime.Padding = new System.Windows.Forms.Padding(2);
			this.lime.Size = new System.Drawing.Size(320, 5);
			this.lime.TabIndex = 3;
			// 
			// chkHoverSelection
			// 
			this.chkHoverSelection.AutoSize = true;
			this.cncNotification.SetChangedNotification(this.chkHoverSelection, true);
			this.chkHoverSelection.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkHoverSelection.Location = new System.Drawing.Point(8, 61);
			this.chkHoverSelection.Name = "chkHoverSelection";
			this.chkHoverSelection.Size = new System.Drawing.Size(218, 18);
			this.chkHoverSelection.TabIndex = 2;
			this.chkHoverSelection.Text = "Markieren in der Liste durch Maus-Over";
			this.chkHoverSelection.UseVisualStyleBackColor = true;
			// 
			// chkSelectWithSingleClick
			// 
			this.chkSelectWithSingleClick.AutoSize = true;
			this.cncNotification.SetChangedNotification(this.chkSelectWithSingleClick, true);
			this.chkSelectWithSingleClick.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkSelectWithSingleClick.Location = new System.Drawing.Point(8, 42);
			this.chkSelectWithSingleClick.Name = "chkSelectWithSingleClick";
			this.chkSelectWithSingleClick.Size = new System.Drawing.Size(288, 18);
			this.chkSelectWithSingleClick.TabIndex = 1;
			this.chkSelectWithSingleClick.Text = "Auswahl mit einfachem Maus-Klick (sonst Doppelklick)";
			this.chkSelectWithSingleClick.UseVisualStyleBackColor = true;
			// 
			// chkActivateTabsWithMouseOver
			// 
			this.chkActivateTabsWithMouseOver.AutoSize = true;
			this.cncNotification.SetChangedNotification(this.chkActivateTabsWithMouseOver, true);
			this.chkActivateTabsWithMouseOver.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkActivateTabsWithMouseOver.Location = new System.Drawing.Point(8, 24);
			this.chkActivateTabsWithMouseOver.Name = "chkActivateTabsWithMouseOver";
			this.chkActivateTabsWithMouseOver.Size = new System.Drawing.Size(311, 18);
			this.chkActivateTabsWithMouseOver.TabIndex = 0;
			this.chkActivateTabsWithMouseOver.Text = "Registerkarten mit Maus-Over aktivieren (sonst durch Klick)";
			this.chkActivateTabsWithMouseOver.UseVisualStyleBackColor = true;
			// 
			// cncNotification
			// 
			this.cncNotification.NotifyChanged += new CALNETEC.Windows.Forms.ChangedNotificationHandler(this.cncNotification_NotifyChanged);
			// 
			// PELMETRAMultiPageDropDownConfigControl
			// 
			this.Controls.Add(this.grpConfig);
			this.Name = "DropDownConfigControl";
			this.Padding = new System.Windows.Forms.Padding(2);
			this.Size = new System.Drawing.Size(342, 279);
			this.grpConfig.ResumeLayout(false);
			this.grpConfig.PerformLayout();
			this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.GroupBox grpConfig;
		private System.Windows.Forms.CheckBox chkSelectWithSingleClick;
		private System.Windows.Forms.CheckBox chkActivateTabsWithMouseOver;
		private ChangedNotificationController cncNotification;
        private System.Windows.Forms.CheckBox chkHoverSelection;
        private PELMETRASpacer lime;
        private System.Windows.Forms.CheckBox chkSaveDropDownSize;
    }
}
