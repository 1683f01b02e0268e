using System;
using System.Collections;
using System.Collections.Generic;

using CALNETEC.Common.Exceptions;

namespace CALNETEC.Subscriptions
{
	/// <summary>
	/// Die beim SubscriptionManager registrierten Subscriptions (als SubscriptionHolder).
	/// Aufzählungen laufen über eine Kopie, die Liste darf sich währenddessen ändern.
	/// </summary>
	internal class SubscriptionHolderCollection : IEnumerable
	{
		private SubscriptionManager _manager;
		private List<SubscriptionHolder> _holders = new List<SubscriptionHolder>();

		public SubscriptionHolderCollection(SubscriptionManager yManager)
		{
			_manager = yManager;
		}

		private SubscriptionHolder[] GetHolders()
		{
			lock (_holders)
			{
				return _holders.ToArray();
			}
		}

		private SubscriptionHolder FindHolder(Guid ySubscriptionID)
		{
			lock (_holders)
			{
				return _holders.Find(h => h.SubscriptionID == ySubscriptionID);
			}
		}

		/// <summary>
		/// Nimmt eine Subscription auf; ist sie (mit ihrer Id) schon registriert, wird nur ihr Proxy erneuert.
		/// </summary>
		public void Add(Subscription ySubscription, string yObjectUrl)
		{
			SubscriptionHolder existing = FindHolder(ySubscription.Id);
			if (existing != null)
			{
				existing.NoticeAlive(ySubscription, yObjectUrl);
				return;
			}
			SubscriptionHolder holder = new SubscriptionHolder(_manager, ySubscription, yObjectUrl);
			lock (_holders)
			{
				_holders.Add(holder);
			}
		}

		/// <summary>
		/// Übergibt für jede unter dem Namen registrierte Subscription einen Aktivierungsjob an den Activator.
		/// </summary>
		public void ActivateSubscription(string yName, SubscriptionActivationInfoSet yInfoSet)
		{
			foreach (SubscriptionHolder holder in GetHolders())
			{
				if (String.Equals(holder.Name, yName, StringComparison.InvariantCultureIgnoreCase))
				{
					_manager.Activator.AddSubscriptionToActivate(holder, yInfoSet);
				}
			}
		}

		/// <summary>
		/// Vermerkt die Meldung des Clients; eine nicht (mehr) registrierte Subscription wird wieder aufgenommen.
		/// </summary>
		public void CheckSubscription(Subscription ySubscription, string yObjectUrl)
		{
			SubscriptionHolder holder = FindHolder(ySubscription.Id);
			if (holder != null)
			{
				holder.NoticeAlive(ySubscription, yObjectUrl);
			}
			else
			{
				SubsDebugLogP.WriteLine(SubscriptionManager._logChannel, "Subscription {0} war nicht registriert und wird wieder aufgenommen.", ySubscription.Id);
				Add(ySubscription, yObjectUrl);
			}
		}

		public void RemoveSubscriptionWithID(Guid ySubscriptionID)
		{
			lock (_holders)
			{
				_holders.RemoveAll(h => h.SubscriptionID == ySubscriptionID);
			}
		}

		/// <summary>
		/// Entfernt alle Subscriptions der Session und gibt ihre Anzahl zurück.
		/// </summary>
		public int RemoveAllWithSessionID(Guid ySessionID)
		{
			lock (_holders)
			{
				return _holders.RemoveAll(h => h.SessionId == ySessionID);
			}
		}

		/// <summary>
		/// Prüft die Subscriptions, deren Client sich länger als die Toleranzzeit nicht gemeldet hat, auf Erreichbarkeit.
		/// Wer öfter als MaxErrorCount nicht erreichbar war, wird samt seinen anstehenden Jobs entfernt.
		/// </summary>
		public void ClearUnusedSubscriptions(SubscriptionActivator yActivator)
		{
			DateTime aliveLimit = DateTime.Now.AddMinutes(-SubscriptionManager.ToleranceAliveSessionLastKeepAliveMinutes);
			foreach (SubscriptionHolder holder in GetHolders())
			{
				try
				{
					if (holder.LastAlive >= aliveLimit || holder.CheckIsAlive())
						continue;
					if (holder.ErrorCount > SubscriptionManager.MaxErrorCount)
					{
						lock (_holders)
						{
							_holders.Remove(holder);
						}
						int removedJobs = 0;
						if (yActivator != null)
							removedJobs = yActivator.RemoveJobsForSubscriptionHolder(holder);
						SubsDebugLogW.WriteLine(SubscriptionManager._logChannelGC, "{0} nach {1} Fehlern entfernt ({2} Jobs).", holder, holder.ErrorCount, removedJobs);
					}
				}
				catch (Exception ex)
				{
					SubsDebugLogE.WriteLine(SubscriptionManager._logChannelGC, "Fehler beim Prüfen von {0}:\r\n{1}", holder, new ExceptionInfo(ex));
				}
			}
		}

		public IEnumerator GetEnumerator()
		{
			return GetHolders().GetEnumerator();
		}
	}
}
