using System;
using CALNETEC.Common;
using CALNETEC.Subscriptions;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Lifetime;
using CALNETEC.CAClient.Remoting.Login;
using CALNETEC.Common.Exceptions;
using System.IO;
using CALNETEC.Common.Net;

namespace CALNETEC.CAClient.Remoting.Client
{
	/// <summary>
	/// Summary description for CoreClientState.
	/// </summary>
	public class CoreClientState : MarshalByRefObject, ISubscriptionsAndNames, ISponsor
	{
		private string _name = string.Empty;
		private bool _started = false;
		private bool _exited = false;
		private CoreClientStateCollection _parentCollection = null;
		/// <summary>
		/// Null until LoadClientInAnotherAppDomain runs, and set back to null by UnloadAppDomain.
		/// Its lifetime is the same as _coreClient, which is a proxy into this domain.
		/// </summary>
		private AppDomain _coreClientAppDomain = null;
		private CoreClientBase _coreClient = null;
		private ModuleUrlInfo[] _moduleUrlInfos = null;
		private IClientInfosProvider _clientInfosProvider = null;
		private SubscriptionListener _subscriptionListener = null;
		private ClientConnectionParameters _connectionParameters = null;
		private SubscriptionEventArgsTellDelegate _subscriptionRaiseDelegate = null;
		/// <summary>
		/// Read by ISponsor.Renewal. Once this is false, the next lease renewal returns zero and
		/// remoting lets this object's lease expire. HandleExit, DoExit, UnloadAppDomain and the
		/// finalizer all clear it, and nothing sets it back to true.
		/// </summary>
		private bool _alive = true;
		/// <summary>
		/// Fires once a minute. AutoReset is turned off in the constructor, and the Elapsed handler
		/// restarts the timer itself. That way a slow IsRunning call across domains never overlaps
		/// the next check.
		/// </summary>
		private System.Timers.Timer _clientRunningStatusCheckTimer = new System.Timers.Timer(60 * 1000);

		/// <summary>
		/// Zeigt an, ob der Client gestartet wurde.
		/// </summary>
		public bool Started
		{
			get {  return _started;}
			set {  _started = value;}
		}

		/// <summary>
		/// Zeigt an, ob der Client beendet wurde.
		/// </summary>
		public bool Exited
		{
			// The setter logs the full stack trace, so every place that marks the client as exited
			// can be found in the debug log.
			get {  return _exited;}
			set
			{
				_exited = value;
				DebugLog.WriteLine("Exited auf {0} gesetzt in:\r\n{1}", _exited, System.Environment.StackTrace);
			}
		}

		/// <summary>
		/// Logindaten für den Client
		/// </summary>
		public ModuleUrlInfo[] ModuleUrlInfos
		{
			get {return _moduleUrlInfos;}
			set { _moduleUrlInfos = value;}
		}

		/// <summary>
		/// Subscriptionlistener
		/// </summary>
		public SubscriptionListener SubscriptionListener
		{
			get {return _subscriptionListener;}
		}

		/// <summary>
		/// Liefert den Standardwert des .Net-Compatible-Text-Rendering des Clientprogramms aus der zugehörigen Statuscollection.
		/// </summary>
		public bool ClientApplicationDefaultUseCompatibleTextRendering
		{
			// Throws NullReferenceException if no parent collection was given. The constructor
			// already dereferences the parent, so a state object without one cannot be built.
			get {return _parentCollection.ClientApplicationDefaultUseCompatibleTextRendering;}
		}

		/// <summary>
		/// Erstellt ein neues CoreClient-Status-Objekt.
		/// </summary>
		/// <param name="yCoreClientName">Name des Clients.</param>
		/// <param name="yParentCollection">Zugehörige Statuscollection.</param>
		/// <param name="yUseUDPSubscriptonsIfPossible">Option UDP statt TCP bei Subscriptions verwenden, falls möglich</param>
		/// <param name="yUdpMinPortNumber">Kleinst output für UDPPortnummer</param>
		/// <param name="yUdpMaxPortNumber">Größt output für UDPPortnummer</param>
		public CoreClientState(string yCoreClientName, CoreClientStateCollection yParentCollection, bool yUseUDPSubscriptonsIfPossible, int yUdpMinPortNumber, int yUdpMaxPortNumber)
		{
			_name			 = yCoreClientName;
			_parentCollection = yParentCollection;
			// The same 60 000 ms as the field initializer. Changing only one of the two values has
			// no visible effect.
			_clientRunningStatusCheckTimer.Interval = 60 * 1000;
			_clientRunningStatusCheckTimer.Elapsed += new System.Timers.ElapsedEventHandler(_clientRunningStatusCheckTimer_Elapsed);
			// A one-shot timer. _clientRunningStatusCheckTimer_Elapsed calls Start again at its
			// end, so checks never run at the same time.
			_clientRunningStatusCheckTimer.AutoReset = false;

			// Nur der SubscriptionListener des Parent-Objektes wird für diese Aufgabe abgefragt.
			_subscriptionListener = new SubscriptionListener(
				_parentCollection,
				_parentCollection.WorkstationId,
				_parentCollection.SessionID,
				yUseUDPSubscriptonsIfPossible,
				yUdpMinPortNumber,
				yUdpMaxPortNumber);
			_subscriptionListener.SubscriptionRaised +=
				new SubscriptionRaisedDelegate(_subscriptionListener_SubscriptionRaised);
			// Kept in a field so that EndRaiseCoreClientSubscription can call EndInvoke on the
			// same delegate instance that BeginInvoke used.
			_subscriptionRaiseDelegate =
				new SubscriptionEventArgsTellDelegate(RaiseCoreClientSubscription);
		}

