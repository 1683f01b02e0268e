/*
 * Declares one parameterless method, InitGCCollector, that implementers must provide; it returns
 * nothing.
 */
namespace CALNETEC.AdminClient.Server
{
	public interface IGCCInitializer
	{
		void InitGCCollector();
	}
}
