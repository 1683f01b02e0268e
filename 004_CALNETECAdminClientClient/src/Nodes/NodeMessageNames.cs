/*
 * Holds the string names used as node messages; each value equals its member's name. Two are
 * exposed through read-only properties over private fields, and three as public static fields.
 */
namespace CALNETEC.AdminClient.Client.Nodes
{
	public class NodeMessageNames
	{
		public NodeMessageNames()
		{
		}
		#region Statics
		public static string UpdatePackagesChanged
		{
			get
			{
				return _updatePackagesChanged;
			}
		}
		public static string FixDataPackagesChanged
		{
			get
			{
				return _fixDataPackagesChanged;
			}
		}

		#endregion

		#region Number Receptables
		private static string _updatePackagesChanged = "UpdatePackagesChanged";
		private static string _fixDataPackagesChanged = "FixDataPackagesChanged";
		#endregion
		public static string StructureUpdateChanged = "StructureUpdateChanged";
		public static string RefreshCores = "RefreshCores";
		public static string UserGroupsChanged = "UserGroupsChanged";
	}

}
