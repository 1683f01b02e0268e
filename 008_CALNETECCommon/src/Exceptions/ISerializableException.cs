/*
 * Lets an exception return its serialization information as one string.
 */
namespace CALNETEC.Common.Exceptions
{
	public interface ISerializableException
	{
		string GetSerializationInfo () ;
	}
}
