/*
 * Console entry point that searches the naming context for user nodes with a given display name
 * and fills an ActiveDirectoryUserEntry from each hit. It disposes all found entries even if
 * filling fails. It then logs any collected errors and the entry for the current user.
 */
using CALNETEC.Common.Net.DirectoryServices;
using CALNETEC.Common.Exceptions;

namespace CALNETEC.Common.Net.DirectoryServices
{
	public class TestForDirectoryServices
	{
		public static void Main()
		{
			ExceptionListener	ex				= new ExceptionListener("TestForDirectoryServices");
			using (System.DirectoryServices.DirectoryEntry deRoot = ActiveDirectoryHelper.GetNamingContextROOT())
			{
				System.DirectoryServices.DirectoryEntry[]		deUsers		= ActiveDirectoryHelper.SearchForUserNodesByDisplayName(deRoot, "Erika Muster", ex);
				
				try
				{
					foreach (System.DirectoryServices.DirectoryEntry deUser in deUsers)
					{
						ActiveDirectoryUserEntry uUser = new ActiveDirectoryUserEntry();
						uUser.FillFrom(deUser);
					}
				}
				finally
				{
					ActiveDirectoryHelper.DisposeEntries(deUsers);
				}
			}
			ex.DebugLogIfCatchedExceptions();


			DebugLogI.WriteLine(ActiveDirectoryUserEntry.GetCurrentUserEntry());
		}
	}
}
