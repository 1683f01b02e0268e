/*
 * Holds the settings of the CoreAdmin service as typed properties over a flat key/value store
 * inherited from the base class. Each property reads a named key with a fallback default through
 * the two-argument indexer and writes it through the one-argument indexer. List-like values are
 * stored in one of two ways: as a single line-separated string, or as numbered keys plus a stored
 * count. Those lists are Mandant-to-Core assignments and load-balancing Mandant ids. Nested
 * sections are child objects built in InitializeChildMembers with this instance as their owner.
 * InitDefaultSettings and RemoveSettings pass down to those children, and binary serialization
 * carries only the base data holder.
 */
using System;
using System.Text;
using System.Collections;
using System.Xml.Serialization;
using System.Globalization;
using System.Configuration;
using System.Collections.Generic;
using CALNETEC.Common;
using CALNETEC.Common.Net;
using CALNETEC.Environment.Data.Configuration.Dynamic.RemoteServiceDaten;

namespace CALNETEC.Environment.Data.Configuration.Dynamic
{
    /// <summary>
    /// Verwaltet die Einstellungen des CoreAdmin-Dienstes, einschließlich der Datenbankverbindungen.
    /// </summary>
    [Serializable()]
    public class CoreAdminDynamicConfiguration : SelfStoringDynamicConfigurationBase, System.Runtime.Serialization.ISerializable
    {

        /// <summary>
        /// Expands environment-variable references in the string first, repeatedly as the helper's
        /// name says, and then parses the result as an absolute URI. A relative path or any text
        /// that does not form an absolute URI gives null instead of throwing.
        /// </summary>
        public static System.Uri ConvertUriString(string yUriString)
        {
            var result = StringHelpers.ExpandEnvironmentVariablesRecursive(yUriString);
            if (System.Uri.TryCreate(result, UriKind.Absolute, out var dummyUri))
            {
                return dummyUri;
            }

            return null;
        }
        /// <summary>
        /// The stored key comes from nameof, so renaming this property also renames the key it
        /// reads and writes, and values already stored under the old key would no longer be found.
        /// </summary>
        public bool AutoPerformUpdatePackages
        {
            // Defaults to true when the key is absent, matching the value InitDefaultSettings
            // writes.
            get => (bool)(this[nameof(AutoPerformUpdatePackages), true]);
            set => this[nameof(AutoPerformUpdatePackages)] = value;
        }

        public string ServerHostName
        {
            get => (string)this[nameof(ServerHostName), string.Empty];
            set => this[nameof(ServerHostName)] = value;
        }

        /// <summary>
        /// Stored under the key "CoreAdminName", not under the property name; RemoveSettings does
        /// not list this key.
        /// </summary>
        public string Name
        {
            get => (string)this["CoreAdminName", ""];
            set => this["CoreAdminName"] = value;
        }

        public string ServiceName
        {
            get => (string)this["ServiceName", ""];
            set => this["ServiceName"] = value;
        }

        /// <summary>
        /// Standardmäßig: 2 Minuten
        /// </summary>
        public double WatchDogInterval
        {
            // The default is written as 0.0 so the boxed fallback is a double; unboxing with
            // (double) needs exactly that type. Absent the key this returns 0, while
            // InitDefaultSettings writes 2.
            get => (double)this["WatchDogInterval", 0.0];
            set => this["WatchDogInterval"] = value;
        }

        public bool GCCollectorActive
        {
            get => (bool)this["GCCollectorActive", false];
            set => this["GCCollectorActive"] = value;
        }

        public double GCCollectorIntervallMinutes
        {
            // Uses the double literal 2.0 for the same unboxing reason as the other double
            // settings.
            get => (double)this["GCCollectorIntervallMinutes", 2.0];
            set => this["GCCollectorIntervallMinutes"] = value;
        }

        public long GCCollectorThresholdKBytes
        {
            // The default is cast to long, giving 12288 KB (12 MB), because the (long) unbox would
            // fail on a boxed int.
            get => (long)this["GCCollectorThresholdKBytes", (long)12 * 1024];
            set => this["GCCollectorThresholdKBytes"] = value;
        }

        public bool WatchDogEnabled
        {
            get => (bool)this["WatchDogEnabled", false];
            set => this["WatchDogEnabled"] = value;
        }

        public bool WebServiceEnabled
        {
            get => (bool)this["WebServiceEnabled", false];
            set => this["WebServiceEnabled"] = value;
        }

        public bool CertificateWebPageEnabled
        {
            get => (bool)this["CertificateWebPageEnabled", false];
            set => this["CertificateWebPageEnabled"] = value;
        }

