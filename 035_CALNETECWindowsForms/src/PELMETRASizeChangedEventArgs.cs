/*
 * Event data holding a size change as a delta.
 */
using System;
using System.Drawing;

namespace CALNETEC.Windows.Forms
{
  public class PELMETRASizeChangedEventArgs : EventArgs
  {
    private Size _delta = Size.Empty;

    public PELMETRASizeChangedEventArgs(Size yDelta) => this._delta = yDelta;

    /// <summary>
    /// Subtracts width and height separately: going from 100x50 to 120x40 gives a delta of 20x-10.
    /// </summary>
    public PELMETRASizeChangedEventArgs(Size yPrevious, Size yAfterwards) => this._delta = yAfterwards - yPrevious;

    public Size Delta => this._delta;
  }
}
