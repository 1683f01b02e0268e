/*
 * Edits the group-specific settings of a user-defined variable definition: the expanded and
 * visible flags, the pre-merge flag and an initial tag name. The base class reads or writes its
 * shared fields first; then this class copies the group fields between `_definition` and its
 * controls. Both overrides do nothing beyond the base part unless the definition's data type is
 * Group.
 */
using System.Windows.Forms;
using CALNETEC.Windows.Forms.Labels;
using CALNETEC.Windows.Forms.TextBoxes;
using CALNETEC.Common;

//#CC082010001

namespace CALNETEC.Windows.Forms.UserDefinedVariables
{
    public class E2KUDVGroupDefinitionControl : E2KUDVDefinitionBaseControl
    {
        #region Variables + Constructors
        private System.ComponentModel.IContainer components;
        private CheckBox chkExpandiert;
        private PELMETRALabel lblHGroupState;
        private PELMETRALabel lblHGroupVisible;
        private CheckBox chkVisible;
        private PELMETRASingleLineTextPopupControl mtxtInitialVisible;
        private PELMETRALabel lblHInitialVisible;
        private CheckBox chkPreMerge;

        public E2KUDVGroupDefinitionControl()
        {
            InitializeComponent();
            // Only when `CALNETECRunMode.Active` is true, the shared `ctxUDVEditText` menu is
            // hooked to the initial-value control and also handed to that control's popup editor
            // form.
            if (CALNETECRunMode.Active)
            {
                this.ctxUDVEditText.PELMETRASetContextMenuStripAndTrapEvents(this.mtxtInitialVisible, true);
                this.mtxtInitialVisible.MTXEditorFormContextMenuStrip = this.ctxUDVEditText;
            }
        }
        #endregion

        #region Daten ins Control Übertragen bzw. von diesem Übernehmen
        protected override void OnPELMETRAReadData()
        {
            base.OnPELMETRAReadData();
            // The guard keeps `AsGroup` from being used when the definition holds another data
            // type.
            if (_definition.DataType == E2KUDVDataType.Group)
            {
                this.chkExpandiert.Checked = _definition.AsGroup.Expanded;
                this.chkVisible.Checked = _definition.AsGroup.Visible;
                // `PreMerge` and `InitialTagName` are stored on the definition itself, not on its
                // `AsGroup` part.
                this.chkPreMerge.Checked = _definition.PreMerge;
                this.mtxtInitialVisible.MultiLineText = _definition.InitialTagName;
            }
        }

        protected override void OnPELMETRAWriteData()
        {
            base.OnPELMETRAWriteData();
            if (_definition.DataType == E2KUDVDataType.Group)
            {
                _definition.AsGroup.Expanded = this.chkExpandiert.Checked;
                _definition.AsGroup.Visible = this.chkVisible.Checked;
                _definition.PreMerge = this.chkPreMerge.Checked;
                // The text is stored exactly as entered, with no trimming, unlike the multi-line
                // text control.
                _definition.InitialTagName = mtxtInitialVisible.MultiLineText;
            }
        }
        #endregion

