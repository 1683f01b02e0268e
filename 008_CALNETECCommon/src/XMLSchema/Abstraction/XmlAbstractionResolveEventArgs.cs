/*
 * Declares a serializable handler delegate taking a sender and AbstractionAnyTypeResolveEventArgs.
 */
namespace CALNETEC.Common.XMLSchema.Abstraction
{
	using System;

	[Serializable]
	public delegate void AbstractionAnyTypeResolveEventHandler(object ySender, AbstractionAnyTypeResolveEventArgs yArgs);
}
