/*
 * Runs CoreAdmin as a daemon instead of a Windows service. The constructor loads the static
 * configuration and takes the logging switch and daemon name from it. OnStart waits the configured
 * delay and then creates the MainServiceLoader, and OnStop and Dispose close it and clear the
 * field.
 */
using System;

using CALNETEC.Common;
using CALNETEC.Common.Daemons;
using CALNETEC.Common.Exceptions;

using CALNETEC.Environment.Data.Configuration.Static;

namespace CoreAdminService
{
	/// <summary>
	/// Daemonversion unseres CoreAdmin
	/// </summary>
	[Serializable]
	public class CoreAdminDaemon : PELMETRADaemonBase
	{
		CoreAdminStaticConfiguration _config;
		MainServiceLoader _mainServiceLoader;

		public CoreAdminDaemon()
		{
			// Konfiguration laden
			_config = CoreAdminWindowsService.LoadStaticConfig(null);
			DebugLog.DoLogging = _config.ServerLogsEnabled;
			DaemonName = _config.ServiceName;
		}

		protected override void Dispose(bool yInDispose)
		{
			base.Dispose(yInDispose);
			// The loader exists only between OnStart and OnStop, so it may already be null here.
			if(_mainServiceLoader != null)
			{
				_mainServiceLoader.Close();
				_mainServiceLoader.Dispose();
			}
			_mainServiceLoader = null;
		}

		protected override void OnStart(string[] yArgs)
		{
			CoreAdminWindowsService.HandleWaitDelay(_config);
			_mainServiceLoader = new MainServiceLoader(_config, null, true);
		}

		protected override void OnStop() 
		{
			if(_mainServiceLoader != null)
			{
				_mainServiceLoader.Close();
			}
			_mainServiceLoader = null;
		}
	}
}
