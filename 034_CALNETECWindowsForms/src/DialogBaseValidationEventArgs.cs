/*
 * Validation arguments that add a message buffer and a caption to the inherited cancel flag.
 * CancelValidation reads and writes the inherited Cancel property, so setting either name changes
 * the same value.
 */
using System;
using System.ComponentModel;

namespace CALNETEC.Windows.Forms
{
	public delegate void DialogBaseValidationEventHandler(object sender, DialogBaseValidationEventArgs e);
	/// <summary>
	/// Summary description for DialogBaseValidationEventArgs.
	/// </summary>
	[Serializable]
	public class DialogBaseValidationEventArgs : CancelEventArgs
	{
		private System.Text.StringBuilder _message = new System.Text.StringBuilder();
    private string _caption = "";

		 public DialogBaseValidationEventArgs(bool yCancel)
			 : base(yCancel)
		 {
		 }
    /// <summary>
    /// The buffer is created once for each instance and is exposed only by reference, so handlers
    /// append text to it instead of replacing it.
    /// </summary>
    public System.Text.StringBuilder Message
		{
			get
			{
				return this._message;
			}
		}

		public bool CancelValidation
		{
			get
			{
				return this.Cancel;
			}
			set
			{
				this.Cancel = value;
			}
		}

    public string Caption
    {
      get
      {
        return this._caption;
      }
      set
      {
        this._caption = value;
      }

    }
	}
}
