using System;

using CALNETEC.Common;
using CALNETEC.Common.IO;
using CALNETEC.Common.Exceptions;
using CALNETEC.Environment.Data.Configuration;
using CALNETEC.Environment.Data.Internet;
using CALNETEC.Update.Shared;

namespace CALNETEC.Environment.Data.UpdatePackages
{
    /// <summary>
    /// Gibt den aktuellen Dateityp in einer UpdatePackageDatei an.
    /// </summary>
    public enum UpdatePackageFileType 
    { 
        /// <summary>
        /// File for the update pool.
        /// </summary>
        UpdatePoolFile, 
        /// <summary>
        /// File with fix data.
        /// </summary>
        FixDataFile, 
        /// <summary>
        /// File with a core configuration.
        /// </summary>
        CoreConfigFile, 
        /// <summary>
        /// File with a universal configuration.
        /// </summary>
        UniversalConfigFile,
        /// <summary>
        /// File with a description.
        /// </summary>
        DescriptionFile
    }
}
