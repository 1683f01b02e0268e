/*
 * Holds the start-up settings of a Windows-service style process: service identity and account,
 * client channel port ranges, admin URLs, logging, garbage-collection trigger, SQL and
 * socket-cache limits, thread-pool minimums and throttling. The constructor applies
 * ResetToDefault, after which values come from ReadFromAppSettings (the running process's
 * appSettings through ConfigurationManager), ReadFromAppSettingsConfigFile (a given XML file) or
 * ImportFrom (another instance). ExportToXmlConfig and Save write them back as <add key value>
 * entries under configuration/appSettings, followed by any additional free-form settings. The two
 * readers use the same key names but read different subsets and fall back to different defaults
 * when a key is absent, so which reader runs last decides the result.
 */
using System;
using System.Collections;
using System.IO;
using System.Xml;
using System.ServiceProcess;
using System.Globalization;
using System.Configuration;
using System.Security.Principal;
using System.Collections.Generic;
using CALNETEC.Common;
using CALNETEC.Common.Net;
using CALNETEC.Environment.Data.Configuration.Dynamic;
using CALNETEC.Environment.Data.Configuration.Static;
using System.Runtime.Remoting.Channels;

namespace CALNETEC.Environment.Data.Configuration.Static
{
    /// <summary>
    /// Marked serializable, so serializing an instance carries every private field, including the
    /// additional-settings dictionary and the service password string. All state lives in these
    /// fields; no member talks to the service control manager or opens a channel itself.
    /// </summary>
    [Serializable()]
    public class CoreStaticConfiguration : ICoreStaticConfiguration
    {
        /// <summary>
        /// Comma-separated list kept as one string; CoreAdminUrls splits it on every read, and the
        /// raw form is what is exported under the key "CoreAdminUrl". It must not be null, because
        /// the getter calls Split on it directly.
        /// </summary>
        private string _coreAdminUrls = string.Empty;
        private string _coreAdminInfoServiceUrls = string.Empty;
        /// <summary>
        /// Both port fields start at 0 here, but the constructor's ResetToDefault immediately sets
        /// them to 11100 and 11200.
        /// </summary>
        private int _clientSideMinPortNumber             ;
        private int _clientSideMaxPortnumber             ;
        /// <summary>
        /// ResetToDefault does not touch the two IPC counters, so they stay 0 until
        /// ReadFromAppSettings reads them; ImportFrom and ReadFromAppSettingsConfigFile never
        /// change them.
        /// </summary>
        private int _clientSideMinIPCCounter;
        private int _clientSideMaxIPCCounter;
        /// <summary>
        /// Backs ClientTCPChannelCount; in both XML forms the key is "ClientChannelCount", not the
        /// property name.
        /// </summary>
        private int _clientChannelCount                  ;
        private int _clientIPCChannelCount;
        private string _clientTCPChannelBindTo = "";
        private string _serviceName = string.Empty         ;
        private string _serviceUserName = string.Empty     ;
        private string _servicePassword = string.Empty     ;
        private bool _autoStartCore                      ;

        /// <summary>
        /// No setter exists, so this initializer is the only source of the value; ExportToXmlConfig
        /// writes it under "ServiceEventLogname" and neither reader reads that key back.
        /// </summary>
        private string _serviceEventLogName = "CALNETEC"       ;
        private string _serviceEventSourceName = string.Empty   ;

        private ServiceAccount _serviceAccountType        = ServiceAccount.User   ;
        private string _dependentServiceNames = string.Empty         ;
        private string _keyProviderAssemblyName = string.Empty       ;
        private string _keyProviderClassName = string.Empty          ;
        private string _coreName = string.Empty                      ;
        private bool _useHostNames                       = true     ;
        private bool _gccollectorActive                  = false     ;
        /// <summary>
        /// ResetToDefault does not set the three GC fields, so these initializers are what a new
        /// instance starts with.
        /// </summary>
        private double _gccollectorIntervall             = 2 ; // Minutes
        private long _gccollectorThreshold               = 12288;  // KBytes
        
        private int _defaultCommandTimeOut               = 120     ; // Sekunden
        private int _defaultSqlWorkerRetryCount          = 3      ; // number of retries
        /// <summary>
        /// This initializer never survives construction: ResetToDefault sets the property to 0, and
        /// both readers fall back to 120 when the key is absent, so a value read back depends on
        /// the path taken.
        /// </summary>
        private int _coreStartDelaySeconds               = 1      ;
        private int _maximumLogSizeKB                    = 5*1024 ; // KB
        private int _sqlMaxPoolSize                      = 100    ;

        /// <summary>
        /// Starts as the enum's zero value; ResetToDefault does not set it, and only
        /// ReadFromAppSettings reads it from configuration.
        /// </summary>
        private SocketCachePolicy _socketCachePolicy     ;
        /// <summary>
        /// ReadFromAppSettings falls back to the same -1 when the key is missing or cannot be
        /// parsed.
        /// </summary>
        private int _socketCacheTimeOutSeconds           = -1; // ewig 

        private string _coreHostName                     = ""    ;
        private string _localExecutablePath              = ""    ;
        private string _remoteExecutablePath             = ""    ;

        /// <summary>
        /// Free-form extra appSettings entries that ExportToXmlConfig appends after the fixed keys;
        /// ReadFromAppSettings empties it and neither reader fills it.
        /// </summary>
        private Dictionary<string,string> _addtionalAppSettings = 
                                       new Dictionary<string,string>();

        private string _bindToIPAddress                  = ""   ;
        private bool _logsEnabled                        = false;
        private int _appEnabledProcessorCount            = 0    ;
        private int _minWorkerThreads                    = 0    ;
        private int _minCompletionPortThreads            = 0    ;
        /// <summary>
        /// Zero value until the constructor's ResetToDefault sets None; in XML it is stored as the
        /// enum's integer value.
        /// </summary>
        private RemotingEncryptionLevel _remotingEncryptionLevel        ;

        private bool _useJLogging                        = false;
        private string _jLoggingDirectory                = ""   ;

        /// <summary>
        /// Both UDP bounds share their defaults with CoreDynamicConfiguration's constants, which
        /// ResetToDefault and both readers also use as fallbacks.
        /// </summary>
        private int _udpSubscriptionsMinPortNumber = CoreDynamicConfiguration.DEFAULT_UDPSubscriptionsMinPortNumber;
        private int _udpSubscriptionsMaxPortNumber = CoreDynamicConfiguration.DEFAULT_UDPSubscriptionsMaxPortNumber;

        private int _throttelingMaximumAccessesPerHour = 100000; 
        private bool _throttelingActive = false; 


        #region ICoreStaticConfiguration Members

        /// <summary>
        /// Runs ResetToDefault so the properties it sets start at their documented defaults rather
        /// than at field initializers; fields ResetToDefault skips keep their initializers.
        /// </summary>
        public CoreStaticConfiguration()
        {
            this.ResetToDefault();            
        }

       
        public string CoreName
        {
            get { return _coreName; }
            set { _coreName = value; }
        }

