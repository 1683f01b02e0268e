/*
 * Declares a non-generic event handler delegate taking a sender and TextTrafoZeileEventArgs.
 */
using System;



namespace CALNETEC.Common.TextTrafo
{
	#region [ Un-generischer Hilfstyp ]

	public delegate void TextTrafoZeileEventHandler(Object ySender, TextTrafoZeileEventArgs yArgs);

	#endregion
}
