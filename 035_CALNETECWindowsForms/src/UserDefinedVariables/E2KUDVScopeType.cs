/*
 * Variable scopes, with Undefined (0) as the default value.
 */
using System;

namespace CALNETEC.Windows.Forms.UserDefinedVariables
{
	[Serializable]
	public enum E2KUDVScopeType
	{
		Undefined = 0,
		Local = 1,
		Public = 2
	}
}