        public string[] CoreAdminUrls
        {
            get
            {
                ArrayList arrList = new ArrayList();
                // Split cannot return null, so result always has at least one element.
                string[] values = _coreAdminUrls.Split(',');
                arrList.AddRange(values);

                // Each call builds a new array, so callers may change it without affecting the
                // stored string.
                string[] result = new string[values.Length];
                int i = 0;
                foreach (string s in values)
                {
                    result[i] = s;
                    i++;
                }
                return result;
            }
        }
        /// <summary>
        /// Same splitting rules as CoreAdminUrls, applied to the info-service list: no trimming,
        /// and an empty stored value gives a single empty entry.
        /// </summary>
        public string[] CoreAdminInfoServiceUrls
        {
            get
            {
                ArrayList arrList = new ArrayList();
                string[] values = _coreAdminInfoServiceUrls.Split(',');
                arrList.AddRange(values);

                string[] result = new string[values.Length];
                int i = 0;
                foreach( string s in values )
                {
                    result[i] = s;
                    i++;
                }
                return result;
            }
        }
        /// <summary>
        /// Returns the unsplit comma list, the form ImportFrom copies and ExportToXmlConfig writes
        /// under "CoreAdminInfoServiceUrl".
        /// </summary>
        public string GetCoreAdminInfoServiceUrls()
        {
            return _coreAdminInfoServiceUrls;
        }

        /// <summary>
        /// Stores the argument as given with no validation; a null stored here makes the
        /// CoreAdminInfoServiceUrls getter throw on its next call.
        /// </summary>
        public void SetCoreAdminInfoServiceUrls(string yCoreAdminInfoServiceUrlsDurchBeistrichGetrennt)
        {
            _coreAdminInfoServiceUrls = yCoreAdminInfoServiceUrlsDurchBeistrichGetrennt;
        }
        /// <summary>
        /// Stores the comma list as given; the CoreAdminUrls getter splits it later and needs it to
        /// be non-null.
        /// </summary>
        public void SetCoreAdminUrls(string yUrls)
        {
            _coreAdminUrls = yUrls;
        }
        public string GetCoreAdminUrls()
        {
            return _coreAdminUrls;
        }
        public int ClientSideMinPortNumber
        {
            get
            {
                return _clientSideMinPortNumber;
            }
            set
            {
                _clientSideMinPortNumber = value;
            }
        }
        public int ClientSideMaxPortNumber
        {
            get
            {
                return _clientSideMaxPortnumber;
            }
            set
            {
                _clientSideMaxPortnumber = value;
            }
        }
        public int ClientSideMinIPCCounter
        {
            get
            {
                return _clientSideMinIPCCounter;
            }
            set
            {
                _clientSideMinIPCCounter = value;
            }
        }
        public int ClientSideMaxIPCCounter
        {
            get
            {
                return _clientSideMaxIPCCounter;
            }
            set
            {
                _clientSideMaxIPCCounter = value;
            }
        }
        /// <summary>
        /// Backed by _clientChannelCount; its configuration key is "ClientChannelCount".
        /// </summary>
        public int ClientTCPChannelCount
        {
            get
            {
                return _clientChannelCount;
            }
            set
            {
                _clientChannelCount = value;
            }
        }
        public int ClientIPCChannelCount
        {
            get
            {
                return _clientIPCChannelCount;
            }
            set
            {
                _clientIPCChannelCount = value;
            }
        }
        public string ClientTCPChannelBindTo
        {
            get
            {
                return _clientTCPChannelBindTo;
            }
            set
            {
                _clientTCPChannelBindTo = value;
            }
        }
        public string ServiceName
        {
            get
            {
                return _serviceName;
            }
            set
            {
                _serviceName = value;
            }
        }
        public string ServiceUserName
        {
            get
            {
                return _serviceUserName;
            }
            set
            {
                _serviceUserName = value;
            }
        }
        public string ServicePassword
        {
            get
            {
                return _servicePassword;
            }
            set
            {
                _servicePassword = value;
            }
        }
        /// <summary>
        /// Read-only: the value comes only from the field initializer.
        /// </summary>
        public string ServiceEventLogName
        {
            get
            {
                return _serviceEventLogName;
            }
        }
        public string ServiceEventSourceName
        {
            get
            {
                return _serviceEventSourceName;
            }
            set
            {
                _serviceEventSourceName = value;
            }
        }
        public bool AutoStartCore
        {
            get
            {
                return _autoStartCore;
            }
            set
            {
                _autoStartCore = value;
            }
        }
        public string KeyProviderAssemblyName
        {
            get
            {
                return _keyProviderAssemblyName;
            }
            set
            {
                _keyProviderAssemblyName = value;
            }
        }
        public string KeyProviderClassName
        {
            get
            {
                return _keyProviderClassName;
            }
            set
            {
                _keyProviderClassName = value;
            }
        }

        /// <summary>
        /// Copies settings from another configuration through its public members, overwriting this
        /// instance's values one by one. It does not copy ClientSideMinIPCCounter,
        /// ClientSideMaxIPCCounter, DefaultCommandTimeOut, DefaultSqlWorkerRetryCount,
        /// SocketCachePolicy, SocketCacheTimeOutSeconds, BindToIPAddress or the additional
        /// settings, so those keep this instance's values. A null argument fails on the first
        /// property read, before anything is changed.
        /// </summary>
        public void ImportFrom(ICoreStaticConfiguration yConfig)
        {
            CoreName                     = yConfig.CoreName       ;
            ClientIPCChannelCount        = yConfig.ClientIPCChannelCount        ;
            ClientTCPChannelCount        = yConfig.ClientTCPChannelCount;
            ClientTCPChannelBindTo       = yConfig.ClientTCPChannelBindTo;
            ClientSideMaxPortNumber      = yConfig.ClientSideMaxPortNumber;
            ClientSideMinPortNumber      = yConfig.ClientSideMinPortNumber;
            // The URL lists are copied as raw comma strings through the Get/Set pairs, so the
            // exact text, including any spaces, carries over.
            SetCoreAdminUrls(yConfig.GetCoreAdminUrls())           ;
            SetCoreAdminInfoServiceUrls(yConfig.GetCoreAdminInfoServiceUrls());

            // Strings are immutable, so sharing the source's string references leaves the two
            // instances independent.
            ServiceEventSourceName       = yConfig.ServiceEventSourceName;
            ServiceName                  = yConfig.ServiceName   ;
            ServicePassword              = yConfig.ServicePassword;
            ServiceUserName              = yConfig.ServiceUserName;
            ServiceAccountType           = yConfig.ServiceAccountType;
            DependendServiceNames        = yConfig.DependendServiceNames;
            KeyProviderAssemblyName      = yConfig.KeyProviderAssemblyName;
            KeyProviderClassName         = yConfig.KeyProviderClassName;
            AutoStartCore                = yConfig.AutoStartCore;
            UseHostNames                 = yConfig.UseHostNames;
            GCCollectorActive            = yConfig.GCCollectorActive;
            GCCollectorIntervallMinutes  = yConfig.GCCollectorIntervallMinutes;
            GCCollectorThresholdKBytes   = yConfig.GCCollectorThresholdKBytes;
            CoreStartDelaySeconds        = yConfig.CoreStartDelaySeconds;
            MaximumLogSizeKB             = yConfig.MaximumLogSizeKB;
            SQLMaxPoolSize               = yConfig.SQLMaxPoolSize;
            MachineName                  = yConfig.MachineName;
            LocalExecutablePath          = yConfig.LocalExecutablePath;
            RemoteExecutablePath         = yConfig.RemoteExecutablePath;
            LogsEnabled                  = yConfig.LogsEnabled;
            ApplicationEnabledProcessorCount = yConfig.ApplicationEnabledProcessorCount;
            MinCompletionPortThreads     = yConfig.MinCompletionPortThreads;
            MinWorkerThreads             = yConfig.MinWorkerThreads;
            RemotingEncryptionLevel      = yConfig.RemotingEncryptionLevel;
            UseJLogging                  = yConfig.UseJLogging;
            JLoggingDirectory            = yConfig.JLoggingDirectory;
            UDPSubscriptionsMinPortNumber= yConfig.UDPSubscriptionsMinPortNumber;
            UDPSubscriptionsMaxPortNumber = yConfig.UDPSubscriptionsMaxPortNumber;
            ThrottelingMaximumAccessesPerHour= yConfig.ThrottelingMaximumAccessesPerHour;
            ThrottelingActive                = yConfig.ThrottelingActive;
        }



