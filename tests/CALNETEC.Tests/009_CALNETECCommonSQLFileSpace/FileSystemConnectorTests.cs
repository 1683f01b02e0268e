using System;
using System.IO;
using System.Linq;
using CALNETEC.Common.SQL;
using CALNETEC.Common.SQL.FileSpace;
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
			// A unique folder under the temp path keeps runs apart. The finally block deletes it
			// recursively.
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
				// The root holds only the subfolder, so the file must not show up at the top
				// level.
				Assert.Empty(connector.GetFiles());
				IFileSource file = dirs[0].GetFiles().Single();
				Assert.Equal("f.txt", file.Name);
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
		/// Returns no connection data, so the factory test below works on names alone.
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
				// Names are trimmed and compared without case, so " sales " and "SALES" share one
				// manager, while a different name gets its own.
				object sales = factory.GetRepositoryManagerByDbunOrAlias(" sales ");
				Assert.Same(sales, factory.GetRepositoryManagerByDbunOrAlias("SALES"));
				Assert.NotSame(sales, factory.GetRepositoryManagerByDbunOrAlias("Lager"));
			}
		}
	}
}
