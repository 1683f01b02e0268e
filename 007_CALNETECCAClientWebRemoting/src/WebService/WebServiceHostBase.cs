/*
 * Hosts one WCF service contract on the enabled http and https addresses the anchor supplies, and
 * works out which configured address an incoming call used. HandleConfigChanged or
 * HandleConfigChangedMultiTarget reads the address records from the anchor. It groups them by
 * scheme, port, path, query and anonymous flag, ignoring the host, then drops exact duplicates. It
 * starts one ServiceHost per group, or one per target in the multi-target case, with SOAP or JSON
 * REST endpoints. The holder list and the three URL-keyed lookup tables are rebuilt and cleared
 * together. The static comparison helpers drive both the grouping and the per-call matching that
 * feeds the custom user name validator, and ExportWSDL writes the contract's WSDL and XSD files
 * with their imports pointed at local file names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.ServiceModel.Channels;
using System.ServiceModel.Web;
using System.ServiceModel.Dispatcher;
using System.Runtime.Serialization.Json;
using System.Xml;
using System.IdentityModel.Selectors;
using CALNETEC.Common.Exceptions;
using CALNETEC.Environment.Data;
using CALNETEC.Environment.Data.Admin;
using CALNETEC.Environment.Data.Admin.WebService;
using CALNETEC.Environment.Data.Configuration.Dynamic;
using CALNETEC.Common;

namespace CALNETEC.CAClient.Web.Remoting.WebService
{
	/// <summary>
	/// Diese Klasse ist ähnlich den AbstractCatalogFactories für
	/// die einfache Verwendung von WebServiceImplementierungen.
	/// Sie übernimmt das Hosten der WebService-Implementierungen.
	/// </summary>
	[Serializable()]
	public abstract class WebServiceHostBase : MarshalByRefObject, IDisposable
	{
		/// <summary>
		/// The anchor supplies the address records to host and validates credentials. Each
		/// constructor sets exactly one of _anchor and _anchorProvider, and the WebServiceAnchor
		/// property resolves between them.
		/// </summary>
		private IWebServiceAnchor _anchor;
		private IWebServiceAnchorProvider _anchorProvider;
		/// <summary>
		/// Contract, implementing type and version from the most recent HandleConfigChanged* call.
		/// The multi-target path starts _implementingType at null and fills it from the first
		/// target object it can obtain, so it may stay null.
		/// </summary>
		private Type _implementingType;
		private Type _contractType;
		private Version _webServiceVersion;

		/// <summary>
		/// Überprüft, ob zwei WebServiceInfos bis auf den Host (Scheme, Port, Path und Query) sowie
		/// in AllowAnonymousLogin übereinstimmen.
		/// </summary>
		public static Boolean IsEqualWSIExceptHost(WebServiceInfo yWSI1, WebServiceInfo yWSI2)
		{
			// Records that differ in the anonymous flag never compare equal. A ServiceHost takes a
			// single AllowAnonymousLogons value from its main record, so this keeps such records
			// in separate groups.
			if (yWSI1.AllowAnonymousLogin != yWSI2.AllowAnonymousLogin)
			{
				return false;
			}
			Uri tmpUri1 = yWSI1.GetExpandedUrlUri();
			Uri tmpUri2 = yWSI2.GetExpandedUrlUri();
			// Host is left out of the component mask and the comparison ignores case. Example: two
			// http records on hosts alpha and beta, both with port 8080 and path /svc, give 0 and
			// count as equal. A different port, path or query does not.
			Boolean tmpRet = (Uri.Compare(tmpUri1, tmpUri2, UriComponents.Scheme | UriComponents.Port | UriComponents.Path | UriComponents.Query, UriFormat.UriEscaped, StringComparison.InvariantCultureIgnoreCase) == 0);
			DebugLogI.WriteLine(_logChannel, "IsEqualWSIExceptHost(WSI {0}, WSI {1})={2}", new object[] { tmpUri1, tmpUri2, tmpRet });
			return tmpRet;
		}
		/// <summary>
		/// Compares only the host component of the two expanded URLs, ignoring case, and logs the
		/// result.
		/// </summary>
		public static Boolean IsEqualWSIHost(WebServiceInfo yWSI1, WebServiceInfo yWSI2)
		{
			Uri tmpUri1 = yWSI1.GetExpandedUrlUri();
			Uri tmpUri2 = yWSI2.GetExpandedUrlUri();
			Boolean tmpRet = (Uri.Compare(tmpUri1, tmpUri2, UriComponents.Host, UriFormat.UriEscaped, StringComparison.InvariantCultureIgnoreCase) == 0);
			DebugLogI.WriteLine(_logChannel, "IsEqualWSIHost(WSI {0}, WSI {1})={2}", new object[] { tmpUri1, tmpUri2, tmpRet });
			return tmpRet;
		}
		/// <summary>
		/// Compares only the port component of the two expanded URLs and logs the result.
		/// </summary>
		public static Boolean IsEqualWSIPort(WebServiceInfo yWSI1, WebServiceInfo yWSI2)
		{
			Uri tmpUri1 = yWSI1.GetExpandedUrlUri();
			Uri tmpUri2 = yWSI2.GetExpandedUrlUri();
			Boolean tmpRet = (Uri.Compare(tmpUri1, tmpUri2, UriComponents.Port, UriFormat.UriEscaped, StringComparison.InvariantCultureIgnoreCase) == 0);
			DebugLogI.WriteLine(_logChannel, "IsEqualWSIPort(WSI {0}, WSI {1})={2}", new object[] { tmpUri1, tmpUri2, tmpRet });
			return tmpRet;
		}
		/// <summary>
		/// Compares only the scheme component of the two expanded URLs, ignoring case, and logs the
		/// result.
		/// </summary>
		public static Boolean IsEqualWSIScheme(WebServiceInfo yWSI1, WebServiceInfo yWSI2)
		{
			Uri tmpUri1 = yWSI1.GetExpandedUrlUri();
			Uri tmpUri2 = yWSI2.GetExpandedUrlUri();
			Boolean tmpRet = (Uri.Compare(tmpUri1, tmpUri2, UriComponents.Scheme, UriFormat.UriEscaped, StringComparison.InvariantCultureIgnoreCase) == 0);
			DebugLogI.WriteLine(_logChannel, "IsEqualWSIScheme(WSI {0}, WSI {1})={2}", new object[] { tmpUri1, tmpUri2, tmpRet });
			return tmpRet;
		}


		/// <summary>
		/// Überprüft, ob yU1 und yRegisteredUrl auf die gleiche Web-Service-Adresse zeigen (außer der Maschinenname muss nicht
		/// übereinstimmen).
		/// </summary>
		public static Boolean IsEqualUrlExceptHost(Uri yU1, Uri yRegisteredUrl, Boolean yIsRESTUrlAndHasMethodName)
		{
			// Ist als Uri-Endung:   /Rest/Methodenname?UriParams usw
			// Daher schneiden wir nun die Endung auf "Rest" + Parameter heraus
			Uri tmpVergleichsU1 = yU1;
			// A called REST URL carries the operation name as an extra last segment, which the
			// registered URL does not have.
			if (yIsRESTUrlAndHasMethodName)
			{
				// Rebuilds the URL without its query, keeping an explicit port through StrongPort,
				// then cuts it at the last slash. Example: path /svc/Rest/GetItem with query x=1
				// becomes /svc/Rest, which can then match the registered REST base.
				String tmpStr = yU1.GetComponents(UriComponents.Scheme | UriComponents.Host | UriComponents.Path | UriComponents.StrongPort, UriFormat.SafeUnescaped);
				tmpStr = tmpStr.Substring(0, tmpStr.LastIndexOf("/"));
				tmpVergleichsU1 = new Uri(tmpStr);
			}
			// Host stays out of the mask here as well, so the result says only whether scheme,
			// port, path and query agree.
			Boolean tmpAnsw = (Uri.Compare(tmpVergleichsU1, yRegisteredUrl, UriComponents.Scheme | UriComponents.Port | UriComponents.Path | UriComponents.Query,
                                                UriFormat.UriEscaped, StringComparison.InvariantCultureIgnoreCase) == 0);
			if (yIsRESTUrlAndHasMethodName)
			{
				DebugLogI.WriteLine(_logChannel, "IsEqualUrlExceptHost({0},{1})={2} (vollständige REST-URL {3})", new object[] { tmpVergleichsU1, yRegisteredUrl, tmpAnsw, yU1 });
			}
			else
			{
				DebugLogI.WriteLine(_logChannel, "IsEqualUrlExceptHost({0},{1})={2}", new object[] { yU1, yRegisteredUrl, tmpAnsw });
			}
			return tmpAnsw;			
		}
		/// <summary>
		/// Überprüft, ob yU1 und yU2 auf den gleichen WebService-Host zeigen (Scheme, usw.
		/// müssen nicht übereinstimmen).
		/// </summary>
		public static Boolean IsEqualUrlHost(Uri yU1, Uri yU2)
		{
			// Only the host component takes part, so scheme, port and path may differ freely.
			Boolean tmpAnsw = (Uri.Compare(yU1, yU2, UriComponents.Host,
											UriFormat.UriEscaped, StringComparison.InvariantCultureIgnoreCase) == 0);
			DebugLogI.WriteLine(_logChannel, "IsEqualHost({0},{1})={2}", new object[] { yU1, yU2, tmpAnsw });
			return tmpAnsw;
		}


		public static Boolean IsQualifiedHostName(String yHostName)
		{
			// A dot after the first character marks a qualified name. "srv.corp" is qualified,
			// while "srv" and ".srv" are not. A null argument throws on IndexOf.
			return (yHostName.IndexOf('.') > 0);
		}


		/// <summary>
		/// Überprüft, ob yUri1 und yRegisteredUrl auf die identische Web-Service-Adresse zeigen (inklusive HostName).
		/// </summary>
		public static Boolean IsEqualUrl(Uri yUri1, Uri yRegisteredUrl, Boolean yStrongHostNameCompare, Boolean yIsRESTUrlAndHasMethodName)
		{
			// Host names are compared only when scheme, port, path and query already agree;
			// otherwise the result is false.
			if (IsEqualUrlExceptHost(yUri1, yRegisteredUrl, yIsRESTUrlAndHasMethodName))	// Hier wird die REST-URL inklusive Methodename unterstützt.
			{
				// A DNS name never matches an IP literal, and an IPv4 address never matches an
				// IPv6 one, because the host name types must agree first.
				if (yUri1.HostNameType != yRegisteredUrl.HostNameType)
				{
					return false;
				}
				// IP literals are compared by their exact Host strings, with no prefix rule.
				if ((yUri1.HostNameType == UriHostNameType.IPv4) || (yUri1.HostNameType == UriHostNameType.IPv6))
				{
					Boolean tmpIpAnsw = (yUri1.Host == yRegisteredUrl.Host);
					DebugLogI.WriteLine(_logChannel, "IsEqualUrl([IP-Vergleich] {0}=={1})={2}", new object[] { yUri1.Host, yRegisteredUrl.Host, tmpIpAnsw });
					return tmpIpAnsw;
				}
				String tmpHostName1 = yUri1.Host;
				String tmpHostName2 = yRegisteredUrl.Host;
				// Names go through the exact comparison when a strong comparison is requested or
				// when both names have the same qualification. Only a mixed pair, one qualified
				// and one short, reaches the prefix rules below.
				if (yStrongHostNameCompare || !(IsQualifiedHostName(tmpHostName1) || IsQualifiedHostName(tmpHostName2))
					|| (IsQualifiedHostName(tmpHostName1) == IsQualifiedHostName(tmpHostName2)))
				{
					Boolean tmpAnswer = tmpHostName1.PELMETRAEqualsCI(tmpHostName2);
					DebugLogI.WriteLine(_logChannel, "IsEqualUrl(EqualsCI({0},{1}))={2}", new object[] { tmpHostName1, tmpHostName2, tmpAnswer });
					return tmpAnswer;
				}
				if (IsQualifiedHostName(tmpHostName1) && !IsQualifiedHostName(tmpHostName2))
				{
					// Example: "srv.corp.local" against "SRV" becomes "SRV.CORP.LOCAL" and "SRV".
					// The qualified name starts with the short one, so the URLs count as equal.
					Boolean tmpAnswer = tmpHostName1.ToUpperInvariant().StartsWith(tmpHostName2.ToUpperInvariant());
					DebugLogI.WriteLine(_logChannel, "IsEqualUrl({0}.ToUpperInvariant().StartsWith({1}.ToUpperInvariant()))={2}", new object[] { tmpHostName1, tmpHostName2, tmpAnswer });
					return tmpAnswer;
				}
				if (!IsQualifiedHostName(tmpHostName1) && IsQualifiedHostName(tmpHostName2))
				{
					// Mirror of the case above, with the short name on the called side and the
					// qualified one registered.
					Boolean tmpAnswer = tmpHostName2.ToUpperInvariant().StartsWith(tmpHostName1.ToUpperInvariant());
					DebugLogI.WriteLine(_logChannel, "IsEqualUrl({0}.ToUpperInvariant().StartsWith({1}.ToUpperInvariant()))={2}", new object[] { tmpHostName2, tmpHostName1, tmpAnswer });
					return tmpAnswer;
				}
				DebugLogI.WriteLine(_logChannel, "IsEqualUrl(Tautologischer Negativitätsabschluss...)=false");
				return false;
			}
			DebugLogI.WriteLine(_logChannel, "IsEqualUrl({0},{1})=false", new object[] { yUri1, yRegisteredUrl });
			return false;
		}

		/// <summary>
		/// Orders null before any non-null URI and treats two nulls as equal. Otherwise it compares
		/// the string forms with String.CompareTo.
		/// </summary>
		public static Int32 CompareUri(Uri yU1, Uri yU2)
		{
			if ((yU1 == null) && (yU2 == null)) return 0;
			if ((yU1 != null) && (yU2 == null)) return 1;
			if ((yU1 == null) && (yU2 != null)) return -1;
			return yU1.ToString().CompareTo(yU2.ToString());
		}

		/// <summary>
		/// Keeps enabled records whose expanded URL uses the http or https scheme, in input order.
		/// Other schemes and disabled records are dropped, and empty input gives an empty array.
		/// </summary>
		public static WebServiceInfo[] FilterPassendeUrls(IEnumerable<WebServiceInfo> yWSIs)
		{
			List<WebServiceInfo> tmpListe = new List<WebServiceInfo>();
			foreach (WebServiceInfo zWSI in yWSIs)
			{
				if (zWSI.Enabled)
				{
					Uri tmpUri = zWSI.GetExpandedUrlUri();
					// Im Folgenden Liste der Protokolle, die unterstützt werden:
					if ((tmpUri.Scheme.PELMETRAEqualsCI("http")) || (tmpUri.Scheme.PELMETRAEqualsCI("https")))
					{
						tmpListe.Add(zWSI);
					}
				}
			}
			return tmpListe.ToArray();
		}

		/// <summary>
		/// Reads the "Via" message property, the address the request arrived on, and turns it into
		/// an absolute URI. It returns null when there is no context, no Via value or a string that
		/// does not parse.
		/// </summary>
		public static Uri GetCalledUri(OperationContext yCTX)
		{
			if (yCTX != null)
			{
				// Für REST:
				Object tmpVia = yCTX.IncomingMessageProperties["Via"];
				if (tmpVia != null)
				{
					String tmpStr = Convert.ToString(tmpVia);
					// Only one trailing slash is removed, so the result compares like the
					// configured URLs that lack it.
					if (tmpStr.EndsWith("/")) tmpStr = tmpStr.PELMETRALeft(tmpStr.Length - 1);
					DebugLogI.WriteLine(_logChannel, "Aufgerufene URL: {0}", new Object[] { tmpStr });
					Uri tmpAnsw;
					if (Uri.TryCreate(tmpStr, UriKind.Absolute, out tmpAnsw))
					{
						return tmpAnsw;
					}
				}
			}
			return null;
		}
        /// <summary>
        /// The scheme is fixed to http whatever transport the call used. Only the remote address
        /// and port come from the message.
        /// </summary>
        public static Uri GetClientUri(OperationContext yCTX)
        {
            if (yCTX != null)
            {
                // Dient dazu, um die Client-IP, von welcher aus ehm soapclient.Webservice1() aufgerufen wurde, zu erhalten.
                RemoteEndpointMessageProperty tmpRemoteMessProp = yCTX.IncomingMessageProperties[RemoteEndpointMessageProperty.Name] as RemoteEndpointMessageProperty;
                Uri tmpClientUri;
                // Returns null when the remote endpoint property is missing or the formatted
                // string does not parse as an absolute URI.
                if ((tmpRemoteMessProp != null) && Uri.TryCreate(String.Format("http://{0}:{1}", tmpRemoteMessProp.Address, tmpRemoteMessProp.Port), UriKind.Absolute, out tmpClientUri))
                {
                    return tmpClientUri;
                }
            }
            return null;
        }


		/// <summary>
		/// Owns the running holders. The three tables below map the upper-cased expanded URL string
		/// of every main and sub record to its holder, record and version, and they are filled and
		/// cleared together with this list.
		/// </summary>
		private List<ServiceHostHolder> _listeServiceHostHolders = new List<ServiceHostHolder>();
		private HashtableEx<String, ServiceHostHolder> _htexServiceHostHoldersByUrl = new HashtableEx<string, ServiceHostHolder>();
		private HashtableEx<String, WebServiceInfo> _htexWSIsByUrl = new HashtableEx<string, WebServiceInfo>();
		private HashtableEx<String, Version> _htexVersionByUrl = new HashtableEx<string, Version>();


		/// <summary>
		/// Uses a fixed anchor for the lifetime of the object.
		/// </summary>
		public WebServiceHostBase(IWebServiceAnchor yWSAnchor)
		{
			_anchor = yWSAnchor;
			_anchorProvider = null;
		}
		/// <summary>
		/// Uses a provider whose anchor is read again on every access through WebServiceAnchor.
		/// </summary>
		public WebServiceHostBase(IWebServiceAnchorProvider yWSAnchorProvider)
		{
			_anchor = null;
			_anchorProvider = yWSAnchorProvider;
		}
		/// <summary>
		/// The finalizer runs the same teardown as Dispose.
		/// </summary>
		~WebServiceHostBase()
		{
			Dispose(false);
		}

		/// <summary>
		/// Closes every holder's hosts and empties the list and all three lookup tables. The flag
		/// is not consulted, so the finalizer and Dispose do the same work.
		/// </summary>
		protected virtual void Dispose(Boolean yInDispose)
		{
			foreach (ServiceHostHolder zHolder in _listeServiceHostHolders)
			{
				zHolder.Dispose();
			}
			_listeServiceHostHolders.Clear();
			_htexServiceHostHoldersByUrl.Clear();
			_htexWSIsByUrl.Clear();
			_htexVersionByUrl.Clear();
		}

		public void Dispose()
		{
			Dispose(true);
		}


		/// <summary>
		/// Resolved on every access: a fixed anchor wins, otherwise the provider's current anchor
		/// is returned, and with neither set the result is null.
		/// </summary>
		protected IWebServiceAnchor WebServiceAnchor
		{
			get
			{
				if (_anchor != null) return _anchor;
				if (_anchorProvider != null) return _anchorProvider.WebServiceAnchor;
				return null;
			}
		}
		/// <summary>
		/// Gives subclasses the live list, which is replaced in place on each rebuild.
		/// </summary>
		protected IEnumerable<ServiceHostHolder> ServiceHosts
		{
			get { return _listeServiceHostHolders; }
		}

		/// <summary>
		/// These three report the last values passed to a HandleConfigChanged* call, or the type
		/// found by the multi-target probe.
		/// </summary>
		public Type ImplementingType { get { return _implementingType; } }
		public Type ContractType { get { return _contractType; } }
		public Version WebServiceVersion { get { return _webServiceVersion; } }

		public Int32 GetCalledUrlGroup(OperationContext yCTX, out Boolean yWasFallback)
		{
			Uri tmpCalledUri = GetCalledUri(yCTX);
			return GetCalledUrlGroup(tmpCalledUri, out yWasFallback);
		}

		/// <summary>
		/// Scans the records in anchor order and returns the Group of the first one whose URL
		/// matches under the loose host rules. With no match it returns 0 and leaves yWasFallback
		/// true, so callers can tell a real group 0 from the default.
		/// </summary>
		public Int32 GetCalledUrlGroup(Uri yCalledUri, out Boolean yWasFallback)
		{
			Int32 tmpAnsw = 0;
			yWasFallback = true;
			DebugLogI.WriteLine(_logChannel, "Soll für Url {0} die UrlGroup herausfinden...", new object[] { yCalledUri });
			foreach (WebServiceInfo zWSI in WebServiceAnchor.GetWSIsToHost())
			{
				Uri tmpReferenceUri = zWSI.GetExpandedUrlUri();
				// REST records allow the called URL to carry a trailing operation-name segment.
				Boolean tmpIsREST = IsRESTUrl(zWSI);
				Boolean tmpIsEqualUrl = IsEqualUrl(yCalledUri, tmpReferenceUri, false, tmpIsREST);
				if (tmpIsEqualUrl)
				{
					DebugLogI.WriteLine(_logChannel, "Url {0} passt --> UrlGroup={1}", new Object[] { tmpReferenceUri, zWSI.Group });
					tmpAnsw = zWSI.Group;
					yWasFallback = false;
					break;
				}
				else
				{
					DebugLogI.WriteLine(_logChannel, "Url {0} passt nicht.", new Object[] { tmpReferenceUri });
				}
			}
			return tmpAnsw;
		}

		/// <summary>
		/// Gathers three candidates in one pass: the first record overall, the first with an exact
		/// host-name match, and the first with a loose short-or-qualified match. Priority is exact,
		/// then loose, then the first record if yReturnAnyIfNotFound is set, else null. Example:
		/// for called host srv and records srv.corp then srv, srv.corp is the loose candidate, but
		/// srv wins as the exact match.
		/// </summary>
		public WebServiceInfo GetCalledWebServiceInfo(OperationContext yCtx, Boolean yReturnAnyIfNotFound)
		{
			Uri tmpUri = GetCalledUri(yCtx);
			WebServiceInfo tmpAny = null;
			WebServiceInfo tmpDefinite = null;
			WebServiceInfo tmpApprox = null;
			foreach (WebServiceInfo zWSI in WebServiceAnchor.GetWSIsToHost())
			{
				Uri zTest = zWSI.GetExpandedUrlUri();
				Boolean zIsREST = IsRESTUrl(zWSI);
				if (tmpAny == null) tmpAny = zWSI;
				if (IsEqualUrl(tmpUri, zTest, true, zIsREST) && (tmpDefinite == null)) tmpDefinite = zWSI;
				if (IsEqualUrl(tmpUri, zTest, false, zIsREST) && (tmpApprox == null)) tmpApprox = zWSI;
			}
			if (tmpDefinite != null) return tmpDefinite;
			if (tmpApprox != null) return tmpApprox;
			if (yReturnAnyIfNotFound) return tmpAny;
			return null;
		}

		/// <summary>
		/// Resolves the record for the current call so the anchor can judge credentials per
		/// address. Unmatched URLs fall back to the first hosted record, and with no
		/// OperationContext the record passed is null. A rejection is logged and returns false, and
		/// exceptions are logged and rethrown to WCF.
		/// </summary>
		protected virtual Boolean ValidateUserNamePasswordWebServiceTransport(String yUserName, String yPassword)
		{
			ExceptionListener tmpListener = new ExceptionListener("CheckUserIdentity");
			try
			{
				WebServiceInfo tmpWSI = null;
				if (OperationContext.Current != null)
				{
					tmpWSI = GetCalledWebServiceInfo(OperationContext.Current, true);
				}
				if (!WebServiceAnchor.ValidateUserNamePasswordWebServiceTransport(yUserName, yPassword, tmpWSI))
				{
					DebugLogE.WriteLine(_logChannel, @"Der Benutzer ""{0}"" konnte mit dem übergebenen Passwort nicht erfolgreich validiert werden!", new Object[] { yUserName });
					return false;
				}
				return true;
			}
			catch (Exception ex)
			{
				DebugLogE.WriteLine(_logChannel, "Fehler:\r\n{0}", new Object[] { new ExceptionInfo(ex) });
				throw;
			}
		}

		/// <summary>
		/// Stellt fest, ob die angegebenen URL auf einem Service aufgerufen wird.
		/// </summary>
		public Boolean IsUrlHosted(String yUrl)
		{
			// Keys are stored as upper-cased Uri.ToString output, so this lookup trims and
			// upper-cases the string. It must still match that form exactly, including the
			// trailing slash Uri.ToString adds to a bare host URL.
			return (_htexServiceHostHoldersByUrl.ContainsKey(yUrl.Trim().ToUpperInvariant()));
		}
		public Version GetWebServiceVersionForUrl(Uri yUrl)
		{
			// Keyed by the URI's ToString in upper case, with no trimming. This and the next
			// lookup see only URLs registered by the last rebuild.
			return _htexVersionByUrl[yUrl.ToString().ToUpperInvariant()];
		}
		public WebServiceInfo GetWebServiceInfoForUrl(Uri yUrl)
		{
			return _htexWSIsByUrl[yUrl.ToString().ToUpperInvariant()];
		}



		/// <summary>
		/// The key of each group is its first record, used by reference. A new record joins the
		/// first existing group whose key matches by IsEqualWSIExceptHost, otherwise it starts its
		/// own group.
		/// </summary>
		private HashtableEx<WebServiceInfo, List<WebServiceInfo>> GetGroupedWSIs(WebServiceInfo[] yWebServiceInfos)
		{
			// zuerst alle aktiven mit unterstütztem Protokoll rausfiltern
			WebServiceInfo[] tmpWebServiceInfosAktuellerRechner = FilterPassendeUrls(yWebServiceInfos);
			// Und danach alle identen Protokolle und Verzeichnisse/Files (nach Scheme, Port, Path und Query)
			HashtableEx<WebServiceInfo, List<WebServiceInfo>> tmpHt = new HashtableEx<WebServiceInfo, List<WebServiceInfo>>();	// Das Object-Reference wird nur als KV-Provider verwendet. DAher kein != geändert.
			foreach (WebServiceInfo zWSI in tmpWebServiceInfosAktuellerRechner)
			{
				List<WebServiceInfo> tmpWSIInProtokollListe = null;
				// Kommt dieser Schluessel in HashTable vor. Suche yWSI
				foreach (WebServiceInfo zWSI2 in tmpHt.Keys)
				{
					// Example: an http record on alpha port 80 path /svc, the same on beta, and an
					// https record on alpha path /svc give two groups. The first group holds both
					// http records.
					if (IsEqualWSIExceptHost(zWSI2, zWSI))
					{
						tmpWSIInProtokollListe = tmpHt[zWSI2];
						break;
					}
				}
				if (tmpWSIInProtokollListe == null)
				{
					tmpWSIInProtokollListe = new List<WebServiceInfo>();
					tmpHt[zWSI] = tmpWSIInProtokollListe;
				}
				tmpWSIInProtokollListe.Add(zWSI);
			}
			return tmpHt;
		}

		/// <summary>
		/// REST is recognised from the path alone: any path whose last four characters read "rest"
		/// in any case, such as /svc/Rest.
		/// </summary>
		private Boolean IsRESTUrl(WebServiceInfo yWSI)
		{
			Uri tmpUrl = yWSI.GetExpandedUrlUri();
			Boolean tmpIsREST = false;
			if (tmpUrl.AbsolutePath.ToLowerInvariant().EndsWith("rest"))
			{
				tmpIsREST = true;
			}
			return tmpIsREST;
		}

		/// <summary>
		/// Stores the types, then keeps the running hosts if they still cover the configuration
		/// exactly. Otherwise it tears all of them down and starts one host per group. Errors are
		/// collected and logged, not thrown, so after a failure the service runs with whichever
		/// hosts did open.
		/// </summary>
		public void HandleConfigChanged(Type yWebServiceImplementingType, Type yContractInterfaceType, Version yWebServiceVersion)
		{
			_implementingType = yWebServiceImplementingType;
			_contractType = yContractInterfaceType;
			_webServiceVersion = yWebServiceVersion;
			ExceptionListener tmpListener = new ExceptionListener("HandleConfigChanged");
			try
			{
				WebServiceInfo[] tmpWebServiceInfos = WebServiceAnchor.GetWSIsToHost();
				Boolean tmpBedarfNachPortVerdraengung = false;

				// Hier ein Test, ob die Aktuellen Listener alle vorhandenen Anforderungen weiterhin abbekommen...
				HashtableEx<WebServiceInfo, List<WebServiceInfo>> tmpHt = GetGroupedWSIs(tmpWebServiceInfos);
				// Wenn die meisten auf andere Rechnern gerichtet sind, müssen wir einfach mal untersuchen wie der Host heisst, auf den unser Service horcht!!!
				foreach (ServiceHostHolder zServiceHostHolderExistierend in _listeServiceHostHolders)
				{
					Uri tmpUrlReferenceAktuell = null;
					// Only the first base address is used. Multi-target holders have no single
					// host and return no addresses, so they are passed over here.
					Uri[] tmpAdressen = zServiceHostHolderExistierend.GetSingleHostBaseAddresses();
					for (Int32 i = 0; i < tmpAdressen.Length; i++)
					{
						tmpUrlReferenceAktuell = tmpAdressen[i];
						break;
					}
					if (tmpUrlReferenceAktuell != null)
					{
						String tmpUrlAktuell = tmpUrlReferenceAktuell.ToString();
						WebServiceInfo tmpWSIOfAktuell = null;
						List<WebServiceInfo> tmpRegisteredList = null;
						foreach (WebServiceInfo zWSI in tmpHt.Keys)
						{
							// Exact, case-sensitive match of the string forms; if several keys
							// match, the last one wins.
							if (zWSI.GetExpandedUrlUri().ToString() == tmpUrlAktuell)
							{
								tmpWSIOfAktuell = zWSI;
								tmpRegisteredList = tmpHt[zWSI];
							}
						}
						// Wurde dieser im yWSI nicht mehr entdeckt, muss der Service neu gestartet werden, da AllowAnonymousLogin fehlt!

						Boolean tmpWeiter = true;
						// A running host is kept only if its address is still a group key and its
						// anonymous setting equals the record's. A missing address or a changed
						// flag forces a full restart and ends the check.
						if ((tmpWSIOfAktuell != null) && (tmpRegisteredList != null))
						{
							if ((zServiceHostHolderExistierend.SingleServiceHost != null) &&
								(tmpWSIOfAktuell.AllowAnonymousLogin != zServiceHostHolderExistierend.SingleServiceHost.Credentials.WindowsAuthentication.AllowAnonymousLogons))
							{
								tmpWeiter = false;
							}
						}
						else
						{
							tmpWeiter = false;
						}
						if (tmpWeiter)
						{
							// This group is already served, so it is dropped from the set still
							// needing a host.
							tmpHt.Remove(tmpWSIOfAktuell);
						}
						else
						{
							tmpBedarfNachPortVerdraengung = true;
							break;
						}
					}
				}


				// Any group left over has no running host, which also forces a restart. Example:
				// one host on http /svc and a configuration that adds https /svc leaves the https
				// group, Count is 1, and every host is rebuilt.
				if (tmpHt.Count > 0)
				{
					tmpBedarfNachPortVerdraengung = true;
				}

				// All old hosts are closed before new ones open, so the same ports and paths are
				// free for the new listeners.
				if (tmpBedarfNachPortVerdraengung)
				{
					foreach (ServiceHostHolder zSH in _listeServiceHostHolders)
					{
						zSH.Dispose();
					}
					_listeServiceHostHolders.Clear();
					_htexServiceHostHoldersByUrl.Clear();
					_htexWSIsByUrl.Clear();
					_htexVersionByUrl.Clear();

					{
						tmpHt = GetGroupedWSIs(tmpWebServiceInfos);
						
						// + Nun müssen schon einmal alle doppelten Urls verworfen werden. Es bleibt nur eine Url.
						foreach (List<WebServiceInfo> zListeDerWSIs in tmpHt.Values)
						{
							// Keeps the first record of each set of exact duplicates, using exact
							// host-name comparison and no REST operation segment. Each group's sub
							// list then holds distinct URLs, while hosts that differ by name stay.
							List<WebServiceInfo> tmpRemovables = new List<WebServiceInfo>();
							foreach (WebServiceInfo zWSI in zListeDerWSIs)
							{
								Uri tmpAkkuUri = zWSI.GetExpandedUrlUri();
								Boolean tmpIstNochNichtVorhanden = true;
								foreach (WebServiceInfo zWSI2 in tmpRemovables)
								{
									Uri tmpVorhandeneUri = zWSI2.GetExpandedUrlUri();
									if (IsEqualUrl(tmpAkkuUri, tmpVorhandeneUri, true, false))
									{
										tmpIstNochNichtVorhanden = false;
										break;
									}
								}
								if (tmpIstNochNichtVorhanden)
								{
									tmpRemovables.Add(zWSI);
								}
							}
							zListeDerWSIs.Clear();
							zListeDerWSIs.AddRange(tmpRemovables);
						}


						// Qualifiziert die Urls der ServiceHosts...
						DetermineWsUris();

						foreach (WebServiceInfo zWSI in tmpHt.Keys)
						{
							List<WebServiceInfo> tmpListe = tmpHt[zWSI];
							// The group key becomes the host's main record and base address, and
							// the whole group becomes its endpoint candidates. A null result means
							// the start failed and was logged, and that group stays unhosted.
							ServiceHostHolder tmpNeueHolder = CreateAndStartServiceHost(yWebServiceImplementingType, yContractInterfaceType, zWSI, tmpListe.ToArray());
							if (tmpNeueHolder != null)
							{
								_listeServiceHostHolders.Add(tmpNeueHolder);
								// Registers the holder under the main URL and then under every sub
								// URL, all upper-cased, so the lookups above find it by any
								// configured address. The main record is also in the sub list and
								// is written again with the same values.
								String tmpKeyNeue = tmpNeueHolder.MainWSI.GetExpandedUrlUri().ToString().ToUpperInvariant();
								_htexServiceHostHoldersByUrl[tmpKeyNeue] = tmpNeueHolder;
								_htexWSIsByUrl[tmpKeyNeue] = tmpNeueHolder.MainWSI;
								_htexVersionByUrl[tmpKeyNeue] = yWebServiceVersion;
								foreach (WebServiceInfo zWSI2 in tmpNeueHolder.SubWSIs)
								{
									String tmpKeyNeue2 = zWSI2.GetExpandedUrlUri().ToString().ToUpperInvariant();
									_htexServiceHostHoldersByUrl[tmpKeyNeue2] = tmpNeueHolder;
									_htexWSIsByUrl[tmpKeyNeue2] = zWSI2;
									_htexVersionByUrl[tmpKeyNeue2] = yWebServiceVersion;
								}
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				tmpListener.AddExceptionInfo(new ExceptionInfo(ex));
			}
			if (tmpListener.HasCatchedExceptions)
			{
				DebugLogE.WriteLine(_logChannel, "Fehler:\r\n{0}", new Object[] { tmpListener });
			}
		}

		/// <summary>
		/// Unlike HandleConfigChanged it always rebuilds. It first tears everything down, then
		/// groups and deduplicates through DetermineWsUris, then finds an implementing type by
		/// probing targets, and finally starts one multi-target holder per group.
		/// </summary>
		public void HandleConfigChangedMultiTarget(Func<String[]> yMultiTargetGetter, Func<String, Object> yWSGetter, Type yContractInterfaceType, Version yWebServiceVersion)
		{
			// Reset here so the probe below decides the type afresh on every call.
			_implementingType = null;
			_contractType = yContractInterfaceType;
			_webServiceVersion = yWebServiceVersion;
			ExceptionListener tmpListener = new ExceptionListener("HandleConfigChanged");
			try
			{
				foreach (ServiceHostHolder zSH in _listeServiceHostHolders)
				{
					zSH.Dispose();
				}
				_listeServiceHostHolders.Clear();
				_htexServiceHostHoldersByUrl.Clear();
				_htexWSIsByUrl.Clear();
				_htexVersionByUrl.Clear();

				HashtableEx<WebServiceInfo, List<WebServiceInfo>> tmpHt = DetermineWsUris();
				if (_implementingType == null)
				{
					// Targets are tried in getter order until one yields an object. A disposable
					// probe object is disposed at once, since only its type is kept.
					String[] tmpTargetNames = yMultiTargetGetter.Invoke();
					foreach (String zTargetName in tmpTargetNames)
					{
						Object tmpObj = yWSGetter.Invoke(zTargetName);
						if (tmpObj != null) _implementingType = tmpObj.GetType();
						IDisposable tmpDisp = tmpObj as IDisposable;
						if (tmpDisp != null)
						{
							tmpDisp.Dispose();
						}
						if (_implementingType != null) break;
					}
				}
				foreach (WebServiceInfo zWSI in tmpHt.Keys)
				{
					List<WebServiceInfo> tmpListe = tmpHt[zWSI];
					// Each group gets one holder containing one host per target. Registration in
					// the tables follows the same rules as the single-type path.
					ServiceHostHolder tmpNeueHolder = CreateAndStartServiceHostMultiTarget(yMultiTargetGetter, yWSGetter, yContractInterfaceType, zWSI, tmpListe.ToArray());
					if (tmpNeueHolder != null)
					{
						_listeServiceHostHolders.Add(tmpNeueHolder);
						String tmpKeyNeue = tmpNeueHolder.MainWSI.GetExpandedUrlUri().ToString().ToUpperInvariant();
						_htexServiceHostHoldersByUrl[tmpKeyNeue] = tmpNeueHolder;
						_htexWSIsByUrl[tmpKeyNeue] = tmpNeueHolder.MainWSI;
						_htexVersionByUrl[tmpKeyNeue] = yWebServiceVersion;
						foreach (WebServiceInfo zWSI2 in tmpNeueHolder.SubWSIs)
						{
							String tmpKeyNeue2 = zWSI2.GetExpandedUrlUri().ToString().ToUpperInvariant();
							_htexServiceHostHoldersByUrl[tmpKeyNeue2] = tmpNeueHolder;
							_htexWSIsByUrl[tmpKeyNeue2] = zWSI2;
							_htexVersionByUrl[tmpKeyNeue2] = yWebServiceVersion;
						}
					}
				}
			}
			catch (Exception ex)
			{
				tmpListener.AddExceptionInfo(new ExceptionInfo(ex));
			}
			if (tmpListener.HasCatchedExceptions)
			{
				DebugLogE.WriteLine(_logChannel, "Fehler:\r\n{0}", new Object[] { tmpListener });
			}
		}

		/// <summary>
		/// Fetches the records again, groups them and removes exact duplicates within each group
		/// the same way HandleConfigChanged does. It returns the table keyed by the first record of
		/// each group.
		/// </summary>
		private HashtableEx<WebServiceInfo, List<WebServiceInfo>> DetermineWsUris()
		{
			WebServiceInfo[] tmpWebServiceInfos = WebServiceAnchor.GetWSIsToHost();
			HashtableEx<WebServiceInfo, List<WebServiceInfo>> tmpHt = GetGroupedWSIs(tmpWebServiceInfos);

			foreach (List<WebServiceInfo> zListeDerWSIs in tmpHt.Values)
			{
				List<WebServiceInfo> tmpRemovables = new List<WebServiceInfo>();
				foreach (WebServiceInfo zWSI in zListeDerWSIs)
				{
					Uri tmpAkkuUri = zWSI.GetExpandedUrlUri();
					Boolean tmpIstNochNichtVorhanden = true;
					foreach (WebServiceInfo zWSI2 in tmpRemovables)
					{
						Uri tmpVorhandeneUri = zWSI2.GetExpandedUrlUri();
						if (IsEqualUrl(tmpAkkuUri, tmpVorhandeneUri, true, false))
						{
							tmpIstNochNichtVorhanden = false;
							break;
						}
					}
					if (tmpIstNochNichtVorhanden)
					{
						tmpRemovables.Add(zWSI);
					}
				}
				zListeDerWSIs.Clear();
				zListeDerWSIs.AddRange(tmpRemovables);
			}

			return tmpHt;
		}

		/// <summary>
		/// Builds and opens one ServiceHost for a group. The holder is created first so a failure
		/// at any step can close what was built. The host then gets credentials, one endpoint per
		/// distinct URL and a metadata behavior before Open, and the method returns null on failure
		/// after logging.
		/// </summary>
		private ServiceHostHolder CreateAndStartServiceHost(Type yImplementingType, Type yContractInterfaceType, WebServiceInfo yMainWSI, WebServiceInfo[] yWSIs)
		{
			ExceptionListener tmpListener = new ExceptionListener("StartHost");
			ServiceHostHolder tmpSHH = new ServiceHostHolder(yMainWSI, yWSIs);
			ServiceHost tmpHost = null;
			List<Uri> tmpUris = new List<Uri>();
			Uri tmpHostUri = yMainWSI.GetExpandedUrlUri();
			DebugLogI.WriteLine(_logChannel, "Soll nun WebService (ImplementingType={0}, ContractType={1}) bereitstellen (MainUrl={2})...", new Object[] { yImplementingType.FullName, yContractInterfaceType.FullName, tmpHostUri.ToString() });
			try
			{
				// Möglicher, vom WebServiceImplementing vorgegebener Bindungsstil:
				WSHostPolicyAttribute tmpCDefault = null;
				// Policy precedence: the last WSHostPolicyAttribute on the contract, overridden by
				// the last one on the implementing type.
				WSHostPolicyAttribute[] tmpCDefaultCarr = yContractInterfaceType.GetCustomAttributes(typeof(WSHostPolicyAttribute), true) as WSHostPolicyAttribute[];
				if ((tmpCDefaultCarr != null) && (tmpCDefaultCarr.Length > 0))
				{
					foreach (WSHostPolicyAttribute zWSHP in tmpCDefaultCarr)
					{
						tmpCDefault = zWSHP;
					}
				}
				WSHostPolicyAttribute[] tmpCDefaultCarr2 = yImplementingType.GetCustomAttributes(typeof(WSHostPolicyAttribute), true) as WSHostPolicyAttribute[];
				if ((tmpCDefaultCarr2 != null) && (tmpCDefaultCarr2.Length > 0))
				{
					foreach (WSHostPolicyAttribute zWSHP in tmpCDefaultCarr2)
					{
						tmpCDefault = zWSHP;
					}
				}
				// With no attribute on either type a default instance is used. The policy only
				// shapes the SOAP bindings below.
				if (tmpCDefault == null) tmpCDefault = new WSHostPolicyAttribute();

				// Bringe den ServiceHost an den Start
				tmpHost = new ServiceHost(yImplementingType, tmpHostUri);	// Hier dieses Mal nur die innere Methode (das ImplementierungsObjekt )
				// Stored before any configuration so that disposing the holder on failure also
				// closes this host.
				tmpSHH.SingleServiceHost = tmpHost;

				Boolean tmpAllowAnonymousLogin = yMainWSI.AllowAnonymousLogin;
				// The main record's anonymous flag applies to every endpoint of this host, which
				// is why grouping keeps that flag apart.
				tmpHost.Credentials.WindowsAuthentication.AllowAnonymousLogons = tmpAllowAnonymousLogin;
				if (!tmpAllowAnonymousLogin)
				{
					DebugLogI.WriteLine(_logChannel, "CustomUserNamePasswordValidator wurde für URL {0} eingerichtet.", new Object[] { tmpHostUri.ToString() });
					tmpHost.Credentials.UserNameAuthentication.UserNamePasswordValidationMode = System.ServiceModel.Security.UserNamePasswordValidationMode.Custom;
					// Non-anonymous hosts route Basic credentials through the custom validator,
					// which ends in ValidateUserNamePasswordWebServiceTransport.
					tmpHost.Credentials.UserNameAuthentication.CustomUserNamePasswordValidator = new MyOwnMembershipProvider(this);
				}
				else
				{
					DebugLogI.WriteLine(_logChannel, "Für URL {0} wurde anonymer Zugriff eingerichtet.", new Object[] { tmpHostUri.ToString() });
				}

                // Taken from the last ServiceContractAttribute on the contract. A blank value
                // leaves each binding's default namespace in place.
                String tmpNamespace = "";
				foreach (Object zAttribut in yContractInterfaceType.GetCustomAttributes(true))
				{
					ServiceContractAttribute tmpSCA = zAttribut as ServiceContractAttribute;
					if (tmpSCA != null)
					{
						tmpNamespace = tmpSCA.Namespace;
					}
				}

				Uri tmpHttpsUri = null;
				Uri tmpHttpSOAPUri = null;
				// StrongWildcard makes WCF ignore the host name when it matches requests to
				// endpoints. One endpoint per scheme, port, path and query therefore answers for
				// every host name in the group.
				HostNameComparisonMode tmpHncm = HostNameComparisonMode.StrongWildcard;
				foreach (WebServiceInfo zWSI in yWSIs)
				{
                    Boolean zIsREST = IsRESTUrl(zWSI);
					Uri zUri = zWSI.GetExpandedUrlUri();
					Boolean zIstNeu = true;
					foreach (Uri zWSI2 in tmpUris)
					{
						// An endpoint already bound covers the other host names, so a URL equal to
						// it apart from the host is logged and not bound again. Example: http on
						// alpha port 80 /svc is bound, and http on beta port 80 /svc is skipped.
						if (IsEqualUrlExceptHost(zWSI2, zUri, false))
						{
							zIstNeu = false;
							break;
						}
					}
					if (zIstNeu)
					{
                        if (zIsREST)
                        {
                            if (zUri.Scheme.PELMETRAEqualsCI("http"))
                            {
                                // REST over http: no security when anonymous, otherwise Basic
                                // credentials over plain http through TransportCredentialOnly. The
                                // binding uses streamed transfer and the raised size limits.
                                WebHttpBinding tmpWHHB = new WebHttpBinding();
                                if (tmpAllowAnonymousLogin)
                                {
                                    tmpWHHB.Security.Mode = WebHttpSecurityMode.None;
                                }
                                else
                                {
                                    tmpWHHB.Security.Mode = WebHttpSecurityMode.TransportCredentialOnly;
                                    tmpWHHB.Security.Transport.ClientCredentialType = HttpClientCredentialType.Basic;
                                }
                                tmpWHHB.TransferMode = TransferMode.Streamed;
                                tmpWHHB.HostNameComparisonMode = tmpHncm;
                                if (!tmpNamespace.IsNullOrEmptyTrimmed())
                                {
                                    tmpWHHB.Namespace = tmpNamespace;
                                }

								SetConfigLimits(tmpWHHB);

	                            ServiceEndpoint tmpSE = tmpHost.AddServiceEndpoint(yContractInterfaceType, tmpWHHB, zUri);
                                // The subclass adds by-name reading of wrapped multi-parameter
                                // JSON bodies and the bodiless error reply. JSON is the default
                                // format in both directions, and the help page is on.
                                WebHttpBehavior tmpWHB = new WrappedJsonWebHttpBehavior();
                                tmpWHB.HelpEnabled = true;
                                tmpWHB.DefaultOutgoingRequestFormat = WebMessageFormat.Json;
                                tmpWHB.DefaultOutgoingResponseFormat = WebMessageFormat.Json;
                                tmpWHB.DefaultBodyStyle = WebMessageBodyStyle.Wrapped;
                                tmpWHB.FaultExceptionEnabled = true;
                                tmpSE.Behaviors.Add(tmpWHB);
                                DebugLogI.WriteLine(_logChannel, "Url {0}({1}) wird als REST-http gebunden.", new Object[] { zUri.ToString(), zUri.AbsolutePath });
                                tmpUris.Add(zUri);
                            }
                            else if (zUri.Scheme.PELMETRAEqualsCI("https"))
                            {
                                // REST over https always uses transport security. The credential
                                // type is None when anonymous and Basic otherwise.
                                WebHttpBinding tmpWHHB = new WebHttpBinding();
                                tmpWHHB.Security.Mode = WebHttpSecurityMode.Transport;
                                tmpWHHB.Security.Transport.ClientCredentialType = tmpAllowAnonymousLogin ? HttpClientCredentialType.None : HttpClientCredentialType.Basic;
                                tmpWHHB.TransferMode = TransferMode.Streamed;
                                tmpWHHB.HostNameComparisonMode = tmpHncm;

								SetConfigLimits(tmpWHHB);

								if (!tmpNamespace.IsNullOrEmptyTrimmed())
                                {
                                    tmpWHHB.Namespace = tmpNamespace;
                                }
                                ServiceEndpoint tmpSE = tmpHost.AddServiceEndpoint(yContractInterfaceType, tmpWHHB, zUri);
                                WebHttpBehavior tmpWHB = new WrappedJsonWebHttpBehavior();
                                tmpWHB.HelpEnabled = true;
                                tmpWHB.DefaultOutgoingRequestFormat = WebMessageFormat.Json;
                                tmpWHB.DefaultOutgoingResponseFormat = WebMessageFormat.Json;
                                tmpWHB.DefaultBodyStyle = WebMessageBodyStyle.Wrapped;
                                tmpWHB.FaultExceptionEnabled = true;
                                tmpSE.Behaviors.Add(tmpWHB);
                                DebugLogI.WriteLine(_logChannel, "Url {0}({1}) wird als REST-https gebunden.", new Object[] { zUri.ToString(), zUri.AbsolutePath });
                                tmpUris.Add(zUri);
                            }
                        }
                        else
                        {
                            if (zUri.Scheme.PELMETRAEqualsCI("http"))
                            {
                                // SOAP over http takes its message encoding, text encoding and
                                // transfer mode from the chosen policy attribute. Security follows
                                // the same anonymous rule as REST over http.
                                BasicHttpBinding tmpBHB = new BasicHttpBinding();
                                if (tmpAllowAnonymousLogin)
                                {
                                    tmpBHB.Security.Mode = BasicHttpSecurityMode.None;
                                }
                                else
                                {

                                    tmpBHB.Security.Mode = BasicHttpSecurityMode.TransportCredentialOnly;
                                    tmpBHB.Security.Transport.ClientCredentialType = HttpClientCredentialType.Basic;
                                }
                                tmpBHB.MessageEncoding = tmpCDefault.MessageEncoding;
                                tmpBHB.TextEncoding = tmpCDefault.TextEncoding;
                                tmpBHB.TransferMode = tmpCDefault.XferMode;
                                tmpBHB.HostNameComparisonMode = tmpHncm;
                                if (!tmpNamespace.IsNullOrEmptyTrimmed())
                                {
                                    tmpBHB.Namespace = tmpNamespace;
                                }
                                tmpHost.AddServiceEndpoint(yContractInterfaceType, tmpBHB, zUri);
                                // The first SOAP http URL is remembered so metadata can be
                                // published over http when there is no https endpoint.
                                if (tmpHttpSOAPUri == null) tmpHttpSOAPUri = zUri;
                                DebugLogI.WriteLine(_logChannel, "Url {0}({1}) wird als XML-SOAP-http gebunden.", new Object[] { zUri.ToString(), zUri.AbsolutePath });
                                tmpUris.Add(zUri);
                            }
                            else if (zUri.Scheme.PELMETRAEqualsCI("https"))
                            {
                                // SOAP over https always uses transport security, and the
                                // credential type follows the anonymous flag.
                                BasicHttpBinding tmpBHB = new BasicHttpBinding();
                                tmpBHB.Security.Mode = BasicHttpSecurityMode.Transport;
                                tmpBHB.Security.Transport.ClientCredentialType = tmpAllowAnonymousLogin ? HttpClientCredentialType.None : HttpClientCredentialType.Basic;
                                tmpBHB.MessageEncoding = tmpCDefault.MessageEncoding;
                                tmpBHB.TextEncoding = tmpCDefault.TextEncoding;
                                tmpBHB.TransferMode = tmpCDefault.XferMode;
                                tmpBHB.HostNameComparisonMode = tmpHncm;
                                if (!tmpNamespace.IsNullOrEmptyTrimmed())
                                {
                                    tmpBHB.Namespace = tmpNamespace;
                                }
                                tmpHost.AddServiceEndpoint(yContractInterfaceType, tmpBHB, zUri);
                                // The first SOAP https URL makes metadata go over https.
                                if (tmpHttpsUri == null) tmpHttpsUri = zUri;
                                DebugLogI.WriteLine(_logChannel, "Url {0}({1}) wird als XML-SOAP-https gebunden.", new Object[] { zUri.ToString(), zUri.AbsolutePath });
                                tmpUris.Add(zUri);
                            }
                        }
                    }
					else
					{
						DebugLogI.WriteLine(_logChannel, "WSI {0} wird nicht bereitgestellt, um doppelte Registrierung zu verhindern.", new Object[] { zWSI.GetDebugString() });
					}
				}


				// Metadata GET is published at the main URL, over https when any SOAP endpoint
				// uses https, otherwise over http. A host with only REST endpoints gets no
				// metadata behavior.
				ServiceMetadataBehavior tmpSMB = null;
				WsdlExporter tmpWsdlExporter = new WsdlExporter();
				if (tmpHttpsUri != null)
				{
					tmpSMB = new ServiceMetadataBehavior();
					tmpSMB.HttpsGetEnabled = true;
					tmpSMB.HttpsGetUrl = tmpHostUri;
					tmpSMB.MetadataExporter = tmpWsdlExporter;
				}
				else if (tmpHttpSOAPUri != null)
				{
					tmpSMB = new ServiceMetadataBehavior();
					tmpSMB.HttpGetEnabled = true;
					tmpSMB.HttpGetUrl = tmpHostUri;
					tmpSMB.MetadataExporter = tmpWsdlExporter;
				}
				if (tmpSMB != null)
				{
					Object tmpXSDExporter;
					System.Runtime.Serialization.XsdDataContractExporter tmpXsdExporter;
					// Registers a data contract exporter over the WSDL exporter's schema set in
					// its State, so data contract types are exported into the same schemas as the
					// WSDL.
					if (!(tmpWsdlExporter.State.TryGetValue(typeof(System.Runtime.Serialization.XsdDataContractExporter), out tmpXSDExporter)))
					{
						tmpXsdExporter = new System.Runtime.Serialization.XsdDataContractExporter(tmpWsdlExporter.GeneratedXmlSchemas);
					}
					else
					{
						tmpXsdExporter = (System.Runtime.Serialization.XsdDataContractExporter)tmpXSDExporter;
					}
					tmpWsdlExporter.State.Add(typeof(System.Runtime.Serialization.XsdDataContractExporter), tmpXsdExporter);

					tmpHost.Description.Behaviors.Add(tmpSMB);
				}
				// The saved ambient transaction may be null. Restoring it then clears whatever
				// Open left on the thread.
				System.Transactions.Transaction tmpAmbient = System.Transactions.Transaction.Current;
				tmpHost.Open();
				// Monos WCF lässt beim Öffnen einen TransactionScope auf dem Thread stehen, dem sonst jede weitere SQL-Verbindung des Threads beiträte.
				System.Transactions.Transaction.Current = tmpAmbient;
				DebugLogI.WriteLine(_logChannel, "ServiceHost erfolgreich geöffnet.");
			}
			catch (Exception ex)
			{
				// Disposing the holder closes the partly built host. Errors in that cleanup are
				// ignored, and the method returns null.
				tmpListener.AddExceptionInfo(new ExceptionInfo(ex));
				// Bereits nicht erfolgreich gestartete ServiceHosts wieder schließen
				try
				{
					tmpSHH.Dispose();
					tmpSHH = null;
				}
				catch { /* Ignore*/}
			}
			// The log entry lists the main URL and the URLs bound before the failure.
			if (tmpListener.HasCatchedExceptions)
			{
				DebugLogE.WriteLine(_logChannel, "Fehler bei URL {0}{{{1}}}:\r\n{2}", new Object[] { tmpHostUri, CommaSeparated.GetList(tmpUris), tmpListener });
			}
			return tmpSHH;
		}

	    /// <summary>
	    /// Raises the received-message limit to 10 * 1024 * 1024 = 10,485,760 bytes and the buffer
	    /// to 85 * 1000 = 85,000 bytes. Callers set Streamed transfer first, a mode in which WCF
	    /// lets the buffer size stay below the message size.
	    /// </summary>
	    private void SetConfigLimits(WebHttpBinding webHttpBinding)
	    {
			webHttpBinding.MaxReceivedMessageSize = 10 * 1024 * 1024;
			webHttpBinding.MaxBufferSize = 85 * 1000;
	    }

		private Uri ExpandUriWithTargetName(Uri yUri, String yTargetName)
		{
			// A blank target leaves the URI unchanged, so such a target shares the plain group
			// URLs.
			if (yTargetName.IsNullOrEmptyTrimmed()) return yUri;
			String tmpUrl = yUri.ToString();
			while (tmpUrl.EndsWith("/")) tmpUrl = tmpUrl.PELMETRALeft(tmpUrl.Length - 1);
			// Trailing slashes were stripped first, so path /svc/ with target A becomes /svc/A and
			// never /svc//A.
			tmpUrl = tmpUrl + "/" + yTargetName;
			return new Uri(tmpUrl);
		}

		/// <summary>
		/// For each target name it obtains an instance and opens a separate ServiceHost around it
		/// at the main URL extended by that name. Every group URL is extended the same way, and all
		/// hosts go into one holder. An exception at any target stops the loop, closes the hosts
		/// already opened for earlier targets and returns null.
		/// </summary>
		private ServiceHostHolder CreateAndStartServiceHostMultiTarget(Func<String[]> yMultiTargetGetter, Func<String, Object> yWSGetter, Type yContractInterfaceType, WebServiceInfo yMainWSI, WebServiceInfo[] yWSIs)
		{
			ExceptionListener tmpListener = new ExceptionListener("StartHost");
			ServiceHostHolder tmpSHH = new ServiceHostHolder(yMainWSI, yWSIs);
			List<Uri> tmpUris = new List<Uri>();
			Uri tmpHostUri = yMainWSI.GetExpandedUrlUri();
			DebugLogI.WriteLine(_logChannel, "Soll nun MultiTarget-WebService-Instanz ( ContractType={0}) bereitstellen (MainUrl={1})...", new Object[] { yContractInterfaceType.FullName, tmpHostUri.ToString() });
			try
			{
				String[] tmpTargetNames = yMultiTargetGetter.Invoke();
				foreach (String zTargetName in tmpTargetNames)
				{
					// The getter is called again here, once per target for each group. A null
					// object means that target is not hosted.
					Object tmpObj = yWSGetter.Invoke(zTargetName);
					if (tmpObj == null) continue;
					Uri tmpHostUriz = ExpandUriWithTargetName(tmpHostUri, zTargetName);
					// This constructor hosts the given object as a singleton. WCF requires its
					// service type to use InstanceContextMode.Single, or Open fails.
					ServiceHost tmpHost = new ServiceHost(tmpObj, tmpHostUriz);
					DebugLogI.WriteLine(_logChannel, String.Format("Stelle Multitarget WebService bereit, Target={0}, Target-URI={1}...", zTargetName, tmpHostUriz));
					// Möglicher, vom WebServiceImplementing vorgegebener Bindungsstil:
					WSHostPolicyAttribute tmpCDefault = null;
					WSHostPolicyAttribute[] tmpCDefaultCarr = yContractInterfaceType.GetCustomAttributes(typeof(WSHostPolicyAttribute), true) as WSHostPolicyAttribute[];
					if ((tmpCDefaultCarr != null) && (tmpCDefaultCarr.Length > 0))
					{
						foreach (WSHostPolicyAttribute zWSHP in tmpCDefaultCarr)
						{
							tmpCDefault = zWSHP;
						}
					}
					WSHostPolicyAttribute[] tmpCDefaultCarr2 = tmpObj.GetType().GetCustomAttributes(typeof(WSHostPolicyAttribute), true) as WSHostPolicyAttribute[];
					if ((tmpCDefaultCarr2 != null) && (tmpCDefaultCarr2.Length > 0))
					{
						foreach (WSHostPolicyAttribute zWSHP in tmpCDefaultCarr2)
						{
							tmpCDefault = zWSHP;
						}
					}
					if (tmpCDefault == null) tmpCDefault = new WSHostPolicyAttribute();

					// Bringe den ServiceHost an den Start
					tmpSHH.MultiServiceHosts.Add(tmpHost);
					// The host was added to the holder just above, before any configuration, so
					// failure cleanup also closes it. The anonymous rule follows the main record
					// as in the single-type path.
					Boolean tmpAllowAnonymousLogin = yMainWSI.AllowAnonymousLogin;
					tmpHost.Credentials.WindowsAuthentication.AllowAnonymousLogons = tmpAllowAnonymousLogin;
					if (!tmpAllowAnonymousLogin)
					{
						DebugLogI.WriteLine(_logChannel, "CustomUserNamePasswordValidator wurde für URL {0} eingerichtet.", new Object[] { tmpHostUriz.ToString() });
						tmpHost.Credentials.UserNameAuthentication.UserNamePasswordValidationMode = System.ServiceModel.Security.UserNamePasswordValidationMode.Custom;
						tmpHost.Credentials.UserNameAuthentication.CustomUserNamePasswordValidator = new MyOwnMembershipProvider(this);
					}
					else
					{
						DebugLogI.WriteLine(_logChannel, "Für URL {0} wurde anonymer Zugriff eingerichtet.", new Object[] { tmpHostUriz.ToString() });
					}

					String tmpNamespace = "";
					foreach (Object zAttribut in yContractInterfaceType.GetCustomAttributes(true))
					{
						ServiceContractAttribute tmpSCA = zAttribut as ServiceContractAttribute;
						if (tmpSCA != null)
						{
							tmpNamespace = tmpSCA.Namespace;
						}
					}

					Uri tmpHttpsUri = null;
					Uri tmpHttpSOAPUri = null;
					HostNameComparisonMode tmpHncm = HostNameComparisonMode.StrongWildcard;
					foreach (WebServiceInfo zWSI in yWSIs)
					{
                        Boolean zIsREST = IsRESTUrl(zWSI);
                        // Endpoint URLs carry the same target suffix. The duplicate check against
                        // tmpUris, which is shared across targets, therefore only collapses URLs
                        // with the same target name.
                        Uri zUri = ExpandUriWithTargetName(zWSI.GetExpandedUrlUri(), zTargetName);
						Boolean zIstNeu = true;
						foreach (Uri zWSI2 in tmpUris)
						{
							if (IsEqualUrlExceptHost(zWSI2, zUri, false))
							{
								zIstNeu = false;
								break;
							}
						}
						if (zIstNeu)
						{
                            if (zIsREST)
                            {
                                if (zUri.Scheme.PELMETRAEqualsCI("http"))
                                {
                                    WebHttpBinding tmpWHHB = new WebHttpBinding();
                                    if (tmpAllowAnonymousLogin)
                                    {
                                        tmpWHHB.Security.Mode = WebHttpSecurityMode.None;
                                    }
                                    else
                                    {
                                        tmpWHHB.Security.Mode = WebHttpSecurityMode.TransportCredentialOnly;
                                        tmpWHHB.Security.Transport.ClientCredentialType = HttpClientCredentialType.Basic;
                                    }
                                    tmpWHHB.TransferMode = System.ServiceModel.TransferMode.Streamed;
                                    tmpWHHB.HostNameComparisonMode = tmpHncm;
                                    if (!tmpNamespace.IsNullOrEmptyTrimmed())
                                    {
                                        tmpWHHB.Namespace = tmpNamespace;
                                    }
                                    ServiceEndpoint tmpSE = tmpHost.AddServiceEndpoint(yContractInterfaceType, tmpWHHB, zUri);
                                    WebHttpBehavior tmpWHB = new WrappedJsonWebHttpBehavior();
                                    tmpWHB.HelpEnabled = true;
                                    tmpWHB.DefaultOutgoingRequestFormat = WebMessageFormat.Json;
                                    tmpWHB.DefaultOutgoingResponseFormat = WebMessageFormat.Json;
                                    tmpWHB.DefaultBodyStyle = WebMessageBodyStyle.Wrapped;
                                    tmpWHB.FaultExceptionEnabled = true;
                                    tmpSE.Behaviors.Add(tmpWHB);
                                    DebugLogI.WriteLine(_logChannel, "Url {0}({1}) wird als REST-http gebunden.", new Object[] { zUri.ToString(), zUri.AbsolutePath });
                                    tmpUris.Add(zUri);
                                }
                                else if (zUri.Scheme.PELMETRAEqualsCI("https"))
                                {
                                    WebHttpBinding tmpWHHB = new WebHttpBinding();
                                    tmpWHHB.Security.Mode = WebHttpSecurityMode.Transport;
                                    tmpWHHB.Security.Transport.ClientCredentialType = tmpAllowAnonymousLogin ? HttpClientCredentialType.None : HttpClientCredentialType.Basic;
                                    tmpWHHB.TransferMode = System.ServiceModel.TransferMode.Streamed;
                                    tmpWHHB.HostNameComparisonMode = tmpHncm;
                                    if (!tmpNamespace.IsNullOrEmptyTrimmed())
                                    {
                                        tmpWHHB.Namespace = tmpNamespace;
                                    }
                                    ServiceEndpoint tmpSE = tmpHost.AddServiceEndpoint(yContractInterfaceType, tmpWHHB, zUri);
                                    WebHttpBehavior tmpWHB = new WrappedJsonWebHttpBehavior();
                                    tmpWHB.HelpEnabled = true;
                                    tmpWHB.DefaultOutgoingRequestFormat = WebMessageFormat.Json;
                                    tmpWHB.DefaultOutgoingResponseFormat = WebMessageFormat.Json;
                                    tmpWHB.DefaultBodyStyle = WebMessageBodyStyle.Wrapped;
                                    tmpWHB.FaultExceptionEnabled = true;
                                    tmpSE.Behaviors.Add(tmpWHB);
                                    DebugLogI.WriteLine(_logChannel, "Url {0}({1}) wird als REST-https gebunden.", new Object[] { zUri.ToString(), zUri.AbsolutePath });
                                    tmpUris.Add(zUri);
                                }
                            }
							else
                            {
                                if (zUri.Scheme.PELMETRAEqualsCI("http"))
                                {
                                    BasicHttpBinding tmpBHB = new BasicHttpBinding();
                                    if (tmpAllowAnonymousLogin)
                                    {
                                        tmpBHB.Security.Mode = BasicHttpSecurityMode.None;
                                    }
                                    else
                                    {
                                        tmpBHB.Security.Mode = BasicHttpSecurityMode.TransportCredentialOnly;
                                        tmpBHB.Security.Transport.ClientCredentialType = HttpClientCredentialType.Basic;
                                    }
                                    tmpBHB.MessageEncoding = tmpCDefault.MessageEncoding;
                                    tmpBHB.TextEncoding = tmpCDefault.TextEncoding;
                                    tmpBHB.TransferMode = tmpCDefault.XferMode;
                                    tmpBHB.HostNameComparisonMode = tmpHncm;
                                    if (!tmpNamespace.IsNullOrEmptyTrimmed())
                                    {
                                        tmpBHB.Namespace = tmpNamespace;
                                    }
                                    tmpHost.AddServiceEndpoint(yContractInterfaceType, tmpBHB, zUri);
                                    if (tmpHttpSOAPUri == null) tmpHttpSOAPUri = zUri;
                                    DebugLogI.WriteLine(_logChannel, "Url {0}({1}) wird als XML-SOAP-http gebunden.", new Object[] { zUri.ToString(), zUri.AbsolutePath });
                                    tmpUris.Add(zUri);
                                }
                                else if (zUri.Scheme.PELMETRAEqualsCI("https"))
                                {
                                    BasicHttpBinding tmpBHB = new BasicHttpBinding();
                                    tmpBHB.Security.Mode = BasicHttpSecurityMode.Transport;
                                    tmpBHB.Security.Transport.ClientCredentialType = tmpAllowAnonymousLogin ? HttpClientCredentialType.None : HttpClientCredentialType.Basic;
                                    tmpBHB.MessageEncoding = tmpCDefault.MessageEncoding;
                                    tmpBHB.TextEncoding = tmpCDefault.TextEncoding;
                                    tmpBHB.TransferMode = tmpCDefault.XferMode;
                                    tmpBHB.HostNameComparisonMode = tmpHncm;
                                    if (!tmpNamespace.IsNullOrEmptyTrimmed())
                                    {
                                        tmpBHB.Namespace = tmpNamespace;
                                    }
                                    tmpHost.AddServiceEndpoint(yContractInterfaceType, tmpBHB, zUri);
                                    if (tmpHttpsUri == null) tmpHttpsUri = zUri;
                                    DebugLogI.WriteLine(_logChannel, "Url {0}({1}) wird als XML-SOAP-https gebunden.", new Object[] { zUri.ToString(), zUri.AbsolutePath });
                                    tmpUris.Add(zUri);
                                }
                            }
						}
						else
						{
							DebugLogI.WriteLine(_logChannel, "WSI {0}, Target {1} wird nicht bereitgestellt, um doppelte Registrierung zu verhindern.", new Object[] { zWSI.GetDebugString(), zTargetName });
						}
					}


					// Metadata for each target is published at that target's extended main URL,
					// with the same https-over-http preference.
					ServiceMetadataBehavior tmpSMB = null;
					WsdlExporter tmpWsdlExporter = new WsdlExporter();
					if (tmpHttpsUri != null)
					{
						tmpSMB = new ServiceMetadataBehavior();
						tmpSMB.HttpsGetEnabled = true;
						tmpSMB.HttpsGetUrl = tmpHostUriz;
						tmpSMB.MetadataExporter = tmpWsdlExporter;
					}
					else if (tmpHttpSOAPUri != null)
					{
						tmpSMB = new ServiceMetadataBehavior();
						tmpSMB.HttpGetEnabled = true;
						tmpSMB.HttpGetUrl = tmpHostUriz;
						tmpSMB.MetadataExporter = tmpWsdlExporter;
					}
					if (tmpSMB != null)
					{
						Object tmpXSDExporter;
						System.Runtime.Serialization.XsdDataContractExporter tmpXsdExporter;
						if (!(tmpWsdlExporter.State.TryGetValue(typeof(System.Runtime.Serialization.XsdDataContractExporter), out tmpXSDExporter)))
						{
							tmpXsdExporter = new System.Runtime.Serialization.XsdDataContractExporter(tmpWsdlExporter.GeneratedXmlSchemas);
						}
						else
						{
							tmpXsdExporter = (System.Runtime.Serialization.XsdDataContractExporter)tmpXSDExporter;
						}
						tmpWsdlExporter.State.Add(typeof(System.Runtime.Serialization.XsdDataContractExporter), tmpXsdExporter);

						tmpHost.Description.Behaviors.Add(tmpSMB);
					}
					System.Transactions.Transaction tmpAmbient = System.Transactions.Transaction.Current;
					tmpHost.Open();
					// Monos WCF lässt beim Öffnen einen TransactionScope auf dem Thread stehen, dem sonst jede weitere SQL-Verbindung des Threads beiträte.
					System.Transactions.Transaction.Current = tmpAmbient;
					DebugLogI.WriteLine(_logChannel, "ServiceHost erfolgreich geöffnet.");
				}
			}
			catch (Exception ex)
			{
				tmpListener.AddExceptionInfo(new ExceptionInfo(ex));
				// Bereits nicht erfolgreich gestartete ServiceHosts wieder schließen
				try
				{
					tmpSHH.Dispose();
					tmpSHH = null;
				}
				catch { /* Ignore*/}
			}
			if (tmpListener.HasCatchedExceptions)
			{
				DebugLogE.WriteLine(_logChannel, "Fehler bei URL {0}{{{1}}}:\r\n{2}", new Object[] { tmpHostUri, CommaSeparated.GetList(tmpUris), tmpListener });
			}
			return tmpSHH;
		}

		/// <summary>
		/// Exports the contract as WSDL and XSD files through the sink, naming them after
		/// yWsdlFileName and rewriting cross-file references to those names. It returns true on
		/// success. On any exception it records the error in yListener and returns false, possibly
		/// after some files were written.
		/// </summary>
		protected Boolean ExportWSDL(Type yContractInterfaceType, CALNETEC.AdminClient.Remoting.IAdminClientFileSink yFileSink, String yWsdlFileName, ExceptionListener yListener)
		{
			Boolean tmpAnsw = false;
			WsdlExporter myWsdlExporter = new WsdlExporter();
			try
			{
				Type tmpContractType = yContractInterfaceType;
				// Builds the contract description from the interface's WCF attributes and exports
				// it into the exporter's documents and schema set.
				ContractDescription tmpContrDesc = ContractDescription.GetContract(tmpContractType);
				myWsdlExporter.ExportContract(tmpContrDesc);
				// Only the first WsdlDescriptionAttribute declared directly on the contract
				// (inherit false) may add to the export.
				foreach (Object zAttribut in tmpContractType.GetCustomAttributes(typeof(CALNETEC.Common.WCF.WsdlDescriptionAttribute), false))
				{
					if (zAttribut is CALNETEC.Common.WCF.WsdlDescriptionAttribute)
					{
						((CALNETEC.Common.WCF.WsdlDescriptionAttribute)zAttribut).ExportContract(myWsdlExporter, tmpContrDesc);
						break;
					}
				}

				// The extension is dropped: "Service.wsdl" gives the base name "Service".
				String tmpWsdlFileNameWithoutExtension = System.IO.Path.GetFileNameWithoutExtension(yWsdlFileName);

				// Namenskonventionen: Das erste Schema bekommt den Dateinamen direkt,
				// alle weiteren werden nummeriert, wobei die Zahl am Ende anzuhängen ist.
				HashtableEx<String, String> tmpHtxZuStringNSxloc = new HashtableEx<string, string>();
				HashtableEx<String, String> tmpHtxZuStringNSwsdloc = new HashtableEx<string, string>();
				HashtableEx<Object, String> tmpHtxZuStringFilename = new HashtableEx<Object, String>();

				Int32 zCounter =  0;
				// The schema for the XML Schema namespace itself gets no file. The others are
				// numbered in enumeration order as Service.xsd, Service_1.xsd, Service_2.xsd, and
				// the counter advances only for named schemas.
				foreach (System.Xml.Schema.XmlSchema zXsdSchema in myWsdlExporter.GeneratedXmlSchemas.Schemas())
				{
					if (zXsdSchema.TargetNamespace != "http://www.w3.org/2001/XMLSchema")
					{
						String tmpFileName;
						if (zCounter > 0)
						{
							tmpFileName = String.Format("{0}_{1}.xsd", tmpWsdlFileNameWithoutExtension, zCounter);
						}
						else
						{
							tmpFileName = String.Format("{0}.xsd", tmpWsdlFileNameWithoutExtension);
						}
						// If two schemas share a target namespace, the later file name wins in the
						// namespace map.
						tmpHtxZuStringNSxloc[zXsdSchema.TargetNamespace] = tmpFileName;
						tmpHtxZuStringFilename[zXsdSchema] = tmpFileName;
						zCounter++;
					}
				}


				// Substitution der SchemaLocation-Attribute der import-Statements
				// aller Schemazeile, die einen Import ausweisen, so, dass diese auf das
				// neue HauptSchema zeigen...
				foreach (System.Xml.Schema.XmlSchema zXsdSchema in myWsdlExporter.GeneratedXmlSchemas.Schemas())
				{
					// Each import statement is pointed at the local file of the imported
					// namespace. Imports of namespaces without a file keep their location.
					foreach (System.Xml.Schema.XmlSchemaObject zXmlSchemaObject in zXsdSchema.Includes)
					{
						System.Xml.Schema.XmlSchemaImport tmpXmlSchemaImport = zXmlSchemaObject as System.Xml.Schema.XmlSchemaImport;
						if (tmpXmlSchemaImport != null)
						{
							String tmpTargetFilename = tmpHtxZuStringNSxloc[tmpXmlSchemaImport.Namespace];
							if (!tmpTargetFilename.IsNullOrEmptyTrimmed())
							{
								tmpXmlSchemaImport.SchemaLocation = tmpTargetFilename;
							}
						}
					}
				}


				Int32 xCounter = 0;
				// WSDL documents are numbered the same way: Service.wsdl, Service_1.wsdl, and so
				// on.
				foreach (System.Web.Services.Description.ServiceDescription zServiceDescr in myWsdlExporter.GeneratedWsdlDocuments)
				{
					String tmpFileName;
					if (xCounter > 0)
					{
						tmpFileName = String.Format("{0}_{1}.wsdl", tmpWsdlFileNameWithoutExtension, xCounter);
					}
					else
					{
						tmpFileName = String.Format("{0}.wsdl", tmpWsdlFileNameWithoutExtension);
					}
					tmpHtxZuStringNSwsdloc[zServiceDescr.TargetNamespace] = tmpFileName;
					tmpHtxZuStringFilename[zServiceDescr] = tmpFileName;
					xCounter++;
				}



				foreach (System.Web.Services.Description.ServiceDescription zServiceDescr in myWsdlExporter.GeneratedWsdlDocuments)
				{
					// Im ServiceDescription ist ein Imports-collection-Objekt --> ersetzt durch Datei des entsprechenden Namespace
					foreach (System.Web.Services.Description.Import zSDImport in zServiceDescr.Imports)
					{
						// A WSDL import is redirected to the file written for its namespace;
						// unknown namespaces keep their location.
						String tmpTargetFilename = tmpHtxZuStringNSwsdloc[zSDImport.Namespace];
						if (!tmpTargetFilename.IsNullOrEmptyTrimmed())
						{
							zSDImport.Location = tmpTargetFilename;					// --> ersetzt durch Datei des entsprechenden Namespace
						}
					}
					// Im ServiceDescription ist ein Types-Schemas-Objekt --> gesetzt auf Datei des entsprechenden Namespace (XSD-file)
					foreach (System.Xml.Schema.XmlSchema zXmlSchema in zServiceDescr.Types.Schemas)
					{
						// Schemas embedded in a document's types section get their file name as
						// SourceUri, and their imports get local schema file names.
						String tmpTargetFilename = tmpHtxZuStringNSxloc[zXmlSchema.TargetNamespace];
						if (!tmpTargetFilename.IsNullOrEmptyTrimmed())
						{
							zXmlSchema.SourceUri = tmpTargetFilename;
						}
						foreach (System.Xml.Schema.XmlSchemaObject zXmlSchemaObject in zXmlSchema.Includes)
						{
							System.Xml.Schema.XmlSchemaImport tmpXmlSchemaImport = zXmlSchemaObject as System.Xml.Schema.XmlSchemaImport;
							if (tmpXmlSchemaImport != null)
							{
								String tmpTargetFilenameImp = tmpHtxZuStringNSxloc[tmpXmlSchemaImport.Namespace];
								if (!tmpTargetFilenameImp.IsNullOrEmptyTrimmed())
								{
									tmpXmlSchemaImport.SchemaLocation = tmpTargetFilenameImp;
								}
							}
						}
					}
				}

				// Das aktuelle ServiceDescriptions-Object speichern...
				foreach (System.Web.Services.Description.ServiceDescription zServiceDescr in myWsdlExporter.GeneratedWsdlDocuments)
				{
					// Each document is written as indented UTF-8 XML into a stream from the sink,
					// but only when its looked-up file name is not blank.
					String tmpFileName = tmpHtxZuStringFilename[zServiceDescr];
					if (!tmpFileName.IsNullOrEmptyTrimmed())
					{
						using (System.IO.Stream tmpStrm = yFileSink.CreateFile(tmpFileName))
						{
							using (System.Xml.XmlTextWriter tmpWriter = new System.Xml.XmlTextWriter(tmpStrm, System.Text.Encoding.UTF8))
							{
								tmpWriter.Formatting = System.Xml.Formatting.Indented;
								zServiceDescr.Write(tmpWriter);
							}
						}
					}
				}

				// Schemas are written the same way after the documents, again only those with a
				// file name.
				foreach (System.Xml.Schema.XmlSchema zXmlSchema in myWsdlExporter.GeneratedXmlSchemas.Schemas())
				{
					String tmpFileName = tmpHtxZuStringFilename[zXmlSchema];
					if (!tmpFileName.IsNullOrEmptyTrimmed())
					{
						using (System.IO.Stream tmpStrm = yFileSink.CreateFile(tmpFileName))
						{
							using (System.Xml.XmlTextWriter tmpWriter = new System.Xml.XmlTextWriter(tmpStrm, System.Text.Encoding.UTF8))
							{
								tmpWriter.Formatting = System.Xml.Formatting.Indented;
								zXmlSchema.Write(tmpWriter);
							}
						}
					}
				}

				// Reached only after every file was written without an exception.
				tmpAnsw = true;
			}
			catch (Exception ex)
			{
				// Errors go to the caller's listener and are not rethrown.
				yListener.AddExceptionInfo(new ExceptionInfo(ex));
			}
			return tmpAnsw;
		}



		#region Custom-Functionality


		/// <summary>
		/// Bridges WCF's user name check to the host. WCF calls Validate with the Basic
		/// credentials, and throwing SecurityTokenException rejects the request.
		/// </summary>
		private class MyOwnMembershipProvider : UserNamePasswordValidator
		{
			private WebServiceHostBase _parent = null;
			public MyOwnMembershipProvider(WebServiceHostBase yParent)
			{
				_parent = yParent;
			}
			public override void Validate(String yUserName, String yPassword)
			{
				// Delegates to the virtual validation method, so a subclass can change the rule
				// for every host this object starts.
				if (!_parent.ValidateUserNamePasswordWebServiceTransport(yUserName, yPassword))
				{
					throw new System.IdentityModel.Tokens.SecurityTokenException("Der Benutzer ist unbekannt oder das Passwort ist nicht korrekt!");
				}
				DebugLogI.WriteLine(_logChannel, "Zugriff für Benutzer {0} wurde erlaubt!", new object[] { yUserName });
			}
		}

		/// <summary>
		/// WebHttpBehavior, dessen Request-Formatter einen gewrappten JSON-Body mit mehreren Parametern liest:
		/// Monos Formatter liest den Body für jeden Parameter neu und findet so nur den ersten.
		/// Als Error-Handler beantwortet es einen Request, dessen Parameter oder Operation scheitern, mit einem leeren
		/// HTTP-Fehler (400 für einen unlesbaren Body, sonst 500): Monos WCF scheitert am Schreiben des Faults in die
		/// Web-Antwort, und diese Exception beendet den ganzen Prozess.
		/// </summary>
		private class WrappedJsonWebHttpBehavior : WebHttpBehavior, IErrorHandler
		{
			/// <summary>
			/// Only operations whose input body has more than one part get the wrapping formatter.
			/// Operations with one parameter or none keep the base formatter.
			/// </summary>
			protected override IDispatchMessageFormatter GetRequestDispatchFormatter(OperationDescription yOperation, ServiceEndpoint yEndpoint)
			{
				IDispatchMessageFormatter tmpFormatter = base.GetRequestDispatchFormatter(yOperation, yEndpoint);
				MessageDescription tmpRequest = yOperation.Messages.First(zMD => zMD.Direction == MessageDirection.Input);
				return tmpRequest.Body.Parts.Count > 1 ? new WrappedJsonRequestFormatter(tmpRequest, tmpFormatter) : tmpFormatter;
			}

			protected override void AddServerErrorHandlers(ServiceEndpoint yEndpoint, EndpointDispatcher yEndpointDispatcher)
			{
				// Added after the base handlers, so this handler sees any fault they produced and
				// fills in only when there is none.
				base.AddServerErrorHandlers(yEndpoint, yEndpointDispatcher);
				yEndpointDispatcher.ChannelDispatcher.ErrorHandlers.Add(this);
			}

			public Boolean HandleError(Exception yError)
			{
				// Returning false reports the error as not handled here. This handler's only
				// effect is the reply shaped in ProvideFault.
				return false;
			}

			public void ProvideFault(Exception yError, MessageVersion yVersion, ref Message yFault)
			{
				// A fault produced by an earlier handler is left untouched.
				if (yFault == null)
				{
					// Empty message with no action; the status code travels in the HTTP response
					// property, and SuppressEntityBody sends no body.
					yFault = Message.CreateMessage(yVersion, null);
					yFault.Properties.Add(HttpResponseMessageProperty.Name, new HttpResponseMessageProperty { SuppressEntityBody = true,
						StatusCode = yError is System.Runtime.Serialization.SerializationException ? System.Net.HttpStatusCode.BadRequest : System.Net.HttpStatusCode.InternalServerError });
				}
			}
		}

		private class WrappedJsonRequestFormatter : IDispatchMessageFormatter
		{
			/// <summary>
			/// _request lists the input parts to match by name and index, and _formatter is the
			/// base formatter used for everything else.
			/// </summary>
			private MessageDescription _request;
			private IDispatchMessageFormatter _formatter;

			public WrappedJsonRequestFormatter(MessageDescription yRequest, IDispatchMessageFormatter yFormatter)
			{
				_request = yRequest;
				_formatter = yFormatter;
			}

			public void DeserializeRequest(Message yMessage, Object[] yParameters)
			{
				Object tmpFormat;
				// Messages without the body format property, or with a non-JSON body, go to the
				// base formatter unchanged.
				if (!yMessage.Properties.TryGetValue(WebBodyFormatMessageProperty.Name, out tmpFormat) || ((WebBodyFormatMessageProperty)tmpFormat).Format != WebContentFormat.Json)
				{
					_formatter.DeserializeRequest(yMessage, yParameters);
					return;
				}
				// {"yA":..,"yB":..} kommt als <root><yA/><yB/></root>; jeder Parameter wird über seinen Namen gelesen.
				XmlDictionaryReader tmpReader = yMessage.GetReaderAtBodyContents();
				// The JSON reader presents the top-level object as an element named root in the
				// empty namespace, and its members as child elements.
				tmpReader.ReadStartElement("root", "");
				while (tmpReader.IsStartElement())
				{
					// The element's local name must equal a part name exactly. Unknown members are
					// skipped, and parameters missing from the JSON keep whatever the array
					// already held.
					MessagePartDescription tmpPart = _request.Body.Parts.FirstOrDefault(zPart => zPart.Name == tmpReader.LocalName);
					// The serializer uses the part name as its root name and checks it. ReadObject
					// moves the reader past the element, so the loop reaches the next member; a
					// repeated name overwrites the earlier value.
					if (tmpPart == null)
						tmpReader.Skip();
					else
						yParameters[tmpPart.Index] = new DataContractJsonSerializer(tmpPart.Type, tmpPart.Name).ReadObject(tmpReader, true);
				}
			}

			public Message SerializeReply(MessageVersion yMessageVersion, Object[] yParameters, Object yResult)
			{
				// Replies are serialized by the base formatter unchanged.
				return _formatter.SerializeReply(yMessageVersion, yParameters, yResult);
			}
		}

		/// <summary><para>
		/// Diese Klasse dient zur Verwaltung eines Services.  Dieser kann in verschiedenen Schemata
		/// laufen. In Folge wird durch diese Klasse auf den relevantesten Service verwiesen.
		/// </para></summary>
		protected class ServiceHostHolder : IDisposable
		{
			/// <summary>
			/// Main record of the group, either one host for a single type or a list of per-target
			/// hosts, and the group's records.
			/// </summary>
			private WebServiceInfo _mainWSI;
			private ServiceHost _singleServiceHost;
			/// <summary>
			/// Replaced by the constructor argument; in the paths above it is the whole group, main
			/// record included.
			/// </summary>
			private WebServiceInfo[] _subWSIs = new WebServiceInfo[0];
			private List<ServiceHost> _multiServiceHosts = new List<ServiceHost>();

			public ServiceHostHolder(WebServiceInfo yMainWSI, WebServiceInfo[] ySubWSIs)
			{
				_mainWSI = yMainWSI;
				_subWSIs = ySubWSIs;
			}
			/// <summary>
			/// The finalizer closes hosts the same way as Dispose.
			/// </summary>
			~ServiceHostHolder()
			{
				Dispose(false);
			}

			/// <summary>
			/// Closes the single host and every multi-target host, swallowing close errors so one
			/// failing host does not stop the others. Afterwards the holder holds no hosts, and a
			/// second call finds nothing to close.
			/// </summary>
			protected virtual void Dispose(Boolean yInDispose)
			{
				if (_singleServiceHost != null)
				{
					try
					{
						_singleServiceHost.Close();
					}
					catch { }
				}
				_singleServiceHost = null;
				foreach (ServiceHost zSH in _multiServiceHosts)
				{
					try
					{
						zSH.Close();
					}
					catch { }
				}
				_multiServiceHosts.Clear();
			}

			public void Dispose()
			{
				Dispose(true);
			}



			public WebServiceInfo MainWSI { get { return _mainWSI; } }
			public WebServiceInfo[] SubWSIs { get { return _subWSIs; } }
			public ServiceHost SingleServiceHost
			{
				get { return _singleServiceHost; }
				set { _singleServiceHost = value; }
			}
			/// <summary>
			/// Returns a new array, which is empty when there is no single host, as for
			/// multi-target holders.
			/// </summary>
			public Uri[] GetSingleHostBaseAddresses()
			{
				List<Uri> tmpAnsw = new List<Uri>();
				if (_singleServiceHost != null)
				{
					tmpAnsw.AddRange(_singleServiceHost.BaseAddresses);
				}
				return tmpAnsw.ToArray();
			}
			/// <summary>
			/// Returns the live list: the multi-target start adds hosts to it directly, and Dispose
			/// closes and clears them.
			/// </summary>
			public List<ServiceHost> MultiServiceHosts { get { return _multiServiceHosts; } }
		}

        /// <summary>
        /// One channel shared by all log output of this class, including the static helpers and the
        /// nested classes.
        /// </summary>
        private static DebugLog.LogChannel _logChannel = DebugLog.LogChannel.GetLogChannel("WebServiceHost");
        #endregion Custom-Functionality
    }
}
