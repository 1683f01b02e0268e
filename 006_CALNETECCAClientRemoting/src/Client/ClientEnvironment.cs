/*
 * Sets up one remoting client process: it prepares the local folders, opens the configured TCP and
 * IPC channels and attaches the service info client. Construction goes through
 * CreateClientEnvironment. The constructor applies the static configuration to ClientDirectories
 * before checking folders, and only then registers channels, so the paths already reflect the
 * configuration. The instance also holds session, identity, mandant and application state that
 * callers set. Core admin selection requests from the service info client are passed on through
 * its own event. Disposing unregisters the channels and detaches that handler.
 */
using CALNETEC.Common;
using CALNETEC.Common.Infos;
using CALNETEC.Common.Net;
using CALNETEC.Common.Security;
using CALNETEC.Globalization.Remoting;

using System;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Runtime.Remoting.Channels.Tcp;
using System.Collections.Generic;

namespace CALNETEC.CAClient.Remoting.Client
{
	public class ClientEnvironment : CALNETEC.Common.MarshalByRefWithLifetimeManagement
	{
		/// <summary>
		/// Always has exactly ChannelCount entries, one per registration call.
		/// </summary>
		private System.Runtime.Remoting.Channels.Tcp.TcpChannel[] iChannelsRegistered;
        /// <summary>
        /// Holds only the IPC registrations that returned a channel, so it can be shorter than
        /// IpcChannelCount.
        /// </summary>
        private IpcChannel[] iIpcChannelsRegistered;
        private bool bRewriteKOnfig = true;
		private ClientStaticConfiguration _configuration;
		private UseHostFinderState eUseHostTeller;
		private ServiceInfoRemoteServiceClient myCASISClient = null;

		private Guid _sessionId = Guid.Empty;
		private Guid _identityId = Guid.Empty;
		private Guid _mandantId = Guid.Empty;
		
		private ApplicationInfo _applicationInfo;
		private bool _webAppMode;
		private ClientDirectories _directories;

		/// <summary>
		/// The only way to create an instance, since the constructor is private.
		/// </summary>
		public static CALNETEC.CAClient.Remoting.Client.ClientEnvironment CreateClientEnvironment(ClientStaticConfiguration yConfiguration, ClientDirectories yDirectories)
		{
			return new CALNETEC.CAClient.Remoting.Client.ClientEnvironment(yConfiguration, yDirectories);
		}

		private ClientEnvironment(ClientStaticConfiguration yConfiguration, ClientDirectories yDirectories)
		{
			this._configuration = yConfiguration;
			this._directories = yDirectories;
			// This must be set before CheckDirectories, because CALNETECROOT reads it on every
			// access.
			this.Directories.UseLocalApplicationFolder = yConfiguration.UseLocalAppPathAsClientBin;
			this.Directories.CheckDirectories();
			iChannelsRegistered = new TcpChannel[yConfiguration.ChannelCount];
			for(int i=0; i<yConfiguration.ChannelCount; i++)
			{
				// Each channel gets a unique name from its index plus a new Guid, and the lower
				// port bound moves up by the index. With the defaults 11200 and 11300, channel 0
				// is given 11200 and channel 1 is given 11201, both with upper bound 11300. A
				// negative ChannelCount throws OverflowException when the array is created.
				iChannelsRegistered[i] = RemotingUtilities.RegisterBiDirectionalBinaryTcpChannel("ClientChannelNr"+i.ToString()+Guid.NewGuid().ToString(),yConfiguration.MinPortNumber+i,yConfiguration.MaxPortNumber, yConfiguration.UseHostNames, yConfiguration.BindTo, yConfiguration.SocketCachePolicy, yConfiguration.SocketCacheTimeOutSeconds, yConfiguration.RemotingNetworkEncryptionLevel);
			}

			List<System.Runtime.Remoting.Channels.Ipc.IpcChannel> listIpcChannels = new List<IpcChannel>();

            // ClientConfig returns the same object as yConfiguration here.
            int iCounter = ClientConfig.MinIpcCounterNumber;
            for (int i = 0; i < yConfiguration.IpcChannelCount; i++)
            {
                System.Runtime.Remoting.Channels.Ipc.IpcChannel theNewIpcChannel = RemotingUtilities.RegisterBiDirectionalBinaryIpcChannel(iCounter, ClientConfig.MaxIpcCounterNumber);
                // A failed registration returns null, and that channel is simply left out.
                if (theNewIpcChannel != null)
                {
                    listIpcChannels.Add(theNewIpcChannel);
                }
                // The next attempt starts just above the highest counter RemotingUtilities has
                // used so far. That value is static, so channels registered earlier in the process
                // also push it up.
                iCounter = RemotingUtilities.MaxUsedCounterNr + 1;
            }

            iIpcChannelsRegistered = listIpcChannels.ToArray();

			// The handler is attached only after all channels exist. Dispose removes it again.
			this.myCASISClient = new ServiceInfoRemoteServiceClient(this);
			this.myCASISClient.RequestForCoreAdminAuswahl += new System.ComponentModel.CancelEventHandler(myCASISClient_RequestForCoreAdminAuswahl);
			DebugLog.WriteLine("CLIENTENVIRONMENT wurde erzeugt.");
		}

