using System;

namespace CALNETEC.Windows.Forms.Dialogs
{
	/// <summary>
	/// The panels a PELMETRADialogAsyncOperation shows beside its progress panel.
	/// </summary>
	[Flags]
	public enum PELMETRADialogAsyncPanels
	{
		None = 0,
		Messages = 0x01,
		Options = 0x02,
		Operations = 0x04,
		OperationOptions = 0x08,
		Start = 0x10,
		AllPanels = Messages | Options | Operations | OperationOptions | Start
	}

	/// <summary>
	/// Where a PELMETRADialogAsyncOperation docks its progress and start panels; Standard is
	/// progress at the top and start at the right.
	/// </summary>
	[Flags]
	public enum PELMETRADialogAsyncLayout
	{
		Standard = 0,
		ProgressBottom = 0x01,
		StartLeft = 0x02
	}
}