        public string CertificateWebPageUrl
        {
            get
            {
                // The fallback prefix applies only when the key is absent; a stored value replaces
                // it entirely.
                var prefix = (string)this["CertificateWebPageUrl", "http://+/CALNETEC/Cert/"];
                // Guarantees that callers always get a trailing slash. For example, a stored "abc"
                // is returned as "abc/", while "abc/" is returned unchanged.
                if (!prefix.EndsWith("/"))
                {
                    prefix += "/";
                }

                return prefix;
            }
            // Stores the value exactly as given, without adding a slash, so the stored text and
            // the value read back can differ by one character.
            set => this["CertificateWebPageUrl"] = value;
        }

        public WebServiceInfo[] WebServiceInfos
        {
            get
            {
                var result = new List<WebServiceInfo>();
                // The whole list lives in one string setting with one encoded WebServiceInfo per
                // line; an absent key yields an empty string and so an empty array.
                var zeilen = StringHelpers.SplitToLines((string)this["WebServiceInfos", ""]);
                if (zeilen.Length > 0)
                {
                    foreach (string zeile in zeilen)
                    {
                        // Blank or whitespace-only lines are skipped rather than decoded.
                        if (!StringHelpers.IsNullOrEmptyTrimmed(zeile))
                        {
                            var info = new WebServiceInfo();
                            info.DecodeFromString(zeile);
                            // An empty type name is stored for the default entry, and it is
                            // restored to the default display name here; the setter performs the
                            // reverse mapping.
                            if (info.WebServiceTypeName == "")
                            {
                                info.WebServiceTypeName = "CALNETEC Engine Login Portal";
                            }

                            result.Add(info);
                        }
                    }
                }

                // The entries are sorted with WebServiceInfo's own ordering, so the order of the
                // returned array need not match the order of the stored lines.
                result.Sort();
                return result.ToArray();
            }
            set
            {
                var sb = new StringBuilder();
                if (value != null)
                {
                    foreach (var v in value)
                    {
                        // Writing the default name back as empty mirrors the getter. It is
                        // assigned on the passed-in element itself, so after the set the caller's
                        // objects show an empty type name.
                        if (v.WebServiceTypeName == "CALNETEC Engine Login Portal")
                        {
                            v.WebServiceTypeName = "";
                        }

                        var s = v.EncodeToString();
                        if (!StringHelpers.IsNullOrEmptyTrimmed(s))
                        {
                            // Each non-blank encoding ends with CRLF, so the stored text ends with
                            // a line break when it is not empty; the getter skips the resulting
                            // blank line.
                            sb.AppendFormat("{0}\r\n", s);
                        }
                    }
                }

                // A null array and an array whose encodings are all blank both store an empty
                // string.
                this["WebServiceInfos"] = sb.ToString();
            }
        }

        public bool AnmeldungNurMitSID
        {
            get => (bool)this["AnmeldungNurMitSID", false];
            set => this["AnmeldungNurMitSID"] = value;
        }

        public bool AutoBackupEnabled
        {
            get => (bool)this["AutoBackupEnabled", true];
            set => this["AutoBackupEnabled"] = value;
        }

        public string ApplicationName
        {
            get => (string)this["ApplicationName", ""];
            set => this["ApplicationName"] = value;
        }

        public DateTime ClientDeliveryVersionDateTime
        {
            get
            {
                // DateTime.MaxValue is the result when the key is absent or empty, and also when
                // parsing fails, because the catch below swallows the exception.
                var result = DateTime.MaxValue;
                var txt = (string)this["DeliveryVersionDateTime", ""];
                if (txt != string.Empty)
                {
                    try
                    {
                        // Parses with the invariant date format so that values written by the
                        // setter read back the same way on any machine culture. The DateTimeKind
                        // is not stored, so the result is Unspecified.
                        result = DateTime.Parse(txt, CultureInfo.InvariantCulture.DateTimeFormat, DateTimeStyles.None);
                    }
                    catch
                    {
                    }
                }

                return result;
            }
            set
            {
                // The empty culture name selects the invariant culture, so the text uses its
                // general date/time pattern, matching the getter's parse.
                var di = new CultureInfo("", true);
                var txt = value.ToString(di);
                this["DeliveryVersionDateTime"] = txt;
            }
        }

        public int AutoCheckDriveSpaceMB
        {
            get => (int)this["AutoCheckDriveSpaceMB", 2048];
            set => this["AutoCheckDriveSpaceMB"] = value;
        }

        public int AutoCheckDriveSpacePercent
        {
            get => (int)this["AutoCheckDriveSpacePercent", 5];
            set => this["AutoCheckDriveSpacePercent"] = value;
        }

        public string AutoCheckDriveSpaceDriveLettersOverridden
        {
            get => (string)this["AutoCheckDriveSpaceDriveLettersOverridden", ""];
            set => this["AutoCheckDriveSpaceDriveLettersOverridden"] = value;
        }

