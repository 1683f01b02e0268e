/*
 * Carries a session id and a Cancel flag between ClientSessionGarbageCollector and the handlers of
 * its manipulate events. A handler sets Cancel to true to stop the close, and the collector
 * honours it only while ClientSessionId still matches the id it passed in.
 */
using System;

namespace CALNETEC.Environment.Session
{

	/// <summary>
	/// Argumentklasse für den ClientSessionManipulate Event.
	/// </summary>
	public class ClientSessionManipulateEventArgs
	{
		public bool Cancel
		{
			get
			{
				return this.cancel;
			}
			set
			{
				cancel = value;
			}
		}
		private bool cancel;
		public Guid ClientSessionId
		{
			get
			{
				return this.clientSessionId;
			}
			set
			{
				this.clientSessionId = value;
			}
		}
		private Guid clientSessionId = Guid.Empty;

		public ClientSessionManipulateEventArgs(Guid yId)
		{
			this.clientSessionId = yId;
		}
		public ClientSessionManipulateEventArgs(Guid yId, bool yCancel)
		{
			this.clientSessionId = yId;
			this.cancel = yCancel;
		}
	}
}
