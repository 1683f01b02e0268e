/*
 * Long-backed flags that describe a machine's roles. Unknown is zero and each other member is a
 * single bit, so values combine with bitwise OR; for example, Workstation | Server is 0x3.
 */
namespace CALNETEC.Common.MachineManagement
{
	using System;

 	[Flags]
	public enum MachineTypes : long
	{
		Unknown = 0x00000000,
		Workstation = 0x00000001, 
		Server = 0x00000002, 
		MSSQLServer = 0x00000004, 
		DomainController = 0x00000008, 
		BackupDomainController = 0x00000010, 
		TimeSource = 0x00000020, 
		AppleFileProtocolServer = 0x00000040, 
		NovellServer = 0x00000080, 
		LanManDomainMember = 0x00000100, 
		PrinterQueServer = 0x00000200, 
		DialInServer = 0x00000400, 
		ServerXenix = 0x00000800, 
		/// <summary>
		/// ServerUnix has the same bit as ServerXenix, 0x800, so a value carrying that bit tests
		/// true for both.
		/// </summary>
		ServerUnix = 0x00000800, 
		NT = 0x00001000, 
		WindowsForWorkgroups = 0x00002000, 
		MSFileAndPrintServer = 0x00004000, 
		NTMemberServer = 0x00008000, 
		PotentialBrowser = 0x00010000, 
		BackupBrowser = 0x00020000, 
		MasterBrowser = 0x00040000, 
		DomainMasterBrowser = 0x00080000, 
		ServerOsf = 0x00100000, 
		ServerVms = 0x00200000, 
		Windows = 0x00400000, 
		DFSRoot = 0x00800000, 
		NTCluster = 0x01000000, 
		TerminalServer = 0x02000000, 
		ClusterVsNt = 0x04000000, 
		DCE = 0x10000000
    }
}
