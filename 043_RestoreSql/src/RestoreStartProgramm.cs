/*
 * Restores a SQL Server database from a backup file as a console tool, with its outcome reported
 * through the process exit code. Command-line arguments are parsed into restore options and
 * connection settings. Those settings drive RestoreOperation.DoRestore, whose errors are collected
 * in an ExceptionListener rather than thrown. Server info messages are echoed through an event
 * handler that is attached only while the restore and the following database listing run. A failed
 * parse prints the usage text and exits with the error code.
 */
using System;
using CALNETEC.Common.ParameterHandling;
using CALNETEC.Common.SQL.Restore;
using CALNETEC.Common.SQL;
using System.Data.SqlClient;
using CALNETEC.Common.Exceptions;

namespace RestoreSql
{
	public class RestoreStartProgramm
	{
		[STAThread]
		public static void Main(string[] args)
		{
			// Defaults for Environment.ExitCode; Main returns void, so the outcome reaches the
			// caller only through that property.
			int intErrorCode = 1;
			int intSuccessCode = 0;

			Console.WriteLine("CALNETEC SQL-Server Restore Utility");

			// We're using the ParameterParser introduced by CALNETEC.Common

			ParameterParser parameter = new ParameterParser();

			// Positions start at 1, and the indexer reads below use the same numbers, not
			// zero-based ones.
			parameter.PositionDependendParameters.Add("ServerName", 1, ".", true);
			parameter.PositionDependendParameters.Add("BackupFilePath", 2, "", false);
			parameter.PositionDependendParameters.Add("NewDatabaseName", 3, "", false);

			parameter.Switches.Add("ReplaceDB");
			parameter.Switches.Add("UseOriginalFileNames");
			parameter.Switches.Add("ReverseExitCodes");

			parameter.NamedValues.Add("UserName", "");
			parameter.NamedValues.Add("Password", "");
			parameter.NamedValues.Add("InstanceName", "");
			parameter.NamedValues.Add("RestoreCommandTimeout", "");
			parameter.NamedValues.Add("MasterDbName", "");

			parameter.NamedValues.Add("DataFilesDirectory", "");

			if(parameter.Parse(args) == true)
			{
				RestoreOperation myRestore = new RestoreOperation();

				if(parameter.Switches["ReplaceDB"] == true)
				{
					myRestore.ReplaceDB = true;
				}

				if(parameter.Switches["UseOriginalFileNames"] == true)
				{
					myRestore.UseOriginalLogicalFilePath = true;
				}

				// Swaps the two codes so callers that treat 1 as success can use the tool.
				if(parameter.Switches["ReverseExitCodes"] == true)
				{
					intErrorCode = 0;
					intSuccessCode = 1;
				}

				// If no server name is passed, the registered default "." is read here.
				string strServerName = parameter.PositionDependendParameters[1];
				string strBackupFilePath = parameter.PositionDependendParameters[2];
				string strNewDatabaseName = parameter.PositionDependendParameters[3];
				string strUserName = parameter.NamedValues["UserName"];
				string strPassword = parameter.NamedValues["Password"];
				string strInstanceName = parameter.NamedValues["InstanceName"];
				string strRestoreCommandTimeout = parameter.NamedValues["RestoreCommandTimeout"];
				string strMasterDbName = parameter.NamedValues["MasterDbName"];

				string strDataFilesDirectory = parameter.NamedValues["DataFilesDirectory"];

				SqlServerConnectionData serverConnectionData = new SqlServerConnectionData();
				serverConnectionData.ServerName = strServerName;

				// An empty InstanceName leaves the connection data's own default untouched.
				if(strInstanceName != string.Empty)
					serverConnectionData.InstanceName = strInstanceName;
			
				// A non-empty value in either field selects a SQL login with both values, even if
				// one is empty. Only when both are empty is integrated security used.
				if(strUserName != string.Empty || strPassword != string.Empty)
				{
					serverConnectionData.UserName = strUserName;
					serverConnectionData.Password = strPassword;
				}
				else
				{
					serverConnectionData.IntegratedSecurity = true;
				}

				ExceptionListener exceptionListener;

				// A value that is not a valid int, such as "abc" or "99999999999", throws inside
				// int.Parse and is swallowed. The restore then keeps its own timeout.
				if(strRestoreCommandTimeout != string.Empty)
				{
					int restoreCommandTimeout = 0;

					try
					{
						restoreCommandTimeout = int.Parse(strRestoreCommandTimeout);
						myRestore.RestoreCommandTimeout = restoreCommandTimeout;
					}
					catch {}
				}

				if(strMasterDbName != string.Empty)
				{
					// This is a static field, so it affects every later SqlLogicalFileInfos call
					// in the process, including GetDatabaseNames after a successful restore.
					SqlLogicalFileInfos._masterDbName = strMasterDbName;
				}

				// Subscribing before DoRestore lets progress and info messages from the server
				// appear on the console while the restore runs.
				myRestore.SqlInfoMessageReceived += new SqlInfoMessageEventHandler(myRestore_SqlInfoMessageReceived);

				exceptionListener = new ExceptionListener("RestoreListener");

				Console.WriteLine("Starte Wiederherstellung...");

				// DoRestore signals failure by returning false. Details are collected in
				// exceptionListener, which is why it is enumerated instead of caught.
				if(myRestore.DoRestore(strBackupFilePath, strNewDatabaseName, strDataFilesDirectory, serverConnectionData, exceptionListener) == false)
				{
					Environment.ExitCode = intErrorCode;
					Console.WriteLine("Der Wiederherstellungsvorgang konnte NICHT erfolgreich\nabgeschlossen werden:\n");

					foreach(ExceptionInfo exInfo in exceptionListener.VeryAllExceptions)
					{
						Console.WriteLine(exInfo);
					}
				}
				else
				{
					Environment.ExitCode = intSuccessCode;
					Console.WriteLine("Die Datenbank wurde erfolgreich als " + strNewDatabaseName + " wiederhergestellt.");

					// A separate listener keeps listing errors apart from restore errors. If the
					// listing fails, nothing is printed and the exit code stays the success code.
					ExceptionListener allDbExcepListener = new ExceptionListener("getAllDBs");

					string[] strDatabases = SqlLogicalFileInfos.GetDatabaseNames(serverConnectionData, allDbExcepListener );

					if(!allDbExcepListener.HasCatchedExceptions)
					{
						Console.WriteLine("\nAuf dem Server nun vorhandene Datenbanken:");
						
						foreach(string strDbName in strDatabases)
						{
							Console.WriteLine(strDbName);
						}

					}
				}

				// Removing works with a new delegate instance because delegates compare equal by
				// target and method.
				myRestore.SqlInfoMessageReceived -= new SqlInfoMessageEventHandler(myRestore_SqlInfoMessageReceived);
			}
			else
			{
				// The switch is read even though the parse failed, so the usage error also
				// reports the swapped code.
				if(parameter.Switches["ReverseExitCodes"] == true)
				{
					// Only the error code needs changing here. With ReverseExitCodes, a bad
					// argument list exits with 0 instead of 1.
					intErrorCode = 0;
				}
				Environment.ExitCode = intErrorCode;
				Console.WriteLine("Illegales Argument, Verwendung:");
				Console.WriteLine(parameter.GetUsage("RESTORESQL.EXE", ""));
				Console.WriteLine();
				Console.WriteLine("<ServerName>\t\tName des SQL-Servers (optional)");
				Console.WriteLine("<BackupFilePath>\tPfad zur Sicherungsdatei aus der Sicht des SQL-Servers");
				Console.WriteLine("<NewDatabaseName>\tName, mit dem die DB wiederhergestellt wird");
				Console.WriteLine("UserName\t\tUsername des SQL-Users (optional)");
				Console.WriteLine("Password\t\tPasswort des SQL-Users (optional)");
				Console.WriteLine("InstanceName\t\tName der SQL-Serverinstanz (optional)");
				Console.WriteLine("ReplaceDb\t\tWenn dieser Parameter angegeben wird, wird");
				Console.WriteLine("\t\t\tauch eine eventuell vorhandene DB ersetzt.");
				Console.WriteLine("\t\t\tAnsonsten wird geprüft, ob die DB bereits existiert.");
				Console.WriteLine("UseOriginalFileNames\tWenn dieser Parameter NICHT gesetzt wird, so wird");
				Console.WriteLine("\t\t\taus dem Datenbanknamen und dem Dateityp versucht,");
				Console.WriteLine("\t\t\teinen eindeutigen Dateinamen abzuleiten. Wenn dieser");
				Console.WriteLine("\t\t\tParameter angegeben wird, so wird versucht, die Datei");
				Console.WriteLine("\t\t\tmit dem ursprünglich verwendeten Pfad");
				Console.WriteLine("\t\t\twiederherzustellen.");
				Console.WriteLine("ReverseExitCodes\tWenn dieser Parameter angegeben wird, so wird im");
				Console.WriteLine("\t\t\tFehlerfalle ExitCode 0 und bei Erfolg ExitCode 1");
				Console.WriteLine("\t\t\tzurückgegeben. Wird dieser Parameter nicht angegeben,");
				Console.WriteLine("\t\t\tso verhält es sich umgekehrt.");
				Console.WriteLine();
			}
		}

		/// <summary>
		/// Prints the text of each server info message as it arrives, without any filtering by
		/// severity.
		/// </summary>
		private static void myRestore_SqlInfoMessageReceived(object sender, SqlInfoMessageEventArgs e)
		{
			Console.WriteLine(e.Message);
		}

		

	}
}
