/*
 * Declares serializable enums for the kind of a search part and for the boolean operator that
 * joins parts.
 */
using System;

using CALNETEC.Common.Exceptions;

namespace CALNETEC.Common.Searching
{
	#region [Aufzählungen...]

	[Serializable]
	public enum SearchPartType
	{
		IstGenau,
		Enthaelt,
		FormsOf,
		SoundEx
	}

	[Serializable]
	public enum SearchPartBoolOperator
	{
		Or,
		And,
		AndNot,
		Near
	}

	#endregion
}
