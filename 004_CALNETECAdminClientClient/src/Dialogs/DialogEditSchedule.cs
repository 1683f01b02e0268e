/*
 * Edits a Schedule in place within one BeginEdit, EndEdit or CancelEdit bracket. Setting Schedule
 * starts the edit and loads name, description and plans into the controls. The action and plan
 * buttons open child dialogs that change the schedule directly, and the dialog's Renaming event is
 * passed on to them. OK writes name and description and ends the edit, while any other way of
 * closing cancels it. Schedule must be set before the dialog is shown, because every button
 * handler uses it.
 */
using System;
using System.Windows.Forms;
using CALNETEC.Environment.Data.Admin.Scheduling20;

namespace CALNETEC.AdminClient.Client.Dialogs
{
	/// <summary>
	/// Bearbeitet einen Schedule: Name, Beschreibung, Aktion (DialogEditScheduleActionArgs) und
	/// Zeitpläne (DialogEditSchedulePlan). Die Änderungen gelten erst mit OK; Abbrechen nimmt sie
	/// zurück.
	/// </summary>
	public class DialogEditSchedule : FormWithCALNETECIcon
	{
		private Label lbName = new Label();
		private TextBox txtName = new TextBox();
		private Label lbDescription = new Label();
		private TextBox txtDescription = new TextBox();
		private Button btAction = new Button();
		private Label lbPlans = new Label();
		private ListBox lbxPlans = new ListBox();
		private Button btNewPlan = new Button();
		private Button btEditPlan = new Button();
		private Button btRemovePlan = new Button();
		private Button btOK = new Button();
		private Button btCancel = new Button();
		/// <summary>
		/// Passed on to the action and plan dialogs.
		/// </summary>
		private AdministrationClient _client;
		/// <summary>
		/// The object edited in place; it is null until the Schedule setter runs.
		/// </summary>
		private Schedule _schedule;

		/// <summary>
		/// Liefert zu einem Namen einen eindeutigen.
		/// </summary>
		public event GetUniqueNameDelegate Renaming;

		public DialogEditSchedule(AdministrationClient yClient)
		{
			_client = yClient;
			this.Text = "Schedule bearbeiten";
			this.ClientSize = new System.Drawing.Size(420, 330);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.StartPosition = FormStartPosition.CenterParent;
			lbName.SetBounds(8, 11, 90, 13);
			lbName.AutoSize = true;
			lbName.Text = "Name:";
			txtName.SetBounds(100, 8, 312, 21);
			lbDescription.SetBounds(8, 41, 90, 13);
			lbDescription.AutoSize = true;
			lbDescription.Text = "Beschreibung:";
			txtDescription.SetBounds(100, 38, 312, 21);
			btAction.SetBounds(100, 68, 120, 23);
			btAction.Text = "Aktion...";
			btAction.Click += btAction_Click;
			lbPlans.SetBounds(8, 101, 90, 13);
			lbPlans.AutoSize = true;
			lbPlans.Text = "Zeitpläne:";
			lbxPlans.SetBounds(100, 98, 312, 160);
			btNewPlan.SetBounds(100, 264, 75, 23);
			btNewPlan.Text = "Neu...";
			btNewPlan.Click += btNewPlan_Click;
			btEditPlan.SetBounds(181, 264, 75, 23);
			btEditPlan.Text = "Bearbeiten...";
			btEditPlan.Click += btEditPlan_Click;
			btRemovePlan.SetBounds(262, 264, 75, 23);
			btRemovePlan.Text = "Löschen";
			btRemovePlan.Click += btRemovePlan_Click;
			btOK.SetBounds(256, 298, 75, 23);
			btOK.Text = "OK";
			// OK uses a Click handler instead of a fixed DialogResult, so the name and description
			// are written and EndEdit runs before the dialog closes. Cancel relies on
			// DialogResult.Cancel, and the edit is then rolled back in OnFormClosed.
			btOK.Click += btOK_Click;
			btCancel.SetBounds(337, 298, 75, 23);
			btCancel.Text = "Abbrechen";
			btCancel.DialogResult = DialogResult.Cancel;
			this.Controls.AddRange(new Control[] { lbName, txtName, lbDescription, txtDescription, btAction, lbPlans, lbxPlans, btNewPlan, btEditPlan, btRemovePlan, btOK, btCancel });
			this.AcceptButton = btOK;
			this.CancelButton = btCancel;
		}

