using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CALNETEC.Windows.Forms.Labels;

namespace CALNETEC.Windows.Forms.Colors
{
    /// <summary>
    /// Label that draws a 16-pixel swatch of DisplayColor, framed in FrameColor, at its left edge;
    /// a left padding of 22 keeps the text clear of it.
    /// </summary>
    public class PELMETRAColorLabel : PELMETRALabel
    {
        private Color _displayColor = Color.Empty;
        private Color _frameColor = Color.Gainsboro;

        [Category("PELMETRAColorLabel")]
        [DefaultValue(typeof(Color), "")]
        public Color DisplayColor
        {
            get { return _displayColor; }
            set
            {
                _displayColor = value;
                Invalidate();
            }
        }

        [Category("PELMETRAColorLabel")]
        [DefaultValue(typeof(Color), "Gainsboro")]
        public Color FrameColor
        {
            get { return _frameColor; }
            set
            {
                _frameColor = value;
                Invalidate();
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // Same place as the swatch of the colour selection label: x = 4, centred vertically.
            Rectangle swatch = new Rectangle(4, (Height - 16) / 2, 16, 16);
            using (SolidBrush brush = new SolidBrush(_displayColor))
            {
                e.Graphics.FillRectangle(brush, swatch);
            }
            using (Pen pen = new Pen(_frameColor))
            {
                e.Graphics.DrawRectangle(pen, swatch);
            }
        }
    }
}
