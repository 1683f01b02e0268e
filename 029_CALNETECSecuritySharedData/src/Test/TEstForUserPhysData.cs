/*
 * Runs the directory user import once against the naming-context root, discards the users, then
 * logs any exceptions the listener collected.
 */
using CALNETEC.Common.Exceptions;
using CALNETEC.Common.Net.DirectoryServices;
using CALNETEC.Security.Shared.Data;

namespace CALNETEC.Security.Shared.Data.Test
{
	public class TEstForUserPhysData
	{
		public static void Main()
		{
			ExceptionListener lListener = new ExceptionListener("jjj");
			
			UserPhysicalData.CreateFromDirectoryEntry(ActiveDirectoryHelper.GetNamingContextROOT(),lListener);

			lListener.DebugLogIfCatchedExceptions();
		}
	}
}
