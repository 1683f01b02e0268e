/*
 * Creates SQL Server transaction providers, keeps track of the open ones, and rolls back those
 * that stop reporting activity. A root TransactionManager maps aliases to connection data and
 * builds a TransactionProvider subtype for each isolation level. It records every provider that
 * sends a heartbeat in a TPHolderCollection, and a timer started in the root constructor calls
 * CheckTooOldHolder every five minutes. That call removes and rolls back providers whose last
 * activation is older than TransactionActivationTimeOutMinutes or whose own Limit has expired.
 * Commit, Rollback and FinalizeTransactionProvider drop the holder so finished providers are no
 * longer pruned. A child manager built with a parent and alias forwards its work to the parent,
 * mapping the empty default alias to its own alias.
 */
using System;
using System.Collections;
using System.Data;
using System.Configuration;
using System.Diagnostics;
using static CALNETEC.Common.DebugLog;
using CALNETEC.Common.Exceptions;

namespace CALNETEC.Common.SQL
{
    /// <summary>
    /// TransactionManager.
    /// </summary>
    public class TransactionManager : MarshalByRefObject
    {
        /// <summary>
        /// Static registry of root managers, filled by the parameterless constructor and emptied by
        /// Close; child managers never join it because their constructor does not chain to this().
        /// </summary>
        private static ArrayList _runningTransactionManagers = new ArrayList();
        public static TransactionManager[] NotClosedTransactionManagers
        {
            get
            {
				// Returns a new array copied from the list, so callers can iterate it while
				// managers are added or removed.
				return _runningTransactionManagers.ToArray(typeof(TransactionManager)) as TransactionManager[];
            }
        }
        
#region Heartbeat
        
        /// <summary>
        /// Wraps one TransactionProvider with heartbeat bookkeeping: last activation time and
        /// reason, plus creation time, reason and stack trace.
        /// </summary>
        internal class TPHolder
        {
#region Lastactive
            private TransactionProvider _tProvider;
            /// <summary>
            /// Set at construction and reset by every access through
            /// TransactionProviderWithReactivate; CheckTooOldHolder and LimitTimedOut compare
            /// against this value.
            /// </summary>
            private DateTime _lastActive = DateTime.Now;

            /// <summary>
            /// Reading or writing through this property counts as activity: it stamps LastActive
            /// with the current time and overwrites the activation reason. Code that only inspects
            /// the provider, such as logging or pruning, must use
            /// TransactionProviderWithOutReactivate, or the inspection would keep an idle
            /// transaction alive.
            /// </summary>
            public TransactionProvider TransactionProviderWithReactivate
            {
                get
                {
                    _lastActive = DateTime.Now;
                    _lastActivationReason = "TransactionProvider aus Holder abgerufen";
                    return _tProvider;
                }
                set
                {
                    _lastActive = DateTime.Now;
                    _lastActivationReason = "TransactionProvider in Holder eingetragen";
                    _tProvider = value;
                }
            }
            /// <summary>
            /// Same provider field, but access leaves LastActive and the activation reason
            /// unchanged.
            /// </summary>
            public TransactionProvider TransactionProviderWithOutReactivate
            {
                get
                {
                    return _tProvider;
                }
                set
                {
                    _tProvider = value;
                }
            }
            
            public DateTime LastActive
            {
                get
                {
                    return _lastActive;
                }
            }
            
            /// <summary>
            /// True only when a provider is set, its Limit is positive, and LastActive plus Limit
            /// lies in the past. Example: Limit 10 minutes and last activity at 10:00 gives true
            /// from 10:10 on. A zero or negative Limit disables this check, so only the
            /// manager-wide timeout applies.
            /// </summary>
            public bool LimitTimedOut
            {
                get
                {
                    return _tProvider != null && _tProvider.Limit > TimeSpan.Zero && _lastActive.Add(_tProvider.Limit) < System.DateTime.Now;
                }
            }
#endregion            
#region LastActivationReason

            /// <summary>
            /// Overwritten by each reactivating access and by DoHeartbeat with the caller's reason.
            /// </summary>
            private string _lastActivationReason=String.Empty;
            public string LastActivationReason
            {
                get
                {
                    return _lastActivationReason;
                }
                set
                {
                    _lastActivationReason = value;
                }
            }
            
#endregion            
#region ID
            
            /// <summary>
            /// Mirrors the provider's ID, or Guid.Empty without a provider. TPHolderCollection uses
            /// it as the hashtable key, so the provider must be set before the holder is added to
            /// the list.
            /// </summary>
            public Guid ID
            {
                get
                {
                    Guid result = Guid.Empty;

                    if (_tProvider != null)
                        result = _tProvider.ID;
                        
                    return result;
                }
            }
            
#endregion            
            
#region CreatedStackTrace
            /// <summary>
            /// Filled by DoHeartbeat with either a captured trace or a placeholder text, depending
            /// on DebugTPStackTrace.
            /// </summary>
            private string _createdStackTrace="";
            public string CreatedStackTrace
            {
                get
                {
                    return _createdStackTrace;
                }
                set
                {
                    _createdStackTrace = value;
                }
            }
#endregion            
#region CreatedReason
            /// <summary>
            /// The reason given with the first heartbeat; later heartbeats change only
            /// LastActivationReason.
            /// </summary>
            private string _createdReason="";
        
            public string CreatedReason
            {
                get
                {
                    return _createdReason;
                }
                set
                {
                    _createdReason = value;
                }
            }
#endregion            
#region Created
            /// <summary>
            /// Fixed when the holder is constructed, which happens on the provider's first
            /// heartbeat.
            /// </summary>
            DateTime _created = DateTime.Now;
        
            public DateTime Created
            {
                get
                {
                    return _created;
                }
            }
#endregion            
            /// <summary>
            /// Reads through the non-reactivating accessor so that logging does not refresh the
            /// holder.
            /// </summary>
            public string TPDescription
            {
                get
                {
                    if (TransactionProviderWithOutReactivate != null)
                    {
                        return TransactionProviderWithOutReactivate.Description;
                    }
                    else
                    {
                        return "";
                    }
                }
            }
            
            
        }
        
