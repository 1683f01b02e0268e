using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Threading;

using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC.Common.SQL;
using CALNETEC.Update.Data;
using CALNETEC.Update.Pool;
using CALNETEC.Update.Pool.Data;
using CALNETEC.Update.Shared;

namespace CALNETEC.Update
{
	/// <summary>
	/// Verwaltet die Updates der Datenbanken einer CoreAdmin-Umgebung; die Umgebung (ICoreAdminEnvironment) reicht ihn weiter.
	/// Die Update-Definitionen liegen in der Main-DB (UpdateDataManager), die Updates selbst in den Assemblies des
	/// UpdatePools, die ein PoolAssemblyInfoManager in einer eigenen AppDomain untersucht.
	/// </summary>
	public class UpdateManager : MarshalByRefObject, IAssemblyImageProviderProvider, IPoolAssemblyInfoManagerProvider
	{
		private static DebugLog.LogChannel _logChannel = DebugLog.LogChannel.GetLogChannel("UpdateManager");

		/// <summary>
		/// Abstand, in dem das automatische Katalogisieren prüft, ob sich der Pool geändert hat
		/// </summary>
		private static int _autoCatalogIntervalInMinutes = 1;

		private string _mainDBUniqueName;
		private SqlServerConnectionData _mainDBConnectionData;
		private INamedDBConnectionManager _dbcManager;
		private string _updatePoolDirectory;
		private ITempDirProvider _tempDirProvider;
		private IUpdateEventLogSink _eventLogSink;
		private UpdateDataManager _dataManager;

		private AppDomain _appDomainUpdatePoolManager = null;
		private PoolAssemblyInfoManager _pxyUpdatePoolManager = null;

		private Timer _autoCatalogTimer = null;
		private DateTime _lastCatalogTime = DateTime.MinValue;
		private object _catalogLock = new object();

		/// <summary>
		/// je Datenbank (Schlüssel in Großbuchstaben) der Alias bzw. die Liste der Kurznamen der gebrauchten Assemblies
		/// </summary>
		private Hashtable _htAliasByDB = new Hashtable();
		private Hashtable _htNeededAssembliesByDB = new Hashtable();

		/// <summary>
		/// Datenbanken (Schlüssel in Großbuchstaben), für die gerade PerformUpdateForDB läuft
		/// </summary>
		private Hashtable _htRunningDBs = new Hashtable();
		private object _syncRoot = new object();

		/// <summary>
		/// benannte Erweiterungen der Update-Umgebung (z.B. die CoreAdmin-Umgebung), Schlüssel ist der Name
		/// </summary>
		private Hashtable _htNamedExtensions = new Hashtable();

		public UpdateManager(string yMainDBUniqueName, INamedDBConnectionManager yNDBCManager, string yUpdatePoolDirectory, ITempDirProvider yTempDirProvider, IUpdateEventLogSink yEventLogSink)
		{
			_mainDBUniqueName = yMainDBUniqueName;
			_dbcManager = yNDBCManager;
			_updatePoolDirectory = yUpdatePoolDirectory;
			_tempDirProvider = yTempDirProvider;
			_eventLogSink = yEventLogSink;
			_mainDBConnectionData = yNDBCManager.GetDBConnectionData(yMainDBUniqueName);
			_dataManager = new UpdateDataManager(_mainDBConnectionData, yNDBCManager);
		}

		/// <summary>
		/// Hinterlegt eine benannte Erweiterung der Update-Umgebung; ein neuer Wert unter demselben Namen ersetzt den alten.
		/// </summary>
		public void AddNamedUpdateEnvironmentExtension(string yName, object yExtension)
		{
			lock (_syncRoot)
			{
				_htNamedExtensions[yName] = yExtension;
			}
		}

		/// <summary>
		/// Verwaltung der Update-Definitionen in der Main-DB
		/// </summary>
		public UpdateDataManager DataManager
		{
			get
			{
				return _dataManager;
			}
		}

