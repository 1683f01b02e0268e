using System;

namespace CALNETEC.DataTransfer.Primitives {
	#region enum EDTFieldType
	//Class:			-
	//Base Classes:		-
	//Purpose:			defines the EDTFieldType
	[Serializable]
	public enum EDTFieldType : int {	//signed 32-bit(int) integral type
		Value				= 0,
		ReferencedFile		= 1
	}
	#endregion
}
