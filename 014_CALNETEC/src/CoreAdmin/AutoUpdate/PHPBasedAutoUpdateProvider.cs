using System;
using CALNETEC.CAClient.Remoting;
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC.Common.Net;
using CALNETEC.Environment.Data.Admin.EventLog;
using CALNETEC.Environment.Data.Admin.Licensing;
using CALNETEC.Environment.Data.Internet;
using CALNETEC.Environment.Data.Admin;
using CALNETEC.CoreAdmin;
using CALNETEC.CoreAdmin.AutoUpdate;
using System.Net;
using System.Collections;
using System.Collections.Specialized;
using System.IO;
using System.Xml;
using System.Reflection;
using System.Text;

namespace CALNETEC.CoreAdmin.AutoUpdate
{
	/// <summary>
	/// Talks to the update website through script URLs taken from WebSiteCurrentVersionInfo. The
	/// replies are plain text ("OK", "REPEAT") or XML.
	/// </summary>
	public class PHPBasedAutoUpdateProvider : AutoUpdateProvider
	{
		/// <summary>
		/// Ruft eine per PHP Web-Zugriff auf
		/// </summary>
		/// <param name="yURL">URL auf PHP</param>
		/// <param name="yUseWebProxy">Webproxy verwenden?</param>
		/// <param name="yWebProxyURL">Addresse von Webproxy</param>
		/// <returns>Response für Anfrage</returns>
		public static string CallPHP(string yURL, bool yUseWebProxy, string yWebProxyURL)
		{
			// The reply is decoded as ASCII, so any byte above 127 comes back as '?'.
			StreamReader reader = new StreamReader(AutoUpdateProvider.CreateRequest(yURL, yUseWebProxy, yWebProxyURL).GetResponse().GetResponseStream(), System.Text.Encoding.ASCII);
			string result = reader.ReadToEnd();
			reader.Close();
			return result;
		}

		/// <summary>
		/// Konstruktor
		/// </summary>
		/// <param name="ySettings">Download-Einstellung</param>
		/// <param name="yWSVersionInfo">Web-Site-Version-Infos</param>
		public PHPBasedAutoUpdateProvider(UpdateAutoDownloadSettings ySettings, WebSiteCurrentVersionInfo yWSVersionInfo)
			: base(ySettings, yWSVersionInfo)
		{
		}


