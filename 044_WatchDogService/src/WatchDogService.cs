/*
 * Hosts the watchdog as a Windows service and holds the program's entry point. Main sets up
 * unhandled-exception handling and lets the self-installer and the daemon base class register and
 * then handle command-line parameters. It runs the service only if neither of them handled the
 * parameters. The service mirrors the daemon: OnStart resets the stop event and starts a worker
 * thread. That thread creates the watchdog client with the service's event log, waits for OnStop
 * to set the event, and then stops and unregisters all remoting channels.
 */
using System;
using System.Diagnostics;
using System.ServiceProcess;

using CALNETEC.Common;
using CALNETEC.Common.Daemons;
using CALNETEC.Common.Exceptions;
using CALNETEC.Common.Net;
using CALNETEC.Common.ParameterHandling;
using CALNETEC.Common.WindowsService;

using CALNETEC.Environment.Data.Configuration.Static;

namespace WatchDogService
{
	public class WatchDogService : ServiceBase
	{
		private CoreStaticConfiguration _staticConfig;
		private EngineThread myWatchDogThread;

		private System.Threading.ManualResetEvent _stopEvent = new System.Threading.ManualResetEvent(false);

        /// <summary>
        /// Required designer variable.
        /// </summary>
		private System.ComponentModel.Container components = null;

		public WatchDogService()
		{
            DebugLog.WriteLine("Lade statische Konfiguration...");
            _staticConfig = new CoreStaticConfiguration();
			// The configuration is read before the name is set, because ServiceName is taken from
			// it below.
			_staticConfig.ReadFromAppSettings();

			// This call is required by the Designer.
			InitializeComponent();

            // Now set the name, with the loaded configuration.
            ServiceName = _staticConfig.ServiceName;
            DebugLog.WriteLine("ServiceName mit " + ServiceName + " festgesetzt.");
		}

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
		}
		#endregion

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
		protected override void Dispose( bool disposing )
		{
			// The container is disposed only on explicit disposal, not when disposing is false.
			if(disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose (disposing);
		}
		
        #region Start & Stop hooks
        protected override void OnStart(string[] args)
		{
            DebugLog.WriteLine("Starte WatchDog...");

			_stopEvent.Reset();
			// check cadaemons
			myWatchDogThread = new EngineThread(new System.Threading.ThreadStart(WatchDogThread));
			myWatchDogThread.Name = "WatchDogRunningThread";
			myWatchDogThread.Start();
		}

		protected override void OnStop()
		{
            DebugLog.WriteLine("Service soll beendet werden, sende Signal zum Stoppen des Watchdogs...");
			_stopEvent.Set();
            DebugLog.WriteLine("Signal zum Stoppen gesendet.");
		}

        #endregion

        public void WatchDogThread()
		{
            DebugLog.WriteLine("Starte WatchDog...");

			// If creating the client throws, the exception text goes to the service's event log.
			// The thread still goes on to wait for the stop signal, so the service stays running
			// until it is stopped.
			try
			{
				new ClientForCoreAdminWatchDog(_staticConfig, EventLog, false);
			}
			catch (Exception e)
			{
				EventLog.WriteEntry(new ExceptionInfo(e).ToString());
			}
			
            DebugLog.WriteLine("Warte auf Signal zum Beenden des WatchDogs...");
			// The event is reset in OnStart, so a stop signal set while the client was still being
			// created ends the wait as well.
			_stopEvent.WaitOne();
            DebugLog.WriteLine("Signal zum Beenden des WatchDogs erhalten, beende jetzt.");

            DebugLog.WriteLine("Schließe alle Channels...");
			RemotingUtilities.StopAndUnregisterAllRegisteredChannels();			

		}

		static void Main(string[] yArgs)
		{
			AssemblyResolveHelper.LinkHandleUnhandledExceptions();
			ParameterParser parameterParser = new ParameterParser();
			SelfInstaller.PrepareParameterParser(parameterParser);
			PELMETRADaemonBase.PrepareParameterParser(parameterParser);

			ExceptionListener exceptionListener = new ExceptionListener("HandleParameters"); 
			// bRunMain stays true when parsing fails or when neither handler reports that it
			// handled the parameters. If either handler returns true, the service is not run.
			bool bRunMain = true;
			if (parameterParser.Parse(yArgs))
			{
				if (PELMETRADaemonBase.HandleParameterParser<WatchDogDaemon>("WatchDog", parameterParser, exceptionListener))
					bRunMain = false;
				if (SelfInstaller.HandleParameterParser("WatchDogService", parameterParser, exceptionListener))
					bRunMain = false;
			}
			if (bRunMain)
			{
				ServiceBase[] ServicesToRun;
				ServicesToRun = new ServiceBase[] { new WatchDogService() };
				// Run blocks while the service control manager calls OnStart and OnStop on the
				// service.
				ServiceBase.Run(ServicesToRun);
			}

		}
	}
}