        /// <summary>
        /// Sammlung von TPHolder-Objekten.
        /// </summary>
        internal class TPHolderCollection : CollectionBase
        {
            /// <summary>
            /// Channel used for all log output of this collection; it is passed in by the owning
            /// manager.
            /// </summary>
            DebugLog.LogChannel _logChannel;
            /// <summary>
            /// Index of holders by provider ID, kept alongside the CollectionBase list by the On*
            /// overrides; every access locks List.SyncRoot.
            /// </summary>
            Hashtable _htProviders = new Hashtable();
            
            public TPHolderCollection(DebugLog.LogChannel yLogChannel)
            {
                _logChannel = yLogChannel;
            }
            
            /// <summary>
            /// Registers a provider on its first heartbeat or refreshes an existing holder. A new
            /// holder gets the provider, reason and creation trace, and is then added to List,
            /// where the CollectionBase hooks index it by ID. For an existing holder, reading
            /// TransactionProviderWithReactivate stamps LastActive, and the reason is replaced by
            /// yReason.
            /// </summary>
            public void DoHeartbeat(TransactionProvider yTProvider, string yReason)
            {
                lock(List.SyncRoot)
                {
                    // Dereferences yTProvider.ID, so the provider must not be null.
                    TPHolder holder = this[yTProvider.ID];
                    bool shiftFirstCall = false;
                    
                    // neuen holder anlegen
                    if (holder == null)
                    {
                        // Marks the holder as newly created so the refresh block below is skipped;
                        // creation has already stamped LastActive.
                        shiftFirstCall = true;
                        holder = this[yTProvider.ID];
                        if (holder != null)
                        {
                            shiftFirstCall = false;
                        }
                        else
                        {
                            holder = new TPHolder();
                            
                            // zugehörigen provider eintragen, lastactive[reason] = now...
                            holder.TransactionProviderWithReactivate = yTProvider;
                            // The reactivating setter above stored a fixed reason; this replaces
                            // it with the caller's reason.
                            holder.LastActivationReason = yReason;
                            // Capturing the stack trace for each new provider is controlled by the
                            // static DebugTPStackTrace flag, read from the application settings.
                            if (TransactionManager.DebugTPStackTrace == true)
                            {
                                holder.CreatedStackTrace = ExceptionInfo.GetStackTrace();
                            }
                            else
                            {
                                holder.CreatedStackTrace = "<StackTrace nicht ermittelt>";
                            }
                            holder.CreatedReason = yReason;
                            
                            // in liste aufnehmen
                            List.Add(holder);
                            
                            if (TransactionManager.DebugTPs == true)
                            {
                                DebugLogP.WriteLine(_logChannel, "{0}: Neuer TransactionProvider[{1}] {2}, jetzt sind es {3}.", holder.ID, holder.TPDescription, holder.TransactionProviderWithOutReactivate.ConnectionData, Count);
                            }
                        }
                    }
                    
                    // bestehenden holder nur auffrischen
                    if (shiftFirstCall == false)
                    {
                        // The getter call stamps LastActive as a side effect. The reason is
                        // updated only when a provider is present.
                        if (holder.TransactionProviderWithReactivate != null)
                        {
                            holder.LastActivationReason = yReason;
                        }
                        if (TransactionManager.DebugTPs == true)
                        {
                            DebugLogP.WriteLine(_logChannel, "{0}: HeartBeat: {1} ({2} TPs in Liste).", holder.ID, yReason, Count);
                        }
                    }
                }
            }
            
            /// <summary>
            /// Removing from List fires OnRemove, which drops the ID entry from _htProviders. A
            /// null holder or a holder not in the list is ignored. The debug log line is written
            /// after the lock is released.
            /// </summary>
            public void Remove(TPHolder yHolder)
            {
                if (yHolder != null)
                {
                    // aus dem TManagernderen List-Index entfernen
                    lock (List.SyncRoot)
                    {
                        if (List.Contains(yHolder) == true)
                        {
                            List.Remove(yHolder);
                        }
                    }
                    
                    if (TransactionManager.DebugTPs == true)
                    {
                        DebugLogP.WriteLine(_logChannel, "{0}: TP[{1}] {2} entfernt.", yHolder.ID, yHolder.TPDescription, yHolder.TransactionProviderWithOutReactivate.ConnectionData);
                    }
                }
            }
            
            /// <summary>
            /// The same object that every method of this collection locks on.
            /// </summary>
            public object SyncRoot
            {
                get
                {
                    return List.SyncRoot;
                }
            }
            
            /// <summary>
            /// Unknown IDs are ignored silently. This lets Commit, Rollback and
            /// FinalizeTransactionProvider call it for providers that never sent a heartbeat.
            /// </summary>
            public void Remove(Guid yID)
            {
                TPHolder holder = this[yID];

                if (holder != null)
                {
                    Remove(holder);
                }
            }
            
            /// <summary>
            /// Holder-Zugriff per ID für den TransactionProvider.
            /// </summary>
            public TPHolder this[Guid yID]
            {
                // Returns null when no holder is indexed under the ID, since a Hashtable yields
                // null for a missing key.
                get
                {
                    TPHolder holder = null;

                    lock(List.SyncRoot)
                    {
                        object o = _htProviders[yID];

                        if (o is TPHolder)
                        {
                            holder = (TPHolder)o;
                        }
                    }

                    return holder;
                }
            }
            
            /// <summary>
            /// Clearing the list also clears the ID index. Monitor locks are reentrant, so locking
            /// here while already inside a locked method is fine.
            /// </summary>
            protected override void OnClear()
            {
                lock(List.SyncRoot)
                {
                    _htProviders.Clear();
                }
            }
            
            /// <summary>
            /// Indexes each holder inserted into the list.
            /// </summary>
            protected override void OnInsert(int index, object value)
            {
                RememberHolder(value);
            }
            