		/// <summary>
		/// Liefert die möglichen AutoUpdatepfade zurück. Der erste ist dabei immer der favorisierte, 
		/// der vom AdminClient auch standardmässig installiert wird. Andere können nach Bedarf installiert werden.
		/// </summary>
		/// <param name="yMandantAssignment">Assoziation zu Mandantenlizenz</param>
		/// <param name="yListener">Fehlerauffangobjekt</param>
		/// <returns>Die Download-Infos für die verschiedenen AutoUpdates</returns>
		public override UpdatePackageDownloadInfo[] GetPossibleAutoUpdates(LizenzAssignment yMandantAssignment, ExceptionListener yListener)
		{
			UpdatePackageDownloadInfo[] result = null;
			
			try
			{
				// Die Application-Info
				System.Guid AppID = yMandantAssignment.Item.AppInfo.ID;

				// Kundennummer
				string CALNETECKundenNr = AutoUpdateDownloadSettings.CalnetecKundenNummer.Trim();

				// Die Entry-Assembly-Version ermitteln:
				if (!_entryAssemblyVersionGot)
				{
					// The entry assembly version is cached in static fields shared by all
					// instances. If reading it fails, the flag stays false so the next call tries
					// again, and this request goes out with the default 0.0, i.e. FWMajor=0 and
					// FWMinor=0.
					try
					{
						// GetEntryAssembly can return null when the process was not started from a
						// managed executable; the resulting exception ends up in the catch below.
						_entryAssemblyVersion = Assembly.GetEntryAssembly().GetName().Version;
						_entryAssemblyVersionGot = true;
					}
					catch (Exception ex)
					{
						DebugLogE.WriteLine(_logChannelAU, "Fehler beim Ermitteln der Version der Entry-Assembly:\r\n{0}", new ExceptionInfo(ex));
					}
				}

				// Den Webrequest zusammenbauen:
				string phpRequest = string.Format("{0}?AppID={1}&KundenNr={2}&FWMajor={3}&FWMinor={4}",
					WebSiteVersionInfo.CheckUpdateScriptUrl,
					AppID.ToString("D", System.Globalization.CultureInfo.InvariantCulture),
					CALNETECKundenNr,
					_entryAssemblyVersion.Major,
					_entryAssemblyVersion.Minor);

				DebugLog.WriteLine(_logChannelAU, "Setze WebRequest ab mit Url \"{0}\"...", phpRequest);
				
				// Fragen, was gibt es?
				string response = CallPHP(phpRequest, AutoUpdateDownloadSettings.OverrideProxySettings, AutoUpdateDownloadSettings.WebProxyServer);
				DebugLog.WriteLine(_logChannelAU, "Antwort: {0}", response);

				// Der Antwort-String muss noch aufbereitet werden (aus der XML-Darstellung in UpdatePackageDownloadInfo):
				UpdatePackageDownloadInfo[] dloadPkgs = ParseDownloadInfoAntwort(response, WebSiteVersionInfo.AutoUpdateBaseUrl, yListener);
				// Null here means the reply could not be read as XML. A reply without
				// UpdatePackage entries gives an empty array instead.
				if (dloadPkgs != null)
				{
					// das aufbereitete Ergebnis kann geliefert werden...
					result = dloadPkgs;
				}
				else
				{
					// Fehler o.ä. 
					DebugLog.WriteLine(_logChannelAU, "Fehler beim Parsen der Antwort des PHP WebServices!!!");
				}
			}
			catch (Exception ex)
			{
				// Any failure, whether network or parsing, ends as null with the exception added
				// to yListener. Callers must check for null; nothing is thrown.
				yListener.AddExceptionInfo(new ExceptionInfo(ex));
				result = null;
			}

			return result;
		}

		#region Füge IP-Information hinzu
		/// <summary>
		/// Übergibt die IP-INformationen für diese Lizenz an den StoreComPLac
		/// </summary>
		/// <param name="yHolders">Die LizenzHolder</param>
		/// <param name="yIPAddress">Die IP-Information</param>
		/// <returns>True, wenn die Übergabe erfolgreich war (oder schon am selben Tag erfolgt ist, oder so)</returns>
		public override bool SubmitIPInfos(LizenzHolder[] yHolders, string yIPAddress)
		{
			return DoSubmitIPAddress(yIPAddress, AutoUpdateDownloadSettings.OverrideProxySettings, AutoUpdateDownloadSettings.WebProxyServer, yHolders);
		}

		/// <summary>
		/// Liefert die aktuelle IP-Adresse zurück
		/// </summary>
		/// <returns>Die ermittelte IP-Addresse. 0.0.0.0 bei Fehler.</returns>
		public override string GetCurrentIPAddress(CALNETEC.Common.Exceptions.ExceptionListener yListener)
		{
			// Returned unchanged when the request fails. On success the raw reply is returned as
			// it is, without trimming.
			string result = "0.0.0.0";
			try
			{
				StreamReader reader = new StreamReader(AutoUpdateProvider.CreateRequest(WebSiteVersionInfo.GetIPScriptUrl, AutoUpdateDownloadSettings.OverrideProxySettings, AutoUpdateDownloadSettings.WebProxyServer).GetResponse().GetResponseStream(), System.Text.Encoding.ASCII);
				result = reader.ReadToEnd();
				reader.Close();
			}
			catch (Exception ex)
			{
				yListener.AddExceptionInfo(new ExceptionInfo(ex));
			}
			return result;
		}

