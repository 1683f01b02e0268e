/*
 * Checks that the file-system repository manipulation changes the disk at once and that the
 * TransactionProvider it is given puts the old state back on Rollback or keeps the change on
 * Commit. The constructor gives each test its own empty temp folder, registers the SQL file-space
 * providers and only then asks Repository for the FileSystem manipulation. Dispose removes the
 * folder. Most tests end by comparing the folder's full listing, so any file or folder left behind
 * by a commit or a rollback makes them fail.
 */
using System;
using System.Data;
using System.IO;
using CALNETEC.Common.SQL;
using CALNETEC.Common.SQL.FileSpace;
using CALNETEC.Common.SQL.FileSpace.Repositories;
using CALNETEC.Common.SQL.Repositories;
using Xunit;

namespace CALNETEC.Tests.SQLFileSpace
{
	/// <summary>Disk work of a file-system repository is undone when its transaction rolls back.</summary>
	public class RepositoryFileSystemTests : IDisposable
	{
		/// <summary>
		/// A new GUID for each instance, and xUnit builds a new instance for each fact, so tests
		/// never share a folder.
		/// </summary>
		private readonly string _dir = Path.Combine(Path.GetTempPath(), "sqlfs" + Guid.NewGuid().ToString("N"));
		private readonly RepositoryManipulationBase _m;

		public RepositoryFileSystemTests()
		{
			Directory.CreateDirectory(_dir);
			// This must come before the lookup on the next line, which asks the registered
			// providers for the FileSystem type.
			SqlFileSpace.RegisterAllPossibleManipulationProviders();
			_m = Repository.GetManipulation(RepositoryType.FileSystem, new Repository().Settings);
		}

		public void Dispose()
		{
			// Recursive, so anything a failed test left behind is removed as well.
			Directory.Delete(_dir, true);
		}

		/// <summary>A provider that never opens a connection: commit and rollback only run the handlers.</summary>
		private static TransactionProvider NewTransaction()
		{
			return new TransactionProvider(null, IsolationLevel.ReadCommitted);
		}

		private string NewFile(string yName, string yContent)
		{
			string path = Path.Combine(_dir, yName);
			File.WriteAllText(path, yContent);
			return path;
		}

		/// <summary>
		/// Disposing the StreamWriter flushes and closes the stream the manipulation returned, so
		/// the text is on disk before the asserts and before Rollback or Commit runs.
		/// </summary>
		private static void Write(Stream yStream, string yText)
		{
			using (StreamWriter writer = new StreamWriter(yStream))
				writer.Write(yText);
		}

		[Fact]
		public void RepositoryTypesGetTheirManipulation()
		{
			// The FileSystem and SQLFileSpace types map to two different manipulation classes.
			Assert.IsType<RepositoryFileSystemManipulation>(_m);
			Assert.IsType<RepositorySQLFSManipulation>(Repository.GetManipulation(RepositoryType.SQLFileSpace, new Repository().Settings));
		}

		[Fact]
		public void DeletedFileComesBackOnRollbackAndIsGoneAfterCommit()
		{
			string path = NewFile("a.txt", "eins");
			TransactionProvider tp = NewTransaction();
			// The delete takes effect before the transaction ends.
			_m.FileDeleteAbsolute(path, tp, null);
			Assert.False(File.Exists(path));
			tp.Rollback();
			Assert.Equal("eins", File.ReadAllText(path));

			tp = NewTransaction();
			_m.FileDeleteAbsolute(path, tp, null);
			tp.Commit();
			// After Commit the folder is empty, so nothing kept for a rollback is left behind.
			Assert.Empty(Directory.GetFileSystemEntries(_dir));
		}

		[Fact]
		public void OverwrittenFileIsRestoredOnRollbackAndANewOneRemoved()
		{
			string path = NewFile("a.txt", "alt");
			TransactionProvider tp = NewTransaction();
			// a.txt already exists, so this is an overwrite; b.txt on the next line is a new file.
			Write(_m.FileCreateAbsolute(path, tp, null), "neu");
			Write(_m.FileCreateAbsolute(Path.Combine(_dir, "b.txt"), tp, null), "neu");
			tp.Rollback();
			Assert.Equal("alt", File.ReadAllText(path));
			// Rollback restores the overwritten file and also removes the new b.txt.
			Assert.Equal(new[] { path }, Directory.GetFileSystemEntries(_dir));

			tp = NewTransaction();
			Write(_m.FileCreateAbsolute(path, tp, null), "neu");
			tp.Commit();
			Assert.Equal("neu", File.ReadAllText(path));
			Assert.Equal(new[] { path }, Directory.GetFileSystemEntries(_dir));
		}