		~ClientEnvironment()
		{
			Dispose();
			DebugLog.WriteLine("CLIENTENVIRONMENT wurde zerstört.");
		}

		protected override void Dispose(bool yInDispose)
		{
			// The call is static and takes no arguments, so it is not limited to the channels held
			// in this instance's arrays.
			RemotingUtilities.StopAndUnregisterAllRegisteredChannels();			
			if(this.myCASISClient != null)
			{
				try
				{
					this.myCASISClient.RequestForCoreAdminAuswahl -= new System.ComponentModel.CancelEventHandler(myCASISClient_RequestForCoreAdminAuswahl);
				}
				catch{}
				this.myCASISClient = null;
			}

			base.Dispose(yInDispose);

		}

		public UseHostFinderState UseHostTeller
		{
			get
			{
				return eUseHostTeller;
			}
			set
			{
				eUseHostTeller = value;
			}
		}

		public ClientDirectories Directories
		{
			get
			{
				return _directories;
			}
		}
		
		public bool RewriteKonfig
		{
			get
			{
				return bRewriteKOnfig;
			}
			set
			{
				bRewriteKOnfig = value;
			}
		}
		public ClientStaticConfiguration ClientConfig
		{
			get
			{
				return _configuration;
			}
			set
			{
				_configuration = value;
			}
		}
		public ServiceInfoRemoteServiceClient ServiceInfoClient
		{
			get
			{
				return myCASISClient;
			}
		}
		
		public Guid SessionId
		{
			get
			{				
				return this._sessionId;
			}
		}

		public Guid IdentityId
		{
			get
			{				
				return this._identityId;
			}
		}


		/// <summary>
		/// The only setter for both ids. They stay Guid.Empty until it is called.
		/// </summary>
		public void SetSessionID(Guid ySessionID, Guid yIdentityID)
		{
			this._sessionId = ySessionID;
			this._identityId = yIdentityID;
		}

		/// <summary>
		/// Returns an empty string when the connection check fails or any step throws. Otherwise it
		/// returns the login service URL, passed through UrlUmmuenzen together with
		/// CoreAdminRemoteServiceUrl.
		/// </summary>
		public string LoginServiceUrl
		{
			get
			{
				string tempResult="";							
				try
				{
					if(this.ServiceInfoClient.IsConnectionOk())
					{
                        tempResult = this.ServiceInfoClient.GetUrlForServiceType(ServiceInfo.ServiceInfoTypes.LoginService);
						tempResult = UrlRetriever.UrlUmmuenzen(tempResult, this.ClientConfig.CoreAdminRemoteServiceUrl);
					}
				}
				catch
				{
				}
				
				return tempResult;
			}
		}

		public Guid MandantId
		{
			get
			{
				return _mandantId;
			}
			set
			{
				_mandantId = value;
			}
		}

		public ApplicationInfo ApplicationInfo
		{
			get
			{
				return _applicationInfo;
			}
			set
			{
				_applicationInfo = value;
			}
		}

		public event System.ComponentModel.CancelEventHandler RequestForCoreAdminAuswahl;

		/// <summary>
		/// With no subscriber, this returns true (cancel) whatever yCancel was. With subscribers,
		/// the last value they leave in e.Cancel is returned.
		/// </summary>
		protected virtual bool OnRequestForCoreAdminAuswahl(bool yCancel)
		{
			if (RequestForCoreAdminAuswahl != null)
			{
				System.ComponentModel.CancelEventArgs e = new System.ComponentModel.CancelEventArgs(yCancel);
				RequestForCoreAdminAuswahl(this, e);
				return e.Cancel;
			}
			return true;
		}

		/// <summary>
		/// Sends the service info client's cancel flag through this instance's own event and writes
		/// the outcome back to it.
		/// </summary>
		private void myCASISClient_RequestForCoreAdminAuswahl(object sender, System.ComponentModel.CancelEventArgs e)
		{
			e.Cancel = this.OnRequestForCoreAdminAuswahl(e.Cancel);
		}

		public bool WebAppMode
		{
			get
			{
				return _webAppMode;
			}
			set
			{
				_webAppMode = value;
			}
		}

		/// <summary>
		/// Reads the same static counter the constructor uses to space out IPC registrations.
		/// </summary>
		public int MaxUsedIPCCounterNr
		{
			get
			{
                return RemotingUtilities.MaxUsedCounterNr;
			}
		}
	}
}
