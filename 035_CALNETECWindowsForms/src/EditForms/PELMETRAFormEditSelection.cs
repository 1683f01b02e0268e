#region Using Directives
using System;
using CALNETEC.Common;
#endregion

namespace CALNETEC.Windows.Forms.EditForms {
	/// <summary>
	/// Delegate zur Behandlung von Metainfo Einträgen.
	/// </summary>
	public delegate void PELMETRAMetaInfoEntryEventHandler( object sender, PELMETRAMetaInfoEntryEventArgs e );

	/// <summary>
	/// Definiert die Selektionsmodi.
	/// </summary>
	[Serializable]
	public enum PELMETRAEditFormSelectMode
	{
		/// <summary>
		/// Nothing is 0, so edit forms do not offer selection by default.
		/// </summary>
		Nothing = 0,
		Choose = 1
	}
}
