using System;

namespace CALNETEC.Environment.Data.Session
{
	/// <summary>
	/// Exception die anzeigt, dass die SqlConnectionData-Eigenschaft auf Null ist
	/// </summary>
	[Serializable]
	public class SqlConnectionDataNotDefinedException : Exception
	{
		/// <summary>
		/// Fehlermeldung
		/// </summary>
		public override string Message
		{
			get
			{
				// The message is always this fixed text, because the class declares no constructor
				// that takes one.
				return "Die SqlConnectionData-Eigenschaft wurde noch nicht gesetzt!";
			}
		}
	}
}
