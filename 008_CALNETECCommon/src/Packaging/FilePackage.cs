using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Xml;
using CALNETEC.Common.Exceptions;

namespace CALNETEC.Common.Packaging
{
	/// <summary>
	/// Ein Paket aus Dateien mit Settings, gespeichert als ZIP: der Eintrag "package.xml" hält die
	/// Settings des Pakets und je Datei Name, Settings, CRC32 und den Namen ihres ZIP-Eintrags.
	/// Beim Laden wird der ganze Inhalt gelesen; das Paket hält danach keine Datei offen.
	/// </summary>
	[Serializable]
	public class FilePackage
	{
		private const string MANIFEST_ENTRY = "package.xml";

		private static DebugLog.LogChannel _logChannel = DebugLog.LogChannel.GetLogChannel("FilePackage");

		private HashtableEx<string, object> _settings = new HashtableEx<string, object>();
		private List<FilePackageFile> _files = new List<FilePackageFile>();
		private string _fileNameLoadedFrom = "";
		private bool _isValid = true;

		public FilePackage()
		{
		}

		/// <summary>
		/// Settings des Pakets; der Typ jedes Wertes bleibt beim Speichern und Laden erhalten.
		/// </summary>
		public HashtableEx<string, object> Settings
		{
			get { return _settings; }
		}

		public string PackageName
		{
			get { return (string)_settings["PackageName", ""]; }
			set { _settings["PackageName"] = value; }
		}

		public string Beschreibung
		{
			get { return (string)_settings["Beschreibung", ""]; }
			set { _settings["Beschreibung"] = value; }
		}

		public FilePackageFile[] PackageFiles
		{
			get { return _files.ToArray(); }
		}

		/// <summary>
		/// Pfad, aus dem das Paket geladen wurde ("" bei einem Stream oder neuen Paket).
		/// </summary>
		public string FileNameLoadedFrom
		{
			get { return _fileNameLoadedFrom; }
		}

		/// <summary>
		/// False, wenn das letzte LoadFromZip kein gültiges Paket gelesen hat.
		/// </summary>
		public bool IsValid
		{
			get { return _isValid; }
		}

		#region Dateien hinzufügen
		/// <summary>
		/// Fügt den (restlichen) Inhalt des Streams unter dem Namen yAliasName hinzu.
		/// </summary>
		public FilePackageFile AddFile(Stream yStream, string yAliasName)
		{
			MemoryStream ms = new MemoryStream();
			yStream.CopyTo(ms);
			FilePackageFile file = new FilePackageFile(yAliasName, ms.ToArray());
			_files.Add(file);
			return file;
		}

		/// <summary>
		/// Fügt die Datei yPath unter dem Namen yAliasName hinzu.
		/// </summary>
		public FilePackageFile AddFile(string yPath, string yAliasName)
		{
			using (FileStream fs = new FileStream(yPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))
			{
				return AddFile(fs, yAliasName);
			}
		}
		#endregion

		#region Laden
		/// <summary>
		/// Lädt das Paket aus der Datei; false (und <see cref="IsValid"/> false), wenn das nicht geht.
		/// </summary>
		public bool LoadFromZip(string yPath)
		{
			try
			{
				using (FileStream fs = new FileStream(yPath, FileMode.Open, FileAccess.Read, FileShare.Read))
				{
					bool ok = LoadFromZip(fs);
					_fileNameLoadedFrom = yPath;
					return ok;
				}
			}
			catch (Exception e)
			{
				DebugLogE.WriteLine(_logChannel, "Paket {0} konnte nicht gelesen werden:\r\n{1}", yPath, new ExceptionInfo(e));
				_isValid = false;
				return false;
			}
		}

		/// <summary>
		/// Lädt das Paket ab der aktuellen Position des Streams; der Stream bleibt offen.
		/// </summary>
		public bool LoadFromZip(Stream yStream)
		{
			_settings.Clear();
			_files.Clear();
			_fileNameLoadedFrom = "";
			_isValid = false;
			try
			{
				MemoryStream ms = new MemoryStream();
				yStream.CopyTo(ms);
				ms.Position = 0;
				using (ZipArchive zip = new ZipArchive(ms, ZipArchiveMode.Read))
				{
					ZipArchiveEntry manifestEntry = zip.GetEntry(MANIFEST_ENTRY);
					if (manifestEntry == null)
					{
						DebugLogW.WriteLine(_logChannel, "Kein Paket: {0} fehlt.", MANIFEST_ENTRY);
						return false;
					}
					XmlDocument manifest = new XmlDocument();
					using (Stream s = manifestEntry.Open())
					{
						manifest.Load(s);
					}
					XmlElement root = manifest.DocumentElement;
					ReadSettings(root, _settings);
					foreach (XmlElement fileNode in root.SelectNodes("Files/File"))
					{
						ZipArchiveEntry entry = zip.GetEntry(fileNode.GetAttribute("Entry"));
						if (entry == null)
						{
							DebugLogW.WriteLine(_logChannel, "Datei {0} fehlt im Paket.", fileNode.GetAttribute("Name"));
							return false;
						}
						MemoryStream content = new MemoryStream();
						using (Stream s = entry.Open())
						{
							s.CopyTo(content);
						}
						FilePackageFile file = new FilePackageFile(fileNode.GetAttribute("Name"), content.ToArray(),
							long.Parse(fileNode.GetAttribute("CRC32"), CultureInfo.InvariantCulture));
						ReadSettings(fileNode, file.Settings);
						_files.Add(file);
					}
				}
				_isValid = true;
				return true;
			}
			catch (Exception e)
			{
				DebugLogE.WriteLine(_logChannel, "Paket konnte nicht gelesen werden:\r\n{0}", new ExceptionInfo(e));
				_settings.Clear();
				_files.Clear();
				return false;
			}
		}

