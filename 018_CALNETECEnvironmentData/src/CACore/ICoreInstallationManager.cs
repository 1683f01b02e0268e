using System;
using System.Threading;

using CALNETEC.Common;
using CALNETEC.Common.Infos;
using CALNETEC.Common.Exceptions;
using CALNETEC.Environment.Data.Session;
using CALNETEC.Environment.Data.Configuration;
using CALNETEC.Environment.Data.Configuration.Dynamic;
using CALNETEC.Environment.Data.Admin.Authentication;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting;
using static CALNETEC.Common.Crypt;
using CALNETEC.Update.Shared;

namespace CALNETEC.Environment.Data.CACore
{
	/// <summary>
	/// Availability state of a mandant.
	/// </summary>
	[Serializable]
	public enum MandantAvailability 
	{ 
		/// <summary>
		/// This Mandant is avaliable on this and also on this CoreAdmin.
		/// </summary>
		Avaliable, 
		/// <summary>
		/// This mandant is not yet availabe on this coreadmin. It will or is becoming available in the next time.
		/// </summary>
		NotYetAvaliable, 
		/// <summary>
		/// This Mandant is not availabe on this coreadmin and will never become available on it.
		/// </summary>
		NeverAvailable,
		/// <summary>
		/// This Mandant is not yet availabe on this coreadmin. It is checked atm. No waiting thread is started.
		/// </summary>
		AlreadyCheckingNotYetAvailable,
		/// <summary>
		/// Updates are beeing applied to the mandant. This is a temporal availabilty state.
		/// </summary>
		UpdatePending
	}

	/// <summary>
	/// Gives access to the core installation manager.
	/// </summary>
	public interface ICoreInstallationManagerProvider
	{
		ICoreInstallationManager CoreInstallationManager { get; }
	}

	/// <summary>
	/// Contract for core configuration, load balancing, mandant availability and the check, install
	/// and start of cores.
	/// </summary>
	public interface ICoreInstallationManager
	{
		/// <summary>
		/// Wird doch noch benötigt, da man ja auch von außen über die INFO-Website eine DetailCoreConfiguration holen kann, die nicht das Cashingverhalten des ICoreDynamicConfigurationmanagers aufweisen soll!
		/// </summary>
		/// <param name="yCoreName"></param>
		/// <param name="yMaxCacheLoadAge"></param>
		/// <returns></returns>
		CoreDynamicConfiguration GetCoreConfig(string yCoreName, TimeSpan yMaxCacheLoadAge);

		/// <summary>
		/// Liefert einen Loadbalancingindex zwischen 0 und yMaxIndex abhängig von der aktuellen LoadBalancingLast.
		/// </summary>
		/// <param name="yMaxIndex">Der Maximalwert des Indexes.</param>
		/// <param name="yMinLBLPercentage">Die Implementierung gibt Server, die zwischen minLBL und MaxLBL bei Lalance 0 und yMaxIndex.</param>
		/// <param name="yMaxLBLPercentage">Server, die über dieser Last haben, sind nicht mehr erreichbar.</param>
		/// <returns>Ein gut proportioniertes Verhältnis zwischen LB, yMaxIndex und yMinIndex.</returns>
		/// <remarks><para>In der Regel sind 10% für minLBL ein guter Ansatz, 90% für yMaxLBLPercentage.</para></remarks>
		int GetLoadBalancingIndex(int yMaxIndex, double yMinLBLPercentage, double yMaxLBLPercentage);
		/// <summary>
		/// Checks if the given mandant is availbale for a login.
		/// </summary>
		/// <param name="yMandantId">The <see cref="Guid"/> of the mandant.</param>
		/// <param name="ySessionID">Die aktuelle <see cref="Guid"/> der durchführenden Session.</param>
		/// <returns>Die eine der vorhandenen Verfügbarkeitsmerkmale.</returns>
		MandantAvailability GetMandantAvailability(Guid yMandantId, Guid ySessionID);

		/// <summary>
		/// Liefert das Avaliabiltyergebnis einer gegebenen Mandanten-ID.
		/// </summary>
		/// <param name="yMandantId">Das betreffende Mandanten-ID.</param>
		/// <returns>Der text des Avaliabilty-Results.</returns>
		string GetMandantAvailabilityReason(Guid yMandantId);

