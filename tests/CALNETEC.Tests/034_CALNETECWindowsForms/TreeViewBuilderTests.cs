/*
 * Checks how TreeViewBuilder turns backslash paths into nodes. Leading and trailing separators are
 * ignored and the "A" node is shared by both A paths. The tag and the image index go only on each
 * path's last node.
 */
using System.Windows.Forms;
using CALNETEC.Windows.Forms;
using Xunit;

namespace CALNETEC.Tests.WindowsForms
{
	public class TreeViewBuilderTests
	{
		[Fact]
		public void PathsShareTheirCommonNodesAndOnlyTheLastNodeTakesTheEntry()
		{
			TreeViewBuilder builder = new TreeViewBuilder();
			builder.AddBuildInfo(new TreeViewBuildInfo(@"A\B", "tagB", 1));
			builder.AddBuildInfo(new TreeViewBuildInfo(@"\A\C\", "tagC", 2));
			// Without an image index, "D" still becomes a top-level node that carries its tag.
			builder.AddBuildInfo(new TreeViewBuildInfo("D", "tagD"));

			using (TreeView tree = new TreeView())
			{
				Assert.True(builder.BuildTreeView(tree));

				Assert.Equal(2, tree.Nodes.Count);
				TreeNode a = tree.Nodes[0];
				Assert.Equal("A", a.Text);
				Assert.Null(a.Tag);
				Assert.Equal(2, a.Nodes.Count);
				Assert.Equal("tagB", a.Nodes[0].Tag);
				Assert.Equal("C", a.Nodes[1].Text);
				Assert.Equal(2, a.Nodes[1].ImageIndex);
				Assert.Equal("tagD", tree.Nodes[1].Tag);
			}
		}
	}
}
