/*
 * Serializable kinds of a JSON value, with a comment kind beside null, simple, array and object.
 */
namespace CALNETEC.Common.BelbeDorJSON
{
	using System;

	[Serializable]
	public enum JSONValueTyp
	{
		Null,
		Simple,
		Array,
		Object,
		Comment
  	}
}
