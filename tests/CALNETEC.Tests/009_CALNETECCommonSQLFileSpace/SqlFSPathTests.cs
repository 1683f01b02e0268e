/*
 * Checks SqlFSPath's string handling for backslash-separated SQLFS paths, and the table-hint text
 * produced for each lock hint. Stripping the root prefix ignores case and leaves other drive paths
 * alone. Combine adds a separator only when one is missing, and the split helpers cut at the last
 * backslash.
 */
using CALNETEC.Common.SQL.FileSpace;
using Xunit;

namespace CALNETEC.Tests.SQLFileSpace
{
	public class SqlFSPathTests
	{
		[Fact]
		public void RootPrefixIsStrippedIgnoringCaseAndPathsAreJoinedWithOneSeparator()
		{
			Assert.Equal(@"SQLFS:\", SqlFSPath.RootDirectoryPath);
			Assert.Equal(@"\Daten\a.txt", SqlFSPath.StripRootPrefix(@"sqlfs:\Daten\a.txt"));
			// A path without the SQLFS root prefix comes back unchanged.
			Assert.Equal(@"C:\Daten", SqlFSPath.StripRootPrefix(@"C:\Daten"));

			Assert.Equal(@"SQLFS:\Daten\a.txt", SqlFSPath.Combine(@"SQLFS:\Daten", "a.txt"));
			// A separator already at the end of the directory is not doubled.
			Assert.Equal(@"SQLFS:\Daten\a.txt", SqlFSPath.Combine(@"SQLFS:\Daten\", "a.txt"));
			// Every trailing backslash is removed, here two of them.
			Assert.Equal("SQLFS:", SqlFSPath.EnsureNoSeparator(@"SQLFS:\\"));
		}

		[Fact]
		public void PathSplitsAtTheLastSeparator()
		{
			Assert.Equal(@"SQLFS:\Daten", SqlFSPath.GetDirectoryName(@"SQLFS:\Daten\a.txt"));
			Assert.Equal("a.txt", SqlFSPath.GetFileName(@"SQLFS:\Daten\a.txt"));
			// Directly under the root: no directory part.
			Assert.Equal("", SqlFSPath.GetDirectoryName(@"\a.txt"));
			// A trailing separator names a directory: no file part.
			Assert.Equal("", SqlFSPath.GetFileName(@"Daten\Sub\"));
			// Without a separator both give the path back.
			Assert.Equal("a.txt", SqlFSPath.GetDirectoryName("a.txt"));
			Assert.Equal("a.txt", SqlFSPath.GetFileName("a.txt"));
		}

		[Fact]
		public void LockHintsBecomeTableHintsAndNoneAddsNothing()
		{
			// The hint text is padded with a space on both sides, and NoHint yields nothing at
			// all.
			Assert.Equal(" WITH (XLOCK) ", SqlFSLockHintHelper.GetLockHintText(SqlFSLockHint.EnsureXLock));
			Assert.Equal(" WITH (NOLOCK) ", SqlFSLockHintHelper.GetLockHintText(SqlFSLockHint.UseNoLock));
			Assert.Equal("", SqlFSLockHintHelper.GetLockHintText(SqlFSLockHint.NoHint));
		}
	}
}