		/// <summary>
		/// Fügt einen Log-Eintrag hinzu
		/// </summary>
		/// <param name="yFilePath">Der Filepfad</param>
		/// <param name="yKundenNummer">Die CALNETEC Kundennummer (oder leer)</param>
		/// <param name="yMessage">Die Nachricht</param>
		/// <param name="ySettings">Die Download-Einstellungen</param>
		public override void AddLogEintrag(string yFilePath, string yKundenNummer, string yMessage, UpdateAutoDownloadSettings ySettings)
		{
			string fileName = Path.GetFileName(yFilePath);
			NameValueCollection postValues = new NameValueCollection();
			postValues["FileName"] = fileName;
			postValues["KundenNummer"] = yKundenNummer;
			postValues["Message"] = yMessage;
			ExceptionListener el = new ExceptionListener("AddLogEintrag");
			// Up to 20 attempts with no pause between them. Only "REPEAT" causes another try;
			// "OK", any other reply, or an exception (treated as an empty reply) ends the loop.
			for (int i=0; i<20; i++)
			{
				string resp = "";
				try
				{
					// The comparisons below are exact and case-sensitive, unlike the IP
					// submission, which trims and upper-cases the reply first.
					resp = WebHelper.GetPHPResponseText(WebSiteVersionInfo.AddLogScriptUrl, ySettings.OverrideProxySettings, ySettings.WebProxyServer, postValues);
					DebugLog.WriteLine(_logChannelAU, "AddLogEintrag: Antwort: {0}", resp);
				}
				catch (System.Exception ex)
				{
					el.AddExceptionInfo(new ExceptionInfo(ex));
					resp = "";
				}
				if (resp == "OK")
				{
					break;
				}
				else if (resp == "REPEAT")
				{
					continue;
				}
				else
				{
					break;
				}
			}
			// Exceptions from all attempts are collected and written to the log once at the end;
			// nothing reaches the caller.
			if (el.HasCatchedExceptions)
			{
				DebugLog.WriteLine(_logChannelAU, "AddLogEintrag:\r\n{0}", el);
			}
		}

		private static bool _entryAssemblyVersionGot = false;
		private static Version _entryAssemblyVersion = new Version();
		#endregion

		#region Private methods
		/// <summary>
		/// Parsed die mittels XML zurückgelieferte Antwort-Nachricht vom WebSvc
		/// </summary>
		/// <param name="yUrlAbsoluteStart">Die Web-Site des AU-Servers mit http://WebSite</param>
		/// <param name="yListener">Ein ExceptionListener</param>
		private UpdatePackageDownloadInfo[] ParseDownloadInfoAntwort(string yAntwort, string yUrlAbsoluteStart, ExceptionListener yListener)
		{
			UpdatePackageDownloadInfo[] result = null;
			try
			{
				XmlDocument xmlDoc = new XmlDocument();
				// An empty or malformed reply throws here, and the whole result becomes null.
				xmlDoc.LoadXml(yAntwort);

				ArrayList updPkgs = new ArrayList();
				foreach (XmlNode dloadsNode in xmlDoc.ChildNodes)
				{
					// Only top-level Downloads elements and their direct UpdatePackage children
					// are read. Other nodes, such as an XML declaration, are skipped.
					if (dloadsNode.LocalName == "Downloads")
					{
						foreach (XmlNode updPkgNode in dloadsNode.ChildNodes)
						{
							if (updPkgNode.LocalName == "UpdatePackage")
							{
								UpdatePackageDownloadInfo updPkg = new UpdatePackageDownloadInfo();
								updPkg.PackageName = XmlHelper.GetAttributeValue("name", "", updPkgNode);
								// A missing version attribute becomes 0.0.0.0. A version that is
								// present but not a valid version string throws and discards the
								// whole list.
								updPkg.Version = new Version(XmlHelper.GetAttributeValue("version", "0.0.0.0", updPkgNode));
								updPkg.Url = XmlHelper.GetAttributeValue("url", "", updPkgNode);

								if (updPkg.Url != string.Empty)
								{
									// Relative URLs are joined to the base with a slash: base "B"
									// and url "pkg/a.zip" give "B/pkg/a.zip". An empty url stays
									// empty.
									updPkg.Url = yUrlAbsoluteStart + "/" + updPkg.Url;
								}

								updPkgs.Add(updPkg);
							}
						}
					}
				}

				result = updPkgs.ToArray(typeof(UpdatePackageDownloadInfo)) as UpdatePackageDownloadInfo[];
			}
			catch (Exception ex)
			{
				yListener.AddExceptionInfo(new ExceptionInfo(ex));
				result = null;
			}
			return result;
		}

