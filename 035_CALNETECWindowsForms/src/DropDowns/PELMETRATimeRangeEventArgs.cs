/*
 * Carries a fixed start and end, set only in the constructor; Duration is End minus Start, so
 * 22:00 to 01:00 the next day gives three hours.
 */
using System;
using System.ComponentModel;

namespace CALNETEC.Windows.Forms.DropDowns
{
  [Serializable]
  public class PELMETRATimeRangeEventArgs : EventArgs
  {
    private DateTime _start = DateTime.MinValue;
    private DateTime _end = DateTime.MinValue;

    public PELMETRATimeRangeEventArgs(DateTime yStart, DateTime yEnd)
    {
      _start = yStart;
      _end = yEnd;
    }

    public TimeSpan Duration
    {
      // Duration is negative when End comes before Start.
      get { return _end.Subtract(_start); }
    }

    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public DateTime Start
    {
      get { return _start; }
    }

    public DateTime End
    {
      get { return _end; }
    }
  }
}
