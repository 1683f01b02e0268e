/*
 * Turns a lock-hint value into SQL table-hint text with spaces around it for splicing into
 * queries. Other values give an empty string.
 */
namespace CALNETEC.Common.SQL.FileSpace
{
	public static class SqlFSLockHintHelper
	{
		public static string GetLockHintText(SqlFSLockHint yLockHint)
		{
			switch (yLockHint)
			{
				case SqlFSLockHint.EnsureXLock:
					return " WITH (XLOCK) ";
				case SqlFSLockHint.UseNoLock:
					return " WITH (NOLOCK) ";
				default:
					return "";
			}
		}
	}
}
