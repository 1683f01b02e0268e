/*
 * Runs the HostTeller responders that let clients locate this CoreAdmin on the network. When the
 * configured HostTeller port is positive, the constructor starts a HostTeller on that port and a
 * HostTellerSi on the next port. Both answer with the application server URL joined to the
 * service-info instance name. With a port of zero or less, neither responder is created and only a
 * warning is logged. Close shuts both down and is also called from the finalizer.
 */
using System;
using System.Diagnostics;

using CALNETEC.Common;
using CALNETEC.Common.Daemons;
using CALNETEC.Common.Net;
using CALNETEC.Common.Net.HostSeeking;
using CALNETEC.Common.Net.HostSeeking.Helpers;
using CALNETEC.CoreAdmin;
using CALNETEC.Environment.Data.Configuration.Dynamic;
using CALNETEC.Environment.Data.Configuration.Dynamic.RemoteServiceDaten;
using CALNETEC.Common.WindowsService;

namespace CoreAdminService.Server
{
    public class ServerForHostTeller : MarshalByRefObject
    {
        #region Variablen und Konstanten
        private CAServiceRunTimeEnvironment _runtimeEnvironment;
        private EventLog _eventLog;
        #endregion

        HostTellerQuestionsAndAnswers myHTQAA;
        HostTeller myHostTeller;
        HostTellerSi myHostTellerSi;

        #region Konstruktoren

        public ServerForHostTeller(CAServiceRunTimeEnvironment yRunTimeConfiguration, EventLog yEventLog)
        {
            _runtimeEnvironment = yRunTimeConfiguration;
            _eventLog = yEventLog;

            myHTQAA = new HostTellerQuestionsAndAnswers();
            myHTQAA.HostTellerDefaultPortNumber = yRunTimeConfiguration.StaticConfiguration.HostTellerPortNumber;

            if (myHTQAA.HostTellerDefaultPortNumber > 0)
            {
                myHostTeller = new HostTeller(myHTQAA);
                myHostTeller.StatusChanged += new HostTellerStatusWatcher(GotHostTellerClient);
                myHostTeller.GetInfoQuestionEvent += new HostTellerServiceGetInfo(GetInfoForHostTeller);

                // HostTellerSi takes the port right after HostTeller: a HostTeller port of 5000
                // puts it on 5001.
                int yHostTellerSiPort = myHTQAA.HostTellerDefaultPortNumber + 1;
                myHostTellerSi = new HostTellerSi(yHostTellerSiPort);
                myHostTellerSi.RequestForUrl += new HostTellerSiUrlTellerDelegate(myHostTellerSi_RequestForUrl);

                EventLogWriter.WriteInfo(EventLog, "HostTeller-Service wurde gestartet auf Port " + myHostTeller.MyHostTellerQAA.HostTellerDefaultPortNumber.ToString() + ".");
            }
            else
            {
                EventLogWriter.WriteWarning(EventLog, "HostTeller-Service wird nicht gestartet!!");
            }
        }

        /// <summary>
        /// The listeners are also closed when the object is finalized.
        /// </summary>
        ~ServerForHostTeller()
        {
            this.Close();
        }
        #endregion

        public void Close()
        {
            // Each shutdown has its own try, so an exception from one does not stop the other and
            // is swallowed. This includes a null field when the listeners were never created.
            try
            {
                DebugLog.WriteLine("ServerForHostTeller: Beende HostTeller...");
                myHostTeller.Close();
                DebugLog.WriteLine("ServerForHostTeller: HostTeller beendet.");
            }
            catch { }
            try
            {
                DebugLog.WriteLine("ServerForHostTeller: Beende HostTellerSi...");
                myHostTellerSi.Close();
                DebugLog.WriteLine("ServerForHostTeller: HostTellerSi beendet.");
            }
            catch { }
        }

        #region GotHostTellerClient()
        private void GotHostTellerClient(HostTellerClientPool myPool)
        {
            string textt;
            textt = "ClientStatus:\n";
            foreach (HostTellerClient cl in myPool.myList)
            {
                textt = textt + cl.myEP.ToString() + "\n";
            }

        }
        #endregion

        #region GetInfoForHostTeller()
        private string GetInfoForHostTeller(HostFinderServiceNames yRequestedInfo)
        {
            string yResult = "";

            // Only a HostTellerSi request gets an answer; every other service name yields an empty
            // string.
            if (yRequestedInfo == HostFinderServiceNames.HostTellerSi)
            {
                // The server URL and the service-info instance name are joined by a slash, the
                // same value myHostTellerSi_RequestForUrl returns.
                yResult = _runtimeEnvironment.CoreAdminApplicationServerUrl + "/" + _runtimeEnvironment.CoreAdminDynamicConfiguration.RemoteServiceInfoConfig.InstanceName;
            }
            return yResult;
        }
        #endregion

        #region Eigenschaften
        public CAServiceRunTimeEnvironment Configuration
        {
            get { return _runtimeEnvironment; }
        }

        public EventLog EventLog
        {
            get { return _eventLog; }
        }
        #endregion

        #region myHostTellerSi_RequestForUrl()
        /// <summary>
        /// Builds the same slash-joined address as GetInfoForHostTeller, wrapped in a Url.
        /// </summary>
        private Url myHostTellerSi_RequestForUrl()
        {
            return new Url(this._runtimeEnvironment.CoreAdminApplicationServerUrl + "/" + _runtimeEnvironment.CoreAdminDynamicConfiguration.RemoteServiceInfoConfig.InstanceName);
        }
        #endregion

    }
}
