using CALNETEC.Common;
using CALNETEC.Common.SQL;

namespace CALNETEC.Common
{
	/// <summary>
	/// Summary description for TypedParameterUtilities.
	/// </summary>
	public interface ITypedParameterDataSourceProvider
	{
		AnnotatedList GetParameterNames();
		/// <summary>
		/// Returns the type that the named parameter is fixed to.
		/// </summary>
		TypedParameterType GetFixedTypeOfParameter(string yParameterName);
		AnnotatedList GetSpecialValuesOfParameter(string yParameterName);
	}
}