		/// <summary>
		/// Dtor CoreClientState:
		/// </summary>
		~CoreClientState()
		{
			DebugLog.WriteLine("CORECLIENTSTATE WIRD NUN ZERSTÖRT!!!!!");
			// Stops further lease renewals, in case remoting still asks this sponsor during
			// finalization.
			_alive = false;
			DebugLog.WriteLine("CORECLIENTSTATE WURDE ZERSTÖRT!!!!!");
		}

		/// <summary>
		/// Blockiert den aktuellen Thread solange, bis der Client beendet wurde.
		/// </summary>
		public void WaitForReadyExited()
		{
			DebugLog.WriteLine("CORECLIENTSTATE: Warte auf Beendigung des Threads...");
			if (_coreClient != null)
			{
				// Exceptions are swallowed. A client whose domain is already gone or broken counts
				// as finished, so shutdown never blocks on it.
				try			{	_coreClient.WaitForReadyExited();}
				catch { }
			}
			DebugLog.WriteLine("CORECLIENTSTATE: Threads wurde beendet/wurde als beendet angenommen.");
		}

		/// <summary>
		/// Lädt das Client-Assembly in eine andere AppDomain und instanziert eine CoreClientBase-Instanz zu dieser Struktur innerhalb dieser AppDomain.
		/// </summary>
		/// <param name="yClientName">Name des Clients, von dem die Daten geladen werden soll.</param>
		/// <param name="yClientAssemblyFileName">Kompletter Dateiname des Client-Assemblys.</param>
		/// <param name="yClientClassName">Kompletter Namespace und Name des Client-Klasse, die aus dem Assembly geholt werden kann.</param>
		/// <param name="yPrerequisiteClassName">Kompletter Namespace und Name der Prerequisite-Client-Klasse, bzw. "" falls keine vorhanden ist.</param>
		/// <param name="yAdditionalAppSettings">zusätzliche AppSettings, z.B. Kommandozeilenargumente, die in die AppDomain-Konfigurationsdatei geschrieben werden.</param>
		/// <param name="yListener">Listener für auftretende Fehler.</param>
		/// <returns>true, wenn keine Fehler auftraten, ansonsten false.</returns>
		public bool LoadClientInAnotherAppDomain(string yClientName, string yClientAssemblyFileName, string yClientClassName, string yPrerequisiteClassName, HashtableEx<string, string> yAdditionalAppSettings, ExceptionListener yListener)
		{
			bool runwoErrors = false;
			DebugLog.WriteLine("CORECLIENTSTATE: Versuche Klasse " + yClientClassName + " in Assembly " + yClientAssemblyFileName + " zu laden.");
			try
			{
				// The assembly's directory is the base, private-bin and dynamic directory for both
				// created domains. The generated .config and .license files are also written
				// there.
				string basedir = Path.GetDirectoryName(yClientAssemblyFileName);
				_coreClientAppDomain = null;
				// For a client named "X" these files are XAppDom.config and XAppDom.license. If
				// the prerequisite object does not need them, each path is cleared to "" and the
				// domain is created without that setting.
				string configFilePath = Path.Combine(basedir, yClientName + "AppDom.config");
				string licenseFilePath = Path.Combine(basedir, yClientName + "AppDom.license");

				// falls ein ANDERER Client was speziell angegeben hat, muss ein PRE-Objekt
				// herbeigezaubert werden:
				if (yPrerequisiteClassName != null && yPrerequisiteClassName != "")
				{
					DateTime start = DateTime.Now;
					DebugLog.WriteLine("CORECLIENTSTATE: Instanziere Klasse {0}, um die PreRequisites zu ermitteln...", yPrerequisiteClassName);
					AppDomain prevAppDom = null;
					try
					{
						ClientAppDomainPreRequisiteBase prereqObject = null;
						// Assembly resolving is turned off while the foreign domain is created and
						// the object unwrapped. Every Push must be paired with the Pop in the
						// finally block.
						AssemblyResolveHelper.PushDisableResolve();
						try
						{
							// A short-lived domain, named "Client<name>Pre", that exists only to
							// ask the prerequisite object which config and licence files it needs.
							// It is unloaded further down, even if this step fails.
							prereqObject = CreateObjectInAnotherAppDomainForClient(ref prevAppDom, yClientName + "Pre", "Client" + yClientName + "Pre", yClientAssemblyFileName, yPrerequisiteClassName, basedir, basedir, basedir, "", "") as ClientAppDomainPreRequisiteBase;
						}
						finally
						{
							AssemblyResolveHelper.PopEnableResolve();
						}

						// neue AppDom-Config-Datei einholen/anlegen
						// achtung, für Client mit Startpunkt _ZUSÄTZLICH_ die commandline in die
						// config-Datei einfügen, die sich realiter auf diese AppDomaindatei bezieht.
						if (prereqObject != null)
						{
							if (prereqObject.NeedAppDomainConfigFile == false)
							{
								configFilePath = "";
							}
							else
							{
								// File.Create overwrites any config file left over from an earlier
								// start.
								FileStream configFile = File.Create(configFilePath);
								try { prereqObject.WriteAppDomainConfigFileToStream(configFile);}
								finally { configFile.Close();}
								// The structured pass runs only when the prerequisite asks for it
								// or when extra app settings must be merged in. In every other
								// case the streamed file is used exactly as written.
								if (prereqObject.NeedAppDomainConfigFileStructuredComplete
									|| (yAdditionalAppSettings != null && yAdditionalAppSettings.Count > 0))
								{
									ExceptionListener l = new ExceptionListener("CompleteStructuredConfigFile");
									try
									{
										prereqObject.LoadStructuredConfigFile(configFilePath);
										bool hasChanged = prereqObject.CompleteStructuredConfigFile(l);
										// Errors collected by CompleteStructuredConfigFile are
										// thrown here. That skips the merge and the save, and the
										// catch below records them.
										l.ThrowIfHasCatchedExceptions();
										if (yAdditionalAppSettings != null && yAdditionalAppSettings.Count > 0)
										{
											foreach (string key in yAdditionalAppSettings.Keys)
											{
												prereqObject.SetAddKeyNode(key, yAdditionalAppSettings[key]);
											}
											// Adding settings always forces a save, even if
											// completing the structure changed nothing.
											hasChanged = true;
										}
										if (hasChanged)
										{
											prereqObject.SaveStructuredConfigFile(configFilePath);
										}
									}
									catch (System.Exception e)
									{
										l.AddExceptionInfo(new ExceptionInfo(e));
									}
									finally
									{
										// Errors are forwarded to the caller's listener, but they
										// do not abort the load. The client domain is still
										// created with the config file as it stands at this point.
										l.WriteToRemoteSubListenerIfHasExceptions(yListener, true);
									}
								}
							}

							// neue AppDom-Licence-Datei einholen/anlegen
							if (prereqObject.NeedAppDomainLicenseFile == false)
							{
								licenseFilePath = "";
							}
							else
							{
								FileStream licenseFile = File.Create(licenseFilePath);
								try { prereqObject.WriteAppDomainLicenseFileToStream(licenseFile);}
								finally { licenseFile.Close();}
							}
						}

						DateTime ende = DateTime.Now;
						DebugLog.WriteLine("CORECLIENTSTATE: PreRequisites nach {0} s ermittelt: ConfigFile: '{1}', LicenseFile: '{2}'",
							ende.Subtract(start).TotalSeconds, configFilePath, licenseFilePath);
					}
					catch (System.Exception e)
					{
						// A failed prerequisite step is only logged. The method still goes on to
						// create the client domain with whichever paths are set at that moment.
						DebugLog.WriteLine("CORECLIENTSTATE: Fehler beim Ermitteln der Prerequisites: \r\n{0}", new ExceptionInfo(e));
					}
					// The temporary domain is unloaded after the files are written, whether or not
					// the prerequisite step succeeded. Errors during unloading are ignored.
					if (prevAppDom != null)
					{
						try {AppDomain.Unload(prevAppDom);}
						catch {};
					}
				}
				else
				{
					DebugLog.WriteLine("CORECLIENTSTATE: Bei der Klasse {0} in Assembly {1} wurden keine PreRequisites angegeben.", yClientClassName, yClientAssemblyFileName);
				}

				string createdInstanceName = "Client" + yClientName;
				AssemblyResolveHelper.PushDisableResolve();
				try
				{
					// If the class is not a MarshalByRefObject, or not a CoreClientBase, this
					// yields null but the method still reports success. Later calls such as
					// StartClient would then fail.
					_coreClient =
						CreateObjectInAnotherAppDomainForClient(ref _coreClientAppDomain, yClientName, createdInstanceName, yClientAssemblyFileName, yClientClassName, basedir, basedir, basedir, configFilePath, licenseFilePath) as CoreClientBase;
				}
				finally
				{
					AssemblyResolveHelper.PopEnableResolve();
				}
				DebugLog.WriteLine("CORECLIENTSTATE: AppDomain " + yClientName + " mit Basisverzeichnis " + basedir + " erstellt.");
				DebugLog.WriteLine("CORECLIENTSTATE: Klasse " + yClientClassName + " in AppDomain " + yClientName + " aus Assembly " + yClientAssemblyFileName + " instanziert.");

				// Reached only when domain creation and instantiation did not throw. Prerequisite
				// errors are not counted as failures.
				runwoErrors = true;
			}
			catch (Exception e)
			{
				// Exception im ExceptionListner mitschreiben.
				yListener.AddExceptionInfo(new ExceptionInfo(e));
				DebugLog.WriteLine("CORECLIENTSTATE: Fehler beim Instanzieren der Klasse " + yClientClassName + " in AppDomain " +
					yClientName + " aus Assembly " + yClientAssemblyFileName + ":\r\n" +
					new ExceptionInfo(e));
			}
			return runwoErrors;
		}

