using System;
using System.Runtime.Remoting.Lifetime;
using CALNETEC.Common;
using CALNETEC.Subscriptions;
using CALNETEC.Common.Net;

namespace CALNETEC.CAClient.Remoting.Client
{

	/// <summary>
	/// Summary description for CoreClientStateCollection.
	/// </summary>
	public class CoreClientStateCollection : CollectionBaseMarshalByRef, ISubscriptionManagerProvider
	{
		private Guid _workstationId = Guid.Empty;
		private Guid _identityId = Guid.Empty;
		private Guid _sessionID = Guid.Empty;
		/// <summary>
		/// Called once every started client has exited, from a timer thread and not from the thread
		/// that reported the last exit.
		/// </summary>
		private IHandleAllClientsExited _clientExitHandler = null;
		private bool _useUDPSubscriptionsIfPossible = false;
		private int _udpMinPortNumber = 0;
		private int _udpMaxPortNumber = 0;
		private bool _clientApplicationDefaultUseCompatibleTextRendering = false;
		private string _mainFormTitle = "";
		private ISubscriptionManagerProvider _subscriptionManagerProvider = null;
		private System.Timers.Timer _timer = null;

		/// <summary>
		/// Ereignis, welches gefeuert wird, wenn der MainFormTitle sich ändert
		/// </summary>
		public event EventHandler MainFormTitleChanged;

		/// <summary>
		/// Liefert den aktuellen WorkstationId
		/// </summary>
		public Guid WorkstationId
		{
			get { return _workstationId; }
		}

		/// <summary>
		/// Liefert den aktuellen SessionID
		/// </summary>
		public Guid SessionID
		{
			get { return _sessionID; }
		}

		/// <summary>
		/// Liefert den SubscriptionManager für diese Verwendung, was hier stets die Verwendung vom CoreClient ist.
		/// </summary>
		public SubscriptionManager SubscriptionManager
		{
			// Throws if the collection was built without a provider.
			get {return _subscriptionManagerProvider.SubscriptionManager;}
		}

		/// <summary>
		/// Liefert den Standardwert des .Net-Compatible-Text-Rendering des Clientprogramms.
		/// (Elitemodul oder MainModul bzw. MainApplicationObjekt des Client)
		/// </summary>
		public bool ClientApplicationDefaultUseCompatibleTextRendering
		{
			get {return _clientApplicationDefaultUseCompatibleTextRendering;}
		}

		/// <summary>
		/// Dtor
		/// </summary>
		~CoreClientStateCollection()
		{
			DebugLog.WriteLine("CORECLIENTSTATECOLLECTION wurde zerstört.");
		}

		/// <summary>
		/// Erstellt ein CoreClientStateCollection-Objekt
		/// </summary>
		/// <param name="yWorkStationId">WorkstationId des Clients</param>
		/// <param name="yIdentityId">IdentityId des Clients</param>
		/// <param name="ySessionID">SessionID des Clients</param>
		/// <param name="yClientApplicationDefaultUseCompatibleTextRendering">Standardwert des .Net-Compatible-Text-Rendering des Clientprogramms hier. (Elitemodul oder MainModul bzw. MainApplicationObjekt)</param>
		/// <param name="yClientExitHandler">Beenden-Handler, der aufgerufen wird, wenn alle Schnittstellen beendet wurden.</param>
		/// <param name="ySubscriptionManagerProvider">Objekt, welches den SubscriptionManager verwaltet.</param>
		/// <param name="yUseUDPSubscriptionsIfPossible">Option UDP statt TCP bei Subscriptions verwenden, falls möglich</param>
		/// <param name="yUdpMinPortNumber">Kleinst output für UDPPortnummer</param>
		/// <param name="yUdpMaxPortNumber">Größt output für UDPPortnummer</param>
		public CoreClientStateCollection(Guid yWorkStationId, Guid yIdentityId, Guid ySessionID, bool yClientApplicationDefaultUseCompatibleTextRendering, IHandleAllClientsExited yClientExitHandler, ISubscriptionManagerProvider ySubscriptionManagerProvider, bool yUseUDPSubscriptionsIfPossible, int yUdpMinPortNumber, int yUdpMaxPortNumber)
		{
			_subscriptionManagerProvider = ySubscriptionManagerProvider;
			_workstationId = yWorkStationId;
			_identityId = yIdentityId;
			_clientExitHandler = yClientExitHandler;
			_useUDPSubscriptionsIfPossible = yUseUDPSubscriptionsIfPossible;
			_clientApplicationDefaultUseCompatibleTextRendering = yClientApplicationDefaultUseCompatibleTextRendering;
			_sessionID = ySessionID;
			_udpMinPortNumber = yUdpMinPortNumber;
			_udpMaxPortNumber = yUdpMaxPortNumber;
		}

		/// <summary>
		/// Erstellt ein neues Objekt vom Typ CoreClientState und fügt es hinzu.
		/// </summary>
		/// <param name="yName">Eindeutiger Name des Clients, dessen CoreClientState-Objekt erstellt werden soll.</param>
		/// <returns></returns>
		public CoreClientState NewClientState(string yName)
		{
			// Each state gets its own SubscriptionListener, using the collection's UDP options and
			// port range.
			CoreClientState staa = new CoreClientState(yName, this, _useUDPSubscriptionsIfPossible, _udpMinPortNumber, _udpMaxPortNumber);
			List.Add(staa);
			return staa;
		}

