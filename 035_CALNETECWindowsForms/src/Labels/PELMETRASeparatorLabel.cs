/*
 * Draws one separator line, vertical or horizontal, on a plain Label and takes its line colour
 * from the GUI layout colour sets. The direction is chosen at paint time: docking left or right
 * forces a vertical line, docking top or bottom forces a horizontal one, and otherwise
 * PreferVerticalLine decides. Both layout-set entry points go through OnPELMETRAApplyGUILayoutSet,
 * which copies the set's Borders colour into the line colour.
 */
using CALNETEC.Windows.Forms.Controls;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms.Labels
{
    public class PELMETRASeparatorLabel : Label, IE2KGUILayoutSetAwareControl
    {
        public PELMETRASeparatorLabel(string yName)
        {
            this.Name = yName;
        }

        /// <summary>
        /// Private, so code outside the class has to give a name through the public constructor.
        /// </summary>
        private PELMETRASeparatorLabel()
        {
            this.Name = "PELMETRASeparatorLabel";

        }

        /// <summary>
        /// A narrow 7 px default width suits a vertical line; the height stays at the Label
        /// default.
        /// </summary>
        protected override Size DefaultSize
        {
            get
            {
                return new Size(7, base.DefaultSize.Height);
            }
        }

        protected virtual Color GetDefaultLineColor()
        {
            return Color.Gainsboro;

        }

        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Category("PELMETRASeparatorLabel")]
        public Color LineColor
        {
            get { return _lineColor; }
            set { _lineColor = value; }
        }

        /// <summary>
        /// Designer hooks found by name. They compare against the virtual default, so a subclass
        /// that changes the default is still serialized correctly.
        /// </summary>
        private bool ShouldSerializeLineColor()
        {
            return this.LineColor != this.GetDefaultLineColor();
        }
        private void ResetLineColor()
        {
            this.LineColor = this.GetDefaultLineColor();
        }

        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Category("PELMETRASeparatorLabel")]
        [DefaultValue(true)]
        public bool PreferVerticalLine
        {
            get { return _preferVerticalLine; }
            set { _preferVerticalLine = value; }
        }

        private bool _preferVerticalLine = true;

        private Color _lineColor = Color.Gainsboro;

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            bool drawVert = this.PreferVerticalLine;
            if (this.E2XIsDockLeftOrRight()) { drawVert = true; }
            else if (this.E2XIsDockTopOrBottom()) { drawVert = false; }

            if (drawVert)
            {
                // The vertical line sits at the horizontal middle and is inset by the top and
                // bottom padding. At the default width of 7 it lies at x 3.
                PELMETRAGraphics.DrawLine(e.Graphics, this.LineColor, this.Width / 2, base.Padding.Top, this.Width / 2, this.Height - base.Padding.Bottom);
            }
            else
            {
                PELMETRAGraphics.DrawLine(e.Graphics, this.LineColor, this.Padding.Left, this.Height / 2, this.Width - this.Padding.Right, this.Height / 2);
            }
        }

        #region IE2KGUILayoutSetAwareControl

        public void PELMETRAApplyGUILayoutSet(E2KGUILayoutSetAwareType yRefreshType)
        {
            this.OnPELMETRAApplyGUILayoutSet(yRefreshType);
        }

        public void PELMETRAApplyGUILayoutSet(E2KGUILayoutSetAwareType yRefreshType, PELMETRALabelColorSet yCS)
        {
            this.OnPELMETRAApplyGUILayoutSet(yRefreshType, yCS);
        }

        protected virtual PELMETRALabelColorSet OnE2KGUILayoutGetResposibleLayoutSet()
        {
         return E2KGUILayout.CurrentSet.CommonColors.Labels;
        }

        /// <summary>
        /// A null set is replaced by the one from OnE2KGUILayoutGetResposibleLayoutSet, and if that
        /// is also null the colour is left as it is. Otherwise the line takes the set's Borders
        /// colour and the control repaints.
        /// </summary>
        protected virtual void OnPELMETRAApplyGUILayoutSet(E2KGUILayoutSetAwareType yRefreshType, PELMETRALabelColorSet yCS = null)
        {
            if (yCS == null)
            {
                yCS = this.OnE2KGUILayoutGetResposibleLayoutSet();
            }
            if (yCS != null)
            {
                this._lineColor = yCS.Borders;
                this.Invalidate();
            }
        }

        public void PELMETRAApplyColorSet(PELMETRALabelColorSet ySet)
        {
            this._lineColor = ySet.Borders;
        }

        #endregion
    }
}
