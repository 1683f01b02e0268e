/*
 * Casts an object to T when it is a T, and otherwise returns default(T) instead of throwing; a
 * null input also gives default(T).
 */
using CALNETEC.Common;

namespace CALNETEC.Windows.Forms.DataConversions
{
	public static class PELMETRAConversionExtensions
	{
		public static T PELMETRACastAs<T>(this object yValue)
		{
			T result = default(T);
			if (yValue is T)
			{
				result = (T)yValue;
			}
			return result;
		}
	}
}
