/*
 * Watches the CoreAdmin service from outside and restarts it when it stops answering. A one-shot
 * timer, re-armed after each run, asks the CoreAdmin's watchdog through a .NET Remoting proxy
 * whether it is alive, and the answer feeds the EnemyCondition state machine; a change from
 * Running to Breakdown restarts the Windows service or daemon. The watchdog URL comes from a
 * ServiceInfo proxy, tried against the configured URLs, which also supplies the service and
 * machine names used for the restart. A second timer re-subscribes two handlers to static
 * WatchDogServerReactions events every second: one answers incoming watch calls, the other accepts
 * a delivery request. A delivery pauses the checks and, after a delay, swaps bin.new into bin
 * during a restart.
 */
using System;
using System.IO;
using System.ServiceProcess;
using System.Security.Principal;
using System.Diagnostics;
using System.Net;

using System.Runtime.Remoting;
using System.Runtime.Remoting.Lifetime;

using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC.Common.Daemons;
using CALNETEC.Common.Net;
using CALNETEC.Common.JLog;
using LogChannel = CALNETEC.Common.DebugLog.LogChannel;

using CALNETEC.CoreAdmin.ServiceInfo;
using CALNETEC.CAClient.Remoting.ServiceInfo;

using CALNETEC.Environment;
using CALNETEC.Environment.Data.Configuration.Static;
using CALNETEC.Environment.WatchDog;

namespace WatchDogService
{
	public class ClientForCoreAdminWatchDog
	{

		#region Felder

		/// <summary>
		/// Set once in the constructor; supplies the ServiceInfo URLs, the channel settings and the
		/// JLog settings.
		/// </summary>
		CoreStaticConfiguration _staticConfig;

		//Defaults für CoreAdmin-Service-Name und -Machine-Name, die bei erfragten Namen mit Defaults
		//überschrieben werden.
		//
		string _coreAdminServiceName ="CALNETECCoreAdmin";
        /// <summary>
        /// Stays empty until ServiceInfoProxy reads a name. RestartCoreAdmin treats empty as the
        /// local machine, while a delivery request is refused while it is empty.
        /// </summary>
        string _coreAdminMachineName = "";
		
        /// <summary>
        /// bin.new and bin.old stay empty until a delivery request sets them, together with
        /// _coreAdminBinPath, in WatchDogServerReactions_InitiateCoreAdminDeliveryEvent.
        /// </summary>
        string _coreAdminBinNewPath = string.Empty;
        // The CoreAdmin's folder, written by the CoreAdmin that installed this watchdog; else the current folder.
        string _coreAdminBinPath = System.Configuration.ConfigurationManager.AppSettings["CoreAdminBinPath"] ?? string.Empty;
        string _coreAdminBinOldPath = string.Empty;

        /// <summary>
        /// Separate channels keep the checks, the connection attempts and the delivery steps apart
        /// in the debug log.
        /// </summary>
        LogChannel _logChannelCheck = LogChannel.GetLogChannel("Checking");
        LogChannel _logChannelConnection = LogChannel.GetLogChannel("Connection");
        LogChannel _logChannelCADelivery = LogChannel.GetLogChannel("CADelivery");
        

		//WindowsEventLog, damit in ein Log protokolliert werden kann, ohne was direkt schreiben zu müssen.
		//
		private EventLog _windowsEventLog;

		//Für die Überprüfung des CA vom Service aus und dann die interne Condition dafür nachzusteuern.
		//
		DiagRemoteCondition internEnemyCondition;

		/// <summary>
		/// Diagnosed state of the CoreAdmin, written only from the check callback and the proxy
		/// getter. The setter reacts to the transition from the previous value, not just to the new
		/// value.
		/// </summary>
		public DiagRemoteCondition EnemyCondition
		{
			get
			{
				return internEnemyCondition;
			}
			set
			{
				// The previous value is kept so that the switch below can act on the pair (before,
				// after).
				DiagRemoteCondition vorher = internEnemyCondition;
				internEnemyCondition = value;

				if(internEnemyCondition != vorher)
				{
					LogMessage("Es hat sich der diagnostizierte Zustand des CoreAdmin geändert von " + vorher.ToString() + " zu " + internEnemyCondition.ToString() + ".");
				}

				// Only Running to Breakdown calls HandleBreakDown, and it runs synchronously
				// inside this setter. Breakdown to Breakdown only logs, so one outage leads to one
				// restart attempt until a successful check sets Running again. Undefined to
				// Breakdown falls to the default branch and only logs.
				switch (value)
				{
					case DiagRemoteCondition.Breakdown:
						switch(vorher)
						{
							case DiagRemoteCondition.Running:
								DebugLog.WriteLine(_logChannelCheck, "Es muß nun das Service des CoreAdmins neu gestartet werden.");
								HandleBreakDown();
								break;
							case DiagRemoteCondition.Breakdown:
								DebugLog.WriteLine(_logChannelCheck, "Noch immer BreakDown, es sollten schon Aktionen angelaufen sein.");
								break;
							default:
								DebugLog.WriteLine(_logChannelCheck, "Nun BreakDown, vorher undefiniert. ??????");
								break;
						}
						break;

					// Logs whenever Undefined is assigned, whatever the previous value was.
					case DiagRemoteCondition.Undefined:
						DebugLog.WriteLine(_logChannelCheck, "Nun undefiniert, vorher undefiniert, es hat sich nichts geändert. ??????");
						break;

					// Running after Breakdown logs a recovery warning to the event log. Running
					// after Running or Undefined stays silent apart from the change message above.
					case DiagRemoteCondition.Running:
						switch(vorher)
						{
							case DiagRemoteCondition.Breakdown:
								LogWarning("Der CoreAdmin dürfte wieder normal laufen.");
								break;
						}
						break;
				}
			}
		}

