/*
 * Tests MainInstaller.Install by driving its modal installer form from a timer in a fresh
 * temporary target directory. The tests check the defaults the form shows, the Global.config saved
 * on OK, the config file's contents after cancelling, and the SystemException thrown for a missing
 * installation type or a cancel. A separate test compares the embedded default Global.config with
 * the defaults of a new CoreAdminStaticConfiguration.
 */
using System;
using System.Collections;
using System.Configuration.Install;
using System.IO;
using System.ServiceProcess;
using System.Windows.Forms;
using CALNETEC.Environment.Data.Configuration.Static;
using CALNETEC.Install;
using Xunit;

namespace CALNETEC.Tests.Installing
{
	/// <summary>
	/// Runs MainInstaller.Install as an installer tool does (its Context holding TARGETDIR and
	/// INSTALLATIONTYPE) and works the modal FormCALNETECInstaller through a timer.
	/// </summary>
	public class MainInstallerTests : IDisposable
	{
		/// <summary>
		/// A new GUID per test instance keeps parallel or repeated runs from sharing a target
		/// directory.
		/// </summary>
		private readonly string _dir = Path.Combine(Path.GetTempPath(), "InstallTest" + Guid.NewGuid().ToString("N"));

		public MainInstallerTests()
		{
			// The bin folder must exist beforehand because Global.config is written or copied into
			// it.
			Directory.CreateDirectory(Path.Combine(_dir, "CoreAdminService", "bin"));
		}

		public void Dispose()
		{
			// Deletes recursively, so anything the installer wrote is removed too.
			Directory.Delete(_dir, true);
		}

		private string ConfigFile
		{
			get { return Path.Combine(_dir, "CoreAdminService", "bin", "Global.config"); }
		}

		/// <summary>
		/// Calls Install; the first tick hands the open installer form to yOnShown, every later tick
		/// closes what is still open, so a form that stays up fails the test instead of hanging it.
		/// </summary>
		private void Install(string yInstallationType, Action<Form> yOnShown)
		{
			MainInstaller installer = new MainInstaller();
			// The parameters are read from Context, so it must be set before Install is called.
			installer.Context = new InstallContext();
			installer.Context.Parameters["TARGETDIR"] = _dir;
			if (yInstallationType != null)
				installer.Context.Parameters["INSTALLATIONTYPE"] = yInstallationType;
			Exception fault = null;
			int ticks = 0;
			// This is the Windows Forms timer, so its Tick runs on the thread pumping messages for
			// the modal form while Install blocks.
			using (Timer timer = new Timer())
			{
				timer.Interval = 200;
				timer.Tick += (s, e) =>
				{
					// OpenForms is copied first, because closing a form changes that collection
					// during the loop.
					foreach (Form form in new ArrayList(Application.OpenForms))
					{
						if (ticks == 0 && form is FormCALNETECInstaller)
						{
							// An exception in the callback would otherwise be lost inside the
							// message loop; it is stored and the form is closed so that Install
							// can return.
							try { yOnShown(form); }
							catch (Exception ex) { fault = ex; form.Close(); }
						}
						else
							form.Close();
					}
					ticks++;
				};
				timer.Start();
				installer.Install(new Hashtable());
			}
			// The stored failure is rethrown only after Install has returned, so it surfaces as
			// the test's exception.
			if (fault != null)
				throw fault;
		}

		private static Control Find(Form yForm, string yName)
		{
			// Searches child controls recursively and takes the first match; if no control has
			// that name, the empty result makes the index throw.
			return yForm.Controls.Find(yName, true)[0];
		}

