/*
 * Deletes one assignment by ID through LizenzManager's provider overload, which resets the
 * licensed-item cache before deleting, declaring Serializable isolation. RemoveLizenzAssignment
 * returns false when DoWork reports a caught exception and the SQL layer's result otherwise.
 */
using System;
using System.Data;
using CALNETEC.Common.Exceptions;
using CALNETEC.Common.SQL;

namespace CALNETEC.Environment.Admin.Licensing
{
	class SqlWorkerRemoveLizenzAssignment : SqlWorkerBase
	{
		private Guid _yID;

		private bool _workerReturnWert;

		private LizenzManager _parentManager;

		public override IsolationLevel IsolationLevelToTake => IsolationLevel.Serializable;

		public bool WorkerReturnWert => _workerReturnWert;

		public SqlWorkerRemoveLizenzAssignment(Guid yyID, TransactionManager yTMan, LizenzManager yParentManager)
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
			ExceptionListener yListener2 = yListener.NewSubListener("SqlWorkerRemoveLizenzAssignment");
			_workerReturnWert = _parentManager.RemoveLizenzAssignment(_yID, yTProvider, yListener2);
			return !yListener2.HasCatchedExceptions;
		}
	}
}
