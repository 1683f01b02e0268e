using System;
using System.Collections;
using System.IO;
using System.Reflection;

using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC.Common.Net;
using CALNETEC.Update.Data;
using CALNETEC.Update.Pool.Data;
using CALNETEC.Update.Shared;

namespace CALNETEC.Update.Pool
{
	/// <summary>
	/// Liefert Informationen über die Assemblies eines UpdatePool-Verzeichnisses: Versionen,
	/// Abhängigkeiten, definierte Updates und PlugIns. Die Assemblies werden aus ihrem Image
	/// geladen, so dass die Dateien im Pool nicht gesperrt werden; daher wird der Manager in einer
	/// eigenen AppDomain erzeugt. Gelesene Informationen werden je Datei gepuffert, bis die Datei
	/// per SetFileDirty als geändert gemeldet wird.
	/// </summary>
	public class PoolAssemblyInfoManager : MarshalByRefObject, IGCCProvider
	{
		private static DebugLog.LogChannel _logChannel = DebugLog.LogChannel.GetLogChannel("PoolAssemblyInfoManager");

		private string _poolDirectory;
		private bool _doLogging;
		private bool _cacheInfos;
		private FileSystemWatcher _watcher = null;

		/// <summary>
		/// gepufferte PoolAssemblyInfo bzw. geladene Assembly je Dateipfad (Schlüssel in Großbuchstaben)
		/// </summary>
		private Hashtable _infos = new Hashtable();
		private Hashtable _assemblies = new Hashtable();

		private DateTime _lastDirtyTime = DateTime.MinValue;
		private GCCollector _gcCollector = new GCCollector();
		private object _syncRoot = new object();

		public PoolAssemblyInfoManager(string yPoolDirectory)
			: this(yPoolDirectory, false, false)
		{
		}

		public PoolAssemblyInfoManager(string yPoolDirectory, bool yWatchPoolDirectory, bool yDoLogging)
			: this(yPoolDirectory, yWatchPoolDirectory, yDoLogging, true)
		{
		}

		/// <param name="yPoolDirectory">das Pool-Verzeichnis</param>
		/// <param name="yWatchPoolDirectory">ob Änderungen im Verzeichnis selbst erkannt werden; sonst meldet der Aufrufer sie per SetFileDirty</param>
		/// <param name="yDoLogging">ob ins DebugLog geschrieben wird</param>
		/// <param name="yCacheInfos">ob gelesene Informationen bis zum nächsten SetFileDirty gepuffert werden</param>
		public PoolAssemblyInfoManager(string yPoolDirectory, bool yWatchPoolDirectory, bool yDoLogging, bool yCacheInfos)
		{
			_poolDirectory = yPoolDirectory;
			_doLogging = yDoLogging;
			_cacheInfos = yCacheInfos;
			AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(CurrentDomain_AssemblyResolve);
			if (yWatchPoolDirectory)
			{
				_watcher = new FileSystemWatcher(_poolDirectory);
				_watcher.Changed += new FileSystemEventHandler(_watcher_Changed);
				_watcher.Created += new FileSystemEventHandler(_watcher_Changed);
				_watcher.Deleted += new FileSystemEventHandler(_watcher_Changed);
				_watcher.Renamed += new RenamedEventHandler(_watcher_Renamed);
				_watcher.EnableRaisingEvents = true;
			}
			Log("PoolAssemblyInfoManager für {0} erstellt.", _poolDirectory);
		}

		#region Verbindung und Lebensdauer

		/// <summary>
		/// Dient dem Aufrufer zur Prüfung, ob der (entfernte) Manager noch erreichbar ist.
		/// </summary>
		public bool CheckConnection()
		{
			return true;
		}

		public void Close()
		{
			AppDomain.CurrentDomain.AssemblyResolve -= new ResolveEventHandler(CurrentDomain_AssemblyResolve);
			if (_watcher != null)
			{
				_watcher.EnableRaisingEvents = false;
				_watcher.Dispose();
				_watcher = null;
			}
			lock (_syncRoot)
			{
				_infos.Clear();
				_assemblies.Clear();
			}
			Log("PoolAssemblyInfoManager für {0} geschlossen.", _poolDirectory);
		}

