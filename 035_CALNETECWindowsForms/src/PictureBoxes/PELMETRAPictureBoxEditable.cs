/*
 * Lets the user paint on the shown image with the left mouse button, either as a red line
 * following the pointer or as a translucent yellow marker that fills rectangles. Mouse down on the
 * picture or panel stores the start point. Each move draws from that point to the pointer and
 * moves the point forward, and mouse up resets it to (-1,-1). The mode comes from SetDrawMode and
 * defaults to None, which draws nothing; each drawn step raises ImageEdited.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC.Windows.Forms.Images;
using CALNETEC.Windows.Forms.Menus;

namespace CALNETEC.Windows.Forms.PictureBoxes
{
  public class PELMETRAPictureBoxEditable : PELMETRAPictureBox
  {
    #region Private Fields

    private object _eventKeyImageEdited = new object();

    /// <summary>
    /// Previous pointer position used as image pixels; (-1,-1) means no stroke is in progress,
    /// which DrawPoint treats as out of range.
    /// </summary>
    private Point lastLocation = new Point(-1, -1);
    private DrawMode _drawMode;

    /// <summary>
    /// One flag per image pixel telling whether the marker has already tinted it, tied to the image
    /// held in _markedImage.
    /// </summary>
    private bool[,] _markedPixels;
    private Image _markedImage;

    #endregion

    #region EventRessourcen

    public event EventHandler ImageEdited
    {
      add
      {
        this.Events.AddHandler(this._eventKeyImageEdited, value);
      }
      remove
      {
        this.Events.RemoveHandler(this._eventKeyImageEdited, value);
      }
    }

    protected bool IsHookedImageEdited()
    {
      return this.Events[this._eventKeyImageEdited] != null;
    }

    private void RaiseImageEdited(object ySender, EventArgs yArgs)
    {
      EventHandler zHandler = this.Events[this._eventKeyImageEdited] as EventHandler;
      if (zHandler != null)
        zHandler(ySender, yArgs);
    }
    #endregion

    #region Constructor

    /// <summary>
    /// The PictureBox and its surrounding panel get the same handlers, so strokes work over either
    /// one. Their mouse coordinates are used unchanged as image pixels.
    /// </summary>
    public PELMETRAPictureBoxEditable()
    {
      //
      // Event Handler hinzufügen
      //
      PbxImage.MouseDown += this.pbxImage_MouseDown;
      PbxImage.MouseMove += this.pbxImage_MouseMove;
      PbxImage.MouseUp += new MouseEventHandler(this.pbxImage_MouseUp);
      PanelImage.MouseDown += new MouseEventHandler(this.panelImage_MouseDown);
      PanelImage.MouseMove += new MouseEventHandler(this.panelImage_MouseMove);
      PanelImage.MouseUp += new MouseEventHandler(this.panelImage_MouseUp);
    }

    #endregion

    #region Funktionen public

    [Serializable]
    public enum DrawMode
    {
      None,
      Line,
      Marker
    }

    public void SetDrawMode(DrawMode yMode)
    {
      _drawMode = yMode;
    }

    #endregion

    #region Funktionen private

    #region EventHandler-Routinen:

    private void pbxImage_MouseMove(object sender, MouseEventArgs e)
    {
      this.DrawPoint(e);
    }


    private void panelImage_MouseMove(object sender, MouseEventArgs e)
    {
      this.DrawPoint(e);
    }

    /// <summary>
    /// Maßnahme an der aktuellen Position im Image vornehmen mit der definierten Methode
    /// </summary>
    /// <param name="e"></param>
    private void DrawPoint(MouseEventArgs e)
    {
      if (e.Button == MouseButtons.Left)
      {
        if (_drawMode != DrawMode.None)
        {
          Graphics gr = null;
          try
          {
            // Drawing goes straight into the Image object; a null Image makes FromImage throw,
            // which the catch logs.
            gr = Graphics.FromImage(this.Image);

            // A start outside the image is replaced by a point two pixels up and left of the
            // pointer, capped at the last row and column: from (-1,-1) with the pointer at (10,10)
            // the start becomes (8,8).
            if (lastLocation.X < 0 || lastLocation.X >= this.Image.Width || lastLocation.Y < 0 || lastLocation.Y >= this.Image.Height)
            {
              lastLocation.X = Math.Min(e.X - 2, this.Image.Width-1);
              lastLocation.Y = Math.Min(e.Y - 2, this.Image.Height - 1);
            }

            if (_drawMode == DrawMode.Line)
              gr.DrawLine(new Pen(new SolidBrush(Color.Red), 2), lastLocation, e.Location);
            else if (_drawMode == DrawMode.Marker)
            {
              // The marker covers the rectangle between start and pointer, widened by 15 pixels on
              // the side of travel and capped at the image edge. Moving from (8,8) to (10,10) sets
              // p to (25,25), so pixels 8 to 25 on each axis, an 18 by 18 block, are tinted.
              int wc = 15;
              Point p = e.Location;
              if (e.X > lastLocation.X)
                p.X = Math.Min(e.X + wc, this.Image.Width-1);
              else
                lastLocation.X = Math.Min(lastLocation.X + wc, this.Image.Width - 1);

              if (e.Y > lastLocation.Y)
                p.Y = Math.Min(e.Y + wc,  this.Image.Height - 1);
              else
                lastLocation.Y = Math.Min(lastLocation.Y + wc, this.Image.Height - 1);
              for (int x = Math.Min(lastLocation.X, p.X); x <= Math.Max(lastLocation.X, p.X); x++)
              {
                for (int y = Math.Min(lastLocation.Y, p.Y); y <= Math.Max(lastLocation.Y, p.Y); y++)
                {
                  // Each pixel is tinted once per image, so overlapping strokes do not stack the
                  // alpha 50 yellow into a stronger color.
                  if (!MarkedPixels[x, y])
                  {
                    Color c = Color.FromArgb(50, 255, 255, 0);
                    gr.DrawRectangle(new Pen(new SolidBrush(c), 1), x, y, 1, 1);
                    MarkedPixels[x, y] = true;
                  }
                }
              }
            }

            // The next step starts where this one ended.
            OnImageEdited(new EventArgs());
            lastLocation = e.Location;

            // Drawing into the Image does not repaint the control, so the box is invalidated; the
            // catch does the same so partial drawing shows.
            this.PbxImage.Invalidate();
          }
          catch (Exception ex)
          {
            DebugLog.WriteLine("DrawPoint: {0}", new ExceptionInfo(ex));
            this.PbxImage.Invalidate();
          }
          finally
          {
            if (gr != null)
              gr.Dispose();
          }
        }
      }
    }

    /// <summary>
    /// Created on first use with the image size at that moment; it is rebuilt when Image is
    /// replaced later.
    /// </summary>
    private bool[,] MarkedPixels
    {
      get
      {
        // Rebuilt when no array exists yet or Image now refers to another object; the old marks
        // are then lost.
        if (_markedPixels == null || !ReferenceEquals(_markedImage, this.Image))
        {
          _markedPixels = new bool[this.Image.Width, this.Image.Height];
          _markedImage = this.Image;
        }
        return _markedPixels;
      }
    }

    private void OnImageEdited(EventArgs e)
    {
      this.RaiseImageEdited(this, e);
    }

    private void pbxImage_MouseUp(object sender, MouseEventArgs e)
    {
      // Ends the stroke, so a later move without a new mouse down starts near the pointer instead
      // of from the old point.
      lastLocation = new Point(-1, -1);
    }

    private void panelImage_MouseUp(object sender, MouseEventArgs e)
    {
      lastLocation = new Point(-1, -1);
    }

    private void pbxImage_MouseDown(object sender, MouseEventArgs e)
    {
      lastLocation = e.Location;
    }

    private void panelImage_MouseDown(object sender, MouseEventArgs e)
    {
      lastLocation = e.Location;
    }

    #endregion

    #endregion
  }
}
