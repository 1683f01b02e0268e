/*
 * Console check that a public RSA key survives a save and reload through the dynamic
 * configuration. Main wires a SubscriptionManager, with this class as its environment, into an
 * InfoStore on a SQL Server connection. It reads one configuration, signs a random sentence with a
 * fresh private key, stores the matching public key under a second name, reads it back and
 * verifies the signature with the reloaded key. Printing True means the reloaded key matches the
 * one that signed. The interface members are fixed stubs, so the subscription manager runs without
 * real workstations or sessions.
 */
using System;
using CALNETEC.Subscriptions;
using static CALNETEC.Common.DebugLog;
using CALNETEC.Infos;
using CALNETEC.Environment.Admin.Configuration;
using CALNETEC.Environment.Data.Configuration.Dynamic;

using CALNETEC.Globalization;
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;

namespace CALNETEC.Environment.Test
{
    /// <summary>
    /// MainClass for testing the dynamic configuration.
    /// </summary>

    public class TestDynamicConfiguration : CALNETEC.Common.Net.IWorkstationIdTeller,
														  ISubscriptionManagerEnvironment
    {
       	
		public TestDynamicConfiguration() 
       	{
       		
       	}
       	[STAThread()]
       	public static void Main()
       	{
			TestDynamicConfiguration mytest=new TestDynamicConfiguration();
			// Passed to the signing, saving and verifying calls to gather their errors.
			ExceptionListener exceptions=new ExceptionListener("Myhcgdshfjgh");
			
			SubscriptionManager subman = new SubscriptionManager(mytest);

			CALNETEC.Infos.Store.InfoStore store = new CALNETEC.Infos.Store.InfoStore(new CALNETEC.Common.SQL.TransactionManager(new CALNETEC.Common.SQL.SqlServerConnectionData("testserver.example","sa","<password>","CALNETECAdmin")),subman);
			
			CoreDynamicConfigurationManager manager = new CoreDynamicConfigurationManager(new InfoManager(store),null);
			CoreDynamicConfiguration config = manager.GetCoreDynamicConfiguration("WincausCore");
			Crypt.PrivateRSAKey pri =  Crypt.CreateRandomPrivateKey();
			Crypt.PublicRSAKey publicKey = pri.ExportPublicKey();
			string komisch = RandomName.GetSatz();
			Crypt.SignedMessage sm =  Crypt.SignMessage(komisch,pri,exceptions);

			config.CorePublicKey = publicKey;
			// Saved under a different name from the one read above, so the read below fetches this
			// saved entry.
			manager.SetConfiguration(config,"TestCore",Guid.Empty,exceptions);
			Crypt.PublicRSAKey test = manager.GetCoreDynamicConfiguration("TestCore").CorePublicKey;
			bool isOk = Crypt.VerifySignedMessage(komisch,sm,test,exceptions);
			Console.WriteLine("Ergebnis: {0}",isOk);
			Console.WriteLine("\n\n\n Bitte Enter um zu beenden...!");
			// Keeps the console window open until Enter is pressed.
			Console.ReadLine();
       	}

		#region IWorkstationIdTeller Member

		/// <summary>
		/// Returns the same empty Guid for every host name.
		/// </summary>
		public Guid GetWorkstationIdFromHostName(string yWorkstationHostName)
		{
			//Aber immer das gleiche kommen.
			return new Guid();
		}

		#endregion

		#region ISubscriptionManager Member


		/// <summary>
		/// Every session appears to have sent its last keep-alive two minutes ago.
		/// </summary>
		DateTime	ISubscriptionManagerEnvironment.GetClientSessionLastKeepAlive(Guid ySessionID)
		{
			//Wir simulieren mal, daß alle Session nur 2 Minuten alt wurden...
			return DateTime.Now.AddMinutes(-2);
		}

		/// <summary>
		/// Every session counts as active, and a respawn always reports success.
		/// </summary>
		bool	ISubscriptionManagerEnvironment.GetClientSessionIsActive(Guid ySessionID)
		{
			return true;
		}

		bool	ISubscriptionManagerEnvironment.TryRespawnClientSession(Guid ySessionID)
		{
			
			return true;
		}
		#endregion

	}
}
