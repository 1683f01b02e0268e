using System;

namespace CALNETEC.Common {
    /// <summary>
    /// Die bekannten Arten von Verben (Shell-Aktionen) einer Datei.
    /// </summary>
    [Serializable]
    public enum VerbWellKnownTyp {
        Open,
        OpenAsReadOnly,
        Edit,
        Print,
        PrintShowDialog,
        PrintTo
    }
}
