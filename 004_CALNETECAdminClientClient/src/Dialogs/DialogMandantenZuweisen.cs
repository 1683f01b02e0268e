/*
 * Offers the given mandants and core names in two fixed drop-down lists. On OK, it requires both
 * lists to have a selection, then adds the assignment to the configuration object passed in.
 * Cancel leaves that object untouched, and nothing is sent to the server here.
 */
using System.Windows.Forms;
using CALNETEC.Common.Infos;
using CALNETEC.Environment.Data.Configuration.Dynamic;

namespace CALNETEC.AdminClient.Client.Dialogs
{
	/// <summary>
	/// Weist einen Mandanten einem Core zu; die Zuordnung wird bei OK in die übergebene
	/// CoreAdmin-Konfiguration eingetragen.
	/// </summary>
	public class DialogMandantenZuweisen : FormWithCALNETECIcon
	{
		private Label lbMandant = new Label();
		private ComboBox cbMandant = new ComboBox();
		private Label lbCore = new Label();
		private ComboBox cbCore = new ComboBox();
		private Button btOK = new Button();
		private Button btCancel = new Button();
		/// <summary>
		/// Changed only by a successful OK, and only through AddMandantCoreNameAssignment.
		/// </summary>
		private CoreAdminDynamicConfiguration _config;

		public DialogMandantenZuweisen(MandantenInfo[] yMandanten, string[] yCoreNames, CoreAdminDynamicConfiguration yConfig)
		{
			_config = yConfig;
			this.Text = "Mandant einem Core zuweisen";
			this.ClientSize = new System.Drawing.Size(360, 110);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.StartPosition = FormStartPosition.CenterParent;
			lbMandant.SetBounds(8, 11, 70, 13);
			lbMandant.AutoSize = true;
			lbMandant.Text = "Mandant:";
			cbMandant.SetBounds(80, 8, 272, 21);
			// DropDownList forbids typed text, so SelectedItem is always one of the passed objects
			// or null, and the casts in btOK_Click depend on that.
			cbMandant.DropDownStyle = ComboBoxStyle.DropDownList;
			cbMandant.Items.AddRange(yMandanten);
			lbCore.SetBounds(8, 41, 70, 13);
			lbCore.AutoSize = true;
			lbCore.Text = "Core:";
			cbCore.SetBounds(80, 38, 272, 21);
			cbCore.DropDownStyle = ComboBoxStyle.DropDownList;
			cbCore.Items.AddRange(yCoreNames);
			btOK.SetBounds(196, 78, 75, 23);
			btOK.Text = "OK";
			btOK.Click += btOK_Click;
			btCancel.SetBounds(277, 78, 75, 23);
			btCancel.Text = "Abbrechen";
			btCancel.DialogResult = DialogResult.Cancel;
			this.Controls.AddRange(new Control[] { lbMandant, cbMandant, lbCore, cbCore, btOK, btCancel });
			this.AcceptButton = btOK;
			this.CancelButton = btCancel;
		}

		private void btOK_Click(object sender, System.EventArgs e)
		{
			// A missing selection shows a warning, and the dialog stays open because DialogResult
			// isn't set.
			if (cbMandant.SelectedItem == null || cbCore.SelectedItem == null)
			{
				MessageBox.Show(this, "Bitte wählen Sie einen Mandanten und einen Core aus.", "Zuordnung", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}
			// The core is stored by name and the mandant by its ID.
			_config.AddMandantCoreNameAssignment((string)cbCore.SelectedItem, ((MandantenInfo)cbMandant.SelectedItem).ID);
			this.DialogResult = DialogResult.OK;
		}
	}
}
