/*
 * Kinds of source for event log entries; Undefined is 0 and Test 99.
 */
using System;

namespace CALNETEC.Environment.Data.Admin.EventLog
{
	[Serializable]
	public enum CAEventSourceType
	{
		Undefined = 0,
		CoreAdmin = 1,
		Core = 2,
		DataBase = 3,
		CoreModule = 4,
		CoreClient = 5,
		Test = 99
	}
}
