/*
 * Builds the store paths under which configuration infos are read and written. A path can belong
 * to the common area, an organizational unit, an application info, a Mandant, a workstation of a
 * Mandant, or a workstation on its own. Each constructor sets three prefixes on the PathTeller
 * base: the owner's prefix, the prefix for enumerating its siblings, and the prefix of the default
 * node. For application infos, Mandanten and workstations, the owner's directory name comes from
 * an index node that maps ID strings to names; when the ID has no entry, a new unique name is
 * added. Lookups and creations run through nested SqlWorkerBase workers and are tried up to four
 * times, and resolved names are kept in static caches shared by every instance in the process.
 */
using System;
using CALNETEC.Common.Exceptions;
using CALNETEC.Common.Infos;
using CALNETEC.Common.SQL;
using CALNETEC.Infos.Store.Remoting;
using System.Collections;
using CALNETEC.Common;
using System.Data;
using System.Threading;
using System.Globalization;

namespace CALNETEC.Infos
{
	#region ConfigurationPathTeller
	/// <summary>
	/// Marked serializable; the static caches below are never part of the serialized state, because
	/// static fields are not serialized.
	/// </summary>
	[Serializable]
	public class ConfigurationPathTeller:PathTeller
	{
		/// <summary>
		/// Cache of Mandant directory names, keyed by the Mandant's ID. It is written only inside
		/// LookForMandantenDirectoryName, so a name that has just been created is cached only when
		/// a later lookup finds it in the index.
		/// </summary>
		static private Hashtable _htMandantenDirectoryNameByID = new Hashtable();
		/// <summary>
		/// Cache of workstation directory names, filled by InternGetWorkstationDirectoryName with
		/// every non-empty name, whether found or created; see the key rule there.
		/// </summary>
		static private Hashtable _htWorkstationDirectoryNameByID = new Hashtable();
		/// <summary>
		/// Cache of application info directory names keyed by ApplicationInfo.ID, filled with every
		/// non-empty name, found or created. No entry is ever removed here, so a cached name is
		/// kept for the life of the process.
		/// </summary>
		static private Hashtable _htApplicationInfoDirectoryNameByID = new Hashtable();

		#region class-factory
		/// <summary>
		/// Teller for the common area: the owner prefix and the default prefix are both
		/// \\Configuration followed by \Common, and the enumeration prefix is an empty path. The
		/// application info, Mandant and workstation constructors chain to this one, then overwrite
		/// all three values once their directory name is known.
		/// </summary>
		internal ConfigurationPathTeller()
		{
			PathPrefix = _configurationRoot + _commonRelative;
			PathEnumerationPrefix = new InfoNodePath("");
			DefaultPathPrefix = _configurationRoot+_commonRelative;
		}
	
		/// <summary>
		/// Teller for one organizational unit; this constructor does not chain and sets all three
		/// prefixes itself. The Guid is written in the "D" format with the invariant culture (32
		/// hex digits in hyphen-separated groups), so the node name does not depend on the thread's
		/// culture. The owner is that Guid node under \\Configuration\OrganizationalUnits,
		/// enumeration uses the OrganizationalUnits node itself, and defaults come from its
		/// \Default child.
		/// </summary>
		internal ConfigurationPathTeller(Guid yOUId)
		{
			PathPrefix = _configurationRoot + _organizationalUnitsRelative +
				new InfoNodePath("\\"+yOUId.ToString("D",CultureInfo.InvariantCulture));
			PathEnumerationPrefix = _configurationRoot + _organizationalUnitsRelative;
			DefaultPathPrefix = _configurationRoot + _organizationalUnitsRelative +
				new InfoNodePath("\\Default");
		}

		/// <summary>
		/// Konstruktor, der den PathTeller für den Zugriff auf Infos einer ApplicationInfo zurückliefert
		/// </summary>
		internal ConfigurationPathTeller(IInfoStore yInfos,Guid ySessionId,ApplicationInfo yApplicationInfo):this()
		{
			// The level-1 name holds the ID's text, not the directory name that the path uses
			// below.
			_pathTellerLevel1Name = yApplicationInfo.ID.ToString();
			// Collects errors for the name resolution; GetApplicationInfoDirectoryName attaches
			// only the last attempt's errors to it, and here they are written to the debug log
			// rather than thrown.
			ExceptionListener listener = new ExceptionListener("GetAppDirName");
			string appDirectoryName = GetApplicationInfoDirectoryName(ySessionId,yApplicationInfo,listener,yInfos);
			if (listener.HasCatchedExceptions)
			{
				DebugLog.WriteLine(listener);
			}
			// An empty name means every attempt failed or produced nothing, so no
			// application-specific prefix can be built and the constructor throws.
			if (appDirectoryName == string.Empty)
			{
				throw new CouldNotExamineApplicationInfoSpecificNamespaceException(yApplicationInfo);
			}
			// Example: for the directory name Billing, the owner prefix joins \\Configuration,
			// \ApplicationInfos and Billing. Siblings are enumerated under
			// \\Configuration\ApplicationInfos, and defaults are read from its \Default child.
			PathPrefix = _configurationRoot + _ApplicationInfosRelative +new InfoNodePath(appDirectoryName);
			PathEnumerationPrefix = _configurationRoot + _ApplicationInfosRelative;
			DefaultPathPrefix = _configurationRoot+_ApplicationInfosRelative + _defaultRelative;
		}	
	
		/// <summary>
		/// Konstruktor, der den PathTeller für den Zugriff auf Infos eines Mandanten zurückliefert
		/// </summary>
		internal ConfigurationPathTeller(IInfoStore yInfos,Guid ySessionId,MandantenInfo yMandant):this()
		{
			// No listener is passed in here, so errors from the Mandant name resolution are not
			// logged; the only failure signal is the empty result, which the check below turns
			// into an exception.
			_pathTellerLevel1Name = yMandant.ID.ToString();
			string mandantenDirectoryName = GetMandantenDirectoryName(ySessionId,yMandant,yInfos);
			if (mandantenDirectoryName == string.Empty)
			{
				throw new CouldNotExamineMandantenSpecificNamespaceException(yMandant);
			}
			// The Mandant prefixes end in \Common: the owner is
			// \\Configuration\Organizations\Mandanten\<name>\Common, the default is
			// \\Configuration\Organizations\Mandanten\Default\Common, and the enumeration prefix
			// is the Mandanten node itself.
			PathPrefix = _configurationRoot+_organizationsRelative + _mandantenRelative+new InfoNodePath(mandantenDirectoryName) +_commonRelative;
			PathEnumerationPrefix = _configurationRoot+_organizationsRelative + _mandantenRelative;
			DefaultPathPrefix = _configurationRoot+_organizationsRelative + _mandantenRelative + _defaultRelative+_commonRelative;
		}

