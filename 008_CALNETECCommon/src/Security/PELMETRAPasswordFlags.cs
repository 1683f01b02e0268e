using System;
using System.Diagnostics.CodeAnalysis;
using System.Security.Cryptography;

namespace CALNETEC.Common.Security
{
    [Serializable]
    [Flags]
    public enum PELMETRAPasswordFlags
    {
        None = 0,
        Uppercase = 1,
        Lowercase = 2,
        Numerics = 4,
        SpecialsLight = 8,
        SpecialsStrong = 16,
        AllowAmbigious = 32,

        /// <summary>
        /// AllowAmbigious is never in the OR, so masking it out changes nothing: (2 | 4) &amp; ~32
        /// = 6.
        /// </summary>
        ZLowNum = (Lowercase | Numerics) & (~AllowAmbigious),
        ZUpNum = (Uppercase | Numerics) & (~AllowAmbigious),
        ZUpLowNum = (Uppercase | Lowercase | Numerics) & (~AllowAmbigious),
        ZLowNumLight = ZLowNum | SpecialsLight,
        ZUpLowNumLight = ZUpLowNum | SpecialsLight,
        /// <summary>
        /// AllStrong = 31, every bit except AllowAmbigious.
        /// </summary>
        AllStrong = ZUpLowNumLight | SpecialsStrong,
        /// <summary>
        /// Vorgaben der Benutzerverwaltung: Def_1 für die Prüfung gesetzter Kennwörter, Def_2 für erzeugte
        /// Kennwörter, die die Prüfung mit Def_1 bestehen.
        /// </summary>
        Def_1 = ZUpLowNum,
        Def_2 = ZUpLowNum
    }
}
