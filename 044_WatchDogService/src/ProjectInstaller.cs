/*
 * Registers the program as a Windows service at install time. The constructor reads the static
 * configuration, and InitializeComponent then uses it to set the process account, user name,
 * password and service name, with a manual start type and a fixed display name. The configuration
 * must be loaded before InitializeComponent runs, because that method reads _config.
 */
using System.Configuration.Install;
using CALNETEC.Environment.Data.Configuration.Static;
using System.Reflection;

namespace WatchDogService
{
    /// <summary>
    /// Installer-Klasse für den WatchDogService
    /// </summary>
	[System.ComponentModel.RunInstallerAttribute(true)]
	public class ProjectInstaller : System.Configuration.Install.Installer
	{
        private System.ServiceProcess.ServiceProcessInstaller serviceProcessInstaller1;
		private System.ServiceProcess.ServiceInstaller serviceInstaller1;
        private CoreStaticConfiguration _config;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Der Konstruktor des ProjectInstaller
		/// </summary>
		public ProjectInstaller()
		{
            // Load the Coreconfiguration
            _config = new CALNETEC.Environment.Data.Configuration.Static.CoreStaticConfiguration();
            // The config path is built from this assembly's own location, so WatchDogService.exe
            // reads WatchDogService.exe.config wherever the installer is run from.
            string sFile = Assembly.GetExecutingAssembly().Location;
            _config.ReadFromAppSettingsConfigFile(sFile + ".config");
            
			InitializeComponent();
		}

        /// <summary>
        /// Parametrisiert den ServiceProcessInstaller und den ServiceInstaller
        /// </summary>
		private void InitializeComponent()
		{	
			serviceProcessInstaller1 = new System.ServiceProcess.ServiceProcessInstaller();
            serviceInstaller1 = new System.ServiceProcess.ServiceInstaller();
            serviceInstaller1.StartType = System.ServiceProcess.ServiceStartMode.Manual;
            
            serviceProcessInstaller1.Account = _config.ServiceAccountType;
            serviceProcessInstaller1.Password = _config.ServicePassword;
            serviceProcessInstaller1.Username = _config.ServiceUserName; 

            serviceInstaller1.ServiceName = _config.ServiceName;
            serviceInstaller1.DisplayName = "CALNETEC WatchDog";
            this.Installers.AddRange(new System.Configuration.Install.Installer[] {this.serviceProcessInstaller1,
                                                                                   this.serviceInstaller1});

        }
	}
}
