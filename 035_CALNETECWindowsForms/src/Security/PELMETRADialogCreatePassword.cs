/*
 * Builds a password from configurable criteria and shows it in a text box that the user may also
 * edit. Each parameterized constructor first runs the parameterless one to create the controls,
 * then sets _parameters and passes it to the parameter control. The create button has that control
 * write its data back, then generates a password from _parameters into the text box. Validation
 * runs once when the dialog is shown and rejects an empty box.
 */
namespace CALNETEC.Windows.Forms.Security
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;
	using CALNETEC.Common.Exceptions;
	using CALNETEC.Windows.Forms.Images;
	using CALNETEC.Windows.Forms.Dialogs;
	using CALNETEC.Windows.Forms.TextBoxes;
	using CALNETEC.Common;
	using CALNETEC.Common.Security;
	public class PELMETRADialogCreatePassword : PELMETRADialogWithValidation
	{
		#region Controls

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Panel panelBase;
		private PELMETRAPasswordParametersControl ctlPassword;
		private System.Windows.Forms.Button btnPWD;
		private CALNETEC.Windows.Forms.TextBoxes.PELMETRATextBox txtPassword;
		private System.Windows.Forms.GroupBox grpCreate;
		private System.Windows.Forms.GroupBox grpParameters;
		#endregion


		[System.ComponentModel.Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string Password
		{
			get { return this.txtPassword.Text; }
		}

		#region EDV-Eigenschaften
		/// <summary>
		/// Starts as a fresh config so the flags constructor can set fields on it; the config
		/// constructor instead replaces it with a reference to the caller's instance.
		/// </summary>
		private PELMETRAPasswordConfig _parameters = new PELMETRAPasswordConfig();
		#endregion

		public PELMETRADialogCreatePassword(PELMETRAPasswordConfig yParameters)
			: this()
		{
			_parameters = yParameters;

			this.ctlPassword.SetParameters(_parameters);
		}

		public PELMETRADialogCreatePassword(PELMETRAPasswordFlags yFlags, int yMinLength, int yMaxLength = 0)
			: this()
		{
			// The maximum is raised to the minimum when smaller; with the default yMaxLength of 0
			// and yMinLength 8 the stored range becomes 8 to 8.
			if (yMaxLength < yMinLength)
				yMaxLength = yMinLength;
			_parameters.Flags = yFlags;
			_parameters.MinLength = yMinLength;
			_parameters.MaxLength = yMaxLength;
			this.ctlPassword.SetParameters(_parameters);
		}

		public PELMETRADialogCreatePassword()
		{
			InitializeComponent();

			// Hinzugefügter Konstruktor-Code
			if (CALNETEC.Common.CALNETECRunMode.Active)
			{
				this.Icon = ImageListStatifier.GetEnsuredIcon(PELMETRAImageNames.LOCKING.LockKey);
				this.ButtonOK.Text = "Übernehmen";
			}
		}

		protected override void OnShown(EventArgs e)
		{
			base.OnShown(e);
			this.PELMETRAValidateData();
		}

		#region ValdationThingies
		protected override bool OnPELMETRAValidateData(CheckErrorListener yListener, PELMETRANotificationEventArgs e)
		{
			// Only the exact empty string fails, so a password made of spaces passes this check.
			if (this.txtPassword.Text == "")
				yListener.AddError("Passwort ist leer");
			return base.OnPELMETRAValidateData(yListener, e);
		}



		#endregion ValdationThingies
		private void btnPWD_Click(object sender, System.EventArgs e)
		{
			// Runs before Generate so that any write-back from the parameter control happens
			// before _parameters is read.
			ctlPassword.PELMETRAWriteData();
			txtPassword.Text = PELMETRAPasswordGenerator.Generate(_parameters);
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
			this.panelBase = new System.Windows.Forms.Panel();
			this.grpParameters = new System.Windows.Forms.GroupBox();
			this.ctlPassword = new CALNETEC.Windows.Forms.Security.PELMETRAPasswordParametersControl();
			this.grpCreate = new System.Windows.Forms.GroupBox();
			this.btnPWD = new System.Windows.Forms.Button();
			this.txtPassword = new CALNETEC.Windows.Forms.TextBoxes.PELMETRATextBox();
			((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
			this.panelBase.SuspendLayout();
			this.grpParameters.SuspendLayout();
			this.grpCreate.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelBase
			// 
			this.panelBase.Controls.Add(this.grpParameters);
			this.panelBase.Controls.Add(this.grpCreate);
			this.panelBase.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelBase.Location = new System.Drawing.Point(0, 0);
			this.panelBase.Name = "panelBase";
			this.panelBase.Padding = new System.Windows.Forms.Padding(4);
			this.panelBase.Size = new System.Drawing.Size(398, 269);
			this.panelBase.TabIndex = 0;
			// 
			// grpParameters
			// 
			this.grpParameters.Controls.Add(this.ctlPassword);
			this.grpParameters.Dock = System.Windows.Forms.DockStyle.Fill;
			this.grpParameters.Location = new System.Drawing.Point(4, 4);
			this.grpParameters.Name = "grpParameters";
			this.grpParameters.Padding = new System.Windows.Forms.Padding(16, 8, 16, 8);
			this.grpParameters.Size = new System.Drawing.Size(390, 181);
			this.grpParameters.TabIndex = 0;
			this.grpParameters.TabStop = false;
			this.grpParameters.Text = "Passwort mit folgenden Kriterien erstellen: ";
			// 
			// ctlPassword
			// 
			this.ctlPassword.Dock = System.Windows.Forms.DockStyle.Fill;
			this.ctlPassword.Location = new System.Drawing.Point(16, 22);
			this.ctlPassword.Name = "ctlPassword";
			this.ctlPassword.Size = new System.Drawing.Size(358, 151);
			this.ctlPassword.TabIndex = 0;
			this.ctlPassword.TabStop = false;
			// 
			// grpCreate
			// 
			this.grpCreate.Controls.Add(this.btnPWD);
			this.grpCreate.Controls.Add(this.txtPassword);
			this.grpCreate.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.grpCreate.Location = new System.Drawing.Point(4, 185);
			this.grpCreate.Name = "grpCreate";
			this.grpCreate.Size = new System.Drawing.Size(390, 80);
			this.grpCreate.TabIndex = 1;
			this.grpCreate.TabStop = false;
			// 
			// btnPWD
			// 
			this.btnPWD.Location = new System.Drawing.Point(224, 27);
			this.btnPWD.Name = "btnPWD";
			this.btnPWD.Size = new System.Drawing.Size(158, 27);
			this.btnPWD.TabIndex = 1;
			this.btnPWD.Text = "Passwort erstellen";
			this.btnPWD.UseVisualStyleBackColor = true;
			this.btnPWD.Click += new System.EventHandler(this.btnPWD_Click);
			// 
			// txtPassword
			// 
			this.cmEventNotifier.SetEventNotification(this.txtPassword, true);
			this.txtPassword.Font = new System.Drawing.Font("Consolas", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.txtPassword.Location = new System.Drawing.Point(22, 29);
			this.txtPassword.Name = "txtPassword";
			this.txtPassword.Size = new System.Drawing.Size(196, 22);
			this.txtPassword.TabIndex = 0;
			// 
			// PELMETRADialogCreatePassword
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.ClientSize = new System.Drawing.Size(398, 301);
			this.Controls.Add(this.panelBase);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximumSize = new System.Drawing.Size(414, 340);
			this.MinimumSize = new System.Drawing.Size(414, 340);
			this.Name = "PELMETRADialogCreatePassword";
			this.Text = "Neues Passwort erstellen";
			this.Controls.SetChildIndex(this.panelBase, 0);
			((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
			this.panelBase.ResumeLayout(false);
			this.grpParameters.ResumeLayout(false);
			this.grpCreate.ResumeLayout(false);
			this.grpCreate.PerformLayout();
			this.ResumeLayout(false);

		}
		#endregion

	}
}
