using System.ComponentModel;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms
{
	/// <summary>
	/// A control that can draw itself with the themes of Windows; ThemesEnabled switches this on.
	/// </summary>
	public class ThemedControl : Control
	{
		private bool themesEnabled = false;

		public ThemedControl()
		{
		}

		[DefaultValue(false)]
		public bool ThemesEnabled
		{
			get { return themesEnabled; }
			set
			{
				if(themesEnabled != value)
				{
					themesEnabled = value;
					Invalidate(true);
				}
			}
		}
	}
}