        /// <summary>
        /// Cached proxy to the CoreAdmin's watchdog; null means the next read of EnemyWatchDogProxy
        /// reconnects.
        /// </summary>
        private WatchDogServerRemoteObject _enemyWatchDogProxy;

		//Generiert einen neuen Proxy auf den WatchDog am EnemyServer, falls noch kein Proxy
		//vorhanden ist, was mit einem NULL ausgedrückt ist.
		//
		private WatchDogServerRemoteObject EnemyWatchDogProxy
		{
			get
			{
                // A null field makes CheckConnection throw, which lands in the catch and keeps it
                // null. So both a missing proxy and a dead proxy lead to the reconnect below.
                try
                {
                    if (!_enemyWatchDogProxy.CheckConnection())
                    {
                        _enemyWatchDogProxy = null;
                    }
                }
                catch
                {
                    _enemyWatchDogProxy = null;
                }

				if(_enemyWatchDogProxy == null)
				{
                    DebugLog.WriteLine(_logChannelCheck, "Proxy auf den WatchDog des CoreAdmins ist anscheinend nicht mehr gültig, verbinde neu...");
					try
					{
						string coreAdminWatchDogUrl = CoreAdminWatchDogUrl;

						if(coreAdminWatchDogUrl != String.Empty)
						{


							// Activator.GetObject only builds a proxy without a round trip.
							// SetEnemy is the first real call, and if it fails the catch below
							// drops the proxy again.
							_enemyWatchDogProxy = (WatchDogServerRemoteObject) Activator.GetObject(typeof(WatchDogServerRemoteObject), coreAdminWatchDogUrl);
							// Hands our own watchdog object to the remote side on every new
							// connection.
							_enemyWatchDogProxy.SetEnemy(_myOwnWatchDog);
							DebugLog.WriteLine(_logChannelCheck, "Proxy für WatchDog neu verbunden.");
						}
						else
						{
							DebugLog.WriteLine(_logChannelCheck, "Es konnte keine Url für den WatchDog des CoreAdmins herausgefunden werden.");
						}
					}
					catch(Exception x)
					{
                        DebugLog.WriteLine(_logChannelCheck, "Fehler beim Verbinden zum WatchDog am CoreAdmin:\r\n{0}", new ExceptionInfo(x));
						_enemyWatchDogProxy = null;

						// The guard skips the setter when already in Breakdown. From Running, this
						// assignment starts HandleBreakDown before the getter returns null.
						if(EnemyCondition != DiagRemoteCondition.Breakdown)
						{
							EnemyCondition = DiagRemoteCondition.Breakdown;
						}
					}
				}

				return _enemyWatchDogProxy;
			}
		}

		//Zugriff auf den ServiceInfoService für die Ermittlung der URL des WatchDogs am CoreAdmin.
		//
		private CALNETEC.CoreAdmin.ServiceInfo.ServiceInfoRemoteService _serviceInfoProxy;

		/// <summary>
		/// Returns a live ServiceInfo proxy or null. As a side effect, it refreshes
		/// _coreAdminServiceName and _coreAdminMachineName from the first URL that answers.
		/// </summary>
		private CALNETEC.CoreAdmin.ServiceInfo.ServiceInfoRemoteService ServiceInfoProxy
		{
			get
			{
				if(_serviceInfoProxy != null)
				{
					try
					{
						if(!_serviceInfoProxy.CheckConnection())
						{
							_serviceInfoProxy = null;
						}
					}
					catch(Exception x)
					{
						_serviceInfoProxy = null;
                        DebugLog.WriteLine(_logChannelConnection, "Fehler beim Prüfen der Verbindung (verbinde später neu):\r\n" + new ExceptionInfo(x));
					}
				}

				if(_serviceInfoProxy == null)
				{
                    DebugLog.WriteLine("Verbinde zum ServiceInfoService über URLs:{0}", CommaSeparated.GetList(_staticConfig.CoreAdminInfoServiceUrls));
					// URLs are tried in the configured order. For example, if the first is
					// unreachable and the second answers and returns both names, the second is
					// kept.
					foreach(string coreAdminInfoServiceUrl in _staticConfig.CoreAdminInfoServiceUrls)
					{
						try
						{
							CALNETEC.CoreAdmin.ServiceInfo.ServiceInfoRemoteService s = (CALNETEC.CoreAdmin.ServiceInfo.ServiceInfoRemoteService) Activator.GetObject(typeof(CALNETEC.CoreAdmin.ServiceInfo.ServiceInfoRemoteService), coreAdminInfoServiceUrl);

							// CheckConnection is the first network call on the new proxy; false or
							// an exception moves on to the next URL.
							if(s.CheckConnection())
							{
								_serviceInfoProxy = s;

								try
								{
									_coreAdminServiceName = _serviceInfoProxy.GetCoreAdminServiceName();
									_coreAdminMachineName = _serviceInfoProxy.GetCoreAdminMachineName();
                                    DebugLog.WriteLine("CoreAdminServiceName={0}, CoreAdminMachineName={1}", _coreAdminServiceName, _coreAdminMachineName);
									// The loop stops only after both names were read. If reading
									// fails, s stays cached but the loop continues, so a later
									// reachable URL can replace it.
									break;
								}
								catch(Exception x)
								{
                                    DebugLog.WriteLine("Fehler beim Herausfinden von ServiceName und MachineName (Url:{0}):\r\n{1}", coreAdminInfoServiceUrl, new ExceptionInfo(x));
								}
							}
							else
							{
                                DebugLog.WriteLine(_logChannelConnection, "Fehler beim Prüfen der Verbindung unbekannter Herkunft.(Url: {0})", coreAdminInfoServiceUrl);
							}
						}
						catch(Exception x)
						{
                            DebugLog.WriteLine(_logChannelConnection, "Fehler beim Verbinden zum ServiceInfo-Services des CoreAdmins (URL:{0}):\r\n{1}", coreAdminInfoServiceUrl, new ExceptionInfo(x));
						}
					}
				}

				return _serviceInfoProxy;
			}
		}

