using System;
using System.Diagnostics;
using System.IO;
using System.IO.Pipes;
using System.Text;
using System.Threading;
using CALNETEC.Common.Exceptions;
using CALNETEC.Common.ParameterHandling;


namespace CALNETEC.Common.Daemons
{
    /// <summary>
    /// Basisklasse für Daemons: ein Dienstprogramm, das mit dem Parameter "Daemon" als normaler
    /// Prozess statt als Windows Service läuft. Ein laufender Daemon ist unter seinem DaemonName
    /// über eine Named Pipe erreichbar (Ping, Stop), für Stop auch von einem anderen Rechner aus.
    /// </summary>
    [Serializable]
    public abstract class PELMETRADaemonBase : MarshalByRefWithLifetimeManagement
    {
        private const string SWITCH_DAEMON = "Daemon";
        private const string PIPE_PREFIX = "PELMETRADaemon_";
        private const string COMMAND_PING = "PING";
        private const string COMMAND_STOP = "STOP";
        private const string ANSWER_OK = "OK";
        private const int PIPE_CONNECT_TIMEOUT_MS = 2000;

        private string _daemonName = "";
        [NonSerialized]
        private ManualResetEvent _stopEvent = new ManualResetEvent(false);

        protected PELMETRADaemonBase()
        {
        }

        /// <summary>
        /// Name (Instanzname), unter dem der Daemon erreichbar ist
        /// </summary>
        public string DaemonName { get => _daemonName; set => _daemonName = value; }

        /// <summary>
        /// Wird beim Start des Daemons gerufen (entspricht ServiceBase.OnStart)
        /// </summary>
        protected abstract void OnStart(string[] yArgs);

        /// <summary>
        /// Wird beim Beenden des Daemons gerufen (entspricht ServiceBase.OnStop)
        /// </summary>
        protected abstract void OnStop();

        #region Parameter

        /// <summary>
        /// Definiert auf dem Parser den Schalter, mit dem das Programm als Daemon läuft.
        /// </summary>
        public static void PrepareParameterParser(ParameterParser yParser)
        {
            yParser.Switches.Add(SWITCH_DAEMON);
        }

        /// <summary>
        /// Ist der Daemon-Schalter gesetzt, wird ein T erzeugt und bis zu seinem Stop ausgeführt.
        /// </summary>
        /// <returns>True wenn als Daemon gelaufen wurde (und somit nichts weiter zu erledigen ist)</returns>
        public static bool HandleParameterParser<T>(string yDebugName, ParameterParser yParser, ExceptionListener yListener)
            where T : PELMETRADaemonBase, new()
        {
            if (!yParser.Switches[SWITCH_DAEMON])
            {
                return false;
            }

            try
            {
                using (T daemon = new T())
                {
                    DebugLogI.WriteLine("{0}: Starte Daemon {1}...", yDebugName, daemon.DaemonName);
                    daemon.Run(yParser.ParsedParameters);
                    DebugLogI.WriteLine("{0}: Daemon {1} beendet.", yDebugName, daemon.DaemonName);
                }
            }
            catch (Exception ex)
            {
                DebugLogE.WriteLine("{0}: Fehler beim Ausführen des Daemons:\r\n{1}", yDebugName, new ExceptionInfo(ex));
                yListener.AddExceptionInfo(new ExceptionInfo(ex));
            }
            return true;
        }

        #endregion

        #region Ausführung

        /// <summary>
        /// Nimmt Kommandos an, ruft OnStart und kehrt erst nach Stop (und OnStop) zurück.
        /// </summary>
        public void Run(string[] yArgs)
        {
            Thread commandThread = new Thread(ListenForCommands);
            commandThread.IsBackground = true;
            commandThread.Name = "DaemonCommands " + _daemonName;
            commandThread.Start();

            OnStart(yArgs);
            _stopEvent.WaitOne();
            OnStop();
        }

        /// <summary>
        /// Beendet Run.
        /// </summary>
        public void Stop()
        {
            _stopEvent.Set();
        }