		/// <summary>
		/// Initiiert ein Upgrade der angegebenen Core (falls notwendig bzw. keine aktive Session zu ihr vorhanden). 
		/// Dies ist sehr nützlich, wenn man nach einem Datensicherungsprozess sofort wieder mit den Daten arbeiten will und nicht warten will, bis der Scheduler die Da.BC 
		/// durchführt, nachdem er gemerkt hat, dass DB und Core nicht synchron sind.
		/// </summary>
		/// <param name="yCoreName">Der UpdateName der Core. Pflicht!</param>
		/// <param name="yMandantID">Die ID des zu beladenden Mandanten. Normalerweise die eigene Mandanten-ID der CoreAdmin.</param>
		/// <param name="yDontStopIfSessions">Gibt an, ob es bei ausstehenden Sessions abgebrochen wird.</param>
		/// <param name="ySessionID">Die aktuelle <see cref="Guid"/> der durchführenden Session.</param>
		/// <returns>Gut verlaufen?</returns>
		bool DoCheckInstallAndStartCoreNow(string yCoreName, Guid yMandantID, bool yDontStopIfSessions, Guid ySessionID);

		/// <summary>
		/// Führt ein Update einer Mandanten-Core durch, falls den nicht bereits ein anderer Thread durchführt.
		/// </summary>
		/// <param name="yCoreName">Der UpdateName der Core. Pflicht!</param>
		/// <param name="yMandantID">Die ID des zu beladenden Mandanten. Normalerweise die eigene Mandanten-ID der CoreAdmin.</param>
		/// <param name="yEnsureInstallCheck">Gibt an, ob erzwungenermaßen ein Update anzustoßen ist.</param>
		/// <returns>Erfolgreich ausgeführt?</returns>
		bool DoCheckInstallAndStartCoreNowForMountPoint(string yCoreName, Guid yMandantID, bool yEnsureInstallCheck);
	}

	/// <summary>
	/// Contract for logging a subsystem core admin into this core admin. GetCoreParole provides the
	/// parole, and its signed form goes to GetCAEnvironment.
	/// </summary>
	public interface ICoreLoginManager
	{
		/// <summary>
		/// Authentifizert eine Subsystem-CoreAdmin.
		/// </summary>
		/// <param name="yCoreCredentials">Der <see cref="CoreCredentials"/> der Subsystem-Sys die an dieser CoreAdmin angemeldet werden will.</param>
		/// <param name="ySignedParole">Die SignedParole der zu authentifizierenden CoreAdmin <see cref="GetCoreParole"/> (ServerSeite).</param>
		/// <returns>Das <see cref="ICoreAdminEnvironment"/>, das es einem erlaubt sich am <see cref="ICoreAdmin"/> anzumelden.</returns>
		ICoreAdminEnvironment GetCAEnvironment(CoreCredentials yCoreCredentials, SignedMessage ySignedParole);

		/// <summary>
		/// Liefert die CoreParole, mit der sich der Client am Server anmeldet.
		/// </summary>
		/// <param name="yCoreCredentials">die CoreCredentials des Clients.</param>
		/// <returns>Die CoreParole, mit der sich der Client am Server anmeldet.</returns>
		string GetCoreParole(CoreCredentials yCoreCredentials);

		/// <summary>
		/// Tests whether the login manager can be reached.
		/// </summary>
		bool CheckConnection();

		/// <summary>
		/// Lists the registered server plug-ins of the requested type for the core with these
		/// credentials.
		/// </summary>
		PlugInDefinitionAttribute[] GetRegisteredServerPlugIns(CoreCredentials yCredentials, string yRequestedType);

		/// <summary>
		/// Liefert alle für die Core zugelassenen Mandanten.
		/// </summary>
		/// <param name="yCoreCredentials">Die eindeutige Identifikation anhand von CoreCredentials.</param>
		/// <returns>Die Mandanteninfo.</returns>
		MandantenInfo GetMandantenInfo(CoreCredentials yCoreCredentials);

		/// <summary>
		/// Liefert alle Namen aller Cores, die in einem Mandanten vohanden sind.
		/// </summary>
		/// <param name="yMandantID">Die ID des Mandanten.</param>
		/// <returns>Die Namen aller Cores, die in einem Mandanten vohanden sind.</returns>
		string[] GetCoreNamesOfMandant(Guid yMandantID);

		/// <summary>
		/// True, if Mandant contains identical startable subsystem cores.
		/// </summary>
		/// <param name="yMandantID">The mandant ID to check.</param>
		/// <returns>True, if Mandant contains identical startable subsystem cores.</returns>
		bool IsLoadBalancingMandant(Guid yMandantID);
	}

	/// <summary>
	/// Hosts web services for core modules on the port of a core web service instance and answers
	/// which URLs are already hosted.
	/// </summary>
	public interface ICoreModuleWebServiceHoster
	{
		/// <summary>
		/// Überprüft, ob der Webservicehost für die angegeben URL bereits gestartet wurde.
		/// </summary>
		/// <param name="yCoreModule">Das aufrufende Core-Modul.</param>
		/// <param name="yUrl">Die URL, für die überprüft wird, ob sie schon gehostet wird.</param>
		/// <returns>Wahr, falls bereits ein WebServiceHost für die Uri vorhanden ist, ansonsten falsch.</returns>
        bool ContainsServiceHostForUrl(CoreModuleBase yCoreModule, Uri yUrl);

