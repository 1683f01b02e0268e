namespace CALNETEC.Windows.Forms.Settings
{
	/// <summary>
	/// Settings store of the GUI (<see cref="E2KGUIManager.SettingsStore"/>): settings holders are read and
	/// written through its <see cref="Manager"/>, which the application may replace by one with a backend.
	/// </summary>
	public class PELMETRASettingsStore : IE2KSettingsStore
	{
		private PELMETRASettingsStoreManager _manager = new PELMETRASettingsStoreManager();

		public PELMETRASettingsStoreManager Manager
		{
			get { return _manager; }
			set { _manager = value; }
		}

		public void ClearSettingsCache ()
		{
			_manager.PELMETRAClearSettingsCache();
		}
	}
}
