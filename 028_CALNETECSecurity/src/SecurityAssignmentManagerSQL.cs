using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;

using CALNETEC.Common.Exceptions;
using CALNETEC.Common;
using static CALNETEC.Common.DebugLog;
using CALNETEC.Common.SQL;
using CALNETEC.Security.Shared.Data;
using CALNETEC.Environment.Data.Session;
using CALNETEC.FRD.Data;


namespace CALNETEC.Security
{
	/// <summary>
	/// Signature shared by the three change events: the argument holds the IDs of the assignments,
	/// identities or items touched by a successful change, depending on which event raises it. It
	/// can be an empty array, for example when a RemoveResult kept one of its default arrays.
	/// </summary>
	internal delegate void SecurityAssignmentChanged(Guid[] yAssignmentIDs);


	/// <summary>
	/// Being a MarshalByRefObject, an instance handed across a remoting or AppDomain boundary is
	/// used through a proxy, so callers on the other side reach this object's state and events
	/// rather than a copy. Its own state is only the log channel and the SecurityManager;
	/// transactions are obtained per call.
	/// </summary>
	internal class SecurityAssignmentManagerSQL:MarshalByRefObject
	{
        #region Statische Felder



        /// <summary>
        /// Column names and SQL keywords that are concatenated into statement text. The column
        /// names are inserted unquoted, so they must match the SecurityAssignment columns read by
        /// the SELECT in CreateSelectCommandForGetAssignments.
        /// </summary>
        private class StaticStrings
        {
            /// <summary>
            /// Prefixes passed to AddWhereConditionWithInList: the first condition of a statement
            /// gets Where and each later one And. Callers whose first filter is optional track
            /// which prefix was used, so that a skipped first list does not leave a dangling AND.
            /// </summary>
            public static string Where = "WHERE";
            public static string And = "AND";

            public static string ItemID = "ItemID";
            public static string IdentityID = "IdentityID";
            public static string ID = "ID";
            public static string ClassID = "ClassID";
        }



        private class PartitionedIDList
        {
            private Guid[] _originalGuids;
            private ArrayList alIDs = new ArrayList();
            private int _partSize;
            private Guid[] _currentPartition = new Guid[0];

            public PartitionedIDList(Guid[] yIDs, int yPartSize)
            {
                _originalGuids=yIDs;
                _partSize=yPartSize;
                this.Reset();
            }

            public void Reset()
            {
                alIDs = new ArrayList(this._originalGuids);
                _currentPartition = new Guid[0];
            }

            /// <summary>
            /// Gibt an, ob eine weitere Partition vorhanden ist. Wenn Ja, dann wird ausserdem die neue Partition in die Eigenschaft CurrentPartition eingefuellt.
            /// </summary>
            public bool NextPartition()
            {
                if (this.alIDs.Count > 0)
                {
                    //Partitionsgroesse ermitteln
                    int intBlockLaenge = this._partSize;
                    if (intBlockLaenge > alIDs.Count)
                        intBlockLaenge = this.alIDs.Count;

                    //Zeilen aus der Liste nehmen
                    ArrayList alNeu = alIDs.GetRange(0, intBlockLaenge);
                    //auf ein Guid-Array Casten und der Eigenschaft zuweisen
                    this._currentPartition = alNeu.ToArray(typeof (System.Guid)) as Guid[];

                    //Die verarbeiteten Elemente aus der Liste entfernen
                    alIDs.RemoveRange(0, intBlockLaenge);

                    return true;
                }
                else
                    return false;
            }

            public Guid[] CurrentPartition
            {
                get { return this._currentPartition;}
            }

        }

        /// <summary>
        /// Outcome of a deletion done without events: RemoveOK plus the assignment, identity and
        /// item IDs determined before the rows went away, so the caller can raise the events once
        /// the work has finished. The arrays start empty, so any ID kind not reached because of an
        /// exception is passed to the events as an empty array rather than null.
        /// </summary>
        private class RemoveResult
        {
            private Guid[] _removedAssignmentIDs=new Guid[0];
            private Guid[] _removedIdentityIDs = new Guid[0];
            private Guid[] _removedItemIDs = new Guid[0];
            /// <summary>
            /// Starts false, so a RemoveResult returned after an exception that occurred before
            /// RemoveOK was assigned counts as a failed removal in the DoWork of each worker that
            /// returns a RemoveResult.
            /// </summary>
            private bool _removeOK;

            public RemoveResult() { }

            public bool RemoveOK
            {
                get { return _removeOK; }
                set { _removeOK = value; }
            }

            public Guid[] RemovedAssignmentIDs
            {
                get { return this._removedAssignmentIDs; }
                set { this._removedAssignmentIDs = value; }
            }

            public Guid[] RemovedIdentityIDs
            {
                get { return this._removedIdentityIDs; }
                set { this._removedIdentityIDs = value; }
            }

            public Guid[] RemovedItemIDs
            {
                get { return this._removedItemIDs; }
                set { this._removedItemIDs = value; }
            }
        }
        #endregion   

        /// <summary>
        /// Target channel for every DebugLog.WriteLine in this class; the listener contents
        /// collected by a failing method are written here.
        /// </summary>
        private LogChannel _logChannel;
        /// <summary>
        /// Source of session contexts, rights evaluation (CompleteAccessNodes, IsFunctionGranted,
        /// dependent identities) and TransactionManagerAssignments, from which every transaction in
        /// this class is obtained.
        /// </summary>
        private SecurityManager _securityManager;

		//TransactionsManager
		private TransactionManager _transactionManagerAssignments { get {return this._securityManager.TransactionManagerAssignments;}}


        #region Kostruktor

        /// <summary>
        /// Only stores the collaborators; no database work and no rights check happens until a
        /// method is called.
        /// </summary>
        public SecurityAssignmentManagerSQL(LogChannel yLogChannel, SecurityManager ySecurityManager)
		{
			this._logChannel = yLogChannel;
            this._securityManager = ySecurityManager;
		}

        #endregion

        #region Events

        /// <summary>
        /// Raised through the On... helpers after a successful set, clone, replace or removal, each
        /// with its own kind of ID. Handlers run synchronously on the calling thread, and an
        /// exception thrown by a handler lands in the calling method's catch block where one
        /// exists.
        /// </summary>
        public event SecurityAssignmentChanged RequestForSecurityAssignmentIDsChanged;
        public event SecurityAssignmentChanged RequestForIdentityIDsChanged;
        public event SecurityAssignmentChanged RequestForItemIDsChanged;

        #endregion
        #region Öffentliche Methoden

        /// <summary>
        /// Returns every assignment whose ItemID is in yItemIDs, read through a ReadUncommitted
        /// worker. An empty list returns an empty array without touching the database; the guard
        /// matters because the query helper reports an empty first ID list as an error. When the
        /// worker fails, an empty list comes back, and when an exception reaches the catch the list
        /// is cleared, so callers can tell "no assignments" from "query failed" only through the
        /// log.
        /// </summary>
        public CALNETEC.Security.Shared.Data.SecurityAssignment[] GetAssignmentsForItems(params Guid[] yItemIDs)
		{
			ExceptionListener listener=new ExceptionListener("GetAssignmentsForItems");
			ArrayList alRetValue=new ArrayList();

			if (yItemIDs.Length!=0)
			{
				try
				{
					// Filters on ItemID only; the empty column names and empty arrays switch off
					// the second and third filter.
					alRetValue = this.InternGetAssignmentsWithSqlWorker(StaticStrings.ItemID, yItemIDs,
                        String.Empty, new Guid[] { }, String.Empty, new Guid[] { }, listener);

					// The worker's list is passed straight through, and the Clear and ToArray
					// calls below need a list object.
					if (alRetValue==null)
						alRetValue=new ArrayList();
				}
				catch (Exception ex)
				{
					listener.AddExceptionInfo(new ExceptionInfo(ex));
				}
			}


			// Logs under the listener's text and clears the list, so the result is either complete
			// or empty.
			if (listener.HasCatchedExceptions)
			{
				DebugLog.WriteLine(this._logChannel, "GetAssignmentsForItems:\r\n" + listener);
				alRetValue.Clear();
			}

			// ArrayList.ToArray(Type) builds a typed array of the SecurityAssignment elements, and
			// the as-cast yields the strongly typed array, which is empty when no rows matched.
			return alRetValue.ToArray(typeof (CALNETEC.Security.Shared.Data.SecurityAssignment)) as CALNETEC.Security.Shared.Data.SecurityAssignment[];
		}

		/// <summary>
		/// Same pattern as GetAssignmentsForItems, but filtered on the ID column; IDs that have no
		/// row are simply absent, so the result can be shorter than the input.
		/// </summary>
		public CALNETEC.Security.Shared.Data.SecurityAssignment[] GetAssignmentsByIDs(params Guid[] yAssignmentIDs)
		{
			ExceptionListener listener=new ExceptionListener("GetAssignmentsByIDs");
			ArrayList alRetValue=new ArrayList();

			if (yAssignmentIDs.Length!=0)
			{
				try
				{
					alRetValue = this.InternGetAssignmentsWithSqlWorker(StaticStrings.ID, yAssignmentIDs,
                        String.Empty, new Guid[] { }, String.Empty, new Guid[] { }, listener);

					if (alRetValue == null)
						alRetValue = new ArrayList();
				}
				catch (Exception ex)
				{
					listener.AddExceptionInfo(new ExceptionInfo(ex));
				}
			}


			if (listener.HasCatchedExceptions)
			{
				DebugLog.WriteLine(this._logChannel, "GetAssignmentsByIDs:\r\n" + listener);
				alRetValue.Clear();
			}

			return alRetValue.ToArray(typeof (CALNETEC.Security.Shared.Data.SecurityAssignment)) as CALNETEC.Security.Shared.Data.SecurityAssignment[];
		}

        /// <summary>
        /// Internal counterpart that filters on ClassID and returns every row whose ClassID is in
        /// yClassIDs, whatever its ItemID.
        /// </summary>
        internal SecurityAssignment[] GetAssignmentsForClasses(Guid[] yClassIDs)
        {
            ExceptionListener listener = new ExceptionListener("GetAssignmentsForClasses");
            ArrayList alRetValue = new ArrayList();

            if (yClassIDs.Length != 0)
            {
                try
                {
                    alRetValue = this.InternGetAssignmentsWithSqlWorker(StaticStrings.ClassID, yClassIDs,
                        String.Empty, new Guid[] { }, String.Empty, new Guid[] { }, listener);

                    if (alRetValue == null)
                        alRetValue = new ArrayList();
                }
                catch (Exception ex)
                {
                    listener.AddExceptionInfo(new ExceptionInfo(ex));
                }
            }


            if (listener.HasCatchedExceptions)
            {
                DebugLog.WriteLine(this._logChannel, "GetAssignmentsForClasses:\r\n" + listener);
                alRetValue.Clear();
            }

            return alRetValue.ToArray(typeof(CALNETEC.Security.Shared.Data.SecurityAssignment)) as CALNETEC.Security.Shared.Data.SecurityAssignment[];
        }

        /// <summary>
        /// Counts instead of loading: the worker runs SELECT COUNT(*) with the same ItemID filter.
        /// When the worker fails, 0 is returned and the error is only logged, so 0 also stands for
        /// a failed count.
        /// </summary>
        public int GetAssignmentCountForItems(params Guid[] yItemIDs)
        {
            ExceptionListener listener = new ExceptionListener("GetAssignmentsForItems");
            int retValue = 0;

            if (yItemIDs.Length != 0)
            {
                try
                {
                    retValue = this.InternGetAssignmentCountWithSqlWorker(StaticStrings.ItemID, yItemIDs,
                        String.Empty, new Guid[] { }, String.Empty, new Guid[] { }, listener);
                }
                catch (Exception ex)
                {
                    listener.AddExceptionInfo(new ExceptionInfo(ex));
                }
            }


            if (listener.HasCatchedExceptions)
            {
                DebugLog.WriteLine(this._logChannel, "GetAssignmentsForItems:\r\n" + listener);
            }

            return retValue;
        }

        /// <summary>
        /// Matches rows of the single class and any of the given identities, with the filter
        /// ClassID IN (yClassID) AND IdentityID IN (...). Only the identity list is checked for
        /// emptiness, because the class list always has one element; with identities A and B the
        /// WHERE part has one GUID in the class list and two in the identity list.
        /// </summary>
        public CALNETEC.Security.Shared.Data.SecurityAssignment[] GetAssignmentsForItemsOfClassAndIdentity(Guid yClassID, Guid[] yIdentityIDs)
		{
			ExceptionListener listener=new ExceptionListener("GetAssignmentsForItemsOfClassAndIdentity");
			ArrayList alRetValue=new ArrayList();

			if (yIdentityIDs.Length != 0)
			{
				try
				{
                    alRetValue = InternGetAssignmentsWithSqlWorker(StaticStrings.ClassID, new Guid[] { yClassID }, 
                        StaticStrings.IdentityID, yIdentityIDs, String.Empty, new Guid[]{}, listener);

					if (alRetValue==null)
						alRetValue=new ArrayList();
				}
				catch (Exception ex)
				{
					listener.AddExceptionInfo(new ExceptionInfo(ex));
				}
				if (listener.HasCatchedExceptions)
				{
					DebugLog.WriteLine(this._logChannel, "GetAssignmentsForItemsOfClassAndIdentity:\r\n" + listener);
					alRetValue.Clear();
				}
			}

			return alRetValue.ToArray(typeof (CALNETEC.Security.Shared.Data.SecurityAssignment)) as CALNETEC.Security.Shared.Data.SecurityAssignment[];
		}

