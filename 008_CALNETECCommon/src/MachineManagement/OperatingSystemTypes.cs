/*
 * Operating system kinds numbered 0 to 5, with Unknown as zero.
 */
namespace CALNETEC.Common.MachineManagement
{
     public enum OperatingSystemTypes
    {
        Unknown = 0,
        DOS = 1,
        OS2 = 2,
        NT = 3,
        OSF = 4,
        VMS = 5
     }
}
