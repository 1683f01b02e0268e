/*
 * Reads and writes one directory. Listing and opening come from the inherited source, and
 * subdirectory creation and file writing go to a sink on the same DirectoryInfo.
 */
using System;
using System.IO;

namespace CALNETEC.Common.SQL.FileSpace
{
	[Serializable]
	public class FileSystemToSQLFSConnector: FileSystemDirectorySource, IDirectorySink
	{
		private FileSystemDirectorySink _sink;

		public FileSystemToSQLFSConnector(string yDirectoryFullPath): base(yDirectoryFullPath)
		{
			// The base constructor has already set _directoryInfo, so the sink shares it.
			_sink = new FileSystemDirectorySink(_directoryInfo);
		}

		public FileSystemToSQLFSConnector(DirectoryInfo yDirectoryInfo): base(yDirectoryInfo)
		{
			_sink = new FileSystemDirectorySink(_directoryInfo);
		}

		#region IDirectorySink Members

		public IDirectorySink EnsureSubDirectoryExists(string yName)
		{
			return _sink.EnsureSubDirectoryExists(yName);
		}

		public Stream CreateFileAndOpenWrite(string yFileName)
		{
			return _sink.CreateFileAndOpenWrite(yFileName);
		}

		#endregion
	}
}
