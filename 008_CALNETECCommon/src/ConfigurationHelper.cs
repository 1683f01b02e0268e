namespace CALNETEC.Common
{
	/// <summary>
	/// static class that may be used to access the own 
	/// app.config-file that has been copied to the debug-directory 
	/// to access the config-file while developing a DLL.
	/// </summary>
	public static class ConfigurationHelper
	{
		/// <summary>
		/// Tries to copy the LastUserConfig 
		/// from current to debug-directory.
		/// </summary>
		public static void EnsureCopiedLastUserConfig()
		{
			// Only forwards the call; the copying itself happens in DataHelpers.
			DataHelpers.EnsureCopiedLastUserConfig();
		}
	}
}
