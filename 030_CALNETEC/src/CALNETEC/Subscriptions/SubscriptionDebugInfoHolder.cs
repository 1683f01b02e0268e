/*
 * Copies the values of a live SubscriptionHolder into a detached, read-only, serializable snapshot
 * for display. Instances come only from FromSubscriptionHolder. CompareTo sorts them by name,
 * ignoring case, then by workstation ID.
 */
using System;

namespace CALNETEC.Subscriptions
{
	/// <summary>
	/// Momentaufnahme einer registrierten Subscription für die Anzeige (nur zu Debug-Zwecken).
	/// Sortiert nach Name und Workstation.
	/// </summary>
	[Serializable()]
	public class SubscriptionDebugInfoHolder : IComparable
	{
		private string _name;
		private Guid _workstationID;
		private Guid _sessionID;
		private Guid _subscriptionID;
		private int _errorCount;
		private DateTime _lastAlive;
		private string[] _reconnectionUrls;

		/// <summary>
		/// Private, so every instance is filled by the factory below.
		/// </summary>
		private SubscriptionDebugInfoHolder()
		{
		}

		internal static SubscriptionDebugInfoHolder FromSubscriptionHolder(SubscriptionHolder yHolder)
		{
			SubscriptionDebugInfoHolder info = new SubscriptionDebugInfoHolder();
			info._name = yHolder.Name;
			info._workstationID = yHolder.WorkstationId;
			info._sessionID = yHolder.SessionId;
			info._subscriptionID = yHolder.SubscriptionID;
			info._errorCount = yHolder.ErrorCount;
			info._lastAlive = yHolder.LastAlive;
			// The array is cloned so later changes in the holder don't leak into the snapshot; the
			// holder keeps it non-null, starting empty.
			info._reconnectionUrls = (string[])yHolder.ReconnectionUrls.Clone();
			return info;
		}

		public string Name
		{
			get { return _name; }
		}

		public Guid WorkstationID
		{
			get { return _workstationID; }
		}

		public Guid SessionID
		{
			get { return _sessionID; }
		}

		public Guid SubscriptionID
		{
			get { return _subscriptionID; }
		}

		public int ErrorCount
		{
			get { return _errorCount; }
		}

		public DateTime LastAlive
		{
			get { return _lastAlive; }
		}

		public string[] ReconnectionUrls
		{
			get { return _reconnectionUrls; }
		}

		public int CompareTo(object yObj)
		{
			SubscriptionDebugInfoHolder other = yObj as SubscriptionDebugInfoHolder;
			// Null or any other type counts as smaller, so it sorts before this snapshot.
			if (other == null)
				return 1;
			// For example, "Orders" and "orders" compare as equal here, so the workstation Guid
			// decides their order.
			int result = String.Compare(_name, other._name, StringComparison.InvariantCultureIgnoreCase);
			if (result == 0)
				result = _workstationID.CompareTo(other._workstationID);
			return result;
		}
	}
}
