/*
 * Holds a user Guid paired with a GroupData record; both are fixed by the constructor and can only
 * be read afterward.
 */
#region Using directives

using System;

using CALNETEC.Common.Infos;
#endregion

namespace CALNETEC.Environment.Admin.Users
{
	internal class GroupInUser
	{
		#region Private fields
		private GroupData _groupData;
		private Guid _userID = Guid.Empty;
		#endregion
		#region Constructors

		/// <summary>
		/// Neither argument is checked, so a null GroupData or Guid.Empty is stored exactly as
		/// given.
		/// </summary>
		public GroupInUser(Guid yUserID, GroupData yGroupData)
		{
			_userID = yUserID;
			_groupData = yGroupData;
		}
		#endregion
		#region Public methods
		
		public GroupData GroupData
		{
			get { return _groupData; }
		}
		
		public Guid UserID
		{
			get { return _userID; }
		}
		#endregion
	}
}
