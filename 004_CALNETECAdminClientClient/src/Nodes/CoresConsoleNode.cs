/*
 * Keeps one child node per core name reported by the core admin configuration service. It also
 * lets the user create a core from an application template, or an empty core with a generated free
 * name. Content nodes are the sub nodes themselves, so the detail list and the tree show the same
 * children. ReloadCoreNodes synchronises the children with the server: it adds nodes for new
 * names, drops nodes whose display name is no longer reported, and leaves the rest in place. Both
 * creation actions end in a reload, and any node can request one by sending the RefreshCores
 * message.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using CALNETEC.Common;
using CALNETEC.Common.Busy;
using CALNETEC.ConfigConsole.ConfigConsole;
using CALNETEC.Environment.Data.Configuration.Dynamic;
using CALNETEC.AdminClient.Client.Dialogs;



namespace CALNETEC.AdminClient.Client.Nodes
{
	/// <summary>
	/// Summary description for CoresConsoleNode.
	/// </summary>
	public class CoresConsoleNode : AdminConsoleNode
	{
		public CoresConsoleNode(AdministrationClient yClient, string yCoresNodeName, ICurrentCoreAdminConfigProviderNode yCACProvider)
			: base(yClient, yCoresNodeName, yCACProvider)
		{
			DetailNodesAreaCaption = "Auflistung aller Core-Konfigurationen";
			base.DetailNodesAreaCaption = "Definierte Cores";
			base.ImageIndex = 3;
			
			this.DefineActions();
			ReloadCoreNodes();
			// ReloadCoreNodes marks the node dirty, so the freshly built node is reset to clean
			// here.
			base.SetClean();
		}

		/// <summary>
		/// Content and tree children are the same collection, so changes to ContentNodes change the
		/// tree.
		/// </summary>
		public override ConsoleNodeCollection ContentNodes
		{
			get { return SubNodes; }
		}

		private void DefineActions()
		{
			ConsoleNodeAction actionNew = this.Actions.AddNewAction("Neu");
			actionNew.SubActions.AddNewAction("Core (aus Vorlage)").OnAction += new PerformConsoleNodesActionDelegate(actionNewCoreFromTemplate_OnAction);
			actionNew.SubActions.AddNewAction("Core (benutzerdefiniert)").OnAction += new PerformConsoleNodesActionDelegate(actionNewCustomCore_OnAction);


			ConsoleNodeAction actionRefresh = this.Actions.AddNewAction("Aktualisieren");
			actionRefresh.ShortCut = Shortcut.F5;
			actionRefresh.OnAction += new PerformConsoleNodesActionDelegate(actionAktualisieren_OnAction);
		}

		#region Schritt 1 Methoden
		// Schritt 1 : Ermittele die CoreNames und füge entsprechende Nodes hinzu

		#region Node-Neuausrichtung_Methoden

		private void ReloadCoreNodes()
		{
			this.BeginUpdate();

			String[] aCoreNames = this.Client.CoreAdminConfigurationService.GetAllCoreNames(this.Client.ClientSessionId);
			ArrayList aNodesToRemove = new ArrayList();
			
			foreach (String aCoreName in aCoreNames)
			{
				// Compares the server name with the DisplayName of the existing sub nodes, so
				// existing core nodes are kept rather than recreated.
				if (StringHelpers.Contains(aCoreName, SubNodes, false, "DisplayName") == false)
				{
					SingleCoreConsoleNode aNewNode = new SingleCoreConsoleNode(this.Client, aCoreName, this);
					SubNodes.Add(aNewNode);
				}
			}


			// Stale nodes are only collected here and removed in a second loop, because removing
			// from SubNodes while enumerating it would break the foreach.
			foreach (ConsoleNodeBase aContentNode in SubNodes)
			{
				if (StringHelpers.Contains(aContentNode.DisplayName, aCoreNames) == false)
				{
					aNodesToRemove.Add(aContentNode);
				}
			}


			foreach (ConsoleNodeBase aNodeToRemove in aNodesToRemove)
			{
				SubNodes.Remove(aNodeToRemove);
			}

			// Marks the sub nodes dirty on every reload, even when nothing was added or removed.
			SetDirty(CALNETEC.ConfigConsole.ConfigConsole.ConsoleNodeDirtyTypes.SubNodes);
			this.EndUpdate();
		}

		#endregion

		#endregion
		//
		// Actions werden zuerst angelegt
		//
		#region ActionMethods_and_others

		private void actionNewCoreFromTemplate_OnAction(object sender, ConsoleNodesPerformActionArgs e)
		{
			// The using block disposes the dialog on every path, including the early return on
			// failure.
			using (DialogSelectApplicationInfo aSelApplicationDialog = new DialogSelectApplicationInfo())
			{
				
				if (aSelApplicationDialog.ShowDialog(this.Client.MainForm) == DialogResult.OK)
				{
					// OK with no application selected does nothing.
					if (aSelApplicationDialog.SelectedApplicationInfo != null)
					{
						BusyForm.ShowForm("Bitte warten, neuer Core wird definiert...");
						// Erzeuge den entsprechenden Core
						if (!this.Client.CoreWindowsServiceManagementService.CreateNewCoreDynamicConfigurationFromTemplate(this.Client.ClientSessionId, 
							aSelApplicationDialog.SelectedApplicationInfo))
						{
							// The busy form is hidden before the warning so the message box is not
							// left behind it. On failure the method returns without reloading.
							BusyForm.HideForm();
							MessageBox.Show(this.Client.MainForm, "Es war leider nicht möglich, für die gewünschte Application einen Core zu erstellen !", "Nicht möglich", MessageBoxButtons.OK, MessageBoxIcon.Warning);
							return;
						}

						// Teile mit, dass sich was getan hat
						this.SetDirty(CALNETEC.ConfigConsole.ConfigConsole.ConsoleNodeDirtyTypes.SubNodes);
						// Aktualisieren
						ReloadCoreNodes();
						BusyForm.HideForm();
					}
				}
			}
		}

		private void actionNewCustomCore_OnAction(object sender, ConsoleNodesPerformActionArgs e)
		{
			BusyForm.ShowForm("Bitte warten, neuer Core wird definiert...");
			
			// Names are generated by counting: aCnt 0 gives "CustomCore", then "CustomCore1",
			// "CustomCore2" and so on, until a name is not in this list. With "CustomCore" and
			// "CustomCore1" taken, the loop stops at "CustomCore2".
			String[] aExistingCoreNames = this.Client.CoreAdminConfigurationService.GetAllCoreNames(this.Client.ClientSessionId);

			CoreDynamicConfiguration aNewConfig = new CoreDynamicConfiguration();
			String aCoreName = String.Empty;
			int aCnt = -1;
			do
			{
				aCnt++;
				aCoreName = "CustomCore";
				if (aCnt > 0)
				{
					aCoreName += aCnt.ToString();
				}
			}
			while (StringHelpers.Contains(aCoreName, aExistingCoreNames));

			
			aNewConfig.CoreName = aCoreName;
			// Stores a new configuration in which only the core name is set.
			this.Client.CoreAdminConfigurationService.SetCoreDynamicConfiguration(this.Client.ClientSessionId, aNewConfig);

			// Teile mit, dass sich was getan hat
			this.SetDirty(CALNETEC.ConfigConsole.ConfigConsole.ConsoleNodeDirtyTypes.SubNodes);
			// Here the busy form is hidden before the reload, unlike the template path, which
			// reloads first.
			BusyForm.HideForm();
			ReloadCoreNodes();
		}

		private void actionAktualisieren_OnAction(object sender, ConsoleNodesPerformActionArgs e)
		{
			// Baum aktualisieren
			ReloadCoreNodes();
		}

		#endregion

		#region Message-Weiterleitung

		/// <summary>
		/// RefreshCores is handled here and stops further message flow. Every other message goes to
		/// the base handling.
		/// </summary>
		protected override MessageFlowDirection OnMessageReceived(string yStringParameter, object yParameter, ConsoleNodeBase sender, MessageFlowDirection yOriginalIntendedDirection)
		{
			if (yStringParameter == NodeMessageNames.RefreshCores)
			{
				this.ReloadCoreNodes();
				return MessageFlowDirection.NoFurtherFlow;
			}

			return base.OnMessageReceived(yStringParameter, yParameter, sender, yOriginalIntendedDirection);
		}

		#endregion
	}
}
