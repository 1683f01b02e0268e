/*
 * Console walkthrough of the login remote service. It builds a runtime environment from the static
 * configuration file, makes LoginRemoteServiceReactions obtain it through the
 * RequestForCAServiceRuntimeEnvironment event, and then drives LoginRemoteService through several
 * steps: workstation lookup, mandant listing, login, session queries and logout. A second part
 * signs the text returned by GetCoreParole and requests a core environment with it. The handler is
 * attached before the service is created. The handler returns the static myEnv field, so Main must
 * fill that field first.
 */
using System;
using CALNETEC.CAClient.Remoting.Login;
using CALNETEC.CAClient.Remoting.Login.Result;
using CALNETEC.CoreAdmin.Login;
using CALNETEC.Common;
using static CALNETEC.Common.Crypt;
using CALNETEC.Common.Exceptions;
using CALNETEC.Common.Infos;
using CALNETEC.Common.SQL;
using CALNETEC.Common.WindowsService;
using CALNETEC.Environment.Data.Admin.Authentication;
using CALNETEC.Environment.Data.Configuration.Dynamic;
using CALNETEC.Environment.Data.Configuration.Static;

namespace CALNETEC.CoreAdmin.Test
{
	public class TestForLoginService
	{
        /// <summary>
        /// Filled in Main before the handler is attached; the handler hands it back on each
        /// request.
        /// </summary>
        static private CAServiceRunTimeEnvironment myEnv;

        static public void Main()
        {
            SqlServerConnectionData myConnData = new SqlServerConnectionData("dbhost.example", "sa", "<password>", "CALNETECAdmin");

            CoreAdminStaticConfiguration myStaticConfig = new CoreAdminStaticConfiguration();
            myStaticConfig.LoadFrom(KonfigurationFiles.GetSpecialConfigFile(SpecialConfigFile.CoreAdminEnvironmentconfig));
            System.Diagnostics.EventLog myLog = EventLogCreator.GetEventLog("test", "test");
            ExceptionListener myEL = new ExceptionListener("");
            myEnv = new CAServiceRunTimeEnvironment(myStaticConfig, myLog, null);
            // Fills the dynamic configuration before any service call needs it, with myEL passed
            // as the exception listener.
            myEnv.Environment.CoreAdminConfigManager.FillConfiguration(myEnv.CoreAdminDynamicConfiguration, myEL);
            myEnv.CoreInstallationManager._debugThreadMode = true;
            LoginRemoteServiceReactions.RequestForCAServiceRuntimeEnvironment += new CAServiceRunTimeEnvironmentTellDelegate(LoginRemoteServiceReactions_RequestForCoreAdminEnvironment);

            LoginRemoteService myLRS = new LoginRemoteService();
            if (myLRS.CheckConnection())
            {
                Guid myWSID = myLRS.GetWorkstationId(System.Net.Dns.GetHostName());
                Console.WriteLine(myWSID);
                myEnv.Environment.LizenzManager.RebuildAllLizenzAssigments();

                string myUserName = String.Format("{0}\\{1}", System.Environment.UserDomainName, System.Environment.UserName );
                string myWindowsSID = "";
                // If the SID lookup throws, the error is only logged and myWindowsSID stays empty,
                // so the first mandant request is made without a SID.
                try
                {
                    myWindowsSID = WindowsSecurity.GetSIDByName(myUserName);
                }
                catch (Exception e)
                {
                    DebugLog.WriteLine("Fehler beim Ermitteln des Windows-SIDs:\r\n{0}", new ExceptionInfo(e));
                }

                ClientBeforeLoginContext myCBLC = new ClientBeforeLoginContext(new WorkstationInfo(), myWindowsSID);
                MandantenInfo[] myMands = myLRS.GetAvailableMandanten(myCBLC);

                // Retries without a SID only when a SID was sent and no mandants came back; with
                // an empty SID a retry would repeat the same request.
                if (myMands.Length == 0 && myWindowsSID != "")
                {
                    DebugLog.WriteLine("Mit SID keine Mandanten bekommen!!!");
                    myCBLC = new ClientBeforeLoginContext(new WorkstationInfo(), "");
                    myMands = myLRS.GetAvailableMandanten(myCBLC);
                }

                foreach (MandantenInfo myMI in myMands)
                {
                    Console.WriteLine(myMI);
                }

                LoginData myLD = new LoginData();
                myLD.UserName = "testuser";
                myLD.Password = "";
                myLD.MandantId = myMands[0].ID;
                myLD.Workstationid = myWSID;
                myLD.LangCulture = "de-DE";
                LoginResult myLR = myLRS.PerformLogin(myLD);
                Console.WriteLine(myLR);

                var cID = myLRS.GetNamespaceProvider(myLR.SessionId, Guid.Empty, myEL);
                var gID = myLRS.GetGlobalSubscriptionManager(myLR.SessionId);
                var stup = myLRS.GetStartUpInfo2(myLR.SessionId);

                myLRS.DoLogOut(myLR.SessionId);

                // Blocks until a line is entered, then runs the core credential steps.
                Console.ReadLine();

                // Fetches the text for core TestCore, signs it with the private key read from
                // file, and passes the credentials and signature to GetCAEnvironment.
                CoreCredentials myCred = new CoreCredentials();
                myCred.CoreName = "TestCore";
                string ClearText = myLRS.GetCoreParole(myCred);
                PrivateRSAKey myRSAKey = Crypt.CreatePrivateKeyFromFile(@"C:\TestCoreKey.pk");
                SignedMessage mySM = Crypt.SignMessage(ClearText, myRSAKey, myEL);
                var cEnv = myLRS.GetCAEnvironment(myCred, mySM);
            }
        }

        /// <summary>
        /// Handler for RequestForCAServiceRuntimeEnvironment; returns the environment Main built.
        /// </summary>
        static CAServiceRunTimeEnvironment LoginRemoteServiceReactions_RequestForCoreAdminEnvironment()
        {
            return myEnv;
        }
    }
}
