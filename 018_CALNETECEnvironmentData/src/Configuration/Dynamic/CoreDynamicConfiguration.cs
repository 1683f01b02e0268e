/*
 * Exposes the core service's settings as typed properties over the keyed setting store of
 * SelfStoringDynamicConfigurationBase. Getters read a key through the two-argument indexer with a
 * fallback value, and setters write it back through the one-argument indexer. Several values are
 * kept as strings with their own encoding: hex for the public key, carriage-return lists for
 * plugins, comma lists for admin URLs and a fixed pattern for dates. Static settings, many under
 * keys prefixed with StaticConfig/, are exchanged with a CoreStaticConfiguration through
 * ImportFrom and the CoreStaticConfiguration property. InitializeChildMembers must run before
 * RemoveSettings, InitDefaultSettings or ImportFrom, since those dereference the child collections
 * it creates.
 */
using System;
using System.Globalization;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Security;
using System.Text;
using System.Windows.Forms;
using CALNETEC.Common;
using System.Configuration;
using CALNETEC.Common.Net;
using System.Reflection;
using System.ServiceProcess;
using System.Threading;
using static CALNETEC.Common.Crypt;
using CALNETEC.Environment.Data.Configuration.Static;
using CALNETEC.Common.Exceptions;
using System.Security.Permissions;
using System.Net.Sockets;

namespace CALNETEC.Environment.Data.Configuration.Dynamic
{
	//***************************************************************************
	/// <summary>
	/// Beschreibt die in der entsprechenden XML datenSTRUKTUR zugreifbaren Core-Einstellungen
	/// </summary>
    [Serializable]
    public class CoreDynamicConfiguration : SelfStoringDynamicConfigurationBase, ICoreStaticConfiguration
	{
		/// <summary>
		/// Fallbacks for the UDP subscription getters, also written as defaults by
		/// InitDefaultSettings; the port range runs from 5350 to 5399 unless configured otherwise.
		/// </summary>
		public static bool DEFAULT_UseCoreServiceUDPSubscriptions = false;
		public static int DEFAULT_UDPSubscriptionsMinPortNumber = 5350;
		public static int DEFAULT_UDPSubscriptionsMaxPortNumber = 5399;

		#region Constants

		/// <summary>
		/// Per-hour access thresholds for the three throttling levels; the level 2 value also
		/// serves as the default for ThrottelingMaximumAccessesPerHour.
		/// </summary>
		public const int DEFAULT_ThrottelingLevel1AccessesPerHour = 70000;
		public const int DEFAULT_ThrottelingLevel2AccessesPerHour = 100000;
		public const int DEFAULT_ThrottelingLevel3AccessesPerHour = 120000;

		/// <summary>
		/// Defaults for the per-level wait settings, used both as getter fallbacks and by
		/// InitDefaultSettings.
		/// </summary>
		public const int DEFAULT_ThrottelingLevel1WaitMS = 200;
		public const int DEFAULT_ThrottelingLevel2WaitMS = 500;
		public const int DEFAULT_ThrottelingLevel3WaitMS = 1000;
		#endregion

		#region Fields

		/// <summary>
		/// Created in the constructor, so CoreModules is available on every instance right away.
		/// </summary>
		private CoreModuleConfigurationCollection _coreModules;
		/// <summary>
		/// These three collections stay null until InitializeChildMembers or a property setter
		/// assigns them; RemoveSettings, InitDefaultSettings and the app-setting helpers
		/// dereference them without a null check.
		/// </summary>
		private RemoteChannelDynamicConfigurationCollection _remoteChannels;
		private AdditionalAppSettingDynamicConfigurationCollection _additionalAppSettings;
		private AdditionalAppSettingDynamicConfigurationCollection _additionalClientAppSettings;
		/// <summary>
		/// Created in the constructor under the element name PossibleClientAttributes and only
		/// exposed read-only.
		/// </summary>
		private ClientAttributesConfig _possibleClientAttributes;

		/// <summary>
		/// Pattern used to write both installation dates, so DateTime.MinValue becomes "01.01.0001
		/// 00:00:00" and a moment of 3 March 2021 at 14:05:09 would become "03.03.2021 14:05:09".
		/// </summary>
		private static string _format = "dd.MM.yyyy HH:mm:ss";
		/// <summary>
		/// Culture the date getters parse with, matching the day-first order of _format.
		/// </summary>
		private static CultureInfo _unsereCultureInfo = CultureInfo.CreateSpecificCulture("de-AT");
		#endregion

		#region Constructor
		/// <summary>
		/// Constructor
		/// </summary>
		public CoreDynamicConfiguration()
		{
			// Konstruiert die Kindelemente

			this._coreModules = new CoreModuleConfigurationCollection(this);
            // Only the module collection and the client attribute config are built here; the
            // channel and app-setting collections are left to InitializeChildMembers.
            _possibleClientAttributes = new ClientAttributesConfig(this, "PossibleClientAttributes");

			// Initalisiert die enthaltenen Module
			InitializeModules();
		}
		#endregion

		#region Public Properties

		/// <summary>
		/// Defaults to "UnnamedCore" when nothing is stored; CoreName reads and writes this same
		/// key.
		/// </summary>
		public string Name
		{
			get
			{
				return (string)this["Name", "UnnamedCore"];
			}
			set
			{
				this["Name"] = value;
			}
		}

		public string ApplicationName
		{
			get
			{
				return (string)this["ApplicationName", ""];
			}
			set
			{
				this["ApplicationName"] = value;
			}
		}

		/// <summary>
		/// A stored value of -1 is also the fallback when the key is missing.
		/// </summary>
		public int SocketCacheTimeOutSeconds
		{
			get
			{
				return (int)this["SocketCacheTimeOutSeconds", -1];
			}
			set
			{
				this["SocketCacheTimeOutSeconds"] = value;
			}
		}

		public SocketCachePolicy SocketCachePolicy
		{
			get
			{
				string sSocketCachePolicy = (string)this["SocketCachePolicy", "Default"];
				try
				{
					// The stored enum name is parsed back; any exception, for example for an
					// unknown name such as "Foo", yields SocketCachePolicy.Default instead of
					// propagating.
					return (SocketCachePolicy)Enum.Parse(typeof(SocketCachePolicy), sSocketCachePolicy);
				}
				catch
				{
					return SocketCachePolicy.Default;
				}
			}
			set
			{
				// Stored as the enum's name so the getter's Enum.Parse can read it back.
				this["SocketCachePolicy"] = value.ToString();
			}
		}

		public bool UseHostNames
		{
            get {
                // Falls back to true when the key is absent, unlike the other boolean flags here,
                // which default to false.
                return (bool)this["UseHostNames", true];
            }
			set
			{
				this["UseHostNames"] = value;
			}
		}

