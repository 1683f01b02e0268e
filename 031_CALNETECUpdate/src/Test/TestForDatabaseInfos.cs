/*
 * Brings one database's table structure in line with a second database's and reports whether an
 * error occurred. It reads both schemas and exports each to an XML file. It collects the table
 * differences and passes them to SQLUpdateManager, which applies them to the first database.
 * Errors are gathered in an ExceptionListener instead of being thrown.
 */
using System;
using CALNETEC.Common.Exceptions;
using CALNETEC.Common.SQL;
using CALNETEC.Common.SQL.Schema;
using CALNETEC.Update.SQLSchema;
using CALNETEC.Update.SQLSchema.Obsolete;

namespace CALNETEC.Update.Test
{
	public class TestForDatabaseInfos
	{
		[STAThread]
		public static void Main()
		{
            ExceptionListener exListener = new ExceptionListener("MeinExceptionListener");
			
			SqlServerConnectionData cd = new SqlServerConnectionData();
			cd.ServerName="debugvm.example";
			cd.UserName="sa";
			cd.Password="<password>";
			cd.Database="CALNETECAdminV1_9";

			SQLDatabaseInfo istInfo = new SQLDatabaseInfo(cd);
			SQLDatabaseInfo sollInfo = new SQLDatabaseInfo(new SqlServerConnectionData { ServerName = "dbserver.example", UserName = "sa", Password = "<password>", Database = "CALNETECAdminV1_9" });

            // The collection starts empty and is passed to the difference check, which can fill
            // it.
            SqlGetDifferences.PreOrAfterUpdateCommandCollection preOrAfterUpdateCollection = new SqlGetDifferences.PreOrAfterUpdateCommandCollection();
	
			SQLXMLKlasse xml = new SQLXMLKlasse();
			xml.ExportDBToXml(@"C:\SollInfo.xml", sollInfo.SqlConnectionData);
			xml.ExportDBToXml(@"C:\IstInfo.xml", istInfo.SqlConnectionData);

			SqlGetDifferences diffLoader = new SqlGetDifferences();

            diffLoader.CheckTableDifferencesBetween(istInfo, sollInfo, preOrAfterUpdateCollection);

			// The manager applies the differences to the first connection, so that database is the
			// one changed.
			SQLUpdateManager man = new SQLUpdateManager(diffLoader.Differences, cd);

            man.DoWholeUpdateOverDataBaseInfoObjekt(exListener);
            // A non-null last exception is the only failure signal here, because the update
            // reports errors to the listener rather than throwing them.
            if (exListener.LastExceptionInfo != null)
			{
				Console.WriteLine("Es trat ein Fehler auf!!!");
                Console.WriteLine(exListener);
			}
			else
			{
				Console.WriteLine("Alles ok");
			}

			
			Console.WriteLine("Bitte ENTER Taste zum beenden drücken...");
			Console.ReadLine();
		}
	}
}
