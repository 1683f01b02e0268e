using System;

using CALNETEC.Common;
using CALNETEC.Common.Infos;
using CALNETEC.Common.Exceptions;

namespace CALNETEC.Environment.Data.Backup
{
	/// <summary>
	/// Interface for getting the backup public status and infos of sql-based databases.
	/// </summary>
	public interface IBackupPerformer
	{
		/// <summary>
		/// Liefert alle Datenbanknamen.
		/// </summary>
		/// <returns>Die DBs.</returns>
		string[] GetAllDBUniqueNames();

		/// <summary>
		/// Liefert alle Datenbanknamen, die Backups benötigen, weil sie zu lange nicht mehr gesichert wurden.
		/// </summary>
		/// <returns>Die zu sichernden DBs.</returns>
		string[] GetNeededDBUniqueNames();

		/// <summary>
		/// Liefert, ob überhaupt eine Datensicherung nötig ist.
		/// </summary>
		/// <returns>True = mindestens ein Backup ist nötig.</returns>
		bool AnyBackupNeeded();

		/// <summary>
		/// Fragt den letzten Datensicherungs-Zeitpunkt für eine gegebene DesitnationDB ab.
		/// </summary>
		/// <param name="yDBUniqueName">Der .NET-Instanzname der DestinationDB.</param>
		/// <returns>Der letzte Datensicherungs-Zeitpunkt</returns>
		DateTime GetLastBackupDateTime(string yDBUniqueName);

		/// <summary>
		/// Setzt den letzten Datensicherungs-Zeitpunkt für die aktuelle Zeit. Sollte geschehen, sobald ein Backup
		/// durchgeführt wurde.
		/// </summary>
		/// <param name="yDBUnqiueName"></param>
		void SetBackupNowPerformed(string yDBUnqiueName);

		/// <summary>
		/// Fragt den letzten Versuch der Datensicherung für eine gegebene DesitnationDB ab.
		/// </summary>
		/// <param name="yDBUniqueName">Der .NET-Instanzname der DestinationDB.</param>
		/// <returns>Der letzte Datensicherungs-Versuch</returns>
		DateTime GetLastBackupTryDateTime(string yDBUniqueName);

		/// <summary>
		/// Fragt den Ergebniscode des letzten Versuch der Datensicherung für eine gegebene DesitnationDB ab.
		/// </summary>
		/// <param name="yDBUniqueName">Der .NET-Instanzname der DestinationDB.</param>
		/// <returns>Der Ergebniscode des letzten Datensicherungs-Versuches.</returns>
		string GetLastBackupTryResultCode(string yDBUniqueName);

		/// <summary>
		/// Setzt den letzten Versuch der Datensicherung für eine DesitnationDB auf den gegebenen Wert und den
		/// gegebenen ErcgebnisCode.
		/// </summary>
		/// <param name="yDBUniqueName">Der .NET-Instanzname der DestinationDB.</param>
		/// <param name="yResultCode">Der Ergebniscode des Datensicherungs-Versuches, welcher gesetzt werden soll.</param>
		/// <param name="yDateTime">Der neue letze Datensicherungs-Versuch.</param>
		void SetLastBackupTryDate(string yDBUnqiueName, DateTime yDateTime, string yResultCode);

		/// <summary>
		/// Fragt den letzten Da.BC-OK-Zeitpunkt für eine gegebene DesitnationDB ab.
		/// </summary>
		/// <param name="yDBUniqueName">Der .NET-Instanzname der DestinationDB.</param>
		/// <returns>Der letzte CheckDBOKDateTime</returns>
		DateTime GetLastCheckDBOKDateTime(string yDBUniqueName);

		/// <summary>
		/// Setzt den letzten Da.BC-OK-Zeitpunkt für die aktuelle Zeit. Sollte geschehen, sobald eine Da.BC
		/// erfolgreich zu Ende gelaufen ist.
		/// </summary>
		/// <param name="yDBUnqiueName"></param>
		void SetCheckDBNowPerformed(string yDBUnqiueName);

		/// <summary>
		/// Fragt den letzten CheckDBTryDateTime-Zeitpunkt für eine gegebene DesitnationDB ab.
		/// </summary>
		/// <param name="yDBUniqueName">Der .NET-Instanzname der DestinationDB.</param>
		/// <returns>Der letzte DBCC-Versuch</returns>
		DateTime GetLastCheckDBTryDateTime(string yDBUniqueName);

		/// <summary>
		/// Fragt den Ergebniscode des letzten Versuch des Da.BCs für eine gegebene DesitnationDB ab.
		/// </summary>
		/// <param name="yDBUniqueName">Der .NET-Instanzname der DestinationDB.</param>
		/// <returns>Der Ergebniscode des letzten Da.BC-Versuches.</returns>
		string GetLastCheckDBTryResultCode(string yDBUniqueName);

		/// <summary>
		/// Setzt den letzten Versuch des Da.BCs für eine DesitnationDB auf den gegebenen Wert und den
		/// gegebenen ErcgebnisCode.
		/// </summary>
		/// <param name="yDBUniqueName">Der .NET-Instanzname der DestinationDB.</param>
		/// <param name="yResultCode">Der Ergebniscode des Da.BC-Versuches, welcher gesetzt werden soll.</param>
		/// <param name="yDateTime">Der neue letze Da.BC-Versuch.</param>
		void SetLastCheckDBTryDate(string yDBUnqiueName, DateTime yDateTime, string yResultCode);

		/// <summary>
		/// Startet eine Da.BC.
		/// </summary>
		/// <param name="yDBUniqueName">Der .NET-Instanzname der DestinationDB.</param>
		/// <param name="yListener">Der ExceptionListener.</param>
		/// <returns>Erfolgreich?</returns>
		bool PerformDatabaseCheck(string yDBUniqueName, ExceptionListener yListener);