		/// <summary>
		/// Kurznamen aller Assemblies im UpdatePool
		/// </summary>
		public string[] AssemblyNames
		{
			get
			{
				return PxyUpdatePoolManager.GetAssemblyNamesInPool();
			}
		}

		public ModuleDefinitionAttribute[] GetModuleDefinitionsInAssembly(string yAssemblyShortName)
		{
			return GetAssemblyAttributes<ModuleDefinitionAttribute>(yAssemblyShortName);
		}

		public KeyProviderDefinitionAttribute[] GetKeyProvideDefinitions(string yAssemblyShortName)
		{
			return GetAssemblyAttributes<KeyProviderDefinitionAttribute>(yAssemblyShortName);
		}

		public PossibleClientAttribute[] GetPossibleClientAttributesInAssembly(string yAssemblyShortName)
		{
			return GetAssemblyAttributes<PossibleClientAttribute>(yAssemblyShortName);
		}

		/// <summary>
		/// Die Assembly-Attribute vom Typ T der Assembly im Pool, gelesen in der AppDomain des PoolAssemblyInfoManagers
		/// </summary>
		private T[] GetAssemblyAttributes<T>(string yAssemblyShortName) where T : Attribute
		{
			object[] attributes = PxyUpdatePoolManager.GetAssemblyAttributes(yAssemblyShortName, typeof(T));
			T[] ret = new T[attributes.Length];
			Array.Copy(attributes, ret, attributes.Length);
			return ret;
		}

		/// <summary>
		/// Liefert die Images der Assemblies des UpdatePools (z.B. für die Aktionen der Zeitpläne)
		/// </summary>
		public IAssemblyImageProvider AssemblyImageProvider
		{
			get
			{
				return new PoolAssemblyImageProvider(_updatePoolDirectory);
			}
		}

		/// <summary>
		/// Images und Versionen der Assemblies im UpdatePool (.dll vor .exe); mit yTakeLongName nur, wenn die
		/// Version der Datei der im Namen verlangten gleicht.
		/// </summary>
		private class PoolAssemblyImageProvider : MarshalByRefObject, IAssemblyImageProvider
		{
			private string _poolDirectory;

			public PoolAssemblyImageProvider(string yPoolDirectory)
			{
				_poolDirectory = yPoolDirectory;
			}

			private string GetPath(string yAssemblyName, bool yTakeLongName)
			{
				AssemblyName wanted = new AssemblyName(yAssemblyName);
				foreach (string ext in new string[] { ".dll", ".exe" })
				{
					string path = Path.Combine(_poolDirectory, wanted.Name + ext);
					if (File.Exists(path))
					{
						if (yTakeLongName && wanted.Version != null && AssemblyName.GetAssemblyName(path).Version != wanted.Version)
							return null;
						return path;
					}
				}
				return null;
			}

			public byte[] GetImage(string yAppDomainName, string yAssemblyName, bool yTakeLongName)
			{
				string path = GetPath(yAssemblyName, yTakeLongName);
				return path == null ? null : File.ReadAllBytes(path);
			}

			public Version GetVersion(string yAppDomainName, string yAssemblyName, bool yTakeLongName)
			{
				string path = GetPath(yAssemblyName, yTakeLongName);
				return path == null ? null : AssemblyName.GetAssemblyName(path).Version;
			}
		}

		/// <summary>
		/// Startet den PoolAssemblyInfoManager, der den UpdatePool überwacht (falls er noch nicht läuft), prüft die
		/// Struktur der Main-DB und führt dort die Updates der in ihr gebrauchten Assemblies aus (SetAssembliesNeededInDB).
		/// </summary>
		public void StartActiveComponentsAndCheckMainDBStructure()
		{
			lock (_syncRoot)
			{
				if (_pxyUpdatePoolManager == null)
				{
					InitUpdatePoolManager();
				}
			}
			UpdateManagerStructureChecker.CheckDatabaseStructureMainDB(_mainDBConnectionData);
			PerformUpdateForDB(_mainDBUniqueName);
		}

