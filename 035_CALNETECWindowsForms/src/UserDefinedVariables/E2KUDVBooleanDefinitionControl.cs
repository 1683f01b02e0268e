/*
 * Edits the Boolean settings of a user-defined variable definition: plain true/false texts,
 * formatted document texts, the default state and a skip-empty flag. OnPELMETRAReadData copies
 * values from _definition.AsBoolean into the controls, and OnPELMETRAWriteData copies them back.
 * Both steps run after the base class has handled its part, and both do nothing unless the
 * definition's DataType is Boolean. The default drop-down shows the two plain texts, and both
 * methods tie its index to the Boolean value. Validating either plain text box rebuilds that list
 * from the edited texts.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC.Windows.Forms.DropDowns;
using CALNETEC.Windows.Forms.TextBoxes;
using CALNETEC.Windows.Forms.Labels;

namespace CALNETEC.Windows.Forms.UserDefinedVariables {
    public class E2KUDVBooleanDefinitionControl : E2KUDVDefinitionBaseControl {

        /// <summary>
        /// Standard-Konstruktor
        /// </summary>
        public E2KUDVBooleanDefinitionControl() {
            InitializeComponent();
            // The two formatted-text editors get the shared ctxUDVEditText menu only when
            // CALNETECRunMode.Active is set; otherwise their MTXEditorFormContextMenuStrip is not
            // assigned here.
            if (CALNETECRunMode.Active) {
                this.mtxtBoolTrue.MTXEditorFormContextMenuStrip = ctxUDVEditText;
                this.mtxtBoolFalse.MTXEditorFormContextMenuStrip = ctxUDVEditText;
            }
        }

        #region Data transfer

        /// <summary>
        /// Daten neu lesen, initialisiert.
        /// </summary>
        protected override void OnPELMETRAReadData() {
            // The base call comes first, so the shared part of the definition is loaded before the
            // Boolean-specific controls are filled.
            base.OnPELMETRAReadData();
            // Definitions of any other data type leave these controls untouched.
            if (_definition.DataType == E2KUDVDataType.Boolean) {
                this.txtBoolTrue.Text = _definition.AsBoolean.TrueValue;
                this.txtBoolFalse.Text = _definition.AsBoolean.FalseValue;
                // The formatted texts go into the popup editors through MultiLineText, separate
                // from the plain texts in txtBoolTrue and txtBoolFalse.
                this.mtxtBoolTrue.MultiLineText = _definition.AsBoolean.TrueFormattedValue;
                this.mtxtBoolFalse.MultiLineText = _definition.AsBoolean.FalseFormattedValue;
                this.chkSkipEmptyText.Checked = _definition.AsBoolean.SkipEmptyText;

                // The list order is false first, then true, so index 0 means false and index 1
                // means true; OnPELMETRAWriteData depends on this.
                this.cmbBoolDefault.PELMETRASetListDataSource(PELMETRAListDataSource.FromStringListIndexed(_definition.AsBoolean.FalseValue,_definition.AsBoolean.TrueValue), PELMETRADropDownSetDataSourceFlags.None);
                // The selection comes from the Default property.
                this.cmbBoolDefault.SelectedIndex = _definition.AsBoolean.Default ? 1 : 0;
            }
        }

        /// <summary>
        /// Daten wegschreiben, initialisiert.
        /// </summary>
        protected override void OnPELMETRAWriteData() {
            // As in reading, the base data is written first and the Boolean fields follow only for
            // Boolean definitions.
            base.OnPELMETRAWriteData();
            if (_definition.DataType == E2KUDVDataType.Boolean) {
                // Only index 1 yields true; index 0, or -1 when nothing is selected, stores false.
                _definition.AsBoolean.Default = (this.cmbBoolDefault.SelectedIndex == 1);
                _definition.AsBoolean.TrueValue = this.txtBoolTrue.Text;
                _definition.AsBoolean.FalseValue = this.txtBoolFalse.Text;
                _definition.AsBoolean.TrueFormattedValue = mtxtBoolTrue.MultiLineText;
                _definition.AsBoolean.FalseFormattedValue = mtxtBoolFalse.MultiLineText;
                _definition.AsBoolean.SkipEmptyText = chkSkipEmptyText.Checked;
            }
        }

        #endregion

        /// <summary>
        /// TrueFalse-Text-Validation, Entered.
        /// </summary>
        private void txtBoolTrueFalse_Validated(object sender, EventArgs e) {
            // Rebuilt from the text boxes, so edits show in the list at once; the current
            // selection is kept.
            int selectedIndex = this.cmbBoolDefault.SelectedIndex;
            // The false text goes first and the true text second, matching the order used when the
            // data is read.
            this.cmbBoolDefault.PELMETRASetListDataSource(PELMETRAListDataSource.FromStringListIndexed(this.txtBoolFalse.Text, this.txtBoolTrue.Text), PELMETRADropDownSetDataSourceFlags.None);
            // The list always has two entries in the same order, so the saved index keeps its
            // meaning. For example, if index 1 is selected and the true text changes from JA to
            // Ja, index 1 now shows Ja.
            this.cmbBoolDefault.SelectedIndex = selectedIndex;
        }

        #region Dispose

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private CALNETEC.Windows.Forms.Labels.PELMETRALabel l2;
        private CALNETEC.Windows.Forms.Labels.PELMETRALabel l1;
        /// <summary>
        /// Edits FalseFormattedValue, the document text used for false.
        /// </summary>
        private CALNETEC.Windows.Forms.TextBoxes.PELMETRASingleLineTextPopupControl mtxtBoolFalse;
        /// <summary>
        /// Edits TrueFormattedValue, the document text used for true.
        /// </summary>
        private CALNETEC.Windows.Forms.TextBoxes.PELMETRASingleLineTextPopupControl mtxtBoolTrue;
        /// <summary>
        /// Lists the false text at index 0 and the true text at index 1; the selected index gives
        /// the stored Default.
        /// </summary>
        private CALNETEC.Windows.Forms.DropDowns.PELMETRAComboListBox cmbBoolDefault;
        private CALNETEC.Windows.Forms.TextBoxes.PELMETRATextBox txtBoolFalse;
        private CALNETEC.Windows.Forms.TextBoxes.PELMETRATextBox txtBoolTrue;
        private CALNETEC.Windows.Forms.Labels.PELMETRALabel lblHBoolFalse;
        private CALNETEC.Windows.Forms.Labels.PELMETRALabel lblHBoolTrue;
        private CALNETEC.Windows.Forms.Labels.PELMETRALabel lblHBoolDefault;
        /// <summary>
        /// Its Checked state is written to SkipEmptyText.
        /// </summary>
        private System.Windows.Forms.CheckBox chkSkipEmptyText;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing) {
            // Components in the container are disposed only on an explicit Dispose, not when
            // called from a finalizer.
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.l2 = new CALNETEC.Windows.Forms.Labels.PELMETRALabel();
            this.l1 = new CALNETEC.Windows.Forms.Labels.PELMETRALabel();
            this.mtxtBoolFalse = new CALNETEC.Windows.Forms.TextBoxes.PELMETRASingleLineTextPopupControl();
            this.mtxtBoolTrue = new CALNETEC.Windows.Forms.TextBoxes.PELMETRASingleLineTextPopupControl();
            this.cmbBoolDefault = new CALNETEC.Windows.Forms.DropDowns.PELMETRAComboListBox();
            this.txtBoolFalse = new CALNETEC.Windows.Forms.TextBoxes.PELMETRATextBox();
            this.txtBoolTrue = new CALNETEC.Windows.Forms.TextBoxes.PELMETRATextBox();
            this.lblHBoolFalse = new CALNETEC.Windows.Forms.Labels.PELMETRALabel();
            this.lblHBoolTrue = new CALNETEC.Windows.Forms.Labels.PELMETRALabel();
            this.lblHBoolDefault = new CALNETEC.Windows.Forms.Labels.PELMETRALabel();
            this.chkSkipEmptyText = new System.Windows.Forms.CheckBox();
            this.panelCaption.SuspendLayout();
            this.panelContents.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // panelCaption
            // 
            this.panelCaption.Controls.Add(this.lblHBoolFalse);
            this.panelCaption.Controls.Add(this.lblHBoolTrue);
            this.panelCaption.Controls.Add(this.lblHBoolDefault);
            this.panelCaption.Size = new System.Drawing.Size(120, 97);
            // 
            // panelContents
            // 
            this.panelContents.Controls.Add(this.chkSkipEmptyText);
            this.panelContents.Controls.Add(this.l2);
            this.panelContents.Controls.Add(this.l1);
            this.panelContents.Controls.Add(this.mtxtBoolFalse);
            this.panelContents.Controls.Add(this.mtxtBoolTrue);
            this.panelContents.Controls.Add(this.cmbBoolDefault);
            this.panelContents.Controls.Add(this.txtBoolFalse);
            this.panelContents.Controls.Add(this.txtBoolTrue);
            this.panelContents.Size = new System.Drawing.Size(517, 97);
            // 
            // l2
            // 
            this.l2.AutoSize = true;
            this.l2.Location = new System.Drawing.Point(217, 3);
            this.l2.Name = "l2";
            this.l2.Size = new System.Drawing.Size(95, 13);
            this.l2.TabIndex = 1;
            this.l2.Text = "Wert im Dokument";

            // 
            // l1
            // 
            this.l1.AutoSize = true;
            this.l1.Location = new System.Drawing.Point(3, 3);
            this.l1.Name = "l1";
            this.l1.Size = new System.Drawing.Size(90, 13);
            this.l1.TabIndex = 0;
            this.l1.Text = "Anzeige/Abfrage:";

            // 
            // mtxtBoolFalse
            // 
            this.mtxtBoolFalse.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cmEventNotifier.SetEventNotification(this.mtxtBoolFalse, true);
            this.mtxtBoolFalse.Location = new System.Drawing.Point(214, 41);
            this.mtxtBoolFalse.Name = "mtxtBoolFalse";
            this.mtxtBoolFalse.Size = new System.Drawing.Size(300, 20);
            this.mtxtBoolFalse.TabIndex = 3;
            // 
            // mtxtBoolTrue
            // 
            this.mtxtBoolTrue.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cmEventNotifier.SetEventNotification(this.mtxtBoolTrue, true);
            this.mtxtBoolTrue.Location = new System.Drawing.Point(214, 18);
            this.mtxtBoolTrue.Name = "mtxtBoolTrue";
            this.mtxtBoolTrue.Size = new System.Drawing.Size(300, 20);
            this.mtxtBoolTrue.TabIndex = 1;
            // 
            // cmbBoolDefault
            // 
            this.cmEventNotifier.SetEventNotification(this.cmbBoolDefault, true);
            this.cmbBoolDefault.Location = new System.Drawing.Point(6, 64);
            this.cmbBoolDefault.Name = "cmbBoolDefault";
            this.cmbBoolDefault.Size = new System.Drawing.Size(205, 21);
            this.cmbBoolDefault.TabIndex = 4;
            // 
            // txtBoolFalse
            // 
            this.cmEventNotifier.SetEventNotification(this.txtBoolFalse, true);
            this.txtBoolFalse.Location = new System.Drawing.Point(6, 41);
            this.txtBoolFalse.Name = "txtBoolFalse";
            this.txtBoolFalse.PromptText = "<Default für False>";
            this.txtBoolFalse.Size = new System.Drawing.Size(205, 20);
            this.txtBoolFalse.TabIndex = 2;
            this.txtBoolFalse.Validated += new System.EventHandler(this.txtBoolTrueFalse_Validated);
            // 
            // txtBoolTrue
            // 
            this.cmEventNotifier.SetEventNotification(this.txtBoolTrue, true);
            this.txtBoolTrue.Location = new System.Drawing.Point(6, 18);
            this.txtBoolTrue.Name = "txtBoolTrue";
            this.txtBoolTrue.PromptText = "<Default für True>";
            this.txtBoolTrue.Size = new System.Drawing.Size(205, 20);
            this.txtBoolTrue.TabIndex = 0;
            this.txtBoolTrue.Validated += new System.EventHandler(this.txtBoolTrueFalse_Validated);
            // 
            // lblHBoolFalse
            // 
            this.lblHBoolFalse.AutoSize = true;
            this.lblHBoolFalse.Location = new System.Drawing.Point(3, 44);
            this.lblHBoolFalse.Name = "lblHBoolFalse";
            this.lblHBoolFalse.Size = new System.Drawing.Size(62, 13);
            this.lblHBoolFalse.TabIndex = 1;
            this.lblHBoolFalse.Text = "Text(False):";
            // 
            // lblHBoolTrue
            // 
            this.lblHBoolTrue.AutoSize = true;
            this.lblHBoolTrue.Location = new System.Drawing.Point(3, 21);
            this.lblHBoolTrue.Name = "lblHBoolTrue";
            this.lblHBoolTrue.Size = new System.Drawing.Size(59, 13);
            this.lblHBoolTrue.TabIndex = 0;
            this.lblHBoolTrue.Text = "Text(True):";
            // 
            // lblHBoolDefault
            // 
            this.lblHBoolDefault.AutoSize = true;
            this.lblHBoolDefault.Location = new System.Drawing.Point(3, 67);
            this.lblHBoolDefault.Name = "lblHBoolDefault";
            this.lblHBoolDefault.Size = new System.Drawing.Size(89, 13);
            this.lblHBoolDefault.TabIndex = 2;
            this.lblHBoolDefault.Text = "Zustand(Default):";
            // 
            // chkSkipEmptyText
            // 
            this.chkSkipEmptyText.AutoSize = true;
            this.cmEventNotifier.SetEventNotification(this.chkSkipEmptyText, true);
            this.chkSkipEmptyText.Location = new System.Drawing.Point(220, 66);
            this.chkSkipEmptyText.Name = "chkSkipEmptyText";
            this.chkSkipEmptyText.Size = new System.Drawing.Size(286, 17);
            this.chkSkipEmptyText.TabIndex = 5;
            this.chkSkipEmptyText.Text = "Abfragewert nicht in leeren Dokumentwert übernehmen";
            this.toolTip.SetToolTipText(this.chkSkipEmptyText, "Normalerweise wird der Abfragetext in den Wert im Dokument\r\nübernommen, wenn dies" +
        "er leer ist.\r\nHier können sie eine leeren Text im Dokument erzwingen.");
            this.chkSkipEmptyText.UseVisualStyleBackColor = true;
            // 
            // E2KUDVBooleanDefinitionControl
            // 
            this.Name = "E2KUDVBooleanDefinitionControl";
            this.Size = new System.Drawing.Size(637, 97);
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
