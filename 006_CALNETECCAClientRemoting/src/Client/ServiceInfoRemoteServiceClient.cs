/*
 * Finds and caches a working .NET Remoting proxy to the ServiceInfo service and uses it to fetch
 * and cache the list of services. The proxy getter tries the configured URL first, then the host
 * finder, then Active Directory, and writes each discovered URL back into ClientConfig. The
 * service list is cached until a five-second timer clears it. UrlRetriever offers static URL
 * rewriting plus config and host-finder lookups.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using CALNETEC.CAClient.Remoting.ServiceInfo;
using CALNETEC.Common;
using CALNETEC.Common.Net;
using CALNETEC.Common.Net.DirectoryServices;
using CALNETEC.Common.Exceptions;
using System.Timers;

namespace CALNETEC.CAClient.Remoting.Client
{
	public class ServiceInfoRemoteServiceClient
	{
		#region private Members

		private ClientEnvironment currentEnvironment;
		private Ergebnis myDiensteListe;
		private IServiceInfoService _cASISSProxy;
		/// <summary>
		/// Fires every 5000 ms for the object's lifetime and clears the cached list, so
		/// DiensteListe is never older than about five seconds.
		/// </summary>
		private System.Timers.Timer timListInvalid = new System.Timers.Timer(5000);
		private DateTime _lastConnectionCheck = DateTime.MinValue;

		#endregion

		#region Constructor

		public ServiceInfoRemoteServiceClient(ClientEnvironment yEnvironment)
		{
			currentEnvironment = yEnvironment;
			timListInvalid.Elapsed += new ElapsedEventHandler(TimerElapsed_InvalidateDiensteListe);
			timListInvalid.Enabled = true;
			DebugLog.WriteLine("SERVICEINFOREMOTESERVICECLIENT wurde erzeugt.");
		}

		#endregion
	
		#region Public Properties

		public ClientEnvironment ClientEnvironment 
		{
			get{return currentEnvironment;}
			set{currentEnvironment = value;}
		}

		public event CancelEventHandler RequestForCoreAdminAuswahl;
		
		public IServiceInfoService CASISSProxy
		{
			get
			{	
				// A failed search leaves the field null, so every later read repeats the whole
				// search, including any host finder or directory lookup.
				if (_cASISSProxy == null)
				{
					IServiceInfoService tempProxy = null;

					// 1. Der Inhalt der Config-Datei
					string staticUrl = currentEnvironment.ClientConfig.CoreAdminRemoteServiceUrl;
					// GetProxyFromUrl returns null unless the server actually answers with OK, so
					// an unreachable configured URL falls through to the next step.
					tempProxy = GetProxyFromUrl(staticUrl);				

					// 1.1 Client.UseHostFinder ist true: Hostfinder
					if (tempProxy == null) 
					{
						// HostFinder verwenden falls konfiguriert
						if (this.ClientEnvironment.ClientConfig.UseHostFinder) 
						{
							if (currentEnvironment.UseHostTeller == UseHostFinderState.UseEncapsulatedHostFinder)
							{
								string resultUrl = new Common.Net.HostSeeking.EncapsulatedHostFinder().GetServerUrl();
								// Konfiguration aktualisieren
								currentEnvironment.ClientConfig.CoreAdminRemoteServiceUrl = resultUrl;
								// Switching the state off stops later searches from running the
								// host finder again, even after the proxy is reset.
								currentEnvironment.UseHostTeller = UseHostFinderState.DontUseHostFinder;
								tempProxy = GetProxyFromUrl(resultUrl);
							}
							else if (currentEnvironment.UseHostTeller == UseHostFinderState.UseGraphicalHostFinder)
							{
								Common.Net.HostSeeking.ClientForHostTeller cfht = new Common.Net.HostSeeking.ClientForHostTeller();
								cfht.UseGraphic = true;
								string resultUrl = cfht.SucheServiceInfoService();
								// Konfiguration aktualisieren
								currentEnvironment.ClientConfig.CoreAdminRemoteServiceUrl = resultUrl;
								currentEnvironment.UseHostTeller = UseHostFinderState.DontUseHostFinder;
								tempProxy = GetProxyFromUrl(resultUrl); 
							}
						}
						else 
						{
							DebugLog.WriteLine("SERVICEINFOREMOTESERVICECLIENT: Es soll KEIN Hostfinder angeworfen werden!!!");
						}
					}

					// 1.2 Client.UseActiveDirectory ist true: Service ermitteln im Directory
					if (tempProxy == null) 
					{
						// ActiveDirectoryService verwenden falls konfiguriert
						if (this.ClientEnvironment.ClientConfig.UseActiveDirectory)
						{
							// Errors from the directory lookup are collected here, together with
							// anything caught below, and only logged, so a failure simply leaves
							// liveUrl empty.
							ExceptionListener exList = new ExceptionListener("GetServiceEntryUrls");
							string liveUrl = string.Empty;
							try 
							{
								ServicePublishingInfo[] spiList = ServicePublishing.GetServiceEntryUrls("CALNETEC.CoreAdmin.ServiceInfoService", exList);
								if (spiList.Length > 0) 
								{
									// Hier die Methode, die aus der URL nur den VirtualService-Namen + Appname + evtl. Service rausstrippt
									string staticAppName = ServicePublishing.ExtractApplicationNameFromURL(staticUrl);
									// Nur Serviceentry's mit passenden Urls benutzen
									List<ServicePublishingInfo> finalList = new List<ServicePublishingInfo>();
									foreach (ServicePublishingInfo spiOrg in spiList) 
									{
										// Clones before stripping so that
										// StripUrlsToApplicationName never alters the entries
										// returned by the directory.
										ServicePublishingInfo spiClone = DeepCloner.CloneWithSerialize<ServicePublishingInfo>(spiOrg);
										spiClone.StripUrlsToApplicationName(staticAppName);
										if (spiClone.UrlCount > 0) 
										{
											finalList.Add(spiClone);
										}
									}
									if (finalList.Count > 0) 
									{
										// If no entry keeps a matching URL, the unfiltered list is
										// used instead of giving up.
										spiList = finalList.ToArray();
									}

									// Picks a random entry, then a random URL within it, which
									// spreads clients across published servers; for example, 3
									// entries give r.Next(0,3) in the range 0 to 2.
									Random r = new Random();
									int selectedIndex = r.Next(0,spiList.Length);
									Url[] urls = spiList[selectedIndex].Urls;	
									if (urls.Length > 0) 
									{
										selectedIndex = r.Next(0,urls.Length);
										liveUrl = urls[selectedIndex].ToString();
									}
								}
							}
							catch (Exception ex) 
							{
								exList.AddExceptionInfo(new ExceptionInfo(ex));
							}

							if (exList.HasCatchedExceptions) 
							{
								DebugLog.WriteLine("SERVICEINFOREMOTESERVICECLIENT: Fehler beim Ermitteln der URL aus dem ActiveDirectory:\r\n" + exList);
							}

							// Directory hat was gefunden
							if (liveUrl != string.Empty) 
							{
								// Konfigurierte URL aktualisieren
								currentEnvironment.ClientConfig.CoreAdminRemoteServiceUrl = liveUrl;
								tempProxy = GetProxyFromUrl(liveUrl);
							}
						}
						else 
						{
							DebugLog.WriteLine("SERVICEINFOREMOTESERVICECLIENT: Es soll KEIN ActiveDirectory verwendet werden!!!");
						}
					}

					_cASISSProxy = tempProxy;
				}

				return _cASISSProxy;
			}
		}

		public Ergebnis DiensteListe 
		{
			get 
			{
				if (myDiensteListe == null) 
				{
					myDiensteListe = GetServices();
				}
				return myDiensteListe;
			}
		}

		#endregion
	
		#region Destructor
		~ServiceInfoRemoteServiceClient() 
		{
			DebugLog.WriteLine("SERVICEINFOREMOTESERVICECLIENT wurde zerstört !!!");
		}
		#endregion

		#region private Methods
		/// <summary>
		/// Only drops the cache; the next DiensteListe read refetches through GetServices.
		/// </summary>
		private void TimerElapsed_InvalidateDiensteListe(object sender, ElapsedEventArgs e) 
		{
			myDiensteListe = null;
		}
		#endregion

		#region Public Methoden

		public bool IsConnectionOk() 
		{
			bool result = false;
			try 
			{
				if (CASISSProxy.GetServiceInfos().ErfolgsStatus == ErfolgStatusTyp.OK) 
				{
					result = true;
				}						
			}
			catch 
			{
				// Retries with a fresh proxy search at most once per 30 seconds. The timestamp is
				// set before the recursive call, so a second failure inside it fails this test and
				// returns false instead of recursing again. The initial MinValue makes the first
				// failure always retry.
				if (_lastConnectionCheck.AddSeconds(30) < DateTime.Now) 
				{
					_lastConnectionCheck = DateTime.Now;
					_cASISSProxy = null;
					result = IsConnectionOk();
				}
			}

			// Also updated on success, so a failure within 30 seconds of any check returns false
			// without a retry.
			_lastConnectionCheck = DateTime.Now;
			return result;
		}

		/// <summary>
		/// Never returns null. Failures come back as Error with "CONNECTION" as the
		/// first message. Reading CASISSProxy may start the full search.
		/// </summary>
		public Ergebnis GetServices() 
		{
			Ergebnis e = null;
			if (CASISSProxy != null) 
			{
				e = new Ergebnis();
				try 
				{
					// Replaces the empty Ergebnis created above; the server's result is returned
					// as is, whatever its status.
					e = CASISSProxy.GetServiceInfos();
				}
				catch (Exception ex) 
				{
					e = new Ergebnis(ErfolgStatusTyp.Error);
					e.ELMeldungen.Add("CONNECTION");
					e.ELMeldungen.Add("Konnte keine Verbindung zum Server errichten.");
					e.ELMeldungen.Add("MESSAGE: " + ex.Message);
				}

				return e;
			}
			else 
			{
				e = new Ergebnis(ErfolgStatusTyp.Error);
				e.ELMeldungen.Add("CONNECTION");
				e.ELMeldungen.Add("Konnte keine Instanz des Serverobjekts einrichten.");
				return e;
			}
		}

		public string GetUrlForServiceType(ServiceInfoTypes yServiceType)
		{
			// Reading DiensteListe can trigger a fetch, and with it a full proxy search.
			if (DiensteListe.ErfolgsStatus.Equals(ErfolgStatusTyp.OK)) 
			{
				string result = "";
				foreach (ServiceInfo.ServiceInfo si in DiensteListe.ELMeldungen) 
				{
					// No break, so when several entries share the type, the URL of the last one
					// wins; no match yields an empty string.
					if  (si.SType == yServiceType) 
					{
						result = si.GetWellKnownServiceUrl();
					}
				}
				return result;
			}
			else 
			{
				return "";
			}
		}

		#endregion

		private IServiceInfoService GetProxyFromUrl(string yUrl)
		{			
			IServiceInfoService proxy = null;

			try 
			{
				// Activator.GetObject only builds a remoting proxy without contacting the server,
				// so the GetServiceInfos call below is the real reachability test.
				proxy = (IServiceInfoService)Activator.GetObject(typeof(IServiceInfoService), yUrl);
				// Vor der Rückgabe auf Funktionalität prüfen
				Ergebnis e = proxy.GetServiceInfos();
				if ((e == null) || (e.ErfolgsStatus != ErfolgStatusTyp.OK)) 
				{
					proxy = null;
				}
			}
			catch 
			{
				proxy = null;
			}
			return proxy;
		}
		#region Eventsuche

		/// <summary>
		/// With no subscriber this reports cancel as true; otherwise it returns whatever Cancel
		/// value the handlers leave on the shared event args.
		/// </summary>
		protected virtual bool OnRequestForCoreAdminAuswahl(bool yCancel)
		{
			if (RequestForCoreAdminAuswahl != null)
			{
				CancelEventArgs ev = new CancelEventArgs(yCancel);
				RequestForCoreAdminAuswahl(this, ev);
				
				return ev.Cancel;
			}
			return true;
		}

			#endregion
	}

	public class UrlRetriever
	{
		private ClientEnvironment currentEnvironment;

		public ClientEnvironment ClientEnvironment 
		{
			get{return currentEnvironment;}
			set{currentEnvironment = value;}
		}

		public UrlRetriever(ClientEnvironment yEnvironment)
		{
			currentEnvironment = yEnvironment;
		}

		private string GetServiceInfoServiceUriFromConfig()
		{
			string url = this.ClientEnvironment.ClientConfig.CoreAdminRemoteServiceUrl;
			return url;
		}

		private string GetServiceInfoServiceUriFromHostFinder()
		{
			Common.Net.HostSeeking.ClientForHostTeller hostFinder = new Common.Net.HostSeeking.ClientForHostTeller();
			string hostFinderUrl = hostFinder.SucheServiceInfoService();
			// Konfiguration aktualisieren
			this.ClientEnvironment.ClientConfig.CoreAdminRemoteServiceUrl = hostFinderUrl;
			// Konfiguration ggfs. speichern
			if (this.ClientEnvironment.RewriteKonfig) 
			{
				this.ClientEnvironment.ClientConfig.Save();
			}
			// Jetzt die aktualisierte Url aus der Konfiguration ziehen lassen
			return GetServiceInfoServiceUriFromConfig();
		}
		
		/// <summary>
		/// Keeps the URL from CoreAdmin but swaps in the host from the client config, so a host
		/// name published by the server is replaced by the one this client is configured to reach.
		/// </summary>
		public static string UrlUmmuenzen(string yUrlFromCoreAdmin, string yStaticUrlFromClientConfig)
		{
			Common.Net.Url dynamicUrl = new Common.Net.Url(yUrlFromCoreAdmin);
			Common.Net.Url staticUrl = new Common.Net.Url(yStaticUrlFromClientConfig);
			// The host is kept unchanged when the config URL is ".", or when it yields an empty
			// host or protocol.
			if (staticUrl.Host != string.Empty && yStaticUrlFromClientConfig != "." && staticUrl.Protocol != string.Empty)
			{
				dynamicUrl.Host = staticUrl.Host;
			}
			DebugLog.WriteLine("EXTREME-URL-UMMÜNZING: Anstatt der URL vom CoreAdmin ({0}) und der URL aus der Global.config ({1}) wird nun die URL {2} verwendet.", yUrlFromCoreAdmin, yStaticUrlFromClientConfig, dynamicUrl.ToString());
			return dynamicUrl.ToString();
		}
	}
}
