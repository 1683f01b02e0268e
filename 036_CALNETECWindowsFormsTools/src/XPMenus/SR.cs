using System;
using System.Resources;

namespace CALNETEC.Windows.Forms.Tools.XPMenus
{
	/// <summary>
	/// The texts of the menus, read by name from the string resources of this assembly. Where the
	/// string table is not part of the build, or lacks the name, the name stands for the text.
	/// </summary>
	internal class SR
	{
		private static ResourceManager resources = new ResourceManager(typeof(SR).FullName, typeof(SR).Assembly);

		private SR()
		{
		}

		public static string GetString(string name)
		{
			string text = null;
			try
			{
				text = resources.GetString(name);
			}
			catch(MissingManifestResourceException)
			{
			}
			return text != null ? text : name;
		}
	}
}
