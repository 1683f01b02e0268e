/*
 * Carries twelve service references for client code: the constructor stores them and read-only
 * properties hand them out. The lock, lock-session and event-log providers are not returned
 * themselves; LockManager, LockSessionManager and EventLogManager ask their provider for the
 * manager on each read. Because the class is [Serializable] and not MarshalByRefObject, passing it
 * across a remoting boundary copies it, and the OnDeserialized hook runs on the copy.
 */
using System;
using CALNETEC.Environment.Data;
using CALNETEC.Environment.Data.Admin.EventLog;
using CALNETEC.Environment.Data.Admin.Locking;
using CALNETEC.Environment.Data.Session;
using CALNETEC.Globalization.Remoting;
using CALNETEC.Globalization.Remoting.Messages;
using CALNETEC.Subscriptions;
using CALNETEC.CAClient.Remoting.Login;
using CALNETEC.Common;

namespace CALNETEC.CAClient.Remoting.Client
{
	[Serializable()]
	public class ClientConnectionParameters
		: ILockSessionManagerProvider, ILockManagerProvider, ICAEventlogManagerProvider
	{
        #region private member variables...

        /// <summary>
        /// Set only in the constructor and in the deserialization hook; there are no setters, so
        /// the references do not change afterwards.
        /// </summary>
        private ILoginToClientInfoNamespaceProviderProvider _namespaceproviderprovider;
        private ILocalizedCaptionManager _captionManager;
        private IMessageManager _messageManager;
        private ISubscriptionsAndNames _subscriptionNames;
        private IClientPlugInManager _clientPlugIns;
        private ILockManagerProvider _lockManagerProvider;
        private ILockSessionManagerProvider _lockSessionManagerProvider;
        private ICAEventlogManagerProvider _eventLogManagerProvider;
        private IClientInfosProvider _clientInfosProvider;
        private INamedClassesManagerProvider _namedClassesManagerProvider;
        private IAssemblyImageProvider _assemblyImageProvider;
        private ICAWatcher _caWatcher;

		#endregion

		/// <summary>
		/// No argument is checked for null. A plain getter just returns the null it was given,
		/// while a forwarding property throws NullReferenceException when it is read.
		/// </summary>
		public ClientConnectionParameters(ILoginToClientInfoNamespaceProviderProvider yNamespaceProviderProvider,
            ILocalizedCaptionManager yCaptionManager, IMessageManager yMessageManager, ISubscriptionsAndNames ySubscriptionNames,
            IClientPlugInManager yClientPlugIns, ILockManagerProvider yLockManagerProvider, ILockSessionManagerProvider yLockSessionManagerProvider,
            ICAEventlogManagerProvider yCAEventlogManagerProvider, IClientInfosProvider yClientInfosProvider, INamedClassesManagerProvider yNamedClassesManagerProvider,
            IAssemblyImageProvider yAssemblyImageProvider, ICAWatcher yCAWatcher)
		{
			_namespaceproviderprovider = yNamespaceProviderProvider;
            _captionManager = yCaptionManager;
            _messageManager = yMessageManager;
            _subscriptionNames = ySubscriptionNames;
            _clientPlugIns = yClientPlugIns;
            _lockManagerProvider = yLockManagerProvider;
            _lockSessionManagerProvider = yLockSessionManagerProvider;
            _eventLogManagerProvider = yCAEventlogManagerProvider;
            _clientInfosProvider = yClientInfosProvider;
            _namedClassesManagerProvider = yNamedClassesManagerProvider;
            _assemblyImageProvider = yAssemblyImageProvider;
            _caWatcher = yCAWatcher;
		}

        /// <summary>
        /// Mono's proxies that come with this bundle into a client's domain answer only the interfaces that
        /// they were cast to, and deserialization sets the fields without a cast: each is cast once here.
        /// </summary>
        [System.Runtime.Serialization.OnDeserialized]
        private void CastProxiesToTheirInterfaces(System.Runtime.Serialization.StreamingContext yContext)
        {
            // Each field gets back the same reference. A value that does not implement the
            // interface throws InvalidCastException here, and deserialization fails. A null field
            // stays null.
            _namespaceproviderprovider = (ILoginToClientInfoNamespaceProviderProvider)(object)_namespaceproviderprovider;
            _captionManager = (ILocalizedCaptionManager)(object)_captionManager;
            _messageManager = (IMessageManager)(object)_messageManager;
            _subscriptionNames = (ISubscriptionsAndNames)(object)_subscriptionNames;
            _clientPlugIns = (IClientPlugInManager)(object)_clientPlugIns;
            _lockManagerProvider = (ILockManagerProvider)(object)_lockManagerProvider;
            _lockSessionManagerProvider = (ILockSessionManagerProvider)(object)_lockSessionManagerProvider;
            _eventLogManagerProvider = (ICAEventlogManagerProvider)(object)_eventLogManagerProvider;
            _clientInfosProvider = (IClientInfosProvider)(object)_clientInfosProvider;
            _namedClassesManagerProvider = (INamedClassesManagerProvider)(object)_namedClassesManagerProvider;
            _assemblyImageProvider = (IAssemblyImageProvider)(object)_assemblyImageProvider;
            _caWatcher = (ICAWatcher)(object)_caWatcher;
        }

        public ILoginToClientInfoNamespaceProviderProvider LoginToClientNamespaceProviderProvider { get { return _namespaceproviderprovider; } }
        public ILocalizedCaptionManager CaptionManager { get { return _captionManager; } }
        public ICAWatcher CAWatcher { get { return _caWatcher; } }
        public IMessageManager MessageManager { get { return _messageManager; } }
        public ISubscriptionsAndNames SubscriptionNames { get { return _subscriptionNames; } }
        public IClientPlugInManager ClientPlugIns { get { return _clientPlugIns; } }
        /// <summary>
        /// Read from the provider on every access and never cached, so a change on the provider
        /// side shows up on the next read.
        /// </summary>
        public ILockManager LockManager { get { return _lockManagerProvider.LockManager; } }
        public ILockSessionManager LockSessionManager { get { return _lockSessionManagerProvider.LockSessionManager; } }
        public ICAEventlogManager EventLogManager { get { return _eventLogManagerProvider.EventLogManager; } }
        public IClientInfosProvider ClientInfosProvider { get { return _clientInfosProvider; } }
        public INamedClassesManagerProvider NamedClassesManagerProvider { get { return _namedClassesManagerProvider; } }
        public IAssemblyImageProvider AssemblyImageProvider { get { return _assemblyImageProvider; } }
	}
}