		GCCollector IGCCProvider.GCCollector
		{
			get { return _gcCollector; }
		}

		#endregion

		#region Dirty-Verwaltung

		/// <summary>
		/// Zeitpunkt der letzten gemeldeten Änderung im Pool, DateTime.MinValue falls keine
		/// </summary>
		public DateTime LastDirtyTime
		{
			get { return _lastDirtyTime; }
		}

		/// <summary>
		/// Meldet eine Datei im Pool als geändert: ihre gepufferten Informationen werden beim
		/// nächsten Zugriff neu gelesen.
		/// </summary>
		public void SetFileDirty(string yFilePath)
		{
			string key = Path.GetFullPath(yFilePath).ToUpper();
			lock (_syncRoot)
			{
				_infos.Remove(key);
				_assemblies.Remove(key);
				_lastDirtyTime = DateTime.Now;
			}
			Log("Datei {0} als geändert gemeldet.", yFilePath);
		}

		private void _watcher_Changed(object sender, FileSystemEventArgs e)
		{
			SetFileDirty(e.FullPath);
		}

		private void _watcher_Renamed(object sender, RenamedEventArgs e)
		{
			SetFileDirty(e.OldFullPath);
			SetFileDirty(e.FullPath);
		}

		#endregion

		#region Abfragen

		/// <summary>
		/// Kurznamen aller Assemblies im Pool; Dateien, die keine Assemblies sind, werden übergangen.
		/// </summary>
		public string[] GetAssemblyNamesInPool()
		{
			ArrayList names = new ArrayList();
			foreach (string path in GetPoolFiles())
			{
				PoolAssemblyInfo info = GetInfo(path);
				if (info != null)
					names.Add(info.AssemblyShortName);
			}
			return (string[]) names.ToArray(typeof(string));
		}

		/// <summary>
		/// Version der Assembly-Datei im Pool (Dateiname ohne Pfad); null, wenn es sie nicht gibt.
		/// </summary>
		public Version GetAssemblyVersionByFileName(string yAssemblyFileName)
		{
			PoolAssemblyInfo info = GetInfo(Path.Combine(_poolDirectory, Path.GetFileName(yAssemblyFileName)));
			if (info == null)
				return null;
			return info.VersionVersion;
		}

		/// <summary>
		/// Liefert die angegebenen Assemblies samt allen Assemblies, die sie direkt oder indirekt
		/// referenzieren, soweit diese im Pool liegen; jede Assembly nur einmal. Was nicht im Pool
		/// liegt (z.B. das Framework), ist nicht enthalten.
		/// </summary>
		public PoolAssemblyInfoCollection GetNeededAssembliesForAssembly(params string[] yAssemblyShortNames)
		{
			PoolAssemblyInfoCollection ret = new PoolAssemblyInfoCollection();
			Hashtable seen = new Hashtable();
			Queue todo = new Queue(yAssemblyShortNames);
			while (todo.Count > 0)
			{
				string name = (string) todo.Dequeue();
				if (seen.ContainsKey(name.ToUpper()))
					continue;
				seen[name.ToUpper()] = null;

				PoolAssemblyInfo info = GetInfoByShortName(name);
				if (info != null)
				{
					ret.Add(info);
					foreach (string refName in info.ReferencedAssemblyShortNames)
						todo.Enqueue(refName);
				}
				else
				{
					Log("Assembly {0} liegt nicht im Pool.", name);
				}
			}
			return ret;
		}

