/*
 * Tests the SQL file space: a connector that maps a folder tree onto the file space's source and
 * sink interfaces, the factory's cache of repository managers, and an upload worker run against a
 * database on a SqlServerStandIn. The upload test class acts as its own transaction and repository
 * manager provider. The file space and the repository manager therefore reach the database through
 * properties that the test sets before using them.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using CALNETEC.Common.Exceptions;
using CALNETEC.Common.SQL;
using CALNETEC.Common.SQL.FileSpace;
using CALNETEC.Common.SQL.FileSpace.Updates;
using CALNETEC.Common.SQL.Repositories;
using CALNETEC.Common.SQL.Schema;
using CALNETEC.Update.Shared;
using Xunit;

namespace CALNETEC.Tests.SQLFileSpace
{
	public class FileSystemConnectorTests
	{
		private static string ReadAll(IFileSource yFile)
		{
			using (StreamReader reader = new StreamReader(yFile.OpenRead()))
				return reader.ReadToEnd();
		}

		[Fact]
		public void ConnectorReadsBackTheTreeItWrites()
		{
			// A fresh folder under the temp path, removed with all its contents in finally.
			string root = Path.Combine(Path.GetTempPath(), "sqlfs" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(root);
			try
			{
				FileSystemToSQLFSConnector connector = new FileSystemToSQLFSConnector(root);
				IDirectorySink sub = connector.EnsureSubDirectoryExists("Sub");
				using (StreamWriter w = new StreamWriter(sub.CreateFileAndOpenWrite("f.txt"))) w.Write("lang");
				// Writing again reuses the folder and replaces the file's content.
				using (StreamWriter w = new StreamWriter(connector.EnsureSubDirectoryExists("Sub").CreateFileAndOpenWrite("f.txt"))) w.Write("x");

				IDirectorySource[] dirs = connector.GetSubDirectories();
				Assert.Equal(new[] { "Sub" }, dirs.Select(d => d.Name));
				Assert.Empty(connector.GetFiles());
				IFileSource file = dirs[0].GetFiles().Single();
				Assert.Equal("f.txt", file.Name);
				// The result is x and not xang, so the second write replaced the whole file rather
				// than writing over its start.
				Assert.Equal("x", ReadAll(file));
				// Only a file source opens a stream.
				Assert.Null(connector.OpenRead());
			}
			finally
			{
				Directory.Delete(root, true);
			}
		}

		/// <summary>
		/// Answers null for every database, so the factory test needs no server.
		/// </summary>
		private class NoDatabase : ISQLFileSpaceFactorySqlConnectionDataProvider
		{
			public SqlServerConnectionData GetMainDBConnectionData() { return null; }
			public SqlServerConnectionData GetConnectionDataByDbunOrAlias(string yDBUNOrAlias) { return null; }
		}

		[Fact]
		public void FactoryKeepsOneRepositoryManagerPerNameIgnoringCaseAndPadding()
		{
			using (SQLFileSpaceFactory factory = new SQLFileSpaceFactory(new NoDatabase()))
			{
				// Lookup ignores case and surrounding spaces: " sales " and "SALES" give the same
				// manager, while another name gives a different one.
				object sales = factory.GetRepositoryManagerByDbunOrAlias(" sales ");
				Assert.Same(sales, factory.GetRepositoryManagerByDbunOrAlias("SALES"));
				Assert.NotSame(sales, factory.GetRepositoryManagerByDbunOrAlias("Lager"));
			}
		}
	}

	/// <summary>
	/// Implements both provider interfaces so it can pass itself to the file space. Its properties
	/// stay null until the test sets them.
	/// </summary>
	public class SqlFSUploadWorkerTests : ITransactionManagerProvider, IRepositoryManagerProvider
	{
		public TransactionManager TransactionManager { get; private set; }

		public IRepositoryManager RepositoryManager { get; private set; }

		[Fact]
		public void StoppedUploadLeavesNoFileSoTheNextRunUploadsIt()
		{
			string local = Path.Combine(Path.GetTempPath(), "sqlfs" + Guid.NewGuid().ToString("N") + ".bin");
			File.WriteAllBytes(local, new byte[20000]);
			using (SqlServerStandIn sql = new SqlServerStandIn())
			{
				sql.Execute("master", "CREATE DATABASE [Ablage]");
				SqlServerConnectionData data = new SqlServerConnectionData(sql.Server, SqlServerStandIn.User, SqlServerStandIn.Password, "Ablage");
				// The target structure holds the file space's tables, and it is applied to the new
				// database. The update must report Done before the file space is used.
				SQLDatabaseInfo soll = new SQLDatabaseInfo("Ablage");
				SQLFSUpdateStructureProvider.InsertStructuresForSQLFS(soll);
				ExceptionListener listener = new ExceptionListener("test");
				Assert.True(new UpdateEnvironment("Ablage", data).DoDBStructureUpdate(soll, listener).Done);
				TransactionManager = new TransactionManager(data);
				RepositoryManager = new RepositoryManager(this);
				SqlFileSpace fs = new SqlFileSpace(this, this);
				SqlFSDirectory dir = fs.CreateDirectory("Upload", listener);

				SqlFSUploadWorker worker = fs.GetUploadWorkerThread(dir.ID, Guid.Empty, new[] { local });
				// StopEvent starts out set, so the first run stops before storing the file and
				// must leave no file behind.
				worker.StopEvent = new ManualResetEvent(true);
				worker.StoppedEvent = new ManualResetEvent(false);
				worker.Run(listener);
				Assert.False(fs.FileExists(dir.ID, Path.GetFileName(local), listener));

				// With the stop cleared, the same worker uploads the file on its second run, and
				// the listener must have caught no exceptions.
				worker.StopEvent.Reset();
				worker.Run(listener);
				Assert.True(fs.FileExists(dir.ID, Path.GetFileName(local), listener));
				Assert.False(listener.HasCatchedExceptions);
			}
			File.Delete(local);
		}
	}
}
