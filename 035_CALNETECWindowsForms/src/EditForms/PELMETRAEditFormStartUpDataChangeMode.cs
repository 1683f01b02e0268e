#region Using Directives
using System;
#endregion

namespace CALNETEC.Windows.Forms.EditForms {
	/// <summary>
	/// Definiert wie sich der PELMETRAEditForms nach der Initialisierung im Zustand IsDataChanged verhält.
	/// </summary>
	[Serializable]
	public enum PELMETRAEditFormStartUpDataChangeMode {
		/// <summary>
		/// A standard implementation.
		/// It causes: in new Mode => PELMETRAFormEditBase is in IsDataChanged = true state by InitializeForm.
		/// In EditExisting Mode => PELMETRAFormEditBase is in IsDataChanged = false state by InitializeForm.
		/// </summary>
		Default = 0,

		/// <summary>
		/// This is the default Value. 
		/// It causes the PELMETRAEditForms to set the IsChanged flag if we are in a new state.
		/// In this way you dont have to implement this in all cases by hand.
		/// This is needed if you use the new(exitingholder) constructor
		/// </summary>
		SetChangedNewHolder = 1,

		/// <summary>
		/// Sometinmes it could be more usefull to set the IsChanged flag always (independent of the state)
		/// for example if you want to create an copy of an existing dataholder.
		/// remember: dataholder copies with identical id are not allways usefull, better: disable this feature if you do not want this.
		/// </summary>
		SetChangeAlways = 2
	}
}
