/*
 * Event data for a boolean value being set; it adds the value to the changed flag kept by the base
 * class.
 */
namespace CALNETEC.Windows.Forms
{
  public delegate void PELMETRABoolValueSetEventHandler(object sender, PELMETRABoolValueSetEventArgs e);

  public class PELMETRABoolValueSetEventArgs : PELMETRAValueChangedEventArgs
  {
    private bool _value;

    public PELMETRABoolValueSetEventArgs(bool yValue, bool yChanged)
      : base(yChanged)
    {
      this._value = yValue;
    }

    public bool Value
    {
      get => this._value;
      set => this._value = value;
    }
  }
}
