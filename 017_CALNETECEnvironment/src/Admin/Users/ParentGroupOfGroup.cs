/*
 * Holds a Guid paired with a GroupData record; both are set once in the constructor, and no
 * setters change them later.
 */
#region Using directives

using System;

using CALNETEC.Common.Infos;
#endregion

namespace CALNETEC.Environment.Admin.Users
{
	internal class ParentGroupOfGroup
	{
		#region Private fields
		private GroupData _groupData;
		private Guid _groupID = Guid.Empty;
		#endregion
		#region Constructors

		public ParentGroupOfGroup(Guid yGroupID, GroupData yGroupData)
		{
			_groupID = yGroupID;
			_groupData = yGroupData;
		}
		#endregion
		#region Public methods
		
		public GroupData GroupData
		{
			get { return _groupData; }
		}
		
		/// <summary>
		/// Returns the Guid given to the constructor, which is kept apart from any ID inside
		/// GroupData.
		/// </summary>
		public Guid GroupID
		{
			get { return _groupID; }
		}
		#endregion
	}
}
