using System;
using System.Collections;

namespace CALNETEC.Windows.Forms.Uralttechnologie
{
	/// <summary>
	/// Summary description for ThreadableFormInvokeArgs.
	/// </summary>
	public class ThreadableFormInvokeArgs : EventArgs
	{
		private string _methodName		= string.Empty;
		/// <summary>
		/// Created once and has no setter. Callers add arguments in the order of the target
		/// method's parameters.
		/// </summary>
		private ArrayList _parameters	= new ArrayList();

		public ThreadableFormInvokeArgs()
		{
		}

		/// <summary>
		/// Prozedur / Methode, welche nach beenden des Threads aufgerufen werden soll
		/// </summary>
		public string MethodName
		{
			get { return _methodName; }
			set { _methodName = value; }
		}

		/// <summary>
		/// Parameter für die Prozedur / Methode
		/// </summary>
		public ArrayList Parameters
		{
			get { return _parameters; }
		}
	}
}
