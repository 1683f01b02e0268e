using System;

namespace CALNETEC.Windows.Forms
{
	/// <summary>
	/// Kind of form element a PELMETRABrowserFormParameter was read from; None when no element matched.
	/// </summary>
	[Serializable]
	public enum PELMETRABrowserFormInputType
	{
		None,
		Text,
		Password,
		Radio,
		Checkbox,
		Select,
		Textarea
	}
}