		/// <summary>
		/// Konstruktor, der den PathTeller für den Zugriff auf Infos einer Workstation zurückliefert
		/// </summary>
		internal ConfigurationPathTeller(IInfoStore yInfos,Guid ySessionId,MandantenInfo yMandant,WorkstationInfo yWorkstation):this()
		{
			// Both level names are ID texts: the Mandant's in level 1 and the workstation's in
			// level 2.
			_pathTellerLevel1Name = yMandant.ID.ToString();
			_pathTellerLevel2Name = yWorkstation.ID.ToString();
			// The Mandant has to be resolved first, because the workstation index lives inside the
			// Mandant's directory, at \\Configuration\Organizations\Mandanten\<Mandant
			// name>\Workstations.
			string mandantenDirectoryName = GetMandantenDirectoryName(ySessionId,yMandant,yInfos);
			if (mandantenDirectoryName == string.Empty)
			{
				throw new CouldNotExamineMandantenSpecificNamespaceException(yMandant);
			}
			string workstationDirectoryName = GetWorkstationDirectoryName(ySessionId,_configurationRoot+_organizationsRelative + 
				_mandantenRelative+new InfoNodePath(mandantenDirectoryName) + 
				_workstationsRelative,yWorkstation,yInfos);
			if (workstationDirectoryName == string.Empty)
			{
				throw new CouldNotExamineWorkstationSpecificNamespaceException(yWorkstation);
			}
			// The owner is the workstation's directory inside that index node, and enumeration
			// lists the index node. Defaults are not taken from the Mandant's own directory; they
			// come from \\Configuration\Organizations\Mandanten\Default\Workstations\Default,
			// which every Mandant shares.
			PathPrefix = _configurationRoot+_organizationsRelative + _mandantenRelative+new InfoNodePath(mandantenDirectoryName) + 
				_workstationsRelative+new InfoNodePath(workstationDirectoryName);
			PathEnumerationPrefix = _configurationRoot+_organizationsRelative + _mandantenRelative+new InfoNodePath(mandantenDirectoryName) + 
				_workstationsRelative;
			DefaultPathPrefix = _configurationRoot+_organizationsRelative + _mandantenRelative + 
				_defaultWorkstationsDefaultRelative;
		}

		/// <summary>
		/// Konstruktor, der den PathTeller für den Zugriff auf Default-Eigenschaften einer Workstation zurückliefert
		/// </summary>
		internal ConfigurationPathTeller(IInfoStore yInfos,Guid ySessionId,WorkstationInfo yWorkstation):this()
		{
			// Level 1 holds the workstation's ID here, whereas in the Mandant-and-workstation
			// constructor it holds the Mandant's ID.
			_pathTellerLevel1Name = yWorkstation.ID.ToString();
			// Uses the workstation index directly under
			// \\Configuration\Organizations\Workstations. This index, and its cache key, differ
			// from the per-Mandant ones, so the same workstation can get different directory names
			// in the two places.
			string workstationDirectoryName = GetWorkstationDirectoryName(ySessionId,_configurationRoot+_organizationsRelative + 
				_workstationsRelative,yWorkstation,yInfos);
			if (workstationDirectoryName == string.Empty)
			{
				throw new CouldNotExamineWorkstationSpecificNamespaceException(yWorkstation);
			}
			PathPrefix = _configurationRoot+_organizationsRelative +
				_workstationsRelative+new InfoNodePath(workstationDirectoryName);
			PathEnumerationPrefix = _configurationRoot+_organizationsRelative +
				_workstationsRelative;
			// Defaults for stand-alone workstations come from
			// \\Configuration\Organizations\Workstations\Default.
			DefaultPathPrefix = _configurationRoot+_organizationsRelative + _workstationsRelative + _defaultRelative;
		}
		
		#endregion

		/// <summary>
		/// Fixed type tag "Configuration" for every instance, whichever constructor built it.
		/// </summary>
		public override string PathTellerType
		{
			get{return "Configuration";}
		}

		#region TransformRelPathToAbsPath

		/// <summary>
		/// Puts PathPrefix in front of the relative path; DefaultPathPrefix and
		/// PathEnumerationPrefix play no part in this step.
		/// </summary>
		protected override InfoNodePath InternEnhancePath(InfoNodePath yRelPath)
		{
			return PathPrefix+yRelPath;
		}

		#endregion

		#region ApplicationInfo
		
		/// <summary>
		/// Makes up to four attempts, each with a fresh listener created with
		/// NewExceptionListenerNotLinked. The previous attempt's listener is passed to
		/// RemoveIfNotLinked after the next attempt has run. An attempt counts only if it raised no
		/// error and returned a non-empty name. After every failed attempt, including the last, the
		/// thread sleeps 100 ms, so a total failure spends at least 400 ms sleeping. Only the final
		/// listener is added under yListener, and only if it caught exceptions.
		/// </summary>
		private string GetApplicationInfoDirectoryName(Guid ySessionId,ApplicationInfo yApplicationInfo,ExceptionListener yListener,IInfoStore yInfoStore)
		{
			string mandantenDirectoryName = string.Empty;
			ExceptionListener oldListener = null;
			for (int i=0;i<=3;i++)
			{
				ExceptionListener currentLister = yListener.NewExceptionListenerNotLinked("GetApplicationInfoDirectoryName"+i.ToString());
				mandantenDirectoryName = InternGetApplicationInfoDirectoryName(ySessionId,yApplicationInfo,currentLister,yInfoStore);
				if (oldListener != null)
				{
					oldListener.RemoveIfNotLinked();
				}
				oldListener = currentLister;
				if (currentLister.LastExceptionInfo == null && mandantenDirectoryName!=string.Empty)
				{
					break;
				}
				else
				{
					mandantenDirectoryName = string.Empty;
					Thread.Sleep(100);
				}
			}
			if (oldListener!=null && oldListener.HasCatchedExceptions)
			{
				yListener.SubExceptionListeners.Add(oldListener);
			}
			return mandantenDirectoryName;
		}

		/// <summary>
		/// Returns the cached name when there is one. Otherwise it looks the ID up in the index,
		/// and it creates a new entry only when that lookup raised no error and found none. An
		/// error in either step yields an empty string and nothing is cached.
		/// </summary>
		private string InternGetApplicationInfoDirectoryName(Guid ySessionId,ApplicationInfo yApplicationInfo,ExceptionListener yListener,IInfoStore yInfoStore)
		{
			string appInfoDirectoryName = _htApplicationInfoDirectoryNameByID[yApplicationInfo.ID] as string;
			if (appInfoDirectoryName == null || appInfoDirectoryName=="")
			{
				ExceptionListener subListener = yListener.NewSubListener("GetApplicationInfoDirectoryName");
				appInfoDirectoryName = LookForApplicationInfoDirectoryName(yApplicationInfo,subListener,yInfoStore);
				if (subListener.LastExceptionInfo != null)
				{
					appInfoDirectoryName = string.Empty;
				}
				else if (appInfoDirectoryName == string.Empty)
				{
					appInfoDirectoryName = CreateNewApplicationInfoDirectoryName(ySessionId,yApplicationInfo,subListener,yInfoStore);
					if (subListener.LastExceptionInfo != null)
					{
						appInfoDirectoryName = string.Empty;
					}
				}
				if (appInfoDirectoryName != string.Empty)
				{
					_htApplicationInfoDirectoryNameByID[yApplicationInfo.ID] = appInfoDirectoryName;
				}
			}
			return appInfoDirectoryName;
		}

