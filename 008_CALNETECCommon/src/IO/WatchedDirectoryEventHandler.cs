/*
 * Handler signature taking a sender and WatchedDirectoryEventArgs.
 */
namespace CALNETEC.Common.IO
{
	public delegate void WatchedDirectoryEventHandler ( object sender, WatchedDirectoryEventArgs yArgs ) ;
}
