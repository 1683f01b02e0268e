/*
 * Resolves the current user's account to a SID and that SID back to a name, logging each step so
 * the round trip can be compared.
 */
using CALNETEC.Common;

namespace CALNETEC.Common.Test
{
	public class TestForFileOwner
	{
		public static void Main()
		{
			string etsch = WindowsSecurity.GetCurrentUserSpec();
			DebugLogI.WriteLine("Ich bin {0}.", etsch);
			string sid = WindowsSecurity.GetSIDByName(etsch);
			DebugLogI.WriteLine("Ich habe SID {0}.", sid);
			DebugLogI.WriteLine("SID {0} ist {1}.", sid, WindowsSecurity.GetNameBySID(sid));
		}
	}
}