        public int SQLMaxPoolSize
        {
            // Stored under the key "SQLPoolSize"; the default of 100 applies when that key is
            // absent.
            get => (int)this["SQLPoolSize", 100];
            set => this["SQLPoolSize"] = value;
        }

        public bool DeletePDBFiles
        {
            get => (bool)this["DeletePDBFiles", false];
            set => this["DeletePDBFiles"] = value;
        }

        public int DebugLevel
        {
            get => (int)this["DebugLevel", 0];
            set => this["DebugLevel"] = value;
        }

        public string[] WebAppHostNames
        {
            get
            {
                // Returns one host name per stored line; the result depends on how SplitToLines
                // treats an empty string.
                var result = StringHelpers.SplitToLines((string)this["WebAppHostNames", string.Empty]);
                return result;
            }
            set
            {
                var temp = "";
                if (value != null)
                {
                    var wList = new List<string>();
                    foreach (var element in value)
                    {
                        // Null, empty and whitespace-only names are dropped before joining, so
                        // they never reach the stored string.
                        if (!StringHelpers.IsNullOrEmptyTrimmed(element))
                        {
                            wList.Add(element);
                        }
                    }

                    temp = StringHelpers.ConcatZeilen(wList.ToArray(), false);
                }

                // A null array stores an empty string, which clears the list.
                this["WebAppHostNames"] = temp;
            }
        }

        public int LockManagerGCIntervalMinutes
        {
            get => (int)this["LockManagerGCIntervalMinutes", 120];
            set => this["LockManagerGCIntervalMinutes"] = value;
        }

        /// <summary>
        /// StandardWert = 1000
        /// </summary>
        public int LockManagerGCPartitionSize
        {
            get => (int)this["LockManagerGCPartitionSize", 1000];
            set => this["LockManagerGCPartitionSize"] = value;
        }

        /// <summary>
        /// StandardWert = 100
        /// </summary>
        public int LockManagerGCPartitionWaitTimeMS
        {
            get => (int)this["LockManagerGCPartitionWaitTimeMS", 100];
            set => this["LockManagerGCPartitionWaitTimeMS"] = value;
        }

        public bool LockManagerGCEnabled
        {
            // Stored under the key "LockManagerGCActive", the key RemoveSettings removes.
            get => (bool)this["LockManagerGCActive", true];
            set => this["LockManagerGCActive"] = value;
        }

        public bool SubscriptionDebugLogIEnabled
        {
            get => (bool)this["SubscriptionDebugLogIEnabled", false];
            set => this["SubscriptionDebugLogIEnabled"] = value;
        }

        public bool SubscriptionDebugLogPEnabled
        {
            get => (bool)this["SubscriptionDebugLogPEnabled", false];
            set => this["SubscriptionDebugLogPEnabled"] = value;
        }

        public bool SubscriptionDebugLogWEnabled
        {
            get => (bool)this["SubscriptionDebugLogWEnabled", true];
            set => this["SubscriptionDebugLogWEnabled"] = value;
        }

        public bool SubscriptionDebugLogEEnabled
        {
            get => (bool)this["SubscriptionDebugLogEEnabled", true];
            set => this["SubscriptionDebugLogEEnabled"] = value;
        }

        public int GlobalApplicationEnabledProcessorCount
        {
            get => (int)this["GlobalApplicationEnabledProcessorCount", 0];
            set
            {
                // Negative values are ignored without an error and the previous setting stays; 0
                // is the default and is accepted.
                if (value >= 0)
                {
                    this["GlobalApplicationEnabledProcessorCount"] = value;
                }
            }
        }

        public bool SecurityManagerPerformanceLog
        {
            // Uses the shared constant so the getter, setter and RemoveSettings all refer to the
            // same key.
            get => (bool)this[SETTING_NAME_SECMAN_PERFLOG, false];
            set => this[SETTING_NAME_SECMAN_PERFLOG] = value;
        }

        public RemotingEncryptionLevel RemotingEncryptionLevel
        {
            // Stored as its int value. None applies when the setting is absent.
            get => (RemotingEncryptionLevel)this[SETTING_NAME_ENCRYPTION_LEVEL, (int)RemotingEncryptionLevel.None];
            // The enum is written as its underlying int, which matches the int default the getter
            // passes and casts back.
            set => this[SETTING_NAME_ENCRYPTION_LEVEL] = (int)value;
        }

        /// <summary>
        /// The child section objects are created in InitializeChildMembers; until then these
        /// properties return null.
        /// </summary>
        public RemoteServiceInfoRemoteServiceDaten RemoteServiceInfoConfig => _remoteServiceInfoConfig;

        public LoginRemoteServiceDaten LoginConfig => _loginConfig;
        public WatchDogRemoteServiceDaten WatchDogConfig => _watchDogConfig;

