/*
 * Deletes every holder through LizenzManager's provider overload with the TransactionProvider that
 * DoWork receives, declaring Serializable isolation. The manager returns WorkerReturnWert only
 * when the sub-listener caught no exception and false otherwise, so false can come from either
 * path.
 */
using System.Data;
using CALNETEC.Common.Exceptions;
using CALNETEC.Common.SQL;

namespace CALNETEC.Environment.Admin.Licensing
{
	class SqlWorkerRemoveAllLizenzHolders : SqlWorkerBase
	{
		private bool _workerReturnWert;

		private LizenzManager _parentManager;

		public override IsolationLevel IsolationLevelToTake => IsolationLevel.Serializable;

		public bool WorkerReturnWert => _workerReturnWert;

		public SqlWorkerRemoveAllLizenzHolders(TransactionManager yTMan, LizenzManager yParentManager)
			: base(yTMan)
		{
			_parentManager = yParentManager;
		}

		public override bool DoWork(TransactionProvider yTProvider, ExceptionListener yListener)
		{
			ExceptionListener yListener2 = yListener.NewSubListener("SqlWorkerRemoveAllLizenzHolders");
			_workerReturnWert = _parentManager.RemoveAllLizenzHolders(yTProvider, yListener2);
			return !yListener2.HasCatchedExceptions;
		}
	}
}
