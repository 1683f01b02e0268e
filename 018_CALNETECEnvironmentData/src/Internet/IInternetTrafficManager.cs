using System;
using System.Net.Mail;
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;

namespace CALNETEC.Environment.Data.Internet
{
	/// <summary>
	/// Gives access to the internet traffic manager.
	/// </summary>
	public interface IInternetTrafficManagerProvider
	{
		IInternetTrafficManager INetTrafficManager { get; }
	}
	/// <summary>
	/// Verwaltet E-Mail-Benachrichtigungen und Update-Downloads aus dem Internet.
	/// </summary>
	public interface IInternetTrafficManager
	{
		/// <summary>
		/// True if the ip address should be published to the subscription service.
		/// </summary>
		bool AutoSubmitIPAddress { get; set; }
		/// <summary>
		/// Gets the last IP address submitted to the subscription service.
		/// </summary>
		string LastIPAddressSubmitted { get; set; }
        /// <summary>
        /// Liefert den aktuellen EMail-Verteiler.
        /// </summary>
        /// <returns>Der aktuelle EMail-Verteiler als </returns>
        EMailNotificationSettings GetEMailNotificationSettings();
        /// <summary>
        /// Setzt einen neuen EMailNotificationSettings-Inhalt.
        /// </summary>
        /// <param name="yEmailSettings">Der neuen EMail-Verteiler mit .</param>
        /// <param name="ySessionID">Die aktuelle <see cref="Guid"/> der durchführenden Session zum Zweck der Rechteüberprüfung.</param>
        /// <returns>Erfolgreich?</returns>
        bool SetEMailNotificationSettings(EMailNotificationSettings yEmailSettings, Guid ySessionID);

        /// <summary>
        /// Allgemeine Methode, um eine Eilnachricht per EMail abzusetzen.
        /// </summary>
        /// <param name="yNotificationModule">Das fordernde Modul.</param>
        /// <param name="yNotificationModulePostFix">Eine Postfix-Spezifikation des fordernden Moduls.</param>
        /// <param name="yEMailText">Der Text der EMail - HTML-Unterstützung wird unterstützt.</param>
        /// <param name="ySubject">Der Betreff der EMail.</param>
        /// <param name="yPriority">Die Priorität der EMail.</param>
        /// <returns>Erfolgreich?</returns>
        bool SendNotificationEMail(string yNotificationModule, string yNotificationModulePostFix, string yEMailText, string ySubject, MailPriority yPriority);
        /// <summary>
        /// Allgemeine Methode, um eine Eilnachricht per EMail abzusetzen.
        /// </summary>
        /// <param name="yNotificationModule">Das fordernde Modul.</param>
        /// <param name="yNotificationModulePostFix">Eine Postfix-Spezifikation des fordernden Moduls.</param>
        /// <param name="yEMailText">Der Text der EMail - HTML-Unterstützung wird unterstützt.</param>
        /// <param name="ySubject">Der Betreff der EMail.</param>
        /// <param name="yPriority">Die Priorität der EMail.</param>
        /// <param name="yListener">Er <see cref="ExceptionListener"/>.</param>
        /// <returns>Erfolgreich?</returns>
        bool SendNotificationEMail(string yNotificationModule, string yNotificationModulePostFix, string yEMailText, string ySubject, MailPriority yPriority, ExceptionListener yListener);
        /// <summary>
        /// Allgemeine Methode, um eine Eilnachricht per EMail abzusetzen.
        /// </summary>
        /// <param name="yNotificationModule">Das fordernde Modul.</param>
        /// <param name="yNotificationModulePostFix">Eine Postfix-Spezifikation des fordernden Moduls.</param>
        /// <param name="yEMailText">Der Text der EMail.</param>
        /// <param name="ySubject">Der Betreff der EMail.</param>
        /// <param name="yPriority">Die Priorität der EMail.</param>
        /// <param name="yAttachTechnicalInfos">Soll eine Datei angehangen werden mit weitereführenden technische Infos.</param>
        /// <param name="yListener">Er <see cref="ExceptionListener"/>.</param>
        /// <returns>Erfolgreich?</returns>
        bool SendNotificationEMail(string yNotificationModule, string yNotificationModulePostFix, string yEMailText, string ySubject, MailPriority yPriority, bool yAttachTechnicalInfos, ExceptionListener yListener);

        /// <summary>
        /// Liefert die Einstellungen für den UpdateServerService.
        /// </summary>
        /// <returns>Die Einstellungen für den UpdateServerService.</returns>
        UpdateAutoDownloadSettings GetUpdateAutoDownloadSettings();

        /// <summary>
        /// Setzt die Einstellungen für den UpdateServerService.
        /// </summary>
        /// <param name="ySettings">Die neuen Einstellungen.</param>
        /// <returns>Gut verlaufen?</returns>
	    bool SetUpdateAutoDownloadSettings(UpdateAutoDownloadSettings ySettings);

        /// <summary>
        /// Starts the AutoDownloadThread as soon as possible.
        /// </summary>
	    void StartUpdateAutoDownload();

        /// <summary>
        /// Gibt das letzte Abfragedatum der Download-Packages.xml an .
        /// </summary>
        DateTime LastCheckForDownloads { get; set; }

        /// <summary>
        /// Gibt das letzte Downloaddatum an.
        /// </summary>
        DateTime LastDownloadedFile { get; set; }

        /// <summary>
        /// Am Datum wurde der letzte Downloadchecklauf erfolgreich durchgeführt.
        /// </summary>
        DateTime LastCheckOK { get; set; }

        /// <summary>
        /// Checks download and performs download of new files now if new packages are available synchronously.
        /// </summary>
        /// <remarks>This method is used by an automatic thread to do asynchronous work without impacting user interface.
        /// A progress sink and current user context are given.</remarks>
        /// <param name="yProgressSink">The progress sink to use.</param>
        /// <returns>The downloaded packages.</returns>
	    UpdatePackageDownloadInfo[] DoCheckAndDownloadUpdatesNow(IProgressSink yProgressSink);

        /// <summary>
        /// Check for now available new packages to download.
        /// </summary>
        /// <returns>The new packages.</returns>
	    UpdatePackageDownloadInfo[] CheckForUpdatesNow();

        /// <summary>
        /// Liefert die Mail-Management-Server der übergebenen Domain zurück.
        /// </summary>
        /// <param name="yMailDomain">Die betreffende Domain.</param>
        /// <returns>Die Mailserver</returns>
        string[] GetMXServerByDNS(string yMailDomain);

        /// <summary>
        /// Liefert die aktuelle Version URL aus der Config zurück.
        /// </summary>
        string EffectiveCurrentVersionURL { get; set; }
	}
}
