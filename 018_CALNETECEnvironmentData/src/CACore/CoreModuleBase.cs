/*
 * Base for modules hosted in a core environment, covering their connection, remoting services,
 * session-bound actions and shutdown. ConnectToEnvironment must run first, since almost every
 * member reads the stored CoreModuleEnvironment; it also sets the SQL pool size and creates the
 * plug-ins marked for automatic instantiation. Well-known service types are registered with .NET
 * Remoting and tracked in a hashtable of registered flags, and failed registrations are retried by
 * a one-shot timer every ten seconds until none remain. PerformCoreModuleAction runs an action
 * inside a client session that a nested handler keeps alive on a timer and closes afterwards.
 * DoStop stops the subclass, ends the retries and disposes the plug-ins, while web service calls
 * are handed to the core environment acting as a web service hoster.
 */
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC.Common.Infos;
using CALNETEC.Common.Net;
using CALNETEC.Common.SQL;
using CALNETEC.Environment.Data.Admin.EventLog;
using CALNETEC.Environment.Data.Admin.Scheduling20;
using CALNETEC.Environment.Data.Configuration.Dynamic;
using CALNETEC.Environment.Data.Session;
using CALNETEC.Security.Shared.Data;
using CALNETEC.Update.Shared;
using System;
using System.Collections;
using System.IdentityModel.Tokens;
using System.Threading;

namespace CALNETEC.Environment.Data.CACore
{
    #region ModuleBase

    /// <summary>
    /// Subclasses supply Start and Stop and may override the session-bound PerformCoreModuleAction
    /// overload to handle named methods; as a MarshalByRefObject, an instance can be used through a
    /// proxy across application domain boundaries.
    /// </summary>
    public abstract class CoreModuleBase: MarshalByRefObject, ICAEventLogWriterProvider, IGCCollector
    {
        #region ProactiveKeepAliveHandler for CoreModule

        /// <summary>
        /// Pings the session manager for one session on each tick of its own timer, so the session
        /// is kept marked as active while an action runs; it is meant to wrap that action in a
        /// using block.
        /// </summary>
        public class CoreModuleProActiveKeepAliveHandler: IDisposable
        {
            private CoreModuleBase _coreModule;
            /// <summary>
            /// Named timer created with the interval value 300000; it does not tick until the
            /// constructor starts it.
            /// </summary>
            ThreadedTimerEx _timerActiveKeepAlive = new ThreadedTimerEx("TimerCoreModuleProActiveKeepAliveHandler", 300000);
            private Guid _sessionID = Guid.Empty;

            public CoreModuleProActiveKeepAliveHandler(CoreModuleBase yModule, Guid ySessionID)
            {
                _coreModule = yModule;
                _sessionID = ySessionID;
                // The handler is attached before Start so that every tick reaches it.
                _timerActiveKeepAlive.TimerElapsed += _timerActiveKeepAlive_TimerElapsed;
                _timerActiveKeepAlive.Start();
            }

            /// <summary>
            /// Runs on the timer's thread; a false return from UpdateLastKeepAlive and any
            /// exception are only written to the debug log, so a failed ping never reaches the
            /// action being performed.
            /// </summary>
            private void _timerActiveKeepAlive_TimerElapsed(object ySender, ThreadedTimerElapsedEventArgs yArgs)
            {
                try
                {
                    if (_coreModule.CoreEnvironment.CoreAdminEnvironmentProxy.SessionManager.UpdateLastKeepAlive(_sessionID) == false)
                    {
                        DebugLog.WriteLine("CoreModuleProActiveKeepAliveHandler: UpdateLastKeepAlive({0}) nicht erfolgreich!!!", _sessionID);
                    }
                }
                catch (Exception ex)
                {
                    DebugLog.WriteLine("CoreModuleProActiveKeepAliveHandler, Fehler:\r\n{0}", new ExceptionInfo(ex));
                }
            }

