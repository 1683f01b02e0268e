/*
 * Keeps per-database backup and integrity-check state as text in the common InfoStore namespace
 * and runs backups and checks through SqlBackupWrapper. Paths are built from "Backup" plus "DB",
 * the database unique name and a key, or plus "Server", the server name and "Path"; dates are
 * stored in the invariant "G" pattern and read back as DateTime.MinValue when missing or
 * unreadable. A run stores a running result code, then the final code, then writes one log file;
 * both result-code setters call RefreshCriticalState on the runtime environment. Scheduling
 * combines the stored BackupSettings with the last successful backup time, and regular backups are
 * refused while a critical code is stored.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Mail;
using System.Text;
using System.Xml;
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC.Common.SQL;
using CALNETEC.Common.SQL.Backup;
using CALNETEC.Environment.Data.Backup;
using CALNETEC.Environment.Data.Internet;
using CALNETEC.Infos;
using CALNETEC.Infos.Store.Remoting;

namespace CALNETEC.CoreAdmin
{
	/// <summary>
	/// Sichert und prüft die Datenbanken des CoreAdmins (die Main-DB und die der DbConnectionInfos) über den
	/// SqlBackupWrapper. Backup-Pfade je SQL-Server, Backup-Einstellungen, Zeitpunkte und Ergebniscodes je
	/// Datenbank liegen im InfoStore unter "Backup", die Protokolle je Lauf im BackupLogs-Verzeichnis.
	/// Ein kritischer Ergebniscode (BackupManagerResultCodes.RCPREFIX_CRITICAL) der letzten Prüfung oder Sicherung
	/// verhindert weitere reguläre Sicherungen, bis er zurückgesetzt wird.
	/// </summary>
	public class BackupManager : MarshalByRefObject, IBackupPathManager, IBackupPerformer
	{
		/// <summary>
		/// One static channel receives the debug output of every instance.
		/// </summary>
		private static DebugLog.LogChannel _logChannel = DebugLog.LogChannel.GetLogChannel("BackupManager");

		private CAServiceRunTimeEnvironment _rtEnvironment;
		private InfoNodePath _backupRootPath = new InfoNodePath("Backup");

		public BackupManager(CAServiceRunTimeEnvironment yRTEnvironment)
		{
			_rtEnvironment = yRTEnvironment;
		}

		/// <summary>
		/// Returning null gives this remoting object no lease, so it stays alive as long as its
		/// application domain.
		/// </summary>
		public override object InitializeLifetimeService()
		{
			return null;
		}

		#region InfoStore
		/// <summary>
		/// Evaluated anew on each access, so every GetText and SetText asks the InfoManager for the
		/// namespace of the Guid.Empty configuration path teller.
		/// </summary>
		private InfoNamespace CommonNamespace
		{
			get
			{
				PathTeller teller = _rtEnvironment.Environment.InfoManager.GetConfigurationPathTeller(Guid.Empty);
				return _rtEnvironment.Environment.InfoManager.GetInfoNamespace(teller);
			}
		}

		private InfoNodePath DBPath(string yDBUniqueName, string yName)
		{
			// E.g. DBPath("Main", "LastBackup") joins "Backup", "DB", "Main" and "LastBackup"
			// through InfoNodePath's + operator.
			return _backupRootPath + "DB" + yDBUniqueName + yName;
		}

		private string GetText(InfoNodePath yPath, string yDefault)
		{
			ExceptionListener listener = new ExceptionListener("BackupManager.GetInfo");
			string result = CommonNamespace.GetInfo(yPath, yDefault, listener);
			listener.DebugLogIfCatchedExceptions(_logChannel);
			// Exceptions GetInfo records in the listener only reach the debug log; a null result
			// is replaced by yDefault.
			return result ?? yDefault;
		}

		private void SetText(InfoNodePath yPath, string yValue)
		{
			ExceptionListener listener = new ExceptionListener("BackupManager.SetInfo");
			CommonNamespace.SetInfo(Guid.Empty, yPath, yValue, listener);
			listener.DebugLogIfCatchedExceptions(_logChannel);
		}

		private DateTime GetDate(string yDBUniqueName, string yName)
		{
			string text = GetText(DBPath(yDBUniqueName, yName), "");
			DateTime result;
			// "G" keeps whole seconds only; an empty or differently formatted text yields
			// DateTime.MinValue, which IsBackupNeeded treats as never backed up.
			return DateTime.TryParseExact(text, "G", CultureInfo.InvariantCulture, DateTimeStyles.None, out result) ? result : DateTime.MinValue;
		}

		private void SetDate(string yDBUniqueName, string yName, DateTime yValue)
		{
			// The local time is stored as given, without time-zone information.
			SetText(DBPath(yDBUniqueName, yName), yValue.ToString("G", CultureInfo.InvariantCulture));
		}
		#endregion

		#region IBackupPathManager
		public string[] GetAllServerNames()
		{
			return _rtEnvironment.DbConnectionManager.GetAllServerNames();
		}

		public string GetServerBackupPath(string yServerName)
		{
			return GetText(_backupRootPath + "Server" + yServerName + "Path", "");
		}

		public void SetServerBackupPath(string yServerName, string yBackupPath)
		{
			SetText(_backupRootPath + "Server" + yServerName + "Path", yBackupPath);
		}

		/// <summary>
		/// Die Statistik (sp_monitor) des SQL-Servers, über die Verbindung einer seiner Datenbanken zur master-DB.
		/// </summary>
		public DataSet GetSQLServerStatistics(string ySQLServerName, ExceptionListener yListener)
		{
			DataSet result = new DataSet(ySQLServerName);
			try
			{
				foreach (string dbUniqueName in GetAllDBUniqueNames())
				{
					SqlServerConnectionData connectionData = GetConnectionData(dbUniqueName);
					// Servers are matched in the form GetServerName produces, case-insensitively;
					// the first matching database is used and the loop stops.
					if (connectionData != null && StringHelpers.EqualsCI(GetServerName(connectionData), ySQLServerName))
					{
						// Database is changed on the Clone() result from GetConnectionData, and
						// sp_monitor runs in master.
						connectionData.Database = "master";
						using (SqlConnection connection = new SqlConnection(connectionData.ConnectionString))
						using (SqlCommand command = new SqlCommand("EXEC sp_monitor", connection))
						{
							// Fill adds one table per result set; on an exception the listener
							// gets it and the DataSet is returned as filled so far, possibly
							// empty.
							new SqlDataAdapter(command).Fill(result);
						}
						break;
					}
				}
			}
			catch (Exception ex)
			{
				yListener.AddExceptionInfo(new ExceptionInfo(ex));
			}
			return result;
		}
		#endregion

		#region Datenbanken
		public string[] GetAllDBUniqueNames()
		{
			return _rtEnvironment.DbConnectionManager.GetAllDBUniqueNames();
		}

		private SqlServerConnectionData GetConnectionData(string yDBUniqueName)
		{
			SqlServerConnectionData connectionData = _rtEnvironment.DbConnectionManager.GetDBConnectionData(yDBUniqueName);
			// Callers here change properties such as Database, so they get the Clone() of the
			// manager's data.
			return connectionData != null ? (SqlServerConnectionData)connectionData.Clone() : null;
		}

		/// <summary>
		/// Der Servername wie in DBConnectionManager.GetAllServerNames: "." und "localhost" als Hostname, eine
		/// Instanz mit Punkt angehängt.
		/// </summary>
		private static string GetServerName(SqlServerConnectionData yConnectionData)
		{
			string serverName = yConnectionData.ServerName;
			// E.g. ServerName "." with InstanceName "SQLEXPRESS" on host H gives "H.SQLEXPRESS";
			// an empty InstanceName leaves just the host.
			if (serverName == "." || serverName == "localhost")
			{
				serverName = Dns.GetHostName();
			}
			if (yConnectionData.InstanceName != "")
			{
				serverName += "." + yConnectionData.InstanceName;
			}
			return serverName;
		}
		#endregion

		#region Zeitpunkte und Ergebniscodes
		public DateTime GetLastBackupDateTime(string yDBUniqueName)
		{
			return GetDate(yDBUniqueName, "LastBackup");
		}

		public void SetBackupNowPerformed(string yDBUnqiueName)
		{
			SetDate(yDBUnqiueName, "LastBackup", DateTime.Now);
		}

		public DateTime GetLastBackupTryDateTime(string yDBUniqueName)
		{
			return GetDate(yDBUniqueName, "LastBackupTry");
		}

		public string GetLastBackupTryResultCode(string yDBUniqueName)
		{
			return GetText(DBPath(yDBUniqueName, "LastBackupTryResult"), "");
		}

		public void SetLastBackupTryDate(string yDBUnqiueName, DateTime yDateTime, string yResultCode)
		{
			SetDate(yDBUnqiueName, "LastBackupTry", yDateTime);
			SetText(DBPath(yDBUnqiueName, "LastBackupTryResult"), yResultCode);
			// Called after every code write, including the running code, so the environment's
			// critical state follows each change.
			_rtEnvironment.RefreshCriticalState();
		}

		public DateTime GetLastCheckDBOKDateTime(string yDBUniqueName)
		{
			return GetDate(yDBUniqueName, "LastCheckDBOK");
		}

		public void SetCheckDBNowPerformed(string yDBUnqiueName)
		{
			SetDate(yDBUnqiueName, "LastCheckDBOK", DateTime.Now);
		}

		public DateTime GetLastCheckDBTryDateTime(string yDBUniqueName)
		{
			return GetDate(yDBUniqueName, "LastCheckDBTry");
		}

		public string GetLastCheckDBTryResultCode(string yDBUniqueName)
		{
			return GetText(DBPath(yDBUniqueName, "LastCheckDBTryResult"), "");
		}

		public void SetLastCheckDBTryDate(string yDBUnqiueName, DateTime yDateTime, string yResultCode)
		{
			SetDate(yDBUnqiueName, "LastCheckDBTry", yDateTime);
			SetText(DBPath(yDBUnqiueName, "LastCheckDBTryResult"), yResultCode);
			_rtEnvironment.RefreshCriticalState();
		}

		public bool SetBackupLastSimpleNumberCounter(string yDBUniqueName, int yLastSimpleNumberCounter)
		{
			// Returns true whatever the store does; write errors only reach the debug log.
			SetText(DBPath(yDBUniqueName, "LastSimpleNumber"), yLastSimpleNumberCounter.ToString(CultureInfo.InvariantCulture));
			return true;
		}

		public int GetBackupLastSimpleNumberCounter(string yDBUniqueName)
		{
			int result;
			// The default "0" and any unparsable text both give 0, which makes the next
			// SimpleNumberBackup use number 1.
			return int.TryParse(GetText(DBPath(yDBUniqueName, "LastSimpleNumber"), "0"), NumberStyles.Integer, CultureInfo.InvariantCulture, out result) ? result : 0;
		}

		/// <summary>
		/// Die Datenbanken, deren letzte Sicherung oder letzte Prüfung den Ergebniscode yResultCode hat.
		/// </summary>
		public string[] GetAnyDBsMarkedAs(string yResultCode)
		{
			return GetDBsMarkedAs(GetAllDBUniqueNames(), yResultCode);
		}

		public string[] GetDBsMarkedAs(string[] yNeededDBS, string yResultCode)
		{
			// An array holding just "*" means every database.
			if (yNeededDBS.Length == 1 && yNeededDBS[0] == "*")
			{
				return GetAnyDBsMarkedAs(yResultCode);
			}
			List<string> result = new List<string>();
			foreach (string dbUniqueName in yNeededDBS)
			{
				// Exact code match on either the last backup try or the last check try.
				if (GetLastBackupTryResultCode(dbUniqueName) == yResultCode || GetLastCheckDBTryResultCode(dbUniqueName) == yResultCode)
				{
					result.Add(dbUniqueName);
				}
			}
			return result.ToArray();
		}

		/// <summary>
		/// Je Datenbank mit kritischem Ergebniscode der letzten Prüfung oder Sicherung eine Zeile; leer, wenn keine.
		/// </summary>
		public string GetCriticalStateText()
		{
			StringBuilder sb = new StringBuilder();
			foreach (string dbUniqueName in GetAllDBUniqueNames())
			{
				// The check code is tested before the backup code; break lists a database once,
				// with the check code when both are critical.
				foreach (string code in new string[] { GetLastCheckDBTryResultCode(dbUniqueName), GetLastBackupTryResultCode(dbUniqueName) })
				{
					if (code.StartsWith(BackupManagerResultCodes.RCPREFIX_CRITICAL))
					{
						sb.AppendFormat("Datenbank {0}: {1}\r\n", dbUniqueName, code);
						break;
					}
				}
			}
			return sb.ToString();
		}

		private bool IsCriticalMarked(string yDBUniqueName)
		{
			return GetLastCheckDBTryResultCode(yDBUniqueName).StartsWith(BackupManagerResultCodes.RCPREFIX_CRITICAL)
				|| GetLastBackupTryResultCode(yDBUniqueName).StartsWith(BackupManagerResultCodes.RCPREFIX_CRITICAL);
		}
		#endregion

		#region Einstellungen
		public BackupSettings GetBackupSettings(string yDBUniqueName)
		{
			BackupSettings settings = new BackupSettings();
			string xml = GetText(DBPath(yDBUniqueName, "Settings"), "");
			// An empty stored text gives default settings; malformed XML makes LoadXml throw an
			// XmlException to the caller.
			if (xml != "")
			{
				XmlDocument doc = new XmlDocument();
				doc.LoadXml(xml);
				XmlHelper.FillFromSubNode(settings, "Settings", doc);
			}
			return settings;
		}

		public bool SetBackupSettings(string yDBUniqueName, BackupSettings ySettings)
		{
			XmlDocument doc = new XmlDocument();
			XmlHelper.WriteToSubNode(ySettings, "Settings", doc, doc);
			ExceptionListener listener = new ExceptionListener("SetBackupSettings");
			bool result = CommonNamespace.SetInfo(Guid.Empty, DBPath(yDBUniqueName, "Settings"), doc.OuterXml, listener);
			listener.DebugLogIfCatchedExceptions(_logChannel);
			// True only when SetInfo succeeded and the listener recorded no exception.
			return result && !listener.HasCatchedExceptions;
		}

		/// <summary>
		/// Eine Sicherung ist nötig, wenn die letzte länger als EnsureBackupHours zurückliegt (EnsureBackupTime) oder
		/// wenn yStichZeit an einem Sicherungstag nach der geplanten Zeit liegt und seither nicht gesichert wurde.
		/// </summary>
		private bool IsBackupNeeded(string yDBUniqueName, DateTime yStichZeit)
		{
			BackupSettings settings = GetBackupSettings(yDBUniqueName);
			DateTime lastBackup = GetLastBackupDateTime(yDBUniqueName);
			// E.g. EnsureBackupHours 24 and a last backup 25 hours before yStichZeit make a backup
			// needed; with no stored date every check passes.
			if (settings.EnsureBackupTime && yStichZeit - lastBackup >= TimeSpan.FromHours(settings.EnsureBackupHours))
			{
				return true;
			}
			// PlannedBackupTime is added to midnight of yStichZeit; with 22:00 planned, 22:30 on a
			// backup day needs a backup if the last was before 22:00, while 21:59 does not, nor
			// does 22:30 after one at 22:05.
			DateTime planned = yStichZeit.Date + settings.PlannedBackupTime;
			return IsBackupDay(settings, yStichZeit.DayOfWeek) && yStichZeit >= planned && lastBackup < planned;
		}

		private static bool IsBackupDay(BackupSettings ySettings, DayOfWeek yDay)
		{
			switch (yDay)
			{
				case DayOfWeek.Monday: return ySettings.BackupOnMonday;
				case DayOfWeek.Tuesday: return ySettings.BackupOnTuesday;
				case DayOfWeek.Wednesday: return ySettings.BackupOnWednesday;
				case DayOfWeek.Thursday: return ySettings.BackupOnThursday;
				case DayOfWeek.Friday: return ySettings.BackupOnFriday;
				case DayOfWeek.Saturday: return ySettings.BackupOnSaturday;
				// Sunday is the only value left for default.
				default: return ySettings.BackupOnSunday;
			}
		}

		public string[] GetNeededDBUniqueNames()
		{
			// One timestamp for all databases, so each is judged at the same instant.
			DateTime now = DateTime.Now;
			List<string> result = new List<string>();
			foreach (string dbUniqueName in GetAllDBUniqueNames())
			{
				if (IsBackupNeeded(dbUniqueName, now))
				{
					result.Add(dbUniqueName);
				}
			}
			return result.ToArray();
		}

		public bool AnyBackupNeeded()
		{
			return GetNeededDBUniqueNames().Length > 0;
		}
		#endregion

		#region Sichern und Prüfen
		public bool PerformNeededBackups()
		{
			bool result = true;
			// This timestamp is used for naming; GetNeededDBUniqueNames reads its own
			// DateTime.Now.
			DateTime now = DateTime.Now;
			foreach (string dbUniqueName in GetNeededDBUniqueNames())
			{
				// The call comes before && result so a failed database does not stop the following
				// backups.
				result = PerformRegularDatabaseBackup(dbUniqueName, now) && result;
			}
			return result;
		}

		public bool PerformSpecialBackups()
		{
			bool result = true;
			foreach (string dbUniqueName in GetAllDBUniqueNames())
			{
				result = PerformSpecialDatabaseBackup(dbUniqueName) && result;
			}
			return result;
		}

		/// <summary>
		/// Die reguläre Sicherung, benannt nach den Einstellungen: mit SimpleNumberBackup reihum nummeriert, mit
		/// HoldWeekBackup nach Wochentag, mit HoldMonthBackup freitags dazu nach Woche im Monat (die erste mit Monat).
		/// Nicht bei kritisch markierter Datenbank.
		/// </summary>
		public bool PerformRegularDatabaseBackup(string yDBUniqueName, DateTime yStichZeit)
		{
			if (IsCriticalMarked(yDBUniqueName))
			{
				DebugLog.WriteLine(_logChannel, "Die Datenbank {0} ist kritisch markiert und wird nicht regulär gesichert.", yDBUniqueName);
				return false;
			}
			BackupSettings settings = GetBackupSettings(yDBUniqueName);
			string backupName = yDBUniqueName;
			if (settings.SimpleNumberBackup)
			{
				// Counter cycles 1..SimpleNumberCount: with count 3, last 3 gives 3 % 3 + 1 = 1
				// and last 0 gives 1; Math.Max turns count 0 into a constant 1. The counter is
				// stored before the backup runs.
				int number = GetBackupLastSimpleNumberCounter(yDBUniqueName) % Math.Max(1, settings.SimpleNumberCount) + 1;
				SetBackupLastSimpleNumberCounter(yDBUniqueName, number);
				backupName += "_" + number;
			}
			else if (settings.HoldWeekBackup)
			{
				// The DayOfWeek name is appended, e.g. "_Friday".
				backupName += "_" + yStichZeit.DayOfWeek;
				if (settings.HoldMonthBackup && yStichZeit.DayOfWeek == DayOfWeek.Friday)
				{
					// Days 1–7 are week 1, 8–14 week 2, 29–31 week 5; e.g. "Main" on the first
					// Friday of March becomes "Main_Friday_M3_W1", on the second "Main_Friday_W2".
					int weekOfMonth = (yStichZeit.Day - 1) / 7 + 1;
					backupName += (weekOfMonth <= 1 ? "_M" + yStichZeit.Month : "") + "_W" + weekOfMonth;
				}
			}
			return PerformBackup(yDBUniqueName, backupName, settings, true);
		}

		public bool PerformSpecialDatabaseBackup(string yDBUniqueName)
		{
			return PerformBackup(yDBUniqueName, "", GetBackupSettings(yDBUniqueName), false);
		}

		private bool PerformBackup(string yDBUniqueName, string yBackupName, BackupSettings ySettings, bool yRegular)
		{
			ExceptionListener listener = new ExceptionListener("PerformBackup");
			DateTime start = DateTime.Now;
			// The code starts critical, so an exception before a code is chosen leaves a critical
			// mark that blocks regular backups.
			string resultCode = BackupManagerResultCodes.RC_CRITICAL_BACKUP_ERROR;
			bool result = false;
			string file = "";
			// The running code is stored before any work, so GetDBsMarkedAs and the critical state
			// see the run in progress.
			SetLastBackupTryDate(yDBUniqueName, start, BackupManagerResultCodes.RC_BACKUP_RUNNING);
			try
			{
				SqlServerConnectionData connectionData = GetConnectionData(yDBUniqueName);
				if (connectionData == null)
				{
					throw new InvalidOperationException(string.Format("Zur Datenbank {0} gibt es keine Verbindungsdaten.", yDBUniqueName));
				}
				string folder = GetServerBackupPath(GetServerName(connectionData));
				SqlBackupWrapper wrapper = new SqlBackupWrapper(connectionData);
				wrapper.BackupName = yBackupName;
				wrapper.BackupFolder = folder;
				wrapper.Description = (yRegular ? "Sicherung " : "Sonder-Sicherung ") + yDBUniqueName;
				wrapper.CheckDBBeforeBackup = ySettings.CheckDBBeforeBackup;
				if (ySettings.OverrideBackupTimeout)
				{
					// Hours to seconds, e.g. 2 gives 7200.
					wrapper.CommandTimeOutBackup = ySettings.BackupTimeOutStunden * 3600;
				}
				bool checkError, checkCorrupt, backupError;
				result = wrapper.DoBackup(listener, out checkError, out checkCorrupt, out backupError);
				file = wrapper.LastUsedBackupFile;
				// Precedence: corrupt over check error over backup error over OK.
				if (checkCorrupt)
				{
					resultCode = BackupManagerResultCodes.RC_DATABASE_REALLY_CORRUPT;
				}
				else if (checkError)
				{
					resultCode = BackupManagerResultCodes.RC_DATABASE_CHECK_ERROR;
				}
				else if (backupError)
				{
					resultCode = ySettings.BackupErrorIsCritical ? BackupManagerResultCodes.RC_CRITICAL_BACKUP_ERROR : BackupManagerResultCodes.RC_NONCRITIC_BACKUP_ERROR;
				}
				else
				{
					resultCode = BackupManagerResultCodes.RC_OK;
				}
				if (ySettings.CheckDBBeforeBackup)
				{
					// The check gets the same start time; a passed check records RC_OK even when
					// the backup itself failed.
					SetLastCheckDBTryDate(yDBUniqueName, start, checkCorrupt || checkError ? resultCode : BackupManagerResultCodes.RC_OK);
					if (!checkCorrupt && !checkError)
					{
						SetCheckDBNowPerformed(yDBUniqueName);
					}
				}
			}
			catch (Exception ex)
			{
				listener.AddExceptionInfo(new ExceptionInfo(ex));
			}
			// Written after the try, so the final code replaces the running code also after an
			// exception.
			SetLastBackupTryDate(yDBUniqueName, start, resultCode);
			// Only successful regular backups advance LastBackup; special backups do not change
			// scheduling.
			if (result && yRegular)
			{
				SetBackupNowPerformed(yDBUniqueName);
			}
			// A log is written for every run, successful or not.
			WriteLog(yDBUniqueName, (yRegular ? "Sicherung" : "Sonder-Sicherung"), start, result, resultCode, file, listener);
			return result;
		}

		public bool PerformDatabaseCheck(string yDBUniqueName, ExceptionListener yListener)
		{
			ExceptionListener listener = yListener.NewSubListener("PerformDatabaseCheck");
			DateTime start = DateTime.Now;
			// Remains the code when an exception ends the try early.
			string resultCode = BackupManagerResultCodes.RC_DATABASE_CHECK_ERROR;
			bool result = false;
			SetLastCheckDBTryDate(yDBUniqueName, start, BackupManagerResultCodes.RC_CHECK_RUNNING);
			try
			{
				SqlServerConnectionData connectionData = GetConnectionData(yDBUniqueName);
				if (connectionData == null)
				{
					throw new InvalidOperationException(string.Format("Zur Datenbank {0} gibt es keine Verbindungsdaten.", yDBUniqueName));
				}
				bool corrupt;
				result = new SqlBackupWrapper(connectionData).CheckDB(out corrupt, listener);
				// E.g. a failed check with corrupt set gives RC_DATABASE_REALLY_CORRUPT; failed
				// without it gives RC_DATABASE_CHECK_ERROR.
				resultCode = result ? BackupManagerResultCodes.RC_OK : corrupt ? BackupManagerResultCodes.RC_DATABASE_REALLY_CORRUPT : BackupManagerResultCodes.RC_DATABASE_CHECK_ERROR;
			}
			catch (Exception ex)
			{
				listener.AddExceptionInfo(new ExceptionInfo(ex));
			}
			SetLastCheckDBTryDate(yDBUniqueName, start, resultCode);
			if (result)
			{
				SetCheckDBNowPerformed(yDBUniqueName);
			}
			WriteLog(yDBUniqueName, "Prüfung", start, result, resultCode, "", listener);
			return result;
		}

		public bool PerformAutomaticCheckDB(string[] yDBUNsToCheck)
		{
			// An array holding just "*" expands to every database.
			string[] dbUniqueNames = yDBUNsToCheck.Length == 1 && yDBUNsToCheck[0] == "*" ? GetAllDBUniqueNames() : yDBUNsToCheck;
			bool result = true;
			foreach (string dbUniqueName in dbUniqueNames)
			{
				ExceptionListener listener = new ExceptionListener("PerformAutomaticCheckDB");
				// The call comes before && result so every database is checked even after a
				// failure; each gets its own listener.
				result = PerformDatabaseCheck(dbUniqueName, listener) && result;
				listener.DebugLogIfCatchedExceptions(_logChannel);
			}
			return result;
		}

		/// <summary>
		/// Sendet die Backup-Einstellungen und den Stand jeder Datenbank als Benachrichtigung.
		/// </summary>
		public bool SendTestMessage(ExceptionListener yListener)
		{
			StringBuilder sb = new StringBuilder();
			foreach (string dbUniqueName in GetAllDBUniqueNames())
			{
				BackupSettings settings = GetBackupSettings(dbUniqueName);
				sb.AppendFormat("Datenbank {0}: letzte Sicherung {1}, letzter Versuch {2} ({3}), geplant um {4}, EnsureBackupHours {5}\r\n",
					dbUniqueName, GetLastBackupDateTime(dbUniqueName), GetLastBackupTryDateTime(dbUniqueName), GetLastBackupTryResultCode(dbUniqueName),
					settings.PlannedBackupTime, settings.EnsureBackupTime ? settings.EnsureBackupHours.ToString() : "-");
			}
			// The cast requires the runtime environment to implement
			// IInternetTrafficManagerProvider, otherwise InvalidCastException.
			IInternetTrafficManager trafficManager = ((IInternetTrafficManagerProvider)_rtEnvironment).INetTrafficManager;
			return trafficManager.SendNotificationEMail("BackupManager", "Test", sb.ToString(), "Test der Backup-Benachrichtigung", MailPriority.Normal, yListener);
		}
		#endregion

		#region Protokolle
		private string LogDirectory
		{
			get { return _rtEnvironment.Directories.BackupLogFileDirectory; }
		}

		/// <summary>
		/// Ein Protokoll je Lauf: yyyyMMdd_HHmmss_DB_Aktion_OK|ERR.log.
		/// </summary>
		private void WriteLog(string yDBUniqueName, string yAction, DateTime yStart, bool yOK, string yResultCode, string yFile, ExceptionListener yListener)
		{
			try
			{
				// E.g. yyyyMMdd_HHmmss_Main_Prüfung_OK.log; the action text and database name
				// become part of the file name.
				string fileName = string.Format("{0:yyyyMMdd_HHmmss}_{1}_{2}_{3}.log", yStart, yDBUniqueName, yAction, yOK ? "OK" : "ERR");
				StringBuilder sb = new StringBuilder();
				sb.AppendFormat("{0} der Datenbank {1}\r\nBeginn: {2}\r\nEnde: {3}\r\nErgebnis: {4}\r\n", yAction, yDBUniqueName, yStart, DateTime.Now, yResultCode);
				if (yFile != "")
				{
					sb.AppendFormat("Datei: {0}\r\n", yFile);
				}
				if (yListener.HasCatchedExceptions)
				{
					// The listener's text follows after a blank line.
					sb.AppendLine().AppendLine(yListener.ToString());
				}
				// A missing directory or an unusable file name makes WriteAllText throw, which the
				// catch only logs.
				File.WriteAllText(Path.Combine(LogDirectory, fileName), sb.ToString());
			}
			catch (Exception ex)
			{
				DebugLog.WriteLine(_logChannel, "Das Backup-Protokoll konnte nicht geschrieben werden:\r\n{0}", new ExceptionInfo(ex));
			}
		}

		public string[] GetBackupLogFileNames()
		{
			List<string> result = new List<string>();
			// A missing directory gives an empty list instead of an exception.
			if (Directory.Exists(LogDirectory))
			{
				foreach (string path in Directory.GetFiles(LogDirectory, "*.log"))
				{
					result.Add(Path.GetFileName(path));
				}
			}
			return result.ToArray();
		}

		/// <summary>
		/// Die Protokolle, neueste zuerst; yMaxCount kleiner 1 liefert alle.
		/// </summary>
		public BackupLogKurzinfo[] GetBackupLogKurzInfos(int yMaxCount)
		{
			List<BackupLogKurzinfo> result = new List<BackupLogKurzinfo>();
			foreach (string fileName in GetBackupLogFileNames())
			{
				BackupLogKurzinfo info = new BackupLogKurzinfo();
				info.FileName = fileName;
				info.Name = Path.GetFileNameWithoutExtension(fileName);
				info.Datum = File.GetLastWriteTime(Path.Combine(LogDirectory, fileName));
				// The OK flag is read back from the "_OK" suffix that WriteLog puts into the name.
				info.OK = info.Name.EndsWith("_OK");
				result.Add(info);
			}
			// The order comes from BackupLogKurzinfo's own comparison.
			result.Sort();
			if (yMaxCount > 0 && result.Count > yMaxCount)
			{
				// E.g. 50 logs with yMaxCount 10 keep the first 10 after sorting.
				result.RemoveRange(yMaxCount, result.Count - yMaxCount);
			}
			return result.ToArray();
		}

		public string OpenBackupLogFile(string yLogFileName)
		{
			// GetFileName drops any directory part, so only files directly in the log directory
			// are read; a missing file gives "".
			string path = Path.Combine(LogDirectory, Path.GetFileName(yLogFileName));
			return File.Exists(path) ? File.ReadAllText(path) : "";
		}
		#endregion
	}
}
