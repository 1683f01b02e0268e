/*
 * Reads the command line into a database name, switches and named values, then runs a SQL Server
 * backup through a wrapper object when parsing succeeded. It optionally lists the server's
 * databases afterwards, using connection settings built the same way. A single flag, bParseOk,
 * carries the outcome through parsing, backup and listing. That flag decides whether the usage
 * text is printed and which of the two return codes becomes the exit code.
 */
using System;

namespace BackupSql
{
	class StartProgramm
	{
		
		static void Usage()
		{
			Console.WriteLine("BACKUPSQL [{SQLServerName}] {DatabaseName}");
			Console.WriteLine("      [USERNAME={user}] [PASSWORD={password}] [BACKUPNAME=\"{BackupName}\"]");
			Console.WriteLine("      [DESCRIPTION=\"{Beschreibung}\"] [BACKUPFOLDER=\"{Ordner}\"]");
			Console.WriteLine("      [USEDAYOFWEEK=ON] [USEWEEKOFMONTHATFRIDAY=ON]");

		}

		[STAThread]
		static int Main(string[] args)
		{

			Console.WriteLine("CALNETEC SQL Backup Tool");
			 
			// Position 1 is registered as required, and each named value gets a default that
			// applies when it is not given: Server "." for the local server, a fixed backup
			// folder, and a timeout of 7200 as text.
			CALNETEC.Common.ParameterHandling.ParameterParser pp=new CALNETEC.Common.ParameterHandling.ParameterParser();

			// Zwingend eingabe
			pp.PositionDependendParameters.Add("DatabaseName",1,"",true);

			pp.Switches.Add("UseDayOfWeek");
			pp.Switches.Add("UseWeekOfMonthAtFriday");
			pp.Switches.Add("ReverseExitCodes");
			pp.Switches.Add("ListDatabases");

			pp.NamedValues.Add("Instance","");
			pp.NamedValues.Add("Server",".");
			pp.NamedValues.Add("UserName","");
			pp.NamedValues.Add("Password","");
			pp.NamedValues.Add("BackupName","");
			pp.NamedValues.Add("Description","");
			pp.NamedValues.Add("BackupFolder",@"C:\si");
			pp.NamedValues.Add("CommandTimeout","7200");


			int ErrorReturnCode=0;
			int SuccessReturnCode=1;

			bool bDoListDatabases=false;

			bool bParseOk = true;
			if (!pp.Parse(args))
			{
				bParseOk = false;
			}

			

			// The name is read even when Parse failed; an empty name clears bParseOk, so the
			// backup block is skipped and the usage text is printed at the end.
			string sDatabaseName=pp.PositionDependendParameters[1];
			
			if (pp.Switches["ListDatabases"])
			{
				bDoListDatabases=true;	
			}
		
			if (sDatabaseName == string.Empty)
				bParseOk = false;

			// This switch swaps the two return codes that are later written to
			// Environment.ExitCode.
			if (pp.Switches["ReverseExitCodes"])
			{
				SuccessReturnCode=0;
				ErrorReturnCode=1;
			}

			bool bUseIntegratedSecurity=false;

			string sInstanceName = pp.NamedValues["Instance"];
			string sServerName = pp.NamedValues["Server"];
			string sUserName = pp.NamedValues["UserName"];
			string sPassword = pp.NamedValues["Password"];
			string BackupFolder = pp.NamedValues["BackupFolder"];
			string BackupName = pp.NamedValues["BackupName"];
			string Description = pp.NamedValues["Description"];
			string sCommandTimeout = pp.NamedValues["CommandTimeout"];

			// If the text is not a valid integer, the empty catch keeps the default of 7200; this
			// value is used only for the backup command, while other commands get 3600.
			int CommandTimeout=7200;
			try
			{
				CommandTimeout=Int32.Parse(sCommandTimeout);
			}
			catch
			{}
			
			// If either a user name or a password is given, both are copied into the connection
			// data below; if neither is given, the connection is set to integrated security.
			if (sUserName != string.Empty || sPassword != string.Empty)
			{
				 bUseIntegratedSecurity = true;
			}

			bool UseDayOfWeek =	pp.Switches["UseDayOfWeek"];

			bool UseWeekOfMonthAtFriday =	pp.Switches["UseWeekOfMonthAtFriday"];

			if (bParseOk)
			{
				CALNETEC.Common.SQL.Backup.SqlBackupWrapper sb=new CALNETEC.Common.SQL.Backup.SqlBackupWrapper();

				sb.CommandTimeOutCmds=3600;
				sb.CommandTimeOutBackup=CommandTimeout;
				sb.ConnectionData.ServerName=sServerName;
				if (sInstanceName!=string.Empty)
				sb.ConnectionData.InstanceName=sInstanceName;

				if (bUseIntegratedSecurity)
				{
					sb.ConnectionData.UserName=sUserName;
					sb.ConnectionData.Password=sPassword;
				}
				else
				{
					sb.ConnectionData.IntegratedSecurity=true;
				}

				sb.DatabaseName=sDatabaseName;
				sb.BackupName=BackupName;

				// The weekday suffix is added only when a backup name was supplied. For example,
				// "Daily" on a Tuesday becomes "Daily_Tuesday", since DayOfWeek.ToString returns
				// the English enum name.
				if (UseDayOfWeek && BackupName != string.Empty)
				{
					DateTime currentDate=System.DateTime.Now;
					DateTime startDate=new DateTime(currentDate.Year,currentDate.Month,currentDate.Day);

					sb.BackupName = BackupName + "_" + startDate.DayOfWeek.ToString();


					if (UseWeekOfMonthAtFriday)
					{
						DateTime dn=System.DateTime.Now;
						System.DayOfWeek dw=dn.DayOfWeek;
					
						if (dw==DayOfWeek.Friday)
						{
							// Days since the 1st, divided by 7 plus 1, give the week. For example,
							// Friday the 15th: 14 days / 7 + 1 = 3, giving "Daily_Friday_W3". For
							// Friday the 3rd: 2 / 7 + 1 = 1.
							DateTime firstDayOfMonth=new DateTime(startDate.Year,startDate.Month,1);

							TimeSpan dstsp=startDate.Subtract(firstDayOfMonth);
							int WeekOfMonth=dstsp.Days/7 + 1 ;

							// Only the first Friday of a month also carries the month number, e.g.
							// "Daily_Friday_M5_W1" in May, so its file differs from first-Friday
							// backups of other months.
							if (WeekOfMonth<=1)
							{
								sb.BackupName = BackupName + "_" + startDate.DayOfWeek.ToString() + "_M" + startDate.Month.ToString() + "_W" + WeekOfMonth.ToString();
							}
							else
							{
								sb.BackupName = BackupName + "_" + startDate.DayOfWeek.ToString() + "_W" + WeekOfMonth.ToString();

							}

							
						}

					}
				}


				sb.Description=Description;
				sb.BackupFolder=BackupFolder;


				Console.WriteLine("Starte Sicherung...");

				// The listener collects the exceptions raised inside DoBackup; when DoBackup
				// returns false, each one is printed.
				CALNETEC.Common.Exceptions.ExceptionListener el=new CALNETEC.Common.Exceptions.ExceptionListener("DoBackup");


				if (!sb.DoBackup(el))
				{
					bParseOk=false;
					Console.WriteLine("Wärend des Sicherns traten Fehler auf !");
					foreach (CALNETEC.Common.Exceptions.ExceptionInfo ei in el.VeryAllExceptions)
					{
						Console.WriteLine(ei);

					}
				}
				else
				{
					bParseOk=true;
					Console.WriteLine("Sicherung erfolgreich abgeschlossen in Datei {0} .",sb.LastUsedBackupFile);
				}
				
			}


			// The listing runs after the backup step, not instead of it. When it succeeds it sets
			// bParseOk to true; when it fails it leaves the flag unchanged.
			if (bDoListDatabases)
			{
				CALNETEC.Common.SQL.SqlServerConnectionData scd=new CALNETEC.Common.SQL.SqlServerConnectionData();
				scd.ServerName=sServerName;
			
				
				if (sInstanceName!=string.Empty)
					scd.InstanceName=sInstanceName;

				if (bUseIntegratedSecurity)
				{
					scd.UserName=sUserName;
					scd.Password=sPassword;
				}
				else
				{
					scd.IntegratedSecurity=true;
				}

				CALNETEC.Common.Exceptions.ExceptionListener el=new CALNETEC.Common.Exceptions.ExceptionListener("GetAllDbNames");

				string [] dbnames=CALNETEC.Common.SQL.SqlLogicalFileInfos.GetDatabaseNames(scd,el);
				if (!el.HasCatchedExceptions)
				{
					Console.WriteLine("Folgende Datenbanken existieren auf dem Server " + scd.ServerName + " :");
					foreach(string dn in dbnames)
					{
						Console.WriteLine("\t" + dn);

					}

					Console.WriteLine();
					bParseOk=true;
				}
				else
				{
					Console.WriteLine("Fehler beim Einlesen der Datenbankliste.");
					foreach (CALNETEC.Common.Exceptions.ExceptionInfo ei in el.VeryAllExceptions)
					{
						Console.WriteLine(ei);

					}

				}
			}


			
			// bParseOk may be false here because parsing or the backup failed, and in either case
			// the parser's usage text is shown.
			if (!bParseOk)
			{
				Console.WriteLine(pp.GetUsage("BackupSql.exe",""));


			}
			if (bParseOk)
				Environment.ExitCode=ErrorReturnCode;
			else
				Environment.ExitCode=SuccessReturnCode;

			return Environment.ExitCode;
		}



	
	}
}
