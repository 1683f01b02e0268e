/*
 * Runs a challenge-and-response support dialog. The constructor creates a fresh GUID as the first
 * support code and shows it read-only, and the user types a response into the input box. The Check
 * button passes both texts to the caller-supplied Validator, and only a true result enables OK;
 * any later edit disables it again. Callers set Validator before the user checks and read WasOK,
 * SupportCode1 and SupportCode2 after the dialog closes; Cancel clears both codes.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace CALNETEC.Login
{
    public class FrmSupportgeführt : FormWithIcon
    {
        /// <summary>
        /// True only after the last check succeeded with no edit since; this is what WasOK reports.
        /// </summary>
        bool _wasOK = false;
        string _supportCode1 = "";
        string _supportCode2 = "";

        /// <summary>
        /// Called with (shown code, typed input); while it is null, every check fails.
        /// </summary>
        Func<string, string, bool> _validator = null;

        private Label lbRandomCode;
        private TextBox txtRandomCode;
        private Label lbTextEingabe;
        private TextBox txtEingabe;
        private Button btCheck;
        private Button btOK;
        private Button btCancel;
        /// <summary>
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        public FrmSupportgeführt()
        {
            //
            // Erforderlich für die Unterstützung des Windows Form-Designer
            //
            InitializeComponent();
            Guid guid = Guid.NewGuid();
            // Format "D" gives 32 hex digits in hyphenated groups of 8-4-4-4-12, 36 characters in
            // all.
            _supportCode1 = guid.ToString("D");
            this.txtRandomCode.Text = _supportCode1;
        }

        /// <summary>
        /// Verwendete Ressourcen bereinigen.
        /// </summary>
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmSupportgeführt));
            this.lbRandomCode = new System.Windows.Forms.Label();
            this.txtRandomCode = new System.Windows.Forms.TextBox();
            this.lbTextEingabe = new System.Windows.Forms.Label();
            this.txtEingabe = new System.Windows.Forms.TextBox();
            this.btCheck = new System.Windows.Forms.Button();
            this.btOK = new System.Windows.Forms.Button();
            this.btCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lbRandomCode
            // 
            resources.ApplyResources(this.lbRandomCode, "lbRandomCode");
            this.lbRandomCode.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.lbRandomCode.Name = "lbRandomCode";
            // 
            // txtRandomCode
            // 
            resources.ApplyResources(this.txtRandomCode, "txtRandomCode");
            this.txtRandomCode.Name = "txtRandomCode";
            this.txtRandomCode.ReadOnly = true;
            // 
            // lbTextEingabe
            // 
            resources.ApplyResources(this.lbTextEingabe, "lbTextEingabe");
            this.lbTextEingabe.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.lbTextEingabe.Name = "lbTextEingabe";
            // 
            // txtEingabe
            // 
            resources.ApplyResources(this.txtEingabe, "txtEingabe");
            this.txtEingabe.Name = "txtEingabe";
            this.txtEingabe.TextChanged += new System.EventHandler(this.txtEingabe_TextChanged);
            // 
            // btCheck
            // 
            resources.ApplyResources(this.btCheck, "btCheck");
            this.btCheck.Name = "btCheck";
            this.btCheck.Click += new System.EventHandler(this.btCheck_Click);
            // 
            // btOK
            // 
            resources.ApplyResources(this.btOK, "btOK");
            this.btOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btOK.Name = "btOK";
            this.btOK.Click += new System.EventHandler(this.btOK_Click);
            // 
            // btCancel
            // 
            resources.ApplyResources(this.btCancel, "btCancel");
            this.btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btCancel.Name = "btCancel";
            this.btCancel.Click += new System.EventHandler(this.btCancel_Click);
            // 
            // FrmSupportgeführt
            // 
            this.CancelButton = this.btCancel;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.btCancel);
            this.Controls.Add(this.btOK);
            this.Controls.Add(this.btCheck);
            this.Controls.Add(this.txtEingabe);
            this.Controls.Add(this.lbTextEingabe);
            this.Controls.Add(this.txtRandomCode);
            this.Controls.Add(this.lbRandomCode);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FrmSupportgeführt";
            this.Load += new System.EventHandler(this.FrmSupportgeführt_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        private bool DoCheck()
        {
            _wasOK = false;
            if (_validator != null)
            {
                // The displayed text is passed rather than _supportCode1; both match because the
                // box is read-only and only the constructor sets it.
                _wasOK = _validator(txtRandomCode.Text, txtEingabe.Text);
            }
            btOK.Enabled = _wasOK;
            return _wasOK;
        }

        private void FrmSupportgeführt_Load(object sender, System.EventArgs e)
        {
            // OK starts disabled whatever the resources say, so the dialog cannot be confirmed
            // before a successful check.
            this.btOK.Enabled = false;
        }

        private void btCheck_Click(object sender, System.EventArgs e)
        {
            if (!DoCheck())
            {
                // A failed check discards the captured response, so SupportCode2 stays empty until
                // the user edits the box again.
                _supportCode2 = "";
                MessageBox.Show(this, "Bitte prüfen Sie Ihre Eingabe!", "Falsch.", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        #region Public

        public bool WasOK
        {
            get { return _wasOK; }
        }

        public string SupportCode1
        {
            get { return _supportCode1; }
        }

        public string SupportCode2
        {
            get { return _supportCode2; }
        }

        public Func<string, string, bool> Validator
        {
            get { return _validator; }
            set { _validator = value; }
        }
        #endregion

        private void btCancel_Click(object sender, System.EventArgs e)
        {
            _supportCode1 = "";
            _supportCode2 = "";
        }

        private void txtEingabe_TextChanged(object sender, System.EventArgs e)
        {
            // The response is captured on every keystroke, not at check time.
            _supportCode2 = this.txtEingabe.Text;
            // Any edit voids an earlier successful check.
            _wasOK = false;
            this.btOK.Enabled = false;
        }

        private void btOK_Click(object sender, System.EventArgs e)
        {
        }
    }
}
