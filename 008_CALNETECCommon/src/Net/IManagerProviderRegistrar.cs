/*
 * Registers managers by name, whole providers, or providers of providers, and unregisters them
 * either by object or by name.
 */
namespace CALNETEC.Common.Net
{
	public interface IManagerProviderRegistrar
	{
		void RegisterManager(object yManager, string yName);
		void RegisterManagerProvider(IManagerProvider yManagerProvider);
		void RegisterManagerProviderProvider(IManagerProviderProvider yManagerProviderPro);
		void UnregisterManager(object yManager);
		void UnregisterManagerByName(string yName);
	}
}