		/// <summary>
		/// Asks the ServiceInfo service for all service infos and returns the well-known URL of the
		/// WatchDogService entry. It returns an empty string when there is no proxy, the call
		/// fails, the status is not OK, or no entry matches.
		/// </summary>
		private string CoreAdminWatchDogUrl
		{
			get
			{
				string result = string.Empty;

                DebugLog.WriteLine("Finde URL heraus für das WatchDog-Service des CoreAdmins...");

				CALNETEC.Common.Ergebnis cf = null;
                try
                {
                    // A null ServiceInfoProxy makes this call throw, which lands in the catch and
                    // leaves cf null, so the result is empty.
                    cf = ServiceInfoProxy.GetServiceInfos();
                }
                catch (Exception yEx)
                {
                    DebugLog.WriteLine(_logChannelConnection, "Fehler beim Abrufen der ServiceInfos:\r\n" + new ExceptionInfo(yEx));
                }

                if (cf != null && cf.ErfolgsStatus == ErfolgStatusTyp.OK)
                {
                    DebugLog.WriteLine("Dienstinformationen für {0} Dienste ermittelt.", cf.ELMeldungen.Count);
                    string wkUrl = "";
                    // The message list is cast to ArrayList; entries that are not ServiceInfo are
                    // only logged.
                    foreach (object o in (System.Collections.ArrayList)cf.ELMeldungen)
                    {
                        if (o is ServiceInfo)
                        {
                            ServiceInfo si = (ServiceInfo)o;
                            string url = si.GetWellKnownServiceUrl();
                            DebugLog.WriteLine("Dienst {0} -> {1}", si.SType, url);
                            // No break follows, so the last WatchDogService entry wins. With two
                            // such entries, the URL of the second is returned.
                            if (si.SType == ServiceInfoTypes.WatchDogService)
                            {
                                wkUrl = url;
                            }
                        }
                        else
                        {
                            DebugLog.WriteLine("Object '{0}' ist keine Dienstinformation.", o);
                        }
                    }
                    result = wkUrl;
                }
                else
                {
                    result = string.Empty;
                }

                DebugLog.WriteLine("URL für WatchDog am CoreAdmin mit '{0}' herausgefunden.", result);

				return result;
			}
		}


		//Name und Rechnername des Service des CoreAdmins
		//
		private string CoreAdminServiceName
		{
			get
			{
				return _coreAdminServiceName;
			}
		}

		private string CoreAdminHostName
		{
			get
			{
				return _coreAdminMachineName;
			}
		}

		
		//Damit mehrere ClientSide-WatchDogs untereinander in Verbindung treten können.
		//
		WatchDogClientRemoteObject _myOwnWatchDog;

		#endregion

		//die timer
		System.Timers.Timer _timerDeliverCoreAdmin;
        System.Timers.Timer _timerRelinkEvents;
        System.Timers.Timer myCallTimer = new System.Timers.Timer();

