/*
 * Passes a SqlServerConnectionData to UpdateMethodBuilder, hands GetMethodForSeveralTablesBuild
 * the number 2 and three table names, writes the result to DebugLog, then waits for Enter.
 */
using System;
using CALNETEC.Common;
using CALNETEC.Common.SQL;
using CALNETEC.Update.Shared.Design;

namespace CALNETEC.Update.Test
{
	public class TestForUpdateMethodBuilder
	{
		public static void Main()
		{
			UpdateMethodBuilder umb = new UpdateMethodBuilder(new SqlServerConnectionData("sqlserver", "sa", "<password>", "CALNETECadmin"));
			DebugLog.WriteLine(umb.GetMethodForSeveralTablesBuild(2, new string[] {"UpdateDefinitions", "UpdateDependencies", "UpdateLog"}));
			Console.ReadLine();
		}
	}
}
