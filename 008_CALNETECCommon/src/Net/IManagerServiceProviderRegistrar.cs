/*
 * Registers services, service providers or providers of providers through overloads; a single
 * method removes any of them.
 */
namespace CALNETEC.Common.Net
{
	public interface IManagerServiceProviderRegistrar
	{
		void RegisterService(object yService);
		void RegisterServiceProvider(IManagerServiceProvider yManagerServiceProvider);
		void RegisterServiceProvider(IManagerServiceProviderProvider yManagerServiceProviderProvider);
		void UnregisterServiceOrServiceProvider(object yService);
	}
}