        /// <summary>
        /// Like the single-class variant, but with a class list. If yClassIDs is empty while
        /// identities are given, the query helper records an error and returns no rows, so the
        /// result is an empty array rather than rows of all classes.
        /// </summary>
        public CALNETEC.Security.Shared.Data.SecurityAssignment[] GetAssignmentsForItemsOfClassesAndIdentity(Guid[] yClassIDs, Guid[] yIdentityIDs)
        {
            ExceptionListener listener = new ExceptionListener("GetAssignmentsForItemsOfClassAndIdentity");
            ArrayList alRetValue = new ArrayList();

            if (yIdentityIDs.Length != 0)
            {
                try
                {
                    alRetValue = InternGetAssignmentsWithSqlWorker(StaticStrings.ClassID, yClassIDs,
                        StaticStrings.IdentityID, yIdentityIDs, String.Empty, new Guid[] { }, listener);

                    if (alRetValue == null)
                        alRetValue = new ArrayList();
                }
                catch (Exception ex)
                {
                    listener.AddExceptionInfo(new ExceptionInfo(ex));
                }
                if (listener.HasCatchedExceptions)
                {
                    DebugLog.WriteLine(this._logChannel, "GetAssignmentsForItemsOfClassesAndIdentity:\r\n" + listener);
                    alRetValue.Clear();
                }
            }

            return alRetValue.ToArray(typeof(CALNETEC.Security.Shared.Data.SecurityAssignment)) as CALNETEC.Security.Shared.Data.SecurityAssignment[];
        }

        /// <summary>
        /// Count for the same ClassID-and-IdentityID filter as
        /// GetAssignmentsForItemsOfClassAndIdentity; an empty identity list returns 0 without a
        /// query.
        /// </summary>
        public int GetAssignmentCountForItemsOfClassAndIdentity(Guid yClassID, Guid[] yIdentityIDs)
		{
			ExceptionListener listener=new ExceptionListener("GetAssignmentsForItemsOfClassAndIdentity");
			int retValue=0;

			if (yIdentityIDs.Length != 0)
			{
				try
				{
					retValue = this.InternGetAssignmentCountWithSqlWorker(StaticStrings.ClassID, new Guid[] { yClassID }, 
                        StaticStrings.IdentityID, yIdentityIDs, String.Empty, new Guid[] { }, listener);
				}
				catch (Exception ex)
				{
					listener.AddExceptionInfo(new ExceptionInfo(ex));
				}
				if (listener.HasCatchedExceptions)
				{
					DebugLog.WriteLine(this._logChannel, "GetAssignmentsForItemsOfClassAndIdentity:\r\n" + listener);
				}
			}

			return retValue;
		}

		/// <summary>
		/// All assignments of the given identities, across every class and item.
		/// </summary>
		public CALNETEC.Security.Shared.Data.SecurityAssignment[] GetAssignmentsForIdentities(params Guid[] yIdentityIDs)
		{
			ExceptionListener listener=new ExceptionListener("GetAssignmentsForIdentities");
			ArrayList alRetValue=new ArrayList();

			if (yIdentityIDs.Length != 0)
			{
				try
				{
					alRetValue = this.InternGetAssignmentsWithSqlWorker(StaticStrings.IdentityID, yIdentityIDs, 
                        String.Empty, new Guid[] { }, String.Empty, new Guid[] { }, listener);

					if (alRetValue==null)
						alRetValue=new ArrayList();
				}
				catch (Exception ex)
				{
					listener.AddExceptionInfo(new ExceptionInfo(ex));
				}
				if (listener.HasCatchedExceptions)
				{
					DebugLog.WriteLine(this._logChannel, "GetAssignmentsForIdentities:\r\n" + listener);
					alRetValue.Clear();
				}
			}

			return alRetValue.ToArray(typeof (CALNETEC.Security.Shared.Data.SecurityAssignment)) as CALNETEC.Security.Shared.Data.SecurityAssignment[];
		}

		/// <summary>
		/// Count over IdentityID only; returns 0 for an empty list or a failed worker.
		/// </summary>
		public int GetAssignmentCountForIdentities(params Guid[] yIdentityIDs)
		{
			ExceptionListener listener=new ExceptionListener("GetAssignmentsForIdentities");
			int retValue=0;

			if (yIdentityIDs.Length != 0)
			{
				try
				{
					retValue = this.InternGetAssignmentCountWithSqlWorker(StaticStrings.IdentityID, yIdentityIDs, 
                        String.Empty, new Guid[] { }, String.Empty, new Guid[] { }, listener);
				}
				catch (Exception ex)
				{
					listener.AddExceptionInfo(new ExceptionInfo(ex));
				}
				if (listener.HasCatchedExceptions)
				{
					DebugLog.WriteLine(this._logChannel, "GetAssignmentsForIdentities:\r\n" + listener);
				}
			}

			return retValue;
		}

		/// <summary>
		/// Intersection of both lists: a row is returned when its ItemID is in yItemIDs and its
		/// IdentityID is in yIdentityIDs. If either list is empty, the method returns an empty
		/// array without querying instead of ignoring that filter.
		/// </summary>
		public CALNETEC.Security.Shared.Data.SecurityAssignment[] GetAssignmentsForItemAndIdentity(Guid[] yItemIDs, Guid[] yIdentityIDs)
		{
			ExceptionListener listener=new ExceptionListener("GetAssignmentsForItemAndIdentity");
			ArrayList alRetValue=new ArrayList();
			if (yItemIDs.Length!=0 && yIdentityIDs.Length != 0)
			{
				try
				{
                    alRetValue = InternGetAssignmentsWithSqlWorker(StaticStrings.ItemID, yItemIDs, StaticStrings.IdentityID, 
                        yIdentityIDs, String.Empty, new Guid[] { }, listener);
				}
				catch (Exception ex)
				{
					listener.AddExceptionInfo(new ExceptionInfo(ex));
				}
				if (listener.HasCatchedExceptions)
				{
					DebugLog.WriteLine(this._logChannel, "GetAssignmentsForItemAndIdentity:\r\n" + listener);
					alRetValue.Clear();
				}
			}

			return alRetValue.ToArray(typeof (CALNETEC.Security.Shared.Data.SecurityAssignment)) as CALNETEC.Security.Shared.Data.SecurityAssignment[];
		}

		/// <summary>
		/// Count with the same ItemID-and-IdentityID intersection; either list empty gives 0.
		/// </summary>
		public int GetAssignmentCountForItemAndIdentity(Guid[] yItemIDs, Guid[] yIdentityIDs)
		{
			ExceptionListener listener=new ExceptionListener("GetAssignmentsForItemAndIdentity");
			int retValue=0;
			if (yItemIDs.Length!=0 && yIdentityIDs.Length != 0)
			{
				try
				{
					retValue = this.InternGetAssignmentCountWithSqlWorker(StaticStrings.ItemID, yItemIDs, 
                        StaticStrings.IdentityID, yIdentityIDs, String.Empty, new Guid[] { }, listener);
				}
				catch (Exception ex)
				{
					listener.AddExceptionInfo(new ExceptionInfo(ex));
				}
				if (listener.HasCatchedExceptions)
				{
					DebugLog.WriteLine(this._logChannel, "GetAssignmentsForItemAndIdentity:\r\n" + listener);
				}
			}

			return retValue;
		}

		
		/// <summary>
		/// Issues the same ClassID-and-IdentityID query as
		/// GetAssignmentsForItemsOfClassAndIdentity. ThrowIfHasCatchedExceptions turns errors
		/// already in the listener into an exception, which the catch below records; either way the
		/// listener then reports errors and the list is cleared.
		/// </summary>
		public SecurityAssignment[] GetAssignmentsForClassItemAndIdentity(Guid yClassID, params Guid[] yIdentityIDs)
		{
			ExceptionListener listener=new ExceptionListener("GetAssignmentsForItemsOfClassAndIdentity");
			ArrayList alRetValue=new ArrayList();

			if (yIdentityIDs.Length!=0)
			{
				try
				{
				alRetValue = InternGetAssignmentsWithSqlWorker(StaticStrings.ClassID, new Guid[] { yClassID }, 
                    StaticStrings.IdentityID, yIdentityIDs, String.Empty, new Guid[] { }, listener);
				listener.ThrowIfHasCatchedExceptions();
				}
				catch (Exception ex)
				{
					listener.AddExceptionInfo(new ExceptionInfo(ex));
				}
				if (listener.HasCatchedExceptions)
				{
					DebugLog.WriteLine(this._logChannel, "GetAssignmentsForClassItemAndIdentity:\r\n" + listener);
					alRetValue.Clear();
				}
			}

			return alRetValue.ToArray(typeof (CALNETEC.Security.Shared.Data.SecurityAssignment)) as CALNETEC.Security.Shared.Data.SecurityAssignment[];
		}

		/// <summary>
		/// Count counterpart using the same two-column filter; errors are logged and the count from
		/// the worker, or 0, is returned.
		/// </summary>
		public int GetAssignmentCountForClassItemAndIdentity(Guid yClassID, params Guid[] yIdentityIDs)
		{
			ExceptionListener listener=new ExceptionListener("GetAssignmentsForItemsOfClassAndIdentity");
			int retValue=0;

			if (yIdentityIDs.Length != 0)
			{
				try
				{
					// No third column is passed, as in GetAssignmentsForClassItemAndIdentity.
					retValue = this.InternGetAssignmentCountWithSqlWorker(StaticStrings.ClassID, new Guid[] { yClassID }, 
                        StaticStrings.IdentityID, yIdentityIDs, String.Empty, new Guid[] { }, listener);
					listener.ThrowIfHasCatchedExceptions();
				}
				catch (Exception ex)
				{
					listener.AddExceptionInfo(new ExceptionInfo(ex));
				}
				if (listener.HasCatchedExceptions)
				{
					DebugLog.WriteLine(this._logChannel, "GetAssignmentsForClassItemAndIdentity:\r\n" + listener);
				}
			}

			return retValue;
		}

		/// <summary>
		/// Writes the given assignments as update-or-insert pairs keyed by ID through a
		/// Serializable worker, then raises assignment, item and identity events for them. Returns
		/// the worker's boolean result. An empty array executes nothing, still counts as success
		/// and raises events with empty arrays.
		/// </summary>
		public bool SetAssignments(Guid ySessionID, params SecurityAssignment[] yAssignments)
		{
            // The rights check sits outside the try, so a SecurityViolationException reaches the
            // caller instead of being logged and turned into false.
            CheckRightOfSession_Change(this._securityManager.GetSessionContext(ySessionID));

            bool retValue = false;
            ArrayList alRetValue = new ArrayList();
			ExceptionListener listener=new ExceptionListener("SetAssignments");

			try
			{
				SqlWorkerInternSetSecurityAssignmentsWithOutFiringEvents worker=new SqlWorkerInternSetSecurityAssignmentsWithOutFiringEvents(yAssignments, this._securityManager.TransactionManagerAssignments, this);
				// The events are raised only after DoWork returned true, so subscribers hear of
				// assignments only once the write reported success.
				if (worker.DoWork(listener))
				{
					retValue = worker.WorkerReturnWert;
					//Geaenderte Daten propagieren
					FireEventsForBeteiligteIDs(yAssignments, true, true);
				}
			}
			catch (Exception ex)
			{
				listener.AddExceptionInfo(new ExceptionInfo(ex));
			}

			if (listener.HasCatchedExceptions)
			{
				DebugLog.WriteLine(this._logChannel, "SetAssignments:\r\n" + listener);
			}
			return retValue;
		}

		/// <summary>
		/// Deletes assignments by their IDs inside one Serializable transaction that this method
		/// opens, commits and rolls back itself. Before the DELETE it reads which items and
		/// identities the rows belong to, because afterwards those rows no longer exist; the three
		/// events are raised only after the commit.
		/// </summary>
		public bool RemoveAssignments(Guid ySessionID, params Guid[] yAssignmentIDs)
		{
            this.CheckRightOfSession_Deletion(this._securityManager.GetSessionContext(ySessionID));

            ExceptionListener listener=new ExceptionListener("RemoveAssignments");
			
			bool retValue=false;
			TransactionProvider tProvider = null;
			try
			{
				tProvider = this._securityManager.TransactionManagerAssignments.GetTransactionProviderWithDescription(IsolationLevel.Serializable, "RemoveAssignments");

				// Both lookups share tProvider with the DELETE, so under Serializable isolation
				// other transactions cannot modify the rows read here before they are deleted.
				Guid[] betrItemIDs = this.ErmittleBetroffeneIds(StaticStrings.ItemID, StaticStrings.ID, yAssignmentIDs, "", null, tProvider, listener);
				// ErmittleBetroffeneIds records failures in the listener instead of throwing;
				// throwing here sends control to the catch, which rolls the transaction back
				// before anything is deleted.
				listener.ThrowIfHasCatchedExceptions();

				Guid[] betrIdentityIDs = this.ErmittleBetroffeneIds(StaticStrings.IdentityID, StaticStrings.ID, yAssignmentIDs, "", null, tProvider, listener);
				listener.ThrowIfHasCatchedExceptions();

				retValue = this.InternRemoveSecurityAssignmentsWithoutFiringEvents(StaticStrings.ID, yAssignmentIDs, String.Empty, new Guid[] { }, tProvider, listener);

				// After Commit, tProvider is set to null so that, if an event handler throws, the
				// catch records the exception but does not roll back an already committed
				// transaction; retValue is true by then.
				if (retValue)
				{
					tProvider.Commit();
					tProvider = null;
					this.OnRequestForSecurityAssignmentIDsChanged(yAssignmentIDs);
					this.OnRequestForItemIDsChanged(betrItemIDs);
					this.OnRequestForIdentityIDsChanged(betrIdentityIDs);
				}
				else
				{
					// A failed delete is rolled back, which also releases the locks taken by the
					// two lookups.
					tProvider.Rollback();
				}


			}
			catch(Exception ex)
			{
				listener.AddExceptionInfo(new ExceptionInfo(ex));
				if (tProvider != null)
					tProvider.Rollback();
			}

			if (listener.HasCatchedExceptions)
			{
				DebugLog.WriteLine(this._logChannel, "RemoveAssignments:\r\n" + listener);
			}

			return retValue;
		}
		
