/*
 * Tests Repository settings round-tripping through XmlContent, equality by ID, the provider
 * lookup, the year-and-week item paths, the path helpers and file calls of
 * RepositoryManipulationBase, CheckPath, and RepositoryCache. An in-memory manipulation answers an
 * otherwise unhandled repository type. Every create and delete it performs is written to a log, so
 * tests can assert the exact sequence of storage calls the base class makes. Its provider is
 * registered once in the static constructor. NewMemoryRepository gives that provider a fresh store
 * for each test.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using CALNETEC.Common.Exceptions;
using CALNETEC.Common.SQL;
using CALNETEC.Common.SQL.Repositories;
using Xunit;

namespace CALNETEC.Tests.SQLRepositories
{
	public class RepositoryTests
	{
		/// <summary>A repository type no provider of the product handles, so only the in-memory one below answers.</summary>
		private const RepositoryType MemoryType = (RepositoryType)3;

		/// <summary>Folders and files of the in-memory storage, shared by every manipulation the provider hands out.</summary>
		private class MemoryStore
		{
			/// <summary>
			/// Each entry is "md", "rd", "new" or "del" followed by the absolute path, in call
			/// order.
			/// </summary>
			public readonly List<string> Directories = new List<string>();
			public readonly Dictionary<string, byte[]> Files = new Dictionary<string, byte[]>();
			public readonly List<string> Log = new List<string>();
		}

		/// <summary>
		/// Bytes written to this stream reach the store only when it is disposed, so callers have
		/// to close it before a file exists.
		/// </summary>
		private class StoredStream : MemoryStream
		{
			private readonly Action<byte[]> _save;
			public StoredStream(Action<byte[]> ySave) { _save = ySave; }
			protected override void Dispose(bool yDisposing)
			{
				// Saves only on an explicit Dispose or Close, not when called from a finalizer.
				if (yDisposing) _save(ToArray());
				base.Dispose(yDisposing);
			}
		}

		private class MemoryManipulation : RepositoryManipulationBase
		{
			private readonly MemoryStore _store;
			public MemoryManipulation(RepositorySettings ySettings, MemoryStore yStore) : base(ySettings) { _store = yStore; }

			/// <summary>
			/// A path counts as rooted only if it starts with a backslash: "\R" is rooted, while
			/// "R" and "/R" are not.
			/// </summary>
			public override bool PathIsRooted(string yPath) { return yPath.StartsWith(@"\"); }
			/// <summary>
			/// No existence check is made here, so creating the same folder twice adds it twice to
			/// the list.
			/// </summary>
			public override void DirectoryCreateAbsolute(string yAbsPath, TransactionProvider yTProvider, TransactionManager yTMan) { _store.Log.Add("md " + yAbsPath); _store.Directories.Add(yAbsPath); }
			public override void DirectoryDeleteAbsolute(string yAbsPath, TransactionProvider yTProvider, TransactionManager yTMan) { _store.Log.Add("rd " + yAbsPath); _store.Directories.Remove(yAbsPath); }
			public override bool DirectoryExistsAbsolute(string yAbsPath, TransactionProvider yTProvider, TransactionManager yTMan) { return _store.Directories.Contains(yAbsPath); }
			/// <summary>
			/// Mode, access and share are ignored, so every open behaves like a create and logs
			/// "new".
			/// </summary>
			public override Stream FileOpenAbsolute(string yAbsPath, FileMode yFileMode, FileAccess yFileAccess, FileShare yFileShare, TransactionProvider yTProvider, TransactionManager yTMan) { return FileCreateAbsolute(yAbsPath, yTProvider, yTMan); }
			/// <summary>
			/// The file appears in Files only after the returned stream is closed.
			/// </summary>
			public override Stream FileCreateAbsolute(string yAbsPath, TransactionProvider yTProvider, TransactionManager yTMan) { _store.Log.Add("new " + yAbsPath); return new StoredStream(b => _store.Files[yAbsPath] = b); }
			public override void FileDeleteAbsolute(string yAbsPath, TransactionProvider yTProvider, TransactionManager yTMan) { _store.Log.Add("del " + yAbsPath); _store.Files.Remove(yAbsPath); }
			public override bool FileExistsAbsolute(string yAbsPath, TransactionProvider yTProvider, TransactionManager yTMan) { return _store.Files.ContainsKey(yAbsPath); }
		}

		private class MemoryProvider : IRepositoryManipulationProvider
		{
			public MemoryStore Store = new MemoryStore();
			public RepositoryManipulationBase GetManipulation(RepositoryType yRepoType, RepositorySettings ySettings)
			{
				// Any other type gets null, and the lookup then moves on to the next registered
				// provider.
				return yRepoType == MemoryType ? new MemoryManipulation(ySettings, Store) : null;
			}
		}

		private class CountingProvider : IRepositoryManipulationProvider
		{
			public RepositoryType Handles;
			/// <summary>
			/// Counts calls to GetManipulation, whatever type was asked for.
			/// </summary>
			public int Asked;
			public RepositoryManipulationBase GetManipulation(RepositoryType yRepoType, RepositorySettings ySettings)
			{
				Asked++;
				// The store is null; the tests that use this provider only check the result for
				// null.
				return yRepoType == Handles ? new MemoryManipulation(ySettings, null) : null;
			}
		}

		private static readonly MemoryProvider _provider = new MemoryProvider();

		/// <summary>
		/// Registration is global and stays in place for the rest of the run. The types 4, 5 and 99
		/// used later differ from MemoryType, so the providers added there do not answer for it.
		/// </summary>
		static RepositoryTests()
		{
			Repository.RegisterManipulationProvider(_provider);
		}

		private static Repository NewMemoryRepository(string yRootPath)
		{
			// Manipulations created after this point share the new store; any created earlier keep
			// the old one.
			_provider.Store = new MemoryStore();
			Repository repo = new Repository();
			repo.Settings.Type = MemoryType;
			repo.Settings.RootPath = yRootPath;
			return repo;
		}

		[Fact]
		public void SettingsSurviveTheXmlContentAndAChangeRewritesIt()
		{
			Repository repo = new Repository();
			repo.Settings.RootPath = @"\\srv\repo";
			repo.Settings.RepositoryDataBaseAlias = "Archiv";
			repo.Settings.WeekRule = CalendarWeekRule.FirstFourDayWeek;
			repo.Settings.Type = RepositoryType.SQLFSRepository;
			string xml = repo.XmlContent;

			// The XML from the first repository, loaded under the same ID and name.
			Repository loaded = new Repository(repo.ID, repo.Name, xml);
			Assert.Equal(@"\\srv\repo", loaded.Settings.RootPath);
			Assert.Equal("Archiv", loaded.Settings.RepositoryDataBaseAlias);
			Assert.Equal(CalendarWeekRule.FirstFourDayWeek, loaded.Settings.WeekRule);
			Assert.Equal(RepositoryType.SQLFSRepository, loaded.Settings.Type);
			// A load followed by a save gives back the same XML.
			Assert.Equal(xml, loaded.XmlContent);

			loaded.Settings.RootPath = @"\\srv\neu";
			// Changing a setting after loading regenerates XmlContent from the settings.
			Assert.NotEqual(xml, loaded.XmlContent);
			Assert.Equal(@"\\srv\neu", new Repository(repo.ID, repo.Name, loaded.XmlContent).Settings.RootPath);
		}

		[Fact]
		public void ChangingTypeOrFirstDayOfWeekOfLoadedSettingsRewritesTheXmlContent()
		{
			Repository saved = new Repository();
			saved.Settings.RootPath = @"\\srv\repo";
			Repository repo = new Repository(saved.ID, saved.Name, saved.XmlContent);
			repo.Settings.Type = RepositoryType.SQLFSRepository;
			repo.Settings.FirstDayOfWeek = DayOfWeek.Sunday;

			Repository loaded = new Repository(repo.ID, repo.Name, repo.XmlContent);
			Assert.Equal(RepositoryType.SQLFSRepository, loaded.Settings.Type);
			Assert.Equal(DayOfWeek.Sunday, loaded.Settings.FirstDayOfWeek);
		}

		[Fact]
		public void BrokenXmlContentLeavesDefaultSettings()
		{
			// Truncated XML does not throw. The settings stay at their defaults: empty root,
			// FileSystemRepository and the de-AT culture.
			Repository repo = new Repository(Guid.NewGuid(), "Alt", "<RepositorySettings RootPath=");

			Assert.Equal("", repo.Settings.RootPath);
			Assert.Equal(RepositoryType.FileSystemRepository, repo.Settings.Type);
			Assert.Equal("de-AT", repo.Settings.Culture.Name);
		}

		[Fact]
		public void RepositoriesAreEqualByIdAlone()
		{
			Guid id = Guid.NewGuid();
			Repository a = new Repository(id, "A", "");
			Repository b = new Repository(id, "B", "");

			// The names differ but the IDs match, so the repositories are equal and share a hash
			// code; a non-Repository object is never equal.
			Assert.True(a.Equals(b));
			Assert.Equal(a.GetHashCode(), b.GetHashCode());
			Assert.False(a.Equals(new Repository(Guid.NewGuid(), "A", "")));
			Assert.False(a.Equals("A"));
		}

		[Fact]
		public void ManipulationComesFromTheFirstProviderThatHandlesTheType()
		{
			RepositoryType type = (RepositoryType)4;
			CountingProvider none = new CountingProvider { Handles = (RepositoryType)99 };
			CountingProvider first = new CountingProvider { Handles = type };
			CountingProvider second = new CountingProvider { Handles = type };
			Repository.RegisterManipulationProvider(none);
			Repository.RegisterManipulationProvider(first);
			Repository.RegisterManipulationProvider(none);
			// "none" is registered twice, with first and second in between.
			Repository.RegisterManipulationProvider(second);

			Assert.NotNull(Repository.GetManipulation(type, null));
			// The lookup stops at the first non-null answer. So "none" is asked once, before
			// first, and the second registration of "none", as well as second, is never reached.
			Assert.Equal(1, none.Asked);
			Assert.Equal(1, first.Asked);
			Assert.Equal(0, second.Asked);

			// Every provider returns null for type 5, so the lookup returns null.
			Assert.Null(Repository.GetManipulation((RepositoryType)5, null));
		}

		[Fact]
		public void ItemPathIsYearAndCalendarWeekFolderWithIdAndExtension()
		{
			Repository repo = NewMemoryRepository(@"\R");
			Guid id = Guid.NewGuid();
			DateTime date = new DateTime(2024, 1, 29);

			// 29 Jan 2024 falls in week 5, giving the folder "2024W5". The file name is the ID in
			// "D" format plus the extension after the last dot of "Bericht.2024.pdf".
			Assert.Equal(@"2024W5\" + id.ToString("D") + ".pdf", repo.GetRelativeItemPathByName(date, id, "Bericht.2024.pdf"));
			// An extension with or without a leading dot gives the same path.
			Assert.Equal(repo.GetRelativeItemPath(date, id, ".pdf"), repo.GetRelativeItemPath(date, id, "pdf"));

			// The week follows the repository's week rule: 1 Jan 2021 (a Friday) lies in week 53 of 2020 under FirstFourDayWeek.
			DateTime newYear = new DateTime(2021, 1, 1);
			// The folder's year is the calendar year of the date, even when the week number
			// belongs to the previous year, as "2021W53" shows.
			Assert.StartsWith(@"2021W1\", repo.GetRelativeItemPath(newYear, id, "pdf"));
			repo.Settings.WeekRule = CalendarWeekRule.FirstFourDayWeek;
			Assert.StartsWith(@"2021W53\", repo.GetRelativeItemPath(newYear, id, "pdf"));
		}

		[Fact]
		public void ItemWithoutDateGoesToTheFolderOfTheCurrentYear()
		{
			Repository repo = NewMemoryRepository(@"\R");
			string year = DateTime.Now.Year.ToString();

			// DateTime.MinValue and DateTime.MaxValue are both treated as no date.
			Assert.StartsWith(year + "W", repo.GetRelativeItemPath(DateTime.MinValue, Guid.NewGuid(), "pdf"));
			Assert.StartsWith(year + "W", repo.GetRelativeItemPath(DateTime.MaxValue, Guid.NewGuid(), "pdf"));
		}

		[Fact]
		public void PathHelpersUseTheConfiguredSeparators()
		{
			Repository repo = NewMemoryRepository("/R");
			repo.Settings.PathSeparator = "/";
			RepositoryManipulationBase m = repo.Manipulation;

			// PathCombine never doubles the separator, whichever side carries it.
			Assert.Equal("a/b", m.PathCombine("a", "b"));
			Assert.Equal("a/b", m.PathCombine("a/", "b"));
			Assert.Equal("a/b", m.PathCombine("a", "/b"));
			Assert.Equal("/R/a", m.PathGetDirectoryName("/R/a/f.txt"));
			// A path with no separator after its first character has an empty directory name.
			Assert.Equal("", m.PathGetDirectoryName("/R"));
			Assert.Equal("f.txt", m.PathGetFileName("/R/a/f.txt"));
			// A trailing separator gives an empty file name.
			Assert.Equal("", m.PathGetFileName("/R/a/"));
			Assert.Equal("f.txt", m.PathGetFileName("f.txt"));
			Assert.Equal("/R/a", m.PathStripEndingSeparator("/R/a/"));
			Assert.Equal("", m.PathStripEndingSeparator("/"));
			// The extension comes back without its dot, and a dot in a folder name is ignored;
			// "f." and "f" both give "".
			Assert.Equal("txt", m.PathGetExtension("a.b/f.txt"));
			Assert.Equal("", m.PathGetExtension("f."));
			Assert.Equal("", m.PathGetExtension("f"));
		}

		[Fact]
		public void OpeningAFileCreatesItsFolderChainParentFirst()
		{
			Repository repo = NewMemoryRepository(@"\R");
			MemoryStore store = _provider.Store;
			// The root exists already, so only "\R\a" and then "\R\a\b" are created, each parent
			// before its child, and after them the file.
			store.Directories.Add(@"\R");

			// Close is needed: StoredStream saves to the store only when disposed.
			repo.Manipulation.FileOpen(@"a\b\f.txt", FileMode.Create, null, null).Close();

			Assert.Equal(new[] { @"md \R\a", @"md \R\a\b", @"new \R\a\b\f.txt" }, store.Log);
			Assert.True(repo.Manipulation.FileExists(@"a\b\f.txt", null, null));
			Assert.False(repo.Manipulation.FileExists(@"x\f.txt", null, null));
		}

		[Fact]
		public void CreatingAFileReplacesAnExistingOne()
		{
			Repository repo = NewMemoryRepository(@"\R");
			MemoryStore store = _provider.Store;
			store.Directories.Add(@"\R");
			// The file already exists, so FileCreate deletes it first and then creates it again;
			// it is empty after the close.
			store.Files[@"\R\f.txt"] = new byte[] { 1, 2, 3 };

			repo.Manipulation.FileCreate("f.txt", null, null).Close();

			Assert.Equal(new[] { @"del \R\f.txt", @"new \R\f.txt" }, store.Log);
			Assert.Empty(store.Files[@"\R\f.txt"]);
		}

		[Fact]
		public void ExistenceCheckOnlyLooksForTheRoot()
		{
			Repository repo = NewMemoryRepository(@"\R");
			ExceptionListener listener = new ExceptionListener("Test");

			// Only the root's existence is checked: false while "\R" is missing, true once it is
			// added. Nothing is logged, and a missing root is not reported as an exception.
			Assert.False(repo.CheckPath(null, RepositoryCheckPathMethod.NurAufExistenz, null, listener));
			_provider.Store.Directories.Add(@"\R");
			Assert.True(repo.CheckPath(null, RepositoryCheckPathMethod.NurAufExistenz, null, listener));
			Assert.Empty(_provider.Store.Log);
			Assert.False(listener.HasCatchedExceptions);
		}

		[Fact]
		public void FullCheckCreatesTheRootWritesATestFileAndRemovesIt()
		{
			Repository repo = NewMemoryRepository(@"\R");
			MemoryStore store = _provider.Store;
			ExceptionListener listener = new ExceptionListener("Test");

			// The full check creates the root, then a "Test…" folder inside it holding a ".TST"
			// file, and removes the file and then the folder. Only "\R" is left, with no files.
			Assert.True(repo.CheckPath(null, RepositoryCheckPathMethod.VollePruefung, null, listener));

			Assert.Equal(new[] { @"\R" }, store.Directories);
			Assert.Empty(store.Files);
			Assert.Equal(@"md \R", store.Log[0]);
			Assert.StartsWith(@"md \R\Test", store.Log[1]);
			Assert.StartsWith(@"new \R\Test", store.Log[2]);
			Assert.EndsWith(".TST", store.Log[2]);
			Assert.StartsWith(@"del \R\Test", store.Log[3]);
			Assert.StartsWith(@"rd \R\Test", store.Log[4]);
			Assert.False(listener.HasCatchedExceptions);
		}

		[Fact]
		public void RelativeRootFailsTheCheckWithAnError()
		{
			Repository repo = NewMemoryRepository("R");
			ExceptionListener listener = new ExceptionListener("Test");

			// "R" is not rooted for this manipulation, so the check fails and records an exception
			// before touching storage.
			Assert.False(repo.CheckPath(null, RepositoryCheckPathMethod.VollePruefung, null, listener));
			Assert.True(listener.HasCatchedExceptions);
			Assert.Empty(_provider.Store.Log);
		}

		[Fact]
		public void CacheKeepsRepositoriesApartPerTransactionManager()
		{
			// Entries are keyed by transaction-manager ID plus repository ID, so one repository
			// cached under tm1 is not found under tm2.
			RepositoryCache cache = new RepositoryCache();
			Guid tm1 = Guid.NewGuid(), tm2 = Guid.NewGuid();
			Repository repo = new Repository();

			cache.AddToCache(tm1, repo);
			Assert.Same(repo, cache.GetCachedRepository(tm1, repo.ID));
			Assert.Null(cache.GetCachedRepository(tm2, repo.ID));

			cache.RemoveFromCache(tm1, repo.ID);
			Assert.Null(cache.GetCachedRepository(tm1, repo.ID));

			cache.AddToCache(tm2, repo);
			// ClearCache drops the entries of every transaction manager.
			cache.ClearCache();
			Assert.Null(cache.GetCachedRepository(tm2, repo.ID));
		}
	}
}