		/// <summary>
		/// Liefert die Updates (von UpdateActionBase abgeleitete Klassen mit RunUpdateAttribute)
		/// der Assembly, mit ihren Abhängigkeiten aus den RunUpdateDependencyAttributen.
		/// </summary>
		public UpdateInfoCollection GetDefinedUpdatesInAssembly(string yAssemblyShortName)
		{
			UpdateInfoCollection ret = new UpdateInfoCollection();
			foreach (Type type in GetTypesInAssembly(yAssemblyShortName))
			{
				if (type.IsClass && !type.IsAbstract && type.IsSubclassOf(typeof(UpdateActionBase)))
				{
					foreach (RunUpdateAttribute attr in type.GetCustomAttributes(typeof(RunUpdateAttribute), true))
					{
						UpdateInfo info = UpdateInfo.CreateUpdateInfo(attr.UpdateId, attr.ModulId, attr.FolgeNr,
							attr.Name, yAssemblyShortName, type.FullName, attr.DatabaseAlias);
						foreach (RunUpdateDependencyAttribute dep in type.GetCustomAttributes(typeof(RunUpdateDependencyAttribute), false))
							info.Dependencies.Add(dep.NeededUpdateId, dep.NeededUpdateName);
						ret.Add(info);
					}
				}
			}
			return ret;
		}

		/// <summary>
		/// Liefert die PlugInDefinitionAttribute der Assembly, mit deren Namen als AssemblyName.
		/// </summary>
		public PlugInDefinitionAttribute[] GetPlugInDefinitionsInAssembly(string yAssemblyShortName)
		{
			PlugInDefinitionAttribute[] ret = new PlugInDefinitionAttribute[0];
			Assembly assembly = GetAssemblyByShortName(yAssemblyShortName);
			if (assembly != null)
			{
				ret = (PlugInDefinitionAttribute[]) assembly.GetCustomAttributes(typeof(PlugInDefinitionAttribute), false);
				foreach (PlugInDefinitionAttribute attr in ret)
					attr.AssemblyName = yAssemblyShortName;
			}
			return ret;
		}

		/// <summary>
		/// Liefert die Assembly-Attribute vom Typ yAttributeType der Assembly (leer, wenn es sie nicht gibt).
		/// </summary>
		public object[] GetAssemblyAttributes(string yAssemblyShortName, Type yAttributeType)
		{
			Assembly assembly = GetAssemblyByShortName(yAssemblyShortName);
			return assembly == null ? new object[0] : assembly.GetCustomAttributes(yAttributeType, false);
		}

		/// <summary>
		/// Liefert die Klassen der Assemblies, die ySearchedType zugewiesen werden können (ableiten
		/// bzw. implementieren).
		/// </summary>
		/// <param name="yIncludeAbstract">ob auch abstrakte Klassen und Interfaces geliefert werden</param>
		/// <param name="yIncludeNonPublic">ob auch nicht öffentliche Typen geliefert werden</param>
		public Type[] GetSuitableTypesInAssembly(Type ySearchedType, bool yIncludeAbstract, bool yIncludeNonPublic, params string[] yAssemblyNames)
		{
			ArrayList ret = new ArrayList();
			foreach (string assemblyName in yAssemblyNames)
			{
				foreach (Type type in GetTypesInAssembly(assemblyName))
				{
					if (ySearchedType.IsAssignableFrom(type)
						&& (yIncludeAbstract || !type.IsAbstract)
						&& (yIncludeNonPublic || type.IsPublic || type.IsNestedPublic))
					{
						ret.Add(type);
					}
				}
			}
			return (Type[]) ret.ToArray(typeof(Type));
		}

		#endregion

		#region Lesen des Pools

		private string[] GetPoolFiles()
		{
			ArrayList files = new ArrayList();
			if (Directory.Exists(_poolDirectory))
			{
				files.AddRange(Directory.GetFiles(_poolDirectory, "*.dll"));
				files.AddRange(Directory.GetFiles(_poolDirectory, "*.exe"));
			}
			return (string[]) files.ToArray(typeof(string));
		}

		/// <summary>
		/// Pfad der Datei zur Assembly im Pool (.dll vor .exe), null wenn nicht vorhanden
		/// </summary>
		private string GetPathByShortName(string yAssemblyShortName)
		{
			foreach (string ext in new string[] { ".dll", ".exe" })
			{
				string path = Path.Combine(_poolDirectory, yAssemblyShortName + ext);
				if (File.Exists(path))
					return path;
			}
			return null;
		}

