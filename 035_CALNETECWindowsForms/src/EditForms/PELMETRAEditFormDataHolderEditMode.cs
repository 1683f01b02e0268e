/*
 * Enumerates the four ways an edit form obtains its data holder.
 */
#region Using Directives
using System;
using System.Data.SqlTypes;
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC.Windows.Forms.Images;
#endregion

namespace CALNETEC.Windows.Forms.EditForms {
	/// <summary>
	/// Definiert das Verhalten bei Daten-Bean-Erstellung.
	/// </summary>
	[Serializable]
	public enum PELMETRAEditFormDataHolderEditMode {
		/// <summary>
		/// EditExisting is 0 and thus the default of an unset field.
		/// </summary>
		EditExisting = 0,
		AddNew = 1,
		InsertNew = 2,
		DuplicateExisting = 3
	}

}
