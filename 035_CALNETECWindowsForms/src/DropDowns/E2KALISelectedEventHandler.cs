using System;

namespace CALNETEC.Windows.Forms
{
	/// <summary>
	/// Signature for events that carry a selected annotated list item.
	/// </summary>
	public delegate void E2KALISelectedEventHandler(Object sender, E2KALISelectedEventArgs e);
}
