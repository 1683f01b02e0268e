/*
 * Holds a group Guid paired with a UserData record; the constructor fixes both, and only getters
 * expose them.
 */
#region Using directives

using System;

using CALNETEC.Common.Infos;
#endregion

namespace CALNETEC.Environment.Admin.Users
{
	internal class UserInGroup
	{
		#region Private fields
		private UserData _userData;
		private Guid _groupID = Guid.Empty;
		#endregion
		#region Constructors

		/// <summary>
		/// Arguments are stored without checks, so a null UserData is handed back unchanged by the
		/// UserData property.
		/// </summary>
		public UserInGroup(Guid yGroupID, UserData yUserData)
		{
			_groupID = yGroupID;
			_userData = yUserData;
		}
		#endregion
		#region Public methods
		
		public UserData UserData
		{
			get { return _userData; }
		}
		
		public Guid GroupID
		{
			get { return _groupID; }
		}
		#endregion
	}
}
