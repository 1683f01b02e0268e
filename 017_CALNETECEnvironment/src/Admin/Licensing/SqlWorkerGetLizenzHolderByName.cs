/*
 * Finds a holder by name through LizenzManager.GetLizenzHolderByName, with the TransactionProvider
 * handed to DoWork, declaring ReadCommitted. The name-based GetLizenzHolder passes in the caller's
 * listener unchanged, and this worker adds its own sub-listener beneath it.
 */
using System.Data;
using CALNETEC.Common.Exceptions;
using CALNETEC.Common.SQL;
using CALNETEC.Environment.Data.Admin.Licensing;

namespace CALNETEC.Environment.Admin.Licensing
{
	class SqlWorkerGetLizenzHolderByName : SqlWorkerBase
	{
		private string _yName;

		private LizenzHolder _workerReturnWert;

		private LizenzManager _parentManager;

		public override IsolationLevel IsolationLevelToTake => IsolationLevel.ReadCommitted;

		public LizenzHolder WorkerReturnWert => _workerReturnWert;

		public SqlWorkerGetLizenzHolderByName(string yyName, TransactionManager yTMan, LizenzManager yParentManager)
			: base(yTMan)
		{
			_yName = yyName;
			_parentManager = yParentManager;
		}

		/// <summary>
		/// The manager reads WorkerReturnWert only when this returns true; otherwise it returns
		/// null.
		/// </summary>
		public override bool DoWork(TransactionProvider yTProvider, ExceptionListener yListener)
		{
			ExceptionListener yListener2 = yListener.NewSubListener("SqlWorkerGetLizenzHolderByName");
			_workerReturnWert = _parentManager.GetLizenzHolderByName(_yName, yTProvider, yListener2);
			return !yListener2.HasCatchedExceptions;
		}
	}
}
