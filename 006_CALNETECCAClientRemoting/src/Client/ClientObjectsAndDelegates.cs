using System;
using CALNETEC.Common.Net;
using CALNETEC.Common.Exceptions;
using CALNETEC.Common;
using CALNETEC.CAClient.Remoting.Login;
using CALNETEC.CAClient.Remoting.Login.Batch;

namespace CALNETEC.CAClient.Remoting.Client
{
	// ! Die Interfaces und die Reihenfolge muss in Version 1.x UNVERÄNDERT bleiben!
	// wegen der Schnittstellenkompatibilität.
	// Außenstehende die dann eine Version 1.x schreiben, können sich darauf verlassen.

	/// <summary>
	/// Delegate für Client-Verbindungsparameter Request
	/// </summary>
	/// 
	[System.Serializable]
	public delegate ClientConnectionParameters ClientConnectionParametersRequestDelegate();

	/// <summary>
	/// Interface zum Verwalten von Kommunikationsinfos in abgeleiteter Client-Kommunikationsinstanz.
	/// </summary>
	public interface ICAWatcher
	{
		/// <summary>
		/// Under the compatibility note above, existing members keep their order; new members
		/// belong only at the end.
		/// </summary>
		string CoreAdminHostName
		{
			set;
			get;
		}

		string CoreAdminServiceName
		{
			set;
			get;
		}

		bool WatchCoreAdminAfterClientClose
		{
			set;
			get;
		}
	}

	/// <summary>
	/// Wird verwendet, um Client-Plugins für unterschiedliche Anwendungen wie 
	/// Client, CALNETEC-Dienst zu ermöglichen
	/// </summary>
	public interface IClientPluginProvider
	{
		CALNETEC.Update.Shared.PlugInDefinitionAttribute[] GetRegisteredClientPlugIns(string yRequestedType);
	}

	public interface ILoginToClientInfoNamespaceProviderProvider
	{
		CALNETEC.Infos.IInfoNamespaceProvider GetInfos(Guid yOUId);
	}

	/// <summary>
	/// Enthält alle Informationen des CoreClients zu diesem Zeitpunkt.
	/// </summary>
	public interface IClientInfosProvider
	{
		/// <summary>
		/// Read-only snapshot except OrganizationalUnitID, the only settable member.
		/// </summary>
		Guid ClientSessionId { get; }
		CALNETEC.Common.Infos.ApplicationInfo ApplicationInfo { get; }
		CALNETEC.Common.Infos.MandantenInfo MandantenInfo { get; }
		CALNETEC.CAClient.Remoting.Login.MandantPresentationInfo PresentationInfo { get; }
		CALNETEC.Common.Infos.User UserInfo { get; }
		CALNETEC.Common.Infos.WorkstationInfo WorkstationInfo { get; }
		string LanguageCulture { get; }
		Url ConnectedCoreAdminLoginServiceUrl { get; }

		CALNETEC.Environment.Data.Admin.Licensing.LizenzItem[] LizenzItems { get; }

		/// <summary>
		/// Overloads that differ only in whether a mandant ID is passed.
		/// </summary>
		bool HasLizenz(Guid yMandantID, Guid yLizenzItemID);
		bool HasLizenz(Guid yLizenzItemID);

		string BatchFileName { get; }

		Guid OrganizationalUnitID { get; set; }
	}

	/// <summary>
	/// Provides a Coreclients LoginBatch, so that dynamic plugins will know
	/// to whom they belong to.
	/// </summary>
	public interface ICoreClientBatchProvider
	{
		/// <summary>
		/// RunInteractive is exposed next to the batch so plugins can check it without reading the
		/// batch.
		/// </summary>
		CoreClientBatch Batch { get; }
		bool RunInteractive { get; }
	}

	/// <summary>
	/// Stellt die Verwaltung der Subscriptions über ihre Namen bereit.
	/// </summary>
	public interface ISubscriptionsAndNamesProvider
	{
		CALNETEC.Subscriptions.ISubscriptionsAndNames SubscriptionAndNames { get; }
	}

	/// <summary>
	/// Delegate zum (asynchronen) Weiterleiten einer Subscription an den Client.
	/// </summary>
	public delegate void SubscriptionEventArgsTellDelegate(CALNETEC.Subscriptions.SubscriptionActivationArgs ySubscriptionArgs);

	public interface IHandleAllClientsExited
	{
		void HandleAllClientsExited();
	}

	/// <summary>
	/// Interface für elternlose Dienste, die Dateien vom Typ JSON (im FileBroker Registriert)
	/// bearbeiten können.
	/// </summary>
	 public interface IE2KDEService
	{
		 /// <summary>
		 /// CanHandleJSONFiles is the general capability check; CanHandleJSONFile asks about one
		 /// specific file before StartHandleJSONFile is called.
		 /// </summary>
		 bool CanHandleJSONFiles();
		 bool CanHandleJSONFile(CALNETEC.Common.BelbeDorJSON.JSONFileProxy yFileProxy);
		 void StartHandleJSONFile(CALNETEC.Common.BelbeDorJSON.JSONFileProxy yFileProxy);

		 string GetFurtherDescription();

		 byte[] GetMainFormIcon();
	}

	/// <summary>
	/// Values are numbered implicitly after 0: UseGraphicalHostFinder is 1 and
	/// UseEncapsulatedHostFinder is 2. Inserting a member in between would shift the later values.
	/// </summary>
	public enum UseHostFinderState
	{
		DontUseHostFinder = 0,
		UseGraphicalHostFinder,
		UseEncapsulatedHostFinder
	}
}
