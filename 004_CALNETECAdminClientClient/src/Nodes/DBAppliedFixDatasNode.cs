/*
 * Lists the fix data packages applied to one database, named by its unique name, and lets the user
 * apply further known packages to it. The constructor only sets up actions; contents are loaded by
 * Refresh, the refresh action, the "Nur neue anzeigen" toggle, or after a successful apply. In the
 * toggled mode, only the highest-version package per partition is shown, sorted by partition name.
 * Otherwise every applied package is listed in the order the service returns them.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using CALNETEC.Common;
using CALNETEC.Environment.Data;
using CALNETEC.ConfigConsole.ConfigConsole;
using CALNETEC.AdminClient.Client.Dialogs;
using CALNETEC.Common.Busy;
using CALNETEC.Environment.Data.FixData;
using CALNETEC.AdminClient.Remoting;

namespace CALNETEC.AdminClient.Client.Nodes
{
	/// <summary>
	/// Summary description for DBAppliedFixDatasNode.
	/// </summary>
	public class DBAppliedFixDatasNode : AdminConsoleNode
	{
		/// <summary>
		/// False shows every applied package; true shows one per partition. The menu action flips
		/// it and reports it as its check state.
		/// </summary>
		private bool _onlyNewest = false;
		/// <summary>
		/// Unique database name used for every fix data package query and apply call.
		/// </summary>
		private String _dbUniqueName = String.Empty;

		public DBAppliedFixDatasNode(AdministrationClient yClient, String yDBUniqueName, String yNodeName, ICurrentCoreAdminConfigProviderNode yCACProvider)
			: base(yClient, yNodeName, yCACProvider)
		{
			base.ImageIndex = 11;
			
			this._dbUniqueName = yDBUniqueName;

			base.DetailNodesAreaCaption = "Applizierte FDPs in Datenbank " + yDBUniqueName;

			this.DefineActions();
		}

		#region Methoden
		private void DefineActions()
		{
			ConsoleNodeAction actionNew = new ConsoleNodeAction("Neu...");
			base.Actions.Add(actionNew);
			
			ConsoleNodeAction actionNewRegistryEntry = new ConsoleNodeAction("Bekanntes FDP auf DB applizieren...");
			actionNew.SubActions.Add(actionNewRegistryEntry);
			actionNewRegistryEntry.OnAction += new PerformConsoleNodesActionDelegate(this.actionApplyKFDP_OnAction);

                         
			ConsoleNodeAction actionShowOnlyNew = this.Actions.AddNewAction("Nur neue anzeigen");
			actionShowOnlyNew.GetChecked += new ConsoleNodesActionGetAbilityDelegate(actionShowOnlyNew_GetChecked);
			actionShowOnlyNew.OnAction += new PerformConsoleNodesActionDelegate(actionShowOnlyNew_OnAction);



			ConsoleNodeAction actionRefresh = new ConsoleNodeAction("Aktualisieren");
			actionRefresh.ShortCut = Shortcut.F5;
			base.Actions.Add(actionRefresh);
			actionRefresh.OnAction += new PerformConsoleNodesActionDelegate(actionRefresh_OnAction);
		}


		private void ReloadContentNodes()
		{
			// Marks the node as populated before loading.
			this.Filled = true;
			this.BeginUpdate();

			ContentNodes.Clear();

			AppliedFixDataPackInfoCollection aFDPs = this.Client.FixDataPackageManagement
				.GetAppliedFDPsForDB(this._dbUniqueName, this.Client.ClientSessionId);

			if (this._onlyNewest)
			{
				// Keys on the upper-cased partition name, so names that differ only in case share
				// one entry. A package replaces the stored one only if its Version compares
				// strictly greater. For two packages with equal versions, the first one seen is
				// kept.
				Hashtable htDBsToNewestFDP = new Hashtable();
				foreach (AppliedFixDataPackInfo aAppliedFDP in aFDPs)
				{
					String aDBName = aAppliedFDP.PartitionName.Name.ToUpper();
					AppliedFixDataPackInfo aStoredFDP = htDBsToNewestFDP[aDBName] as AppliedFixDataPackInfo;

					if (aStoredFDP == null
						|| aStoredFDP.Version.CompareTo(aAppliedFDP.Version) < 0)
					{
						htDBsToNewestFDP[aDBName] = aAppliedFDP;
					}
				}

				// Keys are sorted, so nodes appear in ascending order of the upper-cased partition
				// name.
				ArrayList aFDPList = new ArrayList(htDBsToNewestFDP.Keys);
				aFDPList.Sort();
				foreach (string aDBName in aFDPList)
				{
					AppliedFixDataPackInfo aStoredFDP = htDBsToNewestFDP[aDBName] as AppliedFixDataPackInfo;
					if (aStoredFDP != null)
					{
						// The node shows the partition name in its original case, not the
						// upper-cased key.
						SingleAFDPNode aNode = new SingleAFDPNode(this.Client, aStoredFDP, aStoredFDP.PartitionName.Name, this);
						ContentNodes.Add(aNode);
					}
				}
			}
			else
			{
				foreach (AppliedFixDataPackInfo aAppliedFDP in aFDPs)
				{
					SingleAFDPNode aNode = new SingleAFDPNode(this.Client, aAppliedFDP, aAppliedFDP.PartitionName.Name, this);
					ContentNodes.Add(aNode);
				}
			}

			this.EndUpdate();
		}

		#endregion

		#region Actions
		private void actionApplyKFDP_OnAction(object sender, ConsoleNodesPerformActionArgs e)
		{
			// The list is emptied before the dialog opens. It is rebuilt only on the success path
			// below or by a later refresh.
			ContentNodes.Clear();

			PunctatedFixDataPartitionName aPartitionName = new PunctatedFixDataPartitionName();
			// The dialog is filled with the packages the service reports as needed for this
			// database. The using block disposes it afterwards.
			using (DialogApplyFixDataPackage aDialog = new DialogApplyFixDataPackage(this.Client.FixDataPackageManagement.GetNeededFixDataPackagesForDB(this._dbUniqueName, String.Empty, aPartitionName, this.Client.ClientSessionId)))
			{
				if (aDialog.ShowDialog() == DialogResult.OK)
				{
					// OK with nothing selected applies nothing.
					if (aDialog.SelectedKnownFixDataPackages.Count > 0)
					{
						BusyForm.ShowForm(String.Format("Bitte warten! Die ausgewälten FixDatenPackages werden auf die DB {0} appliziert", this._dbUniqueName));
						// On a false result the busy form is hidden first, so the error box is not
						// covered.
						if (!this.Client.FixDataPackageManagement.ApplyFixDataPackageForDB(this._dbUniqueName, aDialog.SelectedKnownFixDataPackages, this.Client.ClientSessionId))
						{
							BusyForm.HideForm();
							MessageBox.Show("Das Einspielen der selektierten FixDatenPackages war NICHT erfolgreich!", "Fehler beim Applizieren der Fix Daten...", MessageBoxButtons.OK, MessageBoxIcon.Error);
						}
						else
						{
							// Aktualisieren
							this.ReloadContentNodes();
							BusyForm.HideForm();
						}
					}
				}
			}
		}

		private void actionRefresh_OnAction(object sender, ConsoleNodesPerformActionArgs e)
		{
			ReloadContentNodes();
		}

		/// <summary>
		/// Shows the action as checked while the newest-only mode is on.
		/// </summary>
		private bool actionShowOnlyNew_GetChecked(object sender, ConsoleNodesActionArgs e)
		{
			return this._onlyNewest;
		}

		private void actionShowOnlyNew_OnAction(object sender, ConsoleNodesPerformActionArgs e)
		{
			// Flips the mode and reloads at once, so the list always matches the check state.
			this._onlyNewest = !this._onlyNewest;
			this.ReloadContentNodes();
		}
		#endregion

		/// <summary>
		/// ReloadContentNodes runs its own BeginUpdate/EndUpdate inside this outer pair, so the
		/// base refresh also happens within one update bracket.
		/// </summary>
		protected override void Refresh()
		{
			base.BeginUpdate();

			this.ReloadContentNodes();
			
			base.Refresh();
			base.EndUpdate();
		}

	}
}
