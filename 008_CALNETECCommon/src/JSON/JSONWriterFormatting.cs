/*
 * Serializable writer layout choice: Default, the zero value, or Indented.
 */
namespace CALNETEC.Common.JSON
{
	using System ;

 	[Serializable]
	public enum JSONWriterFormatting
	{
		Default, 
		Indented
 	}
}
