/*
 * Lets the user edit one WebServiceInfo in a dialog. The constructor fills the controls from the
 * object through ReadData and turns on change notification only afterwards. From then on, each
 * edit to a notified control starts timerValidate. Its tick copies the controls into a scratch
 * WebServiceInfo and asks the provider node for a message; any message disables OK. OK writes the
 * controls back into the object the caller passed, changing it in place. The REST checkbox and the
 * URL text keep each other in step through a trailing "REST" suffix.
 */
namespace CALNETEC.AdminClient.Client.Dialogs;

using System;
using System.ComponentModel;

using System.Windows.Forms;

using CALNETEC.AdminClient.Client.Nodes;
using CALNETEC.Common;

using CALNETEC.Environment.Data.Configuration.Dynamic;
using CALNETEC.Windows.Forms;
using CALNETEC.Windows.Forms.Controls;





/// <summary>
/// Dialog for editing a web service definition.
/// </summary>
public class DialogEditWebServiceInfo : FormWithCALNETECIcon {

    #region Members

    /// <summary>
    /// Must not be null: the constructor asks it for the type-name visibility and every validation
    /// asks it for a message.
    /// </summary>
    private CALNETEC.AdminClient.Client.Nodes.IWebServiceURlsProviderNode _providerNode;

    private CALNETEC.Environment.Data.Configuration.Dynamic.WebServiceInfo _webServiceInfo;

    private System.Windows.Forms.Label lbWSTypName;

    private System.Windows.Forms.TextBox txtUrl;

    private System.Windows.Forms.Label lbUrl;

    private System.Windows.Forms.Button btnOK;

    private System.Windows.Forms.Button btnCancel;

    private System.Windows.Forms.GroupBox grpWSConfiguration;

    private System.Windows.Forms.ComboBox cbTypName;

    private System.Windows.Forms.CheckBox chkEnabled;

    private System.Windows.Forms.ErrorProvider errorProvider;

    private System.Windows.Forms.Timer timerCheckUrl;

    private System.Windows.Forms.CheckBox chkAnonym;

    private CALNETEC.Windows.Forms.Tools.IntegerTextBox itbMetrik;

    private System.Windows.Forms.Label lbMetrik;

    private CALNETEC.Windows.Forms.Tools.IntegerTextBox itbGruppe;

    private System.Windows.Forms.Label lbGroup;

    private System.Windows.Forms.Panel panBottom;

    private CALNETEC.Windows.Forms.AutoSizeLabel aslValidationMsg;

    private System.Windows.Forms.Panel panButtons;

    private CALNETEC.Windows.Forms.ChangedNotificationController cncNotifier;

    /// <summary>
    /// Empty means valid; ValidateEnteredData turns a null from the provider into "".
    /// </summary>
    private string _validationMessage = "";

    private System.Windows.Forms.Timer timerValidate;

    /// <summary>
    /// ReadData fills the controls inside a section of this stack. cncNotifier_NotifyChanged starts
    /// validation only while its Enabled is true.
    /// </summary>
    private StatusStack _uiEvents = new StatusStack();

    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    private System.Windows.Forms.CheckBox chkUseREST;

    #endregion

    #region Construction

    /// <summary>
    /// InitializeComponent must run before any control is touched. NotificationEnabled is set last,
    /// so filling the controls in ReadData does not queue a validation.
    /// </summary>
    public DialogEditWebServiceInfo(CALNETEC.Environment.Data.Configuration.Dynamic.WebServiceInfo yWSInfo, IWebServiceURlsProviderNode yProviderNode) {
        _providerNode = yProviderNode;

        //
        // Required for Windows Form Designer support
        //
        this.InitializeComponent();

        this._webServiceInfo = yWSInfo;
        lbWSTypName.Visible = _providerNode.GetVisibleWSTypName();
        cbTypName.Visible = _providerNode.GetVisibleWSTypName();
        ReadData();
        RefreshValidationMessage();
        cncNotifier.NotificationEnabled = true;
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing) {
        if (disposing) {
            if (components != null) {
                components.Dispose();
            }
        }
        base.Dispose(disposing);
    }



