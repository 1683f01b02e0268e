using CALNETEC.Windows.Forms.Settings;
using System;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms.SideBars
{
	/// <summary>
	/// Holds the settings of a side bar group control and reads and writes them
	/// from and to the settings store.
	/// </summary>
	/// 
	[Serializable()]
	public class PELMETRASideBarGroupControlInfoHolder
	{
		private PELMETRASettingsHolder _settingsHolder;

		public PELMETRASettingsHolder PELMETRASettings
		{
			get
			{
				return _settingsHolder;
			}
		}

		public void SetInfoNodeScopeAndPath(PELMETRAInfoScopeType yScopeTyp, string yObjectKeyPath)
		{
			// Scope and path are set only once; later calls with other values are ignored.
			if (_settingsHolder == null)
			{
				_settingsHolder = new PELMETRASettingsHolder();
				_settingsHolder.SetInfoNodeScopeAndPath(yScopeTyp, yObjectKeyPath);
			}
		}
		public void ReadFromSettingsStore()
		{
			// An empty key name means no store location, so read and write do nothing.
			if (_settingsHolder != null && _settingsHolder.ObjectKeyName != "")
			{
				E2KGUIManager.SettingsStore.Manager.PELMETRAReadSettingsHolder(_settingsHolder);
			}
		}
		public void WriteToSettingsStore()
		{
			if (_settingsHolder != null && _settingsHolder.ObjectKeyName != "")
			{
				E2KGUIManager.SettingsStore.Manager.PELMETRAWriteSettingsHolder(_settingsHolder);
			}
		}

	}
}
