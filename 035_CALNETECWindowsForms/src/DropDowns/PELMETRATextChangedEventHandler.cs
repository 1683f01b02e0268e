using System;

namespace CALNETEC.Windows.Forms
{
	/// <summary>
	/// Signature for text change events that tell an interactive change from a timer one.
	/// </summary>
	public delegate void PELMETRATextChangedEventHandler(Object sender, PELMETRATextChangedEventArgs e);
}
