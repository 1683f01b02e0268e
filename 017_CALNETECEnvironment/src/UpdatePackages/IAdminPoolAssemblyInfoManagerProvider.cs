/*
 * Exposes a PoolAssemblyInfoManager through the read-only PxyAdminPoolManager property.
 */
using System;
using CALNETEC.Update.Pool;

namespace CALNETEC.Environment.UpdatePackages
{

	public interface IAdminPoolAssemblyInfoManagerProvider
	{
    PoolAssemblyInfoManager PxyAdminPoolManager { get; }
	}
}
