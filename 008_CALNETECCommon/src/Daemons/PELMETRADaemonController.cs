using System;
using CALNETEC.Common.Exceptions;


namespace CALNETEC.Common.Daemons
{
    /// <summary>
    /// Remote-Controller zum Sichten bzw. Starten und Stoppen von remote laufenden Daemons
    /// </summary>
    [Serializable]
    public class PELMETRADaemonController : MarshalByRefWithLifetimeManagement
    {
        private string _daemonName = "";
        private string _hostName = "";
        private string _exeFilePath = "";
        /// <summary>
        /// This starts as an empty array so that a start without extra arguments does not pass
        /// null; the setter can still assign null.
        /// </summary>
        private string[] _additionalStartParameters = new string[0];

        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="yDaemonName">Daemon-Name</param>
        /// <param name="yDaemonExeFilepath">Exe-Datei-Pfad des Daemons (Absolutpfad)</param>
        /// <param name="yHostName">Host-Name (leer/null für [Aktueller Host])</param>
        public PELMETRADaemonController(string yDaemonName, string yDaemonExeFilepath, string yHostName = null)
        {
            _daemonName = yDaemonName;
            // A null, empty or blank host name leaves _hostName as "", which means the current
            // host.
            if (!StringHelpers.IsNullOrEmptyTrimmed(yHostName))
            {
                _hostName = yHostName;
            }
            _exeFilePath = yDaemonExeFilepath;
        }

        /// <summary>
        /// Damonname (Instanzname)
        /// </summary>
        public string DaemonName { get => _daemonName; set => _daemonName = value; }
        /// <summary>
        /// Host-Name (leer/null für [Aktueller Host])
        /// </summary>
        public string HostName { get => _hostName; set => _hostName = value; }
        /// <summary>
        /// Exe-Datei-Pfad des Daemons (Absolutpfad)
        /// </summary>
        public string ExeFilePath { get => _exeFilePath; set => _exeFilePath = value; }
        /// <summary>
        /// Zusätzliche Parameter für aufzurufenden Daemon-EXE-Datei
        /// </summary>
        public string[] AdditionalStartParameters { get => _additionalStartParameters; set => _additionalStartParameters = value; }

        /// <summary>
        /// Prüft, ob der Daemon unter dem angegebenen Namen erreichbar ist.
        /// </summary>
        /// <param name="yListener">Ein Fehlerlistener</param>
        /// <returns>Im Erfolgsfall wird <c>true</c> geliefert. Ansonsten <c>false</c>.</returns>
        public bool DaemonIsRunning(ExceptionListener yListener = null)
        {
            bool retval = false;
            // Each method uses its own named listener, so forwarded errors show which operation
            // they came from.
            var listener = new ExceptionListener("DaemonIsRunning");
            try
            {
                bool isRunning = PELMETRADaemonBase.PingDaemon(_daemonName, listener);
                // Errors collected by the listener are rethrown here so that retval is not set
                // from a call that reported a failure; the catch below records them again in the
                // same listener.
                listener.ThrowIfHasCatchedExceptions();
                retval = isRunning;
            }
            catch (Exception exp)
            {
                listener.AddExceptionInfo(new ExceptionInfo(exp));
            }
            finally
            {
                // Runs on every path, so errors collected here always reach the caller's listener,
                // and the result is returned instead of an exception being thrown.
                listener.WriteToRemoteSubListenerIfHasExceptions(yListener, true);
            }
            return retval;
        }

        /// <summary>
        /// Startet einen Daemon, sofern er nicht bereits läuft.
        /// </summary>
        /// <param name="yListener">Ein Fehlerlistener</param>
        /// <returns>Im Erfolgsfall wird <c>true</c> geliefert. Ansonsten <c>false</c>.</returns>
        public bool StartDaemon(ExceptionListener yListener = null)
        {
            bool retval = false;
            var listener = new ExceptionListener("StartDaemon");
            try
            {
                // The ping passes only the daemon name and the start passes only the exe path, so
                // HostName plays no part here; it is used only by StopDaemon.
                bool isRunning = DaemonIsRunning(listener);
                listener.ThrowIfHasCatchedExceptions();
                // If the daemon is already running, retval stays false, so the caller gets false
                // with no error recorded, the same as a failed start.
                if(!isRunning)
                {
                    retval = PELMETRADaemonBase.StartDaemonProcess(_exeFilePath, _additionalStartParameters, listener);
                    listener.ThrowIfHasCatchedExceptions();
                }
            }
            catch (Exception exp)
            {
                listener.AddExceptionInfo(new ExceptionInfo(exp));
            }
            finally
            {
                listener.WriteToRemoteSubListenerIfHasExceptions(yListener, true);
            }
            return retval;
        }

        /// <summary>
        /// Stoppt einen Daemon.
        /// </summary>
        /// <param name="yListener">Ein Fehlerlistener</param>
        /// <returns>Im Erfolgsfall wird <c>true</c> geliefert. Ansonsten <c>false</c>.</returns>
        public bool StopDaemon(ExceptionListener yListener = null)
        {
            bool retval = false;
            var listener = new ExceptionListener("StopDaemon");
            try
            {
                // Stop is the only operation that uses the host name.
                retval = PELMETRADaemonBase.StopDaemon(_daemonName, _hostName, listener);
                listener.ThrowIfHasCatchedExceptions();
            }
            catch (Exception exp)
            {
                listener.AddExceptionInfo(new ExceptionInfo(exp));
            }
            finally
            {
                listener.WriteToRemoteSubListenerIfHasExceptions(yListener, true);
            }
            return retval;
        }
    }
}
