/*
 * Three-way classification of a token as file, property or value.
 */
namespace CALNETEC.Common.BelbeDorJSON
{
	public enum JSONTokenTyp
	{
		File,
		Property,
		Value
	}
}
