/*
 * Collects the pieces of text that a validation handler marks, and has a Handled flag the handler
 * can set.
 */
using System;
using System.Collections;

namespace CALNETEC.Windows.Forms.Document
{
	/// <summary>
	/// Summary description for ValidateTextEventArgs.
	/// </summary>
	[Serializable()]
	public class ValidateTextEventArgs : System.EventArgs
	{
    private bool _handled = false;
    private ArrayList _alTextPieces = new ArrayList();

    public ValidateTextEventArgs()
    {
    }

    public void AddTextPiece(ValidatedTextPiece yTextPiece)
    {
      this._alTextPieces.Add(yTextPiece);
    }

    public ValidatedTextPiece[] TextPieces
    {
      // Returns a new array on every call, so changing it does not change the stored list.
      get { return this._alTextPieces.ToArray(typeof(ValidatedTextPiece)) as ValidatedTextPiece[]; }
    }

    public bool Handled
    {
      get { return this._handled; }
      set { this._handled = value; }
    }
	}
}
