/*
 * Provides the three licence table names as static get-only properties backed by private static
 * strings, so callers can read the names but cannot assign them.
 */
using System;

namespace CALNETEC.Environment.Data.Admin.Licensing
{

#region CALizenzManager Tabs

	public class LizenzTabNames
	{

		static string _tabHolder	 = "LizenzHolder";
		public static string TabHolder			{ get { return _tabHolder; } }

		static string _tabAssignment = "LizenzAssignments";
		public static string TabAssignment		{ get { return _tabAssignment; } }

		static string _tabValidation = "LizenzValidation";
		public static string TabValidation		{ get { return _tabValidation; } }
	}
	#endregion
		
}
