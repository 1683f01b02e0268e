/*
 * Runs the core as a Windows service and lets core modules host web services. The constructor
 * reads the static configuration from the app settings, names the daemon and turns logging on or
 * off. It then creates a CoreRunner, which OnStart starts after configuring remoting. OnStop stops
 * the runner, closes transaction managers that are still open and unregisters the remoting
 * channels. Each host owns an anchor, which gives the hosting base the module's web service infos
 * and hands user-name and password checks to the module.
 */
using System;
using System.Reflection;

using System.ServiceProcess;
using System.Configuration.Install;

using System.Runtime.Remoting;
using System.Runtime.Serialization.Formatters;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;


using CALNETEC.Common;
using CALNETEC.Common.Exceptions;

using CALNETEC.Common.Net;
using CALNETEC.Common.SQL;
using CALNETEC.Common.SQL.Universal;
using CALNETEC.Common.WindowsService;
using CALNETEC.Common.Daemons;

using CALNETEC.Environment.Data.CACore;
using CALNETEC.Environment.Data.Admin.Authentication;
using CALNETEC.Environment.Data.Configuration.Static;
using CALNETEC.Environment.Data.Configuration.Dynamic;

using CALNETEC.Security;

using CALNETEC.CAClient.Web.Remoting.WebService;

using System.Timers;


namespace CoreService
{
	/// <summary>
	/// Windows-Dienst, der den CoreRunner startet und beendet.
	/// </summary>
	public class CoreDaemon : PELMETRADaemonBase
	{
		private CoreStaticConfiguration _coreStaticConfiguration = null;



		private CoreRunner _runner;




		public CoreDaemon() : base()
		{
			// The configuration is filled from the app settings before any of its values are read
			// below.
			_coreStaticConfiguration = new CoreStaticConfiguration();
			_coreStaticConfiguration.ReadFromAppSettings();

			this.DaemonName = _coreStaticConfiguration.ServiceName;

			CALNETEC.Common.DebugLog.DoLogging = _coreStaticConfiguration.LogsEnabled;

			// No event log is passed here; CoreRunner.Start uses the configured service event log
			// if one can be obtained.
			_runner = new CoreRunner(_coreStaticConfiguration, null);
		}




		#region Daemon-Code

		protected override void Dispose( bool yInDispose )
		{
			// The runner is stopped here even if OnStop was not called; clearing _runner
			// afterwards makes a second Dispose skip it.
			base.Dispose (yInDispose);

			// Bring the CoreRunner to a graceful end...
			if (_runner != null)
				_runner.Stop();

			_runner = null;
		}

		protected override void OnStart(string[] yArgs)
		{
			RemotingUtilities.ConfigureRemotingForCustomErrorsOff();
			// True selects daemon mode, which CoreRunner.Start passes on to the CoreEnvironment it
			// creates.
			_runner.Start(true);
		}

		protected override void OnStop()
		{
			DebugLog.WriteLine("CoreDaemon: Soll nun beenden...");
			// The runner stops first, so its environment and web service hosts end before open
			// transactions are closed and the channels are removed.
			_runner.Stop();


			foreach (TransactionManager tm in CALNETEC.Common.SQL.TransactionManager.NotClosedTransactionManagers)
			{
				tm.Close();
			}

			DebugLog.WriteLine("CoreDaemon: Beendet.");
			DebugLog.WriteLine("Schließe alle Channels...");
			RemotingUtilities.StopAndUnregisterAllRegisteredChannels();
		}

		#endregion



	}



	/// <summary>
	/// Host for a CoreModuleWebService that also holds a reference to it's anchor,
	/// which ist the ModuleBase and also the IWebServiceAnchor. (Das ist so, weil im
	/// WebService nur die IWebServiceAnchor Schnittstelle bekannt sein darf...)
	/// </summary>
	public class CoreModuleWebServiceHost : WebServiceHostBase
	{
		private CoreModuleWebServiceAnchor _anchor;

		/// <summary>
		/// The base gets the anchor only as an anchor; the typed copy lets CoreRunner swap its
		/// WebServiceInfos when a host for the same type is reused.
		/// </summary>
		public CoreModuleWebServiceHost(CoreModuleWebServiceAnchor yWSAnchor) : base (yWSAnchor)
		{
			_anchor = yWSAnchor;
		}

		protected override void Dispose(bool yInDispose)
		{
			base.Dispose(yInDispose);

			// The host owns its anchor, so disposing the host also releases the anchor's
			// references.
			if (_anchor != null)
				_anchor.Dispose();

			_anchor = null;
		}


		public CoreModuleWebServiceAnchor Anchor
		{
			get
			{
				return this._anchor;
			}
		}
	}


	/// <summary>
	/// To be held by a CoreModule in order to host SOAP-Web-Services securely with Basic-Authentication!
	/// </summary>
	public class CoreModuleWebServiceAnchor : CALNETEC.Environment.Data.Admin.WebService.IWebServiceAnchor, IRemoteManager, IDisposable
	{
		private CoreModuleBase _module;
		private WebServiceInfo[] _webServiceInfos;

		public CoreModuleWebServiceAnchor(CoreModuleBase yModule, WebServiceInfo[] yWSIs)
		{
			_module = yModule;
			_webServiceInfos = yWSIs;
		}

		#region CALNETEC.Environment.Data.Admin.WebService.IWebServiceAnchor Members

		public WebServiceInfo[] GetWSIsToHost()
		{
			return _webServiceInfos;
		}

		/// <summary>
		/// Basic-Authentication credentials for a called web service are checked by the owning
		/// module.
		/// </summary>
		public bool ValidateUserNamePasswordWebServiceTransport(string yUserName,string yPassword,WebServiceInfo yCalledWebService)
		{
			return _module.ValidateUserForWebServiceTransport(yUserName, yPassword, yCalledWebService);
		}

		public bool CheckConnection()
		{
			// No remote check is made; the anchor reports itself reachable whenever it is asked.
			return true;
		}
		#endregion


		public CoreModuleBase Module
		{
			get
			{
				return _module;
			}
		}

		public WebServiceInfo[] WebServiceInfos
		{
			get
			{
				return _webServiceInfos;
			}
			set
			{
				if (_webServiceInfos != value)
				{
					_webServiceInfos = value;
				}
			}
		}

		#region IDisposable Members

		/// <summary>
		/// Only the references are cleared; the module itself is not disposed.
		/// </summary>
		public void Dispose()
		{
			// alle Referenzen auf Objekte freigeben...
			_module = null;
			_webServiceInfos = null;
		}

		#endregion
	}

}
