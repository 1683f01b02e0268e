/*
 * Holds the client's static settings, keeps them in the ClientConfig section of the
 * ClientStaticConfiguration special config file, and gives each one a get/set property. Field
 * initializers supply the defaults. Load overwrites fields only when the file exists, and Save
 * writes every value back through one XmlInfoDocument. ClientEnvironment reads the channel, port,
 * socket and encryption values when it registers its channels. It also copies
 * UseLocalAppPathAsClientBin into ClientDirectories before the folders are created, so Load has to
 * run before CreateClientEnvironment if file values are to take effect. Mandant delivery versions
 * are stored as a counted list of id and date pairs in invariant culture.
 */
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Runtime.Remoting.Channels;
using CALNETEC.Common;
using CALNETEC.Common.Net;

namespace CALNETEC.CAClient.Remoting.Client
{
    public class ClientStaticConfiguration
    {
        /// <summary>
        /// The body runs after the field initializers, so the de-DE initializer is always replaced
        /// by the current culture's name. Load keeps that name when the file has no LanguageCulture
        /// entry.
        /// </summary>
        public ClientStaticConfiguration()
        {
            this._languageCulture = System.Globalization.CultureInfo.CurrentCulture.Name;
        }

        private string _coreAdminRemoteServiceUrl = string.Empty;
        /// <summary>
        /// One TCP channel by default. ClientEnvironment registers exactly this many.
        /// </summary>
        private int _channelCount = 1;

        /// <summary>
        /// Channel i is given _minPortNumber + i as its lower bound, and every channel gets
        /// _maxPortNumber as its upper bound.
        /// </summary>
        private int _minPortNumber = 11200;
        private int _maxPortNumber = 11300;
        /// <summary>
        /// Zero by default, so no IPC channel is registered unless the file or a caller raises it.
        /// </summary>
        private int _ipcChannelCount = 0;
        /// <summary>
        /// First counter tried for IPC registration. _maxIpcCounterNumber is passed as the upper
        /// bound on every attempt.
        /// </summary>
        private int _minIpcCounterNumber = 1;
        private int _maxIpcCounterNumber = 200;
        private string _languageCulture = "de-DE";
        /// <summary>
        /// Maps a mandant Guid to a DateTime. Only Load and Save touch it here.
        /// </summary>
        private Hashtable _mandantenClientDeliveryVersions = new Hashtable();
        private bool _use64bitIfAvailable = false;

        private bool _useHostNames = true;
        private bool _useHostFinder = true;
        private bool _useActiveDirectory = true;
        private bool _useLocalAppPathAsClientBin = false;
        private bool _enableSearchForCoreAdmin = true;
        private string _localInstallationCoreAdminServiceName = "";
        private SocketCachePolicy _socketCachePolicy = SocketCachePolicy.Default;
        /// <summary>
        /// -1 is the default, and also the value restored whenever the timeout cannot be read.
        /// </summary>
        private int _socketCacheTimeOutSeconds = -1;
        /// <summary>
        /// Empty by default. It is passed unchanged to every TCP channel registration.
        /// </summary>
        private string _bindTo = "";

        /// <summary>
        /// The load balancing bounds default to 0 and 100 and are read and written as whole
        /// numbers.
        /// </summary>
        private int _minimumLoadBalancingIndexPercentage = 0;
        private int _maximumLoadBalancingIndexPercentage = 100;

        private bool _checkForVersionConflict = true;
        private bool _enableLogging = false;
        private bool _fullVersionCheck = false;
        private bool _useWindowsUserNameForWorkstationName = false;
        private string _workstationNamePostFix = "";

        /// <summary>
        /// Starts as an empty array rather than null. Load replaces it with the parsed
        /// comma-separated list.
        /// </summary>
        private string[] _pelmetraExtensionsToLink = new string[] { };

        /// <summary>
        /// Only None and EncryptAndSignMessages survive a Save and Load, because the file keeps a
        /// single boolean.
        /// </summary>
        private RemotingEncryptionLevel _remotingNetworkEncryptionLevel = RemotingEncryptionLevel.None;

