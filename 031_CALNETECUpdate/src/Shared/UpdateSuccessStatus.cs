/*
 * Lists update outcome states with explicit integer values, where zero means Unknown.
 */
using System;

namespace CALNETEC.Update.Shared
{
	[Serializable]
	public enum UpdateSuccessStatus: int
	{
		Unknown = 0,
		Error = 1,
		OK = 2,
		Necessary = 3
	}
}
