namespace CALNETEC.Windows.Forms.DataImport
{
    partial class PELMETRADataImportFieldDefAssigmentsControl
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PELMETRADataImportFieldDefAssigmentsControl));
            this.panelDataDefinitions = new CALNETEC.Windows.Forms.Panels.PELMETRAPanel();
            this.grpDefinitions = new System.Windows.Forms.GroupBox();
            this.ctlFieldMover = new CALNETEC.Windows.Forms.DataImport.PELMETRADataImportFieldMoverControl();
            this.splitter2 = new System.Windows.Forms.Splitter();
            this.panelErrors2 = new CALNETEC.Windows.Forms.Panels.PELMETRAPanel();
            this.chkFirstLineColumnNames = new System.Windows.Forms.CheckBox();
            this.lblRefresh = new CALNETEC.Windows.Forms.Labels.PELMETRALabel();
            this.lblResetLayout = new CALNETEC.Windows.Forms.Labels.PELMETRALabel();
            this.splitter3 = new System.Windows.Forms.Splitter();
            this.ctlRawDataTable = new CALNETEC.Windows.Forms.DataImport.PELMETRADataImportDataTableListControl();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            this.panelDataDefinitions.SuspendLayout();
            this.grpDefinitions.SuspendLayout();
            this.panelErrors2.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelDataDefinitions
            // 
            this.panelDataDefinitions.Controls.Add(this.grpDefinitions);
            this.panelDataDefinitions.Controls.Add(this.splitter2);
            this.panelDataDefinitions.Controls.Add(this.panelErrors2);
            this.panelDataDefinitions.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelDataDefinitions.Location = new System.Drawing.Point(0, 0);
            this.panelDataDefinitions.Name = "panelDataDefinitions";
            this.panelDataDefinitions.Size = new System.Drawing.Size(810, 203);
            this.panelDataDefinitions.TabIndex = 6;
            // 
            // grpDefinitions
            // 
            this.grpDefinitions.Controls.Add(this.ctlFieldMover);
            this.grpDefinitions.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grpDefinitions.Location = new System.Drawing.Point(0, 0);
            this.grpDefinitions.Name = "grpDefinitions";
            this.grpDefinitions.Size = new System.Drawing.Size(569, 203);
            this.grpDefinitions.TabIndex = 0;
            this.grpDefinitions.TabStop = false;
            this.grpDefinitions.Text = "Spaltendefinitionen:";
            // 
            // ctlFieldMover
            // 
            this.ctlFieldMover.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ctlFieldMover.Location = new System.Drawing.Point(3, 16);
            this.ctlFieldMover.Name = "ctlFieldMover";
            this.ctlFieldMover.Size = new System.Drawing.Size(563, 184);
            this.ctlFieldMover.TabIndex = 0;
            // 
            // splitter2
            // 
            this.splitter2.BackColor = System.Drawing.Color.SteelBlue;
            this.splitter2.Dock = System.Windows.Forms.DockStyle.Right;
            this.splitter2.Location = new System.Drawing.Point(569, 0);
            this.splitter2.Name = "splitter2";
            this.splitter2.Size = new System.Drawing.Size(3, 203);
            this.splitter2.TabIndex = 3;
            this.splitter2.TabStop = false;
            // 
            // panelErrors2
            // 
            this.panelErrors2.Controls.Add(this.chkFirstLineColumnNames);
            this.panelErrors2.Controls.Add(this.lblRefresh);
            this.panelErrors2.Controls.Add(this.lblResetLayout);
            this.panelErrors2.Dock = System.Windows.Forms.DockStyle.Right;
            this.panelErrors2.Location = new System.Drawing.Point(572, 0);
            this.panelErrors2.Name = "panelErrors2";
            this.panelErrors2.Size = new System.Drawing.Size(238, 203);
            this.panelErrors2.TabIndex = 4;
            // 
            // chkFirstLineColumnNames
            // 
            this.chkFirstLineColumnNames.AutoSize = true;
            this.chkFirstLineColumnNames.Location = new System.Drawing.Point(12, 179);
            this.chkFirstLineColumnNames.Name = "chkFirstLineColumnNames";
            this.chkFirstLineColumnNames.Size = new System.Drawing.Size(177, 17);
            this.chkFirstLineColumnNames.TabIndex = 24;
            this.chkFirstLineColumnNames.Text = "Erste Zeile enthält Überschriften";
            this.chkFirstLineColumnNames.UseVisualStyleBackColor = true;
            this.chkFirstLineColumnNames.Click += new System.EventHandler(this.chkFirstLineColumnNames_Click);
            // 
            // lblRefresh
            // 
            this.lblRefresh.BackColor = System.Drawing.Color.Transparent;
            this.lblRefresh.Borders = CALNETEC.Windows.Forms.PELMETRABorderStyle.All;
            this.lblRefresh.EnableMouseHighLighting = true;
            this.lblRefresh.Image = ((System.Drawing.Image)(resources.GetObject("lblRefresh.Image")));
            this.lblRefresh.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblRefresh.ImageKeyName = "VIEW.Refresh";
            this.lblRefresh.Location = new System.Drawing.Point(120, 8);
            this.lblRefresh.Name = "lblRefresh";
            this.lblRefresh.PreferLargeImage = true;
            this.lblRefresh.Size = new System.Drawing.Size(105, 37);
            this.lblRefresh.TabIndex = 23;
            this.lblRefresh.Text = "           Aktualisieren";
            this.lblRefresh.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblResetLayout
            // 
            this.lblResetLayout.BackColor = System.Drawing.Color.Transparent;
            this.lblResetLayout.Borders = CALNETEC.Windows.Forms.PELMETRABorderStyle.All;
            this.lblResetLayout.EnableMouseHighLighting = true;
            this.lblResetLayout.Image = ((System.Drawing.Image)(resources.GetObject("lblResetLayout.Image")));
            this.lblResetLayout.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblResetLayout.ImageKeyName = "COMMON.Eraser";
            this.lblResetLayout.Location = new System.Drawing.Point(9, 8);
            this.lblResetLayout.Name = "lblResetLayout";
            this.lblResetLayout.PreferLargeImage = true;
            this.lblResetLayout.Size = new System.Drawing.Size(105, 37);
            this.lblResetLayout.TabIndex = 22;
            this.lblResetLayout.Text = "           Zurücksetzen";
            this.lblResetLayout.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // splitter3
            // 
            this.splitter3.BackColor = System.Drawing.Color.SteelBlue;
            this.splitter3.Dock = System.Windows.Forms.DockStyle.Top;
            this.splitter3.Location = new System.Drawing.Point(0, 203);
            this.splitter3.Name = "splitter3";
            this.splitter3.Size = new System.Drawing.Size(810, 3);
            this.splitter3.TabIndex = 7;
            this.splitter3.TabStop = false;
            // 
            // ctlRawDataTable
            // 
            this.ctlRawDataTable.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ctlRawDataTable.Location = new System.Drawing.Point(0, 206);
            this.ctlRawDataTable.Name = "ctlRawDataTable";
            this.ctlRawDataTable.ShowRowIndex = true;
            this.ctlRawDataTable.Size = new System.Drawing.Size(810, 262);
            this.ctlRawDataTable.TabIndex = 8;
            // 
            // PELMETRADataImportFieldDefAssigmentsControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.ctlRawDataTable);
            this.Controls.Add(this.splitter3);
            this.Controls.Add(this.panelDataDefinitions);
            this.Name = "PELMETRADataImportFieldDefAssigmentsControl";
            this.Size = new System.Drawing.Size(810, 468);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this.panelDataDefinitions.ResumeLayout(false);
            this.grpDefinitions.ResumeLayout(false);
            this.panelErrors2.ResumeLayout(false);
            this.panelErrors2.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private CALNETEC.Windows.Forms.Panels.PELMETRAPanel panelDataDefinitions;
        private System.Windows.Forms.GroupBox grpDefinitions;
        private PELMETRADataImportFieldMoverControl ctlFieldMover;
        private System.Windows.Forms.Splitter splitter2;
        private CALNETEC.Windows.Forms.Panels.PELMETRAPanel panelErrors2;
        private CALNETEC.Windows.Forms.Labels.PELMETRALabel lblRefresh;
        private CALNETEC.Windows.Forms.Labels.PELMETRALabel lblResetLayout;
        private System.Windows.Forms.Splitter splitter3;
        private PELMETRADataImportDataTableListControl ctlRawDataTable;
        private System.Windows.Forms.CheckBox chkFirstLineColumnNames;
    }
}
