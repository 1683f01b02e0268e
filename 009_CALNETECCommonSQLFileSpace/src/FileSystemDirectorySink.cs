/*
 * Writes into a file-system directory by finding or creating subdirectories, each wrapped as a new
 * sink, and by creating files to write. A sink on a null DirectoryInfo returns null from both.
 */
using System;
using System.IO;

namespace CALNETEC.Common.SQL.FileSpace
{
	[Serializable()]
	public class FileSystemDirectorySink: MarshalByRefObject, IDirectorySink
	{
		DirectoryInfo _directoryInfo;

		public FileSystemDirectorySink(string yDirectoryFullPath)
		{
			_directoryInfo = new DirectoryInfo(yDirectoryFullPath);
		}

		public FileSystemDirectorySink(DirectoryInfo yDirectoryInfo)
		{
			_directoryInfo = yDirectoryInfo;
		}

		#region IDirectorySink Members

		public IDirectorySink EnsureSubDirectoryExists(string yName)
		{
			IDirectorySink returnValue = null;

			if (_directoryInfo != null)
			{
				// The name is used as a search pattern, and the loop keeps only an exact
				// case-insensitive match.
				foreach (DirectoryInfo childInfo in _directoryInfo.GetDirectories(yName))
				{
					if (childInfo.Name.ToUpper() == yName.ToUpper())
					{
						returnValue = new FileSystemDirectorySink(childInfo);
						break;
					}
				}

				if (returnValue == null)
				{
					// Runs only when no match was found, so an existing folder is reused rather
					// than recreated.
					returnValue = new FileSystemDirectorySink(_directoryInfo.CreateSubdirectory(yName));
				}
			}

			return returnValue;
		}

		public Stream CreateFileAndOpenWrite(string yFileName)
		{
			Stream retStream = null;

			if (_directoryInfo != null)
			{
				FileStream aFileStream = File.Create(Path.Combine(_directoryInfo.FullName, yFileName));

				if (aFileStream.Length>0)
				{
					aFileStream.SetLength(0);
				}

				retStream = aFileStream;
			}

			return retStream;
		}

		#endregion
	}
}
