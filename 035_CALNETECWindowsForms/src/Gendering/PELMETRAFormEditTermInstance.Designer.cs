namespace CALNETEC.Windows.Forms.Gendering
{
    partial class PELMETRAFormEditTermInstance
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

        private void InitializeComponent()
        {
            this.panelBase = new System.Windows.Forms.Panel();
            this.ctlInstanceTerm = new CALNETEC.Windows.Forms.Gendering.PELMETRATermSelectionDropDownControl();
            this.lblRoleTerm = new System.Windows.Forms.Label();
            this.lblHInstanceTerm = new System.Windows.Forms.Label();
            this.lblSelectedRole = new CALNETEC.Windows.Forms.Gendering.PELMETRARoleSelectionLabel();
            this.lblIndex = new System.Windows.Forms.Label();
            this.lblHRolle = new System.Windows.Forms.Label();
            this.cmbNumber = new CALNETEC.Windows.Forms.DropDowns.PELMETRAComboListBox();
            this.cmbSex = new CALNETEC.Windows.Forms.DropDowns.PELMETRAComboListBox();
            this.pelmeTraLabel1 = new CALNETEC.Windows.Forms.Labels.PELMETRALabel();
            this.cmbCase = new CALNETEC.Windows.Forms.DropDowns.PELMETRAComboListBox();
            this.lblInstance = new System.Windows.Forms.Label();
            this.txtText = new CALNETEC.Windows.Forms.TextBoxes.PELMETRATextBox();
            this.lblHText = new CALNETEC.Windows.Forms.Labels.PELMETRALabel();
            this.txtHelptext = new CALNETEC.Windows.Forms.TextBoxes.PELMETRATextBox();
            this.lblHHelptext = new CALNETEC.Windows.Forms.Labels.PELMETRALabel();
            this.btnNewTerm = new System.Windows.Forms.Button();
            this.btnSearchTerm = new System.Windows.Forms.Button();
            this.panelBase.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ctlInstanceTerm)).BeginInit();
            this.SuspendLayout();
            // 
            // panelBase
            // 
            this.panelBase.Controls.Add(this.btnNewTerm);
            this.panelBase.Controls.Add(this.btnSearchTerm);
            this.panelBase.Controls.Add(this.ctlInstanceTerm);
            this.panelBase.Controls.Add(this.lblRoleTerm);
            this.panelBase.Controls.Add(this.lblHInstanceTerm);
            this.panelBase.Controls.Add(this.lblSelectedRole);
            this.panelBase.Controls.Add(this.lblIndex);
            this.panelBase.Controls.Add(this.lblHRolle);
            this.panelBase.Controls.Add(this.cmbNumber);
            this.panelBase.Controls.Add(this.cmbSex);
            this.panelBase.Controls.Add(this.pelmeTraLabel1);
            this.panelBase.Controls.Add(this.cmbCase);
            this.panelBase.Controls.Add(this.lblInstance);
            this.panelBase.Controls.Add(this.txtText);
            this.panelBase.Controls.Add(this.lblHText);
            this.panelBase.Controls.Add(this.txtHelptext);
            this.panelBase.Controls.Add(this.lblHHelptext);
            this.panelBase.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelBase.Location = new System.Drawing.Point(0, 0);
            this.panelBase.Name = "panelBase";
            this.panelBase.Size = new System.Drawing.Size(694, 430);
            this.panelBase.TabIndex = 1;
            // 
            // ctlInstanceTerm
            // 
            this.ctlInstanceTerm.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmEventNotifier.SetEventNotification(this.ctlInstanceTerm, true);
            this.ctlInstanceTerm.Location = new System.Drawing.Point(115, 81);
            this.ctlInstanceTerm.Name = "ctlInstanceTerm";
            this.ctlInstanceTerm.NothingSelectedText = "<Undefiniert>";
            this.ctlInstanceTerm.Size = new System.Drawing.Size(261, 21);
            this.ctlInstanceTerm.TabIndex = 30;
            // 
            // lblRoleTerm
            // 
            this.lblRoleTerm.AutoSize = true;
            this.lblRoleTerm.Location = new System.Drawing.Point(383, 55);
            this.lblRoleTerm.Name = "lblRoleTerm";
            this.lblRoleTerm.Size = new System.Drawing.Size(60, 13);
            this.lblRoleTerm.TabIndex = 27;
            this.lblRoleTerm.Text = "Role-Term:";
            // 
            // lblHInstanceTerm
            // 
            this.lblHInstanceTerm.AutoSize = true;
            this.lblHInstanceTerm.Location = new System.Drawing.Point(5, 84);
            this.lblHInstanceTerm.Name = "lblHInstanceTerm";
            this.lblHInstanceTerm.Size = new System.Drawing.Size(81, 13);
            this.lblHInstanceTerm.TabIndex = 2;
            this.lblHInstanceTerm.Text = "Instance-Term:";
            // 
            // lblSelectedRole
            // 
            this.lblSelectedRole.BackColor = System.Drawing.Color.Transparent;
            this.lblSelectedRole.BorderColor = System.Drawing.Color.Gainsboro;
            this.lblSelectedRole.Borders = CALNETEC.Windows.Forms.PELMETRABorderStyle.All;
            this.lblSelectedRole.DropDownOnButtonClick = true;
            this.lblSelectedRole.EnableMouseHighLighting = true;
            this.cmEventNotifier.SetEventNotification(this.lblSelectedRole, true);
            this.lblSelectedRole.Location = new System.Drawing.Point(115, 50);
            this.lblSelectedRole.Name = "lblSelectedRole";
            this.lblSelectedRole.SelectedRole = null;
            this.lblSelectedRole.Size = new System.Drawing.Size(261, 23);
            this.lblSelectedRole.TabIndex = 26;
            this.lblSelectedRole.Text = "<Undefiniert>";
            this.lblSelectedRole.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblSelectedRole.PELMETRAContextMenuItemClicked += new CALNETEC.Windows.Forms.Menus.PELMETRAContextMenuItemClickedEventHandler(this.lblSelectedRole_PELMETRAContextMenuItemClicked);
            // 
            // lblIndex
            // 
            this.lblIndex.AutoSize = true;
            this.lblIndex.Location = new System.Drawing.Point(383, 24);
            this.lblIndex.Name = "lblIndex";
            this.lblIndex.Size = new System.Drawing.Size(51, 13);
            this.lblIndex.TabIndex = 15;
            this.lblIndex.Text = "<Index>";
            // 
            // lblHRolle
            // 
            this.lblHRolle.AutoSize = true;
            this.lblHRolle.Location = new System.Drawing.Point(5, 55);
            this.lblHRolle.Name = "lblHRolle";
            this.lblHRolle.Size = new System.Drawing.Size(34, 13);
            this.lblHRolle.TabIndex = 0;
            this.lblHRolle.Text = "Rolle:";
            // 
            // cmbNumber
            // 
            this.cmEventNotifier.SetEventNotification(this.cmbNumber, true);
            this.cmbNumber.Location = new System.Drawing.Point(293, 135);
            this.cmbNumber.Name = "cmbNumber";
            this.cmbNumber.Size = new System.Drawing.Size(83, 21);
            this.cmbNumber.TabIndex = 8;
            // 
            // cmbSex
            // 
            this.cmEventNotifier.SetEventNotification(this.cmbSex, true);
            this.cmbSex.Location = new System.Drawing.Point(116, 135);
            this.cmbSex.Name = "cmbSex";
            this.cmbSex.Size = new System.Drawing.Size(83, 21);
            this.cmbSex.TabIndex = 7;
            // 
            // pelmeTraLabel1
            // 
            this.pelmeTraLabel1.AutoSize = true;
            this.pelmeTraLabel1.Location = new System.Drawing.Point(5, 138);
            this.pelmeTraLabel1.Name = "pelmeTraLabel1";
            this.pelmeTraLabel1.Size = new System.Drawing.Size(101, 13);
            this.pelmeTraLabel1.TabIndex = 5;
            this.pelmeTraLabel1.Text = "Hier verwendet als:";
            // 
            // cmbCase
            // 
            this.cmEventNotifier.SetEventNotification(this.cmbCase, true);
            this.cmbCase.Location = new System.Drawing.Point(205, 135);
            this.cmbCase.Name = "cmbCase";
            this.cmbCase.Size = new System.Drawing.Size(83, 21);
            this.cmbCase.TabIndex = 6;
            // 
            // lblInstance
            // 
            this.lblInstance.AutoSize = true;
            this.lblInstance.Location = new System.Drawing.Point(382, 138);
            this.lblInstance.Name = "lblInstance";
            this.lblInstance.Size = new System.Drawing.Size(65, 13);
            this.lblInstance.TabIndex = 4;
            this.lblInstance.Text = "<Instance>";
            // 
            // txtText
            // 
            this.cmEventNotifier.SetEventNotification(this.txtText, true);
            this.txtText.Location = new System.Drawing.Point(115, 21);
            this.txtText.Name = "txtText";
            this.txtText.PromptText = "<Text>";
            this.txtText.Size = new System.Drawing.Size(261, 21);
            this.txtText.TabIndex = 10;
            // 
            // lblHText
            // 
            this.lblHText.AutoSize = true;
            this.lblHText.Location = new System.Drawing.Point(5, 24);
            this.lblHText.Name = "lblHText";
            this.lblHText.Size = new System.Drawing.Size(33, 13);
            this.lblHText.TabIndex = 9;
            this.lblHText.Text = "Text:";
            // 
            // txtHelptext
            // 
            this.txtHelptext.AcceptsReturn = true;
            this.txtHelptext.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cmEventNotifier.SetEventNotification(this.txtHelptext, true);
            this.txtHelptext.Location = new System.Drawing.Point(115, 207);
            this.txtHelptext.Multiline = true;
            this.txtHelptext.Name = "txtHelptext";
            this.txtHelptext.PromptText = "<Hilfetext>";
            this.txtHelptext.Size = new System.Drawing.Size(552, 177);
            this.txtHelptext.TabIndex = 12;
            // 
            // lblHHelptext
            // 
            this.lblHHelptext.AutoSize = true;
            this.lblHHelptext.Location = new System.Drawing.Point(12, 210);
            this.lblHHelptext.Name = "lblHHelptext";
            this.lblHHelptext.Size = new System.Drawing.Size(52, 13);
            this.lblHHelptext.TabIndex = 11;
            this.lblHHelptext.Text = "Hilfetext:";
            // 
            // btnNewTerm
            // 
            this.btnNewTerm.Location = new System.Drawing.Point(463, 80);
            this.btnNewTerm.Name = "btnNewTerm";
            this.btnNewTerm.Size = new System.Drawing.Size(75, 23);
            this.btnNewTerm.TabIndex = 42;
            this.btnNewTerm.Text = "Neu...";
            this.btnNewTerm.UseVisualStyleBackColor = true;
            this.btnNewTerm.Click += new System.EventHandler(this.btnNewTerm_Click);
            // 
            // btnSearchTerm
            // 
            this.btnSearchTerm.Location = new System.Drawing.Point(382, 80);
            this.btnSearchTerm.Name = "btnSearchTerm";
            this.btnSearchTerm.Size = new System.Drawing.Size(75, 23);
            this.btnSearchTerm.TabIndex = 41;
            this.btnSearchTerm.Text = "Suchen...";
            this.btnSearchTerm.UseVisualStyleBackColor = true;
            this.btnSearchTerm.Click += new System.EventHandler(this.btnSearchTerm_Click);
            // 
            // PELMETRAFormEditTermInstance
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.ClientSize = new System.Drawing.Size(694, 462);
            this.Controls.Add(this.panelBase);
            this.Name = "PELMETRAFormEditTermInstance";
            this.Text = "PELMETRAFormEditTermInstance";
            this.Controls.SetChildIndex(this.panelBase, 0);
            this.panelBase.ResumeLayout(false);
            this.panelBase.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ctlInstanceTerm)).EndInit();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Panel panelBase;
        private CALNETEC.Windows.Forms.Labels.PELMETRALabel pelmeTraLabel1;
        private CALNETEC.Windows.Forms.DropDowns.PELMETRAComboListBox cmbCase;
        private System.Windows.Forms.Label lblInstance;
        private CALNETEC.Windows.Forms.TextBoxes.PELMETRATextBox txtText;
        private CALNETEC.Windows.Forms.Labels.PELMETRALabel lblHText;
        private CALNETEC.Windows.Forms.TextBoxes.PELMETRATextBox txtHelptext;
        private CALNETEC.Windows.Forms.Labels.PELMETRALabel lblHHelptext;
        private CALNETEC.Windows.Forms.DropDowns.PELMETRAComboListBox cmbNumber;
        private CALNETEC.Windows.Forms.DropDowns.PELMETRAComboListBox cmbSex;
        private System.Windows.Forms.Label lblHRolle;
        private System.Windows.Forms.Label lblIndex;
        private PELMETRARoleSelectionLabel lblSelectedRole;
        private System.Windows.Forms.Label lblHInstanceTerm;
        private System.Windows.Forms.Label lblRoleTerm;
        private PELMETRATermSelectionDropDownControl ctlInstanceTerm;
        private System.Windows.Forms.Button btnNewTerm;
        private System.Windows.Forms.Button btnSearchTerm;
    }
}