		/// <summary>
		/// Sets up logging, both event-driven timers, the client remoting channel and the first
		/// status check. yDaemonMode chooses the restart path in RestartCoreAdmin.
		/// </summary>
		public ClientForCoreAdminWatchDog(CoreStaticConfiguration yStaticConfig, EventLog yEventlog, bool yDaemonMode)
		{
            _daemonMode = yDaemonMode;

			DebugLog.WriteLine("ClientForCoreAdminWatchDog: Initialisierung...");

			_staticConfig = yStaticConfig;
			_windowsEventLog = yEventlog;

            JLogLine.SetDirectory(yStaticConfig.JLoggingDirectory, "WatchDogService");
            JLogLine.UseJLogging = yStaticConfig.UseJLogging;
                        
            // One-shot timer; its interval is set by each delivery request and it is started only
            // when that request is accepted.
            _timerDeliverCoreAdmin = new System.Timers.Timer();
            _timerDeliverCoreAdmin.AutoReset = false;
            _timerDeliverCoreAdmin.Elapsed += new System.Timers.ElapsedEventHandler(_timerDeliverCoreAdmin_Elapsed);

            // Fires after one second and is re-armed in its handler, so the event handlers are
            // re-subscribed roughly every second.
            _timerRelinkEvents = new System.Timers.Timer();
            _timerRelinkEvents.AutoReset = false;
            _timerRelinkEvents.Elapsed += new System.Timers.ElapsedEventHandler(_timerRelinkEvents_Elapsed);
            _timerRelinkEvents.Interval = 1000;
            _timerRelinkEvents.Start();

			// Object passed to the remote watchdog through SetEnemy in EnemyWatchDogProxy and
			// SetEnemy().
			_myOwnWatchDog = new WatchDogClientRemoteObject();

            DebugLog.WriteLine("ClientForCoreAdminWatchDog: Registriere Channels.");
			// Registers the client TCP channel in the configured port range, forced to IPv4,
			// before any proxy call is made.
			RemotingUtilities.RegisterBiDirectionalBinaryTcpChannel("WatchDogClientChannel",
				_staticConfig.ClientSideMinPortNumber, _staticConfig.ClientSideMaxPortNumber,
				_staticConfig.UseHostNames, _staticConfig.ClientTCPChannelBindTo,
				_staticConfig.SocketCachePolicy, _staticConfig.SocketCacheTimeOutSeconds,
				_staticConfig.RemotingEncryptionLevel,
				RemotingUtilitiesIPVersionMode.ForceIPv4);


            DebugLog.WriteLine("ClientForCoreAdminWatchDog: Starte automatische CoreAdmin-Abfrage");
				// Started last, so the first check comes 10000 ms (10 * 1000) after construction.
				// AutoReset is false and the callback re-arms it, so checks never overlap.
				myCallTimer.Elapsed += new System.Timers.ElapsedEventHandler(CallTimerCallBack);
				myCallTimer.Interval = intervalToCallInSeconds * 1000;
				myCallTimer.AutoReset = false;
				myCallTimer.Start();

            DebugLog.WriteLine("ClientForCoreAdminWatchDog: Initialisierung beendet.");
		}

		#region Helfer

		/// <summary>
		/// Called from the EnemyCondition setter on Running to Breakdown. It runs a plain restart
		/// without delivery, and any exception is written to the event log instead of reaching the
		/// setter.
		/// </summary>
		private void HandleBreakDown()
		{
            DebugLog.WriteLine(_logChannelCheck, "Es trat gerade ein BreakDown des CoreAdmins auf. Darauf wird nun reagiert...");

			try
			{
				RestartCoreAdmin(false);
			}
			catch(Exception x)
			{
				LogException("Fehler beim Neustart des CoreAdmins", x);
			}

            DebugLog.WriteLine(_logChannelCheck, "BreakDown des CoreAdmins behandelt.");
		}

        private bool _daemonMode;

