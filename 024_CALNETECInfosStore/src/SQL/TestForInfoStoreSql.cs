/*
 * Console entry point that builds an info store over a SQL Server transaction manager, then
 * requests a serializable transaction provider named "Main" and the root node, passing an
 * exception listener along with the root lookup.
 */
using System;

using CALNETEC.Infos.Store.Remoting;
using CALNETEC.Infos.Store.Remoting.SQL;
using CALNETEC.Common.SQL;
using CALNETEC.Common.Exceptions;

namespace CALNETEC.Infos.Store.SQL
{
    public class testForInfoStoreSql
    {
        public static void Main()
        { InfoStore ix = new InfoStore(new TransactionManager(new SqlServerConnectionData("SQLSERVER", "sa", "<password>", "MessageToolKonfigDB")), null);
            var x = ix.InfoStoreSql;
            ix.GetSerializableTransactionProvider("Main");
            ExceptionListener exl = new ExceptionListener("Test");
            ix.GetInfoNode(InfoNodePath.RootPath, exl);
            
            // Keeps the console open until a line is entered.
            Console.ReadLine();
        }

        /// <summary>
        /// Walks the node tree depth-first, handing each child a level one deeper; for example, the
        /// root at level 0 gives its children 1 and their children 2.
        /// </summary>
        static void ShowNodeInfo(NodeInfoWithContent yInfo, int ylevel)
        {
            string currIndent = new String('\t', ylevel);

            foreach (NodeInfoWithContent subInfo in yInfo.SubNodes)
            {
                ShowNodeInfo(subInfo, ylevel+1);
            }
        }
    }
}
