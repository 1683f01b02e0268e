/*
 * Checks that the known fix data manager picks the highest parseable version among a partition's
 * child nodes in the InfoStore. The test stores three nodes: version 2.0 holding a temp file's
 * name, its AffectedTableNames as a comma list, and a sibling whose name is not a version. The
 * manager, rooted at the temp file's directory, must still report 2.0 with both table names. The
 * class is its own subscription environment, answering every session as alive and active and
 * refusing respawns.
 */
using System;
using System.IO;
using CALNETEC.Common.Exceptions;
using CALNETEC.Common.SQL;
using CALNETEC.Environment.Data.FixData;
using CALNETEC.Environment.FixData;
using CALNETEC.Infos.Store;
using CALNETEC.Infos.Store.Remoting;
using CALNETEC.Infos.Store.UpdateActions;
using CALNETEC.Subscriptions;
using CALNETEC.Update.Shared;
using Xunit;

namespace CALNETEC.Tests.Environment
{
	public class KnownFixDataManagerTests : ISubscriptionManagerEnvironment
	{
		public DateTime GetClientSessionLastKeepAlive(Guid ySessionID) { return DateTime.Now; }

		public bool GetClientSessionIsActive(Guid ySessionID) { return true; }

		public bool TryRespawnClientSession(Guid ySessionID) { return false; }

		[Fact]
		public void TheNewestVersionKeepsItsTableNamesWhenAnUnparsableVersionFollows()
		{
			using (SqlServerStandIn sql = new SqlServerStandIn())
			{
				sql.Execute("master", "CREATE DATABASE [CALNETECAdmin]");
				SqlServerConnectionData data = new SqlServerConnectionData(sql.Server, SqlServerStandIn.User, SqlServerStandIn.Password, "CALNETECAdmin");
				UpdateEnvironment environment = new UpdateEnvironment("CoreAdmin", data);
				Assert.Equal(UpdateSuccessStatus.OK, new InitialUpdateForInfoStore().PerformUpdateAction(environment));
				Assert.Equal(UpdateSuccessStatus.OK, new SpeedingUpdateForInfoStore().PerformUpdateAction(environment));
				InfoStore store = new InfoStore(new TransactionManager(data), new SubscriptionManager(this));
				InfoNodePath partition = new InfoNodePath(@"\\configuration\common\FixData\KnownPartitions\AT\Stamm");
				string file = Path.GetTempFileName();
				ExceptionListener listener = new ExceptionListener("test");
				try
				{
					// The node's value is the bare file name; the manager below is given that
					// file's directory as its base.
					Assert.True(store.SetInfo(new InfoNodePath(partition, "2.0"), Path.GetFileName(file), Guid.NewGuid(), listener));
					// Split at the comma, this becomes the two-entry AffectedTableNames array
					// expected below.
					Assert.True(store.SetInfo(new InfoNodePath(new InfoNodePath(partition, "2.0"), "AffectedTableNames"), "Orte,Banken", Guid.NewGuid(), listener));
					// A child whose name does not parse as a Version; it must neither replace nor
					// clear the data found under 2.0.
					Assert.True(store.SetInfo(new InfoNodePath(partition, "Entwurf"), "x", Guid.NewGuid(), listener));

					KnownFixDataPackInfo info = new KnownFixDataManager(store, Path.GetDirectoryName(file))
						.GetFixDataPackInfo("AT", new PunctatedFixDataPartitionName("Stamm"), listener)["Stamm"];

					Assert.Equal(new Version(2, 0), info.Version);
					Assert.Equal(new[] { "Orte", "Banken" }, info.AffectedTableNames);
				}
				finally
				{
					// Removes the file made by GetTempFileName even when an assert above fails.
					File.Delete(file);
				}
			}
		}
	}
}
