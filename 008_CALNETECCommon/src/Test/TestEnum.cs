/*
 * Test enum with four implicitly numbered members, MeinWert as 0 through AuchEinWert as 3.
 */
namespace CALNETEC.Common.Test
{
	using System.Security.Cryptography;
	using System.Runtime.CompilerServices;

	public enum TestEnum
	{
		MeinWert,
		MeinWert1,
		MeinGanzAndererWert,
		AuchEinWert
	}
}
