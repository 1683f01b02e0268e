/*
 * Publishes, finds and removes service endpoints stored as serviceConnectionPoint objects in
 * Active Directory. Each endpoint is a "Name=Url" string in the multi-valued
 * serviceBindingInformation property. Reading groups these strings by name into
 * ServicePublishingInfo objects; writing rebuilds the whole property from such objects. Host
 * entries come from ActiveDirectoryHelper, a connection point is found or created under the first
 * host entry, and the DirectoryEntry objects obtained are disposed in finally blocks. Errors are
 * collected in ExceptionListener sub-listeners and logged rather than thrown. When Active
 * Directory is reported as not possible, the directory methods skip all work and return an empty
 * array or their initial result.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.DirectoryServices;
using System.Linq;
using System.Text;

using CALNETEC.Common.Exceptions;
using CALNETEC.Common;
using System.Windows.Forms;
using System.Web;

namespace CALNETEC.Common.Net.DirectoryServices
{
	public static class ServicePublishing
	{
		#region Const

		/// <summary>
		/// Holds the host name; it is read into ServicePublishingInfo.HostName and written from
		/// yHostName.
		/// </summary>
		public const string ADServiceDNSNamePropertyName = "serviceDNSName";
		public const string ADServiceClassNamePropertyName = "serviceClassName";
		/// <summary>
		/// Multi-valued property holding one "Name=Url" string per published address.
		/// </summary>
		public const string ASServiceBindingInformationPropertyName = "serviceBindingInformation";
		/// <summary>
		/// Class name written to the connection point by
		/// SetPropertiesForServiceConnectionPointEntry.
		/// </summary>
		public const string ADServiceClassNameNETRemotingService = ".NET Remoting Service";
		public const string ADServiceClassNameNETWCFService = ".NET WCF Service";
		public const string ADServiceClassNameSQL2000ConnectionString = "SQL2000ConnectionString";

		#endregion

		// -----------------------------------------------------------------------------

		#region Verwaltung von Service-Entries

		/// <summary>
		/// Gibt alle URLs für den Service zurück welche laut Active-Directory als "ServiceConnectionPoint"
		/// publiziert sind.
		/// </summary>
		/// <remarks>
		/// Aufgrund der Namenskonventionen des Service-Providers soll der Service-Name 
		/// mit .NetRemotingServices anfangen.
		/// </remarks>
		public static ServicePublishingInfo[] GetServiceEntryUrls(string yServiceName, ExceptionListener yListener)
		{
			// Collects the infos from every connection point named yServiceName in the naming
			// context. Each info is stamped with yServiceName as its type name, because the stored
			// strings carry only a name and a URL. The result is empty when Active Directory is
			// not possible or nothing is found.
			ArrayList alUrls		= new ArrayList();

			if (ActiveDirectoryHelper.ActiveDirectoryPossible)
			{
				ExceptionListener		uListener		= yListener.NewSubListener("GetServiceEntryUrl");
				DirectoryEntry[]		deServices		= GetServiceConnectionPoints(yServiceName, uListener);

				try
				{
					// alle gefundenen Service-ConnectionPoints durchgehen und die für diesen Service publizierten Url's
					// sammeln
					foreach (DirectoryEntry deServiceConnectionPoint in deServices)
					{
						ServicePublishingInfo[] spiaUrl	= GetPublishingInfosFromServiceConnectionPointEntry(deServiceConnectionPoint, uListener);
						foreach (ServicePublishingInfo spiAkt in spiaUrl)
						{
							spiAkt.ServiceTypeName		= yServiceName;
						}
						if (spiaUrl.Length > 0)
							alUrls.AddRange(spiaUrl);
					}
				}
				finally
				{
					// The found entries are owned here and are disposed even when reading one of
					// them throws.
					ActiveDirectoryHelper.DisposeEntries(deServices);
				}
			}
			// Resultat im Array zurückgeben und evtl. vorhandene Exceptions im Subklistener
			// sind bereits im yListener enthalten
			return (ServicePublishingInfo[])alUrls.ToArray(typeof(ServicePublishingInfo));  
		}

		/// <summary>
		/// Writes yUrl under yName into the connection point named yServiceTypeName below the first
		/// host entry for yHostName, creating that point when it is missing. Returns false when
		/// Active Directory is not possible, no host entry exists or writing fails. Errors go only
		/// to the log, through a local listener the caller never sees.
		/// </summary>
		public static bool	SetServiceEntry(string yHostName, string yServiceTypeName, string yName, Url yUrl, bool yAdditive)
		{
			bool		bResult			= false;


			if (ActiveDirectoryHelper.ActiveDirectoryPossible)
			{
				ExceptionListener	ex				= new ExceptionListener("SetServiceEntry");  
				DirectoryEntry[]	deHostEntries	= ActiveDirectoryHelper.GetHostEntries(yHostName, ex, false);

				try
				{
					if (deHostEntries.Length > 0)
					{
						// If no point could be found or created, the following call fails inside
						// its own try block and returns false.
						DirectoryEntry deServiceConnnectionPoint = EnsureServiceConnectionPoint(deHostEntries[0], yServiceTypeName, ex);
						try
						{
							bResult = SetPropertiesForServiceConnectionPointEntry(deServiceConnnectionPoint, yServiceTypeName, yHostName, yUrl, yName, yAdditive, ex);
						}
						finally
						{
							ActiveDirectoryHelper.DisposeEntries(deServiceConnnectionPoint);
						}
					}
					else
					{
						DebugLogP.WriteLine(_logChannel, "Der Host-Eintrag für {0} wurde nicht gefunden!!!", yHostName);
					}
				}
				finally
				{
					ActiveDirectoryHelper.DisposeEntries(deHostEntries);
				}

				if (ex.HasCatchedExceptions)
				{
					DebugLogE.WriteLine(_logChannel, "Fehler beim Ermitteln des HostEintrags für {0}:{1}", yHostName, ex);
				}
			}

			return bResult;
		}


		/// <summary>
		/// Uses a listener of its own and writes any collected errors to the log.
		/// </summary>
		public static bool		RemoveServiceEntries(string yHostName, string yServiceName)
		{
			ExceptionListener		ex	= new ExceptionListener("RemoveServiceEntries");  
			bool					bResult			= RemoveServiceEntries(yHostName, yServiceName, ex);

			if (ex.HasCatchedExceptions)
			{
				DebugLogE.WriteLine(_logChannel, "Fehler beim Entfernen der Service-Einträge für Host {0} und Service {1}:\r\n{2}", yHostName, yServiceName, ex);
			}

			return bResult;
		}

		/// <summary>
		/// Removes the named connection points under every host entry for yHostName. The result
		/// becomes true only after host entries were found without error. It turns false at the
		/// first host whose removal fails or leaves an error in the sub-listener, and that stops
		/// the loop. Exceptions are recorded, not thrown.
		/// </summary>
		public static bool		RemoveServiceEntries(string yHostName, string yServiceName, ExceptionListener yListener)
		{
			bool	bResult			= false;

			if (ActiveDirectoryHelper.ActiveDirectoryPossible)
			{
				ExceptionListener	uListener		= yListener.NewSubListener("RemoveServiceEntry");  
				try
				{
					DebugLogI.WriteLine(_logChannel, "Entferne Service-Einträge für Host {0} und Service {1}...", yHostName, yServiceName);
					DirectoryEntry[]	deHostEntries	= ActiveDirectoryHelper.GetHostEntries(yHostName, uListener, false);
					try
					{
						if (deHostEntries != null && !uListener.HasCatchedExceptions)
						{
							bResult	= true;
							foreach (DirectoryEntry deHost in deHostEntries)
							{
								DebugLogI.WriteLine(_logChannel, "Entferne nun ServiceConnectionPoints für Host-Entry {0}...", deHost.Path);
								bResult	= bResult && RemoveServiceConnectionPoints(deHost, yServiceName, uListener) && !uListener.HasCatchedExceptions;

								if (!bResult)	break;
							}
						}
					}
					finally
					{
						ActiveDirectoryHelper.DisposeEntries(deHostEntries);
					}
				}
				catch (Exception ex)
				{
					uListener.AddExceptionInfo(new ExceptionInfo(ex));
				}
			}
			return bResult;
		}

		/// <summary>
		/// Returns every serviceConnectionPoint below yHostEntry, whatever its name. The caller
		/// owns the returned entries and must dispose them. If the search throws, the error is
		/// logged and recorded and an empty array is returned.
		/// </summary>
		public static DirectoryEntry[]	GetServiceConnectionPointsUnderHostEntry(DirectoryEntry yHostEntry, ExceptionListener yListener)
		{
			// die zu durchsuchende Node
			ArrayList	alServices		= new ArrayList();

			if (ActiveDirectoryHelper.ActiveDirectoryPossible)
			{
				ExceptionListener	uListener		= yListener.NewSubListener("GetServiceConnectionPoints");

				try
				{
					string			DSearchString	= string.Format("(objectClass=serviceConnectionPoint)");

					// The search runs below the host entry; the root node is disposed right after
					// it, and the returned entries are separate objects.
					DirectoryEntry	deRootNode		= ActiveDirectoryHelper.GetNamingContextROOT();
					try
					{
						DirectoryEntry[]	deServices		= ActiveDirectoryHelper.SearchEntries(yHostEntry, DSearchString, uListener);
						alServices.AddRange(deServices);
					}
					finally
					{
						ActiveDirectoryHelper.DisposeEntries(deRootNode);
					}
				}
				catch (Exception ex)
				{
					DebugLogE.WriteLine(_logChannel, "Fehler beim Suchen in GetServiceConnectionPoints :\r\n", new ExceptionInfo(ex));
					uListener.AddExceptionInfo(new ExceptionInfo(ex));
				}
			}

			// Ergebnisse als Array zurückgeben
			return alServices.ToArray(typeof(DirectoryEntry)) as DirectoryEntry[];
		}

		/// <summary>
		/// Gibt alle DirectoryEntries, die ServiceConnectionPoints für den Service yServiceName 
		/// bezogen auf das aktuelle Naming-Context sind.
		/// </summary>
		public static DirectoryEntry[]	GetServiceConnectionPoints(string yServiceName, ExceptionListener yListener)
		{
			// die zu durchsuchende Node
			ArrayList	alServices		= new ArrayList();

			if (ActiveDirectoryHelper.ActiveDirectoryPossible)
			{
				ExceptionListener	uListener		= yListener.NewSubListener("GetServiceConnectionPoints");

				try
				{
					// The name is escaped so that characters such as * or ( match literally
					// instead of changing the filter; for example "a*b" becomes "a\2ab".
					string			DSearchString	= string.Format("(&(objectClass=serviceConnectionPoint)(name={0}))", EscapeLdapFilterValue(yServiceName));

					DirectoryEntry	deRootNode		= ActiveDirectoryHelper.GetNamingContextROOT();
					try
					{
						DirectoryEntry[]	deServices		= ActiveDirectoryHelper.SearchEntries(deRootNode, DSearchString, uListener);
						// The entries are handed to the caller, who must dispose them, as
						// GetServiceEntryUrls and GetPublishedServiceInfos do.
						alServices.AddRange(deServices);
					}
					finally
					{
						ActiveDirectoryHelper.DisposeEntries(deRootNode);
					}
				}
				catch (Exception ex)
				{
					DebugLogE.WriteLine(_logChannel, "Fehler beim Suchen in GetServiceConnectionPoints :\r\n", new ExceptionInfo(ex));
					uListener.AddExceptionInfo(new ExceptionInfo(ex));
				}
			}

			// Ergebnisse als Array zurückgeben
			return alServices.ToArray(typeof(DirectoryEntry)) as DirectoryEntry[];
		}

		/// <summary>
		/// Gibt Array von Urls zurück, welche laut angegebenern ServiceConnectionPointEntry publiziert sind.
		/// </summary>
		public static ServicePublishingInfo[]	GetPublishingInfosFromServiceConnectionPointEntry(DirectoryEntry ySCPEntry, ExceptionListener yListener)
		{
			ExceptionListener	uListener		= yListener.NewSubListener("GetUrlFromServiceConnectionPointEntry");
			// Infos are keyed by the upper-cased name, so binding values whose names differ only
			// in case are merged into one info.
			Hashtable			htNameToInfo	= new Hashtable();
			//	{0}={1}


			if (ActiveDirectoryHelper.ActiveDirectoryPossible)
			{
				try
				{
					PropertyValueCollection		dpProperty	= ySCPEntry.Properties[ASServiceBindingInformationPropertyName];
					if (dpProperty != null)
					{
						foreach (object oValue in dpProperty)
						{
							if (oValue is string)
							{
								string		sValue			= oValue as string;
								int			iIndexEquals	= sValue.IndexOf("=");
								if (iIndexEquals >= 0)
								{
									string	sName			= "";
									if (iIndexEquals > 0)
										sName						= sValue.Substring(0,iIndexEquals).Trim();

									string	sUrl			= "";
									if (iIndexEquals < sValue.Length-1)
										sUrl						= sValue.Substring(iIndexEquals+1).Trim();

									ServicePublishingInfo servicePublishingInfo		= htNameToInfo[sName.ToUpper()] as ServicePublishingInfo;
									if (servicePublishingInfo == null)
									{
										servicePublishingInfo		= new ServicePublishingInfo();
										try
										{
											// The host name comes from the entry's serviceDNSName.
											// A read failure or a missing value becomes an empty
											// string, so HostName is never null.
											servicePublishingInfo.HostName	= ySCPEntry.Properties[ADServiceDNSNamePropertyName].Value as string;
										}
										catch
										{
											servicePublishingInfo.HostName	= "";
										}
										if (servicePublishingInfo.HostName == null)		servicePublishingInfo.HostName	= "";
										servicePublishingInfo.Name		= sName;
										htNameToInfo[sName.ToUpper()]	= servicePublishingInfo;
									}

									// AddUrl ignores a URL that the info's list already contains.
									Url urlFound					= new Url(sUrl);
									servicePublishingInfo.AddUrl(urlFound);
								}
							}
						}
					}
				}
				catch (Exception ex)
				{
					uListener.AddExceptionInfo(new ExceptionInfo(ex));
				}
			}

			// The infos come out in the Hashtable's enumeration order, not in the stored order.
			ArrayList				alUrls		= new ArrayList(htNameToInfo.Values);
			return alUrls.ToArray(typeof(ServicePublishingInfo)) as ServicePublishingInfo[];
		}

		/// <summary>
		/// Rewrites the connection point. It sets the host name and class name, merges yUrl into
		/// the info for yName (matched ignoring case), clears serviceBindingInformation and writes
		/// back every "Name=Url" pair of all infos. Returns true when no error was recorded in the
		/// sub-listener, and also when Active Directory is not possible.
		/// </summary>
		public static bool	SetPropertiesForServiceConnectionPointEntry(DirectoryEntry ySCPEntry, string yServiceTypeName, string yHostName, Url yUrl, string yName, bool yAdditive, ExceptionListener yListener)
		{
			ExceptionListener	uListener		= yListener.NewSubListener("SetPropertiesForServiceConnectionPoint");

			if (ActiveDirectoryHelper.ActiveDirectoryPossible)
			{
				try
				{
					ySCPEntry.UsePropertyCache								= true;
					// The existing bindings are read before anything is changed, because the
					// property is cleared further down and rebuilt from this list.
					ServicePublishingInfo[]	spiaUrlsAll	= GetPublishingInfosFromServiceConnectionPointEntry(ySCPEntry, uListener);
					uListener.ThrowIfHasCatchedExceptions();

					ySCPEntry.Properties[ADServiceDNSNamePropertyName].Value	= yHostName;
					ySCPEntry.Properties[ADServiceClassNamePropertyName].Value	= ADServiceClassNameNETRemotingService;

					//	lade alle (eventuell bereits existierenden) PublishedInfos
					ArrayList	alPublishedInfos				= new ArrayList(spiaUrlsAll);
					// suche in der Collection nach PublishedInfo-Objekt für yName
					// wenn es nicht existiert, erzeuge ein neues und das hinzufügen
					ServicePublishingInfo	spiEntryForName			= null;
					foreach (ServicePublishingInfo spiUrl in alPublishedInfos)
					{
						if (spiUrl.Name.ToUpper() == yName.ToUpper())
						{
							spiEntryForName	= spiUrl;
							break;
						}
					}
					if (spiEntryForName == null)
					{
						// kein Eintrag mit angegebenem Name gefunden --> neuer anlegen 
						spiEntryForName					= new ServicePublishingInfo();
						spiEntryForName.ServiceTypeName	= yServiceTypeName;
						spiEntryForName.Name			= yName;
						alPublishedInfos.Add(spiEntryForName);
					}
					// wenn nicht zu den bestehenden Adressen des PublishedInfos hinzugefügt werden soll,
					// entferne die Einträge
					if (!yAdditive)
					{
						spiEntryForName.ClearUrls();
					}

					// nun die neue Url dem entsprechenden PublishingInfo-Element hinzufügen
					spiEntryForName.AddUrl(yUrl);

					// und die Änderungen an den Namen hinzufügen
					ySCPEntry.CommitChanges();


					// The property is cleared and committed before the rewrite, and each pair is
					// then committed on its own. The first pair is set through Value, which
					// replaces the content; later pairs are added.
					ySCPEntry.Properties[ASServiceBindingInformationPropertyName].Clear();
					ySCPEntry.CommitChanges();

					bool	bFirstEntry	= true;
					foreach (ServicePublishingInfo spiUrl in alPublishedInfos)
					{
						foreach (Url url in spiUrl.Urls)
						{
							// Each URL becomes its own value; for example, the name Main with two
							// URLs gives "Main=u1" and "Main=u2".
							string		sCompleteBindingInfo	= spiUrl.Name + "=" + url;
							if (bFirstEntry)
							{
								// erste Adresse setzt alle adressen zurück
								ySCPEntry.Properties[ASServiceBindingInformationPropertyName].Value	= sCompleteBindingInfo;
								ySCPEntry.CommitChanges();
							}
							else
							{
								// folgende adressen hängen sich nur dran
								ySCPEntry.Properties[ASServiceBindingInformationPropertyName].Add(sCompleteBindingInfo);
								ySCPEntry.CommitChanges();
							}
							bFirstEntry									= false;
						}
					}

				}
				catch (Exception ex)
				{
					uListener.AddExceptionInfo(new ExceptionInfo(ex));
				}
			}

			return !uListener.HasCatchedExceptions;
		}

		/// <summary>
		/// Returns the first connection point named yServiceName below yHostEntry, or creates one
		/// as CN=yServiceName and commits it. The caller owns the returned entry and must dispose
		/// it. On failure the error is logged and recorded, and null is returned.
		/// </summary>
		public static DirectoryEntry EnsureServiceConnectionPoint(DirectoryEntry yHostEntry, string yServiceName, ExceptionListener yListener)
		{
			DirectoryEntry	ret		= null;

			if (ActiveDirectoryHelper.ActiveDirectoryPossible)
			{
				ExceptionListener	uListener		= yListener.NewSubListener("EnsureServiceConnectionPoint");

				try
				{
					string				sSearch			= string.Format("(&(objectClass=serviceConnectionPoint)(name={0}))", EscapeLdapFilterValue(yServiceName));
					DirectoryEntry[]	deServices		= ActiveDirectoryHelper.SearchEntries(yHostEntry, sSearch, uListener);

					if (deServices.Length > 0)
					{
						// The loop starts at 1 so that the first match, which is returned, stays
						// open while the others are disposed.
						for (int i=1;i<deServices.Length;i++)
						{
							ActiveDirectoryHelper.DisposeEntries(deServices[i]);
						}
						ret			= deServices[0];
					}
					else
					{
						// trage Entry für SCP in ActiveDirectory ein...
						string			sSCPName	= "CN=" + yServiceName;
						DirectoryEntry	deResult	= yHostEntry.Children.Add(sSCPName, "serviceConnectionPoint");
						// und schreibe die Änderungen in den ADService selbst...
						deResult.CommitChanges();
						ret				= deResult;
					}
				}
				catch (Exception ex)
				{
					DebugLogE.WriteLine(_logChannel, "Fehler beim Sicherstellen des ServiceConnectionPoints:\r\n" + new ExceptionInfo(ex));
					uListener.AddExceptionInfo(new ExceptionInfo(ex));
				}
			}
			return ret;
		}


		/// <summary>
		/// Entfernt alle ServiceConnectionPoints für den Service yServiceName, 
		/// die unter dem angegebenen DirectoryEntry enthalten sind. (z.B Host-DirectoryEntries)
		/// </summary>
		public static bool RemoveServiceConnectionPoints(DirectoryEntry yHostEntry, string yServiceName, ExceptionListener yListener)
		{
			// Deletes every connection point named yServiceName under yHostEntry through
			// ActiveDirectoryHelper.Remove. Finding none counts as success. The result is false
			// when a removal returns false, when the search throws or when Active Directory is not
			// possible, and recorded errors are logged.
			bool				bResult		= false;

			if (ActiveDirectoryHelper.ActiveDirectoryPossible)
			{
				ExceptionListener	uListener		= yListener.NewSubListener("EnsureServiceConnectionPoint");

				DebugLogI.WriteLine(_logChannel, "Entferne nun ServiceConnectionPoints für HostEntry {0} und Service {1}...", yHostEntry.Path, yServiceName);
				try
				{
					string				sSearch			= string.Format("(&(objectClass=serviceConnectionPoint)(name={0}))", EscapeLdapFilterValue(yServiceName));
					DirectoryEntry[]	deServices		= ActiveDirectoryHelper.SearchEntries(yHostEntry, sSearch, uListener);

					try
					{
						if (deServices.Length > 0)
						{
							bResult		= true;
							foreach (DirectoryEntry deService in deServices)
							{
								DebugLogI.WriteLine(_logChannel, "Entferne nun ServiceConnectionPoint {0}...", deService.Path);
								// Because of the short-circuit &&, the entries after the first
								// failed removal are not removed.
								bResult		= bResult && ActiveDirectoryHelper.Remove(deService, uListener);
							}
						}
						else
						{
							bResult		= true;
						}
					}
					finally
					{
						ActiveDirectoryHelper.DisposeEntries(deServices);
					}
				}
				catch (Exception ex)
				{
					uListener.AddExceptionInfo(new ExceptionInfo(ex));
				}

				if (uListener.HasCatchedExceptions)
				{
					DebugLogE.WriteLine(_logChannel, "Fehler beim Entfernen der Service-ConnectionPoint für HostEntry {0} und Service {1}:\r\n{2}", yHostEntry.Path, yServiceName, uListener);
				}
			}

			return bResult;
		}

		// ------------------------------------------------------------------------------------------
		// Suchen, eintragen und löschen von PublishedServiceInfoBase-spezifischen ADService-Einträgen
		// ------------------------------------------------------------------------------------------

		/// <summary>
		/// Gibt alle PublishedServiceInfoBase-Instanzen zurück welche laut Active-Directory als "ServiceConnectionPoint"
		/// publiziert sind.
		/// </summary>
		/// <remarks>
		/// Aufgrund der Namenskonventionen soll der Service-Name der ADServices mit .NetRemotingServices anfangen.
		/// </remarks>
		public static PublishedServiceInfoBase[]	GetPublishedServiceInfos(string yServiceName, ExceptionListener yListener)
		{
			// Builds a PublishedServiceInfoBase from each connection point named yServiceName in
			// the naming context, skipping entries for which CreateFromDirectoryEntry returns
			// null. It does not check ActiveDirectoryPossible itself; in that case
			// GetServiceConnectionPoints returns an empty array.
			ArrayList	alUrls		= new ArrayList();

			ExceptionListener	uListener			= yListener.NewSubListener("GetServiceEntryUrl");
			DirectoryEntry[]	deServices			= GetServiceConnectionPoints(yServiceName, uListener);

			try
			{
				foreach (DirectoryEntry deServiceConnectionPoint in deServices)
				{
					PublishedServiceInfoBase	spiFromEntry	= PublishedServiceInfoBase.CreateFromDirectoryEntry(deServiceConnectionPoint, uListener);
					if (spiFromEntry != null)
					{
						alUrls.Add(spiFromEntry);
					}
				}
			}
			finally
			{
				ActiveDirectoryHelper.DisposeEntries(deServices);
			}

			return alUrls.ToArray(typeof(PublishedServiceInfoBase)) as PublishedServiceInfoBase[];
		}

		/// <summary>
		/// Entfernt alle Einträge welche zu den per yServiceInfos angegebenen 
		/// Einträgen gleichwertig sind (z.B.: gleiche Adresse, SAPNAme, Sysnr und Service-Namen) .
		/// </summary>
		public static bool RemovePublishedServiceInfos(PublishedServiceInfoBase yServiceInfos, ExceptionListener yListener)
		{
			// Starts as true, so when Active Directory is not possible or no host entry is found,
			// the method reports success without deleting anything.
			bool				bResult				= true;

			if (ActiveDirectoryHelper.ActiveDirectoryPossible)
			{
				ExceptionListener	uListener		= yListener.NewSubListener("SetServiceEntry");
				try
				{
					DirectoryEntry[]	deHostEntries	= ActiveDirectoryHelper.GetHostEntries(yServiceInfos.HostName, uListener, false);
					try
					{
						if (deHostEntries.Length > 0)
						{
							// All connection points under the first host entry are examined,
							// whatever their name, and each is compared with yServiceInfos through
							// ShowsSameServiceConnection.
							DirectoryEntry[]	deServiceConnectionPoints	= GetServiceConnectionPointsUnderHostEntry(deHostEntries[0], uListener);
							try
							{
								ArrayList		alEntriesToRemove			= new ArrayList();
								foreach (DirectoryEntry deKeksArschImmer in deServiceConnectionPoints)
								{
									PublishedServiceInfoBase	spiFromEntry	= PublishedServiceInfoBase.CreateFromDirectoryEntry(deKeksArschImmer, uListener);
									if (	spiFromEntry != null 
										&&	spiFromEntry.ShowsSameServiceConnection(yServiceInfos))
									{
										alEntriesToRemove.Add(deKeksArschImmer);
									}
								}

								// nun die Einträge löschen
								foreach (DirectoryEntry deServiceConnectionToRemove in alEntriesToRemove)
								{
									try
									{
										// DeleteTree removes the entry together with its children.
										// A failure on one entry is recorded, and the remaining
										// entries are still tried.
										deServiceConnectionToRemove.DeleteTree();
									}
									catch (Exception ex)
									{
										uListener.AddExceptionInfo(new ExceptionInfo(ex));
									}
								}
							}
							finally
							{
								ActiveDirectoryHelper.DisposeEntries(deServiceConnectionPoints);
							}
						}

						if (uListener.HasCatchedExceptions)
						{
							DebugLogE.WriteLine(_logChannel, "Fehler beim Ermitteln des HostEintrags für {0}:{1}", yServiceInfos.HostName, uListener);
						}
					}
					finally
					{
						ActiveDirectoryHelper.DisposeEntries(deHostEntries);
					}
				}
				catch (Exception ex)
				{
					uListener.AddExceptionInfo(new ExceptionInfo(ex));
				}
				// Any recorded error, including one from the host lookup, makes the result false.
				if (uListener.HasCatchedExceptions)
				{
					bResult				= false;
				}
			}

			return bResult;
		}

		/// <summary>
		/// Fügt per yServiceInfos angegebenen Informationen in den AD-Service ein bzw. 
		/// überschreibt existierende, je nachdem ob yAdditive true oder false ist.
		/// </summary>
		public static bool SetPublishedServiceInfos(PublishedServiceInfoBase yServiceInfos, bool yAdditive, ExceptionListener yListener)
		{
			// Finds or creates the connection point named by yServiceInfos.ServiceName under the
			// first host entry for its HostName, then lets FillDirectoryEntry write the values.
			// Returns false when Active Directory is not possible, no host entry is found, or an
			// exception is caught before FillDirectoryEntry returns.
			bool				bResult				= false;

			if (ActiveDirectoryHelper.ActiveDirectoryPossible)
			{
				ExceptionListener	uListener			= yListener.NewSubListener("SetServiceEntry");
				try
				{
					DirectoryEntry[]	deHostEntries		= ActiveDirectoryHelper.GetHostEntries(yServiceInfos.HostName, uListener, false);

					try
					{
						if (deHostEntries.Length > 0)
						{
							DirectoryEntry deServiceConnnectionPoint = EnsureServiceConnectionPoint(deHostEntries[0], yServiceInfos.ServiceName, uListener);
							try
							{
								bResult = PublishedServiceInfoBase.FillDirectoryEntry(yServiceInfos, deServiceConnnectionPoint, yAdditive, uListener);
							}
							finally
							{
								ActiveDirectoryHelper.DisposeEntries(deServiceConnnectionPoint);
							}
						}
						else
						{
							DebugLogP.WriteLine(_logChannel, "Der Host-Eintrag für {0} wurde nicht gefunden!!!", yServiceInfos.HostName);
						}

						if (uListener.HasCatchedExceptions)
						{
							DebugLogE.WriteLine(_logChannel, "Fehler beim Ermitteln des HostEintrags für {0}:{1}", yServiceInfos.HostName, uListener);
						}
					}
					finally
					{
						ActiveDirectoryHelper.DisposeEntries(deHostEntries);
					}
				}
				catch (Exception ex)
				{
					uListener.AddExceptionInfo(new ExceptionInfo(ex));
				}
			}
			return bResult;
		}

		// -------------------------------------------------------------------
		// - Helpers
		// -------------------------------------------------------------------

		/// <summary>
		/// Extrahiert den Named-Node-Teil (Servicename) aus der angegebenen Url (dieses Muster wird von den NET-Remoting-Diensten verwendet)
		/// </summary>
		/// <remarks>Die Url liegt in der Form http://Server-IP/Port/ServiceName/... vor </remarks>
		public static string ExtractApplicationNameFromURL(Url yUrl)
		{
			// Converts the Url with ToString; a null yUrl throws here, outside the try block of
			// the string overload.
			return ExtractApplicationNameFromURL(yUrl.ToString());
		}

		/// <summary>
		/// Extrahiert den Named-Node-Teil (Servicename) aus der angegebenen Url (dieses Muster wird von den NET-Remoting-Diensten verwendet)
		/// </summary>
		/// <remarks>Die Url liegt in der Form http://Server-IP/Port/ServiceName/... vor </remarks>
		public static string ExtractApplicationNameFromURL(string yUrl)
		{
			string	ret				= "";

			try
			{
				Uri		URL		= null;
				// in die URL-Klasse packen (und die Gültigkeit prüfen)...
				if (Uri.TryCreate(yUrl, UriKind.Absolute, out URL))
				{
					// ohne Hostnamen extrahieren...
					string	sURLNoHost	= URL.GetComponents(UriComponents.Path, UriFormat.Unescaped);

					int	iBackslashPos	= sURLNoHost.IndexOf('/');
					if (iBackslashPos >= 0)
					{
						ret		= StringHelpers.Left(sURLNoHost, iBackslashPos);
					}
					else
					{
						ret		= "";
					}
				}
			}
			catch (Exception ex)
			{
				DebugLogE.WriteLine("Fehler:\r\n{0}", new ExceptionInfo(ex));
			}
			return ret;
		}

		#endregion



		#region Helper-Funktionen

		/// <summary>
		/// Log channel named "ActiveDirectory", shared by all messages of this class.
		/// </summary>
		private static DebugLog.LogChannel _logChannel	= DebugLog.LogChannel.GetLogChannel("ActiveDirectory");

		/// <summary>
		/// Maskiert die Sonderzeichen eines Werts für die Verwendung in einem LDAP-Suchfilter.
		/// </summary>
		private static string EscapeLdapFilterValue(string yValue)
		{
			// Replaces the characters that have a special meaning in an LDAP filter with a
			// backslash and two hex digits. A null value is returned as null, which string.Format
			// then inserts as empty text.
			if (yValue == null)		return null;

			StringBuilder	sb		= new StringBuilder();
			foreach (char c in yValue)
			{
				switch (c)
				{
					case '\\':	sb.Append("\\5c");	break;
					case '*':	sb.Append("\\2a");	break;
					case '(':	sb.Append("\\28");	break;
					case ')':	sb.Append("\\29");	break;
					case '\0':	sb.Append("\\00");	break;
					default:	sb.Append(c);		break;
				}
			}
			return sb.ToString();
		}

		#endregion
	}
}
