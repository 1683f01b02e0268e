/*
 * Installer, found through RunInstallerAttribute, that registers CoreAdmin as an automatically
 * started Windows service. The constructor reads global.config from the assembly's directory and
 * takes the account, credentials, service name and dependencies from it. It then adds a process
 * installer and a service installer and writes a summary to the event log. Install reports
 * failures to the event log before rethrowing. After uninstall, the services recorded by
 * ServiceInstallationLog are removed and old bin.old folders are deleted.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Reflection;
using System.ServiceProcess;
using System.ComponentModel;
using System.Configuration;
using System.Configuration.Install;
using System.IO;

using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC.Common.WindowsService;
using CALNETEC.Environment.Data.Configuration.Static;

namespace CoreAdminService
{
	/// <summary>
	/// Installieren von CoreAdmin
	/// </summary>
	[RunInstallerAttribute(true)]
	public class ProjectInstaller : System.Configuration.Install.Installer
	{
		private System.ServiceProcess.ServiceProcessInstaller coreAdminServiceProcessInstaller;
		private System.ServiceProcess.ServiceInstaller coreAdminServiceInstaller;

		// Benötigte Designervariable.
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Event log used for all installer messages; its Source is set first in the constructor.
		/// </summary>
		private EventLog myEventlog = new EventLog();	

		/// <summary>
		/// Any exception in this constructor is written to the debug log and then passed on to the
		/// caller.
		/// </summary>
		public ProjectInstaller()
		{
			try
			{
				this.components = components;
		
				myEventlog.Source = "CASProcessInstaller";

				#region statische Konfiguration laden
				CoreAdminStaticConfiguration config = new CoreAdminStaticConfiguration();

				string myDir = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
				string globalConfigPath = System.IO.Path.Combine(myDir, "global.config");
				// The file is read and written straight back to the same path, and the debug log
				// is then directed to the installation directory.
				config.LoadFrom(globalConfigPath);
				config.SaveAs(globalConfigPath);
				DebugLog.LogFileDirectory = myDir;
                #endregion

				this.coreAdminServiceProcessInstaller = new ServiceProcessInstaller();
				this.coreAdminServiceInstaller = new ServiceInstaller();

				// Username and password are set only for the User account type; other account
				// types get no credentials.
				this.coreAdminServiceProcessInstaller.Account = config.ServiceAccountType;
				if (config.ServiceAccountType == System.ServiceProcess.ServiceAccount.User)
				{
					this.coreAdminServiceProcessInstaller.Password = config.ServicePassWord;
					this.coreAdminServiceProcessInstaller.Username = config.ServiceUserName;
				}

				this.coreAdminServiceInstaller.ServiceName = config.ServiceName; // muss mit Global.config übereinstimmen
				this.coreAdminServiceInstaller.StartType = System.ServiceProcess.ServiceStartMode.Automatic;

				// The comma-separated list is split and empty entries are dropped, so "A,,B,"
				// yields A and B. If nothing remains, ServicesDependedOn is left unset.
				string [] existenceServiceNames = config.DependentServiceNames.Split(new char[]{','});
				ArrayList bestehendeServices = new ArrayList();
				foreach(string existenceServiceName in existenceServiceNames)
				{
					if(!existenceServiceName.Equals(string.Empty))
						bestehendeServices.Add(existenceServiceName);
				}
				if(bestehendeServices.Count > 0)
				{
					//Pflichtfelder für ServiceStartMode.Automatic
					string[] dependentServices = new string[bestehendeServices.Count];
					bestehendeServices.CopyTo(dependentServices);
					this.coreAdminServiceInstaller.ServicesDependedOn = dependentServices;
				}
				// Only the service installer's events are hooked, and MyBeforeInstall and
				// MyBeforeUnInstall do nothing.
				this.coreAdminServiceInstaller.BeforeInstall += new InstallEventHandler(MyBeforeInstall);
				this.coreAdminServiceInstaller.Committed += new InstallEventHandler(MyAfterCommit);
				this.coreAdminServiceInstaller.AfterRollback += new InstallEventHandler(this.MyAfterRollback);
				this.coreAdminServiceInstaller.BeforeUninstall +=new InstallEventHandler(MyBeforeUnInstall);
				this.coreAdminServiceInstaller.AfterUninstall +=new InstallEventHandler(MyAfterUnInstall);

				this.Installers.AddRange(new System.Configuration.Install.Installer[] {
																						  this.coreAdminServiceProcessInstaller,
																						  this.coreAdminServiceInstaller});
				string logInfo = "CAServiceInstaller instanziert. ";
				logInfo += string.Format("Config aus {0} geladen. ", globalConfigPath);
				logInfo += string.Format("Daten: ServiceName={0}, StartType={1}, ServicesDependedOn={2}", 
					this.coreAdminServiceInstaller.ServiceName, 
					this.coreAdminServiceInstaller.StartType,
					CommaSeparated.GetList(this.coreAdminServiceInstaller.ServicesDependedOn));
				// GetEntryAssembly can return null when the installer is loaded from unmanaged
				// code, so the text null is logged in that case.
				string entryAssembly = "null";
				if (Assembly.GetEntryAssembly() != null)
				{
					entryAssembly = Assembly.GetEntryAssembly().Location;
				}
				logInfo += string.Format(" EntryAssembly:{0}", entryAssembly);
				EventLogWriter.WriteInfo(myEventlog, logInfo);
            }
			catch(Exception ex)
			{
				DebugLog.WriteLine("Fehler:\r\n{0}", new ExceptionInfo(ex));
				throw;
			}
		}

		/// <summary>
		/// Rethrowing leaves the installation failed, so the installer framework rolls it back,
		/// which ends in MyAfterRollback writing its error entry.
		/// </summary>
		public override void Install(IDictionary stateSaver)
		{
			try
			{
				// Errors from the base install are written to the event log and rethrown.
				base.Install (stateSaver);
			}
			catch(Exception ex)
			{
				EventLogWriter.WriteError(myEventlog, new ExceptionInfo(ex).ToString());
				throw;
			}
		}

		public override void Uninstall(IDictionary savedState)
		{
			base.Uninstall (savedState);
		}

		private void MyBeforeInstall(object sender, InstallEventArgs e)
		{
		}
		private void MyBeforeUnInstall(object sender, InstallEventArgs e)
		{
			;
		}
		private void MyAfterUnInstall(object sender, InstallEventArgs e)
		{
			// Runs after the service is removed. A failure to remove the services is written to
			// the event log, and even a failing write is swallowed, so the folder cleanup below
			// always runs.
			DebugLog.WriteLine("Deinstalliere nun installierte Services...");
			try
			{
				ServiceInstallationLog log = new ServiceInstallationLog("");
				log.DoReallyDeinstallAllRegisteredServices(myEventlog);
			}
			catch(Exception ex)
			{
				try
				{
					EventLogWriter.WriteError(myEventlog, new ExceptionInfo(ex).ToString());
				}
				catch
				{
					;
				}
			}
			DebugLog.WriteLine("Deinstallation der installierten Services abgeschlossen.");

			DebugLog.WriteLine("Lösche nun bin.old Verzeichnisse...");
			try
			{
				// Starts from the parent of the assembly's directory. The loop checks ten names,
				// bin.old for i = 0 and then bin.old1 to bin.old9, and a missing folder is
				// skipped.
				string solutionDir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
				solutionDir = Path.GetDirectoryName(solutionDir);
				for(int i=0; i<10; i++)
				{
					string dirName = "bin.old";
					if(i>0)
					{
						dirName += i.ToString();
					}
					string path = Path.Combine(solutionDir, dirName);
					this.DeleteDirectory(path);
				}
			}
			catch(Exception ex)
			{
				DebugLog.WriteLine("Fehler beim Löschen:\r\n" + new ExceptionInfo(ex).ToString());
			}
			DebugLog.WriteLine("Löschen abgeschlossen.");
		}
		/// <summary>
		/// Raised only once the whole installation is committed.
		/// </summary>
		private void MyAfterCommit(object sender, InstallEventArgs e)
		{
			EventLogWriter.WriteInfo(myEventlog, "Processinstallation wurde ordnungsgemäß abgeschlossen.");
		}
		private void MyAfterRollback(object sender, InstallEventArgs e)
		{
			EventLogWriter.WriteError(myEventlog, "Processinstallation wurde NICHT ordnungsgemäß abgeschlossen und es wurde versucht, die begonnene Installation rückgängig zu machen.");
		}

		/// <summary>
		/// Deletes the folder with all its contents if it exists. Any error is logged and
		/// swallowed, so one locked folder does not stop the loop in MyAfterUnInstall.
		/// </summary>
		private void DeleteDirectory(string yPath)
		{
			try
			{
				if(Directory.Exists(yPath))
				{
					Directory.Delete(yPath, true);
				}
			}
			catch(Exception ex)
			{
				try
				{
					DebugLog.WriteLine("Fehler beim Löschen von Verzeichnis {0}:\r\n{1}", yPath, new ExceptionInfo(ex));
				}
				catch
				{
					;
				}
			}
		}

		#region Vom Komponenten-Designer generierter Code
		/// <summary>
		/// Erforderliche Methode für die Designerunterstützung.
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor bearbeitet werden.
		/// </summary>
		private void InitializeComponent()
		{
		}
		#endregion
	}
}
