/*
 * Splits a data control into a left caption panel and a content panel that fills the rest.
 * CaptionWidth sets the caption panel's width and is serialized only when it differs from
 * GetDefaultCaptionWidth. Both panel types fix their own Dock and hide it from the property grid
 * and designer serialization. The designer enables design mode on each panel so controls can be
 * dropped into them.
 */
using CALNETEC.Common;
using CALNETEC.Windows.Forms.Panels;
using System.ComponentModel;
using System.Windows.Forms.Design;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms.Container
{
    [Designer(typeof(PELMETRASplitDataContainerDesigner))]
    public class PELMETRASplitDataContainer : PELMETRADataControl
    {
        public PELMETRASplitPanelCaption panelCaption;
        public PELMETRASplitPanelContent panelContent;

        /// <summary>
        /// Starts at 150 even if a derived class returns another default, in which case
        /// ShouldSerializeCaptionWidth reports true from the start.
        /// </summary>
        int _captionWidth = 150;

        /// <summary>
        /// Override to change the default that serialization and reset compare against.
        /// </summary>
        protected virtual int GetDefaultCaptionWidth()
        {
            return 150;
        }

        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [System.ComponentModel.Category("PELMETRADataControl")]
        public int CaptionWidth
        {
            get => _captionWidth;
            set
            {
                _captionWidth = value;
                // Written straight to the panel width, with no range check.
                panelCaption.Width = value;
            }
        }
        /// <summary>
        /// Matched by name by the WinForms designer to decide whether to write CaptionWidth and how
        /// to reset it.
        /// </summary>
        private bool ShouldSerializeCaptionWidth()
        {
            return CaptionWidth != GetDefaultCaptionWidth();
        }
        private void ResetCaptionWidth()
        {
            CaptionWidth = GetDefaultCaptionWidth();
        }

        /// <summary>
        /// Content visibility makes the designer serialize the panel's own properties rather than
        /// the reference.
        /// </summary>
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [System.ComponentModel.Category("PELMETRADataControl")]
        public PELMETRASplitPanelCaption PanelCaption => panelCaption;

        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [System.ComponentModel.Category("PELMETRADataControl")]
        public PELMETRASplitPanelContent PanelContent => panelContent;


        public PELMETRASplitDataContainer()
        {

            InitializeComponent();
        }

        /// <summary>
        /// The content panel is added before the caption panel, so the caption, further back in
        /// z-order, docks left first and the content fills what remains.
        /// </summary>
        void InitializeComponent()
        {
            this.panelContent = new PELMETRASplitPanelContent();
            this.panelCaption = new PELMETRASplitPanelCaption();
            base.SuspendLayout();
            // 
            // panelContents
            // 
            this.panelContent.Dock = DockStyle.Fill;
            this.panelContent.Location = new System.Drawing.Point(150, 0);
            this.panelContent.Name = "panelContents";
            this.panelContent.Size = new System.Drawing.Size(393, 182);
            this.panelContent.TabIndex = 3;
            // 
            // panelCaption
            // 
            this.panelCaption.Dock = DockStyle.Left;
            this.panelCaption.Location = new System.Drawing.Point(0, 0);
            this.panelCaption.Name = "panelCaption";
            this.panelCaption.Padding = new Padding(0, 0, 1, 0);
            this.panelCaption.Size = new System.Drawing.Size(150, 182);
            this.panelCaption.TabIndex = 2;

            this.Controls.Add(this.panelContent);
            this.Controls.Add(this.panelCaption);
            this.Name = "PELMETRASplitDataContainer";
            this.Size = new System.Drawing.Size(543, 182);
            this.ResumeLayout(false);

        }


    }

    public class PELMETRASplitPanelCaption : PELMETRAPanel
    {
        public PELMETRASplitPanelCaption()
        {
            this.Dock = DockStyle.Left;
        }


        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override DockStyle Dock
        {
            get => base.Dock;
            set => base.Dock = value;
        }
    }

    public class PELMETRASplitPanelContent : PELMETRAPanel
    {
        public PELMETRASplitPanelContent()
        {
            this.Dock = DockStyle.Fill;
        }


        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override DockStyle Dock
        {
            get => base.Dock;
            set => base.Dock = value;
        }
    }

    public class PELMETRASplitDataContainerDesigner : ParentControlDesigner
    {
        public override void Initialize(IComponent component)
        {
            base.Initialize(component);
            if (this.Control is PELMETRASplitDataContainer c)
            {
                // The names given here are the ones under which the designer exposes and
                // serializes each panel.
                this.EnableDesignMode(c.panelContent, "panelContents");
                this.EnableDesignMode(c.panelCaption, "panelCaption");
            }
        }
    }
}
