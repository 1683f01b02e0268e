/*
 * Event data that copies the selected strings into its own list; Handled lets a handler mark the
 * selection as dealt with.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace CALNETEC.Windows.Forms
{
  public class PELMETRAStringsSelectedEventArgs : HandledEventArgs
  {
    private List<string> _listSelected = new List<string>();

    public PELMETRAStringsSelectedEventArgs(params string[] ySelected) => this._listSelected.AddRange(ySelected);

    public PELMETRAStringsSelectedEventArgs(IEnumerable<string> ySelected) => this._listSelected.AddRange(ySelected);

    /// <summary>
    /// Returns the internal list itself, so entries a handler adds or removes are seen by the
    /// raiser.
    /// </summary>
    public List<string> ListSelected => this._listSelected;
  }
}