		/// <summary>
		/// Teilt mit, dass der Client beendet wurde.
		/// </summary>
		public void HandleExit()
		{
			DebugLog.WriteLine("CoreClientState: Initiiere Client-beendigung");
			// Exited must be set before the parent is told. The collection's HandleExit checks
			// every state for Started && !Exited, including this one.
			this.Exited = true;
			_parentCollection.HandleExit(this);
			if (_subscriptionListener != null)
			{
				_subscriptionListener.CloseAll();
			}
			_alive = false;
		}

		/// <summary>
		/// Startet den Client.
		/// </summary>
		public void StartClient()
		{
			DebugLog.WriteLine("CoreClientState: Initiiere Client-Start...");
			_started = true;
			// "KickOut" is subscribed before the client starts, so that event can reach the client
			// as soon as it runs.
			_subscriptionListener.AddNewSubscription("KickOut");
			// Throws if LoadClientInAnotherAppDomain did not produce a client. By this point
			// _started is already true, which makes the collection wait for this state to exit.
			_coreClient.DoStart(this.ModuleUrlInfos);
			DebugLog.WriteLine("CoreClientState: Client gestartet.");
			DebugLog.WriteLine("CoreClientState: Starte nun Timer zum Prüfen, ob sich der Client schon beendet hat.");
			_clientRunningStatusCheckTimer.Start();
		}

