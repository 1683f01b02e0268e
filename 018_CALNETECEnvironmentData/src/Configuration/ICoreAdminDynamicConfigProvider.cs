/*
 * Declares access to the admin's dynamic configuration and to its log files: listing them,
 * downloading one by name, or writing them compressed into a stream.
 */
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC.Environment.Data.Configuration.Dynamic;

namespace CALNETEC.Environment.Data.Configuration
{
    public interface ICoreAdminDynamicConfigProvider
    {
        CoreAdminDynamicConfiguration CoreAdminDynamicConfiguration { get; }
        bool WriteCompressedCoreAdminLogFiles(System.IO.Stream yStream, ExceptionListener yListener);
        AdminLogFileInfo[] ListLogFiles(ExceptionListener yListener);
        TransferStreamHolder DownloadLogFile(string yFileName, ExceptionListener yListener);
    }
}
