namespace CALNETEC.AdminClient.Client.Dialogs
{
	/// <summary>
	/// Lässt einen der übergebenen Datenbank-Namen (Unique-Name) wählen.
	/// </summary>
	public class DialogSelectUniqueDBName : ListSelectDialog
	{
		public DialogSelectUniqueDBName(string[] yDBUniqueNames) : base("Datenbank auswählen", yDBUniqueNames)
		{
		}

		/// <summary>
		/// Der gewählte Name; leer, wenn keiner gewählt ist.
		/// </summary>
		public string SelectedDBUniqueName
		{
			get { return SelectedItem == null ? string.Empty : (string)SelectedItem; }
		}
	}
}
