/*
 * Event data holding a CheckErrorListener; the parameterless constructor keeps the new listener
 * created by the field initializer.
 */
using System;
using CALNETEC.Common.Exceptions;

namespace CALNETEC.Windows.Forms
{
  public class PELMETRACheckErrorListenerEventArgs : EventArgs
  {
    private CheckErrorListener _listener = new CheckErrorListener();

    /// <summary>
    /// The initializer's listener is still created first, then replaced by yListener, which may be
    /// null.
    /// </summary>
    public PELMETRACheckErrorListenerEventArgs(CheckErrorListener yListener) => this._listener = yListener;

    public PELMETRACheckErrorListenerEventArgs()
    {
    }

    public CheckErrorListener Listener
    {
      get => this._listener;
      set => this._listener = value;
    }
  }
}
