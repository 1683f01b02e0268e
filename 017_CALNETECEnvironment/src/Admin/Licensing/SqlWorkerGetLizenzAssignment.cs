using System;
using System.Data;
using CALNETEC.Common.Exceptions;
using CALNETEC.Common.SQL;
using CALNETEC.Environment.Data.Admin.Licensing;

namespace CALNETEC.Environment.Admin.Licensing
{
	/// <summary>
	/// ReadCommitted worker loading one assignment by ID. A null WorkerReturnWert after successful
	/// work means no row exists, which lock callers report as NotAssigned.
	/// </summary>
	class SqlWorkerGetLizenzAssignment : SqlWorkerBase
	{
		private Guid _yLizenzAssigmentID;

		private LizenzAssignment _workerReturnWert;

		private LizenzManager _parentManager;

		public override IsolationLevel IsolationLevelToTake => IsolationLevel.ReadCommitted;

		public LizenzAssignment WorkerReturnWert => _workerReturnWert;

		public SqlWorkerGetLizenzAssignment(Guid yyLizenzAssigmentID, TransactionManager yTMan, LizenzManager yParentManager)
			: base(yTMan)
		{
			_yLizenzAssigmentID = yyLizenzAssigmentID;
			_parentManager = yParentManager;
		}

		public override bool DoWork(TransactionProvider yTProvider, ExceptionListener yListener)
		{
			ExceptionListener yListener2 = yListener.NewSubListener("SqlWorkerGetLizenzAssignment");
			_workerReturnWert = _parentManager.GetLizenzAssignment(_yLizenzAssigmentID, yTProvider, yListener2);
			return !yListener2.HasCatchedExceptions;
		}
	}
}
