/*
 * Entry point: turns on debug logging, then runs one CopyHookRunner and closes it afterwards.
 */
using CALNETEC.Common;
namespace CopyHook
{
    public class CopyHookApplication
    {
        public static void Main()
        {
            DebugLog.DoLogging = true;
            CopyHookRunner hook = new CopyHookRunner();
            hook.DoRun();
            hook.Close();
        }
    }
}
