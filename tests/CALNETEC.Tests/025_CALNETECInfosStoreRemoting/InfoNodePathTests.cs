/*
 * Tests how InfoNodePath parses a path string into a full or relative path, a name list and a
 * parent path. It also covers combining paths with +, equality, and making a path relative to
 * another path.
 */
using CALNETEC.Infos.Store.Remoting;
using Xunit;

namespace CALNETEC.Tests.InfosStoreRemoting
{
	public class InfoNodePathTests
	{
		[Fact]
		public void APathSplitsIntoParentAndNameAndDropsOuterSeparators()
		{
			// A leading double backslash marks a full path; extra separators at the end are
			// dropped, so the name is "Port".
			InfoNodePath path = new InfoNodePath(@"\\Config\Server\Port\\");

			Assert.True(path.IsFullPath);
			Assert.Equal("Port", path.Name);
			Assert.Equal(new[] { "Config", "Server", "Port" }, path.Names);
			Assert.Equal(@"\\Config\Server", path.ParentNodePath.NodePath);
			Assert.Equal(@"\\Config\Server\Port", path.NodePath);

			// A single leading backslash gives a relative path, and that backslash is removed from
			// NodePath.
			InfoNodePath relative = new InfoNodePath(@"\A\B");
			Assert.False(relative.IsFullPath);
			Assert.Equal(@"A\B", relative.NodePath);
		}

		[Fact]
		public void CombiningAppendsWithOneSeparatorAndEqualPathsCompareEqual()
		{
			InfoNodePath combined = new InfoNodePath(@"\\Config") + new InfoNodePath(@"Server\Port");

			Assert.Equal(@"\\Config\Server\Port", combined.NodePath);
			Assert.Equal(@"\\Config\Server\Port", (new InfoNodePath(@"\\Config\Server") + "Port").NodePath);
			Assert.Equal(new InfoNodePath(@"\\Config\Server\Port"), combined);
			Assert.NotEqual(new InfoNodePath(@"\\Config\Server"), combined);
			Assert.Equal(@"\\", InfoNodePath.RootPath.NodePath);
		}

		[Fact]
		public void RelativePathDropsTheLeadingNamesThatMatchWithoutCase()
		{
			InfoNodePath path = new InfoNodePath(@"\\Config\Server\Port");

			// "\\CONFIG " matches Config despite the different case and the trailing blank,
			// leaving Server\Port.
			Assert.Equal(@"Server\Port", path.GetPathRelativeTo(new InfoNodePath(@"\\CONFIG ")).NodePath);
			// When no leading name matches, the same instance is returned, not a copy.
			Assert.Same(path, path.GetPathRelativeTo(new InfoNodePath(@"\\Other")));
		}
	}
}
