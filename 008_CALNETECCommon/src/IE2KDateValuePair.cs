using System;

namespace CALNETEC.Common
{
	/// <summary>
	/// Defines Id-Value pairs sorted and augmented with a time reference.
	/// </summary>
	public interface IE2KDateValuePair
	{
		/// <summary>
		/// Tells which of the typed value properties below holds the value in its native form.
		/// </summary>
		PELMETRADateValueDataType DataType { get; }
		/// <summary>
		/// Defines the time stamp or time reference value
		/// </summary>
		DateTime Date { get; set; }
		/// <summary>
		/// The value inside the DateValuePair, maybe string, int, float or some time
		/// </summary>
		/// Implicitly Formats the Value
		string StringValue { get; set; }
		/// <summary>
		/// These typed accessors parallel StringValue for the other data types.
		/// </summary>
		DateTime DateValue { get; set; }
		int IntegerValue { get; set; }
		decimal DecimalValue { get; set; }
	}
}
