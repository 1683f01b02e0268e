/*
 * Day-of-week enum whose zero value is Undefined, so the seven days take the values 1 to 7.
 */
namespace CALNETEC.Common.Helpers
{
	using System ;

 	[Serializable]
	public enum PELMETRADayOfWeek
	{
		Undefined,
		Montag,
		Dienstag,
		Mittwoch,
		Donnerstag,
		Freitag,
		Samstag,
		Sonntag
	}
}
