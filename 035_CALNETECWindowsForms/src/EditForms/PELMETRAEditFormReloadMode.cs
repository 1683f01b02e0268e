#region Using Directives
using System;
using CALNETEC.Common;
#endregion

namespace CALNETEC.Windows.Forms.EditForms {
	/// <summary>
	/// Reloadtype before or after save date.
	/// </summary>
	[Serializable]
	public enum PELMETRAEditFormReloadMode
	{
		/// <summary>
		/// Reload after save data.
		/// </summary>
		AfterSaveChanges = 0,

		/// <summary>
		/// Reload after discard data.
		/// </summary>
		AfterDiscardChanges = 1,

		/// <summary>
		/// Reload after lockstatus changed.
		/// </summary>
		LockStatusChanged = 2,

		/// <summary>
		/// User Defined
		/// </summary>
		UserDefined = 3
	}

}
