using System;

namespace CALNETEC.Common
{
    /// <summary>
    /// Enum with semantics of the Overwrite flag.
    /// </summary>
    [global::System.Serializable]
    public enum CALNETECCacheOverwriteMode
    {
        /// <summary>
        /// TryOverwrite is zero, which makes it the default when nothing is set.
        /// </summary>
        TryOverwrite = 0,
        DoNotOverwrite = 1,
        Overwrite = 2

    }
}