		/// <summary>
		/// Performs a check database for the DBs of the given UNues, if the last check was more than the given 
		/// number of interval days ago.
		/// </summary>
		/// <param name="yDBUNsToCheck">Die DB-UNs der betreffenden Datenbanken.</param>
		/// <returns>Success?</returns>
		bool PerformAutomaticCheckDB(string[] yDBUNsToCheck);

		/// <summary>
		/// Liefert die gesamten Backup-Einstellungen.
		/// </summary>
		/// <param name="yDBUniqueName">Der .NET-Instanzname der DestinationDB.</param>
		/// <returns>Die gewünschten Einstellungen.</returns>
		BackupSettings GetBackupSettings(string yDBUniqueName);

		/// <summary>
		/// Setzt die gesamten Backup-Einstellungen.
		/// </summary>
		/// <param name="yDBUniqueName">Der .NET-Instanzname der DestinationDB.</param>
		/// <param name="ySettings">Die gewünschten Einstellungen.</param>
		/// <returns>Erfolgreich?</returns>
		bool SetBackupSettings(string yDBUniqueName, BackupSettings ySettings);

		/// <summary>
		/// Setzt den dem Backup-Script mitgegebenen SingleNumberCounter des letztem Backups.
		/// </summary>
		/// <param name="yDBUniqueName">Der .NET-Instanzname der DestinationDB.</param>
		/// <param name="yLastSimpleNumberCounter">Der Nummernkreis.</param>
		/// <returns>Erfolgreich?</returns>
		bool SetBackupLastSimpleNumberCounter(string yDBUniqueName, int yLastSimpleNumberCounter);

		/// <summary>
		/// Liefert den dem Backup-Script mitgegebenen SingleNumberCounter des letztem Backups.
		/// </summary>
		/// <param name="yDBUniqueName">Der .NET-Instanzname der DestinationDB.</param>
		/// <returns> Der Nummernkreis.</returns>
		int GetBackupLastSimpleNumberCounter(string yDBUniqueName);

		/// <summary>
		/// Führt ein reguläres Backup auf der angegebenen Datenbank aus. Die Entscheidung, ob 
		/// die Datenbank überhaupt gesichert werden mus, wird vorher getroffen.
		/// </summary>
		/// <param name="yStichZeit">Der Zeitpunkt für die Berechnung der geforderten Zeit.</param>
		/// <param name="yDBUniqueName">Die DesitnationDB.</param>
		/// <returns>Erfolgreich?</returns>
		bool PerformRegularDatabaseBackup(string yDBUniqueName, DateTime yStichZeit);

		/// <summary>
		/// Führt ein Sonder-Backup auf der angegebenen Datenbank aus.
		/// </summary>
		/// <param name="yDBUniqueName">Die DesitnationDB.</param>
		/// <returns>Erfolgreich?</returns>
		bool PerformSpecialDatabaseBackup(string yDBUniqueName);

		/// <summary>
		/// Performs a special backup of all databases that need a special backup.
		/// </summary>
		/// <returns>Whether all success.</returns>
		bool PerformSpecialBackups();

		/// <summary>
		/// Performs the backup delta of all databases that need a backup.
		/// </summary>
		/// <returns>Whether all success.</returns>
		bool PerformNeededBackups();


		/// <summary>
		/// Liefert die Datei-Titel von allen angelegten Log-Files.
		/// </summary>
		/// <returns>Die Titel der Log-Files.</returns>
		string[] GetBackupLogFileNames();

		/// <summary>
		/// Liefert die wichtigsten Eckdaten der angelegten Log-Files.
		/// </summary>
		/// <param name="yMaxCount">Die maximale Anzahl von Zeilen, die abgefragt werden soll - wird -1 gewählt, bedeutet dies alle Dateien, ansonsten beschränkt sich die Anzahl auf diese Datei-Anzahl.</param>
		/// <returns>Die Kurzinfos.</returns>
		BackupLogKurzinfo[] GetBackupLogKurzInfos(int yMaxCount);

		/// <summary>
		/// Offnet eine bestimmte, angegbene Datei.
		/// </summary>
		/// <param name="yLogFileName">Name der geöffneten Datei.</param>
		/// <returns>Der Inhalt der Datei oder leer.</returns>
		string OpenBackupLogFile(string yLogFileName);

		/// <summary>
		/// Sendet eine EMail mit den aktuellen Einstellungen an den Admin.
		/// </summary>
		/// <param name="yListener">Der ExceptionListener.</param>
		/// <returns>Erfolgreich?</returns>
		bool SendTestMessage(ExceptionListener yListener);

		/// <summary>
		/// Liefert die StichDBs der angegebenen Datenbanken mit dem gegebenen Result-Code zurück.
		/// </summary>
		/// <param name="yResultCode">Der gewünschte Result-Code.</param>
		/// <returns>Die StichDBs der angegebenen Datenbanken mit dem gegebenen Result-Code.</returns>
		string[] GetAnyDBsMarkedAs(string yResultCode);

		/// <summary>
		/// Liefert die StichDBs der angegebenen Datenbanken mit dem gegebenen Result-Code zurück.
		/// </summary>
		/// <param name="yNeededDBS">Die betreffenden DBs. Besteht dieses Array nur aus einem Eintrag und dies ist ein Stern (*), wird ein Any durchgeführt.</param>
		/// <param name="yResultCode">Der gewünschte Result-Code.</param>
		/// <returns>Die StichDBs der angegebenen Datenbanken mit dem gegebenen Result-Code.</returns>
		string[] GetDBsMarkedAs(string[] yNeededDBS, string yResultCode);
	}
}
