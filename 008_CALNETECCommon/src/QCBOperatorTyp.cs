using System;

namespace CALNETEC.Common
{
	/// <summary>
	/// OperatorTypen für QCB(e)
	/// </summary>
	[global::System.Serializable]
	public enum QCBOperatorTyp
	{
		/// <summary>
		/// The implicit values start at zero, so reordering members changes the stored numbers.
		/// </summary>
		UMQDCondition,
		Equal,
		NotEqual,
		Like,
		NotLike,
		LikeLiteral,
		GreaterThan,
		LessThan,
		GreaterThanOrEqual,
		LessThanOrEqual,
		Between,
		AnyOfListedChoices,
		NotAnyOfListedChoices,
		InStringList,
		NotInStringList
	}
}
