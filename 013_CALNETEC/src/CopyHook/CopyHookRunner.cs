/*
 * Updates a set of files in a destination folder while a target process is stopped, then restarts
 * it, with a backup and rollback path. The constructor creates a unique backup folder next to the
 * entry assembly, reads appSettings and starts a status window on its own thread. DoRun checks the
 * start command and the source files, checks the target process, and writes an answer file with
 * "OK" or an error code. It then waits for the process to exit, copies the files over the
 * destination after backing up the old ones, restarts, and waits for a confirmation file. If
 * copying or restarting fails, DoFallback stops the new process, restores the backups and starts
 * again. SetStatus needs the status window, so ShowStatusWindow must have run and Close must not
 * have run yet.
 */
using System;
using System.IO;
using System.Reflection;
using System.Diagnostics;
using System.Configuration;
using System.Collections;

using System.Threading;
using System.Windows.Forms;
using Process = System.Diagnostics.Process;

using CALNETEC.Common;
using CALNETEC.Common.Exceptions;

namespace CopyHook
{
	public class CopyHookRunner
	{
		#region Fields
		
		/// <summary>
		/// Id of the process that must exit before copying; CheckProcess also requires its
		/// ProcessName to equal _waitForProcessName exactly, case included.
		/// </summary>
		private int		_waitForProcessId		= 0;
		private string	_waitForProcessName		= string.Empty;
		private string	_destinationDirectory	= string.Empty;
		private string	_sourceDirectory		= string.Empty;
		private string	_backupDirectory		= string.Empty;
		/// <summary>
		/// Parent folder of every per-run backup folder; Close deletes it recursively when it is
		/// non-empty, so backups of other runs under it go too.
		/// </summary>
		private string	_backupsDirectory		= string.Empty;
		private string	_answerFileName			= string.Empty;
		private string	_dataSetReadyFileName	= string.Empty;
		private string	_startCommandFilePath	= string.Empty;
		private string	_startCommandParameter	= string.Empty;
		/// <summary>
		/// File the restarted program is expected to create; ClearConfirmationFile removes any
		/// stale copy before each start so that only a new file counts.
		/// </summary>
		private string	_cleanStartConfirmationFile	= string.Empty;
		private string  _batchFile              = "";
		/// <summary>
		/// Parallel arrays indexed alike: entry i comes from AssemblyFileName{i} and
		/// AssemblyFileVersion{i}, and both are empty unless AssemblyCount is positive.
		/// </summary>
		private string[]_assemblyFileNames		= new string[]{};
		private string[]_assemblyFileVersions	= new string[]{};
		/// <summary>
		/// Values below 1 make CorrectFilePath collapse doubled backslashes in the configured
		/// paths.
		/// </summary>
		private int			_configFileVersionNumber	= 0; 
		private string	_statusWindowTitle	= string.Empty; 
		/// <summary>
		/// Id of the process last started by DoExecuteStartCommand; 0 means none, and DoFallback
		/// uses it to stop a restart that failed.
		/// </summary>
		private int		_respawnId			= 0;
		private	FrmStatusWindow	_statusWindow	= null;
		private bool	_noAutoLogin 	= false;
        
		private EngineThread _statusWindowThread = null;
		/// <summary>
		/// Set by the form's Closing handler; the status thread loops on it after Application.Run
		/// returns.
		/// </summary>
		private ManualResetEvent	_statusWindowClosedManualEvent	= new ManualResetEvent(false);
		/// <summary>
		/// Set by the form's Load handler (and again after Application.Run returns);
		/// ShowStatusWindow blocks until it is set.
		/// </summary>
		private ManualResetEvent	_statusWindowCreatedManualEvent	= new ManualResetEvent(false);
		/// <summary>
		/// Set by the Exited handler of the waited-for process; WaitForExitingProcess polls it for
		/// up to 60 s.
		/// </summary>
		private ManualResetEvent	_waitingForProcessExitEvent		= new ManualResetEvent(false);

		/// <summary>
		/// Lazily filled copy of appSettings, built on the first read of ConfigValues.
		/// </summary>
		private Hashtable			_configValues	= null;
		#endregion Fields
		
		#region Konstruktor / Destruktor

		/// <summary>
		/// The order matters: the backup folder exists before any copy, settings are read before
		/// anything uses them, and the status window is created last so later SetStatus calls have
		/// a form to write to.
		/// </summary>
		public CopyHookRunner()
		{
            String strPath = System.IO.Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);
			
			string backupsDirectory = System.IO.Path.Combine(strPath, "Backups");
			_backupsDirectory = backupsDirectory;
			
			// A new GUID subfolder per run keeps this run's backups apart from those of earlier
			// runs.
			string backupDirectory = System.IO.Path.Combine(backupsDirectory, Guid.NewGuid().ToString());
			DirectoryHelper.EnsureDirectoryExists(backupDirectory);
			_backupDirectory = backupDirectory;

			InterpreteAppSettings();
			ShowStatusWindow();
		}
        
