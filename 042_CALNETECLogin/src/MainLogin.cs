/*
 * Runs the login program that starts the clients. The constructor loads the local static
 * configuration, may wait for a local main service, and creates the login service client that
 * every server call goes through. DoLogin checks the connection, may relaunch a 64-bit executable,
 * decides whether the login itself must be redelivered through the copy hook and a restart, and
 * then authenticates the user from the dialog or from a batch file. StartUpApplication delivers
 * the client assemblies, loads each client into its own AppDomain, and passes this object to the
 * client as the remote provider of captions, messages, locks, event log, plug-ins, assembly images
 * and keep-alive. PerformShutDown later closes keep-alive, subscriptions and the session; this
 * object and each per-client info provider keep their remoting leases only while their alive flag
 * stays set.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Net;
using System.Reflection;
using System.Runtime.Remoting.Lifetime;
using System.ServiceProcess;
using System.Threading;
using System.Windows.Forms;

using CALNETEC.CAClient.Remoting.Client;
using CALNETEC.CAClient.Remoting.Delivery;
using CALNETEC.CAClient.Remoting.KeepAlive;
using CALNETEC.CAClient.Remoting.Login;
using CALNETEC.CAClient.Remoting.Login.Batch;
using CALNETEC.CAClient.Remoting.Login.Result;

using CALNETEC.CopyHook;

using CALNETEC.Common;
using CALNETEC.Common.Busy;
using CALNETEC.Common.Exceptions;
using CALNETEC.Common.Infos;
using CALNETEC.Common.Net;
using CALNETEC.Common.Threading;

using CALNETEC.Environment.Data;
using CALNETEC.Environment.Data.Admin.EventLog;
using CALNETEC.Environment.Data.Admin.Licensing;
using CALNETEC.Environment.Data.Admin.Locking;
using CALNETEC.Environment.Data.Session;

using CALNETEC.FileDelivery.Remoting;

using CALNETEC.Globalization.Remoting;

using CALNETEC.Globalization.Remoting.Messages;

using CALNETEC.Infos;

using CALNETEC.Subscriptions;

using CALNETEC.Update.Shared;


namespace CALNETEC.Login
{
	/// <summary>
	/// MainLogin übernimmt das Kommando des Login Programmes für die CoreAdmin.
	/// </summary>
	public class MainLogin : 
        MarshalByRefObject,
        ISponsor,
        ILocalizedCaptionManager,
        IMessageManager,
        IRemoteManager,
        IHandleAllClientsExited,
        IClientPlugInManager,
        ILockManagerProvider,
        ILockSessionManagerProvider,
        ICAEventlogManagerProvider,
        INamedClassesManagerProvider,
        IAssemblyImageProvider,
        ICAWatcher,
        IKeepAliveServiceProvider
    {
        // Caching
        private bool _watcherAfterClientClose = false;

        /// <summary>
        /// Backing store for the ICAWatcher properties CoreAdminHostName and CoreAdminServiceName;
        /// within this class the fields are read and written only through those two properties.
        /// </summary>
        private string    _caWatcherHostName = "";
        private string    _caWatcherServiceName = "";
        /// <summary>
        /// Loaded and saved in InitLoginClient, which the constructor calls, so later members can
        /// read it without a null check. DoLogin, the subscription and keep-alive setup and the
        /// login dialog take their switches from it. Choosing a server writes the new URL back into
        /// it.
        /// </summary>
        private ClientStaticConfiguration _staticConfig = null;

		/// <summary>
		/// Built lazily by the ClientBeforeLoginContext property. GetLocalizedCaption and the
		/// provider's LanguageCulture read this field directly rather than through the property, so
		/// that property must have been read at least once before they are called.
		/// </summary>
		private ClientBeforeLoginContext _beforeLoginContext = null;
        /// <summary>
        /// Cache for the WorkstationInfo property. If the login service returns null, the field
        /// stays null and the next access asks the service again.
        /// </summary>
        private WorkstationInfo _wsInfo = null;

        /// <summary>
        /// Created at the end of InitLoginClient and used for every server call in this class and
        /// its nested types. PerformShutDown closes it after the logout, not before.
        /// </summary>
        private LoginServiceClient _loginServiceClient = null;
        /// <summary>
        /// Stays null until PerformReallyLogin finishes a login successfully, so PerformShutDown
        /// checks it before closing.
        /// </summary>
        private KeepAliveClient _keepAliveClient = null;

        private ManualResetEvent _waitforExit = new ManualResetEvent(false);

        private ModuleUrlInfo[] _urlsForClient = new ModuleUrlInfo[0];

        private ManualResetEvent _globalRunningEvent = new ManualResetEvent(false);
        private ManualResetEvent _waitForConnectEvent = new ManualResetEvent(false);
        private ManualResetEvent _waitForConnectHiddenEvent = new ManualResetEvent(false);

        /// <summary>
        /// Signalled when client-assembly delivery finishes. DeliverClientAssemblies resets it
        /// before an asynchronous transfer, and both the completion callback and
        /// DeliverClientAssemblies' finally block set it, so a later wait on it cannot block.
        /// </summary>
        private ManualResetEvent _waitForReadyDownloaded = new ManualResetEvent(false);

        /// <summary>
        /// The messages for client-assembly delivery (the progress and completion callbacks and
        /// DeliverClientAssemblies) go to this "FileDelivery" channel. Messages for login, copy
        /// hook and agent delivery go to the default log.
        /// </summary>
        private DebugLog.LogChannel _deliveryLogChannel = DebugLog.LogChannel.GetLogChannel("FileDelivery");
        /// <summary>
        /// The progress callback compares each report with this field so that it changes the busy
        /// text only when a new file starts. It is cleared before each transfer so that the first
        /// file always updates the text.
        /// </summary>
        private string _currentDeliveryFileName = String.Empty;
        /// <summary>
        /// Set just before a transfer starts. The completion callback subtracts it from the finish
        /// time to log the duration and the throughput.
        /// </summary>
        private DateTime _deliveryStartTime = DateTime.Now;

        /// <summary>
        /// Stays null until StartUpApplication gets a complete delivery. DoExitAllClients,
        /// DoUnloadAllAppDomains, BringToFront and MainFormTitle handle the null case.
        /// SetClientSessionDataDirty runs only from the subscription that StartUpApplication
        /// creates after this collection.
        /// </summary>
        private CoreClientStateCollection _coreClientStateCollection = null;
        /// <summary>
        /// The completion callback sets this to true on success. DeliverClientAssemblies then
        /// overwrites it with the result of the final version check, and that result is what
        /// decides the return value.
        /// </summary>
        private bool _deliveryWasSuccessful = false;

        /// <summary>
        /// When false, SchiebeMessage writes its title and text to the debug log instead of showing
        /// a message box.
        /// </summary>
        private bool _interactive = true;

        /// <summary>
        /// Created once per instance by InitializeSubscriptionClient and closed in PerformShutDown.
        /// </summary>
        private SubscriptionManagerClient _subscriptionManagerClient = null;

        /// <summary>
        /// Starts as ErrorAtDelivery. DoLogin replaces it with the outcome of
        /// NeedDeliveryingOfLoginAndClosingOfLogin, or with RestartNeeded after a 64-bit relaunch,
        /// and uses it to decide whether the login dialog may offer a Mandant choice.
        /// </summary>
        private LoginDeliveryStatus _loginDeliveryStatus = LoginDeliveryStatus.ErrorAtDelivery;

        
        
        /// <summary>
        /// Upper bound for each ServiceController.WaitForStatus call in CheckLocalServiceState. A
        /// service that stays in a pending state for ten minutes makes that call throw, which ends
        /// the service check.
        /// </summary>
        private TimeSpan _timeOutWaitForServiceState = TimeSpan.FromMinutes(10);

        /// <summary>
        /// Cleared at the end of PerformShutDown. From then on ISponsor.Renewal returns zero, so
        /// the remoting lease of this object is no longer extended.
        /// </summary>
        private bool _alive = true;

        public MainLogin()
        {
            // All startup work runs inside the constructor: loading the configuration, the
            // optional local-service wait with its busy form, and creating the login service
            // client. An instance is therefore usable only after these steps have finished.
            InitLoginClient();
        }

        ~MainLogin()
        {
            // The finalizer only writes a log line. The connections are closed explicitly by
            // PerformShutDown, not here.
            DebugLog.WriteLine("MAINLOGIN WURDE ZERSTÖRT!!!!");
        }

        #region Public

        /// <summary>
        /// Re-raised by _coreClientStateCollection_MainFormTitleChanged with the sender from the
        /// collection, so subscribers receive that sender, not this object.
        /// </summary>
        public event EventHandler MainFormTitleChanged;

        public bool Interactive
        {
            get
            {
                return _interactive;
            }

            set
            {
                _interactive = value;
            }
        }

        #region Busy Message Handling

        /// <summary>
        /// These four helpers forward to the static BusyForm, so every status line in the login
        /// sequence goes through that shared form.
        /// </summary>
        private void ShowBusyMessage(string yText)
        {
            BusyForm.ShowForm(yText);
        }

        private void SetBusyMessage(string yText)
        {
            BusyForm.StatusText = yText;
        }

        private void SetBusyProgress(double yPercent)
        {
            BusyForm.SetProgress(yPercent);
        }

        private void HideBusyMessage()
        {
            BusyForm.HideForm();
        }

        #endregion

        /// <summary>
        /// Gets the Workstation-Information.
        /// </summary>
        public WorkstationInfo WorkstationInfo
        {
            get
            {
                // Fetched from the login service on first access and cached. A null answer is
                // logged and not cached, so each later access makes the server call again.
                if(_wsInfo==null)
                {
                    _wsInfo = _loginServiceClient.GetWorkstationInfo();
                    if(_wsInfo == null)
                    {
                        DebugLog.WriteLine("Es konnte keine WorkstationInfo ermittelt werden!!!");
                    }
                }
                return _wsInfo;
            }
        }


        public ClientBeforeLoginContext ClientBeforeLoginContext
        {
            get
            {
                // Built once the workstation information is known, using the language culture from
                // the client configuration. Without workstation information, an error is reported
                // through SchiebeMessage and null is returned, and the next access tries again.
                if(_beforeLoginContext ==  null)
                {
                    if(this.WorkstationInfo != null)
                    {
                        _beforeLoginContext = new ClientBeforeLoginContext(this.WorkstationInfo, _loginServiceClient.ClientEnvironment.ClientConfig.LangCulture);
                    }
                    else
                    {
                        this.SchiebeMessage("Es ist ein Fehler aufgetreten...","Fehler beim Ermitteln der WorkstationId.");
                    }
                }
                return _beforeLoginContext;
            }
        }

		public ResultInfo DoLogin(Form yShowInForm, LoginBatchFile yBatchFile)
		{
            // Every path through this method reaches the HideMainform and HideBusyMessage calls at
            // the end, so the busy form shown here is always removed before returning.
            this.ShowBusyMessage("Baue Verbindung zum Server auf...");

			// A new ResultInfo starts with Result set to LoginDenied, so any branch below that
			// does not set Result reports a denied login.
			ResultInfo retValue = new ResultInfo(this.LoginServiceClient);

            // ConnectionOK asks the server on every read. If it fails, the whole login is skipped
            // and the server-selection branch at the bottom runs instead.
            if(this.ConnectionOK)
            {
                // The client configuration is saved only after the server has been reached.
                this.LoginServiceClient.ClientEnvironment.ClientConfig.Save();

                if(_staticConfig.UseHostNames)
                {
                    // A non-empty return text means the bidirectional check failed. The user is
                    // warned in a message box, but the login continues afterwards.
                    string retMsg = _loginServiceClient.CheckBidirectional();
                    if(retMsg != "")
                    {
                        BusyForm.HideForm();

                        MessageBox.Show(
@"Die beidseitige Verbindung zwischen Client und Server (und umgekehrt)
konnte nicht erfolgreich geprüft werden.

Beschreibung:
" +retMsg+ @"

Es kann daher nicht sichergestellt werden, daß die jeweils
zum Server passende Clientsoftware installiert ist.",
                            "Keine bidirektionale Verbindung möglich",
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Hand);
                    }
                }

                // Records whether another executable was launched for the OS architecture. If it
                // was, this process skips its own login and returns LoginShouldClose.
                bool hatGestartet = false;

                // If the running architecture equals the OS architecture, nothing is relaunched.
                // For example, a 32-bit process on an Amd64 OS with Use64bitIfAvailable set starts
                // the suitable executable. With that switch off, the mismatch is only logged.
                if(ArchitectureHelper.GetRunningArchitecture() == ArchitectureHelper.GetOSArchitecture())
                {
                    DebugLog.WriteLine("Laufende Architecture={0}, mögliche Architecture={1}, aktuelles Login ist passend!!", 
                        ArchitectureHelper.GetRunningArchitecture(),                         
                        ArchitectureHelper.GetOSArchitecture()
                        );
                }
                else if (_staticConfig.Use64bitIfAvailable) // 64bit Betriebssystem ermittelt, aber laufende Assembly ist nicht passend, also 64bit starten
                {
                    DebugLog.WriteLine("!!! Laufende Architecture={0} entspricht nicht der möglichen Architecture={1}, 64bit soll wenn möglich verwendet werden!!!", 
                        ArchitectureHelper.GetRunningArchitecture(), ArchitectureHelper.GetOSArchitecture());

                    var OSArch = ArchitectureHelper.GetOSArchitecture();
                    // Only Amd64 and IA64 count as 64-bit here. Any other OS architecture is
                    // logged and the current process continues with the login.
                    if(OSArch == ProcessorArchitecture.Amd64 || OSArch == ProcessorArchitecture.IA64)
                    {
                        var exeFilePath = StartProgramm._myOwnStartExeFile;
                        exeFilePath = ArchitectureHelper.GetSuitableExecutableFileName(ArchitectureHelper.GetOSArchitecture(),exeFilePath);

                        try
                        {
                            if(File.Exists(exeFilePath))
                            {
                                DebugLog.WriteLine("Datei {0} wird nun gestartet !!", exeFilePath);

                                BusyForm.ShowForm(String.Format("Bitte warten, {0} Version wird gestartet...", ArchitectureHelper.GetArchitectureKurzZeichen(OSArch)));

                                List<string> argumente = new List<string>();
                                // Each original start argument is wrapped in double quotes before
                                // the arguments are joined. For example, the argument
                                // WorkstationNamePostFix=A B is passed on as
                                // "WorkstationNamePostFix=A B", so it stays one argument.
                                foreach(string arg in StartProgramm._startingArgs)
                                {
                                    string str = String.Format("\"{0}\"",arg);
                                    argumente.Add(str);
                                }

                                Process.Start(exeFilePath, StringHelpers.ConcatWithBlank(argumente.ToArray()));
                                // Set only when Process.Start returned without throwing. A missing
                                // executable file is logged and leaves the flag false.
                                hatGestartet = true;
                            }
                            else
                            {
                                DebugLog.WriteLine("Datei {0} existiert nicht!", exeFilePath);
                            }
                        }
                        catch
                        {
                            // A failed launch hides the busy form; hatGestartet stays false, so
                            // the login continues in this process.
                            BusyForm.HideForm();
                        }
                    }
                    else
                    {
                        DebugLog.WriteLine("!!! Mögliche Architecture={0} zählt nicht als 64bit Architecture!!!", 
                            ArchitectureHelper.GetOSArchitecture());
                    }
                }
                else
                {
                    DebugLog.WriteLine("Laufende Architecture={0} entspricht nicht der möglichen Architecture={1}, 64bit soll jedoch nicht verwendet werden!!!", 
                        ArchitectureHelper.GetRunningArchitecture(), ArchitectureHelper.GetOSArchitecture());
                }

                if(! hatGestartet)
                {
			        // The possible results here are ErrorAtDelivery, NoDeliveyNeeded,
			        // CopyHookHasAlreadyTriedToDeliver and RestartNeeded. A DeliveryNeeded outcome
			        // has already been turned into RestartNeeded or ErrorAtDelivery by
			        // DoInternDeliverAndCallCopyHook.
			        _loginDeliveryStatus = this.NeedDeliveryingOfLoginAndClosingOfLogin();
                    if(_loginDeliveryStatus != LoginDeliveryStatus.RestartNeeded)
                    {
                        // This flag means the copy hook started this run after attempting a
                        // delivery. In that case the start configuration is rewritten by
                        // CopyHookCaller.WriteCleanStartConfigFile before the user logs in.
                        if(CopyHookCaller.CopyHookhasAlreadyTriedToDeliver)
                        {
                            DebugLog.WriteLine("CopyHookhasAlreadyTriedToDeliver war TRUE.");
                            CopyHookCaller.WriteCleanStartConfigFile();
                        }
                        else
                        {
                            DebugLog.WriteLine("CopyHookhasAlreadyTriedToDeliver war FALSE.");
                        }
                
                        // The dialog is shown again only when the server answers
                        // CannotPerformLogin or SessionDataCannotBeSet. A cancelled dialog, where
                        // loginData is null, or any other denial ends the loop after one pass.
                        bool repeatLogin = true;
                        while(repeatLogin)
                        {
                            this.ShowBusyMessage("Starte Anmeldung...");

                            // Of the statuses that reach this loop, only
                            // CopyHookHasAlreadyTriedToDeliver turns off the Mandant choice in the
                            // login dialog.
                            bool allowMandant = false;
                            switch (_loginDeliveryStatus)
                            {
                                case LoginDeliveryStatus.ErrorAtDelivery:
                                case LoginDeliveryStatus.NoDeliveyNeeded:
                                    allowMandant = true;
                                    break;
                            }

                            // ShowUserLogin fills these by reference. PerformReallyLogin uses the
                            // support codes when code 1 is non-empty, otherwise the SID when it is
                            // non-empty, otherwise the user name and password.
                            string loginSID = "";
                            string supportCode1 = "";
                            string supportCode2 = "";
                            LoginData loginData = this.ShowUserLogin(yShowInForm, this.LoginServiceClient.ClientEnvironment.ClientConfig.LangCulture, yBatchFile, ref loginSID, ref supportCode1, ref supportCode2,allowMandant);
                            repeatLogin = false;
                            // Preset to denied so that a cancelled dialog returns a denial. A
                            // completed login replaces the whole object.
                            retValue.Result = Login.MainLogin.Result.LoginDenied;
                            if(loginData!= null)
                            {
                                retValue = this.PerformReallyLogin(loginData, loginSID, supportCode1, supportCode2);
                                if(retValue != null && retValue.Result == Login.MainLogin.Result.LoginDenied)
                                {
                                    if(retValue.ResultType == LoginResultType.CannotPerformLogin
                                        || retValue.ResultType == LoginResultType.SessionDataCannotBeSet)
                                    {
                                        repeatLogin = true;
                                        // Result and everything reset....
                                        retValue = new ResultInfo(this.LoginServiceClient);
                                    }
                                }
                            }
                        }
                    }
                    else // Noch nicht gestartet, zukünftiges Login wurde für ein Neustart ausgeliefert.
                    {
                        // The copy hook was started with a newly delivered login, so this process
                        // must close and the restart takes over.
                        retValue.Result = Login.MainLogin.Result.LoginShouldClose;
                    }
                }
                else // Es kann ein gewünschteres anderes Login= 64bit mit STruct-Check bereits gestartet werden, vorhandenes (hier die 32bit-extern-Login) beenden..
                {
                    // After a successful relaunch, this status and LoginShouldClose tell the
                    // caller to end this process.
                    _loginDeliveryStatus = LoginDeliveryStatus.RestartNeeded;
                    retValue.Result = Login.MainLogin.Result.LoginShouldClose;
                }
            }
            else // Connection konnte nicht aufgebaut werden...
            {
                // The result stays denied on this path even if the user picks a new server below.
                // The new URL takes effect only after a restart requested through
                // StartProgramm.DoRepeatLogin.
                retValue.Result = Login.MainLogin.Result.LoginDenied;
                this.SchiebeMessage("Es ist ein Fehler aufgetreten...","Der Haupt-Server konnte nicht gefunden werden.");

                if(_staticConfig.EnableSearchForCoreAdmin)
                {
                    DialogResult result = DialogResult.No;
                    // For a non-interactive batch run the answer stays No, so no server-selection
                    // dialog is shown.
                    if(yBatchFile.Interactive)
                    {
                        result = MessageBox.Show("Wollen Sie nun einen Server auswählen?","Server auswählen",MessageBoxButtons.YesNo,MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
                    }

                    if(result == DialogResult.Yes)
                    {
                        using(DlgSelectCoreAdmin dlg = new DlgSelectCoreAdmin())
                        {
                            if(dlg.ShowDialog() == DialogResult.OK)
                            {
                                if(dlg.SelectedUrl != null)
                                {
                                    string neueCAAdresse=dlg.SelectedUrl.ToString();
                                    // The chosen URL is written into the static configuration and
                                    // saved at once. Cancelling the restart prompt keeps the saved
                                    // URL for the next start but does not repeat the login.
                                    _staticConfig.CoreAdminRemoteServiceUrl = neueCAAdresse;
                                    _staticConfig.Save();
                                    if(MessageBox.Show("Zur Änderung muß das Login neu gestartet werden !", "Neustart erforderlich",MessageBoxButtons.OKCancel,MessageBoxIcon.Information) == DialogResult.OK)
                                    {
                                        StartProgramm.DoRepeatLogin = true;
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    DebugLog.WriteLine("Diese Funktionalität (DlgSelectCoreAdmin) darf aufgrund der derzeitigen Einstellungen nicht verwendet werden!");
                }
            }
            
            StartProgramm.HideMainform();
            this.HideBusyMessage();

			return retValue;
		}

		public LoginServiceClient LoginServiceClient
		{
			get
			{
				return this._loginServiceClient;
			}
		}

		public int StartUpApplication(ResultInfo yResultInfo, LoginBatchFile yBatchFile)
		{
            // Counts the clients that were loaded, connected and started and had not exited right
            // after StartClient. This count is the return value, and the caller gets 0 when
            // delivery was incomplete.
            int clientsStarted = 0;

            this.ShowBusyMessage("Bitte warten, der Client wird nun gestartet...");

            // Delivery comes first. When it returns false, no client is loaded and the user sees a
            // message that not all files could be delivered.
            bool hasPerformedCompleteDelivery = this.DeliverClientAssemblies(yResultInfo);

            
            if(hasPerformedCompleteDelivery)
            {
                // IPC counter numbers start one above the highest number the environment has used.
                // Each DoClientInitializeIPCRemotingEnvironment call returns the counter for the
                // next call, so the number is carried across all channels of all clients in this
                // loop.
                int ipcCounter = LoginServiceClient.ClientEnvironment.MaxUsedIPCCounterNr + 1; 
 
                // One collection holds the state of every client of this session. It receives this
                // object, the session and identity IDs and the UDP subscription port range from
                // the static configuration.
                _coreClientStateCollection = new CoreClientStateCollection(this.ClientBeforeLoginContext.WorkstationInfo.ID, 
                    yResultInfo.IdentityId, yResultInfo.SessionId, StartProgramm.DefaultUseCompatibleTextRendering, this, this.LoginServiceClient
                    ,this.StaticConfig.UseUDPSubscriptions, this.StaticConfig.UdpSubscriptionsMinPortNumber, this.StaticConfig.UdpSubscriptionsMaxPortNumber);
                _coreClientStateCollection.MainFormTitleChanged += new EventHandler(_coreClientStateCollection_MainFormTitleChanged);

                // The batch file name from CopyHookCaller is read once and handed to every
                // client's info provider.
                string bF = CopyHookCaller.BatchFileName;
                DebugLog.WriteLine("Verbinde nun zu Clients...BatchFileName={0}", bF);
                // Subscribes to session-data changes before any client starts. The subscription
                // handler then marks the cached session data of the clients as dirty.
                this.InitializeSubscriptionClient(yResultInfo.SessionId);

                // Logging is switched on if any client's startup info requests it. This loop never
                // switches it off.
                foreach(ClientStartupInfo2 info in yResultInfo.StartUpInfos)
                {
                    if(info.EnableLogging)
                    {
                        DebugLog.DoLogging = true;
                    }
                }

                foreach(ClientStartupInfo2 info in yResultInfo.StartUpInfos)
                {
                    CoreClientState state = _coreClientStateCollection.NewClientState(info.ClientStartUpClassName + "@" + info.ClientStartUpClassName); 

                    // Each client gets its own info provider with its own caches. All providers
                    // share this MainLogin for their server access.
                    var cip = new MainLoginClientInfoProvider(this,yResultInfo.SessionId, bF);

                    state.ClientInfosProvider = cip;
                    // This object fills the manager and provider slots of the connection
                    // parameters, so clients in other AppDomains reach the server only through
                    // this object. The new info provider fills its own slot.
                    ClientConnectionParameters cCP = new ClientConnectionParameters(yResultInfo, this, this, state, this, this, this, this, 
                                                                                    cip, this, this, this);
                    state.SetConnectionParameters(cCP);
                    
                    string filename = this.GetFileNameFromAssemblyName(info.ClientStartUpClassAssemblyName);
                    DebugLog.WriteLine(String.Format("Suche Assembly {0}: Datei:{1}", info.ClientStartUpClassAssemblyName, filename));
                    if(filename != String.Empty)
                    {
                        DebugLog.WriteLine(String.Format("File der Assembly {0} als {1} ermittelt.", info.ClientStartUpClassAssemblyName, filename));						
                        // Each client gets its own listener and AppDomain named after the current
                        // started-client count. Loading counts as successful only if
                        // LoadClientInAnotherAppDomain returns true and the listener caught
                        // nothing.
                        CALNETEC.Common.Exceptions.ExceptionListener el = new ExceptionListener("InstanceClient" + clientsStarted.ToString());
                        if(state.LoadClientInAnotherAppDomain("Client" + clientsStarted.ToString(),filename,info.ClientStartUpClassName,info.ClientAppDomainPrerequisitesClassName, info.HtexAdditionalClientAppSettings, el)
                            && !el.HasCatchedExceptions)
                        {
                            DebugLog.WriteLine(String.Format("CoreClient-Klasse {0} konnte aus Assembly {1} instanziert werden.", info.ClientStartUpClassName, info.ClientStartUpClassAssemblyName));
                            state.ModuleUrlInfos = info.ModuleUrls;

                            try
                            {
                                // The required order is connect, TCP remoting setup, the IPC
                                // channels and then StartClient. The TCP setup takes its port
                                // range, host-name, binding, socket-cache and encryption settings
                                // from the client configuration.
                                state.DoClientConnect(this.ClientBeforeLoginContext.CultureLanguage);
                                state.DoClientInitializeTCPRemotingEnvironment(
                                    this.LoginServiceClient.ClientEnvironment.ClientConfig.MinPortNumber,
                                    this.LoginServiceClient.ClientEnvironment.ClientConfig.MaxPortNumber,
                                    this.LoginServiceClient.ClientEnvironment.ClientConfig.UseHostNames,
                                    this.LoginServiceClient.ClientEnvironment.ClientConfig.BindTo,
                                    this.LoginServiceClient.ClientEnvironment.ClientConfig.SocketCachePolicy,
                                    this.LoginServiceClient.ClientEnvironment.ClientConfig.SocketCacheTimeOutSeconds,
                                    this.LoginServiceClient.ClientEnvironment.ClientConfig.RemotingNetworkEncryptionLevel);

                                int ipcCount = this.LoginServiceClient.ClientEnvironment.ClientConfig.IpcChannelCount;
                                // At least one IPC channel is set up per client, even when
                                // IpcChannelCount is configured as 0 or less.
                                if(ipcCount < 1)
                                {
                                    ipcCount = 1;
                                }
                                for(int i = 0; i < ipcCount; i++)
                                {
                                    ipcCounter = state.DoClientInitializeIPCRemotingEnvironment(ipcCounter, this.LoginServiceClient.ClientEnvironment.ClientConfig.MaxIpcCounterNumber);
                                }
                                state.StartClient();

                                // The counter grows only for clients that are still running, and
                                // it also names the next AppDomain. So after a failed client, the
                                // next client reuses that index, for example "Client0" again.
                                if(!state.Exited)
                                    clientsStarted++;
                            }
                            catch(Exception e)
                            {
                                // A failure while starting or connecting one client is only
                                // logged, and the loop goes on with the next startup info.
                                DebugLog.WriteLine(String.Format("Fehler beim Starten/Verbinden der CoreClient-Klasse {0}:\r\n" + new ExceptionInfo(e)?.ToString(), info.ClientStartUpClassName));
                            }
                        }
                        else
                        {
                            DebugLog.WriteLine(String.Format("CoreClient-Klasse {0} konnte aus Assembly {1} nicht instanziert werden:\r\n"+el.LastExceptionInfo, info.ClientStartUpClassName, info.ClientStartUpClassAssemblyName));
                        }
                    }
                    else
                    {
                        DebugLog.WriteLine(String.Format("Konnte das File der Assembly {0} nicht ermitteln.", info.ClientStartUpClassAssemblyName));
                    }
                }	
            
                this.HideBusyMessage();
            }
            else
            {
                this.HideBusyMessage();

                MessageBox.Show(
                    @"Es konnten nicht alle benötigten Dateien ausgeliefert werden.",
                    "Client nicht akuell",                       
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Hand);
            }

            DebugLog.WriteLine("Es konnten {0} Clients gestartet werden.",clientsStarted);
			return clientsStarted;
        }

        private void _coreClientStateCollection_MainFormTitleChanged(object ySender, EventArgs yArgs)
        {
           // Passes the collection's title change on to subscribers of MainFormTitleChanged,
           // keeping the original sender and arguments.
           if(MainFormTitleChanged != null)
                MainFormTitleChanged(ySender,yArgs);
        }

        

        /// <summary>
        /// Performs a shutdown after al clients terminated. Logs the user out. Final step.
        /// </summary>
		public void PerformShutDown()
		{
            // Each shutdown step has its own try block, so a failure is logged and the later steps
            // still run. The order is keep-alive, subscriptions, logout, login service client,
            // remoting channels, and finally the lease flag.
            DebugLog.WriteLine("Schließe KeepAliveClient...");
            try
            {
                if(_keepAliveClient != null)
                {
                    _keepAliveClient.Close();
                }
                DebugLog.WriteLine("KeepAliveClient geschlossen.");
            }
            catch(Exception e)
            {
                DebugLog.WriteLine("Fehler beim Beenden des KeepAliveClient:\r\n{0}",new ExceptionInfo(e));
            }

            DebugLog.WriteLine("Schließe SubscriptionManagerClient...");
            try
            {
                if(_subscriptionManagerClient != null)
                {
                    _subscriptionManagerClient.Close();
                }
                DebugLog.WriteLine("SubscriptionManagerClient geschlossen.");
            }
            catch(Exception e)
            {
                DebugLog.WriteLine("Fehler beim Beenden des SubscriptionManagerClients:\r\n{0}",new ExceptionInfo(e));
            }

            DebugLog.WriteLine("ShutDown und LogOut gestartet...");
            try
            {
                // A logout is sent only if the environment holds a non-empty session ID.
                // PerformReallyLogin stores the server's session ID even for denied logins, so
                // that ID is also logged out here when it is non-empty.
                if(this.SessionId != Guid.Empty)
                {
                    DebugLog.WriteLine("Habe eine SessionID={0} , daher ausloggen...", this.SessionId);
                    _loginServiceClient.DoLogOut(this.SessionId);
                    DebugLog.WriteLine("LogOut fertig.");
                }
                else
                {
                    DebugLog.WriteLine("Keine SessionID, daher braucht nicht ausgeloggt werden.");
                }
            }
            catch(Exception e)
            {
                DebugLog.WriteLine("Fehler beim Beenden des ShutDown und LogOut:\r\n{0}",new ExceptionInfo(e));
            }

            DebugLog.WriteLine("ShutDown und LogOut fertig.");
            DebugLog.WriteLine("Schließe LoginServiceClient...");
            try
            {
                if(_loginServiceClient != null)
                {
                    _loginServiceClient.Close();
                }
            }
            catch(Exception e)
            {
                DebugLog.WriteLine("Fehler beim Beenden des LoginServiceClient:\r\n{0}",new ExceptionInfo(e));
            }

            // The registered remoting channels are stopped and unregistered only after the login
            // service client has been closed.
            RemotingUtilities.StopAndUnregisterAllRegisteredChannels();

            // From here on ISponsor.Renewal returns zero, so the lease of this object can expire.
            _alive = false;
		}

		public bool DoExitAllClients()
		{
            // Without a client collection there is nothing to end, and true is returned.
            if(_coreClientStateCollection != null)
            {
			    return _coreClientStateCollection.DoExitAllClients();
            }
            else
            {
                DebugLog.WriteLine("Habe keine _coreClientStateCollection, daher brauche ich die Clients nicht beenden.");
                return true;
            }
        }

        public void DoUnloadAllAppDomains()
        {
            if(_coreClientStateCollection != null)
            {
                // First every client's info provider is closed so that its sponsor stops renewing
                // leases. After that the AppDomains are unloaded.
                foreach(CoreClientState ccs in (CollectionBaseMarshalByRef)_coreClientStateCollection)
                {
                    MainLoginClientInfoProvider cip = ccs.ClientInfosProvider as MainLoginClientInfoProvider;
                    if(cip != null)
                    {
                        cip.Close();
                    }
                }
                
                if(_coreClientStateCollection != null) // wegen Hintergrundthread vielleicht schon beendet!
                {
                    _coreClientStateCollection.UnloadAllAppDomains();
                }
            }
        }

        /// <summary>
        /// Die ClientSessionData sind in den Clients gecached!!! Sobald also im Login geschrieben wird,
        /// muessen sie in den Clients ungueltig gemacht werden...
        /// </summary>
        /// <param name="ySessionID"></param>
        public void SetClientSessionDataDirty(Guid ySessionID)
        {
            // Every client's provider gets the same session ID. A provider drops its caches only
            // if the ID matches its own session or is Guid.Empty.
            foreach(CoreClientState ccs in (CollectionBaseMarshalByRef)_coreClientStateCollection)
            {
                MainLoginClientInfoProvider cip = ccs.ClientInfosProvider as MainLoginClientInfoProvider;
                if(cip != null)
                {
                    cip.SetSessionDataDirty(ySessionID);
                }
            }
        }

        private void InitializeSubscriptionClient(Guid ySessionID)
        {
            // The subscription is created only on the first call. Later calls do nothing, even
            // with a different session ID.
            if(_subscriptionManagerClient==null)
            {
                _subscriptionManagerClient = new SubscriptionManagerClient(this.LoginServiceClient, this.StaticConfig.UseUDPSubscriptions, this.StaticConfig.UdpSubscriptionsMinPortNumber, this.StaticConfig.UdpSubscriptionsMaxPortNumber);
                _subscriptionManagerClient.SubscriptionActivated+= new SubscriptionActivationEventHandler(_subscriptionManagerClient_SubscriptionActivated);

                // Sessiondaten-wechsel abonnieren...
                _subscriptionManagerClient.AddNewSubscription("ClientSessionDataChanged", this.WorkstationInfo.ID, ySessionID);
            }
        }
        #endregion
        
        #region ISponsor-Implementation
        /// <summary>
		/// Die Verwaltung der Remoting-Lebensdauer wird an dieses Objekt
		/// uebergeben. Daraufhin wird vom .Net eine entsprechende Schnittstelle
		/// in die entsprechende KlassenVerwalter-Instanz hinzugefuegt.
		/// </summary>
		/// <returns>Die Objektreferenz eines Leasingobjektes</returns>
		public override Object InitializeLifetimeService()
		{
			// This object registers itself as the sponsor of its own lease, but only while the
			// lease is still Initial. Renewal then keeps extending the lease until PerformShutDown
			// clears _alive.
			ILease retValue = (ILease)base.InitializeLifetimeService();
			if (retValue.CurrentState == LeaseState.Initial)
			{
				retValue.Register(this); // Aufruf der Methode ILease.Renewal fuer Sponsoren
			}

			return retValue;
        }

        /// <summary>
        /// Delegate-Methode fuer die Lebensdauerverwaltung
        /// des .Net-Remotings. Sie gibt die noch verbleibende
        /// Lebensdauer dieses Objektes zurueck.
        /// </summary>
        /// <param name="lease">Die Referenz des Leasingobjektes.</param>
        /// <returns>Die verbleibende Lebensdauer dieses Objektes.
        /// </returns>
        TimeSpan ISponsor.Renewal(ILease lease)
        {
            // Each renewal extends the lease by five minutes while the object is alive. A zero
            // TimeSpan ends the sponsorship.
            if(_alive)
            {
                return TimeSpan.FromMinutes(5);
            }
            else
            {
                return TimeSpan.Zero;
            }
        }
		#endregion

        #region ILocalizedCaptionManager-Implementation

        /// <summary>
		/// Ermittelt den lokalisierten Text einer UserInterface-Komponente im LanguageCulture des Clients.
		/// </summary>
		/// <param name="yRelPath">RelPath der UserInterface-Komponente.</param>
		/// <param name="yDefaultCaption">Noch kein lokalisierter Text vorhanden, wird diese Default-Caption als lokalisierter Text eingetragen.</param>
		/// <returns>Lokalisierte Caption der UserInterface-Komponente (in der LanguageCulture des Client).</returns>
        public string GetLocalizedCaption(string yRelPath, string yDefaultCaption)
        {
            // Takes the culture from the _beforeLoginContext field rather than the property, so
            // ClientBeforeLoginContext must have been read before this is called.
            return this.LoginServiceClient.GetLocalizedCaption(yRelPath, yDefaultCaption, this._beforeLoginContext.CultureLanguage);
        }

		/// <summary>
		/// Ermittelt den lokalisierten Text einer UserInterface-Komponente in der gewünschten LanguageCulture.
		/// </summary>
		/// <param name="yRelPath">RelPath der UserInterface-Komponente.</param>
		/// <param name="yDefaultCaption">Noch kein lokalisierter Text vorhanden, wird diese Default-Caption als lokalisierter Text eingetragen.</param>
		/// <param name="yLangCultureInfo">Gewünschte LanguageCulture, z.B. "de-DE".</param>
		/// <returns>Lokalisierte Caption der UserInterface-Komponente (in der gewünschten LanguageCulture).</returns>
        public string GetLocalizedCaption(string yRelPath, string yDefaultCaption, string yLangCultureInfo)
        {
            // The explicit culture overload passes the request straight to the login service,
            // without using the before-login context.
            return this.LoginServiceClient.GetLocalizedCaption(yRelPath, yDefaultCaption, yLangCultureInfo);
        }
        #endregion

        #region IMessageManager-Implementation
        /// <summary>
        /// Die Meldungen des CoreAdmins für die Clients, über den Login weitergereicht wie dessen andere Dienste:
        /// der per URL geholte Proxy des Login-Service geht unter Mono nicht mit den ClientConnectionParameters in
        /// die AppDomain der Clients über (dort wird er nach IObjectReference.GetRealObject gefragt).
        /// </summary>
        public MessageBaseInfoHolder GetMessageBaseInfoHolder(string yCultureName, string yMessageId, ExceptionListener yExceptionListener)
        {
            return this.LoginServiceClient.LoginServiceProxy.GetMessageBaseInfoHolder(yCultureName, yMessageId, yExceptionListener);
        }
        #endregion

        #region IRemoteManager-Implementation
        public bool CheckConnection()
        {
            return false;
        }
        #endregion

        #region IHandleAllClientsExited-Implementation
        void IHandleAllClientsExited.HandleAllClientsExited()
        {
            DebugLog.WriteLine("MainLogin: Beende Application.");
            // If the main form is already closing, the form is left alone so that Close is not
            // requested twice. Otherwise Close is marshalled to the UI thread when this call
            // arrives from another thread.
            if(!StartProgramm._MainForm._closingInProgress)
            {
                try
                {
                    if(StartProgramm._MainForm != null)
                    {
                        if(StartProgramm._MainForm.InvokeRequired)
                        {
                            StartProgramm._MainForm.Invoke(new MethodInvoker(StartProgramm._MainForm.Close));
                        }
                        else
                        {
                            StartProgramm._MainForm.Close();
                        }
                    }
                }
                catch(Exception e)
                {
                    // Errors while closing the main form are only logged, and the final log line
                    // still follows.
                    DebugLog.WriteLine("Fehler beim Schließen des MainForms:\r\n" + new ExceptionInfo(e)?.ToString());
                }
            }
            DebugLog.WriteLine("MainLogin: Application beendet.");
        }
        #endregion

        #region Routinen und Properties

		private bool ConnectionOK
		{
			get
			{
				// Each read makes a round trip to the server through the login service client; the
				// value is not cached.
				return _loginServiceClient.CheckConnection();				
			}
		}

		private Guid SessionId
		{
			get
			{
				// Guid.Empty until PerformReallyLogin stores a session in the client environment.
				return LoginServiceClient.ClientEnvironment.SessionId;
			}
		}

        private string GetSIDIfSIDIsSuitable()
        {
            // An empty string means automatic login by Windows SID is not available. That happens
            // when the SID cannot be resolved, when the server refuses login for that SID, or when
            // any step throws.
            string userSpec = WindowsSecurity.GetCurrentUserSpec();
            DebugLog.WriteLine("Der aktuelle Benutzer ist {0}.", userSpec);

            string userSID = "";
            try
            {
                userSID = WindowsSecurity.GetSIDByName(userSpec);
                if(userSID != "")
                {
                    DebugLog.WriteLine("Der aktuelle Benutzer {0} konnte mit SID {1} identifiziert werden.", userSpec, userSID);
                    if(! LoginServiceClient.LoginByWindowsSIDPossible(userSID))
                    {
                        DebugLog.WriteLine("Für SID {0} ist die automatische Anmeldung beim CALNETEC-System nicht möglich.", userSID);
                        userSID = "";
                    }
                    else
                    {
                        DebugLog.WriteLine("Die automatische Anmeldung beim CALNETEC-System wurde für SID {0} aktiviert.", userSID);
                    }
                }
                else
                {
                    DebugLog.WriteLine("Der aktuelle Benutzer {0} konnte mit keinem SID identifiziert werden!!!", userSpec);
                }
            }
            catch(Exception e)
            {
                DebugLog.WriteLine("Fehler beim Ermitteln des aktuellen SID:\r\n{0}",new ExceptionInfo(e));
                userSID = "";
            }
            return userSID;
        }

		private LoginData ShowUserLogin(Form yShowInForm, string yCulture, LoginBatchFile yBatchFile, ref string yLoginSID, ref string ySupportCode1, ref string ySupportCode2, bool yAllowMandant)
		{
			LoginData retValue = null;
			
			string loginSID = "";

            bool batchImpossible = false;
			// A valid and trusted batch file asks for login by Windows SID. If no usable SID
			// exists, the batch is dropped and the interactive dialog below is shown instead.
			if(yBatchFile.IsValid && yBatchFile.Trusted)
			{
                loginSID = GetSIDIfSIDIsSuitable();
                if(loginSID == "")
                {
                    batchImpossible = true;
                }
            }

            if(batchImpossible)
            {
                DebugLog.WriteLine("Im Batch wurde Anmeldung über Windows SID verlangt. Dies ist jedoch nicht möglich. Daher wird die Batchverarbeitung abgebrochen.");
            }

			if(!(yBatchFile.IsValid) || batchImpossible)
			{
                // The SID is looked up again for the dialog. A non-empty SID starts the form in
                // Windows-SID mode.
                loginSID = GetSIDIfSIDIsSuitable();

                using(FormLogin frmLogin = new FormLogin(this.LoginServiceClient.ClientEnvironment.ClientConfig, this, yAllowMandant))
                {
                    // The dialog checks entered support codes by asking the server through this
                    // validator.
                    frmLogin.SupportgefuehrtValidator = ((string code1, string code2 )=> {
                                                            return LoginServiceClient.CheckSupportgefuehrt(code1,code2);
                        });

                    frmLogin.CheckForVersionConflict = _staticConfig.CheckForVersionConflict;
                    if(loginSID != "")
                    {
                        frmLogin.WindowsSIDMode = true;
                    }

                    // Lets the dialog offer server selection. The handler returns true once a new
                    // URL has been saved.
                    frmLogin.RequestForSelectAnotherLogin += new FormLogin.RequestForSelectAnotherServerDelegate(loginForm_RequestForSelectAnotherLogin);

                    Url url = LoginServiceClient.GetServiceUrl();

                    string strHostName = "<unbekannt>";
                    try
                    {
                        // If the host name cannot be read, the placeholder text remains.
                        strHostName = Dns.GetHostName();
                    }
                    catch
                    {
                    }

                    string arch = String.Format("{0}/{1}", 
                        ArchitectureHelper.GetArchitectureKurzZeichen(ArchitectureHelper.GetRunningArchitecture()), 
                        ArchitectureHelper.GetArchitectureKurzZeichen(ArchitectureHelper.GetOSArchitecture()));

                    // The version text combines the local host, the service URL's host and port,
                    // the entry assembly version, the culture and the running/OS architecture
                    // pair.
                    string versionsinfo = string.Format("CALNETEC Systembetreuung Gmbh \r\nLogin von " + strHostName + " auf "
                        + url.Host + ":" + url.Port + "\r\n"
                        + Assembly.GetEntryAssembly().GetName().Version.ToString() 
                        + " ({0})\r\n[{1}]", 
                        yCulture, 
                        arch);
                    string extVersionInfo="";
                    // Each of the three extra version queries has its own try block. A failure
                    // leaves its text empty and does not stop the dialog.
                    try
                    {
                        string[] extVersionen = LoginServiceClient.GetVersionsInfotext(Guid.Empty);
                        extVersionInfo = this.BuildVersionInfoTexte(extVersionen);
                    }
                    catch
                    {
                    }

                    string caInfo = string.Empty;
                    try
                    {
                        string[] caVersions = LoginServiceClient.GetCoreAdminVersionen();
                        caInfo = this.BuildVersionInfoTexte(caVersions);
                    }
                    catch
                    {
                    }

                    string upInfo = string.Empty;
                    try
                    {
                        string[] upVersions = LoginServiceClient.GetUpdatePoolVersionen();
                        upInfo = this.BuildVersionInfoTexte(upVersions);
                    }
                    catch
                    {
                    }

                    frmLogin.VersionsInfo = versionsinfo;
                    frmLogin.ExtendedVersionInfo = extVersionInfo;
                    frmLogin.UpdatePoolVersionInfo = upInfo;
                    frmLogin.CoreAdminVersionInfo = caInfo;

                    // The busy form is hidden before the modal dialog opens. Cancelling the dialog
                    // leaves retValue null.
                    this.HideBusyMessage();
                    if(frmLogin.ShowDialog(yShowInForm) == DialogResult.OK)
                    {
                        retValue = new LoginData();
                        // Support codes come first, then Windows-SID mode, then user name and
                        // password. In the first two cases user name and password are blanked, and
                        // the matching ref values are filled for PerformReallyLogin.
                        if(frmLogin.SupportCode1 != "")
                        {
                            retValue.UserName = "";
                            retValue.Password = "";
                            ySupportCode1 = frmLogin.SupportCode1;
                            ySupportCode2 = frmLogin.SupportCode2;
                        }
                        else if(frmLogin.WindowsSIDMode)
                        {
                            yLoginSID = loginSID;
                            retValue.UserName = "";
                            retValue.Password = "";
                        }
                        else
                        {
                            retValue.UserName = frmLogin.UserName;
                            retValue.Password = frmLogin.Password;
                        }
                        // The Mandant, the workstation ID and the culture are taken from the
                        // dialog and the before-login context in every successful case.
                        retValue.MandantId = frmLogin.MandantenID;
                        retValue.Workstationid = this.ClientBeforeLoginContext.WorkstationInfo.ID;
                        retValue.LangCulture = this.ClientBeforeLoginContext.CultureLanguage;
                    }
                }
			}
			else
			{
                retValue = new LoginData();
                // On this path the batch file is valid. If it is trusted, batchImpossible was
                // false, so loginSID is already a non-empty SID accepted by the server. Otherwise
                // the batch file's own credentials are used.
                if(yBatchFile.Trusted)
                {
                    DebugLog.WriteLine("Im Batchfile wurde Anmeldung über Windows-SID eingestellt. Verwendeter SID: {0}", loginSID);
                    retValue.UserName = "";
                    retValue.Password = "";
                    yLoginSID = loginSID;
                }
                else
                {
                    DebugLog.WriteLine("Im Batchfile wurde KEINE Anmeldung über Windows-SID eingestellt, verwende User {0}", yBatchFile.UserName);
                    retValue.UserName = yBatchFile.UserName;
                    retValue.Password = yBatchFile.Password;
                }
				retValue.MandantId = yBatchFile.MandantID;
				retValue.Workstationid = this.ClientBeforeLoginContext.WorkstationInfo.ID;
				retValue.LangCulture = this.ClientBeforeLoginContext.CultureLanguage;
			}

			// The main form is hidden on both paths before the login data goes back to DoLogin.
			StartProgramm.HideMainform();

			return retValue;
        }

        private string BuildVersionInfoTexte(string[] yStringArray)
        {
            // Joins the lines with CRLF, without a trailing break. For example, {"a","b"} gives
            // "a\r\nb", and an empty array gives an empty string.
            string retValue = String.Empty;
            bool first = true;
            foreach(string str in yStringArray)
            {
                if(first == false)
                {
                    retValue += "\r\n";
                }
                retValue += str;
                first = false;
            }
            return retValue;
        }

		private object MakeInstance(Assembly yAssembly, string yClassName)
		{
			object retValue=null;
			try
			{
				// The class is looked up ignoring case. Null is returned if the type is not found
				// or creating the instance throws, and a thrown error is logged.
				retValue = yAssembly.CreateInstance(yClassName, true);
			}
			catch(Exception ex)
			{
				DebugLog.WriteLine(String.Format("Fehler beim Instanzieren der Klasse {0} in Assembly {1}:{2}", yClassName, yAssembly.GetName().FullName, ex.Message));
				retValue = null;
			}

			return retValue;
        }

        private string GetStartUpDirectory()
        {
            return LoginServiceClient.ClientEnvironment.Directories.ClientClientBinDirectory;
        }

		private string GetFileNameFromAssemblyName(string yAssemblyName)
		{
            // The .DLL file is tried first, then the .EXE file. If neither exists, the .DLL path
            // is returned anyway. For example, "Foo" gives Foo.DLL if it exists, otherwise Foo.EXE
            // if that exists, otherwise Foo.DLL again, so callers must check that the file exists.
            string filename = Path.Combine(this.GetStartUpDirectory(), yAssemblyName + ".DLL");
			if(!File.Exists(filename))
			{
				filename =  Path.Combine(this.GetStartUpDirectory(), yAssemblyName + ".EXE");
				if(!File.Exists(filename))
				{
					filename =  Path.Combine(this.GetStartUpDirectory(), yAssemblyName + ".DLL");
				}
			}
			return filename;
        }

		private Assembly LoadAssembly(string yAssemblyName)
		{
			Assembly retValue=null;
			string fullfilename = this.GetFileNameFromAssemblyName(yAssemblyName);
			// Loads the file by path with Assembly.LoadFile. A missing file is reported through
			// SchiebeMessage, and null is returned.
			if(File.Exists(fullfilename))
			{
				retValue = Assembly.LoadFile(fullfilename);
			}
			else
			{
				this.SchiebeMessage("Es ist ein Fehler aufgetreten...",String.Format("Fehler beim Laden der Assembly {0}: Datei {1} nicht gefunden", yAssemblyName, fullfilename));
			}
			return retValue;
		}
		
		private void SchiebeMessage(string yTitle, string yMessage)
		{
			// The busy form is hidden first, so neither the message box nor the log entry appears
			// while a busy text is still shown.
			this.HideBusyMessage();

			if(!(this.Interactive))
			{
				DebugLog.WriteLine("INTERACTIVEMODE: Folgender Umstand ist aufgetreten: {0}\r\n{1}",yTitle, yMessage);
				return;
            }
			MessageBox.Show(yMessage, yTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        private void InitLoginClient()
        {
            _staticConfig = this.LoadStaticConfig();
            // The configuration is saved immediately after loading. The start-argument override
            // below comes after this save, so it changes the configuration only in memory for this
            // run.
            _staticConfig.Save();

            // Korrektur des _staticConfig.WorkstationNamePostFix aufgrund übergebener StartUp-Parameter
            if(StartProgramm._startingArgs != null && StartProgramm._startingArgs.Length > 0) 
            {
                // Matches WorkstationNamePostFix= without regard to case and takes the text after
                // the equals sign, with quotes removed. For example, workstationnamepostfix="_2"
                // sets the postfix to _2. A blank value keeps the configured postfix.
                foreach(string arg in StartProgramm._startingArgs) 
                {
                    if(arg.ToLowerInvariant().StartsWith("WorkstationNamePostFix=".ToLower())) 
                    {
                        string wspost = StringHelpers.RightFrom(arg, "=");
                        if(!StringHelpers.IsNullOrEmptyTrimmed(wspost))
                        {
                            wspost = StringHelpers.RemoveQuotation(wspost);
                            _staticConfig.WorkstationNamePostFix = wspost;
                        }

                    }

                    
                }
            }
          
            // Logging is switched on or off from the configuration before the next log lines are
            // written.
            DebugLog.DoLogging = _staticConfig.EnableLogging;


            ClientDirectories directories = new ClientDirectories();
            OperatingSystem os = System.Environment.OSVersion;
            DebugLog.WriteLine("Die aktuelle Plattform ist {0}, Version {1}.", os.Platform, os.Version);

            // The Vista detection (Windows NT version 6.0 or later) is only logged and changes
            // nothing else.
            bool isVista = (os.Platform == PlatformID.Win32NT) && os.Version >= new Version(6,0);
            if(isVista)
            {
                DebugLog.WriteLine("VISTA erkannt!!!");
            }
            ClientEnvironment retValue = ClientEnvironment.CreateClientEnvironment(_staticConfig,directories); 
            // Host finding is turned off. When the environment asks for a server choice,
            // myEnvironment_RequestForCoreAdminAuswahl shows the selection dialog.
            retValue.UseHostTeller = UseHostFinderState.DontUseHostFinder;
            retValue.RequestForCoreAdminAuswahl += new System.ComponentModel.CancelEventHandler(this.myEnvironment_RequestForCoreAdminAuswahl);
            // The local service is checked only if a local service name is configured. The check
            // runs before the login service client exists.
            if(_staticConfig.LocalInstallationCoreAdminServiceName != "")
            {
                CheckLocalServiceState();
            }
            _loginServiceClient = new LoginServiceClient(retValue);
        }

        private void CheckLocalServiceState()
        {
            BusyForm.ShowForm("Bitte warten, Hauptdienst wird geprüft...");
            try
            {
                string machineName=".";
                string serviceName = _staticConfig.LocalInstallationCoreAdminServiceName;
                // A name of the form machine\service checks the service on that machine. A name
                // without a backslash uses "." for the local machine.
                if(serviceName.IndexOf("\\") >= 0)
                {
                    machineName = StringHelpers.LeftUntil(serviceName, "\\");
                    serviceName = StringHelpers.RightFrom(serviceName, "\\");
                }

                ServiceController sC = new ServiceController(serviceName);
                sC.MachineName = machineName;
                bool continueLoop = true;
                // The status is read fresh on every pass. Paused leads to Continue and Stopped
                // leads to Start, and the next pass waits on the resulting pending state. For
                // example, Stopped goes to Start, then StartPending waits for Running, and Running
                // falls to default and ends the loop.
                while(continueLoop)
                {
                    sC.Refresh();
                    switch(sC.Status)
                    {
                        case ServiceControllerStatus.ContinuePending:
                            BusyForm.ShowForm("Hauptdienst wird gerade fortgesetzt, bitte warten...");
                            sC.WaitForStatus(ServiceControllerStatus.Running, _timeOutWaitForServiceState);
                            // WaitForStatus throws when it times out, and the catch block handles
                            // that. This check ends the loop only when the service is in some
                            // other state after the wait.
                            if(sC.Status != ServiceControllerStatus.Running)
                            {
                                continueLoop = false;
                            }
                            break;
                        case ServiceControllerStatus.Paused:
                            BusyForm.ShowForm("Hauptdienst wurde pausiert, Ausführung wird fortgesetzt...");
                            sC.Continue();
                            break;
                        case ServiceControllerStatus.PausePending:
                            BusyForm.ShowForm("Hauptdienst wird gerade pausiert, bitte warten...");
                            sC.WaitForStatus(ServiceControllerStatus.Paused, _timeOutWaitForServiceState);
                            if(sC.Status != ServiceControllerStatus.Paused)
                            {
                                continueLoop = false;
                            }
                            break;
                        case ServiceControllerStatus.StartPending:
                            BusyForm.ShowForm("Hauptdienst startet gerade, bitte warten...");
                            sC.WaitForStatus(ServiceControllerStatus.Running, _timeOutWaitForServiceState);
                            if(sC.Status != ServiceControllerStatus.Running)
                            {
                                continueLoop = false;
                            }
                            break;
                        case ServiceControllerStatus.Stopped:
                            BusyForm.ShowForm("Hauptdienst ist gestoppt, wird gestartet...");
                            sC.Start();
                            break;
                        case ServiceControllerStatus.StopPending:
                            BusyForm.ShowForm("Hauptdienst beendet sich gerade, bitte warten...");
                            sC.WaitForStatus(ServiceControllerStatus.Stopped, _timeOutWaitForServiceState);
                            if(sC.Status != ServiceControllerStatus.Stopped)
                            {
                                continueLoop = false;
                            }
                            break;
                        default:
                            continueLoop = false;
                            break;
                    }
                }
            }
            catch (Exception e)
            {
                // Any failure is shown in the busy form for five seconds and then hidden. The
                // constructor then goes on to create the login service client.
                DebugLog.WriteLine("Fehler beim Sicherstellen, daß CoreAdmin läuft:\r\n{0}", new ExceptionInfo(e));
                BusyForm.ShowForm(e.Message);
                Thread.Sleep(5000);
            }
            finally
            {
                BusyForm.HideForm();
            }
        }

        private ClientStaticConfiguration LoadStaticConfig()
        {
            ClientStaticConfiguration retValue = new ClientStaticConfiguration();
            // A fresh configuration object is filled from local storage on every call; nothing is
            // cached here.
            retValue.Load();

            return retValue;
        }

        /// <summary>
		/// Liest die verfügbaren Mandanten aus
		/// </summary>
		/// <returns></returns>
        private MandantenInfo[] GetMandanten()
        {
            ExceptionListener el = new ExceptionListener("GetMandanten");
            MandantenInfo[] retValue = this._loginServiceClient.GetAvailableMandanten(this.ClientBeforeLoginContext, el);
            // The list is accepted only if it is non-null and the listener recorded no exception.
            // Otherwise the user sees an error and gets an empty array.
            if(retValue != null && el.LastExceptionInfo == null)
            {
                return retValue;
            }
            else
            {
                string error = "Fehler beim Laden der Liste der verfügbaren Mandanten.";
                this.SchiebeMessage("Es ist ein Fehler aufgetreten...", error); 
                return new MandantenInfo[0];
            }
        }

        private ApplicationInfo GetApplicationInfo(Guid ySessionId)
        {
            // UndefinedApplication is returned when the server call throws; the error is only
            // logged.
            ApplicationInfo retValue = ApplicationInfo.UndefinedApplication;
            try
            {
                retValue = this.LoginServiceClient.GetApplicationInfo(ySessionId);
            }
            catch(Exception e)
            {
                DebugLog.WriteLine("MainLogin: Fehler beim Ermitteln der ApplicationInfo, UndefinedApplication wird verwendet:\r\n" + new ExceptionInfo(e)?.ToString());
            }

            return retValue;
        }

		private ResultInfo PerformReallyLogin(LoginData yLoginData, string yWindowsSID, string ySupportCode1, string ySupportCode2)
		{
			// The result starts denied and carries the chosen Mandant. The branches below decide
			// whether it becomes LoginOk.
			ResultInfo retValue = new ResultInfo(this.LoginServiceClient);
			retValue.MandantenId = yLoginData.MandantId;
			
			ExceptionListener el = new ExceptionListener("PerformLogin");
            LoginResult lr = null;
            // A non-empty support code 1 selects the support-guided login. Otherwise a non-empty
            // SID selects the Windows-SID login, and otherwise the standard login is used.
            if(ySupportCode1 != "")
            {
                 lr = this.LoginServiceClient.PerformLoginSupportgefuehrt(ySupportCode1, ySupportCode2, yLoginData, el);
 
            }
            else if(yWindowsSID != "")
            {
                // Login über Windows-SID
                lr = this.LoginServiceClient.PerformLoginWithWindowsSID(yLoginData, yWindowsSID, el);
            }
            else
            {
                // Standard-Login
                lr = this.LoginServiceClient.PerformLogin(yLoginData, el);
            }

            // UserID falls bereits vorhanden...
            Guid userID=Guid.Empty;
            // Only a fully performed login result carries a user ID. For every other result the
            // identity stays Guid.Empty.
            var usLogin = lr as CALNETEC.CAClient.Remoting.Login.Result.LoginResultLoginCompletelyPerformed;
            if(usLogin != null)
            {
                userID = usLogin.UserID;
            }

            retValue.ResultType = lr.ResultType;
            retValue.IdentityId = userID;

            // The server's session ID is stored even for a denied result. That makes SessionId
            // non-empty whenever the server returned a session, and PerformShutDown then logs that
            // session out.
            this.LoginServiceClient.ClientEnvironment.SetSessionID(lr.SessionId, userID);
            Guid sessionID = this.LoginServiceClient.ClientEnvironment.SessionId;

			// Only WaitForAvailability and LoginPerformed continue. Every other result type shows
			// the server's reason and is denied.
			if(lr.ResultType == LoginResultType.WaitForAvailability || lr.ResultType == LoginResultType.LoginPerformed)
			{
                if(yWindowsSID != "")
                {
                    // For a SID login, the user name is taken from the result when the result type
                    // carries it, so later steps have a name to work with.
                    if(lr is LoginResultLoginCompletelyPerformedWithWindowsSID)
                    {
                        yLoginData.UserName = (lr as LoginResultLoginCompletelyPerformedWithWindowsSID).UserName;
                        DebugLog.WriteLine("Der UserName {0} wurde bei der LoginData nachgetragen (Anmeldung über SID).", yLoginData.UserName);
                    }
                    else
                    {
                        DebugLog.WriteLine("Der UserName konnte nicht bei der LoginData nachgetragen werden.");
                    }
                }
                this.LoginServiceClient.ClientEnvironment.SetSessionID(sessionID, userID);
	
				this.LoginServiceClient.ClientEnvironment.MandantId = yLoginData.MandantId;
				// Mandant and application info are set on the environment before the wait or the
				// startup-info request, so both of those see them.
				this.LoginServiceClient.ClientEnvironment.ApplicationInfo = this.GetApplicationInfo(lr.SessionId);

                bool waitedSuccessfully=false;
                if(lr.ResultType == LoginResultType.WaitForAvailability)
                {
                    // If the server asked for a wait, WaitForAvailability must report completion
                    // before the login counts as performed. For a SID login still without a user
                    // name, the name is then read from the user info of the session.
                    if(this.WaitForAvailability(sessionID))
                    {
                        waitedSuccessfully = true;
                        if(yWindowsSID != "" && yLoginData.UserName == "")
                        {
                            var uInfo = this.LoginServiceClient.GetUserInfo(sessionID);
                            if(uInfo != null)
                            {
                                yLoginData.UserName = uInfo.Name;
                                DebugLog.WriteLine("Der UserName {0} wurde bei der LoginData nachgetragen (Anmeldung über SID)(Nach WaitForAvailability).", yLoginData.UserName);
                            }
                            else
                            {
                                DebugLog.WriteLine("Der UserName konnte nicht bei der LoginData nachgetragen werden (Nach WaitForAvailability).");
                            }
                        }
                    }
                }

                // The keep-alive client is created before the startup info is fetched. If that
                // info is null, Result keeps its preset LoginDenied and no message is shown.
                if(lr.ResultType == LoginResultType.LoginPerformed || waitedSuccessfully)
                {
                    _keepAliveClient = new KeepAliveClient(this, this.LoginServiceClient, sessionID, yLoginData.Workstationid, this.StaticConfig.UseUDPSubscriptions, this.StaticConfig.UdpSubscriptionsMinPortNumber, this.StaticConfig.UdpSubscriptionsMaxPortNumber);
                    try
                    {
                        ClientStartupInfo2[] infos = this.LoginServiceClient.GetStartUpInfo(sessionID);
                        if(infos != null)
                        {
                            try
                            {
                                ExceptionListener el2 = new ExceptionListener("Getnamespaceprovider");
                                // Only here does the result become LoginOk, with the startup
                                // infos, session, identity and login data that StartUpApplication
                                // needs.
                                retValue.Result = Login.MainLogin.Result.LoginOk;
                                retValue.StartUpInfos = infos;
                                retValue.SessionId = sessionID;
                                retValue.IdentityId = userID;

                                retValue.LoginData = yLoginData;

                                
                            }
                            catch
                            {
                                this.SchiebeMessage("Es ist ein Fehler aufgetreten...","Fehler beim Ermitteln des Namespace Providers.");
                                retValue.Result = Login.MainLogin.Result.LoginDenied;
                            }
                        }
                    }
                    catch
                    {
                        this.SchiebeMessage("Es ist ein Fehler aufgetreten...","Fehler beim Ermitteln der StartUp-Info.");
                        retValue.Result = Login.MainLogin.Result.LoginDenied;
                    }
                }
                else if(lr.ResultType == LoginResultType.WaitForAvailability)
                {
                    // The wait ended without completion. The user is told to retry later, and
                    // Result stays at its preset LoginDenied.
                    this.SchiebeMessage("Aktualisierung läuft", "Der Server für den Mandanten, bei dem Sie sich einloggen wollten ist momentan nicht verfügbar, da Aktualisierungen vorgenommen werden !\r\nBitte versuchen Sie es in ca. 10 min noch einmal !");
                }
                else
                {
                    this.SchiebeMessage("Es ist ein Fehler aufgetreten...",lr.Reason);
                    retValue.Result = Login.MainLogin.Result.LoginDenied;
				}
			}
			else
			{
				this.SchiebeMessage("Es ist ein Fehler aufgetreten...",lr.Reason);
				retValue.Result = Login.MainLogin.Result.LoginDenied;
			}
			return retValue;
		}

        private bool WaitForAvailability(Guid ySessionId)
        {
            // Returns true only when the server reports the login as completed within five
            // minutes.
            bool retValue = false;
            bool eset = false;
            this.ShowBusyMessage("Bitte warten...");
            bool nonPending = false;
            DateTime startTime = DateTime.Now;
            DateTime endTime = startTime.AddMinutes(5);
            // Polls once per second. The loop also stops early when the server says the login can
            // never complete (eset) or when a query throws.
            while((nonPending == false)&& (System.DateTime.Now < endTime & eset == false))
            {
                Thread.Sleep(1000);
                try
                {
                    nonPending = LoginServiceClient.IsLoginCompleted(LoginServiceClient.ClientEnvironment.SessionId);
                    if(! nonPending)
                    {
                        eset = ! LoginServiceClient.IsLoginAnyTimeCompleted(LoginServiceClient.ClientEnvironment.SessionId);
                        try
                        {
                            // The server's reason for the delay replaces the busy text when it is
                            // not empty. A failure to read the reason is only logged and does not
                            // end the wait.
                            string reason = LoginServiceClient.GetLoginNotCompletedReason(LoginServiceClient.ClientEnvironment.SessionId);
                            DebugLog.WriteLine("Reason, wieso noch nicht fertig: {0}",reason);
                            if(reason != string.Empty)
                            {
                                this.SetBusyMessage(reason);
                            }
                        }
                        catch(Exception e)
                        {
                            DebugLog.WriteLine("Fehler beim Abfragen, wieso noch nicht fertig angemeldet:\r\n" + new ExceptionInfo(e)?.ToString());
                        }
                    }
                }
                catch
                {
                    eset = true;
                }
            }

            if(nonPending)
            {
                retValue = true;
            }

            return retValue;
        }

        private void CallBackShowDownloadProgress(object ySender, FileSetDeliveryProgressArgs yArgs)
        {
            try
            {
                // The busy text changes only when a new file starts. For example, a report for
                // C:\bin\Foo.Client.dll shows "(Foo.Client)". Later reports for the same file only
                // log the overall percentage.
                string filename = yArgs.Progress.CurrentFileInfo.FileName;
                if(filename != _currentDeliveryFileName)
                {
                    string shortname = Path.GetFileNameWithoutExtension(filename);

                    _currentDeliveryFileName = filename;
                    DebugLog.WriteLine(_deliveryLogChannel, "Gesamt-Fortschritt: {0}%, Datei: {1}", yArgs.Progress.AllFilesBytes.Percentage, filename);
                    this.SetBusyMessage("Lade Client-Assemblies...(" + shortname + ")");
                }
                else
                {
                    DebugLog.WriteLine(_deliveryLogChannel, "Gesamt-Fortschritt: {0}%", yArgs.Progress.AllFilesBytes.Percentage);
                }
            }
            catch
            {
                // If reading the file name fails, only the overall percentage is logged, and the
                // progress bar is still updated below.
                DebugLog.WriteLine(_deliveryLogChannel, "Fortschritt: {0}%",yArgs.Progress.AllFilesBytes.Percentage);
            }

            // The progress bar follows the byte percentage over all files. Errors the listener
            // caught are logged together with the current file name.
            this.SetBusyProgress(yArgs.Progress.AllFilesBytes.Percentage);
            if(yArgs.ExceptionListener.HasCatchedExceptions)
            {
                DebugLog.WriteLine(_deliveryLogChannel, "FileDelivery: Fehler beim Ausliefern von {0}:\r\n{1}",yArgs.Progress.CurrentFileInfo.FileName, yArgs.ExceptionListener.LastExceptionInfo);
            }
        }

        private void CallBackDownloadCompleted(object ySender, FileSetDeliveryProgressArgs yArgs)
        {
            // The event is set first, so the polling loop in DeliverClientAssemblies ends even if
            // the logging below throws.
            _waitForReadyDownloaded.Set();
            if(yArgs.ExceptionListener.LastExceptionInfo != null)
            {
                string extext = "Fehler beim Ausliefern:\r\n";
                foreach(ExceptionInfo info in yArgs.ExceptionListener.VeryAllExceptions)
                {
                    extext += info.ToString() + "\r\n";
                }
                DebugLog.WriteLine(_deliveryLogChannel,extext);
            }
            // A success flag from the callback is provisional; DeliverClientAssemblies overwrites
            // it with its own final version check.
            if(yArgs.Success)
            {
                _deliveryWasSuccessful = true;
            }

            long totalCount = yArgs.Progress.AllFilesBytes.TotalCount;
            System.DateTime finishTime = DateTime.Now;
            // Throughput is bytes divided by seconds. For example, 10,485,760 bytes in 4 s logs
            // 2,621,440 bytes/s. A zero or negative duration logs only the byte count, so there is
            // no division by zero.
            TimeSpan duration = finishTime.Subtract(_deliveryStartTime);
            if(duration.TotalSeconds > 0)
            {
                DebugLog.WriteLine(_deliveryLogChannel, "Auslieferung abgeschlossen: {0} Bytes ausgeliefert, {1}s Dauer -> {2} Bytes/s",
                    totalCount,
                    duration.TotalSeconds,
                    totalCount / duration.TotalSeconds
                    );
            }
            else
            {
                DebugLog.WriteLine(_deliveryLogChannel, "Auslieferung abgeschlossen: {0} Bytes ausgeliefert, {1}s Dauer",
                    totalCount,
                    duration.TotalSeconds
                    );
            }
        }

        private void CallbackCopyHookDeliveryProgress(object ySender, FileSetDeliveryProgressArgs yArgs)
        {
            // The copy hook, agent and login delivery callbacks only log progress and success;
            // they change no state.
            DebugLog.WriteLine("MainLogin: Auslieferung CopyHook {0}%..",yArgs.Progress.AllFilesBytes.Percentage);
        }

        private void CallbackCopyHookDeliveryCompleted(object ySender, FileSetDeliveryProgressArgs yArgs)
        {
            DebugLog.WriteLine("MainLogin: Auslieferung CopyHook: Success: {0}",yArgs.Success);
        }

        private void CallbackAgentDeliveryProgress(object ySender, FileSetDeliveryProgressArgs yArgs)
        {
            DebugLog.WriteLine("MainLogin: Auslieferung CALNETECAgent {0}%..",yArgs.Progress.AllFilesBytes.Percentage);
        }

        private void CallbackAgentDeliveryCompleted(object ySender, FileSetDeliveryProgressArgs yArgs)
        {
            DebugLog.WriteLine("MainLogin: Auslieferung CALNETECAgent: Success: {0}",yArgs.Success);
        }

        private void CallbackLoginDeliveryProgress(object ySender, FileSetDeliveryProgressArgs yArgs)
        {
            DebugLog.WriteLine("MainLogin: Auslieferung Login {0}%..",yArgs.Progress.AllFilesBytes.Percentage);
        }

        private void CallbackLoginDeliveryCompleted(object ySender, FileSetDeliveryProgressArgs yArgs)
        {
            DebugLog.WriteLine("MainLogin: Auslieferung Login: Success: {0}",yArgs.Success);
        }

        private bool DeliverClientAssemblies(ResultInfo yResultInfo)
        {
            // Becomes false only when a transfer ran and the final version check failed. A skipped
            // delivery and a missing file set both return true.
            bool retValue = true;
            DebugLog.WriteLine(_deliveryLogChannel, "Starte Client-Auslieferung für Session {0}, Mandant {1}", yResultInfo.SessionId, yResultInfo.MandantenId);
            
            // Starts true, so a full delivery runs unless the quick check below shows that every
            // existing entry assembly is current.
            bool doDeliver = true;

            // Kurzprüfung der Versionen der Client-Entry-Assemblies...
            if (this.LoginServiceClient != null
                && this.LoginServiceClient.ClientEnvironment != null
                && this.LoginServiceClient.ClientEnvironment.ClientConfig != null
                && (this.LoginServiceClient.ClientEnvironment.ClientConfig.FullVersionCheck == false) 
                )
            {
                // With FullVersionCheck off, each existing entry assembly's version is compared
                // with the server's version. Delivery is skipped only if none is older and at
                // least one was compared. For example, local 2.1 against server 2.0 counts as the
                // same, local 1.9 against 2.0 forces delivery, and no files found forces it as
                // well.
                try
                {
                    int assemblySame = 0;
                    int assemblyDifferent = 0;
                    foreach (ClientStartupInfo2 info in yResultInfo.StartUpInfos)
                    {
                        string filename = this.GetFileNameFromAssemblyName(info.ClientStartUpClassAssemblyName);
                        if (!(StringHelpers.IsNullOrEmptyTrimmed(filename)) && File.Exists(filename))
                        {
                            var an = AssemblyName.GetAssemblyName(filename);
                            string assemblyDateiName = Path.GetFileName(filename);
                            var serverVersion = this.LoginServiceClient.GetAssemblyVersion(assemblyDateiName);

                            if (an.Version.CompareTo(serverVersion) >= 0)
                            {
                                assemblySame++;
                                DebugLog.WriteLine(_deliveryLogChannel, "Assembly {0}: vorhandene Version:{1} Serverversion:{2} -> Version passt, Komplettprüfung wird vorerst übersprungen!", 
                                    assemblyDateiName, an.Version, serverVersion);
                            }
                            else
                            {
                                assemblyDifferent++;
                                DebugLog.WriteLine(_deliveryLogChannel, "Assembly {0}: vorhandene Version:{1} Serverversion:{2} -> Version passt NICHT, Komplettprüfung wird erzwungen!",
                                    assemblyDateiName, an.Version, serverVersion);
                            }
                        }
                    }
                    if ((assemblyDifferent <= 0) && (assemblySame > 0))
                    {
                        DebugLog.WriteLine(_deliveryLogChannel, "Komplettprüfung wird tatsächlich übersprungen, da alle Client-Entry-Assembly-Versionen passen!");
                        doDeliver = false;
                    }
                    else
                    {
                        DebugLog.WriteLine(_deliveryLogChannel, "Komplettprüfung wird ERZWUNGEN, da manche Client-Entry-Assembly-Versionen passen oder keine Client-Entry-Assembly-Versionen passen!");
                        doDeliver = true;
                    }

                }
                catch (Exception ex)
                {
                    // An error in the quick check leaves doDeliver true, so the full delivery
                    // runs.
                    DebugLog.WriteLine(_deliveryLogChannel, "Fehler bei Kurzprüfung der Client-Version:\r\n{0}", new ExceptionInfo(ex));                
                }
            }
            else
            {
                DebugLog.WriteLine(_deliveryLogChannel, "Komplettprüfung wird aufgrund der Einstellungen ERZWUNGEN!!!");
            }

            try
            {
                if (doDeliver)
                {
                    this.LoginServiceClient.GetClientDeliveryVersion();
                    CultureInfo cInfo = new CultureInfo("", true);
                    DebugLog.WriteLine(_deliveryLogChannel, "Starte Auslieferung der Client-Assemblies...");

                    this.ShowBusyMessage("Lade Client-Assemblies...");
                    // Processing pending window messages lets the busy form paint before the
                    // blocking call that fetches the file set.
                    Application.DoEvents();
                    _waitForReadyDownloaded.Reset();
                    // Reset before the transfer so that the completion callback and the final
                    // check decide the outcome.
                    _deliveryWasSuccessful = false;
                    AssemblyDeliveryFileSet fileSet = this.LoginServiceClient.GetClientAssemblyFileSet(yResultInfo.SessionId);	
                    if(fileSet != null)
                    {
                        _currentDeliveryFileName = String.Empty;
                        _deliveryStartTime = System.DateTime.Now;
                        // Leftover PDB files are removed before the version check when the server
                        // asks for it.
                        if(LoginServiceClient.ShouldDeletePDBFiles())
                        {
                            this.ShowBusyMessage("Bitte warten, PDB Files werden entfernt...");
                            DeletePDBFiles(LoginServiceClient.ClientEnvironment.Directories.ClientClientBinDirectory);
                            this.ShowBusyMessage("Lade Client-Assemblies...");
                        }
                        // Files are transferred only if the existing versions do not match. A
                        // matching set counts as a success without any transfer.
                        if(! fileSet.CheckExistentVersions(this.LoginServiceClient.ClientEnvironment.Directories.ClientClientBinDirectory))
                        {
                            DebugLog.WriteLine(_deliveryLogChannel, "FileSet empfangen, starte nun Übertragung...");
                            fileSet.StartDeliverFiles(
                                this.LoginServiceClient.ClientEnvironment.Directories.ClientClientBinDirectory,
                                new FileSetDeliveryProgressDelegate(CallBackShowDownloadProgress),
                                new FileSetDeliveryProgressDelegate(CallBackDownloadCompleted),
                                FileSetDeliveryMode.Asynchron,
                                512,1);
                            DateTime endWaitTime = DateTime.Now.AddMinutes(5);
                            // Waits in 100 ms steps while processing window messages, for at most
                            // five minutes. After a timeout the code does not fail but goes on to
                            // the version check, whose result decides success.
                            while(! _waitForReadyDownloaded.WaitOne(100, true) && (System.DateTime.Now < endWaitTime))
                            {
                                System.Windows.Forms.Application.DoEvents();
                            }

                            DebugLog.WriteLine(_deliveryLogChannel, "Übertragung abgeschlossen, prüfe nun vorhandene Versionen!!");
                            // Jetzt noch die Inhalte vergleichen....
                            _deliveryWasSuccessful = fileSet.CheckExistentVersions(this.LoginServiceClient.ClientEnvironment.Directories.ClientClientBinDirectory);
                        }
                        else
                        {
                             DebugLog.WriteLine(_deliveryLogChannel, "FileSet empfangen, Übertragung nicht notwendig, weil alle Versionen passen.");
                             _deliveryWasSuccessful = true;
                        }

                        if(_deliveryWasSuccessful)
                        {
                            DebugLog.WriteLine(_deliveryLogChannel, "Übertragung war erfolgreich.");
                        }
                        else
                        {
                            DebugLog.WriteLine(_deliveryLogChannel, "Übertragung nicht erfolgreich.");
                            retValue = false;
                        }
                    }
                    else
                    {
                        DebugLog.WriteLine(_deliveryLogChannel, "Konnte kein FileSet empfangen.");
                    }
                }
                else
                {
                    DebugLog.WriteLine(_deliveryLogChannel, "Vollständige Versionsprüfung übersprungen!");
                    retValue = true;
                }
            }
            finally
            {
                // ggf. wartenden Thread lösen...
                _waitForReadyDownloaded.Set();
            }
            return retValue;
        }

        private LoginDeliveryStatus NeedDeliveryingOfLoginAndClosingOfLogin()
        {
            // Stays ErrorAtDelivery unless a branch below sets something else. A missing file set
            // or an exception therefore allows the login to continue without redelivery.
            LoginDeliveryStatus retValue = LoginDeliveryStatus.ErrorAtDelivery;
            if(!(CopyHookCaller.CopyHookhasAlreadyTriedToDeliver))
            {
                string[]       assemblyNames = new string[0];
                try
                {
                    // Starts true, so the full check of the login files runs unless the quick
                    // version check below shows that the running login is current.
                    bool doLoginDelivery = true;

                    // Kurzprüfung der Version des Logins...
                    if (this.LoginServiceClient != null
                        && this.LoginServiceClient.ClientEnvironment != null
                        && this.LoginServiceClient.ClientEnvironment.ClientConfig != null
                        && (this.LoginServiceClient.ClientEnvironment.ClientConfig.FullVersionCheck == false)
                        )
                    {
                        AssemblyName assemblyName = null;
                        // The entry assembly's location, when known, is stored as the own
                        // executable path in StartProgramm. Its file name is then used to ask the
                        // server for the version.
                        Assembly entryAssembly = Assembly.GetEntryAssembly();
                        if (entryAssembly != null)
                        {
                            assemblyName = entryAssembly.GetName();
                            if (!StringHelpers.IsNullOrEmptyTrimmed(entryAssembly.Location))
                            {
                                StartProgramm._myOwnStartExeFile = entryAssembly.Location;
                            }

                        }

                        if ((assemblyName == null) && (!StringHelpers.IsNullOrEmptyTrimmed(StartProgramm._myOwnStartExeFile)))
                        {
                            // Nach längerem Nachdenken ist dieser Zweig nach wie vor notwendig, weil das EntryAssembly-Objekt NICHT per se mittels .Location zuverlässlich die Dateiadresse liefert.
                            assemblyName = AssemblyName.GetAssemblyName(StartProgramm._myOwnStartExeFile);
                        }
                        
                        if ((assemblyName != null) && !StringHelpers.IsNullOrEmptyTrimmed(StartProgramm._myOwnStartExeFile))
                        {
                            string assemblyFileName = Path.GetFileName(StartProgramm._myOwnStartExeFile);
                            var serverVersion = this.LoginServiceClient.GetAssemblyVersion(assemblyFileName);

                            // The full check is skipped if the local version is equal to or newer
                            // than the server's. For example, 3.2 against server 3.1 skips it, and
                            // 3.0 against 3.1 runs it.
                            if (assemblyName.Version.CompareTo(serverVersion) >= 0)
                            {
                                doLoginDelivery = false;
                                DebugLog.WriteLine("MainLogin: Entry-Assembly-Datei ist {0}, Serverversion ist {1}, aktuell vorhandene Version ist {2}-> Prüfung wird übersprungen.",
                                    StartProgramm._myOwnStartExeFile, serverVersion, assemblyName.Version);
                            }
                            else
                            {
                                DebugLog.WriteLine("MainLogin: Entry-Assembly-Datei ist {0}, Serverversion ist {1}, aktuell vorhandene Version ist {2}-> komplette Versionsprüfung!!",
                                    StartProgramm._myOwnStartExeFile, serverVersion, assemblyName.Version);
                            }
                        }
                        else
                        {
                            DebugLog.WriteLine("MainLogin: Entweder EntryAssemblyName war null oder der Start-Assemblyname (EAN={0}, SAN={1})",assemblyName, StartProgramm._myOwnStartExeFile);
                        }
                    }

                    if (doLoginDelivery)
                    {
                        DebugLog.WriteLine("MainLogin: Rufe FileSet für Login ab....");
                        this.ShowBusyMessage("Suche nach neuer Version des Login...");
                        AssemblyDeliveryFileSet fileSet = this.LoginServiceClient.GetFileSetForLogin();	
                        if(fileSet != null)
                        {
                            DebugLog.WriteLine("MainLogin: Files für Login: " + StringHelpers.ConcatWithDelimiter(",",",",fileSet.FileNames));
                            // PDB files in the login directory are removed before the version
                            // check when the server asks for it.
                            if(LoginServiceClient.ShouldDeletePDBFiles())
                            {
                                DeletePDBFiles(LoginServiceClient.ClientEnvironment.Directories.ClientLoginBinDirectory);
                            }
                            assemblyNames = fileSet.FileNames;
                            if(! fileSet.CheckExistentVersions(this.LoginServiceClient.ClientEnvironment.Directories.ClientLoginBinDirectory))
                            {
                                DebugLog.WriteLine("MainLogin: FileSet erhalten; es ist NOTWENDIG, das Login neu auszuliefern.");
                                this.ShowBusyMessage("Rufe neue Version ab...");
                                // The new login files are delivered synchronously into the hook
                                // pool directory, not into the running login's directory.
                                // DoInternDeliverAndCallCopyHook passes that pool directory and
                                // these file names to the copy hook.
                                fileSet.StartDeliverFiles(
                                    this.LoginServiceClient.ClientEnvironment.Directories.LoginHookPoolDirectory,
                                    new FileSetDeliveryProgressDelegate(CallbackLoginDeliveryProgress),
                                    new FileSetDeliveryProgressDelegate(CallbackLoginDeliveryCompleted),
                                    FileSetDeliveryMode.Synchron,
                                    100,1);
                                retValue = LoginDeliveryStatus.DeliveryNeeded;
                            }
                            else
                            {
                                DebugLog.WriteLine("MainLogin: FileSet erhalten; es ist nicht notwendig, das Login neu auszuliefern.");
                                retValue = LoginDeliveryStatus.NoDeliveyNeeded; // nix zu tun, da vollkommen gleich.
                            }
                        }
                        else
                        {
                            DebugLog.WriteLine("MainLogin: Kein FileSet für Login erhalten, kann daher nicht ermitteln, ob  ausliefern notwendig.");
                        }
                    }
                    else
                    {
                        DebugLog.WriteLine("MainLogin: Vollständige Versionsprüfung übersprungen, keine Auslieferung notwendig.");
                        retValue = LoginDeliveryStatus.NoDeliveyNeeded;
                    }
                }
                catch(Exception e)
                {
                    DebugLog.WriteLine("MainLogin: Fehler beim Ermitteln der benötigten Login-Assemblies:\r\n" + new ExceptionInfo(e)?.ToString());
                }

                // A needed delivery is resolved right here: the result becomes RestartNeeded when
                // the copy hook started, and ErrorAtDelivery otherwise.
                if(retValue == LoginDeliveryStatus.DeliveryNeeded)
                {
                    return DoInternDeliverAndCallCopyHook(assemblyNames);
                }

                return retValue;
            }
            else
            {
                // The copy hook has already tried to deliver, so nothing is delivered again. The
                // result is NoDeliveyNeeded if the login files now match, and
                // CopyHookHasAlreadyTriedToDeliver in every other case, including errors.
                retValue = LoginDeliveryStatus.CopyHookHasAlreadyTriedToDeliver;
                try
                {
                    AssemblyDeliveryFileSet fileSet = this.LoginServiceClient.GetFileSetForLogin();	
                    if(fileSet != null)
                    {
                        if(fileSet.CheckExistentVersions(this.LoginServiceClient.ClientEnvironment.Directories.ClientLoginBinDirectory))
                        {
                            retValue = LoginDeliveryStatus.NoDeliveyNeeded;
                        }
                    }
                }
                catch(Exception e)
                {
                    DebugLog.WriteLine("MainLogin: Fehler beim Ermitteln der benötigten Login-Assemblies:\r\n" + new ExceptionInfo(e)?.ToString());
                }

                return retValue;
            }
        }

        private bool DeliverCopyHook()
        {
            // Returns true when the copy hook is already current or was delivered successfully. It
            // returns false when no file set arrives, when the delivery reports failure, or when
            // anything throws.
            bool retValue=false;
            try
            {
                AssemblyDeliveryFileSet fileSet = this.LoginServiceClient.GetFileSetForCopyHook();	
                if(fileSet != null)
                {
                    if(! fileSet.CheckExistentVersions(this.LoginServiceClient.ClientEnvironment.Directories.LoginHookDirectory))
                    {
                        DebugLog.WriteLine("MainLogin: CopyHook muß ausgeliefert werden...");
                        if(fileSet.StartDeliverFiles(
                            this.LoginServiceClient.ClientEnvironment.Directories.LoginHookDirectory,
                            new FileSetDeliveryProgressDelegate(this.CallbackCopyHookDeliveryProgress),
                            new FileSetDeliveryProgressDelegate(this.CallbackCopyHookDeliveryCompleted),
                            FileSetDeliveryMode.Synchron,
                            100,1))
                        {
                            DebugLog.WriteLine("MainLogin: CopyHook wurde fertig ausgeliefert.");
                            retValue = true;
                        }
                        else
                        {
                            DebugLog.WriteLine("MainLogin: CopyHook konnte nicht ausgeliefert werden!!!");
                        }
                    }
                    else
                    {
                        DebugLog.WriteLine("MainLogin: CopyHook muß nicht ausgeliefert werden.");
                        retValue = true;
                    }
                }
                else
                {
                    DebugLog.WriteLine("MainLogin: Kein FileSet für CopyHook erhalten.");
                }
            }
            catch(Exception e)
            {
                DebugLog.WriteLine("MainLogin: Fehler beim Download des CopyHook:\r\n{0}", new ExceptionInfo(e));
            }

            return retValue;
        }

        private bool DeliverCALNETECAgent(ProcessorArchitecture yArchitecture)
        {
            // Works like DeliverCopyHook, but per architecture: the files go into the agent
            // directory for that architecture, after optional PDB cleanup. The result is true only
            // when the agent is current or was delivered.
            bool retValue=false;
            try
            {
                AssemblyDeliveryFileSet fileSet = this.LoginServiceClient.GetFileSetForCALNETECAgent(yArchitecture);	
                if(fileSet != null)
                {
                    string agentDirectory = this.LoginServiceClient.ClientEnvironment.Directories.GetAgentDirectory(yArchitecture);
                    if(LoginServiceClient.ShouldDeletePDBFiles())
                    {
                        DeletePDBFiles(agentDirectory);
                    }
                    if(! fileSet.CheckExistentVersions(agentDirectory))
                    {
                        DebugLog.WriteLine("MainLogin: Agent für {0} muß ausgeliefert werden...", yArchitecture);
                        if(fileSet.StartDeliverFiles(
                            agentDirectory,
                            new FileSetDeliveryProgressDelegate(this.CallbackAgentDeliveryProgress),
                            new FileSetDeliveryProgressDelegate(this.CallbackAgentDeliveryCompleted),
                            FileSetDeliveryMode.Synchron,
                            100,1))
                        {
                            DebugLog.WriteLine("MainLogin: Agent für {0} wurde fertig ausgeliefert.", yArchitecture);
                            retValue = true;
                        }
                        else
                        {
                            DebugLog.WriteLine("MainLogin: Agent für {0} konnte nicht ausgeliefert werden!!!", yArchitecture);
                        }
                    }
                    else
                    {
                        DebugLog.WriteLine("MainLogin: Agent für {0} muß nicht ausgeliefert werden.", yArchitecture);
                        retValue = true;
                    }
                }
                else
                {
                    DebugLog.WriteLine("MainLogin: Kein FileSet für Agent für {0} erhalten.", yArchitecture);
                }
            }
            catch(Exception e)
            {
                DebugLog.WriteLine("MainLogin: Fehler beim Download des Agents für {0}:\r\n{1}", yArchitecture, new ExceptionInfo(e));
            }

            return retValue;
        }

        private LoginDeliveryStatus DoInternDeliverAndCallCopyHook(string[]       yLoginAssemblyFileNames) 
        {
            // Returns RestartNeeded only if three things hold: the copy hook is delivered,
            // StartCopyHook returns true, and its listener caught no exception. Every failure is
            // logged and returns ErrorAtDelivery.
            LoginDeliveryStatus retValue = LoginDeliveryStatus.ErrorAtDelivery;
            ExceptionListener el = new ExceptionListener("DoReallyDelivery");
            try
            {
                if(this.DeliverCopyHook())
                {
                    // The copy hook executable in the hook directory receives the login file names
                    // and the pool directory that NeedDeliveryingOfLoginAndClosingOfLogin
                    // delivered into.
                    if(CopyHookCaller.StartCopyHook(
                        Path.Combine(LoginServiceClient.ClientEnvironment.Directories.LoginHookDirectory, "CopyHook.exe"), 
                        yLoginAssemblyFileNames, 
                        LoginServiceClient.ClientEnvironment.Directories.LoginHookPoolDirectory,
                        el))
                    {
                        if(!(el.HasCatchedExceptions))
                        {
                            retValue = LoginDeliveryStatus.RestartNeeded;
                        }
                        else
                        {
                            DebugLog.WriteLine("MainLogin: Fehler beim Starten des CopyHooks:\r\n"+el.LastExceptionInfo?.ToString());
                        }
                    }
                    else
                    {
                        DebugLog.WriteLine("MainLogin: Fehler beim Starten des CopyHooks:\r\n"+el.LastExceptionInfo?.ToString());
                    }
                }
                else
                {
                    DebugLog.WriteLine("MainLogin: CopyHook wurde nicht erfogreich ausgeliefert, wird daher nicht gestartet.");
                }
            }
            catch (Exception e)
            {
                DebugLog.WriteLine("MainLogin: Fehler beim Initiieren des CopyHooks:\r\n" + new ExceptionInfo(e)?.ToString());
            }

            return retValue;
        }

        private bool loginForm_RequestForSelectAnotherLogin()
        {
            // Returns true once a URL has been chosen and saved, whether or not the user accepts
            // the restart. The result is false when the feature is disabled or the dialog is
            // cancelled.
            bool retValue = false;

            if(_staticConfig.EnableSearchForCoreAdmin)
            {
                using(DlgSelectCoreAdmin dlg = new DlgSelectCoreAdmin())
                {
                    if(dlg.ShowDialog() == DialogResult.OK)
                    {
                        if(dlg.SelectedUrl != null)
                        {
                            string neueCAAdresse=dlg.SelectedUrl.ToString();
                            _staticConfig.CoreAdminRemoteServiceUrl = neueCAAdresse;
                            _staticConfig.Save();
                            if(MessageBox.Show("Zur Änderung muß das Login neu gestartet werden !", "Neustart erforderlich",MessageBoxButtons.OKCancel,MessageBoxIcon.Information) == DialogResult.OK)
                            {
                                StartProgramm.DoRepeatLogin = true;
                            }
                            retValue = true;
                        }
                    }
                }
            }
            else
            {
                DebugLog.WriteLine("Diese Funktionalität (loginForm_RequestForSelectAnotherLogin) darf aufgrund der derzeitigen Einstellungen nicht verwendet werden!");
            }

            return retValue;
        }

        private MandantenInfo GetMandantenInfo(Guid yMandantenId)
        {
            // The fallback has the requested ID and empty texts, so callers get a non-null object
            // even when the Mandant is not in the list or the lookup fails.
            MandantenInfo retValue = new MandantenInfo(yMandantenId,String.Empty,String.Empty);

            try
            {
                MandantenInfo[] infos = this.GetMandanten();
                foreach(MandantenInfo info in infos)
                {
                    if(info.ID == yMandantenId)
                    {
                        retValue = info;
                        break;
                    }
                }
            }
            catch(Exception e)
            {
                DebugLog.WriteLine("MainLogin: Fehler beim Ermitteln der MandantenInfo für Mandant {0}:\r\n{1}", yMandantenId, new ExceptionInfo(e));			
            }
            return retValue;
        }

        private MandantPresentationInfo GetPresentationInfo(Guid yMandantenId)
        {
            // The fallback is an empty MandantPresentationInfo. A server error is collected in the
            // listener and logged, not thrown.
            MandantPresentationInfo retValue = new MandantPresentationInfo();
            ExceptionListener el = new ExceptionListener("GetPresentationInfo");
            try
            {
                retValue = this.LoginServiceClient.GetPresentationInfo(yMandantenId);
            }
            catch(Exception e)
            {
                el.AddExceptionInfo(new ExceptionInfo(e));
            }
            el.DebugLogIfCatchedExceptions();

            return retValue;
        }

        private User GetUserInfo(string yUserName, Guid ySessionId)
        {
            User retValue = null;

            try
            {
                // Null is returned when the server returns nothing or throws. Both cases are
                // logged with the user name and session.
                retValue = this.LoginServiceClient.GetUserInfo(yUserName, ySessionId);
            }
            catch(Exception e)
            {
                 DebugLog.WriteLine("MainLogin: Fehler beim Ermitteln der UserInfo für User {0} in Session {1}:\r\n{2}",yUserName, ySessionId , new ExceptionInfo(e));			
            }
            if(retValue == null)
            {
                DebugLog.WriteLine("Zum User {0} und Session {1} konnte keine UserInformationen ermittelt werden.", yUserName, ySessionId);
            }
            else
            {
                DebugLog.WriteLine("Zum User {0} und Session {1} wurden folgende UserInformationen ermittelt: {2}, {3}[{4}]", yUserName, ySessionId, retValue.Name, retValue.FullName, retValue.ID);
            }

            return retValue;
        }

        private LizenzItem[] GetLizenzItems(Guid yMandantenID)
        {
            // An empty array is the fallback, so a failed server call grants no licence items.
            LizenzItem[] retValue = new LizenzItem[0];
            
            try
            {
                retValue = this.LoginServiceClient.GetMandantLizenzItems(yMandantenID);
            }
            catch(Exception e)
            {
                DebugLog.WriteLine("MainLogin: Fehler beim Ermitteln der LizenzItems, es werden keine weiters verwendet:\r\n" + new ExceptionInfo(e)?.ToString());			
            }

            return retValue;
        }
        #endregion

        #region Implementation of IClientPlugInManager

        PlugInDefinitionAttribute[] IClientPlugInManager.GetRegisteredClientPlugIns(string yRequestedType, Guid ySessionId)
        {
            // These explicit interface members forward to the login service client. Clients in
            // other AppDomains reach plug-ins, locks, the event log and named classes through this
            // object.
            return this.LoginServiceClient.GetRegisteredClientPlugIns(yRequestedType, ySessionId);
        }
        #endregion

        #region ILockManagerProvider-Implementation
        ILockManager ILockManagerProvider.LockManager
        {
            get
            {
                return this.LoginServiceClient.LockManager;
            }
        }
        #endregion

        #region ILockSessionManagerProvider-Implementation
        ILockSessionManager ILockSessionManagerProvider.LockSessionManager
        {
            get
            {
                return this.LoginServiceClient.LockSessionManager;
            }
        }
        #endregion

        #region ICAEventlogManagerProvider-Implementation
        ICAEventlogManager ICAEventlogManagerProvider.EventLogManager
        {
            get
            {
                return this.LoginServiceClient.EventLogManager;
            }
        }

        #endregion

        private void myEnvironment_RequestForCoreAdminAuswahl(object sender, System.ComponentModel.CancelEventArgs e)
        {
            using(DlgSelectCoreAdmin dlg = new DlgSelectCoreAdmin())
            {
                // A chosen URL is stored in the client configuration of the environment, and the
                // request is allowed to proceed. If the dialog is cancelled, the request is
                // cancelled.
                if(dlg.ShowDialog() == DialogResult.OK)
                {
                    LoginServiceClient.ClientEnvironment.ClientConfig.CoreAdminRemoteServiceUrl = dlg.SelectedUrl.ToString();
                    e.Cancel = false;
                }
                else
                {
                    e.Cancel = true;
                }
            }
        }

 
        #region Implementation of INamedClassesManagerProvider
        INamedClassesManager INamedClassesManagerProvider.NamedClassesManager
        {
            get
            {
                return this._loginServiceClient.NamedClassesManager;
            }
        }
        #endregion

        #region Implementation of IAssemblyImageProvider
        public byte[] GetImage(string yAppDomainName, string yAssemblyName, bool yTakeLongName)
        {
            // Assembly images and versions are requested through the login service client's
            // IAssemblyImageProvider implementation.
            return ((IAssemblyImageProvider)LoginServiceClient).GetImage(yAppDomainName, yAssemblyName, yTakeLongName);
        }

        public Version GetVersion(string yAppDomainName, string yAssemblyName, bool yTakeLongName)
        {
            return ((IAssemblyImageProvider)LoginServiceClient).GetVersion(yAppDomainName, yAssemblyName, yTakeLongName);
        }
        #endregion

        #region Events

        private void _subscriptionManagerClient_SubscriptionActivated(object ySender, SubscriptionActivatedEventArgs yArgs)
        {
            if(yArgs.ActivationArgs != null)
            {
                // Only the ClientSessionDataChanged subscription is handled. A missing SessionID
                // parameter gives Guid.Empty, which marks the session data of every client as
                // dirty.
                if(yArgs.ActivationArgs.Name == "ClientSessionDataChanged")
                {
                    Guid SID = yArgs.ActivationArgs.GetParameter("SessionID",Guid.Empty);
                    this.SetClientSessionDataDirty(SID);
                }
            }
        }
        #endregion
        #region Implementation of ICAWatcher
        public string CoreAdminHostName
        {
            get
            {
                return _caWatcherHostName;
            }
            set
            {
                _caWatcherHostName = value;
            }
        }

        public string CoreAdminServiceName
        {
            get
            {
                return _caWatcherServiceName;
            }
            set
            {
                _caWatcherServiceName = value;
            }
        }

        /// <summary>
        /// Stored for the ICAWatcher interface; nothing in this class acts on this flag.
        /// </summary>
        public bool WatchCoreAdminAfterClientClose
        {
            get
            {
                return _watcherAfterClientClose;
            }
            set
            {
                _watcherAfterClientClose = value;
            }

        }
        #endregion

        private void DeletePDBFiles(string yDirectory)
        {
            // A file that cannot be deleted is skipped without a log entry. An error listing the
            // directory is collected and logged.
            ExceptionListener el = new ExceptionListener("DeletePDBFiles");
            try
            {
                DirectoryInfo dirInfo = new DirectoryInfo(yDirectory);
                foreach(FileInfo file in dirInfo.GetFiles("*.pdb"))
                {
                    try
                    {
                        file.Delete();
                    }
                    catch
                    {
                    }
                }
            }
            catch(Exception e)
            {
                el.AddExceptionInfo(new ExceptionInfo(e));
            }
            el.DebugLogIfCatchedExceptions();
        }

        public void BringToFront()
        {
            // Passes the request to the client collection. Any exception is ignored, and nothing
            // happens before the clients exist.
            try
            {
                if(_coreClientStateCollection != null)
                {
                    _coreClientStateCollection.BringToFront();
                }
            }
            catch
            {
            }
        }

        public string MainFormTitle
        {
            get
            {
                // Returns an empty string until StartUpApplication has created the client
                // collection.
                if(_coreClientStateCollection != null)
                {
                    return _coreClientStateCollection.MainFormTitle;
                }
                return "";
            }
        }

        #region KeepAliveServiceProvider
        IKeepAliveService IKeepAliveServiceProvider.KeepAliveSvc
        {
            get
            {
                // The login service client itself serves as the keep-alive service for the
                // clients.
                return LoginServiceClient;
            }
        }
        #endregion

        public ClientStaticConfiguration StaticConfig
        {
            get
            {
                return _staticConfig;
            }
        }

        public bool AllowRegistryPW
        {
            get
            {
                // True only if the static configuration is loaded and its remoting encryption
                // level is something other than None.
                return _staticConfig != null && !(_staticConfig.RemotingNetworkEncryptionLevel == RemotingEncryptionLevel.None);
            }
        }

        #region Eigene Routinen

        /// <summary>
        /// One provider per started client, holding that client's session ID and batch file name.
        /// It answers the client's questions from lazy caches filled through the parent MainLogin
        /// and sponsors its own lease until Close.
        /// </summary>
        public class MainLoginClientInfoProvider :MarshalByRefObject, ISponsor, IClientInfosProvider
        {

            private MainLogin _parent;

            // Caching
            private Url _cachedCAUrl;
            private LizenzItem[] _cachedGrantedLizenzItems;
            private MandantenInfo _cachedMandantenInfo;
            private MandantPresentationInfo _cachedPresentationInfo;
            private WorkstationInfo _cachedWSInfo;
            private User _cachedUser;
            private ApplicationInfo _cachedAppInfo;
            /// <summary>
            /// Loaded on first access through the parent's login service. Other cached values
            /// (Mandant, licences, user name, organizational unit) come from it.
            /// </summary>
            private ClientSessionData _clientSessionData;
            /// <summary>
            /// Cleared by Close, after which Renewal returns zero and the lease of this provider
            /// can expire.
            /// </summary>
            private bool _alive = true;
            private Guid _sessionID = Guid.Empty;
            private Guid _cachedOrganizationalUnitID = Guid.Empty;
            private string _batchFileName = "";

            public MainLoginClientInfoProvider(MainLogin yParent, Guid ySessionID, string yBatchFileName)
            {
                _parent=yParent;
                _sessionID = ySessionID;
                _batchFileName = yBatchFileName;
            }

            #region Implementation of IClientInfosProvider

            public ClientSessionData SessionData
            {
                get
                {
                    if(_clientSessionData == null)
                    {
                        // Reloaded from the server when the cache is empty, that is on first
                        // access and after SetSessionDataDirty.
                        _clientSessionData = _parent.LoginServiceClient.ReloadClientSessionData(this.ClientSessionId);
                    }
                    return _clientSessionData;
                }
            }
            public void SetSessionDataDirty(Guid ySessionID)
            {
                // Guid.Empty counts as every session. The session data, user, licence, Mandant,
                // workstation and application caches and the organizational unit ID are dropped,
                // while the presentation info and the service URL stay cached.
                if(ySessionID == Guid.Empty || this.ClientSessionId == ySessionID)
                {
                    _clientSessionData = null;
                    // Abhängige Daten auch ungültig machen...
                    _cachedUser = null;
                    _cachedGrantedLizenzItems = null;
                    _cachedMandantenInfo = null;
                    _cachedWSInfo = null;
                    _cachedUser = null;
                    _cachedAppInfo = null;
                    _clientSessionData = null;
                    _cachedOrganizationalUnitID = Guid.Empty;
                }
            }

            public LizenzItem[] LizenzItems
            {
                get
                {
                    // Depends on MandantenInfo, which in turn may load the session data, so the
                    // first access can make up to three server round trips.
                    if(_cachedGrantedLizenzItems == null)
                    {
                        _cachedGrantedLizenzItems = _parent.GetLizenzItems(this.MandantenInfo.ID);
                    }
                    return _cachedGrantedLizenzItems;
                }
            }

            public Url ConnectedCoreAdminLoginServiceUrl
            {
                get
                {
                    if(_cachedCAUrl == null)
                    {
                        // Fetched once and kept; SetSessionDataDirty does not clear it.
                        _cachedCAUrl = _parent.LoginServiceClient.GetServiceUrl();
                    }
                    return _cachedCAUrl;
                }
            }

            public MandantenInfo MandantenInfo
            {
                get
                {
                    if(_cachedMandantenInfo == null)
                    {
                        // Resolved by fetching the full Mandant list through the parent and
                        // searching it for the session's Mandant ID. If nothing matches, the
                        // fallback with empty texts is cached.
                        _cachedMandantenInfo = _parent.GetMandantenInfo(this.SessionData.Context.MandantenId);
                    }
                    return _cachedMandantenInfo;
                }
            }

            public MandantPresentationInfo PresentationInfo
            {
                get
                {
                    if(_cachedPresentationInfo == null)
                    {
                        // Cached for the provider's lifetime, because SetSessionDataDirty leaves
                        // this cache alone.
                        _cachedPresentationInfo = _parent.GetPresentationInfo(this.SessionData.Context.MandantenId);
                    }
                    return _cachedPresentationInfo;
                }
            }

            public bool HasLizenz(Guid yLizenzItemID)
            {
                bool retValue = false;
                // Linear search of the cached licence items by ID. For example, with items {A, B},
                // asking for B returns true after two comparisons.
                foreach(LizenzItem item in this.LizenzItems)
                {
                    if(item.ID == yLizenzItemID)
                    {
                        retValue = true;
                        break;
                    }
                }
                return retValue;
            }

            public bool HasLizenz(Guid yMandantID, Guid yLizenzItemID)
            {
                // This overload asks the server on every call and does not use the licence cache.
                return _parent.LoginServiceClient.HasLizenz(yMandantID, yLizenzItemID);
            }

            public WorkstationInfo WorkstationInfo
            {
                get
                {
                   if(_cachedWSInfo == null)
                   {
                       // Takes the parent's cached workstation information; a null there is not
                       // cached and is asked for again on the next access.
                       _cachedWSInfo = _parent.WorkstationInfo;
                   }
                    return _cachedWSInfo;
                }
            }

            public User UserInfo
            {
                get
                {
                   if(_cachedUser == null)
                   {
                        // A null result from GetUserInfo is not cached, so each access asks the
                        // server again.
                        _cachedUser = _parent.GetUserInfo(this.SessionData.Context.UserName,this.ClientSessionId);
                   }
                   return _cachedUser;
                }
            }

            public string LanguageCulture
            {
                get
                {
                    // Reads the parent's before-login context field directly, so that context must
                    // already exist.
                    return _parent._beforeLoginContext.CultureLanguage;
                }
            }

            public Guid ClientSessionId
            {
                get
                {
                    return _sessionID;
                }
            }

            public ApplicationInfo ApplicationInfo
            {
                get
                {
                    if(_cachedAppInfo == null)
                    {
                        _cachedAppInfo = _parent.GetApplicationInfo(this.ClientSessionId);
                    }
                    return _cachedAppInfo;
                }
            }

            public string BatchFileName
            {
                get
                {
                    return _batchFileName;
                }
            }

            public Guid OrganizationalUnitID
            {
                get
                {
                    // Guid.Empty means not loaded, so an organizational unit that really is empty
                    // is read from the session data on every access.
                    if(_cachedOrganizationalUnitID == Guid.Empty)
                    {
                        _cachedOrganizationalUnitID = this.SessionData.OrganizationalUnitID;
                    }
                    return _cachedOrganizationalUnitID;
                }
                set
                {
                    // The setter first drops all dependent caches, then keeps the new value
                    // locally and sends it to the server. A server error is only logged, and the
                    // local value stays in place.
                    SetSessionDataDirty(ClientSessionId);

                    _cachedOrganizationalUnitID = value; // Gleich korrigieren...
                    ExceptionListener el = new ExceptionListener("SetOrganizationalUnitID");
                    _parent.LoginServiceClient.SetOrganizationalUnitID(ClientSessionId, _cachedOrganizationalUnitID, el);
                    el.DebugLogIfCatchedExceptions();
                }
            }

            #endregion

            #region Implementation of ISponsor
            public override Object InitializeLifetimeService()
            {
                ILease retValue = (ILease)base.InitializeLifetimeService();
                // Like MainLogin, the provider sponsors its own lease while the lease is Initial
                // and renews it in five-minute steps until Close.
                if (retValue.CurrentState == LeaseState.Initial)
                {
                    retValue.Register(this); // Aufruf der Methode ILease.Renewal fuer Sponsoren
                }

                return retValue;
            }
            #endregion

            #region ClientInfosProvider spezifische Methoden


            public void Close()
            {
                _alive = false;
            }
            #endregion

            TimeSpan ISponsor.Renewal(ILease lease)
            {
                if(_alive)
                {
                    return TimeSpan.FromMinutes(5);
                }
                else
                {
                    return TimeSpan.Zero;
                }
            }

        }
        #endregion
        
        [Serializable]
        public enum Result
        {
            /// <summary>
            /// The explicit numbers keep each member's value fixed across the remoting boundary.
            /// </summary>
            LoginOk=0,
            LoginDenied=1,
            LoginShouldClose=2
        }

        /// <summary>
        /// Carries the login outcome from DoLogin to StartUpApplication: result, startup infos,
        /// session, identity (user ID), Mandant and login data. It also serves the info namespace
        /// provider for the session to the clients.
        /// </summary>
        [Serializable]
        public class ResultInfo : MarshalByRefObject, ILoginToClientInfoNamespaceProviderProvider
        {
            /// <summary>
            /// Starts as LoginDenied, so a ResultInfo that no branch updates reports a denial.
            /// </summary>
            private Result _result = Result.LoginDenied;
            private ClientStartupInfo2[] _startUpInfos;
            private Guid _sessionId = Guid.Empty;
            private Guid _identityId = Guid.Empty;
            private Guid _mandantenId = Guid.Empty;

            /// <summary>
            /// Kept only so that GetInfos can ask for the namespace provider through the same login
            /// service.
            /// </summary>
            private LoginServiceClient _loginServiceClient;

            private LoginData _loginData;
            private LoginResultType _resultType;

            public ResultInfo(LoginServiceClient yClient)
            {
                _loginServiceClient=yClient;
            }

            public ClientStartupInfo2[] StartUpInfos
            {
                get
                {
                    return _startUpInfos;
                }
                set
                {
                    _startUpInfos = value;
                }
            }

            public Result Result
            {
                get
                {
                    return _result;
                }

                set
                {
                    _result = value;
                }
            }

            public Guid IdentityId
            {
                set
                {
                    _identityId = value;
                }
                get
                {
                    return _identityId;
                }
            }

            public Guid SessionId
            {
                set
                {
                    _sessionId = value;
                }
                get
                {
                    return _sessionId;
                }
            }

            public Guid MandantenId
            {
                set
                {
                    _mandantenId = value;
                }
                get
                {
                    return _mandantenId;
                }
            }

            public LoginData LoginData
            {
                set
                {
                    _loginData = value;
                }
                get
                {
                    return _loginData;
                }
            }

            public LoginResultType ResultType
            {
                set
                {
                    _resultType = value;
                }
                get
                {
                    return _resultType;
                }
            }

            #region ILoginNamespaceProviderProvider-Implementation
            public IInfoNamespaceProvider GetInfos(Guid yOUId)
            {
                CALNETEC.Common.Exceptions.ExceptionListener el = new CALNETEC.Common.Exceptions.ExceptionListener("GetNamespaceProvider");
                // Asks the server for the provider of this result's session and the given
                // organizational unit. The result may be null, and any exception the listener
                // caught is only logged.
                IInfoNamespaceProvider retValue = _loginServiceClient.GetNameSpaceProvider(this.SessionId, yOUId, el);

                DebugLog.WriteLine("ResultInfo.GetInfos liefert: {0}", retValue == null ? "null" : retValue.ToString() );
                if(el.HasCatchedExceptions)
                {
                    DebugLog.WriteLine(el);
                }
                return retValue;
            }
            #endregion

        }
	}
}
