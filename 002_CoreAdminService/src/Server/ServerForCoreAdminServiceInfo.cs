/*
 * Publishes a remoting singleton that tells clients where this CoreAdmin's login and watchdog
 * services can be reached, and also reports the host name, service name and version. The
 * constructor copies debug mode and the event log into the static
 * ServiceInfoRemoteServiceReactions and registers the ServiceInfoRemoteService type under the
 * configured instance name. It then hooks this object's methods to that class's request events, so
 * the remote object answers by calling back into this instance. Registration errors are written to
 * the event log rather than thrown.
 */
using System;
using System.Diagnostics;
using System.Net;
using System.Runtime.Remoting;
using System.IO;
using CALNETEC.CoreAdmin;
using CALNETEC.CoreAdmin.ServiceInfo;
using CALNETEC.CAClient.Remoting.ServiceInfo;
using CALNETEC.Environment.Data.Configuration.Dynamic;
using CALNETEC.Common;
using CALNETEC.Common.Net;
using CALNETEC.Common.WindowsService;

namespace CoreAdminService.Server
{
    public class ServerForCoreAdminServiceInfo : MarshalByRefObject, IDisposable
    {
        #region Variablen und Konstanten
        private CAServiceRunTimeEnvironment _runTimeEnvironment;
        private EventLog _eventLog;
        /// <summary>
        /// Used to pick which remote channel to advertise when more than two are configured.
        /// </summary>
        Random _random = new Random();
        #endregion

        #region Konstruktoren
        public ServerForCoreAdminServiceInfo(CAServiceRunTimeEnvironment yConfiguration, EventLog yEmergencyEventLog)
        {
            _runTimeEnvironment = yConfiguration;
            _eventLog = yEmergencyEventLog;
            // A DebugLevel of 0 turns debug mode off; any positive level turns it on.
            ServiceInfoRemoteServiceReactions.DebugMode = (_runTimeEnvironment.DebugLevel > 0);
            ServiceInfoRemoteServiceReactions.myEventLog = _eventLog;

            string yInstanceName = _runTimeEnvironment.CoreAdminDynamicConfiguration.RemoteServiceInfoConfig.InstanceName;
            try
            {
                // The handlers are attached only if registration succeeds; a throw here leaves all
                // four request events unhooked.
                RemotingConfiguration.RegisterWellKnownServiceType(
                    new WellKnownServiceTypeEntry(typeof(CALNETEC.CoreAdmin.ServiceInfo.ServiceInfoRemoteService),
                    yInstanceName,
                   WellKnownObjectMode.Singleton)); ServiceInfoRemoteServiceReactions.RequestForServiceInfosEvent +=new RequestForErgebnisDelegate(ServerRequestForInfosReaction);
                ServiceInfoRemoteServiceReactions.RequestForCoreAdminMachineName +=new RequestForString(ServiceInfoRemoteServiceReactions_RequestForCoreAdminMachineName);
                ServiceInfoRemoteServiceReactions.RequestForCoreAdminServiceName +=new RequestForString(ServiceInfoRemoteServiceReactions_RequestForCoreAdminServiceName);
                ServiceInfoRemoteServiceReactions.RequestForCoreAdminVersionInfo +=new RequestForString(ServiceInfoRemoteServiceReactions_RequestForCoreAdminVersionInfo);
            }
            catch (Exception ex)
            {
                EventWriter.WriteException(_eventLog, "Bereitstellen des RemoteServiceInfoRemoteServices", ex);
            }
            if (_runTimeEnvironment.DebugLevel > 0)
            {
                EventLogWriter.WriteInfo(_eventLog, "ServiceInfoService bereitgestellt: ApplicationName: " + _runTimeEnvironment.CoreAdminDynamicConfiguration.ApplicationName + ", InstanzName: " + yInstanceName);
            }
        }
        #endregion

