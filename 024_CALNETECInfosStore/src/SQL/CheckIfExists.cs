/*
 * Defines a serializable two-state switch, On or Off, visible only inside this assembly.
 */
using System;

namespace CALNETEC.Infos.Store.SQL
{
    [Serializable]
    internal enum CheckIfExists
    {
        On,
        Off
    }

}