            protected override void OnRemove(int index, object value)
            {
                RemoveHolder(value);
            }
            
            /// <summary>
            /// On replacement, the old holder leaves the index before the new one is added.
            /// </summary>
            protected override void OnSet(int index, object oldValue, object newValue)
            {
                RemoveHolder(oldValue);
                RememberHolder(newValue);
            }
            
            /// <summary>
            /// CollectionBase calls OnValidate before every insert, set and remove, so
            /// RememberHolder also runs ahead of a removal; OnRemove then drops the entry, leaving
            /// the index consistent.
            /// </summary>
            protected override void OnValidate(object value)
            {
                RememberHolder(value);
            }

            /// <summary>
            /// Holder in die HT einhängen.
            /// </summary>
            private void RememberHolder(object value)
            {
                // Values that are not TPHolder are ignored. Holders with the same ID share one
                // slot, and the last one written wins.
                if (value is TPHolder)
                {
                    TPHolder holder = (TPHolder)value;
                    
                    lock(List.SyncRoot)    {
                        _htProviders[holder.ID] = holder;
                    }
                }
            }
            
            /// <summary>
            /// Holder aus HT entfernen.
            /// </summary>
            private void RemoveHolder(object value)
            {
                if (value is TPHolder)
                {
                    TPHolder holder = (TPHolder)value;

                    lock(List.SyncRoot)
                    {
                        if (_htProviders.ContainsKey(holder.ID) == true)
                        {
                            _htProviders.Remove(holder.ID);
                        }
                    }
                }
            }
            
            /// <summary>
            /// Prunes holders whose last activation is earlier than the cutoff or whose own Limit
            /// has expired. Each stale holder is logged, removed and then rolled back. Example: a
            /// 30-minute timeout checked at 10:30 gives a cutoff of 10:00, so a holder last active
            /// at 09:55 is pruned and one at 10:05 is kept unless its Limit has expired. Close
            /// passes the current time, which prunes every holder.
            /// </summary>
            public void CheckTooOldHolder(DateTime yEarliestActivationWhichIsOK)
            {
                lock(List.SyncRoot)
                {
                    int count = 0;
                    int prunedCount = 0;
                    // MaxValue acts as a sentinel; with an empty list the summary log prints it
                    // unchanged.
                    DateTime oldestActive = DateTime.MaxValue;
                    ArrayList currentOpen = new ArrayList();

                    // The loop works on a copy because Remove changes List, which would invalidate
                    // an enumerator over List itself.
                    foreach (TPHolder item in List)
                    {
                        currentOpen.Add(item);
                    }
                    foreach (TPHolder holder in currentOpen)
                    {
                        count++;
                        
                        if (holder.LastActive < oldestActive)
                        {
                            oldestActive = holder.LastActive;
                        }
                        
                        if (holder.LastActive < yEarliestActivationWhichIsOK || holder.LimitTimedOut == true)
                        {
                            string limiting = "";

                            if (holder.LimitTimedOut == true)
                            {
                                // Adds the provider's Limit to the log text when the Limit rather
                                // than the cutoff caused the prune.
                                limiting = string.Format("(Limit auf {0}s", holder.TransactionProviderWithOutReactivate.Limit);
                            }

                            // A failure while logging or removing is logged, and the loop goes on
                            // with the next holder. prunedCount is incremented first, so it counts
                            // attempted prunes.
                            try
                            {
                                prunedCount++;
                                // stanzen...TManager killt beim Close alle entsprechenden Connections
                                DebugLogE.WriteLine(_logChannel, "TransactionProvider[{0}] {1} auf Connection {2} mit Level {3} war zum letzten Mal um {4}{5} aktiv \r\n-> STANZ & ROLLBACK!!!\r\nErstellungsstacktrace:{6}", holder.TPDescription, holder.TransactionProviderWithOutReactivate.ID, holder.TransactionProviderWithOutReactivate.ConnectionData, holder.TransactionProviderWithOutReactivate.IsolationLevel, holder.LastActive.ToLongTimeString(), limiting, holder.CreatedStackTrace);
                                // Removal comes before the rollback, so even if the rollback
                                // throws, the holder is already gone and is not revisited on later
                                // runs.
                                Remove(holder);
                                try
                                {
                                    if (holder.TransactionProviderWithOutReactivate != null)
                                    {
                                        holder.TransactionProviderWithOutReactivate.Rollback();
                                    }
                                }
                                catch (System.Exception ex)
                                {
                                    DebugLogE.WriteLine(_logChannel, "Fehler beim Rollbacken eines TP:\r\n{0}", new ExceptionInfo(ex));
                                }
                            } catch (System.Exception e) {
                                DebugLogE.WriteLine(_logChannel, "Fehler beim Entfernen eines TP:\r\n{0}", new ExceptionInfo(e));
                            }
                        }
                        else
                        {
                            DebugLogP.WriteLine(_logChannel, "TransactionProvider[{0}] {1} auf Connection {2} mit Level {3} war zum letzten Mal um {4} aktiv \r\n-> frisch genug", holder.TPDescription, holder.TransactionProviderWithOutReactivate.ID, holder.TransactionProviderWithOutReactivate.ConnectionData, holder.TransactionProviderWithOutReactivate.IsolationLevel, holder.LastActive.ToLongTimeString());                        
                        }
                    }
                    // Summary line: total holders checked, how many were pruned, and the oldest
                    // last activation seen.
                    DebugLogI.WriteLine(_logChannel, "[{0} TPs gesamt, davon {1} zu alt, ältester: {2}.]", count, prunedCount, oldestActive.ToLongTimeString());
                }
            }
        }
#endregion        

        /// <summary>
        /// Static switch for verbose logging of holder creation, heartbeats and removal; it is
        /// shared by all managers.
        /// </summary>
        public static bool DebugTPs = false;
        /// <summary>
        /// Defaults to true and is overridden by the static constructor from the application
        /// settings.
        /// </summary>
        public static bool DebugTPStackTrace = true;

