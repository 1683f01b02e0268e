/*
 * Collects callbacks on one TransactionProvider that run when its transaction ends.
 * HandleTransaction returns the handler already registered on the provider or registers a new one,
 * and the Register helpers add actions to it by id. HandleCommitted and HandleRollback, reached
 * through ITransactionStateHandler, call each stored action with true or false and then clear the
 * table.
 */
namespace CALNETEC.Common.SQL
{
	using System;
	/// <summary>
	/// Pro TransactionProvider als Singleton kommt ein TransactionActionStateHandler zum Einsatz, der diese speichert
	/// und sich im TransactionProvider identifizierbar registriert.
	/// </summary>
	public class TransactionActionStateHandler : CALNETEC.Common.SQL.ITransactionStateHandler
	{	
		/// <summary>
		/// Keyed by action id, so registering an id again replaces the earlier action.
		/// </summary>
		private HashtableEx<string, Action<Boolean>> _htexActions = new HashtableEx<string, Action<Boolean>>();		

		bool _isCommitted;
		bool _isRollbacked;

		public static TransactionActionStateHandler HandleTransaction(TransactionProvider yTProvider)
		{
			TransactionActionStateHandler tCompletionState = yTProvider.GetRegisteredStateHandlerOfType<TransactionActionStateHandler>();
			if (tCompletionState == null)
			{
				tCompletionState = new TransactionActionStateHandler();
				yTProvider.RegisterStateHandler(tCompletionState);
			}
			return tCompletionState;
		}

		public static void RegisterActionForCallAtCommitOrRollback(TransactionProvider yTProvider, string yActionId, Action<Boolean> yAction)
		{
			TransactionActionStateHandler.HandleTransaction(yTProvider).AddAction(yActionId, yAction);
		}

		public static void RegisterActionForCallOnlyAtCommit(TransactionProvider yTProvider, string yActionId, Action yAction)
		{
			// Wrapper that ignores the rollback case.
			TransactionActionStateHandler.HandleTransaction(yTProvider).AddAction(yActionId, delegate(Boolean committed)
				{
					if (committed)
					{
						yAction();
					}
				});
		}

		public static void RegisterActionForCallOnlyAtRollback(TransactionProvider yTProvider, string yActionId, Action yAction)
		{
			// Wrapper that ignores the commit case.
			TransactionActionStateHandler.HandleTransaction(yTProvider).AddAction(yActionId, delegate(Boolean committed)
			{
				if (!committed)
				{
					yAction();
				}
			});
		}
	
		public TransactionActionStateHandler()
			: base()
		{
		}

		public bool IsCommitted
		{
			get
			{
				return _isCommitted;
			}
		}

		public bool IsRollbacked
		{
			get
			{
				return _isRollbacked;
			}
		}

		#region ITransactionStateHandler Member

		public void AddAction(string yActionId, Action<Boolean> yAction)
		{
			_htexActions[yActionId] = yAction;
		}

		void CALNETEC.Common.SQL.ITransactionStateHandler.HandleCommitted()
		{			
			// The flag makes a second HandleCommitted run nothing. Actions are copied to an array
			// before being called. If one throws, the rest are skipped and neither the clear nor
			// the flag is reached.
			if (!_isCommitted)
			{
				foreach (Action<Boolean> del in _htexActions.ValuesToArray())
				{
					del(true);
				}
				_htexActions.Clear();
			}
			_isCommitted = true;
		}

		void CALNETEC.Common.SQL.ITransactionStateHandler.HandleCommitting(CALNETEC.Common.SQL.TransactionProvider yTProvider)
		{			
		}


		void CALNETEC.Common.SQL.ITransactionStateHandler.HandleRollback()
		{
			// Same once-only rule as commit. A rollback after a completed commit finds the table
			// empty.
			if (!_isRollbacked)
			{
				foreach (Action<Boolean> del in _htexActions.ValuesToArray())
				{
					del(false);
				}
				_htexActions.Clear();
			}
			_isRollbacked = true;			
		}

		bool CALNETEC.Common.SQL.ITransactionStateHandler.IsCommitted
		{
			get
			{
				return _isCommitted;
			}
		}

		#endregion
	}
}
