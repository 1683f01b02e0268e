/*
 * Entry point of the CoreAdmin executable: it either delivers assembly dependencies, handles
 * daemon or install parameters, or runs as a Windows service. The parser is set up with the three
 * delivery values plus the parameters of SelfInstaller and PELMETRADaemonBase. After a successful
 * parse, delivery runs when any delivery value is set, and then the daemon and self-installer
 * handlers each get a chance to claim the call. The Windows service starts only when none of these
 * has cleared runService, which includes the case where Parse fails.
 */
using System;
using System.IO;
using System.Windows.Forms;

using System.ServiceProcess;

using CALNETEC.Common;
using CALNETEC.Common.Daemons;
using CALNETEC.Common.Exceptions;
using CALNETEC.Common.ParameterHandling;
using CALNETEC.Common.WindowsService;
using CALNETEC.Update.Pool;

namespace CoreAdminService
{
    /// <summary>
    /// Wird für jede ServiceClient-Instanz genau ein Mal erzeugt und von der MH aufgerufen
    /// </summary>
    public class ServiceLoader
    {
        /// <summary>
        /// Einstiegspunkt für den Dienst.
        /// </summary>
        /// <param name="args">Vom Benutzer bei der Installation vorgegebene Argumente.</param>

        static void Main(string[] args)
        {
            AssemblyResolveHelper.LinkHandleUnhandledExceptions();

            ParameterParser yP = new ParameterParser();
            yP.NamedValues.Add("AssemblyDestinationDirectory", "");
            yP.NamedValues.Add("UpdatePoolDirectory", "");
            yP.NamedValues.Add("DeliverAssembly", "");
            SelfInstaller.PrepareParameterParser(yP);
            PELMETRADaemonBase.PrepareParameterParser(yP);
            ExceptionListener el = new ExceptionListener("HandleParameters");
            bool runService = true;
            if (yP.Parse(args))
            {

                string s4a = yP.NamedValues["DeliverAssembly"];
                string s4b = yP.NamedValues["AssemblyDestinationDirectory"];
                string s4c = yP.NamedValues["UpdatePoolDirectory"];
                // A single non-blank value is enough to switch to delivery mode and keep the
                // service from starting, even if the other values are missing.
                if (!StringHelpers.IsNullOrEmptyTrimmed(s4a)
                    || !StringHelpers.IsNullOrEmptyTrimmed(s4b)
                    || !StringHelpers.IsNullOrEmptyTrimmed(s4c))
                {
                    runService = false;
                    try
                    {
                        // All three values are required; the checks run in order, and only the
                        // first failing one is shown in a message box.
                        if (StringHelpers.IsNullOrEmptyTrimmed(s4a)
                            || StringHelpers.IsNullOrEmptyTrimmed(s4b)
                            || StringHelpers.IsNullOrEmptyTrimmed(s4c))
                        {
                            MessageBox.Show("Zum ausliefern von Assembly-Abhängigkeiten müssen sowohl Parameter DELIVERASSEMBLY als auch ASSEMBLYDESTINATIONDIRECTORY und UPDATEPOOLDIRECTORY angegeben werden!",
                                "Ungültiger Parameter", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                        else if (!Directory.Exists(s4c))
                        {
                            MessageBox.Show(String.Format("Das UpdatePool-Verzeichnis {0} konnte nicht gefunden werden!",
                                s4c), "Fehler beim Ausliefern",
                                MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                        else if (!DirectoryHelper.EnsureDirectoryExists(s4b))
                        {
                            MessageBox.Show(String.Format("Das Ziel-Verzeichnis {0} konnte nicht sichergestellt werden!",
                                s4b), "Fehler beim Ausliefern",
                                MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                        else
                        {
                            PoolAssemblyInfoManager yPAIM = new PoolAssemblyInfoManager(s4c, false, DebugLog.DoLogging, false);
                            try
                            {
                                // Each needed assembly is copied from the pool into the
                                // destination under its file name, overwriting any file already
                                // there.
                                foreach (CALNETEC.Update.Pool.Data.PoolAssemblyInfo yPAI in yPAIM.GetNeededAssembliesForAssembly(s4a))
                                {
                                    string s4af = Path.GetFileName(yPAI.FullPath);
                                    string s4bf = Path.Combine(s4b, s4af);
                                    File.Copy(yPAI.FullPath, s4bf, true);

                                    //Ggf. XML-Dokumentation ausliefern
                                    foreach (string extXml in new string[] { ".xml", ".pdb" })
                                    {
                                        // Sibling .xml and .pdb files with the same base name are
                                        // copied too when present; for Pool\A.dll that means
                                        // Pool\A.xml and Pool\A.pdb.
                                        string s4cf = Path.ChangeExtension(yPAI.FullPath, extXml);
                                        if (File.Exists(s4cf))
                                        {
                                            string s4df = Path.GetFileName(s4cf);
                                            string s4ef = Path.Combine(s4b, s4df);
                                            File.Copy(s4cf, s4ef, true);
                                        }
                                    }
                                }
                            }
                            finally
                            {
                                // Closed in finally so the manager is released even when a copy
                                // throws.
                                yPAIM.Close();
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any delivery exception is shown to the user rather than rethrown, and
                        // execution continues to the handlers below.
                        MessageBox.Show(ex.Message, "Fehler beim Ausliefern",
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }




                // These handlers run whether or not delivery ran; a true result from either one
                // means the call was handled and the service must not start.
                if (PELMETRADaemonBase.HandleParameterParser<CoreAdminDaemon>("CoreAdminService", yP, el))
                {
                    runService = false;
                }

                if (SelfInstaller.HandleParameterParser("CoreAdminService", yP, el))
                {
                    runService = false;
                }
            }

            if (runService)
            {
                // ServiceBase.Run blocks until the service stops.
                ServiceBase.Run(new CoreAdminWindowsService());
            }

        }
    }
}
