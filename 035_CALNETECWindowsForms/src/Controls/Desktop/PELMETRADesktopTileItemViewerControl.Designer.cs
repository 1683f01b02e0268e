namespace CALNETEC.Windows.Forms.Controls.Desktop
{
    partial class PELMETRADesktopTileItemViewerControl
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

        #region Vom Windows Form-Designer generierter Code

        /// <summary> 
        /// Erforderliche Methode für die Designerunterstützung. 
        /// Der Inhalt der Methode muss nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            this.ctlTilesLayout = new CALNETEC.Windows.Forms.Controls.Desktop.PELMETRADesktopTileItemLayoutPanel();
            this.ctlTilesList = new CALNETEC.Windows.Forms.Controls.Desktop.PELMETRADesktopTileItemListControl();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // ctlTilesLayout
            // 
            this.ctlTilesLayout.AccessibleDescription = "";
            this.ctlTilesLayout.BackColor = System.Drawing.SystemColors.ActiveCaption;
            this.ctlTilesLayout.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ctlTilesLayout.Location = new System.Drawing.Point(0, 0);
            this.ctlTilesLayout.Name = "ctlTilesLayout";
            this.ctlTilesLayout.Size = new System.Drawing.Size(840, 326);
            this.ctlTilesLayout.TabIndex = 0;
            this.ctlTilesLayout.TileItemGridMargin = new System.Windows.Forms.Padding(3, 3, 3, 3);
            this.ctlTilesLayout.TileItemSize = new System.Drawing.Size(250, 100);
            // 
            // ctlTilesList
            // 
            this.ctlTilesList.Dock = System.Windows.Forms.DockStyle.Right;
            this.ctlTilesList.Location = new System.Drawing.Point(398, 0);
            this.ctlTilesList.Name = "ctlTilesList";
            this.ctlTilesList.Size = new System.Drawing.Size(442, 326);
            this.ctlTilesList.TabIndex = 1;
            this.ctlTilesList.Visible = false;
            // 
            // PELMETRADesktopTileItemViewerControl
            // 
            this.Controls.Add(this.ctlTilesList);
            this.Controls.Add(this.ctlTilesLayout);
            this.Name = "PELMETRADesktopTileItemViewerControl";
            this.Size = new System.Drawing.Size(840, 326);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private PELMETRADesktopTileItemLayoutPanel ctlTilesLayout;
        private PELMETRADesktopTileItemListControl ctlTilesList;
        private PELMETRADesktopNodeManagerControl _managerControl;
        private PELMETRADesktopTileItemViewerStyle _viewerStyle;
    }
}
