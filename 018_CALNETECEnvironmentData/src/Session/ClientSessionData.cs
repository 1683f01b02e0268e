/*
 * Describes one started client session: its id, its ClientSessionContext, a license ticket,
 * timestamps, status flags, an organizational unit and a session type. Unlike
 * ClientSessionContext, it has no XML persistence, only [Serializable]. ToString gives a one-line
 * summary that embeds the context's own ToString.
 */
using System;

using CALNETEC.Common;

namespace CALNETEC.Environment.Data.Session
{
	/// <summary>
	/// Information über eine gestartete Session
	/// </summary>
	[Serializable]
	public class ClientSessionData
	{
		#region Constants (2)

		/// <summary>
		/// These string constants name a subscription and its session-id parameter; this class uses
		/// them in no logic of its own.
		/// </summary>
		public const string SubscriptionClientSessionDataChangedName = "ClientSessionDataChanged";
		public const string SubscriptionParameterClientSessionID = "SessionID";

		#endregion Constants

		#region Fields (12)

		private Guid _sessionId;
		/// <summary>
		/// Each instance creates its own context. Context has no setter, so callers change the
		/// context in place rather than replacing it.
		/// </summary>
		private ClientSessionContext _clientSessionContext = new ClientSessionContext();
		private Guid _lizenzTicketId;
		/// <summary>
		/// DateTime fields that are never set hold DateTime.MinValue and Guid fields hold
		/// Guid.Empty. ToString prints those values as they are, for example MinValue as Ended for
		/// a session that has not ended.
		/// </summary>
		private DateTime _started;
		private DateTime _ended;
		private DateTime _logged;
		private bool _deactivated;
		private Guid _organizationalUnitID = Guid.Empty;
		private bool _isLogged;
		private bool _abortedAbnormal;
		private DateTime _lastKeepAlive;

		private ClientSessionType _sessionType;

		#endregion Fields

		#region Properties (12)

		public DateTime LastKeepAlive
		{
			get
			{
				return _lastKeepAlive;
			}
			set
			{
				_lastKeepAlive = value;
			}
		}
	
		public bool AbortedAbnormal
		{
			get
			{
				return _abortedAbnormal;
			}
			set
			{
				_abortedAbnormal = value;
			}
		}

		public bool IsLogged
		{
			get
			{
				return _isLogged;
			}
			set
			{
				_isLogged = value;
			}
		}

		public Guid SessionId
		{
			get
			{
				return _sessionId;
			}
			set
			{
				_sessionId = value;
			}
		}
		
		public ClientSessionContext Context
		{
			get
			{
				return _clientSessionContext;
			}
		}

		public DateTime Started
		{
			get
			{
				return _started;
			}
			set
			{
				_started = value;
			}
		}

		public DateTime Ended
		{
			get
			{
				return _ended;
			}
			set
			{
				_ended = value;
			}
		}

		public DateTime Logged
		{
			get
			{
				return _logged;
			}
			set
			{
				_logged = value;
			}
		}

		public bool Deactivated
		{
			get
			{
				return _deactivated;
			}
			set
			{
				_deactivated = value;
			}
		}

		public Guid LizenzTicketId
		{
			get
			{
				return _lizenzTicketId;
			}
			set
			{
				_lizenzTicketId = value;
			}
		}

		public Guid OrganizationalUnitID
		{
			get
			{
				return _organizationalUnitID;
			}
			set
			{
				_organizationalUnitID = value;
			}
		}

		public ClientSessionType SessionType
		{
			get
			{
				return _sessionType;
			}
			set
			{
				_sessionType = value;
			}
		}
		
		#endregion Properties

		#region Methods (1)

		// Public Methods (1) 

		public override string ToString()
		{
			// The label LastActivated in this output shows the _lastKeepAlive value.
			return String.Format("ID:{0} Started:{1} Ended:{2} Context=[{3}] Type={4} (Abnormal:{5},Decativated:{6},LizenzTicket:{7},OrgUnitID:{8},LastActivated:{9})", _sessionId, _started, _ended, _clientSessionContext, _sessionType, _abortedAbnormal, _deactivated, _lizenzTicketId, _organizationalUnitID, _lastKeepAlive);
		}

		#endregion Methods
	}
}
