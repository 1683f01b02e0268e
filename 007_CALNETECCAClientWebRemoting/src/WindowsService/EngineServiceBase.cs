using System;
using System.ServiceProcess;

namespace CALNETEC.Common.WindowsService
{
	/// <summary>
	/// Base class of the engine's Windows services (CoreAdminWindowsService, CoreService).
	/// </summary>
	public class EngineServiceBase : ServiceBase
	{
		/// <summary>
		/// Asks the service control manager for yTime more for the pending start or stop; false when
		/// it can't be asked (no start or stop pending; Mono has no service control manager).
		/// </summary>
		public bool RequestAdditionalTime(TimeSpan yTime)
		{
			try
			{
				RequestAdditionalTime((int)yTime.TotalMilliseconds);
				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}
	}
}
