/*
 * Shows a newly generated ID and accepts the dialog only when the typed password equals the
 * limited hash of that ID. When CALNETECRunMode.Active is true, the parameterless constructor
 * fills the ID label from the temporary password config, and both field captions get a tooltip
 * showing that format. Validation runs once when the dialog is shown and again through the base
 * validation flow. It recomputes the hash from the label text with the same flags and length each
 * time. The optional constructor only adds a caption, an icon and a description on top of that
 * setup.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using CALNETEC.Common.Exceptions;
using CALNETEC.Common.Security;
using CALNETEC.Windows.Forms.Dialogs;
using CALNETEC.Windows.Forms.Images;
using CALNETEC.Windows.Forms.Labels;
using CALNETEC.Windows.Forms.TextBoxes;

namespace CALNETEC.Windows.Forms.Security
{
    /// <summary>
    /// Dialog that shows a freshly generated ID and accepts only the password that
    /// PELMETRAPasswordGenerator.GetLimitedHash derives from that ID under the temporary password
    /// config.
    /// </summary>
    public class PELMETRADialogQueryPasswordForID : PELMETRADialogWithValidation
    {
        private IContainer components;
        private Panel panelBse;
        private GroupBox grpQuery;
        private PELMETRALabel lblHID;
        private PELMETRALabel lblID;
        private PELMETRAPasswordTextBox txtPassword;
        private PELMETRALabel lblDescription;
        private PELMETRALabel lblHPassword;

        /// <summary>
        /// Chains to the parameterless constructor first, so the ID already exists before the
        /// caption and description are set.
        /// </summary>
        public PELMETRADialogQueryPasswordForID(string yCaption, string yDescription)
            : this()
        {
            this.PELMETRASetCaptionAndIcon(yCaption, PELMETRAImageNames.LOCKING.LockKey);
            this.lblDescription.Text = yDescription;
        }

        public PELMETRADialogQueryPasswordForID()
        {
            this.InitializeComponent();
            // Outside the active run mode the icon, ID and tooltips are left as the designer set
            // them, so the label keeps its placeholder text.
            if (CALNETEC.Common.CALNETECRunMode.Active)
            {
                this.Icon = ImageListStatifier.GetEnsuredIcon(PELMETRAImageNames.LOCKING.LockKey);
                // The ID lives only in this label's text; validation hashes the same text, so
                // anything that changes it also changes which password is accepted.
                this.lblID.Text = PELMETRAPasswordGenerator.Generate(E2KGUIManager.Security.TempPasswordConfig.GenerateFlags, E2KGUIManager.Security.TempPasswordConfig.GenerateLength);
                string yToolTip = string.Format(string.Format("Temp-Format: {0}, {1}",
                    E2KGUIManager.Security.TempPasswordConfig.GenerateLength,
                    E2KGUIManager.Security.TempPasswordConfig.GenerateFlags));
                this.toolTip.SetToolTip(this.lblHID, yToolTip);
                this.toolTip.SetToolTip(this.lblHPassword, yToolTip);
            }
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            // Validating right after showing makes the empty-password error visible before the
            // user types anything.
            this.PELMETRAValidateData();
        }

        protected override bool OnPELMETRAValidateData(CheckErrorListener yListener, PELMETRANotificationEventArgs e)
        {
            // Both checks run independently, so an empty entry can collect two errors.
            if (this.txtPassword.Text == "")
            {
                yListener.AddError("Passwort ist leer!");
            }
            // Exact, case-sensitive string comparison against the recomputed hash, using the same
            // flags and length that produced the ID.
            if (PELMETRAPasswordGenerator.GetLimitedHash(this.lblID.Text, E2KGUIManager.Security.TempPasswordConfig.GenerateFlags, E2KGUIManager.Security.TempPasswordConfig.GenerateLength) != this.txtPassword.Text)
            {
                yListener.AddError("Passwort ist falsch!");
            }
            return base.OnPELMETRAValidateData(yListener, e);
        }

        private void lblHPassword_Click(object sender, EventArgs e)
        {
            // Clicking the "Passwort:" caption toggles whether the entry is shown in clear text.
            this.txtPassword.ShowClearText = !this.txtPassword.ShowClearText;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PELMETRADialogQueryPasswordForID));
            this.panelBse = new System.Windows.Forms.Panel();
            this.grpQuery = new System.Windows.Forms.GroupBox();
            this.lblDescription = new CALNETEC.Windows.Forms.Labels.PELMETRALabel();
            this.lblHPassword = new CALNETEC.Windows.Forms.Labels.PELMETRALabel();
            this.txtPassword = new CALNETEC.Windows.Forms.TextBoxes.PELMETRAPasswordTextBox();
            this.lblID = new CALNETEC.Windows.Forms.Labels.PELMETRALabel();
            this.lblHID = new CALNETEC.Windows.Forms.Labels.PELMETRALabel();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            this.panelBse.SuspendLayout();
            this.grpQuery.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelBse
            // 
            this.panelBse.Controls.Add(this.grpQuery);
            this.panelBse.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelBse.Location = new System.Drawing.Point(0, 0);
            this.panelBse.Name = "panelBse";
            this.panelBse.Padding = new System.Windows.Forms.Padding(8);
            this.panelBse.Size = new System.Drawing.Size(366, 207);
            this.panelBse.TabIndex = 0;
            // 
            // grpQuery
            // 
            this.grpQuery.Controls.Add(this.lblDescription);
            this.grpQuery.Controls.Add(this.lblHPassword);
            this.grpQuery.Controls.Add(this.txtPassword);
            this.grpQuery.Controls.Add(this.lblID);
            this.grpQuery.Controls.Add(this.lblHID);
            this.grpQuery.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grpQuery.Location = new System.Drawing.Point(8, 8);
            this.grpQuery.Name = "grpQuery";
            this.grpQuery.Size = new System.Drawing.Size(350, 191);
            this.grpQuery.TabIndex = 0;
            this.grpQuery.TabStop = false;
            // 
            // lblDescription
            // 
            this.lblDescription.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblDescription.ForeColor = System.Drawing.Color.Maroon;
            this.lblDescription.Location = new System.Drawing.Point(3, 17);
            this.lblDescription.Name = "lblDescription";
            this.lblDescription.Padding = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblDescription.Size = new System.Drawing.Size(344, 99);
            this.lblDescription.TabIndex = 0;
            this.lblDescription.Text = resources.GetString("lblDescription.Text");
            // 
            // lblHPassword
            // 
            this.lblHPassword.AutoSize = true;
            this.lblHPassword.Location = new System.Drawing.Point(6, 161);
            this.lblHPassword.Name = "lblHPassword";
            this.lblHPassword.Size = new System.Drawing.Size(55, 13);
            this.lblHPassword.TabIndex = 3;
            this.lblHPassword.Text = "Passwort:";
            this.lblHPassword.Click += new System.EventHandler(this.lblHPassword_Click);
            // 
            // txtPassword
            // 
            this.txtPassword.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cmEventNotifier.SetEventNotification(this.txtPassword, true);
            this.txtPassword.Location = new System.Drawing.Point(81, 158);
            this.txtPassword.Name = "txtPassword";
            this.txtPassword.Size = new System.Drawing.Size(223, 21);
            this.txtPassword.TabIndex = 4;
            // 
            // lblID
            // 
            this.lblID.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblID.Borders = CALNETEC.Windows.Forms.PELMETRABorderStyle.All;
            this.lblID.Font = new System.Drawing.Font("Consolas", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblID.Location = new System.Drawing.Point(80, 126);
            this.lblID.Name = "lblID";
            this.lblID.Size = new System.Drawing.Size(224, 24);
            this.lblID.TabIndex = 2;
            this.lblID.Text = "<Ihre ID>";
            this.lblID.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblID.UseContextMenuCopyText = true;
            // 
            // lblHID
            // 
            this.lblHID.AutoSize = true;
            this.lblHID.Location = new System.Drawing.Point(6, 131);
            this.lblHID.Name = "lblHID";
            this.lblHID.Size = new System.Drawing.Size(45, 13);
            this.lblHID.TabIndex = 1;
            this.lblHID.Text = "Ihre ID:";
            // 
            // PELMETRADialogQueryPasswordForID
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.ClientSize = new System.Drawing.Size(366, 239);
            this.Controls.Add(this.panelBse);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(382, 278);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(382, 278);
            this.Name = "PELMETRADialogQueryPasswordForID";
            this.Text = "Passwort notwendig...";
            this.Controls.SetChildIndex(this.panelBse, 0);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this.panelBse.ResumeLayout(false);
            this.grpQuery.ResumeLayout(false);
            this.grpQuery.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
