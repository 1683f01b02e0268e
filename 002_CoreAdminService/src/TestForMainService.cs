/*
 * Starts the CoreAdmin main service from a console for testing, using the local CoreAdmin
 * configuration, and stops it when Enter is pressed.
 */
using System;
using CALNETEC.Common.WindowsService;
using CALNETEC.Environment.Data.Configuration.Static;
using CALNETEC.Common;

namespace CoreAdminService
{
	/// <summary>
	/// Zum Testzwecken
	/// </summary>
	public class TestForMainService
	{
        public static void Main()
        {
            System.Console.WriteLine (System.Runtime.Remoting.RemotingConfiguration.CustomErrorsEnabled(false) );
            System.Console.WriteLine (System.Runtime.Remoting.RemotingConfiguration.CustomErrorsEnabled(true));
            System.Console.WriteLine(DateTime.Now);
            System.Diagnostics.EventLog yEL = new System.Diagnostics.EventLog("CoreAdmin[CALNETEC]");
            yEL.Source = "CALNETEC.CoreAdmin";
            string yConfifFile = KonfigurationFiles.GetSpecialConfigFile(SpecialConfigFile.LocalCoreAdmin);
            CoreAdminStaticConfiguration cc = new CoreAdminStaticConfiguration();
            cc.LoadFrom(yConfifFile);
            // The loaded configuration is written back to the same file before the service starts.
            cc.SaveAs(yConfifFile);
            // Runs in daemon mode; the constructor returns only once the service reports it is
            // running, so the two printed timestamps bracket the start time.
            MainServiceLoader ms = new MainServiceLoader(cc, yEL, true);
            System.Console.WriteLine(DateTime.Now);
            System.Console.ReadLine();
            ms.Close();
        }
	}
}
