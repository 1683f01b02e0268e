/*
 * Tests the desktop node model and two controls built on it. PELMETRADesktopNodeManager builds
 * folder and root nodes itself and asks registered providers in order for other type names. For
 * names no provider knows it falls back to a plain base node, and it disposes the providers still
 * registered. Folder nodes derive URLs from their captions, can be found by URL, and move nodes
 * and folders within the tree. An event-args factory, a sparse tree view and a dashboard's
 * shift-click selection are covered too.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using CALNETEC.Windows.Forms.Controls.Desktop;
using CALNETEC.Windows.Forms.Panels.Dashboard;
using Xunit;

namespace CALNETEC.Tests.WindowsFormsControls
{
	public class DesktopNodeTests
	{
		/// <summary>
		/// Records which provider created the node, so the test can tell which provider the manager
		/// chose.
		/// </summary>
		private class ProviderNode : PELMETRADesktopNodeBase
		{
			public string From;
		}

		/// <summary>Gives a node of its own for the names it knows; null for the others.</summary>
		private class Provider : IE2KDesktopItemInstanceProvider
		{
			private readonly string _name;
			private readonly List<string> _typeNames;
			/// <summary>
			/// Set by Dispose so the test can see whether the manager disposed this provider.
			/// </summary>
			public bool Disposed;

			public Provider(string yName, params string[] yTypeNames)
			{
				_name = yName;
				_typeNames = new List<string>(yTypeNames);
			}

			public PELMETRADesktopNodeBase CreateNode(string yTypeName)
			{
				// Returning null for names it does not know lets the manager move on to the next
				// provider.
				return _typeNames.Contains(yTypeName) ? new ProviderNode { From = _name } : null;
			}

			public PELMETRADesktopTileItem CreateTileItem(PELMETRADesktopNodeBase yNode)
			{
				return null;
			}

			public void Dispose()
			{
				Disposed = true;
			}
		}

		[Fact]
		public void ManagerBuildsFoldersItselfAndOtherwiseTakesTheFirstProviderThatKnowsTheName()
		{
			Provider first = new Provider("first", "Note");
			// second also knows the folder type name, yet folders come from the manager, so
			// built-in types are not handed to providers.
			Provider second = new Provider("second", "Note", "Mail", "PELMETRADesktopFolderNode");
			Provider removed = new Provider("removed", "Mail");
			PELMETRADesktopNodeManager manager = new PELMETRADesktopNodeManager();
			manager.RegisterInstanceProvider(first);
			manager.RegisterInstanceProvider(removed);
			manager.RegisterInstanceProvider(second);
			// removed is unregistered before use, so Mail comes from second and removed is not
			// disposed along with the manager.
			manager.UnRegisterInstanceProvider(removed);

			Assert.IsType<PELMETRADesktopFolderNode>(manager.CreateNode("PELMETRADesktopFolderNode"));
			Assert.IsType<PELMETRADesktopRootNode>(manager.CreateNode("PELMETRADesktopRootNode"));
			// first and second both know Note; first was registered earlier and wins.
			Assert.Equal("first", ((ProviderNode)manager.CreateNode("Note")).From);
			Assert.Equal("second", ((ProviderNode)manager.CreateNode("Mail")).From);
			Assert.Equal(typeof(PELMETRADesktopNodeBase), manager.CreateNode("Unknown").GetType());

			manager.Dispose();
			Assert.True(first.Disposed);
			Assert.True(second.Disposed);
			Assert.False(removed.Disposed);
		}

		[Fact]
		public void FolderUrlsFollowTheCaptionsAndFindTheirFolder()
		{
			// An empty caption gives the root the URL ".", so child URLs read "./A/B";
			// URLTerminated adds the trailing slash.
			PELMETRADesktopRootNode root = new PELMETRADesktopRootNode("");
			PELMETRADesktopFolderNode a = root.PELMETRAAddFolder("A");
			PELMETRADesktopFolderNode b = a.PELMETRAAddFolder("B");

			Assert.Equal(".", root.URL);
			Assert.Equal("./A/B", b.URL);
			Assert.Equal("./A/B/", b.URLTerminated);
			Assert.Same(b, PELMETRADesktopFolderNode.FindFolderNodeByURL(root, "./A/B"));
			Assert.Null(PELMETRADesktopFolderNode.FindFolderNodeByURL(root, "./A/C"));
			Assert.Same(root, b.Root);
			Assert.True(root.ContainsFolderIDRecursive(b.ID));
			// The check looks only downward, so a folder does not count its own ancestor as
			// contained.
			Assert.False(a.ContainsFolderIDRecursive(root.ID));
		}

		[Fact]
		public void MovedNodesLeaveTheirOldFolderAndComeFirstInTheTarget()
		{
			PELMETRADesktopRootNode root = new PELMETRADesktopRootNode();
			PELMETRADesktopFolderNode a = root.PELMETRAAddFolder("A");
			PELMETRADesktopFolderNode b = root.PELMETRAAddFolder("B");
			PELMETRADesktopNodeBase kept = b.PELMETRAAddNode("kept");
			PELMETRADesktopNodeBase x = a.PELMETRAAddNode("x");
			PELMETRADesktopNodeBase y = a.PELMETRAAddNode("y");

			// x and y are taken out of a and put ahead of b's existing "kept" node, in their own
			// order.
			b.PELMETRAMoveNodesIntoFolder(x, y);

			Assert.Empty(a.Nodes);
			Assert.Equal(new[] { x, y, kept }, b.Nodes);
			Assert.Same(b, x.Parent);
			// The URL follows the new parent. This root, built without a caption, shows as
			// "Arbeitsplatz" at the start of the URL.
			Assert.Equal("Arbeitsplatz/B/x", x.URL);
		}

		[Fact]
		public void FolderMovesJumpOverItemsToTheNextFolder()
		{
			PELMETRADesktopRootNode root = new PELMETRADesktopRootNode();
			PELMETRADesktopFolderNode a = root.PELMETRAAddFolder("A");
			PELMETRADesktopNodeBase x = root.PELMETRAAddNode("x");
			PELMETRADesktopFolderNode b = root.PELMETRAAddFolder("B");

			// Starting from a, x, b, moving b up passes the plain item x and lands before the
			// folder a: folder moves skip items.
			b.PELMETRAMoveFolderNodeUp();
			Assert.Equal(new PELMETRADesktopNodeBase[] { b, a, x }, root.Nodes);

			// Moving b down from b, a, x swaps it with the next folder a, and x stays last.
			b.PELMETRAMoveFolderNodeDown();
			Assert.Equal(new PELMETRADesktopNodeBase[] { a, b, x }, root.Nodes);

			// Moving a to the end gives b, x, a. Moving b up then has no folder above it, so the
			// order stays.
			root.PELMETRAMoveFolderNodeEnd(a);
			root.PELMETRAMoveFolderNodeUp(b);
			Assert.Equal(new PELMETRADesktopNodeBase[] { b, x, a }, root.Nodes);
		}

		[Fact]
		public void AddToDesktopEventGoesToTheDesktopWithItsFolderAndObjects()
		{
			Guid folderID = Guid.NewGuid();

			// The factory fills in "DESKTOP" as receiver and AddObjectsToFolder as event type,
			// next to the sender, folder ID and objects passed in.
			PELMETRADesktopGUIEventArgs e = PELMETRADesktopGUIEventArgs.CreateEventArgsAddToDesktop("LIST", folderID, "a", 2);

			Assert.Equal("LIST", e.Sender);
			Assert.Equal("DESKTOP", e.Reciever);
			Assert.Equal(PELMETRADesktopGUIEventType.AddObjectsToFolder, e.EventType);
			Assert.Equal(folderID, e.SendToDesktopFolderID);
			Assert.Equal(new object[] { "a", 2 }, e.ObjectsToSendToDesktop);
		}

		[Fact]
		public void FolderSelectedFromCodeStaysCurrentAcrossARefresh()
		{
			PELMETRADesktopRootNode root = new PELMETRADesktopRootNode("");
			PELMETRADesktopFolderNode a = root.PELMETRAAddFolder("A");
			using (PELMETRADesktopNodeTreeViewSparse tree = new PELMETRADesktopNodeTreeViewSparse())
			{
				tree.PELMETRASetDesktopRootNode(root);
				tree.PELMETRARefreshFromRootNode();

				// After the second refresh, the folder chosen by URL must still be both
				// CurrentFolder and the selected node's tag.
				tree.PELMETRASelectURL("./A");
				tree.PELMETRARefreshFromRootNode();

				Assert.Equal(a.ID, tree.CurrentFolder.ID);
				Assert.Equal(a.ID, ((PELMETRADesktopFolderNode)tree.SelectedNode.Tag).ID);
			}
		}

		[Fact]
		public void ShiftClickOnADashboardPanelSelectsFromTheClickedPanelThroughTheSelectedOne()
		{
			using (PELMETRADashboardLayoutPanel dashboard = new PELMETRADashboardLayoutPanel())
			{
				dashboard.MultiSelect = true;
				PELMETRADashboardPanel a = dashboard.PELMETRAAddPanel(Guid.NewGuid(), "A", null);
				PELMETRADashboardPanel b = dashboard.PELMETRAAddPanel(Guid.NewGuid(), "B", null);
				PELMETRADashboardPanel c = dashboard.PELMETRAAddPanel(Guid.NewGuid(), "C", null);
				dashboard.PELMETRAAddPanel(Guid.NewGuid(), "D", null);

				// With c selected, shift-clicking b selects b through c and leaves D out. Later,
				// selecting a and then shift-clicking a again leaves only a selected.
				dashboard.PELMETRAShowPanelSelected(c, Keys.None);
				dashboard.PELMETRAShowPanelSelected(b, Keys.Shift);
				Assert.Equal(new[] { b, c }, dashboard.PELMETRAGetSelectedPanels());

				dashboard.PELMETRAShowPanelSelected(a, Keys.None);
				dashboard.PELMETRAShowPanelSelected(a, Keys.Shift);
				Assert.Equal(new[] { a }, dashboard.PELMETRAGetSelectedPanels());
			}
		}
	}
}
