/*
 * A list drop-down that shows an icon in a label docked beside its text. Each time the text is
 * rebuilt, it raises an event carrying the selected item's tag and shows the image for the
 * returned key path. It clears the icon when there is no tag or no handler marked the event
 * handled. The side the icon sits on also sets how far the popup is indented.
 */
using System.Windows.Forms;
using System.Drawing;

namespace CALNETEC.Windows.Forms.DropDowns
{
    public class PELMETRAIconedListDropDown : PELMETRAListDropDown
    {
        private bool _imageRightAligned = false;
        private Label lblImage;

        private void SetImage(System.Drawing.Image yImage)
        {
            this.lblImage.Image = yImage;
        }

        /// <summary>
        /// With the icon on the left, the popup is indented by the label width minus 2, e.g. 18 - 2
        /// = 16 with the designer width; on the right there is no indent.
        /// </summary>
        protected override int GetDefaultDropDownFormPopupPositionIndent()
        {
            if (this._imageRightAligned)
            {
                return 0;
            }
            else
            {
                return this.lblImage.Width - 2;
            }
        }

        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.DefaultValue(false),]
        [System.ComponentModel.Category("PELMETRADropDown")]
        [System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Visible)]
        public bool ImageRightAligned
        {
            get
            {
                return this._imageRightAligned;
            }
            set
            {
                this._imageRightAligned = value;

                // Docking the label moves the icon to the chosen side; the field is stored first
                // so the popup indent reads the new value.
                if (this._imageRightAligned)
                {
                    this.lblImage.Dock = DockStyle.Right;
                }
                else
                {
                    this.lblImage.Dock = DockStyle.Left;
                }
            }
        }

        /// <summary>
        /// The icon is updated as a side effect before the base text is returned, keeping icon and
        /// text in step.
        /// </summary>
        protected override string BuildText()
        {
            object vTag = this.GetSelectedItemTag();

            if (vTag != null)
            {
                PELMETRAGetImageKeyPathEventArgs vE = new PELMETRAGetImageKeyPathEventArgs(vTag);
                this.RaisePELMETRAGetListViewImageKeyPath(this, vE);

                // An unhandled event means no key path was supplied, so the icon is cleared rather
                // than left from the previous selection.
                if (vE.Handled)
                {
                    this.SetImage(ImageListStatifier.GetEnsuredImage(vE.ImageKeyPath));
                }
                else
                {
                    this.SetImage(null);
                }
            }
            else
            {
                this.SetImage(null);
            }

            return base.BuildText();
        }

        public PELMETRAIconedListDropDown()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// The label starts docked left at 18 pixels wide, matching the false default of
        /// ImageRightAligned.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PELMETRAIconedListDropDown));
            this.lblImage = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.SuspendLayout();
            // lblImage
            this.lblImage.BackColor = System.Drawing.Color.Transparent;
            this.lblImage.Dock = System.Windows.Forms.DockStyle.Left;
            this.lblImage.Image = ((System.Drawing.Image)(resources.GetObject("lblImage.Image")));
            this.lblImage.Location = new System.Drawing.Point(0, 0);
            this.lblImage.Name = "lblImage";
            this.lblImage.Padding = new System.Windows.Forms.Padding(0, 2, 0, 0);
            this.lblImage.Size = new System.Drawing.Size(18, 21);
            this.lblImage.TabIndex = 1;
            // PELMETRAIconListDropDown
            this.Controls.Add(this.lblImage);
            this.Name = "PELMETRAIconListDropDown";
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