		/// <summary>
		/// Deletes every assignment of the given identities in its own Serializable transaction.
		/// Item and assignment IDs are looked up first, while the identity IDs are reported exactly
		/// as passed in, including those that had no rows.
		/// </summary>
		public bool RemoveAssignmentsForIdentities(Guid ySessionID, params Guid[] yIdentityIDs)
		{
            this.CheckRightOfSession_Deletion(this._securityManager.GetSessionContext(ySessionID));

            ExceptionListener listener=new ExceptionListener("RemoveAssignmentsForIdentities");
			bool retValue=false;
			TransactionProvider tProvider = null;

			try
			{
				tProvider = this._securityManager.TransactionManagerAssignments.GetTransactionProviderWithDescription(IsolationLevel.Serializable, "RemoveAssignmentsForIdentities");
				Guid[] betrItemIDs = this.ErmittleBetroffeneIds(StaticStrings.ItemID, StaticStrings.IdentityID, yIdentityIDs, "", null, tProvider, listener);
				listener.ThrowIfHasCatchedExceptions();

				Guid[] betrAssignmentIDs = this.ErmittleBetroffeneIds(StaticStrings.ID, StaticStrings.IdentityID, yIdentityIDs, "", null, tProvider, listener);
				listener.ThrowIfHasCatchedExceptions();

				retValue = this.InternRemoveSecurityAssignmentsWithoutFiringEvents(StaticStrings.IdentityID, yIdentityIDs, String.Empty, new Guid[] { }, tProvider, listener);
				if (retValue)
				{
					tProvider.Commit();
					tProvider = null;
					this.OnRequestForSecurityAssignmentIDsChanged(betrAssignmentIDs);
					this.OnRequestForIdentityIDsChanged(yIdentityIDs);
					this.OnRequestForItemIDsChanged(betrItemIDs);
				}
				else
				{
					tProvider.Rollback();
				}
			}
			catch(Exception ex)
			{
				listener.AddExceptionInfo(new ExceptionInfo(ex));
				if (tProvider != null)
					tProvider.Rollback();
			}

			if(listener.HasCatchedExceptions)
			{
				DebugLog.WriteLine(this._logChannel, "RemoveAssignmentsForIdentities:\r\n" + listener);
			}

			return retValue;
		}

		/// <summary>
		/// Deletes all assignments of the given items through a Serializable worker instead of a
		/// transaction opened here. The RemoveResult produced inside the worker supplies the IDs
		/// for the events, which are raised only when the removal reported success.
		/// </summary>
		public bool RemoveAssignmentsForItems(Guid ySessionID, params Guid[] yItemIDs)
		{
            this.CheckRightOfSession_Deletion(this._securityManager.GetSessionContext(ySessionID));

            ExceptionListener listener=new ExceptionListener("RemoveAssignmentsForItems");
			bool retValue=false;


		    
			try
			{
                //Worker aus auslagern, da es aus Serversicht über ein Remoting-Objekt aufgerufen wird
                SqlWorkerRemoveAssignmentsForItemsWithoutFiringEvents worker =
                    new SqlWorkerRemoveAssignmentsForItemsWithoutFiringEvents(yItemIDs,
                        this._securityManager.TransactionManagerAssignments, this);

                if (worker.DoWork(listener))
                {
                    // WorkerReturnWert is available here because the worker's DoWork override
                    // assigns it before returning; only its RemoveOK decides the result.
                    retValue = worker.WorkerReturnWert.RemoveOK;
                }
                else
                {
                    retValue = false;
                }

                if (retValue)
                {
                    this.OnRequestForSecurityAssignmentIDsChanged(worker.WorkerReturnWert.RemovedAssignmentIDs);
                    this.OnRequestForIdentityIDsChanged(worker.WorkerReturnWert.RemovedIdentityIDs);
                    this.OnRequestForItemIDsChanged(worker.WorkerReturnWert.RemovedItemIDs);
                }
			}
			catch(Exception ex)
			{
				listener.AddExceptionInfo(new ExceptionInfo(ex));
			}

            if (listener.HasCatchedExceptions)
            {
                DebugLog.WriteLine(this._logChannel, "RemoveAssignmentsForItems:\r\n" + listener);
            }

			return retValue;
		}
		
		/// <summary>
		/// Deletes every assignment whose ClassID is in yClassIds, whatever its item or identity,
		/// in a Serializable transaction opened here. The three lookups run first, so that the
		/// events can name the identities, assignments and items after the commit.
		/// </summary>
		public bool RemoveAssignmentsForItemsOfClasses(Guid ySessionID, params Guid[] yClassIds)
		{
            CheckRightOfSession_Deletion(this._securityManager.GetSessionContext(ySessionID));

            ExceptionListener listener=new ExceptionListener("RemoveAssignmentsForItemsOfClasses");
			bool retValue=false;
			TransactionProvider tProvider = null;

			try
			{
				tProvider = this._securityManager.TransactionManagerAssignments.GetTransactionProviderWithDescription(IsolationLevel.Serializable, "RemoveAssignmentsForItemsOfClasses");

				Guid[] betrIdentityIDs = this.ErmittleBetroffeneIds(StaticStrings.IdentityID, StaticStrings.ClassID, yClassIds, "", null, tProvider, listener);
				listener.ThrowIfHasCatchedExceptions();

				Guid[] betrAssignmentIDs = this.ErmittleBetroffeneIds(StaticStrings.ID, StaticStrings.ClassID, yClassIds, "", null, tProvider, listener);
				listener.ThrowIfHasCatchedExceptions();

				Guid[] betrItemIDs = this.ErmittleBetroffeneIds(StaticStrings.ItemID, StaticStrings.ClassID, yClassIds, "", null, tProvider, listener);
				listener.ThrowIfHasCatchedExceptions();

				retValue = this.InternRemoveSecurityAssignmentsWithoutFiringEvents(StaticStrings.ClassID, yClassIds, String.Empty, new Guid[] { }, tProvider, listener);
				if (retValue)
				{
					tProvider.Commit();
					tProvider = null;
					this.OnRequestForIdentityIDsChanged(betrIdentityIDs);
					this.OnRequestForSecurityAssignmentIDsChanged(betrAssignmentIDs);
					this.OnRequestForItemIDsChanged(betrItemIDs);
				}
				else
				{
					tProvider.Rollback();
				}

			}
			catch(Exception ex)
			{
				listener.AddExceptionInfo(new ExceptionInfo(ex));
				if (tProvider != null)
					tProvider.Rollback();
			}

			return retValue;
		}
		
		/// <summary>
		/// Deletes one class's assignments for a list of identities through a Serializable worker,
		/// and raises the events only when DoWork succeeds. There is no try block here, so any
		/// exception that escapes DoWork reaches the caller.
		/// </summary>
		public bool RemoveAssignmentsForItemsOfClassesAndIdentity(Guid ySessionID, Guid yClassID, params Guid[] yIdentityIDs)
		{
            CheckRightOfSession_Deletion(this._securityManager.GetSessionContext(ySessionID));

            ExceptionListener listener=new ExceptionListener("RemoveAssignmentsForItemsOfClassesAndIdentityWithoutFiringEvents");

            SqlWorkerRemoveAssignmentsForItemsOfClassesAndIdentityWithoutFiringEvents worker =
                new SqlWorkerRemoveAssignmentsForItemsOfClassesAndIdentityWithoutFiringEvents(yClassID, yIdentityIDs,
                    this._transactionManagerAssignments, this);

            // RemoveOK is already part of the worker's success test, so a true DoWork means the
            // removal result holds the IDs to report.
            if (worker.DoWork(listener))
            {
                this.OnRequestForIdentityIDsChanged(worker.WorkerReturnWert.RemovedIdentityIDs);
                this.OnRequestForItemIDsChanged(worker.WorkerReturnWert.RemovedItemIDs);
                this.OnRequestForSecurityAssignmentIDsChanged(worker.WorkerReturnWert.RemovedAssignmentIDs);
                return true;
            }
            return false;
		}

        /// <summary>
        /// Runs inside the caller's transaction and neither commits nor raises events.
        /// RemovedItemIDs is the input list itself, while the identity and assignment IDs are read
        /// before the DELETE. RemoveOK needs the delete call to report true and the listener to be
        /// free of errors; an error that reaches the catch leaves RemoveOK false, so the worker
        /// reports failure.
        /// </summary>
        private RemoveResult RemoveAssignmentsForItemsWithoutFiringEvents(TransactionProvider yTProvider,
            ExceptionListener yListener, params Guid[] yItemIDs)
        {
            ExceptionListener listener = yListener.NewSubListener("RemoveAssignmentsForItems");

            RemoveResult retValue = new RemoveResult();
            try
            {
                retValue.RemovedItemIDs = yItemIDs;
                retValue.RemovedIdentityIDs = this.ErmittleBetroffeneIds(StaticStrings.IdentityID, StaticStrings.ItemID,
                    yItemIDs, "", null, yTProvider, listener);

                listener.ThrowIfHasCatchedExceptions();

                retValue.RemovedAssignmentIDs = this.ErmittleBetroffeneIds(StaticStrings.ID, StaticStrings.ItemID,
                        yItemIDs, "", null, yTProvider, listener);

                listener.ThrowIfHasCatchedExceptions();

                retValue.RemoveOK = this.InternRemoveSecurityAssignmentsWithoutFiringEvents(StaticStrings.ItemID, yItemIDs, String.Empty,
                    new Guid[] { }, yTProvider, listener) && !listener.HasCatchedExceptions;
            }
            catch (Exception ex)
            {
                listener.AddExceptionInfo(new ExceptionInfo(ex));
            }

            if (listener.HasCatchedExceptions)
            {
                DebugLog.WriteLine(this._logChannel, "RemoveAssignmentsForItemsWithoutFiringEvents:\r\n" + listener);
            }

            return retValue;
        }

        /// <summary>
        /// Every lookup and the DELETE add ItemID IN (Guid.Empty) to the ClassID filter, so only
        /// rows of these classes whose ItemID is Guid.Empty are reported and deleted, and rows of
        /// the class with any other ItemID stay untouched. Like the item variant, it works in the
        /// caller's transaction and logs any error it collected.
        /// </summary>
        private RemoveResult RemoveAssignmentsForClassItemsWithoutFiringEvents(TransactionProvider yTProvider,
            ExceptionListener yListener, params Guid[] yItemClassIDs)
        {
            ExceptionListener listener = yListener.NewSubListener("RemoveAssignmentsForItems");

            RemoveResult retValue = new RemoveResult();
            try
            {
                retValue.RemovedItemIDs = this.ErmittleBetroffeneIds(StaticStrings.ItemID, StaticStrings.ClassID,
                    yItemClassIDs, StaticStrings.ItemID, new Guid[] { Guid.Empty }, yTProvider, listener);

                listener.ThrowIfHasCatchedExceptions();

                retValue.RemovedIdentityIDs = this.ErmittleBetroffeneIds(StaticStrings.IdentityID, StaticStrings.ClassID,
                        yItemClassIDs, StaticStrings.ItemID, new Guid[] { Guid.Empty }, yTProvider, listener);

                listener.ThrowIfHasCatchedExceptions();

                retValue.RemovedAssignmentIDs = this.ErmittleBetroffeneIds(StaticStrings.ID, StaticStrings.ClassID,
                        yItemClassIDs, StaticStrings.ItemID, new Guid[] { Guid.Empty }, yTProvider, listener);

                listener.ThrowIfHasCatchedExceptions();

                retValue.RemoveOK = this.InternRemoveSecurityAssignmentsWithoutFiringEvents(StaticStrings.ClassID, yItemClassIDs, StaticStrings.ItemID,
                    new Guid[] { Guid.Empty }, yTProvider, listener) && !listener.HasCatchedExceptions;
            }
            catch (Exception ex)
            {
                listener.AddExceptionInfo(new ExceptionInfo(ex));
            }

            if (listener.HasCatchedExceptions)
            {
                DebugLog.WriteLine(this._logChannel, "RemoveAssignmentsForClassItemsWithoutFiringEvents:\r\n" + listener);
            }

            return retValue;
        }


