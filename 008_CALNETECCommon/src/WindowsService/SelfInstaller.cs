/*
 * Installs or uninstalls a service assembly through AssemblyInstaller, driven by parsed
 * command-line parameters. PrepareParameterParser must run on a parser before parsing, so that the
 * named values and switches read later exist. HandleParameterParser then either shows usage or
 * picks the install and uninstall paths and passes each non-empty one to PerformInstall. Errors
 * are collected in the caller's ExceptionListener, which can be written to a file named by a
 * parameter. The boolean result tells the caller the parameters were acted on, so the program
 * should not go on to run normally.
 */
using System;
using System.Collections;
using System.Configuration.Install;
using System.Windows.Forms;
using CALNETEC.Common.Exceptions;
using CALNETEC.Common.ParameterHandling;
using System.Reflection;
using CALNETEC.Common;

namespace CALNETEC.Common.WindowsService
{
	/// <summary>
	/// Summary description for SelfInstaller.
	/// </summary>
	public class SelfInstaller
	{
		public SelfInstaller()
		{
		}

		/// <summary>
		/// Definiert auf die Übergeben Instanz die benötigten Parameter die 
		/// beim Selfinstall benötigt werden.
		/// Darüberhinaus müssen noch die eigentlichen Parameter hinzugefügt werden !!!
		/// </summary>
		/// <param name="yParser"></param>
		public static void PrepareParameterParser( ParameterParser yParser )
		{
			// Each value defaults to an empty string, and HandleParameterParser treats an empty
			// string as "not given".
			yParser.NamedValues.Add("InstallEXE", "");
			yParser.NamedValues.Add("UninstallEXE", "");
			yParser.NamedValues.Add("ExceptionListenerFile", "");

			// Either switch shows the usage box; the second is the short form.
			yParser.Switches.Add("Help");
			yParser.Switches.Add("?");
			// These switches take no path: the running executable's own location is used instead.
			yParser.Switches.Add("InstallYourself");
			yParser.Switches.Add("UninstallYourself");
			
		}

