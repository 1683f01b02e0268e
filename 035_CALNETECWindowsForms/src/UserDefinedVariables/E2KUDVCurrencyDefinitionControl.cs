/*
 * Edits the currency settings of a user-defined variable definition: default, minimum and maximum
 * amounts, a format string and whether empty is allowed. Reading copies the values from the
 * definition supplied by the parent dialog into the controls, and writing copies them back, each
 * after the base class has done its own step. Both directions act only when the definition's data
 * type is Currency, so a definition of any other type passes through unchanged.
 */
using System.Windows.Forms;
using CALNETEC.Windows.Forms.Controls;
using CALNETEC.Windows.Forms.Labels;
using CALNETEC.Windows.Forms.Menus;

namespace CALNETEC.Windows.Forms.UserDefinedVariables
{
	public class E2KUDVCurrencyDefinitionControl : E2KUDVDefinitionBaseControl
	{
		/// <summary> 
		/// Erforderliche Designervariable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		public E2KUDVCurrencyDefinitionControl()
		{
			InitializeComponent();
		}

		protected override void OnPELMETRAReadData()
		{
			base.OnPELMETRAReadData();
			// The type check keeps AsCurrency from being read for a definition of another type; in
			// that case the controls keep whatever they showed before.
			if (_definition.DataType == E2KUDVDataType.Currency)
			{
				ctbCurDefault.DecimalValue = _definition.AsCurrency.Default;
				ctbCurMin.DecimalValue = _definition.AsCurrency.MinValue;
				ctbCurMax.DecimalValue = _definition.AsCurrency.MaxValue;
				txtFormat.Text = _definition.AsCurrency.FormatString;
				chkAllowZero.Checked = _definition.AsCurrency.AllowEmpty;
			}
		}
		protected override void OnPELMETRAWriteData()
		{
			base.OnPELMETRAWriteData();
			if (_definition.DataType == E2KUDVDataType.Currency)
			{
				// The write-back mirrors the read field by field. The format string is stored
				// exactly as typed, without trimming, unlike the date control, which trims its
				// texts.
				_definition.AsCurrency.Default = ctbCurDefault.DecimalValue;
				_definition.AsCurrency.MinValue = ctbCurMin.DecimalValue;
				_definition.AsCurrency.MaxValue = ctbCurMax.DecimalValue;
				_definition.AsCurrency.FormatString = txtFormat.Text;
				_definition.AsCurrency.AllowEmpty = chkAllowZero.Checked;
			}
		}


		#region Vom Komponenten-Designer generierter Code

