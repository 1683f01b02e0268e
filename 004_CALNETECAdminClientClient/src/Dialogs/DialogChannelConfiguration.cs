using System.Windows.Forms;
using CALNETEC.Environment.Data.Configuration.Dynamic;

namespace CALNETEC.AdminClient.Client.Dialogs
{
	/// <summary>
	/// Bearbeitet die Konfiguration eines Remote-Channels direkt am übergebenen Objekt.
	/// </summary>
	public class DialogChannelConfiguration : FormWithCALNETECIcon
	{
		private PropertyGrid pgProperties = new PropertyGrid();
		private Button btOK = new Button();
		private Button btCancel = new Button();

		public DialogChannelConfiguration(RemoteChannelDynamicConfiguration yConfig)
		{
			this.Text = "Channel-Konfiguration";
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
			pgProperties.SelectedObject = yConfig;
		}
	}
}