		/// <summary>
		/// Nimmt den übeergebenen ParameterParser und versucht die Parameter auszuwerten. Im 
		/// Fehlerfalle werden die Fehler im Parameter übergebenen ExceptionListener angefügt.
		/// </summary>
		/// <param name="yParser"></param>
		/// <param name="yListener"></param>
		/// <returns>True wenn Parameter ausgewertet wurden (und somit nichts weiter zu erledigen ist</returns>
		public static bool HandleParameterParser(string yDebugName, ParameterParser yParser, ExceptionListener yListener )
		{
            // Set to true when help is shown or any install or uninstall is attempted, even if the
            // attempt fails; failure details go only to yListener.
            bool bRetValue = false;

            ExceptionListener inListener = new ExceptionListener("HandleParameterParser");

            try
            {
                // Help takes precedence: when it is requested, install and uninstall parameters
                // are ignored entirely.
                if (yParser.Switches["HELP"] ||	yParser.Switches["?"])
                {
                    string strAssemblyName = "";
                    // Versuche per Reflection die ausführende Assembyl-Datei zu ermitteln
                    Assembly yExecutingAssembly = Assembly.GetEntryAssembly();
                    // GetEntryAssembly can return null, for example when the process was started
                    // from unmanaged code, so the caption then has no name.
                    if (yExecutingAssembly != null)
                    {
                        strAssemblyName = yExecutingAssembly.Location;
                    }

                    // Only the file name is shown, e.g. a location of C:\svc\Foo.exe becomes
                    // Foo.exe in the usage text and in the caption "Foo.exe Hilfe".
                    if (!StringHelpers.IsNullOrEmpty(strAssemblyName))
                    {
                        strAssemblyName = System.IO.Path.GetFileName(strAssemblyName);
                    }
                    else
                    {
                        strAssemblyName = "";
                    }

                    MessageBox.Show("Syntax:\r\n"
					    + yParser.GetUsage(strAssemblyName, "")
					    , strAssemblyName + " Hilfe");
                    bRetValue = true;
                }
                else
                {
                    string strAssemblyFilePath;

                    // The explicit paths are read first so the self switches below can overwrite
                    // them.
                    strAssemblyFilePath = yParser.NamedValues["InstallEXE"];

                    string strAssemblyFilePathUninstall;

                    strAssemblyFilePathUninstall = yParser.NamedValues["UninstallEXE"];

                    // Gab es einen Request auf Selbstinstallation ???
                    if (yParser.Switches["InstallYourself"])
                    {
                        // InstallYourself replaces any InstallEXE value with the entry assembly's
                        // own path.
                        strAssemblyFilePath = Assembly.GetEntryAssembly().Location;
                        DebugLogP.WriteLine("Installation der Assembly {0}...", strAssemblyFilePath);
                    }

                    if (yParser.Switches["UninstallYourself"])
                    {
                        strAssemblyFilePathUninstall = Assembly.GetEntryAssembly().Location;
                        DebugLogP.WriteLine("Deinstallation der Assembly {0}...", strAssemblyFilePathUninstall);
                    }


                    // Install runs before uninstall. If both are requested, e.g. InstallYourself
                    // plus UninstallYourself, the same executable is installed and then removed in
                    // one call.
                    if (strAssemblyFilePath != "")
                    {
                        DebugLogP.WriteLine("Führe Installation der Assembly {0} durch...", strAssemblyFilePath);

                        bool bOK = PerformInstall(yDebugName, strAssemblyFilePath, false, yListener);
                        if (bOK)
                        {
                            DebugLogP.WriteLine("Installation der Assembly {0} erfolgreich abgeschlossen.", strAssemblyFilePath);
                        }
                        else
                        {
                            DebugLogP.WriteLine("Installation der Assembly {0} OHNE ERFOLG abgeschlossen !!!", strAssemblyFilePath);
                        }

                        // Marks the parameters as handled whether or not PerformInstall succeeded.
                        bRetValue = true;
                    }

                    if (strAssemblyFilePathUninstall != "")
                    {
                        bool bOK = PerformInstall(yDebugName, strAssemblyFilePathUninstall, true, yListener);
                        if (bOK)
                        {
                            DebugLogP.WriteLine("Deinstallation der Assembly {0} erfolgreich abgeschlossen.", strAssemblyFilePathUninstall);
                        }
                        else
                        {
                            DebugLogP.WriteLine("Deinstallation der Assembly {0} OHNE ERFOLG abgeschlossen !!!", strAssemblyFilePathUninstall);
                        }

                        bRetValue = true;
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions are recorded instead of rethrown, so saving the listener file below
                // still happens.
                yListener.AddExceptionInfo(new ExceptionInfo(ex));
            }

            if ( inListener.HasCatchedExceptions )
            {
                DebugLogE.WriteLine("{0}:Fehler:\r\n{1}", yDebugName, inListener);
            }

            try
            {
                // The listener is saved after every step, so the file also contains install and
                // uninstall failures. An error while saving is added to the listener but cannot
                // reach that file.
                string strListenerFileName = yParser.NamedValues["EXCEPTIONLISTENERFILE"];
                if (strListenerFileName != "")
                {
                    yListener.Save(strListenerFileName);
                }
            }
            catch (Exception ex)
            {
                yListener.AddExceptionInfo(new ExceptionInfo(ex));
            }

            return bRetValue;
		}

        /// <summary>
        /// Runs AssemblyInstaller on the given file: Install followed by Commit, or Uninstall.
        /// Returns true only if none of these calls threw; every exception is logged and added to
        /// yListener instead of propagating.
        /// </summary>
        private static bool PerformInstall(string yDebugName, string yAssemblyFilePath, bool yUninstall, ExceptionListener yListener)
        {
            bool bOK = false;

            // Nun soll also der Service installiert bzw. deinstalliert werden

            // Starte dazu die Installation

            // Schritt 1: Erzeuge den AssemblyInstaller.
            DebugLogP.WriteLine("{0}: Das Assembly {1} soll nun installiert werden...", yDebugName, yAssemblyFilePath);
            DebugLogP.WriteLine("{0}: Instanziere AssemblyInstaller...", yDebugName);

            // An empty argument array means no installer command-line options are passed.
            // UseNewContext asks the installer to build its own InstallContext for this assembly.
            AssemblyInstaller allInstaller = new AssemblyInstaller(yAssemblyFilePath, new string[0]);
            allInstaller.UseNewContext = true;

            // Dieser benötigt einen Context
            Hashtable hshState = new Hashtable();

            DebugLogP.WriteLine("AssemblyInstaller instanziert.");

            try
            {
                if (yUninstall)
                {
                    // Installiere den Service | bzw. deinstalliere ihn
                    DebugLogP.WriteLine("{0}: AssemblyInstaller, starte UNInstall...", yDebugName);
                    // Uninstall gets a fresh, empty state table, not one saved by an earlier
                    // install.
                    allInstaller.Uninstall(hshState);
                    bOK = true;
                    DebugLogP.WriteLine("{0}: AssemblyInstaller, UNInstall fertig.", yDebugName);
                }
                else
                {
                    // Installiere den Service 
                    DebugLogP.WriteLine("{0}: AssemblyInstaller, starte Install...", yDebugName);

                    // Install and Commit share hshState, and Commit runs only if Install returned
                    // normally. A throw from either call reaches the catch, which rolls back with
                    // that same state.
                    allInstaller.Install(hshState);
                    allInstaller.Commit(hshState);

                    bOK = true;
                    DebugLogP.WriteLine("{0}: AssemblyInstaller, Install fertig.", yDebugName);
                }
            }
            catch (Exception ex)
            {
                // Only a failed install is rolled back; a failed uninstall is logged and recorded.
                if (!yUninstall)
                {
                    DebugLogE.WriteLine("{0}: Fehler beim Aufrufen der Install/Commit Methode des Installers:\r\n{1}",
                        yDebugName, new ExceptionInfo(ex));
                    yListener.AddExceptionInfo(new ExceptionInfo(ex));
                    try
                    {
                        // Rollback has its own try so that both the original and the rollback
                        // exception end up in the listener, and the method still returns false.
                        allInstaller.Rollback(hshState);
                    }
                    catch (Exception rollbackEx)
                    {
                        DebugLogE.WriteLine("{0}: Fehler beim Aufrufen der RollBack Methode des Installers:\r\n{1}",
                            yDebugName, new ExceptionInfo(rollbackEx));
                        yListener.AddExceptionInfo(new ExceptionInfo(rollbackEx));
                    }
                }
                else
                {
                    DebugLogE.WriteLine("{0}: Fehler beim Aufrufen der UNInstall Methode des Installers:\r\n{1}",
                        yDebugName, new ExceptionInfo(ex));
                    yListener.AddExceptionInfo(new ExceptionInfo(ex));
                }
            }
            
            return bOK;
        }
	}
}
