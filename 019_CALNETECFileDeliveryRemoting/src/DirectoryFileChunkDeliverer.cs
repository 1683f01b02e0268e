/*
 * Serves the files of one local directory to a remote caller in pieces. Each method maps the
 * requested name to a path in that directory and reads the length, last write time or a byte
 * range. On failure it records the exception in the listener and returns a marker value instead.
 */
using System;
using System.IO;
using CALNETEC.Common.Exceptions;

namespace CALNETEC.FileDelivery.Remoting
{
	/// <summary>
	/// Liefert die Dateien eines lokalen Verzeichnisses an den Empfänger des FileSets; wird dorthin als Remoting-Referenz
	/// übergeben.
	/// </summary>
	public class DirectoryFileChunkDeliverer : MarshalByRefObject, IFileChunkDeliverer
	{
		private string _directory;

		public DirectoryFileChunkDeliverer(string yDirectory)
		{
			_directory = yDirectory;
		}

		/// <summary>
		/// Path.GetFileName drops any folder part of the name, so only files directly in _directory
		/// are reached.
		/// </summary>
		private string GetPath(FileSetFileInfo yFileInfo)
		{
			return Path.Combine(_directory, Path.GetFileName(yFileInfo.FileName));
		}

		public DateTime GetFileLastWriteAccessDateTimeUtc(FileSetFileInfo yFileInfo, ExceptionListener yListener)
		{
			try
			{
				return File.GetLastWriteTimeUtc(GetPath(yFileInfo));
			}
			catch (Exception ex)
			{
				yListener.AddExceptionInfo(new ExceptionInfo(ex));
				return DateTime.MinValue;
			}
		}

		public FileChunk GetFileChunk(FileSetFileInfo yFileInfo, long yOffset, int yMaxLength, ExceptionListener yListener)
		{
			try
			{
				using (FileStream stream = new FileStream(GetPath(yFileInfo), FileMode.Open, FileAccess.Read, FileShare.Read))
				{
					stream.Seek(yOffset, SeekOrigin.Begin);
					// The buffer takes the smaller of yMaxLength and the bytes left after yOffset,
					// never below zero; for example, length 100, offset 90 and max 64 give 10
					// bytes.
					byte[] buffer = new byte[Math.Max(0, Math.Min((long)yMaxLength, stream.Length - yOffset))];
					int offset = 0;
					while (offset < buffer.Length)
					{
						// Read may return fewer bytes than asked, so this repeats until the buffer
						// is full or the stream ends.
						int read = stream.Read(buffer, offset, buffer.Length - offset);
						if (read <= 0)
						{
							break;
						}
						offset += read;
					}
					return new FileChunk(buffer, yOffset);
				}
			}
			catch (Exception ex)
			{
				yListener.AddExceptionInfo(new ExceptionInfo(ex));
				return null;
			}
		}

		public long GetFileLength(FileSetFileInfo yFileInfo, ExceptionListener yListener)
		{
			try
			{
				return new FileInfo(GetPath(yFileInfo)).Length;
			}
			catch (Exception ex)
			{
				yListener.AddExceptionInfo(new ExceptionInfo(ex));
				return -1;
			}
		}

		/// <summary>
		/// Null gives the remoting object no lease timeout.
		/// </summary>
		public override object InitializeLifetimeService()
		{
			return null;
		}
	}
}
