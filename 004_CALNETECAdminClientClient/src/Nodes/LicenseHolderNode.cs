/*
 * Lists the licence assignments of one licence holder as child nodes in the admin console and lets
 * the user act on them. The constructor fills the holder's own properties and then calls
 * ReloadContent, which asks the licence management service for the holder's assignments and builds
 * one child node per assignment. Each child keeps its assignment in Tag, and the action handlers
 * read it back from there. The activate and deactivate handlers change the state on the server and
 * then rebuild the whole child list, so the labels shown match the server again.
 */
using System;

using CALNETEC.ConfigConsole.ConfigConsole;

using CALNETEC.AdminClient.Client;
using CALNETEC.AdminClient.Client.Dialogs;
using Environment=CALNETEC.Environment;
using EdvEnv=CALNETEC.Environment;


using CALNETEC;
using CALNETEC.AdminClient.Client.Nodes;
using CALNETEC.AdminClient.Remoting;
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC.Common.Infos;
using CALNETEC.Common.SQL.FileSpace;
using CALNETEC.Common.SQL.Repositories;
using CALNETEC.Environment.Data.Admin.Licensing;
using CALNETEC.Environment.Data.Configuration;
using CALNETEC.Windows.Forms.Dialogs;

namespace CALNETEC.AdminClient.Client.Nodes {
	public class LicenseHolderNode : AdminConsoleNode {

		private LizenzHolder _holder;


		public LicenseHolderNode(AdministrationClient yClient, LizenzHolder yHolder, ICurrentCoreAdminConfigProviderNode yCACProvider)
			: base(yClient, yHolder.Name, yCACProvider) {
			_holder = yHolder;

			DetailNodesAreaCaption = "Lizenz Informationen...";
			ImageIndex = 5;
			DefineActions();
			// The demo start is shown as day.month.year with time, but sorted as a date rather
			// than as text.
			Properties["Demo ab"].Value = string.Format("{0:dd.MM.yyyy HH:mm:ss}", _holder.DemoStart);
			Properties["Demo ab"].SortingType = ContentPropertySortingType.DateTimeSort;
			// The holder is labelled a licence when DataHelpers.IsNeutralBisDatum accepts the demo
			// start date, and a demo otherwise.
			Properties["Typ"].Value = DataHelpers.IsNeutralBisDatum(_holder.DemoStart) ? "Lizenz" : "Demo";
			Properties["ID"].Value = _holder.ID.ToString("D");
			ReloadContent();
		}

		private void DefineActions() {
		}

		/// <summary>
		/// Discards all child nodes and rebuilds them from a fresh server query inside a
		/// BeginUpdate/EndUpdate pair. A null holder, a null array or an empty array all leave the
		/// list empty.
		/// </summary>
		private void ReloadContent() {
			BeginUpdate();
			ContentNodes.Clear();
			if (_holder != null) {

				LizenzAssignment[] lAssi = Client.LicenseManagementService.GetLizenzAssignments(Client.ClientSessionId, _holder.ID);
				if ((lAssi != null) && (lAssi.Length > 0)) {
					foreach (LizenzAssignment LA in lAssi) {

						// The node is added to the collection before its properties and actions
						// are set.
						ConsoleNodeBase N = new ConsoleNodeBase(LA.Item.Name);
						ContentNodes.Add(N);

						N.ImageIndex = 5;

						N.Properties["Anwendung"].Value = LA.Item.AppInfo;
						N.Properties["Lizenztyp"].Value = LA.Item.LizenzTyp;
						N.Properties["Modultyp"].Value = LA.Item.ModulTyp;
						// Only client (Mandant) licences get the login image action, and the
						// kick-out action is added only when the current user is an administrator.
						if (LA.Item.LizenzTyp == LizenzTyp.Mandant) {
							N.Actions.AddNewAction("Anmeldebild ändern...").OnAction += actionSelectImage_OnAction;
							if (Client.CurrentUserIsAdministrator()) {
								N.Actions.AddSeparator();
								N.Actions.AddNewAction("Kick Out").OnAction += actionkickOut_OnAction;
							}
							
						}
						N.Properties["max. User"].Value = LA.MaxUsers;
						N.Properties["max. User"].SortingType = ContentPropertySortingType.NumericSort;
						N.Properties["Gültig ab"].Value = LA.UsageFrom.ToString("G");
						N.Properties["Gültig ab"].SortingType = ContentPropertySortingType.DateTimeSort;
						N.Properties["Gültig bis"].Value = LA.UsageUntil.ToString("G");
						N.Properties["Gültig bis"].SortingType = ContentPropertySortingType.DateTimeSort;
						N.Properties["Parameter"].Value = LA.Parameters;
						N.Properties["Parameter"].SortingType = ContentPropertySortingType.CaseInsensitiveSort;
						// Both actions are added together. Their enabled callbacks ask the server
						// for the current state, so only one of them is enabled at a time.
						if (LA.CanDeactivate) {
							N.Properties["Deaktivierung"].Value = LA.Deactivated ? "nicht aktiv" : "aktiv";
							ConsoleNodeAction aa = N.Actions.AddNewAction("Deaktivieren");
							aa.GetEnabled += actionDeactivate_GetEnabled;
							aa.OnAction += actionDeactivate_OnAction;
							ConsoleNodeAction ab = N.Actions.AddNewAction("Aktivieren");
							ab.GetEnabled += actionActivate_GetEnabled;
							ab.OnAction += actionActivate_OnAction;
						} else {
							N.Properties["Deaktivierung"].Value = "";
						}
						N.Properties["Beschreibung"].Value = LA.Item.Description;
						N.Properties["ID"].Value = LA.ID.ToString();
						// The action handlers get the assignment back through Tag with an "as"
						// cast, and they do nothing when the cast yields null.
						N.Tag = LA;

					}
				}
			}
			EndUpdate();
		}

