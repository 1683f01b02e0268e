using System;
using System.Collections;

namespace CALNETEC.Update.Pool.Data
{
	/// <summary>
	/// Informationen zu einer Assembly-Datei im UpdatePool
	/// </summary>
	[Serializable]
	public class PoolAssemblyInfo
	{
		private string _assemblyShortName = String.Empty;
		private string _fullPath = String.Empty;
		private Version _version = new Version(0, 0, 0, 0);

		/// <summary>
		/// Kurznamen der Assemblies, die diese Assembly referenziert
		/// </summary>
		private string[] _referencedAssemblyShortNames = new string[0];

		internal PoolAssemblyInfo(string yAssemblyShortName, string yFullPath, Version yVersion, string[] yReferencedAssemblyShortNames)
		{
			_assemblyShortName = yAssemblyShortName;
			_fullPath = yFullPath;
			_version = yVersion;
			_referencedAssemblyShortNames = yReferencedAssemblyShortNames;
		}

		public string AssemblyShortName
		{
			get { return _assemblyShortName; }
		}

		/// <summary>
		/// Pfad der Datei im Pool
		/// </summary>
		public string FullPath
		{
			get { return _fullPath; }
		}

		public Version VersionVersion
		{
			get { return _version; }
		}

		public string VersionString
		{
			get { return _version.ToString(); }
		}

		internal string[] ReferencedAssemblyShortNames
		{
			get { return _referencedAssemblyShortNames; }
		}
	}

	/// <summary>
	/// Liste von PoolAssemblyInfo-Objekten
	/// </summary>
	[Serializable]
	public class PoolAssemblyInfoCollection : CollectionBase
	{
		public void Add(PoolAssemblyInfo yInfo)
		{
			List.Add(yInfo);
		}

		public PoolAssemblyInfo this[int i]
		{
			get { return (PoolAssemblyInfo) List[i]; }
		}

		/// <summary>
		/// die Kurznamen aller enthaltenen Assemblies, in der Reihenfolge der Liste
		/// </summary>
		public string[] AssemblyShortNames
		{
			get
			{
				string[] ret = new string[Count];
				for (int i = 0; i < Count; i++)
					ret[i] = this[i].AssemblyShortName;
				return ret;
			}
		}
	}
}
