/*
 * Edits the multi-selection part of a user-defined variable definition: the element list of
 * display/document pairs, the entries checked by default, the allow-empty flag and the document
 * separator. OnPELMETRAReadData copies the definition into the child controls and
 * OnPELMETRAWriteData copies them back. Each calls its base first and then does nothing unless
 * DataType is MultiSelection. Validating the element list writes and then reads, so the default
 * drop-down is rebuilt from the freshly edited elements before a change notification is raised.
 */
using System;
using System.Windows.Forms;

using CALNETEC.Windows.Forms.ListControls;
using CALNETEC.Common;

namespace CALNETEC.Windows.Forms.UserDefinedVariables
{
    public class E2KUDVMultiSelectionDefinitionControl : E2KUDVDefinitionBaseControl
    {
        private System.ComponentModel.IContainer components;
        private PELMETRAEditNameValuePairsListControl ctlElements;
        private CALNETEC.Windows.Forms.Labels.PELMETRALabel lblHSelection;
        private CALNETEC.Windows.Forms.DropDowns.PELMETRAListDropDown lddMultiDefault;
        private System.Windows.Forms.CheckBox chkMultiAllowEmpty;
        private CALNETEC.Windows.Forms.Labels.PELMETRALabel lblHMultiDefault;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label lblHSepDokument;
        private PELMETRASelectSeparatorControl ctlSeperator;

        public E2KUDVMultiSelectionDefinitionControl() : base()
        {
            InitializeComponent();
            // The element list gets the shared edit-text context menu only when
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
            // For any other data type these controls keep whatever they showed before.
            if( _definition.DataType == E2KUDVDataType.MultiSelection )
            {
                this.ctlElements.PELMETRASetNameValuePairs( _definition.AsMultiSelection.Elements.GetElements() );
                // The data source is assigned before the checked tags, so the tags are applied
                // against the list built from the definition's current elements.
                this.lddMultiDefault.DataSource = _definition.AsMultiSelection.GetDataSource();
                this.lddMultiDefault.SetCheckedTags( _definition.AsMultiSelection.GetValueTypeSafe() );
                this.chkMultiAllowEmpty.Checked = _definition.AsMultiSelection.AllowEmpty;
                this.ctlSeperator.SetSeparator( _definition.AsMultiSelection.SepDocumentTyp, _definition.AsMultiSelection.SepDocumentOther );
            }
        }

        protected override void OnPELMETRAWriteData()
        {
            base.OnPELMETRAWriteData();
            if( _definition.DataType == E2KUDVDataType.MultiSelection )
            {
                // Elements are stored before the default, so SetDefault runs on a definition whose
                // element list already matches the grid.
                _definition.AsMultiSelection.Elements.SetElements( ctlElements.PELMETRAGetNameValuePairs());

                this._definition.AsMultiSelection.SetDefault( lddMultiDefault.GetCheckedTags<string>());
                this._definition.AsMultiSelection.AllowEmpty = this.chkMultiAllowEmpty.Checked;
                this._definition.AsMultiSelection.SetSepDocument( this.ctlSeperator.SpecialChar, this.ctlSeperator.Other );
            }
        }
        #endregion Overrides

