/*
 * Hosts CoreAdmin as a Windows service. The constructor loads the static configuration through
 * LoadStaticConfig and takes the service name and logging switch from it. OnStart waits the
 * configured delay and then creates the MainServiceLoader, while a 5-second timer keeps asking the
 * service control manager for more time; OnStop closes the loader under a second timer of the same
 * kind. Power events are handed to a highest-priority worker thread, which writes an error entry
 * to the event log and, after a resume, reactivates all client sessions. The service itself
 * refuses standby requests, and CoreAdminDaemon shares the static LoadStaticConfig and
 * HandleWaitDelay.
 */
using System;
using System.Threading;
using System.Diagnostics;
using System.Reflection;
using System.ServiceProcess;
using System.ComponentModel;
using System.Timers;

using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC.Common.WindowsService;
using CALNETEC.Environment.Data.Configuration.Static;

namespace CoreAdminService
{
	/// <summary>
	/// CoreAdmin als Windows-Dienst
	/// </summary>
	public class CoreAdminWindowsService : EngineServiceBase
	{
		/// <summary>
		/// Blocks the calling thread for DelayStartSeconds seconds before startup continues, and a
		/// null configuration or a value of zero or less skips the wait. For example, 30 sleeps 30
		/// × 1000 = 30000 ms, and during that time OnStart relies on the start timer to keep the
		/// service control manager from timing out.
		/// </summary>
		public static void HandleWaitDelay(CoreAdminStaticConfiguration yConfig)
		{
			if (yConfig != null && yConfig.DelayStartSeconds > 0)
			{
				DebugLog.WriteLine("Auf Anforderung im ConfigFile soll nun {0} s gewartet werden, bis mit dem Startvorgang fortgesetzt wird...", yConfig.DelayStartSeconds);
				Thread.Sleep(1000 * yConfig.DelayStartSeconds);
				DebugLog.WriteLine("Mit dem Startvorgang wird nun fortgesetzt ...", yConfig.DelayStartSeconds);
			}
		}


		/// <summary>
		/// Reads the file that KonfigurationFiles names for SpecialConfigFile.STATIC. Any exception
		/// is caught and written to the debug log, and also to the event log as an error when one
		/// is passed, and then null is returned instead. The daemon passes null, so only the debug
		/// log sees its errors.
		/// </summary>
		public static CoreAdminStaticConfiguration LoadStaticConfig(EventLog yEventLog)
		{
			CoreAdminStaticConfiguration config = null;
			try
			{
				string configFilePath = KonfigurationFiles.GetSpecialConfigFile(SpecialConfigFile.STATIC);
				config = new CoreAdminStaticConfiguration();
				config.LoadFrom(configFilePath);
			}
			catch(Exception ex)
			{
				DebugLog.WriteLine("Fehler:\r\n{0}", new ExceptionInfo(ex));
				if (yEventLog != null)
				{
					EventLogWriter.WriteError(yEventLog, "Der CoreAdmin in " + Assembly.GetExecutingAssembly().CodeBase + " konnte die statische Konfiguration nicht laden. Aufgetretener Fehler in " + ex.Source + ": " + ex.Message);
				}
			}
			return config;
		}

		#region private Felder
		private System.ComponentModel.IContainer components;
		private CoreAdminStaticConfiguration _coreAdminStaticConfiguration;
		/// <summary>
		/// Created by InitServices and dropped by StopServices. HandlePowerEvent reads it from the
		/// worker thread and skips reactivation while it or its MainService is null.
		/// </summary>
		MainServiceLoader _mainServiceLoader;

		/// <summary>
		/// Each timer fires every 5 seconds while it runs, and each tick asks for 10 more seconds,
		/// so a long start or stop is not aborted by the service control manager. The timers run
		/// only during OnStart and OnStop.
		/// </summary>
		private System.Timers.Timer _requestAdditionalTimeTimerStart = new System.Timers.Timer(5 * 1000);
		private System.Timers.Timer _requestAdditionalTimeTimerStop = new System.Timers.Timer(5 * 1000);

		private PowerBroadcastStatus _lastAnnouncedStatus = PowerBroadcastStatus.OemEvent; // kein tatsächlicher Wert, nachdem wir einen PowerEvent annehmen möchten