		/// <summary>
		/// Reads the application info index node. On any error it records the error in a
		/// sub-listener made from yListener and returns the new empty collection instead, so
		/// callers always get a collection and must check the listener to tell a missing index from
		/// a failed read.
		/// </summary>
		private InfoSettingsCollection LoadApplicationIndex(ExceptionListener yListener,TransactionProvider yTransactionProvider,IInfoStore yInfoStore)
		{
			ExceptionListener subListener = yListener.NewSubListener("LoadAppIndex");
			InfoSettingsCollection defaultCollection = new InfoSettingsCollection();
			InfoSettingsCollection orgCollection = yInfoStore.GetInfo(_configurationRoot+_ApplicationInfosRelative,defaultCollection,subListener,yTransactionProvider);
			if (subListener.LastExceptionInfo != null)
			{
				orgCollection = defaultCollection;
			}
			return orgCollection;
		}

		/// <summary>
		/// Runs the transactional lookup through a worker at ReadCommitted isolation. Returns the
		/// worker's name, or an empty string when DoWork reports failure.
		/// </summary>
		private string LookForApplicationInfoDirectoryName(ApplicationInfo yApplicationInfo,ExceptionListener yListener,IInfoStore yInfoStore)
		{
			SqlWorkerLookForApplicationInfoDirectoryName worker = new SqlWorkerLookForApplicationInfoDirectoryName(yApplicationInfo,
				yInfoStore, yInfoStore.TransactionManager,this);
			if (worker.DoWork(yListener))
			{
				return worker.WorkerReturnWert;
			}
			return "";
		}

		/// <summary>
		/// Transactional lookup executed by SqlWorkerLookForApplicationInfoDirectoryName. It reads
		/// the index entry keyed by the ID's text; a missing entry or a non-string value gives an
		/// empty name, which makes the caller create one.
		/// </summary>
		private string LookForApplicationInfoDirectoryName(ApplicationInfo yApplicationInfo,TransactionProvider yTransactionProvider,ExceptionListener yListener,IInfoStore yInfoStore)
		{
			string appInfoDirectoryName = string.Empty;
			// Created unlinked, so errors treated as harmless can be passed to RemoveIfNotLinked,
			// while other errors are attached to yListener explicitly below.
			ExceptionListener subListener = yListener.NewExceptionListenerNotLinked("InternLookForApplicationInfoDirectoryName");
			try
			{
				InfoSettingsCollection appInfoIndex = LoadApplicationIndex(subListener,yTransactionProvider,yInfoStore);
				if (!subListener.HasCatchedExceptions)
				{
					string appInfoId = yApplicationInfo.ID.ToString();
					object result = appInfoIndex[appInfoId,null];
					if (result is string)
					{
						appInfoDirectoryName = (string) result;
					}
					else
					{
						appInfoDirectoryName = string.Empty;
					}
				}
				else
				{
					// A missing or empty index node means no application info has a name yet; the
					// error is discarded, and the empty result leads to creation.
					if (subListener.LastExceptionInfo.TypeName.Equals(typeof(InfoNodeNoContentException).FullName) ||
						subListener.LastExceptionInfo.TypeName.Equals(typeof(InfoNodeNotFoundException).FullName))
					{
						subListener.RemoveIfNotLinked();
					}
					else if (subListener.LastExceptionInfo.TypeName.Equals(typeof(InfoNodeDeserializationException).FullName))
					{
						// An index that cannot be deserialized is also discarded after logging.
						// The create step then starts from an empty collection and writes it back
						// over the stored index.
						DebugLog.WriteLine("Es trat beim Deserializieren beim laden des AppIndex auf! Die übergebene Defaultcollection wird daher neu geschrieben! "+
							"Fehler: \n\n"+ subListener.LastExceptionInfo.Message);
						subListener.RemoveIfNotLinked();
					}
					else
					{
						// Any other error is kept by adding this listener under yListener instead
						// of discarding it.
						yListener.SubExceptionListeners.Add(subListener);
					}
					appInfoDirectoryName = string.Empty;
				}
			}
			catch(Exception ex)
			{
				// Exceptions thrown outside the listener mechanism are recorded in a new
				// sub-listener, and the name stays empty.
				yListener.NewSubListener("LookForApplicationInfoDirectory").AddExceptionInfo(new ExceptionInfo(ex));
			}
			return appInfoDirectoryName;
		}

		/// <summary>
		/// Runs the transactional creation through a worker at Serializable isolation, so reading
		/// the index, choosing a name and writing the index back all happen in one transaction at
		/// the strictest standard isolation level.
		/// </summary>
		private string CreateNewApplicationInfoDirectoryName(Guid ySessionId,ApplicationInfo yApplicationInfo,ExceptionListener yListener,IInfoStore yInfoStore)
		{
			SqlWorkerCreateNewApplicationInfoDirectoryName worker = new SqlWorkerCreateNewApplicationInfoDirectoryName(ySessionId,
				yApplicationInfo, yInfoStore, yInfoStore.TransactionManager,this);
			if (worker.DoWork(yListener))
			{
				return worker.WorkerReturnWert;
			}
			return "";
		}

