namespace CALNETEC.Windows.Forms.Gendering
{
    partial class PELMETRATermSelectionDropDownHeaderControl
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
            this.ctlSearchTextBox = new CALNETEC.Windows.Forms.TextBoxes.PELMETRASearchTextBox();
            this.btnShowAll = new System.Windows.Forms.Button();
            this.panelPadding = new System.Windows.Forms.Panel();
            this.panelPadding.SuspendLayout();
            this.SuspendLayout();
            // 
            // ctlSearchTextBox
            // 
            this.ctlSearchTextBox.AttachToEditContextMenu = false;
            this.ctlSearchTextBox.ClearIconVisible = true;
            this.ctlSearchTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ctlSearchTextBox.Location = new System.Drawing.Point(0, 1);
            this.ctlSearchTextBox.Name = "ctlSearchTextBox";
            this.ctlSearchTextBox.PromptText = "<Suchausdruck (min. 3 Zeichen)>";
            this.ctlSearchTextBox.SelectOnEnter = true;
            this.ctlSearchTextBox.Size = new System.Drawing.Size(120, 20);
            this.ctlSearchTextBox.TabIndex = 0;
            this.ctlSearchTextBox.TextChangedDelayIntervall = 500;
            this.ctlSearchTextBox.StartSearchTriggered += new CALNETEC.Windows.Forms.TextBoxes.PELMETRASearchTextBoxEventHandler(this.ctlSearchTextBox_StartSearchTriggered);
            this.ctlSearchTextBox.DelayedTextChanged += new System.EventHandler(this.ctlSearchTextBox_DelayedTextChanged);
            // 
            // btnShowAll
            // 
            this.btnShowAll.AutoSize = true;
            this.btnShowAll.Dock = System.Windows.Forms.DockStyle.Right;
            this.btnShowAll.Location = new System.Drawing.Point(120, 0);
            this.btnShowAll.Name = "btnShowAll";
            this.btnShowAll.Size = new System.Drawing.Size(80, 24);
            this.btnShowAll.TabIndex = 2;
            this.btnShowAll.Text = "Alle anzeigen";
            this.btnShowAll.UseVisualStyleBackColor = true;
            this.btnShowAll.Click += new System.EventHandler(this.btnShowAll_Click);
            // 
            // panelPadding
            // 
            this.panelPadding.Controls.Add(this.ctlSearchTextBox);
            this.panelPadding.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelPadding.Location = new System.Drawing.Point(0, 0);
            this.panelPadding.MaximumSize = new System.Drawing.Size(10000, 24);
            this.panelPadding.MinimumSize = new System.Drawing.Size(100, 24);
            this.panelPadding.Name = "panelPadding";
            this.panelPadding.Padding = new System.Windows.Forms.Padding(0, 1, 0, 0);
            this.panelPadding.Size = new System.Drawing.Size(120, 24);
            this.panelPadding.TabIndex = 3;
            // 
            // PELMETRATermSelectionDropDownHeaderControl
            // 
            this.AutoSize = true;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Controls.Add(this.panelPadding);
            this.Controls.Add(this.btnShowAll);
            this.MinimumSize = new System.Drawing.Size(200, 24);
            this.Name = "PELMETRATermSelectionDropDownHeaderControl";
            this.Size = new System.Drawing.Size(200, 24);
            this.panelPadding.ResumeLayout(false);
            this.panelPadding.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private CALNETEC.Windows.Forms.TextBoxes.PELMETRASearchTextBox ctlSearchTextBox;
        private System.Windows.Forms.Button btnShowAll;
        private System.Windows.Forms.Panel panelPadding;
    }
}
