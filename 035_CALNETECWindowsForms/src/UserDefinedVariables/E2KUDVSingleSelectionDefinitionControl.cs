/*
 * Edits the single-selection part of a user-defined variable definition: default text, minimum and
 * maximum length, the allow-empty and free-text flags, the element list and the zero-based index
 * flag. OnPELMETRAReadData fills the controls from the definition and OnPELMETRAWriteData stores
 * them back, each after its base call and only when DataType is SingleSelection. No Validated
 * handler is wired to the element list, so element edits reach the definition only on a write.
 */
using System;
using System.Windows.Forms;

using CALNETEC.Windows.Forms.ListControls;
using CALNETEC.Common;

namespace CALNETEC.Windows.Forms.UserDefinedVariables
{
    public class E2KUDVSingleSelectionDefinitionControl : E2KUDVDefinitionBaseControl
    {
        private System.ComponentModel.IContainer components;
        private CALNETEC.Windows.Forms.ListControls.PELMETRAEditNameValuePairsListControl ctlElements;
        private CALNETEC.Windows.Forms.Labels.PELMETRALabel lblHSelection;
        private System.Windows.Forms.CheckBox chkAllowFreeText;
        private System.Windows.Forms.CheckBox chkAllowEmtpty;
        private CALNETEC.Windows.Forms.TextBoxes.PELMETRASpinner spnTextMax;
        private CALNETEC.Windows.Forms.TextBoxes.PELMETRASpinner spnTextMin;
        private CALNETEC.Windows.Forms.TextBoxes.PELMETRATextBox txtTextDefault;
        private CALNETEC.Windows.Forms.Labels.PELMETRALabel lblHTextMax;
        private CALNETEC.Windows.Forms.Labels.PELMETRALabel lblHTextMin;
        private CALNETEC.Windows.Forms.Labels.PELMETRALabel lblHTextDefault;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.CheckBox chkZeroBased;

        public E2KUDVSingleSelectionDefinitionControl() : base()
        {
            InitializeComponent();
            // The shared edit-text context menu is attached to the element list only when
            // CALNETECRunMode.Active is true.
            if( CALNETEC.Common.CALNETECRunMode.Active )
            {
                this.ctlElements.MultiLineDialogContextMenuStrip = this.ctxUDVEditText;
            }
        }

        #region Overrides
        protected override void OnPELMETRAReadData()
        {
            base.OnPELMETRAReadData();
            // For any other data type the controls are left untouched.
            if( _definition.DataType == E2KUDVDataType.SingleSelection )
            {
                this.txtTextDefault.Text = _definition.AsSingleSelection.Default;
                this.spnTextMin.Value = _definition.AsSingleSelection.MinLength;
                this.spnTextMax.Value = _definition.AsSingleSelection.MaxLength;
                this.chkAllowEmtpty.Checked = _definition.AsSingleSelection.AllowEmpty;
                this.chkAllowFreeText.Checked = _definition.AsSingleSelection.AllowFreeText;
                // The grid is filled from Elements.InnerList, while the write side replaces the
                // elements through SetElements.
                this.ctlElements.PELMETRASetNameValuePairs( _definition.AsSingleSelection.Elements.InnerList );
                this.chkZeroBased.Checked = this._definition.AsSingleSelection.ZeroBased;
            }
        }

        protected override void OnPELMETRAWriteData()
        {
            base.OnPELMETRAWriteData();
            if( _definition.DataType == E2KUDVDataType.SingleSelection )
            {
                // The default is trimmed on write only, so "  Ja " is stored as "Ja" and later
                // read back without the spaces.
                _definition.AsSingleSelection.Default = txtTextDefault.Text.Trim();
                // Minimum and maximum are copied independently, each straight from its own
                // spinner.
                _definition.AsSingleSelection.MinLength = this.spnTextMin.Value;
                _definition.AsSingleSelection.MaxLength = this.spnTextMax.Value;
                _definition.AsSingleSelection.AllowEmpty = chkAllowEmtpty.Checked;
                _definition.AsSingleSelection.AllowFreeText = chkAllowFreeText.Checked;
                _definition.AsSingleSelection.Elements.SetElements( ctlElements.PELMETRAGetNameValuePairs());
                this._definition.AsSingleSelection.ZeroBased = this.chkZeroBased.Checked;
            }
        }
        #endregion Overrides

