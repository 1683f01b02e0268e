/*
 * Shows the server's active subscriptions as property-only content nodes. Its actions toggle
 * workstation name resolution, reload the list, renew the subscription activator and show
 * statistics in a text dialog. Refresh rebuilds both the action list and the content, while the
 * lookup toggle only rewrites the WorkstationName column of the nodes already there. Workstation
 * names come from the core admin configuration service and are cached in _htWorkstationNameByID.
 * Every content reload clears that cache, so names are fetched again after each reload.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Drawing;
using System.Text;
using System.Collections;
using System.Collections.Generic;

using CALNETEC.Common;
using CALNETEC.Common.Busy;
using CALNETEC.Common.Exceptions;
using CALNETEC.Common.Infos;

using CALNETEC.Subscriptions;

using CALNETEC.ConfigConsole.ConfigConsole;
using CALNETEC.AdminClient.Client;

namespace CALNETEC.AdminClient.Client.Nodes
{
	public class SubscriptionsNode : AdminConsoleNode
	{
		/// <summary>
		/// When true, the WorkstationName column shows resolved names; when false, it shows
		/// "&lt;nicht aufgelöst&gt;". It starts false, so no names are resolved until the user
		/// turns the lookup on.
		/// </summary>
		private bool _wsLookup = false;
		private ConsoleNodeAction _actionLookup;
		private ConsoleNodeAction _actionActivatorRenewal;
		/// <summary>
		/// Maps a workstation Guid to its name. An entry is added only when the service returns a
		/// WorkstationInfo for that ID.
		/// </summary>
		private Hashtable _htWorkstationNameByID = new Hashtable ();

		public SubscriptionsNode (AdministrationClient yClient, ICurrentCoreAdminConfigProviderNode yCACProvider) : base (yClient, "Subscriptions", yCACProvider)
		{
			this.DetailNodesAreaCaption = "Aktive Subscriptions";
		}

		#region Refresh relevant
		/// <summary>
		/// Called after user selects refresh action or request content from parent. Refresh node display an all children.
		/// </summary>
		protected override void  Refresh ()
		{
			BeginUpdate ();
			ReDefineActions();
			ReloadContentNodes();
			base.Refresh ();
			EndUpdate ();
		}

		private void ReDefineActions()
		{
			// Clearing first keeps repeated Refresh calls from stacking duplicate actions and
			// handlers.
			this.Actions.Clear();

			ConsoleNodeAction lAction;
            _actionLookup = this.Actions.AddNewAction("Workstations auflösen");
			_actionLookup.OnAction += new PerformConsoleNodesActionDelegate(actionLookup_OnAction);
			// The checked state of the lookup action mirrors _wsLookup through this callback.
			_actionLookup.GetChecked +=new ConsoleNodesActionGetAbilityDelegate(_actionLookup_GetChecked);

			lAction = this.Actions.AddNewAction("Aktualisieren");
			lAction.ShortCut = Shortcut.F5;
			lAction.OnAction += new PerformConsoleNodesActionDelegate(actionRefresh_OnAction);

			Actions.AddSeparator ();

			_actionActivatorRenewal = this.Actions.AddNewAction("Activator erneuern");
			_actionActivatorRenewal.OnAction += new PerformConsoleNodesActionDelegate(_actionActivatorRenewal_OnAction);

			Actions.AddSeparator ();

			lAction = Actions.AddNewAction("Statistik anzeigen");
			lAction.ShortCut = Shortcut.F5;
			lAction.OnAction +=new PerformConsoleNodesActionDelegate(actionStats_OnAction);



		}

		private void actionStats_OnAction (object sender, ConsoleNodesPerformActionArgs  e)
		{
			ExceptionListener lExpList = new ExceptionListener("ShowStats");

			try
			{
				// The timestamp gives each statistics export its own cache file, unless two
				// exports run within the same second; the Overwrite mode handles that case.
				string lFileName = string.Format("SubscriptionStats{0:yyyyMMdd HHmmss}.txt", DateTime.Now);

				// lFileName is passed by ref, so LoadText and the dialog title below use whatever
				// name the cache call leaves in it.
				using (Stream lStream = CALNETEC.Common.CALNETECCache.Default.GetEmptyFileFromCache (ref lFileName, CALNETECCacheOverwriteMode.Overwrite))
				{
					using (StreamWriter lWriter = new StreamWriter (lStream, Encoding.UTF8))
					{
						Client.SubscriptionManagementService.GetSubscriptionStatistics().WriteFormattedTo(lWriter);
					}
				}

				CALNETEC.Common.DialogShowTextFile lDlg = new CALNETEC.Common.DialogShowTextFile();
				lDlg.TextWordWrap = false; // Ergebnis hat breite Spalten
				lDlg.TextFont = new Font ("Courier New", 10); // Tabellarisches Ergebnis
				lDlg.Text = Path.GetFileName (lFileName);
				lDlg.LoadText (lFileName);
				lDlg.Show (Client.MainForm);
			}
			catch (Exception exp)
			{
				lExpList.AddExceptionInfo (new ExceptionInfo (exp));
			}

			// Errors from writing the file or opening the dialog are collected and shown together
			// here instead of leaving the action handler.
			if (lExpList.HasCatchedExceptions)
			{
                MessageBox.Show(Client.MainForm,
                    lExpList.GetMessagesLinesOfCatchedExceptions(true),
                    "Fehler",
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
			}

			
		}

		private void ReloadContentNodes ()
		{
			// The old cache is dropped, so every name shown after this reload is looked up again.
			Filled = true;
			_htWorkstationNameByID.Clear ();
			ContentNodes.Clear();
			
			try
			{
				// On a service failure the error is only logged, and the node keeps whatever rows
				// were added before it.
				foreach (SubscriptionDebugInfoHolder lWork in Client.SubscriptionManagementService.GetSubscriptionStates ())
				{
                    ConsoleNodeBase lNode = new ConsoleNodeBase(lWork.Name);
					lNode.Properties["Name"].Value=lWork.Name;
					lNode.Properties["WorkstationID"].Value=lWork.WorkstationID;

					if (_wsLookup)
					{
						lNode.Properties["WorkstationName"].Value = GetWorkstationName (lWork.WorkstationID);
					}
					else
					{
                        lNode.Properties["WorkstationName"].Value = "<nicht aufgelöst>";
					}
					lNode.Properties["ErrorCount"].Value=lWork.ErrorCount;
					lNode.Properties["LastAlive"].Value=lWork.LastAlive;
					// DateTimeSort makes the LastAlive column sort by time rather than as text.
					lNode.Properties["LastAlive"].SortingType = ContentPropertySortingType.DateTimeSort;
					lNode.Properties["ReconnectionUrls"].Value= CommaSeparated.GetList (lWork.ReconnectionUrls);
					lNode.Properties["SessionID"].Value=lWork.SessionID;
					lNode.Properties["SubscriptionID"].Value=lWork.SubscriptionID;
					ContentNodes.Add (lNode);
				}
			}
			catch (Exception exp)
			{
				DebugLog.WriteLine ("Fehler:" + System.Environment.NewLine + "{0}", new ExceptionInfo (exp));
			}
		}

		private void RefreshWSNodes ()
		{
			foreach (ConsoleNodeBase lNode in ContentNodes)
			{
                // There are three outcomes. With lookup off, the name is the unresolved
                // placeholder. With lookup on, it is "<unbekannt>" when the stored WorkstationID
                // is not a Guid, and otherwise the looked-up or cached name.
                string wsName = "<nicht aufgelöst>";

				if (_wsLookup)
				{
                    wsName = "<unbekannt>";
					object wsIDObj = lNode.Properties["WorkstationID"].Value;

					if (wsIDObj is Guid)
					{
						Guid wsID = (Guid)wsIDObj;
						wsName = GetWorkstationName (wsID);
					}
				}

				lNode.Properties["WorkstationName"].Value = wsName;
			}
		}

		#region Menüaktionen
		private void actionRefresh_OnAction(object sender, ConsoleNodesPerformActionArgs e)
		{
			// Filled is reset here and set again by ReloadContentNodes during Refresh.
			Filled = false;
			this.Refresh ();
		}
		#endregion

		#region Namensauflösung
		private string GetWorkstationName (Guid yWorkstationID)
		{
			// A cache hit skips the service call. A miss, or a cached null name, queries the
			// service again.
			string sName = _htWorkstationNameByID[yWorkstationID] as string;

			if (sName == null)
			{
				WorkstationInfo lInfo = Client.CoreAdminConfigurationService.GetWorkstationInfoFromId (yWorkstationID);

				if (lInfo != null)
				{
					sName = lInfo.Name;
					_htWorkstationNameByID[yWorkstationID] = sName;
				}
			}

			// Unknown IDs and empty names both come back as "<unbekannt>", so callers never
			// receive null or an empty string.
			if (StringHelpers.IsNullOrEmpty (sName))
			{
                sName = "<unbekannt>";
			}

			return sName;
		}
		#endregion
		#region Actions: Auflösen

		private void actionLookup_OnAction(object sender, ConsoleNodesPerformActionArgs e)
		{
			// Toggling only rewrites the WorkstationName values of the existing nodes; the
			// subscriptions themselves are not reloaded.
			_wsLookup = ! _wsLookup;
			RefreshWSNodes ();
		}

		private bool _actionLookup_GetChecked(object sender, ConsoleNodesActionArgs e)
		{
			return this._wsLookup;
		}
		#endregion
		#endregion

		#region ActivatorRenewal
		private void _actionActivatorRenewal_OnAction(object sender, ConsoleNodesPerformActionArgs e)
		{
			ExceptionListener el = new ExceptionListener("ActivatorRenewal");
			// The listener is handed to the service and checked afterwards to choose between the
			// error message and the success message.
			this.Client.SubscriptionManagementService.StartSubscriptionActivatorRenewal (el);
			if (el.HasCatchedExceptions)
			{
				MessageBox.Show (this.Client.MainForm,
					el.GetMessagesLinesOfCatchedExceptions(true),
					"Problem",
					MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			else
			{
                MessageBox.Show(this.Client.MainForm,
                    "Die Erneuerung des Activators wurde gestartet.",
                        "Erfolgreich",
                            MessageBoxButtons.OK, MessageBoxIcon.Information);
			}
		}
		#endregion
	}
}