		/// <summary>
		/// Teilt dem Client mit, dass er sich beenden soll.
		/// </summary>
		/// <returns>Auswahl des Benutzers, ob exit wirklich erfolgen soll</returns>
		public bool DoExit()
		{
			bool doExitOk = true;
			DebugLog.WriteLine("CoreClientState: Soll nun Beenden.");
			if (_coreClient != null)
			{
				DebugLog.WriteLine("CoreClientState: Habe einen Client, teile diesem das Beenden mit.");
				// The client may refuse to exit, for example when the user cancels. The listener
				// then stays open and _alive stays set.
				doExitOk = _coreClient.Exit();
			}
			else
			{
				DebugLog.WriteLine("CoreClientState: Habe KEINEN Client, brauche daher nicht beenden.");
			}
			if (doExitOk && _subscriptionListener != null)
			{_subscriptionListener.CloseAll();}
			DebugLog.WriteLine("CoreClientState: Beenden abgeschlossen, ErgebnisOK={0}", doExitOk);
			if (doExitOk)
			{_alive = false;}
			return doExitOk;
		}

		/// <summary>
		/// Teilt in der eigenen AppDomain dem CoreClientBase mit, dass eine TCP-Remoting-Umgebung initialisiert werden soll.
		/// </summary>
		/// <param name="yMinPortNr">Minimale TCP-PortNr.</param>
		/// <param name="yMaxPortNr">Maximale TCP-PortNr.</param>
		/// <param name="yUseHostNames">Soll in den (Remoting)ObjetkUrls der angegebene Hostname verwendet werden, mit dem gestartet wurde[=true], oder der aktuelle DNS-Hostname[=false] verwendet werden.</param>
		/// <param name="yBindTo">Ip-Adresse, an die sich die Serveranwendung wiederum binden soll (maximal eine, 0.0.0.0 für alle)</param>
		/// <param name="ySocketCachePolicy">Ob nach einer Kommunikation die TCP-Remoting-Verbindungen geschlossen werden sollen</param>
		/// <param name="ySocketCacheTimeoutSeconds">Zeitraum in dem die Verbindung als inaktiv gilt, nach Ablauf dieser Zeit wird die Verbindung getrennt.</param>
		/// <param name="ySecLvel">Verschlüsselung der Schnittstelle des Clients.</param>
		public void DoClientInitializeTCPRemotingEnvironment(int yMinPortNr, int yMaxPortNr, bool yUseHostNames, string yBindTo, System.Runtime.Remoting.Channels.SocketCachePolicy ySocketCachePolicy, int ySocketCacheTimeoutSeconds, CALNETEC.Common.Net.RemotingEncryptionLevel ySecLvel)
		{
			// Erstmal den Fehlerbehandlungs-Modus des .Net-Fremduntersystems Remoting einstellen
			try		{RemotingConfiguration.CustomErrorsMode = CustomErrorsModes.On;}
			catch { }
			// RefreshRunningFileInfo runs in the finally block, so it also runs when
			// initialization throws. Its own errors are only logged and never hide the original
			// exception.
			try
			{
				_coreClient.InitializeTCPRemotingEnvironment(yMinPortNr, yMaxPortNr, yUseHostNames, yBindTo, ySocketCachePolicy, ySocketCacheTimeoutSeconds, ySecLvel);
			}
			finally
			{
				try { _coreClient.RefreshRunningFileInfo(null);}
				catch(Exception e) {DebugLogE.WriteLine("Fehler:\r\n{0}", new ExceptionInfo(e));}
			}
		}