        /// <summary>
        /// Reads the "TransactionStackTrace" app setting once per AppDomain. bool.Parse accepts
        /// "true" or "false" in any letter case; any other value is swallowed and the default
        /// stays.
        /// </summary>
        static TransactionManager()
        {
            string transactionStackTrace = ConfigurationManager.AppSettings["TransactionStackTrace"];
            if (StringHelpers.IsNullOrEmpty(transactionStackTrace) == false)
            {
                try
                {
                    DebugTPStackTrace = bool.Parse(transactionStackTrace);
                }
                catch {}
            }
        }

        /// <summary>
        /// When this is set, the manager is a child, and most members forward to the parent instead
        /// of using local state.
        /// </summary>
        private TransactionManager _parentTransactionManager = null;

        /// <summary>
        /// The alias in the parent that this child treats as its default connection.
        /// </summary>
        private string _childTransactionManagerDefaultAlias = "";

        /// <summary>
        /// The empty string is the default alias key; upper-casing in SetConnectionDataByAlias
        /// leaves it empty.
        /// </summary>
        private const string C_DefaultAlias = "";
        private DebugLog.LogChannel _logChannel = DebugLog.LogChannel.GetLogChannel("TransactionManager");

        private int _transactionActivationTimeOutMinutes = 30;
        /// <summary>
        /// Transactions, die länger als diese Zeit nicht vom Client aktiviert (mit Heartbeat angemeldet) werden,
        /// werden gestanzt. Default ist 30 Minuten.
        /// </summary>
        public int TransactionActivationTimeOutMinutes
        {
            // A child always reports its parent's value, and its setter does nothing, so the
            // timeout is effectively set per root manager.
            get
            {
                if (_parentTransactionManager != null)
                {
                    return _parentTransactionManager.TransactionActivationTimeOutMinutes;
                }
                else
                {
			        return _transactionActivationTimeOutMinutes;
                }
            }
            set
            {
                if (_parentTransactionManager != null)
                {
                    return;
                }

                _transactionActivationTimeOutMinutes = value;
            }
        }

        System.Guid _id = System.Guid.NewGuid();

        public System.Guid ID
        {
            get
            {
                return _id;
            }
        }

        /// <summary>
        /// Root constructor: creates the holder collection and the pruning timer, and registers the
        /// manager. Every root manager constructed overwrites
        /// TransactionProvider.StaticTransactionManager, so the most recently built one is the one
        /// stored there.
        /// </summary>
        public TransactionManager() {
            _transactionProviderHolders = new TPHolderCollection(_logChannel);
            _inactiveTransactionTTimer = new ThreadedTimerEx("TransactionManager", 30000);
            // The interval is set to five minutes before Start; each tick calls
            // _inactiveTransactionTTimer_Elapsed.
            _inactiveTransactionTTimer.Interval = 5 * 60 * 1000;    // alle 5 Minuten
            _inactiveTransactionTTimer.TimerElapsed += new ThreadedTimerElapsedEventHandler(_inactiveTransactionTTimer_Elapsed); 

            TransactionProvider.StaticTransactionManager = this;
            
            _inactiveTransactionTTimer.Start();

            _runningTransactionManagers.Add(this);
        }
        
        /// <summary>
        /// Chains to this() so the holder collection and timer exist before the connection data and
        /// callbacks are stored.
        /// </summary>
        public TransactionManager(SqlServerConnectionData yDefaultConnectionData, RefineConnectionDataForTransactionProviderDelegate yRefineCDCallback, ResolveConnectionData yResolveCDCallback) 
            : this()
        {
            _defaultConnectionData = yDefaultConnectionData;
            _refineCDCallback = yRefineCDCallback;
            _resolveCDCallback = yResolveCDCallback;
        }
        /// <summary>
        /// Ctor which gets default cd.
        /// </summary>
        public TransactionManager(SqlServerConnectionData yDefaultConnectionData) 
            : this(yDefaultConnectionData, null, null)
        {
        }
        /// <summary>
        /// Ctor for childtransactionmanager.
        /// </summary>
        public TransactionManager(TransactionManager yParentTransactionManager, string yChildAlias) 
            : this(yParentTransactionManager, yChildAlias, null, null)
        {
        }
        /// <summary>
        /// Ctor for childtransactionmanager.
        /// </summary>
        public TransactionManager(TransactionManager yParentTransactionManager, string yChildAlias, RefineConnectionDataForTransactionProviderDelegate yRefineCDCallback, ResolveConnectionData yResolveCDCallback) 
        {
            // This constructor does not chain to this(). A child therefore has no holder
            // collection, no timer and no registry entry, and its methods forward tracking and
            // transaction work to the parent.
            _parentTransactionManager = yParentTransactionManager;
            _childTransactionManagerDefaultAlias = yChildAlias;
            _refineCDCallback = yRefineCDCallback;
            _resolveCDCallback = yResolveCDCallback;
        }
        
        private SqlServerConnectionData _defaultConnectionData;

        public SqlServerConnectionData DefaultConnectionData
        {
            // Priority order: the resolve callback called with the empty alias, then the parent's
            // data for this child's alias, then the local field.
            get
            {
                if (_resolveCDCallback != null)
                {
                    return _resolveCDCallback(C_DefaultAlias);
                }
                else if (_parentTransactionManager != null)
                {
                    return _parentTransactionManager.GetConnectionDataByAlias(_childTransactionManagerDefaultAlias);
                }
                else
                {
                    return _defaultConnectionData;
                }
            }
            // A child ignores the assignment. A root stores the value and also registers it under
            // the empty alias, so GetConnectionDataByAlias with "" finds it.
            set 
            {
                if (_parentTransactionManager != null)
                {
                    return;
                }

                _defaultConnectionData = value;
                SetConnectionDataByAlias(C_DefaultAlias, _defaultConnectionData);
            }
        }