		/// <summary>
		/// Stops the CoreAdmin, optionally swaps the bin folders, starts it again and waits for it.
		/// It uses the daemon controller in daemon mode and a ServiceController otherwise. Failures
		/// are logged, not thrown. yDeliverAtRestart is true only from the delivery timer.
		/// </summary>
		private void RestartCoreAdmin(bool yDeliverAtRestart)
		{
            if (_daemonMode)
            {
                LogWarning("Es wurde für notwendig empfunden, den Daemon " + CoreAdminServiceName + " auf Rechner " + CoreAdminHostName + " neu zu starten.");

                PELMETRADaemonController dc = null;

                try
                {
                    // The daemon executable name follows the bitness suffix of our own entry
                    // assembly. For example, WatchDogService64.exe leads to
                    // CoreAdminService64.exe, and WatchDogService.exe leads to
                    // CoreAdminService.exe.
                    string me = System.Reflection.Assembly.GetEntryAssembly().Location;
                    string additional = "";
                    if (System.IO.Path.GetFileNameWithoutExtension(me).EndsWith("64"))
                    {
                        additional = "64";
                    }

                    string daemonExe = "CoreAdminService" + additional + ".exe";

                    string machine = null;
                    string coreAdminHostName = CoreAdminHostName;
                    // A machine name is passed only for a remote host. Empty, "." or the local DNS
                    // host name (compared in upper case) leave it null, meaning local.
                    if (coreAdminHostName != string.Empty && coreAdminHostName != "." && coreAdminHostName.ToUpper() != System.Net.Dns.GetHostName().ToUpper())
                    {
                        machine = coreAdminHostName;
                    }

                    // With an empty _coreAdminBinPath, Path.Combine yields just the bare file
                    // name.
                    dc = new PELMETRADaemonController(CoreAdminServiceName, System.IO.Path.Combine(_coreAdminBinPath, daemonExe), machine);

                    if (dc.DaemonIsRunning(null))
                    {
                        LogWarning(string.Format("Daemon {0} auf Rechner {1} ist nicht beendet . Versuche daher, den Dienst zu beenden.", CoreAdminServiceName, coreAdminHostName));

                        try
                        {
                            if (dc.DaemonIsRunning(null))
                            {
                                dc.StopDaemon(null);
                            }
                        }
                        catch (Exception yEx)
                        {
                            LogException("Fehler beim Stoppen des CoreAdmins", yEx);
                        }
                    }

                    // Polls every 100 ms for up to 60 seconds until the daemon has stopped; a
                    // timeout only logs a warning and the start is still attempted.
                    DateTime dt = DateTime.Now.AddSeconds(60);

                    while (DateTime.Now < dt && dc.DaemonIsRunning(null))
                    {
                        System.Threading.Thread.Sleep(100);
                    }

                    if (dc.DaemonIsRunning(null))
                    {
                        LogWarning("Der Daemon " + CoreAdminServiceName + " auf Rechner " + coreAdminHostName + " konnte vor dem Neustart nicht beendet werden.");
                    }

                    // The folders are swapped only in the gap between stopping and starting.
                    if (yDeliverAtRestart)
                    {
                        RenameCoreAdminDirectories();
                    }

                    LogWarning("Versuche Daemon " + CoreAdminServiceName + " auf Rechner " + coreAdminHostName + " zu starten.");

                    try
                    {
                        dc.StartDaemon(null);
                    }
                    catch (Exception yEx)
                    {
                        LogException("Fehler beim Starten des CoreAdmins", yEx);
                    }

                    // The start may take up to 7 minutes, polled every 100 ms, before it is
                    // reported as failed.
                    dt = DateTime.Now.AddMinutes(7);

                    while (DateTime.Now < dt && !dc.DaemonIsRunning(null))
                    {
                        System.Threading.Thread.Sleep(100);
                    }

                    if (!dc.DaemonIsRunning(null))
                    {
                        LogError("Der Daemon " + CoreAdminServiceName + " konnte auf Rechner " + coreAdminHostName + " nicht wieder in Gang gebracht werden.");
                    }
                }
                catch (Exception yEx)
                {
                    LogException("Fehler beim Neustart des CoreAdmins", yEx);
                }
                finally
                {
                    // dc is null only if building the path or the controller threw.
                    if (dc != null) dc.Dispose();
                }
            }
            else
            {
                LogWarning("Es wurde für notwendig empfunden, den Dienst " + CoreAdminServiceName + " auf Rechner " + CoreAdminHostName + " neu zu starten.");

                // Service mode: the same stop, swap, start and wait sequence as above, done with a
                // ServiceController.
                System.ServiceProcess.ServiceController sc = new System.ServiceProcess.ServiceController();
                try
                {
                    sc.ServiceName = CoreAdminServiceName;
					
                    string coreAdminHostName = CoreAdminHostName;
                    if (coreAdminHostName != string.Empty && coreAdminHostName != "." && coreAdminHostName.ToUpper() != System.Net.Dns.GetHostName().ToUpper())
                    {
                        sc.MachineName = coreAdminHostName;
                    }
                    else
                    {
                        // "<lokal>" is used only in log messages; MachineName keeps its default,
                        // the local machine.
                        coreAdminHostName = "<lokal>";
                    }

                    if (sc.Status != System.ServiceProcess.ServiceControllerStatus.Stopped)
                    {
                        LogWarning(string.Format("Dienst {0} auf Rechner {1} ist nicht beendet (Status={2}). Versuche daher, den Dienst zu beenden.", CoreAdminServiceName, coreAdminHostName, sc.Status));

                        try
                        {
                            // Only a Running service is sent Stop; any other state that is not
                            // Stopped is just waited on below.
                            if (sc.Status == System.ServiceProcess.ServiceControllerStatus.Running)
                            {
                                sc.Stop();
                            }
                        }
                        catch (Exception yEx)
                        {
                            LogException("Fehler beim Stoppen des CoreAdmins", yEx);
                        }
                    }

                    // Waits up to 60 seconds for Stopped.
                    sc.WaitForStatus(ServiceControllerStatus.Stopped, TimeSpan.FromSeconds(60));

                    if (sc.Status != System.ServiceProcess.ServiceControllerStatus.Stopped)
                    {
                        LogWarning("Der Dienst " + CoreAdminServiceName + " auf Rechner " + coreAdminHostName + " konnte vor dem Neustart nicht beendet werden.");
                    }

                    if (yDeliverAtRestart)
                    {
                        RenameCoreAdminDirectories();
                    }

                    LogWarning("Versuche Dienst " + CoreAdminServiceName + " auf Rechner " + coreAdminHostName + " zu starten.");

                    try
                    {
                        sc.Start();
                    }
                    catch (Exception yEx)
                    {
                        LogException("Fehler beim Starten des CoreAdmins", yEx);
                    }

                    // Waits up to 7 minutes for Running.
                    sc.WaitForStatus(ServiceControllerStatus.Running, TimeSpan.FromMinutes(7));

                    if (sc.Status != System.ServiceProcess.ServiceControllerStatus.Running)
                    {
                        LogError("Der Dienst " + CoreAdminServiceName + " konnte auf Rechner " + coreAdminHostName + " nicht wieder in Gang gebracht werden.");
                    }
                }
                catch (Exception yEx)
                {
                    LogException("Fehler beim Neustart des CoreAdmins", yEx);
                }
                finally
                {
                    if (sc != null) sc.Dispose();
                }
            }
        }

