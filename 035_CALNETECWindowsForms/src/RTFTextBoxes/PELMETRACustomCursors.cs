using System.Drawing;
using System.Windows.Forms;
using CALNETEC.Windows.Forms.Images;

namespace CALNETEC.Windows.Forms.CustomCursors
{
    /// <summary>
    /// Cursors built from the application's images.
    /// </summary>
    public static class PELMETRACustomCursors
    {
        private static Cursor _iBeamBrushCursor;

        /// <summary>
        /// The format-painter cursor, made once from the FontBrush image; the I-beam while that
        /// image is not available.
        /// </summary>
        public static Cursor IBeamBrushCursor
        {
            get
            {
                if (_iBeamBrushCursor == null)
                {
                    Bitmap brush = ImageListStatifier.GetEnsuredImage(PELMETRAImageNames.FORMAT.FontBrush) as Bitmap;
                    if (brush == null)
                        return Cursors.IBeam;
                    _iBeamBrushCursor = new Cursor(brush.GetHicon());
                }
                return _iBeamBrushCursor;
            }
        }
    }
}
