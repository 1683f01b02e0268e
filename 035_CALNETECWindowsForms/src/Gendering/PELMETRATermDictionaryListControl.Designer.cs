namespace CALNETEC.Windows.Forms.Gendering
{
    partial class PELMETRATermDictionaryListControl
    {
        /// <summary> 
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private Windows.Forms.Labels.PELMETRARotatingLabelStrip lsLeft;
        private PELMETRATermDefinitionListControl ctlTermDefinitions;
        private System.Windows.Forms.Panel panelSearch;
        private Windows.Forms.TextBoxes.PELMETRASearchTextBox txtSearch;
        private System.Windows.Forms.Button btnShowAll;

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
            this.lsLeft = new Windows.Forms.Labels.PELMETRARotatingLabelStrip();
            this.panelSearch = new System.Windows.Forms.Panel();
            this.txtSearch = new Windows.Forms.TextBoxes.PELMETRASearchTextBox();
            this.ctlTermDefinitions = new CALNETEC.Windows.Forms.Gendering.PELMETRATermDefinitionListControl();
            this.btnShowAll = new System.Windows.Forms.Button();
            this.panelSearch.SuspendLayout();
            this.SuspendLayout();
            // 
            // lsLeft
            // 
            this.lsLeft.BackColor = System.Drawing.Color.White;
            this.lsLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this.lsLeft.DockDimensions = new System.Drawing.Size(24, 24);
            this.lsLeft.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.lsLeft.LabelMargin = new System.Windows.Forms.Padding(0);
            this.lsLeft.Location = new System.Drawing.Point(0, 0);
            this.lsLeft.Name = "lsLeft";
            this.lsLeft.Size = new System.Drawing.Size(24, 545);
            this.lsLeft.TabIndex = 3;
            // 
            // panelSearch
            // 
            this.panelSearch.Controls.Add(this.txtSearch);
            this.panelSearch.Controls.Add(this.btnShowAll);
            this.panelSearch.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelSearch.Location = new System.Drawing.Point(24, 0);
            this.panelSearch.MinimumSize = new System.Drawing.Size(1, 24);
            this.panelSearch.Name = "panelSearch";
            this.panelSearch.Padding = new System.Windows.Forms.Padding(2, 1, 2, 1);
            this.panelSearch.Size = new System.Drawing.Size(335, 24);
            this.panelSearch.TabIndex = 5;
            // 
            // txtSearch
            // 
            this.txtSearch.ClearIconVisible = true;
            this.txtSearch.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtSearch.Location = new System.Drawing.Point(2, 1);
            this.txtSearch.Name = "txtSearch";
            this.txtSearch.PromptText = "<Suche Sie hier nach bekannten Termen>";
            this.txtSearch.SelectOnEnter = true;
            this.txtSearch.Size = new System.Drawing.Size(251, 20);
            this.txtSearch.TabIndex = 0;
            this.txtSearch.TextChangedDelayIntervall = 500;
            this.txtSearch.StartSearchTriggered += new Windows.Forms.TextBoxes.PELMETRASearchTextBoxEventHandler(this.txtSearch_StartSearchTriggered);
            this.txtSearch.DelayedTextChanged += new System.EventHandler(this.txtSearch_DelayedTextChanged);
            // 
            // ctlTermDefinitions
            // 
            this.ctlTermDefinitions.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ctlTermDefinitions.Location = new System.Drawing.Point(24, 24);
            this.ctlTermDefinitions.Name = "ctlTermDefinitions";
            this.ctlTermDefinitions.Size = new System.Drawing.Size(335, 521);
            this.ctlTermDefinitions.TabIndex = 4;
            // 
            // btnShowAll
            // 
            this.btnShowAll.AutoSize = true;
            this.btnShowAll.Dock = System.Windows.Forms.DockStyle.Right;
            this.btnShowAll.Location = new System.Drawing.Point(253, 1);
            this.btnShowAll.Name = "btnShowAll";
            this.btnShowAll.Size = new System.Drawing.Size(80, 22);
            this.btnShowAll.TabIndex = 2;
            this.btnShowAll.Text = "Alle anzeigen";
            this.btnShowAll.UseVisualStyleBackColor = true;
            this.btnShowAll.Click += new System.EventHandler(this.btnShowAll_Click);
            // 
            // PELMETRATermDictionaryListControl
            // 
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.ctlTermDefinitions);
            this.Controls.Add(this.panelSearch);
            this.Controls.Add(this.lsLeft);
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "PELMETRATermDictionaryListControl";
            this.Size = new System.Drawing.Size(359, 545);
            this.panelSearch.ResumeLayout(false);
            this.panelSearch.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
