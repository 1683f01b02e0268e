/*
 * Defines a callback signature taking a sender and SingleThreadWorkerEventArgs.
 */
using CALNETEC.Common.Exceptions;
using System.Runtime;

namespace CALNETEC.Common.Threading
{
	public delegate void SingleThreadWorkerDelegate
		(object ySender, SingleThreadWorkerEventArgs yArgs);
}
