using CALNETEC.Common.Infos;

namespace CALNETEC.AdminClient.Client.Dialogs
{
	/// <summary>
	/// Lässt eine der bekannten Anwendungen wählen, für die ein Core angelegt wird.
	/// </summary>
	public class DialogSelectApplicationInfo : ListSelectDialog
	{
		public DialogSelectApplicationInfo() : base("Anwendung auswählen", ApplicationInfo.ListOfApplications)
		{
		}

		/// <summary>
		/// Die gewählte Anwendung; null, wenn keine gewählt ist.
		/// </summary>
		public ApplicationInfo SelectedApplicationInfo
		{
			get { return SelectedItem as ApplicationInfo; }
		}
	}
}
