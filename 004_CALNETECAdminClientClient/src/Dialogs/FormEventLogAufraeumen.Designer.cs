namespace CALNETEC.AdminClient.Client.Dialogs
{
    partial class FormEventLogAufraeumen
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

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources =
                new System.ComponentModel.ComponentResourceManager(
                    typeof(FormEventLogAufraeumen));
            this.aslInfo = new CALNETEC.Windows.Forms.AutoSizeLabel();
            this.panDatum = new System.Windows.Forms.Panel();
            this.chkAdvanced = new System.Windows.Forms.CheckBox();
            this.dddDatum =
                new CALNETEC.Windows.Forms.DropDowns.PELMETRADateDropDown();
            this.lbDatum = new System.Windows.Forms.Label();
            this.aslWarning = new System.Windows.Forms.Label();
            this.btAufraeumen = new System.Windows.Forms.Button();
            this.panButton = new System.Windows.Forms.Panel();
            this.panProgress = new System.Windows.Forms.Panel();
            this.progressBar = new System.Windows.Forms.ProgressBar();
            this.lbProgressStatus = new System.Windows.Forms.Label();
            this.timerCheck = new System.Windows.Forms.Timer(this.components);
            this.timerProgress = new System.Windows.Forms.Timer(this.components);
            this.panAdvanced = new System.Windows.Forms.Panel();
            this.cbFilterCategory = new System.Windows.Forms.ComboBox();
            this.chkFilterCategory = new System.Windows.Forms.CheckBox();
            this.cbFilterSource = new System.Windows.Forms.ComboBox();
            this.chkFilterSource = new System.Windows.Forms.CheckBox();
            this.panDummy = new System.Windows.Forms.Panel();
            this.btCount = new System.Windows.Forms.Button();
            this.panDatum.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dddDatum)).BeginInit();
            this.panButton.SuspendLayout();
            this.panProgress.SuspendLayout();
            this.panAdvanced.SuspendLayout();
            this.SuspendLayout();

            // 
            // aslInfo
            // 
            this.aslInfo.Dock = System.Windows.Forms.DockStyle.Top;
            this.aslInfo.Lines = new string[] {
                "Diese Funktion löscht sämtliche CoreAdmin-EventLog Einträge von Beginn an bis " +
                    "zum angegebenen Datum."};
            this.aslInfo.Location = new System.Drawing.Point(8, 8);
            this.aslInfo.Name = "aslInfo";
            this.aslInfo.Size = new System.Drawing.Size(599, 14);
            this.aslInfo.TabIndex = 0;
            this.aslInfo.Text =
                "Diese Funktion löscht sämtliche CoreAdmin-EventLog Einträge von Beginn an bis zum angegebenen" +
                " Datum.";

            // 
            // panDatum
            // 
            this.panDatum.AutoSize = true;
            this.panDatum.Controls.Add(this.btCount);
            this.panDatum.Controls.Add(this.chkAdvanced);
            this.panDatum.Controls.Add(this.dddDatum);
            this.panDatum.Controls.Add(this.lbDatum);
            this.panDatum.Dock = System.Windows.Forms.DockStyle.Top;
            this.panDatum.Location = new System.Drawing.Point(8, 22);
            this.panDatum.Name = "panDatum";
            this.panDatum.Size = new System.Drawing.Size(599, 30);
            this.panDatum.TabIndex = 1;

            // 
            // chkAdvanced
            // 
            this.chkAdvanced.AutoSize = true;
            this.chkAdvanced.Location = new System.Drawing.Point(193, 8);
            this.chkAdvanced.Name = "chkAdvanced";
            this.chkAdvanced.Size = new System.Drawing.Size(67, 17);
            this.chkAdvanced.TabIndex = 2;
            this.chkAdvanced.Text = "Erweitert";
            this.chkAdvanced.UseVisualStyleBackColor = true;
            this.chkAdvanced.CheckedChanged += new System.EventHandler(this.chkAdvanced_CheckedChanged);

            // 
            // dddDatum
            // 
            this.dddDatum.Location = new System.Drawing.Point(47, 6);
            this.dddDatum.Name = "dddDatum";
            this.dddDatum.Size = new System.Drawing.Size(100, 21);
            this.dddDatum.TabIndex = 1;
            this.dddDatum.DateValueChanged +=
                new CALNETEC.Windows.Forms.DropDowns.DateValueEventHandler(this.dddDatum_DateValueChanged);

            // 
            // lbDatum
            // 
            this.lbDatum.AutoSize = true;
            this.lbDatum.Location = new System.Drawing.Point(0, 9);
            this.lbDatum.Name = "lbDatum";
            this.lbDatum.Size = new System.Drawing.Size(41, 13);
            this.lbDatum.TabIndex = 0;
            this.lbDatum.Text = "Datum:";

            // 
            // aslWarning
            // 
            this.aslWarning.Dock = System.Windows.Forms.DockStyle.Top;
            this.aslWarning.ForeColor = System.Drawing.Color.DarkRed;
            this.aslWarning.Location = new System.Drawing.Point(8, 114);
            this.aslWarning.Name = "aslWarning";
            this.aslWarning.Size = new System.Drawing.Size(599, 13);
            this.aslWarning.TabIndex = 2;

            // 
            // btAufraeumen
            // 
            this.btAufraeumen.Enabled = false;
            this.btAufraeumen.Location = new System.Drawing.Point(3, 3);
            this.btAufraeumen.Name = "btAufraeumen";
            this.btAufraeumen.Size = new System.Drawing.Size(230, 23);
            this.btAufraeumen.TabIndex = 3;
            this.btAufraeumen.Text = "Aufräumen starten";
            this.btAufraeumen.UseVisualStyleBackColor = true;
            this.btAufraeumen.Click += new System.EventHandler(this.btAufraeumen_Click);

            // 
            // panButton
            // 
            this.panButton.AutoSize = true;
            this.panButton.Controls.Add(this.btAufraeumen);
            this.panButton.Dock = System.Windows.Forms.DockStyle.Top;
            this.panButton.Location = new System.Drawing.Point(8, 127);
            this.panButton.Name = "panButton";
            this.panButton.Size = new System.Drawing.Size(599, 29);
            this.panButton.TabIndex = 4;

            // 
            // panProgress
            // 
            this.panProgress.AutoSize = true;
            this.panProgress.Controls.Add(this.progressBar);
            this.panProgress.Controls.Add(this.lbProgressStatus);
            this.panProgress.Dock = System.Windows.Forms.DockStyle.Top;
            this.panProgress.Location = new System.Drawing.Point(8, 156);
            this.panProgress.Name = "panProgress";
            this.panProgress.Padding = new System.Windows.Forms.Padding(0, 10, 0, 0);
            this.panProgress.Size = new System.Drawing.Size(599, 46);
            this.panProgress.TabIndex = 5;

            // 
            // progressBar
            // 
            this.progressBar.Dock = System.Windows.Forms.DockStyle.Top;
            this.progressBar.Location = new System.Drawing.Point(0, 23);
            this.progressBar.Maximum = 1000;
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new System.Drawing.Size(599, 23);
            this.progressBar.TabIndex = 1;

            // 
            // lbProgressStatus
            // 
            this.lbProgressStatus.Dock = System.Windows.Forms.DockStyle.Top;
            this.lbProgressStatus.Location = new System.Drawing.Point(0, 10);
            this.lbProgressStatus.Name = "lbProgressStatus";
            this.lbProgressStatus.Size = new System.Drawing.Size(599, 13);
            this.lbProgressStatus.TabIndex = 0;
            this.lbProgressStatus.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;

            // 
            // timerCheck
            // 
            this.timerCheck.Tick += new System.EventHandler(this.timerCheck_Tick);

            // 
            // timerProgress
            // 
            this.timerProgress.Enabled = true;
            this.timerProgress.Interval = 500;
            this.timerProgress.Tick += new System.EventHandler(this.timerProgress_Tick);

            // 
            // panAdvanced
            // 
            this.panAdvanced.Controls.Add(this.cbFilterCategory);
            this.panAdvanced.Controls.Add(this.chkFilterCategory);
            this.panAdvanced.Controls.Add(this.cbFilterSource);

            this.panAdvanced.Controls.Add(this.chkFilterSource);
            this.panAdvanced.Dock = System.Windows.Forms.DockStyle.Top;
            this.panAdvanced.Location = new System.Drawing.Point(8, 52);
            this.panAdvanced.Name = "panAdvanced";
            this.panAdvanced.Size = new System.Drawing.Size(599, 62);
            this.panAdvanced.TabIndex = 6;
            this.panAdvanced.Visible = false;

            // 
            // cbFilterCategory
            // 
            this.cbFilterCategory.FormattingEnabled = true;
            this.cbFilterCategory.Location = new System.Drawing.Point(128, 33);
            this.cbFilterCategory.Name = "cbFilterCategory";
            this.cbFilterCategory.Size = new System.Drawing.Size(218, 21);
            this.cbFilterCategory.TabIndex = 4;
            this.cbFilterCategory.TextUpdate +=
                new System.EventHandler(this.cbFilterCategory_TextUpdate);

            // 
            // chkFilterCategory
            // 
            this.chkFilterCategory.AutoSize = true;
            this.chkFilterCategory.Location = new System.Drawing.Point(47, 35);
            this.chkFilterCategory.Name = "chkFilterCategory";
            this.chkFilterCategory.Size = new System.Drawing.Size(71, 17);
            this.chkFilterCategory.TabIndex = 3;
            this.chkFilterCategory.Text = "Category:";
            this.chkFilterCategory.UseVisualStyleBackColor = true;
            this.chkFilterCategory.CheckedChanged +=
                new System.EventHandler(this.chkFilterCategory_CheckedChanged);

            // 
            // cbFilterSource
            // 
            this.cbFilterSource.FormattingEnabled = true;
            this.cbFilterSource.Location = new System.Drawing.Point(128, 6);
            this.cbFilterSource.Name = "cbFilterSource";
            this.cbFilterSource.Size = new System.Drawing.Size(218, 21);
            this.cbFilterSource.TabIndex = 2;
            this.cbFilterSource.TextUpdate +=
                new System.EventHandler(this.cbFilterSource_TextUpdate);

            // 
            // chkFilterSource
            // 
            this.chkFilterSource.AutoSize = true;
            this.chkFilterSource.Location = new System.Drawing.Point(47, 8);
            this.chkFilterSource.Name = "chkFilterSource";
            this.chkFilterSource.Size = new System.Drawing.Size(63, 17);
            this.chkFilterSource.TabIndex = 0;
            this.chkFilterSource.Text = "Source:";
            this.chkFilterSource.UseVisualStyleBackColor = true;
            this.chkFilterSource.CheckedChanged +=
                new System.EventHandler(this.chkFilterSource_CheckedChanged);

            // 
            // panDummy
            // 
            this.panDummy.Dock = System.Windows.Forms.DockStyle.Top;
            this.panDummy.Location = new System.Drawing.Point(8, 202);
            this.panDummy.Name = "panDummy";
            this.panDummy.Size = new System.Drawing.Size(599, 1);
            this.panDummy.TabIndex = 2;

            // 
            // btCount
            // 
            this.btCount.Location = new System.Drawing.Point(315, 4);
            this.btCount.Name = "btCount";
            this.btCount.Size = new System.Drawing.Size(131, 23);
            this.btCount.TabIndex = 3;
            this.btCount.Text = "Anzahl ermitteln";
            this.btCount.UseVisualStyleBackColor = true;
            this.btCount.Click += new System.EventHandler(this.btCount_Click);

            // 
            // FormEventLogAufraeumen
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(615, 188);
            this.Controls.Add(this.panDummy);
            this.Controls.Add(this.panProgress);
            this.Controls.Add(this.panButton);
            this.Controls.Add(this.aslWarning);
            this.Controls.Add(this.panAdvanced);
            this.Controls.Add(this.panDatum);
            this.Controls.Add(this.aslInfo);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "FormEventLogAufraeumen";
            this.Padding = new System.Windows.Forms.Padding(8);
            this.Text = "CoreAdmin-EventLog aufräumen";
            this.panDatum.ResumeLayout(false);
            this.panDatum.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dddDatum)).
                EndInit();
            this.panButton.ResumeLayout(false);
            this.panProgress.ResumeLayout(false);
            this.panAdvanced.ResumeLayout(false);
            this.panAdvanced.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private CALNETEC.Windows.Forms.AutoSizeLabel aslInfo;
        private System.Windows.Forms.Panel panDatum;
        private System.Windows.Forms.Label lbDatum;
        private System.Windows.Forms.Label aslWarning;
        private System.Windows.Forms.Button btAufraeumen;
        private System.Windows.Forms.Panel panButton;
        private System.Windows.Forms.Panel panProgress;
        private System.Windows.Forms.Timer timerCheck;
        private System.Windows.Forms.Timer timerProgress;
        private System.Windows.Forms.Label lbProgressStatus;
        private System.Windows.Forms.ProgressBar progressBar;
        private CALNETEC.Windows.Forms.DropDowns.PELMETRADateDropDown dddDatum;
        private System.Windows.Forms.Panel panAdvanced;
        private System.Windows.Forms.Panel panDummy;
        private System.Windows.Forms.CheckBox chkAdvanced;
        private System.Windows.Forms.ComboBox cbFilterCategory;
        private System.Windows.Forms.CheckBox chkFilterCategory;
        private System.Windows.Forms.ComboBox cbFilterSource;
        private System.Windows.Forms.CheckBox chkFilterSource;
        private System.Windows.Forms.Button btCount;
    }
}