		/// <summary>
		/// Startet das automatische Katalogisieren: sofort und danach jedesmal, wenn sich der Pool geändert hat, werden die
		/// Updates aller Assemblies des Pools in die Main-DB eingetragen. Ein weiterer Aufruf startet nichts Neues.
		/// </summary>
		public void StartAutoCatalog()
		{
			lock (_syncRoot)
			{
				if (_autoCatalogTimer == null)
				{
					TimeSpan interval = TimeSpan.FromMinutes(_autoCatalogIntervalInMinutes);
					_autoCatalogTimer = new Timer(new TimerCallback(AutoCatalogTimerElapsed), null, TimeSpan.Zero, interval);
				}
			}
		}

		/// <summary>
		/// Trägt die Assemblies als in der Datenbank gebraucht ein (zu den schon eingetragenen hinzu); ihre Updates und die
		/// der Pool-Assemblies, die sie brauchen, werden katalogisiert und von PerformUpdateForDB ausgeführt.
		/// </summary>
		/// <param name="yAliasName">Alias der Datenbank, über den Updates mit DatabaseAlias ausgewählt werden</param>
		public void SetAssembliesNeededInDB(string yAliasName, string yDBUniqueName, string[] yAssemblyNames)
		{
			CatalogAssemblies(PxyUpdatePoolManager.GetNeededAssembliesForAssembly(yAssemblyNames).AssemblyShortNames);

			string key = yDBUniqueName.ToUpper();
			lock (_syncRoot)
			{
				_htAliasByDB[key] = yAliasName;
				ArrayList alNeeded = (ArrayList) _htNeededAssembliesByDB[key];
				if (alNeeded == null)
				{
					alNeeded = new ArrayList();
					_htNeededAssembliesByDB[key] = alNeeded;
				}
				foreach (string aAssemblyName in yAssemblyNames)
				{
					if (!alNeeded.Contains(aAssemblyName))
					{
						alNeeded.Add(aAssemblyName);
					}
				}
			}
		}

