#region Using Directives
using System;
#endregion

namespace CALNETEC.Windows.Forms.EditForms {
	/// <summary>
	/// Flags for Closing via Form
	/// </summary>
	[Serializable]
	public enum PELMETRAEditFormClosingMode {
		/// <summary>
		/// NoCheckChanges is 0, so a default close does not ask about unsaved changes.
		/// </summary>
		NoCheckChanges = 0,
		CheckChanges = 1
	}
}