        /// <summary>
        /// A child reports its parent-side alias; a root reports the empty default alias.
        /// </summary>
        public string DefaultAlias
        {
            get
            {
                if (_parentTransactionManager != null)
                {
                    return _childTransactionManagerDefaultAlias;
                }
                else
                {
                    return C_DefaultAlias;
                }
            }
        }
        
        Hashtable _htConnectionDatasByAlias = new Hashtable();
        /// <summary>
        /// Optional hook that may replace connection data before a provider is created; it is
        /// applied in GetTransactionProviderWithDescription on both child and root.
        /// </summary>
        RefineConnectionDataForTransactionProviderDelegate _refineCDCallback = null;
        /// <summary>
        /// Optional hook that, when present, replaces all alias lookups of this manager.
        /// </summary>
        ResolveConnectionData _resolveCDCallback = null;

        /// <summary>
        /// Keys are upper-cased, so lookups ignore case: "main" and "MAIN" share one entry. A null
        /// alias throws on ToUpper. A child ignores this call.
        /// </summary>
        public void SetConnectionDataByAlias(string yAlias, SqlServerConnectionData yConnectionData)
        {
            if (_parentTransactionManager != null)
            {
                return;
            }

            _htConnectionDatasByAlias[yAlias.ToUpper()] = yConnectionData;
        }
        
        /// <summary>
        /// Resolution order: the resolve callback (used even on a child), then the parent, then the
        /// local table. Example: a child with alias "REPORTS" asked for "" calls the parent with
        /// "REPORTS", which reads its table entry under that key. An unknown alias yields null.
        /// </summary>
        public SqlServerConnectionData GetConnectionDataByAlias(string yAlias)
        {
            SqlServerConnectionData result = null;

            if (_resolveCDCallback != null)
            {
                result = _resolveCDCallback(yAlias);
            }
            else if (_parentTransactionManager != null)
            {
                if (yAlias == C_DefaultAlias)
                {
                    result = _parentTransactionManager.GetConnectionDataByAlias(_childTransactionManagerDefaultAlias);
                }
                else
                {
                    result = _parentTransactionManager.GetConnectionDataByAlias(yAlias);
                }
            }
            else
            {
                result = _htConnectionDatasByAlias[yAlias.ToUpper()] as SqlServerConnectionData;
            }

            return result;
        }

        /// <summary>
        /// Schließt TransactionManager.
        /// </summary>
        public void Close()
        {
            // Has no effect on a child. A root disposes the timer, prunes with the current time as
            // cutoff, which rolls back every tracked provider, swallows errors from that, and
            // leaves the registry.
            if (_parentTransactionManager != null)
            {
                return;
            }

            if (_inactiveTransactionTTimer != null)
            {
                _inactiveTransactionTTimer.Dispose();
                _inactiveTransactionTTimer = null;
            }
            try
            {
                _transactionProviderHolders.CheckTooOldHolder(System.DateTime.Now);
            }
            catch {}
            
            if (_runningTransactionManagers.Contains(this) == true)
            {
                _runningTransactionManagers.Remove(this);
            }
        }

        /// <summary>
        /// Gibt einen TransactionProvider, der der als Parameter übergebenen Connection arbeitet
        /// und den gewünschten IsolationLevel besitzt, zurück.
        /// </summary>
        [Obsolete("Wenn clientseitig, dann hier GetTransactionProviderWithDescription verwenden!", false)]
        public TransactionProvider GetTransactionProvider(SqlServerConnectionData yConnectionData, IsolationLevel yIsolationLevel)
        {
            return GetTransactionProviderWithDescription(yConnectionData, yIsolationLevel, "");
        }

        /// <summary>
        /// Applies the refine callback first, and a parent may refine again with its own callback.
        /// The root then builds a provider subtype matching the isolation level. The new provider
        /// is not added to the holder collection here; only DoTransactionProviderHeartbeat adds
        /// holders.
        /// </summary>
        public TransactionProvider GetTransactionProviderWithDescription(SqlServerConnectionData yConnectionData, IsolationLevel yIsolationLevel, string yDescription)
        {
            SqlServerConnectionData refinedCD = yConnectionData;

            if (_refineCDCallback != null)
            {
                refinedCD = _refineCDCallback(refinedCD);
            }

            if (_parentTransactionManager != null)
            {
                return _parentTransactionManager.GetTransactionProviderWithDescription(refinedCD, yIsolationLevel, yDescription);
            }
            else 
            {
                TransactionProvider result = null;
            
                // cdIsDirect stays true only when server, instance, user, password and database
                // are all empty or whitespace and IntegratedSecurity is off; in that case no
                // provider is built and null is returned.
                bool cdIsDirect = true;
                if (StringHelpers.IsNullOrEmptyTrimmed(refinedCD.ServerName) == false)
                    cdIsDirect = false;
                else if (StringHelpers.IsNullOrEmptyTrimmed(refinedCD.InstanceName) == false)
                    cdIsDirect = false;
                else if (StringHelpers.IsNullOrEmptyTrimmed(refinedCD.UserName) == false)
                    cdIsDirect = false;
                else if (StringHelpers.IsNullOrEmptyTrimmed(refinedCD.Password) == false)
                    cdIsDirect = false;
                else if (refinedCD.IntegratedSecurity == true)
                    cdIsDirect = false;
                else if (StringHelpers.IsNullOrEmptyTrimmed(refinedCD.Database) == false)
                    cdIsDirect = false;

                if (cdIsDirect == false)
                {
                    // ReadCommitted, RepeatableRead and Serializable get their own subclasses; any
                    // other level, such as Snapshot, gets the base TransactionProvider.
                    switch(yIsolationLevel)
                    {
                        case IsolationLevel.ReadCommitted:
                            result = new ReadCommittedTProvider(refinedCD, yIsolationLevel);
                            break;
                        case IsolationLevel.RepeatableRead:
                            result = new RepeatableReadTProvider(refinedCD, yIsolationLevel);
                            break;
                        case IsolationLevel.Serializable:
                            result = new SerializableTProvider(refinedCD, yIsolationLevel);
                            break;
                        default:
                            result = new TransactionProvider(refinedCD, yIsolationLevel);
                            break;
                    }
                    // An empty description leaves the provider's own default in place.
                    if (StringHelpers.IsNullOrEmpty(yDescription) == false) result.Description = yDescription;
                }
            
                return result;
            }
        }