        #region Designer generated code
        /// <summary>
        /// Disposes the designer `components` container only on an explicit dispose, then lets the
        /// base class release its own resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        
        private void InitializeComponent()
        {
            this.chkExpandiert = new System.Windows.Forms.CheckBox();
            this.lblHGroupState = new CALNETEC.Windows.Forms.Labels.PELMETRALabel();
            this.lblHGroupVisible = new CALNETEC.Windows.Forms.Labels.PELMETRALabel();
            this.chkVisible = new System.Windows.Forms.CheckBox();
            this.lblHInitialVisible = new CALNETEC.Windows.Forms.Labels.PELMETRALabel();
            this.mtxtInitialVisible = new CALNETEC.Windows.Forms.TextBoxes.PELMETRASingleLineTextPopupControl();
            this.chkPreMerge = new System.Windows.Forms.CheckBox();
            this.panelCaption.SuspendLayout();
            this.panelContents.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // panelCaption
            // 
            this.panelCaption.Controls.Add(this.lblHGroupVisible);
            this.panelCaption.Controls.Add(this.lblHGroupState);
            this.panelCaption.Size = new System.Drawing.Size(120, 59);
            // 
            // panelContents
            // 
            this.panelContents.Controls.Add(this.chkPreMerge);
            this.panelContents.Controls.Add(this.mtxtInitialVisible);
            this.panelContents.Controls.Add(this.lblHInitialVisible);
            this.panelContents.Controls.Add(this.chkVisible);
            this.panelContents.Controls.Add(this.chkExpandiert);
            this.panelContents.Size = new System.Drawing.Size(517, 59);
            // 
            // chkExpandiert
            // 
            this.chkExpandiert.AutoSize = true;
            this.chkExpandiert.Location = new System.Drawing.Point(6, 5);
            this.chkExpandiert.Name = "chkExpandiert";
            this.chkExpandiert.Size = new System.Drawing.Size(76, 17);
            this.chkExpandiert.TabIndex = 0;
            this.chkExpandiert.Text = "Expandiert";
            this.chkExpandiert.UseVisualStyleBackColor = true;
            // 
            // lblHGroupState
            // 
            this.lblHGroupState.AutoSize = true;
            this.lblHGroupState.Location = new System.Drawing.Point(3, 6);
            this.lblHGroupState.Name = "lblHGroupState";
            this.lblHGroupState.Size = new System.Drawing.Size(40, 13);
            this.lblHGroupState.TabIndex = 1;
            this.lblHGroupState.Text = "Status:";
            // 
            // lblHGroupVisible
            // 
            this.lblHGroupVisible.AutoSize = true;
            this.lblHGroupVisible.Location = new System.Drawing.Point(3, 32);
            this.lblHGroupVisible.Name = "lblHGroupVisible";
            this.lblHGroupVisible.Size = new System.Drawing.Size(49, 13);
            this.lblHGroupVisible.TabIndex = 2;
            this.lblHGroupVisible.Text = "Sichtbar:";
            // 
            // chkVisible
            // 
            this.chkVisible.AutoSize = true;
            this.chkVisible.Location = new System.Drawing.Point(6, 31);
            this.chkVisible.Name = "chkVisible";
            this.chkVisible.Size = new System.Drawing.Size(65, 17);
            this.chkVisible.TabIndex = 2;
            this.chkVisible.Text = "Sichtbar";
            this.chkVisible.UseVisualStyleBackColor = true;
            // 
            // lblHInitialVisible
            // 
            this.lblHInitialVisible.AutoSize = true;
            this.lblHInitialVisible.Location = new System.Drawing.Point(88, 32);
            this.lblHInitialVisible.Name = "lblHInitialVisible";
            this.lblHInitialVisible.Size = new System.Drawing.Size(54, 13);
            this.lblHInitialVisible.TabIndex = 3;
            this.lblHInitialVisible.Text = "Initialwert:";
            // 
            // mtxtInitialVisible
            // 
            this.mtxtInitialVisible.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right));
            this.cmEventNotifier.SetEventNotification(this.mtxtInitialVisible, true);
            this.mtxtInitialVisible.Location = new System.Drawing.Point(148, 29);
            this.mtxtInitialVisible.Name = "mtxtInitialVisible";
            this.mtxtInitialVisible.PromptText = "<Initial Tag-Name oder ProcessCode>";
            this.mtxtInitialVisible.Size = new System.Drawing.Size(362, 20);
            this.mtxtInitialVisible.TabIndex = 4;
            // 
            // chkPreMerge
            // 
            this.chkPreMerge.AutoSize = true;
            this.cmEventNotifier.SetEventNotification(this.chkPreMerge, true);
            this.chkPreMerge.Location = new System.Drawing.Point(91, 5);
            this.chkPreMerge.Name = "chkPreMerge";
            this.chkPreMerge.Size = new System.Drawing.Size(75, 17);
            this.chkPreMerge.TabIndex = 1;
            this.chkPreMerge.Text = "Pre-Merge";
            this.chkPreMerge.UseVisualStyleBackColor = true;
            // 
            // E2KUDVGroupDefinitionControl
            // 
            this.Name = "E2KUDVGroupDefinitionControl";
            this.Size = new System.Drawing.Size(637, 59);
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
