//-------------------------------------------------------------
using System;
using System.Data.SqlClient;
using CALNETEC.Common.Exceptions;

namespace CALNETEC.Common.SQL
{
    //---------------------------------------------------------
    /// <summary>
    /// LogicalFileStatus ist Enumeration
    /// </summary>
    [Serializable()][Flags()]
    public enum LogicalFileStatusType
    {
        /// <summary>
        /// This is a flags set with the bits 1, 2, 64, 128, 16384, 32768 and 1048576. For example,
        /// DataFile | GrowthIsPercent = 1048578.
        /// </summary>
        Undefined                    = 0,
        DefaultMedia                 = 1, // Im Fall DataFile: os_file_name ist leer!!!
        DataFile                     = 2,
        LogFile                      = 64, //extended flags
        LastWrittenSinceBackup       = 128, //extended flags
        ImplicitlyCreated            = 16384, //extended flags
        CreatedWhileDBCreation       = 32768, //extended flags
        GrowthIsPercent              = 1048576 //extended flags
    }
    //---------------------------------------------------------
}
//-------------------------------------------------------------