		#region Private Methoden zum Submitten der IP-Adresse
		/// <summary>
		/// Übergibt die IP-Informationen für eine bestehende CoreAdmin-Lizenz (URL-Eintrag)
		/// </summary>
		/// <param name="yAddress">Die IP-Adresse</param>
		/// <param name="yUseWebProxy">Soll der Webproxy verwendet werden?</param>
		/// <param name="yWebProxyURL">Die URL für den Webproxy</param>
		/// <param name="yLizenzHolders">Die LizenzHolder für diese Lizenz</param>
		private bool DoSubmitIPAddress(string yAddress, bool yUseWebProxy, string yWebProxyURL, LizenzHolder[] yLizenzHolders)
		{
			bool result = false;
			// Up to 10 attempts with no pause between them. Only "OK" ends the loop with true.
			// "REPEAT", the "ERROR" from a failed call and any other reply all lead to another
			// try, unlike AddLogEintrag, which stops on an unknown reply.
			for (int n = 0; n < 10; ++n)
			{
				// Ausführen...
				string antwort = InternDoSubmitIPAddress(yAddress, yUseWebProxy, yWebProxyURL, yLizenzHolders);

				// Wenn ich die Erlaubnis bekommen habe, einen Asynchronous-Fehler aufzutreten, dann darf dieser hier kommen...
				if (antwort == "REPEAT")
				{
					// einfach den oben gesetzten "false"-Wert belassen:
				}
					// Wenn alles glatt gegangen ist, dann hier OK:
				else if (antwort == "OK")
				{
					result = true;
					break;
				}
			}

			// Wenn hier noch false herumeiert, dann hat alles nichts geholfen, dann Fehlereintrag im EventLog eintragen:
			if (!result)
			{
				// A single warning is written after all attempts have failed; the individual
				// failures are already logged by InternDoSubmitIPAddress.
				CAEventLog.WriteCoreAdminWarning(string.Format("IP-Adresse ({0}) konnte nicht submitted werden !!!", yAddress), "AutoSubmitIP");
			}
		
			return result;
		}

		/// <summary>
		/// Übergibt die IP-Informationen für eine bestehende CoreAdmin-Lizenz (URL-Eintrag)
		/// </summary>
		/// <param name="yAddress">Die IP-Adresse</param>
		/// <param name="yUseWebProxy">Soll der Webproxy verwendet werden?</param>
		/// <param name="yWebProxyURL">Die URL für den Webproxy</param>
		/// <param name="yLizenzHolders">Die LizenzHolder für die Lizenz</param>
		private string InternDoSubmitIPAddress(string yAddress, bool yUseWebProxy, string yWebProxyURL, LizenzHolder[] yHolders)
		{
			// "ERROR" is returned when no URL could be built or the call threw. It never equals
			// "OK", so the caller tries again.
			string result = "ERROR";
			try
			{
				string url = GetIPAddressUrl(yAddress, yHolders);
				if (url != string.Empty)
				{
					DebugLog.WriteLine(_logChannelASI, "Ermittelte URL: {0}", url);
					string antwort = CallPHP(url, yUseWebProxy, yWebProxyURL);
					DebugLog.WriteLine(_logChannelASI, "Empfangene Antwort:\r\n" + antwort);
					// The reply is trimmed and upper-cased, so "ok" followed by a line break still
					// counts as "OK".
					result = antwort.Trim().ToUpper();
				}
				else
				{
					DebugLog.WriteLine(_logChannelASI, "Konnte keine sinnvolle Url ermitteln.");
					CAEventLog.WriteCoreAdminWarning("Konnte keine sinnvolle Url ermitteln.", "AutoSubmitIP");
				}
			}
			catch (Exception ex)
			{
				DebugLog.WriteLine(_logChannelASI, "Fehler beim Übermitteln der IP-Infos:\r\n" + new ExceptionInfo(ex)?.ToString());
				CAEventLog.WriteCoreAdminError("Fehler beim Übermitteln der IP-Informationen:\r\n" + new ExceptionInfo(ex)?.ToString(), "AutoSubmitIP");
			}
			return result;
		}

