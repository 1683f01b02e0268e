/*
 * Handler signature taking a sender and WatchedDirectoryFileEventArgs.
 */
namespace CALNETEC.Common.IO
{
	public delegate void WatchedDirectoryFileEventHandler ( object sender, WatchedDirectoryFileEventArgs yArgs ) ;
}
