/*
 * Event handler signature taking a sender and ExceptionInfoHandledEventArgs.
 */
namespace CALNETEC.Common.Exceptions
{
	public delegate void ExceptionInfoHandledEventHandler ( object ySender, ExceptionInfoHandledEventArgs yArgs ) ;
}