		/// <summary>
		/// Führt in der Datenbank die Updates der dort gebrauchten Assemblies aus, die dort noch nie gelaufen oder noch
		/// notwendig (Necessary) sind, dazu jedes dort als notwendig markierte Update. Ein Update läuft erst, wenn seine
		/// benötigten Updates und die Updates seines Moduls mit kleinerer FolgeNr dort OK sind; die übrigen kommen mit
		/// Status Necessary ins Ergebnis. Läuft für die Datenbank schon ein Aufruf, wird nichts ausgeführt.
		/// </summary>
		public UpdateJobPerformResult PerformUpdateForDB(string yDBUniqueName)
		{
			string key = yDBUniqueName.ToUpper();
			lock (_syncRoot)
			{
				if (_htRunningDBs.ContainsKey(key))
				{
					return new UpdateJobPerformResult(true);
				}
				_htRunningDBs[key] = null;
			}

			UpdateJobPerformResult ret = new UpdateJobPerformResult(false);
			Hashtable htPaths = new Hashtable();
			ResolveEventHandler resolver = delegate(object sender, ResolveEventArgs args) { return ResolvePoolAssembly(htPaths, args); };
			AppDomain.CurrentDomain.AssemblyResolve += resolver;
			try
			{
				SqlServerConnectionData aConnectionData = _dbcManager.GetDBConnectionData(yDBUniqueName);
				if (aConnectionData == null)
				{
					ret.Messages = string.Format("Die Datenbank {0} ist nicht bekannt, es wurden keine Updates ausgeführt.", yDBUniqueName);
					_eventLogSink.WriteErrorEntry(yDBUniqueName, ret.Messages);
					return ret;
				}

				_dataManager.Init(yDBUniqueName);
				// Ohne gelesenen Status der Datenbank liefen auch schon durchgeführte Updates erneut
				if (_dataManager.CacheDirty(yDBUniqueName) && _dataManager.GetUpdateIDs().Length > 0)
				{
					ret.Messages = string.Format("Der Update-Status der Datenbank {0} konnte nicht gelesen werden, es wurden keine Updates ausgeführt.", yDBUniqueName);
					_eventLogSink.WriteErrorEntry(yDBUniqueName, ret.Messages);
					return ret;
				}

				string alias;
				string[] aAssemblyNames;
				lock (_syncRoot)
				{
					alias = (string) _htAliasByDB[key];
					ArrayList alNeeded = (ArrayList) _htNeededAssembliesByDB[key];
					aAssemblyNames = alNeeded == null ? new string[0] : (string[]) alNeeded.ToArray(typeof(string));
				}

				UpdateInfoCollection toPerform = new UpdateInfoCollection();
				if (aAssemblyNames.Length > 0)
				{
					PoolAssemblyInfoCollection needed = PxyUpdatePoolManager.GetNeededAssembliesForAssembly(aAssemblyNames);
					foreach (PoolAssemblyInfo aPoolInfo in needed)
					{
						htPaths[aPoolInfo.AssemblyShortName.ToUpper()] = aPoolInfo.FullPath;
					}
					foreach (UpdateInfo aUpdateInfo in _dataManager.GetUpdateInfosForAssemblies(alias, needed.AssemblyShortNames))
					{
						UpdateSuccessInfo aSuccess = aUpdateInfo.Success[yDBUniqueName];
						if ((aSuccess == null) || (aSuccess.Status == UpdateSuccessStatus.Necessary))
						{
							toPerform.AddUnique(aUpdateInfo);
						}
					}
				}
				foreach (Guid aUpdateId in _dataManager.GetUpdateIDs())
				{
					UpdateInfo aUpdateInfo = _dataManager.GetUpdateInfo(aUpdateId);
					UpdateSuccessInfo aSuccess = aUpdateInfo == null ? null : aUpdateInfo.Success[yDBUniqueName];
					if ((aSuccess != null) && (aSuccess.Status == UpdateSuccessStatus.Necessary))
					{
						toPerform.AddUnique(aUpdateInfo);
					}
				}

				UpdateEnvironment environment = new UpdateEnvironment(yDBUniqueName, aConnectionData);
				ArrayList alPending = new ArrayList(UpdateInfoKeepModulIdOrderAndSortByFolgeNrComparer.SortCollectionByFolgeNrKeepModulOrderAndReturnAsArray(toPerform));
				// So lange durchgehen, bis ein Durchgang kein Update mehr ausführen konnte
				bool performed = true;
				while (performed)
				{
					performed = false;
					foreach (UpdateInfo aUpdateInfo in alPending.ToArray())
					{
						if (IsPerformable(aUpdateInfo, yDBUniqueName))
						{
							alPending.Remove(aUpdateInfo);
							performed = true;

							string path = (string) htPaths[aUpdateInfo.AssemblyName.ToUpper()];
							UpdatePerformResult result = aUpdateInfo.PerformUpdate(environment, false, path == null ? "" : path);
							if (!_dataManager.SetUpdateStatus(aUpdateInfo.UpdateId, yDBUniqueName, result.Status) && (result.Status != UpdateSuccessStatus.Necessary))
							{
								result.Messages += "\r\nDer Status konnte nicht in der Datenbank gespeichert werden!";
							}
							ret.SetUpdateResult(result);

							string message = string.Format("Update {0}({1}): {2}", aUpdateInfo.Name, aUpdateInfo.UpdateId, result.Messages);
							ret.Messages += message + "\r\n";
							if (result.Status == UpdateSuccessStatus.Error)
							{
								_eventLogSink.WriteErrorEntry(yDBUniqueName, message);
							}
							else
							{
								_eventLogSink.WriteInfoEntry(yDBUniqueName, message);
							}
						}
					}
				}

				foreach (UpdateInfo aUpdateInfo in alPending)
				{
					UpdatePerformResult result = new UpdatePerformResult();
					result.UpdateInfo = aUpdateInfo;
					result.Status = UpdateSuccessStatus.Necessary;
					result.Messages = "Nicht ausgeführt, da vorausgesetzte Updates oder frühere Updates des Moduls in der Datenbank nicht erfolgreich sind.";
					ret.SetUpdateResult(result);
					ret.Messages += string.Format("Update {0}({1}): {2}\r\n", aUpdateInfo.Name, aUpdateInfo.UpdateId, result.Messages);
				}
			}
			finally
			{
				AppDomain.CurrentDomain.AssemblyResolve -= resolver;
				lock (_syncRoot)
				{
					_htRunningDBs.Remove(key);
				}
			}
			return ret;
		}

