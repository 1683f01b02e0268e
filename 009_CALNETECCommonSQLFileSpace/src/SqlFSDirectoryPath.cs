using System;

namespace CALNETEC.Common.SQL.FileSpace
{
	/// <summary>
	/// Verzeichnispfadinformation
	/// </summary>
	[Serializable]
	internal class SqlFSDirectoryPath
	{
		private string _name = string.Empty;
		private string _path = string.Empty;
		private string _fullName = string.Empty;

		/// <summary>
		/// All three values are stored as given. FullName is not derived from Name and Path, so
		/// callers must keep them consistent.
		/// </summary>
		public SqlFSDirectoryPath(string yName, string yPath, string yFullName)
		{
			_name = yName;
			_path = yPath;
			_fullName = yFullName;
		}

		/// <summary>
		/// Name das Verzeichnisses.
		/// </summary>
		public string Name {get{return _name;}}
	
		/// <summary>
		/// Verzeichnispfad.
		/// </summary>
		public string Path {get{return _path;}}
	
		/// <summary>
		/// Pfad mit Name.
		/// </summary>
		public string FullName {get{return _fullName;}}
	}
}