		/// <summary>
		/// Transactional creation executed by SqlWorkerCreateNewApplicationInfoDirectoryName. A
		/// missing, empty or undeserializable index is accepted and treated as empty; any other
		/// load error is attached to yListener, and the name stays empty.
		/// </summary>
		private string CreateNewApplicationInfoDirectoryName(Guid ySessionId,ApplicationInfo yApplicationInfo,TransactionProvider yTransactionProvider,ExceptionListener yListener,IInfoStore yInfoStore)
		{
			string appInfoDirectoryName = string.Empty;
			ExceptionListener subListener = yListener.NewExceptionListenerNotLinked("LoadApplicationInfoIndex");
			try
			{
				InfoSettingsCollection appInfoIndex = LoadApplicationIndex(subListener,yTransactionProvider,yInfoStore);
				if (subListener.LastExceptionInfo == null || subListener.ContainsExceptionInfosForExceptionTypes(new Type[] {typeof(InfoNodeNoContentException),
					typeof(InfoNodeNotFoundException),typeof(InfoNodeDeserializationException)}))
				{
					bool scanning = false;
					bool exists = false;
					bool create=false;
					// The candidate starts as the trimmed application name; matches are compared
					// case-insensitively through ToUpper.
					string newApplicationInfoDirectoryBaseName = yApplicationInfo.Name.Trim();
					// Each pass rescans the whole index for the current candidate. A match owned
					// by another ID appends ".1" and starts a new pass. For example, Billing taken
					// by another ID and BILLING.1 taken too gives Billing.1.1. A match owned by
					// this ID, whose key is stored either as a Guid or as its text, ends the scan
					// and reuses that stored name.
					while (!scanning)
					{
						bool foundInIndex = false;
						foreach(DictionaryEntry entry in appInfoIndex.Table)
						{
							if (entry.Value is string && ((string)entry.Value).ToUpper() == newApplicationInfoDirectoryBaseName.ToUpper())
							{
								foundInIndex = true;
								if ((entry.Key is Guid && ((Guid) entry.Key) == yApplicationInfo.ID) ||
									(entry.Key is string && (string) entry.Key == yApplicationInfo.ID.ToString()))
								{
									appInfoDirectoryName = (string)entry.Value;
									exists = true;
									break;
								}
								else
								{
									newApplicationInfoDirectoryBaseName += ".1";
									break;
								}
							}
						}
						if (!foundInIndex)
						{
							create=true;
							scanning = true;
						}
						if (exists)
						{
							scanning = true;
						}
					}

					// create is true only when the scan ended without a match. When the scan
					// stopped on this ID's own entry, that entry's name is returned.
					if (create)
					{
						// The new entry is keyed by the ID's text, the same key the lookup reads.
						// The whole index is written back with SetInfo under the same transaction
						// provider, with yListener passed for its errors.
						appInfoIndex.Add(yApplicationInfo.ID.ToString(),newApplicationInfoDirectoryBaseName);
						appInfoDirectoryName = newApplicationInfoDirectoryBaseName;
						yInfoStore.SetInfo(_configurationRoot+_ApplicationInfosRelative,appInfoIndex,ySessionId,yListener,yTransactionProvider);
					}
					// Tolerated load errors left in the unlinked sub-listener are released here,
					// both after a creation and after reusing an existing name.
					subListener.RemoveIfNotLinked();
				}
				else
				{
				    // Other load errors are kept by placing the sub-listener under yListener.
				    yListener.SubExceptionListeners.Add(subListener);
				}
			}
			catch(Exception ex)
			{
				yListener.NewSubListener("CreateNewApplicationInforDirectoryName").AddExceptionInfo(new ExceptionInfo(ex));
			}
			return appInfoDirectoryName;
		}

        #endregion

        #region Mandant

        /// <summary>
        /// Same four attempts with 100 ms sleeps as for application infos. Here, though, each
        /// attempt gets its own free-standing listener that is discarded afterwards, so the cause
        /// of a failure is not passed on to anyone.
        /// </summary>
        private string GetMandantenDirectoryName(Guid ySessionId,MandantenInfo yMandanten,IInfoStore yInfoStore)
		{
			string mandantenDirectoryName = string.Empty;
			for (int i=0;i<=3;i++)
			{
				ExceptionListener listener = new ExceptionListener("GetMandantenDirectoryName"+i.ToString());
				mandantenDirectoryName = InternGetMandantenDirectoryName(ySessionId,yMandanten,listener,yInfoStore);
				if (listener.LastExceptionInfo == null && mandantenDirectoryName!=string.Empty)
				{
					break;
				}
				else
				{
					mandantenDirectoryName = string.Empty;
					Thread.Sleep(100);
				}
			}
			return mandantenDirectoryName;
		}

		/// <summary>
		/// A cache hit returns at once. Otherwise a lookup runs, and creation follows only if the
		/// lookup had no error and found nothing. Unlike the other two kinds, this method writes
		/// nothing to the cache.
		/// </summary>
		private string InternGetMandantenDirectoryName(Guid ySessionId,MandantenInfo yMandanten,ExceptionListener yListener,IInfoStore yInfoStore)
		{
			string mandantenDirectoryName = _htMandantenDirectoryNameByID[yMandanten.ID] as string;
			if (mandantenDirectoryName == null || mandantenDirectoryName == "")
			{
				mandantenDirectoryName = string.Empty;	
				ExceptionListener subListener = yListener.NewSubListener("InternGetMandantenDirectoryName");
				mandantenDirectoryName = LookForMandantenDirectoryName(yMandanten,subListener,yInfoStore);
				if (subListener.LastExceptionInfo != null)
				{
					mandantenDirectoryName = string.Empty;
				}
				else if (mandantenDirectoryName == string.Empty)
				{
					mandantenDirectoryName = CreateNewMandantenDirectoryName(ySessionId,yMandanten,subListener,yInfoStore);
					if (subListener.LastExceptionInfo != null)
					{
						mandantenDirectoryName = string.Empty;
					}
				}
			}
			return mandantenDirectoryName;
		}

		/// <summary>
		/// Reads the Mandanten index at \\Configuration\Organizations\Mandanten. On error it
		/// returns an empty collection and records the error in a sub-listener made from yListener.
		/// </summary>
		private InfoSettingsCollection LoadMandantIndex(ExceptionListener yListener,TransactionProvider yTransactionProvider,IInfoStore yInfoStore)
		{
			ExceptionListener subListener = yListener.NewSubListener("LoadMandantenIndex");
			InfoSettingsCollection defaultCollection = new InfoSettingsCollection();
			InfoSettingsCollection orgCollection = yInfoStore.GetInfo(_configurationRoot+_organizationsRelative+_mandantenRelative,defaultCollection,subListener,yTransactionProvider);
			if (subListener.LastExceptionInfo != null)
			{
				orgCollection = defaultCollection;
			}
			return orgCollection;
		}

		/// <summary>
		/// ReadCommitted worker around the transactional Mandant lookup; returns an empty string
		/// when the worker reports failure.
		/// </summary>
		private string LookForMandantenDirectoryName(MandantenInfo yMandanten,ExceptionListener yListener,IInfoStore yInfoStore)
		{
			SqlWorkerLookForMandantenDirectoryName worker = new SqlWorkerLookForMandantenDirectoryName(yMandanten,
				yInfoStore, yInfoStore.TransactionManager,this);
			if (worker.DoWork(yListener))
			{
				return worker.WorkerReturnWert;
			}
			return "";
		}

