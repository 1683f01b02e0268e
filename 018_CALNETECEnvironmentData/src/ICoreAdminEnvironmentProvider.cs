/*
 * Gives access to a core admin environment through a proxy property.
 */
using System;

namespace CALNETEC.Environment.Data
{
	public interface ICoreAdminEnvironmentProvider
	{
		ICoreAdminEnvironment CoreAdminEnvironmentProxy{get;}
	}
}
