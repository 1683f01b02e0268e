using System;

namespace CALNETEC.Subscriptions
{
	/// <summary>
	/// Umgebung des SubscriptionManagers (Serverinstanz), über die er den Zustand der Client-Sessions erfragt.
	/// </summary>
	public interface ISubscriptionManagerEnvironment
	{
		/// <summary>
		/// Gibt den Zeitpunkt des letzten KeepAlive der Session zurück.
		/// </summary>
		DateTime GetClientSessionLastKeepAlive(Guid ySessionID);

		/// <summary>
		/// Gibt zurück, ob die Session (noch) als aktiv gilt.
		/// </summary>
		bool GetClientSessionIsActive(Guid ySessionID);

		/// <summary>
		/// Versucht, eine nicht mehr aktive Session wiederzubeleben.
		/// </summary>
		bool TryRespawnClientSession(Guid ySessionID);
	}
}
