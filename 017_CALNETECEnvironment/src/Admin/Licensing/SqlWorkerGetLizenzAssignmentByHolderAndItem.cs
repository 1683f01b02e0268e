/*
 * Looks up one holder's assignment for one item by calling LizenzManager's provider overload with
 * the TransactionProvider that DoWork receives, declaring ReadCommitted. LockLizenzItem runs it
 * once per level of its parent walk.
 */
using System.Data;
using CALNETEC.Common.Exceptions;
using CALNETEC.Common.SQL;
using CALNETEC.Environment.Data.Admin.Licensing;

namespace CALNETEC.Environment.Admin.Licensing
{
	class SqlWorkerGetLizenzAssignmentByHolderAndItem : SqlWorkerBase
	{
		private LizenzHolder _yHolder;

		private LizenzItem _yItem;

		private LizenzAssignment _workerReturnWert;

		private LizenzManager _parentManager;

		public override IsolationLevel IsolationLevelToTake => IsolationLevel.ReadCommitted;

		public LizenzAssignment WorkerReturnWert => _workerReturnWert;

		public SqlWorkerGetLizenzAssignmentByHolderAndItem(LizenzHolder yyHolder, LizenzItem yyItem, TransactionManager yTMan, LizenzManager yParentManager)
			: base(yTMan)
		{
			_yHolder = yyHolder;
			_yItem = yyItem;
			_parentManager = yParentManager;
		}

		/// <summary>
		/// Success means only that the sub-listener caught no exception; the manager reads
		/// WorkerReturnWert only in that case.
		/// </summary>
		public override bool DoWork(TransactionProvider yTProvider, ExceptionListener yListener)
		{
			ExceptionListener yListener2 = yListener.NewSubListener("SqlWorkerGetLizenzAssignmentByHolderAndItem");
			_workerReturnWert = _parentManager.GetLizenzAssignment(_yHolder, _yItem, yTProvider, yListener2);
			return !yListener2.HasCatchedExceptions;
		}
	}
}
