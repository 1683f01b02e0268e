/*
 * Shows lock-manager statistics from the core admin configuration service as a list of snapshot
 * rows. Each snapshot becomes a child node whose properties hold the exclusive and shared lock
 * totals, plus the wait counts, total wait times and average wait times for each lock type. All of
 * these properties sort numerically. Refresh rebuilds the actions and adds a first snapshot only
 * when the list is empty. The actions then add further snapshots, clear the list down to one fresh
 * snapshot, or reset the server-side counters without touching the rows.
 */
using System;

using CALNETEC.ConfigConsole.ConfigConsole;
using CALNETEC.Environment.Data.Admin.Locking;

namespace CALNETEC.AdminClient.Client.Nodes
{
	/// <summary>
	/// Statistik über den Lock-Manager.
	/// </summary>
	public class LockManagerStatisticsNode : AdminConsoleNode
    {
		/// <summary>
		/// Erzeugt einen neue Instanz einer <see cref="LockManagerStatisticsNode"/> Instanz.
		/// </summary>
		/// <param name="yClient"></param>
		/// <param name="yCACProvider"></param>
        public LockManagerStatisticsNode(AdministrationClient yClient, ICurrentCoreAdminConfigProviderNode yCACProvider) 
            : base (yClient, "Lock-Manager", yCACProvider)
        {
            this.DetailNodesAreaCaption = "Statistiken zum Lock-Manager";
        }

		#region Refresh
		/// <summary>
		/// Refresh
		/// </summary>
		protected override void Refresh()
		{
            base.BeginUpdate();
            ReDefineActions();

            base.Filled = true;
			// Only the first refresh adds a row. Later refreshes keep the snapshots already shown,
			// so the list grows as a history instead of being replaced.
			if (this.ContentNodes.Count <= 0) 
			{
				this.AddActualStatsNode();
			}

			base.Refresh();
			base.EndUpdate();
		}

		private void ReDefineActions()
		{
			// Refresh calls this every time, so the actions are cleared first. Without this, each
			// refresh would add a second set of entries and handlers.
			this.Actions.Clear();
			ConsoleNodeAction laAddActualStats = this.Actions.AddNewAction("Aktuelle Zeile hinzufügen");
			laAddActualStats.ShortCut = System.Windows.Forms.Shortcut.F5;
			laAddActualStats.OnAction += new PerformConsoleNodesActionDelegate(actionAddActual_OnAction);
			this.Actions.AddSeparator();
			ConsoleNodeAction laRefresh = this.Actions.AddNewAction("Alle zurücksetzen");
			laRefresh.OnAction += new PerformConsoleNodesActionDelegate(actionRefresh_OnAction);
			this.Actions.AddSeparator();
			ConsoleNodeAction laResetCounters = this.Actions.AddNewAction("Stats-Zähler zurücksetzen");
			laResetCounters.OnAction += new PerformConsoleNodesActionDelegate(actionResetCounters_OnAction);
		}
		private void actionAddActual_OnAction(object yObject, ConsoleNodesPerformActionArgs yEventes)
		{
			this.AddActualStatsNode();
		}
		private void actionRefresh_OnAction(object yObject, ConsoleNodesPerformActionArgs yEventes)
		{
			// Clearing and then adding leaves exactly one row, holding a freshly fetched snapshot.
			this.Filled = true;
			this.ContentNodes.Clear();
			this.AddActualStatsNode();
		}
		private void actionResetCounters_OnAction(object yObject, ConsoleNodesPerformActionArgs yEventes)
		{
			// Only the counters on the server are reset. Rows already in the list keep their old
			// values until a new snapshot is added.
			this.Client.CoreAdminConfigurationService.ResetLockManagerCounters();
		}
		private void AddActualStatsNode()
		{
			LockManagerStats laStats = this.Client.CoreAdminConfigurationService.GetLockManagerStats();
			// The row name carries the snapshot's creation time to the second, so two snapshots
			// taken within the same second get identical names.
			string lsNodeName = string.Format("LockManager ({0:dd.MM.yyyy HH:mm:ss})", laStats.Created);
			AdminConsoleNode laStatsNode = new AdminConsoleNode(this.Client, lsNodeName, this); 
			
			ContentProperty laPropExLocks = laStatsNode.Properties["Gesamt EX#"];
			// With numeric sorting the column orders by value rather than as text, so 9 comes
			// before 10 instead of after it.
			laPropExLocks.SortingType = CALNETEC.ConfigConsole.ConfigConsole.ContentPropertySortingType.NumericSort;
			laPropExLocks.Value = laStats.TotalExclusiveLocksReserved;

			ContentProperty laPropShLocks = laStatsNode.Properties["Gesamt SH#"];
			laPropShLocks.SortingType = CALNETEC.ConfigConsole.ConfigConsole.ContentPropertySortingType.NumericSort;
			laPropShLocks.Value = laStats.TotalSharedLocksReserved;
            #region Wartezeitenermittlungen

            ContentProperty laSharedLockWaitOc = laStatsNode.Properties["SH Occured #"];
			laSharedLockWaitOc.SortingType = CALNETEC.ConfigConsole.ConfigConsole.ContentPropertySortingType.NumericSort;
			laSharedLockWaitOc.Value = laStats.WaitTimeSharedLockCount;
			ContentProperty laSharedLockWaitTime = laStatsNode.Properties["SH Occured Total ms"];
			laSharedLockWaitTime.SortingType = CALNETEC.ConfigConsole.ConfigConsole.ContentPropertySortingType.NumericSort;
			laSharedLockWaitTime.Value = laStats.WaitTimeSharedLockMS;
			ContentProperty laSharedLockWaitAvgTime = laStatsNode.Properties["SH Occured Avg ms"];
			laSharedLockWaitAvgTime.SortingType = CALNETEC.ConfigConsole.ConfigConsole.ContentPropertySortingType.NumericSort;
			// The average is taken as delivered in the stats object; it is not computed here from
			// the total and the count.
			laSharedLockWaitAvgTime.Value = laStats.WaitTimeSharedLockAvgMS;

			ContentProperty laExclusiveLockWaitOc = laStatsNode.Properties["EX Occured #"];
			laExclusiveLockWaitOc.SortingType = CALNETEC.ConfigConsole.ConfigConsole.ContentPropertySortingType.NumericSort;
			laExclusiveLockWaitOc.Value = laStats.WaitTimeExclusiveLockCount;
			ContentProperty laExclusiveLockWaitTime = laStatsNode.Properties["EX Occured Total ms"];
			laExclusiveLockWaitTime.SortingType = CALNETEC.ConfigConsole.ConfigConsole.ContentPropertySortingType.NumericSort;
			laExclusiveLockWaitTime.Value = laStats.WaitTimeExclusiveLockMS;
			ContentProperty laExclusiveLockWaitAvgTime = laStatsNode.Properties["EX Occured Avg ms"];
			laExclusiveLockWaitAvgTime.SortingType = CALNETEC.ConfigConsole.ConfigConsole.ContentPropertySortingType.NumericSort;
			laExclusiveLockWaitAvgTime.Value = laStats.WaitTimeExclusiveLockAvgMS;
			#endregion

			this.ContentNodes.Add(laStatsNode);
		}

		#endregion
    }
}