		/// <summary>
		/// Teilt in der eigenen AppDomain dem CoreClientBase mit, dass eine IPC-Remoting-Umgebung initialisiert werden soll.
		/// </summary>
		/// <param name="yMinCounterNr">Minimale IPC-Number.</param>
		/// <param name="yMaxCounterNr">Maximale IPC-Number.</param>
		/// <returns>Nummer die tatsächlich für dieses Client-Programm verwendet wurde.</returns>
		public int DoClientInitializeIPCRemotingEnvironment(int yMinCounterNr, int yMaxCounterNr)
		{
			try
			{
				return _coreClient.InitializeIPCRemotingEnvironment(yMinCounterNr, yMaxCounterNr);
			}
			finally
			{
				try { _coreClient.RefreshRunningFileInfo(null);}
				catch(Exception e) {DebugLogE.WriteLine("Fehler:\r\n{0}", new ExceptionInfo(e));}
			}
		}

		/// <summary>
		/// Teilt in der eigenen AppDomain dem CoreClientBase mit, dass er seine Verbindung etablieren soll.
		/// </summary>
		public void DoClientConnect(string yDefaultCultureLanguageName)
		{
			// Only the current logging flag is passed on, so the client does the same kind of
			// logging as the host.
			bool delayedLogTimestamps = DebugLog.DoLogging;
			_coreClient.Connect(yDefaultCultureLanguageName, this, delayedLogTimestamps);
		}

		/// <summary>
		/// Entlädt die AppDomain, falls eine vorhanden ist - tut nichts andernfalls.
		/// </summary>
		public void UnloadAppDomain()
		{
			DebugLog.WriteLine("CORECLIENTSTATE: Starte AppDomain entladen...");
			try
			{
				if (_coreClientAppDomain != null)
				{
					// A client still running is first told to exit, and its threads are awaited.
					// Only then is its domain unloaded; unloading a domain with active threads can
					// fail.
					if (this.Exited == false)
					{
						DebugLog.WriteLine("CORECLIENTSTATE: Client ist noch nicht beendet, daher beenden...");
						DoExit();
					}
					this.WaitForReadyExited();
					try
					{
						DebugLog.WriteLine("CORECLIENTSTATE: Entlade AppDomain...");
						AppDomain.Unload(_coreClientAppDomain);
					}
					catch
					{
						// Fehler beim Entladen, tja nu, beim nächsten Start wird es kein Problem mehr geben.
					}
					DebugLog.WriteLine("CORECLIENTSTATE: AppDomain entladen.");
				}
			}
			catch (Exception e)
			{
				DebugLog.WriteLine("Fehler beim Unloaden der AppDomain:\r\n{0}", new ExceptionInfo(e));
			}
			// egal ob erfolgreich entladen oder nicht, die AppDom-Referenz wird zurückgenommen, da nix mehr in dieser
			// fremden AppDom stattfinden wird.
			DebugLog.WriteLine("CORECLIENTSTATE: Setze AppDomain null.");
			_coreClientAppDomain = null;
			DebugLog.WriteLine("CORECLIENTSTATE: Setze CoreClient null.");
			_coreClient = null;
			DebugLog.WriteLine("CORECLIENTSTATE: AppDomain entladen abgeschlossen.");
			// After this the sponsor stops renewing, so the remoting lease on this state can
			// expire.
			_alive = false;
		}

