#region Using Directives
using System;
using System.Windows.Forms;
using CALNETEC.Windows.Forms.Forms;
#endregion

namespace CALNETEC.Windows.Forms.EditForms {
	/// <summary>
	/// Definiert das Zustände des Schlosses für Datensätze in Bearbeitung.
	/// </summary>
	[Serializable]
	public enum PELMETRAEditFormLockState {
		/// <summary>
		/// FailedToLock is a result state, not a request. None is 0.
		/// </summary>
		None					= 0,
		HasOptimisticLock		= 1,
		IsExclusiveEditing		= 2,
		FailedToLock			= 3,
	}
}