		/// <summary>
		/// Diese Methode startet einen neuen WebserviceHost für eine gewisse URL an dem Port einer CoreWebService-Instanz.
		/// Die URL wird mit einer WSDL-Portbeschreibung für Intanzbeschreibung versehen.
		/// </summary>
		/// <param name="yCoreModule">Das aufrufende Core-Modul.</param>
		/// <param name="yWebServiceInfos">Die WebserviceInfos zu denen Webservices gehostet werden sollen. Configuration: SystemCoreConfiguration.</param>
		/// <param name="yWebServiceVersion">Die Version der WebServices, die gehostet werden sollen.</param>
		/// <param name="yWebServiceType">Der Typ zur Ermittlung der Servicehosts.</param>
		/// <param name="yContractType">Der Contract-Typ der Webservices.</param>
		/// <returns>Wahr im Erfolgsfall, ansonsten falsch.</returns>
		bool StartHostingWebServices(CoreModuleBase yCoreModule, WebServiceInfo[] yWebServiceInfos, Version yWebServiceVersion, Type yWebServiceType, Type yContractType);

		/// <summary>
		/// Diese Methode startet einen neuen WebserviceHost für eine gewisse URL an dem Port einer CoreWebService-Instanz.
		/// Die URL wird mit einer WSDL-Portbeschreibung für Intanzbeschreibung versehen.
		/// Die Mutli-Target-Implementierung unterscheidet sich von einfachen Webservice-Targets dadurch, dass bei der
		/// statischen Webservice-URL die enthaltenen Platzhalter vor dem Anlegen des Webservice-Hosts aufgelöst werden.
		/// </summary>
		/// <param name="yCoreModule">Das aufrufende Core-Modul.</param>
		/// <param name="yWebServiceInfos">Die WebserviceInfos zu denen Webservices gehostet werden sollen. Configuration: SystemCoreConfiguration.</param>
		/// <param name="yWebServiceVersion">Die Version der WebServices, die gehostet werden sollen.</param>
		/// <param name="yMultiTargetGetter">Eine Möglichkeit die einzelnen aufzulösenden Target-InstanzNamen zu bekommen. Der Getter muss ein leeres Array zurückgeben, falls aus technischen Gründen kein Instanzname bestimmt werden kann.</param>
		/// <param name="yWebServiceGetter">Durch das als Parameter empfangene String-Array der Instanznamen, wird ein Getter benötigt, um eine Instanz für die Instanzen zu bekommen.</param>
		/// <param name="yContractType">Der Service Contract-Typ der WebServices.</param>
		/// <returns>Wahr im Erfolgsfall, ansonsten falsch.</returns>
		bool StartHostingWebServices(CoreModuleBase yCoreModule, WebServiceInfo[] yWebServiceInfos, Version yWebServiceVersion, Func<string[]> yMultiTargetGetter, Func<string,object> yWebServiceGetter, Type yContractType);

		/// <summary>
		/// Liefert die <see cref="WebServiceInfo"/> für gegebene Uri.
		/// </summary>
		/// <param name="yCoreModule">Das aufrufende Core-Modul.</param>
		/// <param name="yUrl">Die zu untersuchende Url.</param>
		/// <returns>Die WebServiceInfo dieser Url.</returns>
		WebServiceInfo GetWebServiceInfoForUrl(CoreModuleBase yCoreModule, Uri yUrl);

		/// <summary>
		/// Liefert die WebServiceVersion für gegebene Uri.
		/// </summary>
		/// <param name="yCoreModule">Das aufrufende Core-Modul.</param>
		/// <param name="yUrl">Die zu untersuchende Url.</param>
		/// <returns>Die WebServiceVersion dieser Url.</returns>
		Version GetWebServiceVersionForUrl(CoreModuleBase yCoreModule, Uri yUrl);
	}

	/// <summary>
	/// Lists the registered server plug-ins of the requested type without needing credentials.
	/// </summary>
	public interface IServerPlugInProvider
	{
		PlugInDefinitionAttribute[] GetRegisteredServerPlugIns(string yRequestedType);
	}

	/// <summary>
	/// Gives access to the core plug-in manager.
	/// </summary>
	public interface ICorePlugInManagerProvider
	{
		ICorePlugInManager CorePlugInManager { get; }
	}

	/// <summary>
	/// Lists plug-ins per core; it takes the credentials that IServerPlugInProvider does without.
	/// </summary>
	public interface ICorePlugInManager
	{
		PlugInDefinitionAttribute[] GetRegisteredServerPlugIns(CoreCredentials yCredentials, string yRequestedType);
	}
}
