using System;
using System.IO;
using System.Threading;

namespace CALNETEC.Environment.UpdatePackages
{
	/// <summary>
	/// Sperrt ein Verzeichnis (z.B. den UpdatePool), solange die Instanz lebt: eine Sperrdatei im
	/// Verzeichnis wird exklusiv geöffnet; ein zweiter Sperrer wartet, bis sie frei ist. Dispose gibt
	/// die Sperre frei und löscht die Datei.
	/// </summary>
	public class LockFile : IDisposable
	{
		private string _filePath;
		private FileStream _stream;

		public LockFile(string yDirectory)
		{
			_filePath = Path.Combine(yDirectory, "Directory.lock");
			while (_stream == null)
			{
				try
				{
					_stream = new FileStream(_filePath, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None, 1, FileOptions.DeleteOnClose);
				}
				catch (IOException ex) when (!(ex is DirectoryNotFoundException))
				{
					Thread.Sleep(100);
				}
			}
		}

		/// <summary>
		/// Voller Pfad der Sperrdatei, damit Aufrufer sie beim Durchgehen des Verzeichnisses auslassen.
		/// </summary>
		public string FilePath
		{
			get { return _filePath; }
		}

		public void Dispose()
		{
			if (_stream != null)
			{
				_stream.Dispose();
				_stream = null;
			}
		}
	}
}
