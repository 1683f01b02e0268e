/*
 * Exposes a GCCollector through a read-only property.
 */
namespace CALNETEC.Common.Net
{
	public interface IGCCProvider
	{
		GCCollector GCCollector { get; }
 	}
}
