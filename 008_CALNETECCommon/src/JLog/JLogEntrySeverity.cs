/*
 * Serializable severity levels for a log entry, from Info up to SecurityViolation.
 */
namespace CALNETEC.Common.JLog
{
	using System ;

 	[Serializable]
	public enum JLogEntrySeverity
	{
		Info,
		Warning,
		Error,
		SecurityViolation
	}
}
