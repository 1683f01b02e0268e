namespace CALNETEC.AdminClient.Client.Dialogs
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// Dialog zur Eingabe des DataBase Unique Name zu einem Alias-Namen.
    /// </summary>
    public class DialogDBUniqueName : FormWithCALNETECIcon
    {
        private Button btnOK;
        private Button btnCancel;
        private GroupBox groupBox1;
        private TextBox txtDBUniqueName;
        private Label lblServerName;
        private Label lblDataBaseName;
        private CALNETEC.Environment.Data.Configuration.Dynamic.CoreModuleConfiguration _modulkonfig = null;
        private TextBox txtAliasDataBaseName;
        private CheckBox chkNeedsFixData;
        private LinkLabel llCheckDBUN;
        private Container components;

        private readonly object _eventKeyCheckDBUN = new object();

        private string _aliasName = string.Empty;

        /// <summary>
        /// Konstruktor für DialogDbUniqueName.
        /// Zeigt den Dialog mit dem zum Alias-Namen hinterlegten DataBase Unique Name an.
        /// </summary>
        /// <param name="yModulKonfig">Die Modulkonfiguration mit dem DB-Mapping.</param>
        /// <param name="yAliasName">Der anzuzeigende Alias-Name.</param>
        public DialogDBUniqueName(CALNETEC.Environment.Data.Configuration.Dynamic.CoreModuleConfiguration yModulKonfig, string yAliasName)
        {
            InitializeComponent();
            _modulkonfig = yModulKonfig;
            _aliasName = yAliasName;
            InitForm();
        }

        /// <summary>
        /// Freigeben aller verwendeten Ressourcen.
        /// </summary>
        /// <param name="disposing">true wenn verwaltete Ressourcen freigegeben werden sollen; andernfalls false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Vom Windows Form-Designer generierter Code

        /// <summary>
        /// Erforderliche Methode für die Designerunterstützung. 
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            btnOK = new Button();
            btnCancel = new Button();
            groupBox1 = new GroupBox();
            llCheckDBUN = new LinkLabel();
            chkNeedsFixData = new CheckBox();
            txtDBUniqueName = new TextBox();
            txtAliasDataBaseName = new TextBox();
            lblServerName = new Label();
            lblDataBaseName = new Label();
            groupBox1.SuspendLayout();
            SuspendLayout();
            // 
            // btnOK
            // 
            btnOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            btnOK.DialogResult = DialogResult.OK;
            btnOK.FlatStyle = FlatStyle.System;
            btnOK.Location = new System.Drawing.Point(8, 114);
            btnOK.Name = "btnOK";
            btnOK.Size = new System.Drawing.Size(75, 23);
            btnOK.TabIndex = 2;
            btnOK.Text = "OK";
            btnOK.Click += btnOK_Click;
            // 
            // btnCancel
            // 
            btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.FlatStyle = FlatStyle.System;
            btnCancel.Location = new System.Drawing.Point(270, 114);
            btnCancel.Name = "btnCancel";
            btnCancel.Size = new System.Drawing.Size(75, 23);
            btnCancel.TabIndex = 3;
            btnCancel.Text = "Abbrechen";
            btnCancel.Click += btnCancel_Click;
            // 
            // groupBox1
            // 
            groupBox1.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) 
            | AnchorStyles.Left) 
            | AnchorStyles.Right)));
            groupBox1.Controls.Add(llCheckDBUN);
            groupBox1.Controls.Add(chkNeedsFixData);
            groupBox1.Controls.Add(txtDBUniqueName);
            groupBox1.Controls.Add(txtAliasDataBaseName);
            groupBox1.Controls.Add(lblServerName);
            groupBox1.Controls.Add(lblDataBaseName);
            groupBox1.FlatStyle = FlatStyle.System;
            groupBox1.Location = new System.Drawing.Point(8, 12);
            groupBox1.Name = "groupBox1";
            groupBox1.Size = new System.Drawing.Size(338, 98);
            groupBox1.TabIndex = 2;
            groupBox1.TabStop = false;
            groupBox1.Text = "DataBase Unique Name:";
            // 
            // llCheckDBUN
            // 
            llCheckDBUN.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            llCheckDBUN.Location = new System.Drawing.Point(230, 72);
            llCheckDBUN.Name = "llCheckDBUN";
            llCheckDBUN.Size = new System.Drawing.Size(103, 19);
            llCheckDBUN.TabIndex = 16;
            llCheckDBUN.TabStop = true;
            llCheckDBUN.Text = "Prüfen";
            llCheckDBUN.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            llCheckDBUN.LinkClicked += llCheckDBUN_LinkClicked;
            // 
            // chkNeedsFixData
            // 
            chkNeedsFixData.BackColor = Color.Transparent;
            chkNeedsFixData.Location = new System.Drawing.Point(120, 72);
            chkNeedsFixData.Name = "chkNeedsFixData";
            chkNeedsFixData.Size = new System.Drawing.Size(152, 20);
            chkNeedsFixData.TabIndex = 15;
            chkNeedsFixData.Text = "Fix-Daten";
            chkNeedsFixData.UseVisualStyleBackColor = false;
            // 
            // txtDBUniqueName
            // 
            txtDBUniqueName.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) 
            | AnchorStyles.Right)));
            txtDBUniqueName.Location = new System.Drawing.Point(120, 44);
            txtDBUniqueName.Name = "txtDBUniqueName";
            txtDBUniqueName.Size = new System.Drawing.Size(213, 20);
            txtDBUniqueName.TabIndex = 1;
            // 
            // txtAliasDataBaseName
            // 
            txtAliasDataBaseName.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) 
            | AnchorStyles.Right)));
            txtAliasDataBaseName.Location = new System.Drawing.Point(120, 20);
            txtAliasDataBaseName.Name = "txtAliasDataBaseName";
            txtAliasDataBaseName.ReadOnly = true;
            txtAliasDataBaseName.Size = new System.Drawing.Size(213, 20);
            txtAliasDataBaseName.TabIndex = 14;
            // 
            // lblServerName
            // 
            lblServerName.AutoSize = true;
            lblServerName.FlatStyle = FlatStyle.System;
            lblServerName.Location = new System.Drawing.Point(8, 48);
            lblServerName.Name = "lblServerName";
            lblServerName.Size = new System.Drawing.Size(90, 13);
            lblServerName.TabIndex = 13;
            lblServerName.Text = "DB-UniqueName:";
            // 
            // lblDataBaseName
            // 
            lblDataBaseName.AutoSize = true;
            lblDataBaseName.FlatStyle = FlatStyle.System;
            lblDataBaseName.Location = new System.Drawing.Point(8, 24);
            lblDataBaseName.Name = "lblDataBaseName";
            lblDataBaseName.Size = new System.Drawing.Size(63, 13);
            lblDataBaseName.TabIndex = 12;
            lblDataBaseName.Text = "Alias-Name:";
            // 
            // DialogDBUniqueName
            // 
            AcceptButton = btnOK;
            AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            CancelButton = btnCancel;
            ClientSize = new System.Drawing.Size(350, 142);
            Controls.Add(groupBox1);
            Controls.Add(btnCancel);
            Controls.Add(btnOK);
            MinimumSize = new System.Drawing.Size(358, 176);
            Name = "DialogDBUniqueName";
            StartPosition = FormStartPosition.CenterScreen;
            Text = "DataBase Unique Name";
            groupBox1.ResumeLayout(false);
            groupBox1.PerformLayout();
            ResumeLayout(false);
        }

        #endregion

        /// <summary>
        /// Occurs when a check DBUN request has been made by the user.
        /// </summary>
        public event CheckDBUNEventHandler CheckDBUN
        {
            add { Events.AddHandler(_eventKeyCheckDBUN, value); }
            remove { Events.RemoveHandler(_eventKeyCheckDBUN, value); }
        }

        /// <summary>
        /// Returns whether a handler is attached to the "CheckDBUN" event.
        /// </summary>
        protected bool IsHookedCheckDBUN()
        {
            return (Events[_eventKeyCheckDBUN] != null);
        }

        /// <summary>
        /// Raises the "CheckDBUN" event.
        /// </summary>
        protected virtual void OnCheckDBUN(object ySender, CheckDBUNEventArgs yArgs)
        {
            CheckDBUNEventHandler checkDBUNHandler = Events[_eventKeyCheckDBUN] as CheckDBUNEventHandler;
            if (checkDBUNHandler != null)
                checkDBUNHandler(ySender, yArgs);
        }

        private void btnCancel_Click(object sender, System.EventArgs e)
        {
            Close();
        }

        private void InitForm()
        {
            txtAliasDataBaseName.Text = _aliasName;
            txtDBUniqueName.Text = _modulkonfig.DbMapping.GetDBUniqueNameFromAlias(_aliasName);
            chkNeedsFixData.Checked = _modulkonfig.DbMapping.NeedsAliasFixData(_aliasName);
        }

        private void btnOK_Click(object sender, System.EventArgs e)
        {
            if(txtDBUniqueName.Text != null && txtDBUniqueName.Text != string.Empty)
            {
                _modulkonfig.DbMapping.SetNewAliasDBUniqueMapping(_aliasName, txtDBUniqueName.Text, chkNeedsFixData.Checked);
                Close();
            }
            else
            {
                MessageBox.Show("Sie können keinen Leeren DataBase Unique Name speichern!", "Fehler bei der Eingabe...", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
            }
        }

        private void llCheckDBUN_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            OnCheckDBUN(this, new CheckDBUNEventArgs(txtDBUniqueName.Text));
        }
    }

    /// <summary>
    /// Event argument.
    /// </summary>
    public class CheckDBUNEventArgs : EventArgs
    {
        private string _dbun = "";

        public CheckDBUNEventArgs(string yDBUN)
        {
            _dbun = yDBUN;
        }

        public string DBUN { get { return _dbun; } }
    }

}
