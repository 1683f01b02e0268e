/*
 * Base user control for editors of schedule action arguments, with no child controls of its own.
 * It keeps the edited ScheduleActionArgs, a session ID and a manager provider supplied by Connect,
 * and a ReadOnly flag whose changes reach subclasses through OnReadOnlyChanged. Subclasses raise
 * ChangedNotification through OnChangedNotification and fetch managers through
 * GetAdminClientService, which needs Connect to have run.
 */
using CALNETEC.Common.Net;

namespace CALNETEC.Environment.Data.Admin.Scheduling20
{
	/// <summary>
	/// ACHTUNG
	/// Muss UserControl ableiten, damit es auch im VS designed wird!
	/// </summary>
	public class ScheduleArgsTypeSafeControl
		: System.Windows.Forms.UserControl
	{
		private System.ComponentModel.Container components = null;

		public ScheduleArgsTypeSafeControl()
		{
			InitializeComponent();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
		}

		#region Verwaltung/Initialisierung der Datenmembervariablen
		private ScheduleActionArgs _parameters = null;
		/// <summary>
		/// Key object in the control's Events list; its identity, not its value, separates this
		/// event's handlers.
		/// </summary>
		private object _eventKeyDataChanged = new object();

		public event System.EventHandler ChangedNotification
		{
			add { this.Events.AddHandler(_eventKeyDataChanged, value); }
			remove { this.Events.RemoveHandler(_eventKeyDataChanged, value); }
		}

		/// <summary>
		/// Lets subclasses skip preparing change data when nobody has subscribed.
		/// </summary>
		protected bool IsHookedDataChanged()
		{
			return this.Events[_eventKeyDataChanged] != null;
		}

		protected virtual void OnChangedNotification()
		{
			System.EventHandler handler = this.Events[_eventKeyDataChanged] as System.EventHandler;
			if (handler != null)
			{
				handler(this, System.EventArgs.Empty);
			}
		}
		#endregion

		/// <summary>
		/// Never returns null: a missing or null-assigned value is replaced by empty arguments on
		/// read.
		/// </summary>
		public ScheduleActionArgs Parameters
		{
			get
			{
				if (_parameters == null)
				{
					_parameters = new ScheduleActionArgs();
				}
				return _parameters;
			}
			set { _parameters = value; }
		}

		private System.Guid _sessionID = System.Guid.Empty;
		public System.Guid SessionID
		{
			get { return _sessionID; }
		}

		private bool _readOnly = false;
		[System.ComponentModel.Browsable(true)]
		[System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Visible)]
		[System.ComponentModel.DefaultValue(false)]
		[System.ComponentModel.Category("Behavior")]
		public bool ReadOnly
		{
			get { return _readOnly; }
			// OnReadOnlyChanged runs only when the value actually changes.
			set
			{
				if (_readOnly != value)
				{
					_readOnly = value;
					OnReadOnlyChanged(_readOnly);
				}
			}
		}
		#region Kapselung der verwendeten Manager des Mayby
		/// <summary>
		/// Needs Connect first; without a manager provider the lookup throws a
		/// NullReferenceException.
		/// </summary>
		protected virtual object GetAdminClientService(System.Type yService)
		{
			object managerresult = null;
			if (managerresult == null)
			{
				managerresult = _managerproviderPro.ManagerProvider.GetManagerByClass(yService);
			}
			return managerresult;
		}
		#endregion
		CALNETEC.Common.Net.IManagerProviderProvider _managerproviderPro = null;
		public void Connect(System.Guid ySessionID, CALNETEC.Common.Net.IManagerProviderProvider yMPP)
		{
			_managerproviderPro = yMPP;
			_sessionID = ySessionID;
		}

		protected virtual void OnReadOnlyChanged(bool yNewReadOnly)
		{
		}
	}
}
