using CALNETEC.Environment.Data.Configuration.Dynamic;

namespace CALNETEC.AdminClient.Client.Dialogs
{
	/// <summary>
	/// Bearbeitet die Konfiguration eines Remote-Channels direkt am übergebenen Objekt.
	/// </summary>
	public class DialogChannelConfiguration : PropertyGridDialog
	{
		public DialogChannelConfiguration(RemoteChannelDynamicConfiguration yConfig) : base("Channel-Konfiguration")
		{
			EditedObject = yConfig;
		}
	}
}
