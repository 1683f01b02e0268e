/*
 * Keeps the label's width fixed and fits its height to word-wrapped text. On every paint it
 * measures the text against the width inside the left and right padding. It then sets Height to
 * that text height plus the top and bottom padding and lets the base label draw.
 */
namespace CALNETEC.Windows.Forms.Labels {
    using System.ComponentModel;
    using System.Windows.Forms;
    using System.Drawing;
    using System.Security.Policy;
    using System.Runtime.Remoting.Messaging;

    public class PELMETRAAutoSizeLabel : PELMETRALabel {

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override bool AutoSize {
            get {
                return base.AutoSize;
            }
            set {
                base.AutoSize = value;
            }
        }
        /// <summary>
        /// AutoSize is switched off so the base label does not size itself; OnPaint sets the height
        /// instead.
        /// </summary>
        public PELMETRAAutoSizeLabel() {
            base.AutoSize = false;
        }
        protected override void OnPaint(PaintEventArgs e) {
        
            TextFormatFlags tff = TextFormatFlags.Default;
            tff |= TextFormatFlags.NoClipping;
            tff |=   TextFormatFlags.Default;
            tff |= TextFormatFlags.WordBreak;
                    int mw = this.Width - this.Padding.Left - this.Padding.Right;
            // The int.MaxValue height lets the measured height grow freely, so only the width
            // limits wrapping; e.g. width 100 with padding 5 and 5 wraps the text at 90 pixels.
            Size s = System.Windows.Forms.TextRenderer.MeasureText(e.Graphics, this.Text, this.Font, new Size(mw, int.MaxValue), tff);
            this.Height = s.Height + this.Padding.Top + this.Padding.Bottom;
            base.OnPaint(e);
        }


    }

}
