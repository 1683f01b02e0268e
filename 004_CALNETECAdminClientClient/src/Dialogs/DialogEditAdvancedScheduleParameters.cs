using System.Windows.Forms;
using CALNETEC.Environment.Data.Admin.Scheduling20;

namespace CALNETEC.AdminClient.Client.Dialogs
{
	/// <summary>
	/// Bearbeitet die Durchführungsparameter einer geplanten Aktion direkt am Objekt; der Aufrufer klammert mit BeginEdit/EndEdit.
	/// </summary>
	public class DialogEditAdvancedScheduleParameters : FormWithCALNETECIcon
	{
		private PropertyGrid pgProperties = new PropertyGrid();
		private Button btOK = new Button();
		private Button btCancel = new Button();

		public DialogEditAdvancedScheduleParameters()
		{
			this.Text = "Erweiterte Parameter";
			this.ClientSize = new System.Drawing.Size(400, 400);
			this.StartPosition = FormStartPosition.CenterParent;
			pgProperties.SetBounds(8, 8, 384, 352);
			pgProperties.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			btOK.SetBounds(236, 368, 75, 23);
			btOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			btOK.Text = "OK";
			btOK.DialogResult = DialogResult.OK;
			btCancel.SetBounds(317, 368, 75, 23);
			btCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			btCancel.Text = "Abbrechen";
			btCancel.DialogResult = DialogResult.Cancel;
			this.Controls.AddRange(new Control[] { pgProperties, btOK, btCancel });
			this.AcceptButton = btOK;
			this.CancelButton = btCancel;
		}

		public ScheduleActionArgs Parameters
		{
			get { return (ScheduleActionArgs)pgProperties.SelectedObject; }
			set { pgProperties.SelectedObject = value; }
		}
	}
}
