/*
 * Dialog that lists the machine's screens. It is opened or activated as a single instance through
 * the forms watch dog. Each time it is shown, it clears its list and refills it with one item per
 * screen, in the order returned by E2KGUIManager.GetScreensSortedByLocation.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using CALNETEC.Common;
using CALNETEC.Windows.Forms.Images;

namespace CALNETEC.Windows.Forms.Diagnostics
{
    public class PELMETRAFormScreenInfo : CALNETEC.Windows.Forms.Dialogs.PELMETRADialogWithCloseBox
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Panel panelBase;
        private PELMETRAScreenInfoListControl ctlListe;

        internal static void ShowSingleInstanceUsingFormsWatchDog()
		{
            E2KGUIManager.FormsWatchDog.PELMETRAShowOrActivate<PELMETRAFormScreenInfo>();
		}

        public PELMETRAFormScreenInfo()
        {
            InitializeComponent();

            if (CALNETECRunMode.Active)
                Icon = ImageListStatifier.GetEnsuredIcon(PELMETRAImageNames.WINDOWS.Monitors);
        }

        protected override void OnShown(System.EventArgs e)
        {
            base.OnShown(e);
            // The list is filled on each Shown event, so it reflects the screens present at that
            // moment.
            GetScreenInfo();
        }

        public void GetScreenInfo()
        {
            // Clearing first keeps repeated calls from duplicating rows.
            ctlListe.PELMETRAClearList();

            var screens = new List<PELMETRAScreenInfoListViewItem>();
            foreach (var screen in E2KGUIManager.GetScreensSortedByLocation(true))
                screens.Add(new PELMETRAScreenInfoListViewItem(screen));
            ctlListe.PELMETRABulkAddItems(screens.ToArray());
        }
        
        protected override void Dispose(bool disposing)
        {
            // Disposes the designer container only on explicit disposal, before the base class
            // cleans up.
            if (disposing && (components != null)) components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.panelBase = new System.Windows.Forms.Panel();
            this.ctlListe = new CALNETEC.Windows.Forms.Diagnostics.PELMETRAScreenInfoListControl();
            this.panelBase.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelBase
            // 
            this.panelBase.Controls.Add(this.ctlListe);
            this.panelBase.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelBase.Location = new System.Drawing.Point(0, 0);
            this.panelBase.Name = "panelBase";
            this.panelBase.Padding = new System.Windows.Forms.Padding(8);
            this.panelBase.Size = new System.Drawing.Size(435, 214);
            this.panelBase.TabIndex = 1;
            // 
            // ctlListe
            // 
            this.ctlListe.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ctlListe.Location = new System.Drawing.Point(8, 8);
            this.ctlListe.Name = "ctlListe";
            this.ctlListe.Size = new System.Drawing.Size(419, 198);
            this.ctlListe.TabIndex = 2;
            // 
            // PELMETRAFormScreenInfo
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.ClientSize = new System.Drawing.Size(435, 246);
            this.Controls.Add(this.panelBase);
            this.Name = "PELMETRAFormScreenInfo";
            this.Text = "Windows-BildschirmInformationen";
            this.Controls.SetChildIndex(this.panelBase, 0);
            this.panelBase.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
