using CALNETEC.Environment.Data.Admin.Scheduling20;

namespace CALNETEC.AdminClient.Client.Dialogs
{
	/// <summary>
	/// Bearbeitet die Durchführungsparameter einer geplanten Aktion direkt am Objekt; der Aufrufer klammert mit BeginEdit/EndEdit.
	/// </summary>
	public class DialogEditAdvancedScheduleParameters : PropertyGridDialog
	{
		public DialogEditAdvancedScheduleParameters() : base("Erweiterte Parameter")
		{
		}

		public ScheduleActionArgs Parameters
		{
			get { return (ScheduleActionArgs)EditedObject; }
			set { EditedObject = value; }
		}
	}
}
