/*
 * Checks that a workstation's configuration folder name is made unique within the index it is
 * resolved in. Two workstations share the name PC. After the other one has been resolved at
 * organization level, the second gets PC1 there. In the mandant's index, where no other PC was
 * resolved, it keeps the plain name PC.
 */
using System;
using CALNETEC.Common.Infos;
using CALNETEC.Common.SQL;
using CALNETEC.Infos;
using CALNETEC.Infos.Store;
using CALNETEC.Infos.Store.Remoting;
using CALNETEC.Infos.Store.UpdateActions;
using CALNETEC.Subscriptions;
using CALNETEC.Update.Shared;
using Xunit;

namespace CALNETEC.Tests.Infos
{
	public class ConfigurationPathTellerTests : ISubscriptionManagerEnvironment
	{
		public DateTime GetClientSessionLastKeepAlive(Guid ySessionID) { return DateTime.Now; }

		public bool GetClientSessionIsActive(Guid ySessionID) { return true; }

		public bool TryRespawnClientSession(Guid ySessionID) { return false; }

		[Fact]
		public void AWorkstationGetsItsFolderNameFromEachIndexItIsResolvedIn()
		{
			using (SqlServerStandIn sql = new SqlServerStandIn())
			{
				sql.Execute("master", "CREATE DATABASE [CALNETECAdmin]");
				SqlServerConnectionData data = new SqlServerConnectionData(sql.Server, SqlServerStandIn.User, SqlServerStandIn.Password, "CALNETECAdmin");
				UpdateEnvironment environment = new UpdateEnvironment("CoreAdmin", data);
				Assert.Equal(UpdateSuccessStatus.OK, new InitialUpdateForInfoStore().PerformUpdateAction(environment));
				Assert.Equal(UpdateSuccessStatus.OK, new SpeedingUpdateForInfoStore().PerformUpdateAction(environment));
				InfoManager manager = new InfoManager(new InfoStore(new TransactionManager(data), new SubscriptionManager(this)));
				WorkstationInfo other = new WorkstationInfo { ID = Guid.NewGuid(), Name = "PC" };
				WorkstationInfo workstation = new WorkstationInfo { ID = Guid.NewGuid(), Name = "PC" };
				MandantenInfo mandant = new MandantenInfo(Guid.NewGuid(), "Shop", "Shop");
				InfoNodePath a = new InfoNodePath("A");

				// The result is discarded; the call is made so that the other workstation takes
				// the name PC in the organization's index first.
				manager.GetConfigurationPathTeller(Guid.Empty, other);
				// PC is already taken in this index, so the second workstation gets the numbered
				// name PC1.
				Assert.EndsWith(@"\Organizations\Workstations\PC1\A", manager.GetConfigurationPathTeller(Guid.Empty, workstation).EnhancePath(a).NodePath);
				Assert.EndsWith(@"\Workstations\PC\A", manager.GetConfigurationPathTeller(Guid.Empty, mandant, workstation).EnhancePath(a).NodePath);
			}
		}
	}
}
