/*
 * Bit-flag statuses that combine, for example Installed | Running gives 0xA; Unknown is zero.
 */
namespace CALNETEC.AdminClient.Remoting {
	
    using System;
	
	[Flags, Serializable]
    public enum CoreStatusType {
        Unknown = 0x0,
        NotInstalled = 0x1,
        Installed = 0x2,
        Stopped = 0x4,
        Running = 0x8,
        Stopable = 0x10,
    }    
}
