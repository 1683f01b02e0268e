using System;
using System.Diagnostics.Eventing;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using CALNETEC.Common;
using static CALNETEC.Common.Crypt;
using CALNETEC.Common.Net;
using CALNETEC.Environment.Data.Configuration.Dynamic;
using System.ServiceProcess;

namespace CALNETEC.Environment.Data.Configuration
{
	/// <summary>
	/// Interface for the SQl an Remoting configuration of the CoreAdmin
	/// </summary>
	public interface ICoreStaticConfiguration
	{
        /// <summary>
        /// Array form of the URLs that GetCoreAdminUrls returns as one comma-separated string.
        /// </summary>
        string[] CoreAdminUrls { get; }

        /// <summary>
        /// The info service URLs as one comma-separated string.
        /// </summary>
        string GetCoreAdminInfoServiceUrls();
        /// <summary>
        /// Takes the URLs as one comma-separated string.
        /// </summary>
        void SetCoreAdminInfoServiceUrls(string yCoreAdminInfoServiceUrlsDurchBeistrichGetrennt);
        /// <summary>
        /// Takes the URLs as one comma-separated string; CoreAdminUrls reads them back as an array.
        /// </summary>
        void SetCoreAdminUrls(string yCoreAdminUrlsDurchBeistrichGetrennt);
        /// <summary>
        /// Returns the URLs as one comma-separated string.
        /// </summary>
        string GetCoreAdminUrls();
        /// <summary>
        /// Client-side minimaler Remoting-Portnummer.
        /// </summary>
        int ClientSideMinPortNumber { get; set; }

        /// <summary>
        /// Client-side maximaler Remoting-Portnummer.
        /// </summary>
        int ClientSideMaxPortNumber { get; set; }

        /// <summary>
        /// Client-side minimaler IPC-Instanz-Counter.
        /// </summary>
        int ClientSideMinIPCCounter { get; set; }

        /// <summary>
        /// Client-side Remoting maximaler IPC-Instanz-Counter.
        /// </summary>
        int ClientSideMaxIPCCounter { get; set; }

        /// <summary>
        /// Remoting client-side TCP channel bind-to ip address.
        /// </summary>
        string ClientTCPChannelBindTo { get; set; }

        /// <summary>
        /// Remoting client-side TCP channel instance count.
        /// </summary>
        int ClientTCPChannelCount { get; set; }
        /// <summary>
        /// Remoting client-side IPC channel instance count.
        /// </summary>
        int ClientIPCChannelCount { get; set; }

        /// <summary>
        /// The service name of the core controller.
        /// </summary>
        string ServiceName { get; set; }
		/// <summary>
		/// The ServiceUserName as String.
		/// </summary>
		string ServiceUserName { get; set; }
		/// <summary>
		/// The ServicePassword as String.
		/// </summary>
		string ServicePassword { get; set; }
		/// <summary>
		/// The Service eventlog name as string.
		/// </summary>
		string ServiceEventLogName { get; }
		/// <summary>
		/// The Service event source name as string.
		/// </summary>
		string ServiceEventSourceName { get; set; }
		/// <summary>
		/// The service account type.
		/// </summary>
		ServiceAccount ServiceAccountType { get; set; }
		/// <summary>
		/// The names of the dependend services.
		/// </summary>
		string DependendServiceNames { get; set; }

        /// <summary>
        /// The assembly and class of the key provider, given by name.
        /// </summary>
        string KeyProviderAssemblyName { get; set; }
        /// <summary>
        /// The class name of the key provider.
        /// </summary>
        string KeyProviderClassName { get; set; }

        /// <summary>
        /// Copies the settings from yConfig into this object.
        /// </summary>
        void ImportFrom(ICoreStaticConfiguration yConfig);
		
