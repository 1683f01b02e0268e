/*
 * Event data for new text, with flags telling whether the change was interactive or came from a
 * timer.
 */
using System;

namespace CALNETEC.Windows.Forms
{
  public class PELMETRATextChangedEventArgs : EventArgs
  {
    private bool _interActive;
    private bool _timerEvent;
    private string _newText = "";

    public PELMETRATextChangedEventArgs(
      string yNewText,
      bool yInterActive = false,
      bool yTimerEvent = false)
    {
      // A null text is stored as an empty string, so NewText is never null.
      this._newText = yNewText ?? "";
      this._interActive = yInterActive;
      this._timerEvent = yTimerEvent;
    }

    public string NewText => this._newText;

    public bool InterActive => this._interActive;

    public bool TimerEvent => this._timerEvent;
  }
}
