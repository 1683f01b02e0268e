/*
 * Reads a file-system tree with one class that wraps either a directory or a single file,
 * depending on the constructor. Callers walk down through GetSubDirectories and GetFiles, which
 * return child directories and files as new instances. File instances give a read stream. Members
 * meant for the other kind return empty arrays or null.
 */
using System;
using System.IO;
using System.Collections;

namespace CALNETEC.Common.SQL.FileSpace
{
	[Serializable()]
	public class FileSystemDirectorySource : MarshalByRefObject, IDirectorySource, IFileSource
	{
		protected DirectoryInfo _directoryInfo;
		protected FileInfo _fileInfo;

		public FileSystemDirectorySource(string yDirectoryFullPath)
		{
			_directoryInfo = new DirectoryInfo(yDirectoryFullPath);
		}

		public FileSystemDirectorySource(DirectoryInfo yDirectoryInfo)
		{
			_directoryInfo = yDirectoryInfo;
		}

		/// <summary>
		/// This constructor is private, so file instances come only from GetFiles, and they hold no
		/// directory.
		/// </summary>
		private FileSystemDirectorySource(FileInfo yFileInfo)
		{
			_fileInfo = yFileInfo;
		}

		#region IDirectorySource Members

		public string Name
		{
			get
			{
				// A file name wins over a directory name. With neither set, the result is an empty
				// string.
				if (_fileInfo != null)
				{
					return _fileInfo.Name;
				}
				else if (_directoryInfo != null)
				{
					return _directoryInfo.Name;
				}
				else
				{
					return String.Empty;
				}
			}
		}

		public IDirectorySource[] GetSubDirectories()
		{
			ArrayList subDirs = new ArrayList();
			if (_directoryInfo != null)
			{
				foreach (DirectoryInfo aChildDir in _directoryInfo.GetDirectories())
				{
					subDirs.Add(new FileSystemDirectorySource(aChildDir));
				}
			}
			return subDirs.ToArray(typeof(IDirectorySource)) as IDirectorySource[];
		}

		public IFileSource[] GetFiles()
		{
			ArrayList childFiles = new ArrayList();
			if (_directoryInfo != null)
			{
				foreach (FileInfo aChildFile in _directoryInfo.GetFiles())
				{
					childFiles.Add(new FileSystemDirectorySource(aChildFile));
				}
			}
			return childFiles.ToArray(typeof(IFileSource)) as IFileSource[];
		}

		#endregion

		#region IFileSource Members

		public Stream OpenRead()
		{
			Stream retStream = null;
			if (_fileInfo != null)
			{
				retStream = _fileInfo.OpenRead();
			}

			return retStream;
		}

		#endregion
	}
}
