#region Using Directives
using System;
using CALNETEC.Common.Exceptions;
#endregion

namespace CALNETEC.Windows.Forms.Gendering {
	/// <summary>
	/// Delegate zur Behandlung von Ereignissen ausgelöst von Rollen in einer Collection.
	/// </summary>
	public delegate void PELMETRATermDefinitionsEventHandler( object sender, PELMETRATermDefinitionsEventArgs e );

}
