/*
 * Event data carrying one AnnotatedListItem, the selected item, which handlers can read or replace
 * through Selected.
 */
using System;
using CALNETEC.Common;

namespace CALNETEC.Windows.Forms
{
  public class E2KALISelectedEventArgs : EventArgs
  {
    private AnnotatedListItem _selected;

    public E2KALISelectedEventArgs(AnnotatedListItem ySelected) => this._selected = ySelected;

    public AnnotatedListItem Selected
    {
      get => this._selected;
      set => this._selected = value;
    }
  }
}
