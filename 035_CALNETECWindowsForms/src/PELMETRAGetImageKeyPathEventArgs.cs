/*
 * Lets handlers supply an image key path for a tag object; setting ImageKeyPath also marks the
 * event handled.
 */
using System.ComponentModel;

namespace CALNETEC.Windows.Forms
{
  public delegate void PELMETRAGetImageKeyPathEventHandler(object sender, PELMETRAGetImageKeyPathEventArgs e);

  public class PELMETRAGetImageKeyPathEventArgs : HandledEventArgs
  {
    private object _tag;
    /// <summary>
    /// Stays empty until a handler sets it.
    /// </summary>
    private string imageKeyPath = "";

    public PELMETRAGetImageKeyPathEventArgs(object yTag) => this._tag = yTag;

    public object Tag
    {
      get => this._tag;
      set => this._tag = value;
    }

    public string ImageKeyPath
    {
      get => this.imageKeyPath;
      set
      {
        this.imageKeyPath = value;
        // Any assignment, even an empty string, counts as handled, so the raiser can tell whether
        // a handler answered.
        this.Handled = true;
      }
    }
  }
}
