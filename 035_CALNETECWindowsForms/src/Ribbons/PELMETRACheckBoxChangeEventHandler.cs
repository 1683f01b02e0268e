using System;
using CALNETEC.Windows.Forms.CheckBoxes;

namespace CALNETEC.Windows.Forms.Ribbons
{
	/// <summary>
	/// Signature for check box changes of ribbon buttons.
	/// </summary>
	public delegate void PELMETRACheckBoxChangeEventHandler(Object sender, PELMETRACheckBoxChangeEventArgs e);
}
