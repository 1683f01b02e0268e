/*
 * Models an element drawn inside a node's row, such as a check box or option button. Each part
 * stores its size and its horizontal offset from the node's left edge, and works out its bounds
 * from the node's current position. Subclasses add a node-style condition to whether the part is
 * visible.
 */
using System.Drawing;

namespace CALNETEC.Windows.Forms.Tools
{
	public class TreeNodeAdvPart
	{
		TreeNodeAdv node;
		/// <summary>
		/// Horizontal offset added to NodeX to place the part inside the row.
		/// </summary>
		internal int xIndentFromNodeLeft;

		private Size size;

		private bool visible = true;

		internal TreeNodeAdvPart(TreeNodeAdv node)
		{
			this.node = node;
		}

		protected TreeNodeAdv Node
		{
			get { return node; }
		}

		private Rectangle GetBounds()
		{
			// Returns empty if the part is hidden, has no node, or the node has no layout bounds
			// yet.
			if (!visible || node == null || node.Bounds == Rectangle.Empty)
				return Rectangle.Empty;
			else
			{
				int x = node.NodeX + xIndentFromNodeLeft;
				// This centres the part vertically in the row: Top 100, row height 20, part height
				// 12 gives y = 100 + 4 = 104.
				int y = node.Bounds.Top + (node.Bounds.Height - Size.Height) / 2;
				return new Rectangle(new Point(x, y), Size);
			}
		}

		public Rectangle Bounds
		{
			get { return GetBounds(); }
		}

		public Size Size
		{
			get { return size; }
			set { size = value; }
		}

		public int Height
		{
			get { return size.Height; }
			set { size.Height = value; }
		}

		public int Width
		{
			get { return size.Width; }
			set { size.Width = value; }
		}

		public Point Location
		{
			get { return GetBounds().Location; }
		}

		public virtual bool Visible
		{
			// The part shows only while both its own flag and its node are visible; the setter
			// changes only the part's own flag.
			get { return visible && node.Visible; }
			set { visible = value; }
		}
	}

	class CheckBoxPart : TreeNodeAdvPart
	{
        internal CheckBoxPart(TreeNodeAdv node)
			:base(node)
		{}

		public override bool Visible
		{
			// The node's style must also have ShowCheckBox turned on.
			get { return base.Visible && Node.NodeStyle.ShowCheckBox; }
			set { base.Visible = value; }
		}
	}

	class OptionButtonPart : TreeNodeAdvPart
	{
        internal OptionButtonPart(TreeNodeAdv node)
			:base(node)
		{}

		public override bool Visible
		{
			// The node's style must also have ShowOptionButton turned on.
			get { return base.Visible && Node.NodeStyle.ShowOptionButton; }
			set { base.Visible = value; }
		}
	}
}
