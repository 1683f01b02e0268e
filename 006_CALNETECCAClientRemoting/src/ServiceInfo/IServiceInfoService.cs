/*
 * Declares a service that returns service information and the core admin version text and checks
 * the connection.
 */
using CALNETEC.Common;
using CALNETEC.Common.Net;

namespace CALNETEC.CAClient.Remoting.ServiceInfo
{
	public interface IServiceInfoService
	{
		Ergebnis GetServiceInfos();
		string GetCoreAdminVersionInfo();
		bool CheckConnection();
	}

	public enum ServiceInfoTypes
	{
		WatchDogService,
		LoginService,
		Undefined
	}
}
