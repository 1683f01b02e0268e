using CALNETEC.Windows.Forms.Settings;

namespace CALNETEC.Windows.Forms
{
	/// <summary>
	/// A control that keeps part of its state in the settings holder of its form: it registers
	/// its values with their defaults, reads them back and writes them.
	/// </summary>
	public interface IE2KFormSettingsConsumer
	{
		void RegisterFormSettings(PELMETRASettingsHolder ySettings);
		void ReadFormSettings(PELMETRASettingsHolder ySettings);
		void WriteFormSettings(PELMETRASettingsHolder ySettings);
	}
}
