using System;
using System.Drawing;

namespace CALNETEC.Drawing
{
	/// <summary>
	/// Fill of a grid cell; a solid colour.
	/// </summary>
	[Serializable]
	public class BrushInfo
	{
		private Color _backColor;

		public BrushInfo(Color yBackColor)
		{
			_backColor = yBackColor;
		}

		public Color BackColor
		{
			get { return _backColor; }
		}
	}
}
