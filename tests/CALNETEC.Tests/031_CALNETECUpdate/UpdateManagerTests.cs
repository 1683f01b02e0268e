/*
 * Runs UpdateManager against a connection manager that knows no databases. An unknown database
 * name must yield an empty result with a message and an error entry in the event log, on every
 * call.
 */
using System.Collections.Generic;
using CALNETEC.Common.SQL;
using CALNETEC.Update;
using CALNETEC.Update.Shared;
using Xunit;

namespace CALNETEC.Tests.Update
{
	public class UpdateManagerTests
	{
		/// <summary>Knows no database; collects the error entries of the event log.</summary>
		private class NoDatabases : INamedDBConnectionManager, ITempDirProvider, IUpdateEventLogSink
		{
			public List<string> Errors = new List<string>();

			public SqlServerConnectionData GetDBConnectionData(string yDBUniqueName) { return null; }
			public string[] GetAllDBUniqueNames() { return new string[0]; }
			public string MainDbName { get { return "main"; } }
			public int GetSQLServerMaxPoolSize() { return 100; }
			public string Open(string yName) { return yName; }
			public void Close(string yTempDirPath) { }
			public void WriteInfoEntry(string yDBUniqueName, string yMessage) { }
			/// <summary>
			/// Prefixes each error with the database name so the test can see which database it was
			/// logged for.
			/// </summary>
			public void WriteErrorEntry(string yDBUniqueName, string yMessage) { Errors.Add(yDBUniqueName + ": " + yMessage); }
		}

		[Fact]
		public void ADatabaseUnknownToTheConnectionManagerGetsNoUpdatesButAnErrorEntry()
		{
			NoDatabases env = new NoDatabases();
			UpdateManager manager = new UpdateManager("main", env, "pool", env, env);

			UpdateJobPerformResult first = manager.PerformUpdateForDB("Kasse");
			// The second call for the same name is not refused as already running, so the first
			// call ended its run. Each call writes its own error entry.
			UpdateJobPerformResult second = manager.PerformUpdateForDB("Kasse");

			Assert.False(first.NotPerformedBecauseAlreadyRunning);
			Assert.Empty(first.GetAllResults());
			Assert.Contains("nicht bekannt", first.Messages);
			Assert.False(second.NotPerformedBecauseAlreadyRunning);
			Assert.Equal(2, env.Errors.Count);
			Assert.StartsWith("Kasse: ", env.Errors[0]);
		}
	}
}
