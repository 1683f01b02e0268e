/*
 * Severity of an event log entry, from Undefined 0 to Error 3.
 */
using System;

namespace CALNETEC.Environment.Data.Admin.EventLog
{
	[Serializable]
	public enum CAEventType
	{
		Undefined = 0,
		Info = 1,
		Warning = 2,
		Error = 3
	}
}
