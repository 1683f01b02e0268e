/*
 * Event data wrapping an AnnotatedList; the list can be given at construction or assigned later
 * through List.
 */
using System;
using CALNETEC.Common;

namespace CALNETEC.Windows.Forms
{
  public class PELMETRAAnnotatedListEventArgs : EventArgs
  {
    private AnnotatedList _list;

    /// <summary>
    /// Leaves the list null until List is set.
    /// </summary>
    public PELMETRAAnnotatedListEventArgs()
    {
    }

    public PELMETRAAnnotatedListEventArgs(AnnotatedList yList) => this._list = yList;

    public AnnotatedList List
    {
      get => this._list;
      set => this._list = value;
    }
  }
}