		/// <summary>
		/// Transactional Mandant lookup. The index is loaded into a free-standing listener, so
		/// tolerated errors leave no trace. A missing or empty index node yields an empty name
		/// silently, an unreadable index is logged, and only other errors are copied into a
		/// sub-listener of yListener.
		/// </summary>
		private string LookForMandantenDirectoryName(MandantenInfo yMandanten,TransactionProvider yTransactionProvider,ExceptionListener yListener,IInfoStore yInfoStore)
		{
			string mandantenDirectoryName = string.Empty;
			ExceptionListener subListener = yListener.NewSubListener("LookForMandantenDirectoryName");
			ExceptionListener xListener = new ExceptionListener("InternLookForMandantenDirectoryName");
			try
			{
				InfoSettingsCollection mandantenIndex = LoadMandantIndex(xListener,yTransactionProvider,yInfoStore);
				if (xListener.LastExceptionInfo == null)
				{
					string mandantId = yMandanten.ID.ToString();
					object result = mandantenIndex[mandantId,null];
					if (result is string)
					{
						mandantenDirectoryName = (string) result;
					}
					else
					{
						mandantenDirectoryName = string.Empty;
					}
				}
				else
				{
                    if (!xListener.LastExceptionInfo.TypeName.Equals(typeof(InfoNodeNoContentException).FullName) &&
						!xListener.LastExceptionInfo.TypeName.Equals(typeof(InfoNodeNotFoundException).FullName))
					{
						if (xListener.LastExceptionInfo.TypeName.Equals(typeof(InfoNodeDeserializationException).FullName))
						{
							DebugLog.WriteLine("Es trat beim Deserializieren beim laden des MandantenIndex auf! Die übergebene Defaultcollection wird daher neu geschrieben! "+
								"Fehler: \n\n"+ xListener.LastExceptionInfo.Message);
						}
					    else
					    {
					        subListener.AddExceptionInfo(xListener.LastExceptionInfo);
					    }
					}
					mandantenDirectoryName = string.Empty;
				}

				// A found name is cached by Mandant ID here, inside the transaction, before any
				// caller has checked the listener.
				if (mandantenDirectoryName!=null && mandantenDirectoryName != "")
				{
					_htMandantenDirectoryNameByID[yMandanten.ID] = mandantenDirectoryName;
				}
			}
			catch(Exception ex)
			{
				yListener.NewSubListener("LookForMandantenDirectoryName").AddExceptionInfo(new ExceptionInfo(ex));
			}

			return mandantenDirectoryName;
			
		}

		/// <summary>
		/// Serializable worker around the transactional creation, so the read, scan and write of
		/// the Mandanten index run in one transaction.
		/// </summary>
		private string CreateNewMandantenDirectoryName(Guid ySessionId,MandantenInfo yMandanten,ExceptionListener yListener,IInfoStore yInfoStore)
		{
			SqlWorkerCreateNewMandantenDirectoryName worker = new SqlWorkerCreateNewMandantenDirectoryName(ySessionId,
				yMandanten, yInfoStore, yInfoStore.TransactionManager,this);
			if (worker.DoWork(yListener))
			{
				return worker.WorkerReturnWert;
			}
			return "";
		}

		/// <summary>
		/// Transactional Mandant creation, using the same tolerated load errors and the same ".1"
		/// suffix rule as for application infos; for example, Main held by another ID gives Main.1.
		/// </summary>
		private string CreateNewMandantenDirectoryName(Guid ySessionId,MandantenInfo yMandanten,TransactionProvider yTransactionProvider,ExceptionListener yListener,IInfoStore yInfoStore)
		{
			string mandantenDirectoryName = string.Empty;
			// A free-standing listener: tolerated errors never reach the caller and need no
			// removal.
			ExceptionListener subListener = new ExceptionListener("LoadMandantenIndex");
			try
			{
				InfoSettingsCollection mandantenIndex = LoadMandantIndex(subListener,yTransactionProvider,yInfoStore);
				if (subListener.LastExceptionInfo == null || subListener.ContainsExceptionInfosForExceptionTypes(new Type[] {typeof(InfoNodeNoContentException),
					typeof(InfoNodeNotFoundException),typeof(InfoNodeDeserializationException)}))
				{
					bool scanning = false;
					bool create = false;
					bool exists = false;
					string newMandantDirectoryBaseName = yMandanten.Name.Trim();
					// The scan ends in one of two ways. On an entry carrying this Mandant's ID,
					// that stored name is reused and nothing is written. When no entry matches the
					// candidate, the candidate is added as a new entry.
					while (!scanning)
					{
						bool foundInIndex = false;
						foreach(DictionaryEntry entry in mandantenIndex.Table)
						{
							if (entry.Value is string && ((string)entry.Value).ToUpper() == newMandantDirectoryBaseName.ToUpper())
							{
								foundInIndex = true;

								if ((entry.Key is Guid && ((Guid) entry.Key) == yMandanten.ID) ||
									(entry.Key is string && (string) entry.Key == yMandanten.ID.ToString()))
								{
									mandantenDirectoryName = (string)entry.Value;
									exists = true;
									break;
								}
								else
								{
									newMandantDirectoryBaseName += ".1";
									break;
								}
							}
						}
						if (!foundInIndex)
						{
							create=true;
							scanning = true;
						}
						if (exists)
						{
							scanning = true;
						}
					}
					if (create)
					{
						// Keyed by the ID's text, so that LookForMandantenDirectoryName finds it
						// on a later call; the index is written back with yListener passed for
						// errors.
						mandantenIndex.Add(yMandanten.ID.ToString(),newMandantDirectoryBaseName);
						mandantenDirectoryName = newMandantDirectoryBaseName;
						yInfoStore.SetInfo(_configurationRoot+_organizationsRelative+_mandantenRelative,mandantenIndex,ySessionId,yListener,yTransactionProvider);
					}
				}
				else
				{
					// Only the last exception info is copied; any earlier ones in the
					// free-standing listener are dropped with it.
					yListener.AddExceptionInfo(subListener.LastExceptionInfo);
				}
			}
			catch(Exception ex)
			{
				yListener.NewSubListener("CreateNewMandantenDirectory").AddExceptionInfo(new ExceptionInfo(ex));
			}
			return mandantenDirectoryName;
		}

		#endregion

		#region Workstation
		
		/// <summary>
		/// Same retry pattern as for Mandanten: up to four attempts, a 100 ms sleep after each
		/// failure, and per-attempt listeners that are discarded. yWorkstationsPath selects which
		/// workstation index is read and written.
		/// </summary>
		private string GetWorkstationDirectoryName(Guid ySessionId,InfoNodePath yWorkstationsPath,WorkstationInfo yWorkstation,IInfoStore yInfoStore)
		{
			string workstationDirectoryName = string.Empty;
			for (int i=0;i<=3;i++)
			{
				ExceptionListener listener = new ExceptionListener("GetWorkstationDirectoryName"+i.ToString());
				workstationDirectoryName = InternGetWorkstationDirectoryName(ySessionId,yWorkstationsPath,yWorkstation,listener,yInfoStore);
				if (listener.LastExceptionInfo == null && workstationDirectoryName!=string.Empty)
				{
					break;
				}
				else
				{
					workstationDirectoryName = string.Empty;
					Thread.Sleep(100);
				}
			}
			return workstationDirectoryName;
		}

