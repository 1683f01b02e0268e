/*
 * Event data with a settable flag telling whether a value changed; the boolean value-set event
 * data derives from it.
 */
using System;

namespace CALNETEC.Windows.Forms
{
  public class PELMETRAValueChangedEventArgs : EventArgs
  {
    private bool _changed;

    public PELMETRAValueChangedEventArgs(bool yChanged) => this._changed = yChanged;

    public bool Changed
    {
      get => this._changed;
      set => this._changed = value;
    }
  }
}
