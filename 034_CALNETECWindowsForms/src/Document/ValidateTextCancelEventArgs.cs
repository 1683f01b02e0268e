/*
 * Adds a Cancel flag to the text validation arguments so a handler can veto the text; it starts as
 * false.
 */
using System;

namespace CALNETEC.Windows.Forms.Document
{
	/// <summary>
	/// Summary description for ValidateTextCancelEventArgs.
	/// </summary>
	[Serializable()]
	public class ValidateTextCancelEventArgs : ValidateTextEventArgs
	{
    private bool _cancel = false;

    public ValidateTextCancelEventArgs()
    {
    }

    public bool Cancel
    {
      get { return this._cancel; }
      set { this._cancel = value; }
    }
	}
}
