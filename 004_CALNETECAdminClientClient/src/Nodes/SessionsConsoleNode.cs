/*
 * Lists client sessions, either for one core or, when the core name is empty, for every core the
 * service reports. A reload clears the contents, then asks the service for each core's sessions
 * and adds one numbered node per session. A System.Timers.Timer can repeat the reload every 5
 * seconds through Start and Stop. The finalizer stops that timer. The session log cleanup action
 * is offered only when no core name is set.
 */
using System;
using System.Windows.Forms;
using CALNETEC.ConfigConsole.ConfigConsole;
using CALNETEC.Environment.Data;
using CALNETEC.Environment.Data.Session;
using CALNETEC.AdminClient.Client.Dialogs;
using CALNETEC.Common;
using CALNETEC.AdminClient.Remoting;




namespace CALNETEC.AdminClient.Client.Nodes
{
	/// <summary>
	/// Summary description for SessionsConsoleNode.
	/// </summary>
	public class SessionsConsoleNode : AdminConsoleNode
	{
		/// <summary>
		/// An empty string means all cores.
		/// </summary>
		String _coreName = String.Empty;
		/// <summary>
		/// Drives the optional automatic reload; Start and Stop control it.
		/// </summary>
		System.Timers.Timer Clock = new System.Timers.Timer();

		public SessionsConsoleNode(AdministrationClient yClient, String yNodeName, String yCoreName, ICurrentCoreAdminConfigProviderNode yCACProvider)
			: base(yClient, yNodeName, yCACProvider)
		{
			this._coreName = yCoreName;

			base.DetailNodesAreaCaption = "Sessions des Core-Mandanten";

			this.DefineActions();
			this.ReloadNodes();
		}

		~SessionsConsoleNode()
		{
			this.Stop();
		}

		#region Methods
		private void DefineActions()
		{
			ConsoleNodeAction actionRefresh = this.Actions.AddNewAction("Aktualisieren");
			actionRefresh.ShortCut = Shortcut.F5;
			actionRefresh.OnAction += new PerformConsoleNodesActionDelegate(actionAktualisieren_OnAction);

			// Cleanup is offered only on the node that lists all cores.
			if (StringHelpers.IsNullOrEmptyTrimmed(this._coreName))
			{
				ConsoleNodeAction actionCleanup = this.Actions.AddNewAction("SessionLogs aufräumen");
				actionCleanup.OnAction += new PerformConsoleNodesActionDelegate(actionCleanupSessionLogs_OnAction);
			}
		}
		#endregion



		#region ActionEvents
		private void actionCleanupSessionLogs_OnAction(object sender, ConsoleNodesPerformActionArgs e)
		{
			// Opens the cleanup form modeless, owned by the main window.
			FormSessionLogAufraeumen formSessionLogAufraeumen = new FormSessionLogAufraeumen(this.Client);
			formSessionLogAufraeumen.Show(this.Client.MainForm);
		}

		private void actionAktualisieren_OnAction(object sender, ConsoleNodesPerformActionArgs e)
		{
			ReloadNodes();	
		}

		private void actionAutoAktualisieren_OnAction(object sender, ConsoleNodesPerformActionArgs e)
		{
			Start();
		}

		private void actionAutoAktualisierenBeenden_OnAction(object sender, ConsoleNodesPerformActionArgs e)
		{
			Stop();
		}

		/// <summary>
		/// Enabled only while the timer is stopped. The stop action's GetEnabled below is its exact
		/// opposite.
		/// </summary>
		private bool actionAutoAktualisieren_GetEnabled(object sender, ConsoleNodesActionArgs e)
		{
			if (!this.Clock.Enabled)
				return true;
			return false;
		}
		#endregion



		/// <summary>
		/// Tut die Aktualisierung
		/// </summary>
		private void ReloadNodes()
		{
			// Compares exactly with String.Empty. A null or whitespace-only name therefore goes
			// down the single-core path as a name.
			if (this._coreName == String.Empty)
			{
				String[] cores = this.Client.CoreWindowsServiceManagementService.GetAllCoreNames(this.Client.ClientSessionId);
				InternReloadNodes(cores);
			} 
			else
			{
				InternReloadNodes(this._coreName);
			}
		}

		/// <summary>
		/// The params array lets a single core name be passed as well as the full list.
		/// </summary>
		private void InternReloadNodes(params String[] yCoreNames)
		{
			this.BeginUpdate();
			ContentNodes.Clear();

			foreach (String coreNameToAddFrom in yCoreNames)
			{
				ClientSessionData[] aClientSessions = this.Client.CoreWindowsServiceManagementService.SessionsOnCore(coreNameToAddFrom);
				this.InsertNodes(aClientSessions, coreNameToAddFrom);
			}

			this.EndUpdate();
		}

		/// <summary>
		/// Fügt im Ordner "Sessions" die Sessions ein
		/// </summary>
		private void InsertNodes(ClientSessionData[] yClientSessions, String yCoreNameToSet)
		{
			// Numbering restarts for every core. Two cores with two sessions each give "Session
			// 1", "Session 2", "Session 1", "Session 2".
			int aCounter = 0;

			foreach (ClientSessionData aSessionData in yClientSessions)
			{
				aCounter++;
				SingleSessionConsoleNode aNewNode = new SingleSessionConsoleNode(this.Client, "Session " + aCounter.ToString(), yCoreNameToSet, aSessionData, this.Cacprovider);
				this.ContentNodes.Add(aNewNode);
			}
		}

		#region Aktualisierungsclock_Methoden
		private void Start()
		{
			// 5000 ms, so the reload repeats every 5 seconds while the timer runs.
			this.Clock.Interval = 5000;
			this.Clock.Start();
			this.Clock.Elapsed += new System.Timers.ElapsedEventHandler(this.OnTimer);
		}

		private void Stop()
		{
			this.Clock.Stop();
		}


		private void OnTimer(object source, System.Timers.ElapsedEventArgs e)
		{
			ReloadNodes();
		}

		/// <summary>
		/// Enabled only while the timer runs, the opposite of actionAutoAktualisieren_GetEnabled.
		/// </summary>
		private bool actionAutoAktualisierenBeenden_GetEnabled(object sender, ConsoleNodesActionArgs e)
		{
			if (this.Clock.Enabled)
				return true;
			return false;
		}
		#endregion


	
	}
}