		/// <summary>
		/// Runs Close when the object is collected, which also covers DoRun's fallback paths that
		/// return without calling Close themselves.
		/// </summary>
		~CopyHookRunner()
		{
			Close();
		}

		#endregion Konstruktor / Destruktor
		

		#region Methoden

		/// <summary>
		/// Each check returns an empty string on success or an error code (STARTCOMMANDERROR,
		/// NOFILES, ERRORFILES, ERRORPROCESS, ERRORCONCURRENCY); the first failure is written as
		/// the answer together with the DSR file and ends the run before anything is copied.
		/// </summary>
		public void DoRun()
		{
			string rc = CheckFiles();//Pfade u. Files sind i.O.

	        if (rc != String.Empty)
			{
				WriteAnswerFile(rc, true);
				return;
			}

			Process proc = null;
			try
			{
				rc = CheckProcess(ref proc);
				if (rc != String.Empty)
				{
					WriteAnswerFile(rc, true);
					return;
				}

				// "OK" is written without a DSR file; WaitForExitingProcess writes the DSR file
				// once it starts waiting. A later timeout overwrites this answer with
				// ERRORPROCESS.
				WriteAnswerFile("OK", false);
				rc = WaitForExitingProcess(ref proc);
				if (rc != string.Empty)
				{
					WriteAnswerFile(rc, true);
					return;
				}
			}
			finally
			{
				if (proc != null)
				{
					proc.Dispose();
					proc = null;
				}
			}
			
			// Konflikte verhindern, falls Kopiervorgang dieses Antwort-File nicht loeschen konnte im vorhgerigem Fall.
			try
			{
				// File.Delete does not throw when the file is absent; these names are resolved
				// against the current directory here, while WriteAnswerFile combines them with the
				// entry assembly's folder.
				File.Delete(_answerFileName);
				File.Delete(_dataSetReadyFileName);
			}
			catch (Exception exp)
			{
				DebugLog.WriteLine("Fehler beim Löschen des Antwortfiles/DSR-Files:\r\n" + new ExceptionInfo(exp).ToString());
			}
			
			// DoCopy and the restart both fall back to restoring the backups; only a confirmed
			// clean start reaches Close here.
			if (!DoCopy())
			{
				DoFallback();
				return;
			}

			if (!DoRestartAndWaitForCleanStart()) 
			{
				DoFallback();
				return;
			}
			
			Close();
		}

		/// <summary>
		/// When _backupsDirectory is empty, only this run's backup folder is removed. Events are
		/// closed and nulled, and the null checks elsewhere then skip them, so a second call (such
		/// as from the finalizer) finds no window or events left to handle.
		/// </summary>
		public void Close()
		{
			if (_statusWindow != null)
			{
				_statusWindow.DoClose();
				_statusWindow = null;
			}

			if (_backupsDirectory != string.Empty)
			{
				if (Directory.Exists(_backupsDirectory)) 
				{
					try
					{
						DebugLog.WriteLine("Lösche Backups-Ordners des CopyHook.");
						Directory.Delete(_backupsDirectory, true);						
					}
					catch (Exception exp)
					{
						DebugLog.WriteLine("Fehler beim Löschen des Backups-Ordners des CopyHook:\r\n" + new ExceptionInfo(exp).ToString());
					}
				}
			}
			else if (Directory.Exists(_backupDirectory))
			{
				try
				{
					DebugLog.WriteLine("Lösche Backup-Ordners des CopyHook (" + _backupDirectory + ").");
					Directory.Delete(_backupDirectory, true);						
				}
				catch (Exception exp)
				{
					DebugLog.WriteLine("Fehler beim Löschen des Backup-Ordners des CopyHook(" + _backupDirectory + "):\r\n" + new ExceptionInfo(exp).ToString());
				}
			}

			if (_statusWindowClosedManualEvent != null)
			{
				_statusWindowClosedManualEvent.Close();
			}
			_statusWindowClosedManualEvent = null;

			if (_statusWindowCreatedManualEvent != null)
			{
				_statusWindowCreatedManualEvent.Close();
			}
			_statusWindowCreatedManualEvent = null;

			if (_waitingForProcessExitEvent != null)
			{
				_waitingForProcessExitEvent.Close();
			}
			_waitingForProcessExitEvent = null;
		}

		/// <summary>
		/// A key whose value is null is not stored, and an exception while reading a key skips only
		/// that key, so lookups for it return null and the caller's default applies.
		/// </summary>
		private Hashtable ConfigValues
		{
			get
			{
				if (_configValues == null)
				{
					_configValues = new Hashtable();
					foreach (string name in ConfigurationManager.AppSettings.AllKeys)
					{
						try
						{
                            object val = ConfigurationManager.AppSettings[name];
                            if (null != val)
                            {
                                _configValues[name] = val;
                            }
						}
						catch {}
					}
				}

				return _configValues; 
			}
		}

		/// <summary>
		/// Returns the default when the key is missing; any stored string, including an empty one,
		/// replaces it.
		/// </summary>
		private string GetConfigValue(string yName, string yDefault)
		{
			string result = yDefault;
			object val = ConfigValues[yName];
			if (val is string)
			{
				result = (string)val;
			}
			return result;
		}


