#region Using Directives
using System;
#endregion

namespace CALNETEC.Windows.Forms.EditForms {
	/// <summary>
	/// Definiert die Ergebnisse beim Speichern eines PELMETRA Edit Forms.
	/// </summary>
	[Serializable]
	public enum PELMETRAEditFormSavingResult {
		/// <summary>
		/// Undefinded is 0 and is what an unset result holds. Busy means no save took place.
		/// </summary>
		Undefinded	= 0,
		Busy		= 1,
		OK			= 2,
		Error		= 3,
	}
}
