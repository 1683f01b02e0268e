/*
 * Holds a Guid paired with a GroupData record; the constructor fixes both, and only read-only
 * getters expose them afterward.
 */
#region Using directives

using System;

using CALNETEC.Common.Infos;
#endregion

namespace CALNETEC.Environment.Admin.Users
{
	internal class GroupInGroup
	{
		#region Private fields
		private GroupData _groupData;
		/// <summary>
		/// The Guid.Empty initializer never survives, because the only constructor assigns this
		/// field.
		/// </summary>
		private Guid _groupID = Guid.Empty;
		#endregion
		#region Constructors

		public GroupInGroup(Guid yGroupID, GroupData yGroupData)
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
		
		public Guid GroupID
		{
			get { return _groupID; }
		}
		#endregion
	}
}
