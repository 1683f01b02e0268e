/*
 * Lists the scheduled actions from the schedule management service as child nodes and creates new
 * schedules through an edit dialog. Name uniqueness is checked against a fresh service fetch on
 * each call; GetUniqueScheduleName builds on that check by appending counters, and the dialog
 * reaches it through the Renaming callback. Adding or removing a schedule marks the node dirty and
 * reruns Refresh, which rebuilds every child node. Errors from the service calls are collected in
 * an ExceptionListener and written to the debug log, not thrown.
 */
using System;
using CALNETEC.Environment.Data.Admin.Scheduling20;
using CALNETEC.ConfigConsole.ConfigConsole;
using CALNETEC.Common.Exceptions;
using CALNETEC.AdminClient.Client.Dialogs;
using CALNETEC.Security.Windows.Forms;

namespace CALNETEC.AdminClient.Client.Nodes
{
    public class SchedulesNode : AdminConsoleNode
    {
        #region Construct/Destruct

        public SchedulesNode(AdministrationClient yClient, string yNodeName, ICurrentCoreAdminConfigProviderNode yCACProvider)
            : base(yClient, yNodeName, yCACProvider)
        {
            base.DetailNodesAreaCaption = "Geplante Aktionen";			// Überschrift im rechten Bereich
            base.ImageIndex = 27;

            SetClean();
            base.Actions.AddNewAction("Neuer Schedule...").OnAction += new PerformConsoleNodesActionDelegate(cnaAddNew_OnAction);
        }

        #endregion

        #region methods
		/// <summary>
		/// Returns false for a duplicate name and also when fetching the schedules throws. A failed
		/// fetch therefore reads as "not unique".
		/// </summary>
		public bool ScheduleNameIsUnique(string yName, Guid yExceptID)
		{
		
			bool bolOK = true;
			ExceptionListener xpl = new ExceptionListener("SchedulesNodeRefresh");
			try
			{
				Schedule[] arSchedules = Client.ScheduleManagementService.GetAllSchedules(Client.ClientSessionId, xpl);
				foreach (Schedule curSchedule in arSchedules)
				{
					// The schedule with ID yExceptID is skipped, so a schedule being renamed does
					// not clash with its own current name.
					if (curSchedule.ID != yExceptID)
					{
						// The comparison ignores case: "Plan" and "plan" count as the same name.
						if (String.Compare(yName, curSchedule.Name, true) == 0)
						{
							bolOK = false;
							break;
						}
					}
				}
			}
			catch (Exception ex)
			{
				xpl.AddExceptionInfo(new ExceptionInfo(ex));
				bolOK = false;
			}
            if (xpl.HasCatchedExceptions)
            {
                CALNETEC.Common.DebugLog.WriteLine(@"Fehler:
{0}"
                    , xpl);
            }
			return bolOK;
		}

		public string GetUniqueScheduleName(string yName, Guid yExceptID)
		{
			string result = yName;
			bool bolOK = false;
			// Tries yName, then yName1, yName2 and so on up to yName99. For example, if
			// "Unbenannt" is taken but "Unbenannt1" is free, the result is "Unbenannt1". If none
			// of the 100 candidates is unique, the last one tried is returned anyway.
			for (int i = 0; ! bolOK && i < 100; i++)
			{
				if (i > 0)
				{
					result = yName + i.ToString();
				}
				bolOK = ScheduleNameIsUnique(result, yExceptID);
			}
			return result;
		}
		#endregion

		#region IConsoleNode Members

		protected override void Refresh()
		{
			base.BeginUpdate();
			ContentNodes.Clear();
			ExceptionListener xpl = new ExceptionListener("SchedulesNodeRefresh");
				// If the fetch fails, the list stays empty after Clear and the error goes only to
				// the debug log.
				try
				{
					Schedule[] arSchedules =
						Client.ScheduleManagementService.GetAllSchedules(Client.ClientSessionId, xpl);
					foreach (Schedule curSchedule in arSchedules)
					{
						SingleScheduleNode node = new SingleScheduleNode(Client, this, curSchedule, base.Cacprovider);
						ContentNodes.Add(node);
					}
				}
				catch (Exception ex)
				{
					xpl.AddExceptionInfo(new ExceptionInfo(ex));
				}
                if (xpl.HasCatchedExceptions)
                {
                    CALNETEC.Common.DebugLog.WriteLine(@"Fehler:
{0}"
                        , xpl);
                }
			base.Refresh();
			base.EndUpdate();
		}

		#endregion

        public void RemoveSchedule(Schedule ySchedule)
        {
            ExceptionListener xpl = new ExceptionListener("cnaScheduleDelete_OnAction");
            // The node refreshes only when the service returns true and no exception was recorded.
            // Otherwise the list stays unchanged and the user sees nothing.
            bool bolOK = Client.ScheduleManagementService.RemoveSchedule(Client.ClientSessionId, ySchedule.ID, xpl);
            if (bolOK && ! xpl.HasCatchedExceptions)
            {
                SetDirty(ConsoleNodeDirtyTypes.NodeInfo);
                this.Refresh();
            }

        }

		private void cnaAddNew_OnAction(object sender, ConsoleNodesPerformActionArgs e)
		{

			string uqName = this.GetUniqueScheduleName("Unbenannt", Guid.Empty);
			// The generated name is checked again, because GetUniqueScheduleName returns its last
			// candidate even when none was unique. If this check fails, no dialog opens.
			if (ScheduleNameIsUnique(uqName, Guid.Empty))
			{
				Schedule newSchedule = new Schedule();
				newSchedule.Name = uqName;
				// BeginEdit runs before the dialog opens, and EndEdit runs only on OK. On cancel,
				// the new schedule is dropped without being saved.
				newSchedule.BeginEdit();
				using (DialogEditSchedule dialog = new DialogEditSchedule(Client))
				{
					dialog.Renaming += new GetUniqueNameDelegate(dialog_Renaming);
					dialog.Schedule = newSchedule;

					if (dialog.ShowDialog(Client.MainForm) == System.Windows.Forms.DialogResult.OK)
					{
						newSchedule.EndEdit();
						ExceptionListener xpl = new ExceptionListener("cnaAddNew_OnAction");
						bool bolOK = Client.ScheduleManagementService.SetSchedule(Client.ClientSessionId, newSchedule, xpl);
						if (bolOK && ! xpl.HasCatchedExceptions)
						{
							SetDirty(ConsoleNodeDirtyTypes.NodeInfo);
							this.Refresh();
						}
						else
						{
							// On a failed save, the listener is handed to the security dialog
							// helper.
							SecurityDialogs.ShowSecurityViolationDialogIfNeeded(Client.MainForm, xpl);
						}
					}
				}
			}
		}

		/// <summary>
		/// Lets the dialog resolve a name clash with the same counter scheme, skipping the schedule
		/// being edited.
		/// </summary>
		private string dialog_Renaming(string yNewName, Guid yExceptID)
		{
			return GetUniqueScheduleName(yNewName, yExceptID);
		}

	}
}
