using System;
using CALNETEC.Common;
using LogChannel = CALNETEC.Common.DebugLog.LogChannel;
using CALNETEC.Common.Exceptions;
using CALNETEC.Environment.Data.Admin.Licensing;
using CALNETEC.Environment.Data.Internet;
using CALNETEC.Environment.Data.Admin;
using CALNETEC.CAClient.Remoting;
using System.Net;


namespace CALNETEC.CoreAdmin.AutoUpdate
{
	/// <summary>
	/// Base for the providers that talk to the update website. It holds the download settings and
	/// the version info that a derived provider builds its script URLs from.
	/// </summary>
	public abstract class AutoUpdateProvider
	{
		/// <summary>
		/// Diese Version von dieser .NET Homepage wird derzeit zum Update Prüfen genutzt
		/// </summary>
		public static Version CALNETECDotNetHomepageVersion = new Version(2,0);

		/// <summary>
		/// Diese Version ist die im CA Actual installierte Service-Schnittstelle 
		/// Diese wird sich ändern, wenn geänderte Services notwendig sind,
		/// um auf die Homepage zuzugreifen.
		/// </summary>
		public static Version CurrentVersion = new Version(1,0);

		/// <summary>
		/// Das LogChannel für AutoUpdate
		/// </summary>
		protected static LogChannel _logChannelAU = LogChannel.GetLogChannel("AutoUpdate");

		/// <summary>
		/// Das LogChannel für AutoSubmitIP
		/// </summary>
		protected static LogChannel _logChannelASI = LogChannel.GetLogChannel("AutoSubmitIP");


		/// <summary>
		/// Erzeugt einen ensprechenden Web Request
		/// </summary>
		/// <param name="yURL">Die ZielUrl</param>
		/// <param name="yUseProxy">Soll ein Proxy Server verwendet werden?</param>
		/// <param name="yWebProxyUrl">Die WebProxy Url</param>
		public static WebRequest CreateRequest(string yURL, bool yUseProxy, string yWebProxyUrl)
		{
			// Unless yUseProxy is set, the request keeps the WebRequest default proxy.
			WebRequest result = WebRequest.Create(yURL);
			if (yUseProxy)
			{
				// A blank or whitespace-only URL means a direct connection, because a null Proxy
				// makes WebRequest bypass any proxy. yWebProxyUrl must not be null when yUseProxy
				// is true, or Trim throws.
				if (yWebProxyUrl.Trim() == "")
				{
					result.Proxy = null;
				}
				else
				{
					// The true argument bypasses the proxy for local addresses.
					result.Proxy = new WebProxy(yWebProxyUrl, true);
				}
			}
			return result;
		}
		

		/// <summary>
		/// Ermittelt den im Moment benötigten AU-Provider
		/// </summary>
		/// <param name="yUADS">Die Download Einstellungen</param>
		/// <param name="yWSVersionInfo">Die Webseiten-Version-Info-Struktur</param>
		/// <returns>Der ensprechende Provider</returns>
		public static AutoUpdateProvider GetNeededAUProvider(UpdateAutoDownloadSettings yUADS, WebSiteCurrentVersionInfo yWSVersionInfo)
		{
			AutoUpdateProvider result = null;

			// Zunächst einmal den höchsten Provider errechnen:
			if (yWSVersionInfo.AutoUpdateVersion.CompareTo(CALNETECDotNetHomepageVersion) >= 0)
			{
				result = new PHPBasedAutoUpdateProvider(yUADS, yWSVersionInfo);
			}
			else
			{
				result = new PHPBasedAutoUpdateProvider(yUADS, yWSVersionInfo);
			}
	
			// Wenn aber für die Überbrückung der vorangegangene Provider (temporär) wieder einspringen muss, dann diesen zurückliefern:
			if (yWSVersionInfo.NextVersionInfo != null)
			{
				// Follows the NextVersionInfo chain as long as each successor's AutoUpdateVersion
				// is not lower than the current one, and the provider for the last such entry
				// wins. With versions 2.0, then 2.1, then 1.5, the chain stops at 2.1, so the 2.1
				// entry's info is used.
				if (yWSVersionInfo.NextVersionInfo.AutoUpdateVersion.CompareTo(yWSVersionInfo.AutoUpdateVersion) >= 0)
				{
					AutoUpdateProvider aup = GetNeededAUProvider(yUADS, yWSVersionInfo.NextVersionInfo);
					if (aup != null)
					{
						result = aup;
					}
				}
			}

			return result;
		}



		/// <summary>
		/// Konstruktor
		/// </summary>
		/// <param name="ySettings">Die Download-Einstellungen</param>
		public AutoUpdateProvider(UpdateAutoDownloadSettings ySettings, WebSiteCurrentVersionInfo yWSVersionInfo)
		{
			_auDownloadSettings = ySettings;
			_wsVersionInfo = yWSVersionInfo;
		}

		/// <summary>
		/// Die AutoUpdate Download-Einstellungen
		/// </summary>
		public UpdateAutoDownloadSettings AutoUpdateDownloadSettings
		{
			get
			{
				return _auDownloadSettings;
			}
		}
		private UpdateAutoDownloadSettings _auDownloadSettings;


		/// <summary>
		/// Die Webseiten Version-Info-Struktur
		/// </summary>
		public WebSiteCurrentVersionInfo WebSiteVersionInfo
		{
			get
			{
				return _wsVersionInfo;
			}
		}
		private WebSiteCurrentVersionInfo _wsVersionInfo;

		/// <summary>
		/// Liefert die möglichen AutoUpdatepfade zurück. Der erste ist dabei immer der favorisierte,
		/// der vom AdminClient auch standardmässig installiert wird. Andere können nach Bedarf installiert werden.
		/// </summary>
		/// <param name="yListener">Fehlerauffangobjekt</param>
		/// <returns>Die Download-Infos für die verschiedenen AutoUpdates</returns>
		public abstract UpdatePackageDownloadInfo[] GetPossibleAutoUpdates(LizenzAssignment yMandantAssignment, ExceptionListener yListener);


		/// <summary>
		/// Übergibt die IP-INformationen für diese Lizenz an den StoreComPLac
		/// </summary>
		/// <param name="yHolders">Die LizenzHolder</param>
		/// <param name="yIPAddress">Die IP-Information</param>
		/// <returns>True, wenn die Übergabe erfolgreich war (oder schon am selben Tag erfolgt ist, oder so)</returns>
		public abstract bool SubmitIPInfos(LizenzHolder[] yHolders, string yIPAddress);

		/// <summary>
		/// Liefert die aktuelle IP-Adresse zurück
		/// </summary>
		/// <param name="yListener">Ein ExceptionListener</param>
		/// <returns>Die ermittelte IP-Addresse. 0.0.0.0 bei Fehler.</returns>
		public abstract string GetCurrentIPAddress(ExceptionListener yListener);

		/// <summary>
		/// Fügt einen Log-Eintrag hinzu
		/// </summary>
		/// <param name="yFilePath">Der Filepfad</param>
		/// <param name="yKundenNummer">Die CALNETEC Kundennummer (oder leer)</param>
		/// <param name="yMessage">Die Nachricht</param>
		/// <param name="ySettings">Die Download-Einstellungen</param>
		public abstract void AddLogEintrag(string yFilePath, string yKundenNummer, string yMessage, UpdateAutoDownloadSettings ySettings);
	
	}
}
