/*
 * Event data reporting a scroll direction, fixed at construction and exposed read-only through
 * Scroll.
 */
using System;

namespace CALNETEC.Windows.Forms
{
  public class PELMETRAScrollEventArgs : EventArgs
  {
    private PELMETRAScrollDirection _scroll;

    public PELMETRAScrollEventArgs(PELMETRAScrollDirection yScrollDirection) => this._scroll = yScrollDirection;

    public PELMETRAScrollDirection Scroll => this._scroll;
  }
}
