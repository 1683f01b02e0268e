using System.Windows.Forms;

namespace CALNETEC.AdminClient.Client.Dialogs
{
	/// <summary>
	/// Ein Dialog, der ein Objekt in einem PropertyGrid direkt bearbeitet, mit OK und Abbrechen; die Bearbeitungsdialoge
	/// der Konfigurationsobjekte leiten davon ab.
	/// </summary>
	public class PropertyGridDialog : FormWithCALNETECIcon
	{
		private PropertyGrid pgProperties = new PropertyGrid();
		private Button btOK = new Button();
		private Button btCancel = new Button();

		public PropertyGridDialog(string yText)
		{
			this.Text = yText;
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

		/// <summary>
		/// Das bearbeitete Objekt
		/// </summary>
		protected object EditedObject
		{
			get { return pgProperties.SelectedObject; }
			set { pgProperties.SelectedObject = value; }
		}
	}
}