		/// <summary>
		/// Ermittelt die Url für den CoreAdmin Update-Informations-Server zum übergeben der CoreAdmin-IP-Informationen
		/// </summary>
		/// <param name="yAddress">Die IP-Adresse</param>
		/// <param name="yLizenzHolders">Die überhaupt ermittelten LizenzHolder (für diese Lizenz)</param>
		private string GetIPAddressUrl(string yAddress, LizenzHolder[] yLizenzHolders)
		{
			string result = "";

			string hostName = System.Net.Dns.GetHostName();

			DebugLog.WriteLine(_logChannelASI, "Ermittle URL für Submitting...");

			result = WebSiteVersionInfo.SubmitIPScriptUrl + "?";

			// An empty holder array gives an empty URL, which the caller treats as "send nothing".
			// A null array throws and is caught in InternDoSubmitIPAddress.
			if (yLizenzHolders.Length > 0)
			{
				// The guid value is the first holder's ID text followed directly by the host name,
				// with no separator.
				result += "guid=" + yLizenzHolders[0].ID.ToString() + hostName;
				result += "&info=" + GetIPInfo(yAddress, yLizenzHolders, hostName);
			}
			else
			{
				DebugLog.WriteLine(_logChannelASI, "Keine Lizenzholder vorhanden !!!");
				CAEventLog.WriteCoreAdminWarning("Keine LizenzHolder vorhanden !!!", "AutoSubmitIP");
				result = "";
			}
		
			return result;
		}

		/// <summary>
		/// Ermittelt die Information, wo sich der CoreAdmin befindet
		/// </summary>
		/// <param name="yAddress">Die IP-Adresse</param>
		/// <param name="yHolders">Die Lizenzholder</param>
		/// <param name="yHostName">Der Hostname</param>
		private string GetIPInfo(string yAddress, LizenzHolder[] yHolders, string yHostName)
		{
			ExceptionListener el = new ExceptionListener("GetIPInfo");

			string hostName = yHostName;
			try
			{
				System.Net.IPHostEntry hostEntry = System.Net.Dns.GetHostEntry(yHostName);
				// If the DNS lookup fails, the plain host name is sent without the address list.
				hostName = hostName + "[" + CommaSeparated.GetList(hostEntry.AddressList) + "]";
			}
			catch (Exception ex)
			{
				DebugLog.WriteLine(_logChannelASI, "Fehler beim Ermitteln der Host-Informationen:\r\n" + new ExceptionInfo(ex)?.ToString());
			}

			XmlDocument sendDoc = new XmlDocument();
			XmlNode sendNode = XmlHelper.EnsureSubNode("info", sendDoc, sendDoc);

			// yHolders[0] requires at least one holder; GetIPAddressUrl calls this method only
			// with a non-empty array.
			XmlHelper.SetAttributeValue("HolderID", yHolders[0].ID, sendNode, sendDoc);
			XmlHelper.SetAttributeValue("HolderName", yHolders[0].Name, sendNode, sendDoc);
			XmlHelper.SetAttributeValue("IPAddress", yAddress, sendNode, sendDoc);
			XmlHelper.SetAttributeValue("LocalHost", hostName, sendNode, sendDoc);
			// DateTime.Now is the local time of this machine, not UTC.
			XmlHelper.SetAttributeValue("Uploaded", DateTime.Now, sendNode, sendDoc);
			int n = 0;
			foreach (LizenzHolder lizHolder in yHolders)
			{
				// The first holder appears both in the info attributes and as the first
				// lizenzHolder child. At most five children are written, so eight holders produce
				// five.
				if (n >= 5) break;
				XmlNode lhNode = XmlHelper.CreateSubNode("lizenzHolder", sendNode, sendDoc);
				XmlHelper.SetAttributeValue("HolderID", lizHolder.ID, lhNode, sendDoc);
				XmlHelper.SetAttributeValue("Name", lizHolder.Name, lhNode, sendDoc);
				++n;
			}

			// Info verpacken:
			byte[] content = Crypt.EncodeText(sendDoc.OuterXml, el, false);
			// GetIPAddressUrl appends this result to the query string without escaping, so it may
			// contain only URL-safe characters.
			return StringHelpers.GetHexString(content, 0, content.Length);
		}
		#endregion
		#endregion
	}
}
