/*
 * Rebuilds all assignments through LizenzManager's provider overload, which first resets the
 * licensed-item cache, using the TransactionProvider given to DoWork and declaring ReadCommitted.
 * The manager returns WorkerReturnWert only after a DoWork without caught exceptions, and false
 * otherwise.
 */
using System.Data;
using CALNETEC.Common.Exceptions;
using CALNETEC.Common.SQL;

namespace CALNETEC.Environment.Admin.Licensing
{
	class SqlWorkerRebuildAllLizenzAssigments : SqlWorkerBase
	{
		private bool _workerReturnWert;

		private LizenzManager _parentManager;

		public override IsolationLevel IsolationLevelToTake => IsolationLevel.ReadCommitted;

		public bool WorkerReturnWert => _workerReturnWert;

		public SqlWorkerRebuildAllLizenzAssigments(TransactionManager yTMan, LizenzManager yParentManager)
			: base(yTMan)
		{
			_parentManager = yParentManager;
		}

		public override bool DoWork(TransactionProvider yTProvider, ExceptionListener yListener)
		{
			ExceptionListener yListener2 = yListener.NewSubListener("SqlWorkerRebuildAllLizenzAssigments");
			_workerReturnWert = _parentManager.RebuildAllLizenzAssigments(yTProvider, yListener2);
			return !yListener2.HasCatchedExceptions;
		}
	}
}
