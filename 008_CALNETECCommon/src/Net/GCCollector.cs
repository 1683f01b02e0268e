namespace CALNETEC.Common.Net
{
	using System ;
	using System.Runtime ;
	using System.Threading ;

	/// <summary>
	/// Prüft nach StartTimer alle TimerIntervallMinutes den Speicherverbrauch und stößt den Garbage Collector an,
	/// sobald er ThresholdKBytes übersteigt. DoCollectNow sammelt sofort.
	/// </summary>
	public class GCCollector : MarshalByRefWithLifetimeManagement, IGCCollector
	{
		private double _timerIntervallMinutes = 2.0d ;
		private long _thresholdKBytes = 12288L ;
		private Timer _timer = null ;
		private object _syncRoot = new object () ;

		public GCCollector ()
		{
		}

		protected override void Dispose ( bool yInDispose )
		{
			base.Dispose ( yInDispose ) ;
			StopTimer () ;
		}

		/// <summary>
		/// Prüfintervall in Minuten; wirkt beim nächsten StartTimer.
		/// </summary>
		public double TimerIntervallMinutes
		{
			get { return _timerIntervallMinutes ; }
			set { _timerIntervallMinutes = value ; }
		}

		/// <summary>
		/// Speichergrenze in KBytes, ab der der Timer sammelt.
		/// </summary>
		public long ThresholdKBytes
		{
			get { return _thresholdKBytes ; }
			set { _thresholdKBytes = value ; }
		}

		/// <summary>
		/// Startet (oder startet neu) die zyklische Prüfung.
		/// </summary>
		public void StartTimer ()
		{
			lock ( _syncRoot )
			{
				TimeSpan interval = TimeSpan.FromMinutes ( _timerIntervallMinutes ) ;
				if ( _timer == null )
					_timer = new Timer ( new TimerCallback ( TimerElapsed ), null, interval, interval ) ;
				else
					_timer.Change ( interval, interval ) ;
			}
		}

		private void StopTimer ()
		{
			lock ( _syncRoot )
			{
				if ( _timer != null )
					_timer.Dispose () ;
				_timer = null ;
			}
		}

		private void TimerElapsed ( object yState )
		{
			if ( GetSpeicherverbrauch () > _thresholdKBytes )
				DoCollectNow () ;
		}

		/// <summary>
		/// Aktueller verwalteter Speicherverbrauch in KBytes.
		/// </summary>
		public long GetSpeicherverbrauch ()
		{
			return GC.GetTotalMemory ( false ) / 1024L ;
		}

		public void DoCollectNow ()
		{
			DoCollectNow ( GCCollectorOptions.None ) ;
		}

		public void DoCollectNow ( GCCollectorOptions yOptions )
		{
			if ( ( yOptions & GCCollectorOptions.LOHCompaction ) != 0 )
				GCSettings.LargeObjectHeapCompactionMode = GCLargeObjectHeapCompactionMode.CompactOnce ;

			bool blocking = ( yOptions & GCCollectorOptions.Blocking ) != 0 ;
			GC.Collect ( GC.MaxGeneration, GCCollectionMode.Forced, blocking ) ;
			if ( blocking )
			{
				// Synchron: auf die Finalizer warten und den von ihnen freigegebenen Speicher gleich mit einsammeln.
				GC.WaitForPendingFinalizers () ;
				GC.Collect ( GC.MaxGeneration, GCCollectionMode.Forced, true ) ;
			}
		}
	}
}