		public bool GCCollectorActive
		{
			get
			{
				return (bool)this["GCCollectorActive", false];
			}
			set
			{
				this["GCCollectorActive"] = value;
			}
		}

		public XMLBoolean UseServerGC
		{
			get
			{
				// Tri-state read: exactly "True" or "False" map to those values, and an empty,
				// missing or any other string means Inherited.
				string s = (string)this["UseServerGC","" ];
				if (s == "True")
				{
					return XMLBoolean.True;
				}
				else if (s == "False")
				{
					return XMLBoolean.False;
				}
				else
				{
					return XMLBoolean.Inherited;
				}
			}
			set
			{
				// Inherited and any other value are stored as an empty string, which the getter
				// maps back to Inherited.
				switch (value)
				{
					case XMLBoolean.True:
						this["UseServerGC"] = "True";
						break;
					case XMLBoolean.False:
						this["UseServerGC"] = "False";
						break;
					default:
						this["UseServerGC"] = "";
						break;
				}
			}
		}

		public double GCCollectorIntervallMinutes
		{
			get
			{
				// Two minutes between collector runs when nothing is stored.
				return (double)this["GCCollectorIntervallMinutes", 2.0d];
			}
			set
			{
				this["GCCollectorIntervallMinutes"] = value;
			}
		}
		
		public long GCCollectorThresholdKBytes
		{
			get
			{
				// The literal is cast to long so the fallback is boxed as a long, matching the
				// (long) unboxing cast on the result; 12288 KB is 12 MB.
				return (long)this["GCCollectorThresholdKBytes", ((long)12288)];
			}
			set
			{
				this["GCCollectorThresholdKBytes"] = value;
			}
		}

		public RemoteChannelDynamicConfigurationCollection RemoteChannels
		{
			get
			{
				// Backed by a field rather than the setting store; it is null until
				// InitializeChildMembers runs.
				return _remoteChannels; 
			}
			set
			{
				_remoteChannels = value;
			}
		}


		public AdditionalAppSettingDynamicConfigurationCollection AdditionalAppSettings
		{
			get
			{
				// Field-backed like RemoteChannels; ImportFrom and the app-setting helper methods
				// read and modify this collection.
				return _additionalAppSettings;
			}
			set
			{
				_additionalAppSettings = value;
			}
		}

		public AdditionalAppSettingDynamicConfigurationCollection AdditionalClientAppSettings
		{
			get
			{
				// A second app-setting collection stored under its own element name, kept apart
				// from the server-side AdditionalAppSettings.
				return _additionalClientAppSettings;
			}
			set
			{
				_additionalClientAppSettings = value;
			}
		}


		public string StartClassAssemblyName
		{
			get
			{
				return (string)this["StartClassAssemblyName", ""];
			}
			set
			{
				this["StartClassAssemblyName"] = value;
			}
		}

		public string MachineName
		{
			get
			{
				return (string)this["MachineName", ""];
			}
			set
			{
				this["MachineName"] = value;
			}
		}

		public string ServiceName
		{
			get
			{
				// Namen des Core-Dienstes abrufen
				return (string)this["ServiceName", ""];
			}
			set
			{
				// Namen des Core-Dienstes setzen
				this["ServiceName"] = value;
			}
		}

		public int DefaultCommandTimeOutSec
		{
			get
			{
				// Liest den aktuellen Timeout-Wert in Sekunden aus
				return (int)this["DefaultCommandTimeOutSec", 120];
			}
			set
			{
				// Setzt den neuen Timeout-Wert in Sekunden
				this["DefaultCommandTimeOutSec"] = value;
			}
		}

		public int DefaultSQLWorkerRetryCount
		{
			get
			{
				// Three retries when nothing is stored.
				return (int)this["DefaultSQLWorkerRetryCount", 3];
			}
			set
			{
				this["DefaultSQLWorkerRetryCount"] = value;
			}
		}

		/// <summary>
		/// Holt/Setzt Die Zykluszeit, nach der der aktuell installierte Clientstand in Minuten
		/// </summary>
		public int InstallationIntervalMinutes
		{
			get
			{
				// Stored as an invariant-culture string, so "15" is the fallback; int.Parse throws
				// if the stored text is not a whole number.
				return int.Parse((string)this["InstallationIntervalMinutes", "15"],
					CultureInfo.InvariantCulture);
			}
			// Written with the invariant culture so the getter's parse reads the same digits back
			// on any machine.
			set{this["InstallationIntervalMinutes"] = value.ToString(CultureInfo.InvariantCulture);}
		}

		/// <summary>
		/// Holt/Setzt den Sharenamen auf dem Server für die Synchronisation des aktuellen Clientstandes
		/// </summary>
		public string RemoteShareName
		{
			get
			{
				return (string)this["RemoteShareName", ""];
				
			}
			set
			{
				this["RemoteShareName"] = value;
			
			}
		}

		public string LocalExecutablePath
		{
			get
			{
				return (string)this["LocalExecutablePath", ""];
				
			}
			set
			{
				this["LocalExecutablePath"] = value;
			
			}
		}
		
		public string RemoteExecutablePath
		{
			get
			{
				return (string)this["RemoteExecutablePath", ""];
				
			}
			set
			{
				this["RemoteExecutablePath"] = value;
			
			}
		}

		/// <summary>
		/// Holt/Setzt Die Datum und Uhrzeit, an dem die Installation zuletzt überprüft wurde
		/// </summary>
		public DateTime InstallationCheckedDateTime
		{
			get
			{
				// When the key is missing, the fallback is MinValue formatted with _format, which
				// parses back to DateTime.MinValue under the de-AT culture.
				return DateTime.Parse(
					(string)this["InstallationCheckedDateTime", DateTime.MinValue.ToString(_format)],
					CoreDynamicConfiguration._unsereCultureInfo);
			}
			set
			{	
				// Written with the fixed pattern; seconds are kept and any fraction of a second is
				// dropped.
				string sNeuerCheckedDateTime = value.ToString(CoreDynamicConfiguration._format);
				this["InstallationCheckedDateTime"] = sNeuerCheckedDateTime;
			}
		}

		/// <summary>
		/// Holt/Setzt das Datum der aktuell installierten Clientversion. 
		/// </summary>
		public DateTime InstallationVersionDateTime
		{
			get
			{
				// Same storage scheme as InstallationCheckedDateTime, under its own key.
				return DateTime.Parse(
					(string)this["InstallationVersionDateTime", DateTime.MinValue.ToString(_format)],
					CoreDynamicConfiguration._unsereCultureInfo);
			}
			set
			{	
				string sNeuerCheckedDateTime = value.ToString(CoreDynamicConfiguration._format);
				this["InstallationVersionDateTime"] = sNeuerCheckedDateTime;
			}
		}

