using System;

namespace CALNETEC.DataTransfer {
	#region enum EDTManagerExportMode
	//Class:			-
	//Base Classes:		-
	//Purpose:			defines which columns are exported
	[Serializable]
	public enum EDTManagerExportMode : int {
		AllColumns			= 0,
		OnlyPrimaryKeys		= 1,
		OnlyMappedColumns	= 2
	}
	#endregion
}
