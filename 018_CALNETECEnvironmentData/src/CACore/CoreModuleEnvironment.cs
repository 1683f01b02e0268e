/*
 * Gives one module its view of the core: its name, its configuration, the core environment, and
 * the admin environment proxy reached through a provider. The first instance created while
 * CAEventLog is not connected becomes its event log manager provider, and the named-classes
 * provider interface lets a module connect named classes through this environment. Database
 * connection data is resolved from a module-level alias to a unique name and then through the
 * admin proxy's connection manager. Dispose only drops references, after which the forwarding
 * members fall back to false, 0, -1 or no-ops, or throw. CoreModuleEnvironmentCollection owns a
 * set of these environments and disposes them together.
 */
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC.Common.Net;
using CALNETEC.Common.SQL;
using CALNETEC.Environment.Data.Admin.EventLog;
using CALNETEC.Environment.Data.Configuration.Dynamic;
using CALNETEC.Subscriptions;
using System;

namespace CALNETEC.Environment.Data.CACore
{
    #region ModuleEnvironment

    public class CoreModuleEnvironment: System.MarshalByRefObject, ICAEventlogManagerProvider, INamedClassesManagerProvider, IDisposable, IGCCollector
    {
        /// <summary>
        /// The proxy is read from this provider on every access rather than stored.
        /// </summary>
        private ICoreAdminEnvironmentProvider _coreAdminEnvironmentProvider;
        private CoreEnvironment _coreEnvironment;
        private CoreModuleConfiguration _moduleConfig;

        private string _moduleName = string.Empty;

        public CoreModuleEnvironment(string yModuleName,
                                     ICoreAdminEnvironmentProvider yCoreAdminEnvironmentProvider,
                                     CoreEnvironment yCoreEnvironment,
                                     CoreModuleConfiguration yConfig)
        {
            _coreAdminEnvironmentProvider = yCoreAdminEnvironmentProvider;
            _coreEnvironment = yCoreEnvironment;
            _moduleConfig = yConfig;
            this._moduleName = yModuleName;

            // Sets the provider only when CAEventLog reports Connected as false; otherwise the
            // provider already in place stays.
            if (CAEventLog.Connected == false)
            {
                CAEventLog.SetEventLogManagerProvider(this);
            }

            DebugLog.WriteLine("COREMODULENVIRONMENT: Konstruktor aufgerufen...");
        }

        /// <summary>
        /// The finalizer runs the same clearing as Dispose.
        /// </summary>
        ~CoreModuleEnvironment()
        {
            this.Dispose(false);
        }

        /// <summary>
        /// Das Objekt kann nicht mehr verwendet werden.
        /// </summary>
        /// <param name="yInDispose">true, falls der Aufruf innerhalb von Dispose erfolgt.</param>
        protected virtual void Dispose(bool yInDispose)
        {
            DebugLog.WriteLine("COREMODULENVIRONMENT: Dispose({0}) aufgerufen...", yInDispose);

            _coreAdminEnvironmentProvider = null;
            _coreEnvironment = null;
            _moduleConfig = null;
        }

        public void Dispose()
        {
            this.Dispose(true);
        }

        public string ModuleName
        {
            get { return _moduleName; }
            set { _moduleName = value; }
        }

        /// <summary>
        /// Throws NullReferenceException after Dispose, because the provider field is then null.
        /// </summary>
        public ICoreAdminEnvironment CoreAdminEnvironmentProxy
        {
            get
            {
                return _coreAdminEnvironmentProvider.CoreAdminEnvironmentProxy;
            }
        }

        /// <summary>
        /// Reads the internal CoreEnvironment property, so it also fails after Dispose.
        /// </summary>
        public SubscriptionListener GlobalSubscriptionListener
        {
            get
            {
                return CoreEnvironment.GlobalSubscriptionListener;
            }
        }

        internal CoreEnvironment CoreEnvironment
        {
            get { return _coreEnvironment; }
        }

