/*
 * Declares access to a PoolAssemblyInfoManager through PxyUpdatePoolManager.
 */
namespace CALNETEC.Update.Pool
{
	public interface IPoolAssemblyInfoManagerProvider
	{
		PoolAssemblyInfoManager PxyUpdatePoolManager{get;}
	}
}
