/*
 * Runs a core engine as a Windows service, installs that service, and lets the same executable act
 * as a daemon or self-installer instead. Main parses the command line and starts CoreService under
 * the Service Control Manager unless the daemon or installer handling claims the arguments.
 * CoreService reads its static configuration once, on first access, from app settings. It uses
 * that configuration for its service name and to build a CoreRunner, which it starts and stops
 * while a timer asks the SCM for more time. ProjectInstaller reads the same configuration from the
 * executable's .config file to set the account, name, dependencies and target machine.
 * TestForCoreService drives start and stop directly inside a console process.
 */
using System;
using System.Reflection;
using System.Diagnostics;
using System.ComponentModel;
using System.ServiceProcess;
using System.Configuration.Install;
using System.Security.Principal;
using System.Threading;
using CALNETEC.Common;
using CALNETEC.Common.WindowsService;
using CALNETEC.Common.ParameterHandling;
using CALNETEC.Common.Exceptions;
using CALNETEC.Common.Net;
using CALNETEC.Common.Daemons;
using CALNETEC.Common.SQL;
using CALNETEC.Environment.Data.Configuration.Static;
using CALNETEC.Security;

namespace CoreService
{
	public class CoreService : EngineServiceBase
	{
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// System.Timers.Timer repeats by default, so while OnStart or OnStop runs, each 5000 ms
		/// tick asks for 10 more seconds and keeps the SCM deadline ahead of the work.
		/// </summary>
		private System.Timers.Timer _requestAdditionalTimeTimer = new System.Timers.Timer(5000);

		public CoreService()
		{
			// This is the first access to the configuration property, so app settings are read
			// here, before ServiceName and the runner use them.
			DebugLog.DoLogging = CoreStaticConfiguration.LogsEnabled;
			_requestAdditionalTimeTimer.Elapsed +=new System.Timers.ElapsedEventHandler(_requestAdditionalTimeTimer_Elapsed);
			// ServiceName is set first, because the service's EventLog takes it as its source
			// when it is first read.
			InitializeComponent();	
			// The runner gets the service's EventLog, so the runner's logging also goes to the
			// service's event log.
			_runner = new CoreRunner(CoreStaticConfiguration, EventLog /* protokollieren auch im Eventlog */);
			CanStop=true;
			CanPauseAndContinue=false;
		}


		private void InitializeComponent()
		{
			ServiceName = CoreStaticConfiguration.ServiceName;
		}



		protected override void Dispose( bool disposing )
		{
			if (disposing && components!= null)
				components.Dispose();
			base.Dispose( disposing );
		}
		
		protected override void OnStart(string[] args)
		{
			_requestAdditionalTimeTimer.Start();
			// The finally block stops the timer even if starting throws, so no extension requests
			// follow once OnStart has returned.
			try
			{
				WorkerThreadPerformStart();
			}
			finally
			{
				_requestAdditionalTimeTimer.Stop();
			}
		}
		public void WorkerThreadPerformStart()
		{
			RemotingUtilities.ConfigureRemotingForCustomErrorsOff();
			_runner.Start(false /*noRegister*/);
		}


		protected override void OnStop()
		{
			_requestAdditionalTimeTimer.Start();
			try
			{
				WorkerThreadPerformStop();
			}
			finally
			{
				_requestAdditionalTimeTimer.Stop();
			}
		}
		/// <summary>
		/// Shutdown order is runner first, then every transaction manager still open, then the
		/// remoting channels.
		/// </summary>
		public void WorkerThreadPerformStop()
		{
			DebugLog.WriteLine("CoreService: Soll nun beenden...");
			_runner.Stop();
			foreach (TransactionManager tm in TransactionManager.NotClosedTransactionManagers)
				tm.Close();
			DebugLog.WriteLine("CoreService: Beendet.");
			DebugLog.WriteLine("Schließe alle Channels...");
			RemotingUtilities.StopAndUnregisterAllRegisteredChannels();
		}


		public CoreStaticConfiguration CoreStaticConfiguration
		{
			get
			{
				// The configuration is created and read only once. Later calls return the same
				// instance, so Save in the test harness writes what the service uses.
				if (_coreStaticConfiguration==null)
				{
					_coreStaticConfiguration = new CoreStaticConfiguration();
					_coreStaticConfiguration.ReadFromAppSettings();
				}
				return _coreStaticConfiguration;
			}
		}
		private CoreStaticConfiguration _coreStaticConfiguration = null;

		public CoreRunner Runner
		{
			get { return _runner; }
		}
		private CoreRunner _runner;

		//zeitweise TimeOut erhöhen, damit der OnStart bzw OnStop nicht ein TimeOut auslöst
		private void _requestAdditionalTimeTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
		{
			// The result of the request is only logged. A refused extension does not stop the
			// start or stop in progress.
			if (RequestAdditionalTime(TimeSpan.FromSeconds(10)))
				DebugLog.WriteLine("SCM-TimeOut um 10 Sekunden verlängert.");
			else
				DebugLog.WriteLine("Konnte SCM-TimeOut nicht um 10 Sekunden verlängern!!!");
		}
	}
  
	[RunInstaller(true)]
	public class ProjectInstaller : System.Configuration.Install.Installer
	{
		RemoteServiceProcessInstaller coreProcessInstaller;
		RemoteServiceInstaller coreServiceInstaller;