        public CoreModuleConfiguration ModuleConfig
        {
            get { return _moduleConfig; }
        }

        /// <summary>
        /// Resolves the alias to a DBUniqueName through ModuleConfig.DbMapping, then asks the admin
        /// proxy's DbConnectionManager for the connection data. A null proxy or manager, a missing
        /// result and any exception are only logged, and null is returned in each of these cases.
        /// </summary>
        public SqlServerConnectionData GetConnectionDataFromAliasName(string yAliasName)
        {
            DebugLog.WriteLine("CoreModuleEnvironment: Modul {0}: Ermittle DB-Connection zu Alias {1}", ModuleName, yAliasName);
            SqlServerConnectionData ycd = null;
            try
            {
                string yUniqueName = ModuleConfig.DbMapping.GetDBUniqueNameFromAlias(yAliasName);
                // An empty unique name is logged but is still passed on to the connection manager.
                if (yUniqueName != string.Empty)
                {
                    DebugLog.WriteLine("CoreModuleEnvironment: Modul {0}: Alias {1} = DBUniqueName {2}", ModuleName, yAliasName, yUniqueName);
                }
                else
                {
                    DebugLog.WriteLine("CoreModuleEnvironment: Modul {0}: DBUniqueName für Alias {1} ist leer!", ModuleName, yAliasName);
                }

                if (CoreAdminEnvironmentProxy != null)
                {
                    if (CoreAdminEnvironmentProxy.DbConnectionManager != null)
                    {
                        ycd = CoreAdminEnvironmentProxy.DbConnectionManager.GetDBConnectionData(yUniqueName);
                    }
                    else
                    {
                        DebugLog.WriteLine("CoreModuleEnvironment: Modul {0}: Alias {1} = DBUniqueName {2}: DbConnectionManager war null.", ModuleName, yAliasName, yUniqueName);
                    }
                }
                else
                {
                    DebugLog.WriteLine("CoreModuleEnvironment: Modul {0}: Alias {1} = DBUniqueName {2}: CoreAdminEnvironmentProxy war null.", ModuleName, yAliasName, yUniqueName);
                }
                if (ycd != null)
                {
                    DebugLog.WriteLine("CoreModuleEnvironment: Modul {0}: Alias {1} = DBUniqueName {2}: ConnectionData: {3}", ModuleName, yAliasName, yUniqueName, ycd.ToString());
                }
                else
                {
                    DebugLog.WriteLine("CoreModuleEnvironment: Modul {0}: Alias {1} = DBUniqueName {2}: Keine ConnectionData bekommen!!", ModuleName, yAliasName, yUniqueName);
                }
            }
            catch (System.Exception ex)
            {
                DebugLog.WriteLine("CoreModuleEnvironment: Modul {0}: Alias {1}:Fehler beim Ermitteln der DB-ConnectionData:\r\n{2}", ModuleName, yAliasName, new ExceptionInfo(ex));
            }
            return ycd;
        }
        /// <summary>
        /// Liefert true, wenn der CoreModulLauncher im DaemonMode läuft.
        /// </summary>
        public bool DaemonMode
        {
            // False once disposed, or when no core environment was given.
            get { return (_coreEnvironment != null && _coreEnvironment.DaemonMode); }
        }

        public ICAEventlogManager EventLogManager
        {
            // Throws after Dispose, like CoreAdminEnvironmentProxy.
            get { return CoreAdminEnvironmentProxy.EventLogManager; }
        }

        /// <summary>
        /// Explicit implementation, reachable only through the interface; it reads the same
        /// provider as the public CoreAdminEnvironmentProxy property.
        /// </summary>
        INamedClassesManager INamedClassesManagerProvider.NamedClassesManager
        {
            get { return _coreAdminEnvironmentProvider.CoreAdminEnvironmentProxy.NamedClassesManager; }
        }

