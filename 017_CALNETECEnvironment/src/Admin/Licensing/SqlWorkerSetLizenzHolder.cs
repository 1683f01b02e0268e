/*
 * Writes one holder through LizenzManager's provider overload with the TransactionProvider that
 * DoWork receives, declaring Serializable isolation. SetLizenzHolder passes it a sub-listener of
 * the caller's listener, this worker adds a second one, and WorkerReturnWert is returned only when
 * no exception was caught.
 */
using System.Data;
using CALNETEC.Common.Exceptions;
using CALNETEC.Common.SQL;
using CALNETEC.Environment.Data.Admin.Licensing;

namespace CALNETEC.Environment.Admin.Licensing
{
	class SqlWorkerSetLizenzHolder : SqlWorkerBase
	{
		private LizenzHolder _yHolder;

		private bool _workerReturnWert;

		private LizenzManager _parentManager;

		public override IsolationLevel IsolationLevelToTake => IsolationLevel.Serializable;

		public bool WorkerReturnWert => _workerReturnWert;

		public SqlWorkerSetLizenzHolder(LizenzHolder yyHolder, TransactionManager yTMan, LizenzManager yParentManager)
			: base(yTMan)
		{
			_yHolder = yyHolder;
			_parentManager = yParentManager;
		}

		public override bool DoWork(TransactionProvider yTProvider, ExceptionListener yListener)
		{
			ExceptionListener yListener2 = yListener.NewSubListener("SqlWorkerSetLizenzHolder");
			_workerReturnWert = _parentManager.SetLizenzHolder(_yHolder, yTProvider, yListener2);
			return !yListener2.HasCatchedExceptions;
		}
	}
}
