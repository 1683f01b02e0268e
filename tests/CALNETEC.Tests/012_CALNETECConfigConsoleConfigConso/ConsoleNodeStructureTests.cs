/*
 * Covers the ConsoleNodeBase tree: how messages travel between sender, subnodes and parent, how
 * the property collection ignores case, and how services are looked up the parent chain.
 * MessageNode logs every receipt. It either passes on the direction it was sent with or returns a
 * forced Answer, which lets a test stop the flow at a chosen node.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using CALNETEC.ConfigConsole.ConfigConsole;
using Xunit;

namespace CALNETEC.Tests.ConfigConsole
{
	public class ConsoleNodeStructureTests
	{
		private class MessageNode : ConsoleNodeBase
		{
			public readonly List<string> Log;
			/// <summary>
			/// The cast of -1 marks "no forced answer"; OnMessageReceived compares against it.
			/// </summary>
			public MessageFlowDirection Answer = (MessageFlowDirection)(-1);
			public MessageNode(string yName, List<string> yLog) : base(yName) { Log = yLog; }
			public void Send(MessageFlowDirection yDirection) { SendInformationBasedMessage("Msg", null, yDirection); }
			protected override MessageFlowDirection OnMessageReceived(string yStringParameter, object yParameter, ConsoleNodeBase sender, MessageFlowDirection yOriginalIntendedDirection)
			{
				Log.Add(DisplayName);
				// Returning the direction unchanged passes the message on as it was sent.
				return Answer == (MessageFlowDirection)(-1) ? yOriginalIntendedDirection : Answer;
			}
		}

		[Fact]
		public void MessagesReachEveryNodeOnceAndStopWhereAReceiverSaysSo()
		{
			List<string> log = new List<string>();
			MessageNode root = new MessageNode("Root", log);
			MessageNode mid = new MessageNode("Mid", log);
			MessageNode leaf1 = new MessageNode("Leaf1", log);
			MessageNode leaf2 = new MessageNode("Leaf2", log);
			root.SubNodes.Add(mid);
			mid.SubNodes.Add(leaf1);
			mid.SubNodes.Add(leaf2);

			// Sent from the middle, the sender logs first, then its subnodes in the order they
			// were added, then the parent. Each node logs once.
			mid.Send(MessageFlowDirection.FlowSubNodes | MessageFlowDirection.FlowParent | MessageFlowDirection.FlowContentNodes);
			Assert.Equal(new[] { "Mid", "Leaf1", "Leaf2", "Root" }, log);

			log.Clear();
			mid.Answer = MessageFlowDirection.NoFurtherFlow;
			leaf1.Send(MessageFlowDirection.FlowParent);
			// Mid answers NoFurtherFlow, so Root never receives the message.
			Assert.Equal(new[] { "Leaf1", "Mid" }, log);
		}

		[Fact]
		public void PropertiesAreFoundWithoutCaseAndSetOnlyCopiesTheValue()
		{
			ConsoleNodeBase node = new ConsoleNodeBase("Root");
			node.Properties["Size"].Value = 1;
			ContentProperty other = new ContentProperty("SIZE", 2);
			// The key matches "Size" without regard to case. The existing entry gets the value
			// copied in and is not replaced by the new object.
			node.Properties["size"] = other;
			// The count is two because the node also has a Name property besides Size.
			Assert.Equal(2, node.Properties.Count);
			Assert.NotSame(other, node.Properties["Size"]);
			Assert.Equal(2, node.Properties["Size"].Value);

			node.Properties["Owner"].Value = "me";
			// The result is a union: the given names first, in their own order and case, then the
			// collection's names not yet present. "Size" is left out because "size" already
			// matches it.
			StringCollection names = node.Properties.GetLeastCommonMultipleFromNamesAndCollection(new StringCollection { "size", "Extra" });
			Assert.Equal(new[] { "size", "Extra", "Name", "Owner" }, new List<string>(System.Linq.Enumerable.Cast<string>(names)));
		}

		private class Provider : CALNETEC.Common.Net.IManagerServiceProvider
		{
			/// <summary>
			/// Returns no services; only the object's identity matters to the test.
			/// </summary>
			public object GetService(System.Type yType) { return null; }
			public void Dispose() { }
		}

		[Fact]
		public void ServicesComeFromTheNearestAncestorThatHasThem()
		{
			ConsoleNodeBase root = new ConsoleNodeBase("Root");
			ConsoleNodeBase sub = root.AddNewSubNode("Sub");
			ConsoleNodeBase leaf = sub.AddNewSubNode("Leaf");
			// No node in the chain has services, so the result is null.
			Assert.Null(leaf.Services);
			Provider rootServices = new Provider();
			Provider subServices = new Provider();
			root.Services = rootServices;
			Assert.Same(rootServices, leaf.Services);
			sub.Services = subServices;
			// The nearest ancestor that has services wins, and root keeps its own.
			Assert.Same(subServices, leaf.Services);
			Assert.Same(rootServices, root.Services);
		}
	}
}