        /// <summary>
        /// This is the only child with a public setter. Replacing it changes which object
        /// InitDefaultSettings and RemoveSettings work on.
        /// </summary>
        public RemoteChannelDynamicConfigurationCollection RemoteChannels
        {
            get => _remoteChannels;
            set => _remoteChannels = value;
        }

        public HostTellerServiceDaten HostTellerConfig => _hostTeller;

        public GarbageCollectorDynamicConfiguration GarbageCollector => _garbageCollector;

        public KeepAliveManagerDynamicConfiguration KeepAliveManager => _keepAliveManager;

        public SubscriptionManagerGarbageCollectorConfiguration SubscriptionManager => _subscriptionManager;

        public DBDynamicConfigCollection DbConnectionInfos => _dbConnectionInfos;

        public CoreAdminDynamicConfiguration() : base()
        {
        }

        /// <summary>
        /// Serializes only the base data holder under the name "DataHolder"; the child objects are
        /// not written and must be rebuilt on the receiving side.
        /// </summary>
        public void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            info.AddValue("DataHolder", ((ISelfStoringFlatInfoHolder)this).DataHolder, typeof(DynamicConfigurationDataHolder));
        }

        /// <summary>
        /// Deserialization constructor paired with GetObjectData. It reads back the same
        /// "DataHolder" entry and hands it to the base class through SetDataHolder.
        /// </summary>
        private CoreAdminDynamicConfiguration(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            var daten = (DynamicConfigurationDataHolder)info.GetValue("DataHolder", typeof(DynamicConfigurationDataHolder));
            SetDataHolder(daten);
        }

        /// <summary>
        /// Erstellt eine Liste aller eingerichteten Zuordnungen
        /// zwischen Mandanten-IDs und Core-Namen.
        /// </summary>
        /// <returns>Array mit den Zuordnungen</returns>
        public MandantCoreNameAssignment[] GetAllMandantCoreAssignments()
        {
            // Reads every index from 0 to the stored count minus one, so the result follows the
            // storage order of the assignments.
            var wArrayList = new ArrayList();
            {
                var anzahl = MandantCoreAssignmentCount;
                for (var i = 0; i < anzahl; i++)
                {
                    wArrayList.Add(GetMandantCoreAssignment(i));
                }
            }

            // Returns an empty array, never null, when no assignments exist.
            var result = new MandantCoreNameAssignment[0];
            if (wArrayList.Count > 0)
            {
                result = new MandantCoreNameAssignment[wArrayList.Count];
                wArrayList.CopyTo(result);
            }

            return result;
        }

        /// <summary>
        /// Liefert eine Liste aller eingerichteten Core-Namen
        /// für einen bestimmten Mandanten zurück
        /// </summary>
        /// <param name="yMandantId">Id des Mandanten</param>
        /// <returns>Array mit Core-Namen</returns>
        public string[] GetCoreNamesFromMandantId(Guid yMandantId)
        {
            var result = new string[0];
            var wArrayList = new ArrayList();
            // Filters the full assignment list with an exact Guid comparison; the core name plays
            // no part here.
            foreach (var assignment in GetAllMandantCoreAssignments())
            {
                if (assignment.MandantId == yMandantId)
                {
                    wArrayList.Add(assignment.CoreName);
                }
            }

            if (wArrayList.Count > 0)
            {
                result = new string[wArrayList.Count];
                wArrayList.CopyTo(result);
            }

            return result;
        }

        /// <summary>
        /// Liefert eine Liste mit den eingerichteten Mandanten-Ids zu einem Core-Namen
        /// </summary>
        /// <param name="yCoreName">Core-Name, zu dem die Mandanten-IDs ermittelt werden</param>
        /// <returns>Array mit Mandanten-IDs</returns>
        public Guid[] GetMandantIdFromCoreName(string yCoreName)
        {
            var result = new Guid[0];
            var wArrayList = new ArrayList();
            foreach (var assignment in GetAllMandantCoreAssignments())
            {
                // The core name is compared case-insensitively through ToUpper. A null yCoreName
                // throws NullReferenceException, and so does a stored assignment whose CoreName is
                // null.
                if (assignment.CoreName.ToUpper() == yCoreName.ToUpper())
                {
                    wArrayList.Add(assignment.MandantId);
                }
            }

            if (wArrayList.Count > 0)
            {
                result = new Guid[wArrayList.Count];
                wArrayList.CopyTo(result);
            }

            return result;
        }

        /// <summary>
        /// Löscht alle Zuordnungen zwischen Core-Namen und Mandanten-Ids.
        /// </summary>
        public void ClearMandantCoreNameAssignments()
        {
            // Removes the keyed entries from the current count down to index 0 and then resets the
            // count, between BeginChange and CommitChange.
            BeginChange();
            for (var i = MandantCoreAssignmentCount; i >= 0; i += -1)
            {
                var setting = "CoreMandanten/" + i.ToString();
                RemoveSetting(setting + "/CoreName");
                RemoveSetting(setting + "/MandantenId");
            }

            // Setting the count to 0 is what makes the list read as empty, because every reader
            // loops up to this count.
            MandantCoreAssignmentCount = 0;
            CommitChange();
        }