            /// <summary>
            /// Stops the timer before detaching and disposing it so no further ticks fire; nulling
            /// the field makes a second Dispose call skip this block.
            /// </summary>
            public void Dispose()
            {
                if (_timerActiveKeepAlive != null)
                {
                    _timerActiveKeepAlive.Stop();

                    _timerActiveKeepAlive.TimerElapsed -= _timerActiveKeepAlive_TimerElapsed;
                    _timerActiveKeepAlive.Dispose();
                    _timerActiveKeepAlive = null;
                }
                _coreModule = null;
            }
        }

        #endregion ProactiveKeepAliveHandler for CoreModule

        /// <summary>
        /// Set by ConnectToEnvironment; it is null before that, which makes CoreEnvironment and
        /// ModuleName throw.
        /// </summary>
        private CoreModuleEnvironment _moduleEnvironment;
        /// <summary>
        /// Maps each service Type to a bool: false while its registration is pending or has failed,
        /// true once it is registered. Every read and write locks on this table because the retry
        /// timer runs on a thread-pool thread.
        /// </summary>
        private Hashtable _htRegisteredWellKnownServices = new Hashtable();
        private CAEventLogWriter _moduleEventLogWriter = null;
        /// <summary>
        /// Objects created from plug-in definitions marked AutoInstance; filled on connect and
        /// emptied by DoStop.
        /// </summary>
        private ArrayList _autoInstancePlugIns = new ArrayList();

        /// <summary>
        /// Only DoStop sets this, and it does so before calling Stop, so subclass code can check
        /// ShouldStop while stopping.
        /// </summary>
        private bool _shouldStop = false;
        /// <summary>
        /// One-shot retry timer; DoStop sets it to null, which turns TryToRegisterLater into a
        /// no-op.
        /// </summary>
        private Timer _timerReRegisterServices;

        public CoreModuleBase()
        {
            // Due time and period are both Infinite, so the timer stays idle until
            // TryToRegisterLater arms it.
            _timerReRegisterServices = new Timer(_timerReRegisterServices_Elapsed, null, Timeout.Infinite, Timeout.Infinite);
            DebugLog.WriteLine(@"COREMODULBASE: Konstruktor aufgerufen");
        }

        /// <summary>
        /// The finalizer only logs; it releases nothing.
        /// </summary>
        ~CoreModuleBase()
        {
            DebugLog.WriteLine("COREMODULBASE: Destruktor ausgeführt...");
        }

        public bool CanStop
        {
            get { return true; }
        }

        /// <summary>
        /// Stores the environment first because NamedClasses.Connect, the ModuleName in the log
        /// line and the plug-in lookup all read it. The SQL pool size is set on the
        /// SqlServerConnectionData type itself, not on one connection.
        /// </summary>
        public void ConnectToEnvironment(CoreModuleEnvironment yEnvironment)
        {
            _moduleEnvironment = yEnvironment;

            NamedClasses.Connect(_moduleEnvironment);
            DebugLog.WriteLine("Das Modul {0}wurde mit dem coremodulenvironment verbunden!", ModuleName);

            // Setze den MaxPoolSize gemäß Servereinstellung
            SqlServerConnectionData.MaxPoolSize = yEnvironment.CoreEnvironment.Configuration.SQLMaxPoolSize;
            DebugLog.WriteLine("SQL MaxPoolSize={0}", SqlServerConnectionData.MaxPoolSize);

            // Plug-ins are created last, once the environment and SQL settings are in place, from
            // definitions the core environment returns.
            InstantiateRegisteredAutoInstancePlugIns();
        }

        /// <summary>
        /// Returns true only when the type was registered by this call. With an empty InstanzName
        /// nothing is registered, no retry is scheduled and false is returned; when registration
        /// fails the type stays flagged in the table and a retry is scheduled in ten seconds.
        /// Exceptions, such as reading ModuleEnvironment before ConnectToEnvironment, are logged
        /// and give false.
        /// </summary>
        public bool RegisterWellKnownService(Type yServiceType)
        {
            bool success = false;
            try
            {
                // The && short-circuits, so success is assigned only when InstanzName is not
                // empty.
                if ((ModuleEnvironment.ModuleConfig.InstanzName != string.Empty) &&
                    !(success = InternRegisterWellKnownService(yServiceType)))
                {
                    TryToRegisterLater();
                }
            }
            catch (Exception ex)
            {
                DebugLog.WriteLine("Fehler:\r\n{0}", new ExceptionInfo(ex));
            }

            return success;
        }

