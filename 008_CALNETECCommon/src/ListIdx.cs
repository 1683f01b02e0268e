/*
 * Declares two internal enums: one numbering kinds of object, the other bit flags for owner,
 * group, DACL and SACL.
 */
using System;

namespace CALNETEC.Common
{
    #region Verwaltungsenummerationen für die Security
    /// <summary>
    /// vom Typ int
    /// </summary>
    enum SeObjectType
    {
        /// <summary>
        /// Later members count up from zero, so RegistryWOW64Key is 12.
        /// </summary>
        UnknownObjectType = 0,
        FileObject,
        Service,
        Printer,
        RegistryKey,
        LMShare,
        KernelObject,
        WindowObject,
        DsObject,
        DsObjectAll,
        ProviderDefinedObject,
        WMIGUIDObject,
        RegistryWOW64Key
    }

    /// <summary>
    /// Each value is its own bit, so values combine with |; for example, Owner | DACL gives 5.
    /// </summary>
    [FlagsAttribute]
    enum SecurityInformation
    {
        Owner = 0x00000001,
        Group = 0x00000002,
        DACL = 0x00000004,
        SACL = 0x00000008
    };
    #endregion
}
