/*
 * Carries the decimal value of a DecimalValueChanged notification; the decimal box passes its new
 * value here, already checked in most cases.
 */
using System;

namespace CALNETEC.Windows.Forms.TextBoxes
{
  [Serializable]
  public class PELMETRADecimalTextBoxEventArgs : EventArgs
  {
    private decimal _decimalValue;

    public PELMETRADecimalTextBoxEventArgs(decimal yDecimalValue)
    {
      _decimalValue = yDecimalValue;
    }

    public decimal DecimalValue
    {
      get { return _decimalValue; }
      set { _decimalValue = value; }
    }
  }
}