        private void ListenForCommands()
        {
            try
            {
                while (!_stopEvent.WaitOne(0))
                {
                    using (NamedPipeServerStream pipe = new NamedPipeServerStream(PIPE_PREFIX + _daemonName, PipeDirection.InOut, 1))
                    {
                        pipe.WaitForConnection();
                        StreamReader reader = new StreamReader(pipe, Encoding.UTF8);
                        StreamWriter writer = new StreamWriter(pipe, new UTF8Encoding(false));
                        string command = reader.ReadLine();
                        writer.WriteLine(ANSWER_OK);
                        writer.Flush();
                        if (command == COMMAND_STOP)
                        {
                            DebugLogI.WriteLine("Daemon {0}: Stop angefordert.", _daemonName);
                            Stop();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                DebugLogE.WriteLine("Daemon {0}: Fehler beim Annehmen von Kommandos:\r\n{1}", _daemonName, new ExceptionInfo(ex));
            }
        }

        #endregion

        #region Steuerung von außen

        /// <summary>
        /// Prüft, ob der Daemon auf diesem Rechner läuft. Ist er nicht erreichbar, ist das kein Fehler.
        /// </summary>
        public static bool PingDaemon(string yDaemonName, ExceptionListener yListener)
        {
            try
            {
                return SendCommand(".", yDaemonName, COMMAND_PING);
            }
            catch (TimeoutException)
            {
                return false;
            }
            catch (IOException)
            {
                return false;
            }
            catch (Exception ex)
            {
                yListener.AddExceptionInfo(new ExceptionInfo(ex));
                return false;
            }
        }

        /// <summary>
        /// Fordert den Daemon auf yHostName (leer/null für [Aktueller Host]) zum Beenden auf.
        /// </summary>
        public static bool StopDaemon(string yDaemonName, string yHostName, ExceptionListener yListener)
        {
            string hostName = StringHelpers.IsNullOrEmptyTrimmed(yHostName) ? "." : yHostName;
            try
            {
                return SendCommand(hostName, yDaemonName, COMMAND_STOP);
            }
            catch (Exception ex)
            {
                yListener.AddExceptionInfo(new ExceptionInfo(ex));
                return false;
            }
        }

        /// <summary>
        /// Startet die Daemon-EXE mit dem Daemon-Schalter und yAdditionalStartParameters als neuen Prozess.
        /// </summary>
        public static bool StartDaemonProcess(string yExeFilePath, string[] yAdditionalStartParameters, ExceptionListener yListener)
        {
            try
            {
                StringBuilder arguments = new StringBuilder(SWITCH_DAEMON);
                if (yAdditionalStartParameters != null)
                {
                    foreach (string parameter in yAdditionalStartParameters)
                    {
                        arguments.Append(" \"").Append(parameter).Append('"');
                    }
                }
                // a path relative to the current folder is made absolute, since the process starts without one
                ProcessStartInfo startInfo = new ProcessStartInfo(Path.GetFullPath(yExeFilePath), arguments.ToString());
                startInfo.WorkingDirectory = Path.GetDirectoryName(yExeFilePath);
                startInfo.UseShellExecute = false;
                using (Process.Start(startInfo))
                {
                }
                return true;
            }
            catch (Exception ex)
            {
                yListener.AddExceptionInfo(new ExceptionInfo(ex));
                return false;
            }
        }

        private static bool SendCommand(string yHostName, string yDaemonName, string yCommand)
        {
            // Eine Verbindung, die die Pipe des Daemons noch annahm, während sie nach dem letzten Kommando schloss,
            // wird zurückgesetzt: sie wird, solange das Timeout reicht, neu aufgebaut.
            DateTime end = DateTime.Now.AddMilliseconds(PIPE_CONNECT_TIMEOUT_MS);
            while (true)
            {
                try
                {
                    using (NamedPipeClientStream pipe = new NamedPipeClientStream(yHostName, PIPE_PREFIX + yDaemonName, PipeDirection.InOut))
                    {
                        pipe.Connect(PIPE_CONNECT_TIMEOUT_MS);
                        StreamWriter writer = new StreamWriter(pipe, new UTF8Encoding(false));
                        StreamReader reader = new StreamReader(pipe, Encoding.UTF8);
                        writer.WriteLine(yCommand);
                        writer.Flush();
                        return reader.ReadLine() == ANSWER_OK;
                    }
                }
                catch (IOException) when (DateTime.Now < end)
                {
                }
            }
        }

        #endregion
    }
}
