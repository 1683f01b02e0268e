/*
 * Builds the session infrastructure against a SQL Server configuration database. A single static
 * TransactionManager is given its connection first and is then shared through
 * ITransactionManagerProvider. Main creates the subscription manager, the info store and a
 * ClientSessionManager with this instance as provider and environment, and uses none of them
 * further. TestForKeepAlive has only empty members.
 */
using System;
using CALNETEC.Common.SQL;
using CALNETEC.Environment.Session;
using CALNETEC.Environment.Data.Session;
using CALNETEC.Common.Net;
using CALNETEC.Subscriptions;
using CALNETEC.Infos.Store;
using CALNETEC.Common.Exceptions;

namespace CALNETEC.Environment.Test
{
	class TestforInfoNodeExplorer : ITransactionManagerProvider,IWorkstationIdTeller,ISubscriptionManagerEnvironment
	{
		/// <summary>
		/// Static so that Main and the provider property hand out the same instance.
		/// </summary>
		private static TransactionManager _tman = new TransactionManager();

		public TestforInfoNodeExplorer()
		{

		}

		
		[STAThread]
		static void Main(string[] args)
		{
			//Adressl aufbereiten
			SqlServerConnectionData tempDBS = new SqlServerConnectionData("SQLServer","sa","<password>","MessageToolKonfigDB");
			// Set before the info store and the session manager are built from this transaction
			// manager.
			_tman.DefaultConnectionData = tempDBS;

			TestforInfoNodeExplorer mytest = new TestforInfoNodeExplorer();
			SubscriptionManager subscriptionManager = new SubscriptionManager(mytest);
			InfoStore istore = new InfoStore(_tman,subscriptionManager);
			ClientSessionManager sess = new ClientSessionManager(mytest,null,subscriptionManager);

		}

		#region IWorkstationIdTeller Member

		public Guid GetWorkstationIdFromHostName(string yWorkstationHostName)
		{
			//Aber immer das gleiche kommen.
			return new Guid();
		}

		#endregion


		#region ITransactionManagerProvider Member

		TransactionManager ITransactionManagerProvider.TransactionManager
		{
			get
			{
				return _tman;
			}
		}

		#endregion

		#region ISubscriptionManager Member


		/// <summary>
		/// Stubs: the last keep-alive was two minutes ago, every session is active, and a respawn
		/// always succeeds.
		/// </summary>
		DateTime	ISubscriptionManagerEnvironment.GetClientSessionLastKeepAlive(Guid ySessionID)
		{
			return DateTime.Now.AddMinutes(-2);
		}


		#endregion

		#region ISubscriptionManagerEnvironment Member


		public bool GetClientSessionIsActive(Guid ySessionID)
		{
			return true;
		}

		public bool TryRespawnClientSession(Guid ySessionID)
		{
			return true;
		}

		#endregion

	}
	public class TestForKeepAlive 
	{
		[STAThread]
		private static void Main(string[] args)
		{
		}
		public void Test()
		{
		}
		public void MyTestFunk(Guid ySessionId)
		{

		}
	}
}
