using System;

namespace CALNETEC.Common.SQL.FileSpace
{
	/// <summary>
	/// Defines global SQL-FileSpace infos.
	/// </summary>
	[Serializable]
	public class SqlFSInfo
	{
		private long _sqlFSSize;
		private long _sqlFSDirectoryCount;
		private long _sqlFSFileCount;

		/// <summary>
		/// Holds the values as passed. It is a snapshot and does not follow later changes to the
		/// file space.
		/// </summary>
		internal SqlFSInfo(long ySqlFSSize, long ySqlFSDirectoryCount, long ySqlFSFileCount)
		{
			_sqlFSSize = ySqlFSSize;
			_sqlFSDirectoryCount = ySqlFSDirectoryCount;
			_sqlFSFileCount = ySqlFSFileCount;
		}

		/// <summary>
		/// Size of SqlFS in Bytes
		/// </summary>
		public long SqlFSSize => _sqlFSSize;

		/// <summary>
		/// Complete count of used of SqlFS Directories.
		/// </summary>
		public long SqlFSDirectoryCount => _sqlFSDirectoryCount;

		/// <summary>
		/// Complete count of used SqlFS files.
		/// </summary>
		public long SqlFSFileCount => _sqlFSFileCount;
	}
}