    #region Windows Form Designer generated code
    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent() {
        this.components = new System.ComponentModel.Container();
        this.lbWSTypName = new System.Windows.Forms.Label();
        this.txtUrl = new System.Windows.Forms.TextBox();
        this.lbUrl = new System.Windows.Forms.Label();
        this.btnOK = new System.Windows.Forms.Button();
        this.btnCancel = new System.Windows.Forms.Button();
        this.grpWSConfiguration = new System.Windows.Forms.GroupBox();
        this.chkUseREST = new System.Windows.Forms.CheckBox();
        this.cbTypName = new System.Windows.Forms.ComboBox();
        this.chkAnonym = new System.Windows.Forms.CheckBox();
        this.chkEnabled = new System.Windows.Forms.CheckBox();
        this.itbGruppe = new CALNETEC.Windows.Forms.Tools.IntegerTextBox();
        this.lbGroup = new System.Windows.Forms.Label();
        this.itbMetrik = new CALNETEC.Windows.Forms.Tools.IntegerTextBox();
        this.lbMetrik = new System.Windows.Forms.Label();
        this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
        this.timerCheckUrl = new System.Windows.Forms.Timer(this.components);
        this.panBottom = new System.Windows.Forms.Panel();
        this.aslValidationMsg = new CALNETEC.Windows.Forms.AutoSizeLabel();
        this.panButtons = new System.Windows.Forms.Panel();
        this.cncNotifier = new CALNETEC.Windows.Forms.ChangedNotificationController(this.components);
        this.timerValidate = new System.Windows.Forms.Timer(this.components);
        this.grpWSConfiguration.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this.itbGruppe)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.itbMetrik)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
        this.panBottom.SuspendLayout();
        this.panButtons.SuspendLayout();
        this.SuspendLayout();
        // 
        // lbWSTypName
        // 
        this.lbWSTypName.AutoSize = true;
        this.lbWSTypName.FlatStyle = System.Windows.Forms.FlatStyle.System;
        this.lbWSTypName.Location = new System.Drawing.Point(6, 119);
        this.lbWSTypName.Name = "lbWSTypName";
        this.lbWSTypName.Size = new System.Drawing.Size(55, 13);
        this.lbWSTypName.TabIndex = 7;
        this.lbWSTypName.Text = "Typname:";
        // 
        // txtUrl
        // 
        this.txtUrl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                    | System.Windows.Forms.AnchorStyles.Right)));
        this.cncNotifier.SetChangedNotification(this.txtUrl, true);
        this.errorProvider.SetIconAlignment(this.txtUrl, System.Windows.Forms.ErrorIconAlignment.MiddleLeft);
        this.txtUrl.Location = new System.Drawing.Point(66, 42);
        this.txtUrl.Name = "txtUrl";
        this.txtUrl.Size = new System.Drawing.Size(317, 21);
        this.txtUrl.TabIndex = 4;
        this.txtUrl.Text = "tcp";
        this.txtUrl.TextChanged += new System.EventHandler(this.txtUrl_TextChanged);
        // 
        // lbUrl
        // 
        this.lbUrl.AutoSize = true;
        this.lbUrl.FlatStyle = System.Windows.Forms.FlatStyle.System;
        this.lbUrl.Location = new System.Drawing.Point(6, 45);
        this.lbUrl.Name = "lbUrl";
        this.lbUrl.Size = new System.Drawing.Size(30, 13);
        this.lbUrl.TabIndex = 3;
        this.lbUrl.Text = "URL:";
        // 
        // btnOK
        // 
        this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
        this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
        this.btnOK.FlatStyle = System.Windows.Forms.FlatStyle.System;
        this.btnOK.Location = new System.Drawing.Point(6, 3);
        this.btnOK.Name = "btnOK";
        this.btnOK.Size = new System.Drawing.Size(75, 23);
        this.btnOK.TabIndex = 1;
        this.btnOK.Text = "OK";
        this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
        // 
        // btnCancel
        // 
        this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
        this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        this.btnCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
        this.btnCancel.Location = new System.Drawing.Point(87, 3);
        this.btnCancel.Name = "btnCancel";
        this.btnCancel.Size = new System.Drawing.Size(75, 23);
        this.btnCancel.TabIndex = 2;
        this.btnCancel.Text = "Abbrechen";
        this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
        // 
        // grpWSConfiguration
        // 
        this.grpWSConfiguration.Controls.Add(this.chkUseREST);
        this.grpWSConfiguration.Controls.Add(this.cbTypName);
        this.grpWSConfiguration.Controls.Add(this.chkAnonym);
        this.grpWSConfiguration.Controls.Add(this.chkEnabled);
        this.grpWSConfiguration.Controls.Add(this.lbWSTypName);
        this.grpWSConfiguration.Controls.Add(this.itbGruppe);
        this.grpWSConfiguration.Controls.Add(this.lbGroup);
        this.grpWSConfiguration.Controls.Add(this.itbMetrik);
        this.grpWSConfiguration.Controls.Add(this.lbMetrik);
        this.grpWSConfiguration.Controls.Add(this.txtUrl);
        this.grpWSConfiguration.Controls.Add(this.lbUrl);
        this.grpWSConfiguration.Dock = System.Windows.Forms.DockStyle.Fill;
        this.grpWSConfiguration.FlatStyle = System.Windows.Forms.FlatStyle.System;
        this.grpWSConfiguration.Location = new System.Drawing.Point(4, 4);
        this.grpWSConfiguration.Name = "grpWSConfiguration";
        this.grpWSConfiguration.Size = new System.Drawing.Size(389, 158);
        this.grpWSConfiguration.TabIndex = 0;
        this.grpWSConfiguration.TabStop = false;
        this.grpWSConfiguration.Text = "WebService Definition";
        // 
        // chkUseREST
        // 
        this.chkUseREST.AutoSize = true;
        this.chkUseREST.Location = new System.Drawing.Point(9, 70);
        this.chkUseREST.Name = "chkUseREST";
        this.chkUseREST.Size = new System.Drawing.Size(191, 17);
        this.chkUseREST.TabIndex = 9;
        this.chkUseREST.Text = "Als REST-WebService bereitstellen";
        this.chkUseREST.UseVisualStyleBackColor = true;
        this.chkUseREST.CheckedChanged += new System.EventHandler(this.chkUseREST_CheckedChanged);
        // 
        // cbTypName
        // 
        this.cbTypName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                    | System.Windows.Forms.AnchorStyles.Right)));
        this.cncNotifier.SetChangedNotification(this.cbTypName, true);
        this.cbTypName.FormattingEnabled = true;
        this.cbTypName.Location = new System.Drawing.Point(66, 116);
        this.cbTypName.Name = "cbTypName";
        this.cbTypName.Size = new System.Drawing.Size(317, 21);
        this.cbTypName.TabIndex = 8;
        // 
        // chkAnonym
        // 
        this.cncNotifier.SetChangedNotification(this.chkAnonym, true);
        this.chkAnonym.Location = new System.Drawing.Point(9, 93);
        this.chkAnonym.Name = "chkAnonym";
        this.chkAnonym.Size = new System.Drawing.Size(209, 17);
        this.chkAnonym.TabIndex = 6;
        this.chkAnonym.Text = "Anonyme Anmeldung ermöglichen";
        this.chkAnonym.UseVisualStyleBackColor = true;
        // 
        // chkEnabled
        // 
        this.cncNotifier.SetChangedNotification(this.chkEnabled, true);
        this.chkEnabled.Location = new System.Drawing.Point(9, 19);
        this.chkEnabled.Name = "chkEnabled";
        this.chkEnabled.Size = new System.Drawing.Size(70, 17);
        this.chkEnabled.TabIndex = 0;
        this.chkEnabled.Text = "Aktiviert";
        this.chkEnabled.UseVisualStyleBackColor = true;
        // 
        // itbGruppe
        // 
        this.itbGruppe.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
        this.cncNotifier.SetChangedNotification(this.itbGruppe, true);
        this.itbGruppe.IntegerValue = ((long)(0));
        this.itbGruppe.Location = new System.Drawing.Point(300, 68);
        this.itbGruppe.Name = "itbGruppe";
        this.itbGruppe.NullString = "0";
        this.itbGruppe.Size = new System.Drawing.Size(83, 21);
        this.itbGruppe.TabIndex = 2;
        // 
        // lbGroup
        // 
        this.lbGroup.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
        this.lbGroup.AutoSize = true;
        this.lbGroup.FlatStyle = System.Windows.Forms.FlatStyle.System;
        this.lbGroup.Location = new System.Drawing.Point(248, 71);
        this.lbGroup.Name = "lbGroup";
        this.lbGroup.Size = new System.Drawing.Size(46, 13);
        this.lbGroup.TabIndex = 1;
        this.lbGroup.Text = "Gruppe:";
        // 
        // itbMetrik
        // 
        this.itbMetrik.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
        this.cncNotifier.SetChangedNotification(this.itbMetrik, true);
        this.itbMetrik.IntegerValue = ((long)(0));
        this.itbMetrik.Location = new System.Drawing.Point(300, 17);
        this.itbMetrik.Name = "itbMetrik";
        this.itbMetrik.NullString = "0";
        this.itbMetrik.Size = new System.Drawing.Size(83, 21);
        this.itbMetrik.TabIndex = 2;
        // 
        // lbMetrik
        // 
        this.lbMetrik.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
        this.lbMetrik.AutoSize = true;
        this.lbMetrik.FlatStyle = System.Windows.Forms.FlatStyle.System;
        this.lbMetrik.Location = new System.Drawing.Point(248, 20);
        this.lbMetrik.Name = "lbMetrik";
        this.lbMetrik.Size = new System.Drawing.Size(40, 13);
        this.lbMetrik.TabIndex = 1;
        this.lbMetrik.Text = "Metrik:";
        // 
        // errorProvider
        // 
        this.errorProvider.ContainerControl = this;
        // 
        // timerCheckUrl
        // 
        this.timerCheckUrl.Interval = 500;
        this.timerCheckUrl.Tick += new System.EventHandler(this.timerCheckUrl_Tick);
        // 
        // panBottom
        // 
        this.panBottom.AutoSize = true;
        this.panBottom.Controls.Add(this.aslValidationMsg);
        this.panBottom.Controls.Add(this.panButtons);
        this.panBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
        this.panBottom.Location = new System.Drawing.Point(4, 162);
        this.panBottom.MinimumSize = new System.Drawing.Size(0, 28);
        this.panBottom.Name = "panBottom";
        this.panBottom.Size = new System.Drawing.Size(389, 28);
        this.panBottom.TabIndex = 3;
        // 
        // aslValidationMsg
        // 
        this.aslValidationMsg.Dock = System.Windows.Forms.DockStyle.Top;
        this.aslValidationMsg.ForeColor = System.Drawing.Color.DarkRed;
        this.aslValidationMsg.Lines = new string[] {
        ""};
        this.aslValidationMsg.Location = new System.Drawing.Point(0, 0);
        this.aslValidationMsg.Name = "aslValidationMsg";
        this.aslValidationMsg.Size = new System.Drawing.Size(227, 4);
        this.aslValidationMsg.TabIndex = 3;
        this.aslValidationMsg.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        this.aslValidationMsg.TopMargin = 4;
        // 
        // panButtons
        // 
        this.panButtons.Controls.Add(this.btnCancel);
        this.panButtons.Controls.Add(this.btnOK);
        this.panButtons.Dock = System.Windows.Forms.DockStyle.Right;
        this.panButtons.Location = new System.Drawing.Point(227, 0);
        this.panButtons.Name = "panButtons";
        this.panButtons.Size = new System.Drawing.Size(162, 28);
        this.panButtons.TabIndex = 4;
        // 
        // cncNotifier
        // 
        this.cncNotifier.NotifyChanged += new CALNETEC.Windows.Forms.ChangedNotificationHandler(this.cncNotifier_NotifyChanged);
        // 
        // timerValidate
        // 
        this.timerValidate.Interval = 500;
        this.timerValidate.Tick += new System.EventHandler(this.timerValidate_Tick);
        // 
        // DialogEditWebServiceInfo
        // 
        this.AcceptButton = this.btnOK;
        this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
        this.CancelButton = this.btnCancel;
        this.ClientSize = new System.Drawing.Size(397, 194);
        this.Controls.Add(this.grpWSConfiguration);
        this.Controls.Add(this.panBottom);
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.MinimumSize = new System.Drawing.Size(413, 232);
        this.Name = "DialogEditWebServiceInfo";
        this.Padding = new System.Windows.Forms.Padding(4);
        this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
        this.Text = "WebService Definition";
        this.grpWSConfiguration.ResumeLayout(false);
        this.grpWSConfiguration.PerformLayout();
        ((System.ComponentModel.ISupportInitialize)(this.itbGruppe)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.itbMetrik)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
        this.panBottom.ResumeLayout(false);
        this.panBottom.PerformLayout();
        this.panButtons.ResumeLayout(false);
        this.ResumeLayout(false);
        this.PerformLayout();

    }
    #endregion
    #endregion


    #region Event handling
    /// <summary>
    /// With a null info the controls keep their designer defaults, for example the URL text "tcp",
    /// and validation still runs on them.
    /// </summary>
    private void ReadData()
    {
        using (_uiEvents.PushPopSection())
        {
            if (_webServiceInfo != null)
            {
                txtUrl.Text =
                    _webServiceInfo.Url.ToString();

                cbTypName.Items.Clear();
                foreach (string s in CALNETEC.Environment.Data.Configuration.Dynamic.WebServiceInfo.GetAllWebServiceTypeNames())
                {
                    cbTypName.Items.Add(s);
                }
                // Text is set after SelectedItem, so a stored type name that is not in the list
                // still shows as typed text.
                cbTypName.SelectedItem = _webServiceInfo.WebServiceTypeName;
                cbTypName.Text = _webServiceInfo.WebServiceTypeName;

                chkEnabled.Checked = _webServiceInfo.Enabled;

                itbGruppe.IntegerValue = _webServiceInfo.Group;

                chkAnonym.Checked = _webServiceInfo.AllowAnonymousLogin;

                itbMetrik.IntegerValue = _webServiceInfo.Metrik;
            }
        }

        ValidateEnteredData();
    }
    
    /// <summary>
    /// Validate the data the user has entered so far and update
    /// the validation message lable.
    /// </summary>
    private void ValidateEnteredData()
    {
        // Validation runs on a scratch object, so the edited object stays unchanged until OK is
        // pressed.
        WebServiceInfo wsInf = new WebServiceInfo();
        WriteData(wsInf);
        _validationMessage = _providerNode.CheckWebServiceInfo(wsInf);
        if (_validationMessage == null)
        {
            _validationMessage = "";
        }
        RefreshValidationMessage();
    }

    /// <summary>
    /// A URL counts as valid when ConvertUriString returns a non-null result for the current text.
    /// </summary>
    private bool CheckUrl() {
        return CALNETEC.Environment.Data.Configuration.Dynamic.CoreAdminDynamicConfiguration.ConvertUriString(txtUrl.Text) != null;
    }
    
    /// <summary>
    /// A non-blank message is shown and disables OK. Otherwise the label is cleared and OK is
    /// enabled again.
    /// </summary>
    private void RefreshValidationMessage()
    {
        if (!StringHelpers.IsNullOrEmptyTrimmed(_validationMessage))
        {
            aslValidationMsg.Text = _validationMessage;
            btnOK.Enabled = false;
        }
        else
        {
            aslValidationMsg.Text = "";
            btnOK.Enabled = true;
        }
    }
    
    
    private void WriteData(CALNETEC.Environment.Data.Configuration.Dynamic.WebServiceInfo yWSI) {
        yWSI.Url = txtUrl.Text;

        yWSI.AllowAnonymousLogin = chkAnonym.Checked;

        yWSI.Enabled = chkEnabled.Checked;

        // A value outside the Int32 range makes Convert.ToInt32 throw an OverflowException; the
        // same holds for Metrik below.
        yWSI.Group = System.Convert.ToInt32(itbGruppe.IntegerValue);

        // A selected list item is written; without a selection the text shown in the combo box
        // is written.
        if (cbTypName.SelectedItem != null) {
            yWSI.WebServiceTypeName = cbTypName.SelectedItem.ToString();
        }
        else {
            yWSI.WebServiceTypeName = cbTypName.Text;
        }
        yWSI.Metrik = System.Convert.ToInt32(itbMetrik.IntegerValue);
    }


    /// <summary>
    /// btnOK has DialogResult.OK, which would close the form. Resetting it to None keeps the dialog
    /// open when the URL does not convert, and the object is not written.
    /// </summary>
    private void btnOK_Click(object sender, EventArgs e) {
        if (!CheckUrl()) {
            this.DialogResult = DialogResult.None;
            return;
        }
        WriteData(_webServiceInfo);
        this.Close();
    }

    private void btnCancel_Click(object sender, EventArgs e) {
        this.Close();
    }

    private void timerCheckUrl_Tick(object sender, EventArgs e) {
        bool valid = CheckUrl();
        if (!valid)
            errorProvider.SetError(txtUrl, "Die URL ist nicht gültig!");
        else
            errorProvider.SetError(txtUrl, "");
        btnOK.Enabled = valid;
    }

    
    /// <summary>
    /// Start on a timer that is already running does not restart it. In a burst of edits,
    /// validation therefore runs 500 ms after the first change, not after the last one.
    /// </summary>
    private void cncNotifier_NotifyChanged(object sender, EventArgs e)
    {
        if (_uiEvents.Enabled)
        {
            timerValidate.Start();
        }
    }

    private void timerValidate_Tick(object sender, EventArgs e)
    {
        // Stopping first makes each start give exactly one validation.
        timerValidate.Stop();
        ValidateEnteredData();
    }

    #region "Rest"

    private void txtUrl_TextChanged(object sender, EventArgs e)
    {
        // check for rest - clue...
        bool bRest = txtUrl.Text.EndsWith("REST");
        if (chkUseREST.Checked != bRest)
        {
            chkUseREST.Checked = bRest;
        }
    }

    /// <summary>
    /// chkUseREST has no change notification of its own. Toggling it still triggers validation,
    /// because it rewrites txtUrl, which is registered.
    /// </summary>
    private void chkUseREST_CheckedChanged(object sender, EventArgs e)
    {
        string text = txtUrl.Text;
        
        if (chkUseREST.Checked)
        {
            if (!text.EndsWith("REST"))
            {
                text += "REST";
            }
        }
        else
        {
            if (text.EndsWith("REST"))
            {
                // Drops the four characters of "REST": "abcREST" becomes "abc".
                text = StringHelpers.Left(text, text.Length - 4);
            }
        }

        // Assigning only on a real difference avoids raising TextChanged again, which would
        // re-enter txtUrl_TextChanged.
        if (txtUrl.Text != text)
        {
            txtUrl.Text = text;
        }
    }

    #endregion

    #endregion
}
