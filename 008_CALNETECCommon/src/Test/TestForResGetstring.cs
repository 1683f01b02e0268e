/*
 * Logs, as an error, the resource text DisplayNameTooLong formatted with a sample argument.
 */
using CALNETEC.Common;
using CALNETEC.Common.WindowsService;

namespace CALNETEC.Common.Test
{
	public class TestForResGetstring
	{
		public static void Main()
		{
			DebugLogE.WriteLine("Fehler1: {0}",RemoteServiceInstaller.ResGetString("DisplayNameTooLong","Zenzi"));
		}
	}
}