        #region RemoteService-Schnittstelle
        #region AreYouThere()
        /// <summary>
        /// Returns an OK result with no entries when no remote channel is configured; otherwise it
        /// adds a login entry and a watchdog entry that share one channel's port, protocol and
        /// host.
        /// </summary>
        public Ergebnis ServerRequestForInfosReaction()
        {
            Ergebnis yResult = new Ergebnis(ErfolgStatusTyp.OK);
            string myApplicationName = _runTimeEnvironment.CoreAdminDynamicConfiguration.ApplicationName;
            string myMachineName = this._runTimeEnvironment.CoreAdminHostSpecification;
            if (_runTimeEnvironment.CoreAdminDynamicConfiguration.RemoteChannels.Count > 0)
            {
                int yIndex = 0;
                // With more than two channels the index comes from Next(0, Count - 2), whose upper
                // bound is exclusive: for 5 channels the result is 0, 1 or 2. With one or two
                // channels, index 0 is used.
                if (_runTimeEnvironment.CoreAdminDynamicConfiguration.RemoteChannels.Count > 2)
                {
                    yIndex = _random.Next(0, _runTimeEnvironment.CoreAdminDynamicConfiguration.RemoteChannels.Count - 2);
                }
                RemoteChannelDynamicConfiguration yRCd = _runTimeEnvironment.CoreAdminDynamicConfiguration.RemoteChannels[yIndex];

                int yPortNumber = yRCd.PortNumber;
                string yTransportProtokoll = yRCd.ChannelProtokoll;
                string bb = yRCd.BindTo;
                // A null BindTo becomes an empty string before it reaches the IP calculation.
                if (bb == null) bb = "";

                //Wenn Hostnamen nicht erlaubt sind, versuchen wir es mit z.B. 127.0.0.1
                if (!_runTimeEnvironment.StaticConfiguration.UseHostNames)
                {
                    StringWriter LogOfIpCalculation = new StringWriter();
                    // The calculation log is written to the debug log whatever address comes back.
                    IPAddress ipa = RemotingUtilities.CalculateLocalIPAddressFromBindToSyntax(bb, LogOfIpCalculation, false);
                    DebugLog.WriteLine("{0}", LogOfIpCalculation);

                    // When the bind syntax resolves to the wildcard IPAddress.Any, the host
                    // specification is kept instead, because a wildcard address is not one a
                    // client can connect to.
                    if (ipa != IPAddress.Any)
                    {
                        //im Prinzip die IP zurückliefern, auf der der Dienst für registrierte Clients lauscht...
                        myMachineName = ipa.ToString();
                    }
                }

                //Um besagte Info ist es dem ursprünglichen Aufrufer gegangen: 

                ServiceInfo yLoginService = new ServiceInfo("LoginService", ServiceInfoTypes.LoginService, yTransportProtokoll);
                yLoginService.ApplicationName = myApplicationName;
                yLoginService.Description = "Dieses Service bietet LoginInformationen an, z.B. die Liste der verfügbaren Programme.";
                yLoginService.InstanceName = _runTimeEnvironment.CoreAdminDynamicConfiguration.LoginConfig.InstanceName;
                yLoginService.PortNumber = yPortNumber;
                yLoginService.HostName = myMachineName;
                yResult.ELMeldungen.Add(yLoginService);

                // The watchdog entry reuses the login entry's port, protocol and host; only its
                // name, type, description and instance name differ.
                ServiceInfo yWatchDogService = new ServiceInfo("WatchDogService", ServiceInfoTypes.WatchDogService, yTransportProtokoll);
                yWatchDogService.ApplicationName = myApplicationName;
                yWatchDogService.Description = "Dieses Service bietet zugriff auf den WatchDog.";
                yWatchDogService.InstanceName = _runTimeEnvironment.CoreAdminDynamicConfiguration.WatchDogConfig.InstanceName;
                yWatchDogService.PortNumber = yPortNumber;
                yWatchDogService.HostName = myMachineName;
                yResult.ELMeldungen.Add(yWatchDogService);
            }
            return yResult;
        }
        #endregion

        #region Dispose()
        public void Dispose()
        {
        }
        #endregion

        #region Methoden
        private string ServiceInfoRemoteServiceReactions_RequestForCoreAdminMachineName()
        {
            // Returns the local DNS host name, independent of the UseHostNames setting that shapes
            // the advertised service entries.
            return System.Net.Dns.GetHostName();
        }

        private string ServiceInfoRemoteServiceReactions_RequestForCoreAdminServiceName()
        {
            return this._runTimeEnvironment.StaticConfiguration.ServiceName;
        }

        private string ServiceInfoRemoteServiceReactions_RequestForCoreAdminVersionInfo()
        {
            // "Online" is what callers get when no entry assembly version is available.
            string yResult = "Online";
            System.Version yVinfo = this._runTimeEnvironment.GetCoreAdminEntryAssemblyVersion();
            if (yVinfo != null)
            {
                yResult = yVinfo.ToString();
            }
            return yResult;
        }
        #endregion

        #endregion
    }
}
