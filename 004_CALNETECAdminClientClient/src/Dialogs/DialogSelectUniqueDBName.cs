using System.Windows.Forms;

namespace CALNETEC.AdminClient.Client.Dialogs
{
	/// <summary>
	/// Lässt einen der übergebenen Datenbank-Namen (Unique-Name) wählen.
	/// </summary>
	public class DialogSelectUniqueDBName : FormWithCALNETECIcon
	{
		private ListBox lbDBUniqueNames = new ListBox();
		private Button btOK = new Button();
		private Button btCancel = new Button();

		public DialogSelectUniqueDBName(string[] yDBUniqueNames)
		{
			this.Text = "Datenbank auswählen";
			this.ClientSize = new System.Drawing.Size(300, 260);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.StartPosition = FormStartPosition.CenterParent;
			lbDBUniqueNames.SetBounds(8, 8, 284, 212);
			lbDBUniqueNames.Items.AddRange(yDBUniqueNames);
			btOK.SetBounds(136, 228, 75, 23);
			btOK.Text = "OK";
			btOK.DialogResult = DialogResult.OK;
			btCancel.SetBounds(217, 228, 75, 23);
			btCancel.Text = "Abbrechen";
			btCancel.DialogResult = DialogResult.Cancel;
			this.Controls.AddRange(new Control[] { lbDBUniqueNames, btOK, btCancel });
			this.AcceptButton = btOK;
			this.CancelButton = btCancel;
		}

		/// <summary>
		/// Der gewählte Name; leer, wenn keiner gewählt ist.
		/// </summary>
		public string SelectedDBUniqueName
		{
			get { return lbDBUniqueNames.SelectedItem == null ? string.Empty : (string)lbDBUniqueNames.SelectedItem; }
		}
	}
}
