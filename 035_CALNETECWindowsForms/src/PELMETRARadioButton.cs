/*
 * RadioButton whose Image is loaded from ImageListStatifier by a key path; setting ImageKeyPath
 * loads the matching image at once, and disposal releases an image loaded that way.
 */
using Common = CALNETEC.Common;

#nullable enable

namespace CALNETEC.Windows.Forms
{
    public class PELMETRARadioButton : System.Windows.Forms.RadioButton
    {
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Visible)]
        [System.ComponentModel.Category("PELMETRARadioButton")]
        public string ImageKeyPath
        {
            get { return _imageKeyPath; }
            set
            {
                _imageKeyPath = value;
                RefreshImage();
            }
        }
        /// <summary>
        /// Image key in ImageListStatifier, e.g: "ImageKey"
        /// </summary>
        private string _imageKeyPath = "";

        private void RefreshImage()
        {
            Image = ImageListStatifier.GetEnsuredImage(_imageKeyPath);
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            // The image is disposed only when a key is set, so an image assigned directly through
            // Image with no key is left alone.
            if (ImageKeyPath != "" && Image != null)
            {
                Image.Dispose();
                Image = null!;
            }
        }
    }
}
