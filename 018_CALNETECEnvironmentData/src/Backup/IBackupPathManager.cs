using System;
using System.Data;

using CALNETEC.Common;
using CALNETEC.Common.Infos;
using CALNETEC.Common.Exceptions;

namespace CALNETEC.Environment.Data.Backup
{
	/// <summary>
	/// Interface for getting the backup public status and infos of sql-based databases.
	/// </summary>
	public interface IBackupPathManager
	{
		/// <summary>
		/// Liefert alle bekannten Server-Namen, die einen Backup-Pfad haben.
		/// </summary>
		/// <returns>Die betreffenden Servernamen.</returns>
		string[] GetAllServerNames();

		/// <summary>
		/// Liefert den Pfad, unter dem Backups des angegebenen SQL-Servers abgelegt werden.
		/// </summary>
		/// <param name="yServerName">Der Name des SQL-Servers.</param>
		/// <returns>Der Backup-Path.</returns>
		string GetServerBackupPath(string yServerName);

		/// <summary>
		/// Setzt den Pfad, unter dem Backups des angegebenen SQL-Servers abgelegt werden.
		/// </summary>
		/// <param name="yServerName">Der Name des SQL-Servers.</param>
		/// <param name="yBackupPath">Der Backup-Pfad.</param>
		void SetServerBackupPath(string yServerName, string yBackupPath);

		/// <summary>
		/// Liefert die öffentlichen Statistiken des angegebenen SQL-Servers.
		/// </summary>
		/// <param name="ySQLServerName"></param>
		/// <param name="yListener"></param>
		/// <returns></returns>
		DataSet GetSQLServerStatistics(string ySQLServerName, ExceptionListener yListener);
	}
}
