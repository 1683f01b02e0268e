/*
 * Returns plug-in definitions registered for a requested type, scoped to one client session id.
 */
#region Using-Direktiven

using System;

#endregion 

namespace CALNETEC.CAClient.Remoting.Login
{
	public interface IClientPlugInManager
	{
		CALNETEC.Update.Shared.PlugInDefinitionAttribute[] GetRegisteredClientPlugIns(
			string yRequestedType,
			Guid ySessionId);
	}
}
