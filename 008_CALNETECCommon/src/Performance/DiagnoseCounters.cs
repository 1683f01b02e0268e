/*
 * Keeps counters by name in two parallel structures: an ArrayList preserving insertion order for
 * enumeration and sums, and a Hashtable keyed by the trimmed, upper-cased name for lookup, so "
 * load " and "Load" reach the same counter. Name-based StartTimer and StopTimer calls go through
 * the indexer, which creates a default counter on first use, then delegate to that counter under
 * the collection's lock. A shared static instance is available through CurrentCounters. Sponsoring
 * is passed to each member, and disposal disposes each member.
 */
using System;
using System.Collections;
using System.Runtime.Remoting.Messaging;

namespace CALNETEC.Common.Performance
{
	[Serializable]

	public class DiagnoseCounters : MarshalByRefWithLifetimeManagement, IEnumerable, IDisposable
	{
		private ArrayList _alCounters = new ArrayList();
		private Hashtable _htCountersByKey = new Hashtable();

		/// <summary>
		/// Created on first access with double-checked locking on a separate static lock object.
		/// </summary>
		private static DiagnoseCounters _currentCounters = null;

		public static DiagnoseCounters CurrentCounters
		{
			get
			{
				if (_currentCounters == null)
				{
					lock (_lockObjectCurrentCounters)
					{
						if (_currentCounters == null)
							_currentCounters = new DiagnoseCounters();
					}
				}

				return _currentCounters;
			}
		}

		private static object _lockObjectCurrentCounters = new object();

		private object _syncRoot = new object();

		#region public members

		public DiagnoseCounters()
		{
		}

		#endregion

		#region Properties

		public int Count
		{
			get
			{
				lock (SyncRoot)
					return _alCounters.Count;
			}
		}

		/// <summary>
		/// Never returns null: a missing name is added as a new counter with default options. A
		/// null name throws NullReferenceException from Trim.
		/// </summary>
		public  DiagnoseCounter this[string yName]
		{
			get
			{
				lock (SyncRoot)
				{
					string key = GetKeyFromName(yName);
					DiagnoseCounter counter = _htCountersByKey[key] as DiagnoseCounter;
					if (counter == null)
						counter = AddCounter(yName);

					return counter;
				}
			}
		}

		public object SyncRoot
		{
			get { return _syncRoot; }
			set { _syncRoot = value; }
		}

		#endregion

		#region public methods - Add-, Remove-, Clear-, StartTimer- and StopTimer- Methods

		public DiagnoseCounter AddCounter(string yName)
		{
			return AddCounter(DiagnoseCounter.CreateDefaultCounter(yName));
		}

		/// <summary>
		/// Returns null and leaves the collection unchanged when a counter with the same key is
		/// present; the existing counter is not returned.
		/// </summary>
		public DiagnoseCounter AddCounter(DiagnoseCounter yCounter)
		{
			lock (SyncRoot)
			{
				if (!ContainsCounter(yCounter))
				{
					HandleAddCounter(yCounter);

					return yCounter;
				}
				else
				{
					return null;
				}
			}
		}

		/// <summary>
		/// Unknown names are ignored. The removed counter is not disposed; only its sponsoring is
		/// closed.
		/// </summary>
		public void RemoveCounter(string yName)
		{
			lock (SyncRoot)
			{
				string key = GetKeyFromName(yName);
				DiagnoseCounter counter = _htCountersByKey[key] as DiagnoseCounter;
				if (counter != null)
					HandleRemoveCounter(counter);
			}
		}

		/// <summary>
		/// Each member is disposed, which also disposes its own sub-counters, before both
		/// structures are emptied.
		/// </summary>
		public void ClearCounters()
		{
			lock (SyncRoot)
			{
				foreach (DiagnoseCounter counter in _alCounters)
				{
					counter.Dispose();
				}

				_alCounters.Clear();
				_htCountersByKey.Clear();
			}
		}

		/// <summary>
		/// OneWay marks the call for remoting so the caller does not wait; no result or exception
		/// comes back.
		/// </summary>
		[OneWay]
		public void StartTimerOneWay(string yName)
		{
			StartTimer(yName);
		}

		public DiagnoseCounter StartTimer(string yName)
		{
			lock (SyncRoot)
			{
				DiagnoseCounter counter = this[yName];
				counter.StartTimer();
				return counter;
			}
		}

		/// <summary>
		/// Replaces the counter's whole option set, not just adding flags, before starting.
		/// </summary>
		public DiagnoseCounter StartTimer(string yName, DiagnoseCounterOptions yOptions)
		{
			lock (SyncRoot)
			{
				DiagnoseCounter counter = this[yName];
				counter.Options = yOptions;
				counter.StartTimer();
				return counter;
			}
		}

