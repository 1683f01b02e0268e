/*
 * Defines a handler delegate and event data that carry one selected integer, which handlers can
 * read and write.
 */
using System;

namespace CALNETEC.Windows.Forms
{
  public delegate void PELMETRAIntSelectedEventHandler(object sender, PELMETRAIntSelectedEventArgs e);

  public class PELMETRAIntSelectedEventArgs : EventArgs
  {
    private int _selected;

    public PELMETRAIntSelectedEventArgs(int ySelected) => this._selected = ySelected;

    public int Selected
    {
      get => this._selected;
      set => this._selected = value;
    }
  }
}
