/*
 * Builds a two-part control: a caption label, which can show an image, sits in the inherited
 * caption panel, and a control supplied by the caller fills the inherited content panel. The
 * parameterless constructor creates the label and lays out the panels. The caption overload sizes
 * the caption panel, sets the label and adds the content control. The padding overload then
 * applies padding and resizes.
 */
using CALNETEC.Windows.Forms.Labels;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;

namespace CALNETEC.Windows.Forms
    {
    public class PELMETRASplitDataControlWL : PELMETRASplitDataControl
        {

        protected PELMETRALabel lblCaption;
        private IContainer components = null;
        [Browsable(true)]
        [Category("PELMETRASplitDataControl")]
        public PELMETRALabel LabelCaption
            {
            get
                {
                return lblCaption;
                }
            }

        /// <summary>
        /// Docks the control inside the content panel. With Top docking, the whole control's height
        /// is set to fit it. For example, a 20-pixel control with zero caption padding and Padding
        /// 1 on each side gives 20 + 0 + 2 + 1 = 23.
        /// </summary>
        public Control AddContentControl(Control yControl, DockStyle yDockStyle = DockStyle.Fill)
            {
            yControl.Dock = yDockStyle;
            panelContents.Controls.Add(yControl);
            if (yDockStyle == DockStyle.Top)
                this.Height = yControl.Height + panelCaption.Padding.Vertical + Padding.Vertical + 1;
            return yControl;
            }

        public PELMETRASplitDataControlWL(string yCaption, string yImageKeyName, int yCaptionWidth, Control yControl, DockStyle yDockStyle, Padding yPadding)
            : this(yCaption, yImageKeyName, yCaptionWidth, yControl, yDockStyle)
            {
            Padding = yPadding;
            // The height is recomputed because the chained constructor measured it before this
            // padding was set.
            if (yDockStyle == DockStyle.Top)
                this.Height = yControl.Height + panelCaption.Padding.Vertical + Padding.Vertical + 1;
            }
        public PELMETRASplitDataControlWL(string yCaption, string yImageKeyName, int yCaptionWidth, Control yControl, DockStyle yDockStyle=DockStyle.Fill)
            : this()
            {

            panelCaption.Width = yCaptionWidth;

            // An image with no caption text is centred. Otherwise the label widens to respect the
            // image and aligns left.
            if (yCaption == "" && yImageKeyName != "")
                lblCaption.PELMETRASetImageAndText(yImageKeyName, yCaption, ContentAlignment.MiddleCenter);
            else
                {
                lblCaption.AutoWidthRespectImage = true;
                lblCaption.PELMETRASetImageAndText(yImageKeyName, yCaption, ContentAlignment.MiddleLeft);
                }

            AddContentControl(yControl, yDockStyle);
            }


        public PELMETRASplitDataControlWL()
            {
            InitializeComponent();
            }

        #region Component Designer generated code

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
            {
            if (disposing && (components != null))
                {
                components.Dispose();
                }
            base.Dispose(disposing);
            }

        private void InitializeComponent()
            {
			this.lblCaption = new CALNETEC.Windows.Forms.Labels.PELMETRALabel();
			this.panelCaption.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
			this.SuspendLayout();
			// 
			// panelCaption
			// 
			this.panelCaption.Controls.Add(this.lblCaption);
			this.panelCaption.Location = new System.Drawing.Point(1, 1);
			this.panelCaption.Size = new System.Drawing.Size(100, 50);
			// 
			// panelContents
			// 
			this.panelContents.Location = new System.Drawing.Point(101, 1);
			this.panelContents.Size = new System.Drawing.Size(295, 50);
			// 
			// lblCaption
			// 
			this.lblCaption.Dock = System.Windows.Forms.DockStyle.Top;
			this.lblCaption.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.lblCaption.Location = new System.Drawing.Point(0, 0);
			this.lblCaption.Name = "lblCaption";
			this.lblCaption.Size = new System.Drawing.Size(99, 22);
			this.lblCaption.TabIndex = 1;
			this.lblCaption.Text = "<Caption>";
			this.lblCaption.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// PELMETRASplitLabeledDataControl
			// 
			this.Name = "PELMETRASplitLabeledDataControl";
			this.Padding = new System.Windows.Forms.Padding(1);
			this.Size = new System.Drawing.Size(397, 52);
			this.panelCaption.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
			this.ResumeLayout(false);

            }
        #endregion

        }
    }
