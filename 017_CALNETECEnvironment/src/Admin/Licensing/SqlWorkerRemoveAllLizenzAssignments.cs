/*
 * Deletes every assignment through LizenzManager's provider overload, which also resets the
 * licensed-item cache, declaring Serializable isolation. RemoveAllLizenzAssignments returns false
 * when DoWork records an exception and the SQL layer's own result otherwise.
 */
using System.Data;
using CALNETEC.Common.Exceptions;
using CALNETEC.Common.SQL;

namespace CALNETEC.Environment.Admin.Licensing
{
	class SqlWorkerRemoveAllLizenzAssignments : SqlWorkerBase
	{
		private bool _workerReturnWert;

		private LizenzManager _parentManager;

		public override IsolationLevel IsolationLevelToTake => IsolationLevel.Serializable;

		public bool WorkerReturnWert => _workerReturnWert;

		public SqlWorkerRemoveAllLizenzAssignments(TransactionManager yTMan, LizenzManager yParentManager)
			: base(yTMan)
		{
			_parentManager = yParentManager;
		}

		/// <summary>
		/// Only exceptions caught by the sub-listener decide the return value.
		/// </summary>
		public override bool DoWork(TransactionProvider yTProvider, ExceptionListener yListener)
		{
			ExceptionListener yListener2 = yListener.NewSubListener("SqlWorkerRemoveAllLizenzAssignments");
			_workerReturnWert = _parentManager.RemoveAllLizenzAssignments(yTProvider, yListener2);
			return !yListener2.HasCatchedExceptions;
		}
	}
}
