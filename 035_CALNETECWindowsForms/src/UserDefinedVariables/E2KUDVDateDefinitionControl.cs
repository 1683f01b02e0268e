/*
 * Edits the date settings of a user-defined variable definition, all held as text: default,
 * minimum, maximum and whether empty is allowed. Reading fills the text boxes from the
 * definition's text values; writing stores the trimmed box contents back, each after the base
 * class step. Both directions act only when the data type is Date. The navy hint labels show
 * shorthand such as "." and +/-n offsets, and the strings are kept as entered text, not parsed
 * here.
 */
using System;
using System.Windows.Forms;
using CALNETEC.Windows.Forms.Controls;
using CALNETEC.Windows.Forms.Labels;
using CALNETEC.Windows.Forms.Menus;

namespace CALNETEC.Windows.Forms.UserDefinedVariables
{
	public class E2KUDVDateDefinitionControl : E2KUDVDefinitionBaseControl
	{
		/// <summary> 
		/// Erforderliche Designervariable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		public E2KUDVDateDefinitionControl()
		{
			InitializeComponent();
		}

		protected override void OnPELMETRAReadData()
		{
			base.OnPELMETRAReadData();
			if (_definition.DataType == E2KUDVDataType.Date)
			{
				txtDateDefault.Text = _definition.AsDate.DefaultText;
				txtDateMin.Text = _definition.AsDate.MinValueText;
				txtDateMax.Text = _definition.AsDate.MaxValueText;
				chkDateAllowEmpty.Checked = _definition.AsDate.AllowEmpty;
			}
		}
		protected override void OnPELMETRAWriteData()
		{
			base.OnPELMETRAWriteData();
			if (_definition.DataType == E2KUDVDataType.Date)
			{
				// Trim drops leading and trailing spaces, so " +7 " is stored as "+7". Reading
				// does not trim, so a padded value from the definition shows its spaces until it
				// is written back.
				_definition.AsDate.DefaultText = txtDateDefault.Text.Trim();
				_definition.AsDate.MinValueText = txtDateMin.Text.Trim();
				_definition.AsDate.MaxValueText = txtDateMax.Text.Trim();
				_definition.AsDate.AllowEmpty = chkDateAllowEmpty.Checked;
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
			this.chkDateAllowEmpty = new System.Windows.Forms.CheckBox();
			this.lblDateDesc1 = new System.Windows.Forms.Label();
			this.txtDateMax = new CALNETEC.Windows.Forms.TextBoxes.PELMETRATextBox();
			this.txtDateMin = new CALNETEC.Windows.Forms.TextBoxes.PELMETRATextBox();
			this.txtDateDefault = new CALNETEC.Windows.Forms.TextBoxes.PELMETRATextBox();
			this.lblHDateMax = new CALNETEC.Windows.Forms.Labels.PELMETRALabel();
			this.lblHDateMin = new CALNETEC.Windows.Forms.Labels.PELMETRALabel();
			this.lblHDateDefault = new CALNETEC.Windows.Forms.Labels.PELMETRALabel();
			this.lblDateDesc2 = new System.Windows.Forms.Label();
			this.panelCaption.SuspendLayout();
			this.panelContents.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
			this.SuspendLayout();
			// 
			// panelCaption
			// 
			this.panelCaption.Controls.Add(this.lblHDateDefault);
			this.panelCaption.Controls.Add(this.lblDateDesc1);
			this.panelCaption.Size = new System.Drawing.Size(120, 85);
			// 
			// panelContents
			// 
			this.panelContents.Controls.Add(this.lblDateDesc2);
			this.panelContents.Controls.Add(this.chkDateAllowEmpty);
			this.panelContents.Controls.Add(this.txtDateMax);
			this.panelContents.Controls.Add(this.txtDateMin);
			this.panelContents.Controls.Add(this.txtDateDefault);
			this.panelContents.Controls.Add(this.lblHDateMax);
			this.panelContents.Controls.Add(this.lblHDateMin);
			this.panelContents.Size = new System.Drawing.Size(517, 85);
			this.panelContents.TabIndex = 0;
			// 
			// chkDateAllowEmpty
			// 
			this.chkDateAllowEmpty.AutoSize = true;
			this.cmEventNotifier.SetEventNotification(this.chkDateAllowEmpty, true);
			this.chkDateAllowEmpty.Location = new System.Drawing.Point(321, 22);
			this.chkDateAllowEmpty.Name = "chkDateAllowEmpty";
			this.chkDateAllowEmpty.Size = new System.Drawing.Size(96, 17);
			this.chkDateAllowEmpty.TabIndex = 15;
			this.chkDateAllowEmpty.Text = "Leer zulasssen";
			this.chkDateAllowEmpty.UseVisualStyleBackColor = true;
			// 
			// lblDateDesc1
			// 
			this.lblDateDesc1.AutoSize = true;
			this.lblDateDesc1.ForeColor = System.Drawing.Color.Navy;
			this.lblDateDesc1.Location = new System.Drawing.Point(3, 42);
			this.lblDateDesc1.Name = "lblDateDesc1";
			this.lblDateDesc1.Size = new System.Drawing.Size(82, 13);
			this.lblDateDesc1.TabIndex = 14;
			this.lblDateDesc1.Text = "Verwenden Sie:";
			// 
			// txtDateMax
			// 
			this.cmEventNotifier.SetEventNotification(this.txtDateMax, true);
			this.txtDateMax.Location = new System.Drawing.Point(215, 19);
			this.txtDateMax.Name = "txtDateMax";
			this.txtDateMax.PromptText = "<Defaultwert>";
			this.txtDateMax.Size = new System.Drawing.Size(100, 20);
			this.txtDateMax.TabIndex = 13;
			// 
			// txtDateMin
			// 
			this.cmEventNotifier.SetEventNotification(this.txtDateMin, true);
			this.txtDateMin.Location = new System.Drawing.Point(112, 19);
			this.txtDateMin.Name = "txtDateMin";
			this.txtDateMin.PromptText = "<Defaultwert>";
			this.txtDateMin.Size = new System.Drawing.Size(100, 20);
			this.txtDateMin.TabIndex = 11;
			// 
			// txtDateDefault
			// 
			this.cmEventNotifier.SetEventNotification(this.txtDateDefault, true);
			this.txtDateDefault.Location = new System.Drawing.Point(6, 19);
			this.txtDateDefault.Name = "txtDateDefault";
			this.txtDateDefault.PromptText = "<Defaultwert>";
			this.txtDateDefault.Size = new System.Drawing.Size(100, 20);
			this.txtDateDefault.TabIndex = 9;
			// 
			// lblHDateMax
			// 
			this.lblHDateMax.AutoSize = true;
			this.lblHDateMax.Location = new System.Drawing.Point(218, 3);
			this.lblHDateMax.Name = "lblHDateMax";
			this.lblHDateMax.Size = new System.Drawing.Size(68, 13);
			this.lblHDateMax.TabIndex = 12;
			this.lblHDateMax.Text = "Maximalwert:";
			// 
			// lblHDateMin
			// 
			this.lblHDateMin.AutoSize = true;
			this.lblHDateMin.Location = new System.Drawing.Point(115, 3);
			this.lblHDateMin.Name = "lblHDateMin";
			this.lblHDateMin.Size = new System.Drawing.Size(65, 13);
			this.lblHDateMin.TabIndex = 10;
			this.lblHDateMin.Text = "Minimalwert:";
			// 
			// lblHDateDefault
			// 
			this.lblHDateDefault.AutoSize = true;
			this.lblHDateDefault.Location = new System.Drawing.Point(3, 22);
			this.lblHDateDefault.Name = "lblHDateDefault";
			this.lblHDateDefault.Size = new System.Drawing.Size(81, 13);
			this.lblHDateDefault.TabIndex = 8;
			this.lblHDateDefault.Text = "Datum(Default):";
			// 
			// lblDateDesc2
			// 
			this.lblDateDesc2.AutoSize = true;
			this.lblDateDesc2.ForeColor = System.Drawing.Color.Navy;
			this.lblDateDesc2.Location = new System.Drawing.Point(6, 42);
			this.lblDateDesc2.Name = "lblDateDesc2";
			this.lblDateDesc2.Size = new System.Drawing.Size(287, 13);
			this.lblDateDesc2.TabIndex = 16;
			this.lblDateDesc2.Text = ". = Heute, +/-n ... Tage, W... Wochen, M=Monate, J=Jahre\r\n";
			// 
			// E2KUDVDateDefinitionControl
			// 
			this.Name = "E2KUDVDateDefinitionControl";
			this.Size = new System.Drawing.Size(637, 85);
			this.panelCaption.ResumeLayout(false);
			this.panelCaption.PerformLayout();
			this.panelContents.ResumeLayout(false);
			this.panelContents.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion
		#region Verwendete Windows-Forms-Steuerelemente
		private PELMETRALabel lblHDateDefault;

		private TextBoxes.PELMETRATextBox txtDateMax;
		private TextBoxes.PELMETRATextBox txtDateMin;
		private TextBoxes.PELMETRATextBox txtDateDefault;
		private PELMETRALabel lblHDateMax;
		private PELMETRALabel lblHDateMin;
		private CheckBox chkDateAllowEmpty;
		private Label lblDateDesc1;
		private Label lblDateDesc2;

		#endregion
	}
}
