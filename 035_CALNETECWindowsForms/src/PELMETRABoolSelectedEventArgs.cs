/*
 * Defines a handler delegate and its event data, which carries a selected flag and, optionally,
 * whether that flag changed, stored as a ThreeState.
 */
using System;
using CALNETEC.Common;

namespace CALNETEC.Windows.Forms
{
  public delegate void PELMETRABoolSelectedEventHandler(object sender, PELMETRABoolSelectedEventArgs e);

  public class PELMETRABoolSelectedEventArgs : EventArgs
  {
    private bool _selected;
    private ThreeState _changedState;

    /// <summary>
    /// No change flag is given here, so the changed state stays at the enum's default value.
    /// </summary>
    public PELMETRABoolSelectedEventArgs(bool ySelected) => this._selected = ySelected;

    public PELMETRABoolSelectedEventArgs(bool ySelected, bool yChanged)
    {
      this._selected = ySelected;
      // Maps the flag onto Yes or No, so Changed matches yChanged for this constructor.
      this._changedState = yChanged ? ThreeState.Yes : ThreeState.No;
    }

    public bool Selected
    {
      get => this._selected;
      set => this._selected = value;
    }

    public ThreeState ChangedState => this._changedState;

    /// <summary>
    /// True only for ThreeState.Yes; any other state reads as not changed.
    /// </summary>
    public bool Changed => this._changedState == ThreeState.Yes;
  }
}
