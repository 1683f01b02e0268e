/*
 * Checks the environment's schema update. On an empty database, the InfoStore's initial update
 * followed by the environment's creates 18 user tables, and a second run of the environment update
 * leaves the table list unchanged. A second test reads the RunUpdateDependency attribute off the
 * lock table name update by reflection and checks that it names the environment's initial update
 * as needed first.
 */
using System;
using System.Collections.Generic;
using CALNETEC.Common.SQL;
using CALNETEC.Environment.UpdateActions.InfoStore;
using CALNETEC.Infos.Store.UpdateActions;
using CALNETEC.Update.Shared;
using Xunit;

namespace CALNETEC.Tests.Environment
{
	public class EnvironmentStructureTests
	{
		[Fact]
		public void TheStructureCheckCreatesTheTablesOnAnEmptyDatabaseAndFindsThemInPlaceOnTheNextStart()
		{
			using (SqlServerStandIn sql = new SqlServerStandIn())
			{
				sql.Execute("master", "CREATE DATABASE [CALNETECAdmin]");
				UpdateEnvironment environment = new UpdateEnvironment("CoreAdmin",
					new SqlServerConnectionData(sql.Server, SqlServerStandIn.User, SqlServerStandIn.Password, "CALNETECAdmin"));
				// Lists the user tables (xtype 'U' in sysobjects) sorted by name, so two runs can
				// be compared list against list.
				const string Tables = "SELECT name FROM sysobjects WHERE xtype = 'U' ORDER BY name";

				// The environment's update depends on the InfoStore's, as at the CoreAdmin's start.
				Assert.Equal(UpdateSuccessStatus.OK, new InitialUpdateForInfoStore().PerformUpdateAction(environment));
				Assert.Equal(UpdateSuccessStatus.OK, new InitialUpdateForEnvironment().PerformUpdateAction(environment));
				List<string> created = sql.Rows("CALNETECAdmin", Tables);

				Assert.Equal(18, created.Count);
				Assert.Contains("SecurityUser", created);
				Assert.Contains("SessionClientSession", created);
				Assert.Contains("InfoStructure", created);
				// The repeated update must report OK again and, as the next assert checks, add or
				// remove no table.
				Assert.Equal(UpdateSuccessStatus.OK, new InitialUpdateForEnvironment().PerformUpdateAction(environment));
				Assert.Equal(created, sql.Rows("CALNETECAdmin", Tables));
			}
		}

		[Fact]
		public void TheLockTableNameUpdateDependsOnTheInitialUpdateOfTheEnvironment()
		{
			// The false argument ignores inherited attributes, so the attribute must sit on this
			// class itself.
			RunUpdateDependencyAttribute dependency = (RunUpdateDependencyAttribute)Attribute.GetCustomAttribute(
				typeof(UpdateForEnvironmentLockTableName), typeof(RunUpdateDependencyAttribute), false);

			Assert.Equal(new InitialUpdateForEnvironment().UpdateId, dependency.NeededUpdateId);
		}
	}
}
