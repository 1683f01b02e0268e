/*
 * Tests how NodeInfo builds a tree by parent id and how NodeInfoWithContent assembles content from
 * numbered chunks. It also checks that chunks for other nodes are placed under the matching node
 * or its parent.
 */
using System;
using CALNETEC.Infos.Store.Remoting.SQL;
using Xunit;

namespace CALNETEC.Tests.InfosStoreRemoting
{
	public class NodeInfoTests
	{
		[Fact]
		public void NodesAreHungUnderTheirParentAnywhereInTheTree()
		{
			Guid rootId = Guid.NewGuid(), childId = Guid.NewGuid();
			NodeInfo root = new NodeInfo(rootId, "Root", Guid.Empty);

			// InsertNode searches the whole tree for the parent id, so a grandchild is accepted
			// under "Child"; a node whose parent is absent is rejected with false.
			Assert.True(root.InsertNode(new NodeInfo(childId, "Child", rootId)));
			Assert.True(root.InsertNode(new NodeInfo(Guid.NewGuid(), "Grandchild", childId)));
			Assert.True(root.InsertNode(new NodeInfo(Guid.NewGuid(), "Second", rootId)));
			Assert.False(root.InsertNode(new NodeInfo(Guid.NewGuid(), "Orphan", Guid.NewGuid())));

			// TotalCount is 3 for three inserted nodes, so it counts descendants and not the root
			// itself.
			Assert.Equal(3, root.TotalCount);
			// The name indexer ignores case ("CHILD") but looks only at direct children, which is
			// why "Grandchild" is null at root level.
			Assert.Equal("Grandchild", root.SubNodes["CHILD"].SubNodes[0].Name);
			Assert.Same(root.SubNodes[0], root.SubNodes[childId]);
			Assert.Null(root.SubNodes["Grandchild"]);
		}

		[Fact]
		public void ChunksJoinInOrderNumberAndTheFirstChunkOfANumberWins()
		{
			Guid id = Guid.NewGuid();
			NodeInfoWithContent node = new NodeInfoWithContent(id, "N", Guid.Empty, 2, new byte[] { 3, 4 }, 4);
			Assert.Equal(new byte[] { 3, 4 }, node.Content);

			node.InsertNodeInfoWithContent(new NodeInfoWithContent(id, "N", Guid.Empty, 1, new byte[] { 1, 2 }, 5));
			// A second chunk with number 2 is ignored, because the first chunk stored under that
			// number stays.
			node.InsertNodeInfoWithContent(new NodeInfoWithContent(id, "N", Guid.Empty, 2, new byte[] { 9 }, 4));

			Assert.Equal(new byte[] { 1, 2, 3, 4 }, node.Content);
			// After chunk 1 is inserted, the content type is 5, the value given with chunk 1.
			Assert.Equal(5, node.ContentType);
			// A node created with chunk number 0 holds no content, even though bytes were passed.
			Assert.Null(new NodeInfoWithContent(id, "N", Guid.Empty, 0, new byte[] { 1 }, 4).Content);
		}

		[Fact]
		public void ContentOfAnotherNodeGoesToThatNodeOrUnderItsParent()
		{
			Guid rootId = Guid.NewGuid(), childId = Guid.NewGuid();
			NodeInfoWithContent root = new NodeInfoWithContent(rootId, "Root", Guid.Empty, 0, null, 0);

			// The first chunk of a child not yet in the tree creates that child under its parent;
			// the second chunk of the same id joins it rather than adding another node.
			Assert.True(root.InsertNodeInfoWithContent(new NodeInfoWithContent(childId, "Child", rootId, 1, new byte[] { 1 }, 4)));
			Assert.True(root.InsertNodeInfoWithContent(new NodeInfoWithContent(childId, "Child", rootId, 2, new byte[] { 2 }, 4)));
			Assert.False(root.InsertNodeInfoWithContent(new NodeInfoWithContent(Guid.NewGuid(), "Orphan", Guid.NewGuid(), 1, new byte[] { 3 }, 4)));

			Assert.Single(root.SubNodes);
			Assert.Equal(new byte[] { 1, 2 }, ((NodeInfoWithContent)root.SubNodes[childId]).Content);
		}
	}
}
