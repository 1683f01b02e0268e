/*
 * Exposes an IRepositoryManager to consumers through a read-only property.
 */
using CALNETEC.Common.SQL;
using CALNETEC.Common.Exceptions;

namespace CALNETEC.Common.SQL.Repositories
{
	public interface IRepositoryManagerProvider
	{
		IRepositoryManager RepositoryManager{get;}
	}

}