        /// <summary>
        /// UDP subscription delivery is on by default, with ports 5210 to 5299. The property
        /// exposing this flag is UseUDPSubscriptions.
        /// </summary>
        private bool _useUDPSubscriptionDelivery = true;
        private int _udpSubscriptionsMinPortNumber = 5210;
        private int _udpSubscriptionsMaxPortNumber = 5299;

        /// <summary>
        /// ClientEnvironment uses this as an array length, so a negative value throws
        /// OverflowException when the environment is built.
        /// </summary>
        public int ChannelCount
        {
            get
            {
                return _channelCount;
            }
            set
            {
                _channelCount = value;
            }
        }


        /// <summary>
        /// Offset by the channel index for each TCP channel. See _minPortNumber.
        /// </summary>
        public int MinPortNumber
        {
            get
            {
                return _minPortNumber;
            }
            set
            {
                _minPortNumber = value;
            }
        }

        public int MaxPortNumber
        {
            get
            {
                return _maxPortNumber;
            }
            set
            {
                _maxPortNumber = value;
            }
        }
        public int IpcChannelCount
        {
            get
            {
                return _ipcChannelCount;
            }
            set
            {
                _ipcChannelCount = value;
            }
        }
        /// <summary>
        /// Starting counter for the first IPC registration. Later attempts start from
        /// RemotingUtilities.MaxUsedCounterNr + 1 instead.
        /// </summary>
        public int MinIpcCounterNumber
        {
            get
            {
                return _minIpcCounterNumber;
            }
            set
            {
                _minIpcCounterNumber = value;
            }
        }
        public int MaxIpcCounterNumber
        {
            get
            {
                return _maxIpcCounterNumber;
            }
            set
            {
                _maxIpcCounterNumber = value;
            }
        }

        /// <summary>
        /// ClientEnvironment.LoginServiceUrl passes this to UrlUmmuenzen together with the login
        /// service URL it retrieves.
        /// </summary>
        public string CoreAdminRemoteServiceUrl
        {
            get
            {
                return this._coreAdminRemoteServiceUrl;
            }
            set
            {
                this._coreAdminRemoteServiceUrl = value;
            }
        }