		/// <summary>
		/// Holt/Setzt die maximale Größe des Logfiles in KB
		/// </summary>
		public int MaximumLogSizeKB
		{
			get
			{
				// The property name differs from its storage key MaximumLogFileSizeKB; the value
				// is a string parsed with the invariant culture, with "5000" as fallback.
				return int.Parse((string)this["MaximumLogFileSizeKB", "5000"],
						CultureInfo.InvariantCulture);
			}
			set
			{
				this["MaximumLogFileSizeKB"] = value.ToString(CultureInfo.InvariantCulture);
			}
		}
		
		/// <summary>
		/// Registrierte Plugins für Clients. Format: Assemblyname,Classname\r
		/// </summary>
		public string[] RegisteredClientPlugIns
		{
			get
			{
				// Entries are split on carriage returns only; an empty stored value yields a
				// one-element array holding an empty string, and "A,B\rC,D" yields ["A,B", "C,D"].
				string sPlugins = (string)this["ClientPlugIns", ""];

				string[] sPlugInList = sPlugins.Split(new char[]{'\r'});
				return sPlugInList;
			}
			set
			{
				// Empty entries are not appended, and the others are joined with the same
				// carriage-return separator that the getter splits on.
				string sNewPlugInList = string.Empty;
				bool first = true;
				foreach (string sPlugIn in value)
				{
					if (sPlugIn != string.Empty)
					{
						sNewPlugInList = sNewPlugInList + (first ? "": "\r") + sPlugIn;
					}
					first = false;
				}

				this["ClientPlugIns"] = sNewPlugInList;
			}
		}


		/// <summary>
		/// Registrierte Plugins für den Server. Format: Assemblyname,Classname\r
		/// </summary>
		public string[] RegisteredServerPlugIns
		{
			get
			{
				// Same encoding as RegisteredClientPlugIns, but stored under the ServerPlugIns
				// key.
				string sPlugins = (string)this["ServerPlugIns", ""];
				
				string[] sPlugInList = sPlugins.Split(new char[]{'\r'});
				return sPlugInList;
			}
			set
			{
				string sNewPlugInList = string.Empty;
				bool first = true;
				foreach (string sPlugIn in value)
				{
					if (sPlugIn != string.Empty)
					{
						sNewPlugInList = sNewPlugInList + (first ? "": "\r") + sPlugIn;
					}
					first = false;
				}
				
				this["ServerPlugIns"] = sNewPlugInList;
			}
		}

		public bool WebServicesEnabled
		{
			get
			{
				return (bool)this["WebServicesEnabled", false];
			}
			set
			{
				this["WebServicesEnabled"] = value;
			}
		}

        public string CustomJLoggingDirectory
        {
            get
            {
                // Not copied by ImportFrom; InitDefaultSettings resets it to an empty string.
                return (string)this["CustomJLoggingDirectory", ""];
            }
            set
            {
                this["CustomJLoggingDirectory"] = value;
            }
        }

		/// <summary>
		/// Webservice-Informationen, zeilenweise gespeichert
		/// </summary>
		public WebServiceInfo[] WebServiceInfos
		{
			get
			{

				List<WebServiceInfo> list = new List<WebServiceInfo>();

				// The stored text is split into lines, and blank or whitespace-only lines are
				// skipped before each remaining line is decoded into its own WebServiceInfo.
				string[] oStringArray = StringHelpers.SplitToLines((string)this["WebServiceInfos", ""]);
				
				if (oStringArray.Length >= 1 )
				{
					foreach(string oWebServiceInfo in oStringArray)
					{
						if( !StringHelpers.IsNullOrEmptyTrimmed(oWebServiceInfo) )
						{
							WebServiceInfo  oNeuerWebServiceInfo = new WebServiceInfo();
							oNeuerWebServiceInfo.DecodeFromString( oWebServiceInfo );
							list.Add(oNeuerWebServiceInfo);
						}
					}
				}

				// Sortieren
				list.Sort();
				
				// The array comes back in the order list.Sort() produced with WebServiceInfo's
				// default comparison, not in stored line order.
				return list.ToArray();
			}
			set
			{
                StringBuilder oWebServiceInfosBuilder = new StringBuilder();
                // A null array stores an empty string, so the getter then returns an empty array.
                if (value != null)
                {
				    foreach(WebServiceInfo oWebServiceInfo in value)
				    {
					    string sWebServiceInfo = oWebServiceInfo.EncodeToString();
					    // Entries whose encoding is blank are dropped; each kept entry is followed
					    // by CR LF, so the stored text ends with a line break.
					    if (!StringHelpers.IsNullOrEmptyTrimmed(sWebServiceInfo))
					    {
							oWebServiceInfosBuilder.AppendFormat("{0}\r\n", sWebServiceInfo);
					    }
					}
				}
				
				this["WebServiceInfos"] = oWebServiceInfosBuilder.ToString();
			}
		}
		
		public PublicRSAKey CorePublicKey
		{
			get
			{
                string sPublicKeyHex = (string)this["CorePublicKey", ""];

                PublicRSAKey publicKey = null;
                // An empty stored string leaves publicKey null, which is also the result of every
                // failure below.
                if (sPublicKeyHex.Length > 0)
                {
	                ArrayList numList = new ArrayList();

	                // Aus Hex-String binäre Bytes erzeugen
	                try
	                {
		                // Reads two hex digits per step, so "0AFF" gives 0x0A and 0xFF; with an
		                // odd length the last single digit is not read.
		                for (int i=0; i < (sPublicKeyHex.Length - 1); i+=2)
		                {
			                byte b = byte.Parse(sPublicKeyHex.Substring(i,2), 
				                NumberStyles.HexNumber, 
				                CultureInfo.InvariantCulture);
			                numList.Add(b);
		                }
	                }
	                catch(Exception ex)
	                {
		                // A parse failure ends the loop; the error is logged, and the bytes
		                // collected before it stay in numList and are still used below.
		                DebugLog.WriteLine("Fehler beim Parsen des Keys:\r\n"  + 
			                new ExceptionInfo(ex) );
	                }

	                // PublicKey erzeugen
	                try
	                {
		                byte[] keyBytes = new byte[0];
		                // With no bytes collected, CreatePublicKeyFromBytes is not called and null
		                // is returned.
		                if (numList.Count > 0)
		                {
			                keyBytes = new byte[numList.Count];
			                numList.CopyTo(keyBytes);

			                publicKey = Crypt.CreatePublicKeyFromBytes(keyBytes);
		                }
	                }
	                catch(Exception ex)
	                {
		                // Key construction failures are logged and not rethrown, so callers get
		                // null.
		                DebugLog.WriteLine("Fehler beim Laden des Public Keys des Core:\r\n" + 
			                new ExceptionInfo(ex) );
	                }
                }

                return publicKey;
			}
			set
			{
	            // Each exported byte becomes two uppercase hex digits, the format the getter
	            // parses; a null key stores an empty string.
	            StringBuilder oPublicKeyBuilder = new StringBuilder();
				if (value != null)
				{	
					byte[] keybytes = value.ExportToBytes();
					foreach(byte b in keybytes)
					{
						oPublicKeyBuilder.Append(b.ToString("X2"));
					}
				}
				else
				{
					oPublicKeyBuilder.Append("");
				}

				string sPublicKey = oPublicKeyBuilder.ToString();
				if (sPublicKey == null)
				{
					sPublicKey = string.Empty;
				}
				this["CorePublicKey"] = sPublicKey;
			}
		}