		/// <summary>
		/// Setzt den Status des Updates in der Datenbank auf Error.
		/// </summary>
		public bool SetUpdateAsErrorInDB(Guid yUpdateId, string yDBUniqueName)
		{
			return _dataManager.SetUpdateStatus(yUpdateId, yDBUniqueName, UpdateSuccessStatus.Error);
		}

		#region Hilfs-Methoden

		/// <summary>
		/// Erzeugt den PoolAssemblyInfoManager neu, wenn es ihn nicht gibt oder er nicht mehr erreichbar ist.
		/// </summary>
		public PoolAssemblyInfoManager PxyUpdatePoolManager
		{
			get
			{
				lock (_syncRoot)
				{
					bool createPool = (_pxyUpdatePoolManager == null);
					if (!createPool)
					{
						try
						{
							createPool = !_pxyUpdatePoolManager.CheckConnection();
						}
						catch (Exception ex)
						{
							DebugLog.WriteLine(_logChannel, "Fehler beim Verbinden zum PoolAssemblyInfoManager (er wird neu erstellt):\r\n{0}", new ExceptionInfo(ex));
							createPool = true;
						}
					}
					if (createPool)
					{
						InitUpdatePoolManager();
					}
					return _pxyUpdatePoolManager;
				}
			}
		}

		/// <summary>
		/// Der PoolAssemblyInfoManager lädt die Assemblies des Pools; in einer eigenen AppDomain (mit dem Setup dieser,
		/// damit CALNETEC.Update dort gefunden wird) bleiben sie aus dieser heraus. Eine vorige AppDomain wird entladen.
		/// </summary>
		private void InitUpdatePoolManager()
		{
			_pxyUpdatePoolManager = null;
			if (_appDomainUpdatePoolManager != null)
			{
				try
				{
					AppDomain.Unload(_appDomainUpdatePoolManager);
				}
				catch
				{
				}
				_appDomainUpdatePoolManager = null;
			}

			_appDomainUpdatePoolManager = AppDomain.CreateDomain("UpdatePoolAppDomain", AppDomain.CurrentDomain.Evidence, AppDomain.CurrentDomain.SetupInformation);
			_pxyUpdatePoolManager = (PoolAssemblyInfoManager) _appDomainUpdatePoolManager.CreateInstanceAndUnwrap(
				typeof(PoolAssemblyInfoManager).Assembly.FullName,
				typeof(PoolAssemblyInfoManager).FullName,
				false,
				BindingFlags.CreateInstance,
				null,
				new object[] { _updatePoolDirectory, true, DebugLog.DoLogging },
				CultureInfo.InvariantCulture,
				new object[] { });
		}