        public ServiceAccount ServiceAccountType
        {
            get 
            {
                return _serviceAccountType;
            }
            set 
            {
                _serviceAccountType = value;
            }
        }

        /// <summary>
        /// A single string stored as given; nothing here splits or checks it.
        /// </summary>
        public string DependendServiceNames
        {
            get 
            {
                return _dependentServiceNames;
            }
            set 
            {
                _dependentServiceNames = value;
            }
        }

        /// <summary>
        /// Three different defaults meet here: the field initializer 1, ResetToDefault's 0, and 120
        /// from either reader when the key is absent.
        /// </summary>
        public int CoreStartDelaySeconds
        {
            get
            {
                return _coreStartDelaySeconds;
            }
            set
            {
                _coreStartDelaySeconds = value;
            }
        }

        /// <summary>
        /// ResetToDefault and the file reader fall back to 5120, but ReadFromAppSettings falls back
        /// to 5000 when the key is missing.
        /// </summary>
        public int MaximumLogSizeKB
        {
            get
            {
                return _maximumLogSizeKB;
            }
            set
            {
                _maximumLogSizeKB = value;                
            }
        }

        public bool UseHostNames
        {
            get
            {
                return _useHostNames;
            }
            set
            {
                _useHostNames = value;
            }
        }

        public bool GCCollectorActive
        {
            get
            {
                return _gccollectorActive;
            }
            set
            {
                _gccollectorActive = value;
            }
        }

        /// <summary>
        /// Written and read with the invariant culture, so "2.5" means two and a half minutes
        /// whatever the machine's locale.
        /// </summary>
        public double GCCollectorIntervallMinutes
        {
            get
            {
                return _gccollectorIntervall;
            }
            set
            {
                _gccollectorIntervall = value;
            }
        }

        /// <summary>
        /// Parsed as a 64-bit integer; the file and app-config readers both fall back to 12288 on a
        /// missing or unparsable value.
        /// </summary>
        public long GCCollectorThresholdKBytes
        {
            get
            {
                return _gccollectorThreshold;
            }
            set
            {
                _gccollectorThreshold = value;
            }
        }

        /// <summary>
        /// ImportFrom does not copy this value, while ResetToDefault and both readers set it.
        /// </summary>
        public int DefaultCommandTimeOut
        {
            get
            {
                return _defaultCommandTimeOut;
            }
            set
            {
                _defaultCommandTimeOut = value;
            }
        }

        public int DefaultSqlWorkerRetryCount
        {
            get
            {
                return _defaultSqlWorkerRetryCount;
            }
            set
            {
                _defaultSqlWorkerRetryCount = value;
            }
        }

        public int SQLMaxPoolSize
        {
            get
            {
                return _sqlMaxPoolSize;
            }
            set
            {
                _sqlMaxPoolSize = value;
            }
        }
        
        /// <summary>
        /// Exported by enum name and read back only by ReadFromAppSettings, through Enum.Parse.
        /// </summary>
        public SocketCachePolicy SocketCachePolicy
        {
            get
            {
                return _socketCachePolicy;
            }
            set
            {
                _socketCachePolicy = value;
            }
        }
        
        public int SocketCacheTimeOutSeconds 
        {
            get
            {
                return _socketCacheTimeOutSeconds;
            }
            set
            {
                _socketCacheTimeOutSeconds = value;
            }
        }

        /// <summary>
        /// Backed by _coreHostName and exported under the key "MachineName"; both readers use the
        /// freshly read value as the fallback for the two executable paths.
        /// </summary>
        public string MachineName
        {
            get
            {
                return _coreHostName;
            }
            set
            {
                _coreHostName = value;
            }
        }

        public string LocalExecutablePath
        {
            get
            {
                return _localExecutablePath;
            }
            set
            {
                _localExecutablePath = value;
            }
        }

        public string RemoteExecutablePath
        {
            get
            {
                return _remoteExecutablePath;
            }
            set
            {
                _remoteExecutablePath = value;
            }
        }

        public string BindToIPAddress
        {
            get
            {
                return _bindToIPAddress;
            }
            set
            {
                _bindToIPAddress = value;
            }
        }

        public bool LogsEnabled 
        {
            get
            {
                return _logsEnabled;
            }
            set
            {
                _logsEnabled = value;
            }
        }

        /// <summary>
        /// Returns a snapshot of the keys in the dictionary's enumeration order; an empty array
        /// when there are none. Later changes to the settings do not alter an array already
        /// returned.
        /// </summary>
        public string[] GetAdditionalAppSettingsKeys()
        {
            List<string> keys = new List<string>();
            foreach (string key in _addtionalAppSettings.Keys)
            {
                keys.Add(key);
            }
            return keys.ToArray();
        }

