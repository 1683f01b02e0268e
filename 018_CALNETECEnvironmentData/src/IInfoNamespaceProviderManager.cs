using System;
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC.Infos;
using CALNETEC.Common.Infos;
using CALNETEC.Common.Security;

namespace CALNETEC.Environment.Data
{
	/// <summary>
	/// Der IInfoNamespaceProviderManager dient dem RICHTIGEN!! Bereitstellen eines IInfoNamespaceProviders.
	/// Da hier Infos und Mandanten(!) erst instanziert werden, da IInfoNamespaceProvider für die verschiedensten
	/// InfoNamespaceProvider sowohl innerhalb einer CA, als auch über Remoting-Schnittstelle 
	/// übergreifend zu arbeiten hat.
	/// Er wird verwendet von:
	/// 1. Clients, um NamespaceProvider usw. zu instanziieren.
	/// 2. CA oder CAE, um interne Aufgaben zu erfüllen, die nur schwer von der Aktion im Client nur zu erfüllen wären.
	/// </summary>
	public interface IInfoNamespaceProviderManager
	{
		/// <summary>
		/// Builds a provider from full session context, including culture.
		/// </summary>
		IInfoNamespaceProvider GetNamespaceProvider
			(Guid ySessionId, Guid yOrganizationalUnitId, MandantenInfo yMandantenInfo, UserData yUserData,
			WorkstationInfo yWSInfo, ApplicationInfo yAppInfo, string yCultureName); 

		IInfoNamespaceProvider GetNamespaceProvider(Guid ySessionId, Guid yOrganizationalUnitId, ExceptionListener yExListener);

        //Wenn ein User nicht authentifiziert ist, oder es im betreffenden SecurityLayer nur anonymen Zugriff geben soll.
        IInfoNamespaceProvider GetNamespaceProvider(MandantenInfo yMandantInfo);
        
	}
}
