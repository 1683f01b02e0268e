/*
 * Gives ClientSessionRegularDropped handlers the session object the manager looked up by id; it is
 * set once in the constructor and is read-only after that.
 */
using CALNETEC.Environment.Data.Session;

namespace CALNETEC.Environment.Session
{
	/// <summary>
	/// Argumentklasse für den ClientSessionTell Event.
	/// </summary>
	public class ClientSessionTellEventArgs
	{
		private ClientSession clientSession;

		public ClientSession ClientSession
		{
			get
			{
				return this.clientSession;
			}
		}
		public ClientSessionTellEventArgs(ClientSession ySession)
		{
			this.clientSession = ySession;
		}
	}
}