        /// <summary>
        /// Returns null, not an empty string, when the key is absent, so callers can tell "missing"
        /// from "set to empty". A null key makes the dictionary lookup throw.
        /// </summary>
        public string GetAdditionalAppSetting(string yKey)
        {
            if (_addtionalAppSettings.ContainsKey(yKey))
            {
                return _addtionalAppSettings[yKey];
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Adds or overwrites: setting an existing key replaces its value instead of throwing as
        /// Dictionary.Add would.
        /// </summary>
        public void SetAdditionalAppSetting(string yKey, string yValue)
        {
            _addtionalAppSettings[yKey] = yValue;
        }

        /// <summary>
        /// Removing a key that is not present does nothing.
        /// </summary>
        public void RemoveAdditionalAppSetting(string yKey)
        {
            if (_addtionalAppSettings.ContainsKey(yKey))
            {
                _addtionalAppSettings.Remove(yKey);
            }            
        }

        public int ApplicationEnabledProcessorCount
        {
            get
            {
                return _appEnabledProcessorCount;
            }
            set
            {
                _appEnabledProcessorCount = value;
            }
        }

        public int MinWorkerThreads
        {
            get
            {
                return _minWorkerThreads;
            }
            set
            {
                _minWorkerThreads = value;
            }
        }

        public int MinCompletionPortThreads
        {
            get
            {
                return _minCompletionPortThreads;
            }
            set
            {
                _minCompletionPortThreads = value;
            }
        }

        /// <summary>
        /// Any integer read from configuration is cast into this property, whether or not it names
        /// a defined member of the enum.
        /// </summary>
        public RemotingEncryptionLevel RemotingEncryptionLevel
        {
            get
            {
                return _remotingEncryptionLevel;
            }
            set
            {
                _remotingEncryptionLevel = value;
            }
        }

        public bool UseJLogging
        {
            get
            {
                return _useJLogging;
            }
            set
            {
                _useJLogging = value;
            }
        }

        public string JLoggingDirectory
        {
            get
            {
                return _jLoggingDirectory;
            }
            set
            {
                _jLoggingDirectory = value;
            }
        }

        public int UDPSubscriptionsMinPortNumber
        {
            get 
            {
                return _udpSubscriptionsMinPortNumber;
            }
            set 
            {
                _udpSubscriptionsMinPortNumber = value;
            }
        }

        public int UDPSubscriptionsMaxPortNumber
        {
            get
            {
                return _udpSubscriptionsMaxPortNumber;
            }
            set
            {
                _udpSubscriptionsMaxPortNumber = value;
            }
        }

        public int ThrottelingMaximumAccessesPerHour
        {
            get
            {
                return _throttelingMaximumAccessesPerHour;
            }
            set
            {
                _throttelingMaximumAccessesPerHour = value;
            }
        }

        public bool ThrottelingActive
        {
            get
            {
                return _throttelingActive;
            }
            set
            {
                _throttelingActive = value;
            }
        }

   
        /// <summary>
        /// Sets most properties to fixed defaults through their setters. It leaves CoreName, the
        /// admin info-service URLs, both IPC counters, the three GC settings, SocketCachePolicy,
        /// SocketCacheTimeOutSeconds, the processor and thread minimums and the additional settings
        /// as they are, so calling it on a used instance keeps those values.
        /// </summary>
        public void ResetToDefault()
        {
            ClientTCPChannelCount        = 1;
            ClientIPCChannelCount        = 0;
            ClientTCPChannelBindTo       = "";
            // Port range defaults: a client side from 11100 to 11200.
            ClientSideMaxPortNumber      = 11200;
            ClientSideMinPortNumber      = 11100;            
            // An empty admin URL string makes the CoreAdminUrls getter return a single empty
            // entry, not an empty array.
            SetCoreAdminUrls("");
            ServiceEventSourceName       = "Core"                        ;
            ServiceName                  = "CoreService"                 ;
            ServicePassword              = ""                       ;
            ServiceUserName              = ""                       ;
            ServiceAccountType           = ServiceAccount.User      ;
            DependendServiceNames        = ""                       ;
            KeyProviderClassName         = ""                       ;
            KeyProviderAssemblyName      = ""                       ;
            AutoStartCore                = false                    ;
            UseHostNames                 = true                     ;
            DefaultCommandTimeOut        = 120                      ;
            DefaultSqlWorkerRetryCount   = 3;
            // Written as 00 but simply zero; this replaces the field initializer of 1.
            CoreStartDelaySeconds        = 00                       ;
            MaximumLogSizeKB             = 5120                     ;
            SQLMaxPoolSize               = 100                      ;
            MachineName                  = ""                       ;
            LocalExecutablePath          = "" ;
            RemoteExecutablePath         = "" ;
            BindToIPAddress              = "" ;
            LogsEnabled                  = false;
            RemotingEncryptionLevel      = RemotingEncryptionLevel.None;
            UseJLogging                  = false;
            JLoggingDirectory            = "";
            UDPSubscriptionsMinPortNumber = CoreDynamicConfiguration.DEFAULT_UDPSubscriptionsMinPortNumber;
            UDPSubscriptionsMaxPortNumber = CoreDynamicConfiguration.DEFAULT_UDPSubscriptionsMaxPortNumber;
            ThrottelingMaximumAccessesPerHour = 100000;
            ThrottelingActive                 = false;
        }

        /// <summary>
        /// Returns the live dictionary itself, not a copy, so changes made through it show up in
        /// GetAdditionalAppSetting and in later exports.
        /// </summary>
        public Dictionary<string, string> AddtionalAppSettings
        {
            get
            {
                return _addtionalAppSettings;
            }
        }

        /// <summary>
        /// Loads a .NET-style config file and overwrites settings from its appSettings entries. A
        /// missing file changes nothing. Any exception inside, such as malformed XML or a boolean
        /// value that Convert.ToBoolean rejects, is swallowed, and settings assigned before the
        /// failing line keep their new values while later ones stay unchanged. It does not read
        /// CoreAdminInfoServiceUrl, the IPC counters, SQLMaxPoolSize or the socket-cache keys that
        /// ExportToXmlConfig writes, so a Save followed by this method leaves those as they were.
        /// </summary>
        public void ReadFromAppSettingsConfigFile(string yAppSettingsConfigFile)
        {
            XmlDocument doc = new XmlDocument();
            if (File.Exists(yAppSettingsConfigFile))
            {                
                try
                {
                    // The whole document is parsed once; every lookup below walks the same
                    // in-memory tree.
                    doc.Load(yAppSettingsConfigFile);
                    // String and integer settings mostly fall back to their current values, so a
                    // key absent from the file leaves the setting unchanged.
                    CoreName = GetValueFromXmlDocument(doc, "CoreName", CoreName);
                    ClientTCPChannelCount = GetValueFromXmlDocument(doc, "ClientChannelCount", ClientTCPChannelCount);
                    ClientIPCChannelCount = GetValueFromXmlDocument(doc, "ClientIPCChannelCount", ClientIPCChannelCount);
                    ClientTCPChannelBindTo = GetValueFromXmlDocument(doc, "ClientTCPChannelBindTo", ClientTCPChannelBindTo);
                    ClientSideMaxPortNumber = GetValueFromXmlDocument(doc, "ClientSideMaxPortNumber", ClientSideMaxPortNumber);
                    ClientSideMinPortNumber = GetValueFromXmlDocument(doc, "ClientSideMinPortNumber", ClientSideMinPortNumber);
                    // The file key is "CoreAdminUrl" in singular form, matching what
                    // ExportToXmlConfig writes.
                    SetCoreAdminUrls(GetValueFromXmlDocument(doc, "CoreAdminUrl", GetCoreAdminUrls()));
                    ServiceEventSourceName = GetValueFromXmlDocument(doc, "ServiceEventSourceName", ServiceEventSourceName);
                    ServiceName = GetValueFromXmlDocument(doc, "ServiceName", ServiceName);
                    ServicePassword = GetValueFromXmlDocument(doc, "ServicePassword", ServicePassword);
                    ServiceUserName = GetValueFromXmlDocument(doc, "ServiceUserName", ServiceUserName);
                    DependendServiceNames = GetValueFromXmlDocument(doc, "DependendServiceNames", DependendServiceNames);
                    MachineName = GetValueFromXmlDocument(doc, "MachineName", MachineName);
                    // Both executable paths fall back to MachineName, already updated one line
                    // above, not to their own current values. Example: MachineName read as "HOST1"
                    // with no LocalExecutablePath key sets LocalExecutablePath to "HOST1".
                    LocalExecutablePath = GetValueFromXmlDocument(doc, "LocalExecutablePath", MachineName);
                    RemoteExecutablePath = GetValueFromXmlDocument(doc, "RemoteExecutablePath", MachineName);
                    BindToIPAddress = GetValueFromXmlDocument(doc, "BindToIPAddress", BindToIPAddress);
                    // The account type travels as its enum name; the current value's name serves
                    // as the fallback when the key is absent.
                    string serviceAccountTypeName = GetValueFromXmlDocument(doc, "ServiceAccountType", ServiceAccountType.ToString());
                    EnumWalker walker = new EnumWalker(typeof(ServiceAccount));
                    // EnumWalker turns the name back into a ServiceAccount value; an exception
                    // here lands in the empty catch below.
                    ServiceAccountType = (ServiceAccount)walker.GetValueFromName(serviceAccountTypeName);
                    KeyProviderAssemblyName = GetValueFromXmlDocument(doc, "KeyProviderAssemblyName", KeyProviderAssemblyName);
                    KeyProviderClassName = GetValueFromXmlDocument(doc, "KeyProviderClassName", KeyProviderClassName);
                    // Booleans fall back to fixed literals, not current values, so a missing key
                    // resets them; a present value that is not "true" or "false" (in any letter
                    // case) throws, ending the read.
                    AutoStartCore = Convert.ToBoolean(GetValueFromXmlDocument(doc, "AutoStartCore", "false"));
                    UseHostNames = Convert.ToBoolean(GetValueFromXmlDocument(doc, "UseHostNames", "true"));
                    LogsEnabled = Convert.ToBoolean(GetValueFromXmlDocument(doc, "LogsEnabled", "false"));
                    GCCollectorActive = Convert.ToBoolean(GetValueFromXmlDocument(doc, "GCCollectorActive", "false"));
                    // From here on, numeric fallbacks are literals too, so a missing key sets 2.0
                    // minutes, 12288 KB, 3 retries and so on, regardless of earlier values.
                    GCCollectorIntervallMinutes = GetValueFromXmlDocument(doc, "GCCollectorIntervallMinutes", 2.0);
                    GCCollectorThresholdKBytes = GetValueFromXmlDocument(doc, "GCCollectorThresholdKBytes", 12288L);
                    DefaultSqlWorkerRetryCount = GetValueFromXmlDocument(doc, "DefaultSqlWorkerRetryCount", 3);
                    DefaultCommandTimeOut = GetValueFromXmlDocument(doc, "DefaultCommandTimeOut", 120);
                    // A missing key sets 120 seconds here, unlike ResetToDefault's 0.
                    CoreStartDelaySeconds = GetValueFromXmlDocument(doc, "CoreStartDelaySeconds", 120);                    
                    MaximumLogSizeKB = GetValueFromXmlDocument(doc, "MaximumLogSizeKB", 5*1024);
                    ApplicationEnabledProcessorCount = GetValueFromXmlDocument(doc, "ApplicationEnabledProcessorCount", 0);                    
                    MinWorkerThreads = GetValueFromXmlDocument(doc, "MinWorkerThreads", 0);
                    MinCompletionPortThreads = GetValueFromXmlDocument(doc, "MinCompletionPortThreads", 0);
                    // Read as an int and cast, matching ExportToXmlConfig, which writes the enum's
                    // integer value.
                    RemotingEncryptionLevel = (RemotingEncryptionLevel)GetValueFromXmlDocument(doc, "RemotingEncryptionLevel", 0);
                    // This reader turns JLogging on when the key is missing, whereas
                    // ReadFromAppSettings falls back to false.
                    UseJLogging = Convert.ToBoolean(GetValueFromXmlDocument(doc, "UseJLogging", "true"));
                    JLoggingDirectory = GetValueFromXmlDocument(doc, "JLoggingDirectory", "");                    
                    UDPSubscriptionsMinPortNumber = GetValueFromXmlDocument(doc, "UdpSubscriptionsMinPortNumber", CoreDynamicConfiguration.DEFAULT_UDPSubscriptionsMinPortNumber);
                    UDPSubscriptionsMaxPortNumber = GetValueFromXmlDocument(doc, "UdpSubscriptionsMaxPortNumber", CoreDynamicConfiguration.DEFAULT_UDPSubscriptionsMaxPortNumber);
                    ThrottelingMaximumAccessesPerHour = GetValueFromXmlDocument(doc, "ThrottelingMaximumAccessesPerHour", 100000);
                    ThrottelingActive = Convert.ToBoolean(GetValueFromXmlDocument(doc, "ThrottelingActive", "false"));
                }
                catch
                {
                }
                
            }
        }

        /// <summary>
        /// Parses the string found for the key with the invariant culture. The default is formatted
        /// with the same culture, so when the key is missing the default round-trips exactly; an
        /// empty or non-numeric value throws inside and yields the default.
        /// </summary>
        private double GetValueFromXmlDocument(XmlDocument yDoc, string yName, double yDefault)
        {
            double retVal = yDefault;
            try
            {
                // Example: value "1.5" gives 1.5 even on a machine whose locale uses a comma as
                // decimal separator, while "1,5" fails to parse here and returns the default.
                retVal = Convert.ToDouble(GetValueFromXmlDocument(yDoc, yName, yDefault.ToString(CultureInfo.InvariantCulture)), CultureInfo.InvariantCulture);
            }
            catch
            {
                retVal = yDefault;
            }
            return retVal;
        }

        /// <summary>
        /// Same lookup as the int overload but 64-bit, so values above int range are kept; text
        /// that is not a whole number returns the default.
        /// </summary>
        private long GetValueFromXmlDocument(XmlDocument yDoc, string yName, long yDefault)
        {
            long retVal = yDefault;
            try
            {
                retVal = Convert.ToInt64(GetValueFromXmlDocument(yDoc, yName, yDefault.ToString()));
            }
            catch
            {
                retVal = yDefault;
            }
            return retVal;
        }

        /// <summary>
        /// Returns the default when the key is missing, the text is not an integer, or it
        /// overflows: "3000000000" throws OverflowException in Convert.ToInt32 and the default
        /// comes back.
        /// </summary>
        private int GetValueFromXmlDocument(XmlDocument yDoc, string yName, int yDefault)
        {
            int retVal = yDefault;
            try
            {
                // Empty value text ("") is found as a value but fails to convert, so it too ends
                // in the default.
                retVal = Convert.ToInt32(GetValueFromXmlDocument(yDoc, yName, yDefault.ToString()));
            }
            catch
            {
                retVal = yDefault;
            }
            return retVal;
        }

        /// <summary>
        /// Base lookup for all typed overloads: scans every &lt;add&gt; directly under
        /// /configuration/appSettings and returns the value attribute of the first whose key
        /// attribute equals yName exactly, case included. Entries without a key attribute are
        /// skipped; when nothing matches, the default comes back unchanged.
        /// </summary>
        private string GetValueFromXmlDocument(XmlDocument yDoc, string yName, string yDefault)
        {
            string retVal = yDefault;
            // An absolute path, so the document root must be <configuration>; a file with another
            // root yields no nodes and every setting falls back.
            XmlNodeList nodeList = yDoc.SelectNodes("/configuration/appSettings/add");
            foreach (XmlNode node in nodeList)
            {
                XmlAttribute keyAttribute = node.Attributes["key"];
                if (keyAttribute != null)
                {
                    // Ordinal comparison: "coreName" does not match "CoreName".
                    if (keyAttribute.Value == yName)
                    {
                        XmlAttribute valueAttribute = node.Attributes["value"];
                        // A matching entry without a value attribute yields the default; the break
                        // below then stops the search, so a later duplicate entry that does carry
                        // a value is never seen.
                        if (valueAttribute != null)
                        {
                            retVal = valueAttribute.Value;                            
                        }
                        // Only the first matching entry counts; later duplicates of the same key
                        // are ignored.
                        break;
                    }
                }
            }
            return retVal;
        }

        /// <summary>
        /// Reads settings from the running process's configuration through
        /// ConfigurationManager.AppSettings. Unlike the file reader it has no overall try/catch, so
        /// a boolean value that Convert.ToBoolean rejects, or a failure in EnumWalker, throws out
        /// of the method with earlier settings already changed. It reads the IPC counters, the
        /// info-service URLs, SQLMaxPoolSize and the socket-cache settings that the file reader
        /// skips.
        /// </summary>
        public void ReadFromAppSettings()
        {
            // Empties the additional settings first; nothing in this method refills them, so any
            // set before the call are gone afterwards.
            _addtionalAppSettings.Clear();
            CoreName = GetAppSettingsValue("CoreName", CoreName);
            ClientTCPChannelCount = GetAppSettingsValue("ClientChannelCount", ClientTCPChannelCount);
            ClientIPCChannelCount = GetAppSettingsValue("ClientIPCChannelCount", ClientIPCChannelCount);
            ClientTCPChannelBindTo = GetAppSettingsValue("ClientTCPChannelBindTo", ClientTCPChannelBindTo);
            ClientSideMaxPortNumber = GetAppSettingsValue("ClientSideMaxPortNumber", ClientSideMaxPortNumber);
            ClientSideMinPortNumber = GetAppSettingsValue("ClientSideMinPortNumber", ClientSideMinPortNumber);
            ClientSideMaxIPCCounter = GetAppSettingsValue("ClientSideMaxIPCCounter", ClientSideMaxIPCCounter);
            ClientSideMinIPCCounter = GetAppSettingsValue("ClientSideMinIPCCounter", ClientSideMinIPCCounter);
            // Admin URL lists fall back to their current raw comma strings when the keys are
            // absent.
            SetCoreAdminUrls(GetAppSettingsValue("CoreAdminUrl", GetCoreAdminUrls()));
            SetCoreAdminInfoServiceUrls(GetAppSettingsValue("CoreAdminInfoServiceUrl", GetCoreAdminInfoServiceUrls()));
            ServiceEventSourceName = GetAppSettingsValue("ServiceEventSourceName", ServiceEventSourceName);
            ServiceName = GetAppSettingsValue("ServiceName", ServiceName);
            ServicePassword = GetAppSettingsValue("ServicePassword", ServicePassword);
            ServiceUserName = GetAppSettingsValue("ServiceUserName", ServiceUserName);
            DependendServiceNames = GetAppSettingsValue("DependendServiceNames", DependendServiceNames);
            MachineName = GetAppSettingsValue("MachineName", MachineName);
            // As in the file reader, both executable paths fall back to the just-read MachineName
            // rather than to their own current values.
            LocalExecutablePath = GetAppSettingsValue("LocalExecutablePath", MachineName);
            RemoteExecutablePath = GetAppSettingsValue("RemoteExecutablePath", MachineName);
            BindToIPAddress = GetAppSettingsValue("BindToIPAddress", BindToIPAddress);
            string serviceAccountTypeName = GetAppSettingsValue("ServiceAccountType", ServiceAccountType.ToString());
            EnumWalker walker = new EnumWalker(typeof(ServiceAccount));
            ServiceAccountType = (ServiceAccount)walker.GetValueFromName(serviceAccountTypeName);
            // Both key-provider names fall back to ServiceName when absent: with ServiceName
            // "CoreService" and no key, each becomes "CoreService".
            KeyProviderAssemblyName = GetAppSettingsValue("KeyProviderAssemblyName", ServiceName);
            KeyProviderClassName = GetAppSettingsValue("KeyProviderClassName", ServiceName);
            AutoStartCore = Convert.ToBoolean(GetAppSettingsValue("AutoStartCore", "false"));
            LogsEnabled = Convert.ToBoolean(GetAppSettingsValue("LogsEnabled", "false"));
            UseHostNames = Convert.ToBoolean(GetAppSettingsValue("UseHostNames", "true"));
            // A missing key turns the GC collector on here, whereas the file reader falls back to
            // false.
            GCCollectorActive = Convert.ToBoolean(GetAppSettingsValue("GCCollectorActive", "true"));    
            GCCollectorIntervallMinutes = GetAppSettingsValue("GCCollectorIntervallMinutes", 2.0);
            GCCollectorThresholdKBytes = GetAppSettingsValue("GCCollectorThresholdKBytes", 12288L);
            DefaultSqlWorkerRetryCount = GetAppSettingsValue("DefaultSqlWorkerRetryCount", 3);
            DefaultCommandTimeOut = GetAppSettingsValue("DefaultCommandTimeOut", 120);
            CoreStartDelaySeconds = GetAppSettingsValue("CoreStartDelaySeconds", 120);            
            // Missing key gives 5000 KB here, not the 5120 that ResetToDefault and the file reader
            // use.
            MaximumLogSizeKB = GetAppSettingsValue("MaximumLogSizeKB", 5000);
            SQLMaxPoolSize = GetAppSettingsValue("SQLMaxPoolSize", 100);
            try
            {
                // Enum.Parse is case-sensitive by default, so "default" in lower case throws and
                // the catch below applies.
                SocketCachePolicy = (SocketCachePolicy)Enum.Parse(typeof(SocketCachePolicy), GetAppSettingsValue("SocketCachePolicy", "Default"));
            }
            catch
            {
                // Any parse failure, including an unknown name, falls back to Default rather than
                // keeping the previous policy.
                SocketCachePolicy = SocketCachePolicy.Default;
            }
            // A missing or non-integer value gives -1.
            SocketCacheTimeOutSeconds = GetAppSettingsValue("SocketCacheTimeOutSeconds", -1);
            ApplicationEnabledProcessorCount = GetAppSettingsValue("ApplicationEnabledProcessorCount", 0);            
            MinCompletionPortThreads = GetAppSettingsValue("MinCompletionPortThreads", 0);
            MinWorkerThreads = GetAppSettingsValue("MinWorkerThreads", 0);
            // No range check: whatever integer is configured is cast straight into the enum.
            RemotingEncryptionLevel = (RemotingEncryptionLevel)GetAppSettingsValue("RemotingEncryptionLevel", 0);
            UseJLogging = Convert.ToBoolean(GetAppSettingsValue("UseJLogging", "false"));
            JLoggingDirectory = GetAppSettingsValue("JLoggingDirectory", "");
            UDPSubscriptionsMinPortNumber = GetAppSettingsValue("UdpSubscriptionsMinPortNumber", CoreDynamicConfiguration.DEFAULT_UDPSubscriptionsMinPortNumber);
            UDPSubscriptionsMaxPortNumber = GetAppSettingsValue("UdpSubscriptionsMaxPortNumber", CoreDynamicConfiguration.DEFAULT_UDPSubscriptionsMaxPortNumber);
            ThrottelingMaximumAccessesPerHour = GetAppSettingsValue("ThrottelingMaximumAccessesPerHour", 100000);
            ThrottelingActive = Convert.ToBoolean(GetAppSettingsValue("ThrottelingActive", "false"));
        }

        /// <summary>
        /// Builds a new XML document with configuration/appSettings and one &lt;add key value&gt;
        /// per setting, in a fixed order, then the additional settings. Key names match what the
        /// two readers look for, so the result can be fed back to ReadFromAppSettings or
        /// ReadFromAppSettingsConfigFile. Nothing is written to disk here; Save does that.
        /// </summary>
        public XmlDocument ExportToXmlConfig()
        {            
            XmlDocument doc = new XmlDocument();
            
            // In a new document both elements are always absent, so CheckNode creates them; the
            // document node itself acts as parent for the root element.
            XmlNode nRoot = CheckNode( doc, "configuration", doc );
            XmlNode nAppSettings = CheckNode(nRoot, "appSettings", doc);
            // Each call appends a new <add> element; entries are never merged or replaced.
            CreateAddNode( nAppSettings, "CoreName", CoreName, doc );
            CreateAddNode( nAppSettings, "CoreAdminUrl", GetCoreAdminUrls(), doc );
            CreateAddNode( nAppSettings, "CoreAdminInfoServiceUrl", GetCoreAdminInfoServiceUrls(), doc );
            CreateAddNode( nAppSettings, "ClientSideMaxPortNumber", ClientSideMaxPortNumber.ToString(), doc );
            CreateAddNode( nAppSettings, "ClientSideMinPortNumber", ClientSideMinPortNumber.ToString(), doc );
            CreateAddNode( nAppSettings, "ClientSideMaxIPCCounter", ClientSideMaxIPCCounter.ToString(), doc );
            CreateAddNode( nAppSettings, "ClientSideMinIPCCounter", ClientSideMinIPCCounter.ToString(), doc );
            CreateAddNode( nAppSettings, "ClientChannelCount", ClientTCPChannelCount.ToString(), doc );
            CreateAddNode( nAppSettings, "ClientTCPChannelBindTo", ClientTCPChannelBindTo, doc );
            CreateAddNode( nAppSettings, "ClientIPCChannelCount", ClientIPCChannelCount.ToString(), doc );
            // The only place this value leaves the object, under a key with a lower-case "n" that
            // neither reader reads.
            CreateAddNode( nAppSettings, "ServiceEventLogname", ServiceEventLogName, doc );
            CreateAddNode( nAppSettings, "ServiceEventSourceName", ServiceEventSourceName, doc );
            CreateAddNode( nAppSettings, "ServiceName", ServiceName, doc );
            CreateAddNode( nAppSettings, "ServicePassword", ServicePassword, doc );
            CreateAddNode( nAppSettings, "ServiceUserName", ServiceUserName, doc );
            CreateAddNode( nAppSettings, "DependendServiceNames", DependendServiceNames, doc );
            CreateAddNode( nAppSettings, "MachineName", MachineName, doc );
            CreateAddNode( nAppSettings, "LocalExecutablePath", LocalExecutablePath, doc );
            CreateAddNode( nAppSettings, "RemoteExecutablePath", RemoteExecutablePath, doc );
            CreateAddNode( nAppSettings, "BindToIPAddress", BindToIPAddress, doc );
            CreateAddNode( nAppSettings, "ServiceAccountType", ServiceAccountType.ToString(), doc );
            CreateAddNode( nAppSettings, "KeyProviderAssemblyName", KeyProviderAssemblyName, doc );
            CreateAddNode( nAppSettings, "KeyProviderClassName", KeyProviderClassName, doc );
            // Booleans are written as lower-case "true"/"false", which Convert.ToBoolean in both
            // readers accepts.
            CreateAddNode( nAppSettings, "AutoStartCore", AutoStartCore ? "true" : "false", doc );
            CreateAddNode( nAppSettings, "LogsEnabled", LogsEnabled ? "true" : "false", doc );
            CreateAddNode( nAppSettings, "UseHostNames", UseHostNames ? "true" : "false", doc );
            CreateAddNode( nAppSettings, "GCCollectorActive", GCCollectorActive ? "true" : "false", doc );
            // Invariant formatting here matches the invariant parsing in the double and long
            // reader overloads.
            CreateAddNode( nAppSettings, "GCCollectorIntervallMinutes", GCCollectorIntervallMinutes.ToString(CultureInfo.InvariantCulture), doc);
            CreateAddNode( nAppSettings, "GCCollectorThresholdKBytes", GCCollectorThresholdKBytes.ToString(CultureInfo.InvariantCulture), doc);
            CreateAddNode( nAppSettings, "DefaultCommandTimeOut", DefaultCommandTimeOut.ToString(CultureInfo.InvariantCulture), doc);
            CreateAddNode( nAppSettings, "DefaultSqlWorkerRetryCount", DefaultSqlWorkerRetryCount.ToString(CultureInfo.InvariantCulture), doc);
            CreateAddNode( nAppSettings, "CoreStartDelaySeconds", CoreStartDelaySeconds.ToString(CultureInfo.InvariantCulture), doc);            
            CreateAddNode( nAppSettings, "MaximumLogSizeKB", MaximumLogSizeKB.ToString(CultureInfo.InvariantCulture), doc);
            CreateAddNode( nAppSettings, "SQLMaxPoolSize", SQLMaxPoolSize.ToString(CultureInfo.InvariantCulture), doc);
            CreateAddNode( nAppSettings, "SocketCachePolicy", SocketCachePolicy.ToString(), doc);
            CreateAddNode( nAppSettings, "SocketCacheTimeOutSeconds", SocketCacheTimeOutSeconds.ToString(), doc);
            CreateAddNode( nAppSettings, "ApplicationEnabledProcessorCount", ApplicationEnabledProcessorCount.ToString(), doc);
            CreateAddNode( nAppSettings, "MinWorkerThreads", MinWorkerThreads.ToString(), doc);
            CreateAddNode( nAppSettings, "MinCompletionPortThreads", MinCompletionPortThreads.ToString(), doc);
            // Written as its integer value because both readers parse this key as an int and cast
            // it.
            CreateAddNode( nAppSettings, "RemotingEncryptionLevel", ((int)RemotingEncryptionLevel).ToString(), doc);
            CreateAddNode( nAppSettings, "UseJLogging", UseJLogging ? "true" : "false", doc);
            CreateAddNode( nAppSettings, "JLoggingDirectory", JLoggingDirectory, doc);
            CreateAddNode( nAppSettings, "UdpSubscriptionsMinPortNumber", UDPSubscriptionsMinPortNumber.ToString(), doc);
            CreateAddNode( nAppSettings, "UdpSubscriptionsMaxPortNumber", UDPSubscriptionsMaxPortNumber.ToString(), doc);
            CreateAddNode( nAppSettings, "ThrottelingMaximumAccessesPerHour", ThrottelingMaximumAccessesPerHour.ToString(), doc);
            CreateAddNode( nAppSettings, "ThrottelingActive", ThrottelingActive ? "true" : "false", doc);
            // Additional settings come after the fixed keys. If one reuses a fixed key name, two
            // entries share that key, and the file reader's first-match rule picks the fixed one.
            foreach (KeyValuePair<string, string> pair in AddtionalAppSettings)
            {
                CreateAddNode( nAppSettings, pair.Key, pair.Value, doc);
            }
            return doc;
        }
        /// <summary>
        /// Writes the exported document to the given path; an existing file there is overwritten,
        /// and any I/O exception reaches the caller since nothing is caught here.
        /// </summary>
        public void Save(string yFullPath)
        {
            XmlDocument doc = ExportToXmlConfig();
            doc.Save(yFullPath);
        }

        /// <summary>
        /// Returns the first child element of yNode named yNodeName, creating and appending it when
        /// none exists, so calling it twice never produces two such elements.
        /// </summary>
        private XmlNode CheckNode(XmlNode yNode,string yNodeName, XmlDocument yDocument)
        {
            // A plain name used as an XPath expression selects child elements only, not deeper
            // descendants.
            XmlNode n = yNode.SelectSingleNode( yNodeName );
            if( n == null )
            {
                n = yDocument.CreateElement( yNodeName );
                yNode.AppendChild(n);
            }
            return n;
        }

        /// <summary>
        /// Creates an &lt;add&gt; element with key then value attributes and appends it to yNode;
        /// there is no check for an existing entry with the same key.
        /// </summary>
        private void CreateAddNode( XmlNode yNode, string yName, string yValue, XmlDocument yDocument)
        {
            XmlNode n             = yDocument.CreateElement( "add" );
            XmlAttribute att       = yDocument.CreateAttribute( "key" );
            att.Value              = yName;            
            XmlAttribute att2      = yDocument.CreateAttribute( "value" );
            att2.Value             = yValue;
            n.Attributes.Append( att );
            n.Attributes.Append( att2 );
            // Appending moves the element into the tree; a value of null or "" still produces the
            // attribute, with an empty value.
            yNode.AppendChild(n);
        }


        /// <summary>
        /// Formats the default with the invariant culture, reads the string setting, and parses it
        /// with the same culture; empty or unparsable text gives back the default.
        /// </summary>
        private double GetAppSettingsValue(string yName, double yDefault)
        {
            double retVal = yDefault;
            // The string lookup sits outside the try, so only parsing failures are caught here.
            string s = GetAppSettingsValue(yName, yDefault.ToString(CultureInfo.InvariantCulture));
            try
            {
                retVal = Convert.ToDouble(s, CultureInfo.InvariantCulture);
            }
            catch
            {
                retVal = yDefault;
            }
            return retVal;
        }

        /// <summary>
        /// 64-bit counterpart: a missing key yields the default, and non-integer text falls back to
        /// it through the catch.
        /// </summary>
        private long GetAppSettingsValue(string yName, long yDefault)
        {
            long retVal = yDefault;
            string s = GetAppSettingsValue(yName, yDefault.ToString());
            try
            {
                retVal = Convert.ToInt64(s);
            }
            catch
            {
                retVal = yDefault;
            }
            return retVal;
        }

        /// <summary>
        /// Int counterpart; used for ports, counts, timeouts and the encryption-level integer.
        /// </summary>
        private int GetAppSettingsValue(string yName, int yDefault)
        {
            int retVal = yDefault;
            string s = GetAppSettingsValue(yName, yDefault.ToString());
            try
            {
                // Overflow ends in the default too: "3000000000" exceeds int range,
                // Convert.ToInt32 throws, and yDefault is returned.
                retVal = Convert.ToInt32(s);
            }
            catch
            {
                retVal = yDefault;
            }
            return retVal;
        }

        /// <summary>
        /// Base lookup for the app-config overloads: returns the configured string, including an
        /// empty one, when the key exists, and yDefault only when the key is absent.
        /// </summary>
        private string GetAppSettingsValue(string yName, string yDefault)
        {
            string retVal = yDefault;
            // AppSettings returns null for a missing key, which is the only case that selects the
            // default.
            string s = ConfigurationManager.AppSettings[yName];
            if (s != null)
            {
                retVal = s;
            }
            return retVal;
        }

        #endregion

    }
}
