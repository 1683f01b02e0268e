using CALNETEC.Environment.Data.Configuration.Dynamic;

namespace CALNETEC.AdminClient.Client.Dialogs
{
	/// <summary>
	/// Bearbeitet die Konfiguration eines Core-Moduls direkt am übergebenen Objekt.
	/// </summary>
	public class DialogCoreModulProperties : PropertyGridDialog
	{
		public DialogCoreModulProperties(CoreModuleConfiguration yConfig) : base("Modul-Konfiguration")
		{
			EditedObject = yConfig;
		}
	}
}
