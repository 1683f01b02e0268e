/*
 * Undefined is -1, so default(PELMETRAInfoScopeType) is System (0), not Undefined.
 */
using System;

namespace CALNETEC.Windows.Forms.Settings
{
	[Serializable]
	public enum PELMETRAInfoScopeType
	{
		Undefined			= -1,
		System				= 0,
		UserPublic			= 1,
		UserPrivate			= 2,
		UserWorkstation		= 3,
		WorkstationPublic	= 4,
		UserPublished		= 5
	}
}
