using System;
using System.Data.SqlTypes;
using CALNETEC.Common.SQL.Repositories;

namespace CALNETEC.Common.SQL.FileSpace
{
	/// <summary>
	/// Definiert die Informationen zu einer Datei.
	/// </summary>
	[Serializable]
	public class SqlFSFile : SqlFSObject
	{
		#region fields

		/// <summary>
		/// Not serialized, so after deserialization or DeepCloner cloning this field is null.
		/// </summary>
		[NonSerialized] internal Repository CachedRepository;

		private Guid _directoryID;
		private long _fileSize;
		private DateTime _modifiedDate;
		private DateTime _lastAccessDate;
		private bool _compressed;
		private Guid _repositoryID;

		#endregion

		#region Constructor

		internal SqlFSFile(Guid yID, Guid yDirectoryID, string yName, string yPath, long yFileSize, DateTime yCreateDate, DateTime yModifiedDate, DateTime yLastAccessDate, bool yWriteProtected, bool yCompressed, Guid yRepositoryID)
			: base(yID, yName, yPath, yCreateDate, yWriteProtected)
		{
			// These defaults are overwritten by the parameters below.
			_directoryID = Guid.Empty;
			_modifiedDate = SqlDateTime.MinValue.Value;

			_lastAccessDate = SqlDateTime.MinValue.Value;

			_repositoryID = Guid.Empty;

			_directoryID = yDirectoryID;
			_fileSize = yFileSize;
			_modifiedDate = yModifiedDate;
			_lastAccessDate = yLastAccessDate;
			_compressed = yCompressed;
			_repositoryID = yRepositoryID;
		}

		#endregion

		#region public Properties

		/// <summary>
		/// Bezeichner des Verzeichnisses in dem sich die Datei befindet.
		/// </summary>
		public Guid DirectoryID => _directoryID;

		/// <summary>
		/// Dateigröße in Bytes.
		/// </summary>
		public long FileSize => _fileSize;

		/// <summary>
		/// Dateiänderungsdatum.
		/// </summary>
		public DateTime ModifiedDate => _modifiedDate;

		/// <summary>
		/// Dateizugriffsdatum.
		/// </summary>
		public DateTime LastAccessDate => _lastAccessDate;

		/// <summary>
		/// Sind die Daten in der Datei komprimiert?
		/// </summary>
		public bool Compressed => _compressed;

		#endregion

		#region internal Methoden
		/// <summary>
		/// Only the size changes; ModifiedDate stays as it was.
		/// </summary>
		internal void SetFileSize(long yFileSize)
		{
			_fileSize = yFileSize;
		}

		/// <summary>
		/// Ermittelt die ID der Repository in derd ie Datei-Daten einsortiert sind.
		/// </summary>
		public Guid RepositoryID
		{
			get
			{
				return _repositoryID;
			}
			set
			{
				_repositoryID = value;
			}
		}

		/// <summary>
		/// Setzt das Verzeichnis-Element, in der sich die Datei befindet. 
		/// </summary>
		/// <param name="yDirectoryID">ID des Verzeichnisses.</param>
		public void InternSetDirectoryID(Guid yDirectoryID)
		{
			// Only the directory ID changes; Path and FullName keep their previous values.
			this._directoryID = yDirectoryID;
		}
		#endregion
	}
}
