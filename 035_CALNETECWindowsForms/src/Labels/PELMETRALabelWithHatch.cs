/*
 * Paints a hatch pattern band into a label's background after the base background has been drawn.
 * A HatchBrush fills the band in HatchColor, or in ForeColor when HatchColor is empty, over
 * BackColor. HatchTexture is the switch: while it is None nothing is hatched. The pattern comes
 * from HatchStyle or from either PELMETRASetHatchStyle overload, and the setters of HatchTexture,
 * HatchStyle and HatchColor call Invalidate so the next paint uses the new value. With
 * left-aligned text and ExcludeTextFromHatch on, the band is placed after the text.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using CALNETEC.Windows.Forms.Controls;

namespace CALNETEC.Windows.Forms.Labels
{
    public class PELMETRALabelWithHatch : PELMETRALabel
    {
        #region member variables
        /// <summary>
        /// None turns hatching off. In the paint code any other value only switches it on, because
        /// the pattern itself is read from _hatchStyle.
        /// </summary>
        private PELMETRAHatchTextureStyle _hatchTexture = PELMETRAHatchTextureStyle.None;
        private HatchStyle _hatchStyle = HatchStyle.Percent20;
        private Color _hatchColor = Color.Empty;
        private int _hatchHeight = 6;
        private bool _excludeTextFromHatch = true;

        #endregion

        /// <summary>
        /// These virtual defaults let a subclass change what counts as unchanged: the
        /// ShouldSerialize and Reset methods below compare against them rather than against the
        /// field initializers.
        /// </summary>
        protected virtual int GetDefaultHatchHeight()
        {
            return 6;
        }

        protected virtual Color GetDefaultHatchColor()
        {
            return Color.Empty;
        }
        #region public interface
        
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(PELMETRAHatchTextureStyle.None)]
        [System.ComponentModel.Category("PELMETRALabel.Hatch")]
        public PELMETRAHatchTextureStyle HatchTexture
        {
            get { return _hatchTexture; }
            set { _hatchTexture = value; Invalidate(); }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public HatchStyle HatchStyle
        {
            get { return _hatchStyle; }
            set { _hatchStyle = value; Invalidate(); }
        }

        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(true)]
        [System.ComponentModel.Category("PELMETRALabel.Hatch")]
        [Description("Default: true,soll der Hatch erst hinterm text beginnen!")]
        public Boolean ExcludeTextFromHatch
        {
            get { return _excludeTextFromHatch; }
            set { _excludeTextFromHatch = value; }
        }

        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [System.ComponentModel.Category("PELMETRALabel.Hatch")]
        [Description("Default: Color.Empty,Fallback auf ForeColor, wenn == Color.Empty!")]
        public Color HatchColor
        {
            get { return _hatchColor; }
            set { _hatchColor = value; Invalidate(); }
        }

        /// <summary>
        /// Designer hooks found by name: HatchColor is written to designer code only when it
        /// differs from GetDefaultHatchColor, and Reset returns it to that value.
        /// </summary>
        private Boolean ShouldSerializeHatchColor() { return this.HatchColor != this.GetDefaultHatchColor(); }
        private void ResetHatchColor() { this.HatchColor = this.GetDefaultHatchColor(); }


        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [System.ComponentModel.Category("PELMETRALabel.Hatch")]
        public Int32 HatchHeight
        {
            get { return _hatchHeight; }
            set { _hatchHeight = value; }
        }

        private Boolean ShouldSerializeHatchHeight() { return this.HatchHeight != this.GetDefaultHatchHeight(); }
        private void ResetHatchHeight() { this.HatchHeight = this.GetDefaultHatchHeight(); }

        public void PELMETRASetHatchStyle(HatchStyle yStyle)
        {
            _hatchStyle = yStyle;
            Invalidate();
        }

        /// <summary>
        /// Sets style and colour together with a single Invalidate. Passing Color.Empty makes the
        /// hatch fall back to ForeColor again.
        /// </summary>
        public void PELMETRASetHatchStyle(HatchStyle yStyle, Color yHatchColor)
        {
            _hatchStyle = yStyle;
            _hatchColor = yHatchColor;
            Invalidate();
        }
        #endregion

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            base.OnPaintBackground(e);

            if (_hatchTexture != PELMETRAHatchTextureStyle.None)
            {
                PELMETRAHatchTextureStyle yStyle = _hatchTexture;
                HatchStyle yHatchStyle = _hatchStyle;
                // Color.Empty means no colour has been chosen, so the label's text colour is used
                // instead.
                Color yHatchColor = (this.HatchColor == Color.Empty) ? this.ForeColor : this.HatchColor;

                // The rectangle starts with zero position and size. Only the left-aligned,
                // text-excluding branch below gives it bounds.
                Rectangle yRectangle=new System.Drawing.Rectangle();
                if (_excludeTextFromHatch)
                {
                    if (TextAlign == ContentAlignment.TopLeft || TextAlign == ContentAlignment.MiddleLeft || TextAlign == ContentAlignment.BottomLeft)
                    {
                        Int32 HatchHeight = 6;
                        // The band starts 2 px past the length that
                        // GetLengthWhenAutoWidthRespectImage reports for the left padding, and
                        // ends 4 px before the right padding. Example: Height 20, Width 120,
                        // horizontal padding 4 and a reported length of 50 give X 52, Y (20-6)/2+2
                        // = 9, height 6 and width 120-4-52-4 = 60.
                        yRectangle.X = this.GetLengthWhenAutoWidthRespectImage(this.PaddingEffective.Left) + 2;
                        yRectangle.Y = (this.Height - HatchHeight) / 2 + 2;
                        yRectangle.Height = HatchHeight;
                        yRectangle.Width = this.Width - this.PaddingEffective.Horizontal - yRectangle.X - 4;
                    }
                }

                // The brush holds a GDI+ resource, so the using block disposes it right after the
                // single fill. Cells between the hatch lines take BackColor.
                using (Brush TextureBrush = new HatchBrush(yHatchStyle, yHatchColor, this.BackColor))
                {
                    e.Graphics.FillRectangle(TextureBrush, yRectangle);
                }

            }
        }
    }

}
