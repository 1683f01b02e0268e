/*
 * Collects a one-line message in a fixed-size modal dialog; OK starts disabled and is re-checked
 * on every text change, and callers read the entered text through Reason after the dialog returns.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using CALNETEC.Common;

namespace CALNETEC.AdminClient.Client.Dialogs
{
    public class DlgEditExternalReason : Form
    {
        private System.ComponentModel.IContainer components;
        private Panel panButtons;
        private Button btCancel;
        private Button btOK;
        private Panel panDetails;
        private TextBox txtReason;
        private Label lbBegruendung;

        public DlgEditExternalReason()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Returns the text exactly as typed, without trimming.
        /// </summary>
        public string Reason => txtReason.Text;

        private void txtReason_TextChanged(object sender, EventArgs e)
        {
            // Runs on each text change, so emptying the box disables OK again.
            btOK.Enabled = !StringHelpers.IsNullOrEmptyTrimmed(txtReason.Text);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            panButtons = new Panel();
            btCancel = new Button();
            btOK = new Button();
            panDetails = new Panel();
            lbBegruendung = new Label();
            txtReason = new TextBox();
            panButtons.SuspendLayout();
            panDetails.SuspendLayout();
            SuspendLayout();
            // 
            // panButtons
            // 
            panButtons.Controls.Add(btCancel);
            panButtons.Controls.Add(btOK);
            panButtons.Dock = DockStyle.Bottom;
            panButtons.Location = new Point(0, 60);
            panButtons.Name = "panButtons";
            panButtons.Size = new Size(429, 34);
            panButtons.TabIndex = 0;
            // 
            // btCancel
            // 
            btCancel.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btCancel.DialogResult = DialogResult.Cancel;
            btCancel.Location = new Point(319, 6);
            btCancel.Name = "btCancel";
            btCancel.Size = new Size(107, 23);
            btCancel.TabIndex = 1;
            btCancel.Text = "Abbrechen";
            btCancel.UseVisualStyleBackColor = true;
            // 
            // btOK
            // 
            btOK.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btOK.DialogResult = DialogResult.OK;
            btOK.Enabled = false;
            btOK.Location = new Point(238, 6);
            btOK.Name = "btOK";
            btOK.Size = new Size(75, 23);
            btOK.TabIndex = 0;
            btOK.Text = "OK";
            btOK.UseVisualStyleBackColor = true;
            // 
            // panDetails
            // 
            panDetails.Controls.Add(txtReason);
            panDetails.Controls.Add(lbBegruendung);
            panDetails.Dock = DockStyle.Fill;
            panDetails.Location = new Point(0, 0);
            panDetails.Name = "panDetails";
            panDetails.Size = new Size(429, 60);
            panDetails.TabIndex = 1;
            // 
            // lbBegruendung
            // 
            lbBegruendung.AutoSize = true;
            lbBegruendung.Location = new Point(12, 9);
            lbBegruendung.Name = "lbBegruendung";
            lbBegruendung.Size = new Size(380, 13);
            lbBegruendung.TabIndex = 0;
            lbBegruendung.Text = "Diese Meldung wird den Benutzern angezeigt, die sich nicht anmelden können:";
            // 
            // txtReason
            // 
            txtReason.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            txtReason.Location = new Point(15, 25);
            txtReason.Name = "txtReason";
            txtReason.Size = new Size(402, 20);
            txtReason.TabIndex = 1;
            txtReason.TextChanged += new EventHandler(txtReason_TextChanged);
            // 
            // DlgEditExternalReason
            // 
            AcceptButton = btOK;
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = btCancel;
            ClientSize = new Size(429, 94);
            Controls.Add(panDetails);
            Controls.Add(panButtons);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "DlgEditExternalReason";
            StartPosition = FormStartPosition.CenterParent;
            Text = "Anmeldungsstop";
            panButtons.ResumeLayout(false);
            panDetails.ResumeLayout(false);
            panDetails.PerformLayout();
            ResumeLayout(false);
        }
    }
}