        public string LangCulture
        {
            get
            {
                return this._languageCulture;
            }
            set
            {
                this._languageCulture = value;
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

        public bool UseHostFinder
        {
            get
            {
                return _useHostFinder;
            }
            set
            {
                _useHostFinder = value;
            }
        }

        public bool UseActiveDirectory
        {
            get
            {
                return _useActiveDirectory;
            }
            set
            {
                _useActiveDirectory = value;
            }
        }

        /// <summary>
        /// ClientEnvironment copies this into ClientDirectories.UseLocalApplicationFolder. When
        /// true and the root environment variable is unset, the root becomes
        /// LocalApplicationData\CALNETEC.
        /// </summary>
        public bool UseLocalAppPathAsClientBin
        {
            get
            {
                return _useLocalAppPathAsClientBin;
            }
            set
            {
                _useLocalAppPathAsClientBin = value;
            }
        }

        public bool EnableSearchForCoreAdmin
        {
            get
            {
                return _enableSearchForCoreAdmin;
            }
            set
            {
                _enableSearchForCoreAdmin = value;
            }
        }

        public string LocalInstallationCoreAdminServiceName
        {
            get
            {
                return _localInstallationCoreAdminServiceName;
            }
            set
            {
                _localInstallationCoreAdminServiceName = value;
            }
        }


        /// <summary>
        /// Passed to each TCP channel registration. Load falls back to Default when the stored text
        /// is not a valid member name.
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

        public string BindTo
        {
            get
            {
                return _bindTo;
            }
            set
            {
                _bindTo = value;
            }
        }

        public bool Use64bitIfAvailable
        {
            get
            {
                return _use64bitIfAvailable;
            }
            set
            {
                _use64bitIfAvailable = value;
            }
        }
      

        /// <summary>
        /// Does nothing when the file does not exist, so all fields keep their current values. When
        /// it exists, each key is read with a fallback: some use the field's current value, others
        /// a fixed literal. Keys with a literal fallback reset values a caller may have set before
        /// Load whenever the file lacks them.
        /// </summary>
        public void Load()
        {

            string configFile = KonfigurationFiles.GetSpecialConfigFile(SpecialConfigFile.ClientStaticConfiguration);
            string sectionName = "ClientConfig";
            XmlInfoDocument doc = new XmlInfoDocument();
            if (File.Exists(configFile))
            {
                doc.FileName = configFile;

                // Falls back to a fixed string, not the field's current value.
                _coreAdminRemoteServiceUrl = doc.GetInfo(new XmlPath(sectionName, "CoreAdminRemoteServiceUrl"), @"[CALNETEC]CoreAdmin");
                _channelCount = doc.GetInfo(new XmlPath(sectionName, "ChannelCount"), _channelCount);
                _maxPortNumber = doc.GetInfo(new XmlPath(sectionName, "MaxPortNumber"), _maxPortNumber);
                _minPortNumber = doc.GetInfo(new XmlPath(sectionName, "MinPortNumber"), _minPortNumber);
                _udpSubscriptionsMinPortNumber = doc.GetInfo(new XmlPath(sectionName, "UdpSubscriptionsMinPortNumber"), _udpSubscriptionsMinPortNumber);
                _udpSubscriptionsMaxPortNumber = doc.GetInfo(new XmlPath(sectionName, "UdpSubscriptionsMaxPortNumber"), _udpSubscriptionsMaxPortNumber);
                _ipcChannelCount = doc.GetInfo(new XmlPath(sectionName, "IpcChannelCount"), _ipcChannelCount);
                _maxIpcCounterNumber = doc.GetInfo(new XmlPath(sectionName, "MaxIpcCounterNumber"), _maxIpcCounterNumber);
                _minIpcCounterNumber = doc.GetInfo(new XmlPath(sectionName, "MinIpcCounterNumber"), _minIpcCounterNumber);
                // These keys fall back to fixed literals. A missing BindTo, for example, always
                // yields an empty string.
                _bindTo = doc.GetInfo(new XmlPath(sectionName, "BindTo"), "");
                _languageCulture = doc.GetInfo(new XmlPath(sectionName, "LanguageCulture"), _languageCulture);
                _useHostNames = doc.GetInfo(new XmlPath(sectionName, "UseHostNames"), true);
                _useHostFinder = doc.GetInfo(new XmlPath(sectionName, "UseHostFinder"), true);
                _use64bitIfAvailable = doc.GetInfo(new XmlPath(sectionName, "Use64bitIfAvailable"), false);
                _checkForVersionConflict= doc.GetInfo(new XmlPath(sectionName, "CheckForVersionConflict"), true);
                _useUDPSubscriptionDelivery = doc.GetInfo(new XmlPath(sectionName, "UseUDPSubscriptionDelivery"), true);
                _enableLogging = doc.GetInfo(new XmlPath(sectionName, "EnableLogging"), false);
                
                _useActiveDirectory = doc.GetInfo(new XmlPath(sectionName, "UseActiveDirectory"), true);
                _useLocalAppPathAsClientBin = doc.GetInfo(new XmlPath(sectionName, "UseLocalAppPathAsClientBin"), false);
                _enableSearchForCoreAdmin = doc.GetInfo(new XmlPath(sectionName, "EnableSearchForCoreAdmin"), true);

                _fullVersionCheck = doc.GetInfo(new XmlPath(sectionName, "FullVersionCheck"), false);
                _useWindowsUserNameForWorkstationName = doc.GetInfo(new XmlPath(sectionName, "UseWindowsUserNameForWorkstationName"), false);
                _workstationNamePostFix = doc.GetInfo(new XmlPath(sectionName, "WorkstationNamePostFix"), "");

                // Goes through the property setter, so a missing key replaces the array with
                // whatever ParseList returns for an empty string.
                this.PELMETRAExtensionsToLink = CommaSeparated.ParseList(doc.GetInfo(new XmlPath(sectionName, "PELMETRAExtensionsToLink"), ""));

                _localInstallationCoreAdminServiceName = doc.GetInfo(new XmlPath(sectionName, "LocalInstallationCoreAdminServiceName"), _localInstallationCoreAdminServiceName);
                _minimumLoadBalancingIndexPercentage = doc.GetInfo(new XmlPath(sectionName, "MinimumLoadBalancingIndexPercentage"), _minimumLoadBalancingIndexPercentage);
                _maximumLoadBalancingIndexPercentage = doc.GetInfo(new XmlPath(sectionName, "MaximumLoadBalancingIndexPercentage"), _maximumLoadBalancingIndexPercentage);


                // The file stores only a flag. True maps to EncryptAndSignMessages and false to
                // None.
                bool encryptAndSignRemotingMessages = doc.GetInfo(new XmlPath(sectionName, "EncryptAndSignRemotingMessages"), false);
                this._remotingNetworkEncryptionLevel = encryptAndSignRemotingMessages ? CALNETEC.Common.Net.RemotingEncryptionLevel.EncryptAndSignMessages : CALNETEC.Common.Net.RemotingEncryptionLevel.None;

                try
                {
                    // The default is written as text and parsed back, so a missing key gives
                    // Default. Unknown text makes Enum.Parse throw, and the catch also gives
                    // Default.
                    _socketCachePolicy = (SocketCachePolicy)Enum.Parse(typeof(SocketCachePolicy), doc.GetInfo(new XmlPath(sectionName, "SocketCachePolicy"), SocketCachePolicy.Default.ToString()));
                }
                catch
                {
                    _socketCachePolicy = SocketCachePolicy.Default;
                }
                try
                {
                    // Any exception while reading falls back to -1, the same as a missing key.
                    _socketCacheTimeOutSeconds = doc.GetInfo(new XmlPath(sectionName, "SocketCacheTimeOutSeconds"), -1);
                }
                catch
                {
                    _socketCacheTimeOutSeconds = -1;
                }
                
                XmlPath mandantenVersionsSubPath = new XmlPath(sectionName, "MandantenVersions");
                // The list is stored as a count plus numbered keys. For example, a count of 2
                // reads MandantId0/Version0 and MandantId1/Version1.
                int anzahl = doc.GetInfo(new XmlPath(mandantenVersionsSubPath, "Anzahl"), 0);
                // An empty culture name gives the invariant culture, so dates parse the same way
                // on every machine. Save formats with the same culture.
                CultureInfo invariantCulture = new CultureInfo("", true);
                // The table is cleared so repeated Load calls do not accumulate entries.
                _mandantenClientDeliveryVersions.Clear();
                for (int i = 0; i < anzahl; i++)
                {
                    // A missing id falls back to Guid.Empty and a missing date to
                    // DateTime.MinValue, so a gap in the numbering adds an entry keyed Guid.Empty.
                    string idString = doc.GetInfo(new XmlPath(mandantenVersionsSubPath, "MandantId" + i.ToString()), Guid.Empty.ToString());
                    string versionString = doc.GetInfo(new XmlPath(mandantenVersionsSubPath, "Version" + i.ToString()), DateTime.MinValue.ToString(invariantCulture));
                    // Malformed id or date text makes the Guid constructor or DateTime.Parse throw
                    // out of Load. Every field read before that point has already been
                    // overwritten.
                    Guid currentId = new Guid(idString);
                    DateTime currentVersion = DateTime.Parse(versionString, invariantCulture);
                    // Uses the indexer, so a repeated id keeps the date from the highest index.
                    _mandantenClientDeliveryVersions[currentId] = currentVersion;
                }

            }
        }

        /// <summary>
        /// Opens the existing file first, as Load does, so the values below are written into its
        /// content instead of a fresh document. Every field that Load reads is written here, and
        /// the file is then saved to the same path.
        /// </summary>
        public void Save()
        {
            string configFile = KonfigurationFiles.GetSpecialConfigFile(SpecialConfigFile.ClientStaticConfiguration);
            string sectionName = "ClientConfig";
            XmlInfoDocument doc = new XmlInfoDocument();
            if (File.Exists(configFile))
            {
                doc.FileName = configFile;
            }
            doc.SetInfo(new XmlPath(sectionName, "CoreAdminRemoteServiceUrl"), _coreAdminRemoteServiceUrl);
            doc.SetInfo(new XmlPath(sectionName, "ChannelCount"), _channelCount);
            doc.SetInfo(new XmlPath(sectionName, "MaxPortNumber"), _maxPortNumber);
            doc.SetInfo(new XmlPath(sectionName, "MinPortNumber"), _minPortNumber);
            doc.SetInfo(new XmlPath(sectionName, "UdpSubscriptionsMinPortNumber"), _udpSubscriptionsMinPortNumber);
            doc.SetInfo(new XmlPath(sectionName, "UdpSubscriptionsMaxPortNumber"), _udpSubscriptionsMaxPortNumber);
            doc.SetInfo(new XmlPath(sectionName, "IpcChannelCount"), _ipcChannelCount);
            doc.SetInfo(new XmlPath(sectionName, "MaxIpcCounterNumber"), _maxIpcCounterNumber);
            doc.SetInfo(new XmlPath(sectionName, "MinIpcCounterNumber"), _minIpcCounterNumber);
            doc.SetInfo(new XmlPath(sectionName, "BindTo"), _bindTo);
            doc.SetInfo(new XmlPath(sectionName, "LanguageCulture"), _languageCulture);
            doc.SetInfo(new XmlPath(sectionName, "UseUDPSubscriptionDelivery"), _useUDPSubscriptionDelivery);
            doc.SetInfo(new XmlPath(sectionName, "UseHostNames"), _useHostNames);
            doc.SetInfo(new XmlPath(sectionName, "UseHostFinder"), _useHostFinder);
            doc.SetInfo(new XmlPath(sectionName, "UseActiveDirectory"), _useActiveDirectory);
            doc.SetInfo(new XmlPath(sectionName, "UseLocalAppPathAsClientBin"), _useLocalAppPathAsClientBin);
            doc.SetInfo(new XmlPath(sectionName, "Use64bitIfAvailable"), _use64bitIfAvailable);
            doc.SetInfo(new XmlPath(sectionName, "CheckForVersionConflict"), _checkForVersionConflict);
            doc.SetInfo(new XmlPath(sectionName, "EnableLogging"), _enableLogging);
            doc.SetInfo(new XmlPath(sectionName, "EnableSearchForCoreAdmin"), _enableSearchForCoreAdmin);
            doc.SetInfo(new XmlPath(sectionName, "FullVersionCheck"), _fullVersionCheck);

            doc.SetInfo(new XmlPath(sectionName, "UseWindowsUserNameForWorkstationName"), _useWindowsUserNameForWorkstationName);
            doc.SetInfo(new XmlPath(sectionName, "WorkstationNamePostFix"), _workstationNamePostFix);

            doc.SetInfo(new XmlPath(sectionName, "SocketCachePolicy"), _socketCachePolicy.ToString());
            doc.SetInfo(new XmlPath(sectionName, "SocketCacheTimeOutSeconds"), _socketCacheTimeOutSeconds);
            doc.SetInfo(new XmlPath(sectionName, "MinimumLoadBalancingIndexPercentage"), _minimumLoadBalancingIndexPercentage);
            doc.SetInfo(new XmlPath(sectionName, "MaximumLoadBalancingIndexPercentage"), _maximumLoadBalancingIndexPercentage);

            // Only EncryptAndSignMessages is written as true. Any other level is saved as false
            // and loads back as None.
            doc.SetInfo(new XmlPath(sectionName, "EncryptAndSignRemotingMessages"), this._remotingNetworkEncryptionLevel == CALNETEC.Common.Net.RemotingEncryptionLevel.EncryptAndSignMessages);

            // Stored as one comma-separated string, the same form Load passes to
            // CommaSeparated.ParseList.
            doc.SetInfo(new XmlPath(sectionName, "PELMETRAExtensionsToLink"), CommaSeparated.GetList(this.PELMETRAExtensionsToLink));

            CultureInfo invariantCulture = new CultureInfo("", true);

            doc.SetInfo(new XmlPath(sectionName, "LocalInstallationCoreAdminServiceName"), _localInstallationCoreAdminServiceName);

            XmlPath mandantenVersionsSubPath = new XmlPath(sectionName, "MandantenVersions");
            // The count is written first so Load knows how many numbered pairs to read.
            doc.SetInfo(new XmlPath(mandantenVersionsSubPath, "Anzahl"), _mandantenClientDeliveryVersions.Count);
            int i = 0;
            // Pairs are renumbered from 0 in the Hashtable's enumeration order. Load does not
            // depend on that order, since it keys entries by id.
            foreach (Guid currentId in _mandantenClientDeliveryVersions.Keys)
            {
                DateTime currentVersion = (DateTime)_mandantenClientDeliveryVersions[currentId];
                // Formatted with the invariant culture so DateTime.Parse in Load reads it back the
                // same way on any machine.
                string versionString = currentVersion.ToString(invariantCulture);
                string idString = currentId.ToString();
                doc.SetInfo(new XmlPath(mandantenVersionsSubPath, "MandantId" + i.ToString()), idString);
                doc.SetInfo(new XmlPath(mandantenVersionsSubPath, "Version" + i.ToString()), versionString);
                i++;
            }

            // SaveAs writes to the same path that Load reads, whether or not the file existed
            // before.
            doc.SaveAs(configFile);
        }
        
        public int MinimumLoadBalancingIndexPercentage
        {
            get
            {
                return _minimumLoadBalancingIndexPercentage;
            }
            set
            {
                _minimumLoadBalancingIndexPercentage = value;
            }
        }

        public int MaximumLoadBalancingIndexPercentage
        {
            get
            {
                return _maximumLoadBalancingIndexPercentage;
            }
            set
            {
                _maximumLoadBalancingIndexPercentage = value;
            }
        }

        public bool CheckForVersionConflict
        {
            get
            {
                return this._checkForVersionConflict;
            }
            set
            {
                this._checkForVersionConflict = value;
            }
        }

        public bool EnableLogging
        {
            get
            {
                return _enableLogging;
            }
            set
            {
                _enableLogging = value;
            }
        }

        public bool FullVersionCheck
        {
            get
            {
                return _fullVersionCheck;
            }
            set
            {
                _fullVersionCheck = value;
            }
        }

        public bool UseWindowsUserNameForWorkstationName
        {
            get
            {
                return this._useWindowsUserNameForWorkstationName;
            }
            set
            {
                this._useWindowsUserNameForWorkstationName = value;
            }
        }

        public string WorkstationNamePostFix
        {
            get
            {
                return this._workstationNamePostFix;
            }
            set
            {
                this._workstationNamePostFix = value;
            }
        }

        /// <summary>
        /// Passed to each TCP channel registration by ClientEnvironment. See
        /// _remotingNetworkEncryptionLevel for which values survive a Save.
        /// </summary>
        public RemotingEncryptionLevel RemotingNetworkEncryptionLevel
        {
            get
            {
                return this._remotingNetworkEncryptionLevel;
            }
            set
            {
                this._remotingNetworkEncryptionLevel = value;
            }
        }

        /// <summary>
        /// The setter stores the given array itself, with no null check.
        /// </summary>
        public string[] PELMETRAExtensionsToLink
        {
            get { return _pelmetraExtensionsToLink; }
            set { _pelmetraExtensionsToLink = value; }
        }
        
        /// <summary>
        /// Persisted under the key UseUDPSubscriptionDelivery, not under this property's name.
        /// </summary>
        public bool UseUDPSubscriptions
        {
            get
            {
                return this._useUDPSubscriptionDelivery;
            }
            set
            {
                this._useUDPSubscriptionDelivery = value;
            }
        }

        public int UdpSubscriptionsMinPortNumber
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

        public int UdpSubscriptionsMaxPortNumber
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
    }
}