		/// <summary>
		/// Check period in seconds, used for the first timer interval and again after every check:
		/// 10 gives 10000 ms.
		/// </summary>
		private int intervalToCallInSeconds = 10;

		/// <summary>
		/// Runs one liveness check on a timer thread and re-arms the timer at the end. A breakdown
		/// restart inside the EnemyCondition setter can delay the next check by several minutes.
		/// </summary>
		private void CallTimerCallBack(object sender, System.Timers.ElapsedEventArgs e)
		{
			DebugLog.WriteLine(_logChannelCheck, "Checke CoreAdmin...");

			// Starts as failure, so a missing proxy or a failed DoWatch counts as Breakdown.
			WatchDogReturn result = new WatchDogReturn("NoReaction", false);

			try
			{
				// The getter runs twice here, and each read re-checks the connection and may
				// reconnect.
				if(EnemyWatchDogProxy != null)
				{
					result = EnemyWatchDogProxy.DoWatch("DedicatedWatchDog");
				}
			}
			catch(Exception yEx)
			{
                DebugLog.WriteLine(_logChannelCheck, "Fehler beim Checken des Status des CoreAdmins:\r\n" + new ExceptionInfo(yEx));
			}

			DebugLog.WriteLine(_logChannelCheck, "Ergebnis des Check des CoreAdmin: {0}", result.Status);
			// Status false becomes Breakdown and true becomes Running; the setter decides whether
			// this means a restart.
			if(result.Status == false)
			{
				EnemyCondition = DiagRemoteCondition.Breakdown;
			}
			else
			{
				EnemyCondition = DiagRemoteCondition.Running;
			}
			// Resets the interval to 10 seconds, which also ends the 5-minute pause set after a
			// delivery.
			myCallTimer.Interval = intervalToCallInSeconds * 1000;
			myCallTimer.Start();
		}

		/// <summary>
		/// Appends the exception details and reports the text as an error.
		/// </summary>
		private void LogException(string yText, Exception yEx)
		{
			LogError(yText + ", Details: " + new ExceptionInfo(yEx));
		}

		/// <summary>
		/// Writes to the Windows event log when one was given, then always to the error debug log.
		/// A failing event log write is caught and logged, so logging never throws to the caller.
		/// </summary>
		private void LogError(string yText)
		{
			try
			{
				if(_windowsEventLog != null)
				{
					_windowsEventLog.WriteEntry(yText, EventLogEntryType.Error);
				}
			}
			catch(Exception x)
			{
				DebugLogE.WriteLine("Fehler beim Schreiben ins Log:\r\n{0}", new ExceptionInfo(x));
			}

			DebugLogE.WriteLine("Fehler:\r\n" + yText);
		}

		/// <summary>
		/// Same pattern as LogError, with the Warning entry type and the warning debug log.
		/// </summary>
		private void LogWarning(string yText)
		{
			try
			{
				if(_windowsEventLog != null)
				{
					_windowsEventLog.WriteEntry(yText, EventLogEntryType.Warning);
				}
			}
			catch(Exception x)
			{
				DebugLogW.WriteLine("Fehler beim Schreiben ins Log:\r\n{0}", new ExceptionInfo(x));
			}

			DebugLogW.WriteLine("Warnung:\r\n" + yText);
		}

		/// <summary>
		/// Informational text goes only to the debug log, not to the Windows event log.
		/// </summary>
		private void LogMessage(string yText)
		{
			DebugLogI.WriteLine(yText);
		}

		/// <summary>
		/// Registers our watchdog with the remote one; errors from the call are logged, not thrown.
		/// </summary>
		private void SetEnemy()
		{
			if(EnemyWatchDogProxy != null)
			{
				try
				{
					EnemyWatchDogProxy.SetEnemy(_myOwnWatchDog);
				}
				catch(Exception yEx)
				{
					DebugLog.WriteLine("Fehler beim Verklinken der WatchDogs: \r\n" + new ExceptionInfo(yEx));
				}
			}
		}

        /// <summary>
        /// Handler for watch calls that arrive through the static WatchDogServerReactions event. It
        /// ignores yID and always answers alive as "DedicatedWatchDog".
        /// </summary>
        private WatchDogReturn WatchDogServerReactions_WatchDogWatchOccuredEvent(string yID)
		{
			//Lasse erstmal nur ein "bin ich da" durchgehen und dann weiter.
			//
			return new WatchDogReturn("DedicatedWatchDog", true);
        }

        /// <summary>
        /// True only when bin.new holds both the CoreAdminService executable (name from
        /// ArchitectureHelper plus ".exe") and global.config; any I/O exception counts as false.
        /// </summary>
        private bool CheckBinNewDirectory()
        {
            bool _doDelivery = false;
            try
            {
                string execName = ArchitectureHelper.GetSuitableExecutableAssemblyName("CoreAdminService") + ".exe";

                if (File.Exists(Path.Combine(_coreAdminBinNewPath, execName)) && File.Exists(Path.Combine(_coreAdminBinNewPath, "global.config")))
                {
                    _doDelivery = true;
                    DebugLog.WriteLine(_logChannelCADelivery, "Es steht einem Austausch nichts im Wege...");
                }
                else
                {
                    DebugLog.WriteLine(_logChannelCADelivery, "Es existierte entweder die CoreAdminService.exe nicht oder dir global.config.");
                }
            }
            catch (Exception yEx)
            {
                _doDelivery = false;
                DebugLog.WriteLine(_logChannelCADelivery, "Fehler beim Prüfen des bin.new-Verzeichnisses des CoreAdmins:\r\n" + new ExceptionInfo(yEx));
            }

            return _doDelivery;
        }