		private delegate void HandlePowerEventDelegate(PowerBroadcastStatus powerStatus);
		private object _lockObject = new object();

		DebugLog.LogChannel _powerEventLogChannel = DebugLog.LogChannel.GetLogChannel("PowerEvents");
		#endregion

		public CoreAdminWindowsService()
		{
			this._requestAdditionalTimeTimerStart.Elapsed +=new ElapsedEventHandler(_requestAdditionalTimeTimerStart_Elapsed);
			this._requestAdditionalTimeTimerStop.Elapsed +=new ElapsedEventHandler(_requestAdditionalTimeTimerStop_Elapsed);

			// Dieser Aufruf ist für den Komponentendesigner erforderlich.
			this.components = components;

			// statische Konfiguration laden
			_coreAdminStaticConfiguration = LoadStaticConfig(this.EventLog);
			this.ServiceName = this._coreAdminStaticConfiguration.ServiceName; // muss mit Install übereinstimmen
			DebugLog.DoLogging = this._coreAdminStaticConfiguration.ServerLogsEnabled;

			// Without CanHandlePowerEvent the base class does not route power notifications to
			// OnPowerEvent. Pause and continue are not offered.
			this.CanHandlePowerEvent = true;
			this.CanPauseAndContinue	= false;
			this.CanShutdown			= true;
			this.CanStop				= true;
			this.InitializeComponent();
		}

		private void InitServices()
		{
			lock(this._lockObject)
			{
				_mainServiceLoader = new MainServiceLoader(_coreAdminStaticConfiguration, this.EventLog, false);
			}
		}

		private void StopServices()
		{
			if(_mainServiceLoader != null)
			{
				_mainServiceLoader.Close();
			}
			_mainServiceLoader = null;
		}

		#region ServiceBase Überschreibungen
		protected override void OnStart(string[] args)
		{
			// The timer starts before the delay so that extension requests already run during a
			// long wait, and the finally block stops it whether startup worked or not. Exceptions
			// are only logged, so a failed start still returns normally.
			this._requestAdditionalTimeTimerStart.Start();

			try
			{
				HandleWaitDelay(_coreAdminStaticConfiguration);
				this.InitServices();
			}
			catch(Exception ex)
			{
				DebugLog.WriteLine("Fehler bei OnStart:\r\n{0}", new ExceptionInfo(ex));
			}
			finally
			{
				this._requestAdditionalTimeTimerStart.Stop();
			}
		}
 
		protected override void OnStop()
		{
			// Follows the same pattern as OnStart, with the stop timer. Errors from closing the
			// loader are logged, not rethrown.
			this._requestAdditionalTimeTimerStop.Start();

			try
			{
				this.StopServices();
			}
			catch(Exception ex)
			{
				DebugLog.WriteLine("Fehler bei OnStop:\r\n{0}", new ExceptionInfo(ex));
			}
			finally
			{
				this._requestAdditionalTimeTimerStop.Stop();
			}
		}

		/// <summary>
		/// bearbeitet Powerevents und schreibt bei Bedarf eine Meldung ins EventLog
		/// </summary>
		/// <remarks>
		/// Powerstatus 
		/// BATTERYLOW=CALNETEC Hauptdienst-Rechner im BATTERIE-Stromversorgungsbetrieb
		/// </remarks>
		/// <param name="powerStatus">Nachrichtenparameter vom Betriebssystem</param>
		/// <returns>false, wenn der Wechsel in den Stand-By-Modus verweigert wird</returns>
		protected override bool OnPowerEvent(PowerBroadcastStatus powerStatus)
		{
			DebugLog.WriteLine(this._powerEventLogChannel, "PowerEvent bekommen: {0}", powerStatus);

			// Handling runs on its own highest-priority thread so that this callback returns at
			// once. A repeat of the status already handled starts no thread and writes no new
			// entry.
			if(this._lastAnnouncedStatus != powerStatus)
			{
				EngineThread t = new EngineThread(new ThreadStart(new CoreAdminWindowsServicePowerEventHandler(this, powerStatus).Handle));
				t.Name = "HandlePowerEvent";
				t.Priority = ThreadPriority.Highest;
				t.Start();
			}

			// Answering false to QuerySuspend refuses the standby request; every other status gets
			// the base class answer.
			if(powerStatus == PowerBroadcastStatus.QuerySuspend)
				return false;
			else
				return base.OnPowerEvent(powerStatus);
		}

