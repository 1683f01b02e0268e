/*
 * Settings control contract with a name, change flag, holder object, and read and write store
 * calls.
 */
using System;

namespace CALNETEC.Windows.Forms.Settings
{
	public interface IE2KSettingsBaseControl 
	{
		String Name { get; }

		Boolean IsDataChanged { get; }

		PELMETRASettingsHolderObject SettingsHolder { get; set; }

		PELMETRASettingsHolderObject OnPELMETRAGetSettingsHolderObject();

		void ReadFromSettingsStore();
		void WriteToSettingsStore();
	}
}