		public string ClientStartClassAssemblyName
		{
			get
			{
				// The slash in the key addresses a nested ClientStartClass element, shared with
				// ClientStartClassName.
				return (string)this["ClientStartClass/AssemblyName", ""];
			}
			set
			{
				this["ClientStartClass/AssemblyName"] = value;
			}
		}

		public string ClientStartClassName
		{
			get
			{
				return (string)this["ClientStartClass/ClassName", ""];
			}
			set
			{
				this["ClientStartClass/ClassName"] = value;
			}
		}

		public bool ClientLogsEnabled
		{
			get
			{
				return (bool)this["ClientLogsEnabled", false];
			}
			set
			{
				this["ClientLogsEnabled"] = value;
			}
		}

		public string CoreName
		{
			get
			{
				// Alias for Name, used by ImportFrom and the static configuration interface.
				return this.Name;
			}
			set
			{
				this.Name = value;
			}
		}
		public string[] CoreAdminUrls
		{
			get
			{
				// The raw value is a comma-separated list; "a,b" yields ["a", "b"], an empty value
				// yields one empty string, and no trimming is done, so "a, b" keeps the leading
				// space in " b".
				string coreadminsstring = (string)this["StaticConfig/CoreAdminUrl", ""];
				ArrayList links = new ArrayList();
				string[] stringArray = coreadminsstring.Split(new char[]{','});
				links.AddRange(stringArray);
				
				string[] adminUrls = new string[stringArray.Length];
				int i=0;
				foreach (string s in stringArray)
				{
					adminUrls[i] = s;
					i++;
				}
				return adminUrls;
			}
		}

		public void SetCoreAdminUrls(string yUrlsMitBeistrichGetrennt)
		{
			// Stores the comma-separated string as given; CoreAdminUrls splits it on read.
			this["StaticConfig/CoreAdminUrl"] = yUrlsMitBeistrichGetrennt;
		}
		public string GetCoreAdminUrls()
		{
			// Returns the raw comma-separated form that ImportFrom passes between configurations.
			return (string)this["StaticConfig/CoreAdminUrl", ""];
		}

		public int ClientSideMinPortNumber
		{
			get
			{
				// Default client port window is 11100 to 11200, paired with
				// ClientSideMaxPortNumber.
				return (int)this["StaticConfig/ClientSideMinPortNumber", 11100];
			}
			set
			{
				this["StaticConfig/ClientSideMinPortNumber"] = value;
			}
		}
		public int ClientSideMaxPortNumber
		{
			get
			{
				return (int)this["StaticConfig/ClientSideMaxPortNumber", 11200];
			}
			set
			{
				this["StaticConfig/ClientSideMaxPortNumber"] = value;
			}
		}
		public int ClientSideMinIPCCounter
		{
			get
			{
				// Both IPC counter bounds default to 1.
				return (int)this["StaticConfig/ClientSideMinIPCCounter", 1];
			}
			set
			{
				this["StaticConfig/ClientSideMinIPCCounter"] = value;
			}
		}
		public int ClientSideMaxIPCCounter
		{
			get
			{
				return (int)this["StaticConfig/ClientSideMaxIPCCounter", 1];
			}
			set
			{
				this["StaticConfig/ClientSideMaxIPCCounter"] = value;
			}
		}

		public int CoreStartDelaySeconds
		{
			get
			{
				// Zero seconds of start delay when nothing is stored.
				return (int)this["StaticConfig/CoreStartDelaySeconds", 0];
			}
			set
			{
				this["StaticConfig/CoreStartDelaySeconds"] = (int)value;
			}
		}

		public int ClientTCPChannelCount
		{
			get
			{
				// The property name says TCP, but the storage key is
				// StaticConfig/ClientChannelCount.
				return (int)this["StaticConfig/ClientChannelCount", 1];
			}
			set
			{
				this["StaticConfig/ClientChannelCount"] = value;
			}
		}

		public int ClientIPCChannelCount
		{
			get
			{
				return (int)this["StaticConfig/ClientIPCChannelCount", 1];
			}
			set
			{
				this["StaticConfig/ClientIPCChannelCount"] = value;
			}
		}

		public string ClientTCPChannelBindTo
		{
			get
			{
				return (string)this["StaticConfig/ClientTCPChannelBindTo", ""];
			}
			set
			{
				this["StaticConfig/ClientTCPChannelBindTo"] = value;
			}
		}

		public string ServiceUserName
		{
			get
			{
				return (string)this["StaticConfig/ServiceUserName", ""];
			}
			set
			{
				this["StaticConfig/ServiceUserName"] = value;
			}
		}

		public string ServicePassword
		{
			get
			{
				return (string)this["StaticConfig/ServicePassword", ""];
			}
			set
			{
				this["StaticConfig/ServicePassword"] = value;
			}
		}

		public string ServiceEventLogName
		{
			get
			{
				// There is no setter, so ImportFrom does not copy this value and it stays at what
				// is stored or the fallback.
				return (string)this["StaticConfig/ServiceEventLogName", "CALNETEC"];
			}
		}

		public string ServiceEventSourceName
		{
			get
			{
				return (string)this["StaticConfig/ServiceEventSourceName", "Core"];
			}
			set
			{
				this["StaticConfig/ServiceEventSourceName"] = value;
			}
		}
		private string[] CoreAdminInfoServiceUrls
		{
			get
			{
				// Splits the stored comma list the same way CoreAdminUrls does.
				string coreAdminInfosString = (string)this["StaticConfig/CoreAdminInfoServiceUrl", ""];
				ArrayList list = new ArrayList();
				string[] stringArray = coreAdminInfosString.Split(new char[]{','});
				list.AddRange(stringArray);
				
				string[] infoArray = new string[stringArray.Length];
				int i=0;
				foreach (string s in stringArray)
				{
					infoArray[i] = s;
					i++;
				}
				return infoArray;
			}
		}