        /// <summary>
        /// No-op once the core environment reference is gone.
        /// </summary>
        public void DoCollectNow(GCCollectorOptions yOptions)
        {
            if (_coreEnvironment != null)
                _coreEnvironment.DoCollectNow(yOptions);
        }

        /// <summary>
        /// -1 signals that no core environment is available.
        /// </summary>
        public long GetSpeicherverbrauch()
        {
            if (_coreEnvironment != null)
                return _coreEnvironment.GetSpeicherverbrauch();
            return -1;
        }

        /// <summary>
        /// Returns 0 when the core environment is null, for example after Dispose.
        /// </summary>
        public int DetermineThrottelingWaitStateMS()
        {
            return CoreEnvironment?.DetermineThrottelingWaitStateMS() ?? 0;
        }

        /// <summary>
        /// Does nothing when the core environment is null.
        /// </summary>
        public void RegisterCentralAccessForThrotteling()
        {
            CoreEnvironment?.RegisterCentralAccessForThrotteling();
        }
    }

    #endregion ModuleEnvironment

    #region ModuleEnvironmentCollection

    /// <summary>
    /// Owns the environments it holds: Dispose disposes each one and empties the list.
    /// </summary>
    public class CoreModuleEnvironmentCollection: CALNETEC.Common.CollectionBaseMarshalByRef, IDisposable
    {
        protected CoreEnvironment _coreEnvironment;

        public CoreModuleEnvironmentCollection(CoreEnvironment yCoreEnvironment)
        {
            _coreEnvironment = yCoreEnvironment;
        }

        ~CoreModuleEnvironmentCollection()
        {
            this.Dispose(false);
        }

        /// <summary>
        /// Das Objekt kann nicht mehr verwendet werden.
        /// </summary>
        /// <param name="yInDispose">true, falls der Aufruf innerhalb von Dispose erfolgt.</param>
        protected virtual void Dispose(bool yInDispose)
        {
            // Each child Dispose has its own try so one failure does not stop the others, and the
            // outer try also absorbs errors from the loop itself. Afterwards the list is cleared
            // and the core reference dropped, on both the Dispose and the finalizer paths.
            try
            {
                foreach (CoreModuleEnvironment ime in this.List)
                {
                    try
                    {
                        ime.Dispose();
                    }
                    catch
                    {
                    }
                }
            }
            catch
            {
            }
            this.List.Clear();

            _coreEnvironment = null;
        }

        public void Dispose()
        {
            this.Dispose(true);
        }

        /// <summary>
        /// Returns the index produced by the underlying list's Add.
        /// </summary>
        public int Add(CoreModuleEnvironment yCoreModuleEnvironment)
        {
            return this.List.Add(yCoreModuleEnvironment);
        }

        /// <summary>
        /// Case-insensitive lookup; a null yModuleName is compared against null through ?. and
        /// matches nothing, so null is returned instead of an exception being thrown.
        /// </summary>
        public CoreModuleEnvironment GetModuleEnvironmentFromName(string yModuleName)
        {
            CoreModuleEnvironment cme = null;
            foreach (CoreModuleEnvironment o in this.List)
            {
                if (o.ModuleName.ToUpper().Equals(yModuleName?.ToUpper()))
                {
                    cme = o;
                    break;
                }
            }
            return cme;
        }

        protected CoreEnvironment CoreEnvironment
        {
            get { return _coreEnvironment; }
        }

        /// <summary>
        /// Same fallbacks as CoreModuleEnvironment: 0, or a no-op, when the core environment is
        /// null.
        /// </summary>
        public int DetermineThrottelingWaitStateMS()
        {
            return CoreEnvironment?.DetermineThrottelingWaitStateMS() ?? 0;
        }

        public void RegisterCentralAccessForThrotteling()
        {
            CoreEnvironment?.RegisterCentralAccessForThrotteling();
        }
    }
    #endregion ModuleEnvironmentCollection
}
