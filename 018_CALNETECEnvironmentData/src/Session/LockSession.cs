/*
 * Plain data holder for a lock session: its id and name, the Guid of a client session, start, end
 * and log times, the last keep-alive and two status flags. It has the same timing and status
 * fields as ClientSessionData but no context, no ToString override and no XML persistence.
 */
using System;

namespace CALNETEC.Environment.Data.Session
{
  [Serializable]
  public class LockSession
	{
		private Guid _lockSessionId;
		/// <summary>
		/// This field has no initializer, so the name is null until it is set, unlike the
		/// empty-string defaults of the other classes.
		/// </summary>
		private string _lockSessionName;
		private DateTime _started;
		private DateTime _ended;
		private Guid _clientSessionId;
		private bool _deactivated;
		private DateTime _logged;
		private bool _abortedAbnormal;
		private DateTime _lastKeepAlive;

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

		public Guid LockSessionId
		{
			get
			{
				return _lockSessionId;
			}
			set
			{
				_lockSessionId = value;
			}
		}

		public string LockSessionName
		{
			get
			{
				return _lockSessionName;
			}
			set
			{
				_lockSessionName = value;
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

		public Guid ClientSessionId
		{
			get
			{
				return _clientSessionId;
			}
			set
			{
				_clientSessionId = value;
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
	}
}
