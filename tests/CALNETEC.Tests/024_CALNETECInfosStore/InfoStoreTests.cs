using System;
using CALNETEC.Common.Exceptions;
using CALNETEC.Common.SQL;
using CALNETEC.Infos.Store;
using CALNETEC.Infos.Store.Remoting;
using CALNETEC.Infos.Store.UpdateActions;
using CALNETEC.Subscriptions;
using CALNETEC.Update.Shared;
using Xunit;

namespace CALNETEC.Tests.InfosStore
{
	public class InfoStoreTests : ISubscriptionManagerEnvironment
	{
		public DateTime GetClientSessionLastKeepAlive(Guid ySessionID) { return DateTime.Now; }

		public bool GetClientSessionIsActive(Guid ySessionID) { return true; }

		public bool TryRespawnClientSession(Guid ySessionID) { return false; }

		[Fact]
		public void ValuesWrittenAreReadBackByTheNextInfoStoreAlsoAsTreeAndAMissingPathGivesTheDefault()
		{
			using (SqlServerStandIn sql = new SqlServerStandIn())
			{
				sql.Execute("master", "CREATE DATABASE [CALNETECAdmin]");
				SqlServerConnectionData data = new SqlServerConnectionData(sql.Server, SqlServerStandIn.User, SqlServerStandIn.Password, "CALNETECAdmin");
				UpdateEnvironment environment = new UpdateEnvironment("CoreAdmin", data);
				// The structure steps run in FolgeNr order, initial before speeding, as
				// InfoStoreUpdateStepsTests asserts.
				Assert.Equal(UpdateSuccessStatus.OK, new InitialUpdateForInfoStore().PerformUpdateAction(environment));
				Assert.Equal(UpdateSuccessStatus.OK, new SpeedingUpdateForInfoStore().PerformUpdateAction(environment));
				InfoNodePath path = new InfoNodePath("\\\\Konfiguration\\Dienste\\Port");
				// Longer than one chunk (2048 bytes), so the value is stored in several.
				string text = new string('x', 3000) + "Ende";
				ExceptionListener listener = new ExceptionListener("test");

				// Each write gets its own InfoStore and TransactionManager, so the reads on the
				// separate restarted instance must come from the database and not from state kept
				// in memory.
				Assert.True(new InfoStore(new TransactionManager(data), new SubscriptionManager(this)).SetInfo(path, 8085, Guid.NewGuid(), listener));
				// The ParentNodePath of the port path plus "Text" names the sibling node
				// \\Konfiguration\Dienste\Text.
				Assert.True(new InfoStore(new TransactionManager(data), new SubscriptionManager(this)).SetInfo(new InfoNodePath(path.ParentNodePath, "Text"), text, Guid.NewGuid(), listener));
				InfoStore restarted = new InfoStore(new TransactionManager(data), new SubscriptionManager(this));

				Assert.Equal(8085, restarted.GetInfo(path, 0, listener));
				Assert.Equal(text, restarted.GetInfo(new InfoNodePath(path.ParentNodePath, "Text"), "", listener));
				InfoNode[] subNodes = restarted.GetInfoNode(path.ParentNodePath, listener).SubNodes.GetNodes();
				Assert.Equal(new object[] { 8085, text }, new object[] { subNodes[0].Content.Content, subNodes[1].Content.Content });
				// Names are found regardless of case, as under SQL Server's default collation.
				Assert.Equal(restarted.GetInfoNodeId(path, listener), restarted.GetInfoNodeId(new InfoNodePath("\\\\KONFIGURATION\\dienste\\Port"), listener));
				Assert.False(listener.HasCatchedExceptions);
				// This read comes after the listener check, so the test does not assert whether a
				// missing path reports an exception; it only asserts that the default -1 comes
				// back.
				Assert.Equal(-1, restarted.GetInfo(new InfoNodePath("\\\\Konfiguration\\Dienste\\Fehlt"), -1, listener));
			}
		}
	}
}