        /// <summary>
        /// Prüft, ob die angegebene Zuordnung bereits vorhanden ist
        /// </summary>
        /// <param name="yCoreName">Name des Cores</param>
        /// <param name="yMandantId">Mandanten-Id</param>
        /// <returns>True, wenn die Zuordnung bereits vorhanden ist</returns>
        public bool MandantCoreNameAssignmentExists(string yCoreName, Guid yMandantId)
        {
            // Scans the indices in order and stops at the first entry whose Mandant id matches
            // exactly and whose core name matches case-insensitively.
            var result = false;
            var anzahl = MandantCoreAssignmentCount;
            for (var i = 0; i < anzahl; i++)
            {
                var wAssignment = GetMandantCoreAssignment(i);
                if (wAssignment.MandantId == yMandantId && wAssignment.CoreName.ToUpper() == yCoreName.ToUpper())
                {
                    result = true;
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// Fügt eine Zuordnung einer Mandanten-Id zu einem Core-Namen hinzu
        /// </summary>
        /// <param name="yCoreName">Name des Cores</param>
        /// <param name="yMandantId">Mandanten-Id</param>
        public void AddMandantCoreNameAssignment(string yCoreName, Guid yMandantId)
        {
            // Duplicates are skipped without an error, and the check ignores case. For example,
            // "CoreA" with id X is not added when "corea" with id X already exists.
            if (!MandantCoreNameAssignmentExists(yCoreName, yMandantId))
            {
                BeginChange();
                {
                    // Appends at the index equal to the current count. With a count of 3, it
                    // writes "CoreMandanten/3/CoreName" and "CoreMandanten/3/MandantId" and then
                    // stores 4.
                    var anzahl = MandantCoreAssignmentCount;
                    var wSetting = "CoreMandanten/" + anzahl.ToString();
                    this[wSetting + "/CoreName"] = yCoreName;
                    this[wSetting + "/MandantId"] = yMandantId.ToString();
                    anzahl++;
                    MandantCoreAssignmentCount = anzahl;
                }

                CommitChange();
            }
        }

        /// <summary>
        /// Entfernt eine Zuordnung einer Mandanten-Id von einem Core-Namen
        /// </summary>
        /// <param name="yCoreName">Name des Cores</param>
        /// <param name="yMandantId">Mandanten-Id</param>
        public void RemoveMandantCoreNameAssignments(string yCoreName, Guid yMandantId)
        {
            // Rebuilds the list rather than deleting in place, so the indices stay contiguous from
            // 0. The nested Clear and Add calls run their own BeginChange/CommitChange pairs
            // inside this outer pair.
            BeginChange();
            // The snapshot has to be taken before the clear, because afterwards the count is 0 and
            // the entries can no longer be read.
            var assignments = GetAllMandantCoreAssignments();
            ClearMandantCoreNameAssignments();
            foreach (var assignment in assignments)
            {
                // Every entry except the one with the same Mandant id and the same
                // case-insensitive core name is re-added. Re-adding goes through the duplicate
                // check, so entries that differ only by case in the core name collapse into one.
                if (!(assignment.MandantId == yMandantId && assignment.CoreName.ToUpper() == yCoreName.ToUpper()))
                {
                    AddMandantCoreNameAssignment(assignment.CoreName, assignment.MandantId);
                }
            }

            CommitChange();
        }

        /// <summary>
        /// Liefert ein Array mit allen Core-Namen, die Mandanten-Id-Zuordnungen eingerichtet haben
        /// </summary>
        /// <returns>Array mit Core-Namen</returns>
        public string[] GetAllAssignedCoreNames()
        {
            var result = new string[0];
            // Deduplicates through a Hashtable keyed by the upper-cased, trimmed name, so
            // spellings that differ only in case or surrounding spaces count as one core.
            var namesHash = new Hashtable();
            var anzahl = MandantCoreAssignmentCount;
            for (var i = 0; i < anzahl; i++)
            {
                var setting = "CoreMandanten/" + i.ToString();
                var coreName = (string)this[setting + "/CoreName", ""];
                // The last index wins for the returned spelling. For example, "Core1" at index 0
                // and "core1 " at index 1 both map to "CORE1", and the value kept is "core1 ".
                namesHash[coreName.ToUpper().Trim()] = coreName;
            }

            if (namesHash.Count > 0)
            {
                result = new string[namesHash.Count];
                var j = -1;
                // Hashtable enumeration order is unspecified, so the order of the returned names
                // is not guaranteed.
                foreach (var s in namesHash.Keys)
                {
                    j++;
                    result[j] = (string)namesHash[s];
                }
            }

            return result;
        }

        /// <summary>
        /// Liefert ein Array mit allen Mandanten-Ids, die zu einem Core-namen verbunden sind.
        /// </summary>
        /// <returns>Array mit Mandanten-Ids</returns>
        public Guid[] GetAllAssignedMandantenIds()
        {
            var result = new Guid[0];
            var namesHash = new Hashtable();
            var anzahl = MandantCoreAssignmentCount;
            for (var i = 0; i < anzahl; i++)
            {
                var setting = "CoreMandanten/" + i.ToString();
                // A missing entry falls back to the text of Guid.Empty and so yields Guid.Empty.
                // Text that is not a Guid makes the Guid constructor throw FormatException.
                var manId = new Guid((string)this[setting + "/MandantId", Guid.Empty.ToString()]);
                // Keying the Hashtable by the Guid itself removes repeated ids; as with the core
                // names, the order of the result is unspecified.
                namesHash[manId] = manId;
            }

            if (namesHash.Count > 0)
            {
                result = new Guid[namesHash.Count];
                var j = -1;
                foreach (var s in namesHash.Keys)
                {
                    j++;
                    result[j] = (Guid)namesHash[s];
                }
            }

            return result;
        }

        /// <summary>
        /// Liefert eine Zuordnung zwischen Name und Mandanten-Id (mit dem entsprechenden Index) zurück.
        /// </summary>
        /// <param name="yIndex">Index der Zuordnung</param>
        /// <returns>Zuordnung</returns>
        private MandantCoreNameAssignment GetMandantCoreAssignment(int yIndex)
        {
            // Builds one assignment from the two keys at the given index. A missing core name
            // becomes an empty string, and a missing id becomes Guid.Empty.
            var result = new MandantCoreNameAssignment();
            var setting = "CoreMandanten/" + yIndex.ToString();
            var coreName = (string)this[setting + "/CoreName", ""];
            var manID = new Guid((string)this[setting + "/MandantId", Guid.Empty.ToString()]);
            result.CoreName = coreName;
            result.MandantId = manID;
            return result;
        }

        /// <summary>
        /// Verbindungen zwischen Mandanten-ID und CoreName
        /// </summary>
        public class MandantCoreNameAssignment : CALNETEC.Environment.Data.Admin.Licensing.IMandantCoreAssignment
        {
            public Guid MandantId
            {
                get => _mandantId;
                set => _mandantId = value;
            }

            public string CoreName
            {
                get => _coreName;
                set => _coreName = value;
            }

            /// <summary>
            /// A fresh assignment starts as Guid.Empty and an empty string, never null.
            /// </summary>
            private Guid _mandantId = Guid.Empty;
            private string _coreName = string.Empty;
        }

        /// <summary>
        /// This count defines the valid indices 0 to Anzahl-1 for every reader and writer of the
        /// "CoreMandanten/" keys.
        /// </summary>
        private int MandantCoreAssignmentCount
        {
            get => (int)this["CoreMandanten/Anzahl", 0];
            set => this["CoreMandanten/Anzahl"] = value;
        }


        /// <summary>
        /// Reads and writes the key "LoadBalancingMandanten/Count", which holds the number of
        /// indexed load-balancing entries.
        /// </summary>
        private int LoadBalancingMandantenCount
        {
            get
            {
                string setting = ("LoadBalancingMandanten/");
                setting += "Count";
                return (int)this[setting, 0];
            }

            set
            {
                string setting = ("LoadBalancingMandanten/");
                setting += "Count";
                this[setting] = value;
            }
        }

        /// <summary>
        /// Die Id-Listen für das Loadbalancing beziehen sich nur auf die Mandantenid des entsprechenden
        /// Cores, nicht des aktiven Cores
        /// </summary>
        public Guid[] GetAllLoadBalancingMandanten()
        {
            ArrayList list = new ArrayList();
            string setting = ("LoadBalancingMandanten/");

            // The count property is read again on every pass, so each iteration goes back to the
            // stored value.
            for (int i = 0; i < LoadBalancingMandantenCount; i++)
            {

                try
                {
                    Guid id = System.Guid.Empty;
                    string id_as_string = (string)this[setting + i.ToString() + "/MandantId",
                      System.Guid.Empty.ToString()];
                    id = System.Guid.Empty;
                    try
                    {
                        // A stored value that is not a valid Guid is kept as Guid.Empty rather
                        // than skipped, so the result has one element per index.
                        id = new Guid(id_as_string);
                    }
                    catch
                    {
                    }

                    list.Add(id);
                }

                catch
                {
                }
            }

            // ToArray with typeof(Guid) builds a typed array, so the cast succeeds, and an empty
            // list yields an empty array.
            return list.ToArray(typeof(Guid)) as Guid[];
        }

        public void ClearLoadBalancingMandanten()
        {
            BeginChange();
            string setting = ("LoadBalancingMandanten/");
            // Walks from the current count down to index 0 and then resets the count to 0, between
            // BeginChange and CommitChange.
            for (int i = LoadBalancingMandantenCount; i >= 0; i += -1)
            {
                string wSetting = setting + i.ToString();
                RemoveSetting(wSetting + "/MandantenId");
            }

            LoadBalancingMandantenCount = 0;
            CommitChange();
        }

        public void AddLoadBalancingMandant(Guid yMandantID)
        {
            // The duplicate check uses the ids as parsed by GetAllLoadBalancingMandanten, so an id
            // already present is not stored again.
            Guid[] mandanten = GetAllLoadBalancingMandanten();
            List<Guid> mandantenList = new List<Guid>(mandanten);
            if (!mandantenList.Contains(yMandantID))
            {
                int anzahl = LoadBalancingMandantenCount;
                // With a count of 2, this writes "LoadBalancingMandanten/2/MandantId" and the next
                // line stores 3.
                string setting = ("LoadBalancingMandanten/" + anzahl.ToString() + "/MandantId");
                this[setting] = yMandantID.ToString();
                LoadBalancingMandantenCount = anzahl + 1;
            }
        }

        public void RemoveLoadBalancingMandant(Guid yMandantID)
        {
            // Removes the first matching id from the in-memory list, then clears storage and
            // re-adds the rest in their original order.
            Guid[] mandanten = GetAllLoadBalancingMandanten();
            List<Guid> mandantenList = new List<Guid>(mandanten);
            if (mandantenList.Contains(yMandantID))
            {
                mandantenList.Remove(yMandantID);
            }

            // Clearing sets the count to 0, so the re-adds below start again at index 0. Because
            // each re-add checks for duplicates, repeated ids collapse to one.
            this.ClearLoadBalancingMandanten();
            foreach (Guid id in mandantenList)
            {
                this.AddLoadBalancingMandant(id);
            }
        }


        /// <summary>
        /// Membership is an exact Guid comparison against the list as parsed, where unparseable
        /// entries appear as Guid.Empty.
        /// </summary>
        public bool IsLoadBalancingMandant(Guid yMandantID)
        {
            Guid[] mandanten = GetAllLoadBalancingMandanten();
            List<Guid> mandantenList = new List<Guid>(mandanten);
            return mandantenList.Contains(yMandantID);
        }

        /// <summary>
        /// Writes each top-level default through its property setter, then asks every child section
        /// to write its own defaults. The child fields must already exist from
        /// InitializeChildMembers, otherwise these calls hit null fields.
        /// </summary>
        public override void InitDefaultSettings()
        {
            Name = "CALNETEC.CoreAdmin";
            ServiceName = "CALNETECCoreAdmin";
            WatchDogInterval = 2;
            WatchDogEnabled = false;
            ServerHostName = "server";
            ApplicationName = "CALNETECCoreAdmin";
            AutoCheckDriveSpaceMB = 2048;
            AutoCheckDriveSpacePercent = 5;
            AutoCheckDriveSpaceDriveLettersOverridden = "";
            AutoPerformUpdatePackages = true;
            AutoBackupEnabled = true;
            AnmeldungNurMitSID = false;

            // Garbage Collector, alle 2 Minuten, alle 12 MB wird initiiert
            GCCollectorThresholdKBytes = 12 * 1024;
            GCCollectorIntervallMinutes = 2;
            GCCollectorActive = false;

            // Lockmanager Garbage Collector
            LockManagerGCEnabled = true;
            LockManagerGCIntervalMinutes = 120;
            LockManagerGCPartitionSize = 1000;
            LockManagerGCPartitionWaitTimeMS = 100;

            SubscriptionDebugLogIEnabled = false;
            SubscriptionDebugLogEEnabled = true;
            SubscriptionDebugLogPEnabled = false;
            SubscriptionDebugLogWEnabled = true;

            GlobalApplicationEnabledProcessorCount = 0;


            // An empty array goes through the setter, which stores an empty string.
            WebAppHostNames = new string[] { };
            _dedicatedWatchDogConfig.InitDefaultSettings();
            _remoteChannels.InitDefaultSettings();
            _loginConfig.InitDefaultSettings();
            _remoteServiceInfoConfig.InitDefaultSettings();
            _watchDogConfig.InitDefaultSettings();
            _hostTeller.InitDefaultSettings();
            _garbageCollector.InitDefaultSettings();
            _keepAliveManager.InitDefaultSettings();
            _subscriptionManager.InitDefaultSettings();

            SecurityManagerPerformanceLog = false;

            // Stored as the int value of None, the same fallback the getter uses when the key is
            // absent.
            RemotingEncryptionLevel = RemotingEncryptionLevel.None;
        }

        /// <summary>
        /// Deletes the listed top-level keys and then asks each child section to delete its own
        /// keys. Keys are given as literals, nameof or constants, and each must match the name the
        /// matching property uses.
        /// </summary>
        public override void RemoveSettings()
        {
            RemoveSetting("ServerHostName");
            RemoveSetting("ServiceName");
            RemoveSetting("WatchDogInterval");
            RemoveSetting("WatchDogEnabled");
            RemoveSetting(nameof(ApplicationName));
            RemoveSetting("DeliveryVersionDateTime");
            RemoveSetting("AutoCheckDriveSpaceMB");
            RemoveSetting("AutoCheckDriveSpacePercent");
            RemoveSetting("AutoCheckDriveSpaceDriveLettersOverridden");
            RemoveSetting("LockManagerGCActive");
            RemoveSetting("LockManagerGCPartitionWaitTimeMS");
            RemoveSetting("LockManagerGCPartitionSize");
            RemoveSetting("LockManagerGCIntervalMinutes");
            RemoveSetting(nameof(SubscriptionDebugLogEEnabled));
            RemoveSetting(nameof(SubscriptionDebugLogIEnabled));
            RemoveSetting(nameof(SubscriptionDebugLogPEnabled));
            RemoveSetting(nameof(SubscriptionDebugLogWEnabled));
            RemoveSetting(nameof(GlobalApplicationEnabledProcessorCount));
            RemoveSetting(nameof(WebAppHostNames));
            RemoveSetting(SETTING_NAME_SECMAN_PERFLOG);
            RemoveSetting(SETTING_NAME_ENCRYPTION_LEVEL);

            _dedicatedWatchDogConfig.RemoveSettings();
            _remoteServiceInfoConfig.RemoveSettings();
            _loginConfig.RemoveSettings();
            _watchDogConfig.RemoveSettings();
            _remoteChannels.RemoveSettings();
            _hostTeller.RemoveSettings();
            _garbageCollector.RemoveSettings();
            _keepAliveManager.RemoveSettings();
            _subscriptionManager.RemoveSettings();
        }

        /// <summary>
        /// Creates every child section with this instance as its owner, so the children keep their
        /// values in this configuration's data rather than separately. The two collections also
        /// receive the section names "Channels" and "Databases".
        /// </summary>
        public override void InitializeChildMembers()
        {
            _dedicatedWatchDogConfig = new DedicatedWatchDogDaten(this);
            _remoteServiceInfoConfig = new RemoteServiceInfoRemoteServiceDaten(this);
            _loginConfig = new LoginRemoteServiceDaten(this);
            _watchDogConfig = new WatchDogRemoteServiceDaten(this);
            _remoteChannels = new RemoteChannelDynamicConfigurationCollection(this, "Channels");
            _hostTeller = new HostTellerServiceDaten(this);
            _garbageCollector = new GarbageCollectorDynamicConfiguration(this);
            _keepAliveManager = new KeepAliveManagerDynamicConfiguration(this);
            _subscriptionManager = new SubscriptionManagerGarbageCollectorConfiguration(this);
            _dbConnectionInfos = new DBDynamicConfigCollection(this, "Databases");
        }
        /// <summary>
        /// Gives the base class a new instance of this concrete type, created through the public
        /// constructor.
        /// </summary>
        protected override SelfStoringDynamicConfigurationBase NewSelfStoringDynamicConfigurationBase()
        {
            var result = new CoreAdminDynamicConfiguration();
            return result;
        }

        /// <summary>
        /// These key names are shared by the property accessors and RemoveSettings, so changing one
        /// changes the stored key everywhere it is used.
        /// </summary>
        private const string SETTING_NAME_ENCRYPTION_LEVEL = "RemotingEncryptionLevel";
        private const string SETTING_NAME_SECMAN_PERFLOG = "SecurityManagerPerformanceLog";
        /// <summary>
        /// These fields stay null until InitializeChildMembers assigns them, and the read-only
        /// properties above expose them.
        /// </summary>
        private RemoteServiceInfoRemoteServiceDaten _remoteServiceInfoConfig;
        private LoginRemoteServiceDaten _loginConfig;
        private DedicatedWatchDogDaten _dedicatedWatchDogConfig;
        private WatchDogRemoteServiceDaten _watchDogConfig;
        private HostTellerServiceDaten _hostTeller;
        private GarbageCollectorDynamicConfiguration _garbageCollector;
        private KeepAliveManagerDynamicConfiguration _keepAliveManager;
        private SubscriptionManagerGarbageCollectorConfiguration _subscriptionManager;
        private DBDynamicConfigCollection _dbConnectionInfos;
        private RemoteChannelDynamicConfigurationCollection _remoteChannels = null;
    }
}