        /// <summary>
        /// Name des Administrationscores.
        /// </summary>
		string CoreName { get; set; }
		/// <summary>
		/// Soll DIESE Core angesprungen werden?
		/// </summary>
		bool AutoStartCore { get; set; }
		/// <summary>
		/// Die Hostnamen sollen statt den IP-Adressen zur Identifikation der Cores verwendet werden.
		/// </summary>
	    bool UseHostNames { get; set; }
        /// <summary>
        /// Die CoreStaticConfig gibt an, ob Logs aktiviert sind.
        /// </summary>
        bool LogsEnabled { get; set; }
        /// <summary>
        /// Der MainLoop-CoreComandeGC-Collector wird eventuell aktiviert.
        /// </summary>
        bool GCCollectorActive { get; set; }
        /// <summary>
        /// Der MainLoop-CoreComandeGC-Collector läuft alle XX Minuten.
        /// </summary>
        double GCCollectorIntervallMinutes { get; set; }
        /// <summary>
        /// Bis zu welcher Größe soll die GC-Garbage-Size anwachsen, bevor ein GC ausgelöst wird.
        /// </summary>
        long GCCollectorThresholdKBytes { get; set; }
        /// <summary>
        /// How many seconds to wait before a core is started.
        /// </summary>
        int CoreStartDelaySeconds { get; set; }
        /// <summary>
        /// Größe der Log-Files in KB
        /// </summary>
	    int MaximumLogSizeKB { get; set; }
        /// <summary>
        /// Speichert die Max-Pool-Size
        /// </summary>
        int SQLMaxPoolSize { get; set; }
        /// <summary>
        /// Remoting socket cache policy.
        /// </summary>
        SocketCachePolicy SocketCachePolicy { get; set; }
        /// <summary>
        /// Remoting socket cache timeout seconds.
        /// </summary>
        int SocketCacheTimeOutSeconds { get; set; }
		/// <summary>
		/// Rechnername des Rechners, auf dem diese Core läuft.
		/// </summary>
		string MachineName { get; set; }
		/// <summary>
		/// Lokaler Execuatble-Path auf dem MachineName, der die CoreAdmin startet.
		/// </summary>
		string LocalExecutablePath { get; set; }
		/// <summary>
		/// Share-Netzwerk der Executable der registrierten Core.
		/// </summary>
		string RemoteExecutablePath { get; set; }

        /// <summary>
		/// Frei anpassbare Key-Liste, die vom Anwender im ConfigSever definiert werden kann und die nach dem Muster
		/// &lt;CPSIdentifyer&gt;=Wert aufgebaut ist.
		/// </summary>
		/// <returns>Die gefundenen Keys.</returns>
		string[] GetAdditionalAppSettingsKeys();

		/// <summary>
		/// Liefert die Einstellung für einen beliebigen Key dieses AppSettings-Bereich.
		/// </summary>
		/// <param name="yKey">Der gewünschte Key.</param>
		/// <returns>Den gewünschten Wert.</returns>
		string GetAdditionalAppSetting(string yKey);

		/// <summary>
		/// Legt die Einstellung für einen beliebigen Key im AppSettings-Bereich dieser ConfigurationCore an.
		/// </summary>
		/// <param name="yKey">Der gewünschten Key.</param>
		/// <param name="yValue">Den gewünschten Wert.</param>
		void SetAdditionalAppSetting(string yKey, string yValue);

		/// <summary>
		/// Entfernt den angegebenen Schlüssel aus dem AppSettings-Bereich und dient somit zum Löschen von FreeForAll-Schlüsseln.
		/// </summary>
		/// <param name="yKey">Der gewünschte Schlüssel.</param>
		void RemoveAdditionalAppSetting(string yKey);

		/// <summary>
		/// Application global processor enabled count.
		/// 0 == not to be checked explicitly; dann verhält es sich ähnlich der .NET-System-Cpu-Count-Property
		/// </summary>
		int ApplicationEnabledProcessorCount { get; set; }

        /// <summary>
        /// Verschlüsselungsstufe der Remoting-Verbindung.
        /// </summary>
        RemotingEncryptionLevel RemotingEncryptionLevel { get; set; }
        /// <summary>
        /// Additional memory count for the minimum concurrent threads of the completion ports.
        /// </summary>
        int MinCompletionPortThreads { get; set; }
        /// <summary>
        /// Additional memory count for the minimum concurrent threads of the worker threads.
        /// </summary>
        int MinWorkerThreads { get; set; }

        /// <summary>Ab Min-Port-Number für den UDPClient, falls er durch Firewall-Blockaden ersatzweise mit UDP statt TCP aufgebaut wird.</summary>
        int UDPSubscriptionsMinPortNumber { get; set; }
        /// <summary>Bis Max-Port-Number für den UDPClient, falls er durch Firewall-Blockaden ersatzweise mit UDP statt TCP aufgebaut wird.</summary>
        int UDPSubscriptionsMaxPortNumber { get; set; }

        /// <summary>
        /// Turns JLogging on; JLoggingDirectory gives where it writes.
        /// </summary>
        bool UseJLogging { get; set; }
        /// <summary>
        /// The directory used by JLogging.
        /// </summary>
        string JLoggingDirectory { get; set; }

		/// <summary>
		/// Pro Benutzer und Komponente wird hierbei die Anzahl der für eine Stunde erlaubten Anfragen gebremst.
		/// </summary>
	    int ThrottelingMaximumAccessesPerHour { get; set; }

	    /// <summary>
	    /// Die hierüber verwalteten Anfragen wird ein Throttling durchgeführt.
	    /// </summary>
	    bool ThrottelingActive { get; set; }
	}
}
