/*
 * Round-trips ScreenSizeHolder's settings through BinaryFormatter. It checks that the splitter
 * position, the per-view size holders and a TreeView's expanded state survive. The expanded state
 * must also apply to a freshly built tree of the same shape.
 */
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;
using CALNETEC.ConfigConsole;
using Xunit;

namespace CALNETEC.Tests.ConfigConsole
{
	public class ScreenSizeHolderTests
	{
		[Fact]
		public void SavedSettingsSurviveSerializationAndReopenTheTree()
		{
			ScreenSizeHolder holder = new ScreenSizeHolder();
			holder.SplitterPosition = 250;
			DetailViewSizeHolder view = holder.DetailViewSizeHolders["Users"];
			// The indexer creates an entry on first access and returns the same object afterwards.
			Assert.Same(view, holder.DetailViewSizeHolders["Users"]);
			TreeView tree = new TreeView();
			TreeNode root = tree.Nodes.Add("Root");
			root.Nodes.Add("Closed").Nodes.Add("Inner");
			root.Nodes.Add("Open").Nodes.Add("Inner");
			// Root and "Open" are expanded and "Closed" stays collapsed; SaveTree records these
			// states.
			root.Expand();
			root.Nodes[1].Expand();
			holder.SaveTree(root);

			BinaryFormatter formatter = new BinaryFormatter();
			MemoryStream stream = new MemoryStream();
			// Only ScreenSizeData is serialized, and the new holder works from it alone.
			formatter.Serialize(stream, holder.ScreenSizeData);
			stream.Position = 0;
			ScreenSizeHolder loaded = new ScreenSizeHolder();
			loaded.ScreenSizeData = (ScreenSizeData)formatter.Deserialize(stream);

			Assert.Equal(250, loaded.SplitterPosition);
			Assert.Equal("Users", loaded.DetailViewSizeHolders["Users"].ViewName);
			// Only the one view accessed before saving was stored.
			Assert.Single(loaded.DetailViewSizeHolders);
			TreeView newTree = new TreeView();
			TreeNode newRoot = newTree.Nodes.Add("Root");
			newRoot.Nodes.Add("Closed").Nodes.Add("Inner");
			newRoot.Nodes.Add("Open").Nodes.Add("Inner");
			// The new tree repeats the saved structure, so each saved state finds its node.
			loaded.RestoreTree(newRoot);
			Assert.True(newRoot.IsExpanded);
			Assert.False(newRoot.Nodes[0].IsExpanded);
			Assert.True(newRoot.Nodes[1].IsExpanded);
		}
	}
}
