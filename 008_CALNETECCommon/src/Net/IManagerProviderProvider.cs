/*
 * Exposes an IManagerProvider through a read-only property.
 */
namespace CALNETEC.Common.Net
{
	public interface IManagerProviderProvider
	{
		IManagerProvider ManagerProvider { get; }
	}
}