		/// <summary>
		/// Indiziert die Collection.
		/// </summary>
		/// <param name="yIndex">Index - 0 bis n.</param>
		/// <returns>egal.</returns>
		public CoreClientState this[int yIndex]
		{
			get {return (CoreClientState)List[yIndex];}
		}

		/// <summary>
		/// Überprüft, ob sich alle Clients beendet haben.
		/// </summary>
		/// <param name="yState"></param>
		public void HandleExit(CoreClientState yState)
		{
			DebugLog.WriteLine("CoreClientStateCollection-HandleExit: Schaue alle Beendeigungen durch");
			bool cOk = true;
			foreach(CoreClientState cState in List)
			{
				// States that never started are ignored. A collection with no started states
				// counts as all exited.
				if (cState.Started && !cState.Exited)
				{
					cOk = false;
				}
			}
			if (cOk)
			{
				// Processes pending Windows Forms messages on the calling thread. This may be the
				// status timer's thread-pool thread, not a UI thread.
				System.Windows.Forms.Application.DoEvents();
				DebugLog.WriteLine("CoreClientStateCollection-HandleExit: Alle Clients beendet, melde dies an Aufrufer.");
				// A 100 ms one-shot timer sends the report to the exit handler from a separate
				// thread, after this HandleExit call has returned. Every call that finds all
				// clients exited replaces _timer and schedules another report.
				_timer = new System.Timers.Timer(100);
				_timer.AutoReset = false;
				_timer.Elapsed += new System.Timers.ElapsedEventHandler(this._timer_Elapsed);
				_timer.Start();
			}
			else
			{
				DebugLog.WriteLine("CoreClientStateCollection-HandleExit: Nicht alle beendet, daher keine Meldung an Aufrufer.");
			}
		}

		/// <summary>
		/// Entlädt alle AppDomains.
		/// </summary>
		public void UnloadAllAppDomains()
		{
			foreach(Object cao in List)
			{
				((CoreClientState)cao).UnloadAppDomain();
			}
		}

		/// <summary>
		/// Beendet die Clients.
		/// </summary>
		/// <returns>Ok? (bool)</returns>
		public bool DoExitAllClients()
		{
			bool exitOk = true;
			DebugLog.WriteLine("CoreClientStateCollection: Beende alle Clients({0} Stück)", List.Count);
			foreach(Object cao in List)
			{
				// Stops at the first client that refuses to exit. Later clients are not told to
				// exit at all, and the result is false.
				if (((CoreClientState)cao).DoExit() == false)
				{
					exitOk = false;
					break;
				}
			}
			DebugLog.WriteLine("CoreClientStateCollection: Alle Clients das Beenden mitgeteilt, ErgebnisOK={0}", exitOk);
			return exitOk;
		}

		#region ILease - members

		/// <summary>
		/// Mit hoher Lebensdauer versehen, damit es wegen der GC's nicht zu einer Fehlermeldung beim Lesen kommt.
		/// </summary>
		/// <returns>Irgendein Objekt</returns>
		public override object InitializeLifetimeService() 
		{ 
			ILease lease = (ILease)base.InitializeLifetimeService();
			if (lease.CurrentState == LeaseState.Initial) 
			{ 
				// A 9999-day initial lease keeps this remote object from being collected in
				// practice. It has no sponsor that renews it.
				lease.InitialLeaseTime = TimeSpan.FromDays(9999); 
			}
			return lease;
		}

		#endregion ILease - members

		/// <summary>
		/// Timer Ereignisbehandloung
		/// </summary>
		/// <param name="sender">Irgendein Objekt</param>
		/// <param name="e">Visual Studio macht immer so nutzlose Events :-(</param>
		private void _timer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
		{
			foreach(Object cao in List)
			{
				// Waits in turn for each started client to finish its threads, and only then
				// reports to the exit handler.
				if (((CoreClientState)cao).Started)
				{
					((CoreClientState)cao).WaitForReadyExited();
				}
			}
			_clientExitHandler.HandleAllClientsExited();

		}

		/// <summary>
		/// Liefert den aktuellen Titel des MainForm.
		/// </summary>
		public string MainFormTitle
		{
			get {return _mainFormTitle;}
		}

		/// <summary>
		/// Setzt den aktuellen Titel des MainForm.
		/// </summary>
		/// <param name="yMFT">Title.</param>
		internal void SetMainFormTitle(string yMFT)
		{
			_mainFormTitle = yMFT;
			// Raised on whichever thread set the title. Subscribers are responsible for moving to
			// the UI thread themselves.
			if (MainFormTitleChanged != null)
			{MainFormTitleChanged(this, System.EventArgs.Empty);}
		}

		/// <summary>
		/// Bringt alle Clients in den Vordergrund
		/// </summary>
		public void BringToFront()
		{
			foreach (CoreClientState cs in List)
			{
				try
				{
					cs.BringToFront();
				}
				catch {}
			}
		}

		/// <summary>
		/// Liefert die Id des Benutzers.
		/// </summary>
		public Guid IdentityId
		{
			get {return _identityId;}
		}

	}
}