		private PoolAssemblyInfo GetInfoByShortName(string yAssemblyShortName)
		{
			string path = GetPathByShortName(yAssemblyShortName);
			return path == null ? null : GetInfo(path);
		}

		/// <summary>
		/// Liest Name, Version und Referenzen der Datei; null, wenn sie fehlt oder keine Assembly ist.
		/// </summary>
		private PoolAssemblyInfo GetInfo(string yPath)
		{
			string key = Path.GetFullPath(yPath).ToUpper();
			lock (_syncRoot)
			{
				PoolAssemblyInfo info = (PoolAssemblyInfo) _infos[key];
				if (info != null)
					return info;
				if (!File.Exists(yPath))
					return null;
				try
				{
					AssemblyName name = AssemblyName.GetAssemblyName(yPath);
					AssemblyName[] references = GetReflectionOnlyAssembly(yPath, name).GetReferencedAssemblies();
					string[] referenceNames = new string[references.Length];
					for (int i = 0; i < references.Length; i++)
						referenceNames[i] = references[i].Name;
					info = new PoolAssemblyInfo(name.Name, Path.GetFullPath(yPath), name.Version, referenceNames);
					if (_cacheInfos)
						_infos[key] = info;
				}
				catch (Exception ex)
				{
					Log("Datei {0} konnte nicht als Assembly gelesen werden:\r\n{1}", yPath, new ExceptionInfo(ex));
				}
				return info;
			}
		}

		/// <summary>
		/// Lädt die Datei nur zur Untersuchung (auch Assemblies anderer Architekturen). Ist dieselbe
		/// Assembly schon so geladen, wird diese genommen.
		/// </summary>
		private Assembly GetReflectionOnlyAssembly(string yPath, AssemblyName yName)
		{
			foreach (Assembly loaded in AppDomain.CurrentDomain.ReflectionOnlyGetAssemblies())
			{
				if (loaded.FullName == yName.FullName)
					return loaded;
			}
			return Assembly.ReflectionOnlyLoad(File.ReadAllBytes(yPath));
		}

		/// <summary>
		/// Lädt die Assembly aus ihrem Image in diese AppDomain; null wenn nicht im Pool oder nicht ladbar.
		/// </summary>
		private Assembly GetAssemblyByShortName(string yAssemblyShortName)
		{
			string path = GetPathByShortName(yAssemblyShortName);
			if (path == null)
				return null;
			string key = Path.GetFullPath(path).ToUpper();
			lock (_syncRoot)
			{
				Assembly assembly = (Assembly) _assemblies[key];
				if (assembly == null)
				{
					try
					{
						assembly = Assembly.Load(File.ReadAllBytes(path));
						if (_cacheInfos)
							_assemblies[key] = assembly;
					}
					catch (Exception ex)
					{
						Log("Assembly {0} konnte nicht geladen werden:\r\n{1}", path, new ExceptionInfo(ex));
					}
				}
				return assembly;
			}
		}

		/// <summary>
		/// Typen der Assembly; Typen, die nicht geladen werden können, werden übergangen.
		/// </summary>
		private Type[] GetTypesInAssembly(string yAssemblyShortName)
		{
			Assembly assembly = GetAssemblyByShortName(yAssemblyShortName);
			if (assembly == null)
				return new Type[0];
			try
			{
				return assembly.GetTypes();
			}
			catch (ReflectionTypeLoadException ex)
			{
				ArrayList types = new ArrayList();
				foreach (Type type in ex.Types)
					if (type != null)
						types.Add(type);
				return (Type[]) types.ToArray(typeof(Type));
			}
		}

		/// <summary>
		/// Löst Referenzen der aus dem Pool geladenen Assemblies auf andere Pool-Assemblies auf.
		/// </summary>
		private Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
		{
			return GetAssemblyByShortName(new AssemblyName(args.Name).Name);
		}

		#endregion

		private void Log(string yFormat, params object[] yPars)
		{
			if (_doLogging)
				DebugLog.WriteLine(_logChannel, yFormat, yPars);
		}
	}
}