		/// <summary>
		/// Der bearbeitete Schedule; er wird direkt geändert.
		/// </summary>
		public Schedule Schedule
		{
			get { return _schedule; }
			// Each assignment starts a new edit, but the dialog ends only one edit, so the
			// schedule is assigned once per dialog. A null value fails at BeginEdit.
			set
			{
				_schedule = value;
				_schedule.BeginEdit();
				txtName.Text = _schedule.Name;
				txtDescription.Text = _schedule.Description;
				FillPlans();
			}
		}

		/// <summary>
		/// Rebuilds the list from scratch. The items are the plan objects themselves, so the list
		/// shows their ToString text and SelectedItem is the plan.
		/// </summary>
		private void FillPlans()
		{
			lbxPlans.Items.Clear();
			foreach (SchedulePlan plan in _schedule.Plans)
			{
				lbxPlans.Items.Add(plan);
			}
		}

		/// <summary>
		/// Serves as the handler for the child dialogs' Renaming events, so one subscriber on this
		/// dialog covers all of them. With no subscriber, the name comes back unchanged.
		/// </summary>
		private string OnRenaming(string yNewName, Guid yExceptID)
		{
			if (Renaming != null)
			{
				return Renaming(yNewName, yExceptID);
			}
			return yNewName;
		}

		private void btAction_Click(object sender, EventArgs e)
		{
			using (DialogEditScheduleActionArgs dialog = new DialogEditScheduleActionArgs(_client))
			{
				dialog.Renaming += OnRenaming;
				// The child dialog edits the schedule's action arguments directly, and its
				// DialogResult isn't checked here.
				dialog.ArgsHolder = _schedule;
				dialog.ShowDialog(this);
			}
		}

		private void EditPlan(SchedulePlan yPlan)
		{
			using (DialogEditSchedulePlan dialog = new DialogEditSchedulePlan(_client))
			{
				dialog.Renaming += OnRenaming;
				dialog.SetSchedulePlan(yPlan, _schedule);
				// Only a new plan (yPlan null) needs adding on OK; an existing plan was changed in
				// place by the child dialog. The list is refilled in every case so it shows any
				// renamed or changed plans.
				if (dialog.ShowDialog(this) == DialogResult.OK && yPlan == null)
				{
					_schedule.Plans.Add(dialog.SchedPlan);
				}
			}
			FillPlans();
		}

		private void btNewPlan_Click(object sender, EventArgs e)
		{
			EditPlan(null);
		}

		private void btEditPlan_Click(object sender, EventArgs e)
		{
			if (lbxPlans.SelectedItem != null)
			{
				EditPlan((SchedulePlan)lbxPlans.SelectedItem);
			}
		}

		private void btRemovePlan_Click(object sender, EventArgs e)
		{
			if (lbxPlans.SelectedItem != null)
			{
				// Removes the selected plan object from the schedule right away; it is restored
				// only through CancelEdit.
				_schedule.Plans.Remove(lbxPlans.SelectedItem);
				FillPlans();
			}
		}

		private void btOK_Click(object sender, EventArgs e)
		{
			// The typed name passes through Renaming first, so the stored name can differ from
			// what was entered. Both fields are set before EndEdit so they belong to the same
			// edit.
			_schedule.Name = OnRenaming(txtName.Text, _schedule.ID);
			_schedule.Description = txtDescription.Text;
			_schedule.EndEdit();
			this.DialogResult = DialogResult.OK;
		}

		protected override void OnFormClosed(FormClosedEventArgs e)
		{
			// Any close other than through OK, such as Cancel, Esc or the window's close box,
			// calls CancelEdit. The null check covers a dialog closed before a schedule was ever
			// set.
			if (this.DialogResult != DialogResult.OK && _schedule != null)
			{
				_schedule.CancelEdit();
			}
			base.OnFormClosed(e);
		}
	}
}