        #region Internal ReRegistering on Timer

        /// <summary>
        /// Example: if types A and B are flagged false, both are tried again; if A now succeeds and
        /// B fails, the second lookup returns only B and another round is scheduled ten seconds
        /// later. Because the timer's period is Infinite, each round starts only through an
        /// explicit Change call.
        /// </summary>
        private void _timerReRegisterServices_Elapsed(object yState)
        {
            Type[] yNotReRegisteredTypes = GetTypesToReRegister();

            if (yNotReRegisteredTypes.Length > 0)
            {
                DebugLog.WriteLine("Versuche nun, {0} vorher nicht registrierte WKS zu registrieren.", yNotReRegisteredTypes);
                foreach (Type yType in yNotReRegisteredTypes)
                {
                    InternRegisterWellKnownService(yType);
                }

                yNotReRegisteredTypes = GetTypesToReRegister();
                if (yNotReRegisteredTypes.Length > 0)
                {
                    DebugLog.WriteLine("Es stehen noch {0} Services zur Registrierung als WKS an. Versuche, sie später zu registrieren.", yNotReRegisteredTypes.Length);
                    TryToRegisterLater();
                }
                else
                {
                    DebugLog.WriteLine("Es wurden nun alle anstehenden zu registrierenden Services registriert.");
                }
            }
        }

        /// <summary>
        /// Change(10000, Infinite) makes the timer fire once, ten seconds from now; a call made
        /// before it fires moves the due time to ten seconds after the latest call. The catch
        /// absorbs an ObjectDisposedException if DoStop disposed the timer between the null check
        /// and Change.
        /// </summary>
        private void TryToRegisterLater()
        {
            if (_timerReRegisterServices != null)
            {
                try
                {
                    _timerReRegisterServices.Change(10000, Timeout.Infinite);
                }
                catch { }
            }
        }

        /// <summary>
        /// Copies the pending keys out under the lock so callers loop over an array while
        /// registrations keep updating the table; with {A: true, B: false} it returns [B], and an
        /// empty array when nothing is pending.
        /// </summary>
        private Type[] GetTypesToReRegister()
        {
            ArrayList types = new ArrayList();
            lock (_htRegisteredWellKnownServices)
            {
                foreach (DictionaryEntry de in _htRegisteredWellKnownServices)
                {
                    if (((bool)(de.Value)) == false) //(registered==false)
                    {
                        types.Add(de.Key);
                    }
                }
            }
            return (types.ToArray(typeof(Type)) as Type[]);
        }

        #endregion Internal ReRegistering on Timer

        /// <summary>
        /// Flags the type false before trying, so a failure leaves it in the retry set; the flag
        /// becomes true only after RegisterWellKnownServiceType returns. The type is published in
        /// Singleton mode with InstanzName as its object URI. Exceptions are logged and give false,
        /// and scheduling any retry is left to the callers.
        /// </summary>
        private bool InternRegisterWellKnownService(Type yServiceType)
        {
            bool success = false;
            string yInstanzName = ModuleEnvironment.ModuleConfig.InstanzName;
            try
            {
                lock (_htRegisteredWellKnownServices)
                {
                    _htRegisteredWellKnownServices[yServiceType] = false;
                }

                // Registriere den Type bei Remoting.
                System.Runtime.Remoting.WellKnownServiceTypeEntry service = new System.Runtime.Remoting.WellKnownServiceTypeEntry(yServiceType, yInstanzName, System.Runtime.Remoting.WellKnownObjectMode.Singleton );
                System.Runtime.Remoting.RemotingConfiguration.RegisterWellKnownServiceType(service);
                success = true;

                DebugLog.WriteLine("COREMODULEBASE: WellKnownServiceType " + service.GetType().FullName + " als Instanz " + yInstanzName + " registriert.");

                success = true;
                lock (_htRegisteredWellKnownServices)
                {
                    _htRegisteredWellKnownServices[yServiceType] = true;
                }
            }
            catch (Exception ex)
            {
                DebugLog.WriteLine("COREMODULEBASE: WellKnownServiceType {0} konnte nicht als Instanz {1} registriert werden:\r\n{2}",
                                   yServiceType,
                                   yInstanzName,
                                   new ExceptionInfo(ex));
            }
            return success;
        }

