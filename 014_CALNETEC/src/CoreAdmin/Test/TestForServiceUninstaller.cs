/*
 * Console check of ServiceInstallationLog: registers two service names, removes the second again,
 * then calls DoReallyDeinstallAllRegisteredServices on the log in that state.
 */
using CALNETEC.Common.WindowsService;

namespace CALNETEC.CoreAdmin.Test
{
	public class TestForServiceUninstaller
	{
        public static void Main()
        {
            ServiceInstallationLog myIL = new ServiceInstallationLog("");

            myIL.RegisterInstalledService("CSWinCausNetErv", "");
            myIL.RegisterInstalledService("CALNETECCoreAdmin", "");
            myIL.RemoveRegisteredService("CALNETECCoreAdmin", "");
            myIL.DoReallyDeinstallAllRegisteredServices();
        }
	}
}