		private string InternGetWorkstationDirectoryName(Guid ySessionId,InfoNodePath yWorkstationsPath,WorkstationInfo yWorkstation,ExceptionListener yListener,IInfoStore yInfoStore)
		{
			// The cache key is the index path together with the workstation ID, so a name resolved
			// in one index is reused only for that same index.
			string workstationDirectoryName = _htWorkstationDirectoryNameByID[yWorkstationsPath + yWorkstation.ID.ToString()] as string;
			if (workstationDirectoryName == null || workstationDirectoryName == "")
			{
				// Lookup runs first, and creation only when the lookup succeeded without finding a
				// name. Non-empty names, found or created, are then cached under the same
				// path-plus-ID key.
				ExceptionListener subListener = yListener.NewSubListener("InternGetWorkstationDirectoryName");
				workstationDirectoryName = LookForWorkstationDirectoryName(yWorkstationsPath,yWorkstation,subListener,yInfoStore);
				if (subListener.LastExceptionInfo != null)
				{
					workstationDirectoryName = string.Empty;
				}
				else if (workstationDirectoryName == string.Empty)
				{
					workstationDirectoryName = CreateNewWorkstationDirectoryName(ySessionId,yWorkstationsPath,yWorkstation,subListener,yInfoStore);
					if (subListener.LastExceptionInfo != null)
					{
						workstationDirectoryName = string.Empty;
					}
				}
				if (workstationDirectoryName != string.Empty)
				{
					_htWorkstationDirectoryNameByID[yWorkstationsPath + yWorkstation.ID.ToString()] = workstationDirectoryName;
				}
			}
			return workstationDirectoryName;
		}

		/// <summary>
		/// Reads the workstation index at the given path. On error it returns an empty collection
		/// and records the error in a sub-listener made from yListener.
		/// </summary>
		private InfoSettingsCollection LoadWorkstationsIndex(InfoNodePath yWorkStationsPath,ExceptionListener yListener,TransactionProvider yTransactionProvider,IInfoStore yInfoStore)
		{
			ExceptionListener subListener = yListener.NewSubListener("LoadWorkstationIndex");
			InfoSettingsCollection defaultCollection = new InfoSettingsCollection();
			InfoSettingsCollection orgCollection = yInfoStore.GetInfo(yWorkStationsPath,defaultCollection,subListener,yTransactionProvider);
			if (subListener.LastExceptionInfo != null)
			{
				orgCollection = defaultCollection;
			}
			return orgCollection;
		}

		/// <summary>
		/// ReadCommitted worker around the transactional workstation lookup; returns an empty
		/// string when the worker reports failure.
		/// </summary>
		private string LookForWorkstationDirectoryName(InfoNodePath yWorkstationsPath,WorkstationInfo yWorkstation,ExceptionListener yListener,IInfoStore yInfoStore)
		{
			SqlWorkerLookForWorkstationDirectoryName worker = new SqlWorkerLookForWorkstationDirectoryName(yWorkstationsPath,yWorkstation,
				yInfoStore, yInfoStore.TransactionManager,this);
			if (worker.DoWork(yListener))
			{
				return worker.WorkerReturnWert;
			}
			return "";
		}

		/// <summary>
		/// Transactional workstation lookup, handling load errors like the Mandant lookup: a
		/// missing or empty index gives an empty name silently, an unreadable one is logged, and
		/// other errors are copied to a sub-listener. Unlike the Mandant lookup, it does not fill
		/// the cache.
		/// </summary>
		private string LookForWorkstationDirectoryName(InfoNodePath yWorkstationsPath,WorkstationInfo yWorkstation,TransactionProvider yTransactionProvider,ExceptionListener yListener,IInfoStore yInfoStore)
		{
			string workstationDirectoryName = string.Empty;
			ExceptionListener subListener = yListener.NewSubListener("LookForWorkstationDirectoryName");
			ExceptionListener xListener = new ExceptionListener("InternLookForWorkstationDirectoryName");
			try
			{
				InfoSettingsCollection workstationIndex = LoadWorkstationsIndex(yWorkstationsPath,xListener,yTransactionProvider,yInfoStore);
				if (xListener.LastExceptionInfo == null)
				{
					string workstationId = yWorkstation.ID.ToString();
					object result = workstationIndex[workstationId,null];
					if (result is string)
					{
						workstationDirectoryName = (string) result;
					}
					else
					{
						workstationDirectoryName = string.Empty;
					}
				}
				else
				{
                    if (!xListener.LastExceptionInfo.TypeName.Equals(typeof(InfoNodeNoContentException).FullName) &&
						!xListener.LastExceptionInfo.TypeName.Equals(typeof(InfoNodeNotFoundException).FullName))
					{
						if (xListener.LastExceptionInfo.TypeName.Equals(typeof(InfoNodeDeserializationException).FullName))
						{
							DebugLog.WriteLine("Es trat beim Deserializieren beim laden des WorkstationIndex auf! Die übergebene Defaultcollection wird daher neu geschrieben! "+
								"Fehler: \n\n"+xListener.LastExceptionInfo.Message);
						}
					    else
					    {
					        subListener.AddExceptionInfo(xListener.LastExceptionInfo);
					    }
					}
					workstationDirectoryName = string.Empty;
				}
			}
			catch(Exception ex)
			{
				yListener.NewSubListener("LookForWorkstationDirectoryName").AddExceptionInfo(new ExceptionInfo(ex));
			}
			return workstationDirectoryName;
		}

		/// <summary>
		/// Serializable worker around the transactional workstation creation, keeping the index
		/// read, the candidate search and the write in one transaction.
		/// </summary>
		private string CreateNewWorkstationDirectoryName(Guid ySessionId,InfoNodePath yWorkstationsPath,WorkstationInfo yWorkstation,ExceptionListener yListener,IInfoStore yInfoStore)
		{
			SqlWorkerCreateNewWorkstationDirectoryName worker = new SqlWorkerCreateNewWorkstationDirectoryName(ySessionId,
				yWorkstationsPath,yWorkstation,yInfoStore, yInfoStore.TransactionManager,this);
			if (worker.DoWork(yListener))
			{
				return worker.WorkerReturnWert;
			}
			return "";
		}

