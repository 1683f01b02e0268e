/*
 * Mirrors Win32 service constants for service types, control codes, accepted controls and service
 * states. The unsigned enums match the DWORD fields of the Windows service API.
 */
namespace CALNETEC.Common.WindowsService.Native
{
	using System;

	#region [ Win32Api - hilfsweise Typen (vs EitherOr) ]
	/// <summary>
	/// Service-Types  = SERVICE_KERNEL_DRIVER
	///				   | SERVICE_FILE_SYSTEM_DRIVER
	///				   | SERVICE_WIN32_OWN_PROCESS
	///				   | SERVICE_WIN32_SHARE_PROCESS
	///				   | SERVICE_INTERACTIVE_PROCESS
	/// </summary>
	[Flags]
	internal enum SERVICE_TYPES
	{
		/// <summary>
		/// Bits are distinct, so types combine: SERVICE_WIN32_OWN_PROCESS |
		/// SERVICE_INTERACTIVE_PROCESS gives 0x110.
		/// </summary>
		SERVICE_KERNEL_DRIVER						= 0x00000001,
		SERVICE_FILE_SYSTEM_DRIVER					= 0x00000002,
		SERVICE_WIN32_OWN_PROCESS					= 0x00000010,
		SERVICE_WIN32_SHARE_PROCESS					= 0x00000020,
		SERVICE_INTERACTIVE_PROCESS					= 0x00000100,
	};

	/// <summary>
	/// Values are consecutive codes from 1 to 0x0E rather than separate bits, so they are compared
	/// one at a time. OR-ing them merges codes: STOP | PAUSE gives 3, the value of CONTINUE.
	/// </summary>
	[Flags]
	internal enum SERVICE_CONTROL : uint
	{
		STOP										= 0x00000001,
		PAUSE										= 0x00000002,
		CONTINUE									= 0x00000003,
		INTERROGATE									= 0x00000004,
		SHUTDOWN									= 0x00000005,
		PARAMCHANGE									= 0x00000006,
		NETBINDADD									= 0x00000007,
		NETBINDREMOVE								= 0x00000008,
		NETBINDENABLE								= 0x00000009,
		NETBINDDISABLE								= 0x0000000A,
		DEVICEEVENT									= 0x0000000B,
		HARDWAREPROFILECHANGE						= 0x0000000C,
		POWEREVENT									= 0x0000000D,
		SESSIONCHANGE								= 0x0000000E
	}
		
	/// <summary>
	/// Each value here is its own bit, so several combine: STOP | SHUTDOWN is 0x05.
	/// </summary>
	[Flags]
	internal enum SERVICE_ACCEPT : uint
	{
		STOP										= 0x00000001,
		PAUSE_CONTINUE								= 0x00000002,
		SHUTDOWN									= 0x00000004,
		PARAMCHANGE									= 0x00000008,
		NETBINDCHANGE								= 0x00000010,
		HARDWAREPROFILECHANGE						= 0x00000020,
		POWEREVENT									= 0x00000040,
		SESSIONCHANGE								= 0x00000080,
	}

	/// <summary>
	/// Has no Flags attribute and holds a single state numbered 1 to 7.
	/// </summary>
	internal enum SERVICE_STATE : uint
	{
		SERVICE_STOPPED								= 0x00000001,
		SERVICE_START_PENDING						= 0x00000002,
		SERVICE_STOP_PENDING						= 0x00000003,
		SERVICE_RUNNING								= 0x00000004,
		SERVICE_CONTINUE_PENDING					= 0x00000005,
		SERVICE_PAUSE_PENDING						= 0x00000006,
		SERVICE_PAUSED								= 0x00000007,
	}
	#endregion
}
