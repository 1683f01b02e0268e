/*
 * Edits the integer-specific settings of a user-defined variable definition: the default, minimum
 * and maximum values, a format string and whether an empty value is allowed. The base read or
 * write always runs first. After that, the integer fields are copied between
 * `_definition.AsInteger` and the controls, in the same order in both directions. This extra copy
 * runs only while the definition's data type is Integer.
 */
using System.Windows.Forms;
using CALNETEC.Windows.Forms.Labels;
using CALNETEC.Windows.Forms.TextBoxes;
using CALNETEC.Common;

//#CC082010001

namespace CALNETEC.Windows.Forms.UserDefinedVariables
{
    public class E2KUDVIntegerDefinitionControl : E2KUDVDefinitionBaseControl
    {
        #region Variables + Constructors
        private System.ComponentModel.IContainer components;
        private PELMETRALabel lblHIntDefault;
        private PELMETRAIntegerTextBox itbIntMax;
        private PELMETRAIntegerTextBox itbIntMin;
        private PELMETRALabel lblHIntMax;
        private PELMETRALabel lblHIntMin;
        private PELMETRAIntegerTextBox itbIntDefault;
        private PELMETRALabel lblHFormat;
        private PELMETRATextBox txtFormat;
        private CheckBox chkAllowZero;

        public E2KUDVIntegerDefinitionControl()
        {
            InitializeComponent();
        }
        #endregion

        #region Daten ins Control Übertragen bzw. von diesem Übernehmen
        protected override void OnPELMETRAReadData()
        {
            base.OnPELMETRAReadData();
            // Skipping non-Integer definitions keeps `AsInteger` from being touched for other data
            // types.
            if (_definition.DataType == E2KUDVDataType.Integer)
            {
                this.itbIntDefault.IntegerValue = _definition.AsInteger.Default;
                this.itbIntMin.IntegerValue = _definition.AsInteger.MinValue;
                this.itbIntMax.IntegerValue = _definition.AsInteger.MaxValue;
                this.txtFormat.Text = _definition.AsInteger.FormatString;
                // The check box labelled "Leer(0) zulassen" is bound to `AllowEmpty`, so it means
                // the empty (zero) value is allowed.
                this.chkAllowZero.Checked = _definition.AsInteger.AllowEmpty;
            }
        }

        protected override void OnPELMETRAWriteData()
        {
            base.OnPELMETRAWriteData();
            if (_definition.DataType == E2KUDVDataType.Integer)
            {
                // Each value is copied separately, so saving writes whatever the three boxes
                // currently hold.
                _definition.AsInteger.Default = this.itbIntDefault.IntegerValue;
                _definition.AsInteger.MinValue = this.itbIntMin.IntegerValue;
                _definition.AsInteger.MaxValue = this.itbIntMax.IntegerValue;
                _definition.AsInteger.FormatString = this.txtFormat.Text;
                _definition.AsInteger.AllowEmpty = this.chkAllowZero.Checked;
            }
        }
        #endregion