        /// <summary>
        /// Handler for a delivery request: stores the three folders, checks that a swap can work
        /// and, if so, schedules it after yTimeSpan. The return value tells the caller whether the
        /// delivery was accepted.
        /// </summary>
        private bool WatchDogServerReactions_InitiateCoreAdminDeliveryEvent(TimeSpan yTimeSpan, string yBinNewPath, string yBinPath, string yBinOldPath)
        {
            DebugLog.WriteLine(_logChannelCADelivery, "Soll nun CoreAdmin austauschen...");

            bool _doDelivery = false;

            // The paths are stored before any check, so they stay set even when the request is
            // refused. Later breakdown restarts then use this bin path.
            _coreAdminBinNewPath = yBinNewPath;
            _coreAdminBinOldPath = yBinOldPath;
            _coreAdminBinPath = yBinPath;

            DebugLog.WriteLine(_logChannelCADelivery, "Verzeichnisse: bin.new={0}, bin={1}, bin.old={2}", _coreAdminBinNewPath, _coreAdminBinPath, _coreAdminBinOldPath);

            // yTimeSpan must be positive, because System.Timers.Timer rejects an interval of zero
            // or less. This assignment is outside the try. For example, 30 seconds gives 30000 ms.
            _timerDeliverCoreAdmin.Interval = yTimeSpan.TotalMilliseconds;
            try
            {
                // ServiceInfoProxy is read first, so CoreAdminHostName has been refreshed from the
                // service info before it is tested.
                if (ServiceInfoProxy != null && CoreAdminHostName != string.Empty)
                {
                    // A swap needs bin.new and bin to exist and bin.old to be absent, since bin is
                    // moved to bin.old.
                    if (Directory.Exists(_coreAdminBinNewPath) && Directory.Exists(_coreAdminBinPath) && !Directory.Exists(_coreAdminBinOldPath))
                    {
                        _doDelivery = CheckBinNewDirectory();
                    }
                    else
                    {
                        DebugLog.WriteLine(_logChannelCADelivery, "Anscheinend existierte entweder das bin.new- oder das bin-Verzeichnis nicht, oder aber das bin.old-Verzeichnis existierte noch, was alles nicht sein darf, damit der Austausch erfolgreich initiiert werden kann.");
                    }
                }
                else
                {
                    DebugLog.WriteLine(_logChannelCADelivery, "Es war entweder nicht möglich zum WatchDog des CoreAdmins zu verbinden oder der CoreAdminMachineName war nicht bekannt.");
                }
            }
            catch (Exception yEx)
            {
                _doDelivery = false;
                DebugLog.WriteLine(_logChannelCADelivery, "Fehler beim Prüfen der Delivery-Verzeichnisse des CoreAdmins:\r\n" + new ExceptionInfo(yEx));
            }

            if (_doDelivery)
            {
                DebugLog.WriteLine(_logChannelCADelivery, "Es steht dem Austauschen nichts im Weg, nach Ablauf von {0} wird dann ausgetauscht.", yTimeSpan);

                // Pauses the liveness checks until the delivery timer has run, so no breakdown
                // restart interferes with the planned one.
                myCallTimer.Stop();
                _timerDeliverCoreAdmin.Start();
            }
            else
            {
                DebugLog.WriteLine(_logChannelCADelivery, "Es wird nicht ausgetauscht werden.");
            }

            return _doDelivery;
        }

        /// <summary>
        /// Runs the delivery: a restart with the folder swap, then a five-minute pause before the
        /// next check.
        /// </summary>
        private void _timerDeliverCoreAdmin_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            DebugLog.WriteLine(_logChannelCADelivery, "Soll nun CoreAdmin austauschen...");
            myCallTimer.Stop();
            try
            {
                RestartCoreAdmin(true);
                // 5 * 60 * 1000 = 300000 ms gives the new CoreAdmin time to start; the next check
                // callback sets the period back to 10 seconds.
                myCallTimer.Interval = 5 * 60 * 1000;
            }
            catch (Exception yEx)
            {
                DebugLog.WriteLine(_logChannelCADelivery, "Fehler beim Austauschen des CoreAdmin:\r\n{0}", new ExceptionInfo(yEx));
            }
            myCallTimer.Start();
        }

