namespace CALNETEC.Windows.Forms.UserDefinedVariables
{
    partial class E2KUDVEditValueControl
    {
        #region Fields
        private System.ComponentModel.IContainer components;
        private DropDowns.PELMETRAMultiLineTextDropDown mtxtText;
        private TextBoxes.PELMETRATextBox txtText;
        private DropDowns.PELMETRAComboBox cmbComboBox;
        private DropDowns.PELMETRAComboBox cmbBoolean;
        private TextBoxes.PELMETRAIntegerTextBox itbInteger;
        private TextBoxes.PELMETRADecimalTextBox ctbCurrency;
        private TextBoxes.PELMETRADoubleTextBox dtbDouble;
        private DropDowns.PELMETRADateDropDown dddDate;
        private TextBoxes.PELMETRATextBox txtGroup;
        private DropDowns.PELMETRAListDropDown lddDropDown;
        #endregion

        #region Windows-Formular-Designer generierter Code
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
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
            this.txtText = new CALNETEC.Windows.Forms.TextBoxes.PELMETRATextBox();
            this.cmbComboBox = new CALNETEC.Windows.Forms.DropDowns.PELMETRAComboBox();
            this.itbInteger = new CALNETEC.Windows.Forms.TextBoxes.PELMETRAIntegerTextBox();
            this.ctbCurrency = new CALNETEC.Windows.Forms.TextBoxes.PELMETRADecimalTextBox();
            this.dtbDouble = new CALNETEC.Windows.Forms.TextBoxes.PELMETRADoubleTextBox();
            this.dddDate = new CALNETEC.Windows.Forms.DropDowns.PELMETRADateDropDown();
            this.txtGroup = new CALNETEC.Windows.Forms.TextBoxes.PELMETRATextBox();
            this.lddDropDown = new CALNETEC.Windows.Forms.DropDowns.PELMETRAListDropDown();
            this.cmbBoolean = new CALNETEC.Windows.Forms.DropDowns.PELMETRAComboBox();
            this.mtxtText = new CALNETEC.Windows.Forms.DropDowns.PELMETRAMultiLineTextDropDown();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dddDate)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lddDropDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.mtxtText)).BeginInit();
            this.SuspendLayout();
            // 
            // txtText
            // 
            this.txtText.AcceptsTab = true;
            this.txtText.Dock = System.Windows.Forms.DockStyle.Top;
            this.cmEventNotifier.SetEventNotification(this.txtText, true);
            this.txtText.Location = new System.Drawing.Point(3, 20);
            this.txtText.Name = "txtText";
            this.txtText.PromptText = "<Defaultwert>";
            this.txtText.SelectOnEnter = true;
            this.txtText.Size = new System.Drawing.Size(618, 20);
            this.txtText.TabIndex = 11;
            // 
            // cmbComboBox
            // 
            this.cmbComboBox.Dock = System.Windows.Forms.DockStyle.Top;
            this.cmEventNotifier.SetEventNotification(this.cmbComboBox, true);
            this.cmbComboBox.Location = new System.Drawing.Point(3, 40);
            this.cmbComboBox.Name = "cmbComboBox";
            this.cmbComboBox.Size = new System.Drawing.Size(618, 21);
            this.cmbComboBox.TabIndex = 12;
            // 
            // itbInteger
            // 
            this.itbInteger.Dock = System.Windows.Forms.DockStyle.Top;
            this.cmEventNotifier.SetEventNotification(this.itbInteger, true);
            this.itbInteger.Location = new System.Drawing.Point(3, 82);
            this.itbInteger.Name = "itbInteger";
            this.itbInteger.PromptText = "<Defaultwert>";
            this.itbInteger.Size = new System.Drawing.Size(618, 20);
            this.itbInteger.TabIndex = 14;
            this.itbInteger.UseUpDownKeys = false;
            // 
            // ctbCurrency
            // 
            this.ctbCurrency.Dock = System.Windows.Forms.DockStyle.Top;
            this.cmEventNotifier.SetEventNotification(this.ctbCurrency, true);
            this.ctbCurrency.Location = new System.Drawing.Point(3, 102);
            this.ctbCurrency.Name = "ctbCurrency";
            this.ctbCurrency.PromptText = "<Defaultwert>";
            this.ctbCurrency.Size = new System.Drawing.Size(618, 20);
            this.ctbCurrency.TabIndex = 15;
            this.ctbCurrency.Text = "0,00";
            // 
            // dtbDouble
            // 
            this.dtbDouble.Dock = System.Windows.Forms.DockStyle.Top;
            this.cmEventNotifier.SetEventNotification(this.dtbDouble, true);
            this.dtbDouble.Location = new System.Drawing.Point(3, 122);
            this.dtbDouble.Name = "dtbDouble";
            this.dtbDouble.PromptText = "<Defaultwert>";
            this.dtbDouble.Size = new System.Drawing.Size(618, 20);
            this.dtbDouble.TabIndex = 16;
            // 
            // dddDate
            // 
            this.dddDate.Dock = System.Windows.Forms.DockStyle.Top;
            this.cmEventNotifier.SetEventNotification(this.dddDate, true);
            this.dddDate.Location = new System.Drawing.Point(3, 142);
            this.dddDate.Name = "dddDate";
            this.dddDate.Size = new System.Drawing.Size(618, 21);
            this.dddDate.TabIndex = 17;
            this.dddDate.UseUpDownKeys = false;
            // 
            // txtGroup
            // 
            this.txtGroup.Dock = System.Windows.Forms.DockStyle.Top;
            this.txtGroup.Location = new System.Drawing.Point(3, 0);
            this.txtGroup.Name = "txtGroup";
            this.txtGroup.ReadOnly = true;
            this.txtGroup.Size = new System.Drawing.Size(618, 20);
            this.txtGroup.TabIndex = 18;
            this.txtGroup.Text = "<Keine Eingabe möglich!>";
            // 
            // lddDropDown
            // 
            this.lddDropDown.AttachToEditContextMenu = true;
            this.lddDropDown.Dock = System.Windows.Forms.DockStyle.Top;
            this.cmEventNotifier.SetEventNotification(this.lddDropDown, true);
            this.lddDropDown.ListSelectionStyle = CALNETEC.Windows.Forms.DropDowns.PELMETRADropDownSelectionStyle.CheckBoxes;
            this.lddDropDown.Location = new System.Drawing.Point(3, 61);
            this.lddDropDown.Name = "lddDropDown";
            this.lddDropDown.NothingSelectedText = "<Kein Element der Liste ausgewählt>";
            this.lddDropDown.Size = new System.Drawing.Size(618, 21);
            this.lddDropDown.TabIndex = 19;
            // 
            // cmbBoolean
            // 
            this.cmbBoolean.Dock = System.Windows.Forms.DockStyle.Top;
            this.cmbBoolean.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmEventNotifier.SetEventNotification(this.cmbBoolean, true);
            this.cmbBoolean.Location = new System.Drawing.Point(3, 163);
            this.cmbBoolean.Name = "cmbBoolean";
            this.cmbBoolean.Size = new System.Drawing.Size(618, 21);
            this.cmbBoolean.TabIndex = 20;
            // 
            // mtxtText
            // 
            this.mtxtText.Dock = System.Windows.Forms.DockStyle.Top;
            this.mtxtText.DropDownMaximumWidth = 600;
            this.mtxtText.DropDownWidth = 400;
            this.cmEventNotifier.SetEventNotification(this.mtxtText, true);
            this.mtxtText.Location = new System.Drawing.Point(3, 184);
            this.mtxtText.MTXEditorControlSettings.ReadOnlyBackColor = System.Drawing.Color.Empty;
            this.mtxtText.MTXEditorControlSettings.ReadOnlyForeColor = System.Drawing.Color.Empty;
            this.mtxtText.Name = "mtxtText";
            this.mtxtText.OpenDropDownOnTextboxClick = true;
            this.mtxtText.Size = new System.Drawing.Size(618, 21);
            this.mtxtText.TabIndex = 21;
            // 
            // E2KUDVEditValueControl
            // 
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.mtxtText);
            this.Controls.Add(this.cmbBoolean);
            this.Controls.Add(this.dddDate);
            this.Controls.Add(this.dtbDouble);
            this.Controls.Add(this.ctbCurrency);
            this.Controls.Add(this.itbInteger);
            this.Controls.Add(this.lddDropDown);
            this.Controls.Add(this.cmbComboBox);
            this.Controls.Add(this.txtText);
            this.Controls.Add(this.txtGroup);
            this.Name = "E2KUDVEditValueControl";
            this.Padding = new System.Windows.Forms.Padding(3, 0, 23, 0);
            this.Size = new System.Drawing.Size(644, 254);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.editControl_KeyDown);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dddDate)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lddDropDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.mtxtText)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
