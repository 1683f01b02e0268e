/*
 * Declares advapi32 P/Invoke entry points for the Windows service control manager and the
 * constants passed to them. Callers open the manager with OpenSCManager, create or open a service
 * through that handle, may delete it, and release every handle with CloseServiceHandle.
 */
namespace CALNETEC.Common.WindowsService.Native
{
	using System;
	using System.Runtime.InteropServices;

	/// <summary>
	/// Win32-Service-API (advapi32): Status melden, Dienste auf einem (auch entfernten) Rechner
	/// anlegen und löschen.
	/// </summary>
	internal class WindowsServiceAPI
	{
		/// <summary>
		/// Access masks for OpenSCManager and for OpenService or CreateService; DELETE alone is
		/// enough for DeleteService.
		/// </summary>
		internal const uint SC_MANAGER_ALL_ACCESS					= 0x000F003F;
		internal const uint SERVICE_ALL_ACCESS						= 0x000F01FF;
		internal const uint DELETE									= 0x00010000;
		/// <summary>
		/// Passed as dwErrorControl to CreateService.
		/// </summary>
		internal const uint SERVICE_ERROR_NORMAL					= 0x00000001;

		[DllImport("advapi32.dll", SetLastError = true)]
		internal static extern bool SetServiceStatus(IntPtr hServiceStatus, ref SERVICE_STATUS lpServiceStatus);

		[DllImport("advapi32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
		internal static extern IntPtr OpenSCManager(string lpMachineName, string lpDatabaseName, uint dwDesiredAccess);

		/// <summary>
		/// Returns IntPtr.Zero on failure; SetLastError keeps the error code for
		/// Marshal.GetLastWin32Error.
		/// </summary>
		[DllImport("advapi32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
		internal static extern IntPtr CreateService(IntPtr hSCManager, string lpServiceName, string lpDisplayName,
			uint dwDesiredAccess, uint dwServiceType, uint dwStartType, uint dwErrorControl, string lpBinaryPathName,
			string lpLoadOrderGroup, IntPtr lpdwTagId, string lpDependencies, string lpServiceStartName, string lpPassword);

		[DllImport("advapi32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
		internal static extern IntPtr OpenService(IntPtr hSCManager, string lpServiceName, uint dwDesiredAccess);

		[DllImport("advapi32.dll", SetLastError = true)]
		internal static extern bool DeleteService(IntPtr hService);

		[DllImport("advapi32.dll", SetLastError = true)]
		internal static extern bool CloseServiceHandle(IntPtr hSCObject);
	}
}
