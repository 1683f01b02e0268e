/*
 * Starts the CoreAdmin main service and blocks the caller until that service reports that it is
 * running, while keeping a lock file open. The constructor first creates the lock file. It then
 * picks an event log, falling back to the one passed in when the configured log cannot be opened.
 * Finally it builds MainService, subscribes to its up-and-running event and waits on a
 * ManualResetEvent that the handler sets. Close stops the service and cancels outstanding jobs,
 * while Dispose only releases the lock file, so a caller needs both.
 */
using System;
using System.Data.OleDb;
using System.Diagnostics;

// *** ServiceHelpers ***
using CALNETEC.Common.WindowsService;
using CALNETEC.Common;

using CALNETEC.Environment.Data.Configuration.Static;
using System.IO;
using System.Reflection;
using CALNETEC.Common.Exceptions;
using System.Threading;

namespace CoreAdminService
{
    public class MainServiceLoader : IDisposable
    {
        #region Variablen
        private EventLog _serviceEventLog = null;
        private MainService _mainService;
        private FileStream _lockFileStream = null;
        /// <summary>
        /// Starts unsignalled and is set by the up-and-running handler to release the constructor's
        /// wait.
        /// </summary>
        private ManualResetEvent _mevServiceUpAndRunning = new ManualResetEvent(false);
        #endregion


        #region Konstruktoren
        public MainServiceLoader(CoreAdminStaticConfiguration yStaticConfiguration, EventLog yWindowsEventLog, bool yDaemonMode)
        {
            // Runs before anything else so the file exists while the service starts; a failure
            // there is only debug-logged and does not stop construction.
            CreateLockingFile();
            _serviceEventLog = EventLogCreator.GetEventLog(yStaticConfiguration.EventLogName, yStaticConfiguration.EventLogSource);
            // A null from GetEventLog triggers the fallback; if the Windows log passed in is null
            // as well, no warning is written and the later log calls receive null.
            if (_serviceEventLog == null)
            {
                _serviceEventLog = yWindowsEventLog;
                if (_serviceEventLog != null)
                {
                    EventLogWriter.WriteWarning(_serviceEventLog, "Konnte EventLog für CoreAdmin-Service (Name:{0},Source:{1}) nicht öffnen. Es wird stattdessen das WindowsService-Eventlog verwendet.", yStaticConfiguration.EventLogName, yStaticConfiguration.EventLogSource);
                }
            }

            try
            {
                //Konstruktion und Initialisierung....
                try
                {
                    _mainService = new MainService(yStaticConfiguration, _serviceEventLog, yDaemonMode);
                    // The handler is attached before StartWaiting, so the state change is still
                    // caught if it is raised during the start call itself.
                    _mainService.UpAndRunningStateReached += new EventHandler(_mainService_UpAndRunningStateReached);
                    _mainService.StartWaiting();
                    // Waits without a timeout: if the up-and-running event never fires, the
                    // constructor never returns.
                    _mevServiceUpAndRunning.WaitOne();                    
                }
                catch (Exception ex)
                {
                    // A start failure is debug-logged and passed on to the outer handler, which
                    // writes it to the event log; MainService may be null.
                    DebugLog.WriteLine("Fehler beim Starten des CoreAdmins:\r\n" + new ExceptionInfo(ex));
                    throw;
                }
                EventLogWriter.WriteInfo(_serviceEventLog, "CoreAdmin-MainService gestartet.");
            }
            catch (Exception ex)
            {
                //Passiert systemweit nur einmal und kann daher nicht installationsbspezifisch formuliert werden!
                EventLogWriter.WriteError(_serviceEventLog, "Fehler beim Starten des CoreAdmin-MainServices: " + ex.Message + " (" + ex.StackTrace + ")");
            }
        }
        #endregion

        #region Events
        #endregion

        #region Methoden

        #region Close()
        public void Close()
        {
            if (_mainService != null)
            {
                // Setting the field to null makes a second Close do nothing.
                _mainService.StopWaiting();
                _mainService = null;

                //offene WCF-Verbindungen schließen
                JobWithTimeOut.CancelAllJobs();
            }
        }
        #endregion

        #endregion

        #region Eigenschaften
        public MainService MainService
        {
            get
            {
                return _mainService;
            }
        }
        #endregion

        #region Methoden
        #region CreateLockingFile()
        public void CreateLockingFile()
        {
            // Repeated calls keep the existing stream, so the file is created at most once per
            // instance.
            if (_lockFileStream != null) return;

            try
            {
                // The file sits next to the executing assembly; File.Create opens it without
                // sharing, so other processes cannot open it while the stream stays open.
                string lockFile = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "locking.file");
                _lockFileStream = File.Create(lockFile);
            }
            catch (Exception ex)
            {
                DebugLog.WriteLine("Fehler beim Erstellen des Locking-Files:\r\n{0}", new ExceptionInfo(ex));
            }

        }
        #endregion

        #region Dispose() 
        public void Dispose()
        {
            try
            {
                if (_lockFileStream != null)
                {
                    try
                    {
                        _lockFileStream.Close();
                    }
                    finally
                    {
                        // Cleared in finally so the field is reset even when Close throws.
                        _lockFileStream = null;
                    }
                }
            }
            catch { } //keine Fehlerbehandlung nötig.
        }
        #endregion

        private void _mainService_UpAndRunningStateReached(object sender, EventArgs e)
        {
            // Releases the WaitOne in the constructor.
            _mevServiceUpAndRunning.Set();
        }
        #endregion

    }
}