		/// <summary>
		/// Only a case-insensitive "true" gives true; any other stored string, such as "yes" or
		/// "1", gives false. A missing key gives the default.
		/// </summary>
		private bool GetConfigValue(string yName, bool yDefault)
		{
			bool result = yDefault;
			object val = ConfigValues[yName];
			if (val is string)
			{
				if (((string)val).ToLowerInvariant() == "true") 
				{
					result = true;
				}
				else
				{
					result = false;
				}
			}
			return result;
		}


		/// <summary>
		/// Parses by hand: trims, takes one optional sign, trims again, and requires every
		/// remaining character to be a digit. For example, " -42 " gives mult -1 and "42", so -42;
		/// "- 7" gives -7; "12a" or a lone "+" leaves the default.
		/// </summary>
		private int GetConfigValue(string yName, int yDefault)
		{
			int result = yDefault;
			string s = GetConfigValue(yName,"").Trim();
			
			if (s.Length > 0)
			{
				int start	= 0;
				int mult	= 1;
				#region s parsen
				if (s[0] == '+')
				{
					mult	= +1;
					start	= 1;
				}
				else if (s[0] == '-')
				{
					mult	= -1;
					start	= 1;
				}
				
				if (s.Length >= start+1) 
				{
					s = s.Substring(start).Trim();
					bool isValid = true;
					for (int i = 0; i < s.Length; i++)
					{
						if (!Char.IsDigit(s, i))
						{
							isValid = false;
						}
					}
					if (isValid)
					{
						result = (int.Parse(s)*mult);
					}
				}
				#endregion
			}
			return result;
		}

		private void InterpreteAppSettings()
		{
			// VersionNumber is read first because CorrectFilePath, used on the following lines,
			// depends on _configFileVersionNumber.
			_configFileVersionNumber = DataHelpers.ConvertToInt(GetConfigValue("VersionNumber",string.Empty),0);
			_statusWindowTitle = GetConfigValue("WindowTitle",string.Empty);
			_waitForProcessId = GetConfigValue("WaitForProcessId",0); 
			_waitForProcessName = GetConfigValue("WaitForProcessName",string.Empty);
			_sourceDirectory = CorrectFilePath(GetConfigValue("SourceDirectory",string.Empty));
			_destinationDirectory = CorrectFilePath(GetConfigValue("DestinationDirectory",string.Empty));
			_answerFileName = CorrectFilePath(GetConfigValue("AnswerFileName",string.Empty)); 
			_dataSetReadyFileName = CorrectFilePath(GetConfigValue("DataSetReadyFileName",string.Empty));
			_startCommandFilePath = CorrectFilePath(GetConfigValue("StartCommandFilePath",string.Empty));
			_startCommandParameter = CorrectFilePath(GetConfigValue("StartCommandParameter",string.Empty));
			_cleanStartConfirmationFile = CorrectFilePath(GetConfigValue("CleanStartConfirmationFile",string.Empty));
            _batchFile = GetConfigValue("BatchFile",string.Empty);
			_noAutoLogin = GetConfigValue("NoAutoLogin", false);
		
			// Keys are zero-based: AssemblyCount=2 reads AssemblyFileName0/1 and
			// AssemblyFileVersion0/1. A count of zero or less leaves the arrays empty, which
			// CheckFiles reports as NOFILES.
			int assemblyCount = GetConfigValue("AssemblyCount",0);
			if (assemblyCount > 0)
			{
				_assemblyFileNames	= new string[assemblyCount];
				_assemblyFileVersions	= new string[assemblyCount];
				for (int i = 0; i < assemblyCount; i++)
				{ 
					_assemblyFileNames[i]	= GetConfigValue("AssemblyFileName"+i, string.Empty);
					_assemblyFileVersions[i]= GetConfigValue("AssemblyFileVersion"+i, string.Empty);
				}
			}
		}

