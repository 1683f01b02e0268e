/*
 * Carries a parameter name to handlers of a value-list request. Handlers return an AnnotatedList
 * through the settable ParameterValueDataSource property, and the code that raised the event reads
 * that property back after the call.
 */
using System;

using CALNETEC.Common;

namespace CALNETEC.Windows.Forms
{
	public delegate void ParameterValueDataSourceEventHandler(object sender, ParameterValueDataSourceEventArgs e);
	/// <summary>
	/// Summary description for ParameterValueDataSourceEventArgs.
	/// </summary>

	[Serializable]
	public class ParameterValueDataSourceEventArgs : EventArgs
	{
		private AnnotatedList _parameterValueDataSource;

		private string _parameterName = "";

		public ParameterValueDataSourceEventArgs (string yParameterName)
		{
			_parameterName=yParameterName;
		}


		public string ParameterName
		{
			get {return _parameterName;}
		}

		/// <summary>
		/// The raiser may preset this before invoking handlers. A handler may keep it, replace it
		/// or set it to null.
		/// </summary>
		public AnnotatedList ParameterValueDataSource
		{
			get{return _parameterValueDataSource;}
			set{_parameterValueDataSource = value;}
		}
	}
}
