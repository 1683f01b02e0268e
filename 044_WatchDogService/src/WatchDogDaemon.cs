/*
 * Runs the watchdog as a daemon on top of the shared daemon base class. The constructor loads the
 * static configuration, switches logging on or off from it, and takes the daemon name from the
 * configured service name. OnStart resets the shared stop event and starts a worker thread. That
 * thread creates the watchdog client and logs any exception it throws. It then blocks until OnStop
 * sets the event, and finally stops and unregisters all remoting channels.
 */
using System;

using CALNETEC.Common;
using CALNETEC.Common.Daemons;
using CALNETEC.Common.Exceptions;
using CALNETEC.Common.Net;

using CALNETEC.Environment.Data.Configuration.Static;

namespace WatchDogService
{
	public class WatchDogDaemon: PELMETRADaemonBase
	{
		private System.Threading.ManualResetEvent _stopEvent = new System.Threading.ManualResetEvent(false);
		private CoreStaticConfiguration _staticConfig;
		private EngineThread myWatchDogThread;

		public WatchDogDaemon()
			: base()
		{
			_staticConfig = new CoreStaticConfiguration();
			_staticConfig.ReadFromAppSettings();

			DebugLog.DoLogging = _staticConfig.LogsEnabled;
	
			DaemonName = _staticConfig.ServiceName;
			DebugLogI.WriteLine("DaemonName mit " + DaemonName + " festgesetzt.");
		}
		
		#region Start & Stop hooks

		protected override void OnStart(string[] yArgs)
		{
			DebugLogI.WriteLine("Starte WatchDog...");
			
			_stopEvent.Reset();
			// check cadaemons
			myWatchDogThread = new EngineThread(new System.Threading.ThreadStart(WatchDogThread));
			myWatchDogThread.Name = "WatchDogRunningThread";
			myWatchDogThread.Start();
		}

		protected override void OnStop()
		{
			DebugLogI.WriteLine("Service soll beendet werden, sende Signal zum Stoppen des Watchdogs...");
			_stopEvent.Set();
			DebugLogI.WriteLine("Signal zum Stoppen gesendet.");
		}

		#endregion

		public void WatchDogThread()
		{
			DebugLog.WriteLine("Starte WatchDog...");

			try
			{
				// The client gets no event log and true as its third argument, while the service
				// variant passes its event log and false. The created instance is not kept in any
				// field.
				new ClientForCoreAdminWatchDog(_staticConfig, null, true);
			}
			catch (Exception e)
			{
				DebugLogE.WriteLine("Fehler:\r\n{0}", new ExceptionInfo(e));

			}
			
			DebugLog.WriteLine("Warte auf Signal zum Beenden des WatchDogs...");
			// The event is reset in OnStart, so a Set that OnStop issued while the client was still
			// being created ends the wait as well.
			_stopEvent.WaitOne();
			DebugLog.WriteLine("Signal zum Beenden des WatchDogs erhalten, beende jetzt.");

			DebugLog.WriteLine("Schließe alle Channels...");
			RemotingUtilities.StopAndUnregisterAllRegisteredChannels();			

		}

	}
}
