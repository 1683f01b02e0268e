#region Using Directives
using System;
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC.Windows.Forms.Images;
#endregion

namespace CALNETEC.Windows.Forms.Gendering {
	/// <summary>
	/// Definiert die zur Verfügung stehenden Term-Typen.
	/// </summary>
	[Serializable]
	public enum PELMETRATermClassType {
		/// <summary>
		/// Explicit values, because the numbers may be stored. Undefined is 0 and is the default.
		/// </summary>
		Undefined	= 0,
		Verb		= 1,
		Noun		= 2,
		Subject		= 3,
		Role		= 4,
		Pronoun		= 5,
		Adjective	= 6
	}

	/// <summary>
	/// Delegate zur Behandlung von Ereignissen ausgelöst von Rollen.
	/// </summary>
	public delegate void PELMETRATermDefinitionEventHandler( object sender, PELMETRATermDefinitionEventArgs e );

}
