/*
 * Serves security assignment reads through an in-memory cache and passes writes straight to a
 * SecurityAssignmentManagerSQL instance, logging each write's outcome. A read expands the
 * requested item, identity and class IDs into a cross product of FetchKeys. Each key is answered
 * from a cached FetchHenkel when none of that henkel's holders is dirty, and the missed keys go to
 * the SQL layer in one call chosen by their combined FetchKeyTyp. Fetched rows are wrapped in
 * SAHolder objects that _htHoldersByAssignmentID shares across every henkel containing them, so
 * marking one holder dirty invalidates every henkel holding it. Change events from the SQL layer
 * mark entries dirty, and once the holder count passes CriticalSize the next insertion evicts
 * dirty and stale holders together with their henkels.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;

using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC.Common.JLog;
using CALNETEC.Security.Shared.Data;
using CALNETEC.Security.Shared;
using System.Linq;
using System.Threading;

namespace CALNETEC.Security
{
	/// <summary>
	/// Zusammenfassung für SecurityAssignmentManager.
	/// </summary>
	class SecurityAssignmentManager : MarshalByRefObject, ISecurityAssignmentManager, 
		ISecurityAssignmentReader, ISecurityAssignmentWriter
	{
		#region Ivars

		
		/// <summary>
		/// Channel handed to the SQL layer and used for the debug lines written when a fetch
		/// combines item IDs with class IDs.
		/// </summary>
		DebugLog.LogChannel	_logChannel					= DebugLog.LogChannel.GetLogChannel("SecurityAssignmentManager");

		/// <summary>
		/// Holder count that triggers a sweep: the check is Count &gt; _criticalSize at insertion
		/// time, so with the default 1000 the sweep runs on the first insertion after the 1001st
		/// holder exists.
		/// </summary>
		int					_criticalSize				= 1000;
		/// <summary>
		/// Maximum idle time of a holder: ClearTooOldAndDirtyFromCache removes holders whose last
		/// access lies before now minus this span, 15 minutes by default.
		/// </summary>
		TimeSpan			_age						= TimeSpan.FromMinutes(15);
		/// <summary>
		/// Static, so it applies to every instance. When true, a whole read, including the database
		/// query, runs under _lockObjectForCache. When false, only the hashtable access is locked,
		/// and two threads that miss the same key may both query it.
		/// </summary>
		public static bool	UseGlobalCacheLock			= false;
		/// <summary>
		/// Guards both hashtables. Monitor is reentrant, so the nested lock blocks in the helpers
		/// do not deadlock when a caller already holds this object.
		/// </summary>
		object				_lockObjectForCache			= new object();
		SecurityAssignmentManagerSQL ___securityManagerSQL;
		/// <summary>
		/// Every uncached query and every write goes through this instance; the property only
		/// returns the field set in the constructor.
		/// </summary>
		SecurityAssignmentManagerSQL _nonCachedSecurityAssignmentManager
		{
			get
			{
				return this.___securityManagerSQL;
			}
		}

		/// <summary>
		/// Handed to the SQL layer at construction.
		/// </summary>
		SecurityManager		_securityManager;
		#endregion Ivars

		#region Caches

		/// <summary>
		/// Every cached SAHolder by assignment ID. There is one holder per assignment, shared by
		/// all henkels that contain it, and this table's count is what gets compared with
		/// _criticalSize.
		/// </summary>
		private Hashtable		_htHoldersByAssignmentID	= new Hashtable();
		/// <summary>
		/// Maps keys to henkels. Each henkel is stored under its FetchKey and under each non-empty
		/// single GUID of that key. Cache reads look up only the FetchKey entries;
		/// RemoveDirtyHoldersFromHenkels also consults the GUID entries.
		/// </summary>
		private Hashtable		_htHenkelsFetchedByAnyKeyObject= new Hashtable();

		#endregion Caches

		/// <summary>
		/// Stores the log grease handler in the static SecurityAssignmentJLog field, so the handler
		/// of the most recently constructed manager is the one in effect. It then creates the SQL
		/// layer and subscribes to its three change events, which mark cached holders dirty.
		/// </summary>
		public SecurityAssignmentManager(SecurityManager ySecurityManager, ISecurityAssignmentJLogGreaseUpHandler yJLogGreaseUpHandler)
		{
            SecurityAssignmentJLog._grease								= yJLogGreaseUpHandler;
			_securityManager											= ySecurityManager;

			___securityManagerSQL										= new SecurityAssignmentManagerSQL(this._logChannel, this._securityManager);
			// The handlers only mark holders dirty; reloading happens on the next read that meets
			// a dirty henkel.
			this.___securityManagerSQL.RequestForIdentityIDsChanged		+= new SecurityAssignmentChanged(___securityManagerSQL_RequestForIdentityIDsChanged);
			this.___securityManagerSQL.RequestForItemIDsChanged			+= new SecurityAssignmentChanged(___securityManagerSQL_RequestForItemIDsChanged);
			this.___securityManagerSQL.RequestForSecurityAssignmentIDsChanged
																		+= new SecurityAssignmentChanged(___securityManagerSQL_RequestForSecurityAssignmentIDsChanged);
		}


		#region ISecurityAssignmentManager Members

        /// <summary>
        /// [ WRITE ] legt fest, wie alt ein Eintrag im Cache maximal sein darf
        /// </summary>
		public TimeSpan			CacheAge
		{
			get
			{
				return this._age;
			}
			// Takes effect at the next sweep, which judges holders that are already cached against
			// the new value; nothing is evicted when it is set.
			set
			{
				this._age					= value;
			}
		}

        /// <summary>
        /// [ WRITE ] legt fest, ab wie vielen Einträgen der Cache gereinigt wird.
        /// </summary>
		public int				CriticalSize
		{
			get
			{
				return this._criticalSize;
			}
			// Only compared when assignments are added to the cache, so lowering it does not
			// shrink the cache until the next insertion.
			set
			{
				this._criticalSize			= value;
			}
		}

        /// <summary>
        /// [ READ ] ruft Berechtigungen ausgewählter Einträge ab.
        /// </summary>
        /// <param name="yItemIDs">IDs der ausgewählten Einträge.</param>
        /// <returns>Berechtigungen zu den YItemIDs</returns>
		public SecurityAssignment[]	GetAssignmentsForItems	(params Guid[] yItemIDs		)
		{
			// Passes the static lock flag as read at call time, so whether this read is serialized
			// as a whole depends on UseGlobalCacheLock at that moment.
			return InternGetAssignmentsForItemsOrIdentitiesOrClassIDs(yItemIDs, null, null, UseGlobalCacheLock);
		}
		public SecurityAssignment[]	GetAssignmentsForIdentities(params Guid[] yIdentityIDs	)
		{
			return InternGetAssignmentsForItemsOrIdentitiesOrClassIDs(null, yIdentityIDs, null, UseGlobalCacheLock);
		}
		/// <summary>
		/// Both arrays feed the cross product in FetchKeyCollection.AddCombination, so 2 items and
		/// 3 identities give 6 pair keys to check against the cache.
		/// </summary>
		public SecurityAssignment[]	GetAssignmentsForItemAndIdentity(Guid[] yItemIDs, Guid[] yIdentityIDs)
		{
			return InternGetAssignmentsForItemsOrIdentitiesOrClassIDs(yItemIDs, yIdentityIDs, null, UseGlobalCacheLock);
		}

		/// <summary>
		/// Counts use the same key expansion as reads but do not populate the cache, so a missed
		/// key costs a count query on every call.
		/// </summary>
		public int					GetAssignmentCountForItems		(params Guid[] yItemIDs		)
		{
			return InternGetAssignmentsCountForItemsOrIdentitiesOrClassIDs(yItemIDs, null, null);
		}
		public int					GetAssignmentCountForIdentities	(params Guid[] yIdentityIDs	)
		{
			return InternGetAssignmentsCountForItemsOrIdentitiesOrClassIDs(null, yIdentityIDs, null);
		}
		public int					GetAssignmentCountForItemAndIdentity(Guid[] yItemIDs, Guid[] yIdentityIDs)
		{
			return InternGetAssignmentsCountForItemsOrIdentitiesOrClassIDs(yItemIDs, yIdentityIDs, null);
		}

        /// <summary>
        /// [ READ ] ruft alle Berechtigungen der Einträge einer Klasse und einer bzw. mehrerer Sicherheitsgruppen ab.
        /// </summary>
        /// <param name="yClassID">ClassID einer Entität.</param>
        /// <param name="yIdentityIDs">IdentityID einer bzw mehrerer Sicherheitsgruppen</param>
        /// <returns>Berechtigungen (SecurityAssignments)</returns>
		public SecurityAssignment[] GetAssignmentsForClassItemAndIdentity(Guid yClassID, params Guid[] yIdentityIDs)
		{
			// Goes to the SQL layer without consulting the cache, calling the same SQL method as
			// GetAssignmentsForItemsOfClassAndIdentity.
			return _nonCachedSecurityAssignmentManager.GetAssignmentsForItemsOfClassAndIdentity(yClassID, yIdentityIDs);
		}

        /// <summary>
        /// [ READ ] ruft alle Berechtigungen der Einträge einer Klasse und einer bzw. mehrerer Sicherheitsgruppen ab.
        /// </summary>
        /// <param name="yClassID">ClassID einer Entität.</param>
        /// <param name="yIdentityIDs">IdentityID einer bzw mehrerer Sicherheitsgruppen</param>
        /// <returns>Berechtigungen (SecurityAssignments)</returns>
		public SecurityAssignment[] GetAssignmentsForItemsOfClassAndIdentity(Guid yClassID, params Guid[] yIdentityIDs)
		{
			return _nonCachedSecurityAssignmentManager.GetAssignmentsForItemsOfClassAndIdentity(yClassID, yIdentityIDs);
		}

        /// <summary>
        /// [ WRITE ] setzt bzw ändert Berechtigungen
        /// </summary>
        /// <param name="ySessionID">SessionID</param>
        /// <param name="yAssignments">zu setzende Berechtigungen</param>
        /// <returns>Erfolg</returns>
		public bool	SetAssignments(Guid ySessionID, params SecurityAssignment[] yAssignments)
		{
			// Only SecurityViolationException is logged as rejected and rethrown; any other
			// exception leaves without a log line. This method does not touch the cache itself, so
			// cached entries change only through the subscribed change events or later reads.
			try
			{
			    bool Do		= _nonCachedSecurityAssignmentManager.SetAssignments(ySessionID, yAssignments);
				if (Do)
				{
                    SecurityAssignmentJLog.Line.LogGeneralSetAssignmentsSuccess(yAssignments);
				}
				else
				{
                    SecurityAssignmentJLog.Line.LogGeneralSetAssignmentsFail(yAssignments);
				}
				return Do;
			}
			catch(SecurityViolationException x)
			{
                SecurityAssignmentJLog.Line.LogGeneralSetAssignmentsRejected(x, yAssignments);
				// A bare throw keeps the original stack trace for the caller.
				throw;
			}
		}

        /// <summary>
        /// [ WRITE ] Berechtigungen entfernen
        /// </summary>
		public bool RemoveAssignments(Guid ySessionID, params Guid[] yAssignmentIDs)
		{
			// Stays null unless the log wants entries, so the logging delegates may hand the
			// logger null.
			SecurityAssignment[] AffectedEntries	= null;
			try
			{
				// The affected rows are read before the delete because afterwards they can no
				// longer be fetched. The extra query is skipped when entries are not logged.
				if (SecurityAssignmentJLog.Line.ShouldWriteEntries)
				{
					AffectedEntries					= DetermineAffectedAssignmentsByAssignmentID(yAssignmentIDs);
				}
				bool Do								= _nonCachedSecurityAssignmentManager.RemoveAssignments(ySessionID, yAssignmentIDs);
				if (Do)
				{
                    // The delegate defers the access to the logger, which still sees the rows
                    // captured before the delete.
                    SecurityAssignmentJLog.Line.LogGeneralRemoveAssignmentsSuccess(delegate() { return AffectedEntries; });
				}
				else
				{
                    SecurityAssignmentJLog.Line.LogGeneralRemoveAssignmentsFail(delegate() { return AffectedEntries; });
				}
				return Do;
			}
			catch(SecurityViolationException x)
			{
                SecurityAssignmentJLog.Line.LogGeneralRemoveAssignmentsRejected(x, delegate() { return AffectedEntries; });
				throw;
			}
		}
		
		/// <summary>
		/// Any exception from the lookup is recorded in a local ExceptionListener and swallowed. A
		/// failed log lookup therefore yields an empty array instead of aborting the write that
		/// follows.
		/// </summary>
		private SecurityAssignment[] DetermineAffectedAssignmentsByAssignmentID(Guid[] yAssignmentIDs)
		{
			List<SecurityAssignment> SAList				= new List<SecurityAssignment>();
			ExceptionListener Exx						= new ExceptionListener("DetermineAffectedAssignments");
			try
			{
				SecurityAssignment[] Assi				= _nonCachedSecurityAssignmentManager.GetAssignmentsByIDs(yAssignmentIDs);
				SAList.AddRange(Assi);
			}
			catch(Exception x)
			{
				Exx.AddExceptionInfo(new ExceptionInfo(x));
			}
			return SAList.ToArray();
		}
		/// <summary>
		/// Same swallow-and-return-empty pattern, reading by identity IDs straight from the SQL
		/// layer and bypassing the cache.
		/// </summary>
		private SecurityAssignment[] DetermineAffectedAssignmentsByIdentityIDs(Guid[] yIdentityIDs)
		{
			List<SecurityAssignment> SAList				= new List<SecurityAssignment>();
			ExceptionListener Exx						= new ExceptionListener("DetermineAffectedAssignments");
			try
			{
				SecurityAssignment[] Assi				= _nonCachedSecurityAssignmentManager.GetAssignmentsForIdentities(yIdentityIDs);
				SAList.AddRange(Assi);
			}
			catch(Exception x)
			{
				Exx.AddExceptionInfo(new ExceptionInfo(x));
			}
			return SAList.ToArray();
		}
		/// <summary>
		/// Same pattern by item IDs; also used for single items by the create and replace paths.
		/// </summary>
		private SecurityAssignment[] DetermineAffectedAssignmentsByItemIDs(Guid[] yItemIDs)
		{
			List<SecurityAssignment> SAList				= new List<SecurityAssignment>();
			ExceptionListener Exx						= new ExceptionListener("DetermineAffectedAssignments");
			try
			{
				SecurityAssignment[] Assi				= _nonCachedSecurityAssignmentManager.GetAssignmentsForItems(yItemIDs);
				SAList.AddRange(Assi);
			}
			catch(Exception x)
			{
				Exx.AddExceptionInfo(new ExceptionInfo(x));
			}
			return SAList.ToArray();
		}
		/// <summary>
		/// Same pattern by class IDs; used when a replace targets a class rather than an item.
		/// </summary>
		private SecurityAssignment[] DetermineAffectedAssignmentsByClassIDs(Guid[] yClassIDs)
		{
			List<SecurityAssignment> SAList				= new List<SecurityAssignment>();
			ExceptionListener Exx						= new ExceptionListener("DetermineAffectedAssignments");
			try
			{
				SecurityAssignment[] Assi				= _nonCachedSecurityAssignmentManager.GetAssignmentsForClasses(yClassIDs);
				SAList.AddRange(Assi);
			}
			catch(Exception x)
			{
				Exx.AddExceptionInfo(new ExceptionInfo(x));
			}
			return SAList.ToArray();
		}
		/// <summary>
		/// Same pattern, reading one class's assignments limited to the given identities.
		/// </summary>
		private SecurityAssignment[] DetermineAffectedAssignmentsByClassIDAndIdentityIDs(Guid yClassID, Guid[] yIdentityIDs)
		{
			List<SecurityAssignment> SAList				= new List<SecurityAssignment>();
			ExceptionListener Exx						= new ExceptionListener("DetermineAffectedAssignments");
			try
			{
				SecurityAssignment[] Assi				= _nonCachedSecurityAssignmentManager.GetAssignmentsForClassItemAndIdentity(yClassID, yIdentityIDs);
				SAList.AddRange(Assi);
			}
			catch(Exception x)
			{
				Exx.AddExceptionInfo(new ExceptionInfo(x));
			}
			return SAList.ToArray();
		}

        /// <summary>
        /// [ WRITE ] alle Berechtigungen der Sicherheitsgruppen löschen
        /// </summary>
        /// <param name="ySessionID">SessionID</param>
        /// <param name="yIdentityIDs">IdentityIDs der Sicherheitsgruppen, deren Berechtigungen gelöscht werden sollen</param>
        /// <returns>Erfolg</returns>
		public bool RemoveAssignmentsForIdentities(Guid ySessionID, params Guid[] yIdentityIDs)
		{
			SecurityAssignment[] AffectedEntries	= null;
			try
			{
				if (SecurityAssignmentJLog.Line.ShouldWriteEntries)
				{
					// Captures every assignment of the identities before they are deleted, for the
					// log only.
					AffectedEntries					= DetermineAffectedAssignmentsByIdentityIDs(yIdentityIDs);
				}
				bool Do								= _nonCachedSecurityAssignmentManager.RemoveAssignmentsForIdentities(ySessionID, yIdentityIDs);
				if (Do)
				{
                    SecurityAssignmentJLog.Line.LogRemoveAssignmentsByIdentityIDsSuccess(yIdentityIDs, delegate() { return AffectedEntries; });
				}
				else
				{
                    SecurityAssignmentJLog.Line.LogRemoveAssignmentsByIdentityIDsFail(yIdentityIDs, delegate() { return AffectedEntries; });
				}
				return Do;
			}
			catch(SecurityViolationException x)
			{
                SecurityAssignmentJLog.Line.LogRemoveAssignmentsByIdentityIDsRejected(x, yIdentityIDs, delegate() { return AffectedEntries; });
				throw;
			}
		}
        /// <summary>
        /// [ WRITE ] alle Berechtigungen von Einträgen löschen
        /// </summary>
        /// <param name="ySessionID">SessionID</param>
        /// <param name="yItemIDs">ItemIDs der Einträge, deren Berechtigungen gelöscht werden sollen</param>
        /// <returns>Erfolg</returns>
		public bool RemoveAssignmentsForItems(Guid ySessionID, params Guid[] yItemIDs)
		{
			SecurityAssignment[] AffectedEntries	= null;
			try
			{
				if (SecurityAssignmentJLog.Line.ShouldWriteEntries)
				{
					// Captures every assignment of the items before they are deleted, for the log
					// only.
					AffectedEntries					= DetermineAffectedAssignmentsByItemIDs(yItemIDs);
				}
				bool Do								= _nonCachedSecurityAssignmentManager.RemoveAssignmentsForItems(ySessionID, yItemIDs);
				if (Do)
				{
                    SecurityAssignmentJLog.Line.LogRemoveAssignmentsByItemIDsSuccess(yItemIDs, delegate() { return AffectedEntries; });
				}
				else
				{
                    SecurityAssignmentJLog.Line.LogRemoveAssignmentsByItemIDsFail(yItemIDs, delegate() { return AffectedEntries; });
				}
				return Do;
			}
			catch(SecurityViolationException x)
			{
                SecurityAssignmentJLog.Line.LogRemoveAssignmentsByItemIDsRejected(x, yItemIDs, delegate() { return AffectedEntries; });
				throw;
			}
		}

        /// <summary>
        /// Passed straight through; this class neither logs this call nor touches its own cache for
        /// it.
        /// </summary>
        public bool UpdateAssignmentCacheByClassID(long yGrantedRights, long yDeniedRights, Guid yClassID, Guid yIdentityID, Guid[] yDependendIdentityIDs)
        {
            return _nonCachedSecurityAssignmentManager.UpdateAssignmentCacheByClassID(yGrantedRights, yDeniedRights, yClassID, yIdentityID, yDependendIdentityIDs);
        }


		public SecurityAssignment[]	CreateAssignmentsForNewItemOfClass(Guid ySessionID, Guid yOldItemID, Guid yNewItemID)
		{
			SecurityAssignment[] AffectedOldEntries = null;
			try
			{
				if (SecurityAssignmentJLog.Line.ShouldWriteEntries)
				{
					// Captures the old item's assignments for the failure and rejection logs.
					AffectedOldEntries					= DetermineAffectedAssignmentsByItemIDs(yOldItemID.PELMETRAToOneArray(false));
				}

				// Set by the SQL layer. This flag alone decides whether the success or the failure
				// log is written, whatever array is returned.
				bool MustReloadAssignments			= false;
				SecurityAssignment[] Do				= _nonCachedSecurityAssignmentManager
														.CreateAssignmentsForNewItemOfClass(ySessionID, yOldItemID, yNewItemID, out MustReloadAssignments);
				if (MustReloadAssignments)
				{
                    SecurityAssignmentJLog.Line.LogCreateAssignmentsForNewItemOfClassSuccess(yOldItemID, yNewItemID, Do);
				}
				else
				{
                    // The failure log receives the old item's entries captured above, which are
                    // null when entries are not logged.
                    SecurityAssignmentJLog.Line.LogCreateAssignmentsForNewItemOfClassFail(yOldItemID, yNewItemID, AffectedOldEntries);
				}

				return Do;
			}
			catch(SecurityViolationException x)
			{
                SecurityAssignmentJLog.Line.LogCreateAssignmentsForNewItemOfClassRejected(x, yOldItemID, yNewItemID, AffectedOldEntries);
				throw;
			}
		}

		public bool					RemoveAssignmentsForItemsOfClasses(Guid ySessionID, params Guid[] yClassIds)
		{
			SecurityAssignment[] AffectedEntries	= null;
			try
			{
				if (SecurityAssignmentJLog.Line.ShouldWriteEntries)
				{
					// Captures the assignments of all items of the classes before removal, for the
					// log only.
					AffectedEntries					= DetermineAffectedAssignmentsByClassIDs(yClassIds);
				}
				bool Do								= this._nonCachedSecurityAssignmentManager.RemoveAssignmentsForItemsOfClasses(ySessionID, yClassIds);
				if (Do)
				{
                    SecurityAssignmentJLog.Line.LogRemoveAssignmentsForItemsOfClassesSuccess(yClassIds, delegate() { return AffectedEntries; });
				}
				else
				{
                    SecurityAssignmentJLog.Line.LogRemoveAssignmentsForItemsOfClassesFail(yClassIds, delegate() { return AffectedEntries; });
				}
				return Do;
			}
			catch(SecurityViolationException x)
			{
                SecurityAssignmentJLog.Line.LogRemoveAssignmentsForItemsOfClassesRejected(x, yClassIds, delegate() { return AffectedEntries; });
				throw;
			}
		}
		public bool					RemoveAssignmentsForItemsOfClassesAndIdentity(Guid ySessionID, Guid yClassId, Guid[] yIdentityIDs)
		{
			SecurityAssignment[] AffectedEntries	= null;
			try
			{
				if (SecurityAssignmentJLog.Line.ShouldWriteEntries)
				{
					// Captures the class's assignments for just these identities before removal.
					AffectedEntries					= DetermineAffectedAssignmentsByClassIDAndIdentityIDs(yClassId, yIdentityIDs);
				}
				bool Do								= this._nonCachedSecurityAssignmentManager.RemoveAssignmentsForItemsOfClassesAndIdentity(ySessionID, yClassId, yIdentityIDs);
				if (Do)
				{
                    SecurityAssignmentJLog.Line.LogRemoveAssignmentsForItemsOfClassesAndIdentitySuccess(yClassId, yIdentityIDs, delegate() { return AffectedEntries; });
				}
				else
				{
                    SecurityAssignmentJLog.Line.LogRemoveAssignmentsForItemsOfClassesAndIdentityFail(yClassId, yIdentityIDs, delegate() { return AffectedEntries; });
				}
				return Do;
			}
			catch(SecurityViolationException x)
			{
                SecurityAssignmentJLog.Line.LogRemoveAssignmentsForItemsOfClassesAndIdentityRejected(x, yClassId, yIdentityIDs, delegate() { return AffectedEntries; });
				throw;
			}
		}

		public bool					ReplaceAssignmentsForItem(Guid yItemID, Guid yItemClassID, Guid ySessionID, ExceptionListener yListener, params SecurityAssignment[] yAssignments)
		{
			SecurityAssignment[] AffectedEntries	= null;
			try
			{
				if (SecurityAssignmentJLog.Line.ShouldWriteEntries)
				{
					// Which rows count as affected depends on whether an item ID is given; see
					// DetermineAffectedAssignmentsForReplaceAssignmentsForItem.
					AffectedEntries					= DetermineAffectedAssignmentsForReplaceAssignmentsForItem(yItemID, yItemClassID);					
				}
				bool Do								= _nonCachedSecurityAssignmentManager
														.ReplaceAssignmentsForItem(yItemID, yItemClassID, ySessionID, yListener, yAssignments);				
				if (Do)
				{
                    // Logs both the previous entries and the requested new ones, so the log can
                    // show the old state against the new one.
                    SecurityAssignmentJLog.Line.LogReplaceAssignmentsForItemSuccess(yItemID, yItemClassID, AffectedEntries, yAssignments);
				}
				else
				{
                    SecurityAssignmentJLog.Line.LogReplaceAssignmentsForItemFail(yItemID, yItemClassID, AffectedEntries, yAssignments);
				}
				return Do;
			}
			catch(SecurityViolationException x)
			{
                SecurityAssignmentJLog.Line.LogReplaceAssignmentsForItemRejected(x, yItemID, yItemClassID, AffectedEntries, yAssignments);
				throw;
			}
		}

		private SecurityAssignment[] DetermineAffectedAssignmentsForReplaceAssignmentsForItem(Guid yItemID, Guid yItemClassID)
		{
			// An empty item ID means the replacement targets the class, so the class's assignments
			// are captured instead.
			if (yItemID != Guid.Empty)
			{
				return DetermineAffectedAssignmentsByItemIDs(yItemID.PELMETRAToOneArray(false));
			}
			else
			{
				return DetermineAffectedAssignmentsByClassIDs(yItemClassID.PELMETRAToOneArray(false));
			}
		}
		
		public bool					ReplaceAssignmentsForIdentityAndOutstandingClass(Guid yIdentityID, Guid yItemClassID, Guid ySessionID, ExceptionListener yListener, params SecurityAssignment[] yAssignments)
		{
			SecurityAssignment[] AffectedEntries	= null;
			try
			{
				if (SecurityAssignmentJLog.Line.ShouldWriteEntries)
				{
					// Captures the class's assignments for the single identity being replaced.
					AffectedEntries					= DetermineAffectedAssignmentsForReplaceAssignmentsForIdentityAndOutstandingClass(yIdentityID, yItemClassID);					
				}
				bool Do								= this._nonCachedSecurityAssignmentManager
														.ReplaceAssignmentsForIdentityAndOutstandingClass(yIdentityID, yItemClassID, ySessionID, yListener, yAssignments);
				if (Do)
				{
                    SecurityAssignmentJLog.Line.LogReplaceAssignmentsForIdentityAndOutstandingClassSuccess(yIdentityID, yItemClassID, AffectedEntries, yAssignments);
				}
				else
				{
                    SecurityAssignmentJLog.Line.LogReplaceAssignmentsForIdentityAndOutstandingClassFail(yIdentityID, yItemClassID, AffectedEntries, yAssignments);
				}
				return Do;
			}
			catch(SecurityViolationException x)
			{
                SecurityAssignmentJLog.Line.LogReplaceAssignmentsForIdentityAndOutstandingClassRejected(x, yIdentityID, yItemClassID, AffectedEntries, yAssignments);
				throw;
			}
		}

		private SecurityAssignment[] DetermineAffectedAssignmentsForReplaceAssignmentsForIdentityAndOutstandingClass(Guid yIdentityID, Guid yItemClassID)
		{
			// The single identity ID goes through the class-and-identity lookup used by the other
			// class removals.
			return this.DetermineAffectedAssignmentsByClassIDAndIdentityIDs(yItemClassID, yIdentityID.PELMETRAToOneArray(false));
		}

		#endregion ISecurityAssignmentManager Members

		#region private aber intern

		#region Conversion

		/// <summary>
		/// Collects cache hits directly and sends all missed keys to the SQL layer in one query
		/// chosen by their combined type. The fetched rows are written to the cache and then
		/// appended to the result, so hits come first in the returned array.
		/// </summary>
		private SecurityAssignment[] InternGetAssignmentsForItemsOrIdentitiesOrClassIDs(Guid[] yItemIDs, Guid[] yIdentityIDs, Guid[] yClassIDs, bool yWithLock)
		{
			// With the global lock held, the cache check, the database query and the cache update
			// form one unit. Without it, only the inner lock blocks protect the hashtables.
			if (yWithLock)
			{
				Monitor.Enter(this._lockObjectForCache);
			}

			// The finally releases the monitor even when a fetch throws, including the
			// NotSupportedException for class-only keys.
			try
			{
				ArrayList ResultList					= new ArrayList();
				FetchKeyCollection TotalFK				= new FetchKeyCollection();
				// Null or empty arrays become a single Guid.Empty and all-empty keys are dropped.
				// A call with no IDs therefore yields no keys and an empty result without any
				// query.
				TotalFK.AddCombination(yItemIDs, yIdentityIDs, yClassIDs);

				FetchKeyCollection KeysOfMissingEntries	= new FetchKeyCollection();
				foreach(FetchKey Key in TotalFK)
				{
					// Null marks a miss, meaning there is no henkel or the henkel has a dirty
					// holder. An empty array is a valid hit with no assignments.
					SecurityAssignment[] SAs			= FetchFromCache(Key);
					if (SAs != null)
					{
						ResultList.AddRange(SAs);
					}
					else
					{
						KeysOfMissingEntries.Add(Key);
					}
				}
				if (KeysOfMissingEntries.Count > 0)
				{
					ArrayList SAsFetched				= new ArrayList(); 
					Guid[] ItemIDsToFetch				= null;
					Guid[] IdentityIDsToFetch			= null;
					Guid[] ClassIDsToFetch				= null;
					// The arrays keep one entry per missing key, duplicates included: missing
					// (I1,A) and (I1,B) give items [I1,I1] and identities [A,B]. Note the
					// parameter order: identities, items, classes.
					KeysOfMissingEntries.GetIDArrays(ref IdentityIDsToFetch, ref ItemIDsToFetch, ref ClassIDsToFetch);

					SecurityAssignment[] SAsFetchedMore	= null;
					// The combined type is the bitwise OR of all missing keys' types, so it names
					// every ID kind present among them.
					switch(KeysOfMissingEntries.GesamtTyp)
					{
						case FetchKeyTyp.HatClasses:
							// Class-only reads are refused; the finally block still releases the
							// lock.
							throw new NotSupportedException("Ein Fetch über NUR KlassenIDs ist nicht erlaubt!!!");

						case FetchKeyTyp.HatIdentities:
							SAsFetchedMore				= _nonCachedSecurityAssignmentManager.GetAssignmentsForIdentities(IdentityIDsToFetch);
							SAsFetched.AddRange(SAsFetchedMore);
							break;

						case FetchKeyTyp.HatItems:
							SAsFetchedMore				= _nonCachedSecurityAssignmentManager.GetAssignmentsForItems(ItemIDsToFetch);
							SAsFetched.AddRange(SAsFetchedMore);
							break;

						case FetchKeyTyp.IdentitiesUndClasses:
							SAsFetchedMore				= _nonCachedSecurityAssignmentManager.GetAssignmentsForItemsOfClassesAndIdentity(ClassIDsToFetch, IdentityIDsToFetch);
							break;

						case FetchKeyTyp.ItemsUndClasses:
							// The class IDs are ignored and only the item IDs are queried; the
							// stack trace in the debug line identifies the caller.
							DebugLog.WriteLine(this._logChannel, "Ein Fetch über ItemID UND ClassID macht keinen Sinn, daher nehme ich NUR die ItemIDs!!! Stck:{0}", System.Environment.StackTrace);
							SAsFetchedMore				= _nonCachedSecurityAssignmentManager.GetAssignmentsForItems(ItemIDsToFetch);
							SAsFetched.AddRange(SAsFetchedMore);
							break;

						case FetchKeyTyp.ItemsUndIdentities:
							SAsFetchedMore				= _nonCachedSecurityAssignmentManager.GetAssignmentsForItemAndIdentity(ItemIDsToFetch, IdentityIDsToFetch);
							SAsFetched.AddRange(SAsFetchedMore);
							break;

						case FetchKeyTyp.ItemsUndIdentitiesUndClasses:
							DebugLog.WriteLine(this._logChannel, "Ein Fetch über ItemID UND ClassID UND IdentityID macht keinen Sinn, daher nehme ich NUR ItemIDs und IdentityIDs!!! Stck:{0}", System.Environment.StackTrace);
							// The class IDs are ignored and the gathered item and identity arrays
							// are queried together.
							SAsFetchedMore				= _nonCachedSecurityAssignmentManager.GetAssignmentsForItemAndIdentity(ItemIDsToFetch, IdentityIDsToFetch);
							SAsFetched.AddRange(SAsFetchedMore);
							break;

						default:
							break;
					}					

					// ArrayList.ToArray with a type argument builds a typed array, which the as
					// cast exposes as SecurityAssignment[].
					SecurityAssignment[] SAsFetchedArray	= SAsFetched.ToArray(typeof(SecurityAssignment)) as SecurityAssignment[];
					// Caches the fetched rows under every key of the cross product of the fetched
					// ID arrays, not only under the missing keys.
					AddCompleteCombinationToCache(SAsFetchedArray, ItemIDsToFetch, IdentityIDsToFetch, ClassIDsToFetch);
					if (KeysOfMissingEntries.GesamtTyp == FetchKeyTyp.ItemsUndIdentities)
					{
						// Only pairs that were missing go to the result; the others came from the cache already.
						FetchKey[] MissingKeys			= KeysOfMissingEntries.ToArray();
						// The gathered arrays span more pairs than were missing. For missing
						// (I1,A) and (I2,B), the query over items [I1,I2] and identities [A,B] can
						// also return (I1,B) and (I2,A). Contains uses FetchKey.Equals over
						// identity, item and an empty class ID to keep just the two missing pairs.
						SAsFetchedArray					= SAsFetchedArray.Where(SA => MissingKeys.Contains(new FetchKey(SA.IdentityID, SA.ItemID, Guid.Empty))).ToArray();
					}
					ResultList.AddRange(SAsFetchedArray);
				}

				return ResultList.ToArray(typeof(SecurityAssignment)) as SecurityAssignment[];
			}
			finally
			{
				if (yWithLock)
				{
					Monitor.Exit(this._lockObjectForCache);
				}
			}
		}
		/// <summary>
		/// Mirrors the read path. CountFetchFromCache returns -1 on a miss so that a cached count
		/// of 0 still counts as a hit. Missing keys are counted by the SQL layer, and nothing is
		/// cached.
		/// </summary>
		private int InternGetAssignmentsCountForItemsOrIdentitiesOrClassIDs(Guid[] yItemIDs, Guid[] yIdentityIDs, Guid[] yClassIDs)
		{
			int ResultCount							= 0;
			FetchKeyCollection TotalFK				= new FetchKeyCollection();
			TotalFK.AddCombination(yItemIDs, yIdentityIDs, yClassIDs);

			FetchKeyCollection KeysOfMissingEntries	= new FetchKeyCollection();
			foreach(FetchKey Key in TotalFK)
			{
				int CountOfKey						= CountFetchFromCache(Key);
				// 0 is a hit with no assignments; only -1 marks a miss.
				if (CountOfKey >= 0)
				{
					ResultCount						+= CountOfKey;
				}
				else
				{
					KeysOfMissingEntries.Add(Key);
				}
			}
			if (KeysOfMissingEntries.Count > 0)
			{
				int CountOfMissing					= 0; 
				Guid[] ItemIDsToFetch				= null;
				Guid[] IdentityIDsToFetch			= null;
				Guid[] ClassIDsToFetch				= null;
				KeysOfMissingEntries.GetIDArrays(ref IdentityIDsToFetch, ref ItemIDsToFetch, ref ClassIDsToFetch);

				int CountOfMissingMore				= 0;
				switch(KeysOfMissingEntries.GesamtTyp)
				{
					case FetchKeyTyp.HatClasses:
						throw new NotSupportedException("Ein Fetch über NUR KlassenIDs ist nicht erlaubt!!!");

					case FetchKeyTyp.HatIdentities:
						CountOfMissingMore				= _nonCachedSecurityAssignmentManager.GetAssignmentCountForIdentities(IdentityIDsToFetch);
						CountOfMissing					+= CountOfMissingMore;
						break;

					case FetchKeyTyp.HatItems:
						CountOfMissingMore				= _nonCachedSecurityAssignmentManager.GetAssignmentCountForItems(ItemIDsToFetch);
						CountOfMissing					+= CountOfMissingMore;
						break;

					case FetchKeyTyp.IdentitiesUndClasses:
						// One count query per class, summed: classes [C1,C2] with identities [A]
						// make two calls.
						foreach(Guid ClassID in ClassIDsToFetch)
						{
							CountOfMissingMore			= _nonCachedSecurityAssignmentManager.GetAssignmentCountForItemsOfClassAndIdentity(ClassID, IdentityIDsToFetch);
							CountOfMissing				+= CountOfMissingMore;
						}
						break;

					case FetchKeyTyp.ItemsUndClasses:
						DebugLog.WriteLine(this._logChannel, "Ein Fetch über ItemID UND ClassID macht keinen Sinn, daher nehme ich NUR die ItemIDs!!! Stck:{0}", System.Environment.StackTrace);
						CountOfMissingMore				= _nonCachedSecurityAssignmentManager.GetAssignmentCountForItems(ItemIDsToFetch);
						CountOfMissing					+= CountOfMissingMore;
						break;

					case FetchKeyTyp.ItemsUndIdentities:
						// One count query per missing pair, added up.
						foreach(FetchKey MissingKey in KeysOfMissingEntries)
						{
							// Counting per pair avoids the cross product of the gathered arrays.
							// Missing (I1,A) and (I2,B) give 2 queries, whereas one query over
							// [I1,I2] and [A,B] could also count (I1,B) and (I2,A).
							CountOfMissingMore			= _nonCachedSecurityAssignmentManager.GetAssignmentCountForItemAndIdentity(new Guid[]{MissingKey.ItemID}, new Guid[]{MissingKey.IdentityID});
							CountOfMissing				+= CountOfMissingMore;
						}
						break;

					case FetchKeyTyp.ItemsUndIdentitiesUndClasses:
						DebugLog.WriteLine(this._logChannel, "Ein Fetch über ItemID UND ClassID UND IdentityID macht keinen Sinn, daher nehme ich NUR ItemIDs und IdentityIDs!!! Stck:{0}", System.Environment.StackTrace);
						// The class IDs are dropped, and the gathered item and identity arrays are
						// counted in one query.
						CountOfMissingMore				= _nonCachedSecurityAssignmentManager.GetAssignmentCountForItemAndIdentity(ItemIDsToFetch, IdentityIDsToFetch);
						CountOfMissing					+= CountOfMissingMore;
						break;

					default:
						break;
				}					
				ResultCount								+= CountOfMissing;
			}

			return ResultCount;
		}

		/// <summary>
		/// Copies the holders' assignments under the lock and builds the typed array outside it. A
		/// henkel is usable only when none of its holders is dirty.
		/// </summary>
		private SecurityAssignment[] FetchFromCache(FetchKey yKey)
		{
			ArrayList SaCollection					= new ArrayList();
			bool FetchWithSuccess					= false;
			lock(this._lockObjectForCache)
			{
				FetchHenkel Henkel					= this._htHenkelsFetchedByAnyKeyObject[yKey] as FetchHenkel;
				if (Henkel != null && !Henkel.Dirty)
				{
					foreach(SAHolder Holder in Henkel.HtHolders.Values)
					{
						if (Holder != null)
						{
							// Reading Assignment refreshes the holder's last access, so cache hits
							// keep holders alive through the age sweep.
							SaCollection.Add(Holder.Assignment);
						}
					}
					FetchWithSuccess				= true;
				}
			}

			if (FetchWithSuccess)
			{
				return SaCollection.ToArray(typeof(SecurityAssignment)) as SecurityAssignment[];
			}
			// else
			return null;
		}
		/// <summary>
		/// Counts holders without reading them, so a count hit does not refresh LastAccess and does
		/// not protect holders from the age sweep.
		/// </summary>
		private int CountFetchFromCache(FetchKey yKey)
		{
			lock(this._lockObjectForCache)
			{
				FetchHenkel Henkel					= this._htHenkelsFetchedByAnyKeyObject[yKey] as FetchHenkel;
				if (Henkel != null && !Henkel.Dirty)
				{
					return Henkel.HtHolders.Count;
				}
			}
			return -1;
		}

		/// <summary>
		/// Refresh sequence: mark every holder of the affected henkels dirty, then store the
		/// fetched rows, which clears the dirty flag of each holder that is reassigned, then drop
		/// holders that stayed dirty. A henkel holding S1 and S2 that is refetched with only S1
		/// ends with S1 alone.
		/// </summary>
		private void AddCompleteCombinationToCache(SecurityAssignment[] yAssignments, Guid[] yItemIDs, Guid[] yIdentityIDs, Guid[] yClassIDs)
		{
			// The size check runs before inserting and outside the lock; the sweep takes the lock
			// itself.
			if (this._htHoldersByAssignmentID.Count > this._criticalSize)
			{
				ClearTooOldAndDirtyFromCache();
			}
			lock(this._lockObjectForCache)
			{
				FetchKeyCollection KeysStandardGiven= new FetchKeyCollection();
				KeysStandardGiven.AddCombination(yItemIDs, yIdentityIDs, yClassIDs);
				foreach(FetchKey OneKey in KeysStandardGiven)
				{
					// Marking goes through the shared holders, so henkels under other keys that
					// hold the same assignments also read as dirty until these holders are
					// reassigned.
					SetDirtyByFetchKey(OneKey);
				}
				// A null key puts each assignment into the henkel of its own identity-and-item
				// pair rather than into one henkel for the whole fetch.
				AddAssignmentsToHenkel(null, yAssignments);

				// Prunes the still-dirty holders, meaning rows the fetch no longer returned, from
				// the henkels under these keys and under their single GUIDs.
				RemoveDirtyHoldersFromHenkels(KeysStandardGiven.ToArray());
			}
		}

		/// <summary>
		/// Returns the existing henkel for the key or registers a new one, so repeated fetches of
		/// one key reuse the same group of holders.
		/// </summary>
		private FetchHenkel EnsureHenkel(FetchKey yKey)
		{
			lock(this._lockObjectForCache)
			{
				FetchHenkel Henkel					= _htHenkelsFetchedByAnyKeyObject[yKey] as FetchHenkel;
				if (Henkel == null)
				{
					Henkel							= AddNewHenkel(yKey);
				}
				return Henkel;
			}
		}
		/// <summary>
		/// Called only under the lock from EnsureHenkel. The GUID entries overwrite any henkel
		/// registered earlier for that GUID, so a second pair henkel for item I1 replaces the first
		/// under I1.
		/// </summary>
		private FetchHenkel AddNewHenkel(FetchKey yKey)
		{
			FetchHenkel Henkel						= new FetchHenkel();

			_htHenkelsFetchedByAnyKeyObject[yKey]	= Henkel;
			if (yKey.ClassID != Guid.Empty)
			{
				_htHenkelsFetchedByAnyKeyObject[yKey.ClassID]= Henkel;
			}
			if (yKey.IdentityID != Guid.Empty)
			{
				_htHenkelsFetchedByAnyKeyObject[yKey.IdentityID]= Henkel;
			}
			if (yKey.ItemID != Guid.Empty)
			{
				_htHenkelsFetchedByAnyKeyObject[yKey.ItemID]= Henkel;
			}
			return Henkel;
		}
		/// <summary>
		/// A holder is looked up first in the henkel and then in the global table, so one
		/// assignment keeps a single SAHolder across all henkels; only an unseen assignment ID
		/// creates a new holder.
		/// </summary>
		private void AddAssignmentsToHenkel(FetchKey yKey, params SecurityAssignment[] yAssignments)
		{
			lock(this._lockObjectForCache)
			{
				FetchHenkel StandardHenkel			= null;
				if (yKey != null)
				{
					StandardHenkel					= EnsureHenkel(yKey);
				}

				foreach(SecurityAssignment SA in yAssignments)
				{
					FetchHenkel Henkel				= StandardHenkel;
					if (Henkel == null)
					{
						// The key is built from the assignment's own identity and item with an
						// empty class ID, the same shape that InternGet's pair filter compares
						// against.
						Henkel						= EnsureHenkel(new FetchKey(SA.IdentityID, SA.ItemID, Guid.Empty));
					}
					SAHolder Holder					= Henkel.HtHolders[SA.ID] as SAHolder;
					if (Holder == null)
					{
						Holder						= this._htHoldersByAssignmentID[SA.ID] as SAHolder;
						if (Holder == null)
						{
							Holder					= new SAHolder();
							this._htHoldersByAssignmentID[SA.ID]= Holder;
						}
						Henkel.HtHolders[SA.ID]		= Holder;
					}
					// Setting Assignment replaces the stored row, refreshes LastAccess and clears
					// Dirty, which is what keeps refetched holders from being pruned afterwards.
					Holder.Assignment				= SA;
				}
			}
		}

		/// <summary>
		/// Cleans the henkel under each key and also the henkels under the key's single GUIDs,
		/// because those GUID entries can point to other henkels that share the same holders.
		/// </summary>
		private void RemoveDirtyHoldersFromHenkels(params FetchKey[] yFetchKeys)
		{
			lock(this._lockObjectForCache)
			{
				foreach(FetchKey Key in yFetchKeys)
				{
					RemoveDirtyHoldersFromHenkelIfNotNull(this._htHenkelsFetchedByAnyKeyObject[Key] as FetchHenkel);
					if (Key.ItemID != Guid.Empty)
					{
						RemoveDirtyHoldersFromHenkelIfNotNull(this._htHenkelsFetchedByAnyKeyObject[Key.ItemID] as FetchHenkel);
					}
					if (Key.IdentityID != Guid.Empty)
					{
						RemoveDirtyHoldersFromHenkelIfNotNull(this._htHenkelsFetchedByAnyKeyObject[Key.IdentityID] as FetchHenkel);
					}
					if (Key.ClassID != Guid.Empty)
					{
						RemoveDirtyHoldersFromHenkelIfNotNull(this._htHenkelsFetchedByAnyKeyObject[Key.ClassID] as FetchHenkel);
					}
				}
			}
		}
		/// <summary>
		/// Dirty holder IDs are collected first and removed in a second loop, because removing from
		/// a Hashtable while enumerating its Values throws InvalidOperationException.
		/// </summary>
		private void RemoveDirtyHoldersFromHenkelIfNotNull(FetchHenkel yHenkel)
		{
			if (yHenkel == null)
			{
				return;
			}

			ArrayList HoldersToRemove				= new ArrayList();
			foreach(SAHolder Holder in yHenkel.HtHolders.Values)
			{
				if (Holder.Dirty)
				{
					HoldersToRemove.Add(Holder.ID);
				}
			}
			foreach(Guid HID in HoldersToRemove)
			{
				yHenkel.HtHolders.Remove(HID);
			}
		}

		/// <summary>
		/// Same dirty, store and prune sequence as AddCompleteCombinationToCache, but for one key,
		/// with every assignment placed in that key's henkel; here the size check runs inside the
		/// lock.
		/// </summary>
		private void AddCompleteFetchedHenkelToCache(FetchKey yKey, params SecurityAssignment[] yAssignments)
		{
			lock(this._lockObjectForCache)
			{
				if (this._htHoldersByAssignmentID.Count > this._criticalSize)
				{
					ClearTooOldAndDirtyFromCache();
				}
				SetDirtyByFetchKey(yKey);
				AddAssignmentsToHenkel(yKey, yAssignments);
				RemoveDirtyHoldersFromHenkels(new FetchKey[]{yKey});
			}
		}
		/// <summary>
		/// Marks the holders, not the henkel: a henkel has no flag of its own and reports Dirty
		/// only when a holder is dirty, so an empty henkel cannot become dirty.
		/// </summary>
		private void SetDirtyByFetchKey(FetchKey yKey)
		{
			lock(this._lockObjectForCache)
			{
				FetchHenkel Henkel					= this._htHenkelsFetchedByAnyKeyObject[yKey] as FetchHenkel;
				if (Henkel != null)
				{
					Henkel.SetDirty();
				}
			}
		}
		/// <summary>
		/// Unknown IDs are ignored. A marked holder makes every henkel that contains it miss on the
		/// next read.
		/// </summary>
		private void SetDirtyByAssignmentID(params Guid[] yIDs)
		{
			lock(this._lockObjectForCache)
			{
				foreach(Guid ID in yIDs)
				{
					SAHolder Holder					= this._htHoldersByAssignmentID[ID] as SAHolder;
					if (Holder != null)
					{
						Holder.Dirty				= true;
					}
				}
			}
		}

		/// <summary>
		/// With the default 15 minutes, a holder last touched 20 minutes ago is removed, while one
		/// touched 5 minutes ago stays unless it is dirty.
		/// </summary>
		private void ClearTooOldAndDirtyFromCache()
		{
			lock(this._lockObjectForCache)
			{
				// Candidates are collected first because RemoveHolder modifies
				// _htHoldersByAssignmentID, which cannot change while its Values are being
				// enumerated.
				ArrayList HoldersToRemove			= new ArrayList();
				DateTime TooOld						= DateTime.Now.Subtract(this._age);
				foreach(SAHolder Holder in this._htHoldersByAssignmentID.Values)
				{
					if (Holder.LastAccess < TooOld
						|| Holder.Dirty)
					{
						HoldersToRemove.Add(Holder);
					}
				}
				foreach(SAHolder Holder in HoldersToRemove)
				{
					RemoveHolder(Holder);
				}
			}
		}

		/// <summary>
		/// Evicts the holder, then every henkel found under the seven FetchKey combinations of its
		/// IDs, then recursively every other holder those henkels contained. Each henkel is
		/// unregistered before the recursion, so a holder visited again finds none of its henkels
		/// left and the recursion stops.
		/// </summary>
		private void RemoveHolder(SAHolder yHolderToRemove)
		{
			lock(this._lockObjectForCache)
			{
				Hashtable HenkelCollection			= new Hashtable();
				if (this._htHoldersByAssignmentID.ContainsKey(yHolderToRemove.ID))
				{
					this._htHoldersByAssignmentID.Remove(yHolderToRemove.ID);
				}
				// Only the entries stored under these FetchKeys are removed here; entries under
				// single GUIDs are left in place.
				FetchKey[] Keys						= FetchKey.CreateCombination(yHolderToRemove.IdentityID, yHolderToRemove.ItemID, yHolderToRemove.ClassID);
				foreach(FetchKey Key in Keys)
				{
					FetchHenkel Henkel				= this._htHenkelsFetchedByAnyKeyObject[Key] as FetchHenkel;
					if (Henkel != null)
					{
						this._htHenkelsFetchedByAnyKeyObject.Remove(Key);
						foreach(SAHolder Holder in Henkel.HtHolders.Values)
						{
							// Collected by ID, so a holder shared by several of these henkels is
							// recursed into once per call.
							HenkelCollection[Holder.ID]	= Holder;
						}
					}
				}
				foreach(SAHolder OtherHolder in HenkelCollection.Values)
				{
					if (OtherHolder.ID != yHolderToRemove.ID)
					{
						RemoveHolder(OtherHolder);
					}
				}
			}
		}


		#endregion Conversion

		#region SAHolder

		/// <summary>
		/// Wraps one cached assignment with a dirty flag and a last-access time. Every getter
		/// except Dirty and LastAccess refreshes that time, so any read through the cache keeps the
		/// holder from aging out.
		/// </summary>
		private class SAHolder : IIDTaintedObject
		{
			public SAHolder()
			{
			}

			public Guid ID
			{
				get
				{
					this._lastAccess				= DateTime.Now;
					return this._assignment.ID;
				}
			}
			public Guid ItemID
			{
				get
				{
					this._lastAccess				= DateTime.Now;
					return this._assignment.ItemID;
				}
			}
			public Guid IdentityID
			{
				get
				{
					this._lastAccess				= DateTime.Now;
					return this._assignment.IdentityID;
				}
			}
			public Guid ClassID
			{
				get
				{
					this._lastAccess				= DateTime.Now;
					return this._assignment.ClassID;
				}
			}
			
			public SecurityAssignment	Assignment
			{
				get
				{
					this._lastAccess				= DateTime.Now;
					return this._assignment;
				}
				// In this class Dirty is only ever set to true elsewhere, so reassigning the row
				// is what makes a dirty holder clean again.
				set
				{
					this._lastAccess				= DateTime.Now;
					this._assignment				= value;
					this._dirty						= false;
				}
			}
			public bool					Dirty
			{
				get
				{
					return this._dirty;
				}
				set
				{
					this._dirty						= value;
				}
			}
			public DateTime				LastAccess
			{
				get
				{
					return this._lastAccess;
				}
			}

			private SecurityAssignment	_assignment;
			private bool				_dirty;
			/// <summary>
			/// Starts at construction, so a holder that is never read still ages from the moment it
			/// was created.
			/// </summary>
			private DateTime			_lastAccess		= DateTime.Now;
		}

		#endregion SAHolder
		
		#region FetchKey

		/// <summary>
		/// Immutable key of up to three GUIDs, with Guid.Empty meaning absent. The type flags
		/// record which are set: identity plus item gives ItemsUndIdentities.
		/// </summary>
		[Serializable]
		private class FetchKey
		{
			public FetchKey(Guid yIdentityID, Guid yItemID, Guid yClassID)
			{
				_identityID								= yIdentityID;
				_itemID									= yItemID;
				_classID								= yClassID;

				if (this._identityID != Guid.Empty)
				{
					this._typ							|= FetchKeyTyp.HatIdentities;
				}
				if (this._itemID != Guid.Empty)
				{
					this._typ							|= FetchKeyTyp.HatItems;
				}
				if (this._classID != Guid.Empty)
				{
					this._typ							|= FetchKeyTyp.HatClasses;
				}
			}

			public Guid IdentityID
			{
				get
				{
					return this._identityID;
				}
			}
			public Guid ItemID
			{
				get
				{
					return this._itemID;
				}
			}
			public Guid ClassID
			{
				get
				{
					return this._classID;
				}
			}
			
			public FetchKeyTyp	Typ
			{
				get
				{
					return this._typ;
				}
			}

			/// <summary>
			/// Compares all three IDs, so keys that differ only by class are distinct entries in
			/// the hashtable. A FetchKey never equals a plain Guid, which keeps the FetchKey
			/// entries and the GUID entries apart.
			/// </summary>
			public override bool Equals(object obj)
			{
				if (obj is FetchKey)
				{
					FetchKey FK						= (FetchKey) obj;
					return this._identityID == FK._identityID
						&& this._itemID == FK._itemID
						&& this._classID == FK._classID;
				}
				return false;
			}
			/// <summary>
			/// Casts to object so that the null checks compare references instead of recursing into
			/// this operator.
			/// </summary>
			public static bool operator==(FetchKey yKey1, FetchKey yKey2)
			{
				if ((object)yKey1 != null && (object)yKey2 != null)
				{
					return yKey1.Equals(yKey2);
				}
				else if ((object)yKey1 == null && (object)yKey2 == null)
				{
					return true;
				}
				else
				{
					return false;
				}
			}
			public static bool operator!=(FetchKey yKey1, FetchKey yKey2)
			{
				if ((object)yKey1 != null && (object)yKey2 != null)
				{
					return !yKey1.Equals(yKey2);
				}
				else if ((object)yKey1 == null && (object)yKey2 == null)
				{
					return false;
				}
				else
				{
					return true;
				}
			}
			/// <summary>
			/// The class ID is left out of the hash, so keys differing only by class share a hash
			/// code and are told apart by Equals.
			/// </summary>
			public override int GetHashCode()
			{
				return Convert.ToInt32((this._identityID.GetHashCode()/2) + (this._itemID.GetHashCode()/2) - 1);
			}

			/// <summary>
			/// Lists all seven non-empty subsets of the three IDs. When one of the IDs is empty,
			/// some entries repeat or become all-empty, and the collection initializer's Add drops
			/// the all-empty ones.
			/// </summary>
			public static FetchKey[]	CreateCombination(Guid yIdentityID, Guid yItemID, Guid yClassID)
			{
				return new FetchKeyCollection()
					{
						new FetchKey(Guid.Empty , Guid.Empty , yClassID),
						new FetchKey(Guid.Empty , yItemID , Guid.Empty ),		
						new FetchKey(Guid.Empty , yItemID , yClassID ),		
						new FetchKey(yIdentityID, Guid.Empty , Guid.Empty),	
						new FetchKey(yIdentityID, Guid.Empty , yClassID ),	
						new FetchKey(yIdentityID, yItemID , yClassID ),		
						new FetchKey(yIdentityID, yItemID , Guid.Empty ),		
					}.ToArray();
			}

			private FetchKeyTyp _typ;
			private Guid _identityID	= Guid.Empty;
			private Guid _itemID		= Guid.Empty;
			private Guid _classID		= Guid.Empty;
		}

		private class FetchKeyCollection : System.Collections.CollectionBase
		{
			/// <summary>
			/// All-empty keys are dropped silently; this is what makes empty input produce no keys.
			/// </summary>
			public void						Add(FetchKey yKey)
			{
				if (  yKey.ItemID != Guid.Empty
					||yKey.IdentityID != Guid.Empty
					||yKey.ClassID != Guid.Empty)
				{
					List.Add(yKey);
				}
			}
			/// <summary>
			/// Items [I1,I2], identities [A] and null classes give keys (A,I1,empty) and
			/// (A,I2,empty). A null or empty array contributes one Guid.Empty, so the remaining
			/// kinds still combine.
			/// </summary>
			public void						AddCombination(Guid[] yItemIDs, Guid[] yIdentityIDs, Guid[] yClassIDs)
			{
				Guid[] ItemIDs					= yItemIDs;
				Guid[] IdentityIDs				= yIdentityIDs;
				Guid[] ClassIDs					= yClassIDs;

				if (ItemIDs == null || ItemIDs.Length == 0)
				{
					ItemIDs						= new Guid[]{Guid.Empty};
				}
				if (IdentityIDs == null || IdentityIDs.Length == 0)
				{
					IdentityIDs					= new Guid[]{Guid.Empty};
				}
				if (ClassIDs == null || ClassIDs.Length == 0)
				{
					ClassIDs					= new Guid[]{Guid.Empty};
				}

				foreach(Guid ItemID in ItemIDs)
				{
					foreach(Guid IdentityID in IdentityIDs)
					{
						foreach(Guid ClassID in ClassIDs)
						{
							FetchKey Key		= new FetchKey(IdentityID, ItemID, ClassID);
							this.Add(Key);
						}
					}
				}
			}
			public FetchKey[]				ToArray()
			{
				FetchKey[] Result				= new FetchKey[this.List.Count];
				this.List.CopyTo(Result, 0);
				return Result;
			}
			
			/// <summary>
			/// Yields Undefiniert for an empty collection. Keys of different kinds add up their
			/// flags: an item-only key and an identity-only key together give ItemsUndIdentities.
			/// </summary>
			public FetchKeyTyp				GesamtTyp
			{
				get
				{
					// bit-or der einzeltypen
					FetchKeyTyp ResultTyp		= FetchKeyTyp.Undefiniert;
					foreach(FetchKey OneKey in this.List)
					{
						ResultTyp				|= OneKey.Typ;
					}
					return ResultTyp;
				}
			}

			/// <summary>
			/// No de-duplication: each key contributes its non-empty IDs, so an array can repeat
			/// values. An ID kind absent from all keys yields an empty array, not null.
			/// </summary>
			public void GetIDArrays(ref Guid[] yIdentityIDs, ref Guid[] yItemIDs, ref Guid[] yClassIDs)
			{
				ArrayList AlIdentityIDs			= new ArrayList();
				ArrayList AlItemIDs				= new ArrayList();
				ArrayList AlClassIDs			= new ArrayList();

				foreach(FetchKey OneKey in this.List)
				{
					if (OneKey.IdentityID != Guid.Empty)
					{
						AlIdentityIDs.Add(OneKey.IdentityID);
					}
					if (OneKey.ItemID != Guid.Empty)
					{
						AlItemIDs.Add(OneKey.ItemID);
					}
					if (OneKey.ClassID != Guid.Empty)
					{
						AlClassIDs.Add(OneKey.ClassID);
					}
				}
				yIdentityIDs					= AlIdentityIDs.ToArray(typeof(Guid)) as Guid[];
				yItemIDs						= AlItemIDs.ToArray(typeof(Guid)) as Guid[];
				yClassIDs						= AlClassIDs.ToArray(typeof(Guid)) as Guid[];
			}
		}
		/// <summary>
		/// Group of holders cached for one fetch key, keyed by assignment ID; it has no dirty flag
		/// of its own.
		/// </summary>
		private class FetchHenkel
		{
			public FetchKey Key
			{
				get
				{
					return this._key;
				}
				set
				{
					this._key				= value;
				}
			}
			public Hashtable HtHolders
			{
				get
				{
					return this._htHolders;
				}
			}
			/// <summary>
			/// True as soon as one holder is dirty, so a single changed assignment invalidates the
			/// whole group for reads.
			/// </summary>
			public bool Dirty
			{
				get
				{
					bool AtLeastOneIsDirty	= false;
					foreach(SAHolder SH in this.HtHolders.Values)
					{
						if (SH.Dirty)
						{
							AtLeastOneIsDirty= true;
							break;
						}
					}
					return AtLeastOneIsDirty;
				}
			}

			public void SetDirty()
			{
				foreach(SAHolder SH in this.HtHolders.Values)
				{
					SH.Dirty				= true;
				}
			}

			private FetchKey _key;
			private Hashtable _htHolders		= new Hashtable();
		}

		#region FetchKeyTyp

		/// <summary>
		/// Flag values let a key's type and a collection's combined type be built with bitwise OR;
		/// the compound members name the OR of the single flags.
		/// </summary>
		[Serializable]
		[Flags]
		private enum FetchKeyTyp
		{
			Undefiniert				= 0x0,
			HatItems				= 0x1,
			HatIdentities			= 0x2,
			ItemsUndIdentities		= 0x1 | 0x2,
			HatClasses				= 0x4,
			ItemsUndClasses			= 0x1 | 0x4,
			IdentitiesUndClasses	= 0x2 | 0x4,
			ItemsUndIdentitiesUndClasses
									= 0x1 | 0x2 | 0x4,
		}

		#endregion FetchKeyTyp

		#endregion FetchKey

		#endregion private aber intern

		#region Behandeln von Aenderungen, die ich an anderer Stelle im System festgestellt habe

		/// <summary>
		/// Marks the holders of the henkel registered under the identity-only key. Holders shared
		/// with other henkels make those miss on their next read as well.
		/// </summary>
		private void ___securityManagerSQL_RequestForIdentityIDsChanged(Guid[] yIds)
		{
			foreach(Guid ID in yIds)
			{
				FetchKey Key				= new FetchKey(ID, Guid.Empty, Guid.Empty);
				this.SetDirtyByFetchKey(Key);
			}
		}
		/// <summary>
		/// Same as for identities, using the item-only key for each changed item ID.
		/// </summary>
		private void ___securityManagerSQL_RequestForItemIDsChanged(Guid[] yIds)
		{
			foreach(Guid ID in yIds)
			{
				FetchKey Key				= new FetchKey(Guid.Empty, ID, Guid.Empty);
				this.SetDirtyByFetchKey(Key);
			}
		}
		/// <summary>
		/// Each changed assignment ID marks its holder dirty, so every henkel containing that
		/// holder is reloaded on the next read.
		/// </summary>
		private void ___securityManagerSQL_RequestForSecurityAssignmentIDsChanged(Guid[] yIds)
		{
			foreach(Guid ID in yIds)
			{
				this.SetDirtyByAssignmentID(ID);
			}
		}

		#endregion Behandeln von Aenderungen, die ich an anderer Stelle im System festgestellt habe
	}
}
