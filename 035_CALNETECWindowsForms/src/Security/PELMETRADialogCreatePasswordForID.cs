/*
 * Turns an ID typed into a text box into a temporary password shown in a bordered label with a
 * copy-text menu. Every change to the ID text recomputes the label through
 * PELMETRAPasswordGenerator.GetLimitedHash. That call takes its flags and length from
 * E2KGUIManager.Security.TempPasswordConfig. The captioned constructor runs the parameterless one
 * first and then sets its own caption, icon and description.
 */
namespace CALNETEC.Windows.Forms.Security
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;
	using CALNETEC.Common;
	using CALNETEC.Windows.Forms.Dialogs;
	using CALNETEC.Common.Security;
	using CALNETEC.Windows.Forms.TextBoxes;
	using CALNETEC.Windows.Forms.Labels;
	using CALNETEC.Windows.Forms.Images;

	public class PELMETRADialogCreatePasswordForID : PELMETRADialogWithCloseBox
	{
		#region Controls

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Panel panelBse;
		private System.Windows.Forms.GroupBox grpQuery;
		private CALNETEC.Windows.Forms.TextBoxes.PELMETRATextBox txtIhreID;
		private System.Windows.Forms.Label lblHashed;
		private PELMETRALabel lblDescription;
		private PELMETRALabel lblHPassword;
		private PELMETRALabel lblPassword;
		private PELMETRALabel lblHID;
		#endregion

		public PELMETRADialogCreatePasswordForID(string yCaption,string yDescription)
			: this()
		{
			PELMETRASetCaptionAndIcon(yCaption,PELMETRAImageNames.LOCKING.LockKey);
			// Overwrites the built-in explanation, which the parameterless constructor sets only
			// when CALNETECRunMode.Active is set.
			lblDescription.Text = yDescription;
		}
		public PELMETRADialogCreatePasswordForID()
		{
			InitializeComponent();

			// Hinzugefügter Konstruktor-Code

			if (CALNETEC.Common.CALNETECRunMode.Active)
			{
				this.Icon = ImageListStatifier.GetEnsuredIcon(PELMETRAImageNames.LOCKING.LockKey);
				this.lblDescription.Text = "Der Kunde möchte eine Funktion aufrufen, die durch unsere Supportabteilung genehmigt werden muss, um negative Auswirkungen zu vermeiden.\r\nGeben Sie seine ID ein und teilen sie Ihm das temporäre Passwort zur Durchführung mit!";
				// Both header labels get one tooltip naming the configured length and flags, read
				// once here, so later configuration changes do not show up in it.
				string tooltip = String.Format(String.Format("Temp-Format: {0}, {1}",
					E2KGUIManager.Security.TempPasswordConfig.GenerateLength,
					E2KGUIManager.Security.TempPasswordConfig.GenerateFlags));
				toolTip.SetToolTip(lblHID, tooltip);
				toolTip.SetToolTip(lblHPassword, tooltip);
			}


		}

		private void txtIhreID_TextChanged(object sender, System.EventArgs e)
		{
			// Runs on every keystroke with no empty check, so clearing the box passes an empty
			// string to GetLimitedHash.
			lblPassword.Text=PELMETRAPasswordGenerator.GetLimitedHash(txtIhreID.Text, E2KGUIManager.Security.TempPasswordConfig.GenerateFlags, E2KGUIManager.Security.TempPasswordConfig.GenerateLength);
		}

		#region Vom Windows Form-Designer generierter Code
		/// <summary>
		/// Die verwendeten Ressourcen bereinigen.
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

		private void InitializeComponent()
		{
			this.panelBse = new System.Windows.Forms.Panel();
			this.grpQuery = new System.Windows.Forms.GroupBox();
			this.txtIhreID = new CALNETEC.Windows.Forms.TextBoxes.PELMETRATextBox();
			this.lblHashed = new System.Windows.Forms.Label();
			this.lblDescription = new CALNETEC.Windows.Forms.Labels.PELMETRALabel();
			this.lblHPassword = new CALNETEC.Windows.Forms.Labels.PELMETRALabel();
			this.lblPassword = new CALNETEC.Windows.Forms.Labels.PELMETRALabel();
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
			this.panelBse.Size = new System.Drawing.Size(363, 207);
			this.panelBse.TabIndex = 0;
			// 
			// grpQuery
			// 
			this.grpQuery.Controls.Add(this.txtIhreID);
			this.grpQuery.Controls.Add(this.lblHashed);
			this.grpQuery.Controls.Add(this.lblDescription);
			this.grpQuery.Controls.Add(this.lblHPassword);
			this.grpQuery.Controls.Add(this.lblPassword);
			this.grpQuery.Controls.Add(this.lblHID);
			this.grpQuery.Dock = System.Windows.Forms.DockStyle.Fill;
			this.grpQuery.Location = new System.Drawing.Point(8, 8);
			this.grpQuery.Name = "grpQuery";
			this.grpQuery.Size = new System.Drawing.Size(347, 191);
			this.grpQuery.TabIndex = 0;
			this.grpQuery.TabStop = false;
			// 
			// txtIhreID
			// 
			this.txtIhreID.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
						| System.Windows.Forms.AnchorStyles.Right)));
			this.txtIhreID.AttachToEditContextMenu = false;
			this.cmEventNotifier.SetEventNotification(this.txtIhreID, true);
			this.txtIhreID.Font = new System.Drawing.Font("Consolas", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.txtIhreID.Location = new System.Drawing.Point(98, 105);
			this.txtIhreID.Name = "txtIhreID";
			this.txtIhreID.Size = new System.Drawing.Size(209, 22);
			this.txtIhreID.TabIndex = 2;
			this.txtIhreID.TextChanged += new System.EventHandler(this.txtIhreID_TextChanged);
			// 
			// lblHashed
			// 
			this.lblHashed.AutoSize = true;
			this.lblHashed.Location = new System.Drawing.Point(84, 162);
			this.lblHashed.Name = "lblHashed";
			this.lblHashed.Size = new System.Drawing.Size(0, 13);
			this.lblHashed.TabIndex = 5;
			// 
			// lblDescription
			// 
			this.lblDescription.Dock = System.Windows.Forms.DockStyle.Top;
			this.lblDescription.ForeColor = System.Drawing.Color.Navy;
			this.lblDescription.Location = new System.Drawing.Point(3, 17);
			this.lblDescription.Name = "lblDescription";
			this.lblDescription.Padding = new System.Windows.Forms.Padding(4, 0, 4, 0);
			this.lblDescription.Size = new System.Drawing.Size(341, 67);
			this.lblDescription.TabIndex = 0;
			// 
			// lblHPassword
			// 
			this.lblHPassword.AutoSize = true;
			this.lblHPassword.Location = new System.Drawing.Point(6, 143);
			this.lblHPassword.Name = "lblHPassword";
			this.lblHPassword.Size = new System.Drawing.Size(55, 13);
			this.lblHPassword.TabIndex = 3;
			this.lblHPassword.Text = "Passwort:";
			// 
			// lblPassword
			// 
			this.lblPassword.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
						| System.Windows.Forms.AnchorStyles.Right)));
			this.lblPassword.Borders = PELMETRABorderStyle.All;
			this.lblPassword.Font = new System.Drawing.Font("Consolas", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblPassword.Location = new System.Drawing.Point(97, 138);
			this.lblPassword.Name = "lblPasswort";
			this.lblPassword.Size = new System.Drawing.Size(210, 24);
			this.lblPassword.TabIndex = 4;
			this.lblPassword.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.lblPassword.UseContextMenuCopyText = true;
			// 
			// lblHID
			// 
			this.lblHID.AutoSize = true;
			this.lblHID.Location = new System.Drawing.Point(6, 108);
			this.lblHID.Name = "lblHID";
			this.lblHID.Size = new System.Drawing.Size(86, 13);
			this.lblHID.TabIndex = 1;
			this.lblHID.Text = "ID beim Kunden:";
			// 
			// PELMETRADialogCreatePasswordForID
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.ClientSize = new System.Drawing.Size(363, 239);
			this.Controls.Add(this.panelBse);
			this.MinimumSize = new System.Drawing.Size(379, 278);
			this.Name = "PELMETRADialogCreatePasswordForID";
			this.Text = "Erzeuge temporäres Passwort";
			this.TopMost = true;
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