        protected override void Dispose(bool disposing)
        {
            if( disposing )
            {
                if( components != null )
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }
		
        #region Vom Designer generierter Code

        /// <summary>
        /// Places the captions in panelCaption and the inputs in panelContents. Event notification
        /// through cmEventNotifier is switched on for each of the seven input controls, and both
        /// spinners are wrapped in BeginInit/EndInit while layout is suspended.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(E2KUDVSingleSelectionDefinitionControl));
            this.ctlElements = new CALNETEC.Windows.Forms.ListControls.PELMETRAEditNameValuePairsListControl();
            this.lblHSelection = new CALNETEC.Windows.Forms.Labels.PELMETRALabel();
            this.chkAllowFreeText = new System.Windows.Forms.CheckBox();
            this.chkAllowEmtpty = new System.Windows.Forms.CheckBox();
            this.spnTextMax = new CALNETEC.Windows.Forms.TextBoxes.PELMETRASpinner();
            this.spnTextMin = new CALNETEC.Windows.Forms.TextBoxes.PELMETRASpinner();
            this.txtTextDefault = new CALNETEC.Windows.Forms.TextBoxes.PELMETRATextBox();
            this.lblHTextMax = new CALNETEC.Windows.Forms.Labels.PELMETRALabel();
            this.lblHTextMin = new CALNETEC.Windows.Forms.Labels.PELMETRALabel();
            this.lblHTextDefault = new CALNETEC.Windows.Forms.Labels.PELMETRALabel();
            this.label1 = new System.Windows.Forms.Label();
            this.chkZeroBased = new System.Windows.Forms.CheckBox();
            this.panelCaption.SuspendLayout();
            this.panelContents.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.spnTextMax)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.spnTextMin)).BeginInit();
            this.SuspendLayout();
            // 
            // panelCaption
            // 
            this.panelCaption.Controls.Add(this.lblHTextMax);
            this.panelCaption.Controls.Add(this.lblHTextMin);
            this.panelCaption.Controls.Add(this.lblHTextDefault);
            this.panelCaption.Controls.Add(this.lblHSelection);
            this.panelCaption.Size = new System.Drawing.Size(120, 301);
            // 
            // panelContents
            // 
            this.panelContents.Controls.Add(this.chkZeroBased);
            this.panelContents.Controls.Add(this.label1);
            this.panelContents.Controls.Add(this.chkAllowFreeText);
            this.panelContents.Controls.Add(this.chkAllowEmtpty);
            this.panelContents.Controls.Add(this.spnTextMax);
            this.panelContents.Controls.Add(this.spnTextMin);
            this.panelContents.Controls.Add(this.txtTextDefault);
            this.panelContents.Controls.Add(this.ctlElements);
            this.panelContents.Size = new System.Drawing.Size(711, 301);
            // 
            // ctlElements
            // 
            this.ctlElements.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.ctlElements.ColumnHeaderName = "Anzeige/Abfrage";
            this.ctlElements.ColumnHeaderValue = "Im Dokument";
            this.cmEventNotifier.SetEventNotification(this.ctlElements, true);
            this.ctlElements.Location = new System.Drawing.Point(6, 3);
            this.ctlElements.MultiLineTextBox = true;
            this.ctlElements.Name = "ctlElements";
            this.ctlElements.Size = new System.Drawing.Size(702, 175);
            this.ctlElements.TabIndex = 0;
            this.ctlElements.UseAutoWriteItemValues = true;
            // 
            // lblHSelection
            // 
            this.lblHSelection.AutoSize = true;
            this.lblHSelection.Location = new System.Drawing.Point(3, 6);
            this.lblHSelection.Name = "lblHSelection";
            this.lblHSelection.Size = new System.Drawing.Size(57, 13);
            this.lblHSelection.TabIndex = 0;
            this.lblHSelection.Text = "Werteliste:";
            // 
            // chkAllowFreeText
            // 
            this.chkAllowFreeText.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.chkAllowFreeText.AutoSize = true;
            this.cmEventNotifier.SetEventNotification(this.chkAllowFreeText, true);
            this.chkAllowFreeText.Location = new System.Drawing.Point(99, 274);
            this.chkAllowFreeText.Name = "chkAllowFreeText";
            this.chkAllowFreeText.Size = new System.Drawing.Size(123, 17);
            this.chkAllowFreeText.TabIndex = 6;
            this.chkAllowFreeText.Text = "Freien Text zulassen";
            this.chkAllowFreeText.UseVisualStyleBackColor = true;
            // 
            // chkAllowEmtpty
            // 
            this.chkAllowEmtpty.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.chkAllowEmtpty.AutoSize = true;
            this.cmEventNotifier.SetEventNotification(this.chkAllowEmtpty, true);
            this.chkAllowEmtpty.Location = new System.Drawing.Point(99, 251);
            this.chkAllowEmtpty.Name = "chkAllowEmtpty";
            this.chkAllowEmtpty.Size = new System.Drawing.Size(96, 17);
            this.chkAllowEmtpty.TabIndex = 5;
            this.chkAllowEmtpty.Text = "Leer zulasssen";
            this.chkAllowEmtpty.UseVisualStyleBackColor = true;
            // 
            // spnTextMax
            // 
            this.spnTextMax.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.cmEventNotifier.SetEventNotification(this.spnTextMax, true);
            this.spnTextMax.Location = new System.Drawing.Point(6, 273);
            this.spnTextMax.Name = "spnTextMax";
            this.spnTextMax.Size = new System.Drawing.Size(56, 20);
            this.spnTextMax.TabIndex = 4;
            // 
            // spnTextMin
            // 
            this.spnTextMin.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.cmEventNotifier.SetEventNotification(this.spnTextMin, true);
            this.spnTextMin.Location = new System.Drawing.Point(6, 250);
            this.spnTextMin.Name = "spnTextMin";
            this.spnTextMin.Size = new System.Drawing.Size(56, 20);
            this.spnTextMin.TabIndex = 3;
            // 
            // txtTextDefault
            // 
            this.txtTextDefault.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cmEventNotifier.SetEventNotification(this.txtTextDefault, true);
            this.txtTextDefault.Location = new System.Drawing.Point(6, 223);
            this.txtTextDefault.Name = "txtTextDefault";
            this.txtTextDefault.PromptText = "<Defaultwert>";
            this.txtTextDefault.Size = new System.Drawing.Size(702, 20);
            this.txtTextDefault.TabIndex = 2;
            // 
            // lblHTextMax
            // 
            this.lblHTextMax.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblHTextMax.AutoSize = true;
            this.lblHTextMax.Location = new System.Drawing.Point(3, 275);
            this.lblHTextMax.Name = "lblHTextMax";
            this.lblHTextMax.Size = new System.Drawing.Size(74, 13);
            this.lblHTextMax.TabIndex = 3;
            this.lblHTextMax.Text = "Maximallänge:";
            // 
            // lblHTextMin
            // 
            this.lblHTextMin.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblHTextMin.AutoSize = true;
            this.lblHTextMin.Location = new System.Drawing.Point(3, 252);
            this.lblHTextMin.Name = "lblHTextMin";
            this.lblHTextMin.Size = new System.Drawing.Size(71, 13);
            this.lblHTextMin.TabIndex = 2;
            this.lblHTextMin.Text = "Minimallänge:";
            // 
            // lblHTextDefault
            // 
            this.lblHTextDefault.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblHTextDefault.AutoSize = true;
            this.lblHTextDefault.Location = new System.Drawing.Point(3, 226);
            this.lblHTextDefault.Name = "lblHTextDefault";
            this.lblHTextDefault.Size = new System.Drawing.Size(71, 13);
            this.lblHTextDefault.TabIndex = 1;
            this.lblHTextDefault.Text = "Text(Default):";
            // 
            // label1
            // 
            this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.label1.ForeColor = System.Drawing.Color.Navy;
            this.label1.Location = new System.Drawing.Point(3, 181);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(705, 39);
            this.label1.TabIndex = 1;
            this.label1.Text = resources.GetString("label1.Text");
            // 
            // chkZeroBased
            // 
            this.chkZeroBased.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.chkZeroBased.AutoSize = true;
            this.cmEventNotifier.SetEventNotification(this.chkZeroBased, true);
            this.chkZeroBased.Location = new System.Drawing.Point(236, 251);
            this.chkZeroBased.Name = "chkZeroBased";
            this.chkZeroBased.Size = new System.Drawing.Size(119, 17);
            this.chkZeroBased.TabIndex = 26;
            this.chkZeroBased.Text = "Index: 0 - basierend";
            this.chkZeroBased.UseVisualStyleBackColor = true;
            // 
            // E2KUDVSingleSelectionDefinitionControl
            // 
            this.Name = "E2KUDVSingleSelectionDefinitionControl";
            this.Size = new System.Drawing.Size(831, 301);
            this.panelCaption.ResumeLayout(false);
            this.panelCaption.PerformLayout();
            this.panelContents.ResumeLayout(false);
            this.panelContents.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.spnTextMax)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.spnTextMin)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