		public ProjectInstaller()
		{
			InitializeComponent();

			coreProcessInstaller = new RemoteServiceProcessInstaller();
			coreServiceInstaller = new RemoteServiceInstaller();
      
			#region configure installer from app.config   
			// The path is the assembly location with ".config" appended, so "CoreService.exe"
			// becomes "CoreService.exe.config". The installer reads this file because it does not
			// run with the service's own app settings.
			string configFilePath=Assembly.GetExecutingAssembly().Location+".config";
			Console.WriteLine("Lade statische Konfiguration aus " + configFilePath);
			
			CoreStaticConfiguration coreStaticConfiguration = new CoreStaticConfiguration();
			coreStaticConfiguration.ReadFromAppSettingsConfigFile(configFilePath);
			Console.WriteLine("Statische Konfiguration geladen.");

			Console.WriteLine("ServiceAccountType="+coreStaticConfiguration.ServiceAccountType.ToString());
			coreProcessInstaller.Account = coreStaticConfiguration.ServiceAccountType;

			Console.WriteLine("BenutzerName="+coreStaticConfiguration.ServiceUserName);
			Console.WriteLine("BenutzerPasswort="+(string.IsNullOrEmpty(coreStaticConfiguration.ServicePassword) ? "" : "********"));
			// An empty password or user name leaves the installer's own value for that field
			// unchanged.
			if (coreStaticConfiguration.ServicePassword!=string.Empty)
				coreProcessInstaller.Password = coreStaticConfiguration.ServicePassword;
			if (coreStaticConfiguration.ServiceUserName!=string.Empty)
				coreProcessInstaller.Username = coreStaticConfiguration.ServiceUserName ;
			
			Console.WriteLine("ServiceName="+coreStaticConfiguration.ServiceName);
			coreServiceInstaller.ServiceName = coreStaticConfiguration.ServiceName;

			// The names are split on commas only, so "A,B" gives "A" and "B", while "A, B" keeps
			// the leading space in " B".
			string [] dependedServices = coreStaticConfiguration.DependendServiceNames.Split(',');
			coreServiceInstaller.ServicesDependedOn = dependedServices;
			coreServiceInstaller.StartType = ServiceStartMode.Manual;
		
			coreServiceInstaller.DisplayName = String.Format("CALNETEC CoreService ({0})",coreStaticConfiguration.CoreName); 

			// "." or a blank name means the local machine. Only another name retargets both
			// installers, and only then is LocalExecutablePath applied, if it is not empty.
			if (coreStaticConfiguration.MachineName.Trim()!="." && coreStaticConfiguration.MachineName.Trim()!="")
			{
				coreServiceInstaller.MachineName = coreStaticConfiguration.MachineName;
				coreProcessInstaller.MachineName = coreStaticConfiguration.MachineName;
				if (coreStaticConfiguration.LocalExecutablePath!="") 
					coreServiceInstaller.LocalExecutablePath = coreStaticConfiguration.LocalExecutablePath ;
			}
			#endregion

			Installers.AddRange(new Installer[] {
               coreProcessInstaller, coreServiceInstaller});
		}

		private void InitializeComponent()
		{
		}


	}

	public class StartProgramm
	{
		[STAThread]
		public static void Main(string[] yArgs)
		{
			AssemblyResolveHelper.LinkHandleUnhandledExceptions();

			#region Parameters

			ParameterParser parameterParser = new ParameterParser();

			SelfInstaller.PrepareParameterParser(parameterParser);
			PELMETRADaemonBase.PrepareParameterParser(parameterParser);
			ExceptionListener exceptionListener = new ExceptionListener("HandleParameters");

			bool startService = true;
			// If parsing fails, startService stays true and the program runs as a service.
			if (parameterParser.Parse(yArgs))
			{
				

				// Both handlers are always called when parsing succeeds. Either one returning true
				// keeps the service from being run.
				if (PELMETRADaemonBase.HandleParameterParser<CoreDaemon>("CoreDaemon", parameterParser, exceptionListener))
					startService=false;

				if (SelfInstaller.HandleParameterParser("CoreService", parameterParser, exceptionListener))
					startService = false;
			}
			#endregion
			if (startService)
				ServiceBase.Run(new ServiceBase[] {new CoreService()});

		}
	}

	/// <summary>
	/// TestKlasse um den Core in einem Prozess zu testen. 
	/// </summary>
	public class TestForCoreService
	{
		/// <summary>
		/// This second entry point waits for a key so a debugger can attach. It then saves the
		/// configuration to the entry assembly's config file and runs start and stop in-process,
		/// without the SCM.
		/// </summary>
		public static void Main()
		{
			Console.WriteLine("Bitte nun mit Debugger dazuhängen !!! (Taste)");
			Console.Read();

			new CoreStaticConfiguration().ReadFromAppSettings();

			CoreService coreService = new CoreService();
			coreService.CoreStaticConfiguration.Save(KonfigurationFiles.EntryAssemblyConfigFile);
			coreService.WorkerThreadPerformStart();

			Console.WriteLine("Server läuft nun. (Taste zum Beenden)");
			Console.Read();
			System.Console.ReadLine();

			coreService.WorkerThreadPerformStop();
		}
	}

}
