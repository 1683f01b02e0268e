/*
 * Exposes an IManagerServiceProvider through a read-only property.
 */
namespace CALNETEC.Common.Net
{
	public interface IManagerServiceProviderProvider
	{
		IManagerServiceProvider ServiceProvider { get; }
	}
}
