/*
 * Lets callers inject logic that maps an assembly name and a type name to a Type.
 */
namespace CALNETEC.Common.Serialization
{
	using System;



	#region [ Interface zum injizieren von BindToType-Logik* ]

	public interface ISerializationBinder
	{
		Type BindToType(string yAssemblyName, string yTypeName);
	}

	#endregion
}