        /// <summary>
        /// Gibt einen TransactionProvider des gewünschten IsolationLevels für die dem gegebenen
        /// Alias zugewiesene ConnectionDate zurück.
        /// </summary>
        [Obsolete("Wenn clientseitig, dann hier GetTransactionProviderWithDescription verwenden!", false)]
        public TransactionProvider GetTransactionProvider(IsolationLevel yIsolationLevel, string yAlias)
        {
            return GetTransactionProviderWithDescription(yIsolationLevel, yAlias, "");
        }

        /// <summary>
        /// A child maps the empty alias to its own alias and forwards to the parent. The root uses
        /// DefaultConnectionData for a null or empty alias and the alias table otherwise, and
        /// throws SystemException when no connection data is found.
        /// </summary>
        public TransactionProvider GetTransactionProviderWithDescription(IsolationLevel yIsolationLevel, string yAlias, string yDescription)
        {
            if (_parentTransactionManager != null)
            {
                if (yAlias == C_DefaultAlias)
                {
                    return _parentTransactionManager.GetTransactionProviderWithDescription(yIsolationLevel, _childTransactionManagerDefaultAlias, yDescription);
                }
                else
                {
                    return _parentTransactionManager.GetTransactionProviderWithDescription(yIsolationLevel, yAlias, yDescription);
                }
            }
            else
            {
                SqlServerConnectionData cd = null;
                
                if ((yAlias == null) || (yAlias == string.Empty))
                {
                    cd = DefaultConnectionData;
                }
                else
                {
                    cd = GetConnectionDataByAlias(yAlias);
                }
                
                if (cd == null)
                {
                    throw new SystemException(string.Format("Zum Alias {0} ist keine ConnectionData bekannt!!!", yAlias));
                }
                
                // May return null when the connection data holds no connection details, as decided
                // by the cdIsDirect check.
                TransactionProvider result = GetTransactionProviderWithDescription(cd, yIsolationLevel, yDescription);
                
                // Only a non-empty alias is stamped on the provider; default-alias providers keep
                // their own Alias value.
                if ((result != null) && (yAlias != null) && (yAlias != string.Empty))
                {
                    result.Alias = yAlias;
                }
                
                return result;
            }
        }
        
        /// <summary>
        /// Gibt einen TransactionProvider des gewünschten IsolationLevels für die ConnectionDate
        /// zurück, die diesem TransactionManager als Defaultwert zugewiesen ist.
        /// </summary>
        [Obsolete("Wenn clientseitig, dann hier GetTransactionProviderWithDescription verwenden!", false)]
        public TransactionProvider GetTransactionProvider(IsolationLevel yIsolationLevel)
        {
            // Uses the empty default alias, so a child resolves it to its own alias in the parent.
            return GetTransactionProviderWithDescription(yIsolationLevel, C_DefaultAlias, "");
        }

        public TransactionProvider GetTransactionProviderWithDescription(IsolationLevel yIsolationLevel, string yDescription)
        {
            return GetTransactionProviderWithDescription(yIsolationLevel, C_DefaultAlias, yDescription);
        }
        
        /// <summary>
        /// Gibt einen TransactionProvider mit IsolationLevel <see cref="System.Data.IsolationLevel.RepeatableRead"/>
        /// für die Defaultverbindung des TransactionManagers zurück.
        /// </summary>
        [Obsolete("Wenn clientseitig, dann hier GetTransactionProviderWithDescription verwenden!", false)]
        public RepeatableReadTProvider GetRepeatableReadTransactionProvider()
        {
            return GetRepeatableReadTransactionProvider(C_DefaultAlias);
        }

        /// <summary>
        /// Gibt einen TransactionProvider mit IsolationLevel <see cref="System.Data.IsolationLevel.ReadCommitted"/>
        /// für die Defaultverbindung des TransactionManagers zurück.
        /// </summary>
        [Obsolete("Wenn clientseitig, dann hier GetTransactionProviderWithDescription verwenden!", false)]
        public ReadCommittedTProvider GetReadCommittedTransactionProvider()
        {
            return GetReadCommittedTransactionProvider(C_DefaultAlias);
        }

        /// <summary>
        /// Gibt einen TransactionProvider mit IsolationLevel <see cref="System.Data.IsolationLevel.Serializable"/>
        /// für die Defaultverbindung des TransactionManagers zurück.
        /// </summary>
        [Obsolete("Wenn clientseitig, dann hier GetTransactionProviderWithDescription verwenden!", false)]
        public SerializableTProvider GetSerializableTransactionProvider()
        {
            return GetSerializableTransactionProvider(C_DefaultAlias);
        }

        public RepeatableReadTProvider GetRepeatableReadTransactionProviderWithDescription(string yDescription)
        {
            return GetRepeatableReadTransactionProviderWithDescription(C_DefaultAlias, yDescription);
        }

        public ReadCommittedTProvider GetReadCommittedTransactionProviderWithDescription(string yDescription)
        {
            return GetReadCommittedTransactionProviderWithDescription(C_DefaultAlias, yDescription);
        }

        public SerializableTProvider GetSerializableTransactionProviderWithDescription(string yDescription)
        {
            return GetSerializableTransactionProviderWithDescription(C_DefaultAlias, yDescription);
        }