		/// <summary>
		/// Checks again with the server that the assignment can be deactivated before clearing the
		/// flag (false means active).
		/// </summary>
		private void actionActivate_OnAction(Object sender, ConsoleNodesPerformActionArgs e) {
			LizenzAssignment LAss = e.Node.Tag as LizenzAssignment;
			if ((LAss != null) && (Client.LicenseManagementService.GetLizenzAssignmentCanDeactivate(Client.ClientSessionId, LAss.ID))) {
				Client.LicenseManagementService.SetLizenzAssignmentDeactivationState(Client.ClientSessionId, LAss.ID, false);
				ReloadContent();
			}
		}
		/// <summary>
		/// Enabled only when the assignment can be deactivated and is deactivated now. This costs
		/// two service calls each time the state is queried.
		/// </summary>
		private Boolean actionActivate_GetEnabled(Object sender, ConsoleNodesActionArgs e) {
			LizenzAssignment LAss = e.Node.Tag as LizenzAssignment;
			return (LAss != null) && (Client.LicenseManagementService.GetLizenzAssignmentCanDeactivate(Client.ClientSessionId, LAss.ID)
				&& Client.LicenseManagementService.GetLizenzAssignmentDeactivationState(Client.ClientSessionId, LAss.ID))
				;
		}
		private void actionDeactivate_OnAction(Object sender, ConsoleNodesPerformActionArgs e) {
			LizenzAssignment LAss = e.Node.Tag as LizenzAssignment;
			if ((LAss != null) && (Client.LicenseManagementService.GetLizenzAssignmentCanDeactivate(Client.ClientSessionId, LAss.ID))) {
				Client.LicenseManagementService.SetLizenzAssignmentDeactivationState(Client.ClientSessionId, LAss.ID, true);
				ReloadContent();
			}
		}
		private Boolean actionDeactivate_GetEnabled(Object sender, ConsoleNodesActionArgs e) {
			LizenzAssignment LAss = e.Node.Tag as LizenzAssignment;
			return (LAss != null) && (Client.LicenseManagementService.GetLizenzAssignmentCanDeactivate(Client.ClientSessionId, LAss.ID))
				   && (!Client.LicenseManagementService.GetLizenzAssignmentDeactivationState(Client.ClientSessionId, LAss.ID))
				;
		}


		/// <summary>
		/// The children are rebuilt before the base refresh runs.
		/// </summary>
		protected override void Refresh() {
			ReloadContent();
			base.Refresh();
		}

		private void actionImportLicenses_OnAction(Object sender, ConsoleNodesPerformActionArgs e) {
			if (Client.DoImportLicenses()) {
				ReloadContent();
			}
		}


		private void actionSelectImage_OnAction(Object sender, ConsoleNodesPerformActionArgs e) {
			LizenzAssignment LAss = e.Node.Tag as LizenzAssignment;
			if (LAss != null) {
				Client.ShowImageSelectFormForMandant(LAss.ID, e.Node.DisplayName);
			}
		}
		/// <summary>
		/// Asks for confirmation with a Yes/No dialog. On Yes it sends a kick-out subscription for
		/// this assignment with Guid.Empty as the first argument, a message naming the current user
		/// and workstation, and a time span of 30 seconds.
		/// </summary>
		private void actionkickOut_OnAction(Object sender, ConsoleNodesPerformActionArgs e) {
			LizenzAssignment LAss = e.Node.Tag as LizenzAssignment;
			if (LAss != null) {
				string AreYouSureText = "Wollen Sie wirklich eine globale Kickout-Subscription für diesen Mandanten schießen??\r\nDadurch werden ALLE Sessions dieses Mandanten gekickt !!!";
				if (System.Windows.Forms.MessageBox.Show(Client.MainForm, AreYouSureText, "Alle rauskicken?", System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Stop) == System.Windows.Forms.DialogResult.Yes) {

					string kickOutMessage = string.Format("Der User {0} auf {1} hat Sie soeben hinausgekickt.", Client.UserInfo.Name, Client.WorkstationInfo.Name);
					Client.SendKickoutSubscription(Guid.Empty, LAss.ID, kickOutMessage, TimeSpan.FromSeconds(30));
				}
			}
		}
	}
}
