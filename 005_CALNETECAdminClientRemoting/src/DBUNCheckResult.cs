/*
 * Carries the outcome of a database unique-name check across remoting as two flags and a message.
 */
using System;

namespace CALNETEC.AdminClient.Remoting
{
	/// <summary>
	/// Summary description for DBUNCheckResult.
	/// </summary>
	[Serializable]
	public class DBUNCheckResult
	{
		public DBUNCheckResult()
		{
		}

		private bool _dbunOK;
		public bool DBUNOK
		{
			get { return _dbunOK; }
			set { _dbunOK = value; }
		}

		private bool _connectionOK;
		public bool ConnectionOK
		{
			get { return _connectionOK; }
			set { _connectionOK = value; }
		}

		public bool CheckOK
		{
			// True only when both flags are set; because bools start false, a new instance reports
			// failure until both are assigned.
			get { return ( DBUNOK && ConnectionOK ) ; }
		}

		private string _message = "";
		public string Message
		{
			get { return _message; }
			set { _message = value; }
		}



	}
}