        /// <summary>
        /// Gibt einen TransactionProvider mit IsolationLevel <see cref="System.Data.IsolationLevel.RepeatableRead"/>
        /// für die unter dem Alias gegebene Connection zurück.
        /// </summary>
        [Obsolete("Wenn clientseitig, dann hier GetTransactionProviderWithDescription verwenden!", false)]
        public RepeatableReadTProvider GetRepeatableReadTransactionProvider(string yAlias)
        {
            // The cast matches because the switch in GetTransactionProviderWithDescription returns
            // this subclass for RepeatableRead; a null result passes through the cast as null.
            return (RepeatableReadTProvider)GetTransactionProviderWithDescription(IsolationLevel.RepeatableRead, yAlias, "");
        }

        /// <summary>
        /// Gibt einen TransactionProvider mit IsolationLevel <see cref="System.Data.IsolationLevel.ReadCommitted"/>
        /// für die unter dem Alias gegebene Connection zurück.
        /// </summary>
        [Obsolete("Wenn clientseitig, dann hier GetTransactionProviderWithDescription verwenden!", false)]
        public ReadCommittedTProvider GetReadCommittedTransactionProvider(string yAlias)
        {
            return (ReadCommittedTProvider)GetTransactionProviderWithDescription(IsolationLevel.ReadCommitted, yAlias, "");
        }

        /// <summary>
        /// Gibt einen TransactionProvider mit IsolationLevel <see cref="System.Data.IsolationLevel.Serializable"/>
        /// für die unter dem Alias gegebene Connection zurück.
        /// </summary>
        [Obsolete("Wenn clientseitig, dann hier GetTransactionProviderWithDescription verwenden!", false)]
        public SerializableTProvider GetSerializableTransactionProvider(string yAlias)
        {
            return (SerializableTProvider)GetTransactionProviderWithDescription(IsolationLevel.Serializable, yAlias, "");
        }

        public RepeatableReadTProvider GetRepeatableReadTransactionProviderWithDescription(string yAlias, string yDescription)
        {
            return (RepeatableReadTProvider)GetTransactionProviderWithDescription(IsolationLevel.RepeatableRead, yAlias, yDescription);
        }

        public ReadCommittedTProvider GetReadCommittedTransactionProviderWithDescription(string yAlias, string yDescription)
        {
            return (ReadCommittedTProvider)GetTransactionProviderWithDescription(IsolationLevel.ReadCommitted, yAlias, yDescription);
        }

        public SerializableTProvider GetSerializableTransactionProviderWithDescription(string yAlias, string yDescription)
        {
            return (SerializableTProvider)GetTransactionProviderWithDescription(IsolationLevel.Serializable, yAlias, yDescription);
        }

        /// <summary>
        /// Führt Commit des TransactionProviders aus. Im Falle eines Fehlers wird dieser von der Methode geschluckt.
        /// </summary>
        /// <returns>true, wenn der Commit erfolgreich durchagförhrt wurde - bzw. der TransactionProvider null ist, sonst false.</returns>
        public bool Commit(TransactionProvider yTransactionProvider)
        {
            // Collects any commit exception in a listener and logs it in finally, so callers
            // receive only the boolean result.
            ExceptionListener l = new ExceptionListener("Commit");
            try
            {
                return Commit(yTransactionProvider, l);
            }
            finally
            {
                l.DebugLogIfCatchedExceptions();
            }
        }

        /// <summary>
        /// Führt Commit des TransactionProvider aus. Im Falle eines Fehlers wird dieser von der Methode geschluckt und im
        /// übergebenen Listener protokolliert.
        /// </summary>
        /// <returns>true, wenn der Commit erfolgreich durchagförhrt wurde - bzw. der TransactionProvider null ist, sonst false.</returns>
        public bool Commit(TransactionProvider yTransactionProvider, ExceptionListener yListener)
        {
            // A null provider counts as success. A child forwards to its parent. On the root, a
            // successful commit removes the holder so the timer will not roll back an already
            // committed transaction. A failed commit records the exception, returns false and
            // leaves the holder registered, so it stays subject to timeout pruning.
            bool result = false;

            if (yTransactionProvider != null)
            {
                if (_parentTransactionManager != null)
                {
                    return _parentTransactionManager.Commit(yTransactionProvider, yListener);
                }

                try
                {
                    yTransactionProvider.Commit();
                    result = true;

                    try
                    {
                        // Errors while removing the holder are ignored, so they do not turn a
                        // successful commit into a false result.
                        _transactionProviderHolders.Remove(yTransactionProvider.ID);
                    }
                    catch {}
                }
                catch (Exception e)
                {
                    yListener.AddExceptionInfo(new ExceptionInfo(e));
                    result = false;
                }
            }
            else
            {
                result = true;
            }

            return result;
        }

        /// <summary>
        /// Führt Rollback des TransactionProvider aus.
        /// </summary>
        public void Rollback(TransactionProvider yTransactionProvider)
        {
            // Unlike Commit, exceptions from the rollback propagate to the caller. The holder is
            // removed only after a successful rollback, so a failed one stays tracked.
            if (yTransactionProvider != null)
            {
                if (_parentTransactionManager != null)
                {
                    _parentTransactionManager.Rollback(yTransactionProvider);
                    return;
                }

                yTransactionProvider.Rollback();
                _transactionProviderHolders.Remove(yTransactionProvider.ID);
            }
        }
        
        /// <summary>
        /// The commit result is discarded here; a failed commit is only logged through its
        /// listener.
        /// </summary>
        public void IfTrueCommitElseRollback(TransactionProvider yTProvider, bool yDoCommit)
        {
            if (yDoCommit == true)
            {
                Commit(yTProvider);
            }
            else
            {
                Rollback(yTProvider);
            }
        }