		/// <summary>
		/// Katalogisiert neu, wenn noch nie oder seit dem letzten Mal der Pool geändert wurde; läuft noch ein
		/// Katalogisieren, wird ausgelassen. Ein Fehler lässt es beim nächsten Mal neu versuchen.
		/// </summary>
		private void AutoCatalogTimerElapsed(object yState)
		{
			if (!Monitor.TryEnter(_catalogLock))
			{
				return;
			}
			try
			{
				PoolAssemblyInfoManager pool = PxyUpdatePoolManager;
				if ((_lastCatalogTime == DateTime.MinValue) || (pool.LastDirtyTime > _lastCatalogTime))
				{
					DateTime start = DateTime.Now;
					CatalogAssemblies(pool.GetAssemblyNamesInPool());
					_lastCatalogTime = start;
				}
			}
			catch (Exception ex)
			{
				DebugLog.WriteLine(_logChannel, "Fehler beim automatischen Katalogisieren:\r\n{0}", new ExceptionInfo(ex));
				_eventLogSink.WriteErrorEntry(_mainDBUniqueName, "Fehler beim automatischen Katalogisieren:\r\n" + new ExceptionInfo(ex));
			}
			finally
			{
				Monitor.Exit(_catalogLock);
			}
		}

		/// <summary>
		/// Trägt die Updates der Assemblies des Pools in die Main-DB ein; ein Fehler wird je Update gemeldet.
		/// </summary>
		private void CatalogAssemblies(string[] yAssemblyShortNames)
		{
			PoolAssemblyInfoManager pool = PxyUpdatePoolManager;
			foreach (string aAssemblyShortName in yAssemblyShortNames)
			{
				foreach (UpdateInfo aUpdateInfo in pool.GetDefinedUpdatesInAssembly(aAssemblyShortName))
				{
					ExceptionListener listener = new ExceptionListener("Katalogisieren");
					if (!_dataManager.SetUpdateDefinition(aUpdateInfo, listener))
					{
						_eventLogSink.WriteErrorEntry(_mainDBUniqueName, string.Format("Das Update {0}({1}) aus Assembly {2} konnte nicht katalogisiert werden:\r\n{3}", aUpdateInfo.Name, aUpdateInfo.UpdateId, aAssemblyShortName, listener));
					}
				}
			}
		}

		/// <summary>
		/// Ein Update kann laufen, wenn in der Datenbank seine benötigten Updates und die Updates seines Moduls
		/// mit kleinerer FolgeNr OK sind.
		/// </summary>
		private bool IsPerformable(UpdateInfo yUpdateInfo, string yDBUniqueName)
		{
			foreach (UpdateInfo aPrevious in _dataManager.GetUpdateInfosByModulIdOrderByFolgeNrAscending(yUpdateInfo.ModulId, yUpdateInfo.FolgeNr - 1, yUpdateInfo.Alias))
			{
				if (!IsOKInDB(aPrevious, yDBUniqueName))
				{
					return false;
				}
			}
			foreach (UpdateDependencyInfo aDependency in yUpdateInfo.Dependencies)
			{
				if (!IsOKInDB(_dataManager.GetUpdateInfo(aDependency.NeededUpdateId), yDBUniqueName))
				{
					return false;
				}
			}
			return true;
		}

		private static bool IsOKInDB(UpdateInfo yUpdateInfo, string yDBUniqueName)
		{
			UpdateSuccessInfo aSuccess = yUpdateInfo == null ? null : yUpdateInfo.Success[yDBUniqueName];
			return (aSuccess != null) && (aSuccess.Status == UpdateSuccessStatus.OK);
		}

		/// <summary>
		/// Löst beim Ausführen der Updates deren Assemblies aus dem Pool auf (aus dem Image, damit die Datei nicht
		/// gesperrt wird); eine schon geladene Assembly desselben Namens wird genommen.
		/// </summary>
		private static Assembly ResolvePoolAssembly(Hashtable yHtPaths, ResolveEventArgs yArgs)
		{
			string name = new AssemblyName(yArgs.Name).Name;
			string path = (string) yHtPaths[name.ToUpper()];
			if (path == null)
			{
				return null;
			}
			foreach (Assembly aLoaded in AppDomain.CurrentDomain.GetAssemblies())
			{
				if (StringHelpers.EqualsCI(aLoaded.GetName().Name, name))
				{
					return aLoaded;
				}
			}
			return Assembly.Load(File.ReadAllBytes(path));
		}

		#endregion
	}
}
