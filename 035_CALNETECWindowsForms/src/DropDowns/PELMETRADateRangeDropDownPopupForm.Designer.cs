namespace CALNETEC.Windows.Forms.DropDowns
{
    public partial class PELMETRADateRangeDropDownPopupForm
    {
        /// <summary>
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Windows Form Designer generated code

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

        /// <summary>
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
			this.lvwRange = new System.Windows.Forms.ListBox();
			this.panelMain = new System.Windows.Forms.Panel();
			this.ctlCalendar = new System.Windows.Forms.MonthCalendar();
			this.panelRight = new CALNETEC.Windows.Forms.Panels.PELMETRAPanel();
			this.lblCalendar = new CALNETEC.Windows.Forms.Labels.PELMETRALabel();
			this.lblRange = new CALNETEC.Windows.Forms.Labels.PELMETRALabel();
			this.panelMain.SuspendLayout();
			this.panelRight.SuspendLayout();
			this.SuspendLayout();
			// 
			// lvwRange
			// 
			this.lvwRange.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lvwRange.IntegralHeight = false;
			this.lvwRange.Location = new System.Drawing.Point(0, 0);
			this.lvwRange.Name = "lvwRange";
			this.lvwRange.Size = new System.Drawing.Size(231, 215);
			this.lvwRange.TabIndex = 1;
			this.lvwRange.Click += new System.EventHandler(this.lvwRange_Click);
			this.lvwRange.SelectedIndexChanged += new System.EventHandler(this.lvwRange_SelectedIndexChanged);
			this.lvwRange.DoubleClick += new System.EventHandler(this.lvwRange_DoubleClick);
			this.lvwRange.MouseMove += new System.Windows.Forms.MouseEventHandler(this.lvwRange_MouseMove);
			// 
			// panelMain
			// 
			this.panelMain.AutoSize = true;
			this.panelMain.BackColor = System.Drawing.SystemColors.ControlDarkDark;
			this.panelMain.Controls.Add(this.ctlCalendar);
			this.panelMain.Controls.Add(this.lvwRange);
			this.panelMain.Controls.Add(this.panelRight);
			this.panelMain.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelMain.Location = new System.Drawing.Point(0, 0);
			this.panelMain.Name = "panelMain";
			this.panelMain.Size = new System.Drawing.Size(253, 215);
			this.panelMain.TabIndex = 2;
			// 
			// ctlCalendar
			// 
			this.ctlCalendar.Cursor = System.Windows.Forms.Cursors.Hand;
			this.ctlCalendar.Dock = System.Windows.Forms.DockStyle.Fill;
			this.ctlCalendar.Location = new System.Drawing.Point(0, 0);
			this.ctlCalendar.Name = "ctlCalendar";
			this.ctlCalendar.TabIndex = 2;
			this.ctlCalendar.DateChanged += new System.Windows.Forms.DateRangeEventHandler(this.ctlCalendar_DateChanged);
			this.ctlCalendar.DateSelected += new System.Windows.Forms.DateRangeEventHandler(this.ctlCalendar_DateSelected);
			this.ctlCalendar.SizeChanged += new System.EventHandler(this.ctlCalendar_SizeChanged);
			this.ctlCalendar.MouseUp += new System.Windows.Forms.MouseEventHandler(this.ctlCalendar_MouseUp);
			// 
			// panelRight
			// 
			this.panelRight.BackColor = System.Drawing.SystemColors.Window;
			this.panelRight.Borders = ((CALNETEC.Windows.Forms.PELMETRABorderStyle)(((CALNETEC.Windows.Forms.PELMETRABorderStyle.Top | CALNETEC.Windows.Forms.PELMETRABorderStyle.Right) 
            | CALNETEC.Windows.Forms.PELMETRABorderStyle.Bottom)));
			this.panelRight.Controls.Add(this.lblCalendar);
			this.panelRight.Controls.Add(this.lblRange);
			this.panelRight.Dock = System.Windows.Forms.DockStyle.Right;
			this.panelRight.Location = new System.Drawing.Point(231, 0);
			this.panelRight.Name = "panelRight";
			this.panelRight.Padding = new System.Windows.Forms.Padding(1);
			this.panelRight.Size = new System.Drawing.Size(22, 215);
			this.panelRight.TabIndex = 3;
			// 
			// lblCalendar
			// 
			this.lblCalendar.BackColor = System.Drawing.Color.Transparent;
			this.lblCalendar.Dock = System.Windows.Forms.DockStyle.Top;
			this.lblCalendar.EnableMouseHighLighting = true;
			this.lblCalendar.Location = new System.Drawing.Point(1, 25);
			this.lblCalendar.Name = "lblCalendar";
			this.lblCalendar.Size = new System.Drawing.Size(20, 24);
			this.lblCalendar.TabIndex = 8;
			this.toolTip.SetToolTipText(this.lblCalendar, "via Datum auswählen (Strg+↓)");
			this.lblCalendar.Click += new System.EventHandler(this.lblCalendar_Click);
			this.lblCalendar.MouseHover += new System.EventHandler(this.chTabs_MouseHover);
			// 
			// lblRange
			// 
			this.lblRange.BackColor = System.Drawing.Color.Transparent;
			this.lblRange.Dock = System.Windows.Forms.DockStyle.Top;
			this.lblRange.EnableMouseHighLighting = true;
			this.lblRange.Location = new System.Drawing.Point(1, 1);
			this.lblRange.Name = "lblRange";
			this.lblRange.Size = new System.Drawing.Size(20, 24);
			this.lblRange.TabIndex = 7;
			this.toolTip.SetToolTipText(this.lblRange, "via Datumsbereich auswählen (Strg+↑)");
			this.lblRange.Click += new System.EventHandler(this.lblRange_Click);
			this.lblRange.MouseHover += new System.EventHandler(this.chTabs_MouseHover);
			// 
			// PELMETRADateRangeDropDownPopupForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.BackColor = System.Drawing.SystemColors.Window;
			this.ClientSize = new System.Drawing.Size(253, 215);
			this.Controls.Add(this.panelMain);
			this.Name = "PELMETRADateRangeDropDownPopupForm";
			this.Text = "PELMETRADateRangeDropDownPopupForm";
			this.panelMain.ResumeLayout(false);
			this.panelRight.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();

        }

        #endregion
        private System.Windows.Forms.ListBox lvwRange;
        private System.Windows.Forms.Panel panelMain;
        private System.Windows.Forms.MonthCalendar ctlCalendar;
        private CALNETEC.Windows.Forms.Panels.PELMETRAPanel panelRight;
        private CALNETEC.Windows.Forms.Labels.PELMETRALabel lblCalendar;
        private CALNETEC.Windows.Forms.Labels.PELMETRALabel lblRange;
    }
}
