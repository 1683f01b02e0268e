using System;
using CALNETEC.FRD.Data;

namespace CALNETEC.Security.Shared.Data
{
	#region IFunctionRightManager
	/// <summary>
	/// Interface for managing FunctionRights
	/// </summary>
	public interface IFunctionRightManager
	{
		/// <summary>
		/// Gets the FunctionRightDefinitionManager that is used with this FunctionRightManager
		/// </summary>
		/// <value></value>
		IFunctionRightDefinitionManager FunctionRightDefinitions
		{
			// Definitions that give meaning to the FunctionRight entries this manager hands out.
			get;
		}

		/// <summary>
		/// Gets the FuncionRights that have directly been granted to a group or a user
		/// </summary>
		/// <param name="yIdentityID">ID of user or group</param>
		/// <returns></returns>
		FunctionRight[] GetDirectFunctionRightsForIdentity(Guid yIdentityID);

		/// <summary>
		/// Get User-Rights that are effective for the given user
		/// </summary>
		/// <param name="yUserID"></param>
		/// <returns></returns>
		FunctionRight[] GetFunctionRightsForUser(Guid yUserID);

		/// <summary>
		/// Get group-rights for given goup-ids
		/// </summary>
		/// <param name="yGroupID"></param>
		/// <returns></returns>
		FunctionRight[] GetFunctionRightsForGroups(params Guid[] yGroupID);


		/// <summary>
		/// Checks wether a user has a specific function right (eg. may edit documents)
		/// </summary>
		/// <param name="yUserID">user-id of user who wants to use the function</param>
		/// <param name="yDefinition">Function that the user wants to use</param>
		/// <returns>true if the user is allowed to use the right</returns>
		bool UserDarf(Guid yUserID, FunctionRightDefinition yDefinition);

		/// <summary>
		/// Sets the rights for a SecurityIdentity. <br></br>
		/// This includes all base-rights (the ones we don't care about) and our rights.<br></br>
		/// For efficiency reasons, this function checks if the old set really differs before
		/// actually changing data.
		/// </summary>
		/// <param name="yIdentityID">User or Group, we don't care</param>
		/// <param name="yRights">The new Set of Rights</param>
		/// <param name="ySessionID">SessionID of current user for Creation/Modification</param>
		/// <returns>false, if called for identies like Administrators</returns>
		bool SetFunctionRightsForIdentity(Guid yIdentityID, FunctionRight[] yRights, Guid ySessionID);
	}

	#endregion


}
