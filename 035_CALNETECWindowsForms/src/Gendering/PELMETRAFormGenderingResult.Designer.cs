namespace CALNETEC.Windows.Forms.Gendering
{
    partial class PELMETRAFormGenderingResult
    {
        private System.Windows.Forms.RichTextBox richTextBox1;
        private System.Windows.Forms.TextBox textBox1;
        private System.Windows.Forms.Panel panelBase;
        private System.Windows.Forms.Splitter splitter1;
        private System.Windows.Forms.Panel panelTop;
        private System.Windows.Forms.Splitter splitter2;
        private PELMETRARoleChangeListControl ctlRoleChangeList;
        private System.Windows.Forms.Panel panelOptions;
        private System.Windows.Forms.CheckBox chkFinal;
        private System.Windows.Forms.CheckBox chkLeaveUnChanged;
        private System.Windows.Forms.CheckBox chkLeaveChanged;
        private System.Windows.Forms.Button btnStart;


        #region Vom Windows Form-Designer generierter Code

        /// <summary>
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Die verwendeten Ressourcen bereinigen.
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

        /// <summary>
        /// Erforderliche Methode für die Designerunterstützung. 
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            this.richTextBox1 = new System.Windows.Forms.RichTextBox();
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.panelBase = new System.Windows.Forms.Panel();
            this.splitter2 = new System.Windows.Forms.Splitter();
            this.splitter1 = new System.Windows.Forms.Splitter();
            this.panelTop = new System.Windows.Forms.Panel();
            this.panelOptions = new System.Windows.Forms.Panel();
            this.btnStart = new System.Windows.Forms.Button();
            this.chkLeaveChanged = new System.Windows.Forms.CheckBox();
            this.chkLeaveUnChanged = new System.Windows.Forms.CheckBox();
            this.chkFinal = new System.Windows.Forms.CheckBox();
            this.ctlRoleChangeList = new CALNETEC.Windows.Forms.Gendering.PELMETRARoleChangeListControl();
            this.panelBase.SuspendLayout();
            this.panelTop.SuspendLayout();
            this.panelOptions.SuspendLayout();
            this.SuspendLayout();
            // 
            // richTextBox1
            // 
            this.richTextBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.richTextBox1.Location = new System.Drawing.Point(8, 150);
            this.richTextBox1.Name = "richTextBox1";
            this.richTextBox1.Size = new System.Drawing.Size(790, 331);
            this.richTextBox1.TabIndex = 0;
            this.richTextBox1.Text = "";
            this.richTextBox1.TextChanged += new System.EventHandler(this.richTextBox1_TextChanged);
            // 
            // textBox1
            // 
            this.textBox1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.textBox1.Location = new System.Drawing.Point(8, 484);
            this.textBox1.Multiline = true;
            this.textBox1.Name = "textBox1";
            this.textBox1.Size = new System.Drawing.Size(790, 166);
            this.textBox1.TabIndex = 2;
            // 
            // panelBase
            // 
            this.panelBase.Controls.Add(this.richTextBox1);
            this.panelBase.Controls.Add(this.splitter2);
            this.panelBase.Controls.Add(this.splitter1);
            this.panelBase.Controls.Add(this.textBox1);
            this.panelBase.Controls.Add(this.panelTop);
            this.panelBase.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelBase.Location = new System.Drawing.Point(0, 0);
            this.panelBase.Name = "panelBase";
            this.panelBase.Padding = new System.Windows.Forms.Padding(8);
            this.panelBase.Size = new System.Drawing.Size(806, 658);
            this.panelBase.TabIndex = 3;
            // 
            // splitter2
            // 
            this.splitter2.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.splitter2.Location = new System.Drawing.Point(8, 481);
            this.splitter2.Name = "splitter2";
            this.splitter2.Size = new System.Drawing.Size(790, 3);
            this.splitter2.TabIndex = 5;
            this.splitter2.TabStop = false;
            // 
            // splitter1
            // 
            this.splitter1.Dock = System.Windows.Forms.DockStyle.Top;
            this.splitter1.Location = new System.Drawing.Point(8, 147);
            this.splitter1.Name = "splitter1";
            this.splitter1.Size = new System.Drawing.Size(790, 3);
            this.splitter1.TabIndex = 3;
            this.splitter1.TabStop = false;
            // 
            // panelTop
            // 
            this.panelTop.Controls.Add(this.ctlRoleChangeList);
            this.panelTop.Controls.Add(this.panelOptions);
            this.panelTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelTop.Location = new System.Drawing.Point(8, 8);
            this.panelTop.Name = "panelTop";
            this.panelTop.Size = new System.Drawing.Size(790, 139);
            this.panelTop.TabIndex = 4;
            // 
            // panelOptions
            // 
            this.panelOptions.Controls.Add(this.chkFinal);
            this.panelOptions.Controls.Add(this.chkLeaveUnChanged);
            this.panelOptions.Controls.Add(this.chkLeaveChanged);
            this.panelOptions.Controls.Add(this.btnStart);
            this.panelOptions.Dock = System.Windows.Forms.DockStyle.Right;
            this.panelOptions.Location = new System.Drawing.Point(582, 0);
            this.panelOptions.Name = "panelOptions";
            this.panelOptions.Size = new System.Drawing.Size(208, 139);
            this.panelOptions.TabIndex = 0;
            // 
            // btnStart
            // 
            this.btnStart.Location = new System.Drawing.Point(11, 7);
            this.btnStart.Name = "btnStart";
            this.btnStart.Size = new System.Drawing.Size(180, 23);
            this.btnStart.TabIndex = 0;
            this.btnStart.Text = "Start";
            this.btnStart.UseVisualStyleBackColor = true;
            this.btnStart.Click += new System.EventHandler(this.btnStart_Click);
            // 
            // chkLeaveChanged
            // 
            this.chkLeaveChanged.AutoSize = true;
            this.chkLeaveChanged.Checked = true;
            this.chkLeaveChanged.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkLeaveChanged.Location = new System.Drawing.Point(13, 35);
            this.chkLeaveChanged.Name = "chkLeaveChanged";
            this.chkLeaveChanged.Size = new System.Drawing.Size(152, 17);
            this.chkLeaveChanged.TabIndex = 1;
            this.chkLeaveChanged.Text = "geänderte bleiben gefärbt";
            this.chkLeaveChanged.UseVisualStyleBackColor = true;
            // 
            // chkLeaveUnChanged
            // 
            this.chkLeaveUnChanged.AutoSize = true;
            this.chkLeaveUnChanged.Checked = true;
            this.chkLeaveUnChanged.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkLeaveUnChanged.Location = new System.Drawing.Point(13, 54);
            this.chkLeaveUnChanged.Name = "chkLeaveUnChanged";
            this.chkLeaveUnChanged.Size = new System.Drawing.Size(178, 17);
            this.chkLeaveUnChanged.TabIndex = 2;
            this.chkLeaveUnChanged.Text = "nicht geänderte bleiben gefärbt";
            this.chkLeaveUnChanged.UseVisualStyleBackColor = true;
            // 
            // chkFinal
            // 
            this.chkFinal.AutoSize = true;
            this.chkFinal.Location = new System.Drawing.Point(13, 73);
            this.chkFinal.Name = "chkFinal";
            this.chkFinal.Size = new System.Drawing.Size(135, 17);
            this.chkFinal.TabIndex = 3;
            this.chkFinal.Text = "(Final) alles rücksetzen";
            this.chkFinal.UseVisualStyleBackColor = true;
            // 
            // ctlRoleChangeList
            // 
            this.ctlRoleChangeList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ctlRoleChangeList.Location = new System.Drawing.Point(0, 0);
            this.ctlRoleChangeList.Name = "ctlRoleChangeList";
            this.ctlRoleChangeList.Size = new System.Drawing.Size(582, 139);
            this.ctlRoleChangeList.TabIndex = 1;
            // 
            // PELMETRAFormGenderingResult
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.ClientSize = new System.Drawing.Size(806, 690);
            this.Controls.Add(this.panelBase);
            this.Name = "PELMETRAFormGenderingResult";
            this.Text = "Form1";
            this.Controls.SetChildIndex(this.panelBase, 0);
            this.panelBase.ResumeLayout(false);
            this.panelBase.PerformLayout();
            this.panelTop.ResumeLayout(false);
            this.panelOptions.ResumeLayout(false);
            this.panelOptions.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