		/// <summary>
		/// Transactional workstation creation. The tolerated load errors are the same three as for
		/// the other kinds; any other error's last exception info is copied to yListener.
		/// </summary>
		private string CreateNewWorkstationDirectoryName(Guid ySessionId,InfoNodePath yWorkstationsPath,WorkstationInfo yWorkstation,TransactionProvider yTransactionProvider,ExceptionListener yListener,IInfoStore yInfoStore)
		{
			string workstationDirectoryName = string.Empty;
			ExceptionListener subListener = new ExceptionListener("LoadWorkstationIndex");
			try
			{
				InfoSettingsCollection workstationIndex = LoadWorkstationsIndex(yWorkstationsPath,subListener,yTransactionProvider,yInfoStore);
				if (subListener.LastExceptionInfo == null || subListener.ContainsExceptionInfosForExceptionTypes(new Type[] {typeof(InfoNodeNoContentException),
					typeof(InfoNodeNotFoundException),typeof(InfoNodeDeserializationException)}))
				{
					// An entry of this workstation's own ID, written by a creator that ran before, gives
					// its name again; the scan and the new entry are skipped then.
					string ownWorkstationDirectoryName = workstationIndex[yWorkstation.ID.ToString(),null] as string;
					bool scanning = ownWorkstationDirectoryName != null;
					int number = 0;
					string newWorkstationDirectoryBaseName = string.Empty;
					// Candidates are the trimmed name followed by a counter, with no counter for
					// 0; the first candidate that matches no stored name case-insensitively is
					// taken. For example, the name PC with stored names PC and pc1 tries PC, then
					// PC1, and picks PC2. Ownership of a matching entry is not checked here,
					// because this ID's own entry was handled before the loop.
					while (!scanning)
					{
						string strNumber = number.ToString();
						if (number == 0)
						{
							strNumber = string.Empty;
						}
						newWorkstationDirectoryBaseName = yWorkstation.Name.Trim()+strNumber;
						object foundInIndex = null;
						foreach(DictionaryEntry entry in workstationIndex.Table)
						{
							if (entry.Value is string && ((string)entry.Value).ToUpper().Equals(newWorkstationDirectoryBaseName.ToUpper()))
							{
								foundInIndex = entry.Value;
								break;
							}
						}
						if (foundInIndex != null)
						{
							number++;
						}
						else
						{
							scanning = true;
						}
					}
					if (ownWorkstationDirectoryName != null)
					{
						workstationDirectoryName = ownWorkstationDirectoryName;
					}
					else
					{
						// Keyed by the ID's text, the key the lookup reads; the whole index is
						// written back to the same path.
						workstationIndex.Add(yWorkstation.ID.ToString(),newWorkstationDirectoryBaseName);
						workstationDirectoryName = newWorkstationDirectoryBaseName;
						yInfoStore.SetInfo(yWorkstationsPath,workstationIndex,ySessionId,yListener,yTransactionProvider);
					}
				}
				else
				{
					yListener.AddExceptionInfo(subListener.LastExceptionInfo);
				}
			}
			catch(Exception ex)
			{
				yListener.NewSubListener("CreateNewWorkstationDirectoryName").AddExceptionInfo(new ExceptionInfo(ex));
			}
			return workstationDirectoryName;
		}

		#endregion region

		#region WorkerClasses

		/// <summary>
		/// Runs CreateNewWorkstationDirectoryName in a transaction from the given
		/// TransactionManager at Serializable isolation. It holds the call's arguments in fields
		/// and its result in WorkerReturnWert.
		/// </summary>
		private class SqlWorkerCreateNewWorkstationDirectoryName:SqlWorkerBase
		{
			private Guid _ySessionId;
			private InfoNodePath _yWorkstationsPath;
			private WorkstationInfo _yWorkstation;
			private IInfoStore _yInfoStore;
			private string _workerReturnWert;
			private ConfigurationPathTeller _parentManager;
			
			public SqlWorkerCreateNewWorkstationDirectoryName(Guid yySessionId,InfoNodePath yyWorkstationsPath,WorkstationInfo yyWorkstation,IInfoStore yyInfoStore,TransactionManager yTMan,ConfigurationPathTeller yParentManager):base(yTMan)
			{
				_ySessionId = yySessionId;
				_yWorkstationsPath = yyWorkstationsPath;
				_yWorkstation = yyWorkstation;
				_yInfoStore = yyInfoStore;
				_parentManager = yParentManager;
			}
			
			public override IsolationLevel IsolationLevelToTake
			{
				get{return IsolationLevel.Serializable;}
			}
			
			public string WorkerReturnWert
			{
				get{return _workerReturnWert;}
			}

			/// <summary>
			/// Receives the transaction's provider and passes it to the outer class's transactional
			/// overload. Success means its own sub-listener caught no exceptions; callers read
			/// WorkerReturnWert only after a true result.
			/// </summary>
			public override bool DoWork(TransactionProvider yTProvider,ExceptionListener yListener)
			{
				ExceptionListener subListener = yListener.NewSubListener("SqlWorkerCreateNewWorkstationDirectoryName");
				_workerReturnWert = _parentManager.CreateNewWorkstationDirectoryName(_ySessionId,_yWorkstationsPath,_yWorkstation,yTProvider,subListener,_yInfoStore);
				return !subListener.HasCatchedExceptions;
			}
		}

		/// <summary>
		/// Lookup counterpart at ReadCommitted isolation; its call only reads the index.
		/// </summary>
		private class SqlWorkerLookForWorkstationDirectoryName:SqlWorkerBase
		{
			private InfoNodePath _yWorkstationsPath;
			private WorkstationInfo _yWorkstation;
			private IInfoStore _yInfoStore;
			private string _workerReturnWert;
			private ConfigurationPathTeller _parentManager;
			
			public SqlWorkerLookForWorkstationDirectoryName(InfoNodePath yyWorkstationsPath,WorkstationInfo yyWorkstation,IInfoStore yyInfoStore,TransactionManager yTMan,ConfigurationPathTeller yParentManager):base(yTMan)
			{
				_yWorkstationsPath = yyWorkstationsPath;
				_yWorkstation = yyWorkstation;
				_yInfoStore = yyInfoStore;
				_parentManager = yParentManager;
			}
			
			public override IsolationLevel IsolationLevelToTake
			{
				get{return IsolationLevel.ReadCommitted;}
			}

			public string WorkerReturnWert
			{
				get{return _workerReturnWert;}
			}
		
			/// <summary>
			/// The stored name may be empty even when this returns true; that combination means the
			/// index holds no entry for the workstation, which is what lets the caller go on to
			/// create one.
			/// </summary>
			public override bool DoWork(TransactionProvider yTProvider,ExceptionListener yListener)
			{
				ExceptionListener subListener = yListener.NewSubListener("SqlWorkerLookForWorkstationDirectoryName");
				_workerReturnWert = _parentManager.LookForWorkstationDirectoryName(_yWorkstationsPath,_yWorkstation,yTProvider,subListener,_yInfoStore);
				return !subListener.HasCatchedExceptions;
			}
		}

		/// <summary>
		/// Serializable transaction around CreateNewMandantenDirectoryName; its result is read
		/// through WorkerReturnWert.
		/// </summary>
		private class SqlWorkerCreateNewMandantenDirectoryName:SqlWorkerBase
		{
			private Guid _ySessionId;
			private MandantenInfo _yMandanten;
			private IInfoStore _yInfoStore;
			private string _workerReturnWert;
			private ConfigurationPathTeller _parentManager;
			
			public SqlWorkerCreateNewMandantenDirectoryName(Guid yySessionId,MandantenInfo yyMandanten,IInfoStore yyInfoStore,TransactionManager yTMan,ConfigurationPathTeller yParentManager):base(yTMan)
			{
				_ySessionId = yySessionId;
				_yMandanten = yyMandanten;
				_yInfoStore = yyInfoStore;
				_parentManager = yParentManager;
			}
			
