using CALNETEC.Common.Settings;

namespace CALNETEC.Windows.Forms
{
	/// <summary>
	/// Rules of the setting scopes.
	/// </summary>
	public static class SettingInheritage
	{
		/// <summary>
		/// True when the scope is one of the valid scopes; each scope has the value of its bit in
		/// SettingInheritageValidScope, so Undefined is never valid.
		/// </summary>
		public static bool IsValidScope(SettingInheritageValidScope yValidScopes, SettingInheritageScope yScope)
		{
			return ((int)yValidScopes & (int)yScope) != 0;
		}
	}
}
