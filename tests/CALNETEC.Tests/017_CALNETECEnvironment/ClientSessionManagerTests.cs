/*
 * Checks that the client session manager reports false when asked to close a session ID it never
 * opened. The database is first built by the InfoStore's and then the environment's initial
 * update. The test then sets its own TransactionManager property, which the session and lock
 * managers reach through the ITransactionManagerProvider interface this class implements.
 */
using System;
using CALNETEC.Common.Exceptions;
using CALNETEC.Common.SQL;
using CALNETEC.Environment.Data.Session;
using CALNETEC.Environment.Locking;
using CALNETEC.Environment.Session;
using CALNETEC.Environment.UpdateActions.InfoStore;
using CALNETEC.Infos.Store.UpdateActions;
using CALNETEC.Update.Shared;
using Xunit;

namespace CALNETEC.Tests.Environment
{
	public class ClientSessionManagerTests : ITransactionManagerProvider
	{
		public TransactionManager TransactionManager { get; private set; }

		[Fact]
		public void ClosingASessionThatDoesNotExistFails()
		{
			using (SqlServerStandIn sql = new SqlServerStandIn())
			{
				sql.Execute("master", "CREATE DATABASE [CALNETECAdmin]");
				SqlServerConnectionData data = new SqlServerConnectionData(sql.Server, SqlServerStandIn.User, SqlServerStandIn.Password, "CALNETECAdmin");
				UpdateEnvironment environment = new UpdateEnvironment("CoreAdmin", data);
				Assert.Equal(UpdateSuccessStatus.OK, new InitialUpdateForInfoStore().PerformUpdateAction(environment));
				Assert.Equal(UpdateSuccessStatus.OK, new InitialUpdateForEnvironment().PerformUpdateAction(environment));
				// Set before the managers below are built, since both get this object as their
				// transaction manager provider.
				TransactionManager = new TransactionManager(data);
				ClientSessionManager manager = new ClientSessionManager(this, new LockManager(this), null);

				// A freshly generated Guid matches no session in the new database, so closing it
				// yields false.
				Assert.False(manager.CloseClientSession(Guid.NewGuid(), SessionAbortedAbnormal.No, new ExceptionListener("test")));
			}
		}
	}
}
