/*
 * Asks for a password, optionally checks it against a PELMETRAPasswordConfig and, if the config
 * sets RepeatInput, compares it with a second confirmation box. The public constructor runs the
 * private parameterless one to build the controls, then stores the config, the validation switch,
 * the caption and the message. On show, the repeat controls are made visible or hidden and
 * validation runs once. Validation writes rule violations to lblError and marks the repeat box
 * with a match or mismatch image. Password is filled only in the write-data step.
 */
namespace CALNETEC.Windows.Forms.Security
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;
	using System.Xml.Serialization;
	using CALNETEC.Common;
	using CALNETEC.Common.Exceptions;
	using CALNETEC.Common.Security;
	using CALNETEC.Windows.Forms.Dialogs;
	using CALNETEC.Windows.Forms.TextBoxes;
	using CALNETEC.Windows.Forms.Images;
	/// <summary>
	/// Auf Basis von PELMETRADialogWithValidation.
	/// </summary>
	public class PELMETRADialogEnterPassword : PELMETRADialogWithValidation
	{

		#region Controls

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Panel panelBase;
		private System.Windows.Forms.GroupBox grpPassword;
		private System.Windows.Forms.Label lblHPasswordRepeat;
		private System.Windows.Forms.Label lblHPassword;
		private TextBoxes.PELMETRAPasswordTextBox txtPasswordRepeat;
		private TextBoxes.PELMETRAPasswordTextBox txtPassword;
		private CALNETEC.Windows.Forms.Labels.PELMETRAAutoSizeLabel lblDescription;
		private CALNETEC.Windows.Forms.Labels.PELMETRALabel lblError;
		private CALNETEC.Windows.Forms.Labels.PELMETRALabel lblRepeatOk;
		private System.Windows.Forms.Panel panelText;
		#endregion

		#region EDV-Eigenschaften

		private bool _validatePassword;
		private double _descriptionRatio=0;


		/// <summary>
		/// Die ermittelten Paramter
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public PELMETRAPasswordConfig PELMETRAPasswordConfig
		{
			get
			{
				return _passwordConfig;
			}
		}

		/// <summary>
		/// Das eingegebene Passwort
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string Password
		{
			get
			{
				return _password;
			}
		}

		/// <summary>
		/// Zeigt an, ob das Passwort wiederholt eingegeben werden muss.
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool RepeatInput
		{
			get
			{
				// Read live from the config, so it decides both the visibility set in OnShown and
				// whether the repeat check runs.
				return _passwordConfig.RepeatInput;
			}
		}

		/// <summary>
		/// Zeigt an, ob das Passwort gegen die Konfiguration geprüft wird.
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool ValidatePassword
		{
			get
			{
				return _validatePassword;
			}
		}

		private string _password="";
		/// <summary>
		/// Used only until the public constructor assigns the caller's config, which it always does
		/// because the parameterless constructor is private.
		/// </summary>
		private PELMETRAPasswordConfig _passwordConfig=PELMETRAPasswordConfig.Strong(8, 0, true);

		#endregion

		protected override bool OnPELMETRASettingsUseInfoStorage()
		{
			return false;
		}
		public PELMETRADialogEnterPassword(PELMETRAPasswordConfig yConfig, bool yValidatePassword, string yCaption="", string yMessage="")
			: this()
		{
			_passwordConfig = yConfig;
			_validatePassword = yValidatePassword;
			// Only empty strings get the default wording; a null caption or message is passed on
			// as it is.
			if (yCaption == "")
				yCaption = "Passwort eingeben:";
			if (yMessage == "")
				yMessage = "Geben Sie hier das Passwort ein:";

			PELMETRASetCaptionAndIcon(yCaption, CALNETEC.Windows.Forms.Images.PELMETRAImageNames.LOCKING.Password);
			lblDescription.Text = yMessage;
		}

		private PELMETRADialogEnterPassword()
		{
			InitializeComponent();

			// Hinzugefügter Konstruktor-Code
			if (CALNETEC.Common.CALNETECRunMode.Active)
			{
				this.Icon = ImageListStatifier.GetEnsuredIcon(PELMETRAImageNames.LOCKING.Password);
				this.lblError.Text = "";
			}
		}

		protected override void OnShown(EventArgs e)
		{
			base.OnShown(e);
			lblHPasswordRepeat.Visible = _passwordConfig.RepeatInput;
			txtPasswordRepeat.Visible = _passwordConfig.RepeatInput;
			lblRepeatOk.Visible = _passwordConfig.RepeatInput;
			// Runs after the visibility change, so the first result already reflects whether the
			// repeat box is in use.
			this.PELMETRAValidateData();
		}

		protected override void OnPELMETRAWriteData()
		{
			base.OnPELMETRAWriteData();
			// Password stays empty until this runs and then holds TextTrimmed. Validation reads
			// txtPassword.Text instead, so the checked value and the stored value can differ.
			_password = txtPassword.TextTrimmed;
		}

		protected override bool OnPELMETRAValidateData(CheckErrorListener yListener, PELMETRANotificationEventArgs e)
		{
			if (_validatePassword)
			{
				CALNETEC.Common.Security.PELMETRAPasswordGenerator.Validate(_passwordConfig, txtPassword.Text, yListener);
				// Takes the listener text at this point, so the mismatch error added further down
				// is never part of lblError.
				lblError.Text = yListener.ToString();
			}

			if (this.RepeatInput)
			{
				// The old image and tooltip are cleared first, so a stale match or mismatch mark
				// does not survive a change to either box.
				lblRepeatOk.PELMETRAClearImageAndText();
				toolTip.SetToolTip(txtPasswordRepeat, "");
				// With an empty first box neither an image nor an error is set, so an empty pair
				// is not reported as a mismatch here.
				if (txtPassword.Text != "")
				{
					// Ordinal, case-sensitive comparison of untrimmed text; for example "abc"
					// against "abc " counts as a mismatch and adds an error.
					if (txtPassword.Text == txtPasswordRepeat.Text)
					{
						lblRepeatOk.PELMETRASetImage(CALNETEC.Windows.Forms.Images.PELMETRAImageNames.STATES.SmallCommit);
						toolTip.SetToolTip(lblRepeatOk, "Ala gut!");
					}
					else
					{
						lblRepeatOk.PELMETRASetImage(CALNETEC.Windows.Forms.Images.PELMETRAImageNames.STATES.SmallInvalid);
						toolTip.SetToolTip(lblRepeatOk, "Wiederholung stimmt nicht überein!");
						yListener.AddError("Wiederholung stimmt nicht überein!");
					}
				}
			}

			return base.OnPELMETRAValidateData(yListener, e);
		}



		private void txtOldPassword_Leave(object sender, System.EventArgs e)
		{
			this.PELMETRAEventNotificationCallValidate();
		}




		private void lblHPassword_Click(object sender, System.EventArgs e)
		{
			// Clicking a header label toggles clear-text display of its own box; both handlers are
			// wired in InitializeComponent.
			this.txtPassword.ShowClearText = !this.txtPassword.ShowClearText;
		}

		private void lblHPasswordRepeat_Click(object sender, System.EventArgs e)
		{
			this.txtPasswordRepeat.ShowClearText = !this.txtPasswordRepeat.ShowClearText;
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
			this.grpPassword = new System.Windows.Forms.GroupBox();
			this.lblError = new CALNETEC.Windows.Forms.Labels.PELMETRALabel();
			this.panelText = new System.Windows.Forms.Panel();
			this.lblRepeatOk = new CALNETEC.Windows.Forms.Labels.PELMETRALabel();
			this.txtPassword = new CALNETEC.Windows.Forms.TextBoxes.PELMETRAPasswordTextBox();
			this.txtPasswordRepeat = new CALNETEC.Windows.Forms.TextBoxes.PELMETRAPasswordTextBox();
			this.lblHPassword = new System.Windows.Forms.Label();
			this.lblHPasswordRepeat = new System.Windows.Forms.Label();
			this.lblDescription = new CALNETEC.Windows.Forms.Labels.PELMETRAAutoSizeLabel();
			((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
			this.panelBase.SuspendLayout();
			this.grpPassword.SuspendLayout();
			this.panelText.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelBase
			// 
			this.panelBase.Controls.Add(this.grpPassword);
			this.panelBase.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelBase.Location = new System.Drawing.Point(0, 0);
			this.panelBase.Name = "panelBase";
			this.panelBase.Padding = new System.Windows.Forms.Padding(8);
			this.panelBase.Size = new System.Drawing.Size(344, 199);
			this.panelBase.TabIndex = 0;
			// 
			// grpPassword
			// 
			this.grpPassword.Controls.Add(this.lblError);
			this.grpPassword.Controls.Add(this.panelText);
			this.grpPassword.Controls.Add(this.lblDescription);
			this.grpPassword.Dock = System.Windows.Forms.DockStyle.Fill;
			this.grpPassword.Location = new System.Drawing.Point(8, 8);
			this.grpPassword.Name = "grpPassword";
			this.grpPassword.Size = new System.Drawing.Size(328, 183);
			this.grpPassword.TabIndex = 0;
			this.grpPassword.TabStop = false;
			this.grpPassword.Text = "Passwort:";
			// 
			// lblError
			// 
			this.lblError.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lblError.ForeColor = System.Drawing.Color.Maroon;
			this.lblError.Location = new System.Drawing.Point(3, 106);
			this.lblError.Name = "lblError";
			this.lblError.Padding = new System.Windows.Forms.Padding(4, 0, 4, 0);
			this.lblError.Size = new System.Drawing.Size(322, 74);
			this.lblError.TabIndex = 7;
			this.lblError.Text = "<Fehlermeldungen>";
			// 
			// panelText
			// 
			this.panelText.AutoSize = true;
			this.panelText.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.panelText.Controls.Add(this.lblRepeatOk);
			this.panelText.Controls.Add(this.txtPassword);
			this.panelText.Controls.Add(this.txtPasswordRepeat);
			this.panelText.Controls.Add(this.lblHPassword);
			this.panelText.Controls.Add(this.lblHPasswordRepeat);
			this.panelText.Dock = System.Windows.Forms.DockStyle.Top;
			this.panelText.Location = new System.Drawing.Point(3, 46);
			this.panelText.Name = "panelText";
			this.panelText.Size = new System.Drawing.Size(322, 60);
			this.panelText.TabIndex = 88;
			// 
			// lblRepeatOk
			// 
			this.lblRepeatOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.lblRepeatOk.BackColor = System.Drawing.Color.Transparent;
			this.lblRepeatOk.EnableMouseHighLighting = true;
			this.lblRepeatOk.Location = new System.Drawing.Point(294, 32);
			this.lblRepeatOk.Name = "lblRepeatOk";
			this.lblRepeatOk.Size = new System.Drawing.Size(21, 21);
			this.lblRepeatOk.TabIndex = 87;
			this.lblRepeatOk.Visible = false;
			// 
			// txtPassword
			// 
			this.cmEventNotifier.SetEventNotification(this.txtPassword, true);
			this.txtPassword.Location = new System.Drawing.Point(104, 7);
			this.txtPassword.Name = "txtPassword";
			this.txtPassword.Size = new System.Drawing.Size(184, 21);
			this.txtPassword.TabIndex = 3;
			// 
			// txtPasswordRepeat
			// 
			this.cmEventNotifier.SetEventNotification(this.txtPasswordRepeat, true);
			this.txtPasswordRepeat.Location = new System.Drawing.Point(104, 32);
			this.txtPasswordRepeat.Name = "txtPasswordRepeat";
			this.txtPasswordRepeat.Size = new System.Drawing.Size(184, 21);
			this.txtPasswordRepeat.TabIndex = 5;
			// 
			// lblHPassword
			// 
			this.lblHPassword.AutoSize = true;
			this.lblHPassword.BackColor = System.Drawing.Color.Transparent;
			this.lblHPassword.Location = new System.Drawing.Point(13, 9);
			this.lblHPassword.Name = "lblHPassword";
			this.lblHPassword.Size = new System.Drawing.Size(55, 13);
			this.lblHPassword.TabIndex = 2;
			this.lblHPassword.Text = "Passwort:";
			this.lblHPassword.Click += new System.EventHandler(this.lblHPassword_Click);
			// 
			// lblHPasswordRepeat
			// 
			this.lblHPasswordRepeat.AutoSize = true;
			this.lblHPasswordRepeat.BackColor = System.Drawing.Color.Transparent;
			this.lblHPasswordRepeat.Location = new System.Drawing.Point(13, 35);
			this.lblHPasswordRepeat.Name = "lblHPasswordRepeat";
			this.lblHPasswordRepeat.Size = new System.Drawing.Size(71, 13);
			this.lblHPasswordRepeat.TabIndex = 4;
			this.lblHPasswordRepeat.Text = "Wiederholen:";
			this.lblHPasswordRepeat.Click += new System.EventHandler(this.lblHPasswordRepeat_Click);
			// 
			// lblDescription
			// 
			this.lblDescription.Dock = System.Windows.Forms.DockStyle.Top;
			this.lblDescription.ForeColor = System.Drawing.Color.Navy;
			this.lblDescription.Location = new System.Drawing.Point(3, 17);
			this.lblDescription.Name = "lblDescription";
			this.lblDescription.Padding = new System.Windows.Forms.Padding(4, 8, 4, 8);
			this.lblDescription.Size = new System.Drawing.Size(322, 29);
			this.lblDescription.TabIndex = 6;
			this.lblDescription.Text = "Geben Sie hier das Passwort ein:";
			// 
			// PELMETRADialogEnterPassword
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.ClientSize = new System.Drawing.Size(344, 231);
			this.Controls.Add(this.panelBase);
			this.MaximizeBox = false;
			this.MessageLabelVisible = false;
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(360, 270);
			this.Name = "PELMETRADialogEnterPassword";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Passwort eingeben:";
			this.Controls.SetChildIndex(this.panelBase, 0);
			((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
			this.panelBase.ResumeLayout(false);
			this.grpPassword.ResumeLayout(false);
			this.grpPassword.PerformLayout();
			this.panelText.ResumeLayout(false);
			this.panelText.PerformLayout();
			this.ResumeLayout(false);

		}
		#endregion

	}
}
