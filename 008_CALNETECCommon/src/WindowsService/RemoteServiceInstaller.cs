/*
 * Installs, rolls back and uninstalls a Windows service, either on the local machine by deferring
 * to the framework ServiceInstaller, or on the machine named in MachineName by calling that
 * machine's Service Control Manager directly. For a remote target, Install takes the account from
 * a ServiceProcessInstaller found as the parent or among its siblings. It then builds the quoted
 * executable path and the double-null-terminated dependency list, creates the service and records
 * "installed" in the state dictionary. Rollback removes the service only when that flag is set,
 * while Uninstall always removes it. Removal stops a running service before deleting it, and every
 * Service Control Manager handle is closed in a finally block.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Globalization;
using System.Resources;
using System.ServiceProcess;
using System.Text;
using CALNETEC.Common.WindowsService.Native;

namespace CALNETEC.Common.WindowsService
{
	/// <summary>
	/// ServiceInstaller, der einen Windows Service auch auf einem anderen Rechner (MachineName)
	/// installieren und deinstallieren kann. Auf dem lokalen Rechner (".") arbeitet er wie der
	/// ServiceInstaller des Frameworks.
	/// </summary>
	public class RemoteServiceInstaller : ServiceInstaller
	{
		/// <summary>
		/// Created on the first ResGetString call and shared by all instances; it reads the
		/// resources of the System.ServiceProcess assembly, not of this one.
		/// </summary>
		private static ResourceManager	_resources = null;

		/// <summary>
		/// Defaults to "." so a new installer behaves like the framework one until a machine name
		/// is set.
		/// </summary>
		private string					_machineName = ".";
		/// <summary>
		/// Install wraps this path in quotes unless it already contains a quote character.
		/// </summary>
		private string					_localExecutablePath = "";

		/// <summary>
		/// Rechner, auf dem der Service installiert wird ("." = lokal)
		/// </summary>
		public string MachineName
		{
			get { return _machineName; }
			set { _machineName = value; }
		}

		/// <summary>
		/// Pfad der EXE aus Sicht des Zielrechners; leer = "assemblypath" des Install-Contexts
		/// </summary>
		public string LocalExecutablePath
		{
			get { return _localExecutablePath; }
			set { _localExecutablePath = value; }
		}

		/// <summary>
		/// Liefert einen Text aus den Ressourcen von System.ServiceProcess, mit yArgs formatiert.
		/// </summary>
		public static string ResGetString(string yName, params object[] yArgs)
		{
			if (_resources == null)
				_resources = new ResourceManager("System.ServiceProcess", typeof(ServiceInstaller).Assembly);

			string text = _resources.GetString(yName, CultureInfo.CurrentUICulture);
			// Formatting happens only when arguments are passed, so a text without arguments and a
			// missing resource (null) both come back unchanged.
			if (text != null && yArgs != null && yArgs.Length > 0)
				text = string.Format(CultureInfo.CurrentCulture, text, yArgs);
			return text;
		}

		private bool IsRemote
		{
			// Only a value that IsNullOrEmptyTrimmed does not reject and that is not "." after
			// trimming counts as remote; for example " . " stays local.
			get { return !StringHelpers.IsNullOrEmptyTrimmed(_machineName) && _machineName.Trim() != "."; }
		}

		public override void Install(IDictionary stateSaver)
		{
			if (!IsRemote)
			{
				base.Install(stateSaver);
				return;
			}

			Context.LogMessage(ResGetString("InstallingService", ServiceName));

			// Konto vom ServiceProcessInstaller (Parent oder Geschwister) übernehmen
			ServiceProcessInstaller processInstaller = Parent as ServiceProcessInstaller;
			// When the parent is not itself a ServiceProcessInstaller, the first sibling of that
			// type under the same parent supplies the account.
			if (processInstaller == null && Parent != null)
			{
				foreach (object installer in Parent.Installers)
				{
					processInstaller = installer as ServiceProcessInstaller;
					if (processInstaller != null) break;
				}
			}
			if (processInstaller == null)
				throw new InvalidOperationException(ResGetString("NoInstaller"));

			string userName = null;
			string password = null;
			// LocalSystem and any other account value leave both userName and password null, and
			// CreateService receives them that way.
			switch (processInstaller.Account)
			{
				case ServiceAccount.LocalService:
					userName = "NT AUTHORITY\\LocalService";
					break;
				case ServiceAccount.NetworkService:
					userName = "NT AUTHORITY\\NetworkService";
					break;
				case ServiceAccount.User:
					userName = processInstaller.Username;
					password = processInstaller.Password;
					break;
			}

			string moduleFileName = _localExecutablePath;
			if (StringHelpers.IsNullOrEmptyTrimmed(moduleFileName))
				moduleFileName = Context.Parameters["assemblypath"];
			if (StringHelpers.IsNullOrEmptyTrimmed(moduleFileName))
				throw new InvalidOperationException(ResGetString("FileName"));
			// A path that contains a quote character anywhere is passed unchanged; otherwise
			// C:\Svc\My Svc.exe becomes "C:\Svc\My Svc.exe", so the space does not split the
			// command line.
			if (moduleFileName.IndexOf('"') == -1)
				moduleFileName = "\"" + moduleFileName + "\"";

			// Checked before the Service Control Manager is opened, so a display name of 256 or
			// more characters fails without contacting the target machine.
			if (DisplayName.Length > 255)
				throw new ArgumentException(ResGetString("DisplayNameTooLong", DisplayName));

			// Abhängigkeiten: durch \0 getrennt, mit \0\0 beendet
			string servicesDependedOn = null;
			// Example: ["RpcSs", "Tcpip"] becomes "RpcSs\0Tcpip\0\0"; with no dependencies, null
			// is passed instead of an empty list.
			if (ServicesDependedOn.Length > 0)
			{
				StringBuilder builder = new StringBuilder();
				foreach (string dependedOn in ServicesDependedOn)
				{
					builder.Append(dependedOn);
					builder.Append('\0');
				}
				builder.Append('\0');
				servicesDependedOn = builder.ToString();
			}

			// Mehrere Services im selben Installer teilen sich einen Prozess
			uint serviceType = (uint)SERVICE_TYPES.SERVICE_WIN32_OWN_PROCESS;
			// Counts every ServiceInstaller under the same parent, this one included; a count of
			// two or more switches to the shared-process type.
			int serviceInstallerCount = 0;
			if (Parent != null)
			{
				foreach (object installer in Parent.Installers)
				{
					if (installer is ServiceInstaller) serviceInstallerCount++;
				}
			}
			if (serviceInstallerCount > 1)
				serviceType = (uint)SERVICE_TYPES.SERVICE_WIN32_SHARE_PROCESS;

			// Full access includes the right to create services; on failure the last Win32 error
			// is attached as the inner exception.
			IntPtr scManager = WindowsServiceAPI.OpenSCManager(_machineName, null, WindowsServiceAPI.SC_MANAGER_ALL_ACCESS);
			if (scManager == IntPtr.Zero)
				throw new InvalidOperationException(ResGetString("OpenSC", _machineName), new Win32Exception());

			IntPtr service = IntPtr.Zero;
			try
			{
				service = WindowsServiceAPI.CreateService(scManager, ServiceName, DisplayName, WindowsServiceAPI.SERVICE_ALL_ACCESS,
					serviceType, (uint)StartType, WindowsServiceAPI.SERVICE_ERROR_NORMAL, moduleFileName, null, IntPtr.Zero,
					servicesDependedOn, userName, password);
				if (service == IntPtr.Zero)
					throw new Win32Exception();

				// Set only after CreateService returned a handle, so Rollback deletes nothing when
				// creation failed.
				stateSaver["installed"] = true;
			}
			finally
			{
				if (service != IntPtr.Zero)
					WindowsServiceAPI.CloseServiceHandle(service);
				WindowsServiceAPI.CloseServiceHandle(scManager);
			}

			Context.LogMessage(ResGetString("InstallOK", ServiceName));
		}

		public override void Rollback(IDictionary savedState)
		{
			if (!IsRemote)
			{
				base.Rollback(savedState);
				return;
			}

			// The key is missing when Install never reached this point, so only a stored true
			// triggers removal.
			object installed = savedState["installed"];
			if (installed is bool && (bool)installed)
				RemoveRemoteService();
		}

		public override void Uninstall(IDictionary savedState)
		{
			if (!IsRemote)
			{
				base.Uninstall(savedState);
				return;
			}

			// Unlike Rollback, this consults no saved flag; the service is removed whenever this
			// runs for a remote machine.
			RemoveRemoteService();
		}

		/// <summary>
		/// Hält den Service auf MachineName an, falls er läuft, und löscht ihn.
		/// </summary>
		private void RemoveRemoteService()
		{
			Context.LogMessage(ResGetString("ServiceRemoving", ServiceName));

			// Ein laufender Service würde erst nach dem Anhalten wirklich entfernt
			using (ServiceController controller = new ServiceController(ServiceName, _machineName))
			{
				// Any status other than Stopped, such as Paused or StartPending, leads to Stop. If
				// the service has not stopped within 30 seconds, WaitForStatus throws a timeout
				// exception and the deletion below never runs.
				if (controller.Status != ServiceControllerStatus.Stopped)
				{
					controller.Stop();
					controller.WaitForStatus(ServiceControllerStatus.Stopped, TimeSpan.FromSeconds(30));
				}
			}

			IntPtr scManager = WindowsServiceAPI.OpenSCManager(_machineName, null, WindowsServiceAPI.SC_MANAGER_ALL_ACCESS);
			if (scManager == IntPtr.Zero)
				throw new InvalidOperationException(ResGetString("OpenSC", _machineName), new Win32Exception());

			IntPtr service = IntPtr.Zero;
			try
			{
				// Only DELETE access is requested, which is the right DeleteService needs on this
				// handle.
				service = WindowsServiceAPI.OpenService(scManager, ServiceName, WindowsServiceAPI.DELETE);
				if (service == IntPtr.Zero)
					throw new Win32Exception();

				// DeleteService marks the service for deletion; the Service Control Manager
				// removes it once all open handles to it, including this one closed below, are
				// released.
				if (!WindowsServiceAPI.DeleteService(service))
					throw new Win32Exception();
			}
			finally
			{
				if (service != IntPtr.Zero)
					WindowsServiceAPI.CloseServiceHandle(service);
				WindowsServiceAPI.CloseServiceHandle(scManager);
			}

			Context.LogMessage(ResGetString("ServiceRemoved", ServiceName));
		}
	}
}
