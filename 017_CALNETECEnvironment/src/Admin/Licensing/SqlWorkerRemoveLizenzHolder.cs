/*
 * Deletes one holder by ID through LizenzManager's provider overload with the TransactionProvider
 * handed to DoWork, declaring Serializable isolation. RemoveLizenzHolder returns WorkerReturnWert
 * after a DoWork without caught exceptions, and false otherwise.
 */
using System;
using System.Data;
using CALNETEC.Common.Exceptions;
using CALNETEC.Common.SQL;

namespace CALNETEC.Environment.Admin.Licensing
{
	class SqlWorkerRemoveLizenzHolder : SqlWorkerBase
	{
		private Guid _yID;

		private bool _workerReturnWert;

		private LizenzManager _parentManager;

		public override IsolationLevel IsolationLevelToTake => IsolationLevel.Serializable;

		public bool WorkerReturnWert => _workerReturnWert;

		public SqlWorkerRemoveLizenzHolder(Guid yyID, TransactionManager yTMan, LizenzManager yParentManager)
			: base(yTMan)
		{
			_yID = yyID;
			_parentManager = yParentManager;
		}

		/// <summary>
		/// Only exceptions caught by the sub-listener decide success.
		/// </summary>
		public override bool DoWork(TransactionProvider yTProvider, ExceptionListener yListener)
		{
			ExceptionListener yListener2 = yListener.NewSubListener("SqlWorkerRemoveLizenzHolder");
			_workerReturnWert = _parentManager.RemoveLizenzHolder(_yID, yTProvider, yListener2);
			return !yListener2.HasCatchedExceptions;
		}
	}
}
