/*
 * Writes one assignment through LizenzManager's provider overload, which resets the licensed-item
 * cache before writing so that HasAnyLizenz reloads, declaring Serializable isolation.
 * SetLizenzAssignment gives this worker a sub-listener of the caller's listener and returns false
 * when DoWork reports a caught exception.
 */
using System.Data;
using CALNETEC.Common.Exceptions;
using CALNETEC.Common.SQL;
using CALNETEC.Environment.Data.Admin.Licensing;

namespace CALNETEC.Environment.Admin.Licensing
{
	class SqlWorkerSetLizenzAssignment : SqlWorkerBase
	{
		private LizenzAssignment _yAssignment;

		private bool _workerReturnWert;

		private LizenzManager _parentManager;

		public override IsolationLevel IsolationLevelToTake => IsolationLevel.Serializable;

		public bool WorkerReturnWert => _workerReturnWert;

		public SqlWorkerSetLizenzAssignment(LizenzAssignment yyAssignment, TransactionManager yTMan, LizenzManager yParentManager)
			: base(yTMan)
		{
			_yAssignment = yyAssignment;
			_parentManager = yParentManager;
		}

		public override bool DoWork(TransactionProvider yTProvider, ExceptionListener yListener)
		{
			ExceptionListener yListener2 = yListener.NewSubListener("SqlWorkerSetLizenzAssignment");
			_workerReturnWert = _parentManager.SetLizenzAssignment(_yAssignment, yTProvider, yListener2);
			return !yListener2.HasCatchedExceptions;
		}
	}
}
