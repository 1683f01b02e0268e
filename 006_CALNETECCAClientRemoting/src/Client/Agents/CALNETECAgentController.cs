/*
 * Hosts client agents inside this process and publishes the controller itself over an IPC channel
 * whose port name is unique per machine, user and terminal session. InitializeIPCRemoting
 * registers that channel and marshals the instance. InitializeConnectionToCoreAdmin registers a
 * bidirectional TCP channel and stores the login service URL. LoadAgent needs that URL, because it
 * uses the login proxy to fetch and place the agent's assemblies before creating the agent by
 * reflection and adding its status control to the parent form. Dispose removes the status controls
 * first, then disposes the agents and closes the form.
 */
#region Using-Direktiven

using System;
using System.Collections;
using System.ComponentModel;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Runtime.Remoting.Lifetime;
using CALNETEC.Common;
using System.Reflection;
using System.IO;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters;
using CALNETEC.Common.Exceptions;
using CALNETEC.Common.Net;
using CALNETEC.Common.MachineManagement;
using CALNETEC.CAClient.Remoting.Delivery;
using CALNETEC.FileDelivery.Remoting;
using CALNETEC.CAClient.Remoting.Login;

#endregion

namespace CALNETEC.CAClient.Remoting.Client.Agents
{
	[Serializable]
	public class CALNETECAgentController : CALNETEC.Common.MarshalByRefWithLifetimeManagement
	{
        public static DebugLog.LogChannel _logChannel = DebugLog.LogChannel.GetLogChannel("CALNETECAgentController");

		#region Ressourcen

		#region Konstanten


		#region CALNETECAgentControllerUri

		/// <summary>
		/// URI under which InitializeIPCRemoting marshals the controller; InitializeChannels builds
		/// _ipcUrls from it.
		/// </summary>
		public const string CALNETECAgentControllerUri = "CALNETECAgentController";

		/// <summary>
		/// Machine PC1, user user1 and session 2 give the pipe name PC1_user1_2, so each user
		/// session on a terminal server gets its own channel.
		/// </summary>
		public string DefaultAgentControllerIPCChannelPortName
		{
			get
			{
				return string.Format(
					"{0}_{1}_{2}",
					System.Environment.MachineName,
					System.Environment.UserName,
					TerminalServices.SessionNumber);
			}
		}


		#endregion


		#endregion

		#endregion

		#region Members für Events

		private EventHandlerList _events = new EventHandlerList();

		protected EventHandlerList Events
		{
			get { return _events; }
		}

		#endregion

		#region Member

		private IAgentControllerParentForm _parentForm;
		/// <summary>
		/// Stays empty until InitializeConnectionToCoreAdmin sets it, so proxy creation before that
		/// call has no address.
		/// </summary>
		private string _loginRemoteServiceURL = "";
		private ILoginManager _loginServiceProxy;
		private string[] _ipcUrls = new string[0];
		private List<ClientAgentBase> _listAgents = new List<ClientAgentBase>();
		/// <summary>
		/// Holds entries only for agents whose CreateStatusControl returned a non-null control
		/// while a parent form was set.
		/// </summary>
		private Dictionary<ClientAgentBase, AgentStatusControl> _dictStatusControls = new Dictionary<ClientAgentBase, AgentStatusControl>();

		private string _runningDirectory = "";

		#endregion

		#region Properties

		public IAgentControllerParentForm ParentForm
		{
			set { _parentForm = value; }
			get { return _parentForm; }
		}


		/// <summary>
		/// Every read costs at least one remote CheckConnection call. A null or failing cached
		/// proxy is replaced by a new one from Activator.GetObject. The result can still be
		/// unchecked or null: if GetObject throws and nothing is cached, null is returned.
		/// </summary>
		public CALNETEC.CAClient.Remoting.Login.ILoginManager LoginServiceProxy
		{
			get
			{
				CALNETEC.CAClient.Remoting.Login.ILoginManager loginProxy = _loginServiceProxy;

				bool proxyFunctional = false;

				if (null != _loginServiceProxy)
				{
					try
					{
						proxyFunctional = _loginServiceProxy.CheckConnection();
					}
					catch
					{
						proxyFunctional = false;
					}
				}
				else
					proxyFunctional = false;

				//Falls der Proxy noch nicht initialisiert wurde bzw. nicht funktioniert soll er neu initialisiert werden.
				if (false == proxyFunctional)
				{
					try
					{
						loginProxy = (ILoginManager)Activator.GetObject(
                            typeof(CALNETEC.CAClient.Remoting.Login.ILoginManager),
							_loginRemoteServiceURL);

						// The new proxy is cached only after it answers, so a failed attempt is
						// retried on the next read.
						if (loginProxy.CheckConnection())
							_loginServiceProxy = loginProxy;
					}
					catch
					{
					}
				}

				return loginProxy;
			}
		}


