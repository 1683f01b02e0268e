/*
 * Base class for a client whose main window runs on its own STA thread, with a
 * marshal-by-reference object reachable through .NET Remoting. Connect must run first: it stores
 * the parent state, creates the CoreClientEnvironment and creates the auto-instance plug-ins. Most
 * properties read through CoreClientEnvironment.ConnectionParameters.ClientInfosProvider, so they
 * depend on it. DoStart then calls the subclass Start, hooks assembly resolution and the session
 * call context, and launches the UI thread. When Application.Run returns, that thread calls Exit,
 * which closes the form under a timeout, runs the subclass ShutDown, closes the environment and
 * notifies the parent state. Kickout subscriptions, lock helpers and a running-file description
 * complete the class.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Lifetime;
using System.Security.Principal;
using System.Text;
using System.Threading;
using System.Timers;
using System.Windows.Forms;
using CALNETEC.CAClient.Remoting.Login;
using CALNETEC.CAClient.Remoting.Login.Batch;
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC.Common.Infos;
using CALNETEC.Common.Net;
using CALNETEC.Common.BelbeDorJSON;
using CALNETEC.Environment.Data;
using CALNETEC.Environment.Data.Admin.EventLog;
using CALNETEC.Environment.Data.Admin.Licensing;
using CALNETEC.Environment.Data.Admin.Locking;
using CALNETEC.Environment.Data.Session;
using CALNETEC.Globalization.Remoting.Messages;
using CALNETEC.Infos;
using CALNETEC.Subscriptions;
using CALNETEC.Update.Shared;

namespace CALNETEC.CAClient.Remoting.Client {
	/// <summary>
	/// Derives from MarshalByRefObject, so remote callers get a proxy, and the object's remote
	/// lifetime follows the lease set up in InitializeLifetimeService.
	/// </summary>
	public abstract class CoreClientBase : MarshalByRefObject, IClientInfosProvider, ISubscriptionsAndNamesProvider, ILockManagerProvider, ILockSessionManagerProvider, IClientPluginProvider, ICAEventLogWriterProvider, ICoreClientBatchProvider, IE2KDEService {
		#region Konstruktor

		/// <summary>
		/// Marshals the E2KDEService under the interface's short name as its URI. The resulting
		/// ObjRef's URI is later combined with the IPC channel URLs in RefreshRunningFileInfo.
		/// </summary>
		public CoreClientBase() {
			DebugLog.WriteLine("CORECLIENTBASE wurde erzeugt.");
			OSHelper.ApplyCorrectStandardsToFrameworkCultures_deAT();
			_deService = new E2KDEService(this);
			_deServiceObjRef = RemotingServices.Marshal(_deService, typeof(IE2KDEService).Name, typeof(IE2KDEService));
			_runningFile = new CoreClientRunningFile(this);
			SessionCallContext.FillContext += SessionCallContext_FillContext;
		}

		#region SessionCallContext

		/// <summary>
		/// Fills the call context only when no earlier handler has filled it and both ids are
		/// known. Before Connect, ClientSessionId yields Guid.Empty, so the &amp;&amp; stops before
		/// UserId is read.
		/// </summary>
		private void SessionCallContext_FillContext(object ySender, SessionCallContextFillEventArgs yArgs) {
			if (!yArgs.Filled && (ClientSessionId != Guid.Empty && UserId != Guid.Empty)) {
				yArgs.Context.SetSessionID(ClientSessionId, UserId);
				yArgs.Filled = true;
			}
		}

		#endregion

		/// <summary>
		/// Finalizer; it releases the running file even if nobody disposed the client explicitly.
		/// </summary>
		~CoreClientBase() {
			if (_runningFile != null) {
				_runningFile.Dispose();
			}
			_runningFile = null;
			DebugLog.WriteLine("CORECLIENTBASE wurde zerstört.");
		}
		/// <summary>
		/// Lease properties can only be changed while the lease is still in its initial state,
		/// which is why they are set here, before the lease is returned.
		/// </summary>
		public override object InitializeLifetimeService() {
			DebugLog.WriteLine("INITIALLIFETIMESERVICE: Lease wird abgerufen.");
			ILease yResult = (ILease)base.InitializeLifetimeService();
			DebugLog.WriteLine(string.Format("Momentane Lebensdauern: Initial:{0}s, RenewOnCall:{1}s, SponsorshipTimeout:{2}s",yResult.InitialLeaseTime.TotalSeconds,yResult.RenewOnCallTime.TotalSeconds,yResult.SponsorshipTimeout.TotalSeconds));

			// TimeSpan(days, hours, minutes, seconds, ms): an initial lifetime of 1 hour, at least
			// 1 minute left after each remote call, and 10 seconds for the sponsor to answer when
			// the lease runs out.
			yResult.InitialLeaseTime   = new TimeSpan(0, 1, 0, 0, 0);
			yResult.RenewOnCallTime    = new TimeSpan(0, 0, 1, 0, 0);
			yResult.SponsorshipTimeout = new TimeSpan(0, 0, 0, 10, 0);

			DebugLog.WriteLine(string.Format("Lebensdauern geändert auf: Initial:{0}s, RenewOnCall:{1}s, SponsorshipTimeout:{2}s", yResult.InitialLeaseTime.TotalSeconds, yResult.RenewOnCallTime.TotalSeconds, yResult.SponsorshipTimeout.TotalSeconds));
			// Registers the sponsor, which is asked for a renewal whenever the lease expires.
			yResult.Register(this.mySponsor);

			return yResult;
		}

		#endregion

		#region MyOwnSponsor

		/// <summary>
		/// One sponsor per client; it lives in the same AppDomain as the lease it renews.
		/// </summary>
		private MyOwnSponsor mySponsor = new MyOwnSponsor();

		private class MyOwnSponsor : ISponsor {

			#region ISponsor-Schnittstelle

			/// <summary>
			/// Grants another hour on every request, with no conditions. As long as the lease
			/// manager can reach this sponsor, the lease keeps being renewed.
			/// </summary>
			public TimeSpan Renewal(ILease lease) {
				TimeSpan yResult = new TimeSpan(0, 1, 0, 0, 0);
				DebugLog.WriteLine(string.Format("MYOWNSPONSOR: Die weitere Lebensdauer beträgt nun {0} Sekunden.", yResult.TotalSeconds));
				return yResult;
			}

			#endregion
		}

		#endregion

		#region private Felder

		/// <summary>
		/// Reads from the parent state handed over in Connect; calling it earlier throws a
		/// NullReferenceException. Both the environment's parameter request and the assembly
		/// resolver use it.
		/// </summary>
		internal ClientConnectionParameters GetConnectionParameters() {
			return _parentState.ConnectionParameters;
		}

		/// <summary>
		/// Created in Connect; null before that.
		/// </summary>
		private CoreClientEnvironment _environment = null;
		/// <summary>
		/// Culture used by FillMessage; set in Connect and changed by SetCultureLanguageName.
		/// </summary>
		private string _cultureLanguageName = string.Empty;
		/// <summary>
		/// Written by the UI thread (set after InitializeMainForm, cleared after Application.Run)
		/// and read from other threads.
		/// </summary>
		private Form _mainForm = null;
		/// <summary>
		/// Random per object and fixed for its lifetime.
		/// </summary>
		private Guid _instanceId = System.Guid.NewGuid();
		/// <summary>
		/// Manual-reset event set once the UI thread's message loop has ended or no form was
		/// created. CloseMainForm waits on it.
		/// </summary>
		private ManualResetEvent _mainFormClosedEvent = new ManualResetEvent(false);
		/// <summary>
		/// Set by the UI thread right after InitializeMainForm, whether or not that call succeeded.
		/// RunMainFormApplicationThread waits on it.
		/// </summary>
		private ManualResetEvent _mainFormInitializedEvent = new ManualResetEvent(false);
		private EngineThread _applicationRunningThread = null;
		private System.Timers.Timer _kickOutTimer = new System.Timers.Timer();
		private CAEventLogWriter _eventLogWriter = null;
		private bool _started = false;
		/// <summary>
		/// Lazily cached by LizenzItems.
		/// </summary>
		private LizenzItem[] _lizenzItems = null;
		/// <summary>
		/// Holds plug-in instances created in Connect until DisposeAutoInstancePlugins empties the
		/// list.
		/// </summary>
		private ArrayList _autoInstancePlugIns = new ArrayList();
		private string _batchFileName;
		private CoreClientBatch _batch = null;
		private LoginBatchFile _loginBatchFile = null;
		/// <summary>
		/// Owner of this client; it supplies connection parameters and receives exit and title
		/// notifications.
		/// </summary>
		private CoreClientState _parentState = null;
		/// <summary>
		/// Ensures the AssemblyResolve handler is attached only once per instance.
		/// </summary>
		private bool _assemblyResolverLinked = false;
		/// <summary>
		/// One-shot veto, checked by WaitAndDoKickout after its delay.
		/// </summary>
		private bool _preventKickout = false;
		private CoreClientRunningFile _runningFile;

		#region RemotingService

		/// <summary>
		/// The service object and its marshalling reference, created in the constructor.
		/// </summary>
		private E2KDEService _deService;
		private ObjRef _deServiceObjRef;

		#endregion

		#endregion

		#region Debug

		[NonSerialized()]
		private DebugLog.LogChannel _logChannelThreadException = DebugLog.LogChannel.GetLogChannel("ThreadException");

		#endregion

		#region abstracte Methoden und Properties für Engine...CoreClient

		/// <summary>
		/// Called from DoStart before the assembly resolver and session context are set up and
		/// before the UI thread starts.
		/// </summary>
		public abstract void Start(ModuleUrlInfo[] yCoreModuleUrlInfos);

		/// <summary>
		/// Receives every subscription, including kickout ones, after OnSubscriptionRaised has
		/// queued any kickout handling.
		/// </summary>
		public abstract void SubscriptionRaised(SubscriptionActivationArgs yActivationArgs);

		/// <summary>
		/// Runs only after the main form closed without cancelling. Setting Cancel here stops
		/// plug-in disposal, and Exit then neither closes the environment nor notifies the parent.
		/// Exceptions are logged and do not cancel.
		/// </summary>
		protected abstract void ShutDown(CancelEventArgs yCancelEventArgs);

		/// <summary>
		/// Called on the STA UI thread. Returning null, or throwing, makes the client log the
		/// failure and call Exit at once.
		/// </summary>
		protected abstract System.Windows.Forms.Form InitializeMainForm();

		/// <summary>
		/// Used as the key into LoginBatchFile.CoreClientBatches and as the source name of the
		/// event log writer.
		/// </summary>
		public abstract string ClientName {
			get;
		}

		#endregion

		#region public Properties

		public CoreClientEnvironment CoreClientEnvironment {
			get {
				return _environment;
			}
		}

		#endregion

		#region private Methoden...Allgemeines

		/// <summary>
		/// Order matters: the logging flag and parent state come first, then the text-rendering
		/// default. WinForms rejects that setting once a window exists, so its failure is only
		/// logged. Next come the environment and its parameter request handler. The plug-ins are
		/// created last because their registry is queried through the environment.
		/// </summary>
		public void Connect(string yDefaultCultureLanguageName, CoreClientState yParentState, bool yLogsEnabled) {
			DebugLog.DoLogging = yLogsEnabled;
			_parentState = yParentState;
			_cultureLanguageName = yDefaultCultureLanguageName;
			try {
				DebugLog.WriteLine("Versuche Application.SetCompatibleTextRenderingDefault({0})...", _parentState.ClientApplicationDefaultUseCompatibleTextRendering);
				Application.SetCompatibleTextRenderingDefault(_parentState.ClientApplicationDefaultUseCompatibleTextRendering);
				DebugLog.WriteLine("Versuche Application.SetCompatibleTextRenderingDefault({0}) gesetzt.", _parentState.ClientApplicationDefaultUseCompatibleTextRendering);
			} catch (Exception ex) {
				try {
					DebugLog.WriteLine("Fehler bei Application.SetCompatibleTextRenderingDefault({0}):\r\n{1}", _parentState.ClientApplicationDefaultUseCompatibleTextRendering, new ExceptionInfo(ex));
				} catch  {
				}
			}

			_environment = new CoreClientEnvironment();
			_environment.RequestForClientConnectionParameters += new ClientConnectionParametersRequestDelegate(_environment_RequestForClientConnectionParameters);
			CALNETEC.Environment.Data.NamedClasses.Connect(_environment);

			InstantiateRegisteredAutoInstancePlugIns();
		}

		/// <summary>
		/// Creates an instance of every registered plug-in marked AutoInstance. A plug-in that
		/// fails to construct is logged and skipped, so the rest are still created. A failure while
		/// listing plug-ins goes to the local listener and is passed on to yListener.
		/// </summary>
		private void InstantiateRegisteredAutoInstancePlugIns(ExceptionListener yListener = null) {
			ExceptionListener yExceptionListener = new ExceptionListener("InstantiateRegisteredAutoInstancePlugIns");
			try {
				PlugInDefinitionAttribute[] yInfos = GetRegisteredClientPlugIns("");
				foreach (PlugInDefinitionAttribute yInfo in yInfos) {
					if (yInfo.AutoInstance) {
						try {
							object plugInInstance = yInfo.CreateInstance();
							_autoInstancePlugIns.Add(plugInInstance);
						} catch (Exception exInstantiatePlugIn) {
							DebugLogE.WriteLine("Fehler:\r\n{0}", new ExceptionInfo(exInstantiatePlugIn));							
						}
					}
				}
			} catch (Exception ex) {
				yExceptionListener.AddExceptionInfo(new ExceptionInfo(ex));
			} finally {
				yExceptionListener.WriteToRemoteSubListenerIfHasExceptions(yListener, true);
			}
		}

		/// <summary>
		/// _started is set before the subclass Start, so Started already reads true inside it. The
		/// session id is pushed into the call context after Start and before the UI thread starts.
		/// The method returns once the main form is initialized or about 30 seconds have passed.
		/// </summary>
		public void DoStart(ModuleUrlInfo[] yCoreModuleUrlInfos) {
			_started = true;
			this.Start(yCoreModuleUrlInfos);
			EnsureAssemblyResolver();
			SessionCallContext.SetClientSessionID(this.ClientSessionId, UserId);
			SessionCallContext.Ensure();
			RemotingUtilities.DebugLogAllRegisteredChannels();
			WriteOSInfoEventEntry();
			this.RunMainFormApplicationThread();
		}

		/// <summary>
		/// Logs the currently registered remoting channels each time the threaded timer fires.
		/// </summary>
		private void _timerDebugChannels_TimerElapsed(object ySender, ThreadedTimerElapsedEventArgs yArgs) {
			RemotingUtilities.DebugLogAllRegisteredChannels();
		}

		/// <summary>
		/// Uses the culture name current at the time of the call.
		/// </summary>
		public bool FillMessage(MessageBase yMessageBase) {
			return this.CoreClientEnvironment.MessageManagerClient.FillMessageBase(_cultureLanguageName, yMessageBase);
		}

		public void SetCultureLanguageName(string yCultureLanguageName) {
			_cultureLanguageName = yCultureLanguageName;
		}

		/// <summary>
		/// Schließt die Seele und gibt sie dabei frei.
		/// </summary>
		public bool Exit() {
			// Returns false when either the main form or the subclass ShutDown cancelled. Only on
			// success are the environment closed and the parent state told to exit.
			bool yResult = true;
			CancelEventArgs yCancelEventArgs = new CancelEventArgs(false);
			DebugLog.WriteLine("CORECLIENTBASE.Exit: Rufe ShutDown auf.");
			InternShutDown(yCancelEventArgs);
			if (!yCancelEventArgs.Cancel) {
				DebugLog.WriteLine("CORECLIENTBASE.Exit:ShutDown aufgerufen, nicht gecancelt.");
				DebugLog.WriteLine("CORECLIENTBASE.Exit:Rufe CoreClientEnvironment.Close() auf.");
				this.CoreClientEnvironment.Close();
				DebugLog.WriteLine("CORECLIENTBASE.Exit:CoreClientEnvironment.Close() aufgerufen.");
				this.HandleExit();
			} else {
				yResult = false;
				DebugLog.WriteLine("CORECLIENTBASE.Exit:ShutDown aufgerufen, wurde jedoch gecancelt.");
			}
			return yResult;
		}

		/// <summary>
		/// Returns false before DoStart, when no thread exists yet.
		/// </summary>
		public bool IsRunning {
			get {
				// Running means neither unstarted nor stopped, so a thread that is, for example, also
				// a background thread still counts.
				return (_applicationRunningThread != null && (_applicationRunningThread.ThreadState & (System.Threading.ThreadState.Unstarted | System.Threading.ThreadState.Stopped | System.Threading.ThreadState.Aborted)) == 0);
			}
		}

		/// <summary>
		/// Joins in 100 ms slices and pumps the calling thread's messages between them, so that
		/// thread's windows stay responsive. It gives up silently after about 30 seconds and
		/// returns at once if the UI thread was never created.
		/// </summary>
		public void WaitForReadyExited() {
			if (_applicationRunningThread != null) {
				DateTime yStart = DateTime.Now;
				while (!_applicationRunningThread.Join(100)) {
					System.Windows.Forms.Application.DoEvents();
					if (DateTime.Now.Subtract(yStart).TotalSeconds > 30) {
						break;
					}
				}
			}
		}

		/// <summary>
		/// Null before the UI thread creates the form and again after its message loop ends.
		/// </summary>
		public Form MainForm {
			get {
				return _mainForm;
			}
		}

		[Serializable]
		public delegate void HandleExitDelegate();

		#endregion

		#region private Methoden...Subscription

		/// <summary>
		/// The kickout runs on a pool thread because it sleeps for the whole delay; the delivering
		/// caller returns at once. The subclass still receives the same arguments.
		/// </summary>
		public virtual void OnSubscriptionRaised(SubscriptionActivationArgs yActivationArgs) {
			KickOutSubscriptionArgs yKickoutSubscriptionArgs = KickOutSubscriptionArgs.ExtractFromSubscriptionArgs(yActivationArgs);
			if (yKickoutSubscriptionArgs != null) {
				ThreadPool.QueueUserWorkItem(HandleKickout, yKickoutSubscriptionArgs);
			}
			this.SubscriptionRaised(yActivationArgs);
		}

		/// <summary>
		/// Applies when the session matches or is Guid.Empty, and the mandant matches or is
		/// Guid.Empty. For example, an empty SessionID with MandantID X reaches every session whose
		/// MandantenInfo.ID is X. A blank message is replaced by the default text.
		/// </summary>
		private void HandleKickout(object yArgs) {
			KickOutSubscriptionArgs args = yArgs as KickOutSubscriptionArgs;
			if (args == null) { return; }
			if (args.SessionID == Guid.Empty || args.SessionID == this.ClientSessionId) {
				if (args.MandantID == Guid.Empty || ((this.MandantenInfo != null) && args.MandantID == this.MandantenInfo.ID)) {
					string yMSG = args.Message;
					if (yMSG.IsNullOrEmptyTrimmed()) {
						yMSG = "Ihre Sitzung wurde von einem Administrator beendet!\r\n" +
							   "Sie haben jetzt noch ein paar Sekunden Zeit, etwaige Änderungen zu speichern, bevor das Programm geschlossen wird!";
					}
					this.ShowKickOutMessage(yMSG, args.Delay);
					WaitAndDoKickout(args);
				}
			}
		}

		/// <summary>
		/// When a main form exists and the caller is on another thread, the form is shown
		/// synchronously through Invoke, so it runs on the main form's message loop. Limit is now
		/// plus the delay.
		/// </summary>
		public virtual void ShowKickOutMessage(string yMessage, TimeSpan yDelay) {
			KickOutForm kof = new KickOutForm();
			kof.Message = yMessage;
			kof.Limit = DateTime.Now.Add(yDelay);
			if (_mainForm != null && _mainForm.InvokeRequired) {
				_mainForm.Invoke(new MethodInvoker(kof.Show));
			} else {
				kof.Show();
			}
		}

		/// <summary>
		/// Blocks the pool thread for the delay before checking the flag. Setting PreventKickout
		/// during the wait cancels this kickout only, because the flag is reset to false. Otherwise
		/// PerformKickOut gets 30 seconds and Exit follows; Exit's result is ignored.
		/// </summary>
		private void WaitAndDoKickout(KickOutSubscriptionArgs yArgs) {
			Thread.Sleep(yArgs.Delay);
			if (!this.PreventKickout) {
				var yJob = JobWithTimeOut.StartJobWithTimeOut(false, TimeSpan.FromSeconds(30), new MethodInvoker(this.PerformKickOut), new object[] { });
				yJob.WaitForResult();
				this.Exit();
			} else {
				PreventKickout = false;
			}
		}

		/// <summary>
		/// Override point run just before the kickout's Exit, inside a job limited to 30 seconds.
		/// </summary>
		public virtual void PerformKickOut() {
			// nichts!
		}

		/// <summary>
		/// Packs the target session, mandant, message and delay into subscription args and
		/// broadcasts them. Receivers filter them in HandleKickout.
		/// </summary>
		public void SendKickoutSubscription(Guid ySessionID, Guid yMandantID, string yMessage, TimeSpan yDelay) {
			var arg = KickOutSubscriptionArgs.WriteToSubscriptionArgs(new KickOutSubscriptionArgs() {
				SessionID = ySessionID,
				MandantID = yMandantID,
				Message = yMessage,
				Delay = yDelay
			});
			this.PerformEventBroadCast(arg);
		}

		#endregion

		#region private Methoden...Starter

		private delegate void CloseMainFormDelegate(CancelEventArgs yCancelEventArgs);

		/// <summary>
		/// Records the FormClosingEventArgs raised while Close runs, so CloseMainForm can see
		/// whether a FormClosing handler cancelled. Dispose unhooks the handler, and the finalizer
		/// calls Dispose as a fallback.
		/// </summary>
		class FormCloseWatcher : IDisposable {
			public FormCloseWatcher(System.Windows.Forms.Form yForm) {
				_form =  yForm;
				_form.FormClosing += new FormClosingEventHandler(_form_FormClosing);
			}

			~FormCloseWatcher(){
				this.Dispose();
			}

			/// <summary>
			/// Keeps the last args. Null means no FormClosing was raised during Close, which the
			/// caller treats as not cancelled.
			/// </summary>
			void _form_FormClosing(object sender, FormClosingEventArgs e) {
				_closingArgs = e;
			}

			private FormClosingEventArgs _closingArgs;

			public FormClosingEventArgs ClosingArgs {
				get {
					return _closingArgs;
				}
			}

			private Form _form;

			#region IDisposable Member

			public void Dispose() {
				try {
					if (_form !=  null) {
						_form.FormClosing -= new FormClosingEventHandler(_form_FormClosing);
					}
				} catch {
				}
				_form = null;
			}

			#endregion
		}

		/// <summary>
		/// Off the form's thread, the method re-invokes itself synchronously there with the same
		/// args object, so the Cancel value it sets is visible to the original caller.
		/// </summary>
		private void CloseMainForm(CancelEventArgs yCancelEventArgs) {
			if (_mainForm != null && _mainForm.IsHandleCreated && _mainForm.InvokeRequired) {
				_mainForm.Invoke(new CloseMainFormDelegate(this.CloseMainForm), new object[] { yCancelEventArgs });
			} else {
				bool yCancel = false;
				// Without a main form, Cancel is left as passed in, so the shutdown goes on.
				if (_mainForm != null) {
					try {
						// The watcher is attached only around Close, so only the FormClosing
						// raised by this call is recorded.
						using (FormCloseWatcher yFCW = new FormCloseWatcher(_mainForm)) {
						_mainForm.Close();
						yCancel = yFCW.ClosingArgs != null && yFCW.ClosingArgs.Cancel;
						}
					} catch (Exception ex) {
						DebugLog.WriteLine("CORECLIENTBASE: Fehler beim Schließen des MainForms:\r\n" + new ExceptionInfo(ex));
					}
					int yCounter = 0;
					// Each round waits up to 100 ms and pumps messages. It stops when the closed
					// event is set, or after the 21st failed wait because the counter then exceeds
					// 20.
					while (!yCancel && !_mainFormClosedEvent.WaitOne(100, false)) {
						yCounter++;
						try {
							System.Windows.Forms.Application.DoEvents();
						} catch (Exception ex) {
							DebugLog.WriteLine("CORECLIENTBASE: Fehler bei Application.DoEvents während Warten auf Beendigung des MainForm-Threads:\r\n" + new ExceptionInfo(ex));
						}
						if (yCounter > 20) {
							break;
						}
					}
					// One final 100 ms check. If the loop ended still unset, Cancel is forced true
					// and Exit stops before closing the environment.
					if (!yCancel && !_mainFormClosedEvent.WaitOne(100, false)) {
						DebugLog.WriteLine("CORECLIENTBASE.ShutDown: Das MainForm wurde nicht nach 2 Sekunden beendet, daher wird hier CANCEL=True gesetzt.");
						yCancelEventArgs.Cancel = true;
						return;
					}
					yCancelEventArgs.Cancel = yCancel;
					// Integer arithmetic: after 15 rounds, 15 * 100 / 1000 logs 1 second.
					DebugLog.WriteLine("CORECLIENTBASE.ShutDown: Das MainForm wurde nach " + (yCounter * 100 / 1000) + " Sekunden beendet, daher wird hier CANCEL NICHT gesetzt.");
				}
			}
		}

		/// <summary>
		/// Writes this client's session, mandant, application, process, user and display name into
		/// the running file's stream. It also writes the IPC channel URLs and one service URL per
		/// channel for IE2KDEService. Nothing is written when there is no stream.
		/// </summary>
		internal void RefreshRunningFileInfo(ExceptionListener yListener = null) {
			ExceptionListener yExceptionListener = new ExceptionListener("RefreshRunningFileInfo");
			try {
				if (_runningFile.FileStream != null) {
					var yInfos = new CoreClientRemotingInfos();
					yInfos.SessionID = this.ClientSessionId;
					yInfos.MandantID = this.MandantenInfo != null ? this.MandantenInfo.ID : Guid.Empty;
					yInfos.ApplicationID = this.ApplicationInfo != null ? this.ApplicationInfo.ID : Guid.Empty;
					try {
						// A failed process query is swallowed, so the rest of the info is still
						// saved.
						yInfos.ProcessId = System.Diagnostics.Process.GetCurrentProcess().Id;
					} catch {
					}
					yInfos.UserID = this.UserInfo != null ? this.UserInfo.ID : Guid.Empty;
					yInfos.UserName = this.UserInfo?.Name ?? "";
					StringBuilder sbAnzeigetext = new StringBuilder();
					sbAnzeigetext.Append(this.MandantenInfo?.Name ?? "<unbekannt>");
					yInfos.DisplayName = sbAnzeigetext.ToString();
					// Compares the lowercased URL against "ipc", so only IPC channels are listed,
					// in any letter case, and TCP channels are left out.
					var yURLs = RemotingUtilities.GetCurrentlyRegisteredChannelsUrls().Where(u => u.ToLowerInvariant().StartsWith("ipc")).ToArray();
					foreach (var yURL in yURLs) {
						yInfos.ChannelURLs.Add(yURL);
					}
					try {
						var yInfo = new CoreClientRemotingServiceInfo();
						var t = typeof(IE2KDEService);
						yInfo.ServiceTypeFullName = t.FullName;
						yInfo.ServiceTypeAssembylName = t.Assembly.GetName().Name;
						foreach (var u in yURLs) {
							// Combines the channel URL with the marshalled service's ObjRef URI
							// through PELMETRAAppend and "/".
							var yURL = u.PELMETRAAppend(_deServiceObjRef.URI, "/");
							yInfo.ServiceURLs.Add(yURL);
						}
						yInfos.Services.Add(yInfo);
					} catch {
					}
					yInfos.SaveTo(_runningFile.FileStream);
				}
			} catch (Exception ex) {
				yExceptionListener.AddExceptionInfo(new ExceptionInfo(ex));
			} finally {
				yExceptionListener.WriteToRemoteSubListenerIfHasExceptions(yListener, true);
			}
		}

		/// <summary>
		/// Closes the main form on a job limited to 30 seconds and waits for it. Only when that was
		/// not cancelled do the global shutdown and the subclass ShutDown run, and plug-ins are
		/// disposed only if Cancel is still false afterwards.
		/// </summary>
		private void InternShutDown(CancelEventArgs yCancelEventArgs) {
			var yJob = JobWithTimeOut.StartJobWithTimeOut(false, TimeSpan.FromSeconds(30), new CloseMainFormDelegate(this.CloseMainForm), new object[] { yCancelEventArgs });
			yJob.WaitForResult();
			if (!yCancelEventArgs.Cancel) {
				CALNETECRunMode.PeformShutdown();
				try {
					ShutDown(yCancelEventArgs);
				} catch (Exception ex) {
					DebugLog.WriteLine("CORECLIENTBASE.ShutDown: Fehler beim ShutDown des Clients:\r\n{0}", new ExceptionInfo(ex));
				}
			}
			if (!yCancelEventArgs.Cancel) {
				DisposeAutoInstancePlugins();
			}
		}

		/// <summary>
		/// Copies the list and clears it before disposing, so the list ends up empty even if a
		/// Dispose throws, and a second call finds nothing. Plug-ins that are not IDisposable are
		/// simply dropped.
		/// </summary>
		private void DisposeAutoInstancePlugins() {
			object[] yPlugIns = _autoInstancePlugIns.ToArray();
			_autoInstancePlugIns.Clear();
			foreach (object yPlugIn in yPlugIns) {
				IDisposable yDisposablePlugin = yPlugIn as IDisposable;
				if (yDisposablePlugin != null) {
					try {
						yDisposablePlugin.Dispose();
					} catch {
						// ist schon so vorgesehen
					}
				}
			} // foreach
		}

		#endregion

		/// <summary>
		/// Both overloads pass straight through to the environment's subscription names, so they
		/// need Connect to have run.
		/// </summary>
		protected void PerformEventBroadCast(string yEventName) {
			this.CoreClientEnvironment.ConnectionParameters.SubscriptionNames.PerformSubscriptionEventBroadCast(yEventName);
		}

		protected void PerformEventBroadCast(SubscriptionActivationArgs yArgs) {
			this.CoreClientEnvironment.ConnectionParameters.SubscriptionNames.PerformSubscriptionEventBroadCast(yArgs);
		}

		#region IClientInfosProvider

		/// <summary>
		/// The null-conditional chain returns Guid.Empty before Connect instead of throwing. The
		/// sibling properties below throw a NullReferenceException on any missing link.
		/// </summary>
		public Guid ClientSessionId {
			get {
				return this.CoreClientEnvironment?.ConnectionParameters?.ClientInfosProvider?.ClientSessionId ?? Guid.Empty;
			}
		}

		public CALNETEC.Common.Infos.ApplicationInfo ApplicationInfo {
			get {
				return this.CoreClientEnvironment.ConnectionParameters.ClientInfosProvider.ApplicationInfo;
			}
		}

		public MandantenInfo MandantenInfo {
			get {
				return this.CoreClientEnvironment.ConnectionParameters.ClientInfosProvider.MandantenInfo;
			}
		}

		public MandantPresentationInfo PresentationInfo {
			get {
				return this.CoreClientEnvironment.ConnectionParameters.ClientInfosProvider.PresentationInfo;
			}
		}

		public User UserInfo {
			get {
				return this.CoreClientEnvironment.ConnectionParameters.ClientInfosProvider.UserInfo;
			}
		}

		/// <summary>
		/// Guid.Empty when no user is set, but it still throws if the environment is missing,
		/// because UserInfo is not null-guarded.
		/// </summary>
		public Guid UserId {
			get {
				return this.UserInfo != null ? this.UserInfo.ID : Guid.Empty;
			}
		}

		public WorkstationInfo WorkstationInfo {
			get {
				return this.CoreClientEnvironment.ConnectionParameters.ClientInfosProvider.WorkstationInfo;
			}
		}

		public string LanguageCulture {
			get {
				return this.CoreClientEnvironment.ConnectionParameters.ClientInfosProvider.LanguageCulture;
			}
		}

		/// <summary>
		/// Cached after the first non-null read, so later license changes at the provider are not
		/// seen. A null result is not cached and is fetched again on the next read.
		/// </summary>
		public LizenzItem[] LizenzItems {
			get {
				if (_lizenzItems == null) {
					_lizenzItems = this.CoreClientEnvironment.ConnectionParameters.ClientInfosProvider.LizenzItems;
				}
				return _lizenzItems;
			}
		}

		/// <summary>
		/// A linear scan of the cached items by ID.
		/// </summary>
		public bool HasLizenz(Guid yLizenzItemID) {
			foreach (LizenzItem yLizenzItem in this.LizenzItems) {
				if (yLizenzItem.ID == yLizenzItemID) {
					return true;
				}
			}
			return false;
		}

		public Url ConnectedCoreAdminLoginServiceUrl {
			get {
				return this.CoreClientEnvironment.ConnectionParameters.ClientInfosProvider.ConnectedCoreAdminLoginServiceUrl;
			}
		}

		/// <summary>
		/// Each call builds a fresh channel name from a new Guid, so repeated calls add channels
		/// instead of clashing on the name. The IP mode is fixed to IPv4.
		/// </summary>
		public void InitializeTCPRemotingEnvironment(int yMinPortNr, int yMaxPortNr, bool yUseHostNames, string yBindTo, SocketCachePolicy ySocketCachePolicy, int ySocketCacheTimeoutSeconds, CALNETEC.Common.Net.RemotingEncryptionLevel ySecurityLevel) {
			RemotingUtilities.RegisterBiDirectionalBinaryTcpChannel("Channel" + Guid.NewGuid().ToString(), yMinPortNr, yMaxPortNr, yUseHostNames, yBindTo, ySocketCachePolicy, ySocketCacheTimeoutSeconds, ySecurityLevel, RemotingUtilitiesIPVersionMode.IPv4);
		}

		/// <summary>
		/// Returns one past the highest counter used so far; for example, 3 in use returns 4.
		/// </summary>
		public int InitializeIPCRemotingEnvironment(int yMinCounterNr, int yMaxCounterNr) {
			RemotingUtilities.RegisterBiDirectionalBinaryIpcChannel(yMinCounterNr, yMaxCounterNr);
			return RemotingUtilities.MaxUsedCounterNr + 1;
		}

		public Guid InstanceId {
			get {
				return _instanceId;
			}
		}

		/// <summary>
		/// Becomes true in DoStart and is never reset by this class.
		/// </summary>
		public bool Started {
			get {
				return _started; 
			}
		}

		/// <summary>
		/// Reached only from Exit, after the environment was closed.
		/// </summary>
		private void HandleExit() {
			DebugLog.WriteLine("Rufe ParentState.HandleExit auf.");
			_parentState.HandleExit();
			DebugLog.WriteLine("ParentState.HandleExit aufgerufen.");
		}

		#endregion

		#region ISubscriptionsAndNames

		public ISubscriptionsAndNames SubscriptionAndNames {
			get {
				return this.CoreClientEnvironment.ConnectionParameters.SubscriptionNames;
			}
		}

		/// <summary>
		/// Attached on the UI thread before Application.Run. With a handler present, WinForms
		/// passes unhandled UI-thread exceptions here instead of showing its own dialog, and they
		/// are only logged.
		/// </summary>
		private void Application_ThreadException(object sender, System.Threading.ThreadExceptionEventArgs e) {
			DebugLog.WriteLine(_logChannelThreadException, "ThreadException: {0}", new ExceptionInfo(e.Exception));
		}

		#endregion

		#region ILockManagerProvider Member

		/// <summary>
		/// Reads the field directly, so it throws before Connect.
		/// </summary>
		public ILockManager LockManager {
			get {
				return this._environment.LockManager;
			}
		}

		#endregion

		#region ILockSessionManagerProvider Member

		public ILockSessionManager LockSessionManager {
			get {
				return this._environment.LockSessionManager;
			}
		}

		#endregion

		/// <summary>
		/// Returns a copy, so callers can iterate it while DisposeAutoInstancePlugins clears the
		/// list.
		/// </summary>
		public object[] AutoInstancePlugIns {
			get {
				return _autoInstancePlugIns.ToArray();
			}
		}

		/// <summary>
		/// The environment calls this when it needs connection parameters; they come from the
		/// parent state.
		/// </summary>
		public ClientConnectionParameters _environment_RequestForClientConnectionParameters() {
			return this.GetConnectionParameters();
		}

		/// <summary>
		/// Returns null both when the manager returns no session and when the call throws; both
		/// cases are logged.
		/// </summary>
		public LockSession StartLockSession(string yName) {
			LockSession yResultLockSession = null;
			try {
				yResultLockSession = this.LockSessionManager.StartNewLockSession(this.ClientSessionId, yName);
				if (yResultLockSession != null) {
					DebugLog.WriteLine("Es wurde eine LockSession für {0} gestartet, ID: {1}", yName, yResultLockSession.LockSessionId);
				} else {
					DebugLog.WriteLine("Es konnte keine LockSession für {0} gestartet werden !!!", yName);
				}
			} catch (Exception ex) {
				DebugLog.WriteLine("Fehler beim Starten einer LockSession für {0}:\r\n{1}", yName, new ExceptionInfo(ex));
			}
			return yResultLockSession;
		}

		/// <summary>
		/// The result is only logged; callers get no feedback.
		/// </summary>
		public void CloseLockSession(LockSession yLockSession) {
			try {
				if (this.LockSessionManager.CloseLockSession(yLockSession.LockSessionId)) {
					DebugLog.WriteLine("Die Locksession für {0} mit der ID {1} wurde geschlossen.", yLockSession.LockSessionName, yLockSession.LockSessionId);
				} else {
					DebugLog.WriteLine("Die Locksession für {0} mit der ID {1} konnte nicht geschlossen werden !!!", yLockSession.LockSessionName, yLockSession.LockSessionId);
				}
			} catch (Exception ex) {
				DebugLog.WriteLine("Die Locksession für {0} mit der ID {1} konnte nicht geschlossen werden, Fehler:\r\n{2}", yLockSession.LockSessionName, yLockSession.LockSessionId, new ExceptionInfo(ex));
			}
		}

		/// <summary>
		/// The item name travels as TableName. A lock refused by the manager returns null, and any
		/// errors the manager reported into the listener are logged.
		/// </summary>
		public LockTicket ReserveSharedLock(LockSession yLockSession, System.Guid yItemID, string yItemName) {
			LockTicket yResultTicket = null;
			ExceptionListener yExceptionListener = new ExceptionListener("ReserveSharedLock");
			try {
				SharedLockRequest yRequest = new SharedLockRequest(yItemID, yLockSession.LockSessionId);
				yRequest.TableName = yItemName;
				SharedLockResult yResult = this.LockManager.ReserveSharedLock(yRequest, yExceptionListener);
				if (yResult.LockOK) {
					yResultTicket = yResult.Ticket;
					DebugLog.WriteLine("SharedLock für {0}[{1}] reserviert, LockID:{2}", yItemID, yItemName, yResult.Ticket.ID);
				} else {
					DebugLog.WriteLine("Konnte keinen SharedLock für {0}[{1}] reservieren!!!", yItemID, yItemName);
					// Logs the errors the manager collected for the refused request.
					if (yExceptionListener.HasCatchedExceptions) { DebugLog.WriteLine("Fehler:\r\n" + yExceptionListener); }
					yResultTicket = null;
				}
			} catch (Exception ex) {
				DebugLog.WriteLine("Fehler beim Reservieren des SharedLocks für Locksession {0} mit ID {1}:\r\n{2}", yLockSession.LockSessionName, yLockSession.LockSessionId, new ExceptionInfo(ex));
			}
			return yResultTicket;
		} // ReserveSharedLock

		/// <summary>
		/// The request is built from the shared ticket's ID, so the shared lock from
		/// ReserveSharedLock must be taken first. It returns null when the lock is refused or the
		/// call throws.
		/// </summary>
		public LockTicket ReserveExclusiveLock(LockSession yLockSession, LockTicket ySharedLockTicket, System.Guid yItemID, string yItemName) {
			LockTicket yResultTicket = null;
			ExceptionListener yExceptionListener = new ExceptionListener("ReserveExclusiveLock");
			try {
				ExclusiveLockRequest yRequest = new ExclusiveLockRequest(yItemID, ySharedLockTicket.ID, yLockSession.LockSessionId);
				yRequest.TableName = yItemName;
				ExclusiveLockResult yResult = this.LockManager.ReserveExclusiveLock(yRequest, yExceptionListener);
				if (yResult.LockOK) {
					yResultTicket = yResult.Ticket;
					DebugLog.WriteLine("ExclusiveLock für {0}[{1}] reserviert, LockID:{2}", yItemID, yItemName, yResult.Ticket.ID);
				} else {
					DebugLog.WriteLine("Konnte keinen ExclusiveLock für {0}[{1}] reservieren!!!", yItemID, yItemName);
					yResultTicket = null;
				}
			} catch (Exception ex) {
				DebugLog.WriteLine("Fehler beim Reservieren des ExclusiveLocks für Locksession {0} mit ID {1}:\r\n{2}", yLockSession.LockSessionName, yLockSession.LockSessionId, new ExceptionInfo(ex));
			}
			return yResultTicket;
		} // ReserveExclusiveLock

		/// <summary>
		/// Returns false both when the manager refuses and when the call throws.
		/// </summary>
		public bool ReleaseSharedLock(LockTicket ySharedLockTicket) {
			bool yResult = false;
			try {
				yResult = this.LockManager.ReleaseSharedLock(ySharedLockTicket);
				if (yResult) {
					DebugLog.WriteLine("Der SharedLock {0}[{1}] konnte aufgehoben werden.", ySharedLockTicket.TableName, ySharedLockTicket.ID);
				} else {
					DebugLog.WriteLine("Der SharedLock {0}[{1}] konnte NICHT aufgehoben werden!!!", ySharedLockTicket.TableName, ySharedLockTicket.ID);
				}
			} catch (Exception ex) {
				DebugLog.WriteLine("Fehler beim Releasen des SharedLocks {0}:\r\n{1}", ySharedLockTicket.ID, new ExceptionInfo(ex));
			}
			return yResult;
		} // ReleaseSharedLock

		/// <summary>
		/// Same contract as ReleaseSharedLock, for exclusive tickets.
		/// </summary>
		public bool ReleaseExclusiveLock(LockTicket yExclusiveLockTicket) {
			bool yResult = false;
			try {
				yResult = this.LockManager.ReleaseExclusiveLock(yExclusiveLockTicket);
				if (yResult) {
					DebugLog.WriteLine("Der ExclusiveLock {0}[{1}] konnte aufgehoben werden.", yExclusiveLockTicket.TableName, yExclusiveLockTicket.ID);
				} else {
					DebugLog.WriteLine("Der ExclusiveLock {0}[{1}] konnte NICHT aufgehoben werden!!!", yExclusiveLockTicket.TableName, yExclusiveLockTicket.ID);
				}
			} catch (Exception ex) {
				DebugLog.WriteLine("Fehler beim Releasen des ExclusiveLocks {0}:\r\n{1}", yExclusiveLockTicket.ID, new ExceptionInfo(ex));
			}
			return yResult;
		} // ReleaseExclusiveLock

		#region private Methoden...ClientInfos

		/// <summary>
		/// Writes a single info entry to the "OSInfo" log, with host, OS, the signed-in user and
		/// domain, and the runtime version. The source name is the platform plus the OS version.
		/// Failures are only logged, so DoStart goes on.
		/// </summary>
		private void WriteOSInfoEventEntry() {
			try {
				string xEventLogName = "OSInfo";
				CAEventSourceType xCAEventSourceType = CAEventSourceType.CoreClient;
				string EventSourceName = string.Format("{0} {1}", System.Environment.OSVersion.Platform, System.Environment.OSVersion.Version.ToString());
				DateTime yWriteTime = DateTime.Now;
				Guid yReferenceID = Guid.Empty;
				CAEventType yType = CAEventType.Info;
				string yMachineName = System.Environment.MachineName;
				CALNETEC.Environment.Data.Admin.EventLog.CAEventLog.WriteEntry(string.Format("HostName: {0}\r\nOS: {1} {2}\r\nAngemeldet: {3}@{4}\r\n.NET Runtime: {5}", System.Environment.MachineName, System.Environment.OSVersion.Platform, System.Environment.OSVersion.Version.ToString(), System.Environment.UserName, System.Environment.UserDomainName, System.Environment.Version), yType, EventSourceName, xCAEventSourceType, xEventLogName, Guid.Empty, "", Guid.Empty, yMachineName, yReferenceID);
			} catch (Exception ex) {
				DebugLog.WriteLine("Fehler:\r\n{0}", new ExceptionInfo(ex));
			}
		}

		/// <summary>
		/// Creates the thread only once. WinForms needs STA. Each wait round is a 50 ms wait plus a
		/// 50 ms sleep, so the caller blocks until the form is initialized or for about 30 seconds.
		/// </summary>
		private void RunMainFormApplicationThread() {
			if (_applicationRunningThread == null) {
				_applicationRunningThread = new EngineThread(new ThreadStart(this.WorkerProcessRunMainFormApplicationThread));
				_applicationRunningThread.SetApartmentState(System.Threading.ApartmentState.STA);
				_applicationRunningThread.Name = "ClientApplicationRunningThread";
				_applicationRunningThread.Start();
				DateTime yStart = DateTime.Now;
				while (!_mainFormInitializedEvent.WaitOne(50, false)) {
					Thread.Sleep(50);
					if (DateTime.Now.Subtract(yStart).TotalSeconds > 30) {
						break;
					}
				}
			}
		}

		/// <summary>
		/// The session call context is set again here because call context data belongs to the
		/// thread; the UI thread does not see what DoStart set on its own thread.
		/// </summary>
		void WorkerProcessRunMainFormApplicationThread() {
			SessionCallContext.SetClientSessionID(this.ClientSessionId, UserId);
			SessionCallContext.Ensure();
			if (_mainForm != null) {
				try {
					_mainForm.Close();
					_mainForm.Dispose();
				} catch {
				}
				_mainForm = null;
			}
			CALNETECRunMode.Active = true;
			try {
				_mainForm = InitializeMainForm();
			} catch (Exception ex) {
				DebugLog.WriteLine("CORECLIENTBASE: Fehler in " + this.GetType() + "+InitializeMainForm:\r\n" + new ExceptionInfo(ex));
			}
			// Signalled even when creation failed or returned null, so
			// RunMainFormApplicationThread stops waiting at once.
			_mainFormInitializedEvent.Set();
			if (_mainForm != null) {
				try {
		            MandantPresentationInfo yPresentationInfo = this.PresentationInfo;
		            if (yPresentationInfo != null) {
						string yPrefix = yPresentationInfo.Prefix;
					
		                // The prefix is added only when the title does not already contain it. For
		                // example, prefix "ABC" and title "Main" give "ABC Main", while "ABC Main"
		                // stays unchanged.
		                if (!yPrefix.IsNullOrEmptyTrimmed()) {						
							if (_mainForm.Text.IndexOf(yPrefix) < 0) {
								string yMFT = string.Format("{0} {1}", yPrefix.Trim(), _mainForm.Text);
								_mainForm.Text = yMFT;
								TellParentStateMainFormTitle(yMFT);								
							}
						}
		            }
				} catch {
				}
				try {
                    Application.ThreadException += Application_ThreadException;
					// The event is manual-reset, so it is reset before the loop starts; otherwise
					// CloseMainForm would see an earlier set and think the form had closed.
					_mainFormClosedEvent.Reset();
                    // Forwards every title change to the parent state while the loop runs; the
                    // handler is detached in the finally block.
                    _mainForm.TextChanged += _mainForm_TextChanged;
                    try {
                        Application.Run(_mainForm);
                    }
                    finally {
                        try {
                            _mainForm.TextChanged -= _mainForm_TextChanged;
                        } catch {
                        }
                    }
					_mainForm = null;
				} catch (Exception ex) {
					DebugLog.WriteLine("CORECLIENTBASE: Fehler bei Application.Run:\r\n" + new ExceptionInfo(ex));
				}
				// Set after the loop ends, whether normally or by an exception, and before Exit is
				// called from this thread.
				_mainFormClosedEvent.Set();
				try {
					this.Exit();
				} catch (Exception ex) {
					DebugLog.WriteLine("CORECLIENTBASE: Fehler bei Application.Exit:\r\n" + new ExceptionInfo(ex));
				}
			} else {
				// Without a form the client ends at once: the closed event is set so waiters
				// return, then Exit runs.
				DebugLog.WriteLine("Kein MainForm bekommen, beende jetzt diesen Client.");
				_mainFormClosedEvent.Set();
				try {
					this.Exit();
				} catch (Exception ex) {
					DebugLog.WriteLine("CORECLIENTBASE: Fehler bei Application.Exit:\r\n" + new ExceptionInfo(ex));
				}
			}
		}

        /// <summary>
        /// Errors are swallowed so a title change can never break the UI thread.
        /// </summary>
        private void _mainForm_TextChanged(object sender, EventArgs e) {
            try {
                if (_mainForm != null) {                    
                    TellParentStateMainFormTitle(_mainForm.Text);
                }
            } catch {
            }
        }

        /// <summary>
        /// Does nothing when there is no parent state; errors are ignored.
        /// </summary>
        private void TellParentStateMainFormTitle(string yMFT) {
            try {
                if (_parentState != null) {
                    _parentState.SetMainFormTitle(yMFT);
                }
            } catch {
            }
        }

		/// <summary>
		/// The AssemblyResolve handler is attached once per instance, while
		/// LinkHandleUnhandledExceptions is called on every call.
		/// </summary>
		private void EnsureAssemblyResolver() {
			if (!_assemblyResolverLinked) {
				_assemblyResolverLinked = true;
				AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(CurrentDomain_AssemblyResolve);
			}
			AssemblyResolveHelper.LinkHandleUnhandledExceptions();
		}

		/// <summary>
		/// Names of assemblies currently being resolved, used to stop recursive resolution of the
		/// same name.
		/// </summary>
		Hashtable _htResolveStack = new Hashtable();

		/// <summary>
		/// The lock is held across resolution. Monitor is reentrant, so a nested request on the
		/// same thread reaches the check. For example, if resolving "X" triggers another request
		/// for "X", the inner call finds the key and returns null instead of recursing.
		/// </summary>
		private Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args) {
			lock (_htResolveStack.SyncRoot) {
				if (_htResolveStack.ContainsKey(args.Name)) {
					return null;
				}
				_htResolveStack[args.Name] = null;
				try {
				return AssemblyResolveHelper.ResolveAssemblyWithAIP(args.Name, AssemblyResolveMode.BinaryFile, this.GetConnectionParameters().AssemblyImageProvider);
				} finally {
					_htResolveStack.Remove(args.Name);
				}
			}
		}
		#endregion

		#region IClientPluginProvider Member

		public PlugInDefinitionAttribute[] GetRegisteredClientPlugIns(string yRequestedType) {
			return this.CoreClientEnvironment.GetRegisteredClientPlugIns(yRequestedType);
		}

		#endregion

		#region ICAEventLogWriterProvider Member

		/// <summary>
		/// Created on first access from the current user and workstation, both of which are
		/// dereferenced. The log line records whether either is null. Later changes of user are not
		/// reflected.
		/// </summary>
		public ICAEventLogWriter EventLogWriter {
			get {
				if (_eventLogWriter == null) {
					DebugLog.WriteLine("Hole neuen EventLogWriter, UserInfo==null=={0}, WorkStationInfo==null=={1}", UserInfo == null, WorkstationInfo == null);
					_eventLogWriter = new CAEventLogWriter(this.ClientName, CAEventSourceType.CoreClient, UserInfo.ID, UserInfo.Name, WorkstationInfo.ID, WorkstationInfo.Name, this.ClientSessionId);
				}
				return _eventLogWriter;
			}
		}

		#endregion

		#region ILizenzedClientProvider Member

		public bool HasLizenz(Guid yMandantID, Guid yLizenzItemID) {
			return this.CoreClientEnvironment.ConnectionParameters.ClientInfosProvider.HasLizenz(yMandantID, yLizenzItemID);
		}

		#endregion

		#region Batch

		/// <summary>
		/// Cached once non-null and logged on every read.
		/// </summary>
		public string BatchFileName {
			get {
				if (_batchFileName == null) {
					_batchFileName = this.CoreClientEnvironment.ConnectionParameters.ClientInfosProvider.BatchFileName;
				}
				DebugLog.WriteLine("BatchFileName ermittelt:{0}", _batchFileName);
				return _batchFileName;
			}
		}

		public Guid OrganizationalUnitID {
			get {
				return _environment.OrganizationalUnitID;
			}
			set {
				_environment.OrganizationalUnitID = value;
			}
		}

        /// <summary>
        /// Looks up this client's entry by ClientName in the login batch file; cached once
        /// non-null.
        /// </summary>
        public CoreClientBatch Batch {
            get {
                if (_batch == null) {
                    _batch = LoginBatchFile.CoreClientBatches[this.ClientName];
                }
                return _batch;
            }
        }

		/// <summary>
		/// Created once. Loading is skipped when the name is "", and a load error is logged,
		/// leaving an unloaded instance that is still returned.
		/// </summary>
		public LoginBatchFile LoginBatchFile {
			get {
				if (_loginBatchFile == null) {
					_loginBatchFile = new LoginBatchFile();
					try {
						if (BatchFileName != "") {
							_loginBatchFile.Load(BatchFileName);
						}
					} catch (Exception ex) {
						DebugLog.WriteLine("Fehler beim Laden des Login-Batches:\r\n{0}", new ExceptionInfo(ex));
					}
				}
				return _loginBatchFile;
			}
		}

		/// <summary>
		/// False only for a valid batch file that is not interactive; an invalid file or an
		/// interactive one gives true.
		/// </summary>
		public bool RunInteractive {
			get {
				bool yResult = true;
#pragma warning disable
				yResult = !LoginBatchFile.IsValid || LoginBatchFile.Interactive;
#pragma warning restore
				return yResult;
			}
		}

		#endregion

		/// <summary>
		/// Cleared again by WaitAndDoKickout after it has vetoed one kickout.
		/// </summary>
		public bool PreventKickout {
			get {
				return _preventKickout;
			}
			set {
				_preventKickout = value;
			}
		}

		/// <summary>
		/// Off the UI thread, it re-posts itself with BeginInvoke and returns without waiting. A
		/// minimized window is maximized, not restored to its earlier size. Errors are ignored.
		/// </summary>
		public void BringToFront() {
			try {
				if (_mainForm != null && _mainForm.IsHandleCreated && _mainForm.InvokeRequired) {
					_mainForm.BeginInvoke(new MethodInvoker(BringToFront));
				} else {
					if (_mainForm != null) {
						if (_mainForm.WindowState == FormWindowState.Minimized) {
							_mainForm.WindowState = FormWindowState.Maximized;
						}
						_mainForm.BringToFront();
						_mainForm.Activate();
					}
				}
			} catch {
			}
		}

		#region JSON

		/// <summary>
		/// Default: this client takes no JSON files; override it together with CanHandleJSONFile.
		/// </summary>
		public virtual bool CanHandleJSONFiles() {
			return false;
		}

		/// <summary>
		/// Gibt dann und nur dann True zurück, wenn der Client explizit die Behandlung des übergebenen FileProxy
		/// anbietet!
		/// Falls CanHandleJSONFiles false zurückgibt, muss diese Methode auch false zurückgeben!
		/// </summary>
		public virtual bool CanHandleJSONFile(CALNETEC.Common.BelbeDorJSON.JSONFileProxy yFileProxy) {
			return false;
		}

		/// <summary>
		/// The default does nothing.
		/// </summary>
		public virtual void StartHandleJSONFile(CALNETEC.Common.BelbeDorJSON.JSONFileProxy yFileProxy) {
		}

		#endregion

		public virtual string GetFurtherDescription() {
			return "";
		}

		/// <summary>
		/// Saves the main form's icon into a memory stream and returns the bytes. It returns null
		/// when there is no form or icon, or when saving fails.
		/// </summary>
		public virtual byte[] GetMainFormIcon() {
			byte[] yResult = null;
			try {
				var yForm = this.MainForm;
				if (yForm != null && yForm.Icon != null) {
					using (MemoryStream ms = new MemoryStream()) {
						yForm.Icon.Save(ms);
						yResult = ms.ToArray();
					}
				}
			} catch {
			}
			return yResult;
		}

	}
}
