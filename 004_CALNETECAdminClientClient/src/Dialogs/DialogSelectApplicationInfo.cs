using System.Windows.Forms;
using CALNETEC.Common.Infos;

namespace CALNETEC.AdminClient.Client.Dialogs
{
	/// <summary>
	/// Lässt eine der bekannten Anwendungen wählen, für die ein Core angelegt wird.
	/// </summary>
	public class DialogSelectApplicationInfo : FormWithCALNETECIcon
	{
		private ListBox lbApplications = new ListBox();
		private Button btOK = new Button();
		private Button btCancel = new Button();

		public DialogSelectApplicationInfo()
		{
			this.Text = "Anwendung auswählen";
			this.ClientSize = new System.Drawing.Size(300, 260);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.StartPosition = FormStartPosition.CenterParent;
			lbApplications.SetBounds(8, 8, 284, 212);
			lbApplications.Items.AddRange(ApplicationInfo.ListOfApplications);
			btOK.SetBounds(136, 228, 75, 23);
			btOK.Text = "OK";
			btOK.DialogResult = DialogResult.OK;
			btCancel.SetBounds(217, 228, 75, 23);
			btCancel.Text = "Abbrechen";
			btCancel.DialogResult = DialogResult.Cancel;
			this.Controls.AddRange(new Control[] { lbApplications, btOK, btCancel });
			this.AcceptButton = btOK;
			this.CancelButton = btCancel;
		}

		/// <summary>
		/// Die gewählte Anwendung; null, wenn keine gewählt ist.
		/// </summary>
		public ApplicationInfo SelectedApplicationInfo
		{
			get { return lbApplications.SelectedItem as ApplicationInfo; }
		}
	}
}