		public string GetCoreAdminInfoServiceUrls()
		{
			// Returns the raw comma-separated string that ImportFrom copies between
			// configurations.
			return (string)this["StaticConfig/CoreAdminInfoServiceUrl", ""];
		}
		public void SetCoreAdminInfoServiceUrls(string yCoreAdminInfoServiceUrlsDurchBeistrichGetrennt)
		{
			this["StaticConfig/CoreAdminInfoServiceUrl"] = yCoreAdminInfoServiceUrlsDurchBeistrichGetrennt;
		}

		public ServiceAccount ServiceAccountType
		{
			get
			{
				// Stored as the enum member's name, with "User" as fallback; EnumWalker maps the
				// name back to a ServiceAccount value.
				string enumName = (string)this["StaticConfig/ServiceAccountType", "User"];
				EnumWalker ew = new EnumWalker(typeof(ServiceAccount));
				return (ServiceAccount)ew.GetValueFromName(enumName);
			}
			set
			{
				this["StaticConfig/ServiceAccountType"] = value.ToString();
			}
		}
		public string DependendServiceNames
		{
			get
			{
				// The storage key is spelled StaticConfig/DependendServicenames with a lowercase
				// n.
				return (string)this["StaticConfig/DependendServicenames", ""];
			}
			set
			{
				this["StaticConfig/DependendServicenames"] = value;
			}
		}

		public bool AutoStartCore
		{
			get
			{
				return (bool)this["StaticConfig/AutoStartCore", false];
			}
			set
			{
				this["StaticConfig/AutoStartCore"] = value;
			}
		}

	    public Guid AutoStartCoreMandantID
	    {
            get
            {
                // Guid.Empty when no mandant is stored.
                return (Guid)this["StaticConfig/AutoStartCoreMandantID", Guid.Empty];
            }
            set
            {
                this["StaticConfig/AutoStartCoreMandantID"] = value;
            }
        }

		public bool SecurityManagerPerformanceLog
		{
			get
			{
				return (bool)this["SecurityManagerPerformanceLog", false];
			}
			set
			{
				this["SecurityManagerPerformanceLog"] = value;
			}
		}

		/// <summary>
		/// Diese Methode überträgt die Static Konfiguration.
		/// </summary>
		public void ImportFrom(ICoreStaticConfiguration yConfig)
		{
			// Copies the static settings one property at a time through this class's setters, so
			// setter rules still apply; for example, a negative MinWorkerThreads from yConfig is
			// ignored and the current value is kept. CoreName is written through Name.
			// InitDefaultSettings and the CoreStaticConfiguration setter both route through here.
			SetCoreAdminUrls          (yConfig.GetCoreAdminUrls());
			SetCoreAdminInfoServiceUrls(yConfig.GetCoreAdminInfoServiceUrls());
			ClientTCPChannelBindTo    = yConfig.ClientTCPChannelBindTo;
			ClientSideMinPortNumber   = yConfig.ClientSideMinPortNumber;
			ClientSideMaxPortNumber   = yConfig.ClientSideMaxPortNumber;
			ClientSideMinIPCCounter   = yConfig.ClientSideMinIPCCounter;
			ClientSideMaxIPCCounter   = yConfig.ClientSideMaxIPCCounter;
			ClientTCPChannelCount     = yConfig.ClientTCPChannelCount;
			ClientIPCChannelCount     = yConfig.ClientIPCChannelCount;
			ServiceName               = yConfig.ServiceName;
			ServiceUserName           = yConfig.ServiceUserName;
			ServicePassword           = yConfig.ServicePassword;
			ServiceEventSourceName    = yConfig.ServiceEventSourceName;
			ServiceAccountType        = yConfig.ServiceAccountType;
			DependendServiceNames     = yConfig.DependendServiceNames;
			KeyProviderClassName      = yConfig.KeyProviderClassName;
			KeyProviderAssemblyName   = yConfig.KeyProviderAssemblyName;
			CoreName                  = yConfig.CoreName;
			AutoStartCore             = yConfig.AutoStartCore;
			UseHostNames              = yConfig.UseHostNames;
			GCCollectorActive         = yConfig.GCCollectorActive;
			GCCollectorIntervallMinutes = yConfig.GCCollectorIntervallMinutes;
			GCCollectorThresholdKBytes = yConfig.GCCollectorThresholdKBytes;
			CoreStartDelaySeconds      = yConfig.CoreStartDelaySeconds;
			MaximumLogSizeKB           = yConfig.MaximumLogSizeKB;
			SQLMaxPoolSize             = yConfig.SQLMaxPoolSize;
			SocketCachePolicy          = yConfig.SocketCachePolicy;
			SocketCacheTimeOutSeconds  = yConfig.SocketCacheTimeOutSeconds;
			MachineName                = yConfig.MachineName;
			LocalExecutablePath        = yConfig.LocalExecutablePath;
			RemoteExecutablePath       = yConfig.RemoteExecutablePath;
			LogsEnabled                = yConfig.LogsEnabled;
			RemotingEncryptionLevel    = yConfig.RemotingEncryptionLevel;
			ApplicationEnabledProcessorCount = yConfig.ApplicationEnabledProcessorCount;
			MinWorkerThreads           = yConfig.MinWorkerThreads;
			MinCompletionPortThreads   = yConfig.MinCompletionPortThreads;
			UseJLogging                = yConfig.UseJLogging;
			JLoggingDirectory          = yConfig.JLoggingDirectory;
			UDPSubscriptionsMinPortNumber = yConfig.UDPSubscriptionsMinPortNumber;
			UDPSubscriptionsMaxPortNumber = yConfig.UDPSubscriptionsMaxPortNumber;
			ThrottelingMaximumAccessesPerHour = yConfig.ThrottelingMaximumAccessesPerHour;
			ThrottelingActive          = yConfig.ThrottelingActive;
			
			// fügt die Appsettings hinzu
			AdditionalAppSettings.Clear();
			// AdditionalAppSettings is cleared just before this loop, so afterwards it holds
			// exactly the keys of yConfig whose values are not null; keys with null values are
			// skipped and end up absent.
			foreach(string s in yConfig.GetAdditionalAppSettingsKeys())
			{
				string sAppsetting = yConfig.GetAdditionalAppSetting(s);
				if( sAppsetting != null )
				{
					AdditionalAppSettings.SetAppSetting(s,sAppsetting);
				}
			}
		}

