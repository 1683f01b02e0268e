using System;

namespace CALNETEC.Windows.Forms.TextBoxes
{
	/// <summary>
	/// Flags; which way of closing a dialog with changed text asks first. Zero asks never.
	/// </summary>
	[Serializable, Flags]
	public enum PELMETRADialogConfirmChangesMode : int
	{
		None					= 0,
		ConfirmSaveChanges		= 1,
		ConfirmDiscardChanges	= 2,
	}
}