		public string[] IPCUrls
		{
			get
			{
				return _ipcUrls;
			}
		}

		#endregion

		#region c'tor and dtor

		public CALNETECAgentController()
		{
			#region Set member

			try
			{
				// If this throws, the directory stays empty and DeliverAssemblies checks and
				// delivers relative to the empty path.
				_runningDirectory = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);
			}
			catch
			{
			}

			#endregion
		}

		/// <summary>
		/// Status controls are removed while ParentForm is still open, and the form is closed only
		/// after the agents are disposed. Each step swallows its own exceptions so one failing
		/// agent does not stop the rest.
		/// </summary>
		protected override void Dispose(bool yInDispose)
		{
			if (_events != null)
			{
				_events.Dispose();
			}

			DisposeAllStatusControls();

			#region Clear and dispose all Agents

			if (0 < _listAgents.Count)
			{
				foreach (ClientAgentBase agent in _listAgents)
				{
					try
					{
						agent.Dispose();
					}
					catch
					{
					}
				}
				_listAgents.Clear();
			}

			#endregion

			if (null != ParentForm)
			{
				try
				{
					ParentForm.Close();
				}
				catch
				{
				}
			}

			base.Dispose(yInDispose);
		}

		#endregion

		#region Methods

		#region Public

		public void DisposeAllStatusControls()
		{
			if (0 < _dictStatusControls.Count)
			{
				// The loop only reads the dictionary; it is cleared after the loop, because
				// clearing during enumeration would throw.
				foreach (ClientAgentBase agent in _dictStatusControls.Keys)
				{
					AgentStatusControl statusControl = _dictStatusControls[agent];

					//CloseControl aus Parentform
					try
					{
						if (null != ParentForm &&
							!ParentForm.IsDisposed &&
							ParentForm.ContainsControl(statusControl))
						{
							ParentForm.RemoveControl(statusControl);
						}
					}
					catch
					{
					}

					//StatusControl Objekt Freigeben
					try
					{
						statusControl.Dispose();
					}
					catch
					{
					}
				}

				_dictStatusControls.Clear();
			}
		}

		/// <summary>
		/// Returns true only when the IPC channel is registered and Marshal succeeded; otherwise
		/// the controller is not reachable over IPC.
		/// </summary>
		public bool InitializeIPCRemoting()
		{
			bool returnValue = false;

			if (InitializeChannels())
			{
				try
				{
					RemotingServices.Marshal(this, CALNETECAgentControllerUri);
					returnValue = true;
				}
				catch (Exception ex)
				{
					DebugLog.WriteLine(_logChannel,
						"Fehler beim Bereitstellen des Controller-MBRs:\r\n{0}",
						new ExceptionInfo(ex));
				}

			}

			return returnValue;
		}

		/// <summary>
		/// Returns true as soon as the TCP channel exists, even if the following login connection
		/// test fails, which is only logged.
		/// </summary>
		public bool InitializeConnectionToCoreAdmin(
			string yLoginServiceURL,
			int	yClientSideMinPortNr,
			int	yClientSideMaxPortNr,
			bool yUseHostNames,
			string yBindTo,
            SocketCachePolicy ySCP,
            int ySCTimeoutSeconds,
            RemotingEncryptionLevel ySecurityLevel
			)
		{
			bool returnValue = false;

			try
			{
				System.Runtime.Remoting.Channels.Tcp.TcpChannel tcpChannel =
					RemotingUtilities.RegisterBiDirectionalBinaryTcpChannel("Delivery",
					yClientSideMinPortNr,
					yClientSideMaxPortNr,
					yUseHostNames,
					yBindTo,
                    ySCP,
                    ySCTimeoutSeconds,
                    ySecurityLevel,
                    RemotingUtilitiesIPVersionMode.BothIPV4AndIPV6);

				if (null != tcpChannel)
				{
					returnValue = true;

					DebugLog.WriteLine(_logChannel,
						"TCP-Channel auf {0} erzeugt.",
						tcpChannel.GetUrlsForUri("RemoteObject"));

					// Must be set before LoginServiceProxy is read just below, since the getter
					// connects to this URL.
					_loginRemoteServiceURL = yLoginServiceURL;
					DebugLog.WriteLine(_logChannel,
						"LoginRemoteServiceURL auf \"{0}\" festgelegt.",
						_loginRemoteServiceURL);

					DebugLog.WriteLine(_logChannel, "Teste Verbindung zum ILoginManager...");

					if (null != LoginServiceProxy && LoginServiceProxy.CheckConnection())
						DebugLog.WriteLine(_logChannel, "Verbindung zum ILoginManager erfolgreich.");
					else
						DebugLog.WriteLine(_logChannel, "Verbindung zum ILoginManager konnte nicht aufgebaut werden !!!");
				}
			}
			catch (Exception ex)
			{
				DebugLog.WriteLine(_logChannel,
					"Fehler bei InitializeConnectionToCoreAdmin:\r\n{0}",
					new ExceptionInfo(ex));
			}

			return returnValue;
		}

