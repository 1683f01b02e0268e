/*
 * Runs a console check of the definition manager. Main opens a transaction manager on the local
 * server's CALNETECAdmin database and keeps it in a static field. It then hands a fresh instance
 * of this class to the manager as its provider, asks for three test definitions, and logs what the
 * listener collected.
 */
using System;
using CALNETEC.Common.SQL;
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC.FRD;
using CALNETEC.FRD.Data;

namespace CALNETEC.FRD.Test
{
	public class TestForFRDMAnager:CALNETEC.Common.SQL.ITransactionManagerProvider
	{
		public static void Main()
		{
			
			// This must be assigned first, because the manager fetches its transaction manager
			// through this provider every time it runs SQL.
			_mgr=new TransactionManager(new SqlServerConnectionData{ServerName=".", IntegratedSecurity=true, Database="CALNETECAdmin"});

			FunctionRightDefinitionManager manForFRD=new FunctionRightDefinitionManager(new TestForFRDMAnager());

			FunctionRightDefinition[] defs=new FunctionRightDefinition[]
			{
				new FunctionRightDefinition(new Guid("{CBCA8301-3F90-4778-B53D-88AF6F400BD4}"), "Testrecht1", "Dies ist ein Recht, was das Privileg Test1 gewährt."),
				new FunctionRightDefinition(new Guid("{FBE9F5CA-255B-4790-8748-3E436C317F7E}"),  "Testrecht2",  "Dies ist ein Recht, was das Privileg Test2 gewährt."),
				new FunctionRightDefinition(new Guid("{0B972EDA-2209-486e-AFDB-FE25A0100E7D}"),  "Testrecht3",  "Dies ist ein Recht, was das Privileg Test3 gewährt."),
			};
			ExceptionListener listen=new ExceptionListener("jjj");
			// The boolean result is discarded, so failures show up only in the logged listener
			// text.
			manForFRD.EnsureFunctionRights(defs,listen);
			DebugLog.WriteLine(""+listen);
		}

		#region ITransactionManagerProvider Members

		TransactionManager CALNETEC.Common.SQL.ITransactionManagerProvider.TransactionManager
		{
			get
			{
				return _mgr;
			}
		}

		#endregion

		private static TransactionManager _mgr;
		
	}
}
