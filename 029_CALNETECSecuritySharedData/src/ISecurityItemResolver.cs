using System;

namespace CALNETEC.Security.Shared.Data
{
	/// <summary>
	/// Summary description for ISecurityItemResolver.
	/// </summary>
	public interface ISecurityItemResolver
	{
		/// <summary>
		/// Looks up a security item by its ID within the given object class.
		/// </summary>
		SecurityItem 	Resolve(Guid yItemID, SecurityObjectClass yClass);
	}
}
