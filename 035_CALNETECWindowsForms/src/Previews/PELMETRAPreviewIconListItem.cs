/*
 * Holds one icon of a preview icon list: a name, a normal and a mouse-over image key, a tooltip,
 * an image width, the bounds it occupies, and whether the mouse is over it. GetImagePosition works
 * out where an image sits inside given bounds for a chosen alignment. Bounds can only be set
 * inside this assembly, while the other values are open to any caller.
 */
using System;
using System.Drawing;

using CALNETEC.Common;

namespace CALNETEC.Windows.Forms.Previews
{
	[Serializable()]
	public class PELMETRAPreviewIconListItem : PELMETRATaggedObject
	{
		/// <summary>
		/// Passes an empty mouse-over image key to the full constructor.
		/// </summary>
		public PELMETRAPreviewIconListItem(string yName, int yImageWidth, string yImageKeyPath, string yToolTipText) : this(yName, yImageWidth, yImageKeyPath, "", yToolTipText) { }

		private string _name = "";
		// NORMAL
		private string _imageKeyPath = "";
		// OVER
		private string _imageKeyPathMouseOver = "";
		private string _toolTipText = "";

		private int _imageWidth = 20;

		/// <summary>
		/// Written only from inside this assembly through the internal setter of Bounds.
		/// </summary>
		private Rectangle _bounds;
		private bool _isMouseOver;

		public PELMETRAPreviewIconListItem(string yName, int yImageWidth, string yImageKeyPath, string yImageKeyPathMouseOver, string yToolTipText)
		{
			_name = yName;
			_imageWidth = yImageWidth;
			_imageKeyPath = yImageKeyPath;
			_imageKeyPathMouseOver = yImageKeyPathMouseOver;
			_toolTipText = yToolTipText;
		}

		public string Name
		{
			get { return _name; }
			set { _name = value; }
		}

		public string ImageKeyPath
		{
			get { return _imageKeyPath; }
			set { _imageKeyPath = value; }
		}

		public string ImageKeyPathMouseOver
		{
			get { return _imageKeyPathMouseOver; }
			set { _imageKeyPathMouseOver = value; }
		}

		public string ToolTipText
		{
			get { return _toolTipText; }
			set { _toolTipText = value; }
		}

		public Rectangle Bounds
		{
			get { return _bounds; }
			internal set { _bounds = value; }
		}

		public int ImageWidth
		{
			// Reads never go below 20: a stored 12 reads as 20 and a stored 32 reads as 32. The
			// setter keeps the raw value, so a negative width is stored but still reads as 20.
			get { return Math.Max(20, _imageWidth); }
			set { _imageWidth = value; }
		}

		/// <summary>
		/// Returns an offset from the bounds' top-left corner, not a position in parent
		/// coordinates, and uses only its arguments. MiddleCenter and any value not listed fall
		/// through to centering. Example: bounds of 24 by 20 with a 16 by 16 image give (4, 2) when
		/// centered and (8, 4) for BottomRight. An image larger than the bounds gives negative
		/// offsets.
		/// </summary>
		public Point GetImagePosition(Image img, ContentAlignment yImageAlignment, Rectangle yBounds)
		{
			switch (yImageAlignment)
			{
				case ContentAlignment.MiddleLeft:
					return new Point(0, (yBounds.Height - img.Height) / 2);
				case ContentAlignment.MiddleRight:
					return new Point(yBounds.Width - img.Width, (yBounds.Height - img.Height) / 2);
				case ContentAlignment.TopCenter:
					return new Point((yBounds.Width - img.Width) / 2, 0);
				case ContentAlignment.TopLeft:
					return new Point(0, 0);
				case ContentAlignment.TopRight:
					return new Point(yBounds.Width - img.Width, 0);
				case ContentAlignment.BottomCenter:
					return new Point((yBounds.Width - img.Width) / 2, yBounds.Height - img.Height);
				case ContentAlignment.BottomLeft:
					return new Point(0, yBounds.Height - img.Height);
				case ContentAlignment.BottomRight:
					return new Point(yBounds.Width - img.Width, yBounds.Height - img.Height);
			}
			return new Point((yBounds.Width - img.Width) / 2, (yBounds.Height - img.Height) / 2);
		}

		public bool IsMouseOver
		{
			get { return _isMouseOver; }
			set { _isMouseOver = value; }
		}
	}
}