        /// <summary>
        /// Removes the rows of one class for the given identities within the caller's transaction.
        /// Item and assignment IDs are read with IdentityID IN (...) AND ClassID IN (yClassID)
        /// before the DELETE uses the same two filters; RemovedIdentityIDs is the input list as
        /// passed.
        /// </summary>
        private RemoveResult RemoveAssignmentsForItemsOfClassesAndIdentityWithoutFiringEvents(Guid yClassID, 
            TransactionProvider yTProvider, ExceptionListener yListener, params Guid[] yIdentityIDs)
		{
			ExceptionListener listener=yListener.NewSubListener("RemoveAssignmentsForItemsOfClassesAndIdentityWithoutFiringEvents");
            RemoveResult retValue = new RemoveResult();

			try
			{
                retValue.RemovedItemIDs = this.ErmittleBetroffeneIds(StaticStrings.ItemID, StaticStrings.IdentityID, yIdentityIDs, StaticStrings.ClassID, new Guid[] { yClassID }, yTProvider, listener);
                listener.ThrowIfHasCatchedExceptions();

                retValue.RemovedAssignmentIDs = this.ErmittleBetroffeneIds(StaticStrings.ID, StaticStrings.IdentityID, yIdentityIDs, StaticStrings.ClassID, new Guid[] { yClassID }, yTProvider, listener);
                listener.ThrowIfHasCatchedExceptions();

                retValue.RemovedIdentityIDs = yIdentityIDs;

                retValue.RemoveOK = this.InternRemoveSecurityAssignmentsWithoutFiringEvents(StaticStrings.ClassID, new Guid[] { yClassID }, StaticStrings.IdentityID, yIdentityIDs, yTProvider, listener);
			}
			catch(Exception ex)
			{
				listener.AddExceptionInfo(new ExceptionInfo(ex));
			}

            return retValue;
		
		}

		/// <summary>
		/// Recomputes the Rights column of one identity's assignments in one class from the bits
		/// granted and denied to yDependendIdentityIDs, in a single batch under a Serializable
		/// transaction. Per item, the batch first sets Rights to yGrantedRights OR the union of the
		/// dependents' GrantedRights bits, then clears yDeniedRights OR the union of their
		/// DeniedRights bits. Example: yGrantedRights 0x1 and dependents granting 0x2 and 0x4 give
		/// 0x7; yDeniedRights 0 and a dependent denying 0x2 then give 0x7 &amp; ~0x2 = 0x5.
		/// </summary>
		public bool UpdateAssignmentCacheByClassID(long yGrantedRights, long yDeniedRights, Guid yClassID, Guid yIdentityID, Guid[] yDependendIdentityIDs)
		{
			bool bolRetValue=false;
			ExceptionListener listener=new ExceptionListener("UpdateAssignmentCacheByClassID");

			try
			{			
				TransactionProvider tProvider = this._transactionManagerAssignments.GetTransactionProviderWithDescription(IsolationLevel.Serializable, "UpdateAssignmentCacheByClassID");

                SqlCommand command = this.InitUpdateCacheStatement(tProvider, yGrantedRights, yDeniedRights, yClassID, yIdentityID);

                //Fuelle die Tabellen #tmpRightsGranted und #tmpRightsDenied
                int intIDCounter = this.BuildWhereCommandForUpdateCache(0, command, yDependendIdentityIDs, "#tmpRightsGranted", "GrantedRights");
                // The denied pass starts its parameter numbering where the granted pass stopped,
                // so the two SELECT INTO parts do not reuse names. With three dependent IDs, the
                // granted part uses @PIdentId0 to @PIdentId2 and returns 3, and the denied part
                // uses @PIdentId3 to @PIdentId5.
                this.BuildWhereCommandForUpdateCache(intIDCounter, command, yDependendIdentityIDs, "#tmpRightsDenied", "DeniedRights");

                //erstelle UPDATE Statement
                this.BuildUpdateCommandForUpdateCache(command, "#tmpRightsGranted", "SET rights = (@initialGranted | tr.combined)");
                // The granted UPDATE must come before the denied one, because the second reads
                // sa.rights as the first left it. Both inner-join their temp table on ItemID, so
                // an item with no row there, meaning no dependent identity has any of the 32
                // listed bits in that column, keeps its Rights from that step.
                this.BuildUpdateCommandForUpdateCache(command, "#tmpRightsDenied", "SET rights = sa.rights & (~(@initialDenied | tr.combined))");

                try
                {
                    // The whole batch, from the variable declarations to both UPDATEs, runs as one
                    // command; the commit follows only when it completed, otherwise the catch
                    // rolls back.
                    command.ExecuteNonQuery();
                    //werfe den Schalter in das positive Lager
                    tProvider.Commit();
                    bolRetValue = true;
                

                }
                catch (Exception ex)
                {
                    tProvider.Rollback();
                    listener.AddExceptionInfo(new ExceptionInfo(ex));
                }

            }
			catch(Exception ex)
			{
				listener.AddExceptionInfo(new ExceptionInfo(ex));
			}

			if (listener.HasCatchedExceptions)
			{
				// Any recorded error forces false, including one caught by the outer catch.
				bolRetValue=false;
				DebugLog.WriteLine(this._logChannel, "UpdateAssignmentCacheByClassID:\r\n" + listener);
			}
			return bolRetValue;
		}

        /// <summary>
        /// Copies every assignment of yOldItemID to yNewItemID. yCreateOK tells whether the copy
        /// was written, since an empty array is also what comes back when the old item had no
        /// assignments.
        /// </summary>
        public SecurityAssignment[] CreateAssignmentsForNewItemOfClass(Guid ySessionID, Guid yOldItemID, Guid yNewItemID, out bool yCreateOK)
        {
            return this.InternCreateAssignmentsForNewItemOfClass(ySessionID, yOldItemID, yNewItemID, out yCreateOK);
        }

        /// <summary>
        /// Checks the Write right, then clones inside a Serializable worker and raises events for
        /// the new assignments on success. The worker calls the private overload, which checks the
        /// right again for the same session.
        /// </summary>
        private SecurityAssignment[] InternCreateAssignmentsForNewItemOfClass(Guid ySessionID, Guid yOldItemID, Guid yNewItemID, out bool yCreateOK)
        {
            //Rechte für ySessionID prüfen
            CheckRightOfSession_Change(this._securityManager.GetSessionContext(ySessionID));

            ExceptionListener listener = new ExceptionListener("CloneSecurityAssignmentsForItem");
            SecurityAssignment[] retValue = new SecurityAssignment[] { };
            TransactionProvider tProvider = this._transactionManagerAssignments.GetTransactionProviderWithDescription(IsolationLevel.Serializable, "CreateAssignmentsForNewItemOfClass");
            yCreateOK = false;

            try
            {
                SqlWorkerCloneSecurityAssignmentsForItemWithoutFiringEvents sqlWorker =
                    new SqlWorkerCloneSecurityAssignmentsForItemWithoutFiringEvents(ySessionID, yOldItemID, yNewItemID,
                        this._transactionManagerAssignments, this);

                // yCreateOK and the events depend on DoWork reporting success, and the events
                // cover every cloned assignment.
                if (sqlWorker.DoWork(listener))
                {
                    retValue = sqlWorker.WorkerReturnWert;
                    yCreateOK = true;
                    this.FireEventsForBeteiligteIDs(retValue, true, true);
                }


            }
            catch (Exception ex)
            {
                listener.AddExceptionInfo(new ExceptionInfo(ex));
            }
            if (tProvider != null)
                tProvider.Rollback();

            if (listener.HasCatchedExceptions)
            {
                DebugLog.WriteLine(this._logChannel, "Fehler bei CloneSecurityAssignmentsForItem: " + listener);
                retValue = new SecurityAssignment[0];
            }
            return retValue;
        }

        /// <summary>
        /// Does the copy within the worker's transaction. It loads the old item's rows, builds one
        /// new assignment per row with a fresh ID, the new ItemID and the unchanged identity, class
        /// and rights, and writes them with update-or-insert. A SecurityViolationException is
        /// rethrown so that a rights failure reaches the caller; other errors are logged and the
        /// result is emptied.
        /// </summary>
        private SecurityAssignment[] CreateAssignmentsForNewItemOfClass(Guid ySessionID, Guid yOldItemID, Guid yNewItemID,
            TransactionProvider yTProvider, ExceptionListener yListener)
        {
            //Rechte für ySessionID prüfen
            CheckRightOfSession_Change(this._securityManager.GetSessionContext(ySessionID));

            ArrayList retValue = new ArrayList();
            ExceptionListener listener = yListener.NewSubListener("CloneSecurityAssignmentsForItem");

            try
            {
                ArrayList alAssignmentsOld = this.InternGetAssignmentsWithoutSqlWorker(StaticStrings.ItemID, new Guid[] { yOldItemID },
                    String.Empty, new Guid[] { }, String.Empty, new Guid[] { }, yTProvider, listener);

                // The loader records errors instead of throwing; throwing here stops the copy
                // before anything is written.
                listener.ThrowIfHasCatchedExceptions();

                foreach (CALNETEC.Security.Shared.Data.SecurityAssignment originalAssignment in alAssignmentsOld)
                {
					// A fresh ID per copy makes the UPDATE of each update-or-insert pair match no
					// row, so the pair falls through to INSERT and the old item's assignments stay
					// as they were.
					retValue.Add(CALNETEC.Security.Shared.Data.SecurityAssignment.FromData(Guid.NewGuid(), originalAssignment.IdentityID,
						yNewItemID, originalAssignment.ClassID, originalAssignment.EffectiveRights, Convert.ToInt64(originalAssignment.GrantedRights),
						Convert.ToInt64(originalAssignment.DeniedRights)));

                }

                this.InternSetSecurityAssignmentsWithOutFiringEvents(retValue.ToArray(typeof(SecurityAssignment)) as SecurityAssignment[], yTProvider, listener);
            }
            catch (CALNETEC.Security.Shared.Data.SecurityViolationException)
            {
                throw;
            }
            catch (Exception ex)
            {
                listener.AddExceptionInfo(new ExceptionInfo(ex));
            }

            if (listener.HasCatchedExceptions)
            {
                DebugLog.WriteLine(this._logChannel, "Fehler bei CloneSecurityAssignmentsForItem: " + listener);
                retValue.Clear();
            }
            return retValue.ToArray(typeof (CALNETEC.Security.Shared.Data.SecurityAssignment)) as CALNETEC.Security.Shared.Data.SecurityAssignment[];
        }

