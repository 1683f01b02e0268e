using System;
using System.Data.SqlTypes;

namespace CALNETEC.Common.SQL.FileSpace
{
	/// <summary>
	/// Base-Object for an <see cref="SqlFSDirectory"/> or  <see cref="SqlFSFile"/>.
	/// </summary>
	[Serializable]
	public abstract class SqlFSObject : IComparable
	{
		#region Privates Datenfeld

		private Guid _id;
		private string _name;
		private string _path;
		private DateTime _createDate;
		private bool _writeProtected;

		#endregion

		#region Konstruktoren/Destruktoren

		/// <summary>
		/// CreateDate defaults to the smallest value SQL Server datetime can store.
		/// DateTime.MinValue would fall outside that range.
		/// </summary>
		protected internal SqlFSObject()
		{
			_id = Guid.Empty;
			_name = string.Empty;
			_path = string.Empty;

			SqlDateTime lSqlDT = SqlDateTime.MinValue;
			_createDate = lSqlDT.Value;
		}

		internal SqlFSObject(Guid yID, string yName, string yPath, DateTime yCreateDate, bool yWriteProtected)
		{
			// These defaults are overwritten by the parameters below.
			_id = Guid.Empty;
			_name = string.Empty;
			_path = string.Empty;

			SqlDateTime lSqlDT = SqlDateTime.MinValue;
			_createDate = lSqlDT.Value;

			_id = yID;
			// Separators are stripped from both parts; FullName joins them again through
			// SQLFSPath.Combine.
			_name = SQLFSPath.EnsureNoSeparator(yName);
			_path = SQLFSPath.EnsureNoSeparator(yPath);
			_createDate = yCreateDate;
			_writeProtected = yWriteProtected;
		}
		#endregion

		#region internal Methoden

		internal void SetID(Guid yNewID)
		{
			_id = yNewID;
		}


		/// <summary>
		/// With yStripSeparators false, the path is stored exactly as given.
		/// </summary>
		internal void SetPath(string yPath, bool yStripSeparators)
		{
			_path = yStripSeparators ? SQLFSPath.EnsureNoSeparator(yPath) : yPath;
		}

		/// <summary>
		/// Copies every base field, including the ID. Subclasses extend this to copy their own
		/// state.
		/// </summary>
		internal virtual void Import(SqlFSObject yOtherObject)
		{
			_id = yOtherObject._id;
			_name = yOtherObject._name;
			_path = yOtherObject._path;
			_createDate = yOtherObject._createDate;
			_writeProtected = yOtherObject._writeProtected;
		}


		#endregion

		#region public Methoden

		/// <summary>
		/// Orders by FullName using culture-sensitive string comparison.
		/// </summary>
		public int CompareTo(object obj)
		{
			if (!(obj is SqlFSObject other))
			{
				// Null or a non-SqlFSObject sorts before this object.
				return 1;
			}

			//       -1 if this object is indexed lower than the other
			//        0 if they are indexed the same
			//        1 if this object is indexed higher than the other
			return FullName.CompareTo(other.FullName);
		}
		#endregion

		#region public Properties

		/// <summary>
		/// Aktueller Datensatzbezeichner (GUID). Dieser ist nur innerhalb der SQL-Datenbank SQLFileSpace!!!! eindeutig.
		/// </summary>
		public Guid ID => _id;

		/// <summary>
		/// Name/Bezeichner des Eintrages (ohne Slashes oder andere Verweise zum ParentDirectory),
		/// </summary>
		public string Name => _name;

		/// <summary>
		/// Relativer Verzeichnispfad ohne angefügten Name.
		/// </summary>
		public string Path => _path;

		/// <summary>
		/// Vollständiger Dateipfad mit angefügtem <see cref="Name"/>.
		/// </summary>
		public string FullName => SQLFSPath.Combine(_path, _name);

		/// <summary>
		/// Erzeugungsdatum des Datensatzes innerhalb der Datenbank.
		/// </summary>
		public DateTime CreateDate => _createDate;

		/// <summary>
		/// Datensatz ist nur lesbar.
		/// </summary>
		public bool WriteProtected
		{
			get { return _writeProtected; }
			set { _writeProtected = value; }
		}

		#endregion
	}
}
