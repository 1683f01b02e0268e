/*
 * Serializable flags for a user; LoginWithSID and UserDeactivated combine to 0x0003.
 */
namespace CALNETEC.Common.Infos
{
	using System ;

	[Serializable, Flags]
	public enum UserProperties
	{
		None = 0x0000,
		LoginWithSID = 0x0001,
		UserDeactivated = 0x0002
	}
}