        #region Designer generated code
        /// <summary>
        /// The `components` container is disposed only when `disposing` is true; base disposal
        /// always follows.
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
        /// The default, minimum and maximum boxes all set `AllowNegative`, so negative limits and
        /// defaults can be entered.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblHIntDefault = new CALNETEC.Windows.Forms.Labels.PELMETRALabel();
            this.itbIntMax = new CALNETEC.Windows.Forms.TextBoxes.PELMETRAIntegerTextBox();
            this.itbIntMin = new CALNETEC.Windows.Forms.TextBoxes.PELMETRAIntegerTextBox();
            this.lblHIntMax = new CALNETEC.Windows.Forms.Labels.PELMETRALabel();
            this.lblHIntMin = new CALNETEC.Windows.Forms.Labels.PELMETRALabel();
            this.itbIntDefault = new CALNETEC.Windows.Forms.TextBoxes.PELMETRAIntegerTextBox();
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
            this.panelCaption.Controls.Add(this.lblHIntDefault);
            this.panelCaption.Controls.Add(this.lblHFormat);
            this.panelCaption.Size = new System.Drawing.Size(120, 81);
            // 
            // panelContents
            // 
            this.panelContents.Controls.Add(this.chkAllowZero);
            this.panelContents.Controls.Add(this.txtFormat);
            this.panelContents.Controls.Add(this.itbIntMax);
            this.panelContents.Controls.Add(this.itbIntMin);
            this.panelContents.Controls.Add(this.lblHIntMax);
            this.panelContents.Controls.Add(this.lblHIntMin);
            this.panelContents.Controls.Add(this.itbIntDefault);
            this.panelContents.Size = new System.Drawing.Size(517, 81);
            // 
            // lblHIntDefault
            // 
            this.lblHIntDefault.AutoSize = true;
            this.lblHIntDefault.Location = new System.Drawing.Point(3, 22);
            this.lblHIntDefault.Name = "lblHIntDefault";
            this.lblHIntDefault.Size = new System.Drawing.Size(73, 13);
            this.lblHIntDefault.TabIndex = 1;
            this.lblHIntDefault.Text = "Wert(Default):";
            // 
            // itbIntMax
            // 
            this.itbIntMax.AllowNegative = true;
            this.cmEventNotifier.SetEventNotification(this.itbIntMax, true);
            this.itbIntMax.Location = new System.Drawing.Point(214, 19);
            this.itbIntMax.Name = "itbIntMax";
            this.itbIntMax.PromptText = "<Maximalwert>";
            this.itbIntMax.Size = new System.Drawing.Size(100, 20);
            this.itbIntMax.TabIndex = 4;
            // 
            // itbIntMin
            // 
            this.itbIntMin.AllowNegative = true;
            this.cmEventNotifier.SetEventNotification(this.itbIntMin, true);
            this.itbIntMin.Location = new System.Drawing.Point(111, 19);
            this.itbIntMin.Name = "itbIntMin";
            this.itbIntMin.PromptText = "<Minimalwert>";
            this.itbIntMin.Size = new System.Drawing.Size(100, 20);
            this.itbIntMin.TabIndex = 2;
            // 
            // lblHIntMax
            // 
            this.lblHIntMax.AutoSize = true;
            this.lblHIntMax.Location = new System.Drawing.Point(217, 4);
            this.lblHIntMax.Name = "lblHIntMax";
            this.lblHIntMax.Size = new System.Drawing.Size(68, 13);
            this.lblHIntMax.TabIndex = 3;
            this.lblHIntMax.Text = "Maximalwert:";
            // 
            // lblHIntMin
            // 
            this.lblHIntMin.AutoSize = true;
            this.lblHIntMin.Location = new System.Drawing.Point(114, 4);
            this.lblHIntMin.Name = "lblHIntMin";
            this.lblHIntMin.Size = new System.Drawing.Size(65, 13);
            this.lblHIntMin.TabIndex = 1;
            this.lblHIntMin.Text = "Minimalwert:";
            // 
            // itbIntDefault
            // 
            this.itbIntDefault.AllowNegative = true;
            this.cmEventNotifier.SetEventNotification(this.itbIntDefault, true);
            this.itbIntDefault.Location = new System.Drawing.Point(6, 19);
            this.itbIntDefault.Name = "itbIntDefault";
            this.itbIntDefault.PromptText = "<Defaultwert>";
            this.itbIntDefault.Size = new System.Drawing.Size(102, 20);
            this.itbIntDefault.TabIndex = 0;
            // 
            // txtFormat
            // 
            this.cmEventNotifier.SetEventNotification(this.txtFormat, true);
            this.txtFormat.Location = new System.Drawing.Point(6, 45);
            this.txtFormat.Name = "txtFormat";
            this.txtFormat.PromptText = "<Standard>";
            this.txtFormat.Size = new System.Drawing.Size(205, 20);
            this.txtFormat.TabIndex = 28;
            this.toolTip.SetToolTipHeader(this.txtFormat, "Formatstring");
            this.toolTip.SetToolTipText(this.txtFormat, "\r\nDefault: ToString(() ");
            // 
            // lblHFormat
            // 
            this.lblHFormat.AutoSize = true;
            this.lblHFormat.Location = new System.Drawing.Point(3, 48);
            this.lblHFormat.Name = "lblHFormat";
            this.lblHFormat.Size = new System.Drawing.Size(67, 13);
            this.lblHFormat.TabIndex = 27;
            this.lblHFormat.Text = "Formatstring:";
            // 
            // chkAllowZero
            // 
            this.chkAllowZero.AutoSize = true;
            this.chkAllowZero.Location = new System.Drawing.Point(320, 21);
            this.chkAllowZero.Name = "chkAllowZero";
            this.chkAllowZero.Size = new System.Drawing.Size(103, 17);
            this.chkAllowZero.TabIndex = 29;
            this.chkAllowZero.Text = "Leer(0) zulassen";
            this.chkAllowZero.UseVisualStyleBackColor = true;
            // 
            // E2KUDVIntegerDefinitionControl
            // 
            this.Name = "E2KUDVIntegerDefinitionControl";
            this.Size = new System.Drawing.Size(637, 81);
            this.panelCaption.ResumeLayout(false);
            this.panelCaption.PerformLayout();
            this.panelContents.ResumeLayout(false);
            this.panelContents.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this.ResumeLayout(false);
        }
        #endregion
    }
}
