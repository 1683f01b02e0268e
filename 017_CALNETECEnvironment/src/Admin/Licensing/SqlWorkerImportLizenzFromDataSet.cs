/*
 * Runs the complete licence import in one DoWork call through LizenzManager's provider overload:
 * validation, deletion of all holders and assignments, and rewriting. It declares ReadCommitted,
 * while the remove and set workers declare Serializable.
 */
using System.Data;
using CALNETEC.Common.Exceptions;
using CALNETEC.Common.SQL;

namespace CALNETEC.Environment.Admin.Licensing
{
	class SqlWorkerImportLizenzFromDataSet : SqlWorkerBase
	{
		private DataSet _ds;

		private bool _workerReturnWert;

		private LizenzManager _parentManager;

		public override IsolationLevel IsolationLevelToTake => IsolationLevel.ReadCommitted;

		public bool WorkerReturnWert => _workerReturnWert;

		public SqlWorkerImportLizenzFromDataSet(DataSet yds, TransactionManager yTMan, LizenzManager yParentManager)
			: base(yTMan)
		{
			_ds = yds;
			_parentManager = yParentManager;
		}

		/// <summary>
		/// A true return with WorkerReturnWert false means the import stopped at a step, such as an
		/// expired file.
		/// </summary>
		public override bool DoWork(TransactionProvider yTProvider, ExceptionListener yListener)
		{
			ExceptionListener yListener2 = yListener.NewSubListener("SqlWorkerImportLizenzFromDataSet");
			_workerReturnWert = _parentManager.ImportLizenzFromDataSet(_ds, yTProvider, yListener2);
			return !yListener2.HasCatchedExceptions;
		}
	}
}
