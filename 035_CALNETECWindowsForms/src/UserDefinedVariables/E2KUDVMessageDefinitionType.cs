/*
 * Message kinds 0 to 2, with Info (0) as the default value.
 */
using System;

namespace CALNETEC.Windows.Forms.UserDefinedVariables
{
	[Serializable]
	public enum E2KUDVMessageDefinitionType
	{
		Info		= 0,
		Warning		= 1,
		Error		= 2
	}
}