		[Fact]
		public void FormLoadsTheDefaultGlobalConfigAndOkSavesTheEditedSqlConnection()
		{
			string shown = null;
			Install("2", form =>
			{
				shown = string.Join("|", Find(form, "txtTargetDir").Text, Find(form, "txtServerName").Text, Find(form, "txtServerDatabase").Text,
					((CheckBox)Find(form, "chkServerSecurity")).Checked, Find(form, "txtEventlogName").Text, Find(form, "txtServiceName").Text,
					Find(form, "grpService").Enabled);
				Find(form, "txtServerName").Text = "sqlhost";
				Find(form, "txtServerUser").Text = "sa";
				Find(form, "txtServerPassword").Text = "geheim";
				Find(form, "txtServerDatabase").Text = "CALNETECTest";
				((CheckBox)Find(form, "chkServerSecurity")).Checked = false;
				((Button)Find(form, "btnOK")).PerformClick();
			});

			// These are the values shown for installation type "2": the target dir, server ".",
			// database CALNETECAdmin, integrated security on, event log CALNETEC, service
			// CoreAdminService, and an enabled service group.
			Assert.Equal(_dir + "|.|CALNETECAdmin|True|CALNETEC|CoreAdminService|True", shown);
			GlobalConfigData saved = new GlobalConfigData(ConfigFile);
			Assert.True(saved.Load());
			Assert.Equal("sqlhost|sa|geheim|CALNETECTest|False", string.Join("|", saved.SqlConnectionConfig.ServerName,
				saved.SqlConnectionConfig.UserName, saved.SqlConnectionConfig.Password, saved.SqlConnectionConfig.DatabaseName,
				saved.SqlConnectionConfig.IntegratedSecurity));
			// Values not edited in the form keep their defaults in the saved file.
			Assert.Equal("server", saved.CoreAdminServiceConfig.DependendServiceNames);
			Assert.Equal(ServiceAccount.LocalSystem, saved.CoreAdminServiceConfig.ServiceAccountType);

			// The CoreAdminService reads the same file through its static configuration.
			CoreAdminStaticConfiguration service = new CoreAdminStaticConfiguration();
			service.LoadFrom(ConfigFile);
			// The password is not compared here; only the saved GlobalConfigData check above
			// covers it.
			Assert.Equal("sqlhost|sa|CALNETECTest|False", string.Join("|", service.SqlServerDaten.ServerName,
				service.SqlServerDaten.UserName, service.SqlServerDaten.Database, service.SqlServerDaten.IntegratedSecurity));
		}

		[Fact]
		public void DefaultGlobalConfigHoldsTheCoreAdminDefaults()
		{
			// Writes the embedded default Global.config into the bin folder without running the
			// installer.
			using (Stream resource = typeof(MainInstaller).Assembly.GetManifestResourceStream("CALNETEC.Install.Global.config"))
			using (FileStream file = File.Create(ConfigFile))
				resource.CopyTo(file);
			CoreAdminStaticConfiguration loaded = new CoreAdminStaticConfiguration();
			loaded.LoadFrom(ConfigFile);

			Assert.True(new GlobalConfigData(ConfigFile).Load());
			// Loading the file must give the same settings as a new CoreAdminStaticConfiguration
			// that loaded nothing.
			Assert.Equal(Settings(new CoreAdminStaticConfiguration()), Settings(loaded));
		}

		private static string Settings(CoreAdminStaticConfiguration yConfig)
		{
			// Joins the settings into one string, so a single assert shows every mismatch at once.
			return string.Join("|", yConfig.EventLogName, yConfig.EventLogSource, yConfig.ServiceName, yConfig.ServiceAccountType, yConfig.DependentServiceNames, yConfig.ServiceUserName,
				yConfig.ServicePassWord, yConfig.SqlServerDaten.ServerName, yConfig.SqlServerDaten.Database, yConfig.SqlServerDaten.UserName, yConfig.SqlServerDaten.IntegratedSecurity);
		}

		[Fact]
		public void MissingInstallationTypeEndsInTheSetupErrorAndCancelInTheAbort()
		{
			// Without INSTALLATIONTYPE, Install throws the setup error and no config file is
			// written.
			SystemException setup = Assert.Throws<SystemException>(() => Install(null, form => { }));
			Assert.Equal("Fehler beim Abfragen der Setup-Informationen.", setup.Message);
			Assert.False(File.Exists(ConfigFile));

			// Clicking Cancel throws the abort message, yet the config file exists afterwards and
			// still holds the default server ".".
			SystemException cancel = Assert.Throws<SystemException>(() => Install("2", form => ((Button)Find(form, "btnCancel")).PerformClick()));
			Assert.Equal("Die Installation wurde durch den Benutzer abgebrochen.", cancel.Message);
			GlobalConfigData kept = new GlobalConfigData(ConfigFile);
			Assert.True(kept.Load());
			Assert.Equal(".", kept.SqlConnectionConfig.ServerName);
		}
	}
}