		public DiagnoseCounter StartTimer(string yName, string yDescription)
		{
			lock (SyncRoot)
			{
				DiagnoseCounter counter = this[yName];
				counter.StartTimer(yDescription);
				return counter;
			}
		}

		public DiagnoseCounter StartTimer(string yName, string yStartDescription, DiagnoseCounterOptions yOptions)
		{
			lock (SyncRoot)
			{
				DiagnoseCounter counter = this[yName];
				counter.Options = yOptions;
				counter.StartTimer(yStartDescription);
				return counter;
			}
		}

		[OneWay]
		public void StopTimerOneWay(string yName)
		{
			StopTimer(yName);
		}

		public DiagnoseCounter StopTimer(string yName)
		{
			lock (SyncRoot)
			{
				DiagnoseCounter counter = this[yName];
				counter.StopTimer();
				return counter;
			}
		}

		public DiagnoseCounter StopTimer(string yName, string yStopDescription)
		{
			lock (SyncRoot)
			{
				DiagnoseCounter counter = this[yName];
				counter.StopTimer(yStopDescription);
				return counter;
			}
		}

		/// <summary>
		/// With yRestart the next round starts right after the stop under the same lock, so no
		/// other caller acts in between.
		/// </summary>
		public DiagnoseCounter StopTimer(string yName, string yStopDescription, bool yRestart)
		{
			lock (SyncRoot)
			{
				DiagnoseCounter counter = this[yName];
				counter.StopTimer(yStopDescription);

                if (yRestart)
					counter.StartTimer();

				return counter;
			}
		}

		public void ResetCounters()
		{
			lock (SyncRoot)
			{
				foreach (DiagnoseCounter counter in _alCounters)
				{
					counter.ResetCounter();
				}
			}
		}

		/// <summary>
		/// Sums each member's TotalElapsedTime, which includes rounds still running.
		/// </summary>
		public TimeSpan CalcTotalElapsedTimeSumme()
		{
			lock (SyncRoot)
			{
				TimeSpan summe = TimeSpan.Zero;

				foreach (DiagnoseCounter counter in _alCounters)
				{
					summe = summe + counter.TotalElapsedTime;
				}

				return summe;
			}
		}

		#endregion

		#region zusätzliche Methoden: eigene Hilfsmethoden

		private void HandleAddCounter(DiagnoseCounter yCounter)
		{
			lock (SyncRoot)
			{
				string key = GetKeyFromCounter(yCounter);

				_alCounters.Add(yCounter);
				_htCountersByKey[key] = yCounter;

				// A counter added while the collection's sponsoring is active joins it at once;
				// otherwise it joins on the next StartSponsoring.
				if (SponsoringAlive)
					yCounter.StartSponsoring();
			}
		}

		private void HandleRemoveCounter(DiagnoseCounter yCounter)
		{
			lock (SyncRoot)
			{
				string key = GetKeyFromCounter(yCounter);

				DiagnoseCounter counter = _htCountersByKey[key] as DiagnoseCounter;

				if (counter != null)
				{
					_alCounters.Remove(counter);
					_htCountersByKey.Remove(key);

					if (counter.SponsoringAlive)
						counter.CloseSponsoring();
				}
			}
		}

		private bool ContainsCounter(string yName)
		{
			lock (SyncRoot)
			{
				string key = GetKeyFromName(yName);

				return _htCountersByKey.ContainsKey(key);
			}
		}

		private bool ContainsCounter(DiagnoseCounter yCounter)
		{
			lock (SyncRoot)
			{
				string key = GetKeyFromCounter(yCounter);

				return _htCountersByKey.ContainsKey(key);
			}
		}

		private string GetKeyFromCounter(DiagnoseCounter yCounter)
		{
			return yCounter.Name.Trim().ToUpper();
		}

		private string GetKeyFromName(string yName)
		{
			return yName.Trim().ToUpper();
		}

		#endregion

		#region Implementation des Interface: IEnumerable

		public IEnumerator GetEnumerator()
		{
			lock (SyncRoot)
			{
				// Enumerates a copy, so loops run without the lock and adds or removes during
				// iteration do not invalidate the enumerator.
				ArrayList list = new ArrayList(_alCounters);
				return list.GetEnumerator();
			}
		}

		#endregion

		#region Methoden für das Sponsoring

		public override void StartSponsoring()
		{
			base.StartSponsoring();

			foreach (DiagnoseCounter counter in _alCounters)
			{
				counter.StartSponsoring();
			}
		}

		public override void CloseSponsoring()
		{
			base.CloseSponsoring();

			foreach (DiagnoseCounter counter in _alCounters)
			{
				counter.CloseSponsoring();
			}
		}

		#endregion

		#region überschriebene Methoden

		protected override void Dispose(bool yInDispose)
		{
			// Members are cleared and disposed before the base disposal runs.
			ClearCounters();

			base.Dispose(yInDispose);
		}

		#endregion
	}
}
