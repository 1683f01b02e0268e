using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using CALNETEC.Common.Exceptions;

namespace CALNETEC.Common.SQL.Restore
{
	/// <summary>
	/// Stellt eine Datenbank aus einer Sicherungsdatei wieder her. Der Pfad der Sicherungsdatei und der
	/// Datenverzeichnisse gilt aus der Sicht des SQL-Servers.
	/// </summary>
	public class RestoreOperation
	{
		private bool _replaceDB = false;
		private bool _useOriginalLogicalFilePath = false;
		private int _restoreCommandTimeout = 7200;

		/// <summary>
		/// Meldungen des Servers (etwa der Fortschritt) während der Wiederherstellung.
		/// </summary>
		public event SqlInfoMessageEventHandler SqlInfoMessageReceived;

		/// <summary>
		/// Ersetzt eine vorhandene Datenbank; ohne dies bricht die Wiederherstellung ab, wenn sie schon besteht.
		/// </summary>
		public bool ReplaceDB
		{
			get { return _replaceDB; }
			set { _replaceDB = value; }
		}

		/// <summary>
		/// Stellt die Dateien unter ihrem ursprünglichen Pfad wieder her, statt Namen aus Datenbankname und Dateityp abzuleiten.
		/// </summary>
		public bool UseOriginalLogicalFilePath
		{
			get { return _useOriginalLogicalFilePath; }
			set { _useOriginalLogicalFilePath = value; }
		}

		/// <summary>
		/// Zeitlimit des RESTORE-Befehls in Sekunden.
		/// </summary>
		public int RestoreCommandTimeout
		{
			get { return _restoreCommandTimeout; }
			set { _restoreCommandTimeout = value; }
		}

		/// <summary>
		/// Stellt die Sicherung yBackupFilePath als Datenbank yNewDatabaseName wieder her.
		/// </summary>
		/// <param name="yDataFilesDirectory">Zielverzeichnis der Dateien; leer: das Verzeichnis der ursprünglichen Datei</param>
		/// <returns>true, wenn die Datenbank wiederhergestellt wurde</returns>
		public bool DoRestore(string yBackupFilePath, string yNewDatabaseName, string yDataFilesDirectory,
		                      SqlServerConnectionData yConnectionData, ExceptionListener yListener)
		{
			ExceptionListener myListener = yListener.NewSubListener("DoRestore");

			if (!_replaceDB)
			{
				foreach (string dbName in SqlLogicalFileInfos.GetDatabaseNames(yConnectionData, myListener))
				{
					if (string.Equals(dbName, yNewDatabaseName, StringComparison.OrdinalIgnoreCase))
					{
						myListener.AddExceptionInfo(new ExceptionInfo(new InvalidOperationException(
							"Die Datenbank " + yNewDatabaseName + " existiert bereits (ReplaceDB ist nicht gesetzt).")));
						return false;
					}
				}
				if (myListener.HasCatchedExceptions)
					return false;
			}

			SqlServerConnectionData masterData = (SqlServerConnectionData) yConnectionData.Clone();
			masterData.Database = SqlLogicalFileInfos._masterDbName;

			SqlCommand sqlCmd = null;
			using (SqlConnection sqlCnn = new SqlConnection(masterData.ConnectionString))
			{
				try
				{
					sqlCnn.InfoMessage += delegate(object sender, SqlInfoMessageEventArgs e)
					{
						if (SqlInfoMessageReceived != null)
							SqlInfoMessageReceived(this, e);
					};
					sqlCnn.Open();

					sqlCmd = new SqlCommand("RESTORE FILELISTONLY FROM DISK = @backupFile", sqlCnn);
					sqlCmd.CommandTimeout = _restoreCommandTimeout;
					sqlCmd.Parameters.AddWithValue("@backupFile", yBackupFilePath);
					List<RestoreLogicalFileInfo> files = new List<RestoreLogicalFileInfo>();
					using (SqlDataReader reader = sqlCmd.ExecuteReader())
					{
						while (reader.Read())
						{
							RestoreLogicalFileInfo info = new RestoreLogicalFileInfo();
							info.Name = Convert.ToString(reader["LogicalName"]);
							info.Path = Convert.ToString(reader["PhysicalName"]);
							info.Type = Convert.ToString(reader["Type"]);
							info.FileGroupName = Convert.ToString(reader["FileGroupName"]);
							files.Add(info);
						}
					}
					sqlCmd.Dispose();

					sqlCmd = new SqlCommand();
					sqlCmd.Connection = sqlCnn;
					sqlCmd.CommandTimeout = _restoreCommandTimeout;
					sqlCmd.Parameters.AddWithValue("@database", yNewDatabaseName);
					sqlCmd.Parameters.AddWithValue("@backupFile", yBackupFilePath);
					string restoreText = "RESTORE DATABASE @database FROM DISK = @backupFile WITH STATS = 10";
					if (_replaceDB)
						restoreText += ", REPLACE";
					if (!_useOriginalLogicalFilePath)
					{
						Dictionary<string, int> typeCount = new Dictionary<string, int>();
						for (int i = 0; i < files.Count; i++)
						{
							RestoreLogicalFileInfo file = files[i];
							int count;
							typeCount.TryGetValue(file.Type, out count);
							typeCount[file.Type] = ++count;
							restoreText += ", MOVE @logical" + i + " TO @physical" + i;
							sqlCmd.Parameters.AddWithValue("@logical" + i, file.Name);
							sqlCmd.Parameters.AddWithValue("@physical" + i, GetTargetPath(file, count, yNewDatabaseName, yDataFilesDirectory));
						}
					}
					sqlCmd.CommandText = restoreText;
					sqlCmd.ExecuteNonQuery();
					return true;
				}
				catch (Exception ex)
				{
					DebugLogE.WriteLine("RestoreOperation.DoRestore:\r\n" + new ExceptionInfo(ex, sqlCmd));
					myListener.AddExceptionInfo(new ExceptionInfo(ex, sqlCmd));
					return false;
				}
				finally
				{
					TransactionProvider.DisposeIfNotNull(sqlCmd);
				}
			}
		}

		/// <summary>
		/// Der Zielpfad einer Datei: Datenbankname und Dateityp, ab der zweiten Datei eines Typs mit ihrer Nummer,
		/// im Datenverzeichnis oder im Verzeichnis der ursprünglichen Datei.
		/// </summary>
		private static string GetTargetPath(RestoreLogicalFileInfo yFile, int yNumberOfType, string yDatabaseName, string yDataFilesDirectory)
		{
			string directory = yDataFilesDirectory;
			if (directory == string.Empty)
			{
				int pos = yFile.Path.LastIndexOfAny(new char[] { '\\', '/' });
				directory = pos >= 0 ? yFile.Path.Substring(0, pos) : string.Empty;
			}
			string name = yDatabaseName;
			switch (yFile.Type)
			{
				case "D": name += yNumberOfType == 1 ? ".mdf" : "_" + yNumberOfType + ".ndf"; break;
				case "L": name += "_log" + (yNumberOfType == 1 ? "" : "_" + yNumberOfType.ToString()) + ".ldf"; break;
				default: name += "_" + yFile.Type + yNumberOfType; break;
			}
			if (directory == string.Empty)
				return name;
			string separator = directory.IndexOf('\\') < 0 && directory.IndexOf('/') >= 0 ? "/" : "\\";
			return directory.TrimEnd('\\', '/') + separator + name;
		}
	}
}