		[Fact]
		public void FileOpenedForWritingIsPutBackOnRollback()
		{
			string path = NewFile("a.txt", "alt");
			TransactionProvider tp = NewTransaction();
			// FileMode.Open with write access does not truncate, so "X" replaces only the first
			// character: "alt" becomes "Xlt".
			Write(_m.FileOpenAbsolute(path, FileMode.Open, FileAccess.Write, FileShare.None, tp, null), "X");
			Assert.Equal("Xlt", File.ReadAllText(path));
			tp.Rollback();
			Assert.Equal("alt", File.ReadAllText(path));
			Assert.Equal(new[] { path }, Directory.GetFileSystemEntries(_dir));

			tp = NewTransaction();
			// Append writes after the existing text, so "alt" becomes "alt!", and Commit keeps the
			// result.
			Write(_m.FileOpenAbsolute(path, FileMode.Append, FileAccess.Write, FileShare.None, tp, null), "!");
			tp.Commit();
			Assert.Equal("alt!", File.ReadAllText(path));
			Assert.Equal(new[] { path }, Directory.GetFileSystemEntries(_dir));
		}

		[Fact]
		public void FileOpenedOrCreatedForWritingIsUndoneOnRollback()
		{
			string path = NewFile("a.txt", "alt");
			TransactionProvider tp = NewTransaction();
			// OpenOrCreate opens a.txt, which exists, but creates b.txt; Rollback has to restore
			// the first and delete the second.
			Write(_m.FileOpenAbsolute(path, FileMode.OpenOrCreate, FileAccess.Write, FileShare.None, tp, null), "X");
			Write(_m.FileOpenAbsolute(Path.Combine(_dir, "b.txt"), FileMode.OpenOrCreate, FileAccess.Write, FileShare.None, tp, null), "neu");
			tp.Rollback();
			Assert.Equal("alt", File.ReadAllText(path));
			Assert.Equal(new[] { path }, Directory.GetFileSystemEntries(_dir));
		}

		[Fact]
		public void OnlyADirectoryThisTransactionCreatedIsRemovedOnRollback()
		{
			string created = Path.Combine(_dir, "neu");
			string existing = Path.Combine(_dir, "da");
			Directory.CreateDirectory(existing);
			TransactionProvider tp = NewTransaction();
			_m.DirectoryCreateAbsolute(created, tp, null);
			// The folder already exists, and creating it again is accepted without an error.
			_m.DirectoryCreateAbsolute(existing, tp, null);
			// This file is written past the manipulation, yet Rollback still removes the new
			// folder together with it.
			File.WriteAllText(Path.Combine(created, "f.txt"), "x");
			tp.Rollback();
			Assert.False(Directory.Exists(created));
			Assert.True(Directory.Exists(existing));
		}

		[Fact]
		public void DeletedDirectoryComesBackWithItsContentOnRollback()
		{
			string sub = Path.Combine(_dir, "sub");
			Directory.CreateDirectory(sub);
			File.WriteAllText(Path.Combine(sub, "f.txt"), "x");
			TransactionProvider tp = NewTransaction();
			_m.DirectoryDeleteAbsolute(sub, tp, null);
			Assert.False(Directory.Exists(sub));
			// Rollback brings the folder back with the file that was in it.
			tp.Rollback();
			Assert.Equal("x", File.ReadAllText(Path.Combine(sub, "f.txt")));

			tp = NewTransaction();
			_m.DirectoryDeleteAbsolute(sub, tp, null);
			tp.Commit();
			Assert.Empty(Directory.GetFileSystemEntries(_dir));
		}

		[Fact]
		public void DirectoryThatCannotBeRenamedAsideIsNotReportedDeleted()
		{
			// the name is allowed, but the name with the deletion suffix is too long to rename to
			string sub = Path.Combine(_dir, new string('d', 230));
			Directory.CreateDirectory(sub);
			// The call fails with IOException and the folder stays where it was.
			Assert.Throws<IOException>(() => _m.DirectoryDeleteAbsolute(sub, NewTransaction(), null));
			Assert.True(Directory.Exists(sub));
		}
	}
}