		public string KeyProviderAssemblyName
		{
			get
			{
				return (string)this["KeyProviderAssemblyName", ""];
			}
			set
			{
				this["KeyProviderAssemblyName"] = value;
			}
		}

		public string KeyProviderClassName
		{
			get
			{
				return (string)this["KeyProviderClassName", ""];
			}
			set
			{
				this["KeyProviderClassName"] = value;
			}
		}

		public int SQLMaxPoolSize
		{
			get
			{
				// The property name differs from its storage key SQLPoolSize; the pool size is 100
				// when nothing is stored.
				return (int)this["SQLPoolSize", 100];
			}
			set
			{
				this["SQLPoolSize"] = value;
			}
		}

		public string[] GetAdditionalAppSettingsKeys()
		{
			// These four helpers delegate to AdditionalAppSettings and need InitializeChildMembers
			// to have created it.
			return AdditionalAppSettings.GetAppSettingKeys();
		}

		public string GetAdditionalAppSetting(string yKey)
		{
			return AdditionalAppSettings.GetAppSetting(yKey);
		}

		public void SetAdditionalAppSetting(string yKey, string yValue)
		{
			AdditionalAppSettings.SetAppSetting(yKey,yValue);
		}

		public void RemoveAdditionalAppSetting(string yKey)
		{
			AdditionalAppSettings.RemoveAppSetting(yKey);
		}

		public bool LogsEnabled
		{
			get
			{
				return (bool)this["LogsEnabled", false];
			}
			set
			{
				this["LogsEnabled"] = value;
			}
		}

		public RemotingEncryptionLevel RemotingEncryptionLevel
		{
			get
			{
				// Stored as the enum's integer value and read through GetConfigValue, with None as
				// the fallback.
				return (RemotingEncryptionLevel)GetConfigValue("StaticConfig/RemotingEncryptionLevel",
					(int)RemotingEncryptionLevel.None);
			}
			set
			{
				this["StaticConfig/RemotingEncryptionLevel"] = (int)value;
			}
		}

		public bool UseJLogging
		{
			get
			{
				return (bool)this["StaticConfig/UseJLogging", false];
			}
			set
			{
				this["StaticConfig/UseJLogging"] = value;
			}
		}

		public string JLoggingDirectory
		{
			get
			{
				return (string)this["StaticConfig/JLoggingDirectory", ""];
			}
			set
			{
				this["StaticConfig/JLoggingDirectory"] = value;
			}
		}
       
        public int UDPSubscriptionsMinPortNumber
        {
            get
            {
                // Fallback comes from the static default field, so changing
                // DEFAULT_UDPSubscriptionsMinPortNumber at run time changes what an unset key
                // reads as.
                return (int)this["UDPSubscriptionsMinPortNumber", CoreDynamicConfiguration.DEFAULT_UDPSubscriptionsMinPortNumber];
            }
            set
            {
                this["UDPSubscriptionsMinPortNumber"] = value;
            }
        }

        public int UDPSubscriptionsMaxPortNumber
        {
            get
            {
                return (int)this["UDPSubscriptionsMaxPortNumber", CoreDynamicConfiguration.DEFAULT_UDPSubscriptionsMaxPortNumber];
            }
            set
            {
                this["UDPSubscriptionsMaxPortNumber"] = value;
            }
        }

		public int ThrottelingMaximumAccessesPerHour
		{
			get
			{
				// Falls back to the level 2 threshold of 100000 accesses per hour.
				return (int)this["StaticConfig/ThrottelingMaximumAccessesPerHour", CoreDynamicConfiguration.DEFAULT_ThrottelingLevel2AccessesPerHour];
			}
			set
			{
				this["StaticConfig/ThrottelingMaximumAccessesPerHour"] = value;
			}
		}

		public bool ThrottelingActive
		{
			get
			{
				return (bool)this["StaticConfig/ThrottelingActive", false];
			}
			set
			{
				this["StaticConfig/ThrottelingActive"] = value;
			}
		}

		#endregion

		#region Public Methods

        /// <summary>
        /// Returns a new static configuration instance from this configuration
        /// </summary>
		public CoreStaticConfiguration CoreStaticConfiguration 
		{
			get 
			{ 
				// Each read builds a fresh copy through CoreStaticConfiguration.ImportFrom, so
				// changes to the returned object do not flow back unless it is assigned again.
				CoreStaticConfiguration ret = new CoreStaticConfiguration();
				ret.ImportFrom(this);
				return ret; 
			}
			set 
			{
				// Assigning copies the given static configuration into this one through
				// ImportFrom.
				ImportFrom(value);
			}
		}
		

		#endregion
		#region Protected and Private Methods

		/// <summary>
		/// Called from the constructor; it currently does no work.
		/// </summary>
		protected void InitializeModules()
		{
		}
		#endregion

		public CoreModuleConfigurationCollection CoreModules
		{
			get
			{
				// Read-only, since the collection is created once in the constructor.
				return this._coreModules;
			}
		}



		// *****************************************************
		// ** RemoveSettings()
		// *****************************************************

