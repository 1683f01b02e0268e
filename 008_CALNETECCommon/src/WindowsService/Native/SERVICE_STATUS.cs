/*
 * Declares the Win32 SERVICE_STATUS record for passing to native service calls. Fields are laid
 * out in declaration order with byte packing, matching the native field order, and SizeOf holds
 * the marshalled size, computed once.
 */
using System.Runtime.InteropServices;

namespace CALNETEC.Common.WindowsService.Native
{
	/// <summary>
	/// The SERVICE_STATUS structure contains status information for a service.
	/// http://msdn.microsoft.com/library/default.asp?url=/library/en-us/services/services/service_status.asp
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack=1)]
	internal struct SERVICE_STATUS 
	{
		public SERVICE_TYPES			dwServiceType;
		
		public SERVICE_STATE			dwCurrentState;
		public uint						dwControlsAccepted;
		
		public uint						dwWin32ExitCode;
		public uint						dwServiceSpecificExitCode;
		
		/// <summary>
		/// The checkpoint and the wait hint, in milliseconds, tell the service manager that a
		/// pending start or stop is still making progress.
		/// </summary>
		public uint						dwCheckPoint;
		public uint						dwWaitHint;
		

		public static readonly int SizeOf = Marshal.SizeOf(typeof(SERVICE_STATUS));
	}
}