		private void HandlePowerEvent(PowerBroadcastStatus powerStatus)
		{
			// Checked again here because _lastAnnouncedStatus is updated only on the worker
			// thread, after OnPowerEvent has already compared it.
			if(this._lastAnnouncedStatus != powerStatus)
			{
				string logMessage = "";

				bool reactivateNecessary = false;
				// Each case picks the event log text, and the three resume cases also mark the
				// client sessions for reactivation. Any other status, such as PowerStatusChange,
				// leaves the text empty.
				switch(powerStatus)
				{	
					case PowerBroadcastStatus.BatteryLow:
						logMessage = "Auf diesem Rechner ist der CALNETEC Engine Hauptdienst installiert.\r\nDas System zeigt niedrige Batteriespannung an.\r\n\r\nEs wird nicht empfohlen, diesen Dienst auf batteriebetriebenen Computern zu betreiben,\r\nda er im Falle eines leeren Akkus nicht von anderen Rechnern im Netzwerk erreichbar ist.\r\n\r\nSollte es sich um eine Einzelplatzinstallation handeln, wird nun empfohlen, auf eine externe\r\nSpannungsversorgung umzuschalten.";
						break;
					case PowerBroadcastStatus.QuerySuspend:
						logMessage = "Auf diesem Rechner ist der CALNETEC Engine Hauptdienst installiert.\r\nDas System soll in den Stand-By-Modus versetzt werden.\r\nDies wurde vom CALNETEC Engine Hauptdienst verweigert.\r\nEs wird empfohlen das System so zu konfigurieren, daß dieser Computer\r\nnicht in den Standby- oder Ruhemodus versetzt werden kann\r\nda er in diesem Falle nicht von anderen Rechnern im Netzwerk erreichbar ist.";
						break;
					case PowerBroadcastStatus.ResumeAutomatic:
						logMessage = "Auf diesem Rechner ist der CALNETEC Engine Hauptdienst installiert.\r\nDas System wurde soeben aufgrund eines nicht näher bekannten Ereignisses aus dem Stand-By-Modus \"aufgeweckt\".\r\n\r\nEs wird empfohlen das System so zu konfigurieren, daß dieser Computer\r\nnicht in den Standbymodus versetzt werden kann da dies zu Problemen führt.\r\nBeenden Sie alle Sitzungen des CALNETEC Engine-Systems und melden Sie sich neu an.\r\nProbleme, die beim Beenden der Sitzungen auftreten, sind auf das \"Schlafen\" dieses Computers zurückzuführen.";

						reactivateNecessary = true;
						break;
					case PowerBroadcastStatus.ResumeCritical:
						logMessage = "Auf diesem Rechner ist der CALNETEC Engine Hauptdienst installiert.\r\nDas System wurde soeben aus dem Stand-By-Modus \"aufgeweckt\", in den es aufgrund eines kritischen Fehlers\r\nbei der Stromversorgung versetzt wurde.\r\n\r\nEs wird empfohlen das System so zu konfigurieren, daß dieser Computer\r\nnicht in den Standbymodus versetzt werden kann da dies zu Problemen führt.\r\nBeenden Sie alle Sitzungen des CALNETEC Engine-Systems und melden Sie sich neu an.\r\nProbleme, die beim Beenden der Sitzungen auftreten, sind auf das \"Schlafen\" dieses Computers zurückzuführen.";
						reactivateNecessary = true;
						break;
					case PowerBroadcastStatus.ResumeSuspend:
						logMessage = "Auf diesem Rechner ist der CALNETEC Engine Hauptdienst installiert.\r\nDas System wurde soeben aus dem Stand-By-Modus \"aufgeweckt\".\r\n\r\nEs wird empfohlen das System so zu konfigurieren, daß dieser Computer\r\nnicht in den Standbymodus versetzt werden kann da dies zu Problemen führt.\r\nBeenden Sie alle Sitzungen des CALNETEC Engine-Systems und melden Sie sich neu an.\r\nProbleme, die beim Beenden der Sitzungen auftreten, sind auf das \"Schlafen\" dieses Computers zurückzuführen.";
						reactivateNecessary = true;
						break;
					case PowerBroadcastStatus.Suspend:
						logMessage = "Auf diesem Rechner ist der CALNETEC Engine Hauptdienst installiert.\r\nLeider wird das System aufgrund von Einstellungen der Energieverwaltung nun in den Stand-By-Modus versetzt.\r\nEs wird empfohlen das System so zu konfigurieren, daß dieser Computer\r\nnicht in den Standbymodus versetzt werden kann, da dies bewirkt, daß er\r\nvon anderen Rechnern nicht erreicht werden kann.";
						break;
					default:
						break;
				}
				// Recorded for every status, including those with no message, so that the next
				// identical notification is ignored.
				this._lastAnnouncedStatus = powerStatus;

				// Reactivation needs a running MainService. Errors reported through the listener
				// and errors thrown are both gathered in exList and written to the debug log once.
				if(reactivateNecessary && this._mainServiceLoader != null && this._mainServiceLoader.MainService != null)
				{
					ExceptionListener exList = new ExceptionListener("ReactivateAllClientSessions");
					try
					{
						this._mainServiceLoader.MainService.RunTimeConfiguration.Environment.SessionManager.ReactivateAllClientSessions(exList);
					}
					catch (Exception ex)
					{
						exList.AddExceptionInfo(new ExceptionInfo(ex));
					}
					if (exList.HasCatchedExceptions)
					{
						DebugLog.WriteLine("Fehler beim Reaktivieren von allen Sessions:\r\n{0}", exList);
					}
				}

				// Only statuses with a text get an entry, and it is always of type Error. A failed
				// write goes to the power-event channel instead of escaping the worker thread.
				if(logMessage != "")
				{
					try
					{
						this.EventLog.WriteEntry(logMessage, EventLogEntryType.Error);
					}
					catch (Exception ex)
					{
						DebugLog.WriteLine(this._powerEventLogChannel, "Fehler beim Schreiben eines EventLog-Eintrags:\r\n{0}", new ExceptionInfo(ex));
					}
				}
			}
		}