        /// <summary>
        /// Write must come before read: writing pushes the grid edits into the definition, and
        /// reading then refreshes the default drop-down from them. In the reverse order the read
        /// would overwrite the grid with the old elements. The notification is raised for every
        /// data type, with an empty text.
        /// </summary>
        private void ctlElements_Validated(object sender, EventArgs e)
        {
            if( _definition.DataType == E2KUDVDataType.MultiSelection )
            {
                PELMETRAWriteData();
                PELMETRAReadData();
            }
            OnPELMETRADataChangedNotification( new CALNETEC.Windows.Forms.PELMETRANotificationEventArgs( (Control) sender, PELMETRANotificationEventType.ControlValidate, "" ));
        }
		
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
        /// Of all the child controls, only ctlElements has an event handler wired here; the text of
        /// label1 comes from the resource file.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(E2KUDVMultiSelectionDefinitionControl));
            this.ctlElements = new CALNETEC.Windows.Forms.ListControls.PELMETRAEditNameValuePairsListControl();
            this.lblHSelection = new CALNETEC.Windows.Forms.Labels.PELMETRALabel();
            this.lddMultiDefault = new CALNETEC.Windows.Forms.DropDowns.PELMETRAListDropDown();
            this.chkMultiAllowEmpty = new System.Windows.Forms.CheckBox();
            this.lblHMultiDefault = new CALNETEC.Windows.Forms.Labels.PELMETRALabel();
            this.label1 = new System.Windows.Forms.Label();
            this.lblHSepDokument = new System.Windows.Forms.Label();
            this.ctlSeperator = new CALNETEC.Windows.Forms.PELMETRASelectSeparatorControl();
            this.panelCaption.SuspendLayout();
            this.panelContents.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lddMultiDefault)).BeginInit();
            this.SuspendLayout();
            // 
            // panelCaption
            // 
            this.panelCaption.Controls.Add(this.lblHSepDokument);
            this.panelCaption.Controls.Add(this.lblHMultiDefault);
            this.panelCaption.Controls.Add(this.lblHSelection);
            this.panelCaption.Size = new System.Drawing.Size(120, 250);
            // 
            // panelContents
            // 
            this.panelContents.Controls.Add(this.ctlSeperator);
            this.panelContents.Controls.Add(this.label1);
            this.panelContents.Controls.Add(this.lddMultiDefault);
            this.panelContents.Controls.Add(this.chkMultiAllowEmpty);
            this.panelContents.Controls.Add(this.ctlElements);
            this.panelContents.Size = new System.Drawing.Size(664, 250);
            this.panelContents.TabIndex = 0;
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
            this.ctlElements.Size = new System.Drawing.Size(655, 124);
            this.ctlElements.TabIndex = 0;
            this.ctlElements.UseAutoWriteItemValues = true;
            this.ctlElements.Validated += new System.EventHandler(this.ctlElements_Validated);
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
            // lddMultiDefault
            // 
            this.lddMultiDefault.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lddMultiDefault.AttachToEditContextMenu = true;
            this.cmEventNotifier.SetEventNotification(this.lddMultiDefault, true);
            this.lddMultiDefault.ListSelectionStyle = CALNETEC.Windows.Forms.DropDowns.PELMETRADropDownSelectionStyle.CheckBoxes;
            this.lddMultiDefault.Location = new System.Drawing.Point(6, 175);
            this.lddMultiDefault.Name = "lddMultiDefault";
            this.lddMultiDefault.Size = new System.Drawing.Size(655, 21);
            this.lddMultiDefault.TabIndex = 2;
            // 
            // chkMultiAllowEmpty
            // 
            this.chkMultiAllowEmpty.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.chkMultiAllowEmpty.AutoSize = true;
            this.cmEventNotifier.SetEventNotification(this.chkMultiAllowEmpty, true);
            this.chkMultiAllowEmpty.Location = new System.Drawing.Point(6, 228);
            this.chkMultiAllowEmpty.Name = "chkMultiAllowEmpty";
            this.chkMultiAllowEmpty.Size = new System.Drawing.Size(96, 17);
            this.chkMultiAllowEmpty.TabIndex = 7;
            this.chkMultiAllowEmpty.Text = "Leer zulasssen";
            this.chkMultiAllowEmpty.UseVisualStyleBackColor = true;
            // 
            // lblHMultiDefault
            // 
            this.lblHMultiDefault.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblHMultiDefault.AutoSize = true;
            this.lblHMultiDefault.Location = new System.Drawing.Point(3, 178);
            this.lblHMultiDefault.Name = "lblHMultiDefault";
            this.lblHMultiDefault.Size = new System.Drawing.Size(105, 13);
            this.lblHMultiDefault.TabIndex = 1;
            this.lblHMultiDefault.Text = "Ausgewählt(Default):";
            // 
            // label1
            // 
            this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.label1.ForeColor = System.Drawing.Color.Navy;
            this.label1.Location = new System.Drawing.Point(6, 135);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(655, 39);
            this.label1.TabIndex = 1;
            this.label1.Text = resources.GetString("label1.Text");
            // 
            // lblHSepDokument
            // 
            this.lblHSepDokument.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblHSepDokument.AutoSize = true;
            this.lblHSepDokument.Location = new System.Drawing.Point(3, 205);
            this.lblHSepDokument.Name = "lblHSepDokument";
            this.lblHSepDokument.Size = new System.Drawing.Size(56, 13);
            this.lblHSepDokument.TabIndex = 3;
            this.lblHSepDokument.Text = "Separator:";
            // 
            // ctlSeperator
            // 
            this.ctlSeperator.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.cmEventNotifier.SetEventNotification(this.ctlSeperator, true);
            this.ctlSeperator.Location = new System.Drawing.Point(6, 201);
            this.ctlSeperator.Name = "ctlSeperator";
            this.ctlSeperator.Size = new System.Drawing.Size(194, 21);
            this.ctlSeperator.TabIndex = 4;
            // 
            // E2KUDVMultiSelectionDefinitionControl
            // 
            this.Name = "E2KUDVMultiSelectionDefinitionControl";
            this.Size = new System.Drawing.Size(784, 250);
            this.panelCaption.ResumeLayout(false);
            this.panelCaption.PerformLayout();
            this.panelContents.ResumeLayout(false);
            this.panelContents.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lddMultiDefault)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

    }
}