		/// <summary>
		/// With a version number below 1, every doubled backslash becomes one, so "C:\\App\\bin"
		/// becomes "C:\App\bin"; from version 1 on the path is returned unchanged.
		/// </summary>
		private string CorrectFilePath(string yFilepath)
		{
			string result = yFilepath;
			if (_configFileVersionNumber < 1)
			{
				result = yFilepath.Replace(@"\\", @"\");
			}
			return result;
		}

		/// <summary>
		/// Checks run in this order: start command configured and present, backup folder known,
		/// file list non-empty, then each file's existence and version. An empty file name is
		/// skipped.
		/// </summary>
		private string CheckFiles()
		{
			string result = string.Empty;
			SetStatus("Prüfe Restart-Command-File...");

            if (_startCommandFilePath == string.Empty)
            {
                DebugLog.WriteLine("Kein Startcommand angegeben.");
                result = "STARTCOMMANDERROR";
            }
            else if (System.IO.File.Exists(_startCommandFilePath))
            {
                SetStatus("Prüfe Assembly-Files...");

                if (_backupDirectory != string.Empty)
                {
                    if (_assemblyFileNames.Length != 0)
                    {
                        #region Prüfe Assemblies
                        try
                        {
                            for (int i = 0; i < _assemblyFileNames.Length; i++)
                            {
                                string fileName = _assemblyFileNames[i];
                                string fullFileName = System.IO.Path.Combine(_sourceDirectory, fileName);

                                // Looks up each name under _sourceDirectory, so the check is on
                                // the new files about to be copied, not on the installed ones.
                                SetStatus("Prüfe Assembly " + fileName + " (" + (i + 1) + " von " + _assemblyFileNames.Length + ")...");

                                #region Assembly prüfen
                                try
                                {
                                    string version = string.Empty;
                                    if (i < _assemblyFileVersions.Length)
                                    {
                                        version = _assemblyFileVersions[i];
                                    }

                                    if (fileName != string.Empty)
                                    {
                                        if (System.IO.File.Exists(fullFileName))
                                        {

                                            // The version check is skipped, and the file counts as
                                            // good, when either the file's FileVersion or the
                                            // configured version is missing or cannot be parsed as
                                            // System.Version.
                                            bool doCheckForCorrectVersion = true;
                                            var info = FileVersionInfo.GetVersionInfo(fullFileName);
                                            System.Version actVersion = new System.Version();
                                            System.Version versionToCheck = new System.Version();
                                            try
                                            {
                                                if (!StringHelpers.IsNullOrEmpty(info.FileVersion))
                                                {
                                                    actVersion = new System.Version(info.FileVersion);
                                                }
                                                else
                                                {
                                                    doCheckForCorrectVersion = false;
                                                }
                                            }
                                            catch (System.Exception exp)
                                            {
                                                DebugLogE.WriteLine("Datei {0} hat FileVersion {1}, Version konnte nicht in Typ Version umgewandelt werden:\r\n{2}", fullFileName, info.FileVersion, new ExceptionInfo(exp));
                                                doCheckForCorrectVersion = false;
                                            }
                                            try
                                            {
                                                if (!StringHelpers.IsNullOrEmpty(version))
                                                {
                                                    versionToCheck = new System.Version(version);
                                                }
                                                else
                                                {
                                                    doCheckForCorrectVersion = false;
                                                }
                                            }
                                            catch (System.Exception exp)
                                            {
                                                DebugLogE.WriteLine("Version {0} konnte nicht in Typ Version umgewandelt werden:\r\n{1}", version, new ExceptionInfo(exp));
                                                doCheckForCorrectVersion = false;
                                            }

                                            if (doCheckForCorrectVersion && version != string.Empty)
                                            {
                                                if (versionToCheck.CompareTo(actVersion) > 0)
                                                {
                                                    DebugLogE.WriteLine("Assembly " + fileName + " (" + (i + 1) + " von " + _assemblyFileNames.Length + ") hat falsche Version(Soll:{0} Ist:{1}).", versionToCheck, actVersion);
                                                    result = "ERRORFILES";
                                                    break;
                                                }
                                            }

                                        }
                                        else
                                        {
                                            DebugLogE.WriteLine("Assembly " + fileName + " (" + (i + 1) + " von " + _assemblyFileNames.Length + ") wurde nicht gefunden.");
                                            result = "ERRORFILES";
                                            break;
                                        }
                                    }
                                }
                                #endregion Assembly prüfen
                                catch (System.Exception exp)
                                {
                                    // Unlike the cases above, this catch does not break, so later
                                    // files are still checked. result stays ERRORFILES because it
                                    // is never reset.
                                    DebugLogE.WriteLine("Fehler beim Untersuchen von File " + fileName + ":\r\n" + new ExceptionInfo(exp).ToString());
                                    result = "ERRORFILES";
                                }
                            }
                        }
                        catch (System.Exception exp)
                        {
                            DebugLog.WriteLine("Fehler beim Untersuchen der übergebenen Files:\r\n" + new ExceptionInfo(exp).ToString());
                            result = "ERRORFILES";
                        }
                        #endregion Prüfe Assemblies
                    }
                    else
                    {
                        DebugLog.WriteLine("Es wurden keine AssemblyFiles angegeben.");
                        result = "NOFILES";
                    }
                }
                else
                {
                    DebugLog.WriteLine("Es wurden kein Backup-Verzeichnis ermittelt.");
                    result = "NOFILES";
                }
            }
            else
            {
                DebugLog.WriteLine("Startcommand {0} wurde nicht gefunden.", _startCommandFilePath);
                result = "STARTCOMMANDERROR";
            }
			
			return result;
		}

		/// <summary>
		/// Takes the folder from StartInfo.WorkingDirectory, else from StartInfo.FileName, else
		/// from MainModule's file path. It returns "" if none gives a value, and on an exception it
		/// logs and returns what was found so far.
		/// </summary>
		private string GetProcessWorkingDirectory(Process yProcess)
		{
			string procPath = "";
			try
			{
				if (yProcess.StartInfo != null)
				{
					procPath = yProcess.StartInfo.WorkingDirectory;
					if (procPath == "")
					{
						procPath = yProcess.StartInfo.FileName;
						if (procPath != "")
						{
							procPath = System.IO.Path.GetDirectoryName(procPath);
						}
					}

					if (procPath == "" && yProcess.MainModule != null)
					{
						procPath = yProcess.MainModule.FileName;
						if (procPath != "")
						{
							procPath = System.IO.Path.GetDirectoryName(procPath);
						}
					}
				}

				if (procPath != "")
				{
					DebugLog.WriteLine("Process {0}[{1}] wurde gestartet aus {2}",  yProcess.ProcessName,yProcess.Id, procPath);
				}
				else
				{
					DebugLog.WriteLine("Process {0}[{1}]: Es konnte nicht ermittelt werden, aus welchem Verzeichnis er gestartet wurde.", yProcess.ProcessName, yProcess.Id);
				}
			}
			catch (Exception ex)
			{
				DebugLog.WriteLine("Fehler:\r\n{0}", new ExceptionInfo(ex));
			}

			return procPath;
		}

		/// <summary>
		/// The ref parameter lets DoRun reuse the looked-up Process in WaitForExitingProcess and
		/// dispose it once in its finally block.
		/// </summary>
		private string CheckProcess(ref Process yProcess)
		{
			string result = string.Empty;
            try
            {
                if (yProcess == null)
                {
                    SetStatus("Suche Prozeß Id " + _waitForProcessId.ToString() + "...");
                    // GetProcessById throws ArgumentException when no process has that id; the
                    // catch below turns that into ERRORPROCESS.
                    yProcess = Process.GetProcessById(_waitForProcessId);
                }

                if (yProcess != null)
                {
                    string procPath = GetProcessWorkingDirectory(yProcess);

                    procPath = procPath.ToUpper();
                    SetStatus(string.Format("Prüfe Prozeßnamen {0}[{1}]...", _waitForProcessName, _waitForProcessId));
                    if (yProcess.ProcessName == _waitForProcessName)
                    {
                        SetStatus("Prüfe, ob Prozeß " + _waitForProcessName + " nur einmal läuft...");

                        //Prüfung nach Verzeichnis, damit Prozesse gleichen Namens in versch. Dirs nicht das Starten u. Aktualisieren dieses Prozesses verhindern.
                        Process[] aktuelleProces = Process.GetProcessesByName(_waitForProcessName);

                        // The target process is itself in the list and counts as one, so cnt > 1
                        // means another instance. Two instances from C:\APP give 2 and
                        // ERRORCONCURRENCY; one from C:\APP and one from D:\OTHER give 1. A
                        // process whose folder can't be determined ("") also counts as a match.
                        int cnt = 0;
                        foreach (Process aktProc in aktuelleProces)
                        {
                            try
                            {
                                string aktPath = GetProcessWorkingDirectory(aktProc);
                                aktPath = aktPath.ToUpper();
                                if ((aktPath == "") || (aktPath == procPath))
                                {
                                    cnt++;
                                }
                            }
                            catch
                            {
                            }
                        }

                        if (cnt > 1)
                        {
                            DebugLog.WriteLine("Es gibt {0} Processes mit Namen {1} die auf das Verzeichnis {2} verweisen. Es laufen daher mehrere Prozesse, daher wird das Kopieren nicht durchgeführt, weil die Gefahr besteht, daß die anderen Prozesse dann nicht die richtigen Assembly-Versionen bekommen.", cnt, _waitForProcessName, procPath);
                            result = "ERRORCONCURRENCY";
                        }


                    }
                    else
                    {
                        DebugLog.WriteLine("Der Process mit der Id " + _waitForProcessId.ToString() + " hatte nicht den richtigen Namen.\r\nDer Name war " + yProcess.ProcessName + ", sollte aber " + _waitForProcessName + " sein.");
                        result = "ERRORPROCESS";
                    }
                }
                else
                {
                    DebugLog.WriteLine("Der Process mit der Id " + _waitForProcessId.ToString() + " konnte nicht gefunden werden.");
                    result = "ERRORPROCESS";
                }
            }

            catch (Exception exp)
            {
                DebugLog.WriteLine("Fehler beim Warten auf Process Id=" + _waitForProcessId.ToString() + ", Name=" + _waitForProcessName + ":\r\n" + new ExceptionInfo(exp).ToString());
                result = "ERRORPROCESS";
            }
			
			return result;
		}

		/// <summary>
		/// Error answers pass yWriteDSR true so the DSR file accompanies them. A failed write is
		/// only logged and never stops the run.
		/// </summary>
		private void WriteAnswerFile(string yContent, bool yWriteDSR)
		{
			string path = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetEntryAssembly().Location);
			try
			{
				// Path.Combine returns _answerFileName unchanged when it is rooted, so absolute
				// paths are used as given and relative ones land beside the entry assembly.
				using (StreamWriter sw = File.CreateText(System.IO.Path.Combine(path, _answerFileName)))
				{
					sw.Write(yContent);
				}
			}
			catch (Exception exp)
			{
				DebugLog.WriteLine("Fehler beim Schreiben des Antwortfiles:\r\n" + new ExceptionInfo(exp).ToString());
			}
			if (yWriteDSR)
			{
				WriteDSRFile();
			}
		}

