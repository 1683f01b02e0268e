/*
 * A plain GroupBox with a toolbox bitmap and two read-only properties hidden from the property
 * grid: UseTheme, marked obsolete, always returns false, and TextColor always returns black.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms 
{
	/// <summary>
	/// Summary description for XPGroupBox.
	/// </summary>
	[ToolboxBitmap(typeof(XPGroupBox), "ToolboxBitmaps.XPGroupBox.bmp")] 
	public class XPGroupBox : System.Windows.Forms.GroupBox
	{
		public XPGroupBox()
		{
		}

		[Obsolete("XPGroupBox ist nun nativ!! Gibt hier immer false zurück!!")]
		[System.ComponentModel.Browsable(false)]
		public bool UseTheme
		{
			get{ return false;}
		}

		[System.ComponentModel.Browsable(false)]
		public System.Drawing.Color TextColor 
		{
			get 
			{
				return Color.Black;
			}
		}
	}
}
