/*
 * Loads all assignments of one holder by passing the TransactionProvider given to DoWork into
 * LizenzManager's provider overload, declaring ReadCommitted. When DoWork reports failure, the
 * manager ignores WorkerReturnWert and returns an empty array.
 */
using System;
using System.Data;
using CALNETEC.Common.Exceptions;
using CALNETEC.Common.SQL;
using CALNETEC.Environment.Data.Admin.Licensing;

namespace CALNETEC.Environment.Admin.Licensing
{
	class SqlWorkerGetLizenzAssignments : SqlWorkerBase
	{
		private Guid _yHolderID;

		private LizenzAssignment[] _workerReturnWert;

		private LizenzManager _parentManager;

		public override IsolationLevel IsolationLevelToTake => IsolationLevel.ReadCommitted;

		public LizenzAssignment[] WorkerReturnWert => _workerReturnWert;

		public SqlWorkerGetLizenzAssignments(Guid yyHolderID, TransactionManager yTMan, LizenzManager yParentManager)
			: base(yTMan)
		{
			_yHolderID = yyHolderID;
			_parentManager = yParentManager;
		}

		/// <summary>
		/// Exceptions stay in the sub-listener, and their presence alone decides the return value.
		/// </summary>
		public override bool DoWork(TransactionProvider yTProvider, ExceptionListener yListener)
		{
			ExceptionListener yListener2 = yListener.NewSubListener("SqlWorkerGetLizenzAssignments");
			_workerReturnWert = _parentManager.GetLizenzAssignments(_yHolderID, yTProvider, yListener2);
			return !yListener2.HasCatchedExceptions;
		}
	}
}