		/// <summary>
		/// Prüft alle Dateien: jede wird in ein Unterverzeichnis von yTempDirectory geschrieben und
		/// ihre CRC32 geprüft; danach wird das Unterverzeichnis wieder gelöscht.
		/// </summary>
		public bool CheckWholePackage(string yTempDirectory)
		{
			string checkDir = Path.Combine(yTempDirectory, Guid.NewGuid().ToString("N"));
			try
			{
				Directory.CreateDirectory(checkDir);
				int i = 0;
				foreach (FilePackageFile file in _files)
				{
					if (!file.WriteToFile(Path.Combine(checkDir, (i++).ToString(CultureInfo.InvariantCulture)), true))
					{
						DebugLogW.WriteLine(_logChannel, "Datei {0} des Pakets hat eine falsche CRC.", file.Name);
						return false;
					}
				}
				return true;
			}
			catch (Exception e)
			{
				DebugLogE.WriteLine(_logChannel, "Fehler beim Prüfen des Pakets:\r\n{0}", new ExceptionInfo(e));
				return false;
			}
			finally
			{
				try
				{
					if (Directory.Exists(checkDir))
						Directory.Delete(checkDir, true);
				}
				catch (Exception e)
				{
					DebugLogW.WriteLine(_logChannel, "Prüfverzeichnis {0} konnte nicht gelöscht werden: {1}", checkDir, e.Message);
				}
			}
		}

		/// <summary>
		/// Gibt den geladenen Inhalt frei.
		/// </summary>
		public void Close()
		{
			_files.Clear();
		}
		#endregion

		#region Speichern
		/// <summary>
		/// Schreibt das Paket als ZIP in den Stream; der Stream bleibt offen.
		/// </summary>
		public void WriteToZip(Stream yStream)
		{
			using (ZipArchive zip = new ZipArchive(yStream, ZipArchiveMode.Create, true))
			{
				XmlDocument manifest = new XmlDocument();
				XmlElement root = manifest.CreateElement("FilePackage");
				manifest.AppendChild(root);
				WriteSettings(root, _settings);
				XmlElement filesNode = manifest.CreateElement("Files");
				root.AppendChild(filesNode);
				int i = 0;
				foreach (FilePackageFile file in _files)
				{
					string entryName = "files/" + (i++).ToString("D5", CultureInfo.InvariantCulture);
					XmlElement fileNode = manifest.CreateElement("File");
					fileNode.SetAttribute("Name", file.Name);
					fileNode.SetAttribute("Entry", entryName);
					fileNode.SetAttribute("CRC32", file.Crc.ToString(CultureInfo.InvariantCulture));
					WriteSettings(fileNode, file.Settings);
					filesNode.AppendChild(fileNode);

					using (Stream s = zip.CreateEntry(entryName, CompressionLevel.Optimal).Open())
					{
						s.Write(file.Data, 0, file.Data.Length);
					}
				}
				using (Stream s = zip.CreateEntry(MANIFEST_ENTRY, CompressionLevel.Optimal).Open())
				{
					manifest.Save(s);
				}
			}
		}

		/// <summary>
		/// Packt alle *.log-Dateien des Verzeichnisses in ein Paket und schreibt es als ZIP in den
		/// Stream. Fehler gehen an yListener; dann false.
		/// </summary>
		public static bool WriteCompressedLogFilePackageToZIP(string yDirectory, Stream yStream, ExceptionListener yListener)
		{
			try
			{
				FilePackage package = new FilePackage();
				package.PackageName = "LogFiles";
				package.Beschreibung = yDirectory;
				foreach (string logFile in Directory.GetFiles(yDirectory, "*.log"))
				{
					package.AddFile(logFile, Path.GetFileName(logFile));
				}
				package.WriteToZip(yStream);
				return true;
			}
			catch (Exception e)
			{
				yListener.AddExceptionInfo(new ExceptionInfo(e));
				return false;
			}
		}
		#endregion

		#region Settings als XML
		private static void WriteSettings(XmlElement yParent, HashtableEx<string, object> ySettings)
		{
			XmlElement settingsNode = yParent.OwnerDocument.CreateElement("Settings");
			yParent.AppendChild(settingsNode);
			foreach (KeyValuePair<string, object> setting in ySettings)
			{
				if (setting.Value == null)
					continue;
				XmlElement node = yParent.OwnerDocument.CreateElement("Setting");
				node.SetAttribute("Name", setting.Key);
				node.SetAttribute("Type", setting.Value.GetType().FullName);
				node.SetAttribute("Value", TypeDescriptor.GetConverter(setting.Value.GetType()).ConvertToInvariantString(setting.Value));
				settingsNode.AppendChild(node);
			}
		}

		/// <summary>
		/// Werte eines hier unbekannten Typs bleiben als Text erhalten.
		/// </summary>
		private static void ReadSettings(XmlElement yParent, HashtableEx<string, object> ySettings)
		{
			foreach (XmlElement node in yParent.SelectNodes("Settings/Setting"))
			{
				string text = node.GetAttribute("Value");
				Type type = Type.GetType(node.GetAttribute("Type"), false);
				object value = text;
				if (type != null)
					value = TypeDescriptor.GetConverter(type).ConvertFromInvariantString(text);
				ySettings[node.GetAttribute("Name")] = value;
			}
		}
		#endregion
	}
}
