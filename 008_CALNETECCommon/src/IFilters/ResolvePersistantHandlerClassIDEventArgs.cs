/*
 * Serializable handler signature taking a sender and ResolvePersistantHandlerClassIDEventArgs.
 */
namespace CALNETEC.Common.IFilters
{
	using System;

	[Serializable]
	public delegate void ResolvePersistantHandlerClassIDEventHandler(
		object ySender,
		ResolvePersistantHandlerClassIDEventArgs yArgs ) ;
}
