/*
 * Keeps the CoreAdmin up to date and shuts down the cores. A timer started by
 * StartCheckingInactivity calls CheckChangeCoreAdmin every five minutes. When the installation
 * manager reports that a delivery is needed, no client session is open and the WatchDog runs, the
 * CoreAdmin is delivered to bin.new and the WatchDog is told to swap it. ShutDown first stops that
 * timer through Dispose and then stops every running core within a deadline.
 * GetDirectRetrievalText builds a sectioned diagnostic text from the flags it is given.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC.Common.SQL;
using CALNETEC.CoreAdmin.CoreInstallation;
using CALNETEC.CoreAdmin.InfoRetrieval;
using CALNETEC.Environment.Data.Session;
using CALNETEC.Environment.WatchDog;

namespace CALNETEC.CoreAdmin
{
	/// <summary>
	/// Erledigt, was der CoreAdmin nur ohne angemeldete Clients tun darf: liegt ein neuer CoreAdmin im Pool, wird
	/// er bei Inaktivität nach bin.new ausgeliefert und der WatchDog tauscht ihn aus. Beim Beenden stoppt er die
	/// Cores. Dazu liefert er den Text der technischen Informationen.
	/// </summary>
	public class InactivityManager : IDisposable
	{
		private static DebugLog.LogChannel _logChannel = DebugLog.LogChannel.GetLogChannel("InactivityManager");

		private CAServiceRunTimeEnvironment _rtEnvironment;
		private IWatchDogExtendedController _watchDogController;
		private ThreadedTimerEx _checkTimer;
		/// <summary>
		/// Set once the WatchDog has accepted the exchange, and never reset here. Every later check
		/// stops early.
		/// </summary>
		private bool _changeInitiated;

		public InactivityManager(CAServiceRunTimeEnvironment yRTEnvironment, IWatchDogExtendedController yWatchDogController)
		{
			_rtEnvironment = yRTEnvironment;
			_watchDogController = yWatchDogController;
		}

		/// <summary>
		/// Prüft alle 5 Minuten, ob der CoreAdmin bei Inaktivität ausgetauscht werden soll.
		/// </summary>
		public void StartCheckingInactivity()
		{
			// A second call is a no-op while a timer exists. After Dispose has cleared the timer,
			// a new one can be started.
			if (_checkTimer != null)
			{
				return;
			}
			_checkTimer = new ThreadedTimerEx("InactivityManager", 60000);
			// Overrides the interval to 300000 ms, which is five minutes.
			_checkTimer.Interval = 5 * 60 * 1000;
			_checkTimer.TimerElapsed += new ThreadedTimerElapsedEventHandler(_checkTimer_Elapsed);
			_checkTimer.Start();
		}

		private void _checkTimer_Elapsed(object sender, ThreadedTimerElapsedEventArgs e)
		{
			CheckChangeCoreAdmin(true);
		}

		/// <summary>
		/// Braucht der CoreAdmin eine Auslieferung und läuft der WatchDog, wird der CoreAdmin nach bin.new
		/// ausgeliefert und der WatchDog tauscht ihn aus; mit yNurBeiInaktivitaet nur, solange keine Client-Sitzung
		/// offen ist. Liefert, ob der Austausch angestoßen wurde.
		/// </summary>
		public bool CheckChangeCoreAdmin(bool yNurBeiInaktivitaet)
		{
			try
			{
				// Returns false, not true, when an exchange was already started. So only the call
				// that starts the exchange reports true.
				if (_changeInitiated || _watchDogController == null || !_rtEnvironment.CoreInstallationManager.CoreAdminNeedsDelivery())
				{
					return false;
				}
				ClientSessionData[] sessions = _rtEnvironment.Environment.SessionManager.GetAllClientSessions();
				// A null session list counts as not inactive, so nothing is delivered.
				if (yNurBeiInaktivitaet && (sessions == null || sessions.Length > 0))
				{
					DebugLog.WriteLine(_logChannel, "CoreAdmin braucht eine Auslieferung, es sind aber noch Sitzungen offen.");
					return false;
				}
				if (!_watchDogController.WatchDogUpAndRunning())
				{
					DebugLog.WriteLine(_logChannel, "CoreAdmin braucht eine Auslieferung, der WatchDog läuft aber nicht.");
					return false;
				}
				// Short-circuit: if the delivery to bin.new fails, the WatchDog is never asked to
				// swap.
				if (_rtEnvironment.CoreInstallationManager.DeliverCoreAdminToBinNewAndCreateEmptyBinOld()
					&& _watchDogController.InitiateCoreAdminDelivery(TimeSpan.FromSeconds(10)))
				{
					DebugLog.WriteLine(_logChannel, "Der Austausch des CoreAdmins durch den WatchDog wurde angestoßen.");
					_changeInitiated = true;
				}
			}
			catch (Exception ex)
			{
				DebugLog.WriteLine(_logChannel, "Fehler beim Prüfen auf Austausch des CoreAdmins:\r\n{0}", new ExceptionInfo(ex));
			}
			return _changeInitiated;
		}

		/// <summary>
		/// Beendet die Prüfung und stoppt alle laufenden Cores; false, wenn nicht alle innerhalb yTimeOut gestoppt
		/// werden konnten.
		/// </summary>
		public bool ShutDown(TimeSpan yTimeOut)
		{
			// Stops the timer first, so that no CoreAdmin exchange can start while the cores are
			// being stopped.
			Dispose();
			DateTime ende = DateTime.Now + yTimeOut;
			bool result = true;
			string[] coreNames = new string[0];
			try
			{
				coreNames = _rtEnvironment.Environment.CoreConfigManager.GetAllCoreNames();
			}
			catch (Exception ex)
			{
				DebugLog.WriteLine(_logChannel, "Die Cores konnten nicht ermittelt werden:\r\n{0}", new ExceptionInfo(ex));
				// Without the list of names no core can be stopped, so the result is false at
				// once.
				return false;
			}
			foreach (string coreName in coreNames)
			{
				// The deadline is checked only before each core. With a 30-second timeout and a
				// first stop that takes 40 seconds, that stop still finishes, and every later core
				// is skipped and logged.
				if (DateTime.Now > ende)
				{
					DebugLog.WriteLine(_logChannel, "TimeOut: Core {0} wird nicht mehr gestoppt.", coreName);
					result = false;
					continue;
				}
				try
				{
					CoreInstallationManager.CoreServiceRunningStatus status = _rtEnvironment.CoreInstallationManager.GetCoreServiceRunningStatus(coreName);
					// Only running cores are stopped. Cores that are not installed or already
					// stopped do not change the result.
					if ((status == CoreInstallationManager.CoreServiceRunningStatus.RunningStoppable || status == CoreInstallationManager.CoreServiceRunningStatus.RunningNotStoppable)
						&& !_rtEnvironment.CoreInstallationManager.DoStopCoreService(coreName, true))
					{
						DebugLog.WriteLine(_logChannel, "Core {0} konnte nicht gestoppt werden.", coreName);
						result = false;
					}
				}
				catch (Exception ex)
				{
					DebugLog.WriteLine(_logChannel, "Fehler beim Stoppen von Core {0}:\r\n{1}", coreName, new ExceptionInfo(ex));
					result = false;
				}
			}
			return result;
		}

		public void Dispose()
		{
			// Can be called more than once. ShutDown calls it, and Dispose may run again
			// afterwards.
			if (_checkTimer != null)
			{
				_checkTimer.Dispose();
				_checkTimer = null;
			}
		}

		/// <summary>
		/// Die technischen Informationen, die yRetrieveSettings auswählt, als Text.
		/// </summary>
		public string GetDirectRetrievalText(RetrieveSettingsElt yRetrieveSettings)
		{
			StringBuilder sb = new StringBuilder();
			sb.AppendFormat("Technische Informationen des CoreAdmins {0} auf {1} vom {2}\r\n", _rtEnvironment.GetCoreAdminEntryAssemblyVersion(), Dns.GetHostName(), DateTime.Now);
			if (yRetrieveSettings.OSInfoMin || yRetrieveSettings.OSInfoDetails)
			{
				sb.Append("\r\n[Betriebssystem]\r\n");
				sb.AppendFormat("{0}, {1} Prozessoren, 64 Bit: {2}\r\n", System.Environment.OSVersion, System.Environment.ProcessorCount, System.Environment.Is64BitOperatingSystem);
				if (yRetrieveSettings.OSInfoDetails)
				{
					// TickCount turns negative after about 24.9 days of uptime. Masking off the
					// sign bit keeps the value given to FromMilliseconds non-negative.
					sb.AppendFormat("CLR {0}, Prozess 64 Bit: {1}, WorkingSet {2} KB, Laufzeit seit Systemstart {3}\r\n", System.Environment.Version,
						System.Environment.Is64BitProcess, System.Environment.WorkingSet / 1024, TimeSpan.FromMilliseconds(System.Environment.TickCount & int.MaxValue));
				}
			}
			if (yRetrieveSettings.DriveSpace)
			{
				sb.Append("\r\n[Laufwerke]\r\n");
				foreach (DriveInfo drive in DriveInfo.GetDrives())
				{
					// Drives that are not ready, such as an empty removable drive, are left out,
					// because their sizes cannot be read.
					if (drive.IsReady)
					{
						// Byte counts are divided down to whole megabytes, cutting off any
						// remainder; for example, 1572864 bytes show as 1 MB.
						sb.AppendFormat("{0}: {1} MB frei von {2} MB\r\n", drive.Name, drive.AvailableFreeSpace / (1024 * 1024), drive.TotalSize / (1024 * 1024));
					}
				}
			}
			if (yRetrieveSettings.Network)
			{
				sb.Append("\r\n[Netzwerk]\r\n");
				foreach (IPAddress address in Dns.GetHostAddresses(Dns.GetHostName()))
				{
					sb.AppendLine(address.ToString());
				}
			}
			if (yRetrieveSettings.CALNETECLizenzen)
			{
				sb.Append("\r\n[Lizenzen]\r\n");
				sb.AppendLine(_rtEnvironment.Environment.LizenzManager.GetLizenzText(3));
			}
			if (yRetrieveSettings.PELMETRAInfoDetails)
			{
				sb.Append("\r\n[Cores]\r\n");
				foreach (string coreName in _rtEnvironment.Environment.CoreConfigManager.GetAllCoreNames())
				{
					sb.AppendFormat("{0}: {1}\r\n", coreName, _rtEnvironment.CoreInstallationManager.GetCoreServiceRunningStatus(coreName));
				}
			}
			if (yRetrieveSettings.Clients)
			{
				sb.Append("\r\n[Sitzungen]\r\n");
				// A null session list is shown as an empty section.
				foreach (ClientSessionData session in _rtEnvironment.Environment.SessionManager.GetAllClientSessions() ?? new ClientSessionData[0])
				{
					sb.AppendLine(session.ToString());
				}
			}
			if (yRetrieveSettings.SQL)
			{
				sb.Append("\r\n[Datenbanken]\r\n");
				foreach (string dbUniqueName in _rtEnvironment.DbConnectionManager.GetAllDBUniqueNames())
				{
					SqlServerConnectionData connectionData = _rtEnvironment.DbConnectionManager.GetDBConnectionData(dbUniqueName);
					// A database name with no connection data is left out of the list.
					if (connectionData != null)
					{
						sb.AppendFormat("{0}: {1} auf {2}\r\n", dbUniqueName, connectionData.Database, connectionData.ServerName);
					}
				}
			}
			return sb.ToString();
		}
	}
}