        /// <summary>
        /// Replaces the assignments of one item with yAssignments in one worker call, so the
        /// removal and the write share one TransactionProvider. Events for the removed IDs come
        /// first, then those for the new assignments; false is returned when DoWork or the removal
        /// failed.
        /// </summary>
        public bool ReplaceAssignmentsForItem(Guid yItemID, Guid yItemClassID, Guid ySessionID, ExceptionListener yListener, params SecurityAssignment[] yAssignments)
        {
            ExceptionListener listener = yListener.NewSubListener("ReplaceAssignmentsForItem");
            SqlWorkerReplaceAssignmentsForItemWithoutFiringEvents sqlWorker =
                new SqlWorkerReplaceAssignmentsForItemWithoutFiringEvents(yItemID, yItemClassID, ySessionID, yAssignments, 
                    this._transactionManagerAssignments, this);

            if (sqlWorker.DoWork(listener)) 
            { 
                if(sqlWorker.WorkerReturnWert.RemoveOK)
                {
                    this.OnRequestForSecurityAssignmentIDsChanged(sqlWorker.WorkerReturnWert.RemovedAssignmentIDs);
                    this.OnRequestForItemIDsChanged(sqlWorker.WorkerReturnWert.RemovedItemIDs);
                    this.OnRequestForIdentityIDsChanged(sqlWorker.WorkerReturnWert.RemovedIdentityIDs);
                
                    // The new assignments' events follow the removal events, so subscribers see
                    // the removal first and then the replacement.
                    this.FireEventsForBeteiligteIDs(yAssignments, true, true);
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Same flow for all assignments of one identity in an outstanding class. Validation and
        /// the rights checks happen inside the worker, in
        /// ReplaceAssignmentsForIdentityAndOutstandingClassWithoutFiringEvents.
        /// </summary>
        public bool ReplaceAssignmentsForIdentityAndOutstandingClass(Guid yIdentityID, Guid yItemClassID, Guid ySessionID, ExceptionListener yListener, params SecurityAssignment[] yAssignments)
        {
            ExceptionListener listener = yListener.NewSubListener("ReplaceAssignmentsForItem");
            SqlWorkerReplaceAssignmentsForIdentityAndOutstandingClassWithoutFiringEvents sqlWorker =
                new SqlWorkerReplaceAssignmentsForIdentityAndOutstandingClassWithoutFiringEvents(yIdentityID, yItemClassID, ySessionID, yAssignments,
                    this._transactionManagerAssignments, this);

            if (sqlWorker.DoWork(listener))
            {
                if (sqlWorker.WorkerReturnWert.RemoveOK)
                {
                    this.OnRequestForSecurityAssignmentIDsChanged(sqlWorker.WorkerReturnWert.RemovedAssignmentIDs);
                    this.OnRequestForItemIDsChanged(sqlWorker.WorkerReturnWert.RemovedItemIDs);
                    this.OnRequestForIdentityIDsChanged(sqlWorker.WorkerReturnWert.RemovedIdentityIDs);

                    this.FireEventsForBeteiligteIDs(yAssignments, true, true);
                    return true;
                }
            }

            return false;
        }
        
        /// <summary>
        /// Runs within the worker's transaction: validates the assignments, checks both the Delete
        /// and the Write right, deletes the existing rows and writes yAssignments only if the
        /// deletion reported success. The returned RemoveOK reflects both steps, and the worker's
        /// DoWork and the public caller test it.
        /// </summary>
        private RemoveResult ReplaceAssignmentsForItemWithoutFiringEvents(Guid yItemID, Guid yItemClassID, Guid ySessionID,
            TransactionProvider yTProvider, ExceptionListener yListener, params SecurityAssignment[] yAssignments)
        {
            // Validation precedes every database call, so a mismatched assignment throws before
            // anything is deleted; every assignment's ClassID must equal yItemClassID.
            foreach (SecurityAssignment assignment in yAssignments)
            {
                if ((yItemID != assignment.ItemID && yItemClassID != assignment.ItemID) || assignment.ClassID != yItemClassID)
                    throw new SecurityViolationException(0xFFFFFFFE);
            }

            //Rechte für ySessionID prüfen
            ClientSessionContext ctx = this._securityManager.GetSessionContext(ySessionID);
            // Both rights are required because a replace both deletes and writes.
            CheckRightOfSession_Deletion(ctx);
            CheckRightOfSession_Change(ctx);

            RemoveResult retValue = new RemoveResult();
            ExceptionListener listener = yListener.NewSubListener("ReplaceAssignmentsForItemWithoutFiringEvents");
            try
            {

                //Schritt 1: alle Zuordnungen zu entfernen

                //neue Sicherheitseinstellungen setzen? Aber ohne die entsprechenden Events zu feuern
                //istr zwar etwas schade, aber es klappt mit einem Remoting-Objekt nicht ...

								if (yItemID != Guid.Empty)
								{
									// With a non-empty yItemID the deletion targets that item's
									// rows; when yItemID equals Guid.Empty, the class variant
									// deletes the yItemClassID rows whose ItemID is Guid.Empty.
									retValue = this.RemoveAssignmentsForItemsWithoutFiringEvents(yTProvider, listener, new Guid[] { yItemID });
								}
								else
								{
									retValue = this.RemoveAssignmentsForClassItemsWithoutFiringEvents(yTProvider, listener, new Guid[] { yItemClassID });
								}

                // The new assignments are written only after a successful removal, and the write
                // result then overwrites RemoveOK.
                if (retValue.RemoveOK)
                    retValue.RemoveOK = this.InternSetSecurityAssignmentsWithOutFiringEvents(yAssignments, yTProvider, listener);
            }
            catch (Exception ex)
            {
                listener.AddExceptionInfo(new ExceptionInfo(ex));
            }

            return retValue;
        }

        /// <summary>
        /// Replaces one identity's assignments in a class that must be outstanding. It throws
        /// before any database work when the class is not outstanding, when an assignment names a
        /// different class, or when the session lacks the Delete or Write right. It then deletes
        /// that identity's rows of the class and writes yAssignments in the same transaction.
        /// </summary>
        private RemoveResult ReplaceAssignmentsForIdentityAndOutstandingClassWithoutFiringEvents(Guid yIdentityID, Guid yItemClassID, Guid ySessionID,
            TransactionProvider yTProvider, ExceptionListener yListener, params SecurityAssignment[] yAssignments)
        {
            //1. Prüfen, ob es sich bei der SecurityObjectClass um eine Outstanding-Class handelt
            SecurityObjectClass class_ = SecurityObjectClasses.FindByID(yItemClassID);
            // FindByID supplies the class definition whose IsOutstanding flag decides whether a
            // per-identity replace is allowed.
            if (!class_.IsOutstanding)
                throw new SecurityViolationException(0xFFFFFFFE, "Die Klasse " + class_.Name + " ist nicht Outstanding!!!");

            //2. prüfen, ob in den yAssignments die richtige ClassID enthalten ist
            foreach (SecurityAssignment assignment in yAssignments)
            {
                // Each assignment is checked before the deletion, so an assignment of another
                // class throws with nothing changed.
                if (assignment.ClassID != yItemClassID)
                    throw new SecurityViolationException(0xFFFFFFFE);
            }

            //3. Rechte für ySessionID prüfen
            ClientSessionContext ctx = this._securityManager.GetSessionContext(ySessionID);
            CheckRightOfSession_Deletion(ctx);
            CheckRightOfSession_Change(ctx);

            RemoveResult retValue = new RemoveResult();
            ExceptionListener listener = yListener.NewSubListener("ReplaceAssignmentsForItemWithoutFiringEvents");
            try
            {

                //Schritt 1: alle Zuordnungen zu entfernen

                retValue = this.RemoveAssignmentsForItemsOfClassesAndIdentityWithoutFiringEvents(yItemClassID, yTProvider, listener, new Guid[] { yIdentityID });

                //Zuordnungen auf die der yItemClassID, yIdentityID existieren werden nun durch die neuen Assignments, die
                //den yIdentityID zugeordnet sind, entfernt

                if (retValue.RemoveOK)
                    retValue.RemoveOK = this.InternSetSecurityAssignmentsWithOutFiringEvents(yAssignments, yTProvider, listener);
            }
            catch (Exception ex)
            {
                listener.AddExceptionInfo(new ExceptionInfo(ex));
            }

            return retValue;
        }

        /// <summary>
        /// Builds DELETE FROM SecurityAssignment with up to two IN conditions, where an empty
        /// column name or an empty list skips that condition. The statement runs only when at least
        /// one condition was added, so empty inputs never produce an unfiltered DELETE over the
        /// whole table. Errors are recorded together with the command.
        /// </summary>
        private bool InternRemoveSecurityAssignmentsWithoutFiringEvents(string yColumnName1, Guid[] yIDs1, string yColumnName2, Guid[] yIDs2,
            TransactionProvider yProvider, ExceptionListener yListener)
        {
            bool retValue = true;
            SqlCommand cmd = null;
            ExceptionListener listener = yListener.NewSubListener("InternRemoveSecurityAssignments");
            try
            {
                cmd = yProvider.NewSqlCommand();
                cmd.CommandText = "DELETE FROM SecurityAssignment ";

                bool whereBenutzt = false;
                if (yColumnName1 != String.Empty && yIDs1.Length != 0)
                {

                    this.AddWhereConditionWithInList(yColumnName1, yIDs1, cmd, StaticStrings.Where);
                    whereBenutzt = true;
                }
                if (yColumnName2 != String.Empty && yIDs2.Length != 0)
                {
                    // The second condition gets AND only when the first was added; otherwise it
                    // opens the WHERE clause itself.
                    string strPrefix = StaticStrings.Where;
                    if (whereBenutzt)
                        strPrefix = StaticStrings.And;

                    this.AddWhereConditionWithInList(yColumnName2, yIDs2, cmd, strPrefix);
                    whereBenutzt = true;
                }

                if (retValue && whereBenutzt)
                {
                    cmd.ExecuteNonQuery();

                }
            }
            catch (Exception ex)
            {
                listener.AddExceptionInfo(new ExceptionInfo(ex, cmd));
            }

            return retValue;
        }

        /// <summary>
        /// Returns the distinct values of ySelectColumnName among rows matching up to two IN
        /// filters, read through the caller's provider. A filter is skipped when its column name is
        /// empty or its list is null or empty; with both skipped, no WHERE is added and the
        /// distinct values of the whole table come back. The column must be uniqueidentifier, since
        /// each value is read with GetGuid. On error, the values read so far are returned and the
        /// error is left in the listener for the caller to check.
        /// </summary>
        private Guid[] ErmittleBetroffeneIds(string ySelectColumnName, string yColumnIDName1, Guid[] yWhereIDs1,
            string yColumnIDName2, Guid[] yWhereIDs2, TransactionProvider yProvider, ExceptionListener yListener)
        {
            ExceptionListener listener = yListener.NewSubListener("ErmittleBetroffeneIds");
            SqlCommand cmd = null;
            ArrayList retValue = new ArrayList();

            try
            {
                cmd = new SqlCommand("SELECT DISTINCT " + ySelectColumnName + " FROM SecurityAssignment ");
                // Applied before execution, so the lookup runs through the same provider as the
                // DELETE that the callers issue afterwards.
                yProvider.ApplyToSQLCommand(cmd);
                bool whereBenutzt = false;
                if (yColumnIDName1 != String.Empty && yWhereIDs1 != null && yWhereIDs1.Length != 0)
                {
                    this.AddWhereConditionWithInList(yColumnIDName1, yWhereIDs1, cmd, StaticStrings.Where);
                    whereBenutzt = true;
                }
                if (yColumnIDName2 != String.Empty && yWhereIDs2 != null && yWhereIDs2.Length != 0)
                {
                    this.AddWhereConditionWithInList(yColumnIDName2, yWhereIDs2, cmd, whereBenutzt ? StaticStrings.And : StaticStrings.Where);
                    whereBenutzt = true;
                }

                SqlDataReader dr = cmd.ExecuteReader();

                try
                {
                    while (dr.Read())
                    {
                        retValue.Add(dr.GetGuid(0));
                    }
                }
                finally
                {
                    // Closed in finally, even when GetGuid throws, because an open SqlDataReader
                    // keeps its connection busy and the next command of the same transaction needs
                    // it.
                    dr.Close();
                }
            }
            catch (Exception ex)
            {
                listener.AddExceptionInfo(new ExceptionInfo(ex, cmd));
            }
            return retValue.ToArray(typeof(Guid)) as Guid[];
        }

        /// <summary>
        /// Throws SecurityViolationException unless the session's user passes
        /// IstEsEinerDerImmerDarf or has the Delete right effectively granted on the
        /// SecurityAssignments class node that CompleteAccessNodes completes for the user. Errors
        /// from that computation go through TryThrowIfCanThrow before the right is tested.
        /// </summary>
        private void CheckRightOfSession_Deletion(ClientSessionContext ySessionContext)
        {
            bool rightGranted = true;

            //wenn yUserID der SuperVisor ist, dann Check not neccessary
            if (this.IstEsEinerDerImmerDarf(ySessionContext.UserId))
                return;

            ExceptionListener listener = new ExceptionListener("CheckRightOfSession_Deletion");

            SecurityItemAccessNode classNode = SecurityItemAccessNode.CreateClassNode(SecurityObjectClasses.SecurityAssignments);
            SecurityItemAccessNode accessNode = this._securityManager.CompleteAccessNodes(classNode, ySessionContext.UserId, listener);
            listener.TryThrowIfCanThrow();

            if (!accessNode.IsEffectiveGranted(RightsType.Delete))
                rightGranted = false;

            if (rightGranted == false)
                throw new SecurityViolationException(0xF0000002);
        }

        /// <summary>
        /// Same check as CheckRightOfSession_Deletion, but for the Write right and with its own
        /// violation code.
        /// </summary>
        private void CheckRightOfSession_Change(ClientSessionContext ySessionContext)
        {
            bool rightGranted = true;

            //wenn yUserID der SuperVisor ist, dann Check not nessecary
            if (this.IstEsEinerDerImmerDarf(ySessionContext.UserId))
                return;

            ExceptionListener listener = new ExceptionListener("CheckRightOfSession_Change");

            SecurityItemAccessNode classNode = SecurityItemAccessNode.CreateClassNode(SecurityObjectClasses.SecurityAssignments);
            SecurityItemAccessNode accessNode = this._securityManager.CompleteAccessNodes(classNode, ySessionContext.UserId, listener);
            listener.TryThrowIfCanThrow();

            if (!accessNode.IsEffectiveGranted(RightsType.Write))
                rightGranted = false;

            if (rightGranted == false)
                throw new SecurityViolationException(0xF0000001);
        }

        /// <summary>
        /// Returns true at the first test that passes: the supervisor check on the user ID, an
        /// administrator among the user's dependent identity IDs, or the supervisor function right.
        /// Users who pass skip both session rights checks.
        /// </summary>
        private bool IstEsEinerDerImmerDarf(Guid yUserID)
        {
            //Ist es der SuperVisor?
            if (SecurityManager.EsIstSeineMajestaetDerSuperVisor(yUserID) == true)
                return true;

            //ist es einer der Administratoren?
            if (SecurityManager.EsIstEinAdministratorDabei(this._securityManager.GetDependendSecurityIdentityIDsForIdentity(Guid.Empty, yUserID)))
                return true;

            if (this._securityManager.IsFunctionGranted(FunctionRightDefinition.SupervisorRight, yUserID))
                return true;

            return false;
        }

		/// <summary>
		/// The column order is fixed, because FillListeFromExecuteReaderFromCommandGetAssignments
		/// reads ordinals 0 to 6 in this order. The trailing space lets AddWhereConditionWithInList
		/// append its prefix directly.
		/// </summary>
		private SqlCommand CreateSelectCommandForGetAssignments(TransactionProvider yProvider)
		{
			SqlCommand retValue=yProvider.NewSqlCommand();
			retValue.CommandText="SELECT ID,IdentityID,ItemID,ClassID,Rights,GrantedRights,DeniedRights FROM SecurityAssignment ";
			return retValue;
		}

		/// <summary>
		/// COUNT(*) base for the count queries; the same WHERE helpers are appended after its
		/// trailing space.
		/// </summary>
		private SqlCommand CreateSelectCommandForCountAssignments(TransactionProvider yProvider)
		{
			SqlCommand retValue=yProvider.NewSqlCommand();
			retValue.CommandText="SELECT COUNT(*) FROM SecurityAssignment ";
			return retValue;
		}
        

        private void AppendUpdateOrInsertToCommand(int yIndex, SqlCommand yCommand, SecurityAssignment yAssignment)
		{
			yCommand.CommandText+= "UPDATE SecurityAssignment  SET " +
				String.Format(" IdentityID=@yIdentityID1{0}, ItemID=@yItemID1{1}, ClassID=@yClassID1{2}, Rights=@yRights1{3}, GrantedRights=@yGrantedRights1{4}, DeniedRights=@yDeniedRights1{5} WHERE ID=@yID1{6}\r\n",
				yIndex, yIndex, yIndex, yIndex, yIndex, yIndex,	yIndex);

			//Die Parameter, welche in der Update-Anweisung enthalten sind ...
			SqlHelpers.AddSqlParameterWithTypeAndValue(yCommand.Parameters, "@yIdentityID1" + yIndex.ToString(), SqlDbType.UniqueIdentifier, yAssignment.IdentityID);
			SqlHelpers.AddSqlParameterWithTypeAndValue(yCommand.Parameters, "@yItemID1" + yIndex.ToString(), SqlDbType.UniqueIdentifier, yAssignment.ItemID);
			SqlHelpers.AddSqlParameterWithTypeAndValue(yCommand.Parameters, "@yClassID1" + yIndex.ToString(), SqlDbType.UniqueIdentifier, yAssignment.ClassID);
			SqlHelpers.AddSqlParameterWithTypeAndValue(yCommand.Parameters, "@yRights1" + yIndex.ToString(), SqlDbType.BigInt, yAssignment.EffectiveRights);
			SqlHelpers.AddSqlParameterWithTypeAndValue(yCommand.Parameters, "@yGrantedRights1" + yIndex.ToString(), SqlDbType.BigInt, yAssignment.GrantedRights);
			SqlHelpers.AddSqlParameterWithTypeAndValue(yCommand.Parameters, "@yDeniedRights1" + yIndex.ToString(), SqlDbType.BigInt, yAssignment.DeniedRights);
			SqlHelpers.AddSqlParameterWithTypeAndValue(yCommand.Parameters, "@yID1" + yIndex.ToString(), SqlDbType.UniqueIdentifier, yAssignment.ID);

			// @@ROWCOUNT refers to the UPDATE directly before it, so the INSERT runs only for an
			// ID that has no row yet.
			yCommand.CommandText+="IF @@ROWCOUNT=0\r\n";
			yCommand.CommandText+="INSERT INTO SecurityAssignment (ID,IdentityID,ItemID,ClassID,Rights,GrantedRights,DeniedRights)" +
				String.Format("VALUES (@yID2{0},@yIdentityID2{1},@yItemID2{2},@yClassID2{3},@yRights2{4},@yGrantedRights2{5},@yDeniedRights2{6}) \r\n",
				yIndex, yIndex, yIndex, yIndex, yIndex, yIndex, yIndex);

			//Die Parameter, welche in der INSERT-Anweisung enthalten sind ...
			SqlHelpers.AddSqlParameterWithTypeAndValue(yCommand.Parameters, "@yID2" + yIndex.ToString(), SqlDbType.UniqueIdentifier, yAssignment.ID);
			SqlHelpers.AddSqlParameterWithTypeAndValue(yCommand.Parameters, "@yIdentityID2" + yIndex.ToString(), SqlDbType.UniqueIdentifier, yAssignment.IdentityID);
			SqlHelpers.AddSqlParameterWithTypeAndValue(yCommand.Parameters, "@yItemID2" + yIndex.ToString(), SqlDbType.UniqueIdentifier, yAssignment.ItemID);
			SqlHelpers.AddSqlParameterWithTypeAndValue(yCommand.Parameters, "@yClassID2" + yIndex.ToString(), SqlDbType.UniqueIdentifier, yAssignment.ClassID);
			SqlHelpers.AddSqlParameterWithTypeAndValue(yCommand.Parameters, "@yRights2" + yIndex.ToString(), SqlDbType.BigInt, yAssignment.EffectiveRights);
			SqlHelpers.AddSqlParameterWithTypeAndValue(yCommand.Parameters, "@yGrantedRights2" + yIndex.ToString(), SqlDbType.BigInt, yAssignment.GrantedRights);
			SqlHelpers.AddSqlParameterWithTypeAndValue(yCommand.Parameters, "@yDeniedRights2" + yIndex.ToString(), SqlDbType.BigInt, yAssignment.DeniedRights);
		}

		/// <summary>
		/// Appends '{prefix} {column} IN (...)' with every GUID as a quoted literal in braced "B"
		/// format; prefix WHERE, column ItemID and two IDs give WHERE ItemID IN ('{...}','{...}').
		/// No space is added before or after, so it depends on the command text ending in a space
		/// or a closing parenthesis, and ')AND' still parses as two tokens. An empty collection
		/// appends nothing. Returns the number of IDs.
		/// </summary>
		private int AddWhereConditionWithInList(string yColumnName, ICollection yIDs, SqlCommand yCommandToFill, string yPrefix)
		{
			string ausdruck="";

			if (yIDs.Count > 0)
			{
				string guidCollectionText="";
				foreach (Guid guid in yIDs)
				{
					if (guidCollectionText != String.Empty)
						guidCollectionText+=",";

					guidCollectionText += "'" + guid.ToString("B") + "'";
				}
				ausdruck = String.Format("{0} {1} IN ({2})", yPrefix, yColumnName, guidCollectionText);
			}

			yCommandToFill.CommandText += ausdruck;
			return yIDs.Count;
		}

		/// <summary>
		/// Maps each row by ordinal to SecurityAssignment.FromData. GetGuid requires the first four
		/// columns to be uniqueidentifier and GetInt64 requires the three rights columns to be
		/// bigint; otherwise a cast exception ends the loop. The reader is closed in finally so the
		/// connection can run the next command.
		/// </summary>
		private void FillListeFromExecuteReaderFromCommandGetAssignments(ArrayList yListToFill, SqlCommand yCommand)
		{
			SqlDataReader reader = yCommand.ExecuteReader();

			try
			{
				while (reader.Read())
				{
					yListToFill.Add(CALNETEC.Security.Shared.Data.SecurityAssignment.FromData(
						reader.GetGuid(0), reader.GetGuid(1), reader.GetGuid(2), reader.GetGuid(3),
						reader.GetInt64(4), reader.GetInt64(5), reader.GetInt64(6)));
				}
			}
			finally
			{
				reader.Close();
			}
		}

        /// <summary>
        /// Wraps the loader in a ReadUncommitted worker. When DoWork reports an error, the loaded
        /// rows are discarded and an empty list is returned, so callers get all rows or none.
        /// </summary>
        private ArrayList InternGetAssignmentsWithSqlWorker(string yIDColumnName1, Guid[] yIDs1, string yIDColumnName2,
            Guid[] yIDs2, string yIDColumnName3, Guid[] yIDs3, ExceptionListener yListener)
        {
            SqlWorkerInternGetAssignments sqlWorker =
                new SqlWorkerInternGetAssignments(yIDColumnName1, yIDs1, yIDColumnName2, yIDs2, yIDColumnName3, yIDs3,
                this._transactionManagerAssignments, this);

            if (sqlWorker.DoWork(yListener)) return sqlWorker.WorkerReturnWert;

            return new ArrayList();
        }



		/// <summary>
		/// Same for COUNT(*): the count is returned only when DoWork succeeded, otherwise 0.
		/// </summary>
		private int InternGetAssignmentCountWithSqlWorker(string yIDColumnName1, Guid[] yIDs1, string yIDColumnName2,
            Guid[] yIDs2, string yIDColumnName3, Guid[] yIDs3, ExceptionListener yListener)
        {
            SqlWorkerInternGetAssignmentCount sqlWorker =
                new SqlWorkerInternGetAssignmentCount(yIDColumnName1, yIDs1, yIDColumnName2, yIDs2, yIDColumnName3, yIDs3,
                this._transactionManagerAssignments, this);

            if (sqlWorker.DoWork(yListener)) return sqlWorker.WorkerReturnWert;

			return 0;
		}


        /// <summary>
        /// Loads assignments matching up to three IN filters combined with AND, through the given
        /// provider. The second and third filters apply only when their column name is non-null and
        /// non-empty. A named column with an empty list is reported as an error instead of being
        /// skipped, so the result is never wider than the caller asked for. Each rejection or
        /// exception is added to yListener, which makes the calling worker report failure.
        /// </summary>
        private ArrayList InternGetAssignmentsWithoutSqlWorker(string yIDColumnName1, Guid[] yIDs1, string yIDColumnName2,
            Guid[] yIDs2, string yIDColumnName3, Guid[] yIDs3, TransactionProvider yProvider, ExceptionListener yListener)
		{
			ArrayList retValue=new ArrayList();

			try
			{
				// The first filter cannot be skipped: the later filters are appended with AND,
				// which needs the WHERE this one opens.
				if (yIDs1.Length == 0)
				{
					yListener.AddExceptionInfo(new ExceptionInfo(new SystemException("Es wurden keine IDs bei der Methode InternGetAssignments übergeben!!!")));
					return retValue;
				}
				if (yIDColumnName2 != null && yIDColumnName2 != String.Empty && yIDs2.Length == 0)
				{
					yListener.AddExceptionInfo(new ExceptionInfo(new SystemException("Es wurden keine AND-IDs bei der Methode InternGetAssignments übergeben, der ANDColumnName war jedoch übergeben!!!")));
					return retValue;
				}
				if (yIDColumnName3 != null && yIDColumnName3 != String.Empty && yIDs3.Length == 0)
				{
					yListener.AddExceptionInfo(new ExceptionInfo(new SystemException("Es wurden keine AND-IDs bei der Methode InternGetAssignments übergeben, der ANDColumnName war jedoch übergeben!!!")));
					return retValue;
				}

				SqlCommand loadCommand = this.CreateSelectCommandForGetAssignments(yProvider);
				//WHERE-Klausel von IDColumnName
				this.AddWhereConditionWithInList(yIDColumnName1, yIDs1, loadCommand, StaticStrings.Where);
				if (yIDColumnName2 != null && yIDColumnName2 != String.Empty)
					this.AddWhereConditionWithInList(yIDColumnName2, yIDs2, loadCommand, StaticStrings.And);
				if (yIDColumnName3 != null && yIDColumnName3 != String.Empty)
					this.AddWhereConditionWithInList(yIDColumnName3, yIDs3, loadCommand, StaticStrings.And);

				this.FillListeFromExecuteReaderFromCommandGetAssignments(retValue, loadCommand);
			}
			catch (Exception ex)
			{
				yListener.AddExceptionInfo(new ExceptionInfo(ex));
			}

			return retValue;
		}

		/// <summary>
		/// Count counterpart with the same validation rules; ExecuteScalar returns the single
		/// COUNT(*) value.
		/// </summary>
		private int InternGetAssignmentCountWithoutSqlWorker(string yIDColumnName1, Guid[] yIDs1, string yIDColumnName2,
            Guid[] yIDs2, string yIDColumnName3, Guid[] yIDs3, TransactionProvider yProvider, ExceptionListener yListener)
		{
			int alRetValue=0;

			try
			{
				if (yIDs1.Length == 0)
				{
					yListener.AddExceptionInfo(new ExceptionInfo(new SystemException("Es wurden keine IDs bei der Methode InternGetAssignments übergeben!!!")));
					return alRetValue;
				}
				if (yIDColumnName2 != null && yIDColumnName2 != String.Empty && yIDs2.Length == 0)
				{
					yListener.AddExceptionInfo(new ExceptionInfo(new SystemException("Es wurden keine AND-IDs bei der Methode InternGetAssignments übergeben, der ANDColumnName war jedoch übergeben!!!")));
					return alRetValue;
				}
				if (yIDColumnName3 != null && yIDColumnName3 != String.Empty && yIDs3.Length == 0)
				{
					yListener.AddExceptionInfo(new ExceptionInfo(new SystemException("Es wurden keine AND-IDs bei der Methode InternGetAssignments übergeben, der ANDColumnName war jedoch übergeben!!!")));
					return alRetValue;
				}

				SqlCommand loadCommand = this.CreateSelectCommandForCountAssignments(yProvider);
				//WHERE-Klausel von IDColumnName
				this.AddWhereConditionWithInList(yIDColumnName1, yIDs1, loadCommand, StaticStrings.Where);
				if (yIDColumnName2 != null && yIDColumnName2 != String.Empty)
					this.AddWhereConditionWithInList(yIDColumnName2, yIDs2, loadCommand, StaticStrings.And);
				if (yIDColumnName3 != null && yIDColumnName3 != String.Empty)
					this.AddWhereConditionWithInList(yIDColumnName3, yIDs3, loadCommand, StaticStrings.And);

				// Convert.ToInt32 turns the scalar into the result and maps a null scalar to 0.
				alRetValue = Convert.ToInt32(loadCommand.ExecuteScalar());

			}
			catch (Exception ex)
			{
				yListener.AddExceptionInfo(new ExceptionInfo(ex));
			}

			return alRetValue;

		}

        /// <summary>
        /// Batches one update-or-insert pair per assignment into a single command, numbered from
        /// index 0, and runs it through yProvider. Three assignments give three UPDATE/IF/INSERT
        /// blocks with 14 parameters each, 42 in all. An empty array executes nothing and returns
        /// true; any exception returns false and is recorded in yListener.
        /// </summary>
        private bool InternSetSecurityAssignmentsWithOutFiringEvents(SecurityAssignment[] yAssignments, TransactionProvider yProvider, ExceptionListener yListener)
		{
			bool retValue=true;
			int index=0;
			bool bolNonQueryAusgefuehrt=false;

			try
			{
				SqlCommand updateCommand=new SqlCommand();

				foreach(SecurityAssignment assignment in yAssignments)
				{
					this.AppendUpdateOrInsertToCommand(index, updateCommand, assignment);
					index++;
					bolNonQueryAusgefuehrt=true;
				}

				yProvider.ApplyToSQLCommand(updateCommand);

				if (bolNonQueryAusgefuehrt)
					updateCommand.ExecuteNonQuery();
			}
			catch (Exception ex)
			{
				retValue=false;
				yListener.AddExceptionInfo(new ExceptionInfo(ex));
			}

			return retValue;
		}

		/// <summary>
		/// Collects IDs from the assignments and raises the events: assignment IDs in input order
		/// with duplicates kept, identity and item IDs once each through ArrayList.Contains, which
		/// scans linearly. Example: two assignments of identity A on items X and Y give two
		/// assignment IDs, items X and Y, and identity A once. The assignment event is always
		/// raised; the flags decide whether the item and identity events follow.
		/// </summary>
		private void FireEventsForBeteiligteIDs(SecurityAssignment[] yAssignments, bool yForAllItemIDs, bool yForAllIdentityIDs)
		{
			ArrayList alAssignmentIDs=new ArrayList();
			ArrayList alIdentityIDs=new ArrayList();
			ArrayList alItemIDs=new ArrayList();

			foreach(SecurityAssignment assignment in yAssignments)
			{
				alAssignmentIDs.Add(assignment.ID);
				if (!alIdentityIDs.Contains(assignment.IdentityID))
					alIdentityIDs.Add(assignment.IdentityID);
				
				if (!alItemIDs.Contains(assignment.ItemID))
					alItemIDs.Add(assignment.ItemID);
			}

           this.OnRequestForSecurityAssignmentIDsChanged(alAssignmentIDs.ToArray(typeof(Guid)) as Guid[] );
            
			if (yForAllItemIDs)
                this.OnRequestForItemIDsChanged(alItemIDs.ToArray(typeof(Guid)) as Guid[]);
				
			if (yForAllIdentityIDs)
                this.OnRequestForIdentityIDsChanged(alIdentityIDs.ToArray(typeof(Guid)) as Guid[]);
				
		}
        #endregion
        #region UpdateCache im Kontext von Supergroups


        /// <summary>
        /// Each nested worker binds its arguments to one private manager method, so the work runs
        /// with the TransactionProvider supplied to DoWork(TransactionProvider, ExceptionListener).
        /// This one replaces one identity's assignments in an outstanding class and reports success
        /// only when its sub-listener holds no errors and RemoveOK is true.
        /// </summary>
        private class SqlWorkerReplaceAssignmentsForIdentityAndOutstandingClassWithoutFiringEvents : SqlWorkerBase
        {
            private Guid _yIdentityID;
            private Guid _yItemClassID;
            private Guid _ySessionID;
            private SecurityAssignment[] _yAssignments;
            private RemoveResult _workerReturnWert;
            private SecurityAssignmentManagerSQL _parentManager;

            public SqlWorkerReplaceAssignmentsForIdentityAndOutstandingClassWithoutFiringEvents(Guid yyIdentityID, Guid yyItemClassID, Guid yySessionID,
                SecurityAssignment[] yyAssignments, TransactionManager yTMan, SecurityAssignmentManagerSQL yParentManager) : base(yTMan)
            {
                this._yIdentityID = yyIdentityID;
                this._yItemClassID = yyItemClassID;
                this._ySessionID = yySessionID;
                this._yAssignments = yyAssignments;

                this._parentManager = yParentManager;
            }

            /// <summary>
            /// Serializable, the same level the remove methods request for the transactions they
            /// open themselves, so the delete and the write of a replace run at that level.
            /// </summary>
            public override IsolationLevel IsolationLevelToTake
            {
                get { return IsolationLevel.Serializable; }
            }

            /// <summary>
            /// Null until DoWork has run; the public caller reads it only after DoWork(listener)
            /// returned true.
            /// </summary>
            public RemoveResult WorkerReturnWert
            {
                get { return _workerReturnWert; }
            }

            public override bool DoWork(TransactionProvider yTProvider, ExceptionListener yListener)
            {
                ExceptionListener listener = yListener.NewSubListener("SqlWorkerReplaceAssignmentsForIdentityAndOutstandingClassWithoutFiringEvents");
                this._workerReturnWert = this._parentManager.ReplaceAssignmentsForIdentityAndOutstandingClassWithoutFiringEvents(this._yIdentityID, this._yItemClassID, this._ySessionID,
                    yTProvider, listener, this._yAssignments);

                return (!listener.HasCatchedExceptions && this._workerReturnWert.RemoveOK);
            }
        }

        /// <summary>
        /// Replaces one item's assignments through ReplaceAssignmentsForItemWithoutFiringEvents;
        /// success requires a sub-listener without errors and a true RemoveOK.
        /// </summary>
        private class SqlWorkerReplaceAssignmentsForItemWithoutFiringEvents : SqlWorkerBase
        {
            private Guid _yItemID;
            private Guid _yItemClassID;
            private Guid _ySessionID;
            private SecurityAssignment[] _yAssignments;
            private RemoveResult _workerReturnWert;
            private SecurityAssignmentManagerSQL _parentManager;

            public SqlWorkerReplaceAssignmentsForItemWithoutFiringEvents(Guid yyItemID, Guid yyItemClassID, Guid yySessionID, 
                SecurityAssignment[] yyAssignments, TransactionManager yTMan, SecurityAssignmentManagerSQL yParentManager) : base(yTMan)
            {
                this._yItemID = yyItemID;
                this._yItemClassID = yyItemClassID;
                this._ySessionID = yySessionID;
                this._yAssignments = yyAssignments;
                
                this._parentManager = yParentManager;
            }

            public override IsolationLevel IsolationLevelToTake
            {
                get { return IsolationLevel.Serializable; }
            }

            public RemoveResult WorkerReturnWert
            {
                get { return _workerReturnWert; }
            }

            public override bool DoWork(TransactionProvider yTProvider, ExceptionListener yListener)
            {
                ExceptionListener listener = yListener.NewSubListener("SqlWorkerReplaceAssignmentsForItem");
                this._workerReturnWert = this._parentManager.ReplaceAssignmentsForItemWithoutFiringEvents(this._yItemID, this._yItemClassID, this._ySessionID, 
                    yTProvider, listener, this._yAssignments);

                return (!listener.HasCatchedExceptions && this._workerReturnWert.RemoveOK);
            }
        }

        /// <summary>
        /// Removes one class's assignments for a list of identities; the RemoveResult gives the
        /// public caller the IDs for its events.
        /// </summary>
        private class SqlWorkerRemoveAssignmentsForItemsOfClassesAndIdentityWithoutFiringEvents : SqlWorkerBase
        {
            private Guid _yClassID;
            private Guid[] _yIdentityIDs;
            private RemoveResult _workerReturnWert;
            private SecurityAssignmentManagerSQL _parentManager;

            public SqlWorkerRemoveAssignmentsForItemsOfClassesAndIdentityWithoutFiringEvents(Guid yyClassID, Guid[] yyIdentityIDs, 
                TransactionManager yTMan, SecurityAssignmentManagerSQL yParentManager) : base(yTMan)
            {
                this._yClassID = yyClassID;
                this._yIdentityIDs = yyIdentityIDs;
                this._parentManager = yParentManager;
            }

            public override IsolationLevel IsolationLevelToTake
            {
                get { return IsolationLevel.Serializable; }
            }

            public RemoveResult WorkerReturnWert
            {
                get { return _workerReturnWert;}
            }

            public override bool DoWork(TransactionProvider yTProvider, ExceptionListener yListener)
            {
                ExceptionListener listener = yListener.NewSubListener("SqlWorkerRemoveAssignmentsForItemsOfClassesAndIdentityWithoutFiringEvents");
                this._workerReturnWert = this._parentManager.RemoveAssignmentsForItemsOfClassesAndIdentityWithoutFiringEvents(this._yClassID,
                    yTProvider, listener, this._yIdentityIDs);

                return (!listener.HasCatchedExceptions && this._workerReturnWert.RemoveOK);
            }
        }

        /// <summary>
        /// Removes all assignments of the given items; WorkerReturnWert carries the IDs collected
        /// before the delete.
        /// </summary>
        private class SqlWorkerRemoveAssignmentsForItemsWithoutFiringEvents : SqlWorkerBase
        {
            private Guid[] _yItemIDs;
            private RemoveResult _workerReturnWert;
            private SecurityAssignmentManagerSQL _parentManager;

            public SqlWorkerRemoveAssignmentsForItemsWithoutFiringEvents(Guid[] yyItemIDs, TransactionManager yTMan,
                SecurityAssignmentManagerSQL yParentManager) : base(yTMan)
            {
                this._yItemIDs = yyItemIDs;
                this._parentManager = yParentManager;
            }

            public override IsolationLevel IsolationLevelToTake
            {
                get { return IsolationLevel.Serializable; }
            }

            public RemoveResult WorkerReturnWert
            {
                get { return _workerReturnWert;}
            }

            public override bool DoWork(TransactionProvider yTProvider, ExceptionListener yListener)
            {
                ExceptionListener listener = yListener.NewSubListener("SqlWorkerRemoveAssignmentsForItems");
                this._workerReturnWert = this._parentManager.RemoveAssignmentsForItemsWithoutFiringEvents(yTProvider, listener, this._yItemIDs);

                return (!listener.HasCatchedExceptions && this._workerReturnWert.RemoveOK);

            }
        }

        /// <summary>
        /// Writes assignments without removing anything. DoWork derives success from the listener
        /// alone, while WorkerReturnWert keeps the boolean from
        /// InternSetSecurityAssignmentsWithOutFiringEvents, which SetAssignments returns to its
        /// caller.
        /// </summary>
        private class SqlWorkerInternSetSecurityAssignmentsWithOutFiringEvents : SqlWorkerBase
        {
            private SecurityAssignment[] _yAssignments;
            private bool _workerReturnWert;
            private SecurityAssignmentManagerSQL _parentManager;

            public SqlWorkerInternSetSecurityAssignmentsWithOutFiringEvents(SecurityAssignment[] yyAssignments,
                TransactionManager yTMan, SecurityAssignmentManagerSQL yParentManager) : base(yTMan)
            {
                this._yAssignments=yyAssignments;
                this._parentManager=yParentManager;
            }

            public override IsolationLevel IsolationLevelToTake
            {
                get { return IsolationLevel.Serializable;}
            }

            public bool WorkerReturnWert
            {
                get { return this._workerReturnWert;}
            }

            public override bool DoWork(TransactionProvider yTProvider, ExceptionListener yListener)
            {
                ExceptionListener listener = yListener.NewSubListener("SqlWorkerInternSetSecurityAssignments");

                this._workerReturnWert=this._parentManager.InternSetSecurityAssignmentsWithOutFiringEvents(this._yAssignments, yTProvider, listener);
           
                return (!listener.HasCatchedExceptions);
            }
           
            
         }

        /// <summary>
        /// Copies an item's assignments to a new item; a SecurityViolationException from the rights
        /// check in the called method is rethrown out of the override.
        /// </summary>
        private class SqlWorkerCloneSecurityAssignmentsForItemWithoutFiringEvents : SqlWorkerBase
        {
            private Guid _ySessionID;
            private Guid _yOldItemID;
            private Guid _yNewItemID;
            private SecurityAssignment[] _workerReturnWert;
            private SecurityAssignmentManagerSQL _parentManager;

            public SqlWorkerCloneSecurityAssignmentsForItemWithoutFiringEvents(Guid yySessionID, Guid yyOldItemID, Guid yyNewItemID,
                TransactionManager yTMan, SecurityAssignmentManagerSQL yParentManager) : base(yTMan)
            {
                this._ySessionID = yySessionID;
                this._yOldItemID = yyOldItemID;
                this._yNewItemID = yyNewItemID;
                this._parentManager = yParentManager;
            }

            public override IsolationLevel IsolationLevelToTake
            {
                get { return IsolationLevel.Serializable; }
            }

            public SecurityAssignment[] WorkerReturnWert
            {
                get { return this._workerReturnWert; }
            }

            public override bool DoWork(TransactionProvider yTProvider, ExceptionListener yListener)
            {
                ExceptionListener listener = yListener.NewSubListener("SqlWorkerCloneSecurityAssignmentsForItemWithOutSqlWorker");
                this._workerReturnWert = this._parentManager.CreateAssignmentsForNewItemOfClass(this._ySessionID, this._yOldItemID, this._yNewItemID, yTProvider, listener);

                return (!listener.HasCatchedExceptions);
            }
        }

        /// <summary>
        /// Loads assignments with up to three filters; WorkerReturnWert is the loaded list, and
        /// DoWork fails when the loader recorded any error.
        /// </summary>
        private class SqlWorkerInternGetAssignments : SqlWorkerBase
        {
            private string _yIDColumnName1;
            private Guid[] _yIDs1;

            private string _yIDColumnName2;
            private Guid[] _yIDs2;

		    private string _yIDColumnName3;
            private Guid[] _yIDs3;

            private ArrayList _workerReturnWert;
            private SecurityAssignmentManagerSQL _parentManager;

            public SqlWorkerInternGetAssignments(string yyIDColumnName1, Guid[] yyIDs1, string yyIDColumnName2, Guid[] yyIDs2,
                string yyIDColumnName3, Guid[] yyIDs3, TransactionManager yTMan, SecurityAssignmentManagerSQL yParentManager) : base(yTMan)
            {
                this._yIDColumnName1 = yyIDColumnName1;
                this._yIDColumnName2 = yyIDColumnName2;
                this._yIDColumnName3 = yyIDColumnName3;
                this._yIDs1 = yyIDs1;
                this._yIDs2 = yyIDs2;
                this._yIDs3 = yyIDs3;
                this._parentManager = yParentManager;
            }

            /// <summary>
            /// ReadUncommitted lets the read proceed without waiting for locks held by writing
            /// transactions, and it may return rows that those transactions have not yet committed.
            /// </summary>
            public override IsolationLevel IsolationLevelToTake
            {
                get { return IsolationLevel.ReadUncommitted; }
            }

            public ArrayList WorkerReturnWert
            {
                get { return this._workerReturnWert; }
            }

            public override bool DoWork(TransactionProvider yTProvider, ExceptionListener yListener)
            {
                ExceptionListener listener = yListener.NewSubListener("SqlWorkerInternGetAssignments");

                this._workerReturnWert = this._parentManager.InternGetAssignmentsWithoutSqlWorker(this._yIDColumnName1, this._yIDs1, this._yIDColumnName2,
                    this._yIDs2, this._yIDColumnName3, this._yIDs3, yTProvider, listener);
                return (!listener.HasCatchedExceptions);
            }
        }

        /// <summary>
        /// Counting twin of SqlWorkerInternGetAssignments, with the same three filters and the same
        /// isolation level.
        /// </summary>
        private class SqlWorkerInternGetAssignmentCount : SqlWorkerBase
        {
            private string _yIDColumnName1;
            private Guid[] _yIDs1;

            private string _yIDColumnName2;
            private Guid[] _yIDs2;

            private string _yIDColumnName3;
            private Guid[] _yIDs3;

            private int _workerReturnWert;
            private SecurityAssignmentManagerSQL _parentManager;

            public SqlWorkerInternGetAssignmentCount(string yyIDColumnName1, Guid[] yyIDs1, string yyIDColumnName2, Guid[] yyIDs2,
                string yyIDColumnName3, Guid[] yyIDs3, TransactionManager yTMan, SecurityAssignmentManagerSQL yParentManager) : base(yTMan)
            {
                this._yIDColumnName1 = yyIDColumnName1;
                this._yIDColumnName2 = yyIDColumnName2;
                this._yIDColumnName3 = yyIDColumnName3;
                this._yIDs1 = yyIDs1;
                this._yIDs2 = yyIDs2;
                this._yIDs3 = yyIDs3;
                this._parentManager = yParentManager;
            }

            public override IsolationLevel IsolationLevelToTake
            {
                get { return IsolationLevel.ReadUncommitted; }
            }

            public int WorkerReturnWert
            {
                get { return this._workerReturnWert; }
            }

            public override bool DoWork(TransactionProvider yTProvider, ExceptionListener yListener)
            {
                ExceptionListener listener = yListener.NewSubListener("SqlWorkerInternGetAssignments");

                this._workerReturnWert = this._parentManager.InternGetAssignmentCountWithoutSqlWorker(this._yIDColumnName1, this._yIDs1, this._yIDColumnName2,
                    this._yIDs2, this._yIDColumnName3, this._yIDs3, yTProvider, listener);
                return (!listener.HasCatchedExceptions);
            }
        }

        private void BuildUpdateCommandForUpdateCache(SqlCommand yCommand, String yTempTabelName, String ySetCommand)
        {
            yCommand.CommandText += "UPDATE SecurityAssignment ";
            yCommand.CommandText += ySetCommand + " ";
            yCommand.CommandText += "FROM SecurityAssignment sa inner join " + yTempTabelName + " tr on tr.ItemID=sa.itemID ";
            yCommand.CommandText += "WHERE IdentityID=@identityToSet AND sa.ClassID=@classIDToSet ";
        }

        //In den Pseudo-where-Strings dürfen innerhalb von Variablennamen keine Unterstriche vorkommen (SQL-Marotte). Deshalb die konsequente Verwendung von Camel's Style
        private int BuildWhereCommandForUpdateCache(int yStartIndex, SqlCommand yCommand, Guid[] yIds, String yTempTableName, String yBitsColumnName)
        {
            // Builds a SELECT ... INTO yTempTableName that, for each ItemID of the class, adds up
            // the distinct single-bit values from @bitWerte found in yBitsColumnName of any listed
            // identity. Summing distinct single bits equals a bitwise OR: values 0x5 and 0x6
            // contribute bits 0x1, 0x4, 0x2 and 0x4, whose distinct sum is 0x7 = 0x5 | 0x6. The
            // @PIdentId parameters are numbered from yStartIndex.
            bool first = true;
            bool whereUsed = false;
            int index = yStartIndex;
            String SQLWhere = String.Empty; //temporärer Stringpuffer, weil erst geprüft werden muss, ob die Liste yIds.Lenght=0 ist. Falls ja, darf dass where hier nicht berücksichtigt werden und muss verworfen werden
            SQLWhere += "select sa.ItemID as ItemID, ";
            SQLWhere += "sum(DISTINCT bits.wert) as combined ";
            SQLWhere += "into " + yTempTableName + " ";
            SQLWhere += "from SecurityAssignment sa ";
            // The join keeps a bit only when it is set in the column; bits above 0x80000000 are
            // not in @bitWerte and never reach the combined value.
            SQLWhere += "inner join @bitWerte bits on sa." + yBitsColumnName + " & bits.wert = bits.wert ";
            SQLWhere += "WHERE ";
            SQLWhere += "( ";

            // Each identity becomes an OR-ed sa.identityID=@PIdentIdN condition with its own
            // parameter, so these IDs travel as parameters rather than as literals.
            foreach (Guid id in yIds)
            {
                String idParamName = "@PIdentId" + index.ToString();

                if (!first)
                    SQLWhere += "OR ";

                SQLWhere += "sa.identityID=" + idParamName + " ";

                SqlHelpers.AddSqlParameterWithTypeAndValue(yCommand.Parameters, idParamName, SqlDbType.UniqueIdentifier, id);

                first = false;
                whereUsed = true;
                index++;
            }

            SQLWhere += ") ";
            SQLWhere += "AND sa.ClassID=@classIDToSet ";
            //Gruppieren nach Guids wegen! SQL-Server! D.h. Anzahl Rückgabezeilen darf nicht auf Wert _IdentityIDs.Length gedrosselt werden!!!!

            SQLWhere += "group by sa.itemid ";

            if (whereUsed)
                yCommand.CommandText += SQLWhere;

            // Equals yStartIndex plus the number of IDs, which is the first free parameter number
            // for the next call.
            return index;

        }

        //Initialisiert alle SqlParameter und den Header für das Update-Statement.
        //Beachtet bei den Sql-ParameterNames die Sql-Marotte, keine Unterstrich-Chars in Alias-Names und Part-Alias-Names zu verwenden, (z.B. nicht @R_TL_1), da ansonsten der TransactionProvider einen Syntax-Error zurückgibt!
        private SqlCommand InitUpdateCacheStatement(TransactionProvider yProvider, long yGrantedRights, long yDeniedRights, Guid yClassID, Guid yIdentityID)
        {
            // Starts the batch: declares the four variables and sets them from parameters, drops
            // temp tables left from an earlier run, and fills @bitWerte.
            SqlCommand command = new SqlCommand();

            //Definieren Variblen für Inhalte / Defined variables for content			
            command.CommandText += "declare @initialGranted as bigint ";
            command.CommandText += "declare @initialDenied as bigint ";
            command.CommandText += "declare @identityToSet as uniqueidentifier ";
            command.CommandText += "declare @classIDToSet as uniqueidentifier ";
            //und deren Values
            command.CommandText += "set @identityToSet=@ParIdentityToSet ";
            command.CommandText += "set @classIDToSet=@ParClassIDToSet ";
            command.CommandText += "set @initialGranted=@ParGranted ";
            command.CommandText += "set @initialDenied=@ParDenied ";

            SqlHelpers.AddSqlParameterWithTypeAndValue(command.Parameters, "@ParIdentityToSet", SqlDbType.UniqueIdentifier, yIdentityID);
            SqlHelpers.AddSqlParameterWithTypeAndValue(command.Parameters, "@ParClassIDToSet", SqlDbType.UniqueIdentifier, yClassID);
            SqlHelpers.AddSqlParameterWithTypeAndValue(command.Parameters, "@ParGranted", SqlDbType.BigInt, yGrantedRights);
            SqlHelpers.AddSqlParameterWithTypeAndValue(command.Parameters, "@ParDenied", SqlDbType.BigInt, yDeniedRights);

            // Local temp tables live as long as the connection's session, so leftovers from an
            // earlier run on the same connection are dropped; otherwise the SELECT INTO would fail
            // because the table already exists.
            command.CommandText += "IF OBJECT_ID('tempdb..#tmpRightsGranted') IS NOT NULL ";
            command.CommandText += "drop table #tmpRightsGranted ";
            command.CommandText += "IF OBJECT_ID('tempdb..#tmpRightsDenied') IS NOT NULL ";
            command.CommandText += "drop table #tmpRightsDenied ";
            // @bitWerte holds the 32 single-bit values from 0x1 to 0x80000000, one row each; as a
            // table variable it exists only for this batch.
            command.CommandText += "declare @bitWerte TABLE(wert bigint primary key) ";
            command.CommandText += "insert into @bitWerte (wert) values (0x1) ";
            command.CommandText += "insert into @bitWerte (wert) values (0x2) ";
            command.CommandText += "insert into @bitWerte (wert) values (0x4) ";
            command.CommandText += "insert into @bitWerte (wert) values (0x8) ";
            command.CommandText += "insert into @bitWerte (wert) values (0x10) ";
            command.CommandText += "insert into @bitWerte (wert) values (0x20) ";
            command.CommandText += "insert into @bitWerte (wert) values (0x40) ";
            command.CommandText += "insert into @bitWerte (wert) values (0x80) ";
            command.CommandText += "insert into @bitWerte (wert) values (0x100) ";
            command.CommandText += "insert into @bitWerte (wert) values (0x200) ";
            command.CommandText += "insert into @bitWerte (wert) values (0x400) ";
            command.CommandText += "insert into @bitWerte (wert) values (0x800) ";
            command.CommandText += "insert into @bitWerte (wert) values (0x1000) ";
            command.CommandText += "insert into @bitWerte (wert) values (0x2000) ";
            command.CommandText += "insert into @bitWerte (wert) values (0x4000) ";
            command.CommandText += "insert into @bitWerte (wert) values (0x8000) ";
            command.CommandText += "insert into @bitWerte (wert) values (0x10000) ";
            command.CommandText += "insert into @bitWerte (wert) values (0x20000) ";
            command.CommandText += "insert into @bitWerte (wert) values (0x40000) ";
            command.CommandText += "insert into @bitWerte (wert) values (0x80000) ";
            command.CommandText += "insert into @bitWerte (wert) values (0x100000) ";
            command.CommandText += "insert into @bitWerte (wert) values (0x200000) ";
            command.CommandText += "insert into @bitWerte (wert) values (0x400000) ";
            command.CommandText += "insert into @bitWerte (wert) values (0x800000) ";
            command.CommandText += "insert into @bitWerte (wert) values (0x1000000) ";
            command.CommandText += "insert into @bitWerte (wert) values (0x2000000) ";
            command.CommandText += "insert into @bitWerte (wert) values (0x4000000) ";
            command.CommandText += "insert into @bitWerte (wert) values (0x8000000) ";
            command.CommandText += "insert into @bitWerte (wert) values (0x10000000) ";
            command.CommandText += "insert into @bitWerte (wert) values (0x20000000) ";
            command.CommandText += "insert into @bitWerte (wert) values (0x40000000) ";
            command.CommandText += "insert into @bitWerte (wert) values (0x80000000) ";

            // Applied after all text and parameters of the header are in place;
            // UpdateAssignmentCacheByClassID appends the SELECT INTO and UPDATE parts before
            // executing.
            yProvider.ApplyToSQLCommand(command);

            return command;
        }

        #endregion

        #region Helper Classes and Methods

        /// <summary>
        /// Skips raising when nothing is subscribed; handlers run synchronously, so a slow or
        /// throwing handler delays or fails the calling method after its database work is done.
        /// </summary>
        private void OnRequestForSecurityAssignmentIDsChanged(Guid[] yAssignmentIDs)
        {
            if (this.RequestForSecurityAssignmentIDsChanged != null)
                this.RequestForSecurityAssignmentIDsChanged(yAssignmentIDs);

        }

        /// <summary>
        /// Same guard for the identity event.
        /// </summary>
        private void OnRequestForIdentityIDsChanged(Guid[] yIdentityIDs)
        {
            if (this.RequestForIdentityIDsChanged != null)
                this.RequestForIdentityIDsChanged(yIdentityIDs);

        }

        /// <summary>
        /// Same guard for the item event.
        /// </summary>
        private void OnRequestForItemIDsChanged(Guid[] yItemIDs)
        {
            if (this.RequestForItemIDsChanged != null)
                this.RequestForItemIDsChanged(yItemIDs);

        }

        #endregion
    }
}
