using System;

namespace CALNETEC.Common
{
	/// <summary>
	/// Typisierter Typ eines TypedParameter; TypedParameter.dfTypedType bildet ihn auf den Typnamen in dfType ab.
	/// </summary>
	[Serializable]
	public enum TypedParameterType
	{
		Undefiniert,
		Boolean,
		DateTime,
		Guid,
		Int32,
		Int64,
		String,
		IXmlNodeSaveable
	}
}
