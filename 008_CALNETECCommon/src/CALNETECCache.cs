using System;
using System.Collections;
using System.IO;

namespace CALNETEC.Common
{
	/// <summary>
	/// Der Datei-Cache der Anwendung: ein Ordner im Temp-Verzeichnis, in den Berichte und Exporte zum Anzeigen
	/// geschrieben werden. Dateien, die sich nicht gleich löschen ließen, werden vorgemerkt und beim Ende des
	/// Prozesses noch einmal gelöscht.
	/// </summary>
	public class CALNETECCache
	{
		private static CALNETECCache _default = new CALNETECCache(Path.Combine(Path.GetTempPath(), "CALNETECCache"));

		private string _directory;
		private ArrayList _filesToCleanup = new ArrayList();

		public CALNETECCache(string yDirectory)
		{
			_directory = yDirectory;
			AppDomain.CurrentDomain.ProcessExit += delegate { CleanupRegisteredFiles(); };
		}

		public static CALNETECCache Default
		{
			get { return _default; }
		}

		/// <summary>
		/// Legt die Datei yFileName (Name ohne Pfad) im Cache leer an und gibt in yFileName ihren vollen Pfad zurück.
		/// Besteht sie schon, wird sie mit Overwrite überschrieben, mit DoNotOverwrite ein neuer Name gewählt
		/// (Name(1).ext ...) und mit TryOverwrite überschrieben, wo das geht, sonst ein neuer Name gewählt.
		/// </summary>
		public Stream GetEmptyFileFromCache(ref string yFileName, CALNETECCacheOverwriteMode yMode)
		{
			Directory.CreateDirectory(_directory);
			string name = Path.GetFileNameWithoutExtension(yFileName), ext = Path.GetExtension(yFileName);
			string path = Path.Combine(_directory, Path.GetFileName(yFileName));
			for (int i = 1; ; i++)
			{
				if (yMode != CALNETECCacheOverwriteMode.DoNotOverwrite || !File.Exists(path))
				{
					try
					{
						Stream stream = new FileStream(path, FileMode.Create, FileAccess.Write, FileShare.Read);
						yFileName = path;
						return stream;
					}
					catch (IOException)
					{
						if (yMode == CALNETECCacheOverwriteMode.Overwrite)
							throw;
					}
				}
				path = Path.Combine(_directory, string.Format("{0}({1}){2}", name, i, ext));
			}
		}

		/// <summary>
		/// Schreibt den Inhalt von yStream ab seiner Position in die Cache-Datei yFileName (ein neuer Name, wo die
		/// Datei nicht zu überschreiben ist) und gibt ihren vollen Pfad zurück; "", wenn nichts geschrieben wurde.
		/// </summary>
		public string WriteToCache(Stream yStream, string yFileName)
		{
			if (yStream == null)
				return "";
			try
			{
				using (Stream target = GetEmptyFileFromCache(ref yFileName, CALNETECCacheOverwriteMode.TryOverwrite))
				{
					yStream.CopyTo(target);
				}
				return yFileName;
			}
			catch (Exception ex)
			{
				DebugLog.WriteLine("CALNETECCache: {0} nicht geschrieben ({1})", yFileName, ex.Message);
				return "";
			}
		}

		/// <summary>
		/// Merkt eine Datei zum späteren Löschen vor (beim Ende des Prozesses).
		/// </summary>
		public void RegisterFileToCleanup(string yFilePath)
		{
			lock (_filesToCleanup)
			{
				if (!_filesToCleanup.Contains(yFilePath))
					_filesToCleanup.Add(yFilePath);
			}
		}

		private void CleanupRegisteredFiles()
		{
			lock (_filesToCleanup)
			{
				foreach (string path in _filesToCleanup)
				{
					try
					{
						File.Delete(path);
					}
					catch (Exception)
					{
					}
				}
				_filesToCleanup.Clear();
			}
		}
	}
}
