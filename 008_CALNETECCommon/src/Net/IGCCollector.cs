/*
 * Contract that returns a long usage figure and runs a collection with GCCollectorOptions.
 */
namespace CALNETEC.Common.Net
{
	public interface IGCCollector
	{
		long GetSpeicherverbrauch();

		void DoCollectNow(GCCollectorOptions yOptions);
	}
}
