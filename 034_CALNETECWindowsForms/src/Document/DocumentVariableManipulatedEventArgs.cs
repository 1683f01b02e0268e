/*
 * Names the document variable that was changed so handlers can react to it. The name is set in the
 * constructor and can be changed later.
 */
using System;
namespace CALNETEC.Windows.Forms.Document
{
	/// <summary>
	/// Summary description for DocumentVariableManipulatedEventArgs.
	/// </summary>
	[Serializable()]
	public class DocumentVariableManipulatedEventArgs : System.EventArgs
	{
    private string _variableName = "";

    public DocumentVariableManipulatedEventArgs(string yVariableName)
    {
      this._variableName = yVariableName;
    }

    public string VariableName
    {
      get { return this._variableName; }
      set { this._variableName = value; }
    }
	}
}
