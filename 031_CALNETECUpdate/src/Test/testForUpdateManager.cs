/*
 * Runs a series of UpdateManager calls against two SQL Server databases and prints how many
 * seconds each call took. Main fills the two static connection fields first, because the nested
 * MyDBCM returns them when asked for the names "main" and "update". MyTempProvider creates temp
 * directories under a fixed path prefix and discards event log entries. Several calls run twice so
 * the first and the repeated duration can be compared. At the end, each update result from the
 * "main" run is marked as an error in the "update" database.
 */
using System;
using System.IO;
using CALNETEC.Common.SQL;
using CALNETEC.Update.Shared;

namespace CALNETEC.Update.Test
{
	public class testForUpdateManager
	{
		/// <summary>
		/// These are static so the nested MyDBCM can return them; they stay null until Main assigns
		/// them, so they must be set before the UpdateManager is created.
		/// </summary>
		private static SqlServerConnectionData _mainDBConnectionData;
		private static SqlServerConnectionData _workDBConnectionData;

		public static void Main()
		{
			_mainDBConnectionData = new SqlServerConnectionData("dbserver.example", "sa", "<password>", "CALNETECAdmin");
			_workDBConnectionData = new SqlServerConnectionData("dbserver.example", "sa", "<password>", "WincausNET");

			MyDBCM dbcm = new MyDBCM();
			MyTempProvider mytp = new MyTempProvider();

			DateTime start = DateTime.Now;
			// The same MyTempProvider instance is passed in two argument positions, since it
			// implements both ITempDirProvider and IUpdateEventLogSink.
			UpdateManager m = new UpdateManager("main", dbcm, @"P:\CALNETEC.NET\Compiled\Referenz", mytp, mytp);
			Console.WriteLine("Das Instanzieren des UpdateManagers dauerte " + DateTime.Now.Subtract(start).TotalSeconds.ToString() + " Sekunden.");

			start = DateTime.Now;
			m.StartActiveComponentsAndCheckMainDBStructure();
			Console.WriteLine("Das Starten der aktiven Komponenten dauerte " + DateTime.Now.Subtract(start).TotalSeconds.ToString() + " Sekunden.");

			start = DateTime.Now;
			// Identical second call, timed on its own so its duration can be set against the
			// first.
			m.StartActiveComponentsAndCheckMainDBStructure();
			Console.WriteLine("Das neuerliche Starten der aktiven Komponenten dauerte " + DateTime.Now.Subtract(start).TotalSeconds.ToString() + " Sekunden.");

			start = DateTime.Now;
			m.StartAutoCatalog();
			Console.WriteLine("Starten des automatischen Katalogisierens dauerte " + DateTime.Now.Subtract(start).TotalSeconds.ToString() + " Sekunden.");

			start = DateTime.Now;
			m.SetAssembliesNeededInDB("", "update", new string[] {"CALNETEC.Wincaus"});
			Console.WriteLine("Eintragen einer Assembly als in einer DB gebraucht dauerte " + DateTime.Now.Subtract(start).TotalSeconds.ToString() + " Sekunden.");

			start = DateTime.Now;
			m.SetAssembliesNeededInDB("", "update", new string[] {"testupdate", "CoreAdminService"});
			Console.WriteLine("Neuerliches Eintragen derselben Assembly als in einer DB gebraucht dauerte " + DateTime.Now.Subtract(start).TotalSeconds.ToString() + " Sekunden.");

			start = DateTime.Now;
			object o = m.PerformUpdateForDB("main");
			Console.WriteLine("Das Starten von Prüfen/Ausführen({0}) von Updates dauerte {1} Sekunden.", o, DateTime.Now.Subtract(start).TotalSeconds);

			start = DateTime.Now;
			object o2 = m.PerformUpdateForDB("update");
			Console.WriteLine("Das neuerliche Starten von Prüfen/Ausführen({0}) von Updates dauerte {1} Sekunden.", o2, DateTime.Now.Subtract(start).TotalSeconds);

			// Runs only when the "main" run returned an UpdateJobPerformResult; o2 is printed but
			// not used further.
			if (o is UpdateJobPerformResult)
			{
				foreach (UpdatePerformResult upr in ((UpdateJobPerformResult) o).GetAllResults())
				{
					m.SetUpdateAsErrorInDB(upr.UpdateInfo.UpdateId, "update");
				}
			}

			Console.ReadLine();
		}

		private class MyDBCM : INamedDBConnectionManager
		{
			#region INamedDBConnectionManager Member

			public SqlServerConnectionData GetDBConnectionData(string yDBUniqueName)
			{
				// Comparing the ToUpper forms makes "Update", "update" and "UPDATE" all match; any
				// other name yields null, and a null name throws on ToUpper.
				if (yDBUniqueName.ToUpper() == "UPDATE")
				{
					return _workDBConnectionData;
				}
				else if (yDBUniqueName.ToUpper() == "MAIN")
				{
					return _mainDBConnectionData;
				}
				else
				{
					return null;
				}
			}

			public string[] GetAllDBUniqueNames()
			{
				// The lowercase names here match the case-insensitive lookup in
				// GetDBConnectionData.
				return new string[] {"update", "main"};
			}

			public string MainDbName {get { return "main"; }}

			public int GetSQLServerMaxPoolSize()
			{
				return 100;
			}

			#endregion
		}

		private class MyTempProvider : ITempDirProvider, IUpdateEventLogSink
		{
			#region ITempDirProvider Member

			public string Open(string yName)
			{
				// The name is appended with no separator, so Open("x") gives C:\TEMPTEMPx.
				string s1 = @"C:\TEMPTEMP" + yName;
				try
				{
					Directory.CreateDirectory(s1);
				}
				catch
				{
				}
				return s1;
			}

			public void Close(string yTempDirPath)
			{
				try
				{
					// The true argument makes the delete recursive, removing files and
					// subdirectories too.
					Directory.Delete(yTempDirPath, true);
				}
				catch
				{
				}
			}

			public void WriteInfoEntry(string yDBUniqueName, string yMessage)
			{
				// Both log entry methods return at once and drop the message.
				return;
			}

			public void WriteErrorEntry(string yDBUniqueName, string yMessage)
			{
				return;
			}

			#endregion
		}
	}
}
