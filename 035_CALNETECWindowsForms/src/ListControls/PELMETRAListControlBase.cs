/*
 * Resizes the inherited list, details and status panels to fit a 679 by 393 control when
 * constructed, and releases its component container when disposed.
 */
using System.ComponentModel;

using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using CALNETEC.Common;

namespace CALNETEC.Windows.Forms.ListControls
{
    public class PELMETRAListControlBase : PELMETRAListControlBaseBase
    {
        private IContainer components;

        public PELMETRAListControlBase()
        {
            InitializeComponent();
            bool mode = CALNETECRunMode.Active;
        }

        protected override void Dispose(bool disposing)
        {
            // Managed components are released only on explicit disposal.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Layout is suspended while sizes change, so one final PerformLayout applies them. Header,
        /// filter and message panels get zero height.
        /// </summary>
        private void InitializeComponent()
        {
            panelListe.SuspendLayout();
            panelDetails.SuspendLayout();
            panelContents.SuspendLayout();
            panelDetailsIdle.SuspendLayout();
            SuspendLayout();
            panelListe.Size = new System.Drawing.Size(679, 310);
            panelDetails.Location = new System.Drawing.Point(0, 313);
            panelDetails.Size = new System.Drawing.Size(679, 80);
            panelContents.Size = new System.Drawing.Size(679, 393);
            panelHeader.Size = new System.Drawing.Size(679, 0);
            panelListFilter.Size = new System.Drawing.Size(679, 0);
            panelMessages.Size = new System.Drawing.Size(679, 0);
            pgbBusy.Size = new System.Drawing.Size(679, 4);
            splitterDetails.Location = new System.Drawing.Point(0, 310);
            splitterDetails.Size = new System.Drawing.Size(679, 3);
            base.Name = "PELMETRAListControlBase";
            base.Size = new System.Drawing.Size(679, 393);
            this.panelListe.ResumeLayout(false);
            this.panelDetails.ResumeLayout(false);
            this.panelContents.ResumeLayout(false);
            this.panelDetailsIdle.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
