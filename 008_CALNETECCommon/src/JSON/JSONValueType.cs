/*
 * Serializable JSON value kinds; zero is Undefiniert, and true and false are separate members.
 */
namespace CALNETEC.Common.JSON
{
	using System ;

	[Serializable]
	public enum JSONValueType
	{
		Undefiniert, 
		Null, 
		JTrue, 
		JFalse, 
		JArray, 
		JObject, 
		JNumber, 
		JString,
	}
}
