/*
 * Owns one SqlConnection and one lazily begun SqlTransaction for a set of connection data and an
 * isolation level. It hands them to SqlCommands and ends them through Commit or Rollback, both of
 * which finish in Close. For each logical call context it keeps a list of begun provider IDs per
 * database key and mark, so a second transaction begun on the same database while another is open
 * logs a warning, and so does one that ends out of order. A serialized copy carries only its ID,
 * connection data, description, limit and the ID of its home TransactionManager. In the home
 * domain the copy wraps the registered original and forwards to it; elsewhere it is non-native and
 * every member that touches the connection throws. Registered ITransactionStateHandler objects are
 * told of committing, committed and rollback, and Committed/Rollbacked callbacks get back the
 * state registered for their target.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Serialization;
using System.Security.Permissions;

using CALNETEC.Common.Exceptions;
using CALNETEC.Common.SQL.Universal;

namespace CALNETEC.Common.SQL
{
	#region TransactionProvider
	/// <summary>
	/// 	SqlConnection und SqlTransaction Provider
	/// </summary>
	[Serializable]
	public class TransactionProvider: ISerializable, IIsolationLevelTainted
	{
		/// <summary>
		/// Marks the instance as native to this app domain but opens nothing: the connection opens
		/// and the transaction begins on the first read of Connection or Transaction. The command
		/// timeout starts at the global default.
		/// </summary>
		public TransactionProvider(SqlServerConnectionData yConnectionData, IsolationLevel yLevel)
		{
			_connectionData = yConnectionData;
			_isolationLevel = yLevel;
			_native = true;
			_minimalCommandTimeoutSeconds = UniversalManagerSql.DefaultSQLCommandTimeOutSec;
			DoHeartbeat("TP erzeugt.");
		}

		/// <summary>
		/// Gibt das Kommando frei, wenn es noch nicht null ist
		/// </summary>
		public static void DisposeIfNotNull(SqlCommand yCmd)
		{
			// Any exception from Dispose is swallowed, so this can be called from cleanup code
			// without masking an earlier error.
			try
			{
				if (yCmd != null)
					yCmd.Dispose();
			}
			catch
			{
			}
		}

		#region Recursion Detection
		/// <summary>
		/// The full slot name is prefix:current mark:transaction key, so each mark section and each
		/// database gets its own list of provider IDs.
		/// </summary>
		private const string ContextKeyTPCascadeStatePrefix = "TPCascadeState";

		static private DebugLog.LogChannel _logChannelCascadeWarning = DebugLog.LogChannel.GetLogChannel("TPCascadeWarning");

		/// <summary>
		/// Holds the IDs of providers whose transaction has begun and not yet ended in this call
		/// context for one key, newest at index 0. ILogicalThreadAffinative lets the CallContext
		/// carry it across remoting calls.
		/// </summary>
		[Serializable]
		private class TPCascadeWarningState : ILogicalThreadAffinative
		{
			public ArrayList AlTransactionProviderIDs
			{
				get {return _alTransactionProviderIDs;}
			}
			private ArrayList _alTransactionProviderIDs = new ArrayList();
		}//private class TPCascadeWarningState

		static private object _tpCascadeLockObject = new object();

		/// <summary>
		/// An absent slot yields a new empty state that is not stored yet; callers must pass it to
		/// SaveTPCascadeWarningState for a change to persist.
		/// </summary>
		static private TPCascadeWarningState GetCurrentTPCascadeWarningState(string yTransactionKey)
		{
			lock (_tpCascadeLockObject)
			{
			    TPCascadeWarningState state = CallContextHelper.GetData(String.Format("{0}:{1}:{2}",
			                     ContextKeyTPCascadeStatePrefix, 
			                     CurrentCallContextMark,
			                     yTransactionKey)) as TPCascadeWarningState;
			    if (state == null)
			        state = new TPCascadeWarningState();
			    return state;
			}
		}

		static private void SaveTPCascadeWarningState(TPCascadeWarningState yState, string yTransactionKey)
		{
			lock (_tpCascadeLockObject)
			{
			    // An empty list frees the slot rather than storing an empty state, so finished
			    // transactions leave no slot behind.
			    if (yState.AlTransactionProviderIDs.Count == 0)
			        CallContextHelper.FreeNamedDataSlot(String.Format("{0}:{1}:{2}",
			                                    ContextKeyTPCascadeStatePrefix, CurrentCallContextMark, yTransactionKey));
			    else
			        CallContextHelper.SetData(String.Format("{0}:{1}:{2}",
			                                ContextKeyTPCascadeStatePrefix, CurrentCallContextMark, yTransactionKey),
			                                yState);
			}
		}


		/// <summary>
		/// For database Sales, instance SQL1 and server DB01 this gives "[Sales] at [SQL1\DB01]";
		/// with no connection data the key is empty.
		/// </summary>
		static private string GetTransactionKey(TransactionProvider yTProvider)
		{
			if (yTProvider._connectionData == null)
				return "";
			return "[" + yTProvider._connectionData.Database + "] at [" + yTProvider._connectionData.InstanceName + "\\" + yTProvider._connectionData.ServerName + "]";
		}

		/// <summary>
		/// Runs when Transaction begins a transaction. The key is stored on the provider so
		/// HandleTransactionEnd looks in the same slot. If an ID is already listed, it logs a
		/// warning with the stack trace captured when that provider began, unless this provider
		/// reads uncommitted. Then this ID goes first in the list.
		/// </summary>
		static private void HandleTransactionBegin(TransactionProvider yTProvider)
		{
			lock (_tpCascadeLockObject)
			{
				string key = GetTransactionKey(yTProvider);
				yTProvider._transactionKey = key;
				TPCascadeWarningState state = GetCurrentTPCascadeWarningState(key);
				if (state.AlTransactionProviderIDs.Count > 0)
				{
					// Index 0 is the provider begun most recently under this key and mark.
					Guid tpID = (Guid) state.AlTransactionProviderIDs[0];
					string stackTrace = GetTPStackTrace(tpID);
					if (yTProvider.IsolationLevel != IsolationLevel.ReadUncommitted)
					{
						string actSTrace = "<StackTrace nicht ermittelt>";
						if (TransactionManager.DebugTPStackTrace)
							actSTrace = ExceptionInfo.GetStackTrace();
						DebugLogE.WriteLine(_logChannelCascadeWarning, "Warnung !!! Folgender TransactionProvider wurde bereits im aktuellen CallContext begonnen ID={0}, StackTrace, zu dem der andere TP begonnen wurde:\r\n{1}\r\nAktueller StackTrace:{2}", tpID, stackTrace , actSTrace);
					}
				}
			    state.AlTransactionProviderIDs.Insert(0, yTProvider.ID);
			    SaveTPCascadeWarningState(state, key);
			}
		}

		/// <summary>
		/// Disposes the table logger, then removes this ID. Index 0 is the well-nested case. A
		/// later index means the provider ended out of order; it is still removed, with a warning.
		/// A missing ID means it already ended or never began. Commit calls this with warnings on,
		/// and Close calls it again with false, so the second call after a commit finds nothing and
		/// stays silent.
		/// </summary>
		static private void HandleTransactionEnd(TransactionProvider yTProvider, bool yWarnIfNotWellCascaded)
		{
			if (yTProvider._tableLogger != null)
				yTProvider._tableLogger.Dispose();
            
            yTProvider._tableLogger = null;

			lock (_tpCascadeLockObject)
			{
				string key = yTProvider._transactionKey;
				// An empty key means no transaction was begun, so it is computed here to look in
				// the right slot.
				if (key == "")
				{
					key = GetTransactionKey(yTProvider);
					yTProvider._transactionKey = key;
				}
				TPCascadeWarningState state = GetCurrentTPCascadeWarningState(key);
			    int idx = state.AlTransactionProviderIDs.IndexOf(yTProvider.ID);
			    if (idx == 0)
			        state.AlTransactionProviderIDs.RemoveAt(0);
			    else if (idx < 0)
			    {
					if (yTProvider.IsolationLevel != IsolationLevel.ReadUncommitted)
					{
						string actSTrace = "<StackTrace nicht ermittelt>";
						if (TransactionManager.DebugTPStackTrace)
							actSTrace = ExceptionInfo.GetStackTrace();
						if (yWarnIfNotWellCascaded)
                            DebugLogE.WriteLine(_logChannelCascadeWarning, "Nicht wohl-cascadierter TransactionProvider {0} (konnte nicht ermitteln, wann erstellt)!!! StackTrace:{1}", yTProvider.ID, actSTrace);
					}
			    }
			    else
			    {
					if (yTProvider.IsolationLevel != IsolationLevel.ReadUncommitted)
					{
						string actSTrace = "<StackTrace nicht ermittelt>";
						if (TransactionManager.DebugTPStackTrace)
							actSTrace = ExceptionInfo.GetStackTrace();
						if (yWarnIfNotWellCascaded)
							DebugLogE.WriteLine(_logChannelCascadeWarning, "Nicht wohl-cascadierter TransactionProvider {0} (wurde nicht zuletzt erstellt)!!! StackTrace:{1}", yTProvider.ID, actSTrace);
					}
			        state.AlTransactionProviderIDs.RemoveAt(idx);
			    }
			    SaveTPCascadeWarningState(state, key);
			}
		}

		/// <summary>
		/// Returns the stack trace captured when the given provider began, found through the static
		/// manager. It returns empty for Guid.Empty, with no manager, or when the provider is
		/// unknown in this domain; in that last case it also logs the current trace. Unless
		/// DebugTPStackTrace is set, the captured trace is only the fixed not-determined text.
		/// </summary>
		static private string GetTPStackTrace(Guid yTransactionProviderID)
		{
			string stackTrace = "";
			lock (_tpCascadeLockObject)
			{
				if (yTransactionProviderID != Guid.Empty)
				{
					if (StaticTransactionManager != null)
					{
						TransactionProvider tp = StaticTransactionManager.GetTransactionProvider(yTransactionProviderID);
						if (tp == null)
						{
							string actSTrace = "<StackTrace nicht ermittelt>";
							if (TransactionManager.DebugTPStackTrace)
								actSTrace = ExceptionInfo.GetStackTrace();
							DebugLogE.WriteLine(_logChannelCascadeWarning, "Der cascadierte TransactionProvider {0} ist in dieser AppDomain nicht nativ. Daher ist kein StackTrace verfügbar, gebe daher aktuellen StackTrace aus:\r\n{1}", yTransactionProviderID, actSTrace);
							return "";
						}
						stackTrace = tp._stackTrace;
					}
				}
			}
			return stackTrace;
		}

		private const string ContextKeyTPCallStateName = "TPCallState";

		/// <summary>
		/// A stack of marks for the current logical call context. Its top mark becomes part of the
		/// cascade slot name, so providers begun inside a pushed section are tracked apart from
		/// those outside it.
		/// </summary>
		[Serializable]
		private class TPCallState : ILogicalThreadAffinative
		{
			private Stack _stackMark;

			public void PushMark(string yMark)
			{
				if (_stackMark == null)
					_stackMark = new Stack();
				_stackMark.Push(yMark);
			}
			/// <summary>
			/// The stack is set to null as soon as it empties, so Pop never runs on an empty stack,
			/// and CurrentMark and IsEmpty read as empty afterwards.
			/// </summary>
			public void PopMark()
			{
				if (_stackMark != null)
				{
					_stackMark.Pop();
					if (_stackMark.Count <= 0)
						_stackMark = null;
				}
			}
			public string CurrentMark
			{
				get
				{
					if (_stackMark == null)
						return "";
					string mark = _stackMark.Peek() as string;
					if (mark == null)
						mark = "";
					return mark;
				}
			}
			public bool IsEmpty
			{
				get {return (_stackMark == null) || (_stackMark.Count <= 0);}
			}
		}//private class TPCallState

		/// <summary>
		/// The state is written back with SetData so that a newly created state gets into the
		/// context.
		/// </summary>
		static public void PushMarkCallContext(string yMark)
		{
		    TPCallState tpState = CallContextHelper.GetData(ContextKeyTPCallStateName) as TPCallState;
		    if (tpState == null)
		        tpState = new TPCallState();
		    tpState.PushMark(yMark);
		    CallContextHelper.SetData(ContextKeyTPCallStateName, tpState);
		}

		/// <summary>
		/// After the last mark is popped the slot is freed; otherwise the changed state is stored
		/// again. A pop with no state does nothing.
		/// </summary>
		static public void PopMarkCallContext()
		{
			TPCallState tpState = CallContextHelper.GetData(ContextKeyTPCallStateName) as TPCallState;
		    if (tpState != null)
		    {
		        tpState.PopMark();
		        if (tpState.IsEmpty)
		        {
		            tpState = null;
		            CallContextHelper.FreeNamedDataSlot(ContextKeyTPCallStateName);
		        }
		    }
		    if (tpState != null)
		        CallContextHelper.SetData(ContextKeyTPCallStateName, tpState);
		}

		/// <summary>
		/// Pushes a mark on construction and pops it once, on Dispose or finalization; _popped
		/// stops a second pop.
		/// </summary>
		private class TPMarkCallContextSection: IDisposable
		{
            private bool _popped = false;

			public TPMarkCallContextSection(string yName)
			{
				PushMarkCallContext(yName);
			}
			~TPMarkCallContextSection()
			{
				Dispose(false);
			}
			protected virtual void Dispose(bool yInDispose)
			{
			    if (!_popped)
			    {
			        _popped = true; 
			        PopMarkCallContext();
    			}
   			}
			public void Dispose()
			{
				Dispose(true);
			}
		}

		/// <summary>
		/// Meant for a using block: providers begun inside see a different cascade slot, so an open
		/// provider outside on the same database raises no warning.
		/// </summary>
		static public IDisposable PushPopMarkCallContextSection(string yMark)
		{
			return new TPMarkCallContextSection(yMark);
		}

		/// <summary>
		/// Empty when no mark is pushed, which gives slot names of the form "TPCascadeState::key".
		/// </summary>
		static public string CurrentCallContextMark
		{
			get
			{
				TPCallState tpState = CallContextHelper.GetData(ContextKeyTPCallStateName) as TPCallState;
			    if (tpState != null)
			        return tpState.CurrentMark;
			    return "";
			}
		}


		/// <summary>
		/// Uses only the key of yTProvider. It walks the listed IDs from the last element, the
		/// oldest begun, toward the newest, and returns the first one the static manager still
		/// knows. With the list [C,B,A], A is tried first. It returns null when nothing is found or
		/// there is no manager.
		/// </summary>
		static public TransactionProvider GetCurrentThreadContextTransactionProvider(TransactionProvider yTProvider)
		{
			TransactionProvider tProvider = null;
			if (StaticTransactionManager != null)
			{
				TPCascadeWarningState state = GetCurrentTPCascadeWarningState(GetTransactionKey(yTProvider));
				if (state.AlTransactionProviderIDs.Count > 0)
				{
					Guid[] arr = state.AlTransactionProviderIDs.ToArray(typeof(Guid)) as Guid[];
					for (int i = arr.Length - 1; i >= 0; i--)
					{
						Guid tpID = arr[i];
						tProvider = StaticTransactionManager.GetTransactionProvider(tpID);
						DebugLogP.WriteLine(_logChannelCascadeWarning,
							"GetCurrentThreadContextTransactionProvider,: Zu ID {0} (Index {1}/{2}) wurde kein TP gefunden!!!", 
							tpID, i, arr.Length);
						if (tProvider != null)
							break;
					}
				}
			}
			else
			{
				DebugLogE.WriteLine(_logChannelCascadeWarning,
					"GetCurrentThreadContextTransactionProvider: Funktionalität ohne TransactionProvider.StaticTransactionManager nicht möglich!!");
			}
	        return tProvider;
		}

		/// <summary>
		/// When null, heartbeats, lookups and finalization are skipped, and a first serialization
		/// throws.
		/// </summary>
		internal static TransactionManager StaticTransactionManager = null;
		#endregion


		#region Call-Abfangoperationen

		/// <summary>
		/// A new ID per instance; the deserialization constructor replaces it with the sender's ID,
		/// so both copies name the same provider.
		/// </summary>
		private Guid _id = Guid.NewGuid();
		/// <summary>
		/// Empty until the first serialization stamps the ID of the home TransactionManager.
		/// </summary>
		private Guid _tmId = Guid.Empty;
		/// <summary>
		/// Set when the transaction begins; GetTPStackTrace reads it for cascade warnings.
		/// </summary>
		private string _stackTrace = "";
		private string _transactionKey = "";
		private string _alias = "";
		private string _description = "";
		private TimeSpan _limit = TimeSpan.Zero;

		/// <summary>
		/// Nesting depth of PushDontReUse/PopDontReUse; DontReUse is true while it is above zero.
		/// </summary>
		private int _dontReUseCount = 0;

		/// <summary>
		/// Callbacks are kept per instance under the two private key objects below. These keys also
		/// identify the entries registered with StateTaggedEventArgs.
		/// </summary>
		[NonSerialized]
		private EventHandlerList _events = new EventHandlerList();
		[NonSerialized]
		protected IsolationLevel _isolationLevel = IsolationLevel.Unspecified;

		[NonSerialized]
		private object _eventKeyRollbacked = new object();
		[NonSerialized]
		private object _eventKeyCommitted = new object();

		/// <param name="yState">Objekt, das im EventHandler StateTaggedEventArgs.State abfragbar dann ist, wenn die Object identisch mit "yState" ist</param>
		public void AddCommittedCallback(object yState, StateTaggedEventHandler yHandler)
		{
			// A null handler is ignored. Non-null state is registered per provider, event key and
			// handler target, so OnCommitted can hand it back to that target.
			if (_events != null  &&  yHandler != null)
			{
				_events.AddHandler(_eventKeyCommitted, yHandler);
				if (yState != null)
					StateTaggedEventArgs.RegisterState(this, _eventKeyCommitted, yHandler.Target, yState);
			}
		}

		public void RemoveCommittedCallback(object yState, StateTaggedEventHandler yHandler)
		{
			// Removes the handler and the state registered for its target under the committed key.
			if (_events != null  &&  yHandler != null)
			{
				_events.RemoveHandler(_eventKeyCommitted, yHandler);
				if (yState != null)
					StateTaggedEventArgs.UnRegisterState(this, _eventKeyCommitted, yHandler.Target, yState);
			}
		}

		/// <param name="yState">Objekt, das im EventHandler StateTaggedEventArgs.State abfragbar dann ist, wenn die Object identisch mit "yState" ist</param>
		public void AddRollbackedCallback(object yState, StateTaggedEventHandler yHandler)
		{
			// Same as the committed case, but under the rollback key.
			if (_events != null  &&  yHandler != null)
			{
				_events.AddHandler(_eventKeyRollbacked, yHandler);
				if (yState != null)
					StateTaggedEventArgs.RegisterState(this, _eventKeyRollbacked, yHandler.Target, yState);
			}
		}

		public void RemoveRollbackedCallback(object yState, StateTaggedEventHandler yHandler)
		{
			if (_events != null  &&  yHandler != null)
			{
				_events.RemoveHandler(_eventKeyRollbacked, yHandler);
				if (yState != null)
					StateTaggedEventArgs.UnRegisterState(this, _eventKeyRollbacked, yHandler.Target, yState);
			}
		}

		/// <summary>
		/// Each delegate in the invocation list is called on its own so it receives the state
		/// registered for its own target. An exception from one handler leaves the later ones
		/// uncalled and propagates out of Commit, after which Close still runs.
		/// </summary>
		protected virtual void OnCommitted()
		{
			if (_events != null)
			{
				Delegate eh = _events[_eventKeyCommitted];
				if (eh != null)
				{
					foreach (StateTaggedEventHandler nextHandler in eh.GetInvocationList())
					{
						object state = StateTaggedEventArgs.GetState(this, _eventKeyCommitted, nextHandler.Target);
						nextHandler(this, new StateTaggedEventArgs(state));
					}
				}
			}
		}

		/// <summary>
		/// Raised at the start of Rollback, before the SqlTransaction is actually rolled back in
		/// Close; handlers are called the same way as in OnCommitted.
		/// </summary>
		protected virtual void OnRollbacked()
		{
			if (_events != null)
			{
				Delegate eh = _events[_eventKeyRollbacked];
				if (eh != null)
				{
					foreach (StateTaggedEventHandler nextHandler in eh.GetInvocationList())
					{
						object state = StateTaggedEventArgs.GetState(this, _eventKeyRollbacked, nextHandler.Target);
						nextHandler(this, new StateTaggedEventArgs(state));
					}
				}
			}
		}

		#endregion


		/// <summary>
		/// Reading Transaction opens the connection and begins the transaction if needed, so every
		/// command prepared here joins it.
		/// </summary>
		public void ApplyToSQLCommand(SqlCommand ySqlCommand)
		{
			EnsureNative();
			ySqlCommand.Connection = this.Transaction.Connection;
			ySqlCommand.Transaction= this.Transaction;
			ySqlCommand.CommandTimeout = MinimalCommandTimeOutSeconds;
		}

		private int _minimalCommandTimeoutSeconds;
		/// <summary>
		/// The getter returns the larger of the stored value and the global default, and the setter
		/// only raises the stored value. With a default of 30, setting 120 gives 120 and a later 60
		/// is ignored; if the default becomes 300, the getter returns 300.
		/// </summary>
		public int MinimalCommandTimeOutSeconds
		{
			get
			{
				if (UniversalManagerSql.DefaultSQLCommandTimeOutSec > _minimalCommandTimeoutSeconds)
					return UniversalManagerSql.DefaultSQLCommandTimeOutSec;
				return _minimalCommandTimeoutSeconds;
			}
			set
			{
				if (value > _minimalCommandTimeoutSeconds)
					_minimalCommandTimeoutSeconds = value;
			}
		}

		public SqlCommand NewSqlCommand(string yCommandText)
		{
			SqlCommand cmd = new SqlCommand(yCommandText);
			ApplyToSQLCommand(cmd);
			return cmd;
		}

		public SqlCommand NewSqlCommand()
		{
			SqlCommand cmd = new SqlCommand();
			ApplyToSQLCommand(cmd);
			return cmd;
		}

		/// <summary>
		/// True for an instance created in this domain, or for a copy that wraps one.
		/// </summary>
		public bool Native
		{
			get
			{
				if (_wrappedProvider != null)
					return _wrappedProvider.Native;
				return _native;
			}
		}

		/// <summary>
		/// The first read opens the connection, begins a transaction at the isolation level,
		/// records the stack trace and registers the begin for cascade tracking; later reads only
		/// send a heartbeat. Close nulls both fields, so a read after Commit or Rollback opens a
		/// new connection and begins a new transaction.
		/// </summary>
		public SqlTransaction Transaction
		{
			get
			{
				EnsureNative();
				if (_wrappedProvider != null)
					return _wrappedProvider.Transaction;
				if (_transaction == null)
				{
					EnsureOpen();
					if (TransactionManager.DebugTPs)
						DebugLogP.WriteLine("TP {0}:Transaction noch nicht gestartet, starte daher neue mit {1}", _id, _isolationLevel);
					_transaction = _connection.BeginTransaction(_isolationLevel);
					string actSTrace = "<StackTrace nicht ermittelt>";
					if (TransactionManager.DebugTPStackTrace)
						actSTrace = ExceptionInfo.GetStackTrace();
					_stackTrace = actSTrace;
					HandleTransactionBegin(this);
					DoHeartbeat("Transaction started");
				}
				else
					DoHeartbeat("Transaction abgerufen");
				return _transaction;
			}
		}

		/// <summary>
		/// Opens the connection if needed, but does not begin a transaction.
		/// </summary>
		public SqlConnection Connection
		{
			get
			{
				EnsureNative();
				if (_wrappedProvider != null)
					return _wrappedProvider.Connection;
				if (_connection == null)
					EnsureOpen();
				DoHeartbeat("Connection abgerufen");
				return _connection;
			}
		}

		/// <summary>
		/// Does not open anything; it is false until Connection or Transaction has opened the
		/// connection, and again after Close.
		/// </summary>
		public bool HasConnection()
		{
			EnsureNative();
			if (_wrappedProvider != null)
				return _wrappedProvider.HasConnection();
			DoHeartbeat("HasConnection abgerufen");
			if (_connection == null)
				return false;
			return true;
		}

		public bool HasLivingDataReader()
		{
			EnsureNative();
			if (_wrappedProvider != null)
				return _wrappedProvider.HasLivingDataReader();

			// The reader check runs only when a connection exists.
			return HasConnection()   &&   SqlHelpers.ConnectionHasLivingDataReader(_connection);
		}

		/// <summary>
		/// The call is counted and Rollbacked is raised first. A wrapper forwards the call; a
		/// native provider does nothing more here. The SqlTransaction rollback, state-handler
		/// rollback and handler disposal all happen in Close in the finally block.
		/// </summary>
		public void Rollback()
		{
			_rollBackCallCount++;
			try
			{
				EnsureNative();
				OnRollbacked();
				if (_wrappedProvider != null)
					_wrappedProvider.Rollback();
				else
				{
					if (!_native)
					{
						DebugLogE.WriteLine("Der TransactionProvider {0}, {1} ist in dieser AppDomain nicht nativ! Er kann daher hier nicht gerollbackt werden!", this.ID, this.ConnectionData);
						throw new SystemException("TransactionProvider können nur in der AppDomain gerollbackt werden, in der sie erzeugt werden!!");
					}
					if (TransactionManager.DebugTPs)
						DebugLogP.WriteLine("TP {0}: Rollback", _id);
				}
			}
			finally
			{
				Close();
			}
		}

		public void IfTrueCommitElseRollback(bool yDoCommit)
		{
			if (yDoCommit)
				Commit();
			else
				Rollback();
		}

		/// <summary>
		/// Order: committing handlers, SqlTransaction.Commit, committed handlers, Committed
		/// callbacks, end of cascade tracking. If a committing handler throws, nothing is committed
		/// and Close rolls the open transaction back. If no transaction was ever begun, handlers
		/// and callbacks still run as after a commit. Close then closes the connection and disposes
		/// the handlers.
		/// </summary>
		public void Commit()
		{
			_commitCallCount++;
			try
			{
				EnsureNative();
				if (_wrappedProvider != null)
					_wrappedProvider.Commit();
				else if (_native)
				{
					HandleStateHandlersCommitting();
					if (_transaction != null)
					{
						_transaction.Commit();
						HandleStateHandlersCommitted();
						OnCommitted();
						HandleTransactionEnd(this, true);
						if (TransactionManager.DebugTPs)
							DebugLogP.WriteLine("TP {0}: Commit.", _id);
						_transaction = null;
					}
					else
					{
						HandleStateHandlersCommitted();
						OnCommitted();
						if (TransactionManager.DebugTPs)
							DebugLogP.WriteLine("TP {0}: Sollte Committen, habe jedoch keine Transaction.", _id);
					}
				}
				else
				{
					DebugLogE.WriteLine("Der TransactionProvider {0}, {1} ist in dieser AppDomain nicht nativ! Er kann daher hier nicht comitted werden!", this.ID, this.ConnectionData);
					throw new SystemException("TransactionProvider können nur in der AppDomain committed werden, in der sie erzeugt werden!!");
				}
			}
			finally
			{
				Close();
			}
		}

		SqlServerConnectionData _connectionData;
		public SqlServerConnectionData ConnectionData
		{
			get
			{
				if (_wrappedProvider != null)
					return _wrappedProvider.ConnectionData;
				return _connectionData;
			}
		}

		#region Connection
		/// <summary>
		/// Set only by the deserialization constructor in the home domain; most members forward to
		/// it, so the copy acts as the original.
		/// </summary>
		[NonSerialized]
		private TransactionProvider _wrappedProvider;
		[NonSerialized]
		internal SqlConnection _connection;
		[NonSerialized]
		internal SqlTransaction _transaction;
		[NonSerialized]
		private bool _native;

		/// <summary>
		/// The StateChange handler is attached after Open, so the opening transition sends no extra
		/// heartbeat.
		/// </summary>
		void EnsureOpen()
		{
			if (_connection == null)
			{
				if (TransactionManager.DebugTPs)
					DebugLogP.WriteLine("TP {0}:Connection noch nicht geöffnet, öffne daher mit ConnectionString {1}", _id, _connectionData);
				_connection = new SqlConnection(_connectionData.ConnectionString);
				DoHeartbeat("Connection opened");
				_connection.Open();
				_connection.StateChange += new StateChangeEventHandler(_connection_StateChange);
			}
		}

		/// <summary>
		/// Runs at the end of every Commit and Rollback. It releases tagged state, rolls back any
		/// transaction still open and closes the connection, logging errors. It then ends cascade
		/// tracking silently and clears both fields. Next it asks the manager to finalize this ID,
		/// rolls back uncommitted handlers in reverse order and disposes them. The handler list is
		/// cleared, so registrations do not carry over to a later transaction.
		/// </summary>
		void Close()
		{
			StateTaggedEventArgs.HandleDispose(this);
			try
			{
				// Bit test on State; only an open connection is rolled back and closed.
				if (_connection != null  &&  (_connection.State & ConnectionState.Open) == ConnectionState.Open)
				{
					if (_transaction != null)
					{
						try
						{
							_transaction.Rollback();
							HandleTransactionEnd(this, true);
						}
						catch (Exception ex)
						{
							DebugLogE.WriteLine("Fehler:\r\n{0}", new ExceptionInfo(ex));
						}
					}
					try
					{
						_connection.Close();
					}
					catch (Exception ex)
					{
						DebugLogE.WriteLine("Fehler:\r\n{0}", new ExceptionInfo(ex));
					}
				}
			}
			catch
			{
				// Fallback when inspecting the connection state throws: one more close attempt,
				// ignoring errors.
				try
				{
					_connection.Close();
				}
				catch
				{
				}
			}
			// Passes false because Commit may already have ended tracking; a missing ID then
			// causes no warning.
			HandleTransactionEnd(this, false);
			_transaction = null;
			_connection = null;
			try
			{
				if (StaticTransactionManager != null)
					StaticTransactionManager.FinalizeTransactionProvider(ID);
			}
			catch (Exception ex)
			{
				DebugLogE.WriteLine("Fehler:\r\n{0}", new ExceptionInfo(ex));
			}

			lock (_listStateHandlersSyncRoot)
			{
				HandleStateHandlersRollback();

				foreach (ITransactionStateHandler handler in _listStateHandlers)
				{
					try
					{
						IDisposable disp = handler as IDisposable;
						if (disp != null)
							disp.Dispose();
					}
					catch
					{
					}
				}

				_listStateHandlers.Clear();

			}
		}

		#endregion

		/// <summary>
		/// Errors are logged, never thrown, so a heartbeat cannot break the constructor, getters or
		/// Close.
		/// </summary>
		private void DoHeartbeat(string yReason)
		{
			try
			{
				if (StaticTransactionManager != null)
					StaticTransactionManager.DoTransactionProviderHeartbeat(this, yReason);
			}
			catch (Exception ex)
			{
				DebugLogE.WriteLine("Fehler:\r\n{0}", new ExceptionInfo(ex));
			}
		}

		#region ISerializable

		/// <summary>
		/// Entries are matched by name. If the recorded manager ID equals this domain's manager,
		/// the original must be registered there. The copy then wraps it, becomes native and copies
		/// its limit onto the original; if the original is not registered, this throws. Otherwise
		/// the copy is only passed through and stays non-native.
		/// </summary>
		protected TransactionProvider(SerializationInfo info, StreamingContext context)
		{
			_native = false;
			SerializationInfoEnumerator et = info.GetEnumerator();
			while (et.MoveNext())
			{
				SerializationEntry entry = et.Current;
				if (entry.Name == "ID" && entry.Value is string)
					_id = new Guid((string) entry.Value);
				if (entry.Name == "TMID" && entry.Value is string)
					_tmId = new Guid((string) entry.Value);
				else if (entry.Name == "ConnectionData" && entry.Value is SqlServerConnectionData)
					_connectionData = (SqlServerConnectionData) entry.Value;
				else if (entry.Name == "Description" && entry.Value is string)
					_description = (string) entry.Value;
				else if (entry.Name == "Limit" && entry.Value is TimeSpan)
					_limit = (TimeSpan) entry.Value;
			}
			Guid tmID = Guid.Empty;
			if (StaticTransactionManager != null)
				tmID = StaticTransactionManager.ID;
			if (tmID == _tmId)
			{
				TransactionProvider nativeTProvider = StaticTransactionManager.GetTransactionProvider(this.ID);
				if (nativeTProvider != null)
				{
					_native = true;
					if (TransactionManager.DebugTPs)
						DebugLogP.WriteLine("TP {0} in der aktuellen AppDomain wohlbekannt, weise nun private Fields zu.", _id);
					// A limit changed on the remote side reaches the original when the copy comes
					// home.
					nativeTProvider._limit = _limit;
					_wrappedProvider = nativeTProvider;

					foreach (ITransactionStateHandler handler in _listStateHandlers)
					{
                        if (!_wrappedProvider._listStateHandlers.Contains(handler))
						    _wrappedProvider._listStateHandlers.Add(handler);
					}

					if (TransactionManager.DebugTPs)
						DebugLogP.WriteLine("TP {0}: Gewrappten Provider zugewiesen.", _id);
				}
				else
					throw new SystemException(
						String.Format("Der TransactionProvider {0} ist dem TransactionManager {1} der aktuellen AppDomain nicht bekannt, obwohl er ihm bekannt sein müßte !!!", _id, _tmId));
			}
			else
			{
				_native = false;
				_wrappedProvider = null;
				if (TransactionManager.DebugTPs)
					DebugLogP.WriteLine("TP {0} wird in der aktuellen AppDomain nur weitergereicht (Hiesiger TM:{1}, mein TM:{2}).", _id, tmID, _tmId);
			}
		}

		/// <summary>
		/// The first serialization needs a manager and stamps its ID as home; later ones keep that
		/// ID. Created in domain A with manager a and sent to B, the copy carries a; B's manager b
		/// differs, so B only passes it on. Sent back, it still carries a, and A wraps its
		/// original. The alias is not written.
		/// </summary>
		[SecurityPermissionAttribute(SecurityAction.Demand, SerializationFormatter=true)]
		void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context) 
		{
			info.AddValue("ID", _id.ToString("D", System.Globalization.CultureInfo.InvariantCulture));
			info.AddValue("ConnectionData", _connectionData, typeof (SqlServerConnectionData));
			info.AddValue("Description", _description);

			info.AddValue("Limit", _limit);

			Guid nowTMId = Guid.Empty;
			if (_tmId == Guid.Empty)
			{
				if (TransactionManager.DebugTPs)
					DebugLogP.WriteLine("TP {0}: Erstmalige Serialisierung.", _id);
				if (StaticTransactionManager != null)
				{
					_tmId = StaticTransactionManager.ID;
					nowTMId = _tmId;
				}
				else
					throw new SystemException(
						String.Format("Der TransactionProvider {0} konnte nicht serialsiert werden, da in dieser AppDomain kein TransactionManager zur Vefügung steht!!", _id));
			}
			else
			{
				if (TransactionManager.DebugTPs)
					DebugLogP.WriteLine("TP {0}: Neuerliche Serialisierung.", _id);
				if (StaticTransactionManager != null)
					nowTMId = StaticTransactionManager.ID;
			}

			info.AddValue("TMID", _tmId.ToString("D", System.Globalization.CultureInfo.InvariantCulture));

			// The manager gets a heartbeat only when the provider is serialized in its home
			// domain.
			if (StaticTransactionManager != null  &&  nowTMId == _tmId)
			{
				StaticTransactionManager.DoTransactionProviderHeartbeat(this, "Serialisierung");
				if (TransactionManager.DebugTPs)
					DebugLogP.WriteLine("TP {0}: Daten dem TM mitgeteilt.", _id);
			}
			else
			{
				if (TransactionManager.DebugTPs)
					DebugLogP.WriteLine("TP {0}: Hier anscheinend nicht beheimatet (Heimat-TM:{1})", _id, _tmId);
			}
		}
		#endregion

		internal Guid ID
		{
			get {return _id;}
		}


		public IsolationLevel IsolationLevel
		{
			get 
			{
				if (_wrappedProvider != null)
					return _wrappedProvider.IsolationLevel;
				return _isolationLevel;
			}
		}

		private void _connection_StateChange(object sender, StateChangeEventArgs e)
		{
			DoHeartbeat(String.Format("ConnectionState geändert von {0} auf {1}", e.OriginalState, e.CurrentState));
		}

		/// <summary>
		/// Throws unless this instance is, or wraps, a provider created in this domain.
		/// </summary>
		private void EnsureNative()
		{
			if (!this.Native)
				throw new SystemException(
					String.Format("Der TransactionProvider {0} ist in der aktuellen AppDomain nicht beheimatet!!\r\nStackTrace:\r\n{1}", this.ID, Environment.StackTrace));
		}

		public string Alias
		{
			get { return _alias; }
			set { _alias = value; }
		}

		public string Description
		{
			get { return _description; }
			set { _description = value; }
		}

		public TimeSpan Limit
		{
			get { return _limit; }
			set { _limit = value; }
		}

		/// <summary>
		/// Forwarded to the original when wrapping, so the count lives in one place.
		/// </summary>
		public void PushDontReUse()
		{
			if (_wrappedProvider != null)
				_wrappedProvider.PushDontReUse();
			else
			{
				_dontReUseCount ++;
			}
		}

		public bool DontReUse
		{
			get
			{
				if (_wrappedProvider != null)
					return _wrappedProvider.DontReUse;
				return _dontReUseCount > 0;
			}
		}

		public void PopDontReUse()
		{
			if (_wrappedProvider != null)
				_wrappedProvider.PopDontReUse();
			else
			{
				_dontReUseCount --;
			}
		}

		/// <summary>
		/// Pushes on construction and pops once, on Dispose or finalization; _disposed stops a
		/// second pop.
		/// </summary>
		private class MyOwnDontReUseSection: MarshalByRefObject, IDisposable
		{
            private TransactionProvider _parent;
            private bool _disposed;

			public MyOwnDontReUseSection(TransactionProvider yTProvider)
			{
				_parent = yTProvider;
				_parent.PushDontReUse();
			}
			~MyOwnDontReUseSection()
			{
				Dispose(false);
			}
			private void Dispose(bool yInDispose)
			{
				if (_disposed)
					return;
				_disposed = true;
				_parent.PopDontReUse();
			}
			public void Dispose()
			{
				Dispose(true);
			}
		}

		public IDisposable PushPopDontReUseSection()
		{
			return new MyOwnDontReUseSection(this);
		}

        /// <summary>
        /// Per call context counter; a missing or non-int slot counts as 0. It uses the shared
        /// cascade lock.
        /// </summary>
        private static int GetTPTrySqlWorkerReUse()
        {
            lock (_tpCascadeLockObject)
            {
                object data = CallContextHelper.GetData(ContextKeyTPTrySqlWorkerReUse);
                if (data is Int32)
                    return (int)data;
                return 0;
            }
        }
        private static void IncrementTPTrySqlWorkerReUse()
        {
            lock (_tpCascadeLockObject)
            {
                int n = GetTPTrySqlWorkerReUse();
                n++;
                CallContextHelper.SetData(ContextKeyTPTrySqlWorkerReUse, n);
            }
        }
        /// <summary>
        /// At zero or below the slot is freed instead of storing the count.
        /// </summary>
        private static void DecrementTPTrySqlWorkerReUse()
        {
            lock (_tpCascadeLockObject)
            {
                int n = GetTPTrySqlWorkerReUse();
                n --;
                if (n <= 0)
                    CallContextHelper.FreeNamedDataSlot(ContextKeyTPTrySqlWorkerReUse);
                else
                    CallContextHelper.SetData(ContextKeyTPTrySqlWorkerReUse, n);
            }
        }
        /// <summary>
        /// True inside at least one open SqlWorkerTrySqlWorkerReUseSection in this call context.
        /// </summary>
        internal static bool ShouldTPTrySqlWorkerReUse
        {
            get
            {
                return GetTPTrySqlWorkerReUse() > 0;
            }
        }
        private class MyOwnTryReUseSection: MarshalByRefObject, IDisposable
        {
            private bool _disposed;

            public MyOwnTryReUseSection()
            {
                IncrementTPTrySqlWorkerReUse();
            }
            ~MyOwnTryReUseSection()
            {
                Dispose(false);
            }
            private void Dispose(bool yInDispose)
            {
                if (_disposed)
                    return;
                _disposed = true;
                DecrementTPTrySqlWorkerReUse();
            }
            public void Dispose()
            {
                Dispose(true);
            }
        }
        private const string ContextKeyTPTrySqlWorkerReUse = "TPTrySqlWorkerReUse";
        /// <summary>
        /// Meant for a using block; nested sections raise the counter and each Dispose lowers it
        /// once.
        /// </summary>
        public static IDisposable SqlWorkerTrySqlWorkerReUseSection()
        {
            return new MyOwnTryReUseSection();
        }

		/// <summary>
		/// Registers only if no handler of type T with the same ID is present; a null handler is
		/// ignored.
		/// </summary>
		public void RegisterStateHandlerIfNotAlreadyRegisteredHandlerWithSameID<T>(T yHandler)
			where T: class, ITransactionStateHandler, IIDTaintedObject
		{
			if (yHandler == null)
				return;
			if (!this.HasAlreadyRegisteredStateHandlerWithID<T>(yHandler.ID))
				this.RegisterStateHandler(yHandler);			
		}

		public void RegisterStateHandlerIfNotAlreadyRegisteredHandlerOfSameType<T>(T yHandler)
			where T: class, ITransactionStateHandler
		{
			if (yHandler == null)
				return;
			if (!this.HasAlreadyRegisteredStateHandlerOfType<T>())
				this.RegisterStateHandler(yHandler);			
		}

		/// <summary>
		/// Duplicates are allowed here; the check-first variants above avoid them. When wrapping,
		/// the handler goes to the original's list.
		/// </summary>
		public void RegisterStateHandler(ITransactionStateHandler yHandler)
		{
			if (_wrappedProvider != null)
				_wrappedProvider.RegisterStateHandler(yHandler);
			else
			{
				lock (_listStateHandlersSyncRoot)
				{
					_listStateHandlers.Add(yHandler);
				}
			}
		}

		public void UnregisterStateHandler(ITransactionStateHandler yHandler)
		{
			if (_wrappedProvider != null)
				_wrappedProvider.UnregisterStateHandler(yHandler);
			else
			{
				lock (_listStateHandlersSyncRoot)
				{
					if (_listStateHandlers.Contains(yHandler))
						_listStateHandlers.Remove(yHandler);
				}

			}
		}

		public bool HasAlreadyRegisteredStateHandlerOfType<T>()
			where T: class, ITransactionStateHandler
		{
			return GetRegisteredStateHandlerOfType<T>() != null;
		}

		public bool HasAlreadyRegisteredStateHandlerWithID<T>(Guid yID)
			where T: class, ITransactionStateHandler, IIDTaintedObject
		{
			return GetRegisteredStateHandlerWithID<T>(yID) != null;
		}

		/// <summary>
		/// Returns the first handler in registration order that is a T, subclasses included, or
		/// null.
		/// </summary>
		public T GetRegisteredStateHandlerOfType<T>()
			where T: class, ITransactionStateHandler
		{
			if (_wrappedProvider != null)
				return _wrappedProvider.GetRegisteredStateHandlerOfType<T>();
			else
			{
				lock (_listStateHandlersSyncRoot)
				{
					foreach (ITransactionStateHandler handler in _listStateHandlers)
					{
						if (handler is T)
							return handler as T;
					}
					return null;
				}
			}
		}


		/// <summary>
		/// Returns the first handler that is a T and has the given ID, or null.
		/// </summary>
		public T GetRegisteredStateHandlerWithID<T>(Guid yID)
			where T: class, ITransactionStateHandler, IIDTaintedObject
		{
			if (_wrappedProvider != null)
				return _wrappedProvider.GetRegisteredStateHandlerWithID<T>(yID);
			else
			{
				lock (_listStateHandlersSyncRoot)
				{
					foreach (ITransactionStateHandler handler in _listStateHandlers)
					{
						T tsh = handler as T;
						if (tsh != null)
						{
							if (tsh.ID == yID)
								return tsh;
						}
					}
					return null;
				}
			}
		}

		private List<ITransactionStateHandler> _listStateHandlers = new List<ITransactionStateHandler>();
		private object _listStateHandlersSyncRoot = new object();

		/// <summary>
		/// Called in registration order without a catch, so a throwing handler stops the rest and
		/// aborts the commit.
		/// </summary>
		private void HandleStateHandlersCommitting()
		{
			if (_wrappedProvider != null)
				_wrappedProvider.HandleStateHandlersCommitting();
			else
			{
				lock (_listStateHandlersSyncRoot)
				{
					for (int i = 0; i < _listStateHandlers.Count; i++)
					{
						_listStateHandlers[i].HandleCommitting(this);
					}
				}

			}
		}

		/// <summary>
		/// Every handler is called; each exception is logged and does not stop the others.
		/// </summary>
		private void HandleStateHandlersCommitted()
		{
			if (_wrappedProvider != null)
				_wrappedProvider.HandleStateHandlersCommitted();
			else
			{
				lock (_listStateHandlersSyncRoot)
				{
					foreach (ITransactionStateHandler handler in _listStateHandlers)
					{
						try
						{
							handler.HandleCommitted();
						}
						catch (Exception ex)
						{
							DebugLogE.WriteLine("Fehler bei HandleStateHandlersCommit:\r\n{0}", new ExceptionInfo(ex));
						}
					}
				}
			}
		}

		/// <summary>
		/// Runs in reverse registration order and skips handlers that report IsCommitted, so after
		/// a successful commit only uncommitted ones roll back.
		/// </summary>
		private void HandleStateHandlersRollback()
		{
			if (_wrappedProvider != null)
				_wrappedProvider.HandleStateHandlersRollback();
			else
			{
				lock (_listStateHandlersSyncRoot)
				{
					for (int i = _listStateHandlers.Count - 1; i >= 0; i--)
					{
						ITransactionStateHandler handler = _listStateHandlers[i];
						try
						{
							if (!handler.IsCommitted)
								handler.HandleRollback();
						}
						catch (Exception ex)
						{
							DebugLogE.WriteLine("Fehler bei HandleStateHandlersRollback:\r\n{0}", new ExceptionInfo(ex));
						}
					}
				}

			}
		}

		/// <summary>
		/// Only incremented, by Commit and Rollback.
		/// </summary>
		private int _commitCallCount;
		private int _rollBackCallCount;

		public ConnectionState ConnectionState
		{
			get 
			{
				if (_connection != null)
					return _connection.State;
				// Broken is reported whenever no connection exists, which includes after Close.
				return ConnectionState.Broken;
			}
		}

		/// <summary>
		/// True before anything is opened, because Transaction will open a fresh connection.
		/// Otherwise the connection must be open with no live data reader.
		/// </summary>
		public bool IsValidForRunningNewSqlCommand()
		{
			EnsureNative();

			if (_connection == null)
				return true;
			else
				return (ConnectionState == ConnectionState.Open) && !HasLivingDataReader();
		}

        [NonSerialized]
        private TPTableLogger _tableLogger;

        /// <summary>
        /// Created only while logging is enabled. HandleTransactionEnd disposes it and drops it, so
        /// each transaction collects its own tables.
        /// </summary>
        public void AddTPTableLoggerEntry(string yTableName)
        {
            if (TPTableLogger.TPTableLoggerEnabled)
            {
                if (_tableLogger == null)
                    _tableLogger = new TPTableLogger();
                _tableLogger.AddTable(yTableName);
            }
        }

	}//public class TransactionProvider
	#endregion

}//namespace CALNETEC.Common.SQL
