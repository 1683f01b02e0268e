/*
 * Collects validation errors and warnings for a given date into its own CheckErrorListener, and
 * renders the collected errors as text.
 */
namespace CALNETEC.Common.Exceptions
{
	#region Using
	using System;
	// enthält xmlreader, xmlnode, xmlwriter oder xmldocument
	#endregion

	/// <summary>
	/// ValidatorBase ist eine Basisklasse für die validierung von Objekten.
	/// </summary>
	[Serializable]
	public class ValidatorBase
	{
		#region Data Fields
		private System.DateTime _validationdate = System.DateTime.MinValue;

		private CheckErrorListener _listener;

		#endregion

		#region Properties

		public System.DateTime ValidationDate
		{
			get{ return _validationdate; }
		}

		public CheckErrorListener Listener
		{
			get
			{
				return _listener;
			}
		}
		#endregion
		
		#region Constructor

		/// <summary>
		/// Each instance gets a new listener; the parameterless constructor uses the current time
		/// as the validation date.
		/// </summary>
		public ValidatorBase(System.DateTime yValidationDate)
			{
			_listener = new CheckErrorListener();
			_validationdate = yValidationDate;
			} // Konstruktor ValidatorBase

				
		public ValidatorBase():this(System.DateTime.Now)
			{

			} // Konstruktor ValidatorBase


		#endregion		// Constructor
			
        #region Operations

		/// <summary>
		/// Builds an Error entry from the message and its format arguments, stores it in the
		/// listener and returns the same instance.
		/// </summary>
		public CheckErrorInfo AddError(string yErrorMessage,params object[] args)
			{
			CheckErrorInfo Info = new CheckErrorInfo(CheckErrorTyp.Error, yErrorMessage, args);
			_listener.Add(Info);
			return Info;
			}


		public CheckErrorInfo AddWarning(string yErrorMessage,params object[] args)
			{
			CheckErrorInfo Info = new CheckErrorInfo(CheckErrorTyp.Warning, yErrorMessage, args);
			_listener.Add(Info);
			return Info;
			}


		/// <summary>
		/// Empty unless Listener.LastError is set. Otherwise the messages in Errors are joined with
		/// CRLF, so "A" and "B" give "A\r\nB".
		/// </summary>
		public override string ToString()
			{
			string Retval = "";
			if (Listener.LastError!=null)
				{
				foreach (CheckErrorInfo tmpInfo in Listener.Errors)
					{
					Retval = Retval + (Retval == "" ? "" : "\r\n") + tmpInfo.Message;
					}
				}
			return Retval;
			}

        #endregion		// Operationen

	} // Klasse ValidatorBase
}