		#region Subscriptions

		/// <summary>
		/// Fügt zum Subscription-System eine neue Subscription hinzu.
		/// </summary>
		/// <param name="yName">Eindeutiger Name des Subscriptions.</param>
		void ISubscriptionsAndNames.AddNewSubscription(string yName)
		{_subscriptionListener.AddNewSubscription(yName);}
		
		/// <summary>
		/// Entfernt eine Subscription.
		/// </summary>
		/// <param name="yName">Eindeutiger Name des Subscriptions.</param>
		void ISubscriptionsAndNames.RemoveSubscription(string yName)
		{_subscriptionListener.RemoveSubscription(yName);}
		
		/// <summary>
		/// Löscht alle Subscriptions.
		/// </summary>
		void ISubscriptionsAndNames.ClearSubscriptions()
		{_subscriptionListener.ClearSubscriptions();}
		
		/// <summary>
		/// Fügt ein Subscription-Event hinzu, das ausgelöst werden soll.
		/// </summary>
		/// <param name="yName">Eindeutiger Subscription-Name.</param>
		void ISubscriptionsAndNames.PerformSubscriptionEventBroadCast(string yName)
		{_subscriptionListener.PerformSubscriptionEventBroadCast(yName);}

		/// <summary>
		/// Fügt ein Subscription-Event hinzu, das ausgelöst werden soll.
		/// </summary>
		/// <param name="e">Zusätzliche Argumente für den Subscriptionstart.</param>
		void ISubscriptionsAndNames.PerformSubscriptionEventBroadCast(SubscriptionActivationArgs e)
		{_subscriptionListener.PerformSubscriptionEventBroadCast(e);}

		#endregion Subscriptions

		/// <summary>
		/// Behandelt das Elapsed-Ereignis des ClientRunningStatusCheckTimers.
		/// </summary>
		/// <param name="sender">Sender des Events.</param>
		/// <param name="e">ArgsDavon.</param>
		private void _clientRunningStatusCheckTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
		{
			// Runs on a thread-pool thread. It calls HandleExit when the client reference is gone
			// or reports that it is no longer running.
			DebugLog.WriteLine("Checke Running-Status des Clients...");
			try
			{
				if ((_coreClient == null) || (_coreClient.IsRunning == false))
				{
					DebugLog.WriteLine("Client läuft nicht mehr, daher nun HandleExit.");
					// The timer is still restarted after HandleExit below. Each later tick that
					// finds the client stopped calls HandleExit again, and with it the parent
					// collection's exit check.
					HandleExit();
				}
				else
				{
					DebugLog.WriteLine("Client läuft noch.");
				}
			}
			catch(AppDomainUnloadedException)
			{
				// ignorieren, kann sein, beispielsweise, wenn Client schon beendet
				DebugLog.WriteLine("Client wurde bereits entladen.");
			}
			catch(Exception e2) // CA-Client gab panikartig dumme Fehler beim Beenden.
			{
				DebugLog.WriteLine("Fehler beim Checken des Status des Clients:\r\n" + new ExceptionInfo(e2));
			}
			DebugLog.WriteLine("Running-Status des Clients gecheckt.(wie auch immer = w.a.i.)");
			// Always restarts the timer, because AutoReset is off. Without this line only a single
			// check would ever run.
			_clientRunningStatusCheckTimer.Start();
		}

