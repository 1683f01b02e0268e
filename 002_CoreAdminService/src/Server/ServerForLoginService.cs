/*
 * Publishes the login remoting service as a singleton under the configured login instance name.
 * The constructor hands the event log and debug level to the static LoginRemoteServiceReactions.
 * After registration, it hooks a handler that gives the remote service this object's runtime
 * environment on request. A registration failure is logged as an error and construction continues.
 */
using System;
using System.Diagnostics;

using CALNETEC.Common;
using CALNETEC.CoreAdmin;
using CALNETEC.CoreAdmin.Login;


using System.Runtime.Remoting;
using CALNETEC.Common.WindowsService;

namespace CoreAdminService.Server
{
    public class ServerForLoginService : MarshalByRefObject, IDisposable
	{
        #region Variablen und Konstanten
        private CAServiceRunTimeEnvironment _configuration;
        private EventLog _eventLog;
        #endregion

		#region Konstruktoren
		public ServerForLoginService(CAServiceRunTimeEnvironment yConfiguration, EventLog yEmergencyEventLog)
		{
            _configuration = yConfiguration;
            _ = yConfiguration.CoreAdminDynamicConfiguration;
            _eventLog = yEmergencyEventLog;
            LoginRemoteServiceReactions.Eventlog = _eventLog;
            LoginRemoteServiceReactions.DebugLevel = yConfiguration.DebugLevel;
            string yInstanceName = _configuration.CoreAdminDynamicConfiguration.LoginConfig.InstanceName;
            try
            {
                RemotingConfiguration.RegisterWellKnownServiceType(
                    new WellKnownServiceTypeEntry(typeof(CALNETEC.CoreAdmin.Login.LoginRemoteService),
                    yInstanceName,
                   WellKnownObjectMode.Singleton));
                
                // Attached only if registration did not throw; the handler returns the same
                // environment object that was passed to the constructor.
                LoginRemoteServiceReactions.RequestForCAServiceRuntimeEnvironment +=new CAServiceRunTimeEnvironmentTellDelegate(LoginRemoteServiceReactions_RequestForCAServiceRuntimeEnvironment);

            }
            catch (Exception ex)
            {
                EventLogWriter.WriteError(this._eventLog, "Fehler beim Registrieren des LoginServices: {0}", ex);
            }
            // The info message is written at any positive debug level, even when registration
            // failed.
            if (_configuration.DebugLevel > 0)
            {
                EventLogWriter.WriteInfo(_eventLog, "LoginService bereitgestellt: ApplicationName: " + _configuration.CoreAdminDynamicConfiguration.ApplicationName + ", InstanzName: " + yInstanceName);
            }
		}
		#endregion


        #region Dispose()
        public void Dispose()
        {
        }
        #endregion

        #region Eigenschaften
        #endregion

        #region Events
        #endregion

        #region LoginRemoteServiceReactions_RequestForCAServiceRuntimeEnvironment()
        private CAServiceRunTimeEnvironment LoginRemoteServiceReactions_RequestForCAServiceRuntimeEnvironment()
        {
            return _configuration;
        }
        #endregion
    }
}
