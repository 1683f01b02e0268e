/*
 * Covers ConsoleNodeBase's dirty tracking. Changes raise NodeDirty with the kind of change only
 * while a handler is attached. Kinds combine into Full, and subtracting a kind raises a further
 * event. BeginUpdate and EndUpdate gather all changes into one event. A rename after construction
 * passes through the overridable OnRename, and its result is written to the NAME property.
 */
using CALNETEC.ConfigConsole.ConfigConsole;
using Xunit;

namespace CALNETEC.Tests.ConfigConsole
{
	public class ConsoleNodeDirtTests
	{
		[Fact]
		public void ChangesMarkTheNodeDirtyOnlyWithASubscriber()
		{
			ConsoleNodeBase node = new ConsoleNodeBase("Root");
			Assert.Equal(ConsoleNodeDirtyTypes.Clean, node.DirtyType);
			node.ImageIndex = 3;
			// Without a NodeDirty subscriber the change leaves DirtyType at Clean.
			Assert.Equal(ConsoleNodeDirtyTypes.Clean, node.DirtyType);

			int events = 0;
			ConsoleNodeDirtyTypes reported = ConsoleNodeDirtyTypes.Clean;
			node.NodeDirty += (s, e) => { events++; reported = e.NodeDirty; };
			node.Filled = true;
			// Adding a subnode reports SubNodes and resets Filled.
			node.SubNodes.Add(new ConsoleNodeBase("Sub"));
			Assert.Equal(ConsoleNodeDirtyTypes.SubNodes, reported);
			Assert.False(node.Filled);
			node.Properties["Size"].Value = 5;
			// A property change on top of SubNodes reports Full.
			Assert.Equal(ConsoleNodeDirtyTypes.Full, reported);
			node.SetDirty(ConsoleNodeDirtyTypes.NodeInfo);
			// Only the subnode and property changes raised events. Setting Filled, and marking
			// NodeInfo while already Full, raised none.
			Assert.Equal(2, events);

			node.SetDirtySubtract(ConsoleNodeDirtyTypes.SubNodes);
			// Full minus SubNodes leaves NodeInfo.
			Assert.Equal(ConsoleNodeDirtyTypes.NodeInfo, node.DirtyType);
			Assert.Equal(3, events);
		}

		[Fact]
		public void EndUpdateRaisesOneEventForAllChangesOfTheUpdate()
		{
			ConsoleNodeBase node = new ConsoleNodeBase("Root");
			int events = 0;
			node.NodeDirty += (s, e) => events++;

			node.BeginUpdate();
			node.Properties["A"].Value = 1;
			node.SubNodes.Add(new ConsoleNodeBase("Sub"));
			node.ShortText = "R";
			Assert.Equal(0, events);
			node.EndUpdate();

			Assert.Equal(1, events);
			Assert.Equal(ConsoleNodeDirtyTypes.Full, node.DirtyType);
		}

		private class UpperNode : ConsoleNodeBase
		{
			public UpperNode(string yName) : base(yName) { }
			public override string OnRename(string yNewName) { return yNewName.ToUpper(); }
		}

		[Fact]
		public void RenamesAfterTheFirstGoThroughOnRenameAndFillTheNameProperty()
		{
			UpperNode node = new UpperNode("first");
			// The name given to the constructor does not pass through OnRename.
			Assert.Equal("first", node.DisplayName);
			node.DisplayName = "second";
			Assert.Equal("SECOND", node.DisplayName);
			Assert.Equal("SECOND", node.Properties["NAME"].Value);
			// The rename added NAME as the node's only property.
			Assert.Single(node.Properties);
		}
	}
}