        /// <summary>
        /// Public heartbeat entry point with a fixed reason text; it forwards to the internal
        /// overload, which routes to the root.
        /// </summary>
        public void DoTransactionProviderHeartbeat(TransactionProvider yTransactionProvider) 
        {
            DoTransactionProviderHeartbeat(yTransactionProvider, "PerformTransactionProviderHeartbeat-Methode aufgerufen");
        }
        /// <summary>
        /// A child returns its parent's list. The root builds one snapshot per holder. Snapshots
        /// read the provider without reactivating, so listing does not refresh any holder.
        /// </summary>
        public TransactionDebugInfo[] GetCurrentOpenTransactionsDebugInfos()
        {
            if (_parentTransactionManager != null)
            {
                return _parentTransactionManager.GetCurrentOpenTransactionsDebugInfos();
            }
            else
            {
                ArrayList al = new ArrayList();
                foreach (TPHolder holder in _transactionProviderHolders)
                {
                    TransactionDebugInfo di = new TransactionDebugInfo(holder);

                    al.Add(di);
                }
                return al.ToArray(typeof(TransactionDebugInfo)) as TransactionDebugInfo[];
            }
        }
		
        /// <summary>
        /// Looks the provider up in this manager's own holder collection. The reactivating getter
        /// makes the lookup count as activity, which refreshes LastActive. An unknown ID logs a
        /// warning and returns null.
        /// </summary>
        internal TransactionProvider GetTransactionProvider(Guid yID) 
        {
            TransactionProvider result = null;
            
            TPHolder holder = _transactionProviderHolders[yID];
			if (holder != null)
            {
                result = holder.TransactionProviderWithReactivate;
            }
            else
            {
                DebugLogW.WriteLine(_logChannel, "*** TransactionProvider mit ID {0} nicht gefunden!!", yID);
            }

            return result;
        }

        /// <summary>
        /// Heartbeats always end up in the root manager's collection, however many child levels sit
        /// in between.
        /// </summary>
        internal void DoTransactionProviderHeartbeat(TransactionProvider yTProvider, string yReason)
        {
            if (_parentTransactionManager != null)
            {
                _parentTransactionManager.DoTransactionProviderHeartbeat(yTProvider, yReason);
                return;
            }

            _transactionProviderHolders.DoHeartbeat(yTProvider, yReason);
        }
        
        /// <summary>
        /// Drops the holder without committing or rolling back, so the timer no longer touches the
        /// provider.
        /// </summary>
        internal void FinalizeTransactionProvider(Guid yID) 
        {
            if (_parentTransactionManager != null)
            {
                _parentTransactionManager.FinalizeTransactionProvider(yID);
                return;
            }

            _transactionProviderHolders.Remove(yID);
        }
        // TP-Holder mit Heartbeat-Infos
        private TPHolderCollection _transactionProviderHolders;

        ThreadedTimerEx _inactiveTransactionTTimer;

        /// <summary>
        /// The cutoff is the current time minus TransactionActivationTimeOutMinutes; for example,
        /// 30 minutes at 10:30 gives 10:00. The property is read on each tick, so a changed timeout
        /// takes effect on the next run.
        /// </summary>
        private void _inactiveTransactionTTimer_Elapsed(object sender, ThreadedTimerElapsedEventArgs e)
        {
            DateTime tooEarly = System.DateTime.Now.Subtract(TimeSpan.FromMinutes(this.TransactionActivationTimeOutMinutes));
            DebugLogI.WriteLine(_logChannel, "Prüfe auf inaktive Transactions...(das sind die, die letzte Aktivierung vor {0} haben)", tooEarly.ToString("yyyy.MM.dd HH:mm:ss"));
            _transactionProviderHolders.CheckTooOldHolder(tooEarly);
            DebugLogI.WriteLine(_logChannel, "Es wurde auf inaktive Transactions geprüft.");
        }
    }

    /// <summary>
    /// Klasse für Debuginformationen über die vom TransactionManager verwalteten TransactionProvider.
    /// </summary>
    [Serializable]
    public class TransactionDebugInfo
    {
        /// <summary>
        /// Serializable snapshot of one holder; the MinValue defaults are replaced in the
        /// constructor.
        /// </summary>
        DateTime _tpCreated = DateTime.MinValue;
        DateTime _lastActivation = DateTime.MinValue;
        DateTime _limitTime = DateTime.MinValue;

        /// <summary>
        /// Copies the holder's times, reasons and trace once; later heartbeats do not change the
        /// snapshot. The provider is read through the non-reactivating accessor and must not be
        /// null.
        /// </summary>
        internal TransactionDebugInfo(TransactionManager.TPHolder yTPHolder)
        {
            _tpCreated = yTPHolder.Created;
            _lastActivation = yTPHolder.LastActive;
            _lastActivationReason = yTPHolder.LastActivationReason;
            _createdReason = yTPHolder.CreatedReason;
            _createdStackTrace = yTPHolder.CreatedStackTrace;
            // LimitTime is LastActivation plus Limit when the Limit is positive, for example 10:00
            // plus 15 minutes gives 10:15; otherwise it is MaxValue, meaning no per-provider
            // limit.
            if (yTPHolder.TransactionProviderWithOutReactivate.Limit > TimeSpan.Zero)
            {
                _limitTime = _lastActivation.Add(yTPHolder.TransactionProviderWithOutReactivate.Limit);
            }
            else
            {
                _limitTime = DateTime.MaxValue;
            }
        }
        
        /// <summary>
        /// Erstellung des TransactionProviders.
        /// </summary>
        public DateTime Created
        {
            get
            {
                return _tpCreated;
            }
        }
        /// <summary>
        /// Letzter Heartbeat-Zeitpunkt.
        /// </summary>
        public DateTime LastActivation
        {
            get
            {
                return _lastActivation;
            }
        }
        string _lastActivationReason = "";
        public string LastActivationReason
        {
            get
            {
                return _lastActivationReason;
            }
        }
        string _createdReason = "";
        public string CreatedReason
        {
            get
            {
                return _createdReason;
            }
        }
        string _createdStackTrace = "";
        public string CreatedStackTrace
        {
            get
            {
                return _createdStackTrace;
            }
        }
        
        /// <summary>
        /// Zeit, nach der das Transaction vom Server abgebaut werden soll.
        /// </summary>
        public DateTime LimitTime
        {
            // Reflects only the provider's own Limit; the manager-wide inactivity timeout can
            // prune the transaction earlier.
            get
            {
                return _limitTime;
            }
        }
    }
}
