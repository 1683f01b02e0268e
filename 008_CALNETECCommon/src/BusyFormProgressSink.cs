using System;

namespace CALNETEC.Common
{

	///<summary>Diese Klasse ist die Standardimplementation des IProgressSink-Interfaces zur Anzeige der Fortschrittsanzeige mit der Klasse Busy.BusyForm.</summary>
	///<seealso cref="Busy.BusyForm"/>
	///<seealso cref="IProgressSink"/>
	[Serializable]
	public class BusyFormProgressSink : MarshalByRefObject, System.Runtime.Remoting.Lifetime.ISponsor, IProgressSink, IDisposable, IProgressSinkEx
	{
		/// <summary>
		/// Decides whether the remoting lease is renewed. Close sets it to false.
		/// </summary>
		private bool _alive = true;
		/// <summary>
		/// Starts at construction time, so the first update after that is always shown.
		/// </summary>
		private DateTime _nextSet = DateTime.Now;
		private TimeSpan _interval = TimeSpan.FromSeconds(1);

		///<summary>Konstruktor</summary>
		public BusyFormProgressSink()
		{
		}

		///<summary>Destruktor.</summary>
		~BusyFormProgressSink()
		{
			this.Dispose(false);
		}

		///<summary>Freigabe von Ressourcen des Objektes. Die Fortschrittsanzeige wird geschlossen.</summary>
		///<param name="yInDispose">Falls yInDispose = true können managed und unmanaged Ressourcen freigegeben werden,
		/// falls yInDispose=false nur unmanaged.</param>
		protected virtual void Dispose(bool yInDispose)
		{
			// Close
			this.Close();
		}

		///<summary>Freigabe von Ressourcen des Objektes. Die Fortschrittsanzeige wird geschlossen.</summary>
		///<remarks>
		///<para>Diese Methode sollte aus Ressourcenoptimierungsgründen von der anderen AppDomain aufgerufen werden.</para>
		///</remarks>
		public void Dispose()
		{
			// Alle Ressourcen freigeben, auch Managed Objects
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}

		///<summary>Der Intervall, in dem neue Werte angezeigt werden.</summary>
		///<seealso cref="TimeSpan"/>
		public TimeSpan Interval { get { return _interval; } set { _interval = value; } }

		///<summary>Diese Methode schließt die Anzeige des Fortschrittes und beendet den Fortschrittsdialog.</summary>
		public void Close()
		{
			// Once _alive is false, Renewal returns zero and the lease is no longer extended.
			Common.Busy.BusyForm.HideForm();
			_alive = false;
		}

		#region unmittelbar verfügbare Methode für Aufrufe über Remoting

		///<summary>Dieses Methode setzt einen neuen Wert im Fortschrittsdialog.</summary>
		///<param name="yProgress">Die anzuzeigende Fortschrittsinformation.</param>
		public void SetProgress(IProgress yProgress)
		{
			SetProgress(yProgress, false);
		}

		///<summary>Dieses Methode setzt einen neuen Wert im Fortschrittsdialog.</summary>
		///<param name="yProgress">Die anzuzeigende Fortschrittsinformation.</param>
		///<param name="yAlways">Falls true, wird der Wert unabhängig vom Intervall angezeigt.</param>
		public void SetProgress(IProgress yProgress, bool yAlways)
		{
			// Throttles to one update per Interval unless yAlways is set. Skipped values are
			// dropped, not queued: with the default of 1 second, calls every 0.2 s show about
			// every fifth value.
			if (yAlways || DateTime.Now > _nextSet)
			{
				// ShowForm is called only when the status text differs from the one shown.
				if (Common.Busy.BusyForm.StatusText != yProgress.Status)
				{
					Common.Busy.BusyForm.ShowForm(yProgress.Status);
				}

				// A percentage of 0 is not passed on, so the bar keeps its previous value.
				if (yProgress.PercentDouble > 0)
				{
					Common.Busy.BusyForm.SetProgress(yProgress.PercentDouble);
				}

				_nextSet = DateTime.Now.Add(_interval);
			}
		}

		#endregion

		#region ISponsor-Member

		/// <summary>
		/// Registers itself as sponsor of its own lease, and only while the lease is still in its
		/// initial state.
		/// </summary>
		public override object InitializeLifetimeService()
		{
			System.Runtime.Remoting.Lifetime.ILease lease =
				base.InitializeLifetimeService() as System.Runtime.Remoting.Lifetime.ILease;

			if (lease.CurrentState == System.Runtime.Remoting.Lifetime.LeaseState.Initial)
			{
				lease.Register(this);
			}

			return lease;
		}

		/// <summary>
		/// Renews by five minutes while alive. After Close, a zero renewal lets the lease expire.
		/// </summary>
		TimeSpan System.Runtime.Remoting.Lifetime.ISponsor.Renewal(System.Runtime.Remoting.Lifetime.ILease lease)
		{
			if (_alive)
				return TimeSpan.FromMinutes(5);
			else
				return TimeSpan.Zero;
		}

		#endregion
	}

}
