#region Using Directives
using System;
#endregion

namespace CALNETEC.Windows.Forms.EditForms {
	/// <summary>
	/// Flags zur Bestimmung der Aktivierungsart für einen PELMETRA Edit Form.
	/// </summary>
	[Serializable]
	public enum PELMETRAEditFormActivationMode {
		/// <summary>
		/// Value 0 opens the form as if it were a new application, so it is what an unset mode
		/// gives.
		/// </summary>
		CreateFormForRunAsNewApplication = 0,
		CreateShowDialog = 1,
		CreateInSameThread = 2
	}
}
