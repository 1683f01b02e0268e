/*
 * Serializable outcome of a log entry; None, with value zero, is the default.
 */
namespace CALNETEC.Common.JLog
{
	using System ;

 	[Serializable]
	public enum JLogEntrySuccess
	{
		None,
		Success,
		Fail,
		Cancelled,
		Rejected
	}
}