		/// <summary>
		/// Entfernt die Einstellungen der einzelnen Elemente wieder aus dem XML
		/// </summary>
		public override void RemoveSettings()
		{
			// Entfernt alle Einstellungen dieses Elementes
			// und aller Kindelemente.
			
			// Einstellungen
			RemoveSetting("Name");
			// Each call drops one stored key; collection-backed values are cleared through the
			// child collections after this list.
			RemoveSetting("StartClassAssemblyName");
			RemoveSetting("MachineName");
			RemoveSetting("ServiceName");
			RemoveSetting("ClientStartClass/CoreURL");
			RemoveSetting("ClientStartClass/AssemblyName");
			RemoveSetting("ClientStartClass/ClassName");
			RemoveSetting("KeyProviderAssemblyName");
			RemoveSetting("KeyProviderClassName");
			RemoveSetting("CorePublicKey");
			RemoveSetting("SQLPoolSize");
			RemoveSetting("CustomJLoggingDirectory");
			RemoveSetting("StaticConfig/ClientChannelCount");
			RemoveSetting("StaticConfig/ClientIPCChannelCount");
			RemoveSetting("StaticConfig/ClientTCPChannelBindTo");
			RemoveSetting("StaticConfig/ClientSideMaxPortNumber");
			RemoveSetting("StaticConfig/ClientSideMinPortNumber");
			RemoveSetting("StaticConfig/ClientSideMaxIPCCounter");
			RemoveSetting("StaticConfig/ClientSideMinIPCCounter");
			RemoveSetting("StaticConfig/CoreAdminUrl");
			RemoveSetting("StaticConfig/ServiceEventLogName");
            RemoveSetting("StaticConfig/ServiceEventSourceName");
            RemoveSetting("StaticConfig/ServiceName");
            RemoveSetting("StaticConfig/ServicePassword");
            RemoveSetting("StaticConfig/ServiceUserName");
            RemoveSetting("StaticConfig/DependendServiceNames");
			RemoveSetting("StaticConfig/ServiceAccountType");
			RemoveSetting("StaticConfig/AutoStartCore");
			RemoveSetting("StaticConfig/SocketCachePolicy");
			RemoveSetting("StaticConfig/SocketCacheTimeOutSeconds");
			RemoveSetting("StaticConfig/RemotingEncryptionLevel");
			RemoveSetting("StaticConfig/UseJLogging");
			RemoveSetting("StaticConfig/JLoggingDirectory");
			RemoveSetting("StaticConfig/ThrottelingMaximumAccessesPerHour");
			RemoveSetting("StaticConfig/ThrottelingActive");
			RemoveSetting("SecurityManagerPerformanceLog");
			RemoveSetting("ApplicationEnabledProcessorCount");
			RemoveSetting("MinCompletionPortThreads");
			RemoveSetting("MinWorkerThreads");
			RemoveSetting("ThrottelingLevel1AccessesPerHour");
			RemoveSetting("ThrottelingLevel2AccessesPerHour");
			RemoveSetting("ThrottelingLevel3AccessesPerHour");
			RemoveSetting("ThrottelingLevel1WaitMS");
			RemoveSetting("ThrottelingLevel2WaitMS");
			RemoveSetting("ThrottelingLevel3WaitMS");
            RemoveSetting("UseCoreServiceUDPSubscriptions");
            RemoveSetting("UDPSubscriptionsMinPortNumber");
            RemoveSetting("UDPSubscriptionsMaxPortNumber");
			// Kindelemente
			
			this._remoteChannels.RemoveSettings();
			// The child collections clear their own stored elements; each one is dereferenced
			// without a null check, so InitializeChildMembers must have run first.
			this._additionalAppSettings.RemoveSettings();
			this._additionalClientAppSettings.RemoveSettings();
		}


		// *****************************************************
		// ** InitDefaultSettings()
		// *****************************************************

		/// <summary>
		/// Initialisiert alle Einstellungen mit dem Defaultwert
		/// </summary>
		public override void InitDefaultSettings()
		{
			// Initialisiert die einfachen Einstellungen mit dem Defaultwert.
			// Anschliesend wird diese Methode bei den 
			// Kindelementen aufgerufen
			
			Name = "UnnamedCore";
			// Order matters here: ImportFrom below rewrites many keys, including Name through
			// CoreName and also MachineName and ServiceName, so for those keys the values from the
			// fresh CoreStaticConfiguration replace the ones assigned above.
			StartClassAssemblyName = string.Empty;

			MachineName = string.Empty;
			ServiceName = string.Empty;

			ClientStartClassAssemblyName = string.Empty;
			ClientStartClassName = string.Empty;

			KeyProviderAssemblyName = "";
			KeyProviderClassName = "";
			CorePublicKey = null;
			
			AutoStartCore = false;
			UseServerGC = XMLBoolean.Inherited;
			ApplicationEnabledProcessorCount = 0;
			
			
			// A newly constructed static configuration supplies the defaults for all the settings
			// that ImportFrom copies, and its empty app-setting set leaves AdditionalAppSettings
			// cleared.
			CoreStaticConfiguration staticConfig = new CoreStaticConfiguration();
			ImportFrom(staticConfig);

			// Child collections reset themselves after the import, so any app settings that
			// ImportFrom copied are subject to their own InitDefaultSettings.
			_remoteChannels.InitDefaultSettings();
			_additionalAppSettings.InitDefaultSettings();
			_additionalClientAppSettings.InitDefaultSettings();
			// Values assigned from here on are written after ImportFrom, so they win over what the
			// static defaults supplied, for example encryption None and the UDP range of 5350 to
			// 5399.
			RemotingEncryptionLevel = RemotingEncryptionLevel.None;

			SecurityManagerPerformanceLog = false;
			UseJLogging = false;
			JLoggingDirectory = "";
			CustomJLoggingDirectory = "";

			// The throttling levels are written from the constants, and all of them pass the
			// non-negative check in their setters.
			ThrottelingLevel1AccessesPerHour = DEFAULT_ThrottelingLevel1AccessesPerHour;
			ThrottelingLevel2AccessesPerHour = DEFAULT_ThrottelingLevel2AccessesPerHour;
			ThrottelingLevel3AccessesPerHour = DEFAULT_ThrottelingLevel3AccessesPerHour;

			ThrottelingLevel1WaitMS = DEFAULT_ThrottelingLevel1WaitMS;
			ThrottelingLevel2WaitMS = DEFAULT_ThrottelingLevel2WaitMS;
			ThrottelingLevel3WaitMS = DEFAULT_ThrottelingLevel3WaitMS;

			UDPSubscriptionsMinPortNumber = DEFAULT_UDPSubscriptionsMinPortNumber;
			UDPSubscriptionsMaxPortNumber = DEFAULT_UDPSubscriptionsMaxPortNumber;

			// The maximum is reset to the level 2 threshold, and throttling is switched off.
			ThrottelingMaximumAccessesPerHour = DEFAULT_ThrottelingLevel2AccessesPerHour;
			ThrottelingActive = false;
		}


		// *****************************************************
		// ** InitializeChildMembers()
		// *****************************************************

		/// <summary>
		/// Initialisiert alle Kindelement-Instanzen, je Element genau einmal
		/// </summary>
		public override void InitializeChildMembers()
		{
			// Setzt alle Kindelement-Instanzen, je Element genau einmal, 
			// damit alle Kindelemente initialisiert sind.
			this._remoteChannels = new RemoteChannelDynamicConfigurationCollection(this,"Channels");
			// Replaces all three child collections with fresh ones bound to this element under
			// their element names; calling it again discards the previous instances.
			this._additionalAppSettings = new AdditionalAppSettingDynamicConfigurationCollection(this,"AdditionalAppSettings");
			this._additionalClientAppSettings = new AdditionalAppSettingDynamicConfigurationCollection(this,"AdditionalClientAppSettings");
		}

		// *****************************************************
		// ** PossibleClientAttributes
		// *****************************************************
        public ClientAttributesConfig PossibleClientAttributes
        {
            get
            {
                // Read-only; the instance is created once in the constructor.
                return this._possibleClientAttributes;
            }
        }

