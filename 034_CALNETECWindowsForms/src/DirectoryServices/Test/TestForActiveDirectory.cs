/*
 * Starts a test program that shows the container selection dialog modally and disposes it once the
 * dialog closes.
 */
using System.Windows.Forms;
using System.DirectoryServices;
using CALNETEC.Common.Net.DirectoryServices;

namespace CALNETEC.Windows.Forms.DirectoryServices.Test
{
  public class TestForActiveDirectory
  {
    public static void Main()
    {
      using (DlgSelectActiveDirectoryContainer activeDirectoryContainer = new DlgSelectActiveDirectoryContainer())
      {
        activeDirectoryContainer.ShowDialog();
      }
    }
  }
}