		/// <summary>
		/// Wird aufgerufen, wenn ein Subscription ausgelöst wurde.
		/// </summary>
		/// <param name="ySubscriptionArgs">Argumente, die mit dem Auslösen des Subscriptions angegeben wurden.</param>
		private void _subscriptionListener_SubscriptionRaised(SubscriptionActivationArgs ySubscriptionArgs)
		{
			// Man kann so nicht blockierend Aufrufe starten, da der aufrufende
			// Thread inzwischen beendet sein könnte!
			// Daher das SubscriptionEvent durch eine Methode, die asynchron
			// ausgeführt wird, weiterleiten:
			DebugLog.WriteLine("Starte Subscriptionweiterleitung für {0} zum Client asynchron...", ySubscriptionArgs.Name);
			// Events that arrive before a client is loaded, or after it has been unloaded, are
			// dropped.
			if(_coreClient != null)
			{
				try
				{
					// The event is forwarded asynchronously on a thread-pool thread, so the
					// listener's thread is never blocked by the client.
					_subscriptionRaiseDelegate.BeginInvoke(ySubscriptionArgs, new AsyncCallback(this.EndRaiseCoreClientSubscription), null);
				}
				catch (Exception e)
				{
					DebugLog.WriteLine("CORECLIENTBASE: Fehler beim Behandeln einer Subscription:\r\n"
						+ new ExceptionInfo(e));
				}
			}
			DebugLog.WriteLine("Subscription für {0} zum Client asynchron gestartet.", ySubscriptionArgs.Name);
		}

		/// <summary>
		/// Beendet die asynchrone Weiterleitung des SubscriptionEvents.
		/// </summary>
		/// <param name="yResult">Irgendwas.</param>
		private void EndRaiseCoreClientSubscription(IAsyncResult yResult)
		{
			// EndInvoke must be called once for each BeginInvoke. RaiseCoreClientSubscription
			// catches its own exceptions, so nothing it throws comes back through here.
			_subscriptionRaiseDelegate.EndInvoke(yResult);
		}

		/// <summary>
		/// Leitet die Subscription an den Client weiter.
		/// </summary>
		/// <param name="ySubscriptionArgs">Weiterzuleitende Argumente</param>
		private void RaiseCoreClientSubscription(SubscriptionActivationArgs ySubscriptionArgs)
		{
			DebugLog.WriteLine("Leite Subscription für {0} zum Client weiter...", ySubscriptionArgs.Name);
			// Fehlerbehandlung von Coreclient übernehmen
			try
			{
				_coreClient.OnSubscriptionRaised(ySubscriptionArgs);
			}
			catch (Exception e)
			{
				DebugLog.WriteLine("CORECLIENTBASE: Fehler beim Behandeln einer Subscription:\r\n"
					+ new ExceptionInfo(e));
			}
			DebugLog.WriteLine("Subscription für {0} zum Client weitergeleitet.", ySubscriptionArgs.Name);
		}

		/// <summary>
		/// Liefert die Clientverbindungsparameter oder null, falls sie noch nicht ausgefüllt wurden.
		/// </summary>
		public ClientConnectionParameters ConnectionParameters
		{
			get {return _connectionParameters;}
		}

		/// <summary>
		/// Setzt die neuen Client-Verbindungsparameter.
		/// </summary>
		/// <param name="yPars">Parameter-Klasse oder null.</param>
		public void SetConnectionParameters(ClientConnectionParameters yPars)
		{
			_connectionParameters = yPars;
		}

		#region helper
		#region app-domains