			public override IsolationLevel IsolationLevelToTake
			{
				get{return IsolationLevel.Serializable;}
			}
			
			public string WorkerReturnWert
			{
				get{return _workerReturnWert;}
			}

			public override bool DoWork(TransactionProvider yTProvider,ExceptionListener yListener)
			{
				// Success is judged only by this worker's sub-listener, so errors recorded
				// elsewhere do not change the result.
				ExceptionListener subListener = yListener.NewSubListener("SqlWorkerCreateNewMandantenDirectoryName");
				_workerReturnWert = _parentManager.CreateNewMandantenDirectoryName(_ySessionId,_yMandanten,yTProvider,subListener,_yInfoStore);
				return !subListener.HasCatchedExceptions;
			}
		}

		/// <summary>
		/// ReadCommitted transaction around LookForMandantenDirectoryName; the Mandant cache is
		/// filled inside that call.
		/// </summary>
		private class SqlWorkerLookForMandantenDirectoryName:SqlWorkerBase
		{
			private MandantenInfo _yMandanten;
			private IInfoStore _yInfoStore;
			private string _workerReturnWert;
			private ConfigurationPathTeller _parentManager;
			
			public SqlWorkerLookForMandantenDirectoryName(MandantenInfo yyMandanten,IInfoStore yyInfoStore,TransactionManager yTMan,ConfigurationPathTeller yParentManager):base(yTMan)
			{
				_yMandanten = yyMandanten;
				_yInfoStore = yyInfoStore;
				_parentManager = yParentManager;
			}
			
			public override IsolationLevel IsolationLevelToTake
			{
				get{return IsolationLevel.ReadCommitted;}
			}

			public string WorkerReturnWert
			{
				get{return _workerReturnWert;}
			}
		
			public override bool DoWork(TransactionProvider yTProvider,ExceptionListener yListener)
			{
				ExceptionListener subListener = yListener.NewSubListener("SqlWorkerLookForMandantenDirectoryName");
				_workerReturnWert = _parentManager.LookForMandantenDirectoryName(_yMandanten,yTProvider,subListener,_yInfoStore);
				return !subListener.HasCatchedExceptions;
			}
		}

		/// <summary>
		/// Serializable transaction around CreateNewApplicationInfoDirectoryName, covering the
		/// index read, the ".1" name scan and the write-back.
		/// </summary>
		private class SqlWorkerCreateNewApplicationInfoDirectoryName:SqlWorkerBase
		{
			private Guid _ySessionId;
			private ApplicationInfo _yApplicationInfo;
			private IInfoStore _yInfoStore;
			private string _workerReturnWert;
			private ConfigurationPathTeller _parentManager;
			
			public SqlWorkerCreateNewApplicationInfoDirectoryName(Guid yySessionId,ApplicationInfo yyApplicationInfo,IInfoStore yyInfoStore,TransactionManager yTMan,ConfigurationPathTeller yParentManager):base(yTMan)
			{
				_ySessionId = yySessionId;
				_yApplicationInfo = yyApplicationInfo;
				_yInfoStore = yyInfoStore;
				_parentManager = yParentManager;
			}
			
			public override IsolationLevel IsolationLevelToTake
			{
				get{return IsolationLevel.Serializable;}
			}
			
			public string WorkerReturnWert
			{
				get{return _workerReturnWert;}
			}

			public override bool DoWork(TransactionProvider yTProvider,ExceptionListener yListener)
			{
				ExceptionListener subListener = yListener.NewSubListener("SqlWorkerCreateNewApplicationInfoDirectoryName");
				_workerReturnWert = _parentManager.CreateNewApplicationInfoDirectoryName(_ySessionId,_yApplicationInfo,yTProvider,subListener,_yInfoStore);
				return !subListener.HasCatchedExceptions;
			}
		}

		/// <summary>
		/// ReadCommitted transaction around LookForApplicationInfoDirectoryName. An empty
		/// WorkerReturnWert with a true result means "not found".
		/// </summary>
		private class SqlWorkerLookForApplicationInfoDirectoryName:SqlWorkerBase
		{
			private ApplicationInfo _yApplicationInfo;
			private IInfoStore _yInfoStore;
			private string _workerReturnWert;
			private ConfigurationPathTeller _parentManager;
			
			public SqlWorkerLookForApplicationInfoDirectoryName(ApplicationInfo yyApplicationInfo,IInfoStore yyInfoStore,TransactionManager yTMan,ConfigurationPathTeller yParentManager):base(yTMan)
			{
				_yApplicationInfo = yyApplicationInfo;
				_yInfoStore = yyInfoStore;
				_parentManager = yParentManager;
			}
			
			public override IsolationLevel IsolationLevelToTake
			{
				get{return IsolationLevel.ReadCommitted;}
			}

			public string WorkerReturnWert
			{
				get{return _workerReturnWert;}
			}
		
			public override bool DoWork(TransactionProvider yTProvider,ExceptionListener yListener)
			{
				ExceptionListener subListener = yListener.NewSubListener("SqlWorkerLookForApplicationInfoDirectoryName");
				_workerReturnWert = _parentManager.LookForApplicationInfoDirectoryName(_yApplicationInfo,yTProvider,subListener,_yInfoStore);
				return !subListener.HasCatchedExceptions;
			}
		}
		#endregion

		#region Defines
		/// <summary>
		/// Root of every configuration path. As a verbatim string it holds two leading backslashes,
		/// while each relative segment below starts with one. Static fields are initialized before
		/// any constructor of the class runs, so every constructor can combine them.
		/// </summary>
		static InfoNodePath _configurationRoot = new InfoNodePath(@"\\Configuration");
		static InfoNodePath _ApplicationInfosRelative = new InfoNodePath(@"\ApplicationInfos");
		static InfoNodePath _commonRelative = new InfoNodePath(@"\Common");
		static InfoNodePath _organizationsRelative = new InfoNodePath(@"\Organizations");
		/// <summary>
		/// The default workstation node shared by all Mandanten, used only by the
		/// Mandant-and-workstation constructor.
		/// </summary>
		static InfoNodePath _defaultWorkstationsDefaultRelative = new InfoNodePath(@"\Default\Workstations\Default");
		static InfoNodePath _defaultRelative = new InfoNodePath(@"\Default");
		static InfoNodePath _mandantenRelative = new InfoNodePath(@"\Mandanten");
		static InfoNodePath _workstationsRelative = new InfoNodePath(@"\Workstations");
		/// <summary>
		/// Parent of the per-unit directories named by Guid and of their shared \Default node.
		/// </summary>
		static InfoNodePath _organizationalUnitsRelative = new InfoNodePath(@"\OrganizationalUnits");
		#endregion
	}
	#endregion
}