		// *****************************************************
		// ** NewSelfStoringDynamicConfigurationBase()
		// *****************************************************
        protected override SelfStoringDynamicConfigurationBase NewSelfStoringDynamicConfigurationBase()
        {
            // Returns a new, empty instance of this same type for the base class to use.
            return new CoreDynamicConfiguration();
        }


        #region Plugin Support

        /// <summary>
        /// Holt die unterschiedlichen Assemblynamen der client-seitig installierten Plugins.
        /// </summary>
        /// <returns>Filenamen der Plugin-DLLs (ohne Pfad)</returns>
        public string[] GetClientPlugInAssemblyNames()
        {
            // Client list variant; see GetPlugInAssemblyNames for how names are extracted.
            return GetPlugInAssemblyNames(false);
        }

        /// <summary>
        /// Holt die unterschiedlichen Assemblynamen der server-seitig installierten Plugins.
        /// </summary>
        /// <returns>Filenamen der Plugin-DLLs (ohne Pfad)</returns>
        public string[] GetServerPlugInAssemblyNames()
        {
            return GetPlugInAssemblyNames(true);
        }

        private string[] GetPlugInAssemblyNames(bool yServerPlugIns)
        {
            // Starts from the client list and switches to the server list when yServerPlugIns is
            // true.
            string[] availablePlugIns = RegisteredClientPlugIns;
            if (yServerPlugIns)
            {
                availablePlugIns = RegisteredServerPlugIns;
            }
            ArrayList assemblies = new ArrayList();
            foreach (string plugin in availablePlugIns)
            {
                // The assembly name is the text before the first comma; it is only taken when that
                // comma sits at index 2 or later, so "ab,C" yields "ab" while "a,C", ",C" or an
                // entry with no comma are skipped.
                int p = plugin.IndexOf(",");
                if (p > 1)
                {
                    string assemblyName = plugin.Substring(0, p);
                    // Duplicates are dropped with a case-sensitive comparison, keeping first-seen
                    // order, so ["A.dll,X", "A.dll,Y", "B.dll,Z"] yields ["A.dll", "B.dll"].
                    if (!assemblies.Contains(assemblyName))
                    {
                        assemblies.Add(assemblyName);
                    }
                }
            }
            // An empty or unparsable plugin list yields an empty array, not null.
            return (string[])assemblies.ToArray(typeof(string));
        }

        #endregion



		public int ApplicationEnabledProcessorCount
		{
			get
			{
				// Zero is the fallback and is also what InitDefaultSettings writes.
				return (int) this["ApplicationEnabledProcessorCount", 0];
			}
			set
			{
				// Negative values are ignored without an error, leaving the previous stored value;
				// the same rule holds for the thread and throttling setters below.
				if (value >= 0)
				{
					this["ApplicationEnabledProcessorCount"] = value;
				}
			}
		}

		public int MinCompletionPortThreads
		{
			get
			{
				// Zero when nothing is stored; negative assignments are ignored as above.
				return (int) this["MinCompletionPortThreads", 0];
			}
			set
			{
				if (value >= 0)
				{
					this["MinCompletionPortThreads"] = value;
				}
			}
		}

		public int MinWorkerThreads
		{
			get
			{
				// Zero when nothing is stored; negative assignments are ignored.
				return (int) this["MinWorkerThreads", 0];
			}
			set
			{
				if (value >= 0)
				{
					this["MinWorkerThreads"] = value;
				}
			}
		}
		
		/// <summary>
		/// Setzt/Holt die maximale Anzahl an Aufrufen des Core in einer Stunde für Stufe 1.
		/// </summary>
		public int ThrottelingLevel1AccessesPerHour
		{
			get
			{
				// Fallback is 70000 accesses per hour; the levels are stored independently, and no
				// ordering between them is enforced here.
				return (int) this["ThrottelingLevel1AccessesPerHour", DEFAULT_ThrottelingLevel1AccessesPerHour];
			}
			set
			{
				if (value >= 0)
				{
					this["ThrottelingLevel1AccessesPerHour"] = value;
				}
			}
		}
		
		/// <summary>
		/// Setzt/Holt die maximale Anzahl an Aufrufen des Core in einer Stunde für Stufe 2.
		/// </summary>
		public int ThrottelingLevel2AccessesPerHour
		{
			get
			{
				// Fallback is 100000, the same constant used as the default maximum for
				// throttling.
				return (int) this["ThrottelingLevel2AccessesPerHour", DEFAULT_ThrottelingLevel2AccessesPerHour];
			}
			set
			{
				if (value >= 0)
				{
					this["ThrottelingLevel2AccessesPerHour"] = value;
				}
			}
		}
		
		/// <summary>
		/// Setzt/Holt die maximale Anzahl an Aufrufen des Core in einer Stunde für Stufe 3.
		/// </summary>
		public int ThrottelingLevel3AccessesPerHour
		{
			get
			{
				// Fallback is 120000 accesses per hour.
				return (int) this["ThrottelingLevel3AccessesPerHour", DEFAULT_ThrottelingLevel3AccessesPerHour];
			}
			set
			{
				if (value >= 0)
				{
					this["ThrottelingLevel3AccessesPerHour"] = value;
				}
			}
		}

		public int ThrottelingLevel1WaitMS
		{
			get
			{
				// Wait time in milliseconds for level 1, 200 by default; negative values are
				// ignored.
				return (int) this["ThrottelingLevel1WaitMS", DEFAULT_ThrottelingLevel1WaitMS];
			}
			set
			{
				if (value >= 0)
				{
					this["ThrottelingLevel1WaitMS"] = value;
				}
			}
		}
		
		public int ThrottelingLevel2WaitMS
		{
			get
			{
				// 500 milliseconds by default for level 2.
				return (int) this["ThrottelingLevel2WaitMS", DEFAULT_ThrottelingLevel2WaitMS];
			}
			set
			{
				if (value >= 0)
				{
					this["ThrottelingLevel2WaitMS"] = value;
				}
			}
		}
		
		public int ThrottelingLevel3WaitMS
		{
			get
			{
				// 1000 milliseconds by default for level 3.
				return (int) this["ThrottelingLevel3WaitMS", DEFAULT_ThrottelingLevel3WaitMS];
			}
			set
			{
				if (value >= 0)
				{
					this["ThrottelingLevel3WaitMS"] = value;
				}
			}
		}

		public bool UseCoreServiceUDPSubscriptions
		{
			get
			{
                // Fallback comes from the static default field, which is false unless changed at
                // run time.
                return (bool) this["UseCoreServiceUDPSubscriptions", DEFAULT_UseCoreServiceUDPSubscriptions];
			}
			set
			{
				this["UseCoreServiceUDPSubscriptions"] = value;
			}
		}
	}
}
