/*
 * Hosts a settings control that fills the dialog body and lets the user customize a bottom
 * navigation control. The public constructor binds that settings control to the navigation control
 * being edited. On save, the base save runs first, and then the settings control writes its data.
 * The parameterless constructor is private, so callers must supply the navigation control.
 */
using CALNETEC.Windows.Forms.Dialogs;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms.Navigation
{
    public class PELMETRABottomNavigationDialogCustomize : PELMETRADialogWithValidation
    {
        private PELMETRABottomNavigationControl _parent;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Panel panelBase;
        private PELMETRABottomNavigationSettingsControl ctlSettings;

        /// <summary>
        /// Chains to the private constructor first, so that ctlSettings exists before it is bound
        /// to yParent.
        /// </summary>
        public PELMETRABottomNavigationDialogCustomize(PELMETRABottomNavigationControl yParent) : this()
        {
            _parent = yParent;
            ctlSettings.PELMETRASetBottomNavigationControl(yParent);
        }

        private PELMETRABottomNavigationDialogCustomize()
        {
            this.InitializeComponent();
        }

        protected override void OnPELMETRAReadData()
        {
            base.OnPELMETRAReadData();
        }

        protected override void OnPELMETRASaveData()
        {
            base.OnPELMETRASaveData();
            ctlSettings.PELMETRAWriteData();
        }

        #region "Windows Form Designer generated code"

        private void InitializeComponent()
        {
            this.panelBase = new System.Windows.Forms.Panel();
            this.ctlSettings = new PELMETRABottomNavigationSettingsControl();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            this.panelBase.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelBase
            // 
            this.panelBase.Controls.Add(this.ctlSettings);
            this.panelBase.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelBase.Location = new System.Drawing.Point(0, 0);
            this.panelBase.Name = "panelBase";
            this.panelBase.Size = new System.Drawing.Size(684, 489);
            this.panelBase.TabIndex = 0;
            // 
            // ctlSettings
            // 
            this.ctlSettings.Dock = System.Windows.Forms.DockStyle.Fill;
            this.cmEventNotifier.SetEventNotification(this.ctlSettings, true);
            this.ctlSettings.Location = new System.Drawing.Point(0, 0);
            this.ctlSettings.Name = "ctlSettings";
            this.ctlSettings.Size = new System.Drawing.Size(684, 489);
            this.ctlSettings.TabIndex = 0;
            // 
            // PELMETRABottomNavigationDialogCustomize
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.BackColor = System.Drawing.SystemColors.Window;
            this.ClientSize = new System.Drawing.Size(684, 521);
            this.Controls.Add(this.panelBase);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.MaximizeBox = false;
            this.MessageLabelVisible = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(700, 560);
            this.Name = "PELMETRABottomNavigationDialogCustomize";
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "Navigationsbereich anpassen ...";
            this.Controls.SetChildIndex(this.panelBase, 0);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this.panelBase.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        #region "Dispose..."
        /// <summary>
        /// Disposes only the components container here and leaves the rest of the cleanup to the
        /// base dialog.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();

            base.Dispose(disposing);
        }
        #endregion
    }
}
