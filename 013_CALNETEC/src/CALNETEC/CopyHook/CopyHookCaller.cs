/*
 * Prepares and starts an external CopyHook executable that swaps assemblies, and also reads back
 * the command-line values that this application is later given. StartCopyHook gathers file
 * versions and writes an XML appSettings file named after the executable plus .config. It then
 * starts the executable without arguments, polls for a ready file and reads an answer file.
 * InterpreteParameters fills static fields from the process arguments. CreateConfigFile copies the
 * batch file name and the NoAutoLogin flag from those fields into each new configuration, so
 * calling InterpreteParameters first carries them into the next CopyHook run.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Xml;

using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC.Common.ParameterHandling;

namespace CALNETEC.CopyHook
{
	/// <summary>
	/// Die Klasse CopyHookCaller stellt eine Verbindung zwischen einer .NET-Anwendung
	/// und dem CopyHook her, welcher für das Updaten der Assemblies einer .NET-Anwendung
	/// zuständig ist.
	/// </summary>
	public class CopyHookCaller
	{
		#region Datenstrukturen
		// Struktur für von da an clientseitig bekannter Commandline-Parameter
		private static string _batchFileName = "";
		/// <summary>
		/// Filled by InterpreteParameters. A non-empty value makes CopyHookhasAlreadyTriedToDeliver
		/// true and is the path WriteCleanStartConfigFile writes to.
		/// </summary>
		private static string _cleanStartConfirmationFileName = string.Empty;

		// Struktur für dem CopyHook mitzugebende Startkonfiguration
		private class CopyHookConfigurationInfo
		{
			#region Properties
			/// <summary>
			/// CreateConfigFile writes each settable property below under its own appSettings key;
			/// the key names partly differ from the property names.
			/// </summary>
			public string WindowTitle
			{
				get { return _windowTitle; }
				set { _windowTitle = value; }
			}

			public int WaitForProcessId
			{
				get { return _waitForProcessId; }
				set { _waitForProcessId = value; }
			}

			public string WaitForProcessName
			{
				get { return _waitForProcessName; }
				set { _waitForProcessName = value; }
			}

			public string SourceDirectory
			{
				get { return _sourceDirectory; }
				set { _sourceDirectory = value; }
			}

			public string DestinationDirectory
			{
				get { return _destinationDirectory; }
				set { _destinationDirectory = value; }
			}

			public string AnswerFileName
			{
				get { return _answerFileName; }
				set { _answerFileName = value; }
			}

			public string DataSetReadyFileName
			{
				get { return _dataSetReadyFileName; }
				set { _dataSetReadyFileName = value; }
			}

			public string StartCommandFilePath
			{
				get { return _startCommandFilePath; }
				set { _startCommandFilePath = value; }
			}

			public string StartCommandParameter
			{
				get { return _startCommandParameter; }
				set { _startCommandParameter = value; }
			}

			public string CleanStartConfirmationFile
			{
				get { return _cleanStartConfirmationFile; }
				set { _cleanStartConfirmationFile = value; }
			}

			public string[] AssemblyFileNames
			{
				get { return _assemblyFileNames; }
				set { _assemblyFileNames = value; }
			}

			/// <summary>
			/// Filled index for index with AssemblyFileNames by FillInAssemblyInfos. An empty
			/// string stands for a file that was missing or whose version could not be read.
			/// </summary>
			public string[] AssembyFileVersions
			{
				get { return _assembyFileVersions; }
				set { _assembyFileVersions = value; }
			}

			/// <summary>
			/// Counts the names array, which starts empty, so the count stays 0 until
			/// FillInAssemblyInfos assigns a new array.
			/// </summary>
			public int AssemblyFileCount
			{
				get { return _assemblyFileNames.Length; }
			}

			/// <summary>
			/// Reads this instance's own _batchFileName, which hides the outer static field of the
			/// same name; CreateConfigFile copies the static value in.
			/// </summary>
			public string BatchFileName
			{
				get { return _batchFileName; }
				set { _batchFileName = value; }
			}

			public bool NoAutoLogin
			{
				get { return _noAutoLogin; }
				set { _noAutoLogin = value; }
			}

			#endregion

			#region Eigenschaften

			private string _batchFileName = "";
			private string _windowTitle = string.Empty;
			private int _waitForProcessId;
			private string _waitForProcessName = string.Empty;
			private string _sourceDirectory = string.Empty;
			private string _destinationDirectory = string.Empty;
			private string _answerFileName = string.Empty;
			private string _dataSetReadyFileName = string.Empty;
			private string _startCommandFilePath = string.Empty;
			private string _startCommandParameter = string.Empty;
			private string _cleanStartConfirmationFile = string.Empty;
			private string[] _assemblyFileNames = new string[0];
			private string[] _assembyFileVersions = new string[0];
			private bool _noAutoLogin = false;

			#endregion
		}

		#endregion

		#region Konstruktoren

		/// <summary>
		/// Every working member is static, so no instance is needed to use them.
		/// </summary>
		public CopyHookCaller()
		{
		}

		#endregion

		#region Öffentliche Methoden
		/// <summary>
		/// Öffentliche Methode zum auslösen einer CopyHook-Aktion
		/// </summary>
		/// <param name="yCopyHookCommandFilePath">Vollständige Pfadangabe auf das CopyHook-Executable-File.</param>
		/// <param name="yAssemblyFileNames">Array mit den auszutauschenden Assemblies.</param>
		/// <param name="yAssemblySourceDirectory">Verzeichnis, wo die neuen Assemblies liegen.</param>
		/// <param name="yListener">Exception-Listener, der Trace der Arbeiten verfolgt.</param>
		/// <returns>true wenn CopyHook erkennbar ordnungsgemäss ausgeführt wurde.</returns>
		public static bool StartCopyHook
			(
			string yCopyHookCommandFilePath,
			string[] yAssemblyFileNames,
			string yAssemblySourceDirectory,
			ExceptionListener yListener
			)
		{
			DebugLog.WriteLine("CopyHookCaller: Soll nun CopyHook starten...");

			bool result = false;
			CopyHookConfigurationInfo info = new CopyHookConfigurationInfo();
			info.SourceDirectory = yAssemblySourceDirectory;
			DebugLog.WriteLine("CopyHookCaller: SourceDirectory={0}", yAssemblySourceDirectory);
			// yAssemblyFileNames must not be null, since its Length is read; the versions
			// collected here are written into the config file.
			FillInAssemblyInfos(yAssemblyFileNames, info);

			// Exceptions raised while writing the config are recorded on a sub-listener obtained
			// from yListener under the name CreateConfig.
			ExceptionListener listener = yListener.NewSubListener("CreateConfig");
			// If the executable is missing or writing the config fails, no process is started and
			// the result stays false.
			if (CreateConfigFile(yCopyHookCommandFilePath, info, listener))
			{
				DebugLog.WriteLine("CopyHookCaller: Starte nun neuen Prozess mit Command {0}...", yCopyHookCommandFilePath);
				ProcessStartInfo psi = new ProcessStartInfo
					(
					yCopyHookCommandFilePath, // Filename
					""                        // Argumente
					);
				// The process gets no arguments, so its settings reach it only through the .config
				// file written beside it.
				psi.UseShellExecute	= false;
				psi.Arguments = "";
				psi.WindowStyle	= ProcessWindowStyle.Normal;
				// The returned Process is not kept. An exception thrown while starting is not
				// caught here and reaches the caller.
				Process.Start(psi);

				DebugLog.WriteLine("CopyHookCaller: Warte nun auf Antwortfile...");
				// True only if the ready file appears within about a minute and the answer file
				// holds an OK line. A timeout gives false, not an exception.
				if (WaitForAnswerFile(info))
				{
					// Alles in Ordnung, was sonst gefragt wird.
					result = true;
				}

				DebugLog.WriteLine("CopyHookCaller: Antwortfile gelesen.");
			}

			return result;
		}

		#endregion

		#region Öffentliche Methoden für CopyHook-Benutzung

		/// <summary>
		/// Ermittelt die übergebenen Parameter für einen CopyHook-Aufruf.
		/// </summary>
		/// <param name="yArgs">von Main übergebene Argumente.</param>
		public static void InterpreteParameters(string[] yArgs)
		{
			// These argument names must match the ones CreateConfigFile puts into
			// StartCommandParameter, which is why both use the same two name fields; each named
			// value is registered with an empty string before parsing.
			ParameterParser pp = new ParameterParser();
			pp.NamedValues.Add(_parameterNameCleanStartConfirmationFile, "");
			pp.NamedValues.Add(_parameterNameBatchFile, "");
			pp.NamedValues.Add("WatchedServiceName", "");
			pp.NamedValues.Add("WatchedHostName", "");
			pp.NamedValues.Add("ResolveHost", "");
			pp.Switches.Add("NoAutoLogin");
			pp.Parse(yArgs);
			_cleanStartConfirmationFileName = pp.NamedValues[_parameterNameCleanStartConfirmationFile];
			_batchFileName = pp.NamedValues[_parameterNameBatchFile];
			_watchedHostName = pp.NamedValues["WatchedHostName"];
			_watchedServiceName = pp.NamedValues["WatchedServiceName"];
			_resolveHost = pp.NamedValues["ResolveHost"];
			_noAutoLogin = pp.Switches["NoAutoLogin"];
			DebugLog.WriteLine("CopyHookCaller: Folgende Parameter wurden erkannt: {0}={1}, {2}={3}",
				_parameterNameCleanStartConfirmationFile, _cleanStartConfirmationFileName,
				_parameterNameBatchFile, _batchFileName);
		}

		/// <summary>
		/// Schreibt das CleanStart-Bestätigungsfile.
		/// </summary>
		public static void WriteCleanStartConfigFile()
		{
			// Needs InterpreteParameters to have set the file name first. Any failure, including
			// an empty name rejected by File.CreateText, is only logged, and the caller gets no
			// signal.
			try
			{
				DebugLog.WriteLine("CopyHookCaller: Schreibe CleanStartConfirmationFile nach {0}...", _cleanStartConfirmationFileName);
				StreamWriter sw = File.CreateText(_cleanStartConfirmationFileName);
				sw.WriteLine("CleanStart confirmed.");
				sw.Close();
				DebugLog.WriteLine("CopyHookCaller: CleanStartConfirmationFile nach {0} geschrieben.", _cleanStartConfirmationFileName);
			}
			catch (Exception ex)
			{
				DebugLog.WriteLine("CopyHookCaller: Fehler beim Schreiben des CleanStartConfirmationFiles:\r\n" + new ExceptionInfo(ex));
			}
		}

		/// <summary>
		/// Liefert true wenn vom CopyHook aus einmal an die bisherige Instanz eine
		/// Updateanfrage ergangen ist.
		/// </summary>
		public static bool CopyHookhasAlreadyTriedToDeliver
		{
			get
			{
				// False until InterpreteParameters has stored a non-empty confirmation file name.
				return _cleanStartConfirmationFileName != string.Empty;
			}
		}

		/// <summary>
		/// Shared by InterpreteParameters and CreateConfigFile, so the names read back from the
		/// arguments match the ones written into the start parameters.
		/// </summary>
		private static string _parameterNameCleanStartConfirmationFile = "CleanStartConfirmationFile";
		private static string _parameterNameBatchFile = "BatchFile";

		/// <summary>
		/// Liefert einen Wert mit dem übergebenen Namen BatchFile.
		/// </summary>
		public static string BatchFileName
		{
			get
			{
				return _batchFileName;
			}
		}

        /// <summary>
        /// The watched service, the watched host and ResolveHost are only read from the arguments
        /// and exposed here; CreateConfigFile does not write them.
        /// </summary>
        private static string _watchedServiceName = "";

        /// <summary>
        /// Liefert einen Wert mit dem übergebenen Namen WatchedServiceName.
        /// </summary>
        public static string WatchedServiceName
        {
            get
            {
                return _watchedServiceName;
            }
            set
            {
                _watchedServiceName = value;
            }
        }

		private static string _watchedHostName = "";

		/// <summary>
		/// Liefert einen Wert mit dem übergebenen Namen WatchedHostName.
		/// </summary>
		public static string WatchedHostName
		{
			get
			{
				return _watchedHostName;
			}
			set
			{
				_watchedHostName = value;
			}
		}

		private static string _resolveHost = "";

		/// <summary>
		/// Liefert einen Wert mit dem übergebenen Namen ResolveHost.
		/// </summary>
		public static string ResolveHost
		{
			get
			{
				return _resolveHost;
			}
			set
			{
				_resolveHost = value;
			}
		}

		/// <summary>
		/// Only a getter is offered, so InterpreteParameters alone sets it; CreateConfigFile passes
		/// it on under the NoAutoLogin key.
		/// </summary>
		private static bool _noAutoLogin = false;

		/// <summary>
		/// Liefert einen Wert mit dem übergebenen Namen NoAutoLogin.
		/// </summary>
		public static bool NoAutoLogin
		{
			get
			{
				return _noAutoLogin;
			}
		}

		#endregion

		#region Private Methoden
		/// <summary>
		/// Erstellt das Config-File für den CopyHook.
		/// </summary>
		/// <param name="yCopyHookCommandFilePath">Pfad auf das Startcommand des CopyHooks.</param>
		/// <param name="yInfo">Konfigurationsinformationen.</param>
		/// <param name="yListener">Exception-Listener.</param>
		/// <returns>true wenn das Config-File erstellt wurde.</returns>
		private static bool CreateConfigFile
			(
			string yCopyHookCommandFilePath,
			CopyHookConfigurationInfo yInfo,
			ExceptionListener yListener
			)
		{
			DebugLog.WriteLine("CopyHookCaller: Erstelle Config-Datei...");
			bool result = false;
			try
			{
				// Without the executable, the method logs the missing file and returns false
				// without writing anything.
				if (File.Exists(yCopyHookCommandFilePath))
				{
					// The config sits beside the executable under its full name plus .config, for
					// example CopyHook.exe gives CopyHook.exe.config, which is where a .NET
					// executable reads its appSettings from.
					string configFileName = new FileInfo(yCopyHookCommandFilePath).FullName + ".config";
					string workDir = Path.GetDirectoryName(yCopyHookCommandFilePath);

					yInfo.WindowTitle = string.Empty;

					// The id and name of the current process are written under the WaitForProcess
					// keys, so the configuration identifies the calling process.
					Process me = Process.GetCurrentProcess();
					yInfo.WaitForProcessId = me.Id;
					yInfo.WaitForProcessName = me.ProcessName;

					// The entry assembly's path serves both as StartCommandFilePath and, through
					// its directory, as DestinationDirectory.
					string startCommandFilePath = System.Reflection.Assembly.GetEntryAssembly().Location;
					yInfo.DestinationDirectory = Path.GetDirectoryName(startCommandFilePath);

					// One fresh GUID names all three handshake files in the CopyHook's directory,
					// so each call has its own answer, ready and clean-start files and cannot pick
					// up those of an earlier run.
					Guid guid = Guid.NewGuid();
					yInfo.AnswerFileName = Path.Combine(workDir, guid.ToString() + ".ANSWER");
					yInfo.DataSetReadyFileName = Path.Combine(workDir, guid.ToString() + ".DSR");
					yInfo.CleanStartConfirmationFile = Path.Combine(workDir, guid.ToString() + ".CLEANSTART");
					yInfo.BatchFileName = _batchFileName;
					yInfo.NoAutoLogin = _noAutoLogin;
					yInfo.StartCommandFilePath = startCommandFilePath;
					// Example: with GUID g and batch file run.bat the parameter becomes
					// CleanStartConfirmationFile="workDir\g.CLEANSTART" BatchFile="run.bat".
					// Without a batch file only the first part is written.
					yInfo.StartCommandParameter = string.Format("{0}=\"{1}\"", _parameterNameCleanStartConfirmationFile, yInfo.CleanStartConfirmationFile);
					if (yInfo.BatchFileName != "")
					{
						yInfo.StartCommandParameter += string.Format(" {0}=\"{1}\"", _parameterNameBatchFile, yInfo.BatchFileName);
					}
					
					// XMLDocument generieren

					XmlDocument xmlDoc = new XmlDocument();
					// Builds configuration/appSettings with one add element per setting, each with
					// key and value attributes, in the order below.
					XmlNode node = XmlHelper.CreateSubNode("configuration", xmlDoc, xmlDoc);
					XmlNode appSettingsNode = XmlHelper.CreateSubNode("appSettings", node, xmlDoc);
					XmlNode addNode;
					addNode = XmlHelper.CreateSubNode("add", appSettingsNode, xmlDoc);
					XmlHelper.SetAttributeValue("key", "VersionNumber", addNode, xmlDoc);
					XmlHelper.SetAttributeValue("value", "1", addNode, xmlDoc);

					addNode = XmlHelper.CreateSubNode("add", appSettingsNode, xmlDoc);
					XmlHelper.SetAttributeValue("key", "WindowTitle", addNode, xmlDoc);
					XmlHelper.SetAttributeValue("value", yInfo.WindowTitle, addNode, xmlDoc);

					addNode = XmlHelper.CreateSubNode("add", appSettingsNode, xmlDoc);
					XmlHelper.SetAttributeValue("key", "WaitForProcessId", addNode, xmlDoc);
					XmlHelper.SetAttributeValue("value", yInfo.WaitForProcessId, addNode, xmlDoc);

					addNode = XmlHelper.CreateSubNode("add", appSettingsNode, xmlDoc);
					XmlHelper.SetAttributeValue("key", "WaitForProcessName", addNode, xmlDoc);
					XmlHelper.SetAttributeValue("value", yInfo.WaitForProcessName, addNode, xmlDoc);

					addNode = XmlHelper.CreateSubNode("add", appSettingsNode, xmlDoc);
					XmlHelper.SetAttributeValue("key", "SourceDirectory", addNode, xmlDoc);
					XmlHelper.SetAttributeValue("value", yInfo.SourceDirectory, addNode, xmlDoc);

					addNode = XmlHelper.CreateSubNode("add", appSettingsNode, xmlDoc);
					XmlHelper.SetAttributeValue("key", "DestinationDirectory", addNode, xmlDoc);
					XmlHelper.SetAttributeValue("value", yInfo.DestinationDirectory, addNode, xmlDoc);

					addNode = XmlHelper.CreateSubNode("add", appSettingsNode, xmlDoc);
					XmlHelper.SetAttributeValue("key", "AnswerFileName", addNode, xmlDoc);
					XmlHelper.SetAttributeValue("value", yInfo.AnswerFileName, addNode, xmlDoc);

					addNode = XmlHelper.CreateSubNode("add", appSettingsNode, xmlDoc);
					XmlHelper.SetAttributeValue("key", "DataSetReadyFileName", addNode, xmlDoc);
					XmlHelper.SetAttributeValue("value", yInfo.DataSetReadyFileName, addNode, xmlDoc);

					addNode = XmlHelper.CreateSubNode("add", appSettingsNode, xmlDoc);
					XmlHelper.SetAttributeValue("key", "StartCommandFilePath", addNode, xmlDoc);
					XmlHelper.SetAttributeValue("value", yInfo.StartCommandFilePath, addNode, xmlDoc);

					addNode = XmlHelper.CreateSubNode("add", appSettingsNode, xmlDoc);
					XmlHelper.SetAttributeValue("key", "StartCommandParameter", addNode, xmlDoc);
					XmlHelper.SetAttributeValue("value", yInfo.StartCommandParameter, addNode, xmlDoc);

					addNode = XmlHelper.CreateSubNode("add", appSettingsNode, xmlDoc);
					XmlHelper.SetAttributeValue("key", "NoAutoLogin", addNode, xmlDoc);
					// Written as the literal text True or False.
					XmlHelper.SetAttributeValue("value", yInfo.NoAutoLogin ? "True" : "False", addNode, xmlDoc);

					addNode = XmlHelper.CreateSubNode("add", appSettingsNode, xmlDoc);
					XmlHelper.SetAttributeValue("key", "CleanStartConfirmationFile", addNode, xmlDoc);
					XmlHelper.SetAttributeValue("value", yInfo.CleanStartConfirmationFile, addNode, xmlDoc);

					addNode = XmlHelper.CreateSubNode("add", appSettingsNode, xmlDoc);
					XmlHelper.SetAttributeValue("key", "BatchFile", addNode, xmlDoc);
					XmlHelper.SetAttributeValue("value", yInfo.BatchFileName, addNode, xmlDoc);

					addNode = XmlHelper.CreateSubNode("add", appSettingsNode, xmlDoc);
					XmlHelper.SetAttributeValue("key", "AssemblyCount", addNode, xmlDoc);
					// AssemblyCount counts every entry, blank ones included. The loop below skips
					// blank names without renumbering, so the names {"A.dll", "", "B.dll"} give
					// AssemblyCount 3 but only the keys AssemblyFileName0 and AssemblyFileName2.
					XmlHelper.SetAttributeValue("value", yInfo.AssemblyFileNames.Length, addNode, xmlDoc);

					for (int i=0; i < yInfo.AssemblyFileCount; i++)
					{
						string assemblyFileName = yInfo.AssemblyFileNames[i];
						if (!StringHelpers.IsNullOrEmptyTrimmed(assemblyFileName))
						{
							// A name that contains .resources.dll. (case-insensitive) is rebuilt
							// as the text after the keyword, used as a folder, plus the file name
							// ending in .resources.dll. Example: App.resources.dll.de gives
							// photoPosition 3, path de, checkoutFileName App and the result
							// de\App.resources.dll.
							const string _resourcesKeyWord = ".resources.dll.";
							int photoPosition = assemblyFileName.ToLower().IndexOf(_resourcesKeyWord);
							if (photoPosition >= 0)
							{
								string path = StringHelpers.Substring(assemblyFileName
									, photoPosition + _resourcesKeyWord.Length).Trim();
								string checkoutFileName = StringHelpers.Left(assemblyFileName
									, photoPosition);
								// If only blanks follow the keyword, the name is written
								// unchanged.
								if (!StringHelpers.IsNullOrEmptyTrimmed(path))
								{
									assemblyFileName = Path.Combine(path, Path.GetFileName(checkoutFileName) 
										+ _resourcesKeyWord.Substring(0, _resourcesKeyWord.Length-1) );
								}
							}
							
							addNode = XmlHelper.CreateSubNode("add", appSettingsNode, xmlDoc);
							XmlHelper.SetAttributeValue("key", "AssemblyFileName"+i.ToString(), addNode, xmlDoc);
							XmlHelper.SetAttributeValue("value", assemblyFileName, addNode, xmlDoc);

							// Versions use the same index i. After FillInAssemblyInfos both arrays
							// have the same length, so every name written also gets a version key,
							// possibly an empty one.
							if (i < yInfo.AssembyFileVersions.Length)
							{
								addNode = XmlHelper.CreateSubNode("add", appSettingsNode, xmlDoc);
								XmlHelper.SetAttributeValue("key", "AssemblyFileVersion"+i.ToString(), addNode, xmlDoc);
								XmlHelper.SetAttributeValue("value", yInfo.AssembyFileVersions[i], addNode, xmlDoc);
							}
						}
					}

					// Save replaces any existing file of the same name.
					xmlDoc.Save(configFileName);
					DebugLog.WriteLine("CopyHookCaller: ConfigFile {0} erstellt.", configFileName);
					result = true;
				}
				else
				{
					DebugLog.WriteLine("CopyHookCaller: Command-File {0} nicht gefunden.", yCopyHookCommandFilePath);
				}
			}
			catch (Exception ex)
			{
				// Any exception, such as an unwritable directory, is logged and handed to the
				// listener, and the method returns false.
				DebugLog.WriteLine("Fehler beim Initialisieren des CopyHooks:\r\n" + new ExceptionInfo(ex));
				yListener.AddExceptionInfo(new ExceptionInfo(ex));
			}

			return result;
		}

		/// <summary>
		/// Überprüft die AssemblyFiles und spezifiziert in der Config-Info, welche Files da sind.
		/// </summary>
		/// <param name="yAssemblyFiles">Auszutauschende Assemblies.</param>
		/// <param name="yInfo">Zu füllende Konfigurations-Info.</param>
		private static void FillInAssemblyInfos(string[] yAssemblyFiles, CopyHookConfigurationInfo yInfo)
		{
			// For an empty array the info keeps its empty arrays, so the config gets AssemblyCount
			// 0 and no name keys.
			if (yAssemblyFiles.Length > 0)
			{
				DebugLog.WriteLine("CopyHookCaller: Es wurden {0} AssemblyFiles übergeben.", yAssemblyFiles.Length);
				yInfo.AssemblyFileNames = new string[ yAssemblyFiles.Length];
				yInfo.AssembyFileVersions = new string[ yAssemblyFiles.Length];

				for (int i=0; i < yAssemblyFiles.Length; i++)
				{
					string assemblyFileName = yAssemblyFiles[i];

					string fileVersionString = string.Empty;
					DebugLog.WriteLine("CopyHookCaller: Checke Version der Datei {0}...", assemblyFileName);
					// A relative name is checked against the current working directory. A missing
					// file keeps an empty version, but its name is still recorded.
					if (File.Exists(assemblyFileName))
					{
						try
						{
							fileVersionString = FileVersionInfo.GetVersionInfo(assemblyFileName).FileVersion;
							DebugLog.WriteLine("CopyHookCaller: Datei {0}: Version={1}", assemblyFileName, fileVersionString);
						}
						catch (Exception ex)
						{
							// A failed version lookup is logged and leaves the version empty
							// instead of ending the loop.
							DebugLog.WriteLine("Fehler beim Herausfinden der Dateiversion der Datei " + assemblyFileName + ":" + new ExceptionInfo(ex));
						}
					}

					yInfo.AssemblyFileNames[ i ] = assemblyFileName;
					yInfo.AssembyFileVersions[ i ] = fileVersionString;
				}
			}
			else
			{
				DebugLog.WriteLine("CopyHookCaller: Es wurden keine AssemblyFiles übergeben.");
			}
		}

		/// <summary>
		/// Wartet bis das AnswerFile vorhanden ist und liest dieses aus.
		/// </summary>
		/// <param name="yInfo">Configinfo mit AnswerFileName und DataSetReadyFileName.</param>
		/// <returns>true wenn das AnswerFile eine Zeile "OK" enthält.</returns>
		private static bool WaitForAnswerFile(CopyHookConfigurationInfo yInfo)
		{
			bool result = false;

			// Wartet maximal 1 Minute lang
			DateTime start = DateTime.Now;
			// Polls every 250 ms for the ready file, for at most one minute of clock time, so the
			// caller can block for about a minute.
			while
				(
				!File.Exists(yInfo.DataSetReadyFileName)
				&& DateTime.Now.Subtract(start).TotalMinutes < 1
				)
			{
				System.Threading.Thread.Sleep(250);
			}

			// The ready file is the signal. The answer file is read only once both exist, and a
			// missing answer file gives false even when the ready file arrived.
			if (File.Exists(yInfo.DataSetReadyFileName) && File.Exists(yInfo.AnswerFileName))
			{
				StreamReader reader = File.OpenText(yInfo.AnswerFileName);

				string answer = null;
				// Every line is read. Any line equal to OK after trimming makes the result true,
				// and later lines cannot reset it.
				while ((answer = reader.ReadLine()) != null)
				{
					if (answer.Trim() == "OK")
					{
						result = true;
					}
				}

				reader.Close();	
			}

			return result;
		}
		#endregion
	}
}
