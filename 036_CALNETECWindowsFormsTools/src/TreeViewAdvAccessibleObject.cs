/*
 * Exposes a TreeViewAdv and its nodes to accessibility clients through Windows Forms accessible
 * objects. The tree-level object reports the control as an outline whose children are the root's
 * top-level nodes. It passes focus, selection, hit tests and entry navigation on to each node's
 * own accessible object. The node-level object moves between visible nodes, children and parents,
 * turns node flags into accessible states, and handles default-action and select requests by
 * expanding or collapsing the node or by changing the tree's selection. Every member reads the
 * tree's current state when called and keeps no copy of it.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using CALNETEC.Documentation;

namespace CALNETEC.Windows.Forms.Tools
{
	[DocumentationExcludeAttribute]
	public class TreeViewAdvAcessibleObject : Control.ControlAccessibleObject
	{
		/// <summary>
		/// The control that every member of this object queries.
		/// </summary>
		TreeViewAdv tree;

		public TreeViewAdvAcessibleObject(TreeViewAdv tree)
			: base(tree)
		{
			this.tree = tree;
		}

		public override AccessibleRole Role
		{
			get { return AccessibleRole.Outline; }
		}

		public override string Name
		{
			get { return tree.AccessibleName; }
		}

		public override Rectangle Bounds
		{
			// ClientRectangle is in client coordinates, but accessibility clients work in screen
			// coordinates, so it is converted.
			get { return tree.RectangleToScreen(tree.ClientRectangle); }
		}

		public override string Description
		{
			get { return tree.AccessibleDescription; }
		}

		public override string Help
		{
			get { return string.Empty; }
		}

		public override AccessibleObject Parent
		{
			get { return tree.Parent.AccessibilityObject; }
		}

		public override AccessibleStates State
		{
			get { return tree.Visible ? AccessibleStates.None : AccessibleStates.Invisible; }
		}

		public override int GetChildCount()
		{
			// Only the top-level nodes under Root are counted here; deeper nodes are reached
			// through each node's own navigation.
			return tree.Root.Nodes.Count;
		}

		public override AccessibleObject GetChild(int index)
		{
			// An index at or past the count gives null instead of throwing; with 3 top-level
			// nodes, index 3 returns null.
			if (index < GetChildCount())
				return tree.Root.Nodes[index].AccesibleObject;
			else
				return null;
		}

		public override string Value
		{
			get { return tree.Text; }
			set { tree.Text = value; }
		}

		public override AccessibleObject GetFocused()
		{
			// While the control has focus, the focused item reported is the selected node, or the
			// base result if nothing is selected.
			if (tree.Focused)
				return GetSelected();
			else
				return base.GetFocused ();
		}

		public override AccessibleObject GetSelected()
		{
			if (tree.SelectedNode != null)
				return tree.SelectedNode.AccesibleObject;
			else
				return base.GetSelected();
		}
 
		public override AccessibleObject HitTest(int x, int y)
		{
			// The x and y values arrive in screen coordinates and are converted to client
			// coordinates before the node lookup; the base handles points with no node.
			TreeNodeAdv node = tree.GetNodeAtPoint(tree.PointToClient(new Point(x, y)));
			if (node != null)
				return node.AccesibleObject;
			else
				return base.HitTest (x, y);
		}

		public override AccessibleObject Navigate(AccessibleNavigation navdir)
		{
			switch (navdir)
			{
				// All four directions lead from the tree to its first top-level node, the way into
				// the chain of node objects; an empty tree gives null.
				case AccessibleNavigation.Down:
				case AccessibleNavigation.Right:
				case AccessibleNavigation.Next:
				case AccessibleNavigation.FirstChild:
					if (tree.Root.FirstNode != null)
						return tree.Root.FirstNode.AccesibleObject;
					else
						return null;
				default:
					return base.Navigate (navdir);
			}
		}
	}

	[DocumentationExcludeAttribute]
	public class TreeNodeAdvAccessibleObject : AccessibleObject
	{
		/// <summary>
		/// The node that this object describes and acts on.
		/// </summary>
		TreeNodeAdv node;

		public TreeNodeAdvAccessibleObject(TreeNodeAdv node)
		{
			this.node = node;
		}

		public override AccessibleObject Navigate(AccessibleNavigation navdir) 
		{
			switch (navdir)
			{
				// Down and Next both step to the next visible node, so children of collapsed nodes
				// are skipped; Up and Previous do the same in reverse.
				case AccessibleNavigation.Down:
					if (node.NextVisibleNode != null)
						return node.NextVisibleNode.AccesibleObject;
					else
						return null;
				case AccessibleNavigation.FirstChild:
					if (node.FirstNode != null)
						return node.FirstNode.AccesibleObject;
					else
						return null;
				case AccessibleNavigation.LastChild:
					if (node.LastNode != null)
						return node.LastNode.AccesibleObject;
					else
						return null;
				// A top-level node has no parent node, so moving Left from it returns to the
				// tree's accessible object.
				case AccessibleNavigation.Left:
					if (node.Parent != null)
						return node.Parent.AccesibleObject;
					else
						return node.TreeView.AccessibilityObject;
				case AccessibleNavigation.Next:
					if (node.NextVisibleNode != null)
						return node.NextVisibleNode.AccesibleObject;
					else
						return null;
				case AccessibleNavigation.Previous:
					if (node.PrevVisibleNode != null)
						return node.PrevVisibleNode.AccesibleObject;
					else
						return null;
				case AccessibleNavigation.Right:
					if (node.FirstNode != null)
						return node.FirstNode.AccesibleObject;
					else
						return null;
				case AccessibleNavigation.Up:
					if (node.PrevVisibleNode != null)
						return node.PrevVisibleNode.AccesibleObject;
					else
						return null;
				// Any direction not listed above gives null.
				default:
					return null;
			}
		}

		public override void DoDefaultAction() 
		{
			// && binds tighter than ||, so the node toggles if it has children, or if the tree
			// loads on demand and the node has never been expanded; otherwise the node is
			// selected.
			if (node.HasChildren || node.TreeView.LoadOnDemand && !node.ExpandedOnce)
				node.Expanded = !node.Expanded;
			else
				Select(AccessibleSelection.TakeSelection);
		}

		public override void Select(AccessibleSelection flags) 
		{
			// The invisible root node is never focused or selected.
			if (node == node.TreeView.Root)
				return;

			// TakeFocus is checked separately from the selection flags, so one call can both focus
			// the tree and change the selection.
			if ((flags & AccessibleSelection.TakeFocus) != 0)
			{
				if (!node.TreeView.Focused)
					node.TreeView.Focus();
			}

			// Only the first of these flags that is set has any effect, checked in this order;
			// TakeSelection|AddSelection just sets SelectedNode.
			if ((flags & AccessibleSelection.TakeSelection) != 0)
			{
				node.TreeView.SelectedNode = node;
			}
			else if ((flags & AccessibleSelection.ExtendSelection) != 0)
			{
				node.TreeView.ExtendSelectionTo(node);
			}
			else if ((flags & AccessibleSelection.AddSelection) != 0)
			{
				node.TreeView.SelectedNodes.Add(node);
			}
			else if ((flags & AccessibleSelection.RemoveSelection) != 0)
			{
				node.TreeView.SelectedNodes.Remove(node);
			}
		}

		public override AccessibleStates State
		{
			get 
			{
				AccessibleStates states = AccessibleStates.None;

				// A node that is not attached to a tree is reported only as Invisible and
				// Offscreen.
				if (node.TreeView != null)
				{
					if (node.Enabled)
						states |= AccessibleStates.Selectable;
					else
						states |= AccessibleStates.Unavailable;
					
					if (node.Checked)
						states |= AccessibleStates.Checked;

					// Exactly one of Expanded and Collapsed is always set, even on a node with no
					// children.
					if (node.Expanded)
						states |= AccessibleStates.Expanded;
					else
						states |= AccessibleStates.Collapsed;

					// Multi-select modes let clients extend the selection, which matches the
					// ExtendSelection branch in Select.
					if (node.TreeView.SelectionMode != TreeSelectionMode.Single)
						states |= AccessibleStates.ExtSelectable;

					if (node.TreeView.HotTracking)
						states |= AccessibleStates.HotTracked;
					
					if (!node.Visible)
						states |= AccessibleStates.Invisible | AccessibleStates.Offscreen;

					if (node.IsSelected)
						states |= AccessibleStates.Selected;
				}
				else
					states |= AccessibleStates.Invisible | AccessibleStates.Offscreen;

				return states;
			}
		}

		public override AccessibleRole Role
		{
			get { return AccessibleRole.OutlineItem; }
		}

		public override AccessibleObject Parent
		{
			get 
			{ 
				if (node.TreeView != null)
					return node.TreeView.AccessibilityObject;
				else
					return null;
			}
		}

		public override string Name
		{
			get { return node.Text; }
		}

		public override string DefaultAction
		{
			get 
			{ 
				// This uses the same test as DoDefaultAction, so the text matches what that action
				// does; an expanded node with children reports "Collapse".
				if (node.HasChildren || node.TreeView.LoadOnDemand && !node.ExpandedOnce)
				{
					if (node.Expanded)
						return "Collapse";
					else
						return "Expand";
				}
				else
					return "Select";
			}
		}

		public override Rectangle Bounds
		{
			get 
			{ 
				// node.Bounds is converted with the tree's RectangleToScreen, so it is read in the
				// tree's client coordinates.
				if (node.TreeView != null)
					return node.TreeView.RectangleToScreen(node.Bounds);
				else
					return Rectangle.Empty;
			}
		}

		public override string Description
		{
			// Returns the node text, the same value as Name.
			get { return node.Text; }
		}
	}
}
