/*
 * Loads every holder through LizenzManager's provider overload with the TransactionProvider passed
 * into DoWork, declaring ReadCommitted. GetLizenzHolders returns WorkerReturnWert after success
 * and an empty array instead of null after failure, which the tenant lookups and GetLizenzText
 * rely on.
 */
using System.Data;
using CALNETEC.Common.Exceptions;
using CALNETEC.Common.SQL;
using CALNETEC.Environment.Data.Admin.Licensing;

namespace CALNETEC.Environment.Admin.Licensing
{
	class SqlWorkerGetLizenzHolders : SqlWorkerBase
	{
		private LizenzHolder[] _workerReturnWert;

		private LizenzManager _parentManager;

		public override IsolationLevel IsolationLevelToTake => IsolationLevel.ReadCommitted;

		public LizenzHolder[] WorkerReturnWert => _workerReturnWert;

		public SqlWorkerGetLizenzHolders(TransactionManager yTMan, LizenzManager yParentManager)
			: base(yTMan)
		{
			_parentManager = yParentManager;
		}

		public override bool DoWork(TransactionProvider yTProvider, ExceptionListener yListener)
		{
			ExceptionListener yListener2 = yListener.NewSubListener("SqlWorkerGetLizenzHolders");
			_workerReturnWert = _parentManager.GetLizenzHolders(yTProvider, yListener2);
			return !yListener2.HasCatchedExceptions;
		}
	}
}