        /// <summary>
        /// Null until ConnectToEnvironment runs.
        /// </summary>
        public CoreModuleEnvironment ModuleEnvironment
        {
            get { return _moduleEnvironment; }
        }

        /// <summary>
        /// This property and ModuleName both dereference ModuleEnvironment, so they throw
        /// NullReferenceException before ConnectToEnvironment.
        /// </summary>
        public CoreEnvironment CoreEnvironment
        {
            get { return this.ModuleEnvironment.CoreEnvironment; }
        }

        public string ModuleName
        {
            get { return this.ModuleEnvironment.ModuleName; }
        }

        /// <summary>
        /// Startet eine durch yActionParameters.MethodName angegebene Modul-Funktion.
        /// Hierzu wird zunächst eine Session erzeugt. Ist kein Benutzer angegeben, wird hierbei der Administrator eingetragen.
        /// Anschließend wird die auszuführende Methode in der Session gestartet, welche am Ende wieder geschlossen wird.
        /// </summary>
        /// <param name="yActionParameters">Parameter der Aktion, u.a. der Name der Methode, die gestartet werden soll.</param>
        /// <param name="yExListener">Eine ExceptionListener-Instanz für die Fehlerannahme.</param>
        /// <returns>Das Ergebnis der Aktion.</returns>
        public ActionResult PerformCoreModuleAction(CoreModuleActionArgs yActionParameters, ExceptionListener yExListener)
        {
            // Success starts false, so every path that neither handles an installation check nor
            // completes the action reports failure.
            ActionResult results = new ActionResult();
            results.Success = false;
            try
            {
                // An installation check needs no session: either the args are
                // CoreModuleInstallationCheckActionArgs, or they are non-null with a blank
                // MethodName and EnsureCheckedInstallation set. Null args fall to the else branch,
                // where StartClientSession fails inside its own try and the result reports that no
                // session could be started.
                if (yActionParameters is CoreModuleInstallationCheckActionArgs
                    || ((yActionParameters != null) &&
                        StringHelpers.IsNullOrEmptyTrimmed(yActionParameters.MethodName) &&
                        yActionParameters.EnsureCheckedInstallation))
                {
                    results.Message =
                        "Nur Installationsprüfung, keine Session gestartet, keine Methode durchgeführt.\r\n";
                    results.Success = true;
                }
                else
                {
                    // Errors from session start, the action and session close collect in a
                    // short-lived listener named after the caller's listener plus "CM", and the
                    // finally below hands them on to yExListener.
                    ExceptionListener yListener = ExceptionListener.CreateShortLivingListener(yExListener.Name + "CM");
                    try
                    {
                        ClientSessionData sessionData =
                            StartClientSession(yActionParameters, yListener);

                        if (sessionData != null)
                        {
                            // The using block disposes the keep-alive handler only after the inner
                            // finally has closed the session, so pings continue until the session
                            // is closed.
                            using (CoreModuleProActiveKeepAliveHandler keepAliveHandler
                                       = new CoreModuleProActiveKeepAliveHandler(this, sessionData.SessionId))
                            {
                                try
                                {
                                    // Calls the virtual overload, which fills results in place.
                                    PerformCoreModuleAction(yActionParameters, results, sessionData, yListener);
                                }
                                finally
                                {
                                    // Runs even when the action throws, so a session that was
                                    // started is always closed.
                                    this.CoreEnvironment.CoreAdminEnvironmentProxy.SessionManager.CloseClientSession(
                                        sessionData.SessionId,
                                        yListener);
                                }
                            }
                        }
                        else
                        {
                            // += keeps any text already in Message.
                            results.Message += "Es konnte keine Session gestartet werden.\r\n";
                        }
                    }
                    finally
                    {
                        yListener.WriteToRemoteSubListenerIfHasExceptions(yExListener, true);
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions outside the inner try, including ones raised while forwarding the
                // listener, go to the caller's listener, and the result keeps Success false.
                yExListener.AddExceptionInfo(new ExceptionInfo(ex));
            }
            return results;
        }

        /// <summary>
        /// Führt die durch yActionParameters.MethodName angegebene Modul-Funktion in der übergebenen Session aus.
        /// Die Basisimplementierung kennt keine Methode und meldet dies im Ergebnis.
        /// </summary>
        /// <param name="yActionParameters">Parameter der Aktion, u.a. der Name der Methode, die gestartet werden soll.</param>
        /// <param name="yResultToFill">Das zu füllende Ergebnis.</param>
        /// <param name="ySessionData">Die Session, in der die Methode ausgeführt wird.</param>
        /// <param name="yListener">Eine ExceptionListener-Instanz für die Fehlerannahme.</param>
        public virtual void PerformCoreModuleAction(CoreModuleActionArgs yActionParameters, ActionResult yResultToFill,
                                                    ClientSessionData ySessionData, ExceptionListener yListener)
        {
            // Overriding classes replace this fallback; += appends to any message already set.
            yResultToFill.Success = false;
            yResultToFill.Message += String.Format("Die durchzuführende Methode {0} ist unbekannt.\r\n",
                                                   yActionParameters.MethodName);
        }

        /// <summary>
        /// Order matters here: the flag is raised first so that Stop sees ShouldStop as true, then
        /// the retry timer is disposed and nulled so no further retry round can be scheduled, and
        /// the plug-ins are disposed last. An exception from Stop propagates and skips the
        /// remaining steps; CoreModuleCollection.OnStop catches and logs it for each module.
        /// </summary>
        public void DoStop()
        {
            _shouldStop = true;
            this.Stop();

            if (_timerReRegisterServices != null)
            {
                try
                {
                    _timerReRegisterServices.Dispose();
                }
                catch
                {
                }
                _timerReRegisterServices = null;
            }
            DisposeAutoInstancePlugins();
        }

        #region Abstrakte Methoden

        /// <summary>
        /// Start is public for the host to call; Stop is protected and is reached only through
        /// DoStop.
        /// </summary>
        public abstract void Start();
        protected abstract void Stop();

        #endregion Abstrakte Methoden

        /// <summary>
        /// Forwards to the core environment, so it needs ConnectToEnvironment first.
        /// </summary>
        public PlugInDefinitionAttribute[] GetRegisteredServerPlugIns(string yRequestedType)
        {
            return this.CoreEnvironment.GetRegisteredServerPlugIns(yRequestedType);
        }

        #region ICAEventLogWriterProvider Members

        /// <summary>
        /// Enthält einen ICAEventLogWriter für den EventlogZugriff.
        /// </summary>
        public ICAEventLogWriter EventLogWriter
        {
            // Created on first read using ModuleName, so it also requires a connected environment;
            // later reads return the same writer.
            get
            {
                if (_moduleEventLogWriter == null)
                {
                    _moduleEventLogWriter = new CAEventLogWriter(this.ModuleName, CAEventSourceType.CoreModule);
                }
                return _moduleEventLogWriter;
            }
        }

        #endregion ICAEventLogWriterProvider Members

        public bool ShouldStop
        {
            get { return _shouldStop; }
        }

        #region Private Methoden

        /// <summary>
        /// With an empty UserID in the args the session runs under the administrator user ID and
        /// the name "Administrator"; otherwise the given ID and UserName are used. The workstation
        /// ID is looked up from this machine's host name, and the session is started as an
        /// infrastructure session described by CoreName, CoreModuleName, MethodName and MandantID.
        /// Any exception is added to yListener and null is returned, which the caller reports as no
        /// session.
        /// </summary>
        private ClientSessionData StartClientSession(CoreModuleActionArgs yArgs, ExceptionListener yListener)
        {
            //Session starten.
            ClientSessionData sessionData = null;
            try
            {
                //Adminuser an der Datenbank anmelden
                Guid yDBUserID = yArgs.UserID;
                string yDBUserName = yArgs.UserName;
                if (yDBUserID == Guid.Empty)
                {
                    yDBUserID = User.AdminUserID;
                    yDBUserName = "Administrator";
                }
                string yWSHostName = System.Environment.MachineName;

                Guid yWorkstationID =
                    this.CoreEnvironment.CoreAdminEnvironmentProxy.AuthenticationManager.GetWorkstationIdFromHostName(
                        yWSHostName,
                        yListener);

                ClientSessionContext context = new ClientSessionContext(yDBUserName,
                                                                        yDBUserID,
                                                                        yArgs.MandantID,
                                                                        yWSHostName,
                                                                        yWorkstationID);

                string yContextTypeString = String.Format("CoreModuleAction Core {0}, Module {1}, Method {2}, Mandant {3}",
                                                          yArgs.CoreName,
                                                          yArgs.CoreModuleName,
                                                          yArgs.MethodName,
                                                          yArgs.MandantID);

                sessionData = this.CoreEnvironment.CoreAdminEnvironmentProxy.SessionManager.StartNewClientSession(
                    context,
                    ClientSessionType.Infrastructure,
                    yContextTypeString);
            }
            catch (Exception ex)
            {
                yListener.AddExceptionInfo(new ExceptionInfo(ex));
            }
            return sessionData;
        }

        #endregion Private Methoden

        /// <summary>
        /// Returns a new array on each read, so callers cannot change the internal list.
        /// </summary>
        public object[] AutoInstancePlugIns
        {
            get
            {
                return _autoInstancePlugIns.ToArray();
            }
        }

        /// <summary>
        /// Creates each plug-in whose definition has AutoInstance set; a failing CreateInstance is
        /// logged and the loop goes on with the next definition. A failure while fetching the
        /// definitions goes to a local listener that is forwarded to yListener, which is null when
        /// this is called from ConnectToEnvironment.
        /// </summary>
        private void InstantiateRegisteredAutoInstancePlugIns(ExceptionListener yListener = null)
        {
            ExceptionListener listener = new ExceptionListener("InstantiateRegisteredAutoInstancePlugIns");
            try
            {
                PlugInDefinitionAttribute[] defs = GetRegisteredServerPlugIns("");
                foreach (PlugInDefinitionAttribute def in defs)
                {
                    if (def.AutoInstance == true)
                    {
                        try
                        {
                            object plugInInstance = def.CreateInstance();
                            _autoInstancePlugIns.Add(plugInInstance);
                        }
                        catch (Exception ex)
                        {
                            DebugLogE.WriteLine("Fehler:\r\n{0}", new ExceptionInfo(ex));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                listener.AddExceptionInfo(new ExceptionInfo(ex));
            }
            finally
            {
                listener.WriteToRemoteSubListenerIfHasExceptions(yListener, true);
            }
        }

        /// <summary>
        /// Takes a snapshot and clears the list before disposing, so the list is empty afterwards
        /// even if a Dispose throws. Entries that are not IDisposable are simply dropped, and each
        /// Dispose exception is ignored so the remaining entries are still disposed.
        /// </summary>
        private void DisposeAutoInstancePlugins()
        {
            object[] aips = _autoInstancePlugIns.ToArray();
            _autoInstancePlugIns.Clear();
            foreach (object oip in aips)
            {
                IDisposable idisp = oip as IDisposable;
                if (idisp != null)
                {
                    try
                    {
                        idisp.Dispose();
                    }
                    catch
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Empty by default; overriding modules receive the web service infos here.
        /// </summary>
        public virtual void InitializeWebServices(WebServiceInfo[] yWebServiceInfos)
        {
        }

        /// <summary>
        /// These members pass this module to the core environment cast to
        /// ICoreModuleWebServiceHoster, so the host can tell which module a URL or service belongs
        /// to; the cast throws InvalidCastException if the core environment does not implement that
        /// interface.
        /// </summary>
        public bool ContainsServiceHostForUrl(Uri yUrl)
        {
            return ((ICoreModuleWebServiceHoster)this.CoreEnvironment).ContainsServiceHostForUrl(this, yUrl);
        }

        public Version GetWebServiceVersionForUrl(Uri yUrl)
        {
            return ((ICoreModuleWebServiceHoster)this.CoreEnvironment).GetWebServiceVersionForUrl(this, yUrl);
        }

        public WebServiceInfo GetWebServiceInfoForUrl(Uri yUrl)
        {
            return ((ICoreModuleWebServiceHoster)this.CoreEnvironment).GetWebServiceInfoForUrl(this, yUrl);
        }

        /// <summary>
        /// Overload for a single service type and contract type at the given version.
        /// </summary>
        public bool StartWebServices(WebServiceInfo[] yWebServiceInfos, Version yWebServiceVersion,
                                     Type yWebServiceType, Type yContractType)
        {
            return
                ((ICoreModuleWebServiceHoster)this.CoreEnvironment).StartHostingWebServices(
                    this, yWebServiceInfos, yWebServiceVersion, yWebServiceType, yContractType);
        }

        /// <summary>
        /// Overload in which yMultiTargetGetter supplies an array of strings and yWebServiceGetter
        /// maps a string to a service object; both are handed unchanged to the host.
        /// </summary>
        public bool StartWebServices(WebServiceInfo[] yWebServiceInfos, Version yWebServiceVersion,
                                     Func<string[]> yMultiTargetGetter, Func<string, object> yWebServiceGetter, Type yContractType)
        {
            return
                ((ICoreModuleWebServiceHoster)this.CoreEnvironment).StartHostingWebServices(
                    this, yWebServiceInfos, yWebServiceVersion, yMultiTargetGetter, yWebServiceGetter, yContractType);
        }

        /// <summary>
        /// Prüft einen übergebenen Username/Passwort gegen die Datenbank.
        /// Wirft SecurityTokenException, falls der Benutzer nicht gefunden wurde.
        /// </summary>
        /// <param name="yUserName">Benutzername.</param>
        /// <param name="yPassword">Passwort.</param>
        /// <returns>Gibt true, falls Benutzer gefunden wurde.</returns>
        public bool ValidateUserForWebServiceTransport(string yUserName, string yPassword, WebServiceInfo yWSI)
        {
            // Checks the plain password at the WebServiceTransport layer through the security
            // manager reached via the admin proxy. An empty ValidatedUserID throws
            // SecurityTokenException at once, and after that the listener's collected errors are
            // checked, so the method never returns false: every failure surfaces as an exception.
            ExceptionListener listener = new ExceptionListener("CheckUserIdentity");
            CheckUserIdentityResult checkRes = ((ISecurityIdentityReader)(this.CoreEnvironment.CoreAdminEnvironmentProxy as ISecurityManagerProvider).SecurityManager).CheckUserIdentityAdvanced(
                yUserName, yPassword, SecurityPasswortTransport.Plain, SecurityLayerType.WebServiceTransport, 0, listener);
            if (checkRes.ValidatedUserID == Guid.Empty)
            {
                DebugLogE.WriteLine("Der Benutzer \"{0}\" konnte mit dem übergebenen Passwort nicht erfolgreich validiert werden!", yUserName);
                throw new SecurityTokenException("Der Benutzer ist unbekannt oder das Passwort ist nicht korrekt!");
            }

            listener.ThrowIfHasCatchedExceptions();
            return true;
        }

        /// <summary>
        /// Forwards to the module environment and does nothing when the module is not connected.
        /// </summary>
        public void DoCollectNow(GCCollectorOptions yOptions)
        {
            if (_moduleEnvironment != null)
                _moduleEnvironment.DoCollectNow(yOptions);
        }

        /// <summary>
        /// Returns -1 when the module is not connected, and otherwise the environment's value.
        /// </summary>
        public long GetSpeicherverbrauch()
        {
            if (_moduleEnvironment != null)
                return _moduleEnvironment.GetSpeicherverbrauch();

            return -1;
        }
    }

    #endregion ModuleBase
}
