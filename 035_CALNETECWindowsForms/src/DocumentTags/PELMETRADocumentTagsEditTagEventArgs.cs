/*
 * Event data for a request to edit one tag by its hulled name: the handler gets the parent window
 * and tag name and reports its outcome in Result, which the raising context returns to its caller.
 */
#region using

using System;
using System.ComponentModel;
using System.Windows.Forms;

#endregion using

namespace CALNETEC.Windows.Forms.DocumentTags
{
	/// <summary>
	/// .
	/// </summary>
	[Serializable]
	public class PELMETRADocumentTagsEditTagEventArgs : HandledEventArgs
	{
		#region Private variables
		private IWin32Window _parent;
		/// <summary>
		/// Starts as DialogResult.None, so a handler that never sets it yields None.
		/// </summary>
		private DialogResult _result;
		private string _tagNameHulled = "";
		#endregion
		/// <summary>
		/// .
		/// </summary>
		/// <param name="yParent"></param>
		/// <param name="yTagNameHulled"></param>
		public PELMETRADocumentTagsEditTagEventArgs(IWin32Window yParent, string yTagNameHulled)
		{
			_parent = yParent;
			_tagNameHulled = yTagNameHulled;
		}
		/// <summary>
		/// .
		/// </summary>
		public IWin32Window Parent
		{
			get { return _parent; }
		}
		/// <summary>
		/// .
		/// </summary>
		public string TagNameHulled
		{
			get { return _tagNameHulled; }
		}
		/// <summary>
		/// .
		/// </summary>
		public DialogResult Result
		{
			get { return this._result; }
			set { this._result = value; }
		}
	}
}
