/*
 * A Label that draws a one-pixel horizontal line across its vertical middle, on top of its normal
 * background, in a configurable colour.
 */
using System.Drawing;
using System.Windows.Forms;
using CALNETEC.Windows.Forms.Labels;
using CALNETEC.Common;
using System.ComponentModel;

namespace CALNETEC.Windows.Forms.Panels
{
   #region PELMETRAFlowLayoutSpacerLine

   public class PELMETRAFlowLayoutSpacerLine : Label
   {
      #region members

      private Color _spacerLineColor = SystemColors.ControlDark;

      #endregion members
   
      #region properties

      [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
      public Color SpacerLineColor
      {
         get { return this._spacerLineColor; }
         // Invalidate forces a repaint so a colour change shows immediately.
         set { this._spacerLineColor = value; this.Invalidate(); }
      }

      #endregion properties

      #region OnPaint

      protected override void OnPaintBackground(PaintEventArgs e)
      {
         base.OnPaintBackground(e);

         using (Pen p = new Pen(this._spacerLineColor))
         {
            int xBeg = this.ClientRectangle.X;
            // Integer division, so a height of 21 places the line at y = 10; the line spans the
            // full client width.
            int y = this.ClientRectangle.Height / 2;
            int xEnd = this.ClientRectangle.Width;
            e.Graphics.DrawLine(p, xBeg, y, xEnd, y);
         }
      }


      #endregion OnPaint
   }

   #endregion PELMETRAFlowLayoutSpacerLine
}