		/// <summary>
		/// Carries the service and the status into the thread, since ThreadStart takes no
		/// arguments; Handle forwards both to HandlePowerEvent.
		/// </summary>
		class CoreAdminWindowsServicePowerEventHandler
		{
			CoreAdminWindowsService _parent;
			PowerBroadcastStatus _powerStatus;
			public CoreAdminWindowsServicePowerEventHandler(CoreAdminWindowsService yParent, PowerBroadcastStatus yPowerStatus)
			{
				this._parent = yParent;
				this._powerStatus = yPowerStatus;
			}
			public void Handle()
			{
				this._parent.HandlePowerEvent(this._powerStatus);
			}
		}
		#endregion

		/// <summary>
		/// Erforderliche Methode für die Designerunterstützung.
		/// </summary>
		private void InitializeComponent()
		{
		}

		#region Eigenschaften
		public CoreAdminStaticConfiguration CoreAdminStaticConfiguration
		{
			get
			{
				return this._coreAdminStaticConfiguration;
			}
		}
		#endregion

		#region Eventhandler
		/// <summary>
		/// The base class's RequestAdditionalTime reports whether the 10-second extension was
		/// granted, and either outcome is only logged.
		/// </summary>
		private void _requestAdditionalTimeTimerStart_Elapsed(object sender, ElapsedEventArgs e)
		{
			if(this.RequestAdditionalTime(TimeSpan.FromSeconds(10)))
				DebugLog.WriteLine("SCM-Start-TimeOut um 10 Sekunden verlängert.");
			else
				DebugLog.WriteLine("Konnte SCM-Start-TimeOut nicht um 10 Sekunden verlängern!!!");
		}

		/// <summary>
		/// Stop-time counterpart of the start handler, driven by the stop timer during OnStop.
		/// </summary>
		private void _requestAdditionalTimeTimerStop_Elapsed(object sender, ElapsedEventArgs e)
		{
			if(this.RequestAdditionalTime(TimeSpan.FromSeconds(10)))
				DebugLog.WriteLine("SCM-Stop-TimeOut um 10 Sekunden verlängert.");
			else
				DebugLog.WriteLine("Konnte SCM-Stop-TimeOut nicht um 10 Sekunden verlängern!!!");
		}
		#endregion
	}
}
