using System.Windows.Forms;

namespace CALNETEC.AdminClient.Client.Dialogs
{
	/// <summary>
	/// Ein Dialog, der einen Eintrag aus einer Liste wählen lässt, mit OK und Abbrechen; die Auswahldialoge leiten davon ab.
	/// </summary>
	public class ListSelectDialog : FormWithCALNETECIcon
	{
		private ListBox lbItems = new ListBox();
		private Button btOK = new Button();
		private Button btCancel = new Button();

		public ListSelectDialog(string yText, object[] yItems)
		{
			this.Text = yText;
			this.ClientSize = new System.Drawing.Size(300, 260);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.StartPosition = FormStartPosition.CenterParent;
			lbItems.SetBounds(8, 8, 284, 212);
			lbItems.Items.AddRange(yItems);
			btOK.SetBounds(136, 228, 75, 23);
			btOK.Text = "OK";
			btOK.DialogResult = DialogResult.OK;
			btCancel.SetBounds(217, 228, 75, 23);
			btCancel.Text = "Abbrechen";
			btCancel.DialogResult = DialogResult.Cancel;
			this.Controls.AddRange(new Control[] { lbItems, btOK, btCancel });
			this.AcceptButton = btOK;
			this.CancelButton = btCancel;
		}

		/// <summary>
		/// Der gewählte Eintrag; null, wenn keiner gewählt ist.
		/// </summary>
		protected object SelectedItem
		{
			get { return lbItems.SelectedItem; }
		}
	}
}
