namespace CALNETEC.Windows.Forms.Tools.XPMenus
{
	using System.Drawing;
	using System.Windows.Forms;
	using CALNETEC.Documentation;

	/// <summary>
	/// Provides data for drawing a toolbar item.
	/// </summary>
	[DocumentationExclude]
	public class DrawToolbarItemEventArgs : DrawItemEventArgs
	{
		/// <summary>
		/// Draw the default background
		/// </summary>
		[DocumentationExclude]
		internal DrawDefaultBackground defaultDrawBackground;
		
		/// <summary>
		/// Draw the default borders
		/// </summary>
		[DocumentationExclude]
		internal DrawDefaultBorders defaultDrawBorders;
		
		/// <summary>
		/// Draw the default interior
		/// </summary>
		[DocumentationExclude]
		internal DrawDefaultInterior defaultDrawInterior;

		private Rectangle rectInterior;
		private bool mousedown = false;
		private bool dropdown = false;
		private Color bgColor2 = Color.Empty;
		
		/// <summary>
		/// Construct an instance of DrawToolbarItemEventArgs
		/// </summary>
		public DrawToolbarItemEventArgs(Graphics g, bool mouseDown, bool dropdown, Font font, Rectangle bounds, int index, DrawItemState state, Color foreColor, Color backColor, Color backColor2, Rectangle boundsInterior, DrawDefaultBackground defaultDrawBackground, DrawDefaultBorders defaultDrawBorders, DrawDefaultInterior defaultDrawInterior) : base (g, font, bounds, index, state, foreColor, backColor)
		{
			this.defaultDrawBackground = defaultDrawBackground;
			this.defaultDrawBorders = defaultDrawBorders;
			this.defaultDrawInterior = defaultDrawInterior;
			// Only the interior bounds and the second back color are kept here; the rest of the
			// drawing values go to the base DrawItemEventArgs.
			this.rectInterior = boundsInterior;
			this.mousedown = mouseDown;
			this.dropdown = dropdown;
			this.bgColor2 = backColor2;
		}

		/// <summary>
		/// The bounds of the interior of the item
		/// </summary>
		public Rectangle BoundsInterior
		{
			get
			{
				return rectInterior;
			}
		}

		/// <summary>
		/// The second back color
		/// </summary>
		public Color BackColor2
		{
			get
			{
				return bgColor2;
			}
		}

		/// <summary>
		/// Whether the mouse is down on the item
		/// </summary>
		public bool MouseDown
		{
			get
			{
				return mousedown;
			}
		}

		/// <summary>
		/// Whether the dropdown portion of the item
		/// is clicked
		/// </summary>
		public bool DropDown
		{
			get
			{
				return dropdown;
			}
		}

		/// <summary>
		/// Draw the default background
		/// </summary>
		public override void DrawBackground()
		{
			// Each default step may be null, in which case calling it draws nothing. Background
			// and borders are always drawn with useThemes set to true.
			if (defaultDrawBackground != null)
				defaultDrawBackground (this, true);
		}

		/// <summary>
		/// Draw the default borders
		/// </summary>
		public void DrawBorders()
		{
			if (defaultDrawBorders != null)
				defaultDrawBorders (this, true);
		}

		/// <summary>
		/// Draw the default interior
		/// </summary>
		public void DrawInterior()
		{
			// The interior step takes no themes flag, unlike the other two.
			if (defaultDrawInterior != null)
				defaultDrawInterior (this);
		}

		/// <summary>
		/// These are the signatures of the default drawing steps handed in by the item's owner and
		/// run by DrawBackground, DrawBorders and DrawInterior.
		/// </summary>
		public delegate void DrawDefaultBackground (DrawToolbarItemEventArgs drawItemInfo, bool useThemes);
		public delegate void DrawDefaultBorders (DrawToolbarItemEventArgs drawItemInfo, bool useThemes);
		public delegate void DrawDefaultInterior (DrawToolbarItemEventArgs drawItemInfo);
	}
}