		public bool LoadAgent(
			string yAssemblyName,
			string yFullClassName,
			object[] yParameters,
			ExceptionListener yListener)
		{
			bool returnValue = false;
			// Called before the try block, so a null listener throws to the caller instead of
			// being reported.
			ExceptionListener subListener = yListener.NewSubListener("LoadAgent");

			try
			{
				//Das Assembly zuerst ausliefern
				if (false == DeliverAssemblies(yAssemblyName))
				{
					DebugLog.WriteLine(_logChannel,
						"Es konnten nicht alle Assemblies für Assembly {0} ausgeliefert werden!",
						yAssemblyName);
				}

				//Agenten instanzieren
				object agentObject = Activator.CreateInstance(
					Type.GetType(string.Format("{0}, {1}", yFullClassName, yAssemblyName)),
					yParameters);

				ClientAgentBase agentInstance = agentObject as ClientAgentBase;

				if (null == agentInstance)
				{
					DebugLog.WriteLine(_logChannel,
						"Der Agent \"{0}\" aus Assembly \"{1}\" konnte nicht instanziert werden!",
						yFullClassName,
						yAssemblyName);
				}
				else
				{
					//Zur eigenen Agentliste hinzufügen, so daß der Agent im AgentController gekapselt ist
					//und nicht als eigenständiges Remoteobjekt publiziert wird
					_listAgents.Add(agentInstance);

					//Status-Control-Objekt erzeugen
					if (null != _parentForm)
					{
						// Errors while building the status control are logged but do not undo the
						// load; the agent stays listed and the method still returns true.
						try
						{
							AgentStatusControl agentStatusControl = agentInstance.CreateStatusControl();

							if (null != agentStatusControl)
							{
								_dictStatusControls[agentInstance] = agentStatusControl;

                                _dictStatusControls[agentInstance].ParentAgent = agentInstance;

                                _parentForm.AddControl(agentStatusControl);

							}
						}
						catch (Exception ex)
						{
							DebugLog.WriteLine(_logChannel,
								"Fehler beim Erzeugen des Status-Controls:\r\n{0}",
								new ExceptionInfo(ex));
						}
					}

					returnValue = true;
				}
			}
			catch(Exception ex)
			{
				subListener.AddExceptionInfo(new ExceptionInfo(ex));
			}

			return returnValue;
		}

		public void Close()
		{
			base.Dispose();
		}

		#endregion

		#region Private

		/// <summary>
		/// Returns false if channel registration throws, for example when the port name is already
		/// in use.
		/// </summary>
		private bool InitializeChannels()
		{
			bool returnValue = false;

			try
			{
				Hashtable hashtable = new Hashtable();
				hashtable["portName"] = DefaultAgentControllerIPCChannelPortName;

				BinaryClientFormatterSinkProvider clientProvider = new BinaryClientFormatterSinkProvider();
						
				BinaryServerFormatterSinkProvider serverProvider =
					new BinaryServerFormatterSinkProvider();

				// Full lets the server side deserialize any serializable type, including object
				// references passed in by callers.
				serverProvider.TypeFilterLevel = TypeFilterLevel.Full;

				IpcChannel ipcChannel = new IpcChannel(
					hashtable, clientProvider, serverProvider);
						
				ChannelServices.RegisterChannel(ipcChannel, false);

				_ipcUrls = ipcChannel.GetUrlsForUri(CALNETECAgentControllerUri);

				DebugLog.WriteLine(_logChannel,
					"Channels für URLs \"{0}\" bereitgestellt.",
					CommaSeparated.GetList(_ipcUrls));

				returnValue = true;
			}
			catch(Exception ex)
			{
				DebugLog.WriteLine(_logChannel,
					"Fehler beim Registrieren des Channels:\r\n{0}",
					new ExceptionInfo(ex));
			}

			return returnValue;
		}

		/// <summary>
		/// Requests the file set for the running processor architecture only. The ||
		/// short-circuits, so files are delivered synchronously only when the existing versions in
		/// the running directory do not match. A null file set yields false, and a null proxy
		/// throws to LoadAgent.
		/// </summary>
		private bool DeliverAssemblies(string yAssemblyName)
		{
			AssemblyDeliveryFileSet fileSet =
				LoginServiceProxy.GetAssemblyFileSet(
					new System.Reflection.ProcessorArchitecture[] {ArchitectureHelper.GetRunningArchitecture()},
					yAssemblyName);

			return null != fileSet &&
					(fileSet.CheckExistentVersions(_runningDirectory) ||
					 fileSet.StartDeliverFiles(_runningDirectory, null, null, FileSetDeliveryMode.Synchron, 100, 1));
		}

		#endregion

		#endregion
	}
}
