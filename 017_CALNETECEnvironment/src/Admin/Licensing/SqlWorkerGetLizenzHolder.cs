/*
 * Loads one holder by ID through LizenzManager's provider overload, using the TransactionProvider
 * that DoWork receives, declaring ReadCommitted. GetLizenzHolder returns null when DoWork reports
 * a caught exception and returns WorkerReturnWert otherwise.
 */
using System;
using System.Data;
using CALNETEC.Common.Exceptions;
using CALNETEC.Common.SQL;
using CALNETEC.Environment.Data.Admin.Licensing;

namespace CALNETEC.Environment.Admin.Licensing
{
	class SqlWorkerGetLizenzHolder : SqlWorkerBase
	{
		private Guid _yID;

		private LizenzHolder _workerReturnWert;

		private LizenzManager _parentManager;

		public override IsolationLevel IsolationLevelToTake => IsolationLevel.ReadCommitted;

		public LizenzHolder WorkerReturnWert => _workerReturnWert;

		public SqlWorkerGetLizenzHolder(Guid yyID, TransactionManager yTMan, LizenzManager yParentManager)
			: base(yTMan)
		{
			_yID = yyID;
			_parentManager = yParentManager;
		}

		/// <summary>
		/// The loaded holder is stored before the check, but true comes back only when the
		/// sub-listener caught nothing.
		/// </summary>
		public override bool DoWork(TransactionProvider yTProvider, ExceptionListener yListener)
		{
			ExceptionListener yListener2 = yListener.NewSubListener("SqlWorkerGetLizenzHolder");
			_workerReturnWert = _parentManager.GetLizenzHolder(_yID, yTProvider, yListener2);
			return !yListener2.HasCatchedExceptions;
		}
	}
}
