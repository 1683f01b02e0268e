/*
 * Draws a column ruler above a linked text box and keeps itself docked there. Linking subscribes
 * to the box's size, location, font, mouse-move and text events, and places the panel so that its
 * bottom meets the box's top, with the same left edge and width. Each paint measures the box's
 * font, draws a tick every half of the measured width of "0" with a number every ten ticks, and
 * stores the text rectangle, column width and column count. XShowLimitMaxColumns uses those stored
 * values to draw a red limit line onto the text box itself, and Dispose drops the subscriptions.
 */
using CALNETEC.Windows.Forms.Panels;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms.TextBoxes
{
  public class PELMETRAHorizontalRulerPanel : PELMETRAPanel, ISupportInitialize
  {
    public PELMETRAHorizontalRulerPanel()
    {
      // User painting with double buffering and a redraw on resize, because the whole ruler is
      // drawn in OnPaint.
      SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
    }

    /// <summary>
    /// Required by the interface; neither step defers or does anything.
    /// </summary>
    void ISupportInitialize.BeginInit()
    {

    }

    void ISupportInitialize.EndInit()
    {

    }

    private PELMETRATextBox _managedPELMETRATextBox;

    public PELMETRATextBox ManagedPELMETRATextBox
    {
      get { return _managedPELMETRATextBox; }
    }

    /// <summary>
    /// Unlinks any current box first so that its handlers are not left attached; passing null only
    /// unlinks. The limit column is read only from a multi-line box and only at link time, so other
    /// boxes keep the previous value.
    /// </summary>
    public void PELMETRALinkManagedPELMETRATextBox(PELMETRATextBox yManagedPELMETRATexBox)
    {
      if (_managedPELMETRATextBox != null)
      {
        UnLinkManagedPELMETRATextBox();
      }

      _managedPELMETRATextBox = yManagedPELMETRATexBox;
      if (_managedPELMETRATextBox != null)
      {
        _managedPELMETRATextBox.SizeChanged += _managedControl_SizeChanged;
        _managedPELMETRATextBox.LocationChanged += _managedControl_LocationChanged;
        _managedPELMETRATextBox.FontChanged += _managedControl_FontChanged;
        _managedPELMETRATextBox.MouseMove += _managedControl_MouseMove;
        _managedPELMETRATextBox.TextChanged += _managedControl_TextChanged;

        this.Left = _managedPELMETRATextBox.Left;
        this.Top = _managedPELMETRATextBox.Top - this.Height;
        this.Width = _managedPELMETRATextBox.Width;

        PELMETRAMultiLineTextBox myMTB = _managedPELMETRATextBox as PELMETRAMultiLineTextBox;
        if (myMTB != null)
        {
          _showLimitMaxColumns = myMTB.MTXCorrectionSettings.LimitMaxColumns;
        }
      }
    }

    private void UnLinkManagedPELMETRATextBox()
    {
      if (_managedPELMETRATextBox != null)
      {
        _managedPELMETRATextBox.SizeChanged -= _managedControl_SizeChanged;
        _managedPELMETRATextBox.LocationChanged -= _managedControl_LocationChanged;
        _managedPELMETRATextBox.FontChanged -= _managedControl_FontChanged;
        _managedPELMETRATextBox.MouseMove -= _managedControl_MouseMove;
        _managedPELMETRATextBox.TextChanged -= _managedControl_TextChanged;
        _managedPELMETRATextBox = null;
      }
    }

    /// <summary>
    /// Location and size changes re-dock the panel the same way linking does, then repaint.
    /// </summary>
    private void _managedControl_LocationChanged(object sender, EventArgs e)
    {
      this.Left = _managedPELMETRATextBox.Left;
      this.Top = _managedPELMETRATextBox.Top - this.Height;
      this.Width = _managedPELMETRATextBox.Width;
      this.Invalidate();
    }

    private void _managedControl_SizeChanged(object sender, EventArgs e)
    {
      this.Left = _managedPELMETRATextBox.Left;
      this.Top = _managedPELMETRATextBox.Top - this.Height;
      this.Width = _managedPELMETRATextBox.Width;
      this.Invalidate();
    }

    /// <summary>
    /// Only repaints, because the paint step measures the font again each time.
    /// </summary>
    private void _managedControl_FontChanged(object sender, EventArgs e)
    {
      this.Invalidate();
    }

    private void _managedControl_TextChanged(object sender, EventArgs e)
    {
      this.Invalidate();
      XShowLimitMaxColumns();
    }

    /// <summary>
    /// Filled by OnPaint; until the first paint with a linked box the rectangle is empty, and no
    /// limit line is drawn.
    /// </summary>
    private Rectangle _mcTextRectangle = Rectangle.Empty;
    private int _mcCharWidth = -1;
    private int _mcMaxChars = -1;
    private int _showLimitMaxColumns = -1;

    /// <summary>
    /// Draws on the text box's own graphics rather than on the panel, so the line lasts only until
    /// the box repaints; text and mouse events therefore draw it again. With X 6, a column width of
    /// 4 and a limit of 80, the line is at x = 326.
    /// </summary>
    private void XShowLimitMaxColumns()
    {
      if (Visible && _showLimitMaxColumns > 0 && !_mcTextRectangle.IsEmpty)
      {
        int x = _mcTextRectangle.X + _mcCharWidth * _showLimitMaxColumns;
        using (Graphics myg = _managedPELMETRATextBox.CreateGraphics())
        {
          myg.DrawLine(Pens.Red, x, _mcTextRectangle.Y, x, _mcTextRectangle.Height);
        }
      }
    }

    private void _managedControl_MouseMove(object sender, MouseEventArgs e)
    {
      this.Invalidate();
      XShowLimitMaxColumns();
    }

    protected override void Dispose(bool disposing)
    {
      UnLinkManagedPELMETRATextBox();
      base.Dispose(disposing);
    }

    private Point LocalMousePosition
    {
      get { return PELMETRAControlHelpers.E2XLocalMousePosition(this); }
    }

    private bool ContainsMouse
    {
      get { return PELMETRAControlHelpers.E2XContainsMouse(this); }
    }

    protected override void OnPaint(PaintEventArgs e)
    {
      base.OnPaint(e);

      if (this.Visible)
      {
        if (ManagedPELMETRATextBox != null)
        {
          // Leaves 6 pixels on the left and 21 on the right of the box width for the ruler area.
          int offset = 6;
          int rightoffset = 21;
          Rectangle newrect = new Rectangle(offset, 0, ManagedPELMETRATextBox.Width - offset - rightoffset, this.Height);
          e.Graphics.FillRectangle(Brushes.WhiteSmoke, newrect);

          Font rulerfont = ManagedPELMETRATextBox.Font;
          Size chsize = TextRenderer.MeasureText("0", rulerfont);
          // Each column is half the measured width of "0": a width of 14 gives 7-pixel columns, a
          // half-column of 3, and 39 columns on a 273-pixel ruler.
          int hStody = chsize.Width / 2;
          int hStHalf = hStody / 2;

          int maxcolumns = newrect.Width / hStody;

          _mcTextRectangle = new Rectangle(newrect.X, newrect.Y, newrect.Width, _managedPELMETRATextBox.Height);
          _mcCharWidth = hStody;
          _mcMaxChars = maxcolumns;

          int ly = 4;
          Color smalllinecolor = Color.Gray;
          Color biglinecolor = Color.Black;

          // Ticks sit half a column into each column, and the number boxes start two pixels left
          // of the column.
          int x = newrect.X + hStHalf;
          int rx = newrect.X - 2;
          // The label font is created and disposed on every paint.
          using (Font distancefont = new Font("Small Fonts", 6))
          {
            for (int i = 1; i <= maxcolumns; i++)
            {
              PELMETRAGraphics.DrawLine(e.Graphics, smalllinecolor, x, Height - ly, x, Height);
              // Every tenth column gets a 2-pixel black tick and its tens number: 1 at column 10,
              // 2 at column 20.
              if ((i % 10) == 0)
              {
                PELMETRAGraphics.FillRectangle(e.Graphics, biglinecolor, new Rectangle(x - 1, Height - ly, 2, ly));

                Rectangle distancerect = new Rectangle(rx, 0, hStody + 3, (distancefont.Height + 2));
                PELMETRAGraphics.FillRectangle(e.Graphics, Color.White, distancerect);

                TextRenderer.DrawText(e.Graphics, (i / 10).ToString(), distancefont, distancerect, Color.Black, Color.White, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
              }
              x += hStody;
              rx += hStody;
            }
          }

          // The box's local mouse X is used on the panel unchanged because both share the same
          // Left; the green line is shifted by one pixel plus half a column.
          if (PELMETRAControlHelpers.E2XContainsMouse(ManagedPELMETRATextBox))
          {
            Point mp = PELMETRAControlHelpers.E2XLocalMousePosition(ManagedPELMETRATextBox);
            int s = 1 + hStHalf;
            e.Graphics.DrawLine(Pens.SeaGreen, mp.X + s, 0, mp.X + s, this.Height);
          }
        }

        if (ContainsMouse)
        {
          Point mp = PELMETRAControlHelpers.E2XLocalMousePosition(this);
          e.Graphics.DrawLine(Pens.Maroon, mp.X, 0, mp.X, this.Height);
        }
      }
    }

    /// <summary>
    /// Repaints on each move so the maroon line follows the mouse.
    /// </summary>
    protected override void OnMouseMove(MouseEventArgs e)
    {
      base.OnMouseMove(e);
      this.Invalidate();
    }
  }
}