        /// <summary>
        /// Swaps bin.new into bin while the CoreAdmin is stopped: first bin becomes bin.old, then
        /// bin.new becomes bin. If the second move does not succeed, bin.old is moved back.
        /// </summary>
        private void RenameCoreAdminDirectories()
        {
            bool _doDelOld = false;
            DateTime end = DateTime.Now;
            try
            {
                if (Directory.Exists(_coreAdminBinPath) && !Directory.Exists(_coreAdminBinOldPath))
                {
                    end = DateTime.Now.AddMinutes(2);
                    // Retries the move without pause for up to 2 minutes; the break ends it on the
                    // first success.
                    while (DateTime.Now < end)
                    {
                        try
                        {
                            Directory.Move(_coreAdminBinPath, _coreAdminBinOldPath);
                            DebugLog.WriteLine(_logChannelCADelivery, "bin->bin.old: {0} auf {1} umbenannt.", _coreAdminBinPath, _coreAdminBinOldPath);
                            break;
                        }
                        catch (Exception yEx)
                        {
                            DebugLog.WriteLine(_logChannelCADelivery, "Fehler beim Umbenennen von bin auf bin.old:\r\n" + new ExceptionInfo(yEx));
                        }
                    }
                    // The flag is set only once bin is really gone; otherwise nothing else is
                    // moved and the service restarts from the old bin.
                    if (!Directory.Exists(_coreAdminBinPath))
                    {
                        _doDelOld = true;
                    }
                }
            }
            catch (Exception yEx)
            {
                DebugLog.WriteLine(_logChannelCADelivery, "Fehler beim Umbenennen von bin:\r\n" + new ExceptionInfo(yEx));
            }

            if (_doDelOld)
            {
                end = DateTime.Now.AddSeconds(30);
                // Retries bin.new to bin for up to 30 seconds.
                while (DateTime.Now < end)
                {
                    try
                    {
                        Directory.Move(_coreAdminBinNewPath, _coreAdminBinPath);
                        DebugLog.WriteLine(_logChannelCADelivery, "bin.new -> bin: {0} auf {1} umbenannt.", _coreAdminBinNewPath, _coreAdminBinPath);
                        break;
                    }
                    catch (Exception yEx)
                    {
                        DebugLog.WriteLine(_logChannelCADelivery, "Fehler beim Umbenennen von bin.new auf bin:\r\n" + new ExceptionInfo(yEx));
                        continue;
                    }
                }

                //und zum Schluß prüfen, ob es gelungen ist, bin umzubenennen, wenn nicht, wieder zurück umbenennen.
                //
                try
                {
                    // If bin is still missing after the retries, bin.old is moved back so the
                    // restart finds the previous version.
                    if (!Directory.Exists(_coreAdminBinPath))
                    {
                        DebugLog.WriteLine(_logChannelCADelivery, "RETOUR!!! bin.old -> bin: {0} auf {1} umbenannt.", _coreAdminBinOldPath, _coreAdminBinPath);
                        Directory.Move(_coreAdminBinOldPath, _coreAdminBinPath);
                    }
                }
                catch (Exception yEx)
                {
                    DebugLog.WriteLine(_logChannelCADelivery, "Fehler beim Rück-Umbenennen aufgrund eines Fehlers:\r\n" + new ExceptionInfo(yEx));
                }
            }
        }

        /// <summary>
        /// Removes and re-adds both handlers on the static WatchDogServerReactions events. Removing
        /// first keeps at most one subscription of each handler however often this runs.
        /// </summary>
        private void RelinkEvents()
        {
            LogChannel relink = LogChannel.GetLogChannel("RelinkEvents");
            DebugLog.WriteLine(relink, "Verbinde Events neu...");
            try
            {
                DebugLog.WriteLine(relink, "Hänge Event WatchDogWatchOccuredEvent runter...");
                // Each removal has its own try, so a failure here does not block the second
                // removal or the re-subscription.
                CALNETEC.Environment.WatchDog.WatchDogServerReactions.WatchDogWatchOccuredEvent -= WatchDogServerReactions_WatchDogWatchOccuredEvent;
                DebugLog.WriteLine(relink, "Event WatchDogWatchOccuredEvent runtergehängt.");
            }
            catch (Exception yEx)
            {
                DebugLog.WriteLine(relink, "Fehler beim Runterhängen vom Event WatchDogWatchOccuredEvent:\r\n{0}", new ExceptionInfo(yEx));
            }
            try
            {
                DebugLog.WriteLine(relink, "Hänge Event InitiateCoreAdminDeliveryEvent runter...");
                CALNETEC.Environment.WatchDog.WatchDogServerReactions.InitiateCoreAdminDeliveryEvent -= WatchDogServerReactions_InitiateCoreAdminDeliveryEvent;
                DebugLog.WriteLine(relink, "Event InitiateCoreAdminDeliveryEvent runtergehängt.");
            }
            catch (Exception yEx)
            {
                DebugLog.WriteLine(relink, "Fehler beim Runterhängen vom Event InitiateCoreAdminDeliveryEvent:\r\n{0}", new ExceptionInfo(yEx));
            }

            CALNETEC.Environment.WatchDog.WatchDogServerReactions.WatchDogWatchOccuredEvent += new WatchDogWatchDelegate(WatchDogServerReactions_WatchDogWatchOccuredEvent);
            CALNETEC.Environment.WatchDog.WatchDogServerReactions.InitiateCoreAdminDeliveryEvent += new WatchDogTimeSpanTellDelegate(WatchDogServerReactions_InitiateCoreAdminDeliveryEvent);
            DebugLog.WriteLine(relink, "Events neu verbunden.");
        }
        
        /// <summary>
        /// Re-armed only after RelinkEvents returns, so relinks never overlap.
        /// </summary>
        private void _timerRelinkEvents_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            RelinkEvents();
            _timerRelinkEvents.Start();
        }
        #endregion
    }
}
