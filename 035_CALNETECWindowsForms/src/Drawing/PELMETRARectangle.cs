using System;
using System.Drawing;

namespace CALNETEC.Windows.Forms.Drawing {
	/// <summary>
	/// A rectangle as a class, so that drawn areas such as hot spots can derive from it.
	/// </summary>
	[Serializable]
	public class PELMETRARectangle {
		private Rectangle _bounds;
		public PELMETRARectangle(Rectangle yBounds) {
			_bounds = yBounds;
		}
		public Rectangle Bounds { get { return _bounds; } }
	}
}