		/// <summary>
		/// Läd ein Objekt aus einem Assembly in einer AppDomain.
		/// </summary>
		/// <param name="yCreatedAppDomain">Erstellte AppDomain</param>
		/// <param name="yApplicationName">Name der (anzugebenden) Anwendung in der Anwendungsebene des .Net-Frameworks.</param>
		/// <param name="yAppDomainName">Name der zu erstellenden AppDomain.</param>
		/// <param name="yAbsoluteAssemblyDllPath">Absoluter Pfad der zu ladende Assemblydatei.</param>
		/// <param name="yFullClassName">Name der Klasse, die im Assembly enthalten sein soll.</param>
		/// <param name="yAppDomainBaseDir">Basisverzeichnis für die neu zu erstellende AppDomain</param>
		/// <param name="yAppDomainDynAssDir">Verzeichnis für zu erstellende dynamische Assemblys, z.B. das BasisVerzeichnis der Assemblydatei selbst.</param>
		/// <param name="yAppDomainPrivateBinDir">Sektion für AppDomainPrivateBinDir</param>
		/// <param name="yConfigFilePath">Konfigurationsdatei für die AppDomain - ggf. ""</param>
		/// <param name="yLicenceFilePath">LizenzenDatei für die AppDomain - ggf. ""</param>
		/// <returns>Objekt-Instanz der Klasse, die sich in dem Assembly befindet, oder null, wenn sie kein MarshalByRefObject ist.</returns>
		private MarshalByRefObject CreateObjectInAnotherAppDomainForClient(ref AppDomain yCreatedAppDomain, string yApplicationName, string yAppDomainName, string yAbsoluteAssemblyDllPath, string yFullClassName, string yAppDomainBaseDir, string yAppDomainDynAssDir, string yAppDomainPrivateBinDir, string yConfigFilePath, string yLicenceFilePath)
		{

			AppDomainSetup aDS = new AppDomainSetup();
			aDS.ApplicationBase  = yAppDomainBaseDir;
			aDS.ApplicationName  = yApplicationName;
			aDS.DynamicBase      = yAppDomainDynAssDir;
			// An empty path leaves the setting unset, so the domain uses the framework default for
			// that file.
			if (yConfigFilePath != "") { aDS.ConfigurationFile = yConfigFilePath; }
			if (yLicenceFilePath != "") { aDS.LicenseFile	  = yLicenceFilePath; }
			aDS.PrivateBinPath   = yAppDomainPrivateBinDir;
		
			// The new domain gets the current domain's evidence. Its base and private-bin
			// directories are the assembly's folder.
			AppDomain appDom	 = AppDomain.CreateDomain(yAppDomainName, AppDomain.CurrentDomain.Evidence, aDS);
			// Assigned before CreateInstanceFrom, so the caller can still unload the domain if
			// instantiation or Unwrap throws.
			yCreatedAppDomain		 = appDom;
			DebugLog.WriteLine("Soll nun Klasse {0} aus Assemblyfile {1} instanzieren...", yFullClassName, yAbsoluteAssemblyDllPath);
			ObjectHandle yOh   = appDom.CreateInstanceFrom(yAbsoluteAssemblyDllPath, yFullClassName);
			DebugLog.WriteLine("ObjectHandle der Klasse {0} aus Assemblyfile {1} instanziert, führe nun Unwrap durch...", yFullClassName, yAbsoluteAssemblyDllPath);
			MarshalByRefObject yNewObj = yOh.Unwrap() as MarshalByRefObject;
			DebugLog.WriteLine("ObjectHandle der Klasse {0} aus Assemblyfile {1} erfolgreich ge-unwrapped.", yFullClassName, yAbsoluteAssemblyDllPath);

			return yNewObj;
		}
		#endregion

		#endregion helper

		#region IClientInfosProvider members

		/// <summary>
		/// Infos zum Client oder null
		/// </summary>
		public IClientInfosProvider ClientInfosProvider
		{
			get { return _clientInfosProvider;}
			set {_clientInfosProvider = value;}
		}

		#endregion IClientInfosProvider members

		#region MainFormTitle

		/// <summary>
		/// Setzt den aktuellen Titel des MainForm.
		/// </summary>
		/// <param name="yMFT">Title.</param>
		public void SetMainFormTitle(string yMFT)
		{
			if (_parentCollection != null)
			{_parentCollection.SetMainFormTitle(yMFT);}
		}
		#endregion MainFormTitle

		#region ISponsor members

		/// <summary>
		/// We override InitializeLifetimeService to obtain a lifetime
		/// service object and register a sponsor with it.
		/// </summary>
		/// <returns>The lifetime service object.</returns>
		public override Object InitializeLifetimeService()
		{
			ILease lease = (ILease)(base.InitializeLifetimeService());
			// The sponsor is registered only while the lease is still being set up. The object
			// then stays alive through Renewal for as long as _alive is true.
			if (lease.CurrentState == LeaseState.Initial)
			{
				lease.Register(this);
			}
			return lease;
		}

		/// <summary>
		/// This method is called when the sponsorship has to be renewed,
		/// e.g. when the lease has expired.
		/// </summary>
		/// <param name="lease">Lease of this object (&quot;ILease&quot;)</param>
		/// <returns>TimeSpan for additional 5 minutes, if this object is alive, 0 otherwise</returns>
		TimeSpan ISponsor.Renewal(ILease lease)
		{
			TimeSpan toAdd = TimeSpan.Zero;
			if (_alive)
			{toAdd = TimeSpan.FromMinutes(5);}
			DebugLog.WriteLine("Lebensdauer des CoreClientStates um {0} verlängert.", toAdd);
			return toAdd;
		}

		#endregion ISponsor members

		public void BringToFront()
		{
			try
			{
				// Does nothing once the client has exited or been marked dead. Remoting failures
				// are swallowed, because bringing windows to the front is best-effort.
				if (_coreClient != null && _alive && !_exited)
				{
					_coreClient.BringToFront();
				}
			}
			catch {}
		}

	}
}
