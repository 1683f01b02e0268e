/*
 * Remote manager contract with a single boolean connection check.
 */
namespace CALNETEC.Common.Net
{
	public interface IRemoteManager
	{
		bool CheckConnection();
	}
}
