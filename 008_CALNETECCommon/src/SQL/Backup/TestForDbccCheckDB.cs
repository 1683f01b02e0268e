/*
 * Console entry point that runs only the CHECKDB check of SqlBackupWrapper against one database,
 * with no backup, then writes any exceptions the listener caught to the debug log.
 */
using System;
using CALNETEC.Common.SQL.Backup;

namespace CALNETEC.Common.SQL.Backup
{
    class TestForDbccCheckDB
    {
        [STAThread]
        static void Main(string[] args)
        {
            var sqlBakWrap = new SqlBackupWrapper(new SqlServerConnectionData("sqlserver.example", "sa", "<password>"));
            sqlBakWrap.DatabaseName = "CALNETECAdminV2_41";

            var exceptionListener = new CALNETEC.Common.Exceptions.ExceptionListener("Checkirt");

            sqlBakWrap.CheckDB(exceptionListener);

            exceptionListener.DebugLogIfCatchedExceptions();
        }
    }
}
