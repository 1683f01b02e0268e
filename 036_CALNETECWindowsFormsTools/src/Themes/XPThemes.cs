using System;
using CALNETEC.Runtime.InteropServices;

namespace CALNETEC.Windows.Forms
{
	/// <summary>
	/// Whether controls can be drawn with the visual styles (themes) of Windows.
	/// </summary>
	public class XPThemes
	{
		private XPThemes()
		{
		}

		/// <summary>
		/// Windows XP or later, the first Windows with themes.
		/// </summary>
		public static bool IsThemedOS
		{
			get
			{
				OperatingSystem os = Environment.OSVersion;
				return os.Platform == PlatformID.Win32NT && os.Version >= new Version(5, 1);
			}
		}

		/// <summary>
		/// Whether the application draws with themes; false where the OS has none.
		/// </summary>
		public static bool IsAppThemed
		{
			get { return IsThemedOS && NativeMethods.IsAppThemed(); }
		}

		/// <summary>
		/// Whether the user has a theme switched on; false where the OS has none.
		/// </summary>
		public static bool IsThemeActive
		{
			get { return IsThemedOS && NativeMethods.IsThemeActive(); }
		}
	}
}