		/// <summary> 
		/// Verwendete Ressourcen bereinigen.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary> 
		/// Erforderliche Methode für die Designerunterstützung. 
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
			this.lblHCurDefault = new CALNETEC.Windows.Forms.Labels.PELMETRALabel();
			this.ctbCurMax = new CALNETEC.Windows.Forms.TextBoxes.PELMETRADecimalTextBox();
			this.ctbCurMin = new CALNETEC.Windows.Forms.TextBoxes.PELMETRADecimalTextBox();
			this.lblHCurMax = new CALNETEC.Windows.Forms.Labels.PELMETRALabel();
			this.lblHCurMin = new CALNETEC.Windows.Forms.Labels.PELMETRALabel();
			this.ctbCurDefault = new CALNETEC.Windows.Forms.TextBoxes.PELMETRADecimalTextBox();
			this.txtFormat = new CALNETEC.Windows.Forms.TextBoxes.PELMETRATextBox();
			this.lblHFormat = new CALNETEC.Windows.Forms.Labels.PELMETRALabel();
			this.chkAllowZero = new System.Windows.Forms.CheckBox();
			this.panelCaption.SuspendLayout();
			this.panelContents.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
			this.SuspendLayout();
			// 
			// panelCaption
			// 
			this.panelCaption.Controls.Add(this.lblHCurDefault);
			this.panelCaption.Controls.Add(this.lblHFormat);
			this.panelCaption.Size = new System.Drawing.Size(120, 76);
			// 
			// panelContents
			// 
			this.panelContents.Controls.Add(this.chkAllowZero);
			this.panelContents.Controls.Add(this.txtFormat);
			this.panelContents.Controls.Add(this.ctbCurMax);
			this.panelContents.Controls.Add(this.ctbCurMin);
			this.panelContents.Controls.Add(this.lblHCurMax);
			this.panelContents.Controls.Add(this.lblHCurMin);
			this.panelContents.Controls.Add(this.ctbCurDefault);
			this.panelContents.Size = new System.Drawing.Size(517, 76);
			// 
			// lblHCurDefault
			// 
			this.lblHCurDefault.AutoSize = true;
			this.lblHCurDefault.Location = new System.Drawing.Point(3, 22);
			this.lblHCurDefault.Name = "lblHCurDefault";
			this.lblHCurDefault.Size = new System.Drawing.Size(73, 13);
			this.lblHCurDefault.TabIndex = 1;
			this.lblHCurDefault.Text = "Wert(Default):";
			// 
			// ctbCurMax
			// 
			this.cmEventNotifier.SetEventNotification(this.ctbCurMax, true);
			this.ctbCurMax.Location = new System.Drawing.Point(214, 19);
			this.ctbCurMax.Name = "ctbCurMax";
			this.ctbCurMax.PromptText = "<Maximalwert>";
			this.ctbCurMax.Size = new System.Drawing.Size(100, 20);
			this.ctbCurMax.TabIndex = 4;
			this.ctbCurMax.Text = "0,00";
			// 
			// ctbCurMin
			// 
			this.cmEventNotifier.SetEventNotification(this.ctbCurMin, true);
			this.ctbCurMin.Location = new System.Drawing.Point(111, 19);
			this.ctbCurMin.Name = "ctbCurMin";
			this.ctbCurMin.PromptText = "<Minimalwert>";
			this.ctbCurMin.Size = new System.Drawing.Size(100, 20);
			this.ctbCurMin.TabIndex = 2;
			this.ctbCurMin.Text = "0,00";
			// 
			// lblHCurMax
			// 
			this.lblHCurMax.AutoSize = true;
			this.lblHCurMax.Location = new System.Drawing.Point(217, 4);
			this.lblHCurMax.Name = "lblHCurMax";
			this.lblHCurMax.Size = new System.Drawing.Size(68, 13);
			this.lblHCurMax.TabIndex = 3;
			this.lblHCurMax.Text = "Maximalwert:";
			// 
			// lblHCurMin
			// 
			this.lblHCurMin.AutoSize = true;
			this.lblHCurMin.Location = new System.Drawing.Point(114, 4);
			this.lblHCurMin.Name = "lblHCurMin";
			this.lblHCurMin.Size = new System.Drawing.Size(65, 13);
			this.lblHCurMin.TabIndex = 1;
			this.lblHCurMin.Text = "Minimalwert:";
			// 
			// ctbCurDefault
			// 
			this.cmEventNotifier.SetEventNotification(this.ctbCurDefault, true);
			this.ctbCurDefault.Location = new System.Drawing.Point(6, 19);
			this.ctbCurDefault.Name = "ctbCurDefault";
			this.ctbCurDefault.PromptText = "<Defaultwert>";
			this.ctbCurDefault.Size = new System.Drawing.Size(102, 20);
			this.ctbCurDefault.TabIndex = 0;
			this.ctbCurDefault.Text = "0,00";
			// 
			// txtFormat
			// 
			this.cmEventNotifier.SetEventNotification(this.txtFormat, true);
			this.txtFormat.Location = new System.Drawing.Point(6, 45);
			this.txtFormat.Name = "txtFormat";
			this.txtFormat.PromptText = "<Standard>";
			this.txtFormat.Size = new System.Drawing.Size(205, 20);
			this.txtFormat.TabIndex = 26;
			this.toolTip.SetToolTipHeader(this.txtFormat, "Formatstring");
			this.toolTip.SetToolTipText(this.txtFormat, "\r\nwenn leer, Default = #.##0,00");
			// 
			// lblHFormat
			// 
			this.lblHFormat.AutoSize = true;
			this.lblHFormat.Location = new System.Drawing.Point(3, 48);
			this.lblHFormat.Name = "lblHFormat";
			this.lblHFormat.Size = new System.Drawing.Size(67, 13);
			this.lblHFormat.TabIndex = 25;
			this.lblHFormat.Text = "Formatstring:";
			// 
			// chkAllowZero
			// 
			this.chkAllowZero.AutoSize = true;
			this.chkAllowZero.Location = new System.Drawing.Point(325, 20);
			this.chkAllowZero.Name = "chkAllowZero";
			this.chkAllowZero.Size = new System.Drawing.Size(118, 17);
			this.chkAllowZero.TabIndex = 27;
			this.chkAllowZero.Text = "Leer(0.00) zulassen";
			this.chkAllowZero.UseVisualStyleBackColor = true;
			// 
			// E2KUDVCurrencyDefinitionControl
			// 
			this.Name = "E2KUDVCurrencyDefinitionControl";
			this.Size = new System.Drawing.Size(637, 76);
			this.panelCaption.ResumeLayout(false);
			this.panelCaption.PerformLayout();
			this.panelContents.ResumeLayout(false);
			this.panelContents.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
			this.ResumeLayout(false);
		}
		#endregion
		#region Verwendete Windows-Forms-Steuerelemente

		private PELMETRALabel lblHCurDefault;
		private TextBoxes.PELMETRADecimalTextBox ctbCurMax;
		private TextBoxes.PELMETRADecimalTextBox ctbCurMin;
		private PELMETRALabel lblHCurMax;
		private PELMETRALabel lblHCurMin;
		private TextBoxes.PELMETRADecimalTextBox ctbCurDefault;
		private PELMETRALabel lblHFormat;
		private TextBoxes.PELMETRATextBox txtFormat;
		private CheckBox chkAllowZero;
		#endregion
	}
}
