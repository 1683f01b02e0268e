/*
 * A data control split into a caption panel docked on the left and a contents panel filling the
 * rest. The constructor builds both panels, and the read-only PanelCaption and PanelContents
 * properties hand them out so callers can fill them.
 */
using System.ComponentModel;
using System.Windows.Forms;
using CALNETEC.Windows.Forms.Panels;

namespace CALNETEC.Windows.Forms
{
    /// <summary>
    /// Zeigt ein DataControl mit einer Beschriftung (links, panelCaption) und dem Inhalt (panelContents)
    /// </summary>
    public class PELMETRASplitDataControl : PELMETRADataControl
    {
        protected PELMETRAPanel panelCaption;
        protected PELMETRAPanel panelContents;

        [Browsable(true)]
        [Category(@"PELMETRADataControl")]
        public PELMETRAPanel PanelCaption
        {
            get
            {
                return panelCaption;
            }
        }

        [Browsable(true)]
        [Category(@"PELMETRADataControl")]
        public PELMETRAPanel PanelContents
        {
            get
            {
                return panelContents;
            }
        }

        public PELMETRASplitDataControl()
            : base()
        {
            InitializeComponent();
        }

        #region Component Designer generated code

        /// <summary>
        /// Contents is added before caption. WinForms docks in reverse z-order, so the caption
        /// takes its 100-pixel left strip first, and the Fill panel gets the remaining 297 of the
        /// 397 pixels.
        /// </summary>
        private void InitializeComponent()
        {
            this.panelCaption = new CALNETEC.Windows.Forms.Panels.PELMETRAPanel();
            this.panelContents = new CALNETEC.Windows.Forms.Panels.PELMETRAPanel();
            this.SuspendLayout();
            //
            // panelCaption
            //
            this.panelCaption.Dock = DockStyle.Left;
            this.panelCaption.Location = new System.Drawing.Point(0, 0);
            this.panelCaption.Name = "panelCaption";
            this.panelCaption.Size = new System.Drawing.Size(100, 50);
            this.panelCaption.TabIndex = 0;
            //
            // panelContents
            //
            this.panelContents.Dock = DockStyle.Fill;
            this.panelContents.Location = new System.Drawing.Point(100, 0);
            this.panelContents.Name = "panelContents";
            this.panelContents.Size = new System.Drawing.Size(297, 50);
            this.panelContents.TabIndex = 1;
            //
            // PELMETRASplitDataControl
            //
            this.Controls.Add(this.panelContents);
            this.Controls.Add(this.panelCaption);
            this.Name = "PELMETRASplitDataControl";
            this.Size = new System.Drawing.Size(397, 50);
            this.ResumeLayout(false);
        }
        #endregion
    }
}
