/*
 * Records, for each incoming remoting call, where the client came from and who it is, by storing
 * values in the CallContext under the public tag constants before the call goes on. The provider
 * puts its sink in front of the sink that the next provider in the chain creates. That sink copies
 * the transport's "__IPAddress" header and a Windows identity name into the call context, then
 * hands the message on. RemotingAutorizationModule answers the channel's endpoint and identity
 * checks through optional static delegates. When an endpoint is allowed, it stores the address so
 * ClientEndPoint can read it back from the call context.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Security.Principal;
using System.IO;
using System.Reflection;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Messaging;

using CALNETEC.Common.Exceptions;
using CALNETEC.Common.JLog;

namespace CALNETEC.Common.Net
{
	// vergl. http://www.codeproject.com/dotnet/ClientAddrRemoting.asp?df=100&forumid=4275
	public class ClientEndpointDeterminationServerSinkProvider : IServerChannelSinkProvider
	{
		/// <summary>
		/// Passed to every sink this provider creates; when true, the sink first tries the thread's
		/// current principal before falling back to reflection.
		/// </summary>
		bool _isSecureChannel = false;
		IServerChannelSinkProvider _nextProvider = null;
		
		public ClientEndpointDeterminationServerSinkProvider(IServerChannelSinkProvider yNextProvider, bool yIsSecureChannel)
		{
			this._nextProvider = yNextProvider;
			this._isSecureChannel = yIsSecureChannel;
		}

		public IServerChannelSinkProvider Next
		{
			get
			{
				return this._nextProvider;
			}
		}

		#region Mono Compiler Support
		IServerChannelSinkProvider IServerChannelSinkProvider.Next {
			get {
				return _nextProvider;
			}
			set {
				_nextProvider = value;
			}
		}
		#endregion
		
		/// <summary>
		/// The next provider is asked first so the new sink wraps its sink; with no next provider
		/// the sink has no successor, and its ProcessMessage then completes without forwarding.
		/// </summary>
		public IServerChannelSink CreateSink(IChannelReceiver channel)
		{
			IServerChannelSink nextSink = null;
			if (_nextProvider != null)
			{
				nextSink = _nextProvider.CreateSink(channel);
			}
			return new ClientEndpointDeterminationServerSink(nextSink, _isSecureChannel);
		}
		
		public void GetChannelData(IChannelDataStore channelData)
		{
		}
	}


	public class ClientEndpointDeterminationServerSink : BaseChannelObjectWithProperties, IServerChannelSink, IChannelSinkBase
	{
		public const string TAG_CLIENT_IP_ADDRESS = "ClientIPAddress";
		public const string TAG_CLIENT_AUTHENTICATED_WINDOWS_USER = "ClientWndUser";
		
		bool _isSecureChannel = false;
		IServerChannelSink _nextSink = null;
		/// <summary>
		/// Holds reflection lookups for one sink-stack type; DetermineRemoteIdentity replaces it
		/// only after an identity was read through a new entry.
		/// </summary>
		TypeReflectionCache _cacheSinkStack = null;

		public ClientEndpointDeterminationServerSink(IServerChannelSink yNext, bool yIsSecureChannel)
		{
			this._nextSink = yNext;
			this._isSecureChannel = yIsSecureChannel;
		}

		public IServerChannelSink NextChannelSink
		{
			get
			{
				return _nextSink;
			}      
			set
			{
				_nextSink = value;
			}
		}

		/// <summary>
		/// With a next sink, it stores the client IP when the header holds one, then the identity
		/// name, then forwards and returns the next sink's result. Without one, it returns Complete
		/// with all out values null, so the message goes nowhere.
		/// </summary>
		public ServerProcessing ProcessMessage(IServerChannelSinkStack ySinkStack, IMessage yRequestMsg, 
			ITransportHeaders yRequestHeaders, Stream yRequestStream, out IMessage yResponseMsg, 
			out ITransportHeaders yResponseHeaders, out Stream yResponseStream)
		{
			// Replace the current IP adress with the one transmitted by me
			// in the transport headers.
			if (_nextSink != null)
			{
				// The header is used only if its value is an IPAddress; a missing key or another
				// type leaves the call context unchanged for that key.
				IPAddress ip = yRequestHeaders["__IPAddress"] as IPAddress;
				if(ip!=null)
				{
					// Same key as TAG_CLIENT_IP_ADDRESS.
					CallContext.SetData("ClientIPAddress", ip);
				}
				DetermineRemoteIdentity(ySinkStack);
				JLogMetaData.GetCurrentMetaData();
				return _nextSink.ProcessMessage(ySinkStack, yRequestMsg, yRequestHeaders, yRequestStream, 
					out yResponseMsg, out yResponseHeaders, out yResponseStream);
			}
			JLogMetaData.GetCurrentMetaData();
			yResponseMsg = null;
			yResponseHeaders = null;
			yResponseStream = null;
			return ServerProcessing.Complete;
		}

		/// <summary>
		/// Sets TAG_CLIENT_AUTHENTICATED_WINDOWS_USER from one of two sources, and sets nothing
		/// when neither yields an identity.
		/// </summary>
		private void DetermineRemoteIdentity(IServerChannelSinkStack ySinkStack)
		{
			if (_isSecureChannel)
			{
				// On a secure channel a non-null identity from the thread principal wins and the
				// reflection path is skipped.
				IIdentity identity = System.Threading.Thread.CurrentPrincipal?.Identity;
				if (identity != null)
				{
					CallContext.SetData(TAG_CLIENT_AUTHENTICATED_WINDOWS_USER, identity.Name);
					return;
				}
			}
			if (ySinkStack != null)
			{
				// Any exception from the reflection lookups or reads is swallowed, leaving the
				// user tag as it was for this call.
				try
				{
					bool b = false;
					Type typeSinkStack = ySinkStack.GetType();
					TypeReflectionCache tcache = _cacheSinkStack;
					// b marks a fresh cache entry: member lookups run only then, while a cached
					// entry for the same sink-stack type reuses its FieldInfo and PropertyInfo
					// objects.
					if (tcache == null || tcache._cachedTypeSinkStack != typeSinkStack)
					{
						b = true;
						tcache = new TypeReflectionCache(typeSinkStack);
					}
					
					BindingFlags flags = BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance | BindingFlags.FlattenHierarchy;
					if (b)
					{
						// The walk goes from the sink stack to its "_stack" field, then that
						// object's "State" field, then its "ImpersonationIdentity" property; a
						// missing member gives null through ?. and ends the walk quietly.
						tcache._fi_stack = typeSinkStack.GetField("_stack", flags);
					}
					object stack = tcache._fi_stack?.GetValue(ySinkStack);
					if (stack != null)
					{
						if (b)
						{
							Type typeStack = stack.GetType();
							tcache._fiState = typeStack.GetField("State", flags);
						}
						object state = tcache._fiState?.GetValue(stack);
						if (state != null)
						{
							if (b)
							{
								Type typeServerResponseState = state.GetType();
								tcache._piImpersonationIdentity = typeServerResponseState.GetProperty("ImpersonationIdentity", flags);
							}
							IIdentity identity = tcache._piImpersonationIdentity?.GetValue(state) as IIdentity;
							if (identity != null)
							{
								CallContext.SetData(TAG_CLIENT_AUTHENTICATED_WINDOWS_USER, identity.Name);
								if (b)
								{
									// The new entry is kept only once an identity was read through
									// it, so a type whose chain yields no identity is looked up
									// again on the next call.
									_cacheSinkStack = tcache;
								}
							}
						}
					}
				} 
				catch
				{
				}
			}
		}

		
		// Async response needs to add the IP address. We can just delegate it to ProcessMessage because
		// ProcessMessage will pass it on to the next sink and allow it to perform async response.
		public void AsyncProcessResponse(IServerResponseChannelSinkStack ySinkStack, Object yState, 
			IMessage yMessage, ITransportHeaders yHeaders, Stream yStream)
		{
			// Takes the IP from the response headers and passes the response on through the sink
			// stack rather than to _nextSink.
			IPAddress ip = yHeaders["__IPAddress"] as IPAddress;
			if(ip!=null)
			{
				CallContext.SetData(TAG_CLIENT_IP_ADDRESS, ip);
			}
			JLogMetaData.GetCurrentMetaData();
			ySinkStack.AsyncProcessResponse(yMessage, yHeaders, yStream);
		}

		#region IServerChannelSink-Implementierung
		public Stream GetResponseStream(IServerResponseChannelSinkStack sinkStack, Object state, 
			IMessage message, ITransportHeaders headers)
		{
			// This sink offers no response stream of its own.
			return null;
		}
		#endregion

		private class TypeReflectionCache
		{
			public Type _cachedTypeSinkStack = null;
			public FieldInfo _fi_stack = null;
			public FieldInfo _fiState = null;
			public PropertyInfo _piImpersonationIdentity = null;
			public TypeReflectionCache(Type yTSS)
			{
				this._cachedTypeSinkStack = yTSS;
			}
		}
	}

	/// <summary>
	/// The two static delegates are shared by every instance; while one is null, its check uses the
	/// default rule.
	/// </summary>
	public class RemotingAutorizationModule : IAuthorizeRemotingConnection
	{
		public static Func<System.Security.Principal.IIdentity, bool> AutorizeByIdentity = null;
		public static Func<EndPoint, bool> AutorizeByEndPoint = null;
		private const string TAG_AUTHORIZED_CLIENT_EP = "AuthorizedClientEndPoint";

		/// <summary>
		/// Returns the address stored by IsConnectingEndPointAuthorized in the current call
		/// context, or an empty string when nothing is stored or the value is not a string.
		/// </summary>
		public static string ClientEndPoint()
		{
			string result = "";
			string s = CallContext.GetData(TAG_AUTHORIZED_CLIENT_EP) as string;
			if (s != null)
			{
				result = s;
			}
			return result;
		}

		public RemotingAutorizationModule()
		{
			DebugLogI.WriteLine(RemotingUtilities.LogChannelRemoting, "RemotingAutorizationModule: Instanziert!");
		}

		public bool IsConnectingEndPointAuthorized(EndPoint yEndPoint)
		{
			// Allowed by default; a set AutorizeByEndPoint decides alone.
			bool ok = true;
			if (AutorizeByEndPoint != null)
			{
				ok = AutorizeByEndPoint(yEndPoint);
			}
			DebugLogI.WriteLine(RemotingUtilities.LogChannelRemoting, string.Format("RemotingAutorizationModule: Zugriff erlaubt: {0} für Endpoint {1}.", ok, yEndPoint));
			if (ok)
			{
				// An IPEndPoint stores only its address, without the port. A DnsEndPoint stores
				// the host, with ":port" appended when the port is above zero; for example, host
				// "srv" and port 8080 give "srv:8080". Other endpoint types store nothing.
				if (yEndPoint is IPEndPoint ipep && ipep.Address != null)
				{
					CallContext.SetData(TAG_AUTHORIZED_CLIENT_EP, ipep.Address.ToString());
				}
				else
				{
					if (yEndPoint is DnsEndPoint dnsEp) {
						string endpoint = dnsEp.Host;
						if (dnsEp.Port > 0)
						{
							endpoint = string.Format("{0}:{1}", endpoint, dnsEp.Port);
						}
						CallContext.SetData(TAG_AUTHORIZED_CLIENT_EP, endpoint);
					}
				}
				JLogMetaData.GetCurrentMetaData();
			}
			return ok;
		}

		public bool IsConnectingIdentityAuthorized(System.Security.Principal.IIdentity yIdentity)
		{
			// The default answer is whether the identity is authenticated; a null identity or an
			// exception from IsAuthenticated gives false. A set AutorizeByIdentity then replaces
			// that answer entirely, also for a null identity, so it can allow an unauthenticated
			// caller.
			bool ok = false;
			try
			{
				ok = (yIdentity != null ? yIdentity.IsAuthenticated : false);
			}
			catch(Exception ex)
			{
				DebugLogE.WriteLine(RemotingUtilities.LogChannelRemoting, "RemotingAutorizationModule: Fehler bei IsConnectingIdentityAuthorized:\r\n{0}", new ExceptionInfo(ex));
			}
			if (AutorizeByIdentity != null)
			{
				ok = AutorizeByIdentity(yIdentity);
			}
			DebugLogI.WriteLine(RemotingUtilities.LogChannelRemoting, string.Format("RemotingAutorizationModule: Zugriff erlaubt: {0} für IIdentity {1}.", ok, yIdentity != null ? yIdentity.Name : null));
			return ok;
		}
	}
}
