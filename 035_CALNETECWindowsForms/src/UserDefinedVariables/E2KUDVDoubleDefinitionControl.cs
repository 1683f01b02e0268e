/*
 * Edits the floating-point settings of a user-defined variable definition: decimal count, default,
 * minimum and maximum, a format string and whether empty is allowed. Reading and writing copy
 * these between the parent dialog's definition and the controls, after the base class step, and
 * only when the data type is Double. While UI events are enabled, changing the decimals spinner
 * gives the three value boxes the same number of decimal places, so they display that precision.
 */
using System;
using System.Windows.Forms;
using CALNETEC.Windows.Forms.Controls;
using CALNETEC.Windows.Forms.Labels;
using CALNETEC.Windows.Forms.Menus;

namespace CALNETEC.Windows.Forms.UserDefinedVariables
{
	public class E2KUDVDoubleDefinitionControl : E2KUDVDefinitionBaseControl
	{
		/// <summary> 
		/// Erforderliche Designervariable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		public E2KUDVDoubleDefinitionControl()
		{
			InitializeComponent();
		}

		protected override void OnPELMETRAReadData()
		{
			base.OnPELMETRAReadData();
			// The type check prevents AsDouble from being read for another type. Decimals is
			// assigned before the three values, so any precision change that the spinner handler
			// makes is in place before the boxes receive their numbers.
			if (_definition.DataType == E2KUDVDataType.Double)
			{
				spnDecDecimals.Value = _definition.AsDouble.Decimals;
				ctbDecDefault.DoubleValue = _definition.AsDouble.Default;
				ctbDecMin.DoubleValue = _definition.AsDouble.MinValue;
				ctbDecMax.DoubleValue = _definition.AsDouble.MaxValue;
				txtFormat.Text = _definition.AsDouble.FormatString;
				chkAllowZero.Checked = _definition.AsDouble.AllowEmpty;
			}
		}
		protected override void OnPELMETRAWriteData()
		{
			base.OnPELMETRAWriteData();
			if (_definition.DataType == E2KUDVDataType.Double)
			{
				// The spinner value goes straight into Decimals, and the three values follow as
				// the boxes hold them. The format string is stored untrimmed.
				_definition.AsDouble.Decimals = spnDecDecimals.Value;
				_definition.AsDouble.Default = ctbDecDefault.DoubleValue;
				_definition.AsDouble.MinValue = ctbDecMin.DoubleValue;
				_definition.AsDouble.MaxValue = ctbDecMax.DoubleValue;
				_definition.AsDouble.FormatString = txtFormat.Text;
				_definition.AsDouble.AllowEmpty = chkAllowZero.Checked;
			}
		}
		/// <summary>
		/// The designer limits the spinner to 1 through 8, starting at 2. Choosing 3, for example,
		/// sets DecimalPlaces to 3 on the default, minimum and maximum boxes alike. When _uiEvents
		/// is disabled, the boxes keep their previous precision.
		/// </summary>
		private void spnDecDecimals_ValueChanged(object sender, System.EventArgs e)
		{
			if (_uiEvents.Enabled)
			{
				int yDecimals = spnDecDecimals.Value;
				ctbDecDefault.DecimalPlaces = yDecimals;
				ctbDecMin.DecimalPlaces = yDecimals;
				ctbDecMax.DecimalPlaces = yDecimals;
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
			this.spnDecDecimals = new CALNETEC.Windows.Forms.TextBoxes.PELMETRASpinner();
			this.ctbDecMax = new CALNETEC.Windows.Forms.TextBoxes.PELMETRADoubleTextBox();
			this.ctbDecMin = new CALNETEC.Windows.Forms.TextBoxes.PELMETRADoubleTextBox();
			this.lblHDecMax = new CALNETEC.Windows.Forms.Labels.PELMETRALabel();
			this.lblHDecMin = new CALNETEC.Windows.Forms.Labels.PELMETRALabel();
			this.ctbDecDefault = new CALNETEC.Windows.Forms.TextBoxes.PELMETRADoubleTextBox();
			this.lblHDecStellen = new CALNETEC.Windows.Forms.Labels.PELMETRALabel();
			this.lblHDecDefault = new CALNETEC.Windows.Forms.Labels.PELMETRALabel();
			this.lblHFormat = new CALNETEC.Windows.Forms.Labels.PELMETRALabel();
			this.txtFormat = new CALNETEC.Windows.Forms.TextBoxes.PELMETRATextBox();
			this.chkAllowZero = new System.Windows.Forms.CheckBox();
			this.panelCaption.SuspendLayout();
			this.panelContents.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.spnDecDecimals)).BeginInit();
			this.SuspendLayout();
			// 
			// panelCaption
			// 
			this.panelCaption.Controls.Add(this.lblHFormat);
			this.panelCaption.Controls.Add(this.lblHDecStellen);
			this.panelCaption.Controls.Add(this.lblHDecDefault);
			this.panelCaption.Size = new System.Drawing.Size(120, 81);
			// 
			// panelContents
			// 
			this.panelContents.Controls.Add(this.chkAllowZero);
			this.panelContents.Controls.Add(this.txtFormat);
			this.panelContents.Controls.Add(this.spnDecDecimals);
			this.panelContents.Controls.Add(this.ctbDecMax);
			this.panelContents.Controls.Add(this.ctbDecMin);
			this.panelContents.Controls.Add(this.lblHDecMax);
			this.panelContents.Controls.Add(this.lblHDecMin);
			this.panelContents.Controls.Add(this.ctbDecDefault);
			this.panelContents.Size = new System.Drawing.Size(517, 81);
			// 
			// spnDecDecimals
			// 
			this.cmEventNotifier.SetEventNotification(this.spnDecDecimals, true);
			this.spnDecDecimals.Location = new System.Drawing.Point(6, 3);
			this.spnDecDecimals.Maximum = ((short)(8));
			this.spnDecDecimals.Minimum = ((short)(1));
			this.spnDecDecimals.Name = "spnDecDecimals";
			this.spnDecDecimals.Size = new System.Drawing.Size(56, 20);
			this.spnDecDecimals.TabIndex = 0;
			this.spnDecDecimals.Value = ((short)(2));
			this.spnDecDecimals.ValueChanged += new System.EventHandler(this.spnDecDecimals_ValueChanged);
			// 
			// ctbDecMax
			// 
			this.ctbDecMax.AllowNegative = true;
			this.cmEventNotifier.SetEventNotification(this.ctbDecMax, true);
			this.ctbDecMax.Location = new System.Drawing.Point(214, 26);
			this.ctbDecMax.Name = "ctbDecMax";
			this.ctbDecMax.PromptText = "<Maximalwert>";
			this.ctbDecMax.Size = new System.Drawing.Size(100, 20);
			this.ctbDecMax.TabIndex = 5;
			// 
			// ctbDecMin
			// 
			this.ctbDecMin.AllowNegative = true;
			this.cmEventNotifier.SetEventNotification(this.ctbDecMin, true);
			this.ctbDecMin.Location = new System.Drawing.Point(111, 26);
			this.ctbDecMin.Name = "ctbDecMin";
			this.ctbDecMin.PromptText = "<Minimalwert>";
			this.ctbDecMin.Size = new System.Drawing.Size(100, 20);
			this.ctbDecMin.TabIndex = 3;
			// 
			// lblHDecMax
			// 
			this.lblHDecMax.AutoSize = true;
			this.lblHDecMax.Location = new System.Drawing.Point(217, 11);
			this.lblHDecMax.Name = "lblHDecMax";
			this.lblHDecMax.Size = new System.Drawing.Size(68, 13);
			this.lblHDecMax.TabIndex = 4;
			this.lblHDecMax.Text = "Maximalwert:";
			// 
			// lblHDecMin
			// 
			this.lblHDecMin.AutoSize = true;
			this.lblHDecMin.Location = new System.Drawing.Point(114, 11);
			this.lblHDecMin.Name = "lblHDecMin";
			this.lblHDecMin.Size = new System.Drawing.Size(65, 13);
			this.lblHDecMin.TabIndex = 2;
			this.lblHDecMin.Text = "Minimalwert:";
			// 
			// ctbDecDefault
			// 
			this.ctbDecDefault.AllowNegative = true;
			this.cmEventNotifier.SetEventNotification(this.ctbDecDefault, true);
			this.ctbDecDefault.Location = new System.Drawing.Point(6, 26);
			this.ctbDecDefault.Name = "ctbDecDefault";
			this.ctbDecDefault.PromptText = "<Defaultwert>";
			this.ctbDecDefault.Size = new System.Drawing.Size(102, 20);
			this.ctbDecDefault.TabIndex = 1;
			// 
			// lblHDecStellen
			// 
			this.lblHDecStellen.AutoSize = true;
			this.lblHDecStellen.Location = new System.Drawing.Point(3, 5);
			this.lblHDecStellen.Name = "lblHDecStellen";
			this.lblHDecStellen.Size = new System.Drawing.Size(77, 13);
			this.lblHDecStellen.TabIndex = 0;
			this.lblHDecStellen.Text = "Dezimalstellen:";
			// 
			// lblHDecDefault
			// 
			this.lblHDecDefault.AutoSize = true;
			this.lblHDecDefault.Location = new System.Drawing.Point(3, 29);
			this.lblHDecDefault.Name = "lblHDecDefault";
			this.lblHDecDefault.Size = new System.Drawing.Size(71, 13);
			this.lblHDecDefault.TabIndex = 1;
			this.lblHDecDefault.Text = "Zahl(Default):";
			// 
			// lblHFormat
			// 
			this.lblHFormat.AutoSize = true;
			this.lblHFormat.Location = new System.Drawing.Point(3, 55);
			this.lblHFormat.Name = "lblHFormat";
			this.lblHFormat.Size = new System.Drawing.Size(67, 13);
			this.lblHFormat.TabIndex = 2;
			this.lblHFormat.Text = "Formatstring:";
			// 
			// txtFormat
			// 
			this.cmEventNotifier.SetEventNotification(this.txtFormat, true);
			this.txtFormat.Location = new System.Drawing.Point(6, 52);
			this.txtFormat.Name = "txtFormat";
			this.txtFormat.PromptText = "<Standard>";
			this.txtFormat.Size = new System.Drawing.Size(205, 20);
			this.txtFormat.TabIndex = 23;
			this.toolTip.SetToolTipHeader(this.txtFormat, "Formatstring");
			this.toolTip.SetToolTipText(this.txtFormat, "\r\nwenn leer, Default = #.##0,nnn...   Anzahl Dezimalstellen\r\n");
			// 
			// chkAllowZero
			// 
			this.chkAllowZero.AutoSize = true;
			this.chkAllowZero.Location = new System.Drawing.Point(320, 28);
			this.chkAllowZero.Name = "chkAllowZero";
			this.chkAllowZero.Size = new System.Drawing.Size(118, 17);
			this.chkAllowZero.TabIndex = 28;
			this.chkAllowZero.Text = "Leer(0.00) zulassen";
			this.chkAllowZero.UseVisualStyleBackColor = true;
			// 
			// E2KUDVDoubleDefinitionControl
			// 
			this.Name = "E2KUDVDoubleDefinitionControl";
			this.Size = new System.Drawing.Size(637, 81);
			this.panelCaption.ResumeLayout(false);
			this.panelCaption.PerformLayout();
			this.panelContents.ResumeLayout(false);
			this.panelContents.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.spnDecDecimals)).EndInit();
			this.ResumeLayout(false);
		}
		#endregion
		#region Verwendete Windows-Forms-Steuerelemente
		private CALNETEC.Windows.Forms.TextBoxes.PELMETRASpinner spnDecDecimals;
		private TextBoxes.PELMETRADoubleTextBox ctbDecMax;
		private TextBoxes.PELMETRADoubleTextBox ctbDecMin;
		private PELMETRALabel lblHDecMax;
		private PELMETRALabel lblHDecMin;
		private TextBoxes.PELMETRADoubleTextBox ctbDecDefault;
		private PELMETRALabel lblHDecStellen;
		private PELMETRALabel lblHDecDefault;
		private PELMETRALabel lblHFormat;
		private CALNETEC.Windows.Forms.TextBoxes.PELMETRATextBox txtFormat;
		private CheckBox chkAllowZero;
		#endregion
	}
}
