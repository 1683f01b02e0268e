/*
 * Carries a request's parameters and shared context to each stage handler and returns the
 * handler's verdict through Ok, which starts false until the handler sets it.
 */
using System;
using System.Collections;

namespace CALNETEC.Windows.Forms
{
	public delegate void PreviewJobControllerDelegate(object sender, PreviewJobControllerArgs yArgs);
	public class PreviewJobControllerArgs : System.EventArgs
	{
		object[] _parameters;
		Hashtable _context;
		bool _ok;

		public PreviewJobControllerArgs(object[] yParameters, Hashtable yContext)
		{
			this._parameters = yParameters;
			this._context = yContext;
		}

		public object[] Parameters{get{return _parameters;}}
		public Hashtable Context{get{return _context;}}

		public bool Ok{get{return _ok;}set{_ok = value;}}

	}
}