		private void WriteDSRFile()
		{
			string path = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetEntryAssembly().Location);
			try
			{
				using (TextWriter sw = File.CreateText(System.IO.Path.Combine(path, _dataSetReadyFileName)))
				{
					sw.Write("DSR");
				}
			}
			catch (Exception exp)
			{
				DebugLog.WriteLine("Fehler beim Schreiben des DSR-Files:\r\n" + new ExceptionInfo(exp).ToString());
			}
		}

		/// <summary>
		/// The window is created by ShowStatusWindow and set to null by Close, so this must only be
		/// called between those two. DoEvents pumps messages on the calling thread.
		/// </summary>
		private void SetStatus(string yText)
		{
			DebugLogP.WriteLine(yText);
			_statusWindow.StatusText = yText;
			Application.DoEvents();
		}

		/// <summary>
		/// Polls the created event in 50 ms waits until the worker thread's form raises Load. The
		/// loop also ends if Close has nulled the event.
		/// </summary>
		private void ShowStatusWindow()
		{
			if (_statusWindowCreatedManualEvent != null)
			{
				_statusWindowCreatedManualEvent.Reset();
			}
			_statusWindowThread = new EngineThread(new ThreadStart(this.WorkerThreadShowStatusWindow));
			_statusWindowThread.Name = "StatusWindow";
			_statusWindowThread.Start();

			while (_statusWindowCreatedManualEvent != null && !_statusWindowCreatedManualEvent.WaitOne(50, false))
			{
				Thread.Sleep(10);
			}
			Application.DoEvents();
			Thread.Sleep(500);
			DebugLog.WriteLine("Status-Window wurde erzeugt.");
		}

		/// <summary>
		/// Runs on the status thread: handlers are attached before Application.Run so Load and
		/// Closing reach this object, and Run blocks this thread until the form closes.
		/// </summary>
		private void WorkerThreadShowStatusWindow()
		{
			if (_statusWindowClosedManualEvent != null)
			{
				_statusWindowClosedManualEvent.Reset();
			}
			    
			_statusWindow = new FrmStatusWindow();
			_statusWindow.Text = _statusWindowTitle;
			Application.DoEvents();
			_statusWindow.Closing	+= new System.ComponentModel.CancelEventHandler(_statusWindow_Closing);
			_statusWindow.Load		+= new EventHandler(_statusWindow_Load);
			Application.EnableVisualStyles();
			Application.Run(_statusWindow);

			// Setting the created event after Run returns also releases ShowStatusWindow if the
			// form closed without raising Load.
			if (_statusWindowCreatedManualEvent != null)
			{
				_statusWindowCreatedManualEvent.Set();
			}
			while (_statusWindowClosedManualEvent != null && !_statusWindowClosedManualEvent.WaitOne(50, false))
			{
				Application.DoEvents();
				Thread.Sleep(10);
			}
		}

		private void _statusWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if (_statusWindowClosedManualEvent != null)
			{
				_statusWindowClosedManualEvent.Set();
			}
		}

		/// <summary>
		/// Waits up to 60 s for the Exited event. On timeout it returns ERRORPROCESS, and DoRun
		/// then overwrites the earlier "OK" answer.
		/// </summary>
		private string WaitForExitingProcess(ref Process yProcess)
		{
			string result = string.Empty;
			try
			{
				if (yProcess == null)
				{
					SetStatus("Suche Prozeß Id " + _waitForProcessId.ToString() + "...");
					yProcess = Process.GetProcessById(_waitForProcessId);
				}

				if (yProcess != null)
				{
					if (_waitingForProcessExitEvent != null)
					{
						_waitingForProcessExitEvent.Reset();
					}

					SetStatus("Warte auf Beendigung von Prozeß " + _waitForProcessName + "...");
					
					// EnableRaisingEvents must be true for Exited to be raised; the handler is
					// attached before the DSR file is written and the wait begins.
					yProcess.EnableRaisingEvents = true;
					yProcess.Exited += new EventHandler(procWaitingFor_Exited);
					WriteDSRFile();
					
					DateTime timeout = DateTime.Now;
					while (_waitingForProcessExitEvent != null && !_waitingForProcessExitEvent.WaitOne(100, false) && DateTime.Now.Subtract(timeout).TotalSeconds < 60)
					{
						Thread.Sleep(100);
					}

					// A final short wait decides the result, so an exit signalled just as the 60 s
					// loop ended still counts as success.
					if (_waitingForProcessExitEvent == null || !_waitingForProcessExitEvent.WaitOne(50, false))
					{
						DebugLogE.WriteLine("Der Process mit der Id " + _waitForProcessId.ToString() + " hat nicht rechtzeitig seine Ausführung beendet.\r\nEs wurde " + DateTime.Now.Subtract(timeout).TotalSeconds.ToString() + " s darauf gewartet.");
						result = "ERRORPROCESS";
					}
				}
				else
				{
					DebugLogE.WriteLine("Der Process mit der Id " + _waitForProcessId.ToString() + " konnte nicht gefunden werden.");
                    result = "ERRORPROCESS";
				}
			}
			catch (Exception exp)
			{
				DebugLogE.WriteLine("Fehler beim Warten auf Process Id=" + _waitForProcessId.ToString() + ", Name=" + _waitForProcessName + ":\r\n" + new ExceptionInfo(exp).ToString());
				result = "ERRORPROCESS";
			}
			
			return result;
		}

		private void procWaitingFor_Exited(object sender, System.EventArgs e)
		{
			DebugLog.WriteLine("Der getrackte Prozeß wurde beendet.");
			if (_waitingForProcessExitEvent != null)
			{
				_waitingForProcessExitEvent.Set();
			}
		}

		private void _statusWindow_Load(object sender, EventArgs e)
		{
			if (_statusWindowCreatedManualEvent != null)
			{
				_statusWindowCreatedManualEvent.Set();
			}
		}

		/// <summary>
		/// For each non-empty name, creates any needed destination subfolder, backs up an existing
		/// destination file to the same relative path under the backup folder, then copies the
		/// source over it. For example, "plugins\a.dll" creates destination\plugins. The first
		/// failure stops the loop and returns false, leaving earlier files copied for DoFallback to
		/// restore.
		/// </summary>
		private bool DoCopy()
		{
			bool result = true;

			SetStatus("Starte Update-Vorgang...");
			for (int i = 0; i < _assemblyFileNames.Length; i++) 
			{
				string fileName = _assemblyFileNames[i];
				if (fileName == string.Empty)
				{
					continue;
				}
				SetStatus("Update: Datei " + fileName + " (" + (i + 1) + " von " + _assemblyFileNames.Length + ")...");

				string sourceFileName		= System.IO.Path.Combine(_sourceDirectory, fileName);
				
				string destinationFileName	= System.IO.Path.Combine(_destinationDirectory, fileName);

				string backupFileName		= System.IO.Path.Combine(_backupDirectory, fileName);

				#region Aktuelles Assembly wegsichern
				try
				{
					#region Verzeichnisse anlegen falls nicht vorhanden
					string destinationPath	= System.IO.Path.GetDirectoryName(destinationFileName);
					// For a plain file name the folder is _destinationDirectory itself, so only
					// names with subfolders need a folder created.
					if (destinationPath != _destinationDirectory) // nicht notwendig, weil existiert schon
					{
						DirectoryHelper.EnsureDirectoryExists(destinationPath);
					}
					if (System.IO.File.Exists(destinationFileName))
					{
						string backupPath = System.IO.Path.GetDirectoryName(backupFileName);
						if (backupPath != _backupDirectory) // nicht notwendig, weil existiert schon
						{
							DirectoryHelper.EnsureDirectoryExists(backupPath);
						}
						DebugLog.WriteLine("Sichere Datei {0} nach {1} weg.",destinationFileName, backupFileName);
						System.IO.File.Copy(destinationFileName, backupFileName, true);
					}
					#endregion

					#region Files kopieren
					try
					{
						DebugLog.WriteLine("Kopiere Datei {0} nach {1} ...", sourceFileName, destinationFileName);
						System.IO.File.Copy(sourceFileName, destinationFileName, true);
					}
					catch (Exception exp)
					{
						DebugLog.WriteLine("Fehler beim Kopieren der Datei " + fileName + ":\r\n" + new ExceptionInfo(exp).ToString());
						result = false;
						break;
					}
					#endregion Files kopieren
				}
				catch (Exception exp)
				{
					DebugLog.WriteLine("Fehler beim Wegsichern der Datei " + fileName + ":\r\n" + new ExceptionInfo(exp).ToString());
					result = false;
					break;
				}
				#endregion
			}

			return result;
		}

		/// <summary>
		/// If a restart already happened, first asks that process to close its main window. If
		/// CloseMainWindow returns false it kills it, then waits up to five minutes for it to exit.
		/// GetProcessById throws once the process is gone, which counts as nothing to stop.
		/// </summary>
		private void DoFallback()
		{
			SetStatus("Starte Fallback-Vorgang...");
			if (_respawnId != 0)
			{
				DebugLog.WriteLine("Es wurde gerade schon ein neuer Prozeß gestartet.");
				Process respawnedProcess = null;
				try
				{
					respawnedProcess = Process.GetProcessById(_respawnId);
				}
				catch 
				{
					respawnedProcess = null;
				}

				if (respawnedProcess != null)
				{
					DebugLog.WriteLine("Beende gerade gestarteten Process...(CloseMainWindow)");
					SetStatus("Warte auf Beendigung des fehlerhaften Prozesses...");
					if (!respawnedProcess.CloseMainWindow())
					{
						DebugLog.WriteLine("Terminiere gerade gestarteten Process...(Kill)");
						SetStatus("Terminiere fehlerhaften Prozeß...");
						respawnedProcess.Kill();
					}
					DebugLog.WriteLine("Warte auf Processbeendigung...");
					respawnedProcess.WaitForExit(300000); // 5 min
					DebugLog.WriteLine("Process beendet.");
				}
			}
			for (int i = 0; i < _assemblyFileNames.Length; i++) 
			{
				string fileName = _assemblyFileNames[i];
				SetStatus("Fallback: Datei " + fileName + " (" + (i + 1) + " von " + _assemblyFileNames.Length + ")...");
				string destinationFileName  = System.IO.Path.Combine(_destinationDirectory, fileName);
				string backupFileName = System.IO.Path.Combine(_backupDirectory, fileName);
				try
				{
					// Only files that had a destination copy were backed up. Files new to the
					// destination keep the copied version, and a failed restore is logged while
					// the loop continues.
					if (File.Exists(backupFileName))
					{
						File.Copy(backupFileName, destinationFileName, true);
					}
				}
				catch (Exception exp)
				{
					DebugLog.WriteLine("Fehler beim Wiederherstellen der Datei " + fileName + ":\r\n" + new ExceptionInfo(exp).ToString());
				}
			}

			// The confirmation result is not checked; DoFallback ends either way.
			if (DoExecuteStartCommand())
			{
				WaitForConfirmationFile();
			}
		}

		/// <summary>
		/// Starts the start command directly (UseShellExecute false) and records the new process id
		/// in _respawnId for DoFallback. Returns false and logs if the start throws.
		/// </summary>
		private bool DoExecuteStartCommand()
		{
			bool result = true;

			SetStatus("Nehme Tätigkeit wieder auf...");
			try
			{
                DebugLog.WriteLine("Starte nun neuen Prozess mit: {0} {1}", _startCommandFilePath, _startCommandParameter);
                ProcessStartInfo psi = new ProcessStartInfo(_startCommandFilePath);
                if (_startCommandParameter != string.Empty)
                {
                    psi.Arguments = _startCommandParameter;
                }
                // Appends " NoAutoLogin" when the setting is on and the arguments do not already
                // contain it in any casing. For example, "/x" becomes "/x NoAutoLogin", and with
                // no parameter the arguments are " NoAutoLogin".
                if (_noAutoLogin && !psi.Arguments.ToLowerInvariant().Contains("noautologin"))
                {
                    psi.Arguments += " NoAutoLogin";
                }
                psi.UseShellExecute = false;
                Process proc = Process.Start(psi);
                _respawnId = proc.Id;
			}
			catch (Exception exp)
			{
				DebugLog.WriteLine("Fehler beim Starten des StartCommands:\r\n" + new ExceptionInfo(exp).ToString());
				result = false;
			}

			return result;
		}

		/// <summary>
		/// Polls every 250 ms for up to one minute and shows the remaining time; about 10 s in, the
		/// status reads "noch 50 s". When the file appears, it waits 1 s and deletes it. A failed
		/// delete is only logged and still returns true.
		/// </summary>
		private bool WaitForConfirmationFile()
		{
			bool result = false;
			SetStatus("Warte auf Bestätigung für Problemlosen Neustart...");

			DateTime timeout = DateTime.Now;
			TimeSpan maxTime = new TimeSpan(0, 1, 0);
			while (DateTime.Now.Subtract(timeout) < maxTime)
			{
				if (System.IO.File.Exists(_cleanStartConfirmationFile))
				{
					result = true;
					break;
				}
				Thread.Sleep(250);
				DateTime etatime = timeout.Add(maxTime);
				TimeSpan diff = etatime.Subtract(DateTime.Now);
				SetStatus(string.Format("Warte auf Bestätigung für Problemlosen Neustart...(noch {0:##0} s)", diff.TotalSeconds));
			}
			if (result)
			{
				SetStatus("Bestätigung eingelangt.");
				try
				{
					Thread.Sleep(1000);
					File.Delete(_cleanStartConfirmationFile);
				}
				catch (Exception exp)
				{
					DebugLog.WriteLine("Fehler beim Löschen des CleanStartConfirmationFiles:\r\n" + new ExceptionInfo(exp).ToString());
				}
			}
			return result;
		}


		/// <summary>
		/// Without this, a confirmation file left from an earlier start would make
		/// WaitForConfirmationFile succeed at once.
		/// </summary>
		private void ClearConfirmationFile()
		{
			if (System.IO.File.Exists(_cleanStartConfirmationFile))
			{
				DebugLog.WriteLine("Entferne CleanStartConfirmationFile...");
				try
				{
					System.IO.File.Delete(_cleanStartConfirmationFile);
				}
				catch (Exception exp)
				{
					DebugLog.WriteLine("Fehler beim Entfernen des CleanStartConfirmationFiles:\r\n" + new ExceptionInfo(exp).ToString());
				}
			}
		}

		/// <summary>
		/// Returns true only if the start command launched and the confirmation file appeared
		/// within a minute; DoRun runs DoFallback on false.
		/// </summary>
		private bool DoRestartAndWaitForCleanStart()
		{
			bool result = false;
			ClearConfirmationFile();

			if (!DoExecuteStartCommand())
				return result;

			if (!WaitForConfirmationFile())
				return result;

			else {
				result = true;
			}
			return result;
		}
		#endregion
	}
}
